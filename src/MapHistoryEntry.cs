using System.Collections.Generic;

[System.Serializable]
public class MapHistoryEntry {
    public string type;           // "Battle", "EliteBattle", "Boss", "Event", "PreShop", "Camp", etc.
    public List<string> enemies;  // enemy template names (combat nodes only)
    public string preset;         // overwork preset name (NegotiationEvent only)
    /// <summary>
    /// Nullable so an unfinished or non-combat node can be told apart from a loss.
    /// </summary>
    public bool? won;             // victory result (combat nodes only)

    public MapHistoryEntry() { }

    public MapHistoryEntry(string type) {
        this.type = type;
    }

    /// <summary>
    /// EventCombat counts as combat even though it is not a regular battle type.
    /// </summary>
    public bool IsCombatEntry => type == "Battle" || type == "EliteBattle" || type == "Boss" || type == "EventCombat";
}
