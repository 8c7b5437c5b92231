/*
 * Artifact that, when the player gains a debuff during battle, gives the player one stack of a
 * random non-special buff drawn from the battle random source.
 */
using System;
using System.Linq;

[Serializable]
public class Rosary : HardcodedArtifact, IHandles<GainedStatusTriggerArgs>
{
    public void Execute(GainedStatusTriggerArgs trigger)
    {
        if (!IsInBattle) return;
        if (trigger.unit != unitManager.player) return;
        if (trigger.status.Type != StatusType.Debuff) return;
        
        Status[] statuses = AssetLookup.Statuses
            .Where(s => s.Type == StatusType.Buff && !s.isSpecial)
            .ToArray();
        // With no eligible buffs, nothing is triggered.
        if (statuses.Length == 0) return;

        var random = RNGManager.Instance.Battle;

        Status status = statuses[random.Next(0, statuses.Length)];
        Trigger();
        unitManager.player.ApplyStatus(status, 1);
    }
}
