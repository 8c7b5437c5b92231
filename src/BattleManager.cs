using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Hub of the battle scene, on its root Canvas object: wires the battle managers, sets up or
/// restores the fight, runs the enemy phase, ends the battle and saves its state.
/// </summary>
public class BattleManager : MonoBehaviour
{
    public BattleCardManager cardManager;
    public BattleUnitManager unitManager;
    public PlayerTurnManager playerTurnManager;
    public AnimationManager animationManager;
    public Targeting targeting;
    public RewardsManager rewardsManager;
    public ChoicesPlace choicesPlace;
    public DeckViewWindow deckViewWindow;
    public DemoEndPanel demoEndPanel;
    public PlayerResourcesDisplay resourcesDisplay;
    public MetaDeckView metaDeckView;
    public Transform environmentParent;

    /// <summary>
    /// Template of the player's unit; its blood is replaced by the run's blood.
    /// </summary>
    public BattleUnit playerUnit;

    [HideInInspector] public RunData runData;
    public BattlePhase phase;
    public List<ArtifactRewardModifier> artifactRewardModifiers = new List<ArtifactRewardModifier>();
    public List<ShardRewardModifier> shardRewardModifiers = new List<ShardRewardModifier>();

    /// <summary>
    /// Must run before the Awake of the card piles; Targeting gets its manager and its lists here,
    /// before its first OnEnable.
    /// </summary>
    void Awake()
    {
        runData = GameManager.Instance.runData;
        animationManager.battleManager = this;
        cardManager.battleManager = this;
        unitManager.battleManager = this;
        playerTurnManager.battleManager = this;
        choicesPlace.battleManager = this;
        targeting.battleManager = this;
        targeting.Awake();
        foreach (CardPile pile in new[] { cardManager.drawPile, cardManager.liquefyPile, cardManager.discardPile, cardManager.consumedPile })
        {
            pile.cards = new List<CardView>();
            pile.cardPileView.battleManager = this;
        }
        unitManager.enemies = new List<RuntimeBattleUnit>();
        animationManager.Initialize();
        unitManager.EndBattleTrigger = new();
        cardManager.WishingCardsTrigger = new();
        cardManager.RestartingDrawTrigger = new();
    }

    void Start()
    {
        SaveData save = GameManager.Instance.PendingLoadData;
        GameManager.Instance.PendingLoadData = null;
        if (save?.battleData == null)
            runData.currentEnvironment = GameManager.Instance.Config.Battle.GetRandomEnvironment(runData.currentFloor);
        if (runData.currentEnvironment != null)
            Instantiate(runData.currentEnvironment, environmentParent);
        resourcesDisplay.Initialize(runData);
        metaDeckView.Initialize(runData, deckViewWindow);

        RuntimeBattleUnit player = unitManager.SpawnUnit(playerUnit);
        player.maximumBlood = runData.maximumBlood;
        player.currentBlood = runData.currentBlood;
        player.view.UpdateBloodBar();

        if (save?.battleData != null)
            RestoreBattle(save);
        else
            SetUpBattle();
    }

    /// <summary>
    /// Spawns the preset's enemies and the deck, starts the artifacts, writes the combat-start save
    /// and begins the first player turn.
    /// </summary>
    void SetUpBattle()
    {
        System.Random rng = RNGManager.Instance.Battle;
        BattlePreset preset = runData.pendingBattlePreset
            ?? GameManager.Instance.Config.Battle.GetRandomPreset(runData.currentFloor, runData.currentNode.Layer, runData.pendingBattleType.Value);
        // A preset set by an event or the tutorial is used up by this battle.
        runData.pendingBattlePreset = null;
        foreach (EnemySlot slot in preset.GetActiveSlots())
            unitManager.SpawnUnit(slot.kind == SlotKind.Random ? slot.pool[rng.Next(slot.pool.Count)] : slot.specificUnit);

        foreach (RuntimeCard card in runData.metaDeck)
            cardManager.SpawnCardView(card, CardPileType.DrawPile);
        cardManager.drawPile.Shuffle(rng);
        runData.tutorialHooks?.onBattleSetup?.Invoke(cardManager);

        StartArtifacts();
        MapHistoryEntry entry = HistoryEntry;
        if (entry != null)
        {
            entry.enemies = unitManager.enemies.Select(e => e.template.name).ToList();
            entry.preset = preset.name;
        }

        CombatStartSave.Save(BattleSaveData.FromBattle(this));
        CombatLog.Instance.StartBattle();
        phase = BattlePhase.PlayerTurn;
        playerTurnManager.StartTurn();
        // Saved once the turn's start has resolved, so a Continue comes back to this battle, not
        // to its map node.
        StartCoroutine(SaveOnceTurnStarted());
    }

