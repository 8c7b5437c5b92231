using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Configures a CardView to interact with the deck view system.
/// </summary>
public class DeckViewCardHandler : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    public CardView cardView;
    public RuntimeCard runtimeCard;
    private DeckViewWindow deckViewWindow;
    private bool allowSelection;
    private DeckViewMode mode;
    private bool showUpgradePreview;

    /// <summary>
    /// Called when the card is added to the DeckView.
    /// </summary>
    public void Initialize(RuntimeCard runtimeCard, DeckViewWindow window, CardView view, bool allowSelection, DeckViewMode mode, bool showUpgradePreview = false)
    {
        this.runtimeCard = runtimeCard;
        this.deckViewWindow = window;
        this.cardView = view;
        this.allowSelection = allowSelection;
        this.mode = mode;
        // Upgrade mode forces the preview on regardless of the window's flag, which ShowUpgrade
        // always passes as false.
        this.showUpgradePreview = showUpgradePreview || mode == DeckViewMode.Upgrade; // Always show upgrade preview in Upgrade mode
        // Outline starts from the window's selection set, so a handler created after a selection
        // still shows its state.
        UpdateOutline();
    }

    /// <summary>
    /// Called when one of the cards in the DeckView is clicked.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        // View mode spawns cards with selection off, so clicks there never reach the window.
        if (!allowSelection) return;
        deckViewWindow.ToggleCardSelection(runtimeCard, cardView);
    }

    /// <summary>
    /// Called when the mouse is over one of the cards in the DeckView.
    /// Will show a preview of the card's upgrade.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        // Cards with no UpgradedVersion fall back to their own tooltips even when the preview is
        // on.
        if (showUpgradePreview && runtimeCard.template.UpgradedVersion != null)
        {
            cardView.ShowUpgradePreview(runtimeCard.template.UpgradedVersion);
            cardView.ShowTooltipsFor(runtimeCard.template.UpgradedVersion, null);
        }
        else
        {
            cardView.ShowTooltips();
        }
    }

    /// <summary>
    /// Called when the mouse is no longer over one of the cards in the DeckView.
    /// Will hide the tooltips.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        // Both are hidden on exit whichever branch ran on enter.
        cardView.HideUpgradePreview();
        cardView.HideTooltips();
    }

    public void UpdateOutline()
    {
        // Requires deckViewWindow to be set, so Initialize must run before this.
        cardView.outline.enabled = deckViewWindow.IsCardSelected(runtimeCard);
    }
}
