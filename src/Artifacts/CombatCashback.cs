/*
 * Adds its stack count to the shard reward of one battle and then removes itself from the run when
 * that battle ends.
 */
using System;
using UnityEngine;

namespace Artifacts
{
    [Serializable]
    public class CombatCashback : HardcodedArtifact
    {
        public override void OnBattleStart(BattleManager battleManager)
        {
            base.OnBattleStart(battleManager);
            // The stack value is read when the battle starts, so stack changes during the battle
            // do not alter this reward.
            battleManager.shardRewardModifiers.Add(new ShardRewardModifier
            {
                addValue = new StaticValueGetter { value = stacks },
            });
        }

        public override void OnBattleEnd()
        {
            runData.RemoveArtifact(artifactInstance);
            base.OnBattleEnd();
        }
    }
}
