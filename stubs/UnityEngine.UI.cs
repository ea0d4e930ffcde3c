// Plain stand-in of the Unity engine UI API (UnityEngine.UI) for building and testing without the engine.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : MonoBehaviour
    {
        public enum ContentType { Standard, IntegerNumber, DecimalNumber }

        /// <summary>
        /// Only stored here, and ContentType has just three of Unity's values; Unity's InputField
        /// also drops characters the content type forbids when text is set, while this stub keeps
        /// any text.
        /// </summary>
        public ContentType contentType;
        public UnityEvent<string> onValueChanged = new UnityEvent<string>();
        string m_text = "";

        // Setting a different text raises onValueChanged with it.
        public string text
        {
            get => m_text;
            set
            {
                value ??= "";
                if (value == m_text) return;
                m_text = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Toggle : MonoBehaviour
    {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        bool m_isOn;

        public bool isOn
        {
            get => m_isOn;
            set
            {
                if (value == m_isOn) return;
                m_isOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : MonoBehaviour
    {
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        float m_min, m_max = 1f, m_value;
        bool m_whole;

        public float minValue { get => m_min; set { m_min = value; Set(m_value); } }
        public float maxValue { get => m_max; set { m_max = value; Set(m_value); } }
        public bool wholeNumbers { get => m_whole; set { m_whole = value; Set(m_value); } }
        public float value { get => m_value; set => Set(value); }

        // Clamps to [minValue, maxValue], rounds when wholeNumbers, raises onValueChanged on change.
        void Set(float v)
        {
            v = v < m_min ? m_min : v > m_max ? m_max : v;
            if (m_whole) v = MathF.Round(v);
            if (v == m_value) return;
            m_value = v;
            onValueChanged.Invoke(v);
        }
    }

    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class ScrollRect : MonoBehaviour { }
}
