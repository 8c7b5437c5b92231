/*
 * Defines the serializable save records. SaveData wraps a snapshot with the game state, seed and
 * per-stream RNG call counts, plus slots for battle, shop, event, rest and rewards state.
 * RunSaveData.FromRunData flattens a live RunData into numbers, guids and lists. ApplyToRunData
 * rebuilds a RunData from these, looking assets up by guid through AssetLookup. Saves hold guids
 * rather than asset references, so each lookup on load either resolves, is skipped, or is logged.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

// Restore overlay state
[Serializable]
public class RestSaveData
{
    /// <summary>
    /// Rest screen progress, so a resumed rest does not reapply the first heal or offer used
    /// actions again.
    /// </summary>
    public bool initialHealApplied;
    public int actionsRemaining;
    public bool healUsed;
    public bool upgradeUsed;
    public bool removeUsed;
}

// Rewards overlay state
[Serializable]
public class RewardsSaveData
{
    /// <summary>
    /// Rewards are stored as guids; the selection index starts at -1, which matches no list
    /// position.
    /// </summary>
    public List<string> rewardCardGuids = new List<string>();
    public List<string> rewardArtifactGuids = new List<string>();
    public int rewardBloodShards;
    public int selectedCardIndex = -1;
    public bool openShopAfterConfirm;
}

// Save data for the run, combining metadata and game state
[Serializable]
public class RunSaveData
{
    // Metadata
    public string characterClassGuid;
    public int currentBlood;
    public int maximumBlood;
    public int drawAmount;
    public int bloodShards;
    public int cardRemovalsPurchased;
    public int cardUpgradesPurchased;
    public List<RuntimeCardSaveData> metaDeck = new List<RuntimeCardSaveData>();
    public List<ArtifactInstanceSaveData> artifactData = new List<ArtifactInstanceSaveData>();
    public int currentFloor;

    // Map state (for mid-run save/resume)
    public MapSaveData currentMap;
    /// <summary>
    /// Layer and row name the current node's grid position; both default to 0 when the run has no
    /// current node.
    /// </summary>
    public int currentNodeLayer;
    public int currentNodeRow;
    public string environmentGuid;
    public List<string> seenEventGuids = new List<string>();

    public List<MapHistoryEntry> mapHistory = new List<MapHistoryEntry>();
    public List<EventChoiceRecord> eventChoices = new List<EventChoiceRecord>();
    public List<CardOfferRecord> cardOffers = new List<CardOfferRecord>();

    /// <summary>
    /// Every list comes out non-null, since a null source becomes an empty list. The class guid is
    /// null when no class is set, and the map is null when there is none.
    /// </summary>
    public static RunSaveData FromRunData(RunData runData)
    {
        RunSaveData data = new RunSaveData
        {
            characterClassGuid = runData.characterClass?.guid,
            currentBlood = runData.currentBlood,
            maximumBlood = runData.maximumBlood,
            drawAmount = runData.drawAmount,
            bloodShards = runData.bloodShards,
            cardRemovalsPurchased = runData.cardRemovalsPurchased,
            cardUpgradesPurchased = runData.cardUpgradesPurchased,
            currentFloor = runData.currentFloor,
            currentMap = runData.currentMap != null ? MapSaveData.FromMap(runData.currentMap) : null,
            currentNodeLayer = runData.currentNode?.Layer ?? 0,
            currentNodeRow = runData.currentNode?.Row ?? 0,
        };

        // The deck is converted in order without filtering entries. Artifacts and seen events drop
        // null entries first.
        data.metaDeck = runData.metaDeck?
            .Select(RuntimeCardSaveData.FromRuntimeCard)
            .ToList() ?? new List<RuntimeCardSaveData>();

        data.artifactData = runData.artifacts?
            .Where(ai => ai != null)
            .Select(ArtifactInstanceSaveData.FromRuntimeArtifact).ToList()
            ?? new List<ArtifactInstanceSaveData>();

        data.environmentGuid = runData.currentEnvironment != null ? runData.currentEnvironment.guid : null;
        data.seenEventGuids = runData.seenEvents?
            .Where(e => e != null)
            .Select(e => e.guid)
            .ToList() ?? new List<string>();

        // The history lists are copied into new lists, so later additions to the run's lists do
        // not change this snapshot.
        data.mapHistory = runData.mapHistory != null ? new List<MapHistoryEntry>(runData.mapHistory) : new List<MapHistoryEntry>();
        data.eventChoices = runData.eventChoices != null ? new List<EventChoiceRecord>(runData.eventChoices) : new List<EventChoiceRecord>();
        data.cardOffers = runData.cardOffers != null ? new List<CardOfferRecord>(runData.cardOffers) : new List<CardOfferRecord>();

        return data;
    }

    /// <summary>
    /// Overwrites the target's fields in place. The class, map, node and environment change only
    /// when the save holds a value for them, so otherwise the target keeps its current value.
    /// </summary>
    public void ApplyToRunData(RunData runData)
    {
        if (!string.IsNullOrEmpty(characterClassGuid))
        {
            runData.characterClass = AssetLookup.GetCharacterClassByGuid(characterClassGuid);
        }
        runData.currentBlood = currentBlood;
        runData.maximumBlood = maximumBlood;
        runData.drawAmount = drawAmount;
        runData.bloodShards = bloodShards;
        runData.cardRemovalsPurchased = cardRemovalsPurchased;
        runData.cardUpgradesPurchased = cardUpgradesPurchased;
        runData.currentFloor = currentFloor;

        // Restore map & node position if present
        if (currentMap != null)
        {
            runData.currentMap = currentMap.ToMap();
            // The node is found again by layer and row in the rebuilt map, not by reference,
            // because the map objects are new.
            runData.currentNode = MapSaveData.GetNodeByPosition(runData.currentMap, currentNodeLayer, currentNodeRow);
        }

        runData.metaDeck = new List<RuntimeCard>();

        // Cards that fail to convert are dropped. The highest id goes to SetIdCounter; example:
        // ids 3, 7 and 12 pass 12. An empty deck passes 0.
        int maxId = 0;
        foreach (var cardData in metaDeck)
        {
            RuntimeCard card = cardData.ToRuntimeCard();
            if (card != null)
            {
                runData.metaDeck.Add(card);
                if (card.id > maxId)
                    maxId = card.id;
            }
        }
        RuntimeCard.SetIdCounter(maxId);
        
        runData.artifacts = new List<RuntimeArtifact>();
        // Each artifact converts on its own. One that throws is logged and skipped, and the rest
        // still load.
        foreach (var artifactData in artifactData)
        {
            try {
                RuntimeArtifact artifact = artifactData.ToRuntimeArtifact();
                runData.artifacts.Add(artifact);
            }
            catch (Exception e) {
                Debug.LogError(e.Message);
            }
        }

        // These lists are assigned directly, not copied, so the run and this save object share
        // them. Null becomes an empty list.
        runData.mapHistory = mapHistory ?? new List<MapHistoryEntry>();
        runData.eventChoices = eventChoices ?? new List<EventChoiceRecord>();
        runData.cardOffers = cardOffers ?? new List<CardOfferRecord>();
        
        runData.seenEvents = new List<MapEvent>();
        // Guids that AssetLookup cannot resolve are logged and left out of seenEvents.
        foreach (string eventGuid in seenEventGuids)
        {
            MapEvent evt = AssetLookup.GetMapEventByGuid(eventGuid);
            if (evt != null)
                runData.seenEvents.Add(evt);
            else
                Debug.LogError("Failed to find event with guid: " + eventGuid);
        }

        if (!string.IsNullOrEmpty(environmentGuid))
        {
            runData.currentEnvironment = AssetLookup.GetEnvironmentByGuid(environmentGuid);
        }
        
        // Runs last, after the class, deck and artifacts are restored.
        runData.PopulateAvailableCards();
    }
}

// Complete save data including timestamp
[Serializable]
public class SaveData
{
    /// <summary>
    /// Written as 1 for new saves.
    /// </summary>
    public int version = 1; // Save version for future compatibility
    public long timestamp;
    public GameState gameState;
    public int seed;
    /// <summary>
    /// Each count pairs with seed; ContinueGame passes all four to RNGManager.RestoreCallCounts
    /// after reseeding, so each stream resumes where it stopped.
    /// </summary>
    public int rngMapCalls;
    public int rngBattleCalls;
    public int rngShopCalls;
    public int rngEventsCalls;

    // Serializable data (no dependencies on scriptable objects)
    public RunSaveData runData;
    public BattleSaveData battleData;
    public ShopSaveData shopData;
    public EventSaveData eventData;
    public RestSaveData restData;
    public RewardsSaveData rewardsData;
}

[Serializable]
public class ShopSaveData
{
    [Serializable]
    public class ShopItemSaveData
    {
        public string itemGuid;
        public int price;
        public bool isSold; // Whether this slot has been purchased

        /// <summary>
        /// A parameterless constructor, so a serializer can create the object before it fills the
        /// fields.
        /// </summary>
        public ShopItemSaveData() { } // for JSON deserialization

        public ShopItemSaveData(string itemGuid, int price, bool isSold)
        {
            this.itemGuid = itemGuid;
            this.price = price;
            this.isSold = isSold;
        }
    }
    // Shop state (only if in shop) — one entry per slot
    public List<ShopItemSaveData> cardSlots = new List<ShopItemSaveData>() ;
    public List<ShopItemSaveData> artifactSlots = new List<ShopItemSaveData>();
    /// <summary>
    /// Starts at -1, which is not a valid array index.
    /// </summary>
    public int quoteIndex = -1; // Index into quotes to restore the same greeting
}
