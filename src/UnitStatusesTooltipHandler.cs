using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

/// <summary>
/// Hover-only tooltip for a unit's statuses: shows every active status
/// on the owning unit using the same content as <see cref="StatusView"/>'s own hover tooltip.
/// </summary>
public class UnitStatusesTooltipHandler : HoverTooltipHandler {
    protected override ITooltipContent GetTooltipContent() {
        var unit = GetComponentInParent<RuntimeBattleUnit>();
        // A null result means no tooltip is shown for units with no statuses.
        if (unit == null || unit.statuses.Count == 0)
            return null;

        // Every direct status is registered before any descriptions are scanned, so an entry named
        // in a description is never listed a second time.
        var collected = new HashSet<string>();
        var parts = new List<ITooltipContent>();
        foreach (var status in unit.statuses) {
            collected.Add($"Status:{status.Name}");
            parts.Add(StatusView.BuildStatusContent(status));
        }
        // This second pass runs after all the status parts, so the related entries always appear
        // after every direct status.
        foreach (var status in unit.statuses)
            parts.AddRange(AnnotatedTextProcessor.CollectTooltipsRecursive(status.Description, collected));
        return new CompositeTooltipContent(parts.ToArray(), false);
    }
}
