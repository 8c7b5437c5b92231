/*
 * On turn 1 only, queues a continuation that plays the trigger animation and gives the player 10
 * shield.
 */
using System;

[Serializable]
public class DuctTape : HardcodedArtifact, IHandles<TurnStartingTriggerArgs>
{
    public void Execute(TurnStartingTriggerArgs trigger)
    {
        if (trigger.TurnNumber != 1) return;
        battleManager.playerTurnManager.AddContinuation(() =>
        {
            Trigger();
            unitManager.player.GainShield(10);
        });
    }
}
