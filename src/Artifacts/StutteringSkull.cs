/*
 * Gives the player a +1 repeat modifier for each battle and takes it off when the battle ends.
 */
using System;
using UnityEngine;

namespace Artifacts
{
    [System.Serializable]
    public class StutteringSkull : HardcodedArtifact
    {
        public override void OnBattleStart(BattleManager battleManager)
        {
            base.OnBattleStart(battleManager);

            var modifier = new RepeatUnitModifier
            {
                addValue = new StaticValueGetter { value = 1 },
                source = this,
            };
            // The modifier is tagged with this artifact as its source, so removal by source takes
            // off only this artifact's modifier.
            unitManager.player.AddModifier(modifier);
        }

        public override void OnBattleEnd()
        {
            unitManager.player.RemoveModifiersBySource(this);
            base.OnBattleEnd();
        }
    }
}
