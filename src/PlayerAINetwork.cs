using UnityEngine;

/// <summary>
/// Drives a PVP rival from the messages PVPNetwork receives. DoPVPAct applies a synced action through
/// PlayerInput's Do* methods and the controller; DoPVPUpdate takes the rival's position, heading,
/// speed and animation states, and Update moves the racer there smoothly (its own motor is off),
/// carrying it on along its last velocity between messages. Its SplineInput keeps counting the
/// waypoints it passes.
/// </summary>
public class PlayerAINetwork : MonoBehaviour
{
    private const float POSITION_DAMPING = 10.0f;
    private const float ROTATION_DAMPING = 10.0f;
    private const float MAX_EXTRAPOLATE_TIME = 0.5f;
    private const float SNAP_DISTANCE = 5.0f;

    private PlayerController _playerController;
    private PlayerInput _playerInput;

    private bool _hasUpdate;
    private Vector3 _syncPos;
    private Quaternion _syncRot = Quaternion.identity;
    private Vector3 _syncVelocity;
    private float _syncTime;

    void Awake()
    {
        _playerController = GetComponent<PlayerController>();
        _playerInput = GetComponent<PlayerInput>();
    }

    /// <summary>
    /// An action the rival did (sent the moment it happened).
    /// </summary>
    public void DoPVPAct(PlayerActionInfo actionInfo)
    {
        RacePlayerInfo racePlayerInfo = _playerController.racePlayerInfo;
        SyncProgress(actionInfo);
        switch ((PlayerActType)actionInfo.actType) {
            case PlayerActType.BtnStartDown:
                _playerInput.DoBtnStartDown();
                break;
            case PlayerActType.BtnJumpDown:
                _playerInput.DoBtnJumpDown();
                break;
            case PlayerActType.BtnJumpUp:
                _playerInput.DoBtnJumpUp();
                break;
            case PlayerActType.BtnLeftDown:
                _playerInput.DoBtnLeftDown();
                break;
            case PlayerActType.BtnLeftUp:
                _playerInput.DoBtnLeftUp((QTEResult)actionInfo.qteResult);
                break;
            case PlayerActType.BtnRightDown:
                _playerInput.DoBtnRightDown();
                break;
            case PlayerActType.BtnRightUp:
                _playerInput.DoBtnRightUp((QTEResult)actionInfo.qteResult);
                break;
            case PlayerActType.NitroStart:
                _playerController.StartNitro();
                break;
            case PlayerActType.NitroEnd:
                _playerController.EndNitro();
                break;
            case PlayerActType.MarioStart:
                _playerController.PlayerMarioBegin();
                break;
            case PlayerActType.MarioEnd:
                _playerController.PlayerMarioEnd();
                break;
            case PlayerActType.PVPFinish:
            case PlayerActType.PVPDead:
                if (!racePlayerInfo.isFinish) {
                    _playerController.FinishPvp();
                }
                break;
        }
    }

    /// <summary>
    /// The rival's sampled state: where it is, where it is heading, how fast, and the animation
    /// states of the sampled frames (the last one is shown).
    /// </summary>
    public void DoPVPUpdate(PlayerActionInfo actionInfo)
    {
        SyncProgress(actionInfo);
        _syncPos = actionInfo.pos;
        _syncRot = actionInfo.rot;
        _syncVelocity = actionInfo.curVelocity;
        _syncTime = Time.time;
        if (!_hasUpdate || (transform.position - _syncPos).magnitude > SNAP_DISTANCE) {
            transform.position = _syncPos;
            transform.rotation = _syncRot;
        }
        _hasUpdate = true;

        int frameCount = Mathf.Min(actionInfo.frameCount, actionInfo.playerStateList.Count);
        if (frameCount <= 0) {
            return;
        }
        int last = frameCount - 1;
        PlayerState state = actionInfo.playerStateList[last];
        _playerController.playerState = state;
        _playerController.racePlayerInfo.playerState = state;
        Animator animator = _playerController.playerAnimator;
        if (animator == null) {
            return;
        }
        animator.SetInteger(DalsarexConstant.ANIMATOR_PARAM_PLAYER_STATE, (int)state);
        if (last < actionInfo.animatorSpeedList.Count) {
            animator.speed = actionInfo.animatorSpeedList[last];
        }
        if (actionInfo.animatorParamArr != null && last < actionInfo.animatorParamArr.Length) {
            AnimatorParamInfo param = actionInfo.animatorParamArr[last];
            animator.SetInteger(DalsarexConstant.ANIMATOR_PARAM_CLIMB_STATE, param.ClimbState);
            animator.SetBool(DalsarexConstant.ANIMATOR_PARAM_IS_THROW, param.IsThrow);
            animator.SetBool(DalsarexConstant.ANIMATOR_PARAM_IS_JUMP_2ND_END, param.IsJump2ndEnd);
            animator.SetBool(DalsarexConstant.ANIMATOR_PARAM_IS_COOL1, param.IsCool1);
            animator.SetBool(DalsarexConstant.ANIMATOR_PARAM_IS_COOL2, param.IsCool2);
            animator.SetBool(DalsarexConstant.ANIMATOR_PARAM_IS_START_CURVE, param.IsStartCurve);
            animator.SetBool(DalsarexConstant.ANIMATOR_PARAM_IS_JUMP_FALL, param.IsJumpFall);
            animator.SetBool(DalsarexConstant.ANIMATOR_PARAM_IS_EMOTION, param.IsEmotion);
            animator.SetBool(DalsarexConstant.ANIMATOR_PARAM_IS_HIT03, param.IsHit03);
        }
    }

    /// <summary>
    /// Distance and lap come from the rival; its waypoint index is counted here as it moves.
    /// </summary>
    private void SyncProgress(PlayerActionInfo actionInfo)
    {
        RacePlayerInfo racePlayerInfo = _playerController.racePlayerInfo;
        racePlayerInfo.distance.SetValue(actionInfo.distance);
        if (actionInfo.curLoop > racePlayerInfo.curLoop) {
            racePlayerInfo.curLoop = actionInfo.curLoop;
        }
    }

    void Update()
    {
        if (!_hasUpdate || _playerController == null || !_playerController.isPlayerNetwork) {
            return;
        }
        float dt = Time.deltaTime;
        float elapsed = Mathf.Min(Time.time - _syncTime, MAX_EXTRAPOLATE_TIME);
        Vector3 wantedPos = _syncPos + _syncVelocity * elapsed;
        transform.position = Vector3.Lerp(transform.position, wantedPos, Mathf.Min(1, POSITION_DAMPING * dt));
        transform.rotation = Quaternion.Slerp(transform.rotation, _syncRot, Mathf.Min(1, ROTATION_DAMPING * dt));
    }
}
