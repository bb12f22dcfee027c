/*
 * Leaves a trail of "PlayerTrackCube" markers behind the object: one at its start position, then
 * one each time it has moved at least cubeDistance from the last marker, all facing its current
 * forward direction.
 */
using UnityEngine;

public class PlayerDrawTrack : MonoBehaviour
{
    /// <summary>
    /// Created at the scene root rather than under the character, so markers stay where they were
    /// placed.
    /// </summary>
    private GameObject trackCubeRoot;
    private Vector3 lastPos;
    public float cubeDistance = 0.5f;

    void Start()
    {
        trackCubeRoot = new GameObject();
        trackCubeRoot.name = "TrackCubeRoot_" + transform.name;

        lastPos = transform.position;

        DrawTrackCube1();
    }

    void DrawTrackCube1()
    {
        // The prefab is loaded from Resources on every call.
        Object cubeObj = Resources.Load("PlayerTrackCube");
        GameObject cubeGo = Instantiate(cubeObj) as GameObject;
        cubeGo.transform.parent = trackCubeRoot.transform;
        cubeGo.transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z);
        cubeGo.transform.forward = transform.forward;
    }
    
    void DrawTrackCube(Vector3 pos)
    {
        Object cubeObj = Resources.Load("PlayerTrackCube");
        GameObject cubeGo = Instantiate(cubeObj) as GameObject;
        cubeGo.transform.parent = trackCubeRoot.transform;
        cubeGo.transform.position = pos;
        cubeGo.transform.forward = transform.forward;
    }



    void Update()
    {
        // lastPos advances each time the character has moved at least cubeDistance, and a marker
        // is placed at the new position.
        if (Vector3.Distance(lastPos, transform.position) >= cubeDistance)
        {
            // With cubeDistance 0.5, moving 0.3 and then 0.3 places a marker at 0.6, and the next
            // distance is measured from there.
            lastPos = transform.position;
            DrawTrackCube(lastPos);
        }
    }
}
