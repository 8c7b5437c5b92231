using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Deals 3 damage to every enemy each time a restarting-draw trigger fires, credited to the player.
/// </summary>
[Serializable]
public class HardReset : HardcodedArtifact, IHandles<RestartingDrawTriggerArgs>
{
    public void Execute(RestartingDrawTriggerArgs trigger)
    {
        Trigger();
        
        // Create a copy of the enemies list to avoid modification during iteration
        var enemies = new List<RuntimeBattleUnit>(unitManager.enemies);
        
        // Iterates a snapshot because damage can kill an enemy and remove it from the live list
        // mid-loop.
        foreach (var enemy in enemies)
        {
            enemy.TakeDamage(unitManager.player, 3, false);
        }
    }
}
