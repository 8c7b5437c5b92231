// A stand-in for TextMeshPro (not TextMeshPro): text hit testing.
using UnityEngine;

namespace TMPro
{
    /// <summary>Text hit tests; no glyphs are laid out, so nothing is ever hit.</summary>
    public static class TMP_TextUtilities
    {
        /// <summary>Always -1 (no link under the position).</summary>
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera) => -1;
    }
}
