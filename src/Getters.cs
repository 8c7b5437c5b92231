using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Five getter and formula pairs, selected by CalculatorSlot.
/// </summary>
[Serializable]
public class CalculatorSlots
{
    [SerializeReference] public AbstractGetter var1;
    public string formula1;
    [SerializeReference] public AbstractGetter var2;
    public string formula2;
    [SerializeReference] public AbstractGetter var3;
    public string formula3;
    [SerializeReference] public AbstractGetter var4;
    public string formula4;
    [SerializeReference] public AbstractGetter var5;
    public string formula5;

    /// <summary>
    /// An unknown slot yields null, and GetValue on it would then throw.
    /// </summary>
    public AbstractGetter GetGetter(CalculatorSlot slot) => slot switch
    {
        CalculatorSlot.Var1 => var1,
        CalculatorSlot.Var2 => var2,
        CalculatorSlot.Var3 => var3,
        CalculatorSlot.Var4 => var4,
        CalculatorSlot.Var5 => var5,
        _ => null
    };

    public string GetFormula(CalculatorSlot slot) => slot switch
    {
        CalculatorSlot.Var1 => formula1,
        CalculatorSlot.Var2 => formula2,
        CalculatorSlot.Var3 => formula3,
        CalculatorSlot.Var4 => formula4,
        CalculatorSlot.Var5 => formula5,
        _ => null
    };

    public int GetValue(CalculatorSlot slot, ActionExecutionContext ctx)
        => GetGetter(slot).GetValue(ctx);
    public int GetValue(CalculatorSlot slot, ActionExecutionContext ctx, RuntimeBattleUnit unitTarget)
        => GetGetter(slot).GetValue(ctx, unitTarget);
    public int GetValue(CalculatorSlot slot, ActionExecutionContext ctx, RuntimeCard cardTarget)
        => GetGetter(slot).GetValue(ctx, cardTarget);
    
}

/// <summary>
/// Abstract base class for all getter implementations that retrieve game values dynamically
/// </summary>
[Serializable]
public abstract class AbstractGetter
{
    public bool negate;

    /// <summary>
    /// Gets the value without a target unit (uses caster as target if needed)
    /// </summary>
    public int GetValue(ActionExecutionContext ctx)
    {
        // negate flips the sign after the derived value is computed, e.g. 4 becomes -4.
        int value = GetValueInternal(ctx);
        return negate ? -value : value;
    }

    /// <summary>
    /// Gets the value with a specific target unit
    /// </summary>
    public int GetValue(ActionExecutionContext ctx, RuntimeBattleUnit unitTarget)
    {
        int value = GetValueInternal(ctx, unitTarget);
        return negate ? -value : value;
    }

    public int GetValue(ActionExecutionContext ctx, RuntimeCard cardTarget)
    {
        int value = GetValueInternal(ctx, cardTarget);
        return negate ? -value : value;
    }

    public int GetValue(RunData runData)
    {
        int value = GetValueInternal(runData);
        return negate ? -value : value;
    }

    public int GetValue(RuntimeCard selfCard)
    {
        int value = GetValueInternal(selfCard);
        return negate ? -value : value;
    }

    public int GetValue(RuntimeCard selfCard, BattleManager battleManager)
    {
        int value = GetValueInternal(selfCard, battleManager);
        return negate ? -value : value;
    }

    /// <summary>
    /// Internal method to get the value - should be overridden by derived classes if they need target data
    /// </summary>
    protected virtual int GetValueInternal(ActionExecutionContext ctx) => 0;

    /// <summary>
    /// Internal method to get the value with target awareness - derived classes override if they need target data
    /// </summary>
    protected virtual int GetValueInternal(ActionExecutionContext ctx, RuntimeBattleUnit unitTarget) => GetValueInternal(ctx);
    
    /// <summary>
    /// By default card-target and unit-target calls fall back to the context-only version.
    /// </summary>
    protected virtual int GetValueInternal(ActionExecutionContext ctx, RuntimeCard cardTarget) => GetValueInternal(ctx);


    protected virtual int GetValueInternal(RunData runData) => 0;

    /// <summary>
    /// With only a card, falls back to the global run data; defaults then return 0 unless
    /// overridden.
    /// </summary>
    protected virtual int GetValueInternal(RuntimeCard selfCard) => GetValueInternal(GameManager.Instance.runData);

    protected virtual int GetValueInternal(RuntimeCard selfCard, BattleManager battleManager) =>
        GetValueInternal(selfCard);
}

/// <summary>
/// Gets the shield of a unit
/// </summary>
[Serializable]
public class GetShieldGetter : AbstractGetter
{
    public UnitSource source;

    protected override int GetValueInternal(ActionExecutionContext ctx)
    {
        // The context-only call has no target, so only Caster source can produce non-zero.
        return GetValueInternal(ctx, (RuntimeBattleUnit)null);
    }

