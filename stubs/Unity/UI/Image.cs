// A stand-in for the Unity engine (not the engine): the UI image.
namespace UnityEngine.UI
{
    /// <summary>A UI image; keeps its sprite.</summary>
    public class Image : Graphic
    {
        [SerializeField] private Sprite m_Sprite;

        /// <summary>The sprite shown.</summary>
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
    }
}
