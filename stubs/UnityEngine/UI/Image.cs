// Engine stand-in for UnityEngine.UI.Image: keeps its sprite, type and fill amount; nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic, ICanvasRaycastFilter
    {
        public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) { return true; }

        public enum Type { Simple = 0, Sliced = 1, Filled = 3 }

        [SerializeField] private Sprite m_Sprite;
        [System.NonSerialized] private Sprite m_OverrideSprite;
        [SerializeField] private Type m_Type = Type.Simple;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }

        public Sprite overrideSprite
        {
            get { return m_OverrideSprite == null ? sprite : m_OverrideSprite; }
            set { m_OverrideSprite = value; }
        }

        public Type type { get { return m_Type; } set { m_Type = value; } }

        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

        /// <summary>
        /// Does nothing here, while Unity resizes the rect to the sprite's pixel size.
        /// </summary>
        public void SetNativeSize() { }
    }
}
