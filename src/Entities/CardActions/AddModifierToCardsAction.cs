/*
 * Adds one configured card modifier to every card that the base targeting resolves for this
 * action.
 */
using UnityEngine;

namespace Entities.CardActions
{
    [System.Serializable]
    public class AddModifierToCardsAction : ActionOnCards
    {
        [SerializeField] private CardModifier modifier;

        public override void Execute(ActionExecutionContext ctx)
        {
            var targetCards = ResolveTargets(ctx);
            // A null target list ends the action without changing anything.
            if (targetCards == null)
                return;

            foreach (var card in targetCards)
            {
                // The same modifier instance from the asset is passed to each card.
                card.AddModifier(modifier);
            }
        }
    }
}
