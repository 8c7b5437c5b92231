/*
 * Completes whenever a MapManager exists and its rest window is active; Snapshot keeps no state.
 */
using UnityEngine;

[System.Serializable]
public class RestWindowShownCondition:AbstractWaitCondition
{
    public override void Snapshot() { }

    public override bool IsComplete()
    {
        MapManager map=Object.FindFirstObjectByType<MapManager>();
        return map!=null&&map.restWindow.gameObject.activeSelf;
    }
}
