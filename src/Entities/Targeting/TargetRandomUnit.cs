/*
 * Picks one unit uniformly with the battle RNG. When IncludePlayer is set, one extra top index
 * stands for the player.
 */
using System;
using UnityEngine;

namespace Entities.Targeting
{
    [Serializable]
    public class TargetRandomUnit : IUnitTargetingStrategy
    {
        public bool IncludePlayer = false;
        public RuntimeBattleUnit[] CalculateTargets(ActionExecutionContext ctx)
        {
            var enemies = ctx.UnitManager.enemies;
            int maxIndex = enemies.Count;
            if (IncludePlayer)
                maxIndex++;
            if (maxIndex == 0)
                return Array.Empty<RuntimeBattleUnit>();

            // Next(0, maxIndex) excludes maxIndex. With two enemies and the player included, 0 and
            // 1 pick enemies and 2 picks the player.
            int randomIndex = RNGManager.Instance.Battle.Next(0, maxIndex);

            if (IncludePlayer && randomIndex == maxIndex - 1)
                return new[] { ctx.UnitManager.player };

            return new[] { enemies[randomIndex] };
        }
    }
}
