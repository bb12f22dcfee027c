using UnityEngine;

/// <summary>
/// The race camera. While following, it sits behind the follow target (the CameraLeader, or the
/// player during the scene show) at a distance and height turned by rotateAngle about the target's
/// heading, and looks at the look target (the player). A CameraInfo (from a waypoint or one of its
/// Default* presets) changes those values; unset values (-1) use the defaults. Moves are damped by the
/// info's moveDamping and rotationDamping, the *Immediate calls cut at once. Blur, double vision and
/// the glasses effect are rendering only and are just kept as state.
/// </summary>
public class CameraController : MonoBehaviour
{
    [HideInInspector]
    public GameObject sceneCamEffect;

    private const float DEFAULT_DISTANCE = 2.6f;
    private const float DEFAULT_HEIGHT = 0.6f;
    private const float DEFAULT_LEADER_HEIGHT = 0.4f;
    private const float DEFAULT_MIN_DTP = 1.0f;
    private const float LOOK_HEIGHT = 0.3f;
    private const float FOV_DAMPING = 3.0f;
    private const float FACE_DISTANCE = 1.2f;
    private const float FACE_HEIGHT = 0.35f;

    private Camera _camera;
    private Transform _followTarget;
    private Transform _lookTarget;
    private Vector3 _lookOffset;

    private bool _isStarted;
    private bool _isFollow = true;
    private bool _isPause;
    private CamOwner _owner = CamOwner.WayPoint;

    // wanted values, from the last CameraInfo
    private float _distance = DEFAULT_DISTANCE;
    private float _height = DEFAULT_HEIGHT;
    private float _rotateAngle;
    private float _leaderHeight = DEFAULT_LEADER_HEIGHT;
    private float _minDTP = DEFAULT_MIN_DTP;
    private float _moveDamping = 2.0f;
    private float _rotationDamping = 3.0f;
    private float _distanceOverride = -1.0f;
    private float _resetTime = -1.0f;

    // current (damped) values
    private float _curDistance = DEFAULT_DISTANCE;
    private float _curHeight;
    private float _curYaw;
    private bool _hasPose;

    private float _defaultFov = 60.0f;
    private float _targetFov = 60.0f;

    private Vector2 _shakeAmount;
    private Vector3 _shakeOffset;
    private float _shakeStartTime;
    private float _shakeEndTime;

    private bool _isFacePos;
    private float _faceSpeed;
    private Vector3 _faceDir;
    private bool _isShowLevelStartPos;

    private bool _isGaussBlur;
    private float _doubleVision = 1.0f;
    private bool _isFinishCamEffect;
    private float _glassesShowTime = -1.0f;
    private float _glassesHideTime = -1.0f;

    void Awake()
    {
        _camera = GetComponent<Camera>();
        if (_camera == null) {
            _camera = Camera.main;
        }
        if (_camera != null) {
            _defaultFov = _camera.fieldOfView;
        }
        _targetFov = _defaultFov;
    }

    /// <summary>
    /// Called when the race scene is built; from then on the camera moves, starting at its wanted
    /// place.
    /// </summary>
    public void DoStart()
    {
        _isStarted = true;
        SnapToWanted();
    }

    public void SetTarget(Transform followTarget, Transform lookTarget, Vector3 lookOffset)
    {
        _followTarget = followTarget;
        _lookTarget = lookTarget;
        _lookOffset = lookOffset;
    }

    public void StartFollow()
    {
        _isFollow = true;
    }

    /// <summary>
    /// The camera stays where it is until a follow or a scripted view starts again.
    /// </summary>
    public void EndFollow()
    {
        _isFollow = false;
    }

    public void PauseUpdate()
    {
        _isPause = true;
    }

    public void ResumeUpdate()
    {
        _isPause = false;
        _glassesShowTime = -1.0f;
        _glassesHideTime = -1.0f;
    }

    #region Adjust

    /// <summary>
    /// Applies a camera preset. Waypoint, curve and fixed-flight views do not replace a finish,
    /// lookback or boss view, and a waypoint camera with no values changes nothing. A duration
    /// above 0 resets the camera after that many seconds.
    /// </summary>
    public void AdjustCamera(CameraInfo camInfo)
    {
        if (camInfo == null) {
            return;
        }
        bool isPathOwner = camInfo.camOwner == CamOwner.WayPoint || camInfo.camOwner == CamOwner.Curve || camInfo.camOwner == CamOwner.FixedWP;
        if (isPathOwner && (_owner == CamOwner.FinishLine || _owner == CamOwner.Lookback || _owner == CamOwner.BossAttack)) {
            return;
        }
        if (camInfo.camOwner == CamOwner.WayPoint && !camInfo.HasValue() && camInfo.minDTP == -1 && camInfo.leaderHeight == -1) {
            return;
        }
        _owner = camInfo.camOwner;
        _distance = camInfo.distance != -1 ? camInfo.distance : DEFAULT_DISTANCE;
        _height = camInfo.height != -1 ? camInfo.height : DEFAULT_HEIGHT;
        _rotateAngle = camInfo.rotateAngle != -1 ? camInfo.rotateAngle : 0;
        _leaderHeight = camInfo.leaderHeight != -1 ? camInfo.leaderHeight : DEFAULT_LEADER_HEIGHT;
        _minDTP = camInfo.minDTP != -1 ? camInfo.minDTP : DEFAULT_MIN_DTP;
        _moveDamping = camInfo.moveDamping > 0 ? camInfo.moveDamping : 2.0f;
        _rotationDamping = camInfo.rotationDamping > 0 ? camInfo.rotationDamping : 3.0f;
        _resetTime = camInfo.duration > 0 ? Time.time + camInfo.duration : -1.0f;
        _isShowLevelStartPos = false;
    }

