/*
 * Returns the units whose current blood is below their maximum. Candidates are the enemies plus,
 * when includePlayer is set, the player first; units at full blood are left out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Entities.Targeting
{
    [Serializable]
    public class TargetWoundedUnits : IUnitTargetingStrategy
    {
        [SerializeField] private bool includePlayer;

        public RuntimeBattleUnit[] CalculateTargets(ActionExecutionContext ctx)
        {
            var allUnits = new List<RuntimeBattleUnit>();

            if (includePlayer)
                allUnits.Add(ctx.UnitManager.player);

            allUnits.AddRange(ctx.UnitManager.enemies);

            return allUnits.Where(u => u.currentBlood < u.maximumBlood).ToArray();
        }
    }
}
