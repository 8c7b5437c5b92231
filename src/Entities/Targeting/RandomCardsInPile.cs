/*
 * Picks cards from one of the card manager's piles: either all of them, or up to amount chosen at
 * random with the battle RNG.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Entities.Targeting
{
    [Serializable]
    public class RandomCardsInPile : ICardTargetingStrategy
    {
        [SerializeField] public CardPileType targetPile;
        [SerializeField] public int amount = 1;
        [SerializeField] public bool allCards;

        public RuntimeCard[] CalculateTargets(ActionExecutionContext ctx)
        {
            var pile = GetTargetPile(ctx.CardManager);
            // An unrecognized pile type yields null rather than an empty array.
            if (pile == null) return null;

            var cards = pile.Select(cv => cv.runtimeCard);

            if (allCards)
            {
                return cards.ToArray();
            }

            // amountだけランダムに選択
            int actualAmount = Mathf.Min(amount, cards.Count());
            // Ordering by a fresh random key for each card shuffles the pile, and Take keeps the
            // first actualAmount.
            return cards.OrderBy(_ => RNGManager.Instance.Battle.Next()).Take(actualAmount).ToArray();
        }

        /// <summary>
        /// Maps the enum to its pile. The hand is returned directly; the other piles are returned
        /// through their cards collection.
        /// </summary>
        private IEnumerable<CardView> GetTargetPile(BattleCardManager cardManager)
        {
            switch (targetPile)
            {
                case CardPileType.DrawPile: return cardManager.drawPile.cards;
                case CardPileType.Hand: return cardManager.hand;
                case CardPileType.DiscardPile: return cardManager.discardPile.cards;
                case CardPileType.LiquefyPile: return cardManager.liquefyPile.cards;
                case CardPileType.ConsumedCards: return cardManager.consumedPile.cards;
                default: return null;
            }
        }

    }
}
