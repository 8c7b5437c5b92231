// A stand-in for TextMeshPro (not TextMeshPro): one link of a text.
namespace TMPro
{
    /// <summary>A &lt;link=id&gt;text&lt;/link&gt; found in a text.</summary>
    public struct TMP_LinkInfo
    {
        private readonly string id;
        private readonly string linkText;

        /// <summary>The text that holds the link.</summary>
        public TMP_Text textComponent;

        /// <summary>Creates the link info.</summary>
        public TMP_LinkInfo(TMP_Text textComponent, string id, string linkText)
        {
            this.textComponent = textComponent;
            this.id = id;
            this.linkText = linkText;
        }

        /// <summary>The link id.</summary>
        public string GetLinkID() => id ?? "";
        /// <summary>The visible text of the link.</summary>
        public string GetLinkText() => linkText ?? "";
    }
}
