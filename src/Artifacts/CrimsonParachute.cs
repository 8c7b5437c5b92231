/*
 * Sets the run's win-without-rewards flag while the artifact is owned and clears it again on
 * removal.
 */
namespace Artifacts
{
    [System.Serializable]
    public class CrimsonParachute : HardcodedArtifact
    {
        public override void OnAcquired(RunData runData, bool isNewAcquisition = false)
        {
            base.OnAcquired(runData, false);
            runData.winWithoutRewards = true;
        }

        public override void OnRemoved()
        {
            runData.winWithoutRewards = false;
            base.OnRemoved();
        }
    }
}
