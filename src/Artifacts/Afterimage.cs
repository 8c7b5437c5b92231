/*
 * Counts every card the player plays, whether or not it comes from hand; on the fifth play it
 * resets the count to zero and gives the player one Echo.
 */
using UnityEngine;

namespace Artifacts
{
    [System.Serializable]
    public class Afterimage : HardcodedArtifact, IHandles<PlayingCardTriggerArgs>
    {
        public void Execute(PlayingCardTriggerArgs trigger)
        {
            stacks++;

            if (stacks == 5)
            {
                stacks = 0;
                unitManager.player.ApplyStatus(AssetRegistry.Instance.echoStatus, 1);
            }
        }
    }
}
