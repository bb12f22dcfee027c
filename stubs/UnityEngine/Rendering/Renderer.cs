// Engine stand-in for UnityEngine.Renderer, MeshRenderer and SkinnedMeshRenderer: they only keep their materials,
// sorting and flags (nothing is drawn); `material`/`materials` hand out per-renderer copies as Unity does.
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material[] m_Materials = new Material[0];

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
        public bool receiveShadows { get; set; } = true;

        public bool isVisible { get { return m_Enabled && gameObject != null && gameObject.activeInHierarchy; } }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { SetFirst(value); }
        }

        public Material material
        {
            get
            {
                if (m_Materials.Length == 0) SetFirst(new Material { owner = this });
                return Own(0);
            }
            set { SetFirst(value); }
        }

        public Material[] materials
        {
            get
            {
                Material[] result = new Material[m_Materials.Length];
                for (int i = 0; i < result.Length; i++) result[i] = Own(i);
                return result;
            }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        private void SetFirst(Material m)
        {
            if (m_Materials.Length == 0) m_Materials = new Material[1];
            m_Materials[0] = m;
        }

        // the material at i as this renderer's own instance (copied from the shared one the first time)
        private Material Own(int i)
        {
            Material m = m_Materials[i];
            if (m == null || m.owner == this) return m;
            Material copy = new Material(m);
            copy.name = m.name + " (Instance)";
            copy.owner = this;
            m_Materials[i] = copy;
            return copy;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }
}
