/*
 * Snapshots one enemy. It keeps the template GUID and the action counter, active branch index and
 * turns taken from its enemy state, and stores the unit itself through UnitSaveData.
 */
using System;

[Serializable]
public class EnemySaveData
{
    public string enemyConfigGuid;
    public int actionCounter;
    public int activeBranchIndex;
    public int turnsTaken;
    public UnitSaveData unitData;

    public static EnemySaveData FromEnemy(RuntimeBattleUnit enemy)
    {
        return new EnemySaveData
        {
            enemyConfigGuid = enemy.template.guid,
            actionCounter = enemy.enemy.actionCounter,
            activeBranchIndex = enemy.enemy.activeBranchIndex,
            turnsTaken = enemy.enemy.turnsTaken,
            unitData = UnitSaveData.FromUnit(enemy)
        };
    }
}
