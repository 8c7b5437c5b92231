// A stand-in for TextMeshPro (not TextMeshPro): one link of a text.
namespace TMPro
{
    /// <summary>A &lt;link=id&gt;text&lt;/link&gt; found in a text.</summary>
    public struct TMP_LinkInfo
    {
        private readonly string id;

        /// <summary>Creates the link info.</summary>
        public TMP_LinkInfo(string id)
        {
            this.id = id;
        }

        /// <summary>The link id.</summary>
        public string GetLinkID() => id ?? "";
    }
}
