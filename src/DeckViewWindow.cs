using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Window responsible for spawning CardView objects corresponding to the player's deck.
/// Will also handle interactions with the cards for selecting which to Remove or Upgrade.
/// </summary>
public class DeckViewWindow : MonoBehaviour, IPointerClickHandler
{
    [Header("UI References")]
    [SerializeField] private TMP_Text titleText;
    [SerializeField] private Transform cardContainer;
    [SerializeField] public Button confirmButton;
    [SerializeField] private Button cancelButton;
    [SerializeField] private TMP_Text confirmButtonText;
    [SerializeField] private TMP_Text cancelButtonText;

    public DeckViewMode mode; // View, Remove, Upgrade
    private bool showUpgradePreview;
    public bool allowCancel;

    private List<CardView> spawnedCards = new List<CardView>();
    private HashSet<RuntimeCard> selectedCards = new HashSet<RuntimeCard>();

    private int requiredSelectionCount;
    private Action onCompleted;
    private Action<List<RuntimeCard>> onConfirmed;

    void Start()
    {
        var ui = SharedConfig.Instance.UIStrings;
        if (confirmButtonText)
            confirmButtonText.SetLocalized(ui.ConfirmButtonText);
        if (cancelButtonText)
            cancelButtonText.SetLocalized(ui.CancelButtonText);
        // Listeners are added once here; the Show methods reuse the same buttons without adding
        // more.
        confirmButton.onClick.AddListener(OnConfirmClicked);
        cancelButton.onClick.AddListener(Close);
    }

    /// <summary>
    /// Handles clicking outside the card area (e.g., on the title area or background).
    /// Will close the window if allowed, otherwise play a shake animation to indicate the window cannot be closed.
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerClick(PointerEventData eventData)
    {
        // Make sure we only close the DeckView window if we click outside of the card area
        // to prevent accidental closures when trying to interact with cards.
        if (eventData.pointerCurrentRaycast.gameObject != gameObject) return;

        // If in View mode or if cancel has been flagged, close the window immediately
        if (mode == DeckViewMode.View || allowCancel)
        {
            Close();
        }

        // Otherwise, play a shake animation on the title to indicate that the window cannot be closed
        else
        {
            var titleRect = titleText.rectTransform;
            // Finishing running tweens first keeps repeated clicks from stacking shakes and
            // drifting the title away from its resting position.
            titleRect.DOComplete();
            titleText.DOComplete();
            // Tweens to red, then back to white once the first tween ends.
            titleText.DOColor(Color.red, 0.1f).OnComplete(() => { titleText.DOColor(Color.white, 0.3f); });
            titleRect.DOShakeAnchorPos(0.4f, new Vector2(15f, 0f), 20, 90, false);
        }
    }

