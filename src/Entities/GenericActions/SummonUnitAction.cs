/*
 * Spawns one unit, either fixed or picked at random from a list, and places it beside the caster
 * in the enemy order. During an animation phase the unit stays hidden until a deferred visual step
 * fades it in.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Entities.GenericActions
{
	[Serializable]
	public class SummonUnitAction : TargetlessAction
	{
		public enum Position
		{
			Left,
			Right
		}

		public Position position;
		public bool random;
		public BattleUnit unit;
		public List<BattleUnit> units;

		public override void Execute(ActionExecutionContext ctx)
		{
			// No summon happens once three enemies are present.
			if (ctx.UnitManager.enemies.Count >= 3) return;

			var unitToSpawn = random ? units[RNGManager.Instance.Battle.Next(units.Count)] : unit;
			var spawned = ctx.UnitManager.SpawnUnit(unitToSpawn);

			// If the caster is an enemy, the new unit goes at the caster's index (left) or index +
			// 1 (right), with list order and scene sibling order kept in step; otherwise it is not
			// repositioned.
			int casterIndex = ctx.UnitManager.enemies.IndexOf(ctx.Caster);
			if (casterIndex >= 0)
			{
				int insertIndex = position == Position.Left ? casterIndex : casterIndex + 1;
				ctx.UnitManager.enemies.Remove(spawned);
				ctx.UnitManager.enemies.Insert(insertIndex, spawned);
				spawned.transform.SetSiblingIndex(insertIndex);
			}

			// Defer fade-in animation to animation phase if in one
			if (AnimationManager.Active != null)
			{
				spawned.view.canvasGroup.alpha = 0;
				AnimationManager.Active.DeferVisual(() =>
				{
					spawned.view.canvasGroup.alpha = 1f;
					AudioManager.Instance.PlaySummonSFX();
				});
			}
		}
	}
}
