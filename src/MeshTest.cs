/*
 * Builds a star-shaped fan mesh once in Start. Vertex 0 is the centre and takes centerCol. The rim
 * vertices cycle through renderArgs frequency times, each one rotated about Z by an even clockwise
 * step. Every triangle joins the centre to two neighbouring rim vertices, and the last one wraps
 * back to the first.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class MeshTest : MonoBehaviour
{
    public int frequency = 10;
    public Color centerCol;
    /// <summary>
    /// One rim point per entry in each repetition, so alternating offsets give the star's points
    /// and dents.
    /// </summary>
    public RenderArg[] renderArgs = new RenderArg[2];
    [System.Serializable]
    public class RenderArg
    {
        public Vector3 offset;
        public Color color;
    }
    int numberOfPoints;
    Mesh mesh;
    Vector3[] vertices;
    int[] triangles;
    Color[] colors;
    // Use this for initialization
    void Start()
    {
        // The new mesh goes to the filter, and a reference to it is kept for the writes below.
        GetComponent<MeshFilter>().mesh = mesh = new Mesh();
        mesh.name = "Star Mesh";
        //--calc numberOfPoints
        numberOfPoints = frequency * renderArgs.Length;
        // One extra slot for the centre vertex at index 0; for frequency 10 and two args that
        // makes 21 vertices.
        vertices = new Vector3[numberOfPoints + 1];
        // Three indices per rim point give one fan triangle each.
        triangles = new int[numberOfPoints * 3];
        colors = new Color[numberOfPoints + 1];
        //--eq,numberOfPoints = 20, gap = -18
        colors[0] = centerCol;
        float gap = -360f / numberOfPoints;
        // renderIndex walks the rim vertices from 1. indexer points at the second slot of each
        // triangle, so the slot before it stays 0, the centre.
        int index = 0, renderIndex = 1, indexer = 1;
        for(; index < frequency; index ++)
        {
            for(int subIndex = 0; subIndex < renderArgs.Length; subIndex ++)
            {
                //triangles--------------
                triangles[indexer] = renderIndex;
                //vertices--------------
                vertices[renderIndex] = Quaternion.Euler(0,0,gap * (renderIndex - 1)) * renderArgs[subIndex].offset;
                //colors--------------
                colors[renderIndex] = renderArgs[subIndex].color;
                // On the last rim point this is numberOfPoints + 1, which has no vertex until the
                // closing step replaces it.
                triangles[indexer + 1] = renderIndex + 1;
                //增量
                renderIndex ++;
                indexer += 3;
            }
        }
        // Closes the fan by joining the last rim vertex back to vertex 1.
        triangles[triangles.Length - 1] = 1;
        // Vertices are set before triangles because Unity checks triangle indices against the
        // vertex count.
        mesh.vertices = vertices;
        mesh.colors = colors;
        mesh.triangles = triangles;
    }

    void CircleRenderTest()
    {

    }
}
