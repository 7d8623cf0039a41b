// Stand-in for Unity's UnityEngine.UI.Slider and Scrollbar: a value kept in its range (0..1 by default),
// onValueChanged raised when it changes. No handle is drawn or dragged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// Each value setter clamps its input, and the shared Set stores the result and notifies
    /// listeners only when the value actually changes.
    /// </summary>
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        /// <summary>
        /// There is no minValue or maxValue property for changing the range from code, unlike
        /// Unity's Slider.
        /// </summary>
        [SerializeField]
        private float m_MinValue;
        [SerializeField]
        private float m_MaxValue = 1f;
        [SerializeField]
        private float m_Value;

        [NonSerialized]
        private SliderEvent m_OnValueChanged = new SliderEvent();

        public float value
        {
            get { return m_Value; }
            set { Set(ref m_Value, Mathf.Clamp(value, m_MinValue, m_MaxValue), onValueChanged); }
        }

        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged ?? (m_OnValueChanged = new SliderEvent()); }
            set { m_OnValueChanged = value; }
        }

        // Slider's and Scrollbar's change: a new value is kept and told to the listeners
        internal static void Set(ref float field, float newValue, UnityEvent<float> changed)
        {
            if (field == newValue)
            {
                return;
            }
            field = newValue;
            changed.Invoke(newValue);
        }
    }

    public class Scrollbar : Selectable
    {
        [Serializable]
        public class ScrollEvent : UnityEvent<float>
        {
        }

        [SerializeField]
        private float m_Value;
        [SerializeField]
        private float m_Size = 0.2f;

        [NonSerialized]
        private ScrollEvent m_OnValueChanged = new ScrollEvent();

        public float value
        {
            get { return m_Value; }
            set { Slider.Set(ref m_Value, Mathf.Clamp01(value), onValueChanged); }
        }

        public float size
        {
            get { return m_Size; }
            set { m_Size = Mathf.Clamp01(value); }
        }

        public ScrollEvent onValueChanged
        {
            get { return m_OnValueChanged ?? (m_OnValueChanged = new ScrollEvent()); }
            set { m_OnValueChanged = value; }
        }
    }
}
