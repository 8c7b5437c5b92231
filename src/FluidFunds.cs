/*
 * While held, sets the run flag that lets the player pay blood for shards, and clears it again on
 * removal.
 */
using System;

[Serializable]
public class FluidFunds : HardcodedArtifact
{
    public override void OnAcquired(RunData runData, bool isNewAcquisition = false)
    {
        base.OnAcquired(runData, isNewAcquisition: false);
        runData.canPayBloodForShards = true;
    }

    public override void OnRemoved()
    {
        runData.canPayBloodForShards = false;
        base.OnRemoved();
    }
}
