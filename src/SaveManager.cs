/*
 * Persists a run's SaveData as indented JSON in a Saves folder under the persistent data path,
 * using two slots: each save moves the existing current file into the previous slot, then writes
 * the new file through a temp file and rename. Loading tries the current file first and falls back
 * to the previous one. Each file is parsed to a JObject and passed through SaveMigrationRunner
 * before it is deserialized with the same Auto type-name handling used for writing. HasValidSave,
 * LoadedFromBackup and SaveVersionError are shared status values updated by validation, loading,
 * saving and clearing. The public SaveCurrentState overloads all feed one private method that
 * snapshots GameManager and RNGManager state and attaches the given screen data.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class SaveManager
{
    private static SaveManager instance;
    /// <summary>
    /// The first access builds the instance, and its constructor creates the directory and
    /// validates both slots, so this getter can touch the disk.
    /// </summary>
    public static SaveManager Instance
    {
        get
        {
            return instance ?? (instance = new SaveManager());
        }
    }

    private readonly string saveDirectory;
    private readonly string currentSavePath;
    private readonly string previousSavePath;

    // Track if we have any valid saves
    public bool HasValidSave { get; private set; }

    // Track which save was loaded (for debugging/UI)
    public bool LoadedFromBackup { get; private set; }
    public string SaveVersionError { get; private set; }

    private SaveManager()
    {
        saveDirectory = Path.Combine(Application.persistentDataPath, "Saves");
        currentSavePath = Path.Combine(saveDirectory, "current_save.json");
        previousSavePath = Path.Combine(saveDirectory, "previous_save.json");

        // The directory must exist before validation and saving; validation only reads and
        // tolerates missing files.
        EnsureSaveDirectoryExists();
        ValidateSaves();
    }

    private void EnsureSaveDirectoryExists()
    {
        if (!Directory.Exists(saveDirectory))
        {
            Directory.CreateDirectory(saveDirectory);
        }
    }

    /// <summary>
    /// Check if either save file is valid
    /// </summary>
    public void ValidateSaves()
    {
        // Reset first so that flags and any version error reflect only this pass. SaveVersionError
        // is set inside TryLoadFromPath when a file is too new.
        HasValidSave = false;
        LoadedFromBackup = false;
        SaveVersionError = null;

        // Try current save first
        if (File.Exists(currentSavePath))
        {
            // Runs the full read, migration and deserialization path, then discards the result;
            // only success matters here.
            if (TryLoadFromPath(currentSavePath, out _))
            {
                HasValidSave = true;
                return;
            }
        }

        // Try backup if current failed
        if (File.Exists(previousSavePath))
        {
            if (TryLoadFromPath(previousSavePath, out _))
            {
                HasValidSave = true;
                LoadedFromBackup = true;
                return;
            }
        }
    }

    public void Save(SaveData saveData)
    {
        ErrorContext.Log($"Save: state={saveData.gameState}");
        EnsureSaveDirectoryExists();

        // Update timestamp
        saveData.timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        // Serialize save data
        string json = JsonConvert.SerializeObject(saveData, Formatting.Indented, new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            NullValueHandling = NullValueHandling.Ignore
        });

        // Rotate saves: current -> previous
        if (File.Exists(currentSavePath))
        {
            // Delete old previous if exists
            if (File.Exists(previousSavePath))
            {
                // File.Move without an overwrite flag throws if the destination exists, so the old
                // backup is removed first.
                File.Delete(previousSavePath);
            }
            // Move current to previous
            File.Move(currentSavePath, previousSavePath);
        }

        // Write new save atomically
        AtomicWrite(currentSavePath, json);

        // Reached only if AtomicWrite did not throw. If it did throw, the rotated backup in the
        // previous slot remains for Load to fall back on.
        HasValidSave = true;
        LoadedFromBackup = false;
    }

    /// <summary>
    /// Attempts to load save data, falling back to previous save if current is corrupted
    /// </summary>
    /// <returns>Loaded save data or null if all saves are corrupted</returns>
    public SaveData Load()
    {
        ErrorContext.Log($"Load: {currentSavePath}");
        // HasValidSave is not set on success here; it is cleared only when both slots fail.
        LoadedFromBackup = false;

        // Try current save first
        if (File.Exists(currentSavePath))
        {
            if (TryLoadFromPath(currentSavePath, out SaveData currentSave))
            {
                return currentSave;
            }
            // A current file that exists but fails to load is left on disk untouched; the next
            // Save rotates it into the previous slot.
            Debug.LogWarning("Current save corrupted, attempting to load backup...");
        }

        // Fall back to previous save
        if (File.Exists(previousSavePath))
        {
            if (TryLoadFromPath(previousSavePath, out SaveData previousSave))
            {
                LoadedFromBackup = true;
                Debug.LogWarning("Loaded from backup save - some progress may be lost");
                return previousSave;
            }
        }

        Debug.LogError("Failed to load any save data");
        HasValidSave = false;
        return null;
    }

    private bool TryLoadFromPath(string path, out SaveData saveData)
    {
        // Assigned first so every false return leaves the out value null.
        saveData = null;

        try
        {
            string json = File.ReadAllText(path);
            JObject root = JObject.Parse(json);
            (MigrationResult result, string error) = SaveMigrationRunner.RunSaveMigrations(root);

            if (result == MigrationResult.TooNew)
            {
                // Only this outcome records an error message. Load does not clear it, so it
                // persists until ValidateSaves runs.
                SaveVersionError = error;
                return false;
            }

            if (result == MigrationResult.Failed)
                return false;

            // Auto type names must match the writer's settings, or $type entries written for
            // derived types would not be honoured.
            var serializer = JsonSerializer.Create(new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.Auto
            });
            saveData = root.ToObject<SaveData>(serializer);
            // JSON such as a literal null can deserialize to null, which counts as failure.
            return saveData != null;
        }
        catch (Exception e)
        {
            // Covers read errors, malformed JSON and exceptions thrown during migration or
            // conversion.
            Debug.LogError($"Failed to load save from {path}: {e.Message}");
            return false;
        }
    }

    public void ClearSaves()
    {
        if (File.Exists(currentSavePath))
        {
            File.Delete(currentSavePath);
        }

        if (File.Exists(previousSavePath))
        {
            File.Delete(previousSavePath);
        }

        // Clear combat-start save and combat log alongside run saves
        CombatStartSave.Delete();
        // Deleting these alongside the run slots keeps a cleared run from leaving combat files
        // behind.
        CombatLog.DeleteFromDisk();

        HasValidSave = false;
        LoadedFromBackup = false;
    }

    /// <summary>
    /// Atomically writes content to a file using temp file + rename pattern
    /// </summary>
    private void AtomicWrite(string path, string content)
    {
        // For example, current_save.json is written first as current_save.json.tmp.
        string tempPath = path + ".tmp";

        try
        {
            // Write to temp file first
            File.WriteAllText(tempPath, content);

            // Delete target if exists (required on some platforms)
            if (File.Exists(path))
            {
                // Move will not replace an existing target, so it is deleted just before the
                // rename.
                File.Delete(path);
            }

            // Atomic rename (on most filesystems)
            File.Move(tempPath, path);
        }
        catch (Exception e)
        {
            Debug.LogError($"Failed to write save file: {e.Message}");
            // Cleanup temp file if it exists
            if (File.Exists(tempPath))
            {
                File.Delete(tempPath);
            }
            // Rethrowing after cleanup makes Save skip its flag updates and passes the failure to
            // the caller.
            throw;
        }
    }

    // Build save data from current game state
    public void SaveCurrentState(GameState gameState)
    {
        // Each public overload supplies at most one kind of screen data and passes null for the
        // rest. Null sections are dropped from the JSON by the serializer settings.
        SaveCurrentState(gameState, shopData: null, eventData: null, restData: null, battleData: null, rewardsData: null);
    }

    public void SaveCurrentState(GameState gameState, ShopSaveData shopData)
    {
        SaveCurrentState(gameState, shopData: shopData, eventData: null, restData: null, battleData: null, rewardsData: null);
    }

    public void SaveCurrentState(GameState gameState, EventSaveData eventData)
    {
        SaveCurrentState(gameState, shopData: null, eventData: eventData, restData: null, battleData: null, rewardsData: null);
    }

    public void SaveCurrentState(GameState gameState, RestSaveData restData)
    {
        SaveCurrentState(gameState, shopData: null, eventData: null, restData: restData, battleData: null, rewardsData: null);
    }

    public void SaveCurrentState(GameState gameState, RewardsSaveData rewardsData)
    {
        SaveCurrentState(gameState, shopData: null, eventData: null, restData: null, battleData: null, rewardsData: rewardsData);
    }

    /// <summary>
    /// Battle data is the one case paired with rewards data in a single save.
    /// </summary>
    public void SaveCurrentState(GameState gameState, BattleSaveData battleData, RewardsSaveData rewardsData)
    {
        SaveCurrentState(gameState, shopData: null, eventData: null, restData: null, battleData: battleData, rewardsData: rewardsData);
    }

    private void SaveCurrentState(GameState gameState, ShopSaveData shopData, EventSaveData eventData, RestSaveData restData, BattleSaveData battleData, RewardsSaveData rewardsData)
    {
        // Tutorial runs are never written to disk, and the call returns without notice.
        if (GameManager.Instance.runData.isTutorial)
            return;
        // Screen fields are assigned after the snapshot is built, so any screen data not passed is
        // written as null.
        var saveData = BuildCurrentState(gameState);
        saveData.shopData = shopData;
        saveData.eventData = eventData;
        saveData.restData = restData;
        saveData.battleData = battleData;
        saveData.rewardsData = rewardsData;
        Save(saveData);
    }

    /// <summary>
    /// Builds SaveData from current game state without writing to disk.
    /// Useful for undo/rollback functionality.
    /// </summary>
    public SaveData BuildCurrentState(GameState gameState)
    {
        // Stamped with the runner's current version so a later load knows which migrations, if
        // any, to apply.
        var saveData = new SaveData
        {
            version = SaveMigrationRunner.CurrentSaveVersion,
            gameState = gameState,
            seed = GameManager.Instance.CurrentSeed,
        };

        // Save RNG call counts for determinism on load
        var (mapCalls, battleCalls, shopCalls, eventsCalls) = RNGManager.Instance.GetCallCounts();
        saveData.rngMapCalls = mapCalls;
        saveData.rngBattleCalls = battleCalls;
        saveData.rngShopCalls = shopCalls;
        saveData.rngEventsCalls = eventsCalls;

        // Save run data
        saveData.runData = RunSaveData.FromRunData(GameManager.Instance.runData);

        // Nothing is written here; callers decide whether to pass the result to Save.
        return saveData;
    }
}
