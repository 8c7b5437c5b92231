/*
 * After each attack card finishes playing, queues a continuation that draws one card, limited to
 * attack cards.
 */
using UnityEngine;

namespace Artifacts
{
    [System.Serializable]
    public class Pincushion : HardcodedArtifact, IHandles<CardFinishedPlayingTriggerArgs>
    {
        public void Execute(CardFinishedPlayingTriggerArgs trigger)
        {
            if (!trigger.Card.Type.Matches(CardType.Attack))
                return;
            
            Trigger();

            battleManager.playerTurnManager.AddContinuation(() =>
            {
                // The filter limits the draw to attack cards.
                cardManager.DrawCards(1, c => c.Type.Matches(CardType.Attack));
            });
        }
    }
}