    public void AdjustCameraImmediate(CameraInfo camInfo)
    {
        AdjustCamera(camInfo);
        SnapToWanted();
    }

    /// <summary>
    /// Back to the default view after delay seconds (at once for 0), damped.
    /// </summary>
    public void ResetCamera(float delay)
    {
        if (delay > 0) {
            _resetTime = Time.time + delay;
            return;
        }
        _resetTime = -1.0f;
        _owner = CamOwner.WayPoint;
        _distance = DEFAULT_DISTANCE;
        _height = DEFAULT_HEIGHT;
        _rotateAngle = 0;
        _leaderHeight = DEFAULT_LEADER_HEIGHT;
        _minDTP = DEFAULT_MIN_DTP;
        _moveDamping = 2.0f;
        _rotationDamping = 3.0f;
        _isShowLevelStartPos = false;
    }

    public void ResetCameraImmediate()
    {
        ResetCamera(0);
        SnapToWanted();
    }

    /// <summary>
    /// Looks back at the racers behind (held while the lookback button is down).
    /// </summary>
    public void AdjustLookback()
    {
        CameraInfo camInfo = new CameraInfo();
        camInfo.DefaultLookback();
        AdjustCameraImmediate(camInfo);
    }

    /// <summary>
    /// Start-line views of the countdown: a low side view on 3 and 2, the view from behind on 1, and
    /// on 0 the camera eases back to the race view.
    /// </summary>
    public void AdjustStartPos(int countDown)
    {
        if (countDown < 0) {
            return;
        }
        _isFacePos = false;
        _isFollow = true;
        if (countDown == 0) {
            ResetCamera(0);
            return;
        }
        CameraInfo camInfo = new CameraInfo();
        if (countDown >= 2) {
            camInfo.DefaultStartLine2();
        }
        else {
            camInfo.DefaultStartLine1();
        }
        AdjustCameraImmediate(camInfo);
    }

    /// <summary>
    /// The show level's opening view from the side; StopShowLevelStartPos eases back.
    /// </summary>
    public void AdjustShowLevelStartPos()
    {
        CameraInfo camInfo = new CameraInfo();
        camInfo.DefaultSceneShow();
        camInfo.camOwner = CamOwner.StartLine;
        AdjustCameraImmediate(camInfo);
        _isShowLevelStartPos = true;
    }

    public void StopShowLevelStartPos()
    {
        if (_isShowLevelStartPos) {
            _isShowLevelStartPos = false;
            ResetCamera(0);
        }
    }

    /// <summary>
    /// While the racers walk to the start line the camera faces the player from in front and backs
    /// away at their walking speed. StopFacePos hands back to following.
    /// </summary>
    public void AdjustFacePos(bool isImmediate, float speed)
    {
        Transform target = _lookTarget != null ? _lookTarget : _followTarget;
        if (target == null) {
            return;
        }
        _isFacePos = true;
        _isFollow = false;
        _faceSpeed = speed;
        _faceDir = target.forward;
        _faceDir.y = 0;
        _faceDir = _faceDir.sqrMagnitude > 0 ? _faceDir.normalized : Vector3.forward;
        if (isImmediate) {
            _shakeOffset = Vector3.zero;
            transform.position = target.position + _faceDir * FACE_DISTANCE + Vector3.up * FACE_HEIGHT;
            transform.LookAt(target.position + Vector3.up * LOOK_HEIGHT);
        }
    }

    public void StopFacePos()
    {
        if (_isFacePos) {
            _isFacePos = false;
            _isFollow = true;
            ResetCamera(0);
        }
    }

    public void ChangeDistance(float distance)
    {
        _distanceOverride = distance;
    }

    public void ResetDistance()
    {
        _distanceOverride = -1.0f;
    }

    public void ChangeFov(float fov)
    {
        _targetFov = fov;
    }

    public void ResetFov()
    {
        _targetFov = _defaultFov;
    }

    /// <summary>
    /// Shakes by up to amount (x sideways, y up) for duration seconds, fading out; 0 gives a short
    /// bump.
    /// </summary>
    public void ShakeCam(Vector2 amount, float duration)
    {
        _shakeAmount = amount;
        _shakeStartTime = Time.time;
        _shakeEndTime = Time.time + Mathf.Max(duration, 0.2f);
    }

