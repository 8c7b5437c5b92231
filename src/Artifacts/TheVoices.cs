/*
 * At the start of every player turn, queues a continuation that flashes one card.
 */
namespace Artifacts
{
    [System.Serializable]
    public class TheVoices : HardcodedArtifact, IHandles<TurnStartingTriggerArgs>
    {
        public void Execute(TurnStartingTriggerArgs trigger)
        {
            battleManager.playerTurnManager.AddContinuation(() =>
            {
                Trigger();
                cardManager.FlashCards(1);
            });
        }
    }
}
