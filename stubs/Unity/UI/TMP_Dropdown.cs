// A stand-in for TextMeshPro (not TextMeshPro): the dropdown control.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>A list of options with a selected index.</summary>
    public class TMP_Dropdown : Selectable
    {
        /// <summary>One option.</summary>
        [Serializable]
        public class OptionData
        {
            /// <summary>The option text.</summary>
            public string text;

            /// <summary>Empty option.</summary>
            public OptionData() { }
            /// <summary>Option with text.</summary>
            public OptionData(string text) { this.text = text; }
        }

        /// <summary>The value-changed event type.</summary>
        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private int m_Value;

        /// <summary>Raised with the new index when value changes.</summary>
        public DropdownEvent onValueChanged = new DropdownEvent();

        /// <summary>The options.</summary>
        public List<OptionData> options { get => m_Options; set { m_Options = value; SetValue(m_Value, false); } }

        /// <summary>The selected index, clamped to the options; a change raises onValueChanged.</summary>
        public int value { get => m_Value; set => SetValue(value, true); }

        /// <summary>Sets the index without raising onValueChanged.</summary>
        public void SetValueWithoutNotify(int input) => SetValue(input, false);

        /// <summary>Appends options with these texts.</summary>
        public void AddOptions(List<string> options)
        {
            foreach (string s in options) m_Options.Add(new OptionData(s));
        }

        /// <summary>Removes every option and resets the index to 0.</summary>
        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
        }

        private void SetValue(int input, bool sendCallback)
        {
            int v = Mathf.Clamp(input, 0, Math.Max(0, m_Options.Count - 1));
            if (v == m_Value) return;
            m_Value = v;
            if (sendCallback) onValueChanged.Invoke(v);
        }
    }
}
