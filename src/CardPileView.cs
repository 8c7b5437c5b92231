/*
 * Shows a card pile's count on a button and can hide itself when the pile is empty. Clicking opens
 * the battle's deck view window listing the pile's cards, and the tooltip is titled with the pile
 * name.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class CardPileView : HoverTooltipHandler
{
    public TMP_Text countText;
    public bool hideWhenEmpty;
    public CardPile cardPile;
    [HideInInspector] public BattleManager battleManager;
    
    protected override void Awake()
    {
        base.Awake();
        UpdateVisuals();
        GetComponent<Button>().onClick.AddListener(OnViewClicked);
    }

    public void UpdateVisuals()
    {
        int count = cardPile.cards.Count;
        countText.text = count.ToString();
        if (hideWhenEmpty)
        {
            gameObject.SetActive(count > 0);
        }
    }

    private void OnViewClicked()
    {
        // Clicks do nothing until battleManager and its deckViewWindow are set.
        if (battleManager?.deckViewWindow == null) return;
        battleManager.deckViewWindow.ShowViewFromCardViews(cardPile.pileName, cardPile.cards, null);
    }

    protected override ITooltipContent GetTooltipContent()
    {
        return new TextTooltipContent(cardPile.pileName, "");
    }
}
