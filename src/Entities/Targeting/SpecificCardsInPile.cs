/*
 * Selects cards from one pile that match either a type/class/rarity filter or one specific card,
 * and returns all matches or the first amount of them in pile order. The filters take precedence:
 * specificCard is checked only when no filter flag is set. When neither applies, or the pile type
 * is unrecognized, the result is null instead of an array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Entities.Targeting
{
    [Serializable]
    public class SpecificCardsInPile : ICardTargetingStrategy
    {
        [SerializeField] private CardPileType targetPile;
        [SerializeField] private int amount = 1;
        [SerializeField] private bool allCards;

        [SerializeField] private bool byType;
        [SerializeField] private CardType cardType;

        [SerializeField] private bool byClass;
        [SerializeField] private CharacterClass characterClass;

        [SerializeField] private bool byRarity;
        [SerializeField] private Rarity rarity;

        /// <summary>
        /// Compared by template guid, so every copy of this card's template in the pile matches.
        /// </summary>
        [SerializeField] private Card specificCard;

        private bool HasAnyFilter => byType || byClass || byRarity;

        public RuntimeCard[] CalculateTargets(ActionExecutionContext ctx)
        {
            var pile = GetTargetPile(ctx.CardManager);
            if (pile == null) return null;

            var filteredCards = ApplyFilters(pile);
            // Null here means that neither a filter nor a specific card is configured.
            if (filteredCards == null) return null;

            if (allCards)
            {
                return filteredCards.ToArray();
            }
            else
            {
                // amountだけ選択
                int actualAmount = Mathf.Min(amount, filteredCards.Count());
                // Cards are taken in pile order, not at random. For example, amount 2 with five
                // matches returns the first two. The query is lazy, so Count and Take each
                // enumerate the pile.
                return filteredCards.Take(actualAmount).ToArray();
            }
        }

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

        /// <summary>
        /// Builds a lazy query over the pile's runtime cards and tests each card's template.
        /// </summary>
        private IEnumerable<RuntimeCard> ApplyFilters(IEnumerable<CardView> pile)
        {
            var cards = pile.Select(cv => cv.runtimeCard);

            // フィルターがあるか確認
            if (HasAnyFilter)
            {
                // Every enabled flag must pass and disabled flags add nothing. For example, byType
                // plus byRarity matches both type and rarity, with any class.
                return cards.Where(rc =>
                {
                    var card = rc.template;

                    // カードタイプでフィルター
                    if (byType && !card.Type.Matches(cardType))
                    {
                        return false;
                    }

                    // クラスでフィルター
                    if (byClass && card.Class != characterClass)
                    {
                        return false;
                    }

                    // レアリティでフィルター
                    if (byRarity && card.Rarity != rarity)
                    {
                        return false;
                    }

                    return true;
                });
            }
            else if (specificCard != null)
            {
                return cards.Where(rc => rc.template.guid == specificCard.guid);
            }
            else
            {
                return null;
            }
        }
    }
}
