using UnityEngine;

/// <summary>
/// Configuration asset for tutorial data.
/// Groups shared tutorial resources (class, battles, event) with cutscene sequences.
/// </summary>
[CreateAssetMenu(fileName = "TutorialConfig", menuName = "Game/Configs/Tutorial Config")]
public class TutorialConfig : ScriptableObject
{
    // --- Shared tutorial resources ---
    public CharacterClass TutorialClass;
    /// <summary>
    /// Battle presets used by the tutorial in place of generated encounters.
    /// </summary>
    public BattlePreset TutorialBattle;
    public BattlePreset TutorialElite;
    public BattlePreset TutorialBoss;
    /// <summary>
    /// The tutorial event whose reachable pages GameManager walks to clear saved choices when a
    /// tutorial run ends.
    /// </summary>
    public MapEvent TutorialEvent;

    [Header("Death")]
    [LocalizedTextArea(2, 4)]
    public LocalizedString DeathMessage;
    public LocalizedString ReturnButtonText;

    // --- Sequences ---
    [Header("Sequences")]
    public TutorialSequenceData[] Sequences;
}
