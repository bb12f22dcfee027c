using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A race path: the pooled "WaypointsParent" object holding the waypoints read from a wpxml file.
/// RaceScene.GenWaypoints calls ResetData, sets the root attributes, adds the waypoints, then calls
/// Init, which marks the key waypoints, attaches the event waypoints and measures the path.
/// </summary>
public class SplinePathWaypoints : MonoBehaviour
{
    [HideInInspector]
    public List<AIWaypoint> allWpGoList = new List<AIWaypoint>();
    [HideInInspector]
    public List<AIWaypoint> keyWpGoList = new List<AIWaypoint>();
    [HideInInspector]
    public List<SplineKeyInfo> keyInfoList = new List<SplineKeyInfo>();
    [HideInInspector]
    public List<AIWaypoint> eventWpGoList = new List<AIWaypoint>();
    [HideInInspector]
    public List<SplineKeyInfo> eventInfoList = new List<SplineKeyInfo>();

    public bool isLoop;
    public bool isCloseLoop;
    public int loopCount = 1;
    public int defaultSteps = 15;
    public int finishLineWpIndex;
    public string endlessObstacle;
    public string sceneObsInfo;
    public bool show;

    // endless: next path names by difficulty, and the names used in turn for other difficulties
    private Dictionary<int, List<string>> _nextWpDict = new Dictionary<int, List<string>>();
    private List<string> _roundWpList = new List<string>();
    private int _roundIndex;

    public void ResetData()
    {
        allWpGoList.Clear();
        keyWpGoList.Clear();
        keyInfoList.Clear();
        eventWpGoList.Clear();
        eventInfoList.Clear();
        isLoop = false;
        isCloseLoop = false;
        loopCount = 1;
        defaultSteps = 15;
        finishLineWpIndex = 0;
        endlessObstacle = null;
        sceneObsInfo = null;
        show = false;
        _nextWpDict.Clear();
        _roundWpList.Clear();
        _roundIndex = 0;
    }

    /// <summary>
    /// wp_next_waypoints: entries "difficulty:name|name" joined by ';', e.g.
    /// "1:Waypoints_E1|Waypoints_E2;2:Waypoints_E3". A missing or empty value gives no entries.
    /// </summary>
    public void InitNextWpWithStr(string s)
    {
        _nextWpDict.Clear();
        if (string.IsNullOrEmpty(s)) {
            return;
        }
        string[] entryArr = s.Split(';');
        for (int i = 0; i < entryArr.Length; i++) {
            string entry = entryArr[i].Trim();
            int split = entry.IndexOf(':');
            if (split <= 0) {
                continue;
            }
            int difficulty = int.Parse(entry.Substring(0, split));
            List<string> names;
            if (!_nextWpDict.TryGetValue(difficulty, out names)) {
                names = new List<string>();
                _nextWpDict.Add(difficulty, names);
            }
            AddNames(names, entry.Substring(split + 1), '|');
        }
    }

    /// <summary>
    /// wp_round_waypoints: path names joined by ',', taken in turn for a difficulty that
    /// wp_next_waypoints does not list.
    /// </summary>
    public void InitRoundWpWithStr(string s)
    {
        _roundWpList.Clear();
        _roundIndex = 0;
        if (!string.IsNullOrEmpty(s)) {
            AddNames(_roundWpList, s, ',');
        }
    }

    private static void AddNames(List<string> names, string s, char separator)
    {
        string[] nameArr = s.Split(separator);
        for (int i = 0; i < nameArr.Length; i++) {
            string name = nameArr[i].Trim();
            if (name.Length > 0) {
                names.Add(name);
            }
        }
    }

    /// <summary>
    /// Name of the endless path that follows this one (without ".xml"): a random one of those listed
    /// for the difficulty, else the next round path, else this path again.
    /// </summary>
    public string GetNextWaypoints(int difficulty)
    {
        List<string> names;
        if (_nextWpDict.TryGetValue(difficulty, out names) && names.Count > 0) {
            return names[Random.Range(0, names.Count)];
        }
        if (_roundWpList.Count > 0) {
            string name = _roundWpList[_roundIndex % _roundWpList.Count];
            _roundIndex++;
            return name;
        }
        return gameObject.name;
    }

    /// <summary>
    /// Walks the path from startIndex and returns the waypoint at which dist is covered. When the path
    /// ends first it returns null, and remainDist is the distance this path covered.
    /// </summary>
    public Transform GetWpWithDistStartIndex(int startIndex, float dist, out float remainDist)
    {
        remainDist = 0;
        int count = allWpGoList.Count;
        if (count == 0) {
            return null;
        }
        startIndex = Mathf.Clamp(startIndex, 0, count - 1);
        float walked = 0;
        for (int i = startIndex; i < count; i++) {
            if (walked >= dist) {
                return allWpGoList[i].transform;
            }
            if (i < count - 1) {
                walked += allWpGoList[i].distToNextWp;
            }
        }
        remainDist = walked;
        return null;
    }

