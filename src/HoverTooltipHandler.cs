/*
 * Base for UI elements that show a tooltip on hover. Entering builds a TooltipDisplay from the
 * subclass's content, anchored to this element's rect and parented to a shared root canvas.
 * Exiting, disabling or destroying the element hides it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class HoverTooltipHandler : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Static, so it is set by the first handler that finds a canvas and then shared by all
    /// handlers.
    /// </summary>
    static Transform tooltipRoot;

    TooltipDisplay tooltipDisplay;

    protected abstract ITooltipContent GetTooltipContent();

    protected virtual void Awake()
    {
        if (tooltipRoot == null)
        {
            var canvas = GetComponentInParent<Canvas>()?.rootCanvas;
            if (canvas != null)
                tooltipRoot = canvas.transform;
        }
    }

    public virtual void OnPointerEnter(PointerEventData eventData)
    {
        // Clears any pending or open display first, so each handler has at most one.
        tooltipDisplay?.Hide();

        var content = GetTooltipContent();
        if (content == null)
            return;

        // The transform must be a RectTransform, or this cast throws.
        tooltipDisplay = new TooltipDisplay(content, tooltipRoot, (RectTransform)transform);
        tooltipDisplay.Show();
    }

    public virtual void OnPointerExit(PointerEventData eventData)
    {
        tooltipDisplay?.Hide();
        tooltipDisplay = null;
    }

    protected virtual void OnDisable()
    {
        tooltipDisplay?.Hide();
        tooltipDisplay = null;
    }

    protected virtual void OnDestroy()
    {
        tooltipDisplay?.Hide();
    }
}
