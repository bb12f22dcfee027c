/// <summary>
/// NORMAL is a plain path point. KEY waypoints split the path into sections (SplinePathWaypoints.Init
/// marks them every "step" waypoints) and EVENT waypoints carry an event attached by index; only
/// those two apply their speed, camera, curve and trigger data when passed.
/// </summary>
public enum WaypointType
{
    NORMAL = 0,
    KEY = 1,
    EVENT = 2,
}
