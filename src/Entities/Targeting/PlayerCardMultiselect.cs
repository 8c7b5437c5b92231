/*
 * Returns the cards the player selected, taken from the context, or an empty array when none are
 * set. Count has an inspector minimum of 1.
 */
using System;
using UnityEngine;

namespace Entities.Targeting
{
    [Serializable]
    public class PlayerCardMultiselect : ICardTargetingStrategy
    {
        [SerializeField, Min(1)] private int count = 1;
        public int Count => count;

        public RuntimeCard[] CalculateTargets(ActionExecutionContext ctx)
        {
            return ctx.PlayerSelectedCardTargets ?? Array.Empty<RuntimeCard>();
        }
    }
}
