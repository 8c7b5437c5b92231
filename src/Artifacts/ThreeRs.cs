namespace Artifacts
{
    /// <summary>
    /// Mirrors the run's consume-to-liquefy counter in its stacks and fires when the counter drops.
    /// </summary>
    [System.Serializable]
    public class ThreeRs : HardcodedArtifact, IHandles<CardFinishedPlayingTriggerArgs>
    {
        public override void OnAcquired(RunData runData, bool isNewAcquisition = false)
        {
            base.OnAcquired(runData, false);
            // Zero means unset, so the counter is started at 1, which shows as 0 stacks.
            if (runData.consumeToLiquefyCounter == 0)
                runData.consumeToLiquefyCounter = 1;
            stacks = runData.consumeToLiquefyCounter - 1;
        }

        public override void OnRemoved()
        {
            // Clearing to zero lets a later acquisition start the counter afresh.
            runData.consumeToLiquefyCounter = 0;
            base.OnRemoved();
        }

        public void Execute(CardFinishedPlayingTriggerArgs trigger)
        {
            var before = stacks;
            stacks = runData.consumeToLiquefyCounter - 1;
            // A drop in the counter after a played card means the countdown wrapped, so the
            // artifact fires.
            if (stacks < before)
                Trigger();
        }
    }
}
