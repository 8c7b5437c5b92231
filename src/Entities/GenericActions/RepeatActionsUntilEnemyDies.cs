/*
 * Repeats the actions until a pass lowers the enemy count or the caster's blood drops to zero or
 * below. Every pass signals a new beat first. While the turn manager is halted, the next pass is
 * queued as a continuation rather than run at once.
 */
using System;
using System.Collections.Generic;
using Entities;
using Entities.UnitActions;
using UnityEngine;

namespace Entities.GenericActions
{
	[Serializable]
	public class RepeatActionsUntilEnemyDies : TargetlessAction
	{
		[SerializeReference] public List<AbstractAction> actions;

		public override void Execute(ActionExecutionContext ctx)
		{
			ExecuteLoop(ctx);
		}

		private void ExecuteLoop(ActionExecutionContext ctx)
		{
			var halter = ctx.BattleManager?.playerTurnManager;
			int countBefore = ctx.UnitManager.enemies.Count;

			ctx.OnNewBeat?.Invoke();
			actions.Execute(ctx);

			if (ctx.UnitManager.enemies.Count < countBefore || ctx.Caster.currentBlood <= 0)
				return;

			if (halter != null && halter.isHalted)
			{
				halter.AddContinuation(() => ExecuteLoop(ctx));
				return;
			}

			ExecuteLoop(ctx);
		}
	}
}
