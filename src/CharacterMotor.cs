using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's character motor: every Update it moves the object's CharacterController along
/// inputMoveDirection at movement.maxForwardSpeed, with gravity, jumps (a second jump while the first
/// is on), air slide, climbing and fixed flight along waypoints. There is no collision geometry, so the
/// ground is the race path: the polyline through the waypoints of the SplineInput or
/// SplineInputSimple on the same object, around its current waypoint (without one, the height the
/// motor started at). The controller's bottom (center.y - height / 2, scaled) stands on it.
/// Sends OnJump1st, OnJump2nd, OnJumpApex, OnAirSlide, OnFall and OnLand to the object.
/// </summary>
public class CharacterMotor : MonoBehaviour
{
    [System.Serializable]
    public class CharacterMotorMovement
    {
        public float maxForwardSpeed = 3.0f;
        public float gravity = 20.0f;
        public float airSlideGravity = 2.0f;
        public float climbHeightFix = 0.3f;

        [System.NonSerialized]
        public Vector3 velocity;
        [System.NonSerialized]
        public CollisionFlags collisionFlags;
        [System.NonSerialized]
        public float moveDistance;      // horizontal distance moved in the last Update
    }

    [System.Serializable]
    public class CharacterMotorJumping
    {
        public float baseHeight = 1.0f;

        [System.NonSerialized]
        public int jumpCount;
        [System.NonSerialized]
        public bool isJumping;
        [System.NonSerialized]
        public bool isReachApex;
    }

    public CharacterMotorMovement movement = new CharacterMotorMovement();
    public CharacterMotorJumping jumping = new CharacterMotorJumping();

    [HideInInspector]
    public Vector3 inputMoveDirection = Vector3.zero;
    [HideInInspector]
    public bool inputJump;
    [HideInInspector]
    public bool inputAirSlide;
    [HideInInspector]
    public bool isForceJump;
    [HideInInspector]
    public bool isFallJump;         // the next jump may start in the air as a first jump
    [HideInInspector]
    public bool isFixedFollowWP;    // fly straight along inputMoveDirection, no gravity
    [HideInInspector]
    public bool ignoreGravity;
    [HideInInspector]
    public bool isClimb;
    [HideInInspector]
    public bool isClimbHang;
    [HideInInspector]
    public bool isClimbUp;
    [HideInInspector]
    public bool isClimbFoward;
    [HideInInspector]
    public float climbTargetPosY;
    [HideInInspector]
    public float firstClimbDelta;   // distance moved in the current climb phase
    [HideInInspector]
    public float bpSkinWidth = 0.04f;

    [System.NonSerialized]
    public bool grounded;
    [System.NonSerialized]
    public float distanceToGround = -1.0f;

    private const int MAX_JUMP_COUNT = 2;
    private const float MAX_FALL_SPEED = 30.0f;
    private const float CLIMB_SPEED = 2.0f;
    private const float CLIMB_FORWARD_DISTANCE = 0.6f;

    private CharacterController _controller;
    private SplineInput _splineInput;
    private SplineInputSimple _splineInputSimple;
    private bool _hasStartGround;
    private float _startGroundY;
    private bool _lastInputJump;
    private bool _isAirSliding;
    private bool _isClimbFowardDone;

    void Awake()
    {
        FindComponents();
    }

    void Start()
    {
        // Again here, for objects whose components were added after this one.
        FindComponents();
        _startGroundY = GetBottomY();
        _hasStartGround = true;
    }

    void Update()
    {
        float dt = Time.deltaTime;
        movement.moveDistance = 0;
        if (dt <= 0) {
            return;
        }
        Vector3 oldPos = transform.position;
        CollisionFlags flags;
        if (isClimb && (isClimbHang || isClimbUp || isClimbFoward)) {
            flags = UpdateClimb(dt);
        }
        else if (isFixedFollowWP) {
            flags = UpdateFixedFollow(dt);
        }
        else {
            flags = UpdateWalk(dt);
        }
        if (grounded) {
            flags |= CollisionFlags.Below;
        }
        movement.collisionFlags = flags;
        Vector3 moved = transform.position - oldPos;
        moved.y = 0;
        movement.moveDistance = moved.magnitude;
    }

    #region Walk

