/*
 * At the start of every player turn, queues a continuation that puts one card, picked at random
 * from all cards, into hand.
 */
using System.Linq;

namespace Artifacts
{
    [System.Serializable]
    public class BlankCard : HardcodedArtifact, IHandles<TurnStartingTriggerArgs>
    {
        public void Execute(TurnStartingTriggerArgs trigger)
        {
            battleManager.playerTurnManager.AddContinuation(() =>
            {
                // Sorting by a fresh battle-RNG value for each card shuffles the list, so First
                // gives a random card.
                var card = AssetLookup.Cards
                    .OrderBy(_ => RNGManager.Instance.Battle.Next())
                    .First();
                Trigger();
                var view = cardManager.SpawnCreatedCard(card, CardPileType.Hand, addMoment: true);
                // The created-card trigger is fired here so that card-created handlers, such as
                // SeeingDouble, react to this card.
                cardManager.FireCardCreatedTrigger(view);
            });
        }
    }
}
