// Engine stand-in for the UnityEngine.UI layout components (LayoutElement, LayoutGroup and its horizontal, vertical
// and grid kinds) and LayoutUtility: they keep their values; children are not rearranged.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class LayoutElement : UIBehaviour
    {
        [SerializeField] private bool m_IgnoreLayout;
        [SerializeField] private float m_PreferredWidth = -1f;
        [SerializeField] private float m_PreferredHeight = -1f;

        protected LayoutElement() { }

        public virtual bool ignoreLayout { get { return m_IgnoreLayout; } set { m_IgnoreLayout = value; } }
        public virtual float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; } }
        public virtual float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; } }
    }

    public abstract class LayoutGroup : UIBehaviour { }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup { }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }

        [SerializeField] protected Constraint m_Constraint = Constraint.Flexible;

        public Constraint constraint { get { return m_Constraint; } set { m_Constraint = value; } }
    }

    public static class LayoutUtility
    {
        // a LayoutElement's preferred size where it sets one, else the rect's current size
        private static float GetPreferred(RectTransform rect, int axis)
        {
            LayoutElement e = rect.GetComponent<LayoutElement>();
            if (e != null && e.isActiveAndEnabled)
            {
                if (e.ignoreLayout) return 0f;
                float v = axis == 0 ? e.preferredWidth : e.preferredHeight;
                if (v >= 0f) return v;
            }
            return axis == 0 ? rect.rect.width : rect.rect.height;
        }

        public static float GetPreferredWidth(RectTransform rect) { return GetPreferred(rect, 0); }
        public static float GetPreferredHeight(RectTransform rect) { return GetPreferred(rect, 1); }
    }
}
