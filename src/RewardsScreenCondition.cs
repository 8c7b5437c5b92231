/*
 * Completes whenever a BattleManager exists and its rewards manager object is active; Snapshot
 * keeps no state.
 */
using UnityEngine;

[System.Serializable]
public class RewardsScreenCondition : AbstractWaitCondition
{
    public override void Snapshot() {}

    public override bool IsComplete()
    {
        BattleManager bm=Object.FindFirstObjectByType<BattleManager>();
        return bm!=null&&bm.rewardsManager.gameObject.activeSelf;
    }
}
