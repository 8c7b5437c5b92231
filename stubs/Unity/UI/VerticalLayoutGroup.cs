// A stand-in for the Unity engine (not the engine): the vertical layout group (inert).
namespace UnityEngine.UI
{
    /// <summary>Lays children out in a column (inert).</summary>
    public class VerticalLayoutGroup : LayoutGroup
    {
        /// <summary>Space between children.</summary>
        public float spacing;
    }
}
