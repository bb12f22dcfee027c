using UnityEngine;

/// <summary>
/// Names of a path's root object and of its waypoints' prefix, as given in the wpxml file.
/// </summary>
public class AIWaypointBaseInfo : MonoBehaviour
{
    public string parentName;
    public string prefixName;
}
