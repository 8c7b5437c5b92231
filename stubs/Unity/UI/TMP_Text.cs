// A stand-in for TextMeshPro (not TextMeshPro): the text component, storing its text.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>A text element; draws nothing but stores its text and reports its links.</summary>
    public class TMP_Text : Graphic
    {
        private static readonly Regex LinkTag = new Regex("<link=\"?([^\">]*)\"?>(.*?)</link>", RegexOptions.Singleline);
        private static readonly Regex AnyTag = new Regex("<[^>]*>");
        private static Material s_DefaultMaterial;

        [SerializeField] private string m_text = "";
        [SerializeField] private float m_fontSize = 36f;
        [SerializeField] private Material m_sharedMaterial;
        private Material m_fontMaterial;
        private TMP_TextInfo m_textInfo;
        private string m_infoText;

        /// <summary>The text, rich-text tags included.</summary>
        public virtual string text { get => m_text; set => m_text = value ?? ""; }

        /// <summary>The shared font material (a default one when unset).</summary>
        public virtual Material fontSharedMaterial
        {
            get => m_sharedMaterial ?? (s_DefaultMaterial ??= new Material { name = "Default TMP Material" });
            set => m_sharedMaterial = value;
        }

        /// <summary>This text's own font material (a copy of the shared one until set).</summary>
        public virtual Material fontMaterial
        {
            get => m_fontMaterial ??= new Material(fontSharedMaterial);
            set => m_fontMaterial = value;
        }

        /// <summary>Layout info of the current text: its links.</summary>
        public TMP_TextInfo textInfo
        {
            get
            {
                if (m_textInfo == null || m_infoText != m_text) ForceMeshUpdate();
                return m_textInfo;
            }
        }

        /// <summary>Estimated width of the longest line (half the font size per visible character).</summary>
        public float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in AnyTag.Replace(m_text, "").Split('\n')) longest = Math.Max(longest, line.Length);
                return longest * m_fontSize * 0.5f;
            }
        }

        /// <summary>Rebuilds textInfo from the text.</summary>
        public void ForceMeshUpdate()
        {
            var links = new List<TMP_LinkInfo>();
            foreach (Match m in LinkTag.Matches(m_text))
            {
                links.Add(new TMP_LinkInfo(m.Groups[1].Value));
            }
            m_textInfo = new TMP_TextInfo { linkInfo = links.ToArray(), linkCount = links.Count };
            m_infoText = m_text;
        }
    }
}