    protected override int GetValueInternal(ActionExecutionContext ctx, RuntimeBattleUnit unitTarget)
    {
        // Caster source ignores the given target; with no target passed, unitTarget is null.
        RuntimeBattleUnit runtimeUnitTarget = source == UnitSource.Caster ? ctx?.Caster : unitTarget;
        return runtimeUnitTarget?.shield ?? 0;
    }
}

/// <summary>
/// Gets the blood of a unit (current, max, or missing)
/// </summary>
[Serializable]
public class GetBloodGetter : AbstractGetter
{
    public UnitSource source;
    public BloodType type;

    protected override int GetValueInternal(ActionExecutionContext ctx)
    {
        return GetValueInternal(ctx, (RuntimeBattleUnit)null);
    }

    protected override int GetValueInternal(ActionExecutionContext ctx, RuntimeBattleUnit unitTarget)
    {
        RuntimeBattleUnit runtimeUnitTarget = source == UnitSource.Caster ? ctx?.Caster : unitTarget;
        if (runtimeUnitTarget == null) return 0;

        return type switch
        {
            BloodType.Current => runtimeUnitTarget.currentBlood,
            BloodType.Max => runtimeUnitTarget.maximumBlood,
            BloodType.Missing => runtimeUnitTarget.maximumBlood - runtimeUnitTarget.currentBlood,
            _ => 0
        };
    }

    protected override int GetValueInternal(RunData runData) => type switch
    {
        BloodType.Current => runData.currentBlood,
        BloodType.Max => runData.maximumBlood,
        BloodType.Missing => runData.maximumBlood - runData.currentBlood,
        _ => 0
    };
}

/// <summary>
/// Gets the status stacks of a unit
/// </summary>
[Serializable]
public class GetStatusStacksGetter : AbstractGetter
{
    public UnitSource source;
    public Status status;

    protected override int GetValueInternal(ActionExecutionContext ctx)
    {
        // The context-only call has no target, so only Caster source can produce non-zero.
        return GetValueInternal(ctx, (RuntimeBattleUnit)null);
    }

    protected override int GetValueInternal(ActionExecutionContext ctx, RuntimeBattleUnit unitTarget)
    {
        RuntimeBattleUnit runtimeUnitTarget = (source == UnitSource.Caster ? ctx?.Caster : unitTarget);
        if (runtimeUnitTarget == null || status == null) return 0;

        // Find the status in the target's statuses list
        var runtimeStatus = runtimeUnitTarget.statuses.FirstOrDefault(s => s.guid == status.guid);
        return runtimeStatus?.Stacks ?? 0;
    }
}

/// <summary>
/// Gets the current blood shards (currency) of the player
/// </summary>
[Serializable]
public class GetBloodShardsGetter : AbstractGetter
{
    protected override int GetValueInternal(ActionExecutionContext ctx)
    {
        return ctx?.RunData.bloodShards ?? 0;
    }

    protected override int GetValueInternal(RunData runData)
    {
        return runData.bloodShards;
    }
}

/// <summary>
/// Counts cards in a specific pile, optionally filtered by type, class, rarity, or specific card.
/// Type, class and rarity filters must all match (AND logic).
/// The specific card filter is only used when none of the other filters is enabled.
/// </summary>
[Serializable]
public class GetCardsInPileGetter : AbstractGetter
{
    public CardPileType pile;
    public bool byType;
    public CardType cardType;
    public bool byClass;
    public CharacterClass characterClass;
    public bool byRarity;
    public Rarity rarity;
    public Card specificCard;

    /// <summary>
    /// Check if any filter is enabled
    /// </summary>
    public bool HasAnyFilter => byType || byClass || byRarity;

    protected override int GetValueInternal(ActionExecutionContext ctx)
    {
        if (ctx?.CardManager == null) return 0;
        return CountInCardManager(ctx.CardManager);
    }

    protected override int GetValueInternal(RuntimeCard selfCard, BattleManager battleManager)
    {
        if (battleManager?.cardManager == null) return 0;
        return CountInCardManager(battleManager.cardManager);
    }

