using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class RuntimeArtifact
{
    public Artifact template;
    public int stacks;

    [NonSerialized]
    ArtifactView view;
    public ArtifactView View { get => view; }

    /// <summary>
    /// Each constructor points the template's hardcodedArtifact back at this instance, so the most
    /// recently constructed RuntimeArtifact for a template is the one its hardcoded logic acts on.
    /// </summary>
    public RuntimeArtifact(Artifact template) { this.template = template; stacks = 0; template.hardcodedArtifact.artifactInstance = this; }
    public RuntimeArtifact(Artifact template, int stacks) { this.template = template; this.stacks = stacks; template.hardcodedArtifact.artifactInstance = this; }

    public ArtifactView CreateView(Transform parent)
    {
        // Reuses an existing view and only reparents it, so calling this again never creates a
        // second view for the same artifact.
        if (!view)
        {
            view = UnityEngine.Object.Instantiate(PrefabRegistry.Instance.artifact, parent);
            view.Initialize(this);
        }
        else
            view.transform.SetParent(parent, false);

        return view;
    }

    public void UpdateView()
    {
        // Does nothing without a view or when running headless; while an animation manager is
        // active the stack refresh is deferred so it shows in step with queued animations, and
        // skipped if the view is gone by then.
        if (!view || AnimationManager.Headless) return;
        if (AnimationManager.Active != null)
            AnimationManager.Active.DeferVisual(() => { if (view) view.UpdateStacks(); });
        else
            view.UpdateStacks();
    }

    public void DestroyView()
    {
        if (view)
        {
            // Clearing the field after Destroy means a later CreateView builds a fresh view
            // instead of reparenting a destroyed one.
            UnityEngine.Object.Destroy(view.gameObject);
            view = null;
        }
    }
}

[CreateAssetMenu(fileName = "New Run Data", menuName = "Game/Run Data")]
public class RunData : ScriptableObject
{
    public int totalFloors = 3;
    public int currentFloor = 1;
    [SerializeField]
    int currentBlood_;
    /// <summary>
    /// Every assignment raises OnCurrentBloodChanged, even when the value is unchanged; no clamping
    /// happens here, only in LoseBlood and GainBlood.
    /// </summary>
    public int currentBlood
    {
        get
        {
            return currentBlood_;
        }
        set
        {
            currentBlood_ = value;
            OnCurrentBloodChanged?.Invoke();
        }
    }
    [SerializeField]
    int maximumBlood_;
    public int maximumBlood
    {
        get
        {
            return maximumBlood_;
        }
        set
        {
            maximumBlood_ = value;
            OnMaxBloodChanged?.Invoke();
        }
    }
    public event Action OnCurrentBloodChanged;
    public event Action OnMaxBloodChanged;
    [SerializeField]
    int bloodShards_;
    public int bloodShards
    {
        get
        {
            return bloodShards_;
        }
        set
        {
            bloodShards_ = value;
            OnShardsChanged?.Invoke();
        }
    }
    public event Action OnShardsChanged;
    public int drawAmount;
    public int cardRemovalsPurchased;
    public int cardUpgradesPurchased;
    [SerializeReference]
    public Map currentMap;
    [SerializeReference]
    public MapNode currentNode;

    // Character identity
    public CharacterClass characterClass;

    /// <summary>
    /// True when the player is in the tutorial. Used to lock down the UI to just the
    /// current task and to react to per-phase user actions.
    /// </summary>
    [NonSerialized]
    public bool isTutorial;

    /// <summary>
    /// Current phase in the tutorial (1-based). 0 when not in tutorial. Read by tutorial
    /// hook scripts to know which task to fire when.
    /// </summary>
    [NonSerialized]
    public int tutorialPhase;

    /// <summary>
    /// Reference to the scene's TutorialHooks MonoBehaviour (or null). Stored here so
    /// arbitrary node code can fire hooks without needing a FindObjectOfType.
    /// </summary>
    [NonSerialized]
    public TutorialHooks tutorialHooks;

    // Pending away-from-page choice: set by a choice handler to describe
    // where it wants to go, consumed by whichever orchestration scheduled
    // the post-animation navigation (animation-queue-aware). Handlers
    // themselves stay synchronous.
    [NonSerialized] public bool isAmbushBattle;                  // true = battle on arrival, false = event on arrival
    [NonSerialized]
    public BattleType? pendingBattleType;
    [NonSerialized]
    public BattlePreset pendingBattlePreset;
    [NonSerialized]
    public MapNode pendingTeleportNode;



