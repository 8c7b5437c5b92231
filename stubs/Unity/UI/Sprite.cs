// A stand-in for the Unity engine (not the engine): the inert sprite asset.
namespace UnityEngine
{
    /// <summary>A sprite; only its rectangle is read.</summary>
    public class Sprite : Object
    {
        /// <summary>Pixel rectangle inside its texture (placeholders are 100 x 100).</summary>
        public Rect rect { get; set; } = new Rect(0f, 0f, 100f, 100f);
    }
}
