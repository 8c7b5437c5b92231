/*
 * Reduces the shield of each resolved target by the amount evaluated for that target.
 */
using System;
using Entities;
using UnityEngine;

namespace Entities.UnitActions
{
	[Serializable]
	public class LoseShieldAction : ActionOnUnits
	{
		[SerializeReference] public AbstractGetter amount;

		public override void Execute(ActionExecutionContext ctx)
		{

			foreach (var target in ResolveTargets(ctx))
			{
				target.ReduceShield(amount.GetValue(ctx, target));
			}
		}
	}
}
