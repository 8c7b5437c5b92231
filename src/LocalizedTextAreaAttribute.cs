using UnityEngine;

/// <summary>
/// Editor hint: show a LocalizedString as a multi-line text area per language.
/// </summary>
public class LocalizedTextAreaAttribute : PropertyAttribute
{
    public readonly int minLines;
    public readonly int maxLines;

    public LocalizedTextAreaAttribute(int minLines, int maxLines)
    {
        this.minLines = minLines;
        this.maxLines = maxLines;
    }
}
