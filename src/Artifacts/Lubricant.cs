/*
 * On the first player turn of a battle only, queues a continuation that draws five extra cards.
 */
namespace Artifacts
{
    [System.Serializable]
    public class Lubricant : HardcodedArtifact, IHandles<TurnStartingTriggerArgs>
    {
        public void Execute(TurnStartingTriggerArgs trigger)
        {
            if (trigger.TurnNumber != 1)
                return;

            battleManager.playerTurnManager.AddContinuation(() =>
            {
                Trigger();
                cardManager.DrawCards(5);
            });
        }
    }
}
