// Stand-in for UnityEngine.UI's Slider (engine stand-in; no Unity here; the value is kept, nothing is drawn).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        private RectTransform m_FillRect;
        private float m_MaxValue = 1f;
        private float m_Value;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        // A slider made without a fill gets one, an Image child, as Unity's menu makes it.
        public RectTransform fillRect
        {
            get
            {
                if (m_FillRect == null)
                {
                    var fill = new GameObject("Fill", typeof(RectTransform), typeof(Image));
                    fill.transform.SetParent(transform, false);
                    m_FillRect = fill.GetComponent<RectTransform>();
                }
                return m_FillRect;
            }
            set { m_FillRect = value; }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set
            {
                m_MaxValue = value;
                Set(m_Value);
            }
        }

        // Clamped to [0, maxValue]; onValueChanged fires when the value changes.
        public float value
        {
            get { return m_Value; }
            set { Set(value); }
        }

        private void Set(float input)
        {
            float clamped = input > m_MaxValue ? m_MaxValue : input;
            if (clamped < 0f)
                clamped = 0f;
            if (clamped == m_Value)
                return;
            m_Value = clamped;
            onValueChanged.Invoke(clamped);
        }
    }
}
