/*
 * Records the turn number at Snapshot and completes once it has grown, that is, when a later
 * player turn has begun.
 */
using UnityEngine;

[System.Serializable]
public class PlayerTurnStartCondition:AbstractWaitCondition
{
    int snapshotTurnNumber;

    public override void Snapshot()
    {
        BattleManager bm=Object.FindFirstObjectByType<BattleManager>();
        snapshotTurnNumber=bm.playerTurnManager.turnNumber;
    }

    public override bool IsComplete()
    {
        BattleManager bm=Object.FindFirstObjectByType<BattleManager>();
        return bm.playerTurnManager.turnNumber>snapshotTurnNumber;
    }
}