    // Deck & artifacts
    [UnityEngine.SerializeReference]
    public List<RuntimeCard> metaDeck;
    public List<RuntimeArtifact> artifacts;

    public event Action OnDeckChanged;
    public event Action OnArtifactsChanged;

    // Cause of death (set when the player runs out of blood)
    [NonSerialized]
    public string causeOfDeath;   // e.g. "Exsanguination impalement", "Enters folly"

    /// <summary>
    /// Short flavor-text fragment describing what inflicted the killing blow
    /// (e.g. "spike, dealt by Skeleton"). Read by HierarchyNode.deathHint to
    /// fill the {KILL_DETAIL} placeholder in cause-of-death templates.
    /// Null when there's no meaningful identity to attribute (e.g. HP loss
    /// from card costs); the template falls back to a no-detail variant.
    /// </summary>
    [NonSerialized]
    public string killerDetail;




    // Environment
    [NonSerialized]
    public EnvironmentId currentEnvironment;

    // Run-level starting modifiers (e.g. from character meta-progression)
    [NonSerialized]
    public bool canPayBloodForShards = false;
    [NonSerialized]
    public bool retainHalfShield = false;         // Buckler: start player battles with half previous shield
    [NonSerialized]
    public int shopServicePriceCap;               // Hunter artifact: cap service prices at this value
    [NonSerialized]
    public int consumeToLiquefyCounter = 0;       // Hunter artifact: triggers Liquefy on every 3rd Consume
    [NonSerialized]
    public bool restExtraAction = false;          // Hunter artifact: 2 actions at campfire instead of 1

    // Per-event flags
    [NonSerialized]
    public bool winWithoutRewards = false;              // event win node grants no battle/art/shard/turn bonuses

    // Map history / run statistics
    [NonSerialized]
    public List<MapHistoryEntry> mapHistory = new List<MapHistoryEntry>();

    public List<MapEvent> seenEvents = new List<MapEvent>();       // events already played this run — never repeated
    [NonSerialized]
    public List<EventChoiceRecord> eventChoices = new List<EventChoiceRecord>();

    [NonSerialized]
    public List<CardOfferRecord> cardOffers = new List<CardOfferRecord>();

    // Card pool
    [NonSerialized]
    public List<Card> AvailableCommonCards;
    [NonSerialized]
    public List<Card> AvailableRareCards;

    [NonSerialized]
    public RunTriggers triggers;

    [Header("Standalone Testing")]
    public List<Card> testDeck;

    /// <summary>
    /// Resets the card id counter first so the test deck's cards are numbered from a fresh start,
    /// as in InitializeFromClass.
    /// </summary>
    public void InitializeFromTestDeck()
    {
        RuntimeCard.ResetIdCounter();
        metaDeck = testDeck.Select(card => new RuntimeCard(card)).ToList();
    }

    /// <summary>
    /// Sets up a new run for the class: 100 of 100 blood, draw 5, the class starting deck, and its
    /// Redemption and Judgement artifacts. Triggers are not created here; InitializeTriggers must
    /// be called separately.
    /// </summary>
    public void InitializeFromClass(CharacterClass characterClass)
    {
        this.characterClass = characterClass;
        currentBlood = 100;
        maximumBlood = 100;
        drawAmount = 5;

        RuntimeCard.ResetIdCounter();
        metaDeck = characterClass.StartingDeck.Select(card => new RuntimeCard(card)).ToList();
        artifacts = new List<RuntimeArtifact>
        {
            new RuntimeArtifact(characterClass.Redemption),
            new RuntimeArtifact(characterClass.Judgement)
        };
        bloodShards = 0;
        cardRemovalsPurchased = 0;
        cardUpgradesPurchased = 0;

        // Depends on characterClass being assigned above, because the pool filter keeps
        // class-neutral cards plus cards of this class.
        PopulateAvailableCards();
    }

    /// <summary>
    /// Builds the common and rare reward pools from all collectible cards; cards of any other
    /// rarity go into neither list.
    /// </summary>
    public void PopulateAvailableCards()
    {
        AvailableCommonCards = AssetLookup.Cards
            .Where(c => !c.isUncollectible && (c.Class == null || c.Class == characterClass) && c.Rarity == Rarity.Common)
            .ToList();

        AvailableRareCards = AssetLookup.Cards
            .Where(c => !c.isUncollectible && (c.Class == null || c.Class == characterClass) && c.Rarity == Rarity.Rare)
            .ToList();
    }

