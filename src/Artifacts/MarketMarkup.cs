/*
 * When the player enters a shop, grants blood shards equal to its stacks and then removes itself
 * from the run.
 */
using System;
using UnityEngine;

namespace Artifacts
{
    [System.Serializable]
    public class MarketMarkup : HardcodedArtifact, IHandles<EnteringShopTriggerArgs>
    {
        public void Execute(EnteringShopTriggerArgs trigger)
        {
            trigger.runData.bloodShards += stacks;
            trigger.runData.RemoveArtifact(artifactInstance);
        }
    }
}