    #endregion

    #region Effects

    /// <summary>
    /// Cracked-glasses overlay after delay seconds, for duration seconds (below 0: until the camera
    /// resumes).
    /// </summary>
    public void ShowGlassesEffect(float delay, float duration)
    {
        _glassesShowTime = Time.time + delay;
        _glassesHideTime = duration < 0 ? float.MaxValue : _glassesShowTime + duration;
    }

    public void ActiveGaussBlur()
    {
        _isGaussBlur = true;
    }

    public void ResetGaussBlur()
    {
        _isGaussBlur = false;
    }

    public void ChangeDoubleVision(float value)
    {
        _doubleVision = value;
    }

    public void ShowFinishCamEffect()
    {
        _isFinishCamEffect = true;
        if (sceneCamEffect != null) {
            sceneCamEffect.SetActive(true);
        }
    }

    #endregion

    void LateUpdate()
    {
        if (!_isStarted) {
            return;
        }
        // Last frame's shake is taken off first, so shaking never moves the camera for good.
        transform.position -= _shakeOffset;
        _shakeOffset = Vector3.zero;
        if (!_isPause) {
            float dt = Time.deltaTime;
            if (_resetTime > 0 && Time.time >= _resetTime) {
                ResetCamera(0);
            }
            if (_camera != null) {
                _camera.fieldOfView = Mathf.Lerp(_camera.fieldOfView, _targetFov, Mathf.Min(1, FOV_DAMPING * dt));
            }
            if (_isFacePos) {
                UpdateFacePos(dt);
            }
            else if (_isFollow) {
                UpdateFollow(dt, false);
            }
        }
        ApplyShake();
    }

    private void UpdateFacePos(float dt)
    {
        Transform target = _lookTarget != null ? _lookTarget : _followTarget;
        if (target == null) {
            return;
        }
        transform.position += _faceDir * _faceSpeed * dt;
        transform.LookAt(target.position + Vector3.up * LOOK_HEIGHT);
    }

    private void SnapToWanted()
    {
        if (_isStarted) {
            _shakeOffset = Vector3.zero;
            UpdateFollow(0, true);
        }
    }

    /// <summary>
    /// Places the camera behind the follow target's heading turned by rotateAngle, damped unless
    /// isSnap, kept at least minDTP from the look target, looking at it.
    /// </summary>
    private void UpdateFollow(float dt, bool isSnap)
    {
        Transform pivotTrans = _followTarget != null ? _followTarget : _lookTarget;
        if (pivotTrans == null) {
            return;
        }
        Vector3 pivot = pivotTrans.position + Vector3.up * _leaderHeight;
        float wantedYaw = pivotTrans.eulerAngles.y + _rotateAngle;
        float wantedDistance = _distanceOverride > 0 ? _distanceOverride : _distance;
        float wantedHeight = pivot.y + _height;
        if (isSnap || !_hasPose) {
            _curYaw = wantedYaw;
            _curDistance = wantedDistance;
            _curHeight = wantedHeight;
            _hasPose = true;
        }
        else {
            _curYaw = Mathf.LerpAngle(_curYaw, wantedYaw, Mathf.Min(1, _rotationDamping * dt));
            _curDistance = Mathf.Lerp(_curDistance, wantedDistance, Mathf.Min(1, _moveDamping * dt));
            _curHeight = Mathf.Lerp(_curHeight, wantedHeight, Mathf.Min(1, _moveDamping * dt));
        }
        Vector3 back = Quaternion.Euler(0, _curYaw, 0) * -Vector3.forward;
        Vector3 pos = pivot + back * _curDistance;
        pos.y = _curHeight;

        Vector3 lookPoint = pivot;
        if (_lookTarget != null) {
            lookPoint = _lookTarget.position + _lookOffset + Vector3.up * LOOK_HEIGHT;
            if (_minDTP > 0) {
                Vector3 away = pos - _lookTarget.position;
                away.y = 0;
                float dist = away.magnitude;
                if (dist < _minDTP) {
                    Vector3 dir = dist > 0.0001f ? away / dist : back;
                    Vector3 pushed = _lookTarget.position + dir * _minDTP;
                    pos.x = pushed.x;
                    pos.z = pushed.z;
                }
            }
        }
        transform.position = pos;
        if ((lookPoint - pos).sqrMagnitude > 0.000001f) {
            transform.LookAt(lookPoint);
        }
    }

    private void ApplyShake()
    {
        if (Time.time >= _shakeEndTime) {
            return;
        }
        float fade = 1.0f - (Time.time - _shakeStartTime) / Mathf.Max(_shakeEndTime - _shakeStartTime, 0.0001f);
        float x = Random.Range(-1.0f, 1.0f) * _shakeAmount.x * fade;
        float y = Random.Range(-1.0f, 1.0f) * _shakeAmount.y * fade;
        _shakeOffset = transform.right * x + transform.up * y;
        transform.position += _shakeOffset;
    }
}
