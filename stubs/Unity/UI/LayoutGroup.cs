// A stand-in for the Unity engine (not the engine): the base of the layout groups (inert).
namespace UnityEngine.UI
{
    /// <summary>A layout group; keeps its settings, lays out nothing.</summary>
    public abstract class LayoutGroup : MonoBehaviour
    {
        [SerializeField] private RectOffset m_Padding = new RectOffset();
        [SerializeField] private TextAnchor m_ChildAlignment;

        /// <summary>Padding inside the group.</summary>
        public RectOffset padding { get => m_Padding; set => m_Padding = value; }
        /// <summary>Alignment of the children.</summary>
        public TextAnchor childAlignment { get => m_ChildAlignment; set => m_ChildAlignment = value; }
    }
}
