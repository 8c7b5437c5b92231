/*
 * Passes pointer events on a reward card to its RewardsManager and CardView. A click toggles
 * selection of this card, and hover shows or hides its tooltips.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class RewardCardHandler : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    public CardView cardView;
    private RewardsManager rewardsManager;

    public void Initialize(RewardsManager manager, CardView view)
    {
        rewardsManager = manager;
        cardView = view;
        UpdateOutline();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Clicking the already selected card clears the selection. Every click then refreshes all
        // card outlines, because selecting one card deselects another.
        if (rewardsManager.selectedCardView == cardView)
            rewardsManager.SelectCard(null);
        else
            rewardsManager.SelectCard(cardView);

        rewardsManager.RefreshAllCardOutlines();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        cardView.ShowTooltips();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        cardView.HideTooltips();
    }

    public void UpdateOutline()
    {
        // Only the manager's selected card shows its outline.
        cardView.outline.enabled = rewardsManager.selectedCardView == cardView;
    }
}
