/*
 * Shows a keyword's title and description. References in the description become placeholders
 * before annotation styling is applied.
 */
using UnityEngine;
using TMPro;

public class KeywordEntry : MonoBehaviour
{
    [SerializeField] private TMP_Text titleText;
    [SerializeField] private TMP_Text descriptionText;

    public void SetContent(string title, string description)
    {
        titleText.text = title;
        description = DescriptionRefStringProcessor.Strip(description);
        descriptionText.text = AnnotatedTextProcessor.ProcessForContainer(description).StyledText;
    }
}
