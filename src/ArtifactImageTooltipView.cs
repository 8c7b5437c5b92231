/*
 * Fills an artifact tooltip panel from ArtifactTooltipContent with the artifact's icon, its name,
 * a description processed in two stages, and optional flavour text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class ArtifactImageTooltipView : MonoBehaviour, ITooltipView
{
    [SerializeField] private Image iconImage;
    [SerializeField] private TMP_Text nameText;
    [SerializeField] private TMP_Text descriptionText;
    [SerializeField] private TMP_Text flavourText;

    public GameObject GameObject => gameObject;
    public RectTransform RectTransform => (RectTransform)transform;

    public void Initialize(ITooltipContent content)
    {
        // The cast throws InvalidCastException for any other ITooltipContent, so this view only
        // works with artifact content.
        ArtifactTooltipContent artifactContent = (ArtifactTooltipContent)content;
        Artifact artifact = artifactContent.Artifact;

        // Set icon
        iconImage.sprite = artifact.Icon;

        // Set name
        nameText.text = artifact.Name;

        // Process description
        string description;
        // With a stack count, the count goes to the processor as a string under the "stacks" key,
        // so Stacks = 3 gives { "stacks": "3" }. Without one, the refs are stripped instead.
        if (artifactContent.Stacks.HasValue)
        {
            // Use stack-aware processing
            var tokens = new System.Collections.Generic.Dictionary<string, string>
            {
                { "stacks", artifactContent.Stacks.Value.ToString() }
            };
            description = DescriptionRefStringProcessor.Process(artifact.Description, tokens);
        }
        else
        {
            // Collection-agnostic: just strip refs
            description = DescriptionRefStringProcessor.Strip(artifact.Description);
        }

        // Process annotations (tooltips within tooltips)
        description = AnnotatedTextProcessor.ProcessForContainer(description).StyledText;

        // Annotation processing runs after the ref step, so it works on text that has already been
        // substituted or stripped.
        descriptionText.text = description;

        // Set flavour text (hide if empty)
        if (string.IsNullOrEmpty(artifact.FlavorText))
        {
            flavourText.gameObject.SetActive(false);
        }
        else
        {
            // This reactivates the object, so a view that earlier got an artifact with no flavour
            // text does not stay hidden.
            flavourText.gameObject.SetActive(true);
            flavourText.text = artifact.FlavorText;
        }
    }
}
