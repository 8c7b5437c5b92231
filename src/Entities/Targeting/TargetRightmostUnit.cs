/*
 * Returns the last enemy in the list as a one-element array, or an empty array when there are no
 * enemies.
 */
using System;
using UnityEngine;

namespace Entities.Targeting
{
    [Serializable]
    public class TargetRightmostUnit : IUnitTargetingStrategy
    {
        public RuntimeBattleUnit[] CalculateTargets(ActionExecutionContext ctx)
        {
            var enemies = ctx.UnitManager.enemies;
            if (enemies.Count == 0) return Array.Empty<RuntimeBattleUnit>();

            return new[] { enemies[enemies.Count - 1] };
        }
    }
}
