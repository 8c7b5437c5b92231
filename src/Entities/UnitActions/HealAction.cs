/*
 * Evaluates the amount for each target and has the caster heal each resolved target by it.
 */
using System;
using Entities;
using UnityEngine;

namespace Entities.UnitActions
{
	[Serializable]
	public class HealAction : ActionOnUnits
	{
		[SerializeReference] public AbstractGetter amount;

		public override void Execute(ActionExecutionContext ctx)
		{

			foreach (var target in ResolveTargets(ctx))
			{
				int val = amount.GetValue(ctx, target);
				ctx.Caster.Heal(target, val);
			}
		}
	}
}
