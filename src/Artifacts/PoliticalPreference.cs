/*
 * Doubles the major-artifact reward of one boss battle and then removes itself; in other battles
 * it does nothing and stays.
 */
using System;
using UnityEngine;

namespace Artifacts
{
    [System.Serializable]
    public class PoliticalPreference : HardcodedArtifact
    {
        public override void OnBattleStart(BattleManager battleManager)
        {
            base.OnBattleStart(battleManager);

            if (runData.pendingBattleType == BattleType.Boss)
            {
                battleManager.artifactRewardModifiers.Add(new ArtifactRewardModifier { artifactType = ArtifactType.Major, count = 2 });
            }
        }

        public override void OnBattleEnd()
        {
            // The battle type is checked again here, so the artifact outlasts every common and
            // elite battle and goes only after a boss battle.
            if (runData.pendingBattleType == BattleType.Boss)
                runData.RemoveArtifact(artifactInstance);
            base.OnBattleEnd();
        }
    }
}
