// A stand-in for the Unity engine (not the engine): the UI canvas (draws nothing) and its pre-render event.
namespace UnityEngine
{
    /// <summary>A UI canvas. A canvas without a RectTransform parent is a root canvas covering the screen.</summary>
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        /// <summary>Handler of <see cref="preWillRenderCanvases"/>.</summary>
        public delegate void WillRenderCanvases();

        /// <summary>Raised once per frame after LateUpdate.</summary>
        public static event WillRenderCanvases preWillRenderCanvases;

        /// <summary>How the canvas is drawn (kept only).</summary>
        public RenderMode renderMode { get; set; }

        /// <summary>Draw order among root canvases.</summary>
        public int sortingOrder { get; set; }

        /// <summary>The top-most canvas among this one and its parents.</summary>
        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (Transform t = transform.parent; t != null; t = t.parent)
                    root = t.gameObject.GetComponent<Canvas>() ?? root;
                return root;
            }
        }

        /// <summary>Raises <see cref="preWillRenderCanvases"/>.</summary>
        internal static void RaisePreWillRender() => preWillRenderCanvases?.Invoke();

        /// <summary>Drops every handler (harness reset).</summary>
        internal static void ClearHandlers() => preWillRenderCanvases = null;
    }
}
