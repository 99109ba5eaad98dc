// Stand-in for UnityEngine.UI.Slider (the Unity engine is not on these machines): a value kept between 0 (Unity's
// default minValue, which the game never changes) and maxValue, and onValueChanged raised, as in Unity, only when the
// kept value changes, whether by setting value or by moving maxValue below it.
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

        [SerializeField]
        private float m_MaxValue = 1f;

        [SerializeField]
        private float m_Value;

        [SerializeField]
        private SliderEvent m_OnValueChanged = new SliderEvent();

        public float maxValue
        {
            get { return m_MaxValue; }
            set
            {
                if (m_MaxValue == value)
                    return;
                m_MaxValue = value;
                Set(m_Value);
            }
        }

        public virtual float value
        {
            get { return m_Value; }
            set { Set(value); }
        }

        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        private void Set(float input)
        {
            // Unity also rounds here when wholeNumbers is on; this stub has no such switch.
            float newValue = Mathf.Clamp(input, 0f, m_MaxValue);
            if (m_Value == newValue)
                return;
            m_Value = newValue;
            m_OnValueChanged.Invoke(newValue);
        }
    }
}
