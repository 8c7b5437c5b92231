/*
 * Drives a hand card through hover, click and drag. Hover lifts the card and shows tooltips unless
 * it is the card in play or a drag is under way. CheckPlayability gates both click and drag: the
 * card must not be unplayable, its blood price must fit the player's budget, enough other hand
 * cards must remain for required hand-card targets, and every action must allow play. A click, or
 * a drag released over the play space, passes the card to the player turn manager's Target. A drag
 * needing exactly one unit target and no card target instead starts single-target drag mode,
 * resolved on release against the unit under the pointer.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public class HandCardInteractionHandler : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler {
    public CardView cardView;
    public HandView handView;
    public BattleCardManager cardManager;
    public PlayerTurnManager playerTurnManager;
    public Targeting targeting;

    private bool isDraggingOverPlaySpace;

    public void OnPointerEnter(PointerEventData eventData) {
        if (cardManager.cardInPlay == cardView) return;
        if (handView.detachmentState == DetachmentState.Dragged) return;
        cardView.transform.SetAsLastSibling();
        cardView.ShowTooltips();
        handView.HoverCard(cardView);
    }

    public void OnPointerExit(PointerEventData eventData) {
        if (cardManager.cardInPlay == cardView) return;
        if (handView.detachmentState == DetachmentState.Dragged) return;
        cardView.HideTooltips();
        handView.ReattachCard();
    }

    public bool CheckPlayability() {
        KeywordFlags keywords = cardView.runtimeCard.GetKeywordFlags();
        if (keywords.HasFlag(KeywordFlags.Unplayable)) return false;
        if (cardView.runtimeCard.GetBloodPrice() > cardManager.bloodPricePayer.GetBudget(cardManager.battleManager.unitManager.player)) return false;
        TargetingSlots slots = cardView.runtimeCard.EffectiveTemplate.targetingSlots;
        ChooseAction chooseAction = ChooseAction.Find(cardView.runtimeCard.EffectiveTemplate.Actions);
        // A choose action supplies its own minimum when present; otherwise the total from the
        // targeting slots is used.
        int reqCards = chooseAction?.GetMinRequiredHandCards(slots) ?? slots.GetTotalRequiredHandCards();
        // Count() - 1 leaves out this card itself: needing 2 hand cards with 3 in hand gives 2,
        // which passes; with 2 in hand it gives 1, which fails.
        if (reqCards > 0 && cardManager.hand.Count() - 1 < reqCards) return false;

        foreach (var action in cardView.runtimeCard.EffectiveTemplate.Actions) {
            if (!action.CanPlay(cardManager, cardView)) return false;
        }

        return true;
    }

    public void OnPointerClick(PointerEventData eventData) {
        if (eventData.dragging) return;
        if (eventData.button != PointerEventData.InputButton.Left) return;
        if (cardManager.cardInPlay != null) return;
        if (!CheckPlayability()) return;

        cardView.HideTooltips();
        // Cards with no card targets switch targeting to click-play mode before targeting starts.
        if (cardView.runtimeCard.EffectiveTemplate.targetingSlots.GetRequiredCardTargetCount() == 0) {
            targeting.clickPlayMode = true;
        }
        playerTurnManager.Target(cardView);
    }

    public void OnBeginDrag(PointerEventData eventData) {
        if (eventData.button != PointerEventData.InputButton.Left) {
            // Clearing pointerDrag stops the event system from sending OnDrag and OnEndDrag for
            // this gesture.
            eventData.pointerDrag = null;
            return;
        }
        // As with a click, no drag starts while another card is in play.
        if (cardManager.cardInPlay != null || !CheckPlayability()) {
            eventData.pointerDrag = null;
            return;
        }

        cardView.HideTooltips();

        TargetingSlots slots = cardView.runtimeCard.EffectiveTemplate.targetingSlots;
        // With one unit target and no card target, the card stays hovered in the hand and
        // targeting starts at once, the drag acting as an aim.
        if (slots.GetRequiredUnitTargetCount() == 1 && slots.GetRequiredCardTargetCount() == 0) {
            handView.HoverCard(cardView);
            targeting.singleTargetDragMode = true;
            targeting.sourceCard = cardView;
            playerTurnManager.Target(cardView);
            enabled = true;
            return;
        }

        // Otherwise the card is moved two levels above the hand and drawn last, so it floats over
        // the hand while dragged.
        cardView.transform.SetParent(handView.transform.parent.parent);
        cardView.transform.SetAsLastSibling();
        transform.localRotation = Quaternion.identity;
        handView.DetachCard(cardView);
    }

    public void OnDrag(PointerEventData eventData) {
        if (targeting.singleTargetDragMode) return;
        if (handView.detachmentState != DetachmentState.Dragged) return;

        cardView.transform.position = eventData.position;
        bool overPlaySpace = handView.IsInPlaySpace(eventData.position);
        // The outline is toggled only when the over-play-space state changes, not on every drag
        // event.
        if (overPlaySpace != isDraggingOverPlaySpace) {
            isDraggingOverPlaySpace = overPlaySpace;
            cardView.outline.enabled = isDraggingOverPlaySpace;
        }
    }

    public void OnEndDrag(PointerEventData eventData) {
        if (targeting.singleTargetDragMode) {
            GameObject hit = eventData.pointerCurrentRaycast.gameObject;
            // Looks for the unit handler on the hit object or its parents; a miss or an invalid
            // unit cancels targeting.
            BattleUnitTargetingHandler unitHandler = hit != null ? hit.GetComponentInParent<BattleUnitTargetingHandler>() : null;
            if (unitHandler != null && targeting.IsValidUnitTarget(unitHandler.unit)) {
                targeting.SelectTarget(unitHandler.unit);
            } else {
                playerTurnManager.CancelTargeting();
            }
            return;
        }

        if (handView.detachmentState != DetachmentState.Dragged) return;

        if (isDraggingOverPlaySpace) {
            isDraggingOverPlaySpace = false;
            cardView.outline.enabled = false;
            playerTurnManager.Target(cardView);
        } else {
            // When dropped outside the play space, the card returns to the card container keeping
            // its local values (worldPositionStays false) and is reattached to the hand view.
            cardView.transform.SetParent(handView.cardContainer, false);
            handView.ReattachCard();
        }
    }

}
