/*
 * Copies each created card into hand, up to three copies for each turn, with the count reset at
 * turn start and at battle end.
 */
namespace Artifacts
{
    [System.Serializable]
    public class SeeingDouble : HardcodedArtifact, IHandles<CardCreatedTriggerArgs>, IHandles<TurnStartingTriggerArgs>
    {
        private const int CopiesPerTurn = 3;
        /// <summary>
        /// This flag blocks re-entry: firing the created-card trigger for a copy calls Execute
        /// again, which without the flag would copy the copy.
        /// </summary>
        private bool isCreating;

        public void Execute(TurnStartingTriggerArgs trigger)
        {
            stacks = 0;
        }

        public override void OnBattleEnd()
        {
            stacks = 0;
        }

        public void Execute(CardCreatedTriggerArgs trigger)
        {
            if (isCreating)
                return;
            // Once three copies have been made this turn, further created cards are not copied
            // until the next turn start resets stacks.
            if (stacks >= CopiesPerTurn)
                return;

            stacks++;
            isCreating = true;
            Trigger();
            var runtimeCard = trigger.cardView.runtimeCard;
            var view = cardManager.SpawnCardCopy(runtimeCard, CardPileType.Hand, addMoment: true);
            cardManager.FireCardCreatedTrigger(view);
            isCreating = false;
        }
    }
}
