/*
 * Counts draw events and, on every seventh one, wishes as many cards as that seventh event drew.
 */
namespace Artifacts
{
    [System.Serializable]
    public class EfreetsLamp : HardcodedArtifact, IHandles<DrawsTriggerArgs>
    {
        private const int DrawsPerWish = 7;

        public void Execute(DrawsTriggerArgs trigger)
        {
            stacks++;
            if (stacks < DrawsPerWish)
                return;
            stacks = 0;

            Trigger();
            // The wish uses the count of the draw event that hit the threshold, not a total across
            // all seven.
            cardManager.WishCards(trigger.count);
        }
    }
}
