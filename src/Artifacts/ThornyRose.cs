/*
 * For each battle, gives the player's damage dealt a 0.5 multiplier, and applies Hemorrhage to
 * targets equal to the blood damage the player deals them.
 */
using System;
using UnityEngine;

namespace Artifacts
{
    [System.Serializable]
    public class ThornyRose : HardcodedArtifact, IHandles<TotalDamageAftereffectsTriggerArgs>
    {
        public override void OnBattleStart(BattleManager battleManager)
        {
            base.OnBattleStart(battleManager);

            var modifier = new DamageDealtUnitModifier
            {
                multValue = 0.5f,
                source = this,
            };
            // The modifier is tagged with this artifact as its source, so removal at battle end
            // takes off only this modifier.
            unitManager.player.AddModifier(modifier);
        }

        public override void OnBattleEnd()
        {
            unitManager.player.RemoveModifiersBySource(this);
            base.OnBattleEnd();
        }

        public void Execute(TotalDamageAftereffectsTriggerArgs args)
        {
            // Only hits by the player that reached blood count; a hit that 6 blood damage got
            // through applies 6 Hemorrhage.
            if (args.attacker == unitManager.player && args.bloodDamage > 0)
            {
                args.target.ApplyStatus(AssetRegistry.Instance.hemorrhageStatus, args.bloodDamage);
            }
        }
    }
}
