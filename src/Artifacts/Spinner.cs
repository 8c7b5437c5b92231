/*
 * Whenever the draw pile restarts, adds the upgrade modifier from the asset registry to one random
 * card that has an upgraded version.
 */
using System.Linq;
using UnityEngine;

namespace Artifacts
{
    [System.Serializable]
    public class Spinner : HardcodedArtifact, IHandles<RestartingDrawTriggerArgs>
    {
        public void Execute(RestartingDrawTriggerArgs trigger)
        {
            // The candidates are taken from the draw pile, the discard pile and the hand, using
            // each card's effective template.
            var candidates = cardManager.drawPile.cards
                .Concat(cardManager.discardPile.cards)
                .Concat(cardManager.hand)
                .Where(cv => cv.runtimeCard.EffectiveTemplate.UpgradedVersion != null)
                .ToList();
            if (candidates.Count == 0)
                return;

            Trigger();
            var target = candidates[RNGManager.Instance.Battle.Next() % candidates.Count];
            target.runtimeCard.AddModifier(AssetRegistry.Instance.spinnerUpgradeModifier);
        }
    }
}
