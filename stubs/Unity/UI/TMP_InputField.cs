// A stand-in for TextMeshPro (not TextMeshPro): the text input field.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>An editable text box; the host or a test types by setting text.</summary>
    public class TMP_InputField : Selectable
    {
        [SerializeField] private string m_Text = "";

        /// <summary>The current text.</summary>
        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }
}
