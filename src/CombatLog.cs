using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The run's battle log: plain text lines appended to persistentDataPath/Saves/combat_log.txt,
/// beside the run saves, and deleted with them when the run ends.
/// </summary>
public class CombatLog
{
    private static CombatLog instance;
    /// <summary>
    /// Created lazily.
    /// </summary>
    public static CombatLog Instance => instance ?? (instance = new CombatLog());

    /// <summary>
    /// The log file of the current run.
    /// </summary>
    public static string FilePath => Path.Combine(Application.persistentDataPath, "Saves", "combat_log.txt");

    /// <summary>
    /// Enemy names numbered in spawn order ("Slime#2"), so equal enemies can be told apart.
    /// </summary>
    private readonly Dictionary<RuntimeBattleUnit, string> labels = new Dictionary<RuntimeBattleUnit, string>();

    /// <summary>
    /// True between StartBattle and EndBattle.
    /// </summary>
    public bool IsActive { get; private set; }

    /// <summary>
    /// Marks the battle as started and writes its header with the enemies registered so far.
    /// </summary>
    public void StartBattle()
    {
        IsActive = true;
        Write($"=== Battle start: {string.Join(", ", labels.Values)} ===");
    }

    /// <summary>
    /// Writes the battle footer and forgets the battle's enemies.
    /// </summary>
    public void EndBattle()
    {
        Write("=== Battle end ===");
        IsActive = false;
        labels.Clear();
    }

    /// <summary>
    /// Gives a spawned enemy its numbered name for the lines that follow.
    /// </summary>
    public void RegisterEnemy(RuntimeBattleUnit unit)
    {
        labels[unit] = $"{unit.template.name}#{labels.Count + 1}";
    }

    /// <summary>Writes the start of a player or enemy turn.</summary>
    public void LogTurnStart(int turnNumber, bool isPlayer)
    {
        Write($"--- Turn {turnNumber}: {(isPlayer ? "player" : "enemies")} ---");
    }

    /// <summary>Writes that the unit skips its turn.</summary>
    public void LogSkippedTurn(RuntimeBattleUnit unit)
    {
        Write($"{Label(unit)} skips the turn");
    }

    /// <summary>Writes a played card and its unit and card targets.</summary>
    public void LogCardPlayed(string cardName, List<RuntimeBattleUnit> unitTargets, List<CardView> cardTargets)
    {
        var targets = unitTargets.Select(Label).Concat(cardTargets.Select(c => c.runtimeCard.template.name));
        Write($"Plays {cardName} -> [{string.Join(", ", targets)}]");
    }

    /// <summary>Writes the end of the unit's turn with its blood and shield.</summary>
    public void LogEndTurn(RuntimeBattleUnit unit)
    {
        Write($"{Label(unit)} ends the turn (blood {unit.currentBlood}/{unit.maximumBlood}, shield {unit.shield})");
    }

    /// <summary>Writes an enemy spawned after the battle started.</summary>
    public void LogUnitSpawned(RuntimeBattleUnit unit)
    {
        Write($"{Label(unit)} spawns");
    }

    /// <summary>Writes a unit that left the battle without dying.</summary>
    public void LogUnitFled(RuntimeBattleUnit unit)
    {
        Write($"{Label(unit)} flees");
    }

    /// <summary>Writes a unit's death.</summary>
    public void LogUnitDeath(RuntimeBattleUnit unit)
    {
        Write($"{Label(unit)} dies");
    }

    /// <summary>Writes a draw of count cards.</summary>
    public void LogDraw(int count)
    {
        Write($"Draws {count}");
    }

    /// <summary>Writes a flashed card.</summary>
    public void LogFlash(string cardName)
    {
        Write($"Flashes {cardName}");
    }

    /// <summary>
    /// Deletes the run's log file.
    /// </summary>
    public static void DeleteFromDisk()
    {
        if (File.Exists(FilePath))
            File.Delete(FilePath);
    }

    /// <summary>
    /// The run's log file as text, or null when there is none.
    /// </summary>
    public static string ReadFromDisk()
    {
        return File.Exists(FilePath) ? File.ReadAllText(FilePath) : null;
    }

    private string Label(RuntimeBattleUnit unit)
    {
        // Only enemies are registered, so an unknown unit is the player.
        return labels.TryGetValue(unit, out string label) ? label : "Player";
    }

    private void Write(string line)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
        File.AppendAllText(FilePath, line + "\n");
    }
}
