/*
 * Pointer handler on a card offered as a target: a left click hands the card to targeting as its
 * selection, and hover sets the targeting hover flag and lifts the card in the hand.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CardTargetSelectionHandler : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler {
    public Targeting targeting;
    public CardView cardView;
    public HandView handView;

    public void OnPointerClick(PointerEventData eventData) {
        if (eventData.button != PointerEventData.InputButton.Left) return;

        targeting.SelectCardTarget(cardView);
    }

    public void OnPointerEnter(PointerEventData eventData) {
        targeting.hoveringCard = true;
        // Moving the card to the end of its siblings draws it above its neighbours while hovered.
        cardView.transform.SetAsLastSibling();
        handView.HoverCard(cardView);
    }

    public void OnPointerExit(PointerEventData eventData) {
        targeting.hoveringCard = false;
        handView.ReattachCard();
    }

}