    private CollisionFlags UpdateWalk(float dt)
    {
        _isClimbFowardDone = false;
        Vector3 dir = inputMoveDirection;
        dir.y = 0;
        Vector3 velocity = movement.velocity;
        if (dir.sqrMagnitude > 0.000001f) {
            dir = dir.normalized;
            velocity.x = dir.x * movement.maxForwardSpeed;
            velocity.z = dir.z * movement.maxForwardSpeed;
        }
        else {
            velocity.x = 0;
            velocity.z = 0;
        }
        movement.velocity = velocity;

        UpdateJump();

        if (ignoreGravity) {
            movement.velocity.y = 0;
            _isAirSliding = false;
        }
        else if (!grounded) {
            float g = movement.gravity;
            if (inputAirSlide) {
                if (!_isAirSliding) {
                    _isAirSliding = true;
                    SendMessage("OnAirSlide", SendMessageOptions.DontRequireReceiver);
                }
                g = movement.airSlideGravity;
            }
            else {
                _isAirSliding = false;
            }
            movement.velocity.y = Mathf.Max(movement.velocity.y - g * dt, -MAX_FALL_SPEED);
            if (jumping.isJumping && !jumping.isReachApex && movement.velocity.y <= 0) {
                jumping.isReachApex = true;
                SendMessage("OnJumpApex", SendMessageOptions.DontRequireReceiver);
            }
        }
        else if (movement.velocity.y < 0) {
            movement.velocity.y = 0;
        }

        CollisionFlags flags = MoveBy(movement.velocity * dt);
        Vector3 flat = movement.velocity;
        flat.y = 0;
        ResolveGround(flat.magnitude * dt);
        return flags;
    }

    /// <summary>
    /// A jump starts on a new press of inputJump (or at once while isForceJump): from the ground, or
    /// in the air as a first jump after a fall or with isFallJump, or as the second jump while the
    /// first is on.
    /// </summary>
    private void UpdateJump()
    {
        bool isPress = inputJump && (!_lastInputJump || isForceJump);
        _lastInputJump = inputJump;
        if (!isPress || ignoreGravity) {
            return;
        }
        if (grounded) {
            DoJump(true);
        }
        else if (isForceJump) {
            DoJump(jumping.jumpCount == 0);
        }
        else if (isFallJump || jumping.jumpCount == 0) {
            DoJump(true);
        }
        else if (jumping.isJumping && jumping.jumpCount < MAX_JUMP_COUNT) {
            DoJump(false);
        }
    }

