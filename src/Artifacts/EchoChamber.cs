/*
 * Counts cards played from hand and, on every third one, resolves the configured damage action
 * with the player as source.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Artifacts
{
    [System.Serializable]
    public class EchoChamber : HardcodedArtifact, IHandles<PlayingCardTriggerArgs>
    {
        [SerializeReference]
        public AbstractAction dealDamageAction;
        /// <summary>
        /// These slots are handed to the resolve call unchanged, so the targets come from how the
        /// asset is set up.
        /// </summary>
        public TargetingSlots targetingSlots = new TargetingSlots();

        
        public void Execute(PlayingCardTriggerArgs trigger)
        {
            if (!trigger.FromHand) return;
            
            stacks++;

            if (stacks == 3)
            {
                stacks = 0;
                unitManager.Resolve(unitManager.player, new List<AbstractAction> { dealDamageAction }, targetingSlots);
            }
        }
    }
}
