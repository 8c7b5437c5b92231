/*
 * Removes a per-target amount of blood from each resolved target and shows the blood effect;
 * amounts of zero or less do nothing.
 */
using System;
using Entities;
using UnityEngine;

namespace Entities.UnitActions
{
	[Serializable]
	public class LoseBloodAction : ActionOnUnits
	{
		[SerializeReference] public AbstractGetter amount;

		public override void Execute(ActionExecutionContext ctx)
		{
			foreach (var target in ResolveTargets(ctx))
			{
				int val = amount.GetValue(ctx, target);
				if (val > 0)
				{
					// Only non-enemy targets record self-damage, attributed to the played card.
					if (!target.template.isEnemy)
					{
						target.lastDamageSource = new DamageSource(DamageCategory.SelfDamage, ctx.PlayedCard?.EffectiveTemplate?.Name);
					}
					target.view.ShowDamageEffect(val, DamageNumberType.Blood);
					target.ModifyBlood(-val);
				}
			}
		}
	}
}
