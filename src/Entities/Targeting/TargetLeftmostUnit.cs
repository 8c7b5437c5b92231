/*
 * Returns the first enemy in the enemy list as a one-element array, or an empty array when no
 * enemies remain.
 */
using System;
using UnityEngine;

namespace Entities.Targeting
{
    [Serializable]
    public class TargetLeftmostUnit : IUnitTargetingStrategy
    {
        public RuntimeBattleUnit[] CalculateTargets(ActionExecutionContext ctx)
        {
            var enemies = ctx.UnitManager.enemies;
            if (enemies.Count == 0) return Array.Empty<RuntimeBattleUnit>();

            // First enemy in the list is leftmost
            return new[] { enemies[0] };
        }
    }
}
