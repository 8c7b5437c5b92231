/*
 * Resolves the card at cardIndex in the hand; ElementAtOrDefault gives null for an out-of-range
 * index, so nothing resolves then.
 */
using UnityEngine;
using System.Linq;

[System.Serializable]
public class CardInHandSelector : AbstractHighlightSelector
{
    public int cardIndex;

    public override RectTransform Resolve()
    {
        BattleManager bm = Object.FindFirstObjectByType<BattleManager>();
        if (bm == null)
            return null;

        CardView card = bm.cardManager.hand.ElementAtOrDefault(cardIndex);
        return card != null ? (RectTransform)card.transform : null;
    }
}
