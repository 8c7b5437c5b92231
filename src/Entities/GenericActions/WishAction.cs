/*
 * Wishes a number of cards, with the count read from the configured getter at execution time.
 */
using UnityEngine;

namespace Entities.GenericActions
{
    [System.Serializable]
    public class WishAction : TargetlessAction
    {
        [SerializeReference]
        public AbstractGetter amount;

        public override void Execute(ActionExecutionContext ctx)
        {
            var count = amount.GetValue(ctx);
            ctx.CardManager.WishCards(count);
        }
    }
}
