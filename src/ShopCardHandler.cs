/*
 * Forwards pointer enter and exit on a shop card to that card's tooltips; Initialize must supply
 * the view before any hover.
 */
using UnityEngine.EventSystems;
using UnityEngine;

public class ShopCardHandler : MonoBehaviour,
    IPointerEnterHandler, IPointerExitHandler
{
    private CardView cardView;

    public void Initialize(CardView view)
    {
        cardView = view;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        cardView.ShowTooltips();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        cardView.HideTooltips();
    }
}