    private int CountInCardManager(BattleCardManager cardManager)
    {
        IEnumerable<CardView> cards = pile switch
        {
            CardPileType.DrawPile => cardManager.drawPile.cards,
            CardPileType.Hand => cardManager.hand,
            CardPileType.DiscardPile => cardManager.discardPile.cards,
            CardPileType.LiquefyPile => cardManager.liquefyPile.cards,
            CardPileType.ConsumedCards => cardManager.consumedPile.cards,
            _ => null
        };

        if (cards == null) return 0;

        // Any enabled filter takes over, and specificCard is then ignored.
        if (HasAnyFilter)
        {
            // Filter by type, class, and/or rarity
            cards = cards.Where(cv =>
            {
                var config = cv.runtimeCard.template;

                // Uses Matches, so a Combo card passes a filter for Attack or Skill.
                if (byType && !config.Type.Matches(cardType))
                    return false;
                if (byClass && config.Class != characterClass)
                    return false;
                if (byRarity && config.Rarity != rarity)
                    return false;

                return true;
            });
        }
        else if (specificCard != null)
        {
            cards = cards.Where(cv => cv.runtimeCard.template.guid == specificCard.guid);
        }

        int count = cards.Count();

        // Hand getter can be used during draw-on-play, where the played card
        // is not in hand yet and wouldn't be counted
        if (pile == CardPileType.Hand && cardManager.cardInPlay != null
            && cardManager.cardInPlay.handNonce >= 0 && MatchesCard(cardManager.cardInPlay.runtimeCard.template))
            count++;

        return count;
    }

    private bool MatchesCard(Card config)
    {
        if (HasAnyFilter)
        {
            if (byType && !config.Type.Matches(cardType)) return false;
            if (byClass && config.Class != characterClass) return false;
            if (byRarity && config.Rarity != rarity) return false;
            return true;
        }
        // With no filters and no specific card, every card matches.
        return specificCard == null || config.guid == specificCard.guid;
    }
}

/// <summary>
/// Gets the total count of enemies currently in battle.
/// Returns 0 if not in battle.
/// </summary>
[Serializable]
public class EnemyCountGetter : AbstractGetter
{
    protected override int GetValueInternal(ActionExecutionContext ctx)
    {
        if (ctx == null) return 0;
        return ctx.UnitManager.enemies.Count;
    }

    protected override int GetValueInternal(RuntimeCard selfCard, BattleManager battleManager)
    {
        return battleManager?.unitManager.enemies.Count ?? 0;
    }
}

/// <summary>
/// Gets the blood price of a card
/// </summary>
[Serializable]
public class GetBloodPriceGetter : AbstractGetter
{
    public CardSource source;

    protected override int GetValueInternal(ActionExecutionContext ctx)
    {
        if (source == CardSource.Self)
        {
            return ctx?.PlayedCard?.GetBloodPrice() ?? 0;
        }
        // Self source reads the played card; without one this returns 0.
        return 0; // Can't get blood price without knowing which card
    }

    protected override int GetValueInternal(ActionExecutionContext ctx, RuntimeCard cardTarget)
    {
        if (source == CardSource.Target) return cardTarget.GetBloodPrice();
        else return GetValueInternal(ctx);
    }

    protected override int GetValueInternal(RuntimeCard selfCard)
    {
        if (source == CardSource.Self)
        {
            return selfCard.GetBloodPrice();
        }

        return 0;
    }
}

/// <summary>
/// Gets the stack count of a card modifier (e.g., Temporal, Consumed).
/// Returns 0 if the card doesn't have the modifier.
/// </summary>
[Serializable]
public class ModifierStackGetter : AbstractGetter
{
    public CardSource source;
    public CardModifier modifier;

    private int GetStacks(RuntimeCard card)
    {
        // Compares the modifier template by reference; an absent modifier or card gives 0 stacks.
        return card?.modifiers.Find(m => m.template == modifier)?.stacks ?? 0;
    }

    protected override int GetValueInternal(ActionExecutionContext ctx)
    {
        if (source == CardSource.Self)
            return GetStacks(ctx?.PlayedCard);
        return 0;
    }

    protected override int GetValueInternal(ActionExecutionContext ctx, RuntimeCard cardTarget)
    {
        if (source == CardSource.Target) return GetStacks(cardTarget);
        return GetValueInternal(ctx);
    }

    protected override int GetValueInternal(RuntimeCard selfCard)
    {
        if (source == CardSource.Self) return GetStacks(selfCard);
        return 0;
    }
}

/// <summary>
/// Gets the stack count of an artifact in the player's run data.
/// Returns 0 if the player doesn't have the artifact.
/// </summary>
[Serializable]
public class ArtifactStacksGetter : AbstractGetter
{
    public Artifact artifact;

    protected override int GetValueInternal(ActionExecutionContext ctx)
        => ctx?.RunData.GetArtifactInstance(artifact)?.stacks ?? 0;

    protected override int GetValueInternal(RunData runData)
        => runData.GetArtifactInstance(artifact)?.stacks ?? 0;
}

/// <summary>
/// A getter that reads a context variable set during card play or enemy action execution
/// </summary>
[Serializable]
public class ContextVarGetter : AbstractGetter
{
    public ContextVarSlot slot;

    protected override int GetValueInternal(ActionExecutionContext ctx)
    {
        // Reads the array directly; the slot value must be within the five entries.
        return ctx.ContextVars[(int)slot];
    }
}

