/*
 * Gives the player a flat +1 heal-dealt modifier for each battle and takes it off when the battle
 * ends.
 */
using System;
using UnityEngine;

namespace Artifacts
{
    [System.Serializable]
    public class Bandaids : HardcodedArtifact
    {
        public override void OnBattleStart(BattleManager battleManager)
        {
            base.OnBattleStart(battleManager);

            var modifier = new HealDealtUnitModifier
            {
                addValue = new StaticValueGetter { value = 1 },
                source = this,
            };
            // The modifier is tagged with this artifact as its source, so the end-of-battle
            // removal takes off only what this artifact added.
            unitManager.player.AddModifier(modifier);
        }

        public override void OnBattleEnd()
        {
            unitManager.player.RemoveModifiersBySource(this);
            base.OnBattleEnd();
        }
    }
}
