// A stand-in for the Unity engine (not the engine): alignment anchors.
namespace UnityEngine
{
    /// <summary>Alignment of children or text (inert).</summary>
    public enum TextAnchor
    {
        /// <summary>Top left.</summary>
        UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight,
    }
}