    private void DoJump(bool isFirst)
    {
        grounded = false;
        _isAirSliding = false;
        isFallJump = false;
        jumping.isJumping = true;
        jumping.isReachApex = false;
        jumping.jumpCount = isFirst ? 1 : Mathf.Min(jumping.jumpCount + 1, MAX_JUMP_COUNT);
        movement.velocity.y = Mathf.Sqrt(2.0f * Mathf.Max(jumping.baseHeight, 0.0f) * Mathf.Max(movement.gravity, 0.01f));
        if (isFirst) {
            SendMessage("OnJump1st", SendMessageOptions.DontRequireReceiver);
        }
        else {
            SendMessage("OnJump2nd", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Puts the body on the ground below it or lets it leave it. A grounded body follows the ground
    /// down slopes up to stepDown; past that, or when it rises, it is in the air.
    /// </summary>
    private void ResolveGround(float stepDown)
    {
        float groundY;
        if (!GetGroundHeight(out groundY)) {
            distanceToGround = -1.0f;
            if (grounded) {
                LeaveGround();
            }
            return;
        }
        float gap = GetBottomY() - groundY;
        if (gap <= 0) {
            transform.position += Vector3.up * (-gap);
            gap = 0;
            if (!grounded && movement.velocity.y <= 0) {
                Land();
            }
        }
        else if (grounded) {
            if (movement.velocity.y <= 0 && gap <= Mathf.Max(stepDown, 0.02f) + bpSkinWidth) {
                transform.position += Vector3.up * (-gap);
                gap = 0;
            }
            else {
                LeaveGround();
            }
        }
        else if (gap <= bpSkinWidth && movement.velocity.y <= 0) {
            transform.position += Vector3.up * (-gap);
            gap = 0;
            Land();
        }
        distanceToGround = gap;
    }

    private void Land()
    {
        grounded = true;
        movement.velocity.y = 0;
        jumping.isJumping = false;
        jumping.isReachApex = false;
        jumping.jumpCount = 0;
        isFallJump = false;
        _isAirSliding = false;
        SendMessage("OnLand", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Leaving the ground without a jump is a fall, except while gravity is off (the body floats on).
    /// </summary>
    private void LeaveGround()
    {
        grounded = false;
        if (!jumping.isJumping && !ignoreGravity) {
            SendMessage("OnFall", SendMessageOptions.DontRequireReceiver);
        }
    }

    #endregion

    #region Fixed follow and climb

    /// <summary>
    /// Flies straight along inputMoveDirection (height included) at maxForwardSpeed, facing it, and
    /// never sinks below the ground.
    /// </summary>
    private CollisionFlags UpdateFixedFollow(float dt)
    {
        _lastInputJump = inputJump;
        _isAirSliding = false;
        grounded = false;
        Vector3 dir = inputMoveDirection;
        if (dir.sqrMagnitude > 0.000001f) {
            dir = dir.normalized;
            Quaternion targetRotation = Quaternion.LookRotation(dir);
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, 5.0f * dt);
        }
        else {
            dir = Vector3.zero;
        }
        movement.velocity = dir * movement.maxForwardSpeed;
        CollisionFlags flags = MoveBy(movement.velocity * dt);
        float groundY;
        if (GetGroundHeight(out groundY)) {
            float gap = GetBottomY() - groundY;
            if (gap < 0) {
                transform.position += Vector3.up * (-gap);
                gap = 0;
            }
            distanceToGround = gap;
        }
        else {
            distanceToGround = -1.0f;
        }
        return flags;
    }

    /// <summary>
    /// Hang: rise or sink to climbTargetPosY. Up: rise by climbHeightFix to the grab height. Forward:
    /// step forward onto the top. The phases are switched by the owner (the climb animation).
    /// </summary>
    private CollisionFlags UpdateClimb(float dt)
    {
        _lastInputJump = inputJump;
        _isAirSliding = false;
        grounded = false;
        jumping.isJumping = false;
        movement.velocity = Vector3.zero;
        float step = CLIMB_SPEED * dt;
        Vector3 motion = Vector3.zero;
        if (isClimbFoward) {
            if (!_isClimbFowardDone) {
                float forwardStep = Mathf.Min(Mathf.Max(movement.maxForwardSpeed, CLIMB_SPEED) * dt, CLIMB_FORWARD_DISTANCE - firstClimbDelta);
                if (forwardStep > 0) {
                    Vector3 forward = transform.forward;
                    forward.y = 0;
                    motion = forward.normalized * forwardStep;
                    firstClimbDelta += forwardStep;
                }
                _isClimbFowardDone = firstClimbDelta >= CLIMB_FORWARD_DISTANCE;
            }
        }
        else {
            _isClimbFowardDone = false;
            float targetY = isClimbUp ? climbTargetPosY + movement.climbHeightFix : climbTargetPosY;
            float y = transform.position.y;
            float newY = Mathf.MoveTowards(y, targetY, step);
            motion.y = newY - y;
            firstClimbDelta += Mathf.Abs(motion.y);
        }
        CollisionFlags flags = MoveBy(motion);
        float groundY;
        if (GetGroundHeight(out groundY)) {
            distanceToGround = Mathf.Max(0, GetBottomY() - groundY);
        }
        return flags;
    }

    #endregion

    #region Ground

    private void FindComponents()
    {
        _controller = GetComponent<CharacterController>();
        _splineInput = GetComponent<SplineInput>();
        _splineInputSimple = GetComponent<SplineInputSimple>();
    }

    private CollisionFlags MoveBy(Vector3 motion)
    {
        if (_controller != null && _controller.enabled) {
            return _controller.Move(motion);
        }
        transform.position += motion;
        return CollisionFlags.None;
    }

    private float GetBottomY()
    {
        if (_controller == null) {
            return transform.position.y;
        }
        Vector3 center = transform.TransformPoint(_controller.center);
        return center.y - 0.5f * _controller.height * Mathf.Abs(transform.lossyScale.y);
    }

    /// <summary>
    /// Height of the path under the body: the closest point (seen from above) of the segments around
    /// the current waypoint.
    /// </summary>
    private bool GetGroundHeight(out float groundY)
    {
        List<AIWaypoint> wpList = null;
        int index = 0;
        if (_splineInput != null && _splineInput.waypointList != null && _splineInput.waypointList.Count > 0) {
            wpList = _splineInput.waypointList;
            index = _splineInput.currentWaypointIndex;
        }
        else if (_splineInputSimple != null && _splineInputSimple.waypointList != null && _splineInputSimple.waypointList.Count > 0) {
            wpList = _splineInputSimple.waypointList;
            index = _splineInputSimple.currentWaypointIndex;
        }
        if (wpList == null) {
            groundY = _startGroundY;
            return _hasStartGround;
        }
        int count = wpList.Count;
        if (count == 1) {
            groundY = wpList[0].transform.position.y;
            return true;
        }
        Vector3 pos = transform.position;
        int first = Mathf.Clamp(index - 1, 1, count - 1);
        int last = Mathf.Clamp(index + 1, 1, count - 1);
        float bestDist = float.MaxValue;
        groundY = wpList[Mathf.Clamp(index, 0, count - 1)].transform.position.y;
        for (int i = first; i <= last; i++) {
            Vector3 a = wpList[i - 1].transform.position;
            Vector3 b = wpList[i].transform.position;
            float abx = b.x - a.x;
            float abz = b.z - a.z;
            float lenSq = abx * abx + abz * abz;
            float t = 0;
            if (lenSq > 0.000001f) {
                t = Mathf.Clamp(((pos.x - a.x) * abx + (pos.z - a.z) * abz) / lenSq, 0, 1);
            }
            float dx = a.x + abx * t - pos.x;
            float dz = a.z + abz * t - pos.z;
            float dist = dx * dx + dz * dz;
            if (dist < bestDist) {
                bestDist = dist;
                groundY = Mathf.Lerp(a.y, b.y, t);
            }
        }
        return true;
    }

    #endregion
}
