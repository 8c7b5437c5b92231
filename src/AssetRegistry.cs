/*
 * A single ScriptableObject gathers shared references: specific card modifiers and statuses, the
 * term registry, card type icons, placeholder sprites and a UI material. Code reaches it through
 * the static Instance, which loads the asset named AssetRegistry from Resources on first use and
 * caches it.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AssetRegistry", menuName = "Game/Asset Registry")]
public class AssetRegistry : ScriptableObject
{
    static AssetRegistry instance;

    public static AssetRegistry Instance
    {
        get
        {
            // Unity's overloaded null check makes both a destroyed and a never-loaded asset
            // trigger a load. If the asset is missing, Load returns null and each access tries
            // again.
            if (instance == null)
            {
                instance = Resources.Load<AssetRegistry>("AssetRegistry");
            }
            return instance;
        }
    }

    [Header("Card Modifiers")]
    public CardModifier createdCardModifier;
    public CardModifier momentCardModifier;
    public CardModifier unplayableForTurnModifier;
    public CardModifier wishCardModifier;
    public CardModifier spinnerUpgradeModifier;
    public CardModifier liquefyForTurnModifier;
    [Header("Statuses")]
    public Status sleepStatus;
    public Status weaknessStatus;
    public Status surgeStatus;
    public Status enduranceStatus;
    public Status hemorrhageStatus;
    public Status echoStatus;
    public Status burnStatus;
    public Status provokeStatus;
    public Status blockStatus;
    public Status scabbingStatus;
    [Header("Terms")]
    public TermRegistry TermRegistry;

    [Header("Card Type Icons")]
    public Sprite attackTypeSprite;
    public Sprite skillTypeSprite;
    public Sprite comboTypeSprite;

    [Header("Placeholder Art")]
    public Sprite placeholderUnitSprite;
    public Sprite placeholderStatusSprite;
    public Sprite placeholderArtifactSprite;
    public Sprite placeholderCardSprite;

    [Header("UI Effects")]
    public Material uiEffectMaterial;

    public Sprite GetCardTypeSprite(CardType type)
    {
        // Any CardType other than Attack, Skill or Combo yields null, so callers get no icon
        // rather than an exception.
        return type switch
        {
            CardType.Attack => attackTypeSprite,
            CardType.Skill => skillTypeSprite,
            CardType.Combo => comboTypeSprite,
            _ => null
        };
    }
}
