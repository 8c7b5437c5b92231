/*
 * Builds an IntentionData by walking an enemy's action list, recursing into RepeatAction and
 * multiplying hit counts along the way. Each action is mapped to an intention kind and recorded in
 * a dictionary; only Attack, Shield and Heal get computed totals. The first two recorded kinds in
 * PriorityOrder become the primary and secondary kinds. A turn with a second Attack, Shield or
 * Heal action throws instead of returning a result.
 */
using System;
using System.Collections.Generic;
using Entities.GenericActions;
using Entities.UnitActions;

/// <summary>
/// Represents how to render an enemy's upcoming action. Analyzed from the
/// enemy's decided actions without mutating battle state — it reuses
/// UnitModifierCalculator to produce totals that already account for
/// the resolved target.
/// </summary>
[Serializable]
public struct IntentionData
{
    public EnemyIntentionKind PrimaryKind;

    /// <summary>
    /// Null when only one kind was collected, or when the result is Skip.
    /// </summary>
    public EnemyIntentionKind? SecondaryKind;

    /// <summary>
    /// Set only when the primary kind is Attack, Shield or Heal; it stays null for every other
    /// kind.
    /// </summary>
    public int? Value;


    /// <summary>
    /// Product of the repeat counts around the numbered action, with a minimum of 1: a
    /// DealDamageAction inside a repeat of 3 nested in a repeat of 2 gives 6.
    /// </summary>
    public int HitCount;

    /// <summary>
    /// A new value is built on every access, so changing the returned copy never changes later
    /// results.
    /// </summary>
    public static IntentionData Skip => new IntentionData
    {
        PrimaryKind = EnemyIntentionKind.Skip,
        SecondaryKind = null,
        Value = null,
        HitCount = 1,
    };

    // Priority order for picking the primary and secondary intention.
    private static readonly EnemyIntentionKind[] PriorityOrder = new[]
    {
        EnemyIntentionKind.Attack,
        EnemyIntentionKind.Shield,
        EnemyIntentionKind.Heal,
        EnemyIntentionKind.Debuff,
        EnemyIntentionKind.Buff,
        EnemyIntentionKind.Special,
        EnemyIntentionKind.Kill,
        EnemyIntentionKind.Flee,
        EnemyIntentionKind.Die,
        EnemyIntentionKind.Skip,
    };

    /// <summary>
    /// Returns Skip for a null or empty list; otherwise the caster must be non-null, because its
    /// unit manager, template and slots are read to build a preview context.
    /// </summary>
    public static IntentionData Analyze(List<AbstractAction> actions, RuntimeBattleUnit caster)
    {
        if (actions == null || actions.Count == 0)
        {
            return Skip;
        }

        // The player is passed down as the fallback target when a slot resolves to no unit.
        var player = caster.unitManager.player;
        var ctx = ActionExecutionContext.CreateForPreview(
            caster,
            caster.template.targetingSlots,
            caster.template.calculatorSlots);

        // Maps each kind seen to its per-hit total and hit count; kinds without numbers are stored
        // as (0, 0), so only the key matters for them.
        var collected = new Dictionary<EnemyIntentionKind, (int value, int hitCount)>();

        foreach (var action in actions)
        {
            CollectAction(action, collected, 1, ctx, player);
        }

        // Can be empty when every action is a RepeatAction whose inner list is empty.
        if (collected.Count == 0)
        {
            return Skip;
        }

        EnemyIntentionKind? primary = null;
        EnemyIntentionKind? secondary = null;
        // With Heal, Debuff and Attack collected, Attack becomes primary and Heal secondary; the
        // loop stops once both are found.
        foreach (var kind in PriorityOrder)
        {
            if (!collected.ContainsKey(kind)) continue;

            if (primary == null)
            {
                primary = kind;
            }
            else if (secondary == null)
            {
                secondary = kind;
                break;
            }
        }

        if (primary == null)
        {
            return Skip;
        }

        var totals = collected[primary.Value];
        var result = new IntentionData
        {
            PrimaryKind = primary.Value,
            SecondaryKind = secondary,
            HitCount = 1,
        };

        switch (primary.Value)
        {
            case EnemyIntentionKind.Attack:
            case EnemyIntentionKind.Shield:
            case EnemyIntentionKind.Heal:
                result.Value = totals.value;
                // A repeat count of 0 or less would give a hit count of 0 or less here, so it is
                // raised to 1.
                result.HitCount = totals.hitCount > 0 ? totals.hitCount : 1;
                break;
        }

        return result;
    }
    
