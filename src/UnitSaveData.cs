/*
 * Captures a battle unit's health, shield and status list as serializable data, with each status
 * reduced to its guid and stack count.
 */
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class UnitSaveData
{
    public int currentBlood;
    public int maximumBlood;
    public List<StatusSaveData> statuses = new List<StatusSaveData>();
    public int shield = 0;
    
    public static UnitSaveData FromUnit(RuntimeBattleUnit unit)
    {
        // The saved maximum blood adds each status behaviour's offset to the live value; for
        // example, maximum 30 with one status returning -5 saves 25. Statuses without a behaviour
        // add nothing.
        int savedMaxBlood = unit.maximumBlood;
        foreach (var s in unit.statuses)
        {
            if (s.HardcodedBehaviour != null)
                savedMaxBlood += s.HardcodedBehaviour.GetSavedMaxBloodOffset();
        }
        return new UnitSaveData
        {
            currentBlood = unit.currentBlood,
            maximumBlood = savedMaxBlood,
            shield = unit.shield,
            statuses = unit.statuses
                .Select(StatusSaveData.FromStatus)
                .ToList()
        };
    }
    
    [System.Serializable]
    public class StatusSaveData
    {
        public string statusGuid;
        public int stacks;
        
        public static StatusSaveData FromStatus(Status status)
        {
            return new StatusSaveData
            {
                statusGuid = status.guid,
                stacks = status.Stacks
            };
        }
    }
}
