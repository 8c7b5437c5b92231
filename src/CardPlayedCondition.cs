/*
 * Completes once the hand is smaller than it was at Snapshot and no card is in play, so Snapshot
 * must run first.
 */
using System.Linq;
using UnityEngine;

[System.Serializable]
public class CardPlayedCondition:AbstractWaitCondition
{
    int snapshotHandCount;

    public override void Snapshot()
    {
        BattleManager bm=Object.FindFirstObjectByType<BattleManager>();
        snapshotHandCount=bm.cardManager.hand.Count();
    }

    public override bool IsComplete()
    {
        BattleManager bm=Object.FindFirstObjectByType<BattleManager>();
        return bm.cardManager.cardInPlay==null&&bm.cardManager.hand.Count()<snapshotHandCount;
    }
}
