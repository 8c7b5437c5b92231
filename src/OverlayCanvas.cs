using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The screen-space overlay canvases that the settings and bug report windows open on, made under
/// the GameManager object so they survive scene loads.
/// </summary>
public static class OverlayCanvas
{
    /// <summary>
    /// A canvas scaled like the scene canvases, drawn at the given sorting order.
    /// </summary>
    public static Transform Create(string name, Transform parent, int sortingOrder)
    {
        var canvasObject = new GameObject(name);
        canvasObject.transform.SetParent(parent);

        var canvas = canvasObject.AddComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        canvas.sortingOrder = sortingOrder;

        var scaler = canvasObject.AddComponent<CanvasScaler>();
        scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
        scaler.referenceResolution = new Vector2(1920, 1080);
        canvasObject.AddComponent<GraphicRaycaster>();
        return canvasObject.transform;
    }
}
