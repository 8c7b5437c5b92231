using UnityEngine;

/// <summary>
/// Central configuration container. Assign sub-config ScriptableObjects
/// in the Inspector; loaded from Resources at runtime.
/// </summary>
[CreateAssetMenu(fileName = "SharedConfig", menuName = "Game/Shared Config")]
public class SharedConfig : ScriptableObject
{
    private static SharedConfig instance;

    public AnimationConfig Animation;
    public UIEffectsConfig UIEffects;
    public UIStringsConfig UIStrings;
    public CardVisualConfig CardVisuals;
    public DebugConfig Debug;
    public TutorialConfig Tutorial;
    public AudioConfig Audio;

    /// <summary>
    /// Loads from Resources/Configs/SharedConfig on first use; if the asset is missing this stays
    /// null and is tried again on the next access.
    /// </summary>
    public static SharedConfig Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Resources.Load<SharedConfig>("Configs/SharedConfig");
            }
            return instance;
        }
    }
}
