/*
 * At the start of every player turn, gives the player one Surge and one Endurance.
 */
using UnityEngine;

namespace Artifacts
{
    [System.Serializable]
    public class StraightEdge : HardcodedArtifact, IHandles<TurnStartingTriggerArgs>
    {
        public void Execute(TurnStartingTriggerArgs trigger)
        {
            unitManager.player.ApplyStatus(AssetRegistry.Instance.surgeStatus, 1);
            unitManager.player.ApplyStatus(AssetRegistry.Instance.enduranceStatus, 1);
            Trigger();
        }
    }
}
