/*
 * Artifact that, when the player gains a buff in battle and an enemy exists, gives a random enemy
 * one stack of a random non-special debuff.
 */
using System;
using System.Linq;

[Serializable]
public class Pentagram : HardcodedArtifact, IHandles<GainedStatusTriggerArgs>
{
    public void Execute(GainedStatusTriggerArgs trigger)
    {
        if (!IsInBattle) return;
        if (trigger.unit != unitManager.player) return;
        if (trigger.status.Type != StatusType.Buff) return;
        if (unitManager.enemies.Count == 0) return; 

        Status[] statuses = AssetLookup.Statuses
            .Where(s => s.Type == StatusType.Debuff && !s.isSpecial)
            .ToArray();
        if (statuses.Length == 0) return;

        var random = RNGManager.Instance.Battle;

        // The status is drawn before the enemy; Next excludes its upper bound, so both indices
        // stay in range.
        Status status = statuses[random.Next(0, statuses.Length)];
        RuntimeBattleUnit enemy = unitManager.enemies[random.Next(0, unitManager.enemies.Count)];
        // Trigger fires only after every check passes.
        Trigger();
        enemy.ApplyStatus(status, 1);
    }
}
