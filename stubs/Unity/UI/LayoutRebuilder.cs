// A stand-in for the Unity engine (not the engine): layout rebuilding (a no-op).
namespace UnityEngine.UI
{
    /// <summary>Layout rebuilds; nothing is laid out, so they do nothing.</summary>
    public static class LayoutRebuilder
    {
        /// <summary>Does nothing.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
