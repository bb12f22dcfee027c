using UnityEngine;

/// <summary>
/// The invisible "CameraLeader" the race camera follows, so the camera moves smoothly along the track
/// instead of with every sidestep and jump of the player. Its object also carries a CharacterController,
/// a CharacterMotor and a SplineInputSimple (isCamLeader, not isFixed). Until RunFollowWP it simply
/// stays on the player; from then on it runs along the waypoints itself, a little ahead of the player,
/// its speed matched to keep that lead. SetCamLeaderPos offsets it (in its own space) from there: the
/// height through the controller's center, so the motor keeps it that high above the ground.
/// </summary>
public class CameraLeaderController : MonoBehaviour
{
    [HideInInspector]
    public bool pauseUpdate;

    private enum LeaderMode
    {
        FollowPlayer,   // placed on the player every frame
        Manual,         // moved by its motor as the callers say
        FollowWP,       // runs along the waypoints beside the player
        Stopped,
    }

    private const float LEAD_DISTANCE = 0.5f;   // how far ahead of the player it runs
    private const float CATCH_UP_GAIN = 2.0f;   // extra speed per unit of lead missing
    private const float SNAP_DISTANCE = 15.0f;  // further away than this it jumps to the player

    private CharacterMotor _motor;
    private CharacterController _controller;
    private SplineInputSimple _splineInput;
    private Vector3 _baseCenter;

    private Transform _player;
    private PlayerController _playerController;
    private SplineInput _playerSpline;

    private LeaderMode _mode = LeaderMode.FollowPlayer;
    private Vector3 _targetOffset;
    private Vector3 _curOffset;
    private float _damping = 2.0f;

    void Awake()
    {
        FindComponents();
    }

    private void FindComponents()
    {
        _motor = GetComponent<CharacterMotor>();
        _controller = GetComponent<CharacterController>();
        _splineInput = GetComponent<SplineInputSimple>();
        if (_controller != null && _curOffset == Vector3.zero) {
            _baseCenter = _controller.center;
        }
        if (_splineInput != null) {
            _splineInput.isCamLeader = true;
        }
    }

    /// <summary>
    /// Puts the leader on the player and on its path (by name), from waypoint wpIndex.
    /// </summary>
    public void InitPos(GameObject playerGo, string waypointsName, int wpIndex)
    {
        FindComponents();
        _player = playerGo.transform;
        _playerController = playerGo.GetComponent<PlayerController>();
        _playerSpline = playerGo.GetComponent<SplineInput>();
        SplinePathWaypoints wpParent = FindWaypoints(waypointsName);
        if (_splineInput != null && wpParent != null) {
            _splineInput.SetWaypointsName(wpParent, true, wpIndex, false, false);
            _splineInput.StopRun();
        }
        _mode = LeaderMode.FollowPlayer;
        PlaceOnPlayer(0);
    }

    private SplinePathWaypoints FindWaypoints(string waypointsName)
    {
        RaceScene rs = RaceScene.getInstance();
        if (rs == null) {
            return null;
        }
        SplinePathWaypoints[] candidates = { rs.waypointParent, rs.nextWaypointParent1, rs.nextWaypointParent2 };
        for (int i = 0; i < candidates.Length; i++) {
            if (candidates[i] != null && candidates[i].name == waypointsName) {
                return candidates[i];
            }
        }
        return rs.waypointParent;
    }

    /// <summary>
    /// The race has started: the leader goes back to the player (it may have been moved by hand for
    /// the intro) and stays on it until RunFollowWP.
    /// </summary>
    public void StartRun()
    {
        CancelInvoke("StopCamLeaderRunImmediate");
        if (_mode != LeaderMode.FollowWP) {
            _mode = LeaderMode.FollowPlayer;
        }
    }

    /// <summary>
    /// From now on the leader runs along the waypoints from the player's current waypoint.
    /// </summary>
    public void RunFollowWP()
    {
        CancelInvoke("StopCamLeaderRunImmediate");
        if (_mode == LeaderMode.FollowWP) {
            return;
        }
        ForceFollowPlayer();
        _mode = LeaderMode.FollowWP;
        if (_motor != null) {
            _motor.enabled = true;
            _motor.isFixedFollowWP = _playerController != null && _playerController.isFixedFollowWP;
        }
        if (_splineInput != null) {
            _splineInput.StartRun(0, 0, 0);
        }
    }

    /// <summary>
    /// Jumps to the player (after a teleport) and takes over its path and waypoint.
    /// </summary>
    public void ForceFollowPlayer()
    {
        if (_player == null) {
            return;
        }
        if (_splineInput != null && _playerSpline != null && _playerSpline.waypointParent != null) {
            int index = Mathf.Clamp(_playerSpline.currentWaypointIndex, 0, _playerSpline.waypointList.Count - 1);
            _splineInput.SetWaypointsName(_playerSpline.waypointParent, true, index, false, false);
            if (_mode != LeaderMode.FollowWP) {
                _splineInput.StopRun();
            }
        }
        PlaceOnPlayer(LEAD_DISTANCE);
    }

