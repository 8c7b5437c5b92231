/*
 * Gives hover feedback for a card in a collection view. On pointer enter it previews the upgraded
 * version and that version's tooltips if one exists, and otherwise shows the card's own tooltips;
 * on exit it hides both.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CollectionCardHandler : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public CardView cardView;
    public RuntimeCard runtimeCard;

    /// <summary>
    /// Must run before any pointer event, since both handlers dereference runtimeCard and cardView.
    /// </summary>
    public void Initialize(RuntimeCard runtimeCard, CardView view)
    {
        this.runtimeCard = runtimeCard;
        cardView = view;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (runtimeCard.template.UpgradedVersion != null)
        {
            cardView.ShowUpgradePreview(runtimeCard.template.UpgradedVersion);
            cardView.ShowTooltipsFor(runtimeCard.template.UpgradedVersion, null);
        } else
        {
            cardView.ShowTooltips();
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        cardView.HideUpgradePreview();
        cardView.HideTooltips();
    }
}
