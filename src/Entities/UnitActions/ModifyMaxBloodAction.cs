/*
 * Changes each resolved target's maximum blood by a per-target amount, passed to ModifyMaxBlood as
 * evaluated.
 */
using System;
using Entities;
using UnityEngine;

namespace Entities.UnitActions
{
	[Serializable]
	public class ModifyMaxBloodAction : ActionOnUnits
	{
		[SerializeReference] public AbstractGetter amount;

		public override void Execute(ActionExecutionContext ctx)
		{

			foreach (var target in ResolveTargets(ctx))
			{
				int val = amount.GetValue(ctx, target);
				target.ModifyMaxBlood(val);
			}
		}
	}
}
