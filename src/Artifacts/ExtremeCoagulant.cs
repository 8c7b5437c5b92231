/*
 * Turns blood lost by the player, or blood lost with no unit attached, into the same number of
 * blood shards.
 */
using UnityEngine;

namespace Artifacts
{
    [System.Serializable]
    public class ExtremeCoagulant : HardcodedArtifact, IHandles<LosingBloodTriggerArgs>
    {
        public void Execute(LosingBloodTriggerArgs args)
        {
            if (args.unit == null || args.unit == unitManager.player)
            {
                args.runData.bloodShards += args.amount;
            }
        }
    }
}
