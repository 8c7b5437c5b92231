using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The icon of one status on a unit, with its stack count and its own hover tooltip.
/// </summary>
public class StatusView : HoverTooltipHandler
{
    [SerializeField] private Image icon;
    [SerializeField] private TMP_Text stacksText;

    private Status status;

    /// <summary>Shows the given status and its stacks.</summary>
    public void Bind(Status status)
    {
        this.status = status;
        icon.sprite = status.Icon;
        Refresh();
    }

    /// <summary>Refreshes the stack count.</summary>
    public void Refresh()
    {
        stacksText.text = status.Stacks.ToString();
    }

    /// <summary>
    /// Tooltip for one status: its name, and its description with %stacks% filled in.
    /// </summary>
    public static ITooltipContent BuildStatusContent(Status status)
    {
        var tokens = new Dictionary<string, string> { { "stacks", status.Stacks.ToString() } };
        return new TextTooltipContent(status.Name, DescriptionRefStringProcessor.Process(status.Description, tokens));
    }

    protected override ITooltipContent GetTooltipContent()
    {
        if (status == null) return null;

        var content = BuildStatusContent(status);
        // Entries named in the description follow the status itself, which is excluded from them.
        var related = AnnotatedTextProcessor.CollectTooltipsRecursive(status.Description, new HashSet<string> { $"Status:{status.Name}" });
        if (related.Count == 0)
            return content;

        return new CompositeTooltipContent(new[] { content }.Concat(related).ToArray(), false);
    }
}
