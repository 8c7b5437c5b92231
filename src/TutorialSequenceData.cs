/*
 * Authored tutorial data: an asset holds ordered steps, each with positioned text blocks,
 * highlight selectors, an advance mode, a wait condition and battle setups.
 */
using System;
using UnityEngine;

/// <summary>
/// Per-step authored text block.
/// </summary>
[Serializable]
public class TutorialTextEntry
{
    [LocalizedTextArea(2, 4)]
    public LocalizedString text;
    public Vector2 position;
    public Vector2 size = new Vector2(600, 50);
}

[Serializable]
public class TutorialStepData
{
    public TutorialTextEntry[] textEntries;
    /// <summary>
    /// SerializeReference lets the array hold instances of different selector subclasses, each
    /// keeping its own fields.
    /// </summary>
    [SerializeReference]
    public AbstractHighlightSelector[] highlights;
    public TutorialAdvanceMode advanceMode;
    [SerializeReference]
    public AbstractWaitCondition waitCondition;
    [SerializeReference]
    public AbstractBattleSetup[] battleSetups;
}

[CreateAssetMenu(fileName = "New Tutorial Sequence", menuName = "Game/Tutorial Sequence")]
public class TutorialSequenceData:ScriptableObject
{
    public TutorialStepData[] steps;
}
