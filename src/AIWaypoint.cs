using UnityEngine;

/// <summary>
/// One point of a race path (the pooled "Waypoint" and "WaypointEvent" prefabs). RaceScene fills the
/// fields from the wpxml file after Init; SplinePathWaypoints.Init sets wpType and distToNextWp.
/// </summary>
public class AIWaypoint : MonoBehaviour
{
    public WaypointType wpType;

    public CurveInfo curve = new CurveInfo();
    public CameraInfo waypointCam = new CameraInfo();
    public TriggerInfo triggerInfo = new TriggerInfo();

    public float speed;             // speed limit, 0 for none
    public bool useTrigger;
    public int step;                // waypoints to the next key waypoint, 0 for the default
    public bool fixedFollowWP;      // fly along the waypoints
    public float speedFollowWP = 3f;
    public int guideId;
    public int teleportKeyWpIndex;  // key waypoint to teleport to, 1-based, 0 for none
    public int eventWpIndex;        // index of the path waypoint an event waypoint attaches to
    public bool lockBtn;
    public bool hideNitroBar;
    public bool isDangerous;
    public bool isKillTrigger;
    public bool isFinishLine;

    [HideInInspector]
    public float distToNextWp;

    /// <summary>
    /// Clears what a pooled waypoint kept from its last path. speedFollowWP keeps the prefab's value,
    /// which the XML only overrides when it gives one.
    /// </summary>
    public void Init()
    {
        wpType = WaypointType.NORMAL;
        // Fresh objects, so no two pooled copies share the data of one prefab.
        curve = new CurveInfo();
        waypointCam = new CameraInfo();
        triggerInfo = new TriggerInfo();
        speed = 0;
        useTrigger = false;
        step = 0;
        fixedFollowWP = false;
        guideId = 0;
        teleportKeyWpIndex = 0;
        eventWpIndex = 0;
        lockBtn = false;
        hideNitroBar = false;
        isDangerous = false;
        isKillTrigger = false;
        isFinishLine = false;
        distToNextWp = 0;
    }
}
