// A stand-in for the Unity engine (not the engine): the horizontal layout group (inert).
namespace UnityEngine.UI
{
    /// <summary>Lays children out in a row (inert).</summary>
    public class HorizontalLayoutGroup : LayoutGroup
    {
        /// <summary>Space between children.</summary>
        public float spacing;
    }
}
