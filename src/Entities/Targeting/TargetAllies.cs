using System;
using System.Collections.Generic;
using UnityEngine;

namespace Entities.Targeting
{
    [Serializable]
    public class TargetAllies : IUnitTargetingStrategy
    {
        /// <summary>
        /// Only enemy casters have allies: every other enemy, in list order. A non-enemy caster
        /// always gets an empty array.
        /// </summary>
        public RuntimeBattleUnit[] CalculateTargets(ActionExecutionContext ctx)
        {
            // If caster is player, there are no allies
            if (!ctx.Caster.template.isEnemy)
                return Array.Empty<RuntimeBattleUnit>();

            // For enemies, return all other enemies
            var allies = new List<RuntimeBattleUnit>();
            foreach (var enemy in ctx.UnitManager.enemies)
            {
                if (enemy != ctx.Caster)
                    allies.Add(enemy);
            }

            return allies.ToArray();
        }
    }
}
