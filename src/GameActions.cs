using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Base class for actions that don't require targeting (draw, gain blood, sacrifice, etc.).
/// These actions can be executed immediately without targeting.
/// </summary>
[Serializable]
public abstract class TargetlessAction : AbstractAction
{
}

/// <summary>
/// Base class for actions that target battle units (damage, heal, status, shield, lose blood).
/// These actions require a targetSlot to specify which units to affect.
/// </summary>
[Serializable]
public abstract class ActionOnUnits : AbstractAction
{
    /// <summary>
    /// Which unit slot to target (unit type + flags)
    /// </summary>
    public UnitTargetingSlot targetSlot;

    /// <summary>
    /// Resolve targets for unit actions using the targetSlot
    /// </summary>
    protected RuntimeBattleUnit[] ResolveTargets(ActionExecutionContext ctx)
    {
        // Missing slots are a setup error, so this throws instead of returning no targets.
        if (ctx.Slots == null) throw new System.InvalidOperationException("No targeting slots provided");
        return ctx.Slots.CalculateUnitTargets(targetSlot, ctx);
    }
}

/// <summary>
/// Base class for actions that target cards (consume, toggle clinging, upgrade, modify cost, discard, liquefy).
/// These actions require a targetSlot to specify which cards to affect.
/// </summary>
[Serializable]
public abstract class ActionOnCards : AbstractAction
{
    /// <summary>
    /// Which card slot to target (location + quantity)
    /// </summary>
    public CardTargetingSlot targetSlot;

    /// <summary>
    /// Resolve targets for card actions using the targetSlot
    /// </summary>
    protected RuntimeCard[] ResolveTargets(ActionExecutionContext ctx)
    {
        if (ctx.Slots == null) throw new System.InvalidOperationException("No targeting slots provided");
        return ctx.Slots.CalculateCardTargets(targetSlot, ctx);
    }
}

/// <summary>
/// Extension methods for List<AbstractAction> to provide convenient execution and management.
/// </summary>
public static class ActionListExtensions
{
    /// <summary>
    /// Executes all actions in the list using the provided context.
    /// Respects the PlayerTurnManager halt queue: if any action requests a player-input halt
    /// (e.g. a New Beat token in a calculator formula), the remaining actions are deferred
    /// as a continuation so they run once the player clicks to continue.
    /// </summary>
    public static void Execute(this List<AbstractAction> actions, ActionExecutionContext ctx)
    {
        // Without a turn manager nothing can halt, so every action runs in order immediately.
        var ptm = ctx.BattleManager?.playerTurnManager;
        if (ptm == null)
        {
            // No BattleManager wired up (e.g. preview mode) - execute all synchronously
            foreach (var action in actions)
                action.Execute(ctx);
            return;
        }

        ExecuteFrom(actions, ctx, ptm, 0);
    }

    private static void ExecuteFrom(List<AbstractAction> actions, ActionExecutionContext ctx,
                                    PlayerTurnManager ptm, int startIndex)
    {
        for (int i = startIndex; i < actions.Count; i++)
        {
            actions[i].Execute(ctx);

            // If the action triggered a player-input halt, save the rest as a continuation
            if (ptm.isHalted && i + 1 < actions.Count)
            {
                int nextIndex = i + 1;
                ptm.AddContinuation(() => ExecuteFrom(actions, ctx, ptm, nextIndex));
                return;
            }
        }
    }
}

/// <summary>
/// Abstract base class for all game actions that can be executed by cards, artifacts, or enemies
/// </summary>
[Serializable]
public abstract class AbstractAction
{
    /// <summary>
    /// Executes the action within the given context
    /// </summary>
    public abstract void Execute(ActionExecutionContext ctx);
    
    /// <summary>
    /// Returns whether this action can be played given the current game state.
    /// Override in specific actions to prevent playing unless conditions are met.
    /// </summary>
    public virtual bool CanPlay(BattleCardManager cardManager, CardView card) => true;
}
