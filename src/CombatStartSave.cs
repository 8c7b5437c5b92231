/*
 * Writes the run state at the start of a combat to a JSON file under the persistent data path, and
 * can delete that file. Save returns at once in tutorial runs. Otherwise it builds the current
 * state as a battle state, then attaches the given battle data and a Unix timestamp in seconds.
 */
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public static class CombatStartSave
{
    public static readonly string FilePath = Path.Combine(
        Application.persistentDataPath,
        "Saves",
        "combat_start_save.json");

    public static void Save(BattleSaveData battleData)
    {
        if (GameManager.Instance.runData.isTutorial)
        {
            return;
        }

        SaveData save = SaveManager.Instance.BuildCurrentState(GameState.BattleState);
        save.battleData = battleData;
        save.timestamp = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        // TypeNameHandling.Auto writes type names only where an object's type differs from its
        // declared type.
        string json = JsonConvert.SerializeObject(save, Formatting.Indented, new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            NullValueHandling = NullValueHandling.Ignore,
        });

        // If writing the temporary file fails, the existing save at FilePath is left as it was.
        string tempPath = FilePath + ".tmp";
        File.WriteAllText(tempPath, json);

        if (File.Exists(FilePath))
        {
            File.Delete(FilePath);
        }

        File.Move(tempPath, FilePath);
    }

    public static void Delete()
    {
        if (File.Exists(FilePath))
        {
            File.Delete(FilePath);
        }
    }
}