    /// <summary>
    /// Replaces any previous triggers, then re-links each artifact's hardcoded logic to its
    /// instance before OnAcquired, because another RuntimeArtifact of the same template may have
    /// been constructed since.
    /// </summary>
    public void InitializeTriggers()
    {
        triggers = new RunTriggers();
        foreach (RuntimeArtifact art in artifacts)
        {
            art.template.hardcodedArtifact.artifactInstance = art;
            // isNewAcquisition is false here, unlike AddArtifact and ReplaceArtifact, which pass true.
            art.template.hardcodedArtifact.OnAcquired(this, isNewAcquisition: false);
        }
    }

    /// <summary>
    /// Views are destroyed before the artifact list is cleared, otherwise they would be left in the
    /// scene with nothing pointing at them. The history lists are replaced, not cleared, so a
    /// RunStatsRecord built earlier keeps its copies untouched.
    /// </summary>
    public void Reset()
    {
        characterClass = null;
        isTutorial = false;
        tutorialPhase = 0;
        currentBlood = 0;
        maximumBlood = 0;
        drawAmount = 0;
        bloodShards = 0;
        cardRemovalsPurchased = 0;
        cardUpgradesPurchased = 0;
        totalFloors = 3;
        currentFloor = 1;
        currentMap = null;
        currentNode = null;
        metaDeck?.Clear();
        if (artifacts != null)
        {
            foreach (RuntimeArtifact art in artifacts) art.DestroyView();
            artifacts.Clear();
        }
        seenEvents?.Clear();
        mapHistory = new List<MapHistoryEntry>();
        eventChoices = new List<EventChoiceRecord>();
        cardOffers = new List<CardOfferRecord>();
        causeOfDeath = null;
        killerDetail = null;
        AvailableCommonCards = null;
        AvailableRareCards = null;
        // The old triggers are cleared before being dropped, in case other code still holds a
        // reference to them.
        triggers?.Clear();
        triggers = null;
        currentEnvironment = null;
    }

    public void LoseBlood(int amount)
    {
        if (amount <= 0)
            return;

        // Clamped to the current blood, so blood never goes below zero and the trigger reports the
        // amount actually lost: 30 requested with 12 left fires with 12.
        int actual = Mathf.Min(amount, currentBlood);
        currentBlood -= actual;
        triggers?.Fire(new LosingBloodTriggerArgs(null, actual, this));
    }

    /// <summary>
    /// Clamped to the space left below maximum: 40 at 90 of 100 adds 10. If blood is already above
    /// maximum, space is negative, so actual is negative and blood drops to the maximum.
    /// </summary>
    public void GainBlood(int amount)
    {
        if (amount <= 0)
            return;

        int space = maximumBlood - currentBlood;
        int actual = Mathf.Min(amount, space);
        currentBlood += actual;
    }

    public void RecordMapEntry(MapHistoryEntry entry)
    {
        // Tutorial runs leave no map history.
        if (isTutorial) return;
        mapHistory.Add(entry);
    }

    // AddCard is a focused method — clone + add + notify.
    // Trigger firing (CardClonedTriggerArgs) stays with the caller.
    public void AddCard(Card card)
    {
        metaDeck.Add(new RuntimeCard(card));
        OnDeckChanged?.Invoke();
    }

    public void RemoveCard(RuntimeCard runtimeCard)
    {
        // Cards with an id of zero or below are ignored, and in that case no trigger or event
        // fires.
        if (runtimeCard.id <= 0)
            return;

        metaDeck.Remove(runtimeCard);
        // Unlike LoseBlood, this uses triggers without a null check, so InitializeTriggers must
        // have run beforehand.
        triggers.Fire(new CardRemovedTriggerArgs(runtimeCard));
        OnDeckChanged?.Invoke();
    }

    public void UpgradeCard(RuntimeCard runtimeCard)
    {
        if (runtimeCard.template.UpgradedVersion == null)
            return;

        // Only the template is swapped, and OnDeckChanged is not raised.
        runtimeCard.template = runtimeCard.template.UpgradedVersion;
    }




    public void AddArtifact(Artifact artifact)                        // ADD NEW TO RUN-LEVEL LIST
    {
        ErrorContext.Log("AddArtifact: " + artifact.guid);
        var instance = new RuntimeArtifact(artifact);
        artifacts.Add(instance);
        // The instance is added to the list before OnAcquired runs, so the hook already finds it
        // in artifacts.
        instance.template.hardcodedArtifact.OnAcquired(this, isNewAcquisition: true);
        OnArtifactsChanged?.Invoke();
    }