/// <summary>
/// A boolean getter that evaluates logical or comparison operations on child getters.
/// Returns 1 (true) or 0 (false).
/// Supports three modes:
/// - And/Or: All operands must be true (And) or at least one must be true (Or).
///   At least 2 parameters are required.
/// - Comparisons: =, <, <=, >, >=. At least 2 parameters required in left-to-right order.
///   Chained comparisons: a < b < c means (a < b) AND (b < c).
/// </summary>
[Serializable]
public class BoolGetter : AbstractGetter
{
    public BoolOperation operation;
    [SerializeReference] public List<AbstractGetter> operands = new();

    protected override int GetValueInternal(ActionExecutionContext ctx)
    {
        return Evaluate(g => g.GetValue(ctx));
    }

    protected override int GetValueInternal(ActionExecutionContext ctx, RuntimeBattleUnit unitTarget)
    {
        return Evaluate(g => g.GetValue(ctx, unitTarget));
    }
    
    protected override int GetValueInternal(ActionExecutionContext ctx, RuntimeCard cardTarget)
    {
        return Evaluate(g => g.GetValue(ctx, cardTarget));
    }

    protected override int GetValueInternal(RunData runData)
    {
        return Evaluate(g => g.GetValue(runData));
    }

    protected override int GetValueInternal(RuntimeCard selfCard)
    {
        return Evaluate(g => g.GetValue(selfCard));
    }

    protected override int GetValueInternal(RuntimeCard selfCard, BattleManager battleManager)
    {
        return Evaluate(g => g.GetValue(selfCard, battleManager));
    }

    private int Evaluate(Func<AbstractGetter, int> getValue)
    {
        // Fewer than two operands always evaluates false, for every operation.
        if (operands == null || operands.Count < 2) return 0;

        bool result = operation switch
        {
            BoolOperation.And => EvaluateAllBool(getValue, true),
            BoolOperation.Or => EvaluateAllBool(getValue, false),
            _ => EvaluateChained(getValue),
        };

        return result ? 1 : 0;
    }

    private bool EvaluateChained(Func<AbstractGetter, int> getValue)
    {
        // A null operand counts as 0 in comparisons.
        int prev = operands[0] != null ? getValue(operands[0]) : 0;
        for (int i = 1; i < operands.Count; i++)
        {
            int next = operands[i] != null ? getValue(operands[i]) : 0;
            bool match = operation switch
            {
                BoolOperation.Equal => prev == next,
                BoolOperation.Less => prev < next,
                BoolOperation.LessOrEqual => prev <= next,
                BoolOperation.Greater => prev > next,
                BoolOperation.GreaterOrEqual => prev >= next,
                _ => false
            };
            // Stops at the first failing pair, e.g. 1 < 3 < 2 fails on 3 < 2.
            if (!match) return false;
            prev = next;
        }
        return true;
    }

    private bool EvaluateAllBool(Func<AbstractGetter, int> getValue, bool all)
    {
        foreach (var op in operands)
        {
            // Null operands are skipped for And and Or, so And over only nulls is true.
            if (op == null) continue;
            bool boolResult = getValue(op) != 0;
            if (all && !boolResult) return false;
            if (!all && boolResult) return true;
        }
        return all; // AND: all passed → true; OR: none passed → false
    }
}

/// <summary>
/// Conditional getter: evaluates a condition getter and returns one of two other getters
/// based on whether the condition is true (non-zero) or false (zero).
/// </summary>
[Serializable]
public class ConditionalGetter : AbstractGetter
{
    [SerializeReference] public AbstractGetter condition;
    [SerializeReference] public AbstractGetter trueValue;
    [SerializeReference] public AbstractGetter falseValue;

    protected override int GetValueInternal(ActionExecutionContext ctx)
    {
        return Evaluate(g => g.GetValue(ctx));
    }

    protected override int GetValueInternal(ActionExecutionContext ctx, RuntimeBattleUnit unitTarget)
    {
        return Evaluate(g => g.GetValue(ctx, unitTarget));
    }

    protected override int GetValueInternal(ActionExecutionContext ctx, RuntimeCard cardTarget)
    {
        return Evaluate(g => g.GetValue(ctx, cardTarget));
    }

    protected override int GetValueInternal(RunData runData)
    {
        return Evaluate(g => g.GetValue(runData));
    }

    protected override int GetValueInternal(RuntimeCard selfCard)
    {
        return Evaluate(g => g.GetValue(selfCard));
    }

    protected override int GetValueInternal(RuntimeCard selfCard, BattleManager battleManager)
    {
        return Evaluate(g => g.GetValue(selfCard, battleManager));
    }

    private int Evaluate(Func<AbstractGetter, int> getValue)
    {
        // A null condition selects falseValue, and a null branch yields 0.
        AbstractGetter branch = (condition != null && getValue(condition) != 0) ? trueValue : falseValue;
        return branch != null ? getValue(branch) : 0;
    }
}
