/*
 * Charges a price, paid first from the run's blood shards and then, if allowed, from the caster's
 * blood, and runs the nested actions only when that price is affordable. Execute and CanPlay use
 * the same affordability check. CanPlay evaluates the cost in a preview context built from the
 * card's caster and slots, and it also requires every nested action to be playable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Entities;
using UnityEngine;

namespace Entities.GenericActions
{
	[Serializable]
	public class BankrollAction : TargetlessAction
	{
		[SerializeReference] public AbstractGetter cost;
		[SerializeReference] public List<AbstractAction> actions;

		public override void Execute(ActionExecutionContext ctx)
		{
			int price = cost.GetValue(ctx);
			if (!CanAffordBankroll(ctx.RunData, price)) return;

			// Recorded before spending, so the blood-price source is already set when ModifyBlood
			// takes the remainder from the caster.
			ctx.Caster.lastDamageSource = new DamageSource(DamageCategory.BloodPrice, ctx.PlayedCard?.EffectiveTemplate?.Name);
			SpendBankroll(ctx.RunData, ctx.Caster, price);
			actions.Execute(ctx);
		}

		public override bool CanPlay(BattleCardManager cardManager, CardView card)
		{
			var previewCtx = ActionExecutionContext.CreateForPreview(card.caster, card.runtimeCard.template.targetingSlots, card.runtimeCard.template.calculatorSlots);
			int price = cost.GetValue(previewCtx);
			if (!CanAffordBankroll(previewCtx.RunData, price)) return false;

			foreach (var action in actions)
			{
				if (!action.CanPlay(cardManager, card)) return false;
			}

			return true;
		}

		private static bool CanAffordBankroll(RunData runData, int price)
		{
			if (runData.bloodShards >= price) return true;
			// Example: 3 shards, 10 blood and a price of 8 fails on shards alone, but with
			// canPayBloodForShards set, 3 + 10 >= 8 passes.
			return runData.canPayBloodForShards && runData.bloodShards + runData.currentBlood >= price;
		}

		private static void SpendBankroll(RunData runData, RuntimeBattleUnit caster, int price)
		{
			// Shards are drained first. A price of 8 with 3 shards leaves 0 shards and takes 5
			// from the caster's blood.
			int fromShards = Math.Min(runData.bloodShards, price);
			runData.bloodShards -= fromShards;
			int remainder = price - fromShards;
			if (remainder > 0) caster.ModifyBlood(-remainder);
		}
	}
}