    /// <summary>
    /// Saves once the input returns: a card flashed at the turn's start (The Voices) holds it until
    /// the card has been played.
    /// </summary>
    IEnumerator SaveOnceTurnStarted()
    {
        while (!animationManager.battleInteractionGroup.interactable)
            yield return null;
        SaveBattleState();
    }

    /// <summary>
    /// Rebuilds the battle from a BattleState save: units, statuses, enemy counters, piles, then
    /// the rewards screen or the turn that was in progress.
    /// </summary>
    void RestoreBattle(SaveData save)
    {
        BattleSaveData data = save.battleData;
        phase = data.phase;
        playerTurnManager.turnNumber = data.playerTurnNumber;
        RestoreUnit(unitManager.player, data.playerUnit);
        foreach (EnemySaveData saved in data.enemies)
        {
            RuntimeBattleUnit unit = unitManager.SpawnUnit(AssetLookup.GetEnemyByGuid(saved.enemyConfigGuid));
            unit.enemy.actionCounter = saved.actionCounter;
            unit.enemy.activeBranchIndex = saved.activeBranchIndex;
            unit.enemy.turnsTaken = saved.turnsTaken;
            RestoreUnit(unit, saved.unitData);
            unit.enemy.RefreshIntention();
        }

        RestorePile(data.drawPile, CardPileType.DrawPile);
        RestorePile(data.hand, CardPileType.Hand);
        RestorePile(data.discardPile, CardPileType.DiscardPile);
        RestorePile(data.liquefyPile, CardPileType.LiquefyPile);
        RestorePile(data.consumedPile, CardPileType.ConsumedCards);
        // A card caught mid-play had its price paid; it goes on to the discard pile.
        if (data.cardInPlay != null)
            RestorePile(new List<CardPileSaveData> { data.cardInPlay }, CardPileType.DiscardPile);

        // The battle was already won and its artifacts ended when the rewards were saved.
        if (data.isInRewards)
        {
            rewardsManager.RestoreFromSave(save.rewardsData, AfterRewardsAccepted);
            return;
        }

        StartArtifacts();
        // The piles were rebuilt before the artifacts started; their texts count them now.
        cardManager.MarkAllCardsDirty();
        CombatLog.Instance.StartBattle();
        if (phase == BattlePhase.EnemyTurn)
            NextTurn();
        else
            playerTurnManager.ResumeFromIdle();
        // The demo ends at turn 1 on floor 2 (PlayerTurnManager.StartTurn), after a Continue too.
        if (DemoMode.Active && runData.currentFloor >= 2)
            demoEndPanel.Show();
    }

    /// <summary>
    /// Replaces the unit's statuses and values by the saved ones. The saved maximum excludes what
    /// the statuses take off (GetSavedMaxBloodOffset), so attaching them again takes it off anew.
    /// </summary>
    void RestoreUnit(RuntimeBattleUnit unit, UnitSaveData data)
    {
        // A status the unit spawned with stays attached (Wealthy's penalty is added once).
        foreach (Status status in unit.statuses.ToList())
            if (data.statuses.All(s => s.statusGuid != status.guid))
                unit.RemoveStatus(status);
        unit.maximumBlood = data.maximumBlood;
        foreach (UnitSaveData.StatusSaveData status in data.statuses)
            if (unit.statuses.All(s => s.guid != status.statusGuid))
                unit.ApplyStatus(AssetLookup.GetStatusByGuid(status.statusGuid), status.stacks);
        // A status that gives another as it attaches gave it anew: the saved statuses and stacks stand.
        foreach (Status status in unit.statuses.ToList())
        {
            UnitSaveData.StatusSaveData saved = data.statuses.FirstOrDefault(s => s.statusGuid == status.guid);
            if (saved == null)
                unit.RemoveStatus(status);
            else
            {
                status.Stacks = saved.stacks;
                status.UpdateView();
            }
        }
        unit.currentBlood = data.currentBlood;
        unit.shield = data.shield;
        unit.view.UpdateBloodBar();
        unit.view.UpdateShield();
    }

