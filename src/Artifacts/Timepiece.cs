/*
 * Sets the run's extra rest action flag while the artifact is owned and clears it again on
 * removal.
 */
namespace Artifacts
{
    [System.Serializable]
    public class Timepiece : HardcodedArtifact
    {
        public override void OnAcquired(RunData runData, bool isNewAcquisition = false)
        {
            base.OnAcquired(runData, false);
            runData.restExtraAction = true;
        }

        public override void OnRemoved()
        {
            runData.restExtraAction = false;
            base.OnRemoved();
        }
    }
}
