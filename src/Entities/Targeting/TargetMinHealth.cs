/*
 * Returns the enemy with the least current blood, or, with usePercentage, the lowest
 * current-to-maximum ratio. OrderBy is stable, so ties go to the earliest enemy.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Entities.Targeting
{
    [Serializable]
    public class TargetMinHealth : IUnitTargetingStrategy
    {
        [SerializeField] private bool usePercentage;

        public RuntimeBattleUnit[] CalculateTargets(ActionExecutionContext ctx)
        {
            var minUnit = ctx.UnitManager.enemies
                .OrderBy(e => usePercentage ? (float)e.currentBlood / e.maximumBlood : e.currentBlood)
                .First();
            return new[] { minUnit };
        }
    }
}
