/*
 * Creates a number of cards in a chosen pile and fires the created-card trigger for each one; the
 * card is either fixed or picked at random from the type, class and rarity filters that are turned
 * on. It also supplies a tooltip that shows the fixed card's image.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Entities.CardActions
{
    [Serializable]
    public class CreateCardsAction : TargetlessAction, ITooltipProvider
    {
        [SerializeReference] public AbstractGetter amount;

        /// <summary>
        /// When set, each created card is drawn at random and the card field is overwritten.
        /// </summary>
        public bool randomCard;

        public CardPileType pile;

        /// <summary>
        /// Each by-flag turns on its filter; a filter left off lets every card through on that
        /// criterion.
        /// </summary>
        public bool byType;
        [SerializeField] private CardType type;

        public bool byClass;
        [SerializeField] private CharacterClass characterClass;

        public bool byRarity;
        [SerializeField] private Rarity rarity;

        [SerializeField] public Card card;

        public bool addMoment;

        public bool onTop;

        public override void Execute(ActionExecutionContext ctx)
        {
            var count = amount.GetValue(ctx);
            for (var i = 0; i < count; i++)
            {
                if (randomCard)
                {
                    // Sorting by battle-RNG values shuffles all cards, and the first one that
                    // passes the filters is chosen; for example, with only byType on and Attack as
                    // the type, any attack card of any class or rarity can be picked.
                    card = AssetLookup.Cards
                        .OrderBy(_ => RNGManager.Instance.Battle.Next())
                        .FirstOrDefault(c =>
                            (!byType || c.Type.Matches(type)) &&
                            (!byClass || c.Class == characterClass) &&
                            (!byRarity || c.Rarity == rarity)
                        );
                }
                var view = ctx.CardManager.SpawnCreatedCard(card, pile, onTop, addMoment);
                // Firing the trigger for each card lets created-card handlers react to every copy.
                ctx.CardManager.FireCardCreatedTrigger(view);
            }
        }

        public ITooltipContent[] GetTooltipContent()
        {
            // A random card has no fixed image to show, so it gives an empty tooltip.
            if (randomCard || card == null)
                return Array.Empty<ITooltipContent>();
            return new ITooltipContent[]
            {
                new CardImageTooltipContent { Card = card },
            };
        }
    }
}
