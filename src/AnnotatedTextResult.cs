using System.Collections.Generic;

/// <summary>
/// Annotated text made ready for a text container: the styled text, and the tooltip for each
/// link id in it (the map InlineLinkTooltipHandler.Initialize takes).
/// </summary>
public class AnnotatedTextResult
{
    public string StyledText;
    public Dictionary<string, ITooltipContent> LinkTooltips = new Dictionary<string, ITooltipContent>();
}