    public void RemoveArtifact(RuntimeArtifact artifactInstance)
    {
        ErrorContext.Log("RemoveArtifact: " + artifactInstance.template.guid);
        // Removing an artifact that is not held does nothing; the log line above is still written
        // for it.
        if (!artifacts.Contains(artifactInstance)) return;
        artifactInstance.template.hardcodedArtifact.OnRemoved();
        artifactInstance.DestroyView();
        artifacts.Remove(artifactInstance);
        OnArtifactsChanged?.Invoke();
    }

    /// <summary>
    /// Replaces a held artifact with a new one, preserving list position.
    /// Calls OnRemoved on the old and OnAcquired on the new.
    /// Returns the new RuntimeArtifact, or null if old was not found.
    /// </summary>
    public RuntimeArtifact ReplaceArtifact(RuntimeArtifact oldInstance, Artifact newArtifact)
    {
        // Writing into the same index keeps the artifact's display position; the old instance gets
        // OnRemoved before the new one gets OnAcquired.
        int idx = artifacts.IndexOf(oldInstance);
        if (idx < 0) return null;
        oldInstance.template.hardcodedArtifact.OnRemoved();
        oldInstance.DestroyView();
        var newInstance = new RuntimeArtifact(newArtifact);
        artifacts[idx] = newInstance;
        newInstance.template.hardcodedArtifact.OnAcquired(this, isNewAcquisition: true);
        OnArtifactsChanged?.Invoke();
        return newInstance;
    }

    public RuntimeArtifact GetArtifactInstance(Artifact artifact)
    {
        // Returns the first held instance of that template, or null if none is held.
        return artifacts.Find(ai => ai.template == artifact);
    }


}

/// <summary>
/// Full run statistics captured at run end (victory, defeat, or abandon).
/// Serialized inside ScoreSystem.history[] so each entry carries its own run details.
/// </summary>
[Serializable]
public class RunStatsRecord
{
    public string  className;
    public bool    isVictory;
    public int     finalFloor;
    public string  appVersion;
    public int     runsCompleted;    // total runs completed after this one
    public bool    isAbandoned;      // true when player started a new run mid-run
    public string  causeOfDeath;     // null for victory/abandon
    /// <summary>
    /// Optional fragment describing what killed the player (e.g. "spike, dealt by
    /// Skeleton"). Null for victory and for classic templates without {KILL_DETAIL};
    /// also null for deaths the player could actually avoid resting on
    /// (see HierarchyNode.deathHint).
    /// </summary>
    public string  killerDetail;

    public List<string>             deckCards;
    public List<string>             artifacts;
    public List<MapHistoryEntry>    mapHistory;
    public List<EventChoiceRecord>  eventHistory;
    public List<CardOfferRecord>    cardOffers;

    /// <summary>
    /// The history lists are copied, so later changes to RunData do not alter a stored record.
    /// Death fields are always null on a victory, and deck and artifacts are null when RunData's
    /// lists are null.
    /// </summary>
    public static RunStatsRecord Build(RunData runData, bool victory, bool abandoned, int runsCompleted, string appVersion)
    {
        return new RunStatsRecord {
            className      = runData.characterClass?.name,
            isVictory      = victory,
            finalFloor     = runData.currentFloor,
            appVersion     = appVersion,
            runsCompleted  = runsCompleted,
            isAbandoned    = abandoned,
            causeOfDeath   = victory ? null : runData.causeOfDeath,
            killerDetail   = victory ? null : runData.killerDetail,
            deckCards      = runData.metaDeck?.Select(c => c.template.name).ToList(),
            artifacts      = runData.artifacts?.Select(a => a.template.name).ToList(),
            mapHistory     = new List<MapHistoryEntry>(runData.mapHistory),
            eventHistory   = new List<EventChoiceRecord>(runData.eventChoices),
            cardOffers     = new List<CardOfferRecord>(runData.cardOffers),
        };
    }
}

/// <summary>One button-press of an event's choice menu during a run.</summary>
[Serializable]
public class EventChoiceRecord
{
    public string eventGuid;      // matches MapEvent.guid in AssetLookup pool
    public string pageGuid;       // matches EventPage.guid for that event
    public int    choiceIndex;    // 0..n-1, index into pageButtons list at the time
}
