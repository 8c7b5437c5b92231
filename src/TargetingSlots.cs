/*
 * Holds up to five unit and five card targeting strategies and turns them into concrete targets.
 * Player-chosen targets for all slots are read from one flat array in the context, laid out slot
 * by slot: a single-select slot takes one entry and a multiselect slot takes Count entries. The
 * private index and range helpers find where a slot's entries start by summing what earlier slots
 * take, and the CalculateTargets methods slice the array at that point. Other strategies compute
 * their own targets. The count methods tell callers how many selections to gather.
 */
using System;
using Entities.Targeting;
using UnityEngine;

[Serializable]
public class TargetingSlots
{
    /// <summary>
    /// SerializeReference keeps each slot's concrete strategy type; a null slot yields no targets.
    /// </summary>
    [SerializeReference] public IUnitTargetingStrategy unitSlot1;
    [SerializeReference] public IUnitTargetingStrategy unitSlot2;
    [SerializeReference] public IUnitTargetingStrategy unitSlot3;
    [SerializeReference] public IUnitTargetingStrategy unitSlot4;
    [SerializeReference] public IUnitTargetingStrategy unitSlot5;

    [SerializeReference] public ICardTargetingStrategy cardSlot1;
    [SerializeReference] public ICardTargetingStrategy cardSlot2;
    [SerializeReference] public ICardTargetingStrategy cardSlot3;
    [SerializeReference] public ICardTargetingStrategy cardSlot4;
    [SerializeReference] public ICardTargetingStrategy cardSlot5;

    /// <summary>Total number of units the player must select across all unit slots.</summary>
    public int GetRequiredUnitTargetCount()
    {
        int count = 0;
        // e.g. slot 1 single-select, slot 2 a multiselect of 3, the rest other strategies or null:
        // 4.
        foreach (var s in new[] { unitSlot1, unitSlot2, unitSlot3, unitSlot4, unitSlot5 })
        {
            if (s is PlayerUnitMultiselect multiselect)
                count += multiselect.Count;
            else if (s is PlayerSelectedUnit)
                count += 1;
        }
        return count;
    }

    /// <summary>Total number of cards the player must select across all card slots.</summary>
    public int GetRequiredCardTargetCount()
    {
        int count = 0;
        foreach (var s in new[] { cardSlot1, cardSlot2, cardSlot3, cardSlot4, cardSlot5 })
        {
            if (s is PlayerCardMultiselect multiselect)
                count += multiselect.Count;
            else if (s is PlayerSelectedCard)
                count += 1;
        }
        return count;
    }

    /// <summary>Number of hand cards the card slots need, including random picks from the hand.</summary>
    public int GetTotalRequiredHandCards()
    {
        // Unlike GetRequiredCardTargetCount, this also counts random picks from the hand that do
        // not take all cards; e.g. one single-select slot plus a random pick of 2 from the hand
        // gives 3.
        int count = 0;
        foreach (var s in new[] { cardSlot1, cardSlot2, cardSlot3, cardSlot4, cardSlot5 })
        {
            if (s is PlayerCardMultiselect multiselect)
                count += multiselect.Count;
            else if (s is PlayerSelectedCard)
                count += 1;
            else if (s is RandomCardsInPile random && random.targetPile == CardPileType.Hand && !random.allCards)
                count += random.amount;
        }
        return count;
    }

    /// <summary>Resolves targets for a unit slot, handling multiselect by slicing the player-selected list.</summary>
    public RuntimeBattleUnit[] CalculateUnitTargets(UnitTargetingSlot slot, ActionExecutionContext ctx)
    {
        IUnitTargetingStrategy strategy = GetUnitStrategy(slot);
        if (strategy == null)
            return System.Array.Empty<RuntimeBattleUnit>();

        if (strategy is PlayerUnitMultiselect multiselect)
        {
            // e.g. with Unit1 single-select and Unit2 a multiselect of 3, Unit2 reads entries 1 to
            // 3.
            var (start, count) = GetUnitMultiselectRange(slot, multiselect.Count);
            var selected = ctx.PlayerSelectedUnitTargets;
            // Too few selections give no targets rather than an error.
            if (selected == null || start >= selected.Length)
                return System.Array.Empty<RuntimeBattleUnit>();

            // Clamps to the entries actually present: if start is 1 and only 3 were selected, a
            // multiselect of 3 gets 2.
            int slice = Mathf.Min(count, selected.Length - start);
            var result = new RuntimeBattleUnit[slice];
            System.Array.Copy(selected, start, result, 0, slice);
            return result;
        }

        if (strategy is PlayerSelectedUnit)
        {
            int index = GetUnitSingleSelectIndex(slot);
            var selected = ctx.PlayerSelectedUnitTargets;
            // A missing entry gives an empty array instead of an index error.
            return selected != null && index < selected.Length
                ? new[] { selected[index] }
                : System.Array.Empty<RuntimeBattleUnit>();
        }

        // Strategies not driven by player selection compute targets from the context.
        return strategy.CalculateTargets(ctx);
    }

