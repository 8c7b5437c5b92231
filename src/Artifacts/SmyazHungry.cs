/*
 * Adds up the blood prices paid; once the total reaches the threshold, it replaces itself with
 * another artifact that carries the total over.
 */
using UnityEngine;

namespace Artifacts
{
    [System.Serializable]
    public class SmyazHungry : HardcodedArtifact, IHandles<BloodPricePaidTriggerArgs>
    {
        public Artifact transformInto;
        /// <summary>
        /// The threshold defaults to 30 and can be set per asset.
        /// </summary>
        public int threshold = 30;

        public void Execute(BloodPricePaidTriggerArgs args)
        {
            stacks += args.amount;
            Trigger();
            if (stacks >= threshold)
            {
                var saved = stacks;
                var newArtifact = runData.ReplaceArtifact(artifactInstance, transformInto);
                var hardcoded = newArtifact.template.hardcodedArtifact;
                // The full total carries over, including any amount over the threshold; for
                // example, 25 stacks plus a price of 8 gives 33, which passes 33 on.
                hardcoded.stacks = saved;
                // The swap happens during a battle, after battle-start calls have already run, so
                // the replacement's battle-start setup is run by hand here.
                hardcoded.OnBattleStart(battleManager);
            }
        }
    }
}
