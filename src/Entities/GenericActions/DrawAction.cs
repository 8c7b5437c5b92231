/*
 * Draws a computed number of cards, optionally only those that match a type, class and rarity
 * filter. Each enabled flag adds one condition, and the conditions must all hold.
 */
using System;
using Entities;
using UnityEngine;

namespace Entities.GenericActions
{
	[Serializable]
	public class DrawAction : TargetlessAction
	{
		[SerializeReference] public AbstractGetter amount;

		public bool byType;
		[SerializeField] CardType type;

		public bool byClass;
		[SerializeField] CharacterClass characterClass;

		public bool byRarity;
		[SerializeField] Rarity rarity;

		private bool HasFilter => byType || byClass || byRarity;

		/// <summary>
		/// Returns true only if the card passes every enabled check; with no flags set, any card is
		/// accepted.
		/// </summary>
		private bool MatchesFilter(Card card)
		{
			if (byType && !card.Type.Matches(type)) return false;
			if (byClass && card.Class != characterClass) return false;
			if (byRarity && card.Rarity != rarity) return false;
			return true;
		}

		public override void Execute(ActionExecutionContext ctx)
		{
			int val = amount.GetValue(ctx);
			if (HasFilter)
			{
				// Pass a filter lambda to DrawCards
				ctx.CardManager.DrawCards(val, MatchesFilter);
			}
			else
			{
				ctx.CardManager.DrawCards(val, null);
			}
		}
	}
}
