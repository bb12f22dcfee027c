// Engine stand-in for UnityEngine.UI.Slider: value clamped to the serialized min/max (rounded with whole numbers);
// fillRect is kept. Nothing is drawn.
namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [SerializeField] private RectTransform m_FillRect;
        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private bool m_WholeNumbers;
        [SerializeField] private float m_Value;

        protected Slider() { }

        public RectTransform fillRect { get { return m_FillRect; } set { m_FillRect = value; } }

        public float value
        {
            get { return m_WholeNumbers ? (float)System.Math.Round(m_Value) : m_Value; }
            set
            {
                float v = Mathf.Clamp(value, m_MinValue, m_MaxValue);
                if (m_WholeNumbers) v = (float)System.Math.Round(v);
                m_Value = v;
            }
        }
    }
}
