/*
 * Pointer handler on one branch card spawned by the choices panel: hover outlines it only when
 * playable, and a left click on a playable card reports its branch index to the panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ChoiceCardHandler : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler {
    public ChoicesPlace choicesPlace;
    public CardView cardView;
    public int branchIndex;
    public bool isPlayable;

    public void OnPointerEnter(PointerEventData eventData) {
        if (isPlayable) {
            cardView.outline.enabled = true;
        }
    }

    public void OnPointerExit(PointerEventData eventData) {
        // The outline is cleared whatever isPlayable is.
        cardView.outline.enabled = false;
    }

    public void OnPointerClick(PointerEventData eventData) {
        if (eventData.button != PointerEventData.InputButton.Left) return;
        if (!isPlayable) return;

        choicesPlace.OnBranchSelected(branchIndex);
    }

}
