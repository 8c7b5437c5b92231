/*
 * Holds the colors and numeric values for the greyscale, upgrade tint, dissolve and map node and
 * line effects as one inspector-edited asset. The defaults here apply until the asset is edited.
 */
using UnityEngine;

/// <summary>
/// Configuration for UI effect colors and visual values (greyscale, tints, dissolve, map UI colors).
/// </summary>
[CreateAssetMenu(fileName = "UIEffectsConfig", menuName = "Game/Configs/UI Effects Config")]
public class UIEffectsConfig : ScriptableObject
{
    /// <summary>
    /// Header only groups fields in the inspector; it has no effect at runtime.
    /// </summary>
    [Header("Greyscale")]

    [Tooltip("How much to darken when greyscaled (0 = black, 1 = original brightness)")]
    [Range(0f, 1f)]
    public float GreyscaleDarken = 0.6f;

    /// <summary>
    /// Range limits the inspector slider to 0 to 1; values set from code are not clamped.
    /// </summary>
    [Tooltip("Greyscale intensity for disabled/unplayable cards")]
    [Range(0f, 1f)]
    public float CardGreyscale = 0.7f;

    [Header("Upgrade Preview Tint")]

    public Color UpgradePreviewTintColor = new(0.3f, 0.5f, 1f);
    /// <summary>
    /// Strength for UpgradePreviewTintColor, kept between 0 and 1 in the inspector.
    /// </summary>
    [Range(0f, 1f)]
    public float UpgradePreviewTintStrength = 0.3f;

    [Header("Map Nodes")]

    public Color MapVisitedBackgroundColor = new(0.2f, 0.8f, 0.2f);
    /// <summary>
    /// Color.green and Color.yellow are Unity's fully saturated presets, brighter than the softer
    /// background colors next to them.
    /// </summary>
    public Color MapVisitedOutlineColor = Color.green;
    public Color MapAvailableBackgroundColor = new(1f, 0.9f, 0.3f);
    public Color MapAvailableOutlineColor = Color.yellow;
    /// <summary>
    /// The same RGB as the available background at half alpha.
    /// </summary>
    public Color MapPotentialBackgroundColor = new(1f, 0.9f, 0.3f, 0.5f);

    [Header("Value Colors")]

    public Color ModifiedValueColor = new(0.04f, 0.47f, 0.71f);
    public Color DamageValueColor = new(1f, 0.3f, 0.3f);
    public Color ShieldValueColor = new(0.2f, 0.24f, 0.57f);
    public Color HealValueColor = new(0.3f, 0.9f, 0.3f);

    [Header("Dissolve")]

    public Color DissolveEdgeColor = new(1f, 0.4f, 0f, 1f);
    public Color AppearEdgeColor = new(0.3f, 0.7f, 1f, 1f);
    /// <summary>
    /// The inspector slider stops at 0.15.
    /// </summary>
    [Range(0f, 0.15f)]
    public float DissolveEdgeWidth = 0.05f;

    [Header("Map Connection Lines")]

    public Color MapLineUnavailableColor = new(0.2f, 0.2f, 0.2f);
    /// <summary>
    /// Visited and available lines use the same RGB as the matching node backgrounds; the potential
    /// line is also half-transparent.
    /// </summary>
    public Color MapLineVisitedColor = new(0.2f, 0.8f, 0.2f);
    public Color MapLineAvailableColor = new(1f, 0.9f, 0.3f);
    public Color MapLinePotentialColor = new(1f, 0.9f, 0.3f, 0.5f);

}
