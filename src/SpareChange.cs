/*
 * On the first turn only, the artifact queues a continuation that triggers and adds 5 blood
 * shards.
 */
using System;

[Serializable]
public class SpareChange : HardcodedArtifact, IHandles<TurnStartingTriggerArgs>
{
    public void Execute(TurnStartingTriggerArgs trigger)
    {
        if (trigger.TurnNumber != 1) return;
        battleManager.playerTurnManager.AddContinuation(() =>
        {
            Trigger();
            runData.bloodShards += 5;
        });
    }
}
