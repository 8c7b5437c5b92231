// A stand-in for the Unity engine (not the engine): per-element layout sizes (inert).
namespace UnityEngine.UI
{
    /// <summary>Layout size hints of one element; kept, not applied.</summary>
    public class LayoutElement : MonoBehaviour
    {
        [SerializeField] private float m_PreferredWidth = -1f;
        [SerializeField] private bool m_IgnoreLayout;

        /// <summary>Preferred width (-1: unset).</summary>
        public float preferredWidth { get => m_PreferredWidth; set => m_PreferredWidth = value; }
        /// <summary>Whether a parent layout group leaves this element where it is.</summary>
        public bool ignoreLayout { get => m_IgnoreLayout; set => m_IgnoreLayout = value; }
    }
}
