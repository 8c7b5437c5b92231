// A stand-in for the Unity engine (not the engine): the UI slider.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>A value between minValue and maxValue.</summary>
    public class Slider : Selectable
    {
        /// <summary>Fill direction.</summary>
        public enum Direction
        {
            LeftToRight, RightToLeft, BottomToTop, TopToBottom,
        }

        /// <summary>The value-changed event type.</summary>
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private float m_Value;
        [SerializeField] private Direction m_Direction;

        /// <summary>Raised with the new value when it changes.</summary>
        public SliderEvent onValueChanged = new SliderEvent();

        /// <summary>Lower bound; the value is clamped again.</summary>
        public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value, true); } }
        /// <summary>Upper bound; the value is clamped again.</summary>
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value, true); } }
        /// <summary>Fill direction.</summary>
        public Direction direction { get => m_Direction; set => m_Direction = value; }
        /// <summary>The value, clamped to [minValue, maxValue]; a change raises onValueChanged.</summary>
        public virtual float value { get => m_Value; set => Set(value, true); }

        /// <summary>Sets the value without raising onValueChanged.</summary>
        public virtual void SetValueWithoutNotify(float input) => Set(input, false);

        private void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_Value == v) return;
            m_Value = v;
            if (sendCallback) onValueChanged.Invoke(v);
        }
    }
}
