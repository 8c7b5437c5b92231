/*
 * Runs a list of actions a computed number of times, after the count is adjusted by
 * UnitModifierCalculator.CalculateRepeat. If the player turn manager is halted after an iteration
 * and more remain, the rest is registered as a continuation that resumes at the next index.
 */
using System;
using System.Collections.Generic;
using Entities;
using Entities.Targeting;
using UnityEngine;
using Entities.UnitActions;

namespace Entities.GenericActions
{
	[Serializable]
	public class RepeatAction : TargetlessAction
	{
		[SerializeReference] public AbstractGetter repeats;
		[SerializeReference]
		public List<AbstractAction> actions;

		public override void Execute(ActionExecutionContext ctx)
		{
			int count = repeats.GetValue(ctx);
			count = UnitModifierCalculator.CalculateRepeat(count, ctx.Caster, ctx);
			ExecuteLoop(ctx, count, 0);
		}

		private void ExecuteLoop(ActionExecutionContext ctx, int count, int startIndex)
		{
			var halter = ctx.BattleManager?.playerTurnManager;

			for (int i = startIndex; i < count; i++)
			{
				// A new beat is signalled before every iteration except the first.
				if (i > 0)
					ctx.OnNewBeat?.Invoke();
				actions.Execute(ctx);

				if (halter != null && halter.isHalted && i + 1 < count)
				{
					int next = i + 1;
					halter.AddContinuation(() => ExecuteLoop(ctx, count, next));
					return;
				}
			}
		}
	}
}
