/*
 * Stores a title and optional description set by callers and returns them to the base hover
 * handler as text tooltip content.
 */
using UnityEngine;

public class BugReportButtonTooltip : HoverTooltipHandler
{
    private string title;
    private string description;

    public void SetText(string title, string description = null)
    {
        this.title = title;
        this.description = description;
    }

    protected override ITooltipContent GetTooltipContent()
    {
        return new TextTooltipContent(title, description);
    }
}
