// Engine stand-in for UnityEngine.UI.InputField: keeps its text and shows it on its text component (the placeholder
// shows only while the text is empty).
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [SerializeField] protected Text m_TextComponent;
        [SerializeField] protected Graphic m_Placeholder;
        [SerializeField] protected string m_Text = string.Empty;

        protected InputField() { }

        public string text
        {
            get { return m_Text; }
            set
            {
                m_Text = value ?? string.Empty;
                UpdateLabel();
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            UpdateLabel();
        }

        private void UpdateLabel()
        {
            if (m_Placeholder != null) m_Placeholder.enabled = m_Text.Length == 0;
            if (m_TextComponent != null) m_TextComponent.text = m_Text;
        }
    }
}
