/*
 * Counts the blood and shield damage the player deals and heals the player by 1 for each full 10,
 * carrying the remainder over.
 */
using System;

[Serializable]
public class CrystalCup : HardcodedArtifact, IHandles<TotalDamageAftereffectsTriggerArgs>
{
    public void Execute(TotalDamageAftereffectsTriggerArgs trigger)
    {
        if (trigger.attacker != unitManager.player) return;
        stacks += trigger.bloodDamage + trigger.shieldDamage;
        // Example: 23 stacks give 2 triggers and leave 3 stacks, and the player heals 2.
        int triggerTimes = stacks / 10;
        if (triggerTimes <= 0) return;
        stacks -= triggerTimes * 10;
        Trigger();
        unitManager.player.Heal(unitManager.player, triggerTimes);
    }
}
