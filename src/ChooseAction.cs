/*
 * Runs one of several action branches: the branch set in selectedBranch, or a random one from the
 * battle RNG when that is negative. It also answers targeting questions about its branches:
 * whether any can be played, and how many units, cards or hand cards the player must pick. The
 * counts walk a branch's actions, descend into the three repeat action types, gather each distinct
 * targeting slot into a set, and add up what each slot's strategy asks for. The single-branch
 * counts read selectedBranch directly, so a valid branch must be chosen before they are called.
 */
using System;
using System.Collections.Generic;
using Entities.GenericActions;
using Entities.Targeting;
using UnityEngine;

[Serializable]
public class ChooseAction : TargetlessAction
{
    public List<ChoiceBranch> branches = new();

    /// <summary>
    /// Not saved with the asset; -1 means no choice has been made, and Execute then picks at
    /// random.
    /// </summary>
    [NonSerialized]
    public int selectedBranch = -1;

    public override void Execute(ActionExecutionContext ctx)
    {
        // A preset choice wins; otherwise the battle RNG picks an index, with the branch count as
        // its upper bound.
        int branchIndex = selectedBranch >= 0 ? selectedBranch : RNGManager.Instance.Battle.Next(0, branches.Count);
        branches[branchIndex].actions.Execute(ctx);
    }

    /// <summary>
    /// Playable if at least one branch is; with no branches this returns false.
    /// </summary>
    public override bool CanPlay(BattleCardManager cardManager, CardView card)
    {
        foreach (var branch in branches)
        {
            if (branch.CanPlay(cardManager, card))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the first ChooseAction in the list, or null; only the top level is searched, not
    /// actions nested in repeat actions.
    /// </summary>
    public static ChooseAction Find(List<AbstractAction> actions)
    {
        foreach (var action in actions)
        {
            if (action is ChooseAction c) return c;
        }
        return null;
    }

    /// <summary>
    /// A multiselect slot adds its Count, a single-select slot adds one, and other strategies add
    /// nothing.
    /// </summary>
    public int GetRequiredUnitTargetCount(TargetingSlots slots)
    {
        // Collect all unit targeting slots used in this branch
        var slotsUsed = new HashSet<UnitTargetingSlot>();
        // The set makes a slot used by several actions count once; e.g. two actions on Unit1 with
        // a single-select strategy give 1, not 2.
        CollectUnitSlots(branches[selectedBranch].actions, slotsUsed);

        int count = 0;
        foreach (var slot in slotsUsed)
        {
            var strategy = slots.GetUnitStrategy(slot);
            if (strategy is PlayerUnitMultiselect multiselect)
            {
                count += multiselect.Count;
            }
            else if (strategy is PlayerSelectedUnit)
            {
                count += 1;
            }
        }
        return count;
    }

    /// <summary>
    /// Card counterpart of the unit count, with the same rules and the same need for a chosen
    /// branch.
    /// </summary>
    public int GetRequiredCardTargetCount(TargetingSlots slots)
    {
        // Collect all card targeting slots used in this branch
        var slotsUsed = new HashSet<CardTargetingSlot>();
        CollectCardSlots(branches[selectedBranch].actions, slotsUsed);

        int count = 0;
        foreach (var slot in slotsUsed)
        {
            var strategy = slots.GetCardStrategy(slot);
            if (strategy is PlayerCardMultiselect multiselect)
            {
                count += multiselect.Count;
            }
            else if (strategy is PlayerSelectedCard)
            {
                count += 1;
            }
        }
        return count;
    }

    /// <summary>Smallest number of hand cards any branch needs from the player.</summary>
    public int GetMinRequiredHandCards(TargetingSlots slots)
    {
        // Starts at int.MaxValue so the first branch's count always replaces it; if it is still
        // MaxValue at the end, there were no branches and 0 is returned.
        int minRequired = int.MaxValue;

        foreach (var branch in branches)
        {
            // Collect all card targeting slots used in this branch
            var slotsUsed = new HashSet<CardTargetingSlot>();
            CollectCardSlots(branch.actions, slotsUsed);

            int count = 0;
            foreach (var slot in slotsUsed)
            {
                var strategy = slots.GetCardStrategy(slot);
                if (strategy is PlayerCardMultiselect multiselect)
                {
                    count += multiselect.Count;
                }
                else if (strategy is PlayerSelectedCard)
                {
                    count += 1;
                }
                else if (strategy is RandomCardsInPile random
                         && random.targetPile == CardPileType.Hand
                         && !random.allCards)
                {
                    // Random picks from the hand use up hand cards unless they take the whole
                    // pile; e.g. one single-select slot plus a random pick of 2 from the hand
                    // needs 3.
                    count += random.amount;
                }
            }
            // Keeps the cheapest branch; e.g. branches needing 3 and 1 hand cards give 1.
            minRequired = Mathf.Min(minRequired, count);
        }

        return minRequired == int.MaxValue ? 0 : minRequired;
    }

    private static void CollectUnitSlots(List<AbstractAction> actions, HashSet<UnitTargetingSlot> result)
    {
        foreach (var action in actions)
            CollectUnitSlotsFromAction(action, result);
    }

    /// <summary>
    /// Adds the action's own slot if it acts on units, then recurses into the nested actions of the
    /// three repeat action types only.
    /// </summary>
    private static void CollectUnitSlotsFromAction(AbstractAction action, HashSet<UnitTargetingSlot> result)
    {
        if (action is ActionOnUnits a)
        {
            result.Add(a.targetSlot);
        }
        
        if (action is RepeatAction r)
        {
            CollectUnitSlots(r.actions, result);
        }
        else if (action is RepeatActionsIfEnemyDied ra)
        {
            CollectUnitSlots(ra.actions, result);
        }
        else if (action is RepeatActionsUntilEnemyDies rb)
        {
            CollectUnitSlots(rb.actions, result);
        }
    }

    private static void CollectCardSlots(List<AbstractAction> actions, HashSet<CardTargetingSlot> result)
    {
        foreach (var action in actions)
            CollectCardSlotsFromAction(action, result);
    }

    /// <summary>
    /// Same walk as the unit version, but for actions on cards.
    /// </summary>
    private static void CollectCardSlotsFromAction(AbstractAction action, HashSet<CardTargetingSlot> result)
    {
        if (action is ActionOnCards a)
        {
            result.Add(a.targetSlot);
        }
        
        if (action is RepeatAction r)
        {
            CollectCardSlots(r.actions, result);
        }
        else if (action is RepeatActionsIfEnemyDied ra)
        {
            CollectCardSlots(ra.actions, result);
        }
        else if (action is RepeatActionsUntilEnemyDies rb)
        {
            CollectCardSlots(rb.actions, result);
        }
    }
}
