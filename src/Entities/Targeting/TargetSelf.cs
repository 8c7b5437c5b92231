/*
 * Always targets the caster held in the execution context.
 */
using System;
using UnityEngine;

namespace Entities.Targeting
{
    [Serializable]
    public class TargetSelf : IUnitTargetingStrategy
    {
        public RuntimeBattleUnit[] CalculateTargets(ActionExecutionContext ctx)
        {
            return new[] { ctx.Caster };
        }
    }
}
