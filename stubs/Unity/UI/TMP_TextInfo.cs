// A stand-in for TextMeshPro (not TextMeshPro): layout info of a text (links only).
namespace TMPro
{
    /// <summary>Layout info of a text; only its links are tracked.</summary>
    public class TMP_TextInfo
    {
        /// <summary>The links, in text order.</summary>
        public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0];
        /// <summary>Number of links.</summary>
        public int linkCount;
    }
}
