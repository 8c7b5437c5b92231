/*
 * Discards each targeted card that has a view, animates all of them together into the discard
 * pile, and writes how many were discarded.
 */
using System.Collections.Generic;

namespace Entities.CardActions
{
    [System.Serializable]
    public class DiscardCardsAction : ActionOnCards
    {
        public VariableWrite saveCount = new VariableWrite();

        public override void Execute(ActionExecutionContext ctx)
        {
            var targetCards = ResolveTargets(ctx);
            if (targetCards == null)
                return;

            var cardInfos = new List<ResolveCardInfo>();
            foreach (var card in targetCards)
            {
                // Cards without a view are skipped and not counted.
                if (card?.view == null)
                    continue;

                // The position is recorded before the discard, so the animation starts from where
                // the card was.
                cardInfos.Add(new ResolveCardInfo(card.view, card.view.transform.position));
                ctx.CardManager.DiscardCard(card.view);
            }

            if (cardInfos.Count > 0)
            {
                ctx.BattleManager.animationManager.cardAnimator.AnimateCardsToPile(
                    cardInfos, ctx.CardManager.discardPile.transform);
            }

            // The count written here covers only the cards actually discarded; when the targets
            // were null, the method has already returned and nothing is written.
            saveCount.Write(ctx, cardInfos.Count);
        }
    }
}
