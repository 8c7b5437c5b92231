/*
 * Artifact that turns on the run's retainHalfShield flag while owned and turns it off on removal.
 */
using System;

[Serializable]
public class ShieldStraps : HardcodedArtifact
{
    public override void OnAcquired(RunData runData, bool isNewAcquisition = false)
    {
        base.OnAcquired(runData);
        runData.retainHalfShield = true;
    }
    
    public override void OnRemoved()
    {
        runData.retainHalfShield = false;
        base.OnRemoved();
    }
}
