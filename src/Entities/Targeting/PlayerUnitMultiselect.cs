/*
 * Returns the units the player selected, taken from the context, or an empty array when none are
 * set. Count has an inspector minimum of 1.
 */
using System;
using UnityEngine;

namespace Entities.Targeting
{
    [Serializable]
    public class PlayerUnitMultiselect : IUnitTargetingStrategy
    {
        [SerializeField, Min(1)] private int count = 1;
        public int Count => count;

        public RuntimeBattleUnit[] CalculateTargets(ActionExecutionContext ctx)
        {
            return ctx.PlayerSelectedUnitTargets ?? Array.Empty<RuntimeBattleUnit>();
        }
    }
}
