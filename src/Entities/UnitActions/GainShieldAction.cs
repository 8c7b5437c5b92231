/*
 * Gives each resolved target shield equal to the amount evaluated for that target.
 */
using System;
using Entities;
using UnityEngine;

namespace Entities.UnitActions
{
	[Serializable]
	public class GainShieldAction : ActionOnUnits
	{
		[SerializeReference] public AbstractGetter amount;

		public override void Execute(ActionExecutionContext ctx)
		{

			foreach (var target in ResolveTargets(ctx))
			{
				target.GainShield(amount.GetValue(ctx, target));
			}
		}
	}
}
