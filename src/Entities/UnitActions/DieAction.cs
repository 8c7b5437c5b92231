/*
 * Makes the caster lose all of its current blood as self-damage and shows the blood effect. A
 * warning is logged if the caster still has blood afterwards.
 */
using System;
using Entities;
using UnityEngine;

namespace Entities.UnitActions
{
	[Serializable]
	public class DieAction : TargetlessAction
	{
		public override void Execute(ActionExecutionContext ctx)
		{
			var caster = ctx.Caster;
			// At zero blood or below, nothing happens.
			if (caster.currentBlood <= 0) return;
			int bloodCost = caster.currentBlood;
			caster.lastDamageSource = new DamageSource(DamageCategory.SelfDamage, ctx.PlayedCard?.EffectiveTemplate?.Name);
			caster.view.ShowDamageEffect(bloodCost, DamageNumberType.Blood);
			caster.ModifyBlood(-bloodCost);
			if (caster.currentBlood > 0)
				Debug.LogWarning($"DieAction: {caster.name} survived with {caster.currentBlood} blood (had {bloodCost} before)");
		}
	}
}
