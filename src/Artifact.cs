/*
 * Defines an artifact asset holding localized text, icon and stack-preview settings, with an
 * optional HardcodedArtifact behaviour object that it links back to itself when enabled.
 */
using UnityEngine;
using UnityEngine.Serialization;

[CreateAssetMenu(fileName = "New Artifact", menuName = "Game/Artifact")]
public class Artifact : ScriptableObject
{
    public string guid;
    public LocalizedString Name;
    public ArtifactType Type;
    [LocalizedTextArea(3, 10)]
    public LocalizedString Description;
    [LocalizedTextArea(2, 5)]
    public LocalizedString FlavorText;
    public Sprite Icon;
    public bool needStacks;
    public int previewStacks;
    
    /// <summary>
    /// SerializeReference lets this field hold a subclass of HardcodedArtifact such as CrystalCup.
    /// </summary>
    [SerializeReference] 
    public HardcodedArtifact hardcodedArtifact;

    protected virtual void OnEnable()
    {
        // An asset saved without a guid gets a fresh one the first time it is enabled.
        if (string.IsNullOrEmpty(guid)) guid = System.Guid.NewGuid().ToString();
        if (hardcodedArtifact != null)
        {
            hardcodedArtifact.artifact = this;
        }
    }
}
