using System;
using System.Collections.Generic;

[Serializable]
public class ResonanceSpool : HardcodedArtifact, IHandles<TurnStartingTriggerArgs>
{
    public void Execute(TurnStartingTriggerArgs trigger)
    {
        // Deferred as a continuation so the damage resolves after the turn-start flow rather than
        // inside the trigger.
        battleManager.playerTurnManager.AddContinuation(() =>
        {
            Trigger();
            // Create a copy of the enemies list to avoid modification during iteration
            var enemies = new List<RuntimeBattleUnit>(unitManager.enemies);

            // Iterates a copy because a killed enemy can leave unitManager.enemies during the
            // loop.
            foreach (var enemy in enemies)
            {
                enemy.TakeDamage(unitManager.player, 1, false);
            }
        });
    }
}
