/*
 * Builds and runs the reward screen: after a battle it rolls three cards, at most one artifact and
 * a blood shard amount from the rewards config and the battle RNG, adjusts them with the battle's
 * modifiers, and displays them. Show takes ready-made rewards instead, and RestoreFromSave
 * rebuilds the screen from guids saved by CreateSaveData, including the picked card by its index.
 * Card handlers report a pick through SelectCard; OnConfirm adds the picked card, every artifact
 * and the shards to the run, hides the screen and then calls the stored callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class RewardsManager : MonoBehaviour
{
    [Header("UI References")]
    public Transform cardContainer;
    public Transform artifactContainer;
    public TMPro.TMP_Text bloodShardText;
    public GameObject bloodShardSection;
    public Button okButton;

    [Header("Labels")]
    [SerializeField] private TMPro.TMP_Text titleText;
    [SerializeField] private TMPro.TMP_Text confirmButtonText;
    [SerializeField] private TMPro.TMP_Text subtitleText;

    // State
    private List<Card> rewardCards = new List<Card>();
    public CardView selectedCardView;
    private List<Artifact> rewardArtifacts = new List<Artifact>();
    /// <summary>
    /// Display-only instances; destroyed on every redisplay and on confirm, while the run receives
    /// the artifact templates.
    /// </summary>
    private List<RuntimeArtifact> tempArtifactInstances = new List<RuntimeArtifact>();
    private int rewardBloodShards;
    private Action onConfirmCallback;
    /// <summary>
    /// Spawned in rewardCards order, so a card's index here matches its reward index; the saved
    /// selection is an index into this list.
    /// </summary>
    private List<GameObject> spawnedCards = new List<GameObject>();

    private void Awake()
    {
        UIStringsConfig ui = SharedConfig.Instance.UIStrings;
        if (titleText) titleText.SetLocalized(ui.RewardsTitleText);
        if (confirmButtonText) confirmButtonText.SetLocalized(ui.ConfirmButtonText);
        if (subtitleText) subtitleText.text = string.Format(ui.RewardsSubtitleFormat, 1);
        // Registered once in Awake, so repeated Show calls do not stack listeners.
        okButton.onClick.AddListener(OnConfirm);
    }

    public void Show(List<Card> cards, List<Artifact> artifacts, int shards, Action onConfirm)
    {
        // Copies the caller's lists, so later changes to them do not alter the shown rewards.
        this.rewardCards = new List<Card>(cards);
        this.rewardArtifacts = new List<Artifact>(artifacts);
        this.rewardBloodShards = shards;
        this.onConfirmCallback = onConfirm;
        gameObject.SetActive(true);
        DisplayRewards();
    }

    public void ShowBattleRewards(BattleManager battleManager)
    {
        ErrorContext.Log($"ShowBattleRewards: floor={GameManager.Instance.runData.currentFloor}");
        // Modifiers run after generation so they add to the rolled rewards; the battle state is
        // saved once the screen is built.
        GenerateRewards();
        RunData runData = GameManager.Instance.runData;
        ApplyShardModifiers(runData, battleManager);
        ApplyArtifactModifiers(runData, battleManager);
        onConfirmCallback = battleManager.AfterRewardsAccepted;
        gameObject.SetActive(true);
        DisplayRewards();
        battleManager.SaveBattleState();
    }

    private void ApplyShardModifiers(RunData runData, BattleManager battleManager)
    {
        foreach (ShardRewardModifier modifier in battleManager.shardRewardModifiers)
        {
            rewardBloodShards += modifier.addValue.GetValue(runData);
        }

        // Clamped once after all modifiers, so a negative modifier can cancel others: 20 base
        // shards with a -30 modifier gives 0.
        if (rewardBloodShards < 0) rewardBloodShards = 0;
    }

    private void ApplyArtifactModifiers(RunData runData, BattleManager battleManager)
    {
        System.Random rng = RNGManager.Instance.Battle;
        foreach (ArtifactRewardModifier modifier in battleManager.artifactRewardModifiers)
        {
            for (int i = 0; i < modifier.count; i++)
            {
                // Rebuilt each pass so artifacts already owned or already offered are excluded,
                // keeping offers unique; an empty pool ends only the current modifier's loop.
                List<Artifact> candidates = AssetLookup.Artifacts.Where(a => a.Type == modifier.artifactType && !runData.artifacts.Any(ai => ai.template == a) && !rewardArtifacts.Contains(a)).ToList();
                if (candidates.Count == 0) break;
                rewardArtifacts.Add(candidates[rng.Next(candidates.Count)]);
            }
        }
    }

    private void GenerateRewards()
    {
        RewardsConfig config = GameManager.Instance.Config.Rewards;
        System.Random rng = RNGManager.Instance.Battle;
        RunData runData = GameManager.Instance.runData;

        NodeType nodeType = runData.currentNode.Type;
        int floor = runData.currentFloor;
        int layer = runData.currentNode.Layer;

        // Cards draw from the shared battle RNG before the artifact roll; the shard amount uses no
        // randomness.
        rewardCards = GenerateCardRewards(config, rng, runData);
        rewardArtifacts = GenerateArtifactRewards(config, rng, runData, nodeType);
        rewardBloodShards = CalculateBloodShards(config, floor, layer, nodeType);
    }

    private List<Artifact> GenerateArtifactRewards(RewardsConfig config, System.Random rng, RunData runData, NodeType nodeType)
    {
        List<Artifact> result = new List<Artifact>();

        // Elite and Reward nodes roll major versus minor, Boss nodes get a boss artifact, and
        // other node types get none.
        if (nodeType is NodeType.EliteBattle or NodeType.Reward)
        {
            bool isMajor = rng.NextDouble() < config.MajorArtifactChanceElite;
            Artifact artifact = SelectRandomArtifactOfType(rng, runData, isMajor ? ArtifactType.Major : ArtifactType.Minor);
            if (artifact != null) result.Add(artifact);
        }
        else if (nodeType == NodeType.Boss)
        {
            Artifact artifact = SelectRandomArtifactOfType(rng, runData, ArtifactType.Boss);
            if (artifact != null) result.Add(artifact);
        }
        return result;
    }

    private Artifact SelectRandomArtifactOfType(System.Random rng, RunData runData, ArtifactType type)
    {
        // Excludes artifacts the run already owns; returns null when every artifact of the type is
        // owned.
        var pool = AssetLookup.Artifacts.Where(a => a.Type == type && !runData.artifacts.Any(ai => ai.template == a)).ToList();
        if (pool.Count == 0) return null;
        return pool[rng.Next(pool.Count)];
    }

    public static int CalculateBloodShards(RewardsConfig config, int floor, int layer, NodeType nodeType)
    {
        // Linear in floor, then scaled by layer and node type. With base 10, floor bonus 5, floor
        // 3, layer scaling 0.1, layer 3 and elite bonus 0.5: 10 + 2*5 = 20, times 1.2 = 24, times
        // 1.5 = 36.
        float baseAmount = config.BaseBloodShards + (floor - 1) * config.FloorBonusBloodShards;

        if (layer > 1)
            baseAmount *= (1f + (layer - 1) * config.LayerScalingPercent);

        if (nodeType == NodeType.EliteBattle || nodeType == NodeType.Reward)
            baseAmount *= (1f + config.EliteBonusPercent);
        else if (nodeType == NodeType.Boss)
            baseAmount *= (1f + config.BossBonusPercent);

        // Fractions are dropped, so 36.9 gives 36.
        return Mathf.FloorToInt(baseAmount);
    }

    public static List<Card> GenerateCardRewards(RewardsConfig config, System.Random rng, RunData runData)
    {
        List<Card> commonPool = runData.AvailableCommonCards;
        List<Card> rarePool = runData.AvailableRareCards;

        List<Card> result = new List<Card>();
        // Exactly three picks, drawn with replacement, so the same card can be offered twice; the
        // rare pool is used only when the roll is under RareCardChance and it holds cards.
        for (int i = 0; i < 3; i++)
        {
            List<Card> pool = rng.NextDouble() < config.RareCardChance && rarePool.Count > 0 ? rarePool : commonPool;
            Card card = pool[rng.Next(pool.Count)];
            result.Add(card);
        }
        return result;
    }

    private void DisplayRewards()
    {
        // Clears the previous selection and views, so it can run again for Show, battle rewards or
        // a restore.
        selectedCardView = null;

        foreach (GameObject go in spawnedCards)
            Destroy(go);
        spawnedCards.Clear();

        foreach (Card card in rewardCards)
        {
            RuntimeCard runtimeCard = new RuntimeCard(card, true);
            CardView cardView = runtimeCard.CreateView(cardContainer);
            spawnedCards.Add(cardView.gameObject);
            RewardCardHandler handler = cardView.SetInteractionHandler<RewardCardHandler>();
            handler.Initialize(this, cardView);
        }

        foreach (RuntimeArtifact ri in tempArtifactInstances) ri.DestroyView();
        tempArtifactInstances.Clear();
        // The artifact container is hidden when there are no artifacts.
        artifactContainer.gameObject.SetActive(rewardArtifacts.Count > 0);
        foreach (Artifact artifact in rewardArtifacts)
        {
            if (artifact != null)
            {
                RuntimeArtifact ri = new RuntimeArtifact(artifact);
                ri.CreateView(artifactContainer);
                tempArtifactInstances.Add(ri);
            }
        }

        // The section is hidden for 0 shards.
        bloodShardSection.SetActive(rewardBloodShards > 0);
        bloodShardText.text = rewardBloodShards.ToString();
    }

    public void SelectCard(CardView cardView)
    {
        selectedCardView = cardView;
    }

    public RewardsSaveData CreateSaveData()
    {
        RewardsSaveData saveData = new RewardsSaveData();
        foreach (Card card in rewardCards)
        {
            saveData.rewardCardGuids.Add(card.guid);
        }
        foreach (Artifact artifact in rewardArtifacts)
        {
            saveData.rewardArtifactGuids.Add(artifact.guid);
        }
        saveData.rewardBloodShards = rewardBloodShards;
        // Stores the index among spawned views, or -1 when nothing is picked.
        saveData.selectedCardIndex = selectedCardView != null
            ? spawnedCards.IndexOf(selectedCardView.gameObject)
            : -1;
        return saveData;
    }

    public void RestoreFromSave(RewardsSaveData saveData, Action onConfirm)
    {
        rewardCards.Clear();
        rewardArtifacts.Clear();

        // Guids that no longer resolve to an asset are skipped.
        foreach (string guid in saveData.rewardCardGuids)
        {
            Card card = AssetLookup.GetCardByGuid(guid);
            if (card != null) rewardCards.Add(card);
        }
        foreach (string guid in saveData.rewardArtifactGuids)
        {
            Artifact artifact = AssetLookup.GetArtifactByGuid(guid);
            if (artifact != null) rewardArtifacts.Add(artifact);
        }

        rewardBloodShards = saveData.rewardBloodShards;
        onConfirmCallback = onConfirm;
        gameObject.SetActive(true);
        DisplayRewards();

        // Re-select the previously selected card
        if (saveData.selectedCardIndex >= 0 && saveData.selectedCardIndex < spawnedCards.Count)
        {
            selectedCardView = spawnedCards[saveData.selectedCardIndex].GetComponent<CardView>();
            RefreshAllCardOutlines();
        }
    }

    public void RefreshAllCardOutlines()
    {
        foreach (RewardCardHandler handler in GetComponentsInChildren<RewardCardHandler>())
            handler.UpdateOutline();
    }

    private void OnConfirm()
    {
        RunData runData = GameManager.Instance.runData;

        // Each offer is recorded with its card names and the pick, null when skipped; tutorial
        // runs record none.
        if (rewardCards.Count > 0 && !runData.isTutorial)
        {
            runData.cardOffers.Add(new CardOfferRecord
            {
                offered = rewardCards.Select(c => c.name).ToList(),
                picked = selectedCardView?.runtimeCard.template.name
            });
        }

        // Add selected card (if any)
        if (selectedCardView != null)
            runData.AddCard(selectedCardView.runtimeCard.template);

        // Add reward artifacts (if any), destroying temporary instances
        if (rewardArtifacts.Count > 0)
        {
            // Display instances are destroyed before the templates are added to the run.
            foreach (RuntimeArtifact ri in tempArtifactInstances)
                ri.DestroyView();
            tempArtifactInstances.Clear();
            foreach (Artifact artifact in rewardArtifacts)
                runData.AddArtifact(artifact);
            rewardArtifacts.Clear();
        }

        // Add Blood Shards
        runData.bloodShards += rewardBloodShards;

        // Hidden before the callback runs, so the callback can show other UI.
        gameObject.SetActive(false);
        onConfirmCallback?.Invoke();
    }
}