    private void PlaceOnPlayer(float lead)
    {
        if (_player == null) {
            return;
        }
        Vector3 forward = _player.forward;
        forward.y = 0;
        forward = forward.sqrMagnitude > 0 ? forward.normalized : Vector3.forward;
        transform.rotation = Quaternion.LookRotation(forward);
        transform.position = _player.position + forward * lead + transform.rotation * _curOffset;
    }

    /// <summary>
    /// Stops the leader: at once, or after the finish run-out when the player crossed the finish line.
    /// </summary>
    public void StopCamLeaderRun(bool isFinishLoop)
    {
        if (isFinishLoop) {
            Invoke("StopCamLeaderRunImmediate", DalsarexConstant.TIME_FINISH_LINE);
        }
        else {
            StopCamLeaderRunImmediate();
        }
    }

    public void StopCamLeaderRunImmediate()
    {
        CancelInvoke("StopCamLeaderRunImmediate");
        _mode = LeaderMode.Stopped;
        if (_splineInput != null) {
            _splineInput.StopRun();
        }
        if (_motor != null) {
            _motor.enabled = true;
            _motor.inputMoveDirection = Vector3.zero;
            _motor.movement.maxForwardSpeed = 0;
        }
    }

    #region Manual control

    public void SetIgnoreGravity(bool isIgnore)
    {
        TakeManualControl();
        if (_motor != null) {
            _motor.ignoreGravity = isIgnore;
            if (isIgnore) {
                _motor.jumping.isJumping = false;
            }
        }
    }

    public void SetMotorMaxSpeed(float speed)
    {
        if (_mode == LeaderMode.FollowPlayer) {
            TakeManualControl();
        }
        if (_motor != null) {
            _motor.movement.maxForwardSpeed = speed;
        }
    }

    public void MoveToWaypoint(Vector3 waypointPos)
    {
        TakeManualControl();
        if (_splineInput != null) {
            _splineInput.MoveToWaypoint(waypointPos);
        }
    }

    private void TakeManualControl()
    {
        if (_mode == LeaderMode.FollowPlayer) {
            _mode = LeaderMode.Manual;
        }
        if (_motor != null) {
            _motor.enabled = true;
        }
    }

    #endregion

    #region Offset

    /// <summary>
    /// Moves the leader to localPos in its own space (e.g. up onto a board), eased by the damping.
    /// </summary>
    public void SetCamLeaderPos(Vector3 localPos)
    {
        _targetOffset = localPos;
    }

    public void ResetCamLeaderPos()
    {
        _targetOffset = Vector3.zero;
    }

    public void SetCamLeaderDamping(float damping)
    {
        _damping = damping;
    }

    private void UpdateOffset(float dt)
    {
        Vector3 newOffset = Vector3.Lerp(_curOffset, _targetOffset, Mathf.Min(1, _damping * dt));
        if (_mode != LeaderMode.FollowPlayer) {
            // Sideways and forward parts move the body; the height part lowers the controller so the
            // motor holds the body that much above the ground.
            Vector3 delta = newOffset - _curOffset;
            delta.y = 0;
            transform.position += transform.rotation * delta;
            if (_controller != null) {
                _controller.center = _baseCenter - Vector3.up * newOffset.y;
            }
            else {
                transform.position += Vector3.up * (newOffset.y - _curOffset.y);
            }
        }
        _curOffset = newOffset;
    }

    #endregion

    void LateUpdate()
    {
        if (pauseUpdate || _player == null) {
            return;
        }
        float dt = Time.deltaTime;
        if (_mode == LeaderMode.FollowPlayer) {
            if (_motor != null) {
                _motor.enabled = false;
            }
            UpdateOffset(dt);
            if (_controller != null) {
                _controller.center = _baseCenter - Vector3.up * _curOffset.y;
            }
            PlaceOnPlayer(0);
        }
        else {
            if (_mode == LeaderMode.FollowWP) {
                UpdateFollowSpeed();
            }
            UpdateOffset(dt);
        }
    }

    /// <summary>
    /// Keeps the leader LEAD_DISTANCE ahead of the player along the track: the player's motor speed,
    /// plus more when the player gains on it, less when it is too far ahead.
    /// </summary>
    private void UpdateFollowSpeed()
    {
        if (_motor == null || _playerController == null) {
            return;
        }
        Vector3 toPlayer = _player.position - transform.position;
        toPlayer.y = 0;
        if (toPlayer.magnitude > SNAP_DISTANCE) {
            ForceFollowPlayer();
            toPlayer = _player.position - transform.position;
            toPlayer.y = 0;
        }
        Vector3 forward = transform.forward;
        forward.y = 0;
        float gap = Vector3.Dot(toPlayer, forward.normalized);
        float playerSpeed = _playerController.GetMotorSpeed();
        float speed = playerSpeed + CATCH_UP_GAIN * (gap + LEAD_DISTANCE);
        _motor.movement.maxForwardSpeed = Mathf.Clamp(speed, 0, playerSpeed * 2.0f + 10.0f);
    }
}