    /// <summary>Resolves targets for a card slot, handling multiselect by slicing the player-selected list.</summary>
    public RuntimeCard[] CalculateCardTargets(CardTargetingSlot slot, ActionExecutionContext ctx)
    {
        // Mirrors CalculateUnitTargets for card slots, reading PlayerSelectedCardTargets.
        ICardTargetingStrategy strategy = GetCardStrategy(slot);
        if (strategy == null)
            return System.Array.Empty<RuntimeCard>();

        if (strategy is PlayerCardMultiselect multiselect)
        {
            var (start, count) = GetCardMultiselectRange(slot, multiselect.Count);
            var selected = ctx.PlayerSelectedCardTargets;
            if (selected == null || start >= selected.Length)
                return System.Array.Empty<RuntimeCard>();

            int slice = Mathf.Min(count, selected.Length - start);
            var result = new RuntimeCard[slice];
            System.Array.Copy(selected, start, result, 0, slice);
            return result;
        }

        if (strategy is PlayerSelectedCard)
        {
            int index = GetCardSingleSelectIndex(slot);
            var selected = ctx.PlayerSelectedCardTargets;
            return selected != null && index < selected.Length
                ? new[] { selected[index] }
                : System.Array.Empty<RuntimeCard>();
        }

        return strategy.CalculateTargets(ctx);
    }

    /// <summary>Index within the player-selected unit list for a single-select slot: skips past the selections of earlier slots.</summary>
    private int GetUnitSingleSelectIndex(UnitTargetingSlot slot)
    {
        // e.g. Unit1 a multiselect of 2, Unit2 computer-chosen, Unit3 single-select: Unit3 reads
        // index 2.
        int skip = 0;
        var slots = new[] { unitSlot1, unitSlot2, unitSlot3, unitSlot4, unitSlot5 };
        var slotValues = new[]
        {
            UnitTargetingSlot.Unit1, UnitTargetingSlot.Unit2, UnitTargetingSlot.Unit3,
            UnitTargetingSlot.Unit4, UnitTargetingSlot.Unit5,
        };
        for (int i = 0; i < slots.Length; i++)
        {
            if (slotValues[i] == slot) return skip;
            if (slots[i] is PlayerSelectedUnit) skip++;
            else if (slots[i] is PlayerUnitMultiselect multiselect) skip += multiselect.Count;
        }
        // Reached only for a slot value outside Unit1 to Unit5, which then reads index 0.
        return 0;
    }

    /// <summary>
    /// Card counterpart of GetUnitSingleSelectIndex, with the same offset rule.
    /// </summary>
    private int GetCardSingleSelectIndex(CardTargetingSlot slot)
    {
        int skip = 0;
        var slots = new[] { cardSlot1, cardSlot2, cardSlot3, cardSlot4, cardSlot5 };
        var slotValues = new[]
        {
            CardTargetingSlot.Card1, CardTargetingSlot.Card2, CardTargetingSlot.Card3,
            CardTargetingSlot.Card4, CardTargetingSlot.Card5,
        };
        for (int i = 0; i < slots.Length; i++)
        {
            if (slotValues[i] == slot) return skip;
            if (slots[i] is PlayerSelectedCard) skip++;
            else if (slots[i] is PlayerCardMultiselect multiselect) skip += multiselect.Count;
        }
        return 0;
    }

    /// <summary>
    /// Same start offset as the single-select index; the count passed in is returned unchanged.
    /// </summary>
    private (int start, int count) GetUnitMultiselectRange(UnitTargetingSlot slot, int multiselectCount)
    {
        int start = 0;
        var slots = new[] { unitSlot1, unitSlot2, unitSlot3, unitSlot4, unitSlot5 };
        var slotValues = new[]
        {
            UnitTargetingSlot.Unit1, UnitTargetingSlot.Unit2, UnitTargetingSlot.Unit3,
            UnitTargetingSlot.Unit4, UnitTargetingSlot.Unit5,
        };
        for (int i = 0; i < slots.Length; i++)
        {
            if (slotValues[i] == slot) return (start, multiselectCount);
            if (slots[i] is PlayerSelectedUnit) start++;
            else if (slots[i] is PlayerUnitMultiselect multiselect) start += multiselect.Count;
        }
        // A slot value outside the five falls through here and starts after every earlier
        // selection.
        return (start, multiselectCount);
    }

    private (int start, int count) GetCardMultiselectRange(CardTargetingSlot slot, int multiselectCount)
    {
        int start = 0;
        var slots = new[] { cardSlot1, cardSlot2, cardSlot3, cardSlot4, cardSlot5 };
        var slotValues = new[]
        {
            CardTargetingSlot.Card1, CardTargetingSlot.Card2, CardTargetingSlot.Card3,
            CardTargetingSlot.Card4, CardTargetingSlot.Card5,
        };
        for (int i = 0; i < slots.Length; i++)
        {
            if (slotValues[i] == slot) return (start, multiselectCount);
            if (slots[i] is PlayerSelectedCard) start++;
            else if (slots[i] is PlayerCardMultiselect multiselect) start += multiselect.Count;
        }
        return (start, multiselectCount);
    }

    /// <summary>
    /// Throws ArgumentException for any value other than the five slots; ChooseAction also calls
    /// this to inspect a slot's strategy.
    /// </summary>
    public IUnitTargetingStrategy GetUnitStrategy(UnitTargetingSlot slot) => slot switch
    {
        UnitTargetingSlot.Unit1 => unitSlot1,
        UnitTargetingSlot.Unit2 => unitSlot2,
        UnitTargetingSlot.Unit3 => unitSlot3,
        UnitTargetingSlot.Unit4 => unitSlot4,
        UnitTargetingSlot.Unit5 => unitSlot5,
        _ => throw new ArgumentException($"Invalid unit slot: {slot}")
    };

    public ICardTargetingStrategy GetCardStrategy(CardTargetingSlot slot) => slot switch
    {
        CardTargetingSlot.Card1 => cardSlot1,
        CardTargetingSlot.Card2 => cardSlot2,
        CardTargetingSlot.Card3 => cardSlot3,
        CardTargetingSlot.Card4 => cardSlot4,
        CardTargetingSlot.Card5 => cardSlot5,
        _ => throw new ArgumentException($"Invalid card slot: {slot}")
    };
}
