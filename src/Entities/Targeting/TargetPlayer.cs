/*
 * Always targets the unit manager's player, whoever the caster is.
 */
using System;
using UnityEngine;

namespace Entities.Targeting
{
    [Serializable]
    public class TargetPlayer : IUnitTargetingStrategy
    {
        public RuntimeBattleUnit[] CalculateTargets(ActionExecutionContext ctx)
        {
            return new[] { ctx.UnitManager.player };
        }
    }
}
