/*
 * Each time a card is flashed, applies one Weakness to every enemy.
 */
using System;

namespace Artifacts
{
    [System.Serializable]
    public class FlashpowderSatchel : HardcodedArtifact, IHandles<CardFlashedTriggerArgs>
    {
        public void Execute(CardFlashedTriggerArgs trigger)
        {
            Trigger();

            var weaknessStatus = AssetRegistry.Instance.weaknessStatus;
            foreach (var enemy in unitManager.enemies)
                enemy.ApplyStatus(weaknessStatus, 1);
        }
    }
}
