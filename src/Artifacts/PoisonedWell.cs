/*
 * Each time a card is liquefied, applies one Weakness to every enemy.
 */
using System;

namespace Artifacts
{
    [System.Serializable]
    public class PoisonedWell : HardcodedArtifact, IHandles<CardLiquefiedTriggerArgs>
    {
        public void Execute(CardLiquefiedTriggerArgs trigger)
        {
            Trigger();
            
            var weaknessStatus = AssetRegistry.Instance.weaknessStatus;
            foreach (var enemy in unitManager.enemies)
                enemy.ApplyStatus(weaknessStatus, 1);
        }
    }
}
