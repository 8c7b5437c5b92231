// A stand-in for the Unity engine (not the engine): the grid layout group (inert).
namespace UnityEngine.UI
{
    /// <summary>Lays children out in a grid (inert).</summary>
    public class GridLayoutGroup : LayoutGroup
    {
        /// <summary>Space between cells.</summary>
        public Vector2 spacing;
    }
}
