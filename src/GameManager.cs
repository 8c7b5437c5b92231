/*
 * Keeps one persistent GameManager that owns the run's RunData, its seed and the current
 * GameState, and moves play between the menu, map and battle scenes. Starting a run, continuing a
 * save and leaving a battle each follow the same order: prepare runData and the RNG, change the
 * game state, then ask SceneTransitioner to load the scene. OnSceneLoaded brings the state back in
 * line when the menu or map scene finishes loading. ChangeGameState raises OnGameStateChanged only
 * on a real change, so these two paths never fire it twice. Playtime is counted every frame and
 * written to MetaSaveManager once a minute, and again on pause or quit.
 */
using System.Linq;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

/// <summary>
/// Central game state manager and coordinator. Handles run lifecycle, scene flow, save/load, and settings.
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake and cleared in OnDestroy; any later GameManager destroys itself
    /// instead of replacing it.
    /// </summary>
    private static GameManager instance;
    private GameState currentGameState;

    /// <summary>
    /// These names must match the scene names compared in OnSceneLoaded, or the state sync there
    /// never triggers.
    /// </summary>
    private const string MENU_SCENE = "MenuScene";
    private const string MAP_SCENE = "MapScene";
    private const string BATTLE_SCENE = "BattleScene";

    /// <summary>
    /// A fallback config is loaded from Resources in Awake only when the inspector left this empty.
    /// DemoMode.Activate may swap it at runtime.
    /// </summary>
    [SerializeField] public GameConfig config;
    [SerializeField] public RunData runData;

    /// <summary>
    /// Seconds played since the last flush to MetaSaveManager. Update and SavePlaytime add this
    /// amount to the meta save and reset it to zero.
    /// </summary>
    private float unsavedPlaytime;
    /// <summary>
    /// A flush fires on the first frame where the counter reaches 60 seconds, so each write covers
    /// slightly more than a minute.
    /// </summary>
    private const float PLAYTIME_SAVE_INTERVAL = 60f;

    /// <summary>Delegate for game state change events</summary>
    public delegate void GameStateChangeHandler(GameState newState);
    /// <summary>Event fired when game state changes</summary>
    public event GameStateChangeHandler OnGameStateChanged;

    public static GameManager Instance => instance;
    public GameState CurrentGameState => currentGameState;

    public int CurrentSeed { get; set; }
    /// <summary>
    /// DemoMode.Active returns true, so this string is Application.version followed by _DEMO. It is
    /// also the version stamped into run stats records.
    /// </summary>
    public static string AppVersion => Application.version + (DemoMode.Active ? "_DEMO" : "");
    public GameConfig Config => config;
    /// <summary>
    /// ContinueGame sets this to the loaded SaveData before it changes scenes, so the map or battle
    /// scene can read the rest of the snapshot.
    /// </summary>
    public SaveData PendingLoadData { get; set; }

    #region Initialization

    /// <summary>
    /// The config fallback runs before InitializeGame and InitializeSystems, so anything those
    /// start already sees a config.
    /// </summary>
    private void Awake()
    {
        // Only the first instance survives scene loads. A copy placed in a later scene is
        // destroyed here and never subscribes to sceneLoaded.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            if (Config == null)
            {
                config = Resources.Load<GameConfig>("Configs/DefaultConfig");
            }
            InitializeGame();
            InitializeSystems();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Clear the static reference only if it points to this object, so a destroyed duplicate does
    /// not wipe out the live instance.
    /// </summary>
    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
        
        // Duplicates never subscribed; removing a handler that is not attached leaves the event
        // unchanged.
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    /// <summary>
    /// MetaSaveManager and PlayerSettingsManager load before the components are added. Unity runs
    /// Awake on AddComponent while the object is active, so each new component can already read
    /// saved data.
    /// </summary>
    private void InitializeSystems()
    {
        // Presizes DOTween's pools for 500 tweeners and 250 sequences.
        DOTween.SetTweensCapacity(500, 250);
        MetaSaveManager.Instance.Load();
        PlayerSettingsManager.Instance.Load();
        gameObject.AddComponent<SettingsManager>();
        gameObject.AddComponent<BugReportManager>();
        gameObject.AddComponent<SceneTransitioner>();
        gameObject.AddComponent<TutorialManager>();
        gameObject.AddComponent<AspectRatioManager>();
        gameObject.AddComponent<AudioManager>();
    }
    /// <summary>
    /// Starts in MenuState and hooks OnSceneLoaded for the rest of the app's life.
    /// </summary>
    private void InitializeGame()
    {
        currentGameState = GameState.MenuState;
        SceneManager.sceneLoaded += OnSceneLoaded;
        
    }

    #endregion

    /// <summary>
    /// Unscaled time keeps counting while timeScale is zero, such as in a paused game. Example: a
    /// 60.02 second total is added in full and then reset, so no time is lost across flushes.
    /// </summary>
    private void Update()
    {
        unsavedPlaytime += Time.unscaledDeltaTime;
        if (unsavedPlaytime >= PLAYTIME_SAVE_INTERVAL)
        {
            MetaSaveManager.Instance.AddPlaytime(unsavedPlaytime);
            MetaSaveManager.Instance.Save();
            unsavedPlaytime = 0f;
        }
    }

    /// <summary>
    /// Initializes a new game with the selected character class.
    /// </summary>
    /// <param name="selectedClass">The player's chosen character class.</param>
    public void StartNewGame(CharacterClass selectedClass, bool isTutorial = false)
    {
        // Reads selectedClass.guid before anything else, so the class must not be null.
        ErrorContext.Log($"StartNewGame: class={selectedClass.guid}");
        // Old run saves are cleared first, so a crash during setup cannot leave the previous run
        // resumable.
        SaveManager.Instance.ClearSaves();
        // Card ids start over for each new run. ContinueGame instead resumes the counter from the
        // highest saved id.
        RuntimeCard.ResetIdCounter();

        // Create fresh instance to avoid modifying the ScriptableObject asset
        runData = Instantiate(runData);
        runData.isTutorial = isTutorial;
        // The seed and RNG are set before the class setup and map generation, so everything that
        // follows draws from the new seed.
        InitializeRandomSeed();
        runData.InitializeFromClass(selectedClass);
        runData.InitializeTriggers();
        runData.currentFloor = 1;

        // A tutorial run has exactly one floor with a hand-built map. A normal run generates floor
        // 1 from Config and CurrentSeed.
        if (isTutorial)
        {
            runData.totalFloors = 1;
            runData.currentMap = TutorialMapBuilder.BuildMap();
        }
        else
        {
            MapGenerator mapGen = new MapGenerator(Config, CurrentSeed);
            runData.currentMap = mapGen.GenerateMap(1);
        }
        // Marking the start node visited puts the player on it from the first map frame.
        runData.currentNode = runData.currentMap.StartNode;
        runData.currentNode.Visited = true;

        MetaSaveManager.Instance.Data.hasPlayedBefore = true;
        MetaSaveManager.Instance.Save();

        // Tutorial runs are never written to the run save, so they can't be continued.
        if (!isTutorial)
        {
            SaveManager.Instance.SaveCurrentState(GameState.MapState);
        }

        // The state changes before the scene loads. When the map scene arrives, OnSceneLoaded's
        // MapState call matches the current state and raises no second event.
        ChangeGameState(GameState.MapState);
        SceneTransitioner.Instance.TransitionToScene(MAP_SCENE);
    }

    /// <summary>
    /// Initializes the random number generator with a seed for reproducible gameplay.
    /// </summary>
    /// <param name="seed">Optional seed value. If not provided, a random seed is generated.</param>
    public void InitializeRandomSeed(int? seed = null)
    {
        // UnityEngine.Random's int range excludes the maximum, so a random seed can be any int
        // except int.MaxValue.
        CurrentSeed = seed ?? Random.Range(int.MinValue, int.MaxValue);
        RNGManager.Instance.InitializeWithSeed(CurrentSeed);
    }

    /// <summary>
    /// Transitions from map scene to battle scene.
    /// </summary>
    /// <param name="battleType">Type of battle to initialize</param>
    public void TransitionToBattle(BattleType battleType)
    {
        // battleType only appears in the log; the battle scene receives no value from this call.
        ErrorContext.Log($"TransitionToBattle: {battleType}");
        ChangeGameState(GameState.BattleState);
        SceneTransitioner.Instance.TransitionToScene(BATTLE_SCENE);
    }

    /// <summary>
    /// Handles transition back from battle to map after combat ends.
    /// </summary>
    /// <param name="playerWon">Whether the player won the battle</param>
    public void TransitionFromBattle(bool playerWon)
    {
        // Check if battle node was the finish node (boss won)
        if (runData.currentNode == runData.currentMap.FinishNode)
        {
            // Only a finish-node battle can end the run or advance the floor. Example: with
            // totalFloors 3, winning on floor 2 moves to floor 3, and winning on floor 3 calls
            // EndRun(true).
            if (runData.currentFloor >= runData.totalFloors)
            {
                EndRun(true);
                return;
            }

            // More floors — generate next floor
            runData.currentFloor++;
            // Each floor uses the same run seed; GenerateMap receives the floor number.
            MapGenerator floorGen = new MapGenerator(Config, CurrentSeed);
            runData.currentMap = floorGen.GenerateMap(runData.currentFloor);
            runData.currentNode = runData.currentMap.StartNode;
            runData.currentNode.Visited = true;
        }

        ChangeGameState(GameState.MapState);
        if (!runData.isTutorial)
        {
            SaveManager.Instance.SaveCurrentState(GameState.MapState);
        }
        SceneTransitioner.Instance.TransitionToScene(MAP_SCENE);
    }

    /// <summary>
    /// Ends the current game and returns to the main menu.
    /// </summary>
    public void EndGame()
    {
        // Unlike EndRun, this records no stats and does not bump runsCompleted.
        SaveManager.Instance.ClearSaves();
        runData.Reset();
        ChangeGameState(GameState.MenuState);
        SceneTransitioner.Instance.TransitionToScene(MENU_SCENE);
    }

    /// <summary>
    /// Sends stats only for non-tutorial runs outside the editor. It then clears saves, clears
    /// tutorial choices for tutorial runs, resets runData and returns to the menu.
    /// </summary>
    public void EndRun(bool victory, bool abandoned = false)
    {
        if (!runData.isTutorial && !Application.isEditor)
        {
            // The record is built before runsCompleted is incremented, so it carries the count
            // from before this run.
            var record = BuildRunStatsRecord(victory, abandoned);
            MetaSaveManager.Instance.Data.runsCompleted++;
            MetaSaveManager.Instance.Save();
            StartCoroutine(RunStatsReporter.Send(record, SharedConfig.Instance.Debug));
        }

        // isTutorial is read before runData.Reset, so the tutorial branch still sees this run's
        // flag.
        SaveManager.Instance.ClearSaves();
        if (runData.isTutorial)
        {
            ClearTutorialChoices();
        }
        runData.Reset();
        ChangeGameState(GameState.MenuState);
        SceneTransitioner.Instance.TransitionToScene(MENU_SCENE);
    }

    private RunStatsRecord BuildRunStatsRecord(bool victory, bool abandoned)
    {
        return RunStatsRecord.Build(runData, victory, abandoned, MetaSaveManager.Instance.Data.runsCompleted, AppVersion);
    }

    /// <summary>
    /// Throws InvalidOperationException when no save exists or the save lacks run data, and changes
    /// no state in that case.
    /// </summary>
    public void ContinueGame()
    {
        ErrorContext.Log("ContinueGame");
        SaveData data = SaveManager.Instance.Load();
        if (data == null)
        {
            throw new System.InvalidOperationException("Failed to load save data");
        }
        if (data.runData == null)
        {
            throw new System.InvalidOperationException("Save data has no runData!");
        }

        // The RNG is reseeded and then its per-stream call counts are restored, so map, battle,
        // shop and event rolls resume where the save left them.
        CurrentSeed = data.seed;
        RNGManager.Instance.InitializeWithSeed(CurrentSeed);
        RNGManager.Instance.RestoreCallCounts(data.rngMapCalls, data.rngBattleCalls, data.rngShopCalls, data.rngEventsCalls);
        // Create instance to avoid modifying the ScriptableObject asset
        runData = Instantiate(runData);
        data.runData.ApplyToRunData(runData);
        runData.InitializeTriggers();

        // Set before the transition so the loaded scene can read it.
        PendingLoadData = data;

        // Only a save made in BattleState returns to battle; any other saved state resumes on the
        // map.
        if (data.gameState == GameState.BattleState)
        {
            ChangeGameState(GameState.BattleState);
            SceneTransitioner.Instance.TransitionToScene(BATTLE_SCENE);
        }
        else
        {
            ChangeGameState(GameState.MapState);
            SceneTransitioner.Instance.TransitionToScene(MAP_SCENE);
        }
    }

    /// <summary>
    /// Does not clear the run save or change state here; the state becomes MenuState in
    /// OnSceneLoaded once the menu scene loads.
    /// </summary>
    public void ReturnToMainMenu()
    {
        if (runData.isTutorial)
        {
            GetComponent<TutorialManager>().StopTutorial();
        }
        SceneTransitioner.Instance.TransitionToScene(MENU_SCENE);
    }

    /// <summary>
    /// Setting the current state again does nothing, and listeners are not notified.
    /// </summary>
    public void ChangeGameState(GameState newState)
    {
        if (currentGameState != newState)
        {
            currentGameState = newState;
            OnGameStateChanged?.Invoke(newState);
        }
    }

    /// <summary>
    /// Handles scene load completion and updates game state accordingly.
    /// </summary>
    /// <param name="scene">The loaded scene</param>
    /// <param name="mode">The scene load mode</param>
    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Battle scene loads leave the state alone because TransitionToBattle and ContinueGame set
        // BattleState before loading.
        if (scene.name == MENU_SCENE)
        {
            ChangeGameState(GameState.MenuState);
        }
        else if (scene.name == MAP_SCENE)
        {
            ChangeGameState(GameState.MapState);
        }
        else if (scene.name == BATTLE_SCENE)
        {
            // Battle state is set explicitly via TransitionToBattle
        }
    }

    /// <summary>
    /// Quits the application.
    /// </summary>
    public void Quit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Flushes the unsaved playtime remainder, which Update only writes once it reaches a full
    /// minute.
    /// </summary>
    private void OnApplicationQuit()
    {
        SavePlaytime();
    }

    /// <summary>
    /// Called with true when the app loses focus or is suspended; the remainder is written then,
    /// since the app may not get another frame.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            SavePlaytime();
        }
    }

    /// <summary>
    /// Skips the meta save when no time has built up since the last flush.
    /// </summary>
    private void SavePlaytime()
    {
        if (unsavedPlaytime > 0)
        {
            MetaSaveManager.Instance.AddPlaytime(unsavedPlaytime);
            MetaSaveManager.Instance.Save();
            unsavedPlaytime = 0f;
        }
    }

    /// <summary>
    /// Walks every page reachable from the tutorial event breadth-first and removes each choice
    /// guid from the meta save's selected choices. The tutorial's choices then count as unselected
    /// for the next tutorial run.
    /// </summary>
    private void ClearTutorialChoices()
    {
        var map = SharedConfig.Instance.Tutorial.TutorialEvent;
        var meta = MetaSaveManager.Instance.Data;

        // Collect all pages reachable from the tutorial event
        var visitedPages = new System.Collections.Generic.HashSet<EventPage>();
        var queue = new System.Collections.Generic.Queue<EventPage>();
        // If the event has no starting page, the null is dequeued and skipped and nothing is
        // removed.
        queue.Enqueue(map.startingPage);

        while (queue.Count > 0)
        {
            var page = queue.Dequeue();
            // HashSet.Add returns false for a page already seen, so pages linked from several
            // choices or in a loop are handled once and the walk ends.
            if (page == null || !visitedPages.Add(page))
                continue;

            foreach (var choice in page.choices)
            {
                // Choices with no guid are skipped; removing a guid that is not in the list
                // changes nothing.
                if (!string.IsNullOrEmpty(choice.guid))
                    meta.selectedChoiceGuids.Remove(choice.guid);

                if (choice.nextPage != null)
                    queue.Enqueue(choice.nextPage);
            }
        }

        MetaSaveManager.Instance.Save();
    }
}
