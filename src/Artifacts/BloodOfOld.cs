/*
 * On a new acquisition only, raises maximum blood by 15 and then gains blood equal to the new
 * maximum.
 */
namespace Artifacts
{
    [System.Serializable]
    public class BloodOfOld : HardcodedArtifact
    {
        public override void OnAcquired(RunData runData, bool isNewAcquisition = false)
        {
            base.OnAcquired(runData, isNewAcquisition);
            if (isNewAcquisition)
            {
                runData.maximumBlood += 15;
                runData.GainBlood(runData.maximumBlood);
            }
        }
    }
}
