using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Shows the tooltip mapped to whichever TMP link is under the pointer, and swaps or hides it as
/// the hovered link changes.
/// </summary>
[RequireComponent(typeof(TMP_Text))]
public class InlineLinkTooltipHandler : MonoBehaviour
{
    private TMP_Text textComponent;
    private TooltipDisplay tooltipDisplay;
    private Dictionary<string, ITooltipContent> linkTooltips = new Dictionary<string, ITooltipContent>();
    /// <summary>
    /// -1 means no link is hovered, matching what FindIntersectingLink returns when the pointer is
    /// over no link.
    /// </summary>
    private int currentHoveredLinkIndex = -1;
    /// <summary>
    /// Never assigned here, so it stays null, which TMP treats as a Screen Space Overlay canvas.
    /// </summary>
    private Camera uiCamera;
    
    // Static tooltip root - initialized by first instance, shared by all
    private static Transform tooltipRoot;

    private void Awake()
    {
        textComponent = GetComponent<TMP_Text>();
        
        // Initialize tooltip root from first instance (any instance can set it)
        if (tooltipRoot == null)
        {
            // rootCanvas is used so tooltips parent to the top canvas rather than a nested one and
            // are not clipped by inner layouts.
            Canvas canvas = GetComponentInParent<Canvas>()?.rootCanvas;
            if (canvas != null)
            {
                tooltipRoot = canvas.transform;
            }
        }
    }

    /// <summary>
    /// Initialize the handler with tooltips for each link.
    /// Called by AnnotatedText after parsing annotations.
    /// </summary>
    public void Initialize(Dictionary<string, ITooltipContent> tooltips)
    {
        // A null map becomes empty so Update's Count check never throws.
        linkTooltips = tooltips ?? new Dictionary<string, ITooltipContent>();
        currentHoveredLinkIndex = -1;
        // Any tooltip from the previous text is dropped, since its link IDs may no longer exist.
        HideTooltip();
    }

    private void Update()
    {
        // Only process if we have links to track
        if (linkTooltips.Count == 0)
        {
            // Skips the per-frame raycast entirely for text with no links.
            return;
        }

        // Use TMP_TextUtilities to find intersecting link
        int linkIndex = TMPro.TMP_TextUtilities.FindIntersectingLink(
            textComponent,
            Input.mousePosition,
            uiCamera
        );

        // Check if we've started hovering a different link (or started/stopped hovering)
        if (linkIndex != currentHoveredLinkIndex)
        {
            // The old tooltip is hidden before the index changes, so moving straight from one link
            // to another never leaves two open.
            HideTooltip();
            
            currentHoveredLinkIndex = linkIndex;

            // If we're now hovering a link, show its tooltip
            if (linkIndex != -1 && linkIndex < textComponent.textInfo.linkCount)
            {
                // The linkCount bound guards against an index from stale textInfo after the text
                // was changed.
                TMP_LinkInfo linkInfo = textComponent.textInfo.linkInfo[linkIndex];
                string linkID = linkInfo.GetLinkID();

                // A link without an entry (e.g. an asset that failed to resolve) shows nothing,
                // but still counts as hovered until the pointer leaves.
                if (linkTooltips.TryGetValue(linkID, out ITooltipContent content))
                {
                    // Wrap card content in composite for consistent layout
                    ITooltipContent displayContent = content is CardImageTooltipContent
                        ? new CompositeTooltipContent(new[] { content }, false)
                        : content;
                    
                    // Create and show new tooltip with content and position
                    tooltipDisplay = new TooltipDisplay(displayContent, tooltipRoot, Input.mousePosition);
                    // The display is positioned once at the pointer position at hover start; it
                    // does not follow the pointer afterwards.
                    tooltipDisplay.Show();
                }
            }
        }
    }

    private void HideTooltip()
    {
        tooltipDisplay?.Hide();
        tooltipDisplay = null;
    }

    private void OnDisable()
    {
        HideTooltip();
        // Reset so that re-enabling with the pointer still over the same link shows its tooltip
        // again.
        currentHoveredLinkIndex = -1;
    }

    private void OnDestroy()
    {
        HideTooltip();
    }
}
