/*
 * Evaluates the amount getter in the current context and asks the card manager to flash that many
 * cards.
 */
using System;
using Entities;
using UnityEngine;

namespace Entities.GenericActions
{
	[Serializable]
	public class FlashAction : TargetlessAction
	{
		[SerializeReference] public AbstractGetter amount;

		public override void Execute(ActionExecutionContext ctx)
		{
			ctx.CardManager.FlashCards(amount.GetValue(ctx));
		}
	}
}
