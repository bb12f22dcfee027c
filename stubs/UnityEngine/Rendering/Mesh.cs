// Engine stand-in for UnityEngine.Mesh and MeshFilter: a mesh only keeps the arrays it is given.
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        public Mesh() { }

        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Color[] colors { get; set; } = new Color[0];
    }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }
}
