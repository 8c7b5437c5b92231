/*
 * Removes all current blood from each resolved target that still has some and shows the blood
 * effect. A warning is logged for any target that survives.
 */
using System;
using Entities;
using UnityEngine;

namespace Entities.UnitActions
{
	[Serializable]
	public class KillAction : ActionOnUnits
	{
		public override void Execute(ActionExecutionContext ctx)
		{

			var targets = ResolveTargets(ctx);
			foreach (var target in targets)
			{
				// Units at zero blood or below are skipped.
				if (target.currentBlood <= 0) continue;
				int bloodCost = target.currentBlood;
				target.view.ShowDamageEffect(bloodCost, DamageNumberType.Blood);
				target.ModifyBlood(-bloodCost);
				if (target.currentBlood > 0)
					Debug.LogWarning($"KillAction: {target.name} survived with {target.currentBlood} blood (had {bloodCost} before)");
			}
		}
	}
}
