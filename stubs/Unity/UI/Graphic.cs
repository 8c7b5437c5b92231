// A stand-in for the Unity engine (not the engine): the base of drawable UI elements.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    /// <summary>A UI element with colour and material; draws nothing but is a raycast target.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : MonoBehaviour
    {
        private static readonly List<Graphic> all = new List<Graphic>();

        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;
        [SerializeField] private Vector4 m_RaycastPadding;
        [SerializeField] private Material m_Material;

        /// <summary>Registers the graphic for raycasts.</summary>
        public Graphic() { all.Add(this); }

        /// <summary>Every graphic not yet destroyed (for EventSystem.RaycastAll).</summary>
        internal static List<Graphic> All { get { all.RemoveAll(g => g == null); return all; } }

        /// <summary>Tint colour.</summary>
        public virtual Color color { get => m_Color; set => m_Color = value; }
        /// <summary>Whether raycasts hit this graphic.</summary>
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        /// <summary>Hit-area inset (left, bottom, right, top).</summary>
        public Vector4 raycastPadding { get => m_RaycastPadding; set => m_RaycastPadding = value; }
        /// <summary>Custom material (null means the default).</summary>
        public virtual Material material { get => m_Material; set => m_Material = value; }
        /// <summary>The RectTransform of this element.</summary>
        public RectTransform rectTransform => (RectTransform)transform;
    }
}
