/*
 * Tooltip view for TextTooltipContent that fills in a title and description, then sizes itself to
 * its widest text. References in the description become placeholders, then the text goes through
 * annotation processing. Link tooltips from that step go to an optional link handler on the
 * description text. The description object is hidden when its final text is empty.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class TextTooltipView : MonoBehaviour, ITooltipView
{
    /// <summary>
    /// Gap between the tooltip and its anchor or screen point; TooltipDisplay uses it for placement
    /// too.
    /// </summary>
    public const float TooltipOffset = 10f;

    public GameObject GameObject => gameObject;
    public RectTransform RectTransform => (RectTransform)transform;

    [SerializeField] protected TMP_Text titleText;
    [SerializeField] protected TMP_Text descriptionText;

    public virtual void Initialize(ITooltipContent content)
    {
        // The cast is unchecked, so content must be a TextTooltipContent; FitWidth runs after
        // SetContent so it measures the new text.
        var textTooltipContent = (TextTooltipContent)content;
        SetContent(textTooltipContent.Title, textTooltipContent.Description);
        FitWidth();
    }

    public void SetContent(string title, string description)
    {
        titleText.text = title;
        description = DescriptionRefStringProcessor.Strip(description);
        var processed = AnnotatedTextProcessor.ProcessForContainer(description);
        descriptionText.text = processed.StyledText;
        // Links in the description show their own tooltips when the text carries a link handler.
        descriptionText.GetComponent<InlineLinkTooltipHandler>()?.Initialize(processed.LinkTooltips);
        descriptionText.gameObject.SetActive(!string.IsNullOrEmpty(descriptionText.text));
    }

    protected void FitWidth()
    {
        // Find the widest TMP_Text child
        float maxWidth = 0f;
        foreach (var text in GetComponentsInChildren<TMP_Text>())
        {
            // Forces a mesh update so preferredWidth reflects the text just set.
            text.ForceMeshUpdate();
            maxWidth = Mathf.Max(maxWidth, text.preferredWidth);
        }

        // Add horizontal padding from the LayoutGroup
        float padding = 0f;
        var layoutGroup = GetComponent<LayoutGroup>();
        if (layoutGroup != null)
            padding = layoutGroup.padding.horizontal;

        var animConfig = SharedConfig.Instance.Animation;
        var layoutElement = GetComponent<LayoutElement>();
        // Example: a widest text of 180 plus padding of 20 gives 200, which is then clamped
        // between the configured minimum and maximum. A LayoutElement must be on this object.
        layoutElement.preferredWidth = Mathf.Clamp(maxWidth + padding, animConfig.TooltipMinWidth, animConfig.TooltipMaxWidth);
    }
}
