/*
 * Artifact that sets the run's shop service price cap to 100 while owned and back to 0 when
 * removed.
 */
using System;
using DG.Tweening;
using UnityEngine;

[Serializable]
public class LoyaltyCard : HardcodedArtifact
{
    public override void OnAcquired(RunData runData, bool isNewAcquisition = false)
    {
        base.OnAcquired(runData);
        runData.shopServicePriceCap = 100;
    }
    
    public override void OnRemoved()
    {
        runData.shopServicePriceCap = 0;
        base.OnRemoved();
    }
}
