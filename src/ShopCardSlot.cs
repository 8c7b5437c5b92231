/*
 * Shows one card for sale with its price and reports a click on the card through OnPurchased,
 * leaving the buy decision to the listener. SetAffordable gates the button and tints the price red
 * or white until MarkAsSold hides the card, greys the price and locks the slot, after which
 * SetAffordable does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

/// <summary>
/// Individual card slot in the shop.
/// Displays a card with tooltips and price below.
/// </summary>
public class ShopCardSlot : MonoBehaviour
{
    [SerializeField] private Transform cardViewContainer;
    [SerializeField] private TMP_Text priceText;

    public CardView cardView;
    private Button cardButton;

    public Card Card { get; private set; }
    public int Price { get; private set; }
    public bool IsSold { get; private set; }

    public event Action<ShopCardSlot> OnPurchased;

    public void Initialize(Card card, int price)
    {
        Card = card;
        Price = price;
        priceText.text = price.ToString();
        
        // The RuntimeCard is created here only to build the view; the slot keeps the view and the
        // Card template, not this instance.
        RuntimeCard temp = new RuntimeCard(card, true);
        cardView = temp.CreateView(cardViewContainer);
        cardView.SetInteractionHandler<ShopCardHandler>().Initialize(cardView);

        cardButton = cardView.GetComponent<Button>();
        // The card view may have no Button of its own, so one is added to make the card clickable.
        if (cardButton == null)
        {
            cardButton = cardView.gameObject.AddComponent<Button>();
        }
        cardButton.onClick.AddListener(OnPurchaseClicked);
    }

    public void SetAffordable(bool canAfford)
    {
        if (IsSold) return;
        
        if (cardButton != null)
            cardButton.interactable = canAfford;
        priceText.color = canAfford ? Color.white : Color.red;
    }

    public void MarkAsSold()
    {
        IsSold = true;
        if (cardButton != null)
            cardButton.interactable = false;
        cardView.HideTooltips();
        cardView.gameObject.SetActive(false);
        priceText.text = SharedConfig.Instance.UIStrings.SoldText;
        priceText.color = Color.gray;
    }

    private void OnPurchaseClicked()
    {
        OnPurchased?.Invoke(this);
    }

    void OnDestroy()
    {
        // Removing the listener on destroy stops a still-living button from calling back into this
        // slot.
        if (cardButton != null)
        {
            cardButton.onClick.RemoveListener(OnPurchaseClicked);
        }
    }
}
