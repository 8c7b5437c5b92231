// A stand-in for the Unity engine (not the engine): pointer event data.
namespace UnityEngine.EventSystems
{
    /// <summary>Data of a pointer event; every member is settable by the harness.</summary>
    public class PointerEventData : BaseEventData
    {
        /// <summary>Mouse buttons.</summary>
        public enum InputButton
        {
            Left = 0, Right = 1, Middle = 2,
        }

        /// <summary>Creates the data.</summary>
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        /// <summary>The button.</summary>
        public InputButton button { get; set; }
        /// <summary>Screen position.</summary>
        public Vector2 position { get; set; }
        /// <summary>Whether a drag is in progress.</summary>
        public bool dragging { get; set; }
        /// <summary>The object being dragged (a BeginDrag handler may set null to cancel).</summary>
        public GameObject pointerDrag { get; set; }
        /// <summary>The object the pointer is over.</summary>
        public GameObject pointerEnter { get; set; }
        /// <summary>The current raycast hit.</summary>
        public RaycastResult pointerCurrentRaycast { get; set; }
    }
}