    /// <summary>
    /// A positive id is the deck card with that id; a consumed card has left the deck and is not
    /// found. Created cards are rebuilt from their own data.
    /// </summary>
    void RestorePile(List<CardPileSaveData> cards, CardPileType pile)
    {
        foreach (CardPileSaveData saved in cards)
        {
            RuntimeCard card = saved.cardId > 0
                ? runData.metaDeck.FirstOrDefault(c => c.id == saved.cardId)
                : saved.temporaryCardData.ToRuntimeCard();
            if (card != null)
                cardManager.SpawnCardView(card, pile);
        }
    }

    void StartArtifacts()
    {
        foreach (RuntimeArtifact artifact in runData.artifacts)
            artifact.template.hardcodedArtifact.OnBattleStart(this);
    }

    /// <summary>
    /// The map history entry of this battle; null in the tutorial, which records none.
    /// </summary>
    MapHistoryEntry HistoryEntry => runData.mapHistory.LastOrDefault(e => e.IsCombatEntry);

    /// <summary>
    /// Runs the enemy phase: each living enemy acts in turn, its action played back before the
    /// next one starts, then the player's turn begins.
    /// </summary>
    public void NextTurn()
    {
        CombatLog.Instance.LogTurnStart(playerTurnManager.turnNumber, false);
        PerformEnemyTurn(unitManager.enemies.ToList(), 0);
    }

    /// <summary>
    /// One enemy's turn, recorded and played back before the next enemy acts.
    /// </summary>
    void PerformEnemyTurn(List<RuntimeBattleUnit> acting, int index)
    {
        // The battle may have ended at once (headless) during the previous action.
        if (unitManager.enemies.Count == 0 || unitManager.player.currentBlood <= 0)
            return;
        if (index >= acting.Count)
        {
            phase = BattlePhase.PlayerTurn;
            playerTurnManager.StartTurn();
            return;
        }

        RuntimeBattleUnit unit = acting[index];
        if (!unitManager.enemies.Contains(unit))
        {
            PerformEnemyTurn(acting, index + 1);
            return;
        }

        animationManager.StartRecording(unit);
        unit.enemy.PerformTurn();
        animationManager.StopRecordingAndPlay(blocking: true, () => PerformEnemyTurn(acting, index + 1));
    }

    /// <summary>
    /// Ends the artifacts' battle, records the result, then offers the rewards on a victory or
    /// ends the run (the tutorial shows its death window) on a defeat.
    /// </summary>
    public void EndBattle(bool victory)
    {
        animationManager.KillAll();
        CombatLog.Instance.EndBattle();
        // Some artifacts remove themselves from the run when the battle ends.
        foreach (RuntimeArtifact artifact in runData.artifacts.ToList())
            artifact.template.hardcodedArtifact.OnBattleEnd();
        MapHistoryEntry entry = HistoryEntry;
        if (entry != null)
            entry.won = victory;

        if (victory)
        {
            if (runData.winWithoutRewards)
                AfterRewardsAccepted();
            else
                rewardsManager.ShowBattleRewards(this);
        }
        else if (runData.isTutorial)
        {
            TutorialConfig tutorial = SharedConfig.Instance.Tutorial;
            Instantiate(PrefabRegistry.Instance.tutorialDeathWindow, transform).Show(tutorial.DeathMessage, tutorial.ReturnButtonText);
        }
        else
        {
            GameManager.Instance.EndRun(false);
        }
    }

    /// <summary>
    /// Called when the rewards are confirmed; returns to the map.
    /// </summary>
    public void AfterRewardsAccepted()
    {
        GameManager.Instance.TransitionFromBattle(true);
    }

    /// <summary>
    /// Writes a BattleState save, with the rewards when their screen is open.
    /// </summary>
    public void SaveBattleState()
    {
        RewardsSaveData rewards = rewardsManager.gameObject.activeSelf ? rewardsManager.CreateSaveData() : null;
        SaveManager.Instance.SaveCurrentState(GameState.BattleState, BattleSaveData.FromBattle(this), rewards);
    }

    /// <summary>
    /// Saves the battle, then returns to the main menu.
    /// </summary>
    public void ExitToMenu()
    {
        SaveBattleState();
        GameManager.Instance.ReturnToMainMenu();
    }
}
