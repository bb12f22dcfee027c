/*
 * Moves a GameObject along a list of AIWaypoint objects taken from a SplinePathWaypoints parent,
 * either forward or in reverse. Callers set the path with SetWaypointsName, then StartRun sets
 * speed, height offset and start time, and Update runs AI each frame once that time has passed,
 * until the run finishes. AI skips waypoints that are behind the object or already passed along
 * their local z axis. It then moves the transform directly, or hands a direction to a
 * CharacterMotor when one exists. Passing KEY or EVENT waypoints can switch fixed-follow mode,
 * adjust the camera and fire an obstacle trigger, and running off the end loops, finishes, or in
 * endless races swaps in the next path.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class SplineInputSimple : MonoBehaviour
{
    [HideInInspector]
    public bool isForward = true;

    /// <summary>
    /// When true, Awake fetches no CharacterMotor, so AI moves the transform itself and keeps the
    /// vertical part of the direction.
    /// </summary>
    public bool isFixed;
    //When on mound and isFixed = false, turn on this to true to trigger camera zoom out
    public bool isCamLeader;
    public bool isTriggerObs;
    public string waypointsName;
    [HideInInspector]
    public float startTime = float.MaxValue;
    [HideInInspector]
    public List<AIWaypoint> waypointList;
    public int currentWaypointIndex;
    [HideInInspector]
    public float speed;
    [HideInInspector]
    public float height;
    [HideInInspector]
    public Vector3 extraMovement = Vector3.zero;
    //Loop count
    [HideInInspector]
    public int loop = 1;
    private int dotUpChangeStartIndex1 = -1;
    private int dotUpChangeStartIndex2 = -1;
    private int dotUpChangeCount1 = 0;
    private int dotUpChangeCount2 = 0;
    private bool isReverseUp = false;

    private bool isFinish = false;
    /// <summary>
    /// Effective fixed mode: starts as isFixed, is turned on by fixedFollowWP waypoints and is
    /// reset to isFixed by other KEY or EVENT waypoints.
    /// </summary>
    private bool isFixedReal = false;
    private CharacterMotor _motor;
    private SplinePathWaypoints waypointParent;
    //Only for trigger
    private ObstacleModelBase _modelBase;
    private GameObject trackCubeRoot = null;

    void Awake() 
    {
        currentWaypointIndex = 0;
        if(!isFixed)
        {
            _motor = GetComponent<CharacterMotor>();
        }
        isFixedReal = isFixed;
        // Used only by NextWaypoint, on kill-trigger waypoints when isTriggerObs is set.
        _modelBase = transform.GetComponentInChildren<ObstacleModelBase>();
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // isFinish is set only by FinishOneLoop on a non-looping forward path, and nothing clears
        // it, so the object stops for good.
        if(Time.time > startTime && !isFinish)
        {
            AI();
        }
    }

    public void SetWaypointsName(SplinePathWaypoints wpParent, bool isForward, int currentWaypointIndex, bool isLookAt, bool isTriggerObs) 
    {
        waypointsName = wpParent.gameObject.name;
        waypointParent = wpParent;
        // Shares the parent's list object rather than copying it.
        waypointList = waypointParent.allWpGoList;
        this.isForward = isForward;
        this.currentWaypointIndex = currentWaypointIndex;
        this.isTriggerObs = isTriggerObs;

        // The index must be valid here, since it is used before any bounds check.
        if(isLookAt)
            transform.LookAt(waypointList[currentWaypointIndex].transform);
    }

    public void StartRun(float startDelay, float speed, float height)
    {
        this.speed = speed;
        this.height = height;
        // For example, a delay of 2 at Time.time 10 gives startTime 12.
        startTime = Time.time + startDelay;
    }

    //Stop moving and stop updating position by waypoint
    public void StopRun()
    {
        // isFinish is left alone, so a later StartRun resumes from the current index.
        startTime = float.MaxValue;
        if(_motor != null)
            _motor.inputMoveDirection = Vector3.zero;
    }

    /// <summary>
    /// Checks only the bound in the direction of travel: the upper one forward, the lower one in
    /// reverse.
    /// </summary>
    private bool CheckWpIndex() 
    {
        if(isForward) 
        {
            if(currentWaypointIndex < waypointList.Count)
                return true;
            return false;
        }
        //Reverse
        else 
        {
            if(currentWaypointIndex >= 0)
                return true;
            return false;
        }
    }

    private bool IsLastWP() 
    {
        if(isForward) 
        {
            if(currentWaypointIndex >= waypointList.Count) 
                return true;
            return false;
        }
        else 
        {
            if(currentWaypointIndex < 0) 
                return true;
            return false;
        }
    }

    /// <summary>
    /// zDiff is the offset along the waypoint's local z. Forward, a zDiff of -0.1 already counts as
    /// reached, because anything from -0.2 on does.
    /// </summary>
    private bool CheckZDiff(float zDiff) 
    {
        if(isForward) 
        {
            return zDiff >= -0.2;
        }
        else 
            return zDiff <= 0.2;
    }

    //AI Moving
    void AI() 
    {
        if(CheckWpIndex()) 
        {
            Transform wpTransform = waypointList[currentWaypointIndex].transform;
            Vector3 targetPos = wpTransform.position;
            targetPos += Vector3.up * height;
            Vector3 dir = targetPos - transform.position;
            if(!isFixedReal) 
            {
                // Height differences are ignored, so a non-fixed mover heads there on the flat.
                dir.y = 0;
            }

            Vector3 currentWpInv = wpTransform.InverseTransformPoint(transform.position);
            // Dividing by 1/scale multiplies the local z back by localScale.z; for example, local
            // z 1.5 with scale 2 gives 3.
            float distLeft = currentWpInv.z / (1/wpTransform.localScale.z);

            int count = 0;
            float dot = Vector3.Dot(transform.forward, dir.normalized);
            // Advances while the target is behind (dot below zero) or already reached. count is
            // checked after each advance, so at most 16 waypoints are skipped per frame.
            while(dot < 0 || CheckZDiff(distLeft)) 
            {
                float angle = Vector3.Angle(transform.forward, dir.normalized);
                NextWaypoint();
                if(IsLastWP()) 
                {
                    // When FinishOneLoop returns false (path not looping) or leaves the index off
                    // the end, stop this frame before indexing past the end of the list.
                    bool isNext = FinishOneLoop();
                    if(!isNext || IsLastWP())
                        return;
                }
                wpTransform = waypointList[currentWaypointIndex].transform;
                targetPos = wpTransform.position;
                targetPos += Vector3.up * height;
                dir = targetPos - transform.position;
                if(!isFixedReal) 
                {
                    dir.y = 0;
                }
                dot = Vector3.Dot(transform.forward, dir.normalized);

                currentWpInv = wpTransform.InverseTransformPoint(transform.position);
                distLeft = currentWpInv.z / (1/wpTransform.localScale.z);
                count++;
                if(count > 15) 
                {
                    break;
                }
            }

            if(_motor == null) 
            {
                // For example, speed 5 with deltaTime 0.02 moves 0.1 units.
                transform.position += dir.normalized * speed * Time.deltaTime;
                transform.position += extraMovement;
            }
            else 
            {
                // With a motor only the direction is passed on; speed is not used here.
                _motor.inputMoveDirection = dir.normalized;
            }

            // In fixed-follow mode the rotation is left as it is.
            if(_motor != null && _motor.isFixedFollowWP) 
            {

            }
            else if(dir != Vector3.zero) 
            {
                Quaternion targetRotation = Quaternion.LookRotation(dir);
                // A factor of 5 * deltaTime, which is 0.1 at 50 frames per second, eases the
                // facing toward the direction.
                transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, 5f * Time.deltaTime);
            }
        }
        else 
        {
            FinishOneLoop();
        }
    }

    /// <summary>
    /// Returns waypointParent.isLoop whichever branch runs. In endless races, only the object named
    /// CameraLeader is moved onto the next path at index 1, and that also sets up the following
    /// path and its obstacles.
    /// </summary>
    private bool FinishOneLoop() 
    {
        if(isForward) 
        {
            if(RaceScene.getInstance().raceInfo.raceType == RaceType.Endless) 
            {
                if(transform.name == "CameraLeader") 
                {
                    RaceScene rs = RaceScene.getInstance();
                    SetWaypointsName(rs.nextWaypointParent1, true, 1, false, false);
                    rs.InitNextWaypoints2();
                    ObstacleManager.getInstance().InitObstacle2(rs.nextWaypointParent2.endlessObstacle, rs.nextWaypointParent2.name);
                }
            }
            else if(waypointParent.isLoop) 
            {
                currentWaypointIndex = 0;
                loop++;
            }
            else 
            {
                isFinish = true;
            }
        }
        else 
        {
            if(RaceScene.getInstance().raceInfo.raceType != RaceType.Endless) 
            {
                // A reverse run wraps to the last index whether or not the path loops.
                currentWaypointIndex = waypointList.Count-1;
            }
        }
        return waypointParent.isLoop;
    }

    public void NextWaypoint() 
    {
        // The waypoint being left is read before the index changes, so its settings govern the
        // stretch that follows it. The index must be in range.
        AIWaypoint lastWp = waypointList[currentWaypointIndex];
        if(isForward) 
        {
            currentWaypointIndex++;
        }
        else 
        {
            currentWaypointIndex--;
        }

        if(lastWp.wpType == WaypointType.KEY || lastWp.wpType == WaypointType.EVENT) 
        {
            if(lastWp.fixedFollowWP) 
            {
                isFixedReal = true;
                if(_motor != null)
                {
                    _motor.isFixedFollowWP = true;
                    if(isCamLeader) 
                    {
                        // The camera is adjusted only for the camera leader, and only when it has
                        // a motor.
                        CameraInfo camInfo = new CameraInfo();
                        camInfo.minDTP = 0f;
                        camInfo.camOwner = CamOwner.FixedWP;
                        RaceScene.getInstance().cameraController.AdjustCamera(camInfo);
                    }
                }
            }
            else 
            {
                isFixedReal = isFixed;
                if(_motor != null) 
                {
                    // The camera is reset only when fixed-follow mode was actually on.
                    if(isCamLeader && _motor.isFixedFollowWP) 
                    {
                        RaceScene.getInstance().cameraController.ResetCamera(0f);
                    }
                    _motor.isFixedFollowWP = isFixed;
                }
            }

            // Kill triggers count only on KEY or EVENT waypoints.
            if(lastWp.isKillTrigger) 
            {
                if(isTriggerObs && _modelBase != null)
                    _modelBase.FinishTrigger(true, 0f, true, true);
            }
        }
    }

    /// <summary>
    /// Sums straight segments, so 0 to 2 adds 0→1 and 1→2. endIndex must be below Count, and a
    /// start at or past the end returns 0.
    /// </summary>
    public float CalcWpDist(int startIndex, int endIndex) 
    {
        float dist = 0;
        for(int i = startIndex; i < endIndex; i++) 
        {
            Vector3 pos1 = waypointList[i].transform.position;
            Vector3 pos2 = waypointList[i+1].transform.position;
            dist += Vector3.Distance(pos1, pos2);
        }
        return dist;
    }

    /// <summary>
    /// Needs a motor. Returns true once within 0.1 units on the flat (squared 0.01), having zeroed
    /// the input.
    /// </summary>
    public bool MoveToWaypoint(Vector3 waypointPos) 
    {
        Vector3 targetPos = waypointPos;
        Vector3 dir = targetPos - transform.position;
        dir.y = 0;
        if(dir.sqrMagnitude < 0.01) 
        {
            _motor.inputMoveDirection = Vector3.zero;
            return true;
        }
        else 
        {
            _motor.inputMoveDirection = dir.normalized;
            StartLineLookAt(waypointPos);
            return false;
        }
    }

    public void StartLineLookAt(Vector3 waypointPos) 
    {
        Vector3 targetPos = waypointPos;
        Transform wpTransform = waypointList[0].transform;
        targetPos += wpTransform.forward;
        // Faces a point one unit past the target along the first waypoint's forward, at its own
        // height, so it lines up with the path's start direction.
        transform.LookAt(new Vector3(targetPos.x, transform.position.y, targetPos.z));
    }
}
