/*
 * Loads, migrates, saves and applies player settings kept as an indented JSON file under the
 * application's persistent data folder. One lazily created instance holds a single PlayerSettings
 * object, which stays null until Load or ResetToDefaults runs. Load parses the file, runs version
 * migrations on the raw JSON and converts it; if the file is missing, fails migration or throws,
 * defaults are written instead. Callers edit Settings in place, then call NotifyChanged to save,
 * apply language and screen mode, and raise OnSettingsChanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class PlayerSettingsManager
{
    private static PlayerSettingsManager instance;
    /// <summary>
    /// Created on first access; the constructor only builds paths and touches no files.
    /// </summary>
    public static PlayerSettingsManager Instance => instance ?? (instance = new PlayerSettingsManager());

    private readonly string saveDirectory;
    private readonly string savePath;

    private PlayerSettings settings;
    public PlayerSettings Settings => settings;

    public event Action OnSettingsChanged;

    /// <summary>
    /// Turns the stored windowMode integer into a Unity mode, so 2 gives Windowed, while an
    /// unmapped value such as 5 falls back to exclusive fullscreen.
    /// </summary>
    private static readonly Dictionary<int, FullScreenMode> WindowModes = new Dictionary<int, FullScreenMode>
    {
        { 0, FullScreenMode.ExclusiveFullScreen },
        { 1, FullScreenMode.FullScreenWindow },
        { 2, FullScreenMode.Windowed }
    };

    private PlayerSettingsManager()
    {
        saveDirectory = Path.Combine(Application.persistentDataPath, "Settings");
        savePath = Path.Combine(saveDirectory, "player_settings.json");
    }

    // ==================== 加载 ====================

    public void Load()
    {
        EnsureDirectoryExists();

        if (File.Exists(savePath))
        {
            if (TryLoad(out var loaded))
            {
                settings = loaded;
                ApplyDisplaySettings();
                return;
            }

            Debug.LogWarning("Player settings file corrupted, creating defaults...");
        }

        settings = new PlayerSettings();
        // Writing the defaults at once replaces a corrupted file, so the next launch reads a valid
        // one.
        Save();
        ApplyDisplaySettings();

    }

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    private void SyncEditorLanguage()
    {
        
    }

    // ==================== 保存 ====================

    public void Save()
    {
        EnsureDirectoryExists();
        // Stamping the current version lets the next load skip migrations that were already
        // applied.
        settings.version = SaveMigrationRunner.CurrentSettingsVersion;

        string json = JsonConvert.SerializeObject(settings, Formatting.Indented);
        // Writing to a temporary file first leaves the old file intact if the write throws; the
        // old file is deleted before the move, since File.Move can fail when the target exists.
        string tempPath = savePath + ".tmp";

        try
        {
            File.WriteAllText(tempPath, json);
            if (File.Exists(savePath))
                File.Delete(savePath);
            File.Move(tempPath, savePath);
        }
        catch (Exception ex)
        {
            Debug.LogError($"Failed to save player settings: {ex.Message}");
            // Removes a partly written temporary file so it does not linger beside the real one.
            if (File.Exists(tempPath))
                File.Delete(tempPath);
        }
    }

    // ==================== 重置 ====================

    public void ResetToDefaults()
    {
        settings = new PlayerSettings();
        Save();
        // Unlike NotifyChanged, this does not call ApplyDisplaySettings.
        OnSettingsChanged?.Invoke();

    }

    // ==================== 通知 ====================

    /// <summary>修改 Settings 对象后调用，触发保存 + 应用 + 事件</summary>
    public void NotifyChanged()
    {
        Save();
        ApplyDisplaySettings();
        OnSettingsChanged?.Invoke();
    }

    private void ApplyDisplaySettings()
    {
        LocalizationSettings.Current = (Language)settings.language;
        FullScreenMode mode;
        if (!WindowModes.TryGetValue(settings.windowMode, out mode))
            mode = FullScreenMode.ExclusiveFullScreen;

        Screen.SetResolution(
            settings.resolutionWidth,
            settings.resolutionHeight,
            mode
        );
    }

    // ==================== 内部方法 ====================

    private bool TryLoad(out PlayerSettings loaded)
    {
        loaded = null;
        try
        {
            string json = File.ReadAllText(savePath);
            JObject jObject = JObject.Parse(json);
            // Migrations rewrite the raw JSON before typed conversion, and any result other than
            // Success rejects the file.
            var (result, message) = SaveMigrationRunner.RunSettingsMigrations(jObject);

            if (result != MigrationResult.Success)
            {
                Debug.LogWarning($"Settings migration issue: {message}");
                return false;
            }

            loaded = jObject.ToObject<PlayerSettings>();
            // A JSON null converts to null, which also counts as a failed load.
            return loaded != null;
        }
        catch (Exception ex)
        {
            Debug.LogError($"Failed to load player settings: {ex.Message}");
            return false;
        }
    }

    private void EnsureDirectoryExists()
    {
        if (!Directory.Exists(saveDirectory))
            Directory.CreateDirectory(saveDirectory);
    }


}
