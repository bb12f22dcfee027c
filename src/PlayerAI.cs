using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Drives a computer racer by replaying a recorded run (racePlayerInfo.playerReplay, the
/// PlayerReplay format) through PlayerInput's Do* methods: the start press after its recorded
/// reaction time, and the other acts when the racer has run as far as the recorder had. Curve acts
/// are kept for the next curve: StartCurveQTE presses and EndCurveQTE releases with the recorded
/// grade, or with a made-up one when the replay has none. Does nothing for the player's own racer
/// and for network racers, and acts only while RaceScene.isDoingAI().
/// </summary>
public class PlayerAI : MonoBehaviour
{
    private const float DEFAULT_START_REACTION = 0.3f;
    private const float CURVE_PRESS_DELAY = 0.1f;
    private const float CURVE_ACT_KEEP_DISTANCE = 20.0f;   // a curve act further behind than this is dropped

    private PlayerController _playerController;
    private PlayerInput _playerInput;
    private PlayerReplay _playerReplay;
    private bool _isInit;
    private bool _isStartPressed;

    private List<PlayerActionInfo> _curveActList = new List<PlayerActionInfo>();
    private bool _isCurveQTE;
    private bool _isCurvePressed;
    private bool _isCurveReleased;
    private float _curvePressTime;
    private float _curveReleaseTime;
    private QTEResult _curveResult;

    void Start()
    {
        _playerController = GetComponent<PlayerController>();
        _playerInput = GetComponent<PlayerInput>();
        _playerReplay = GetComponent<PlayerReplay>();
        if (_playerController == null || _playerController.isPlayer) {
            enabled = false;
        }
    }

    private void InitReplay()
    {
        _isInit = true;
        RacePlayerInfo racePlayerInfo = _playerController.racePlayerInfo;
        if (_playerReplay != null && racePlayerInfo != null && !string.IsNullOrEmpty(racePlayerInfo.playerReplay)) {
            _playerReplay.InitWithStr(racePlayerInfo.playerReplay);
        }
    }

    void Update()
    {
        if (_playerController == null || _playerController.isPlayer || _playerController.isPlayerNetwork || _playerController.isPVPOpp) {
            return;
        }
        RacePlayerInfo racePlayerInfo = _playerController.racePlayerInfo;
        RaceScene raceScene = RaceScene.getInstance();
        if (racePlayerInfo == null || raceScene == null || RaceManager.getInstance().isPause) {
            return;
        }
        if (!_isInit) {
            InitReplay();
        }
        if (racePlayerInfo.isFinish || !raceScene.isDoingAI()) {
            return;
        }
        if (!racePlayerInfo.isStart) {
            UpdateStart(raceScene.raceInfo);
            return;
        }
        UpdateReplay(racePlayerInfo);
        UpdateCurve();
    }

    /// <summary>
    /// Presses start once the race has run for the recorded reaction time.
    /// </summary>
    private void UpdateStart(RaceInfo raceInfo)
    {
        if (_isStartPressed) {
            return;
        }
        float reaction = DEFAULT_START_REACTION;
        PlayerActionInfo act = _playerReplay != null ? _playerReplay.GetCurrentActInfo() : null;
        if (act != null && act.actType == (int)PlayerActType.BtnStartDown) {
            reaction = act.actTime;
        }
        float startTime = raceInfo.raceState == RaceState.Racing ? raceInfo.startTime : 0;
        if (Time.time - startTime < reaction) {
            return;
        }
        if (act != null && act.actType == (int)PlayerActType.BtnStartDown) {
            _playerReplay.FinsihActInfo(act);
        }
        _isStartPressed = true;
        _playerInput.DoBtnStartDown();
    }

    private void UpdateReplay(RacePlayerInfo racePlayerInfo)
    {
        if (_playerReplay == null) {
            return;
        }
        float distance = racePlayerInfo.distance.GetValue();
        // One act a frame: a release recorded at its press's distance comes a frame later, once the racer has read
        // the press.
        PlayerActionInfo act = _playerReplay.GetCurrentActInfo();
        if (act != null && act.distance <= distance) {
            _playerReplay.FinsihActInfo(act);
            DoAct(act);
        }
        // Curve acts nobody used within a curve are dropped once the racer is well past them.
        while (_curveActList.Count > 0 && !_isCurveQTE && _curveActList[0].distance < distance - CURVE_ACT_KEEP_DISTANCE) {
            _curveActList.RemoveAt(0);
        }
    }

    private void DoAct(PlayerActionInfo act)
    {
        switch ((PlayerActType)act.actType) {
            case PlayerActType.BtnStartDown:
                break;
            case PlayerActType.BtnItemDown:
                _playerInput.DoBtnItemDown();
                break;
            case PlayerActType.BtnJumpDown:
                _playerInput.DoBtnJumpDown();
                break;
            case PlayerActType.BtnJumpUp:
                _playerInput.DoBtnJumpUp();
                break;
            case PlayerActType.BtnLeftDown:
            case PlayerActType.BtnLeftUp:
            case PlayerActType.BtnRightDown:
            case PlayerActType.BtnRightUp:
                _curveActList.Add(act);
                break;
            case PlayerActType.NitroStart:
                _playerInput.DoBtnNitroDown();
                break;
            case PlayerActType.NitroEnd:
                _playerInput.DoBtnNitroUp();
                break;
        }
    }

    #region Curve

    /// <summary>
    /// The racer reached a curve QTE: it will press shortly and release after the recorded hold time
    /// with the recorded grade (or a random hold and grade).
    /// </summary>
    public void StartCurveQTE()
    {
        _isCurveQTE = true;
        _isCurvePressed = false;
        _isCurveReleased = false;
        float holdTime = Random.Range(0.4f, 1.2f);
        _curveResult = RandomCurveResult();
        PlayerActionInfo downAct = TakeCurveAct(PlayerActType.BtnLeftDown, PlayerActType.BtnRightDown);
        PlayerActionInfo upAct = TakeCurveAct(PlayerActType.BtnLeftUp, PlayerActType.BtnRightUp);
        if (upAct != null) {
            if (upAct.qteResult != (int)QTEResult.None) {
                _curveResult = (QTEResult)upAct.qteResult;
            }
            if (downAct != null) {
                holdTime = upAct.actTime - downAct.actTime;
            }
        }
        holdTime = Mathf.Clamp(holdTime, 0.1f, DalsarexConstant.DURATION_QTE_CURVE * 0.9f);
        _curvePressTime = Time.time + CURVE_PRESS_DELAY;
        _curveReleaseTime = _curvePressTime + holdTime;
    }

    /// <summary>
    /// The curve QTE is over: a press still held is released now.
    /// </summary>
    public void EndCurveQTE()
    {
        if (_isCurveQTE && _isCurvePressed && !_isCurveReleased) {
            ReleaseCurve();
        }
        _isCurveQTE = false;
    }

    private void UpdateCurve()
    {
        if (!_isCurveQTE) {
            return;
        }
        if (!_isCurvePressed && Time.time >= _curvePressTime) {
            _isCurvePressed = true;
            _playerInput.DoBtnLeftDown();
        }
        if (_isCurvePressed && !_isCurveReleased && Time.time >= _curveReleaseTime) {
            ReleaseCurve();
        }
    }

    private void ReleaseCurve()
    {
        _isCurveReleased = true;
        _playerInput.DoBtnLeftUp(_curveResult);
    }

    private PlayerActionInfo TakeCurveAct(PlayerActType leftType, PlayerActType rightType)
    {
        for (int i = 0; i < _curveActList.Count; i++) {
            PlayerActionInfo act = _curveActList[i];
            if (act.actType == (int)leftType || act.actType == (int)rightType) {
                _curveActList.RemoveAt(i);
                return act;
            }
        }
        return null;
    }

    private QTEResult RandomCurveResult()
    {
        int roll = Random.Range(0, 100);
        if (roll < 40) {
            return QTEResult.Perfect;
        }
        if (roll < 80) {
            return QTEResult.Good;
        }
        return QTEResult.Bad;
    }

    #endregion
}