    /// <summary>
    /// The first waypoint is a key waypoint and each key's step (or defaultSteps when it has none)
    /// says how many waypoints on the next key is. Event waypoints attach to the path waypoint at
    /// their eventWpIndex, which becomes an EVENT waypoint unless it is a key. Path waypoints face
    /// along the path.
    /// </summary>
    public void Init(bool isShow)
    {
        show = show || isShow;
        keyWpGoList.Clear();
        keyInfoList.Clear();
        int count = allWpGoList.Count;
        int nextKeyIndex = 0;
        finishLineWpIndex = -1;
        for (int i = 0; i < count; i++) {
            AIWaypoint wp = allWpGoList[i];
            if (i == nextKeyIndex) {
                wp.wpType = WaypointType.KEY;
                keyWpGoList.Add(wp);
                SplineKeyInfo keyInfo = new SplineKeyInfo();
                keyInfo.position = wp.transform.position;
                keyInfo.startIndex = i;
                keyInfoList.Add(keyInfo);
                int steps = wp.step > 0 ? wp.step : defaultSteps;
                nextKeyIndex = i + Mathf.Max(1, steps);
            }
            else {
                wp.wpType = WaypointType.NORMAL;
            }
        }
        for (int i = 0; i < eventWpGoList.Count; i++) {
            AIWaypoint ev = eventWpGoList[i];
            ev.wpType = WaypointType.EVENT;
            if (ev.eventWpIndex >= 0 && ev.eventWpIndex < count) {
                AttachEvent(allWpGoList[ev.eventWpIndex], ev);
            }
        }
        for (int i = 0; i < count; i++) {
            AIWaypoint wp = allWpGoList[i];
            AIWaypoint next = null;
            if (i + 1 < count) {
                next = allWpGoList[i + 1];
            }
            else if (isCloseLoop && count > 1) {
                next = allWpGoList[0];
            }
            wp.distToNextWp = next != null ? Vector3.Distance(wp.transform.position, next.transform.position) : 0;
            // A waypoint faces along the path (to the next one, the last one on from the one before): the racers
            // count a waypoint passed once they are beyond its plane.
            Vector3 along = next != null ? next.transform.position - wp.transform.position
                : (i > 0 ? wp.transform.position - allWpGoList[i - 1].transform.position : Vector3.zero);
            if (along != Vector3.zero) {
                wp.transform.rotation = Quaternion.LookRotation(along);
            }
            if (finishLineWpIndex == -1 && wp.isFinishLine) {
                finishLineWpIndex = i;
            }
        }
        // With no finish line marked the race ends at the last waypoint.
        if (finishLineWpIndex == -1) {
            finishLineWpIndex = Mathf.Max(0, count - 1);
        }
        isLoop = isCloseLoop || loopCount > 1;
        ShowWaypoints(allWpGoList);
        ShowWaypoints(eventWpGoList);
    }

    /// <summary>
    /// Adds an event waypoint's data to a path waypoint: set flags are added, and non-zero values and
    /// present curve, camera and trigger data replace the path waypoint's own.
    /// </summary>
    private static void AttachEvent(AIWaypoint wp, AIWaypoint ev)
    {
        if (wp.wpType != WaypointType.KEY) {
            wp.wpType = WaypointType.EVENT;
        }
        if (ev.speed > 0) {
            wp.speed = ev.speed;
        }
        CurveInfo c = ev.curve;
        if (c.curveQTEUIOn || c.curveQTEUIOff || c.curveQTEOn || c.curveQTEOff) {
            wp.curve.CopyCurve(c);
        }
        if (ev.waypointCam.HasValue()) {
            wp.waypointCam.CopyCameraInfo(ev.waypointCam);
        }
        if (ev.triggerInfo.obstacleTypeArr != null && ev.triggerInfo.obstacleTypeArr.Length > 0) {
            wp.triggerInfo = ev.triggerInfo;
        }
        if (ev.fixedFollowWP) {
            wp.fixedFollowWP = true;
            wp.speedFollowWP = ev.speedFollowWP;
        }
        if (ev.guideId != 0) {
            wp.guideId = ev.guideId;
        }
        if (ev.teleportKeyWpIndex != 0) {
            wp.teleportKeyWpIndex = ev.teleportKeyWpIndex;
        }
        wp.useTrigger |= ev.useTrigger;
        wp.lockBtn |= ev.lockBtn;
        wp.hideNitroBar |= ev.hideNitroBar;
        wp.isDangerous |= ev.isDangerous;
        wp.isKillTrigger |= ev.isKillTrigger;
        wp.isFinishLine |= ev.isFinishLine;
    }

    private void ShowWaypoints(List<AIWaypoint> wpList)
    {
        for (int i = 0; i < wpList.Count; i++) {
            Renderer[] renderers = wpList[i].GetComponentsInChildren<Renderer>(true);
            for (int j = 0; j < renderers.Length; j++) {
                renderers[j].enabled = show;
            }
        }
    }
}
