/*
 * Counts attack cards played in a row during the turn and, when the turn ends, turns that count
 * into Surge for the player, paid for with self-damage.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Artifacts
{
    [System.Serializable]
    public class FanTheFlames : HardcodedArtifact, IHandles<CardFinishedPlayingTriggerArgs>, IHandles<TurnEndingTriggerArgs>
    {
        /// <summary>
        /// Cards listed here neither add to the streak nor break it.
        /// </summary>
        [SerializeField]
        public List<Card> exceptionCards;

        public void Execute(CardFinishedPlayingTriggerArgs trigger)
        {
            if (exceptionCards != null && exceptionCards.Contains(trigger.Card))
                return;
            
            if (trigger.Card.Type.Matches(CardType.Attack))
            {
                stacks++;
                return;
            }
            
            // Any card that is not an attack and not in the exception list breaks the streak.
            stacks = 0;
        }
        
        public void Execute(TurnEndingTriggerArgs trigger)
        {
            if (stacks == 0)
                return;
            
            Trigger();
            unitManager.player.ApplyStatus(AssetRegistry.Instance.surgeStatus, stacks);
            // The damage source is set before the self-damage so that the damage is put down to
            // this artifact. For example, attack, attack, skill, attack leaves 1 stack, which
            // gives 1 Surge and 1 damage.
            unitManager.player.lastDamageSource = new DamageSource(DamageCategory.Artifact, artifact.Name);
            unitManager.player.TakeDamage(unitManager.player, stacks, false);

            stacks = 0;
        }

        public override void OnBattleEnd()
        {
            base.OnBattleEnd();
            stacks = 0;
        }
    }
}