    /// <summary>
    /// Displays all the cards in the player's deck in View mode.
    /// The cards will not be selectable or removable.
    /// The DeckView is closed when the player clicks the background area.
    /// </summary>
    /// <param name="title">The text displayed at the top of the window.</param>
    /// <param name="cards">The runtime cards to spawn in the DeckView.</param>
    public void ShowView(string title, IEnumerable<RuntimeCard> cards, Action onCompleted = null, bool showUpgradePreview = false)
    {
        mode = DeckViewMode.View;
        this.showUpgradePreview = showUpgradePreview;
        allowCancel = false;
        this.onCompleted = onCompleted;
        // Clearing onConfirmed means a stray confirm in View mode only runs onCompleted.
        onConfirmed = null;
        // Zero required picks with no spawned selection keeps the confirm logic consistent if the
        // button is ever shown.
        requiredSelectionCount = 0;

        titleText.text = title;
        confirmButton.gameObject.SetActive(false);
        cancelButton.gameObject.SetActive(false);

        // Clearing before spawning also empties the selection left from a previous session.
        ClearCards();
        SpawnCards(cards, allowSelection: false);
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Displays the cards of the given CardView objects in View mode, in random order.
    /// The cards will not be selectable or removable.
    /// The DeckView is closed when the player clicks the background area.
    /// </summary>
    /// <param name="title">The text displayed at the top of the window.</param>
    /// <param name="cardViews">The card views whose runtime cards are spawned in the DeckView.</param>
    public void ShowViewFromCardViews(string title, IEnumerable<CardView> cardViews, Action onCompleted = null)
    {
        // OrderBy draws a fresh random key per card once, giving a shuffle; the query is deferred
        // until SpawnCards enumerates it.
        var cards = cardViews.Select(cv => cv.runtimeCard).OrderBy(_ => UnityEngine.Random.value); // Randomize order
        ShowView(title, cards, onCompleted, showUpgradePreview: false);
    }

    /// <summary>
    /// Displays all the cards in the player's deck in Remove mode.
    /// The provided number of cards must be confirmed before closing the DeckView.
    /// If allowCancel is true, the player can close the window without confirming a selection.
    /// </summary>
    /// <param name="count">The number of cards required to be selected.</param>
    /// <param name="cards">The runtime cards to spawn in the DeckView.</param>
    /// <param name="onConfirmed">Activates when the player confirms their selection. Receives the list of selected cards.</param>
    /// <param name="onCompleted">Activates after either onConfirmed has processed or the window was closed without confirming a selection.</param>
    public void ShowRemove(int count, IEnumerable<RuntimeCard> cards, Action<List<RuntimeCard>> onConfirmed, Action onCompleted = null, bool allowCancel = false)
    {
        mode = DeckViewMode.Remove;
        this.showUpgradePreview = false;  // Always false in Remove mode
        this.allowCancel = allowCancel;
        this.onCompleted = onCompleted;
        this.onConfirmed = onConfirmed;
        this.requiredSelectionCount = count;


        // The format string receives count as its first argument.
        titleText.text = string.Format(SharedConfig.Instance.UIStrings.RemoveCardTitleFormat, count);
        confirmButton.gameObject.SetActive(true);
        cancelButton.gameObject.SetActive(allowCancel);

        ClearCards();
        SpawnCards(cards, allowSelection: true);
        // Runs after spawning because the check depends on how many cards were spawned.
        UpdateConfirmButton();

        gameObject.SetActive(true);
    }

    /// <summary>
    /// Displays all the cards in the player's deck in Upgrade mode.
    /// The provided number of cards must be confirmed before closing the DeckView.
    /// If allowCancel is true, the player can close the window without confirming a selection.
    /// Cards that cannot be upgraded due to UpgradedVersion being null will not be shown in the DeckView.
    /// </summary>
    /// <param name="count">The number of cards required to be selected.</param>
    /// <param name="cards">The runtime cards to spawn in the DeckView.</param>
    /// <param name="onConfirmed">Activates when the player confirms their selection. Receives the list of selected cards.</param>
    /// <param name="onCompleted">Activates after either onConfirmed has processed or the window was closed without confirming a selection.</param>
    public void ShowUpgrade(int count, IEnumerable<RuntimeCard> cards, Action<List<RuntimeCard>> onConfirmed, Action onCompleted = null, bool allowCancel = false)
    {
        mode = DeckViewMode.Upgrade;
        this.showUpgradePreview = false; // We are already showing the preview!
        this.allowCancel = allowCancel;
        this.onCompleted = onCompleted;
        this.onConfirmed = onConfirmed;
        this.requiredSelectionCount = count;

        // Filter cards that lack UpgradedVersion
        var upgradableCards = cards.Where(c => c.template.UpgradedVersion != null);

        titleText.text = string.Format(SharedConfig.Instance.UIStrings.UpgradeCardTitleFormat, count);
        confirmButton.gameObject.SetActive(true);
        cancelButton.gameObject.SetActive(allowCancel);

        ClearCards();
        SpawnCards(upgradableCards, allowSelection: true);
        UpdateConfirmButton();

        gameObject.SetActive(true);
    }

    /// <summary>
    /// Spawns in all the CardView objects corresponding to the provided runtime cards in the given DeckView Mode.
    /// Also sets up the necessary interactions with the cards.
    /// </summary>
    /// <param name="cards">The runtime cards to spawn in the DeckView.</param>
    /// <param name="allowSelection">True if the cards can be selected, false if they can only be viewed.</param>
    private void SpawnCards(IEnumerable<RuntimeCard> cards, bool allowSelection)
    {
        foreach (var runtime in cards)
        {
            var view = runtime.CreateView(cardContainer);
            view.gameObject.SetActive(true);

            var handler = view.SetInteractionHandler<DeckViewCardHandler>();
            // mode and showUpgradePreview must be set before this call, since the handler copies
            // them.
            handler.Initialize(runtime, this, view, allowSelection, mode, showUpgradePreview);

            spawnedCards.Add(view);
        }
    }

    /// <summary>
    /// Clears all currently spawned CardView objects from the DeckView and resets the selection state.
    /// </summary>
    private void ClearCards()
    {
        foreach (var card in spawnedCards)
        {
            if (card != null)
                Destroy(card.gameObject);
        }
        spawnedCards.Clear();
        selectedCards.Clear();
    }

    /// <summary>
    /// Toggles the selection state of a card in Remove or Upgrade mode.
    /// A card is added to selection if its not already selected and there's room,
    /// or removed if it was already selected.
    /// </summary>
    /// <param name="card">The RuntimeCard instance of the card being clicked.</param>
    /// <param name="cardView">The CardView instance of the card being clicked.</param>
    public void ToggleCardSelection(RuntimeCard card, CardView cardView)
    {
        // Guards against calls from handlers even though View mode spawns them unselectable.
        if (mode == DeckViewMode.View) return;

        // Any click toggles selection, assuming it hasn't exceeded the selection limit
        if (selectedCards.Contains(card))
        {
            selectedCards.Remove(card);
        }
        else
        {
            // If we only allow one card to be selected, clear the currently selected one
            if (requiredSelectionCount == 1)
            {
                selectedCards.Clear();
                selectedCards.Add(card);
            }

            // If we've already selected too many cards, ignore the attempt to add more and play a shake animation to indicate this
            // This prevents the player from accidentally selecting more cards than required, which could lead to unexpected behavior
            else if (selectedCards.Count >= requiredSelectionCount)
            {
                var cardRect = cardView.GetComponent<RectTransform>();
                cardRect.DOComplete();
                cardRect.DOShakeAnchorPos(0.3f, 10f, 20, 90, false);
                return;
            }

            else selectedCards.Add(card);
        }

        // Every outline is refreshed because the single-pick case can deselect a different card.
        RefreshAllCardOutlines();
        UpdateConfirmButton();
    }

    /// <summary>
    /// Checks whether the given card is currently selected in Remove or Upgrade mode.
    /// </summary>
    /// <param name="card">The RuntimeCard instance to check selection status for.</param>
    /// <returns>True if the card is selected, false otherwise.</returns>
    public bool IsCardSelected(RuntimeCard card) => selectedCards.Contains(card);

    /// <summary>
    /// Refreshes the outline state of all currently spawned CardView objects in the DeckView, based on their selection status.
    /// </summary>
    public void RefreshAllCardOutlines()
    {
        foreach (var view in spawnedCards)
        {
            // Assumes every spawned view got a DeckViewCardHandler in SpawnCards.
            var handler = view.interactionHandler as DeckViewCardHandler;
            handler.UpdateOutline();
        }
    }

    /// <summary>
    /// Updates the confirm button's interactable state based on whether the required number of cards has been selected.
    /// </summary>
    private void UpdateConfirmButton()
    {
        bool hasSelectedEnough = selectedCards.Count == requiredSelectionCount;
        // When the deck has fewer cards than required, selecting all of them is enough; e.g. 2
        // spawned, 3 required, 2 selected enables confirm. An empty list allows confirming with
        // nothing.
        bool tooFewCardsAvailable = spawnedCards.Count == 0 || selectedCards.Count >= spawnedCards.Count;
        confirmButton.interactable = hasSelectedEnough || tooFewCardsAvailable;
    }

    /// <summary>
    /// Called when the Confirm button is clicked in Remove or Upgrade mode.
    /// Runs the stored onConfirmed callback with the list of selected cards,
    /// followed by onCompleted, if provided.
    /// </summary>
    private void OnConfirmClicked()
    {
        // Make a special copy of selected cards in case the callbacks modify them later
        var selected = selectedCards.ToList();
        // Window is cleared and hidden before callbacks run, so a callback can open the window
        // again without its new cards being wiped.
        ClearCards();
        gameObject.SetActive(false);
        // This session's completion is taken first, so a callback that opens a new session does
        // not replace it.
        Action completed = onCompleted;

        onConfirmed?.Invoke(selected);
        // onCompleted always follows onConfirmed, matching the Close path.
        completed?.Invoke();
    }

    /// <summary>
    /// Closes the DeckView window, clears currently spawned cards, and calls onCompleted if provided.
    /// </summary>
    public void Close()
    {
        ClearCards();
        gameObject.SetActive(false);
        // Closing without confirming still runs onCompleted but never onConfirmed.
        onCompleted?.Invoke();
    }

}
