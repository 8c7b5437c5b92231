using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Canvas raycast filter + pointer click handler for the tutorial spotlight overlay.
/// The overlay accepts raycasts everywhere and fires the onClick event when it is clicked.
/// Also handles manual OnPointerEnter/OnPointerExit for tooltip triggers by raycasting
/// through the overlay while the pointer is inside a hole and invoking handlers directly
/// on the first hit below the overlay.
/// </summary>
[RequireComponent(typeof(Image))]
public class SpotlightRaycastFilter : MonoBehaviour, ICanvasRaycastFilter, IPointerClickHandler
{
    public Action onClick;

    Image overlayImage;
    /// <summary>
    /// Null or empty means no holes, so hover forwarding stays off.
    /// </summary>
    SpotlightHole[] holes;
    GameObject currentHover;
    /// <summary>
    /// Reused every frame to avoid allocating a new list.
    /// </summary>
    List<RaycastResult> raycastResults = new List<RaycastResult>();

    void Awake()
    {
        overlayImage = GetComponent<Image>();
    }

    public void SetHoles(SpotlightHole[] holes)
    {
        this.holes = holes;
    }

    /// <summary>
    /// Returns true for any position, so the overlay receives every pointer event.
    /// </summary>
    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        // The overlay always blocks clicks below it; clicks inside holes reach other objects only
        // through the hover forwarding in Update.
        return true;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        onClick?.Invoke();
    }

    void Update()
    {
        // With no holes the hovered object gets its exit event and is forgotten.
        if (holes == null || holes.Length == 0)
        {
            ClearHover(new PointerEventData(EventSystem.current) { position = Input.mousePosition });
            return;
        }

        // Hole rects and the mouse are compared in the same space, so holes are expected in screen
        // pixels.
        Vector2 mousePos = Input.mousePosition;
        bool inHole = false;
        for (int i = 0; i < holes.Length; i++)
        {
            if (holes[i].Contains(mousePos)) { inHole = true; break; }
        }

        PointerEventData evData = new PointerEventData(EventSystem.current) { position = mousePos };

        if (!inHole)
        {
            ClearHover(evData);
            return;
        }

        // Temporarily disable our own raycast target so RaycastAll hits the element below
        overlayImage.raycastTarget = false;
        raycastResults.Clear();
        EventSystem.current.RaycastAll(evData, raycastResults);
        overlayImage.raycastTarget = true;

        GameObject newEnter = null;
        foreach (RaycastResult result in raycastResults)
        {
            // GetEventHandler walks up the parents, so a hit on a child finds the ancestor that
            // handles enter.
            newEnter = ExecuteEvents.GetEventHandler<IPointerEnterHandler>(result.gameObject);
            if (newEnter != null) break;
        }

        // Enter fires once per change of target, not every frame.
        if (newEnter != currentHover)
        {
            ClearHover(evData);
            if (newEnter != null)
            {
                currentHover = newEnter;
                ExecuteEvents.Execute(currentHover, evData, ExecuteEvents.pointerEnterHandler);
            }
        }
    }

    void ClearHover(PointerEventData pointerData)
    {
        if (currentHover != null)
        {
            if (pointerData != null)
                ExecuteEvents.Execute(currentHover, pointerData, ExecuteEvents.pointerExitHandler);
            currentHover = null;
        }
    }

    void OnDisable()
    {
        // No exit event is sent here, so the hovered object can keep its hover state.
        currentHover = null;
    }
}
