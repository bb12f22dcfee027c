// Engine stand-in for UnityEngine.UI.Text and UnityEngine.TextAnchor, TextGenerator, TextGenerationSettings: the
// text and its settings are kept (and printed by the console); no glyphs are generated.
namespace UnityEngine
{
    public enum TextAnchor
    {
        /// <summary>
        /// Only four of Unity's nine anchors exist in this stub; those four keep Unity's numeric
        /// values.
        /// </summary>
        UpperLeft = 0, UpperCenter = 1,
        MiddleLeft = 3, MiddleCenter = 4
    }

    public sealed class TextGenerator { }

    public struct TextGenerationSettings
    {
        public bool richText;
    }
}

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] private TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField] private bool m_RichText = true;
        [System.NonSerialized] private TextGenerator m_TextCacheForLayout;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
        public bool supportRichText { get { return m_RichText; } set { m_RichText = value; } }

        public TextGenerator cachedTextGeneratorForLayout
        {
            get { return m_TextCacheForLayout ?? (m_TextCacheForLayout = new TextGenerator()); }
        }
    }
}
