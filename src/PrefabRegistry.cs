/*
 * Holds references to the prefabs and assets that scene code instantiates or displays, such as map
 * node views, connection lines, windows, tutorial views and tooltip views, in one asset.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

[CreateAssetMenu(fileName = "PrefabRegistry", menuName = "Game/Prefab Registry")]
public class PrefabRegistry : ScriptableObject
{

    /// <summary>
    /// Filled on first access to Instance from a Resources asset named PrefabRegistry and cached
    /// afterwards. While no such asset loads, Instance returns null and retries the load on each
    /// access.
    /// </summary>
    private static PrefabRegistry instance;
    public static PrefabRegistry Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Resources.Load<PrefabRegistry>("PrefabRegistry");
            }
            return instance;
        }
    }

    [Header("Entity Views")]
    public CardView card;
    public GameObject battleUnit;
    public StatusView status;
    public ArtifactView artifact;
    public FloatingNumberView damageNumber;
    public FloatingNumberView resourceNumber;

    [Header("Map")]
    public MapNodeView mapNode;
    public MapConnectionLine mapConnectionLine;

    [Header("Targeting")]
    public GameObject targetingLine;

    [Header("Card Animation")]
    public Sprite cardBackSprite;

    [Header("Windows")]
    public DeckViewWindow deckViewWindow;

    [Header("Run Menu")]
    public GameObject runMenuOverlay;

    [Header("Settings")]
    public SettingsWindow settingsWindow;

    [Header("Debug")]
    public BugReportWindow bugReportWindow;

    [Header("Tutorial")]
    public TutorialSequencePlayer tutorialOverlay;
    public TMP_Text tutorialText;
    public TutorialDeathWindow tutorialDeathWindow;

    [Header("Tooltips")]
    public TextTooltipView textTooltip;
    public ArtifactImageTooltipView artifactImageTooltip;
    public CardImageTooltipView cardImageTooltip;
    public CompositeTooltipView compositeTooltip;
}
