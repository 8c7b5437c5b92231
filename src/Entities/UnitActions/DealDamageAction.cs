/*
 * Damages each resolved target by an amount evaluated per target. It can also spread reduced
 * damage to later enemies (runThrough) or to adjacent enemies (collateral); runThrough wins when
 * both are set. The undeniable flag is applied to the caster for the whole action and then
 * restored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Entities;
using UnityEngine;

namespace Entities.UnitActions
{
	[Serializable]
	public class DealDamageAction : ActionOnUnits
	{
		[SerializeReference] public AbstractGetter amount;
		public bool runThrough;
		public bool collateral;
		public bool undeniable;

		public override void Execute(ActionExecutionContext ctx)
		{
			AnimationManager.Active?.MarkBeatIfCurrentHasDamage();

			// Saved so the caster's own undeniable state is put back after the loop, whatever this
			// action set.
			bool originalUndeniable = ctx.Caster.undeniable;

			if (undeniable)
			{
				ctx.Caster.undeniable = true;
			}

			foreach (var target in ResolveTargets(ctx))
			{
				// Only an enemy attacking a non-enemy records an attack damage source, named after
				// the attacking unit.
				if (ctx.Caster.template.isEnemy && !target.template.isEnemy)
				{
					target.lastDamageSource = new DamageSource(DamageCategory.EnemyAttack, ctx.Caster.template.unitName);
				}

				int baseValue = amount.GetValue(ctx, target);
				ctx.Caster.DealDamage(target, baseValue, true);

				if (runThrough)
				{
					// deal damage to all enemies after this one
					ExecuteRunThrough(ctx, target, baseValue);
				}
				else if (collateral)
				{
					// deal damage to adjacent enemies -1
					ExecuteCollateral(ctx, target, baseValue);
				}
			}

			ctx.Caster.undeniable = originalUndeniable;
		}

		private void ExecuteRunThrough(ActionExecutionContext ctx, RuntimeBattleUnit target, int baseValue)
		{
			var enemies = ctx.UnitManager.enemies;
			int idx = enemies.IndexOf(target);
			if (idx < 0) return;

			// Collect targets after primary target
			List<RuntimeBattleUnit> remaining = new List<RuntimeBattleUnit>();
			// The units are copied first because damage may remove enemies; the Contains check
			// then skips units that are already gone.
			for (int i = idx + 1; i < enemies.Count; i++)
				remaining.Add(enemies[i]);

			int pass = 1;
			foreach (var unit in remaining)
			{
				if (!enemies.Contains(unit)) continue;
				// Damage falls by one for each unit hit: a base of 5 gives 4, 3 and 2 to the next
				// three enemies.
				int dmg = baseValue - pass;
				ctx.Caster.DealDamage(unit, dmg, true);
				pass++;
			}
		}

		private void ExecuteCollateral(ActionExecutionContext ctx, RuntimeBattleUnit target, int baseValue)
		{
			var enemies = ctx.UnitManager.enemies;
			int idx = enemies.IndexOf(target);
			if (idx < 0) return;
			// Neighbours take one less than the base, so a base of 1 or less deals no collateral
			// damage.
			int dmg = baseValue - 1;
			if (dmg <= 0) return;

			// Collect adjacent targets
			List<RuntimeBattleUnit> adjacent = new List<RuntimeBattleUnit>();
			if (idx - 1 >= 0) adjacent.Add(enemies[idx - 1]);
			if (idx + 1 < enemies.Count) adjacent.Add(enemies[idx + 1]);

			foreach (var unit in adjacent)
			{
				if (!enemies.Contains(unit)) continue;
				ctx.Caster.DealDamage(unit, dmg, true);
			}
		}

	}
}
