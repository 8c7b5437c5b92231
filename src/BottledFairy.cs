/*
 * When a turn starts, queues a continuation on the player turn manager that plays the trigger
 * animation and wishes one card.
 */
using System;

[Serializable]
public class BottledFairy : HardcodedArtifact, IHandles<TurnStartingTriggerArgs>
{
    public void Execute(TurnStartingTriggerArgs trigger)
    {
        battleManager.playerTurnManager.AddContinuation(() =>
        {
            Trigger();
            cardManager.WishCards(1);
        });
    }
}
