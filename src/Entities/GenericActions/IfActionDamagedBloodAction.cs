/*
 * Runs a unit action, then runs the follow-up actions only if every unit it targeted ends with
 * less blood than before.
 */
using System;
using System.Collections.Generic;
using Entities;
using UnityEngine;

namespace Entities.GenericActions
{
	[Serializable]
	public class IfActionDamagedBloodAction : TargetlessAction
	{
		[SerializeReference] public ActionOnUnits action;
		[SerializeReference] public List<AbstractAction> thenActions;

		public override void Execute(ActionExecutionContext ctx)
		{
			// Targets are resolved once and used both for the blood snapshot and for the
			// comparison afterwards.
			var targets = ctx.Slots.CalculateUnitTargets(action.targetSlot, ctx);
			int[] bloodBefore = new int[targets.Length];
			for (int i = 0; i < targets.Length; i++)
				bloodBefore[i] = targets[i].currentBlood;

			action.Execute(ctx);

			// With no targets there is nothing to compare, so the follow-ups are skipped.
			if (targets.Length == 0) return;

			bool allLostBlood = true;
			for (int i = 0; i < targets.Length; i++)
			{
				if (targets[i].currentBlood >= bloodBefore[i])
				{
					allLostBlood = false;
					break;
				}
			}
			if (allLostBlood)
				thenActions.Execute(ctx);
		}
	}
}
