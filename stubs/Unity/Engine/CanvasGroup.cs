// A stand-in for the Unity engine (not the engine): a group that fades and blocks interaction of a UI subtree.
namespace UnityEngine
{
    /// <summary>Alpha and interaction switches for a UI subtree (Button and raycasts read them).</summary>
    public sealed class CanvasGroup : Behaviour
    {
        /// <summary>Opacity of the subtree.</summary>
        public float alpha { get; set; } = 1f;

        /// <summary>Whether controls under the group accept input.</summary>
        public bool interactable { get; set; } = true;

        /// <summary>Whether the subtree receives raycasts.</summary>
        public bool blocksRaycasts { get; set; } = true;
    }
}
