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
            // Zero means unset (a new acquisition, or a continued run, which does not save the
            // counter), so the counter starts from the stacks, which show the counter less one.
            if (runData.consumeToLiquefyCounter == 0)
                runData.consumeToLiquefyCounter = stacks + 1;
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
