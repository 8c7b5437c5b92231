/*
 * Completes after the shop window has been seen active and is then inactive; wasShown latches true
 * at Snapshot or any poll that finds it open.
 */
using UnityEngine;

[System.Serializable]
public class ShopClosedCondition:AbstractWaitCondition
{
    bool wasShown;

    public override void Snapshot()
    {
        MapManager map=Object.FindFirstObjectByType<MapManager>();
        wasShown=map.shopWindow.gameObject.activeSelf;
    }

    public override bool IsComplete()
    {
        bool currentlyShown=Object.FindFirstObjectByType<MapManager>().shopWindow.gameObject.activeSelf;
        if(currentlyShown)wasShown=true;
        return wasShown&&!currentlyShown;
    }
}
