using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Appends a hover behaviour to sprites, which enables the outline when hovering.
/// </summary>
[RequireComponent(typeof(SpriteOutline))]
public class HoverSpriteOutline : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    private SpriteOutline outline;
    private Selectable selectable;

    void Awake()
    {
        outline = GetComponent<SpriteOutline>();
        // Off until first hover, whatever state the prefab was saved with.
        outline.enabled = false; // Disable initially, will enable on hover
        // Selectable is optional; null here means hovering always outlines.
        selectable = GetComponent<Selectable>();
    }

    /// <summary>
    /// When hovering over the sprite, enables the outline.
    /// If a Selectable is attached, and it is not interactable, the outline won't enable.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        // Only the enter is blocked, so exit still clears an outline if interactable changed
        // mid-hover.
        if (selectable && !selectable.interactable)
            return;

        outline.enabled = true;
    }

    /// <summary>
    /// On leaving the hover, disables the outline again.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        outline.enabled = false;
    }
}
