// Engine stand-in for UnityEngine.UI.Graphic, MaskableGraphic, BaseVertexEffect (Unity 4.6-5.1 vertex effects) and
// UnityEngine.UIVertex: graphics keep their colour and material; nothing is drawn.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Material m_Material;
        [SerializeField] private Color m_Color = Color.white;

        public Color color { get { return m_Color; } set { m_Color = value; } }

        /// <summary>
        /// Gives null when none is set, where Unity falls back to the default UI material.
        /// </summary>
        public virtual Material material { get { return m_Material; } set { m_Material = value; } }

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        /// <summary>
        /// Does nothing here. In Unity it queues the mesh for a rebuild.
        /// </summary>
        public virtual void SetVerticesDirty() { }
    }

    public abstract class MaskableGraphic : Graphic { }

    public abstract class BaseVertexEffect : UIBehaviour
    {
        [System.NonSerialized] private Graphic m_Graphic;

        protected Graphic graphic
        {
            get
            {
                if (m_Graphic == null) m_Graphic = GetComponent<Graphic>();
                return m_Graphic;
            }
        }

        public abstract void ModifyVertices(List<UIVertex> verts);
    }
}
