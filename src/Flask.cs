/*
 * On turn 1 only, queues a continuation that plays the trigger animation and heals the player for
 * 6.
 */
using System;

[Serializable]
public class Flask : HardcodedArtifact, IHandles<TurnStartingTriggerArgs>
{
    public void Execute(TurnStartingTriggerArgs trigger)
    {
        if (trigger.TurnNumber != 1) return;
        battleManager.playerTurnManager.AddContinuation(() =>
        {
            Trigger();
            unitManager.player.Heal(unitManager.player, 6);
        });
    }
}
