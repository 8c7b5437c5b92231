/*
 * Builds an event choice's hover tooltip by gathering tooltip content from each of its effects
 * that provides any. Initialize sets the choice first; GetTooltipContent then returns null, one
 * content item, or a composite of several.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Appends a tooltip behaviour to event choices in the EventWindow.
/// </summary>
public class EventChoiceTooltipHandler : HoverTooltipHandler
{
    private EventChoice choice;

    public void Initialize(EventChoice choice)
    {
        this.choice = choice;
    }

    protected override ITooltipContent GetTooltipContent()
    {
        // No choice, or no effects list, means no tooltip is shown.
        if (choice == null || choice.effects == null)
            return null;

        var contents = new List<ITooltipContent>();

        foreach (var effect in choice.effects)
        {
            if (effect is ITooltipProvider provider)
            {
                var effectContent = provider.GetTooltipContent();
                if (effectContent != null)
                    contents.AddRange(effectContent);
            }
        }

        if (contents.Count == 0)
            return null;

        // A single item is returned unwrapped rather than inside a composite.
        if (contents.Count == 1)
            return contents[0];

        return new CompositeTooltipContent(contents.ToArray(), false);
    }
}
