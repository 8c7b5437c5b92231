/*
 * Returns the enemy with the most current blood, or, with usePercentage, the highest
 * current-to-maximum ratio. OrderByDescending is stable, so ties go to the earliest enemy.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Entities.Targeting
{
    [Serializable]
    public class TargetMaxHealth : IUnitTargetingStrategy
    {
        [SerializeField] private bool usePercentage;

        public RuntimeBattleUnit[] CalculateTargets(ActionExecutionContext ctx)
        {
            var maxUnit = ctx.UnitManager.enemies
                .OrderByDescending(e => usePercentage ? (float)e.currentBlood / e.maximumBlood : e.currentBlood)
                .First();
            return new[] { maxUnit };
        }
    }
}