    /// <summary>
    /// Writes into collected instead of returning a value; multiplier carries the product of all
    /// enclosing repeat counts.
    /// </summary>
    private static void CollectAction(AbstractAction action,
        Dictionary<EnemyIntentionKind, (int value, int hitCount)> collected,
        int multiplier,
        ActionExecutionContext ctx,
        RuntimeBattleUnit target)
    {
        if (action is RepeatAction repeatAction)
        {
            // The repeat count is read once, and all inner actions share the same multiplier.
            var innerCount = repeatAction.repeats.GetValue(ctx);
            foreach (var inner in repeatAction.actions)
            {
                CollectAction(inner, collected, multiplier * innerCount, ctx, target);
            }
            return;
        }

        var kind = GetKindFromAction(action);
        if (kind == null) return;
        var resolvedKind = kind.Value;
        // The check spans the whole turn, so two DealDamageActions throw even when they sit in
        // different repeat groups.
        if ((resolvedKind == EnemyIntentionKind.Attack ||
            resolvedKind == EnemyIntentionKind.Shield ||
            resolvedKind == EnemyIntentionKind.Heal) && collected.ContainsKey(resolvedKind))
        {
            throw new InvalidOperationException(
                $"IntentionData: Found multiple {resolvedKind} actions in a single turn. " +
                "This is not supported - only one action of each numbered type is allowed.");
        }
        
        // The stored value is one hit's damage after modifiers, clamped to 0; the repeats are kept
        // separately as the hit count.
        if (resolvedKind == EnemyIntentionKind.Attack && action is DealDamageAction dealDamage)
        {
            var resolvedTarget = ResolveTarget(dealDamage.targetSlot, ctx, target);
            var baseAmount = dealDamage.amount.GetValue(ctx, resolvedTarget);
            var finalAmount = UnitModifierCalculator.CalculateDamageDealt(
                baseAmount, ctx.Caster, resolvedTarget, ctx);
            finalAmount = Math.Max(0, finalAmount);
            collected[resolvedKind] = (finalAmount, multiplier);
            return;
        }

        if (resolvedKind == EnemyIntentionKind.Shield && action is GainShieldAction gainShield)
        {
            var resolvedTarget = ResolveTarget(gainShield.targetSlot, ctx, target);
            var baseAmount = gainShield.amount.GetValue(ctx, resolvedTarget);
            var finalAmount = UnitModifierCalculator.CalculateShieldGained(
                baseAmount, resolvedTarget, ctx);
            finalAmount = Math.Max(0, finalAmount);
            collected[resolvedKind] = (finalAmount, multiplier);
            return;
        }

        if (resolvedKind == EnemyIntentionKind.Heal && action is HealAction heal)
        {
            var resolvedTarget = ResolveTarget(heal.targetSlot, ctx, target);
            var baseAmount = heal.amount.GetValue(ctx, resolvedTarget);
            // The heal modifiers take only the caster; the resolved target affects only the base
            // amount.
            var finalAmount = UnitModifierCalculator.CalculateHealDealt(
                baseAmount, ctx.Caster, ctx);
            finalAmount = Math.Max(0, finalAmount);
            collected[resolvedKind] = (finalAmount, multiplier);
            return;
        }
        // Reached for kinds without numbers; a later action of the same kind overwrites the entry
        // with the same (0, 0).
        collected[resolvedKind] = (0, 0);
    }

    private static RuntimeBattleUnit ResolveTarget(UnitTargetingSlot slot,
        ActionExecutionContext ctx,
        RuntimeBattleUnit fallback)
    {
        // Without targeting slots, or when the slot resolves to no units, the fallback target is
        // used; otherwise only the first resolved unit counts.
        if (ctx.Slots == null) return fallback;
        var resolved = ctx.Slots.CalculateUnitTargets(slot, ctx);
        return resolved.Length > 0 ? resolved[0] : fallback;
    }

    private static EnemyIntentionKind? GetKindFromAction(AbstractAction action)
    {
        switch (action)
        {
            case SkipAction _:
                return EnemyIntentionKind.Skip;
            case DealDamageAction _:
                return EnemyIntentionKind.Attack;
            case GainShieldAction _:
                return EnemyIntentionKind.Shield;
            case HealAction _:
                return EnemyIntentionKind.Heal;
            case KillAction _:
                return EnemyIntentionKind.Kill;
            case DieAction _:
                return EnemyIntentionKind.Die;
            case FleeAction _:
                return EnemyIntentionKind.Flee;
            case AddStatusAction addStatus:
                return GetKindFromStatus(addStatus);
            // Any action type not listed here, including a custom one, is shown as Special.
            default:
                return EnemyIntentionKind.Special;
        }
    }

    private static EnemyIntentionKind GetKindFromStatus(AddStatusAction action)
    {
        // A status-adding action with no status assigned is treated as Special instead of Buff or
        // Debuff.
        if (action.status == null) return EnemyIntentionKind.Special;

        switch (action.status.Type)
        {
            case StatusType.Buff:
                return EnemyIntentionKind.Buff;
            case StatusType.Debuff:
                return EnemyIntentionKind.Debuff;
            default:
                return EnemyIntentionKind.Special;
        }
    }
}
