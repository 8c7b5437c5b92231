// A stand-in for the Unity engine (not the engine): screen/rect conversions where a screen point is a world point.
namespace UnityEngine
{
    /// <summary>Screen-space helpers. Canvases are screen-space overlay, so screen coordinates equal world coordinates.</summary>
    public static class RectTransformUtility
    {
        /// <summary>The screen point in the rect's local space; always succeeds.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(screenPoint);
            return true;
        }

        /// <summary>Whether the screen point lies inside the rect.</summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
            => rect.rect.Contains(rect.InverseTransformPoint(screenPoint));

        /// <summary>The screen point of a world point (the same point).</summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => worldPoint;
    }
}
