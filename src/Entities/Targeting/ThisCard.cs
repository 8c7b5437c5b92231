/*
 * Targets exactly the card being played, as stored in the context.
 */
using System;
using UnityEngine;

namespace Entities.Targeting
{
    [Serializable]
    public class ThisCard : ICardTargetingStrategy
    {
        public RuntimeCard[] CalculateTargets(ActionExecutionContext ctx)
        {
            return new[] { ctx.PlayedCard };
        }
    }
}
