using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Loads and saves the progress kept across runs (MetaSaveData) in
/// persistentDataPath/Profile/meta_save.json.
/// </summary>
public class MetaSaveManager
{
    private static MetaSaveManager instance;
    /// <summary>
    /// Created lazily. The constructor only builds paths, so Data stays null until Load has run.
    /// </summary>
    public static MetaSaveManager Instance => instance ?? (instance = new MetaSaveManager());

    private readonly string saveDirectory;
    private readonly string savePath;

    private MetaSaveData data;
    /// <summary>
    /// The loaded meta progress; changes are written by the next Save.
    /// </summary>
    public MetaSaveData Data => data;

    private MetaSaveManager()
    {
        saveDirectory = Path.Combine(Application.persistentDataPath, "Profile");
        savePath = Path.Combine(saveDirectory, "meta_save.json");
    }

    /// <summary>
    /// Reads the file, migrating it to the current version first. A missing, damaged or too new
    /// file gives fresh data; the file itself is left alone until the next Save.
    /// </summary>
    public void Load()
    {
        data = null;
        if (File.Exists(savePath))
        {
            try
            {
                JObject jObject = JObject.Parse(File.ReadAllText(savePath));
                var (result, message) = SaveMigrationRunner.RunMetaMigrations(jObject);
                if (result == MigrationResult.Success)
                    data = jObject.ToObject<MetaSaveData>();
                else
                    Debug.LogWarning($"Meta save migration issue: {message}");
            }
            catch (Exception ex)
            {
                Debug.LogError($"Failed to load meta save: {ex.Message}");
            }
        }
        data ??= new MetaSaveData();
    }

    /// <summary>
    /// Writes Data stamped with the current meta version and time, through a temp file.
    /// </summary>
    public void Save()
    {
        if (!Directory.Exists(saveDirectory))
            Directory.CreateDirectory(saveDirectory);
        data.version = SaveMigrationRunner.CurrentMetaVersion;
        data.timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        string json = JsonConvert.SerializeObject(data, Formatting.Indented);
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
            // As with the settings, a failed write is only logged and the data stays in memory.
            Debug.LogError($"Failed to save meta data: {ex.Message}");
            if (File.Exists(tempPath))
                File.Delete(tempPath);
        }
    }

    /// <summary>
    /// Adds played time to the total; Save writes it.
    /// </summary>
    public void AddPlaytime(float seconds)
    {
        data.totalPlaytimeSeconds += seconds;
    }
}
