/*
 * Shows a card as a tooltip. It builds a RuntimeCard from the content's Card, spawns that card's
 * CardView under this object, and can tint the view as an upgrade preview.
 */
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class CardImageTooltipView : MonoBehaviour, ITooltipView
{   
    private CardView cardView;

    public GameObject GameObject => gameObject;
    public RectTransform RectTransform => (RectTransform)transform;

    public void Initialize(ITooltipContent content)
    {
        CardImageTooltipContent cardContent = (CardImageTooltipContent)content;
        Card baseCard = cardContent.Card;
        
        // Create runtime card and instantiate view
        RuntimeCard runtimeCard = new RuntimeCard(baseCard, true);
        cardView = runtimeCard.CreateView(transform);
    }

    /// <summary>
    /// Call this only after Initialize, because cardView is assigned only there. The tint color and
    /// strength come from the shared UIEffects config.
    /// </summary>
    public void EnableTint()
    {
        UIEffectsConfig config = SharedConfig.Instance.UIEffects;
        cardView.effectController.SetTint(config.UpgradePreviewTintColor, config.UpgradePreviewTintStrength);
    }

    private void OnDestroy()
    {
        // Clean up card view
        if (cardView != null)
        {
            Destroy(cardView.gameObject);
        }
    }
}
