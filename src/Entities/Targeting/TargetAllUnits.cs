/*
 * Returns every enemy in list order, preceded by the player when includePlayer is set, as a new
 * array on each call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Entities.Targeting
{
    [Serializable]
    public class TargetAllUnits : IUnitTargetingStrategy
    {
        [SerializeField] private bool includePlayer;

        public RuntimeBattleUnit[] CalculateTargets(ActionExecutionContext ctx)
        {
            var allUnits = new List<RuntimeBattleUnit>();

            if (includePlayer)
                allUnits.Add(ctx.UnitManager.player);

            allUnits.AddRange(ctx.UnitManager.enemies);

            return allUnits.ToArray();
        }
    }
}
