/*
 * Runs a shop screen. Show rolls six cards and up to three artifacts from the shop RNG and prices
 * them from ShopConfig, next to card removal and upgrade services whose prices grow with each use.
 * Prices are paid in shards first and, when the run allows, the rest in blood. With the confirm
 * setting on, the first click marks a slot pending behind an overlay and a second click buys it.
 * Unless the map is standalone, the shop is saved after generation and after each purchase, and
 * RestoreFromSave rebuilds slots, sold flags and quote from that data.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ShopWindowController : MonoBehaviour, IPointerClickHandler
{
    // Containers
    [Header("Containers")]
    public Transform cardContainer;
    public Transform artifactContainer;

    // Services
    [Header("Services")]
    public Button cardRemovalButton;
    public TMP_Text cardRemovalPriceText;
    public Button cardUpgradeButton;
    public TMP_Text cardUpgradePriceText;

    // UI
    [Header("UI")]
    public Button closeButton;
    public TMP_Text quoteText;
    public ShopConfirmOverlay confirmOverlay;

    // Labels
    [Header("Labels")]
    [SerializeField] TMP_Text shopTitleText;
    [SerializeField] TMP_Text closeButtonText;
    [SerializeField] TMP_Text cardRemovalLabelText;
    [SerializeField] TMP_Text cardUpgradeLabelText;

    // Prefabs
    [Header("Prefabs")]
    public GameObject shopCardSlotPrefab;
    public GameObject shopArtifactSlotPrefab;

    // State
    public List<ShopCardSlot> cardSlots = new List<ShopCardSlot>();
    public List<ShopArtifactSlot> artifactSlots = new List<ShopArtifactSlot>();

    MapManager mapManager;
    DeckViewWindow deckViewWindow;

    public RunData runData;
    public ShopConfig shopConfig;
    /// <summary>
    /// Passed to ShopConfig to look up the rare card and major artifact chances.
    /// </summary>
    public int floor;

    System.Action onCompleted;

    /// <summary>
    /// -1 means no quote. The index is saved and restored, so a reloaded shop shows the same line.
    /// </summary>
    int currentQuoteIndex = -1;

    /// <summary>
    /// At most one of these is set at a time, because both paths that set one call
    /// DismissConfirmation first, which clears both.
    /// </summary>
    ShopCardSlot pendingCardSlot;
    ShopArtifactSlot pendingArtifactSlot;

    /// <summary>
    /// Must be called before Show, because Show's save reads mapManager and the services open
    /// deckViewWindow.
    /// </summary>
    public void Initialize(MapManager mapManager, DeckViewWindow deckViewWindow)
    {
        this.mapManager = mapManager;
        this.deckViewWindow = deckViewWindow;
    }

    void Start()
    {
        UIStringsConfig strings = SharedConfig.Instance.UIStrings;

        // Localize title
        if (shopTitleText)
            shopTitleText.SetLocalized(strings.ShopTitleText);

        // Localize close button text
        if (closeButtonText)
            closeButtonText.SetLocalized(strings.CloseButtonText);

        // Localize label texts
        if (cardRemovalLabelText)
            cardRemovalLabelText.SetLocalized(strings.RemoveCardActionText);
        if (cardUpgradeLabelText)
            cardUpgradeLabelText.SetLocalized(strings.UpgradeCardActionText);

        closeButton.onClick.AddListener(Close);
        cardRemovalButton.onClick.AddListener(OnCardRemovalClicked);
        cardUpgradeButton.onClick.AddListener(OnCardUpgradeClicked);
    }

    /// <summary>
    /// Snapshot taken in Close, so a caller can read the final shop state after the slots are
    /// destroyed.
    /// </summary>
    public ShopSaveData LastSaveData { get; private set; }

    public void Show(RunData runData, ShopConfig shopConfig, int floor, System.Action onCompleted)
    {
        this.runData = runData;
        this.shopConfig = shopConfig;
        this.floor = floor;
        this.onCompleted = onCompleted;

        gameObject.SetActive(true);

        // Earlier slots are destroyed first. Prices are set before UpdateAffordability reads them,
        // and the save comes last so it includes the new slots and quote index.
        ClearSlots();
        GenerateCardSlots();
        GenerateArtifactSlots();
        UpdateCardRemovalPrice();
        UpdateCardUpgradePrice();
        UpdateAffordability();

        SelectQuote();

        SaveShopState();
    }

    void ClearSlots()
    {
        // Unity's equality treats destroyed objects as null, so slots already destroyed elsewhere
        // are skipped.
        foreach (ShopCardSlot slot in cardSlots)
            if (slot != null) Destroy(slot.gameObject);
        cardSlots.Clear();

        foreach (ShopArtifactSlot slot in artifactSlots)
            if (slot != null) Destroy(slot.gameObject);
        artifactSlots.Clear();
    }

    void GenerateCardSlots()
    {
        // Each pick indexes a pool with Next(Count). An empty pool makes the lookup throw, so both
        // pools must hold at least one card.
        System.Random rng = RNGManager.Instance.Shop;

        var commonCards = runData.AvailableCommonCards;
        var rareCards = runData.AvailableRareCards;

        var allCards = new List<(Card card, int price)>();

        // First 2 cards are always one rare and one common
        allCards.Add((rareCards[rng.Next(rareCards.Count)], shopConfig.RareCardPrice));
        allCards.Add((commonCards[rng.Next(commonCards.Count)], shopConfig.CommonCardPrice));

        // Remaining 4 cards: each rolled as rare with the floor's rare chance, otherwise common
        for (int i = 0; i < 4; i++)
        {
            // Example: with a floor chance of 0.25, a roll of 0.1 picks a rare card at
            // RareCardPrice and a roll of 0.6 picks a common one. Picks are not removed from the
            // pools, so duplicates can appear.
            bool isRare = rng.NextDouble() < shopConfig.GetRareCardChance(floor);
            var pool = isRare ? rareCards : commonCards;
            Card card = pool[rng.Next(pool.Count)];
            int price = isRare ? shopConfig.RareCardPrice : shopConfig.CommonCardPrice;
            allCards.Add((card, price));
        }

        foreach (var (card, price) in allCards)
        {
            ShopCardSlot slot = Instantiate(shopCardSlotPrefab, cardContainer).GetComponent<ShopCardSlot>();
            slot.Initialize(card, price);
            slot.OnPurchased += OnCardPurchased;
            cardSlots.Add(slot);
        }
    }

    void GenerateArtifactSlots()
    {
        System.Random rng = RNGManager.Instance.Shop;

        // Offered artifacts are tracked, so the three slots never repeat an artifact within one
        // visit.
        HashSet<Artifact> selectedArtifacts = new HashSet<Artifact>();

        // 3 artifact slots, each independently rolled for major/minor
        for (int i = 0; i < 3; i++)
        {
            bool isMajor = rng.NextDouble() < shopConfig.GetMajorArtifactChance(floor);
            ArtifactType type = isMajor ? ArtifactType.Major : ArtifactType.Minor;
            int price = isMajor ? shopConfig.MajorArtifactPrice : shopConfig.MinorArtifactPrice;

            // Filter by type, exclude player-owned and already-selected
            List<Artifact> eligible = AssetLookup.Artifacts
                .Where(a => a.Type == type
                         && !runData.artifacts.Any(ai => ai.template == a)
                         && !selectedArtifacts.Contains(a))
                .ToList();

            // When no artifact of the rolled type is left, the slot is skipped, not rerolled, so
            // the shop can show fewer than three artifacts.
            if (eligible.Count == 0) continue;

            Artifact artifact = eligible[rng.Next(eligible.Count)];
            selectedArtifacts.Add(artifact);

            ShopArtifactSlot slot = Instantiate(shopArtifactSlotPrefab, artifactContainer).GetComponent<ShopArtifactSlot>();
            slot.Initialize(artifact, price);
            slot.OnPurchased += OnArtifactPurchased;
            artifactSlots.Add(slot);
        }
    }

    void DismissConfirmation()
    {
        pendingCardSlot = null;
        pendingArtifactSlot = null;
        confirmOverlay.Hide();
    }

    /// <summary>
    /// Any click that reaches the shop itself cancels a pending purchase.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        DismissConfirmation();
    }

    void OnCardPurchased(ShopCardSlot slot)
    {
        // A click on an unaffordable slot is ignored and leaves any pending selection as it was.
        if (!CanAfford(slot.Price))
            return;

        // Second click on the same slot confirms, or skip confirmation if disabled
        if (pendingCardSlot == slot || !PlayerSettingsManager.Instance.Settings.confirmShopBuy)
        {
            DismissConfirmation();
            // SpendPrice takes shards first and charges the rest as blood.
            if (!CanAfford(slot.Price))
                return;
            SpendPrice(slot.Price);
            runData.AddCard(slot.Card);
            slot.MarkAsSold();
            UpdateAffordability();

            // Saved after each purchase, so a reload shows this slot as sold.
            SaveShopState();
        }
        else
        {
            DismissConfirmation();
            // DismissConfirmation also clears a pending artifact, so moving from an artifact to a
            // card restarts confirmation.
            pendingCardSlot = slot;
            RectTransform targetRect = slot.cardView.GetComponent<RectTransform>();
            confirmOverlay.Show(targetRect, SharedConfig.Instance.UIStrings.ConfirmPurchaseText);
        }
    }

    /// <summary>
    /// Same two-click flow as OnCardPurchased. The artifact goes to the run, and the overlay is
    /// placed over the artifact view.
    /// </summary>
    void OnArtifactPurchased(ShopArtifactSlot slot)
    {
        if (!CanAfford(slot.Price))
            return;

        // Second click on the same slot confirms, or skip confirmation if disabled
        if (pendingArtifactSlot == slot || !PlayerSettingsManager.Instance.Settings.confirmShopBuy)
        {
            DismissConfirmation();
            if (!CanAfford(slot.Price))
                return;
            SpendPrice(slot.Price);
            runData.AddArtifact(slot.Artifact);
            slot.MarkAsSold();
            UpdateAffordability();

            SaveShopState();
        }
        else
        {
            DismissConfirmation();
            pendingArtifactSlot = slot;
            RectTransform targetRect = slot.artifactView.GetComponent<RectTransform>();
            confirmOverlay.Show(targetRect, SharedConfig.Instance.UIStrings.ConfirmPurchaseText);
        }
    }

    void OnCardRemovalClicked()
    {
        DismissConfirmation();

        // The price is captured here and charged in onConfirmed, so the player pays what was shown
        // when the window opened.
        int price = GetCardRemovalPrice();
        if (!CanAfford(price))
            return;

        // An empty deck has nothing to remove, so the window is not opened.
        if (runData.metaDeck.Count == 0)
            return;

        // onConfirmed pays, counts the purchase and removes the chosen cards. onCompleted then
        // refreshes the now higher price, the affordability display and the save.
        deckViewWindow.ShowRemove(1, runData.metaDeck,
            onConfirmed: (selectedCards) =>
            {
                SpendPrice(price);
                runData.cardRemovalsPurchased++;
                foreach (RuntimeCard card in selectedCards)
                    runData.RemoveCard(card);
            },
            onCompleted: () =>
            {
                UpdateCardRemovalPrice();
                UpdateAffordability();
                SaveShopState();
            },
            allowCancel: true);
    }

    void OnCardUpgradeClicked()
    {
        DismissConfirmation();

        int price = GetCardUpgradePrice();
        if (!CanAfford(price))
            return;

        // Check if any card in the deck can be upgraded, we want at least 1 card to be able to be upgraded
        bool hasUpgradableCard = false;
        foreach (RuntimeCard card in runData.metaDeck)
        {
            if (card.template.UpgradedVersion != null)
            {
                hasUpgradableCard = true;
                break;
            }
        }
        if (!hasUpgradableCard)
            return;

        deckViewWindow.ShowUpgrade(1, runData.metaDeck,
            onConfirmed: (selectedCards) =>
            {
                SpendPrice(price);
                runData.cardUpgradesPurchased++;
                foreach (RuntimeCard card in selectedCards)
                    runData.UpgradeCard(card);
            },
            onCompleted: () =>
            {
                UpdateCardUpgradePrice();
                UpdateAffordability();
                SaveShopState();
            },
            allowCancel: true);
    }

    public int GetCardRemovalPrice()
    {
        // Example: base 75 and multiplier 1.25 after two removals gives floor(75 × 1.5625) = 117.
        // A positive shopServicePriceCap such as 100 lowers that to 100; a cap of zero or less
        // means no cap.
        int price = Mathf.FloorToInt(shopConfig.CardRemovalBasePrice *
                    Mathf.Pow(shopConfig.CardRemovalPriceMultiplier, runData.cardRemovalsPurchased));
        if (runData.shopServicePriceCap > 0)
            price = Mathf.Min(price, runData.shopServicePriceCap);
        return price;
    }

    void UpdateCardRemovalPrice()
    {
        cardRemovalPriceText.text = GetCardRemovalPrice().ToString();
    }

    public int GetCardUpgradePrice()
    {
        // Same formula with the upgrade settings and count. For example, base 50, multiplier 1.5
        // and one upgrade bought gives 75.
        int price = Mathf.FloorToInt(shopConfig.CardUpgradeBasePrice *
                    Mathf.Pow(shopConfig.CardUpgradePriceMultiplier, runData.cardUpgradesPurchased));
        if (runData.shopServicePriceCap > 0)
            price = Mathf.Min(price, runData.shopServicePriceCap);
        return price;
    }

    void UpdateCardUpgradePrice()
    {
        cardUpgradePriceText.text = GetCardUpgradePrice().ToString();
    }

    void UpdateAffordability()
    {
        foreach (ShopCardSlot slot in cardSlots)
            slot.SetAffordable(CanAfford(slot.Price));

        foreach (ShopArtifactSlot slot in artifactSlots)
            slot.SetAffordable(CanAfford(slot.Price));

        // Card removal service
        bool canAffordRemoval = CanAfford(GetCardRemovalPrice());
        cardRemovalButton.interactable = canAffordRemoval;
        cardRemovalPriceText.color = canAffordRemoval ? Color.white : Color.red;

        // Card upgrade service
        bool canAffordUpgrade = CanAfford(GetCardUpgradePrice());
        cardUpgradeButton.interactable = canAffordUpgrade;
        cardUpgradePriceText.color = canAffordUpgrade ? Color.white : Color.red;
    }

    public bool CanAfford(int price)
    {
        // Example: with 40 shards and 30 blood, a price of 60 is affordable only when
        // canPayBloodForShards allows paying the remaining 20 in blood.
        if (runData.bloodShards >= price) return true;
        return runData.canPayBloodForShards && (runData.bloodShards + runData.currentBlood) >= price;
    }

    public void SpendPrice(int price)
    {
        // Example: 40 shards and a price of 60 spends all 40 shards and calls LoseBlood(20). With
        // 80 shards it spends 60 shards and no blood.
        int shardsSpent = Math.Min(runData.bloodShards, price);
        runData.bloodShards -= shardsSpent;
        int bloodCost = price - shardsSpent;
        if (bloodCost > 0)
            runData.LoseBlood(bloodCost);
    }

    void Close()
    {
        DismissConfirmation();
        // The snapshot must come before ClearSlots, which empties the lists that CreateSaveData
        // reads.
        LastSaveData = CreateSaveData();
        ClearSlots();
        gameObject.SetActive(false);
        onCompleted?.Invoke();
    }

    void SaveShopState()
    {
        if (mapManager.isStandalone)
            return;
        // The shop contents are stored with GameState.MapState.
        SaveManager.Instance.SaveCurrentState(GameState.MapState, CreateSaveData());
    }

    public ShopSaveData CreateSaveData()
    {
        ShopSaveData saveData = new ShopSaveData();
        // Each item keeps its asset guid, rolled price and sold flag, so a restore does not reroll
        // and keeps the saved prices even if ShopConfig changes.
        saveData.quoteIndex = currentQuoteIndex;
        foreach (ShopCardSlot slot in cardSlots)
            saveData.cardSlots.Add(new ShopSaveData.ShopItemSaveData(slot.Card.guid, slot.Price, slot.IsSold));
        foreach (ShopArtifactSlot slot in artifactSlots)
            saveData.artifactSlots.Add(new ShopSaveData.ShopItemSaveData(slot.Artifact.guid, slot.Price, slot.IsSold));
        return saveData;
    }

    public void RestoreFromSave(ShopSaveData saveData, RunData runData, ShopConfig shopConfig, int floor, System.Action onCompleted)
    {
        this.runData = runData;
        this.shopConfig = shopConfig;
        this.floor = floor;
        this.onCompleted = onCompleted;

        gameObject.SetActive(true);
        ClearSlots();

        foreach (ShopSaveData.ShopItemSaveData cardData in saveData.cardSlots)
        {
            Card card = AssetLookup.GetCardByGuid(cardData.itemGuid);
            // Items whose guid no longer resolves are dropped, so a restored shop can have fewer
            // slots than were saved.
            if (card == null) continue;

            ShopCardSlot slot = Instantiate(shopCardSlotPrefab, cardContainer).GetComponent<ShopCardSlot>();
            slot.Initialize(card, cardData.price);
            slot.OnPurchased += OnCardPurchased;
            cardSlots.Add(slot);

            // The slot is marked sold only after it joins the list, so it is saved again as sold.
            if (cardData.isSold)
                slot.MarkAsSold();
        }

        foreach (ShopSaveData.ShopItemSaveData artifactData in saveData.artifactSlots)
        {
            Artifact artifact = AssetLookup.GetArtifactByGuid(artifactData.itemGuid);
            if (artifact == null) continue;

            ShopArtifactSlot slot = Instantiate(shopArtifactSlotPrefab, artifactContainer).GetComponent<ShopArtifactSlot>();
            slot.Initialize(artifact, artifactData.price);
            slot.OnPurchased += OnArtifactPurchased;
            artifactSlots.Add(slot);

            if (artifactData.isSold)
                slot.MarkAsSold();
        }

        UpdateCardRemovalPrice();
        UpdateCardUpgradePrice();
        UpdateAffordability();

        //Restore quote
        currentQuoteIndex = saveData.quoteIndex;
        DisplayQuote();
    }

    void SelectQuote()
    {
        LocalizedString[] quotes = SharedConfig.Instance.UIStrings.ShopkeeperQuotes;
        if (quotes == null || quotes.Length == 0)
        {
            // No quotes available, hide the quote text
            currentQuoteIndex = -1;
            if (quoteText != null)
                quoteText.gameObject.SetActive(false);
        }
        else
        {
            // Pick random quote
            currentQuoteIndex = UnityEngine.Random.Range(0, quotes.Length);
            DisplayQuote();
        }
    }

    void DisplayQuote()
    {
        if (quoteText == null) return;
        
        LocalizedString[] quotes = SharedConfig.Instance.UIStrings.ShopkeeperQuotes;
        if (currentQuoteIndex < 0 || quotes == null || currentQuoteIndex >= quotes.Length)
        {
            quoteText.gameObject.SetActive(false);
        }
        else
        {
            quoteText.gameObject.SetActive(true);
            // The LocalizedString is assigned to text directly, through a conversion to string
            // defined on that type.
            quoteText.text = quotes[currentQuoteIndex];
        }
    }
}
