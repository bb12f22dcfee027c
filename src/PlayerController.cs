/*
 * Runs one racer during a race. Each frame, Update reads jump input, advances air-slide timers and
 * acceleration, and applies a pending target state once the animator is back in a running clip.
 * LateUpdate then applies motor speed buffs, settles queued obstacle results, adds the distance
 * moved and pulls the camera back while the racer is airborne. State changes go through
 * SetPlayerState, which picks the running style from motor speed and drives the animator, effects,
 * emotion and the nitro collider shape. Speed goes from racePlayerInfo.curSpeed through
 * SetMotorMaxSpeed into the CharacterMotor. Motor callbacks, buffs, shields, nitro, curve QTE and
 * obstacle events come in through the public and event methods.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using iLua;

public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// True for the locally controlled racer. Many branches use it to choose between the HUD and
    /// the nitro manager, and between camera-anchored and world-anchored sounds. Init overwrites it
    /// from racePlayerInfo.
    /// </summary>
    public bool isPlayer;
    /// <summary>
    /// Optional. When set, it receives every state that SetPlayerState actually applies.
    /// </summary>
    public PlayerSubController playerSubController;
    /// <summary>
    /// When true, SetPlayerState skips writing the state parameter to the animator. Init4PVP sets
    /// it for an opponent that has no replay string.
    /// </summary>
    public bool isPlayerNetwork;
    /// <summary>
    /// Init sets this when the race type is ShowLevel. It switches Start to talk bubbles and
    /// changes how FlyToCam, BackToRaceCoroutine and PlayerStopRunReal behave.
    /// </summary>
    public bool isShowLevel;
    /// <summary>
    /// Set by Init4PVP for a replay-less opponent. Once the race has started, SetPlayerState does
    /// nothing for such a racer, and several actions skip their animator or AI calls.
    /// </summary>
    public bool isPVPOpp;

    [HideInInspector]
    public PlayerState playerState { get; set; }
    private CharacterMotor _motor;
    private CharacterController _controllerComponent;
    private CapsuleCollider _capsuleCollider;

    /// <summary>
    /// Time.time when the jump button was released during an air slide; zero means no release is
    /// recorded. OnLand compares it with airSlideDashDiffTime to decide on an air-slide dash. QTE
    /// and nitro push it five seconds into the past so that the check sees an old release.
    /// </summary>
    private float _airSlideUpTime;
    /// <summary>
    /// Distance to ground at that release. PlayerAirSlide only runs its fall check while both this
    /// and _airSlideUpTime are non-zero.
    /// </summary>
    private float _airSlideUpDTG;
    /// <summary>
    /// Start time of a running air-slide dash. CheckPlayerAirSlideDash ends the dash after
    /// airSlideDashDuration and sets this back to zero.
    /// </summary>
    private float _airSlideDashTime;

    private Transform _playerModel;
    [HideInInspector]
    public Animator playerAnimator;
    private AnimatorOverrideController _overrideController;

    private SplineInput _splineInput;
    private PlayerInput _playerInput;
    private PlayerReplay _playerReplay;
    private PlayerAI _playerAI;
    private PlayerEmotion _playerEmotion;

    /// <summary>
    /// One fifth of the default controller height, set in Start. A wall contact higher than this in
    /// local space, or any side contact, can stop the racer in OnControllerColliderHit.
    /// </summary>
    private float _lowHitPoint;

    private PlayerMagnet _playerMagnet;
    private PlayerBuffController _playerBuffController;
    private PlayerSkillController _playerSkillController;
    private PlayerEffectController _playerEffectController;

    /// <summary>
    /// Model objects whose materials are swapped. Index i matches _modelOldMatArr[i], so the array
    /// order must not change after Awake.
    /// </summary>
    public GameObject[] modelGoArr;
    public GameObject packGo;
    private Transform _neParent;
    /// <summary>
    /// Stays null when no nitro equipment prefab is loaded. Every use is guarded by a null check.
    /// </summary>
    private NitroEquipmentController _neController;
    public GameObject shadowProjectorGo;
    public Transform headTrans;
    /// <summary>
    /// The shadow projector is enlarged for the big Mario form. Its original far clip and size are
    /// saved in the two fields below and restored in PlayerMarioEnd.
    /// </summary>
    private Projector _shadowProjector;
    private float _oldProjectorValue1;
    private float _oldProjectorValue2;

    /// <summary>
    /// Copies of each model's materials taken in Awake. ResetMat assigns them back to undo the
    /// transparent or skill shader swaps.
    /// </summary>
    private Material[][] _modelOldMatArr;
    private Shader _transparentShader;
    private Shader _skillShader;
    private int _curMatType; //0: old 1: transparent 2: skill
    /// <summary>
    /// Remembers that the skill shader was active. Shield end and distance reset then return to it
    /// instead of the original materials.
    /// </summary>
    private bool _inSkillMat;
    /// <summary>
    /// Cap applied in SetMotorMaxSpeed before the extra-percent multiplier. For example, a request
    /// of 20 with extraPercentMotorSpeed 0.1 gives 15 × 1.1 = 16.5.
    /// </summary>
    public float maxMotorSpeedPerSec = 15.0f;

    [HideInInspector]
    public RacePlayerInfo racePlayerInfo;
    /// <summary>
    /// Scratch list for PlayerPassObstacle. It collects keys while that method loops and is cleared
    /// at the end, so entries are removed only after iteration.
    /// </summary>
    private List<string> tempList = new List<string>();

    /// <summary>
    /// Time.time of the last SetPlayerState call that asked for any running state. It is written
    /// even when the request is then dropped.
    /// </summary>
    [HideInInspector]
    public float runningStateTime;
    /// <summary>
    /// Mirrors _motor.isFixedFollowWP. StartFollowY sets it and EndFollowY clears it. While it is
    /// set, CalcJumpSpeed's condition is false.
    /// </summary>
    [HideInInspector]
    public bool isFixedFollowWP;
    /// <summary>
    /// Non-zero while the camera leader is offset for a board. PlayerOffBoard resets it when the
    /// racer drops below it or the leader reaches it.
    /// </summary>
    [HideInInspector]
    public float boardHeight;
    /// <summary>
    /// Set by PlayerOffBoard when the racer leaves a board, and cleared on the next landing in
    /// OnLand.
    /// </summary>
    [HideInInspector]
    public bool isOffBoard;

    /// <summary>
    /// Gates PlayerAccelerate. It is cleared during the curve UI, platform respawn, fly-to-camera
    /// and boss inverted fly, and restored when each of these ends.
    /// </summary>
    private bool _isAccelerate;
    private bool _isCurveUI;
    private bool _isCurve;
    private bool _hasCurveResult;
    /// <summary>
    /// While true, no new air slide starts, any slide is forced off and the dash window stays
    /// disarmed. CancelOtherState and ShowCurveQTEUI set it; HideCurveQTEUI and PlayerRespawn clear
    /// it.
    /// </summary>
    private bool _isQTE;
    /// <summary>
    /// True between StartNitro and EndNitro. Many state changes skip Running while it is set so the
    /// nitro pose continues.
    /// </summary>
    private bool _isNitro;
    private bool _isHitProtect;
    /// <summary>
    /// Time.time when a HitProtect shield began. Update turns the model transparent 0.6 s later and
    /// resets this to zero so that happens once.
    /// </summary>
    private float _hitProtectTime;
    /// <summary>
    /// Set only while a RabbitSkill2 shield is up. IsGod also reports true after the race finishes.
    /// </summary>
    private bool _isGod;
    /// <summary>
    /// Set when the racer is put back on the track. The next OnLand clears it and restores
    /// startSpeedPerSec.
    /// </summary>
    private bool _isRespawnFall;

    /// <summary>
    /// Pending state, or None. ChangeRunStateToTargetState applies it only when the racer is in a
    /// running state and the animator is playing a running clip, so it waits for the current action
    /// to end.
    /// </summary>
    private PlayerState _targetPlayerState;
    private int _curveQTECount; //成功QTE的次数
    /// <summary>
    /// Curve data for the current curve. DoCurveQTEBase does nothing while it is null.
    /// </summary>
    private CurveInfo _curveInfo;
    /// <summary>
    /// True while the camera is pulled back for a high jump or a fly-to-camera. OnLand stamps
    /// _landTime, and LateUpdate then restores the camera.
    /// </summary>
    private bool _isOutOfScreen;
    private float _landTime;
    /// <summary>
    /// When set, OnLand returns right after the Mario landing effects and skips its race-state
    /// handling.
    /// </summary>
    private bool _isMarioEndInRespawnCountDown;
  
    /// <summary>
    /// Waypoint from the last non-null ShowCurveQTEUI call. StartCurveQTE and CancelOtherState
    /// re-show the UI with null, which falls back to it.
    /// </summary>
    private AIWaypoint _lastCurveUIWP;

    /// <summary>
    /// Set when the race ends during a climb. The first landing after the finish zeroes the move
    /// direction and clears it.
    /// </summary>
    private bool _isClimbingEndless;
    private bool _isAlwaysShowHeadMark;
    /// <summary>
    /// Set when the Mario form ends, which lifts the racer. It keeps OnFall from switching to
    /// Falling until the next landing clears it.
    /// </summary>
    private bool _isMarioFall;
    /// <summary>
    /// Nitro animation state chosen in Start from the equipment act type. StartNitro enters it.
    /// </summary>
    private PlayerState _nitroCoreState;
    /// <summary>
    /// Set for the single-player drop-in in DoReadyShow. ReadyShowCoroutine polls it, and OnLand
    /// clears it on touchdown.
    /// </summary>
    private bool _isSceneShowFall;

    //修正兔子攻击的 以便和障碍物相遇
    private bool _isChangedCapsule;
    /// <summary>
    /// These three values are read from the CharacterController in Start. SetPlayerState writes
    /// them back to the model's CapsuleCollider when leaving a nitro state.
    /// </summary>
    private Vector3 _defaultCapsuleCenter;
    private float _defaultCapsuleRadius;
    private float _defaultCapsuleHeight;
    /// <summary>
    /// Collider shape used during nitro, filled by InitNitroCapsule. A radius of -1 means the
    /// collider is left unchanged.
    /// </summary>
    private Vector3 _nitroCapsuleCenter;
    private float _nitroCapsuleRadius; //-1为不修正
    private float _nitroCapsuleHeight;
    private int _nitroCapsuleDirction;
    /// <summary>
    /// Talk bubble created only in show levels. SetShowDeadNoLoop depends on it being set.
    /// </summary>
    private UIBubbleFollow _uiBubble;
    /// <summary>
    /// Pose saved by FlyToCam in show levels and restored by BackToRace.
    /// </summary>
    private Vector3 _oldFly2CamPos;
    private Quaternion _oldFly2CamRotation;
    /// <summary>
    /// Caches child and sibling components. Snapshots every model material so that shader swaps can
    /// be undone. Turns the projector shadow on only for the Simple shadow setting.
    /// </summary>
    void Awake()
    {
        // The model child carries the CapsuleCollider, the Animator and the bone parent for nitro
        // equipment. The shield and Mario code resize or hide this model.
        _playerModel = transform.FindChild("PlayerModel");
        _playerModel.tag = DalsarexConstant.TAG_RACE_PLAYER_MODEL;
        _capsuleCollider = _playerModel.GetComponent<CapsuleCollider>();
        _neParent = _playerModel.FindChild("Bip001");
        _playerBuffController = GetComponent<PlayerBuffController>();
        _playerSkillController = GetComponent<PlayerSkillController>();
        _playerEffectController = GetComponent<PlayerEffectController>();
        playerAnimator = _playerModel.GetComponent<Animator>();
        _shadowProjector = shadowProjectorGo.GetComponent<Projector>();
        _playerMagnet = transform.FindChild("PlayerMagnet").GetComponent<PlayerMagnet>();
        // The magnet stays inactive until PlayerMagnetBegin turns it on.
        _playerMagnet.gameObject.SetActive(false);
        _splineInput = GetComponent<SplineInput>();
        _playerInput = GetComponent<PlayerInput>();
        _playerReplay = GetComponent<PlayerReplay>();
        _playerAI = GetComponent<PlayerAI>();
        _playerEmotion = GetComponent<PlayerEmotion>();
        _targetPlayerState = PlayerState.None;

        // Reading renderer.materials gives each renderer its own instances. new Material then
        // makes a further copy, so later edits to the live materials do not reach the snapshot.
        _modelOldMatArr = new Material[modelGoArr.Length][];
        for (int i = 0; i < modelGoArr.Length; i++) {
            GameObject tempGo = modelGoArr[i];
            _modelOldMatArr[i] = new Material[tempGo.renderer.materials.Length];
            for (int j = 0; j < tempGo.renderer.materials.Length; j++) {
                Material oldMat = new Material(tempGo.renderer.materials[j]);
                _modelOldMatArr[i][j] = oldMat;
                // Only the first material of the first model gets the anisotropic filtering level
                // from the graphics settings.
                if (i == 0 && j == 0) {
                    oldMat.mainTexture.anisoLevel = GameManager.graphicSetting.anisoLevel;
                }
            }
            tempGo.renderer.receiveShadows = false;
        }
        // The transparent shader is looked up once. ChangeMatToTransparent reuses it.
        _transparentShader = Shader.Find("iShader/TDiffuse");
        _isAccelerate = true;
        _isQTE = false;
        _isNitro = false;
        _isCurve = false;
        _isCurveUI = false;
        isFixedFollowWP = false;
        // The projector shadow is the simple shadow. Any other setting hides it.
        if (GameManager.graphicSetting.shadowType == ShadowType.Simple) {
            if (shadowProjectorGo != null) {
                shadowProjectorGo.SetActive (true);
            }
        }
        else {
            if (shadowProjectorGo != null) {
                shadowProjectorGo.SetActive (false);
            }
        }
    }

    /// <summary>
    /// Runs after Init has supplied racePlayerInfo. It records the controller shape, loads nitro
    /// equipment, picks the nitro state and collider adjust, sets the opening state by race type,
    /// copies jump and gravity into the motor, and prepares the HUD, skill shader and show-level
    /// bubbles.
    /// </summary>
    void Start()
    {
        _motor = GetComponent<CharacterMotor>();
        _controllerComponent = GetComponent<CharacterController>();

        //记住初始值 以便后面设置回去
        _defaultCapsuleCenter = _controllerComponent.center;
        _defaultCapsuleHeight = _controllerComponent.height;
        _defaultCapsuleRadius = _controllerComponent.radius;
        // For example, a default height of 1.0 gives a low-hit threshold of 0.2.
        _lowHitPoint = _defaultCapsuleHeight / 5.0f;

        // The CutenessGrenade rabbit and racers without equipment get no equipment model. They use
        // NitroCore01 with an unchanged collider.
        if (racePlayerInfo.nitroEquipment != null && racePlayerInfo.rabbitBase.rabbitId != (int)RabbitId.CutenessGrenade) {
            Object oTarget = GameAssetManager.getInstance().LoadPrefab(racePlayerInfo.nitroEquipment.modelPath, true);
            GameObject neGo = Instantiate(oTarget) as GameObject;
            _neController = neGo.GetComponent<NitroEquipmentController>();
            _neController.Init(racePlayerInfo, this, _neParent);
            // Act type 1 selects NitroCore01 with capsuleAdjust1, and 2 selects NitroCore02 with
            // capsuleAdjust2. Any other value falls to NitroCore03 with capsuleAdjust3.
            if (racePlayerInfo.nitroEquipment.rabbitActType == 1) {
                _nitroCoreState = PlayerState.NitroCore01;
                InitNitroCapsule(racePlayerInfo.rabbitBase.capsuleAdjust1);
            }
            else if (racePlayerInfo.nitroEquipment.rabbitActType == 2) {
                _nitroCoreState = PlayerState.NitroCore02;
                InitNitroCapsule(racePlayerInfo.rabbitBase.capsuleAdjust2);
            }
            else {
                _nitroCoreState = PlayerState.NitroCore03;
                InitNitroCapsule(racePlayerInfo.rabbitBase.capsuleAdjust3);
            }
        }
        else {
            _nitroCoreState = PlayerState.NitroCore01;
            InitNitroCapsule(null);
        }
        _playerEffectController.InitEffect();

        // Show levels start straight in Running. Other races start in ReadyMove, which also sets
        // the rabbit's ready speed through SetPlayerState.
        switch (RaceManager.getInstance().raceInfo.raceType) {
            case RaceType.ShowLevel :
                if (isPlayer) {
                    _playerEmotion.SetDefaultEmotion((int)RabbitEmotion.TongXing);
                }
                SetPlayerState(PlayerState.Running);
                break;
            default :
                SetPlayerState(PlayerState.ReadyMove);
                break;
        }
        _motor.jumping.baseHeight = racePlayerInfo.jumpHeight;
        _motor.movement.gravity = racePlayerInfo.gravity;
        _motor.movement.airSlideGravity = racePlayerInfo.slideGravity;
        // The local racer shows HP and the score bonus, which is scoreFactor times the combo
        // multiplier, and turns off its network AI component.
        if (isPlayer) {
            UIRacePlayerController.Instance.InitHpBar(racePlayerInfo.curHp.GetValue(), racePlayerInfo.totalHp.GetValue());
            UIRacePlayerController.Instance.ShowScoreBonus(racePlayerInfo.scoreFactor.GetValue() * racePlayerInfo.curScoreComboBonusTimes.GetValue());
            GetComponent<PlayerAINetwork>().enabled = false;
        }
        bool hasShader;
        // The skill shader is looked up only when the skill setup reports it needs one.
        // ChangeMatToSkillShader relies on it.
        _playerSkillController.InitSkillInfo(racePlayerInfo, out hasShader);
        if (hasShader) {
            _skillShader = Shader.Find("Self-Illumin/GU/Diffuse");
        }
        racePlayerInfo.InitAudioClip();

        // In show levels, the local racer and the other racer each get a different bubble prefab,
        // offset and timing.
        if (isShowLevel) {
            if (isPlayer) {
                _uiBubble = UIRacePlayerController.Instance.ShowTalkBubble(DalsarexConstant.PREFAB_BUBBLE_2_Race);
                _uiBubble.SetTalk("Stop!");
                _uiBubble.StartFollow(transform, new Vector3(0, 0.7f, 0), new Vector2(-50, 0), 2.5f, false, 2.5f, 2.0f);
            } else {
                _uiBubble = UIRacePlayerController.Instance.ShowTalkBubble(DalsarexConstant.PREFAB_BUBBLE_1_Race);
                _uiBubble.SetTalk("好重啊！！！");
                _uiBubble.StartFollow(transform, new Vector3(0, 0.7f, 0), new Vector2(70, 0), 2.5f, true, 2.8f, 0.7f);
            }
        }
    }

    void Update()
    {
        // A paused race skips the whole frame, timers included.
        if (RaceManager.getInstance().isPause) {
            return;
        }
        RaceInfo raceInfo = RaceScene.getInstance().raceInfo;
        // Before the race, the local racer turns 10 degrees per second and the motor is pushed
        // along the new forward direction.
        if (raceInfo.raceState == RaceState.ReadyMove && isPlayer) {
            transform.Rotate(Vector3.up, 10.0f * Time.deltaTime);
            _motor.inputMoveDirection = transform.forward;
        }
        //比赛结束
        if (racePlayerInfo.isFinish) {
            PlayerOffBoard();
            ChangeRunStateToTargetState();
            return;
        }
        // Run time counts while the race is running, or while this racer has started and not
        // finished.
        if (raceInfo.raceState == RaceState.Racing || (racePlayerInfo.isStart && !racePlayerInfo.isFinish)) {
            racePlayerInfo.runTime.AddValue(Time.deltaTime);
            // HUD updates happen every other frame. Timed levels (levelMode 3), Ladder and PVP
            // show run time, and only timed Normal levels post the distance-to-end notification.
            if (isPlayer && (Time.frameCount % 2 == 0)) {
                if ((raceInfo.raceType == RaceType.Normal && raceInfo.dataLevel.levelMode == 3) || raceInfo.raceType == RaceType.Ladder || raceInfo.raceType == RaceType.PVP) {
                    UIRacePlayerController.Instance.UpdateRunTime(racePlayerInfo);
                }
                if (raceInfo.raceType == RaceType.Normal && raceInfo.dataLevel.levelMode == 3) {
                    //计算距离终点的距离
                    NotificationDelegateCenter.getInstance().PostNotification(CmdConstant.RACE_TARGET_PREFIX + (int)RaceTargetType.DisToEnd,
                        NotificationPool.GetInstance().GetNote((int)RaceTargetType.DisToEnd));
                }
            }
        }
        // This order lets PlayerAccelerate put the racer into a running state before
        // ChangeRunStateToTargetState checks for one. PlayerAnimationSpeed then scales the clip
        // for the state settled this frame.
        PlayerJump(); //跳
        PlayerAirSlide(); //滑翔
        PlayerAccelerate(); //加速
        CheckPlayerAirSlideDash();
        ChangeRunStateToTargetState();
        PlayerAnimationSpeed();
        // A notification fires for each extra full second of top speed. For example, a duration of
        // 2.3 with 1.1 last reported gives 1.2, which notifies and stores 2.3. SetMotorMaxSpeed
        // resets the duration when speed drops.
        if (racePlayerInfo.isTopSpeed) {
            racePlayerInfo.topSpeedDuration += Time.deltaTime;
            racePlayerInfo.totalTopSpeedDuration += Time.deltaTime;
            if (isPlayer && (racePlayerInfo.topSpeedDuration - racePlayerInfo.lastTopSpeedDuration.GetValue()) >= 1.0f) {
                NotificationDelegateCenter.getInstance().PostNotification(CmdConstant.RACE_TARGET_PREFIX + (int)RaceTargetType.MaxSpeeding,
                    NotificationPool.GetInstance().GetNote((int)RaceTargetType.MaxSpeeding));
                racePlayerInfo.lastTopSpeedDuration.SetValue(racePlayerInfo.topSpeedDuration);
            }
        }
        PlayerOffBoard();
        // 0.6 s after a HitProtect shield begins, the model turns transparent once.
        if (_hitProtectTime != 0.0f && Time.time - _hitProtectTime > 0.6f) {
            ChangeMatToTransparent();
            _hitProtectTime = 0;
        }
    }

    void LateUpdate()
    {
        if (RaceManager.getInstance().isPause) {
            return;
        }
        // Runs only between the start and the finish. Buff speeds are applied before this frame's
        // motor distance is added.
        if (racePlayerInfo.isStart && !racePlayerInfo.isFinish) {
            PlayerMotorSpeedBuffChange();
            // Settles queued obstacle results whose check time has passed.
            PlayerPassObstacle();
            racePlayerInfo.distance.AddValue(_motor.movement.moveDistance);
            racePlayerInfo.distance4Endless += _motor.movement.moveDistance;
            if (RaceManager.getInstance().raceInfo.raceType == RaceType.Endless) {
                UIRacePlayerController.Instance.UpdateEndlessProgress(racePlayerInfo);
            }

            // Until control is granted, distance adds up while the key waypoint index is 0 or 1.
            // The first frame past that runs the one-time start: HUD, camera, counting the first
            // lap, starting nitro, and then granting control.
            if (!racePlayerInfo.isCanControl && GetCurrentKeyWaypointIndex() <= 1) {
                racePlayerInfo.distance2ndKeyWp += _motor.movement.moveDistance;
            }
            else if (!racePlayerInfo.isCanControl) { //第二个关键点走过
                RaceInfo raceInfo = RaceManager.getInstance().raceInfo;
                if (isPlayer) {
                    UIRacePlayerController.Instance.ShowDefault(false);
                    if (racePlayerInfo.isJustStart) {
                        racePlayerInfo.isJustStart = false;
                        if (raceInfo.totalPlayerCount > 1) {
                            RaceScene.getInstance().cameraLeaderController.RunFollowWP();
                            RaceScene.getInstance().cameraController.ResetCamera(0.0f);
                        }
                    }
                }
                // The first lap is counted here. In PVP only the local racer's controller counts
                // it, and Endless races count none.
                if (racePlayerInfo.curLoop == 0 && raceInfo.raceType != RaceType.Endless) {
                    if (raceInfo.raceType == RaceType.PVP) {
                        if (isPlayer) {
                            FinishOneLoop();
                        }
                    }
                    else {
                        FinishOneLoop();
                    }
                }
                AddNitro(racePlayerInfo.nitroMgr.startNitroValue);
                racePlayerInfo.isCanControl = true;
            }
            // Above 0.1 units from the ground the InAir skill trigger gets 1, otherwise 0.
            if (_motor.distanceToGround > 0.1f) {
                _playerSkillController.DoTrigger(SkillTriggerType.InAir, 1.0f);
            }
            else {
                _playerSkillController.DoTrigger(SkillTriggerType.InAir, 0.0f);
            }
            //相机拉远
            if (isPlayer) {
                if (!_motor.isFixedFollowWP) {
                    // A distance of -1 is handled like a high jump. The camera moves to distance 4
                    // with the out-of-screen FOV once per flight.
                    if (_motor.distanceToGround > 1.8f || _motor.distanceToGround == -1) {//空中
                        if (!_isOutOfScreen) {
                            RaceScene.getInstance().cameraController.ChangeDistance(4.0f);
                            RaceScene.getInstance().cameraController.ChangeFov(DalsarexConstant.OUT_SCREEN_FOV);
                            _isOutOfScreen = true;
                        }
                    }
                }
                // Any non-zero _landTime passes the elapsed check. The camera therefore returns on
                // the first LateUpdate after OnLand stamps the landing.
                if (_isOutOfScreen && _landTime != 0 && Time.time - _landTime >= 0.0f) {
                    RaceScene.getInstance().cameraController.ResetDistance();
                    RaceScene.getInstance().cameraController.ResetFov();
                    _isOutOfScreen = false;
                    _landTime = 0f;
                }
            }
        }
    }

    /// <summary>
    /// Binds the data record and wraps the animator controller in an override so the ReadyShow clip
    /// can be replaced by one matching the avatar type. If no clip loads, the base ReadyShow clip
    /// stays. Start reads racePlayerInfo, so it must be set before the first frame.
    /// </summary>
    public void Init(RacePlayerInfo racePlayerInfo)
    {
        this.racePlayerInfo = racePlayerInfo;
        isPlayer = racePlayerInfo.isPlayer;
        _overrideController = new AnimatorOverrideController();
        _overrideController.runtimeAnimatorController = playerAnimator.runtimeAnimatorController;
        AnimationClip tempClip = GameAssetManager.getInstance().LoadPrefab("iArts/ReadyShow/ReadyShow_" + racePlayerInfo.rabbitAvatar.avatType, true) as AnimationClip;
        if (tempClip != null) {
            _overrideController["ReadyShow"] = tempClip;
        }
        playerAnimator.runtimeAnimatorController = _overrideController;
        if (RaceManager.getInstance().raceInfo.raceType == RaceType.ShowLevel) {
            isShowLevel = true;
        }
        else {
            isShowLevel = false;
        }

    }

    /// <summary>
    /// 场景展示阶段
    /// </summary>
    public void DoSceneShow()
    {
        // Only the local racer takes part in the scene show.
        if (!isPlayer) {
            return;
        }
        // Lifts the racer 50 units and starts nitro in scene-show mode at speed 3. That mode skips
        // nitro stats, sound and network sync.
        transform.position += Vector3.up * 50.0f;
        SetMotorMaxSpeed(3.0f);
        StartNitro(true);
        _motor.inputMoveDirection = transform.forward;
    }

    /// <summary>
    /// 比赛前最后展示(移动到出发点 然后动画播放完成后 开始比赛)
    /// </summary>
    public void DoReadyShow()
    {
        if (!isPlayer) {
            return;
        }
        // Returns the racer to its start point and ends the scene-show nitro, again without stats.
        transform.position = racePlayerInfo.initPos; //初始位置
        StopNitro(true);
        _motor.inputMoveDirection = Vector3.zero;
        RaceInfo raceInfo = RaceManager.getInstance().raceInfo;
        // Show levels only snap the camera leader to the racer.
        if (raceInfo.raceType == RaceType.ShowLevel) {
            CameraLeaderController clc = RaceScene.getInstance().cameraLeaderController;
            clc.transform.position = transform.position;
        }
        else if (raceInfo.totalPlayerCount == 1) {
            transform.position += Vector3.up * 20.0f;
            _isSceneShowFall = true;
            SetIgnoreGravity(true);
            CameraLeaderController clc = RaceScene.getInstance().cameraLeaderController;
            clc.transform.position = transform.position;
            clc.SetIgnoreGravity(true);
        }
        StartCoroutine(ReadyShowCoroutine());
    }

    /// <summary>
    /// Plays the last show before the start along one of three paths. Show levels run a timed
    /// camera and start sequence. Single-player races drop the racer onto the first waypoint. Any
    /// other race goes straight to ReadyMove.
    /// </summary>
    IEnumerator ReadyShowCoroutine()
    {
        RaceInfo raceInfo = RaceManager.getInstance().raceInfo;
        if (raceInfo.raceType == RaceType.ShowLevel) {
            yield return new WaitForSeconds(1.0f);
            AudioManager.GetInstance().PlayPreloadBgm();
            RaceScene.getInstance().cameraController.StartFollow();
            RaceScene.getInstance().cameraController.AdjustShowLevelStartPos();
            yield return new WaitForSeconds(0.5f);

            RaceScene.getInstance().StartDevilAI();
            RaceScene.getInstance().FinishRaceReadyShow(racePlayerInfo);

            StopAccelerate();
            // The racer on track 2 is paused and resumed together with this one.
            RaceScene.getInstance().GetPlayerControllerByTrackId(2).StopAccelerate();

            yield return new WaitForSeconds(4.0f);
            RaceScene.getInstance().FinishRaceReadyMove(racePlayerInfo);
            RaceScene.getInstance().cameraController.ResetCameraImmediate();

            ResumeAccelerate();
            RaceScene.getInstance().GetPlayerControllerByTrackId(2).ResumeAccelerate();
        }
        else if (raceInfo.totalPlayerCount == 1) {
            CameraLeaderController cameraLeaderController = RaceScene.getInstance().cameraLeaderController;
            
            SetPlayerState(PlayerState.Falling);
            _playerEffectController.DoEffectSpeedLineV(EffectOpType.Play);
            yield return new WaitForSeconds(0.5f);
            AudioManager.GetInstance().PlayPreloadBgm();
            SetIgnoreGravity(false);
            cameraLeaderController.SetIgnoreGravity(false);
            yield return new WaitForSeconds(0.1f);
            // Both the racer and the camera leader slow to 0.5 and head for the first waypoint, so
            // they come down at the same spot.
            SetMotorMaxSpeed(0.5f); //开始减速
            cameraLeaderController.SetMotorMaxSpeed(0.5f);
            AIWaypoint firstWp = _splineInput.GetWaypointByIndex(0);
            Vector3 toPos = firstWp.transform.position;
            _splineInput.MoveToWaypoint(toPos);
            cameraLeaderController.MoveToWaypoint(toPos);
            RaceScene.getInstance().FinishRaceReadyMove(racePlayerInfo);
            yield return new WaitForSeconds(1.2f);
            yield return new WaitForSeconds(0.6f);
            SetPlayerState(PlayerState.Landing1);
            _playerEffectController.DoEffectLanding();
            // Landing2 waits until OnLand has cleared _isSceneShowFall, checking every 0.1 s.
            while (_isSceneShowFall) {
                yield return new WaitForSeconds(0.1f);
            }
            yield return new WaitForSeconds(0.5f);
            SetPlayerState(PlayerState.Landing2);
        }
        else {
            SetPlayerState(PlayerState.ReadyMove);
        }
    }

    public void FinishLanding2()
    {
        // Reports the end of the landing show to RaceScene, like FinishReadyShow.
        RaceScene.getInstance().FinishRaceReadyShow(racePlayerInfo);
    }

    public void Init4PVP()
    {
        // The local racer is left as it is.
        if (isPlayer) {
            return;
        }
        // An opponent with no replay is frozen. The animator gets Invalid, this component and the
        // motor are disabled, and the PVP flags make SetPlayerState ignore it after the start.
        if (string.IsNullOrEmpty(racePlayerInfo.playerReplay)) {
            playerAnimator.SetInteger(DalsarexConstant.ANIMATOR_PARAM_PLAYER_STATE, (int)PlayerState.Invalid);
            enabled = false;
            _motor.enabled = false;
            isPlayerNetwork = true;
            isPVPOpp = true;
        }
        else {
            isPlayerNetwork = false;
        }
    }

    public void FinishPvp()
    {
        // Only remote racers are marked finished here, and the PVP pause screen is then shown.
        if (isPlayer) {
            return;
        }
        racePlayerInfo.isFinish = true;
        RaceScene.getInstance().ShowPause4PVPLadder();
    }

    private bool ChangeRunStateToTargetState()
    {
        // The pending state applies only when the racer is in a running state and the animator is
        // playing a running clip. The motor is then reset to curSpeed, which drops any buff or
        // nitro multiplier applied directly. Returns true when a state was applied.
        if (_targetPlayerState != PlayerState.None && IsRunningState() && CheckAnimatorState(PlayerState.Running)) {
            Debug.Log("_targetPlayerState=" + _targetPlayerState + " racePlayerInfo.curSpeed=" + racePlayerInfo.curSpeed);
            SetPlayerState(_targetPlayerState);
            _targetPlayerState = PlayerState.None;
            //sync speed
            SyncMotorMaxSpeed();
            return true;
        }
        return false;
    }

    public bool CheckAnimatorState(PlayerState state)
    {
        // Looks up the layer and clip name for the state. Running also accepts the Running1 and
        // Running2 clips, so any running style counts.
        AnimatorState stateInfo = DalsarexConstant.ANIMATION_STATE[(int)state];
        bool isResult = playerAnimator.GetCurrentAnimatorStateInfo(stateInfo.layer).IsName(stateInfo.stateName);
        if (!isResult && state == PlayerState.Running) {
            stateInfo = DalsarexConstant.ANIMATION_STATE[(int)PlayerState.Running1];
            isResult = playerAnimator.GetCurrentAnimatorStateInfo(stateInfo.layer).IsName(stateInfo.stateName);
            if (!isResult) {
                stateInfo = DalsarexConstant.ANIMATION_STATE[(int)PlayerState.Running2];
                isResult = playerAnimator.GetCurrentAnimatorStateInfo(stateInfo.layer).IsName(stateInfo.stateName);
            }
        }
        return isResult;
    }

    public bool IsNitroState()
    {
        return IsNitroState(playerState);
    }

    public bool IsNitroState(PlayerState state)
    {
        // Groups the three nitro variants chosen in Start.
        return state == PlayerState.NitroCore01 || state == PlayerState.NitroCore02 || state == PlayerState.NitroCore03;
    }

    public bool IsRunningState()
    {
        return IsRunningState(playerState);
    }

    public bool IsRunningState(PlayerState state)
    {
        // Groups the three running styles that SetPlayerState picks by speed.
        return state == PlayerState.Running || state == PlayerState.Running1 || state == PlayerState.Running2;
    }

    /// <summary>
    /// Sets the state of the player animation.
    /// </summary>
    /// <param name="state">State.</param>
    /// <param name="isRespawn">isRespawn 是否重生后就算是前一个状态一样 也需要设置新状态</param>
    private void SetPlayerState(PlayerState state, bool isRespawn = false)
    {
        // A frozen PVP opponent ignores every request once the race has started.
        if (racePlayerInfo.isStart && isPVPOpp) {
            return;
        }
        // Animator speed is reset even when the request is dropped. PlayerAnimationSpeed scales it
        // again each frame.
        playerAnimator.speed = 1.0f;
        if (IsRunningState(state)) {
            runningStateTime = Time.time;
            float speed = GetMotorSpeed();
            if (speed <= DalsarexConstant.PLAYER_CHANGE_RUN_STYLE_SPEED1) {
                state = PlayerState.Running;
            }
            else if (DalsarexConstant.PLAYER_CHANGE_RUN_STYLE_SPEED1 < speed && speed <= DalsarexConstant.PLAYER_CHANGE_RUN_STYLE_SPEED2) {
                state = PlayerState.Running1;
            }
            else if (DalsarexConstant.PLAYER_CHANGE_RUN_STYLE_SPEED2 < speed) {
                state = PlayerState.Running2;
            }
        }
        if (!isRespawn) {
            if (playerState == state || playerState == PlayerState.FinishRaceLose || playerState == PlayerState.FinishRaceWin || playerState == PlayerState.ShowDead)
                return;
        }
        playerState = state;
        racePlayerInfo.playerState = playerState;
        // An empty state name means the state has no animator clip. Network opponents never get
        // the animator parameter.
        string stateName = DalsarexConstant.ANIMATION_STATE[(int)state].stateName;
        if (stateName != string.Empty && !isPlayerNetwork) {
            playerAnimator.SetInteger(DalsarexConstant.ANIMATOR_PARAM_PLAYER_STATE, (int)state);
        }
        // Entering a curve also raises the start-curve flag in the animator.
        if (state == PlayerState.CurveLeft0 || state == PlayerState.CurveRight0) {
            playerAnimator.SetBool(DalsarexConstant.ANIMATOR_PARAM_IS_START_CURVE, true);
        }
        _playerEffectController.PlayStateEffect(state);
        if (playerSubController != null) {
            playerSubController.SetPlayerState(state);
        }
        // Any state other than Climbing clears all four climb flags on the motor.
        if (state != PlayerState.Climbing) {
            _motor.isClimbHang = false;
            _motor.isClimbUp = false;
            _motor.isClimbFoward = false;
            _motor.isClimb = false;
        }
        // Some states set speed themselves. ObstacleStay and ReadyShow stop the racer, ReadyMove
        // uses the rabbit's ready speed, and BalanceBeam uses a fixed speed.
        if (state == PlayerState.ObstacleStay) {
            SetMotorMaxSpeed(0);
        }
        if (state == PlayerState.ReadyMove) {
            SetMotorMaxSpeed(racePlayerInfo.rabbitBase.readySpeed);
        }
        if (state == PlayerState.ReadyShow) {
            SetMotorMaxSpeed(0);
        }
        if (state == PlayerState.BalanceBeam) {
            SetMotorMaxSpeed(DalsarexConstant.SPEED_BALANCE_BEAM_PERFECT);
        }
        // Hit sounds play from the camera for the local racer and from the racer's position for
        // others.
        if (state == PlayerState.Hit01 || state == PlayerState.Hit02 || state == PlayerState.Hit03) {
            if (isPlayer) {
                AudioSource sound = AudioManager.GetInstance().PlayEffect(racePlayerInfo.audioClipHit, Camera.main.transform, 1.0f, true, false, 0f);
            }
            else {
                AudioSource sound = AudioManager.GetInstance().PlayEffect(racePlayerInfo.audioClipHit, transform, 1.0f);
            }
        }
        _playerEmotion.ShowEmotionWithState(state);
        //修正护盾
        if (IsNitroState()) {
            ShowNitroEquipment();
            //修正
            if (_nitroCapsuleRadius != -1.0f) {
                _capsuleCollider.center = _nitroCapsuleCenter;
                _capsuleCollider.radius = _nitroCapsuleRadius;
                _capsuleCollider.height = _nitroCapsuleHeight;
                _capsuleCollider.direction = _nitroCapsuleDirction;
                _isChangedCapsule = true;
            }
        } else {
            HideNitroEquipment();
            if (_isChangedCapsule) {
                _capsuleCollider.center = _defaultCapsuleCenter;
                _capsuleCollider.radius = _defaultCapsuleRadius;
                _capsuleCollider.height = _defaultCapsuleHeight;
                _capsuleCollider.direction = 1; //Y轴
                _isChangedCapsule = false;
            }
        }

    }

    private bool CancelOtherState()
    {
        // Ends nitro and breaks off the current action so a finish or fly-away can take over.
        // Returns false only when the racer is climbing, which tells callers not to zero movement
        // yet.
        bool isNow = true;
        if (_isNitro) {
            if (isPlayer) {
                UIRacePlayerController.Instance.StopPlayerNitro();
            }
            else {
                racePlayerInfo.nitroMgr.StopNitro(this);
            }
        }
        // If the racer is already in a running clip, it stays as it is so a queued finish state
        // can apply straight away.
        if (IsRunningState() && CheckAnimatorState(PlayerState.Running)) {
            //获胜 失败优先
        }
        else {
            // A curve is closed by ending the QTE, which scores Bad if no result came in, and
            // hiding the UI. A climb is left to finish, and the landing afterward handles it.
            if (playerState == PlayerState.CurveLeft0 || playerState == PlayerState.CurveRight0) {
                EndCurveQTE();
                HideCurveQTEUI(null);
                SetPlayerState(PlayerState.Running);
            }
            else if (playerState == PlayerState.Climbing) {
                _isClimbingEndless = true;
                isNow = false;
            }
            else if (IsGrounded()) {
                SetPlayerState(PlayerState.Running);
            }
            // Blocks further slide and jump input from this point.
            _isQTE = true;
            _motor.inputAirSlide = false;
            _motor.inputJump = false;
        }
        ResetBuffSpeed();
        return isNow;
    }

    public void PlayerSyncPos(PlayerActionInfo actionInfo)
    {
    }
   
    public void PlayerEnding(bool isWin)
    {
        // The win or loss pose is queued and applies once the racer is back in a running clip.
        SetPlayerState(PlayerState.Running);
        if (isWin) {
            _targetPlayerState = PlayerState.FinishRaceWin;
        }
        else {
            _targetPlayerState = PlayerState.FinishRaceLose;
        }
    }

    public void PlayerOffBoard(bool isForce = false)
    {
        // A forced reset clears the offset at once; StartFollowY uses it. Otherwise the check runs
        // only while a board height is set.
        if (isForce) {
            RaceScene.getInstance().cameraLeaderController.ResetCamLeaderPos();
            boardHeight = 0.0f;
        }
        else if (boardHeight != 0.0f) {
            if (transform.position.y < boardHeight || RaceScene.getInstance().cameraLeaderController.transform.position.y >= boardHeight) {
                RaceScene.getInstance().cameraLeaderController.ResetCamLeaderPos();
                boardHeight = 0.0f;
                isOffBoard = true;
            }
        }
    }

    public void ThrowItem()
    {
        // Calls the Lua function named by the held item with this controller, the current waypoint
        // index and the waypoint count. It then clears the item so it cannot be thrown twice.
        LuaUnityInteraction.func(racePlayerInfo.raceItemInfo.funcLuaName, new object[]{this,GetCurrentWaypointIndex(), GetWaypointsLength()});
        racePlayerInfo.raceItemInfo = null;
    }

    private void PlayerAnimationSpeed()
    {
        // Playback rate is motor speed divided by a reference speed for each running or buff
        // style, capped at ANIMATION_MAX_SPEED. For example, BuffDash at motor speed 6 gives 1.5
        // unless the cap is lower. All other states play at 1.
        float speed = 1.0f;
        if (playerState == PlayerState.Running) {
            speed = Mathf.Min(_motor.movement.maxForwardSpeed / DalsarexConstant.PLAYER_INIT_SPEED0, DalsarexConstant.ANIMATION_MAX_SPEED);
        }
        else if (playerState == PlayerState.Running1) {
            speed = Mathf.Min(_motor.movement.maxForwardSpeed / DalsarexConstant.PLAYER_INIT_SPEED1, DalsarexConstant.ANIMATION_MAX_SPEED);
        }
        else if (playerState == PlayerState.Running2) {
            speed = Mathf.Min(_motor.movement.maxForwardSpeed / DalsarexConstant.PLAYER_INIT_SPEED2, DalsarexConstant.ANIMATION_MAX_SPEED);
        }
        else if (playerState == PlayerState.BuffSlowRun) {
            speed = Mathf.Min(_motor.movement.maxForwardSpeed / 1.5f, DalsarexConstant.ANIMATION_MAX_SPEED);
        }
        else if (playerState == PlayerState.BuffDash) {
            speed = Mathf.Min(_motor.movement.maxForwardSpeed / 4.0f, DalsarexConstant.ANIMATION_MAX_SPEED);
        }
        else if (playerState == PlayerState.AirSlideDash) {
            speed = Mathf.Min(_motor.movement.maxForwardSpeed / 4.0f, DalsarexConstant.ANIMATION_MAX_SPEED);
        }
        playerAnimator.speed = speed;
    }

    private void PlayerAccelerate()
    {
        // Runs only when acceleration is allowed, the racer is running or in BuffDash, and nothing
        // is pending. Asking for Running again lets SetPlayerState switch running style as speed
        // crosses the thresholds.
        if (_isAccelerate && (IsRunningState() || playerState == PlayerState.BuffDash) &&
            _targetPlayerState == PlayerState.None) {
            racePlayerInfo.DoDeltaSpeed(Time.deltaTime);
            SyncMotorMaxSpeed();
            if (playerState != PlayerState.BuffDash) {
                SetPlayerState(PlayerState.Running);
            }
        }
    }
    
    public void SetRacePlayerSpeed(float speed)
    {
        // Equal speeds return early without touching the motor.
        if (speed == racePlayerInfo.curSpeed) {
            return;
        }
        racePlayerInfo.SetCurSpeed(speed);
        SyncMotorMaxSpeed();
    }

    private void SyncMotorMaxSpeed()
    {
        SetMotorMaxSpeed(racePlayerInfo.curSpeed);
    }

    public void SetMotorMaxSpeed(float speed)
    {
        // The request is capped by maxMotorSpeedPerSec and then raised by the extra percentage.
        // The HUD shows 80 times the result, truncated, so 5.5 shows as 440. The colour is SPEED_3
        // at or above maxSpeedPerSec, SPEED_2 within 0.3 below it, and SPEED_1 otherwise.
        _motor.movement.maxForwardSpeed = Mathf.Min(speed, maxMotorSpeedPerSec) * (1.0f + racePlayerInfo.extraPercentMotorSpeed);
        if (isPlayer) {
            int displaySpeed = (int)(80.0f * _motor.movement.maxForwardSpeed);
            Color displaySpeedColor;
            if (_motor.movement.maxForwardSpeed >= racePlayerInfo.maxSpeedPerSec) {
                displaySpeedColor = DalsarexConstant.COLOR_SPEED_3;
            }
            else if (racePlayerInfo.maxSpeedPerSec - _motor.movement.maxForwardSpeed <= 0.3f) {
                displaySpeedColor = DalsarexConstant.COLOR_SPEED_2;
            }
            else {
                displaySpeedColor = DalsarexConstant.COLOR_SPEED_1;
            }
            UIRacePlayerController.Instance.ShowDisplaySpeed(displaySpeed, displaySpeedColor);
        }
        // Top speed uses the final motor speed. Dropping below it clears the flag and the
        // continuous duration that Update reports.
        if (_motor.movement.maxForwardSpeed >= racePlayerInfo.maxSpeedPerSec) {
            _playerSkillController.DoTrigger(SkillTriggerType.TopSpeed, 1.0f);
            racePlayerInfo.isTopSpeed = true;
        }
        else {
            _playerSkillController.DoTrigger(SkillTriggerType.TopSpeed, 0.0f);
            racePlayerInfo.isTopSpeed = false;
            racePlayerInfo.topSpeedDuration = 0;
        }
    }

    public void AddRacePlayerSpeed(float percent)
    {
        // For example, curSpeed 5 with percent 0.2 gives 6.
        float finalSpeed = racePlayerInfo.curSpeed;
        finalSpeed *= (1 + percent);
        SetRacePlayerSpeed(finalSpeed);
    }

    public float GetMotorSpeed()
    {
        return _motor.movement.maxForwardSpeed;
    }

    public Vector3 GetMotorVelocity()
    {
        return _motor.movement.velocity;
    }

    public void PlayerRun()
    {
        SetPlayerState(PlayerState.Running);
    }

    public CollisionFlags GetMotorCollisionFlag()
    {
        return _motor.movement.collisionFlags;
    }

    public bool IsGrounded()
    {
        return _motor.grounded;
    }

    private void CalcJumpSpeed()
    {
        if (!IsGrounded() && racePlayerInfo.curSpeed > 0f && !IsNitroState() && !isFixedFollowWP) {
            float jumpMinSpeed = Mathf.Max(racePlayerInfo.curSpeed * 0.75f, DalsarexConstant.MIN_MOTOR_SPEED);
            jumpMinSpeed = Mathf.Max(jumpMinSpeed, DalsarexConstant.MIN_MOTOR_SPEED);
        }
    }

    public void StopAccelerate()
    {
        // Suspends PlayerAccelerate until ResumeAccelerate. The show-level sequence uses the pair.
        _isAccelerate = false;
    }

    public void ResumeAccelerate()
    {
        _isAccelerate = true;
    }

    #region "Air Slide"

    /// <summary>
    /// Player airslide
    /// </summary>
    private void PlayerAirSlide()
    {
        if (racePlayerInfo.IsRacing()) {
            //要在空中
            if (playerState == PlayerState.Jumping1st || playerState == PlayerState.Jumping2nd) {
                if (!_motor.inputAirSlide && _playerInput.jumpBtnDown.isClick && _motor.jumping.isReachApex && !_isQTE) {
                    _motor.inputAirSlide = true;
                    // Zeroing vertical velocity makes the racer hover at the apex.
                    _motor.movement.velocity.y = 0.0f; //强制悬停
                    racePlayerInfo.slideCount.AddValue(1);
                    if (isPlayer) {
                        NotificationDelegateCenter.getInstance().PostNotification(CmdConstant.RACE_TARGET_PREFIX + (int)RaceTargetType.Slide, NotificationPool.GetInstance().GetNote((int)RaceTargetType.Slide));
                    }
                }
            }
            if (_playerInput.JumpBtnUp.isClick) {
                // Marks the release as consumed.
                _playerInput.JumpBtnUp.isUsed = true;
                if (playerState == PlayerState.AirSliding) {
                    _airSlideUpTime = Time.time;
                    _airSlideUpDTG = _motor.distanceToGround;
                }
                _motor.inputAirSlide = false;
            }
            if (_isQTE) {
                _motor.inputAirSlide = false;
                _airSlideUpTime = Time.time - 5.0f;
                _airSlideUpDTG = 10.0f;
            }
            // Landing before airSlideDashDiffTime has passed gives a dash in OnLand. Otherwise the
            // racer switches to AirSlideFall here.
            if (playerState == PlayerState.AirSliding && _airSlideUpTime != 0.0f && _airSlideUpDTG != 0.0f) {
                float diffTime = Time.time - _airSlideUpTime;
                if (diffTime > racePlayerInfo.airSlideDashDiffTime) {
                    SetPlayerState(PlayerState.AirSlideFall);
                }
            }
        }
    }

    private void CheckPlayerAirSlideDash()
    {
        // A dash ends after airSlideDashDuration or at once when a QTE starts. The motor goes back
        // to curSpeed, and the state goes back to Running only if it is still AirSlideDash.
        if (_airSlideDashTime != 0.0f) {
            float diffTime = Time.time - _airSlideDashTime;
            if (diffTime >= racePlayerInfo.airSlideDashDuration || _isQTE) {
                SyncMotorMaxSpeed();
                if (playerState == PlayerState.AirSlideDash) {
                    SetPlayerState(PlayerState.Running);
                }
                _airSlideDashTime = 0.0f;
            }
        }
    }

    /// <summary>
    /// Let player go to the ground
    /// </summary>
    public void CancelAirSlide()
    {
        // The motor leaves the slide and falls under slide gravity until it lands.
        _motor.inputAirSlide = false; //空中滑翔结束
    }

    #endregion

    #region "Jump"

    private void PlayerJump()
    {
        //排除被强制跳
        if (_motor.isForceJump) {
            return;
        }
        if (racePlayerInfo.IsRacing()) {
            // Each press is handled once. It is marked used even when CanJump refuses it, so a
            // held button does not retry every frame.
            if (_playerInput.jumpBtnDown.isClick && !_playerInput.jumpBtnDown.isUsed) {
                if (CanJump()) {
                    // Jumping out of nitro sets the motor's fall-jump flag.
                    if (IsNitroState()) {
                        _motor.isFallJump = true;
                    }
                    racePlayerInfo.jumpCount.AddValue(1);
                    // Each jump with a jump-height buff uses one charge and raises the base
                    // height. OnLand puts the normal height back.
                    if (racePlayerInfo.jumpHeightBuff != null && racePlayerInfo.jumpHeightBuff.buffCount > 0) {
                        racePlayerInfo.jumpHeightBuff.buffCount--;
                        racePlayerInfo.jumpWithShoeCount.AddValue(1);
                        _motor.jumping.baseHeight = racePlayerInfo.jumpHeightBuff.BuffValue;
                        if (isPlayer) {
                            NotificationDelegateCenter.getInstance().PostNotification(CmdConstant.RACE_TARGET_PREFIX + (int)RaceTargetType.Shoe,
                                NotificationPool.GetInstance().GetNote((int)RaceTargetType.Shoe));
                        }
                    }
                    // A zero motor speed is raised to the minimum before the jump starts.
                    if (_motor.movement.maxForwardSpeed == 0) {
                        SetMotorMaxSpeed(DalsarexConstant.MIN_MOTOR_SPEED); //不允许为0 动作设置不正常
                    }
                    _motor.inputJump = true;
                    _airSlideUpTime = 0.0f;
                    _airSlideUpDTG = 0.0f;

                    string soundId;
                    // A jump taken from Jumping1st plays the second-jump sound.
                    if (playerState == PlayerState.Jumping1st) {
                        soundId = SoundConstant.EFFECT_JUMP_2ND;
                    }
                    else {
                        soundId = SoundConstant.EFFECT_JUMP_1ST;
                    }
                    if (isPlayer) {
                        AudioSource sound = AudioManager.GetInstance().PlayEffect(soundId, Camera.main.transform, 1.0f);
                    }
                    else {
                        AudioSource sound = AudioManager.GetInstance().PlayEffect(soundId, transform, 1.0f);
                    }
                }
                _playerInput.jumpBtnDown.isUsed = true;
                // In PVP, the local racer sends every consumed press, even a refused one.
                if (RaceManager.getInstance().raceInfo.raceType == RaceType.PVP && isPlayer) { //玩家才需要发送
                    PVPNetwork.getInstance().DoSyncAction(PlayerActType.BtnJumpDown);
                }
            } else if (!_motor.isForceJump) {
                _motor.inputJump = false;
            }
        }
    }

    private bool CanJump()
    {
        // Jumping2nd is not in the list, which limits the racer to two jumps. A nitro state allows
        // a jump only after nitro itself has ended.
        if (IsRunningState() || playerState == PlayerState.ObstacleStay || playerState == PlayerState.AirSlideDash || playerState == PlayerState.Jumping1st || playerState == PlayerState.BuffDash
            || playerState == PlayerState.BuffSlowRun || playerState == PlayerState.Falling || (IsNitroState() && !_isNitro)) {
            return true;
        }
        //AI
        if (racePlayerInfo.hasAI) {
            if (playerState == PlayerState.Hit01 || playerState == PlayerState.Hit02 || playerState == PlayerState.Hit03) {
                return true;
            }
        }
        return false;
    }

    public void PlayerBuffJumpAuto(float height)
    {
        // Ends nitro first, then starts a jump at the given height. OnJump1st and OnJump2nd put
        // the normal height back, and OnLand clears the forced flag.
        if (_isNitro) { //必须失效
            StopNitro(false);
        }
        _motor.jumping.baseHeight = height;
        _motor.inputJump = true;
        _motor.isForceJump = true;
        _airSlideUpTime = 0.0f;
        _airSlideUpDTG = 0.0f;
    }

    public void PlayerBuffJumpBegin(JumpHeightBuff jumpBuff)
    {
        // Stores the buff. PlayerJump then uses up its charges one jump at a time.
        racePlayerInfo.jumpHeightBuff = jumpBuff;
        _playerEffectController.DoEffectJumpBuff(EffectOpType.Play);
    }

    public void PlayerBuffJumpEnd()
    {
        // Restores the normal jump height and drops the buff.
        _motor.jumping.baseHeight = racePlayerInfo.jumpHeight;
        racePlayerInfo.jumpHeightBuff = null;
        _playerEffectController.DoEffectJumpBuff(EffectOpType.Stop);
    }

    #endregion

    public void PlayerThrow()
    {
        // The throw animation plays only while an item is held, and never for a frozen PVP
        // opponent.
        if (racePlayerInfo.raceItemInfo != null && !isPVPOpp) {
            playerAnimator.SetTrigger(DalsarexConstant.ANIMATOR_PARAM_IS_THROW);
        }
        if (isPlayer) {
            UIRacePlayerController.Instance.HideBtnItem();
        }
    }

    #region "CAN NOT JUMP ANYMORE AND NOT AIRSLIDE,MOST STATUS CAN NOT JUMP AND DONT HAVE JUMP DONW DETECT NOW"

    public void PlayerClimb(string obstacleGenId, Transform grabPoint, bool isFailPass)
    {
        // The big Mario form smashes walls instead of climbing them.
        if (racePlayerInfo.isBigMario) {
            return;
        }
        if (isPlayer) {
            UIRacePlayerController.Instance.StopPlayerNitro();
        }
        else {
            racePlayerInfo.nitroMgr.StopNitro(this);
        }
        _motor.firstClimbDelta = 0.0f;
        // The climb target height is the grab point's height minus the motor's climb fix. Speed
        // drops to the minimum, and the controller centre moves forward by the rabbit's climb
        // adjust.
        _motor.climbTargetPosY = grabPoint.position.y - _motor.movement.climbHeightFix;
        _motor.isClimb = true;
        _motor.isClimbHang = true;
        SetRacePlayerSpeed(DalsarexConstant.MIN_MOTOR_SPEED);
        _controllerComponent.center = new Vector3(0, _controllerComponent.center.y, racePlayerInfo.rabbitBase.climbZAdjust);
        SetPlayerState(PlayerState.Climbing);
        if (!isPVPOpp) {
            playerAnimator.SetInteger(DalsarexConstant.ANIMATOR_PARAM_CLIMB_STATE, (int)ClimbState.Hang);
        }
        // A failed pass also records the wall as failed.
        if (isFailPass) {
            FailToPassObstacle(obstacleGenId, ObstacleType.Wall);
        }
    }

    //替动画调用
    public void PlayerClimbUp()
    {
        // Moves the motor from hanging to climbing up.
        _motor.isClimbUp = true;
    }

    public void PlayerClimbForward()
    {
        // Moves the motor into the forward phase and resets the controller centre's z offset that
        // PlayerClimb applied.
        _motor.isClimbHang = false;
        _motor.isClimbUp = false;
        _motor.isClimbFoward = true;
        _motor.firstClimbDelta = 0.0f;
        _controllerComponent.center = new Vector3(0, _controllerComponent.center.y, 0.0f);
    }

    public void PlayerClimbFinish()
    {
        // Clearing the last climb flag lets the motor move normally again.
        _motor.isClimbFoward = false;
    }

    #endregion

    #region "BuffSpeed"

    public void PlayerBuffSpeedBegin(SpeedBuffInfo speedBuffInfo)
    {
        // Only slowing buffs are handled here. Speed-up buffs are applied every frame by
        // PlayerMotorSpeedBuffChange.
        if (speedBuffInfo.buffValue < 0) {
            PlayerSpeedDebuff(speedBuffInfo);
        }
    }

    private void PlayerSpeedDebuff(SpeedBuffInfo speedBuffInfo)
    {
        // GetFinalSpeedBuffValue returns the combined multiplier and the state to show, or -99
        // when no slowing buff remains.
        PlayerState state = PlayerState.BuffSlowRun;
        float finalSpeed = _playerBuffController.GetFinalSpeedBuffValue(ref state);
        if (finalSpeed == -99.0f) { //取消
            // With no debuff left, speed goes back up to at least startSpeedPerSec and the
            // debuff's visuals are undone.
            float speed = racePlayerInfo.curSpeed;
            speed = Mathf.Max(speed, racePlayerInfo.startSpeedPerSec);
            SetRacePlayerSpeed(speed);
            if (speedBuffInfo.buffState != PlayerState.None) {
                if (!_isNitro) {
                    SetPlayerState(PlayerState.Running);
                }
                if (speedBuffInfo.buffState == PlayerState.BuffSlowRun) {
                    _playerEffectController.DoEffectSlowRun(EffectOpType.Stop);
                }
                else if (speedBuffInfo.buffState == PlayerState.Hit01) {
                    SetIgnoreGravity(false);
                }
                ResetBuffSpeed();
            }
        }
        else {
            // The multiplier applies to at least the start speed, and the result is floored again
            // unless the debuff is super slow. For example, curSpeed 4, start speed 5 and
            // multiplier 0.6 give 3, which rises to 5 for a normal debuff and stays 3 for a
            // super-slow one.
            float speed = racePlayerInfo.curSpeed;
            speed = Mathf.Max(speed, racePlayerInfo.startSpeedPerSec);
            speed *= (finalSpeed);
            if (!speedBuffInfo.isSuperSlow) {
                speed = Mathf.Max(speed, racePlayerInfo.startSpeedPerSec);
            }
            SetRacePlayerSpeed(speed);
            // A Hit01 debuff suspends gravity until it ends.
            if (state == PlayerState.Hit01) {
                SetIgnoreGravity(true);
            }
            _playerEffectController.DoEffectSprint(EffectOpType.Stop);
            _motor.inputAirSlide = false;
            if (_isNitro) {
                if (isPlayer) {
                    UIRacePlayerController.Instance.StopPlayerNitro();
                }
                else {
                    racePlayerInfo.nitroMgr.StopNitro(this);
                }
            }
            // BuffSlowRun is queued after Running, so it starts once a running clip plays. Other
            // debuff states apply at once.
            if (state != PlayerState.None) {
                if (state == PlayerState.BuffSlowRun) {
                    SetPlayerState(PlayerState.Running);
                    _targetPlayerState = PlayerState.BuffSlowRun;
                } else {
                    SetPlayerState(state);
                }
            }
        }
    }

    public void PlayerBuffSpeedEnd(SpeedBuffInfo speedBuffInfo)
    {
        if (speedBuffInfo.buffValue < 0) {
            // A Hit01 debuff gives gravity back first, and the remaining debuffs are then applied
            // again.
            if (speedBuffInfo.buffState == PlayerState.Hit01) {
                SetIgnoreGravity(false);
            }
            PlayerSpeedDebuff(speedBuffInfo);
        }
        else {
            PlayerState finalBuffState = PlayerState.BuffDash;
            float finalSpeed = _playerBuffController.GetFinalMotorSpeedBuffValue(ref finalBuffState);
            // With no speed-up buff left, the racer returns to Running if grounded. If nitro is
            // still active, nitro speed is applied again.
            if (finalSpeed == -99.0f) {
                if (IsGrounded()) {
                    SetPlayerState(PlayerState.Running);
                }
                if (_isNitro) {
                    float newSpeed = racePlayerInfo.curSpeed * (1.0f + racePlayerInfo.nitroMgr.nitroSpeed);
                    SetMotorMaxSpeed(newSpeed);
                }
            }
        }
    }

    public void PlayerMotorSpeedBuffChange()
    {
        // Called each LateUpdate. Motor speed becomes curSpeed times the combined multiplier while
        // curSpeed itself is unchanged; for example, 6 × 1.3 gives 7.8 before the cap. The shown
        // state is BuffDash above 1 and BuffSlowRun otherwise.
        PlayerState finalBuffState = PlayerState.BuffDash;
        float finalSpeed = _playerBuffController.GetFinalMotorSpeedBuffValue(ref finalBuffState);
        if (finalSpeed != -99.0f) {
            float newSpeed = racePlayerInfo.curSpeed * finalSpeed;
            SetMotorMaxSpeed(newSpeed);
            if (finalBuffState != PlayerState.None) {
                if (finalSpeed > 1.0f) {
                    finalBuffState = PlayerState.BuffDash;
                }
                else {
                    finalBuffState = PlayerState.BuffSlowRun;
                }
                if (IsGrounded() && !_isNitro) {
                    SetPlayerState(finalBuffState);
                }
            }
        }
        // The slowing-buff state is also re-asserted each frame, but only on the ground and
        // outside nitro.
        finalBuffState = PlayerState.BuffDash;
        finalSpeed = _playerBuffController.GetFinalSpeedBuffValue(ref finalBuffState);
        if (finalSpeed != -99.0f && IsGrounded() && !_isNitro && finalBuffState != PlayerState.None) {
            SetPlayerState(finalBuffState);
        }
    }

    public void ResetBuffSpeed()
    {
        // Clears only pending buff and hit states. A queued finish or curve state is kept.
        if (_targetPlayerState == PlayerState.BuffDash || _targetPlayerState == PlayerState.BuffSlowRun || 
             _targetPlayerState == PlayerState.BuffBananaPeel || _targetPlayerState == PlayerState.Hit01 || _targetPlayerState == PlayerState.Hit02) {
            _targetPlayerState = PlayerState.None;
        }
    }

    #endregion
    
    #region "Event"

    public void StartRun(bool isLanding)
    {
        // Runs once per racer, because the started flag is checked first.
        if (racePlayerInfo.isStart) {
            return;
        }
        racePlayerInfo.DoStartRun();
        // Speed starts at zero. A landing start goes straight to FinishStartRun, and any other
        // start plays the StartRun animation first.
        SetMotorMaxSpeed(0.0f);
        if (isLanding) {
            FinishStartRun();
        }
        else {
            SetPlayerState(PlayerState.StartRun);
        }
        if (isPlayer) {
            if (!RaceScene.getInstance().isDebug) {
                Message_Level.SendRaceRun(RaceManager.getInstance().raceInfo);
            }
            RaceInfo raceInfo = RaceManager.getInstance().raceInfo;
            // Multiplayer non-show races rate the start reaction. Up to timeQteStartPerfect is
            // Perfect, up to TIME_QTE_START_REACTION_GOOD is Good, and anything later is Bad.
            if (raceInfo.totalPlayerCount > 1 && raceInfo.raceType != RaceType.ShowLevel) { //单人 跳过
                AudioManager.GetInstance().PlayPreloadBgm();
                if (racePlayerInfo.startReactionTime <= racePlayerInfo.timeQteStartPerfect) {
                    UIRacePlayerController.Instance.ShowQTEResult(QTEResult.Perfect, QTEInfoType.StartRun, 0);
                } else if (racePlayerInfo.timeQteStartPerfect < racePlayerInfo.startReactionTime && 
                    racePlayerInfo.startReactionTime <= DalsarexConstant.TIME_QTE_START_REACTION_GOOD) {
                    UIRacePlayerController.Instance.ShowQTEResult(QTEResult.Good, QTEInfoType.StartRun, 0);
                } else {
                    UIRacePlayerController.Instance.ShowQTEResult(QTEResult.Bad, QTEInfoType.StartRun, 0);
                }
            }
            //比赛开始后 跟在领先者上面
            RaceScene.getInstance().cameraLeaderController.StartRun();
            if (RaceScene.getInstance().raceInfo.loopCount == 1) { //最后一轮
                RaceScene.getInstance().LastLoop();
            }
            //隐藏倒计时
            UIRacePlayerController.Instance.DisableStartRun();
        }
        // Buffs granted at the start begin now.
        for (int i = 0, length = racePlayerInfo.startBuffIdList.Count; i < length; i++) {
            int buffId = racePlayerInfo.startBuffIdList[i];
            _playerBuffController.ConstructBuffTaskNode(buffId, null, false);
        }
        _playerSkillController.DoTrigger(SkillTriggerType.StartRun, 1.0f);
        // The HP skill trigger gets a fraction, for example 50 of 100 gives 0.5.
        _playerSkillController.DoTrigger(SkillTriggerType.HpPercent, racePlayerInfo.curHp.GetValue() / racePlayerInfo.totalHp.GetValue());
        if (!_isAlwaysShowHeadMark && isPlayer) {
            _playerEffectController.DoEffectHeadMark(EffectOpType.Stop);
        }
    }

    public void PlayReadyMove()
    {
        // Restarts the MoveToStartLine clip from the beginning.
        playerAnimator.Play("MoveToStartLine", -1, 0f);
    }

    public void FinishReadyMove(bool isSkip)
    {
        // A skipped ready move keeps the current state. Otherwise the racer enters ReadyShow,
        // which stops it.
        if (isSkip) {
        }
        else {
            SetPlayerState(PlayerState.ReadyShow);
        }
        string idleSound = racePlayerInfo.rabbitBase.soundIdle1;
        // Random.Range(0, 100) returns 0 to 99. Values from 51 to 99 pick the second idle sound.
        if (Random.Range(0, 100) > 50) {
            idleSound = racePlayerInfo.rabbitBase.soundIdle2;
        }
        
        if (isPlayer) {
            AudioSource sound = AudioManager.GetInstance().PlayEffect(idleSound, Camera.main.transform, 1.0f, true, false, 0f);
        }
        else {
            AudioSource sound = AudioManager.GetInstance().PlayEffect(idleSound, transform, 1.0f);
        }
        RaceScene.getInstance().FinishRaceReadyMove(racePlayerInfo);
    }

    public void FinishReadyShow()
    {
        RaceScene.getInstance().FinishRaceReadyShow(racePlayerInfo);
    }

    public void FinishStartRun()
    {
        // Single-player starts always get the Good boost in BuffDash.
        if (RaceManager.getInstance().raceInfo.totalPlayerCount == 1) {
            SetRacePlayerSpeed(racePlayerInfo.startSpeedPerSec);
            SetPlayerState(PlayerState.BuffDash);
            _playerBuffController.ConstructBuffTaskNode(DalsarexConstant.SPEED_START_REACTION_GOOD, PlayerState.BuffDash, racePlayerInfo.durationStartRun);
            return;
        }
        // Uses the same thresholds as StartRun. Perfect and Good give their own BuffDash boost,
        // and a late start gets plain start speed.
        if (racePlayerInfo.startReactionTime <= racePlayerInfo.timeQteStartPerfect) {
            _playerBuffController.ConstructBuffTaskNode(DalsarexConstant.SPEED_START_REACTION_PERFECT, PlayerState.BuffDash, racePlayerInfo.durationStartRun);
        } else if (racePlayerInfo.timeQteStartPerfect < racePlayerInfo.startReactionTime &&
            racePlayerInfo.startReactionTime <= DalsarexConstant.TIME_QTE_START_REACTION_GOOD) {
            _playerBuffController.ConstructBuffTaskNode(DalsarexConstant.SPEED_START_REACTION_GOOD, PlayerState.BuffDash, racePlayerInfo.durationStartRun);
        } else {
            SetRacePlayerSpeed(racePlayerInfo.startSpeedPerSec);
            SetPlayerState(PlayerState.Running);
        }
    }

    #endregion

    #region "Respawn"

    public void PlayerRespawn()
    {
        // isRespawn forces Running even from a final state or when the state is already Running.
        // Pending targets and the Mario countdown flag are cleared, and a god buff protects the
        // racer after it returns.
        _isQTE = false;
        SetPlayerState(PlayerState.Running, true);
        racePlayerInfo.Respawn();
        if (isPlayer) {
            UIRacePlayerController.Instance.UpdateHpBar(racePlayerInfo.curHp.GetValue(), racePlayerInfo.totalHp.GetValue(), 0.0f);
        }
        _targetPlayerState = PlayerState.None;
        _isMarioEndInRespawnCountDown = false;
        RaceScene.getInstance().cameraLeaderController.StartRun();
        RaceScene.getInstance().cameraLeaderController.RunFollowWP();
        _playerBuffController.ConstructBuffTaskNode(DalsarexConstant.BUFF_ID_GOD, null, false);
        _playerSkillController.DoTrigger(SkillTriggerType.HpPercent, racePlayerInfo.curHp.GetValue() / racePlayerInfo.totalHp.GetValue());
        _playerSkillController.DoTrigger(SkillTriggerType.StartRun, 1);
    }

    #endregion


    public void SetIgnoreGravity(bool isIgnore)
    {
        // Turning gravity off also cancels any jump in progress, so no second jump follows.
        _motor.ignoreGravity = isIgnore;
        if (isIgnore) {
            _motor.jumping.isJumping = false; //第二跳失效
        }
    }

    public float GetDTG()
    {
        return _motor.distanceToGround;
    }

    #region MotorEvent

    private void OnJump1st()
    {
        // Called by the motor. A forced jump clears its input and restores the normal height right
        // away, so the next jump is a normal one.
        SetPlayerState(PlayerState.Jumping1st);
        playerAnimator.SetBool(DalsarexConstant.ANIMATOR_PARAM_IS_JUMP_2ND_END, false);
        playerAnimator.SetBool(DalsarexConstant.ANIMATOR_PARAM_IS_JUMP_FALL, false);
        if (_motor.isForceJump) {
            _motor.inputJump = false;
            _motor.jumping.baseHeight = racePlayerInfo.jumpHeight;
        }
    }

    private void OnJump2nd()
    {
        // The second-jump callback follows the same forced-jump rule as OnJump1st.
        SetPlayerState(PlayerState.Jumping2nd);
        playerAnimator.SetBool(DalsarexConstant.ANIMATOR_PARAM_IS_JUMP_FALL, false);
        if (_motor.isForceJump) {
            _motor.inputJump = false;
            _motor.jumping.baseHeight = racePlayerInfo.jumpHeight;
        }
    }

    private void OnAirSlide()
    {
        SetPlayerState(PlayerState.AirSliding);
    }
    
    private void OnFall()
    {
        // A fall caused by the end of the Mario form does not switch to Falling.
        if (racePlayerInfo.IsRacing() && !_isMarioFall) {
            SetPlayerState(PlayerState.Falling);
        }
    }

    private void OnLand()
    {
        // The landing of the single-player drop-in stops the racer and the camera leader and ends
        // here. ReadyShowCoroutine is waiting for this flag.
        if (_isSceneShowFall) {
            SetRacePlayerSpeed(0.0f);
            RaceScene.getInstance().cameraLeaderController.SetMotorMaxSpeed(0.0f);
            _isSceneShowFall = false;
            _playerEffectController.DoEffectSpeedLineV(EffectOpType.Stop);
            return;
        }
        // Stamps the landing so LateUpdate restores the pulled-back camera.
        if (_isOutOfScreen) {
            _landTime = Time.time;
        }
        isOffBoard = false;
        _motor.isForceJump = false;
        _motor.jumping.baseHeight = racePlayerInfo.jumpHeight;
        if (isPlayer && racePlayerInfo.isBigMario) {
            RaceScene.getInstance().cameraController.ShakeCam(new Vector2(0, 0.05f), 0.0f);
        }
        if (racePlayerInfo.isBigMario) {
            _playerEffectController.DoEffectMarioLand(EffectOpType.Play);
            if (isPlayer) {
                AudioSource sound = AudioManager.GetInstance().PlayEffect(SoundConstant.EFFECT_MARIO_LAND, Camera.main.transform, 1.0f);
            }
            else {
                AudioSource sound = AudioManager.GetInstance().PlayEffect(SoundConstant.EFFECT_MARIO_LAND, transform, 1.0f);
            }
        }
        if (_isMarioFall) {
            _isMarioFall = false;
        }
        // After the Mario landing effects, a countdown landing skips all further race handling.
        if (_isMarioEndInRespawnCountDown) {
            return;
        }
        //修正重生坠落速度
        if (_isRespawnFall) {
            _isRespawnFall = false;
            SetRacePlayerSpeed(racePlayerInfo.startSpeedPerSec);
        }
        //比赛结束
        if (racePlayerInfo.isFinish) {
            SetPlayerState(PlayerState.Running);
            if (_isClimbingEndless) {
                _motor.inputMoveDirection = Vector3.zero;
                _isClimbingEndless = false;
            }
            return;
        }
        //比赛中
        if (racePlayerInfo.IsRacing()) {
            // A release recorded within airSlideDashDiffTime gives a dash at curSpeed × (1 +
            // airSlideDashValue), for example 6 × 1.5 = 9 with a value of 0.5. Curve and Hit01
            // states keep their pose on landing.
            float diffTime = Time.time - _airSlideUpTime;
            if (_targetPlayerState == PlayerState.None && diffTime < racePlayerInfo.airSlideDashDiffTime) {
                _airSlideDashTime = Time.time;
                SetPlayerState(PlayerState.AirSlideDash);
                float speed = racePlayerInfo.curSpeed * (1.0f + racePlayerInfo.airSlideDashValue);
                SetMotorMaxSpeed(speed);
                if (isPlayer) {
                    UIRacePlayerController.Instance.ShowQTEResult(QTEResult.Perfect, QTEInfoType.SlideDash, 0);
                }
            } else if (playerState == PlayerState.CurveLeft0 || playerState == PlayerState.CurveRight0 || playerState == PlayerState.Hit01) {
                return;
            } else {
                // In nitro, the racer keeps its nitro state. A climb landing raises speed to at
                // least start speed, and Hit02 keeps its pose.
                if (!_isNitro) { //NitroCore需要动作衔接上
                    if (playerState == PlayerState.Climbing) {
                        float speed = racePlayerInfo.curSpeed;
                        speed = Mathf.Max(speed, racePlayerInfo.startSpeedPerSec);
                        SetRacePlayerSpeed(speed);
                    }
                    if (playerState != PlayerState.Hit02) {
                        SetPlayerState(PlayerState.Running);
                    }
                }
            }
        }
    }

    //to top not in air anymore
    void OnJumpApex()
    {
        // If the button is still held at the apex, a slide starts; otherwise the animator switches
        // to falling.
        if (RaceScene.getInstance().raceInfo.raceState == RaceState.Racing) {
            if (_playerInput.jumpBtnDown.isClick && !_isQTE) {
                _motor.inputAirSlide = true;
                _motor.movement.velocity.y = 0.0f;
            }
            else {
                playerAnimator.SetBool(DalsarexConstant.ANIMATOR_PARAM_IS_JUMP_FALL, true);
            }
        }
    }

    #endregion

    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        // Wall contacts only. A big Mario racer smashes the wall, exploding it when graphics allow
        // or else playing a timed hit, and counts it as a Perfect pass.
        if (hit.collider.CompareTag(DalsarexConstant.TAG_OBSTACLE)) {
            Transform t = hit.collider.transform;
            Vector3 point = t.InverseTransformPoint(hit.point);
            ObstacleModelBase obsModel = BpUtil.GetObstacleModel(t);
            ObstacleType obsType = (ObstacleType)obsModel.obstacleType;
            if (obsType == ObstacleType.Wall) {
                if (racePlayerInfo.isBigMario) {
                    if (GameManager.graphicSetting.canExplode) {
                        obsModel.DoMarioHitExplode(2.0f);
                    }
                    else {
                        obsModel.ReadyMarioHit(transform, 2.0f, 0.5f);
                    }
                    PlayerMarioHitEffect(obsModel.transform.position);
                    MarkToPassObstacle(obsModel.GetGenerateId(), obsModel.obPrefabData, QTEResult.Perfect);
                } else {
                    // A normal racer loses nitro on any wall contact. Only side hits, or hits
                    // above _lowHitPoint in local space, can stop it, and only while a running
                    // clip plays.
                    if (isPlayer) {
                        UIRacePlayerController.Instance.StopPlayerNitro();
                    }
                    else {
                        racePlayerInfo.nitroMgr.StopNitro(this);
                    }
                    Vector3 pointDiff = transform.InverseTransformPoint(hit.point);
                    if ((hit.controller.collisionFlags & CollisionFlags.Sides) != 0 || pointDiff.y > _lowHitPoint) {
                        if (IsRunningState() && CheckAnimatorState(PlayerState.Running)) {
                            SetPlayerState(PlayerState.ObstacleStay);
                            obsModel.LaunchBuffEffect(racePlayerInfo.playerId, false, false);
                            ResetBuffSpeed();
                            // A failure is recorded once per obstacle id.
                            if (!racePlayerInfo.CheckObstaclePassed(obsModel.GetGenerateId())) {
                                FailToPassObstacle(obsModel.GetGenerateId(), ObstacleType.Wall);
                            }
                        }
                    }
                }
            }
        } else if (hit.collider.CompareTag(DalsarexConstant.TAG_SCENE_TRIGGER)) {
            // A scene trigger that blocked movement is turned into a trigger so the racer passes
            // through.
            Debug.Log ("mlgb scene trigger is block");
            hit.collider.isTrigger = true;
        }
    }

    public void FinishOneLoop()
    {
        // On a looping spline, counting stops once curLoop reaches wpLoopCount.
        if (racePlayerInfo.curLoop >= _splineInput.wpLoopCount && _splineInput.waypointParent.isLoop) {
            return;
        }
        RaceInfo raceInfo = RaceScene.getInstance().raceInfo;
        racePlayerInfo.curLoop++;
        if (isPlayer) {
            UIRacePlayerController.Instance.UpdateRaceLap(racePlayerInfo.curLoop, raceInfo.loopCount);
        }
        // With loopCount 2, the start in LateUpdate gives lap 1, the next call gives lap 2, which
        // is the last lap, and the call after that gives 3, which finishes the race.
        if (racePlayerInfo.curLoop > raceInfo.loopCount) {
            if (_isNitro) {
                racePlayerInfo.isNitroFinish = true;
            }
            racePlayerInfo.isCompleteLoop = 1;
            RaceScene.getInstance().FinishRacing(this);
            _playerEffectController.DoEffectFinishLineHit(EffectOpType.Play);
            CancelOtherState();
        }
        else if (isPlayer && raceInfo.loopCount - racePlayerInfo.curLoop == 0) {
            RaceScene.getInstance().LastLoop();
        }
    }

    public void PlayerStopRun(bool isFinishLoop)
    {
        // Crossing the line slows the racer to at most 3 and ends the Mario form without a god
        // buff. The stop waits for StopRun. Otherwise the racer stops at once.
        if (isFinishLoop) {
            racePlayerInfo.isFinishWaiting = true;
            SetRacePlayerSpeed(Mathf.Min(racePlayerInfo.startSpeedPerSec, 3.0f));
            PlayerMarioEnd(true);
            StartCoroutine(StopRun());
        } else {
            racePlayerInfo.isFinishWaiting = false;
            PlayerStopRunReal();
        }
        _playerSkillController.DoTrigger(SkillTriggerType.StartRun, 0);
    }

    IEnumerator StopRun()
    {
        // Waits between TIME_FINISH_LINE − 0.5 and TIME_FINISH_LINE seconds. Outside show levels
        // it then stops and checks every 0.5 s until the race result has arrived.
        yield return new WaitForSeconds(DalsarexConstant.TIME_FINISH_LINE - Random.Range(0.0f, 0.5f));
        racePlayerInfo.isFinishWaiting = false;
        RaceInfo raceInfo = RaceManager.getInstance().raceInfo;
        if (raceInfo.raceType != RaceType.ShowLevel) {
            _motor.inputMoveDirection = Vector3.zero;
            while (!raceInfo.isGotRaceResult) {
                yield return new WaitForSeconds(0.5f);
            }
        }
        PlayerStopRunReal();
        if (isPlayer) {
            CameraLeaderController clc = RaceScene.getInstance().cameraLeaderController;
            // Places the camera leader relative to the stopped racer, at a fixed height and
            // sideways offset.
            Vector3 localPos = clc.transform.InverseTransformPoint(transform.position);
            localPos.x = -0.345f + localPos.x;
            localPos.y = 0.36f;
            clc.SetCamLeaderPos(localPos);
        }
    }

    private bool PlayerStopRunReal()
    {
        // Show levels only stop movement.
        if (isShowLevel) {
            ResetBuffSpeed();
            _motor.inputMoveDirection = Vector3.zero;
            return true;
        }
        PlayerMagnetForceEnd();
        // A racer that is running and grounded takes its final pose now, and the method returns
        // true.
        if (IsRunningState() && CheckAnimatorState(PlayerState.Running) && IsGrounded()) {
            if (racePlayerInfo.isWin) {
                RaceScene.getInstance().ShipPartShow();
                SetPlayerState(PlayerState.FinishRaceWin);
            }
            else {
                SetPlayerState(PlayerState.FinishRaceLose);
            }
            ResetBuffSpeed();
            _motor.inputMoveDirection = Vector3.zero;
            return true;
        }
        // Otherwise the pose is queued for ChangeRunStateToTargetState. Movement stops unless
        // CancelOtherState reported a climb in progress.
        bool result = CancelOtherState();
        if (racePlayerInfo.isWin) {
            _targetPlayerState = PlayerState.FinishRaceWin;
            RaceScene.getInstance().ShipPartShow();
        }
        else {
            _targetPlayerState = PlayerState.FinishRaceLose;
        }
        if (result) {
            _motor.inputMoveDirection = Vector3.zero;
        }
        return false;
    }

    public void SetShowDeadNoLoop()
    {
        // Needs the bubble created in a show level. The bubble is moved up one parent level before
        // it starts following the head.
        playerAnimator.SetTrigger("isLastShowDead");
        _uiBubble.SetTalk("小花~~");
        _uiBubble.transform.parent = _uiBubble.transform.parent.parent; //注销掉Panel 会恢复原始的大小 不会有放大缩小动画特效
        _uiBubble.StartFollow(headTrans, Vector3.zero, new Vector2(100, 100), 1.0f, true, -1.0f, 0.5f);
    }
    
    public void PackRaceItem(int obstalceType, int obstalceId, string luaFuncName)
    {
        // Holds one item, replacing any earlier one, and shows the item button.
        RaceItemInfo raceItemInfo = new RaceItemInfo(obstalceType, obstalceId, luaFuncName);
        racePlayerInfo.raceItemInfo = raceItemInfo;
        UIRacePlayerController.Instance.ShowBtnItem();
    }

    public Vector3 GetCurrentWaypointDirection()
    {
        // Returns the vector from the racer to its current waypoint, not normalised.
        Transform t = GetCurrentWaypointTransform();
        Vector3 airSlidePointPos = t.position;
        Vector3 point = airSlidePointPos - transform.position;
        return point;
    }

    public Transform GetCurrentWaypointTransform()
    {
        return GetWaypointTransformWithIndex(_splineInput.currentWaypointIndex);
    }

    public Transform GetWaypointTransformWithIndex(int index)
    {
        // The index wraps, so 12 with 10 waypoints selects waypoint 2.
        index %= _splineInput.waypointList.Count;
        return _splineInput.waypointList[index].transform;
    }

    /// <summary>
    /// 会算上多个关键点 例如2个时 3，7
    /// </summary>
    /// <returns>The key index.</returns>
    /// <param name="keyIndex">Key index.</param>
    public int ConvertKeyIndex(int keyIndex)
    {
        // The key index wraps, and the first waypoint index of that key section is returned. With
        // sections starting at 3 and 7, key 3 wraps to 1 and returns 7.
        keyIndex %= _splineInput.keyInfoList.Count;
        SplineKeyInfo keyInfo = _splineInput.keyInfoList[keyIndex];
        return keyInfo.startIndex;
    }

    public string GetWaypointsName()
    {
        return _splineInput.waypointsName;
    }

    public int GetCurrentWaypointIndex()
    {
        return _splineInput.currentWaypointIndex;
    }

    public int GetWpLoopCount()
    {
        return _splineInput.wpLoopCount;
    }

    public AIWaypoint GetWaypoint(int index)
    {
        return _splineInput.GetWaypointByIndex(index);
    }

    /// <summary>
    /// 包含关键点数组
    /// </summary>
    /// <returns>The key index.</returns>
    public int GetCurrentKeyWaypointIndex()
    {
        return _splineInput.currentKeyWaypointIndex;
    }

    public int GetWaypointsLength()
    {
        return _splineInput.waypointList.Count;
    }

    public float GetDistanceToPrevWp()
    {
        return _splineInput.GetDistanceToPrevWp();
    }

    public float GetFinishedTotalDistance()
    {
        // Distance of the completed waypoint segments plus the distance since the previous
        // waypoint.
        return _splineInput.totalDist + GetDistanceToPrevWp();
    }

    public void Respawn4Platform()
    {
        // A fall off a platform stops the racer, applies fall damage, which can end the race
        // through AddHp, and records a Bad result. After 0.5 s the racer is put back.
        SetRacePlayerSpeed(0.0f);
        _isAccelerate = false;
        AddHp(racePlayerInfo.fallDamage, true, true);
        if (isPlayer) {
            UIRacePlayerController.Instance.ShowQTEResult(QTEResult.Bad, QTEInfoType.Obstacle, 0);
        }
        else {
            ProcessQteResult(QTEResult.Bad);
        }
        StartCoroutine(PutPlayerToCurKeyWaypoint(0.5f));
    }

    public void PutPlayerToKeyWp(int keyWpIndex, Vector3 diff)
    {
        _splineInput.PutPlayerToKeyWp(keyWpIndex, diff);
    }

    IEnumerator PutPlayerToCurKeyWaypoint(float time)
    {
        // Re-enables spline input and acceleration and adds a god buff. The racer is placed one
        // unit above the current key waypoint, and its landing then restores start speed.
        yield return new WaitForSeconds(time);
        _splineInput.enabled = true;
        _isAccelerate = true;
        _isRespawnFall = true;
        _playerBuffController.ConstructBuffTaskNode(DalsarexConstant.BUFF_ID_GOD, null, false);
        _splineInput.PutPlayerToKeyWp(_splineInput.currentKeyWaypointIndex, Vector3.up);
    }

    public void ShowCurveQTEUI(AIWaypoint waypoint)
    {
        // A null waypoint reuses the last curve waypoint. If there is none, nothing happens.
        if (waypoint == null) {
            waypoint = _lastCurveUIWP;
        } else {
            _lastCurveUIWP = waypoint;
        }
        if (waypoint == null) {
            return;
        }
        _curveInfo = waypoint.curve;
        // For the local racer, the camera uses the waypoint's camera if it has one, owned by the
        // curve, or otherwise a default curve camera.
        if (isPlayer) {
            UIRacePlayerController.Instance.ShowCurveQTEUI();
            UIRacePlayerController.Instance.StopPlayerNitro();
            CameraInfo camInfo;
            if (waypoint.waypointCam.HasValue()) {
                camInfo = waypoint.waypointCam;
                camInfo.camOwner = CamOwner.Curve;
            } else {
                camInfo = new CameraInfo();
                camInfo.DefaultCurve();
            }
            RaceScene.getInstance().cameraController.AdjustCamera(camInfo);
        }
        else {
            racePlayerInfo.nitroMgr.StopNitro(this);
        }
        _curveQTECount = 0;
        // A racer that is not in a running clip gets _isQTE, which blocks sliding. Acceleration
        // pauses until HideCurveQTEUI.
        if (IsRunningState() && CheckAnimatorState(PlayerState.Running)) {
        }
        else {
            _isQTE = true;
        }
        _isCurveUI = true;
        _isAccelerate = false;
    }

    public void HideCurveQTEUI(AIWaypoint waypoint)
    {
        // Resets the camera and then applies the waypoint's own camera when one is given.
        if (isPlayer) {
            RaceScene.getInstance().cameraController.ResetCamera(0.0f);
            if (waypoint != null && waypoint.waypointCam.HasValue()) {
                CameraInfo camInfo = waypoint.waypointCam;
                camInfo.camOwner = CamOwner.WayPoint;
                RaceScene.getInstance().cameraController.AdjustCamera(camInfo);
            }
            UIRacePlayerController.Instance.HideCurveQTEUI();
        }
        _isAccelerate = true;
        _isQTE = false;
        _isCurveUI = false;
        // Only a pending curve state is dropped.
        if (_targetPlayerState == PlayerState.CurveLeft0 || _targetPlayerState == PlayerState.CurveRight0) {
            _targetPlayerState = PlayerState.None;
        }
        _playerEffectController.DoEffectDrift(EffectOpType.Stop);
        _curveInfo = null;
    }

    public void StartCurveQTE(AIWaypoint waypoint)
    {
        //没出现ShowUI 就不会出现QTE
        if (!_isCurveUI) {
            // The UI is shown first if it was not already up.
            ShowCurveQTEUI(null);
        }
        _curveInfo = waypoint.curve;
        if (isPlayer) {
            UIRacePlayerController.Instance.StartCurveQTE(_curveInfo);
        } else if (!isPVPOpp) {
            _playerAI.StartCurveQTE();
        }
        // Counts each curve attempt, and a new result is awaited.
        _curveQTECount++;
        _isCurve = true;
        _hasCurveResult = false;
    }

    public void EndCurveQTE()
    {
        // Does nothing if no curve QTE is running.
        if (!_isCurve) {
            return;
        }
        if (isPlayer) {
            UIRacePlayerController.Instance.EndCurveQTE();
        } else if (!isPVPOpp) {
            _playerAI.EndCurveQTE();
        }
        _playerEffectController.DoEffectDrift(EffectOpType.Stop);
        _isCurve = false;
        _curveInfo = null;
        // A curve that ends without any result counts as Bad.
        if (!_hasCurveResult) {
            DoCurveQTEExtra(QTEResult.Bad); //自动失败
        }
    }
    
    public void DoCurveQTEBase()
    {
        // Runs once per curve, until a result arrives. Motor speed becomes curSpeed × (1 +
        // SPEED_CURVE_BASE), and the lean follows the curve's direction.
        if (_curveInfo == null || _hasCurveResult) {
            return;
        }
        float targetSpeed = racePlayerInfo.curSpeed * (1.0f + DalsarexConstant.SPEED_CURVE_BASE);
        SetMotorMaxSpeed(targetSpeed);
        if (_curveInfo.curveDirection == CurveDirection.Left) {
            SetPlayerState(PlayerState.CurveLeft0);
        }
        else {
            SetPlayerState(PlayerState.CurveRight0);
        }
        if (isPlayer) {
            AudioSource sound = AudioManager.GetInstance().PlayEffect(SoundConstant.EFFECT_DRIFT, Camera.main.transform, 1);
        }
        else {
            AudioSource sound = AudioManager.GetInstance().PlayEffect(SoundConstant.EFFECT_DRIFT, transform, 1);
        }
    }

    public void DoCurveQTEExtra(QTEResult result)
    {
        // Finished racers ignore curve results.
        if (racePlayerInfo.isFinish) {
            return;
        }
        // Perfect and Good give their BuffDash boosts. Bad gives the base boost with no state and
        // stumbles, and Miss only stumbles.
        if (result == QTEResult.Perfect) {
            racePlayerInfo.curvePerfectCount.AddValue(1);
            _playerBuffController.ConstructBuffTaskNode(DalsarexConstant.SPEED_CURVE_EXTRA_PERFECT, PlayerState.BuffDash, DalsarexConstant.DURATION_QTE_CURVE);
        } else if (result == QTEResult.Good) {
            racePlayerInfo.curveGoodCount.AddValue(1);
            _playerBuffController.ConstructBuffTaskNode(DalsarexConstant.SPEED_CURVE_EXTRA_GOOD, PlayerState.BuffDash, DalsarexConstant.DURATION_QTE_CURVE);
        } else if (result == QTEResult.Bad) {
            racePlayerInfo.curveBadCount.AddValue(1);
            _playerBuffController.ConstructBuffTaskNode(DalsarexConstant.SPEED_CURVE_BASE, PlayerState.None, DalsarexConstant.DURATION_QTE_CURVE);
            SetPlayerState(PlayerState.Stumble);
        } else if (result == QTEResult.Miss) {
            racePlayerInfo.curveMissCount.AddValue(1);
            SetPlayerState(PlayerState.Stumble);
        }
        _playerEffectController.DoEffectDrift(EffectOpType.Stop);
        if (isPlayer) {
            NotificationDelegateCenter.getInstance().PostNotification(CmdConstant.RACE_TARGET_PREFIX +
            (int)RaceTargetType.Curve, NotificationPool.GetInstance().GetNote((int)RaceTargetType.Curve));
        }
        // Stops EndCurveQTE from adding a Bad result.
        _hasCurveResult = true;
    }

    public void EndCurveForce()
    {
        // Ends whichever of the QTE and the curve UI is still active.
        if (_isCurve) {
            EndCurveQTE();
        }
        if (_isCurveUI) {
            HideCurveQTEUI(null);
        }
    }

    #region "NITRO"

    public bool StartNitro(bool isSceneShow = false)
    {
        // The local racer cannot start nitro while hit.
        if (isPlayer) {
            if (playerState == PlayerState.Hit01 || playerState == PlayerState.Hit02 || playerState == PlayerState.Hit03) {
                return false;
            }
        }
        _playerEffectController.DoEffectNitro(EffectOpType.Play);
        SetPlayerState(_nitroCoreState);
        SetIgnoreGravity(true);
        _isNitro = true;
        // Scene-show nitro stops after the visuals, the state and turning gravity off.
        if (isSceneShow) {
            return true;
        }
        _playerEmotion.ShowEmotion((int)RabbitEmotion.NitroStart, true);
        // Clears slide and jump count and disarms the dash window. Speed is raised to at least
        // start speed, and motor speed becomes curSpeed × (1 + nitroSpeed), for example 6 × 1.5 =
        // 9 before the cap.
        _motor.inputAirSlide = false;
        _motor.jumping.jumpCount = 0;
        _airSlideUpTime = Time.time - 5.0f;
        _airSlideUpDTG = 10;
        if (racePlayerInfo.curSpeed < racePlayerInfo.startSpeedPerSec) { //修正速度
            racePlayerInfo.SetCurSpeed(racePlayerInfo.startSpeedPerSec);
        }
        float newSpeed = racePlayerInfo.curSpeed * (1.0f + racePlayerInfo.nitroMgr.nitroSpeed);
        SetMotorMaxSpeed(newSpeed);
        racePlayerInfo.nitroCount.AddValue(1);
        racePlayerInfo.nitroMgr.nitroStartTime = Time.time;
        if (isPlayer) {
            // Random.Range(1, 100) returns 1 to 99, so 34 of those values play the voice clip.
            if (Random.Range(1, 100) < 35) {
                AudioSource soundSlog = AudioManager.GetInstance().PlayEffect(racePlayerInfo.audioClipNitro, Camera.main.transform, 1.0f, true, false, 0f);
            }
            AudioSource sound = AudioManager.GetInstance().PlayEffect(SoundConstant.EFFECT_NITRO, Camera.main.transform, 1.0f);
            RaceScene.getInstance().cameraController.ChangeFov(DalsarexConstant.NITRO_FOV);
        }
        else {
            if (Random.Range(1, 100) < 35) {
                AudioSource soundSlog = AudioManager.GetInstance().PlayEffect(racePlayerInfo.audioClipNitro, transform, 1.0f);
            }
            AudioSource sound = AudioManager.GetInstance().PlayEffect(SoundConstant.EFFECT_NITRO, transform, 1.0f);
        }
        _playerSkillController.DoTrigger(SkillTriggerType.Nitro, 0);
        _playerSkillController.DoSkillFXStart(1);
        if (RaceManager.getInstance().raceInfo.raceType == RaceType.PVP && isPlayer) { //玩家才需要发送
            PVPNetwork.getInstance().DoSyncAction(PlayerActType.NitroStart);
        }
        _motor.inputJump = false;
        return true;
    }

    public void StopNitro(bool isSceneShow = false)
    {
        EndNitro(isSceneShow);
    }

    public void EndNitro(bool isSceneShow = false)
    {
        // A normal stop needs a started race and active nitro. The scene-show variant skips both
        // checks.
        if (!isSceneShow) {
            if (!racePlayerInfo.isStart || !_isNitro) {
                return;
            }
        }
        _playerEffectController.DoEffectNitro(EffectOpType.Stop);
        // Only a grounded racer returns to Running here. In the air the nitro pose stays until
        // landing.
        if (IsNitroState() && IsGrounded()) {
            SetPlayerState(PlayerState.Running);
            if (_neController != null) {
                _neController.Hide();
            }
        }
        SetIgnoreGravity(false);
        _isNitro = false;
        if (isSceneShow) {
            return;
        }
        // Motor speed drops back to curSpeed.
        SyncMotorMaxSpeed();
        if (isPlayer && !isSceneShow) {
            RaceScene.getInstance().cameraController.ResetFov();
        }
        _playerSkillController.DoTrigger(SkillTriggerType.Nitro, -1);
        _playerSkillController.DoSkillFXStop(1);
        _playerSkillController.DoSkillFXStop(2);
        // Nitro time is added to the totals, and counted as air time too when the racer is more
        // than 0.1 above the ground at the end.
        racePlayerInfo.nitroTotalDuration.AddValue(Time.time - racePlayerInfo.nitroMgr.nitroStartTime);
        if (_motor.distanceToGround > 0.1f) {
            racePlayerInfo.airNitroTotalDuration += (Time.time - racePlayerInfo.nitroMgr.nitroStartTime);
        }
        racePlayerInfo.nitroMgr.nitroStartTime = 0.0f;
        NotificationDelegateCenter.getInstance().PostNotification(CmdConstant.RACE_TARGET_PREFIX +
            (int)RaceTargetType.Nitro, NotificationPool.GetInstance().GetNote((int)RaceTargetType.Nitro));
        if (RaceManager.getInstance().raceInfo.raceType == RaceType.PVP && isPlayer) { //玩家才需要发送
            PVPNetwork.getInstance().DoSyncAction(PlayerActType.NitroEnd);
        }
    }

    public void AddNitro(int value)
    {
        // Negative values are passed on as well; AddHp uses them to take nitro away.
        if (value == 0) {
            return;
        }
        if (isPlayer) {
            UIRacePlayerController.Instance.nitroModule_Imp.CollectNitro(value, false);
        } else {
            racePlayerInfo.nitroMgr.AddNitroValue(value, null);
        }
    }

    public void ShowNitroEquipment()
    {
        if (_neController != null) {
            _neController.Show();
        }
    }

    public void HideNitroEquipment()
    {
        if (_neController != null) {
            _neController.Hide();
        }
    }

    public void ShowNitroTail()
    {
        if (_neController != null) {
            _neController.ShowTail(0f);
        }
    }

    public void HideNitroTail()
    {
        if (_neController != null) {
            _neController.HideTail();
        }
    }

    private void InitNitroCapsule(string adjust)
    {
        // Expects six comma-separated values: centre x, y, z, radius, height and direction. For
        // example, "0,0.5,0,0.3,1.2,2" gives centre (0,0.5,0), radius 0.3, height 1.2 and the Z
        // axis. Missing text sets radius -1, which SetPlayerState reads as no change.
        if (!string.IsNullOrEmpty(adjust)) {
            string[] adjustArr = adjust.Split(',');
            _nitroCapsuleCenter = new Vector3(float.Parse(adjustArr[0]), float.Parse(adjustArr[1]), float.Parse(adjustArr[2]));
            _nitroCapsuleRadius = float.Parse(adjustArr[3]);
            _nitroCapsuleHeight = float.Parse(adjustArr[4]);
            _nitroCapsuleDirction = int.Parse(adjustArr[5]);
        }
        else {
            _nitroCapsuleCenter = Vector3.zero;
            _nitroCapsuleRadius = -1.0f;
            _nitroCapsuleHeight = -1.0f;
            _nitroCapsuleDirction = -1;
        }
        
    }

    public void RefreshNitroSpeed()
    {
        // Applies a new curSpeed under nitro, using the same formula as StartNitro.
        if (_isNitro) {
            float newSpeed = racePlayerInfo.curSpeed * (1.0f + racePlayerInfo.nitroMgr.nitroSpeed);
            SetMotorMaxSpeed(newSpeed);
        }
    }

    #endregion

    #region "Shield"

    public void HideMat()
    {
        // Shows or hides every model object without changing materials.
        for (int i = 0; i < modelGoArr.Length; i++) {
            GameObject tempGo = modelGoArr[i];
            tempGo.SetActive(false);
        }
    }

    public void ShowMat()
    {
        for (int i = 0; i < modelGoArr.Length; i++) {
            GameObject tempGo = modelGoArr[i];
            tempGo.SetActive(true);
        }
    }

    public void ChangeMatToTransparent()
    {
        // Each material gets the transparent shader and the colour of the model's first material
        // with alpha about 0.39.
        if (_curMatType == 1) {
            return;
        }
        for (int i = 0; i < modelGoArr.Length; i++) {
            GameObject tempGo = modelGoArr[i];
            Color newColor = tempGo.renderer.material.color;
            newColor.a = 0.39215687f;
            for (int j = 0; j < tempGo.renderer.materials.Length; j++) {
                tempGo.renderer.materials[j].shader = _transparentShader;
                tempGo.renderer.materials[j].color = newColor;
            }
        }
        _curMatType = 1;
    }

    public void ChangeMatToSkillShader()
    {
        // Uses the shader looked up in Start. Main, emission and rim colours are set on every
        // material.
        if (_curMatType == 2) {
            return;
        }
        for (int i = 0; i < modelGoArr.Length; i++) {
            GameObject tempGo = modelGoArr[i];
            Color color1 = Color.white;
            Color color2 = new Color(0.27450982f, 0.27450982f, 0.27450982f, 1f);
            Color color3 = new Color(0.09803922f, 0.22352941f, 0.2784314f, 1f);
            for (int j = 0; j < tempGo.renderer.materials.Length; j++) {
                tempGo.renderer.materials[j].shader = _skillShader;
                tempGo.renderer.materials[j].SetColor("Main Color", color1);
                tempGo.renderer.materials[j].SetColor("Emission Color", color2);
                tempGo.renderer.materials[j].SetColor("Rim Color", color3);
            }
        }
        _inSkillMat = true;
        _curMatType = 2;
    }

    public void ChangeMatOutline()
    {
    }

    public void ResetMatOutline()
    {
    }

    public void ResetMat()
    {
        // Restores the materials saved in Awake and clears the skill-shader memory.
        if (_curMatType == 0) {
            return;
        }
        for (int i = 0; i < modelGoArr.Length; i++) {
            GameObject tempGo = modelGoArr[i];
            tempGo.renderer.materials = _modelOldMatArr[i];
        }
        _curMatType = 0;
        _inSkillMat = false;
    }

    #endregion

    #region "Skill"

    /// <summary>
    /// 以该速度飞行 直到 到达下一个 waypoint
    /// </summary>
    /// <param name="speedFollowWP">Speed follow WP.</param>
    public void StartFollowY(float speedFollowWP)
    {
        // The motor flags are set even for a frozen PVP opponent. Other racers enter Fly, lose
        // nitro and move at the given speed until EndFollowY.
        _motor.isFixedFollowWP = true;
        _motor.inputAirSlide = false;
        isFixedFollowWP = true;
        if (isPVPOpp) {
            return;
        }
        SetPlayerState(PlayerState.Fly);
        if (isPlayer) {
            UIRacePlayerController.Instance.StopPlayerNitro();
            UIRacePlayerController.Instance.HideDefault();
        } else {
            racePlayerInfo.nitroMgr.StopNitro(this);
        }
        SetMotorMaxSpeed(speedFollowWP);
        PlayerOffBoard(true);
    }

    public void EndFollowY()
    {
        // Does nothing unless a follow is active, then hands control back to gravity as Falling.
        if (!isFixedFollowWP) {
            return;
        }
        _motor.isFixedFollowWP = false;
        isFixedFollowWP = false;
        if (isPVPOpp) {
            return;
        }
        SetPlayerState(PlayerState.Falling);
        if (isPlayer) {
            UIRacePlayerController.Instance.ShowDefault(false);
        }
    }

    #endregion

    public void PlayerCool(string obstacleGenId, int coolType)
    {
        // Type 0 is ignored. The count still rises during nitro or a slide, but the cool animation
        // plays only in a first jump.
        if (coolType == 0 || isPVPOpp) {
            return;
        }
        racePlayerInfo.coolCount.AddValue(1);
        if (isPlayer) {
            NotificationDelegateCenter.getInstance().PostNotification(CmdConstant.RACE_TARGET_PREFIX + (int)RaceTargetType.Cool,
            NotificationPool.GetInstance().GetNote((int)RaceTargetType.Cool));
        }
        if (_isNitro || playerState == PlayerState.AirSliding) {
            return;
        }
        if (coolType == 1 && playerState == PlayerState.Jumping1st) {
            playerAnimator.SetTrigger(DalsarexConstant.ANIMATOR_PARAM_IS_COOL1);
        } else if(coolType == 2 && playerState == PlayerState.Jumping1st) {
            playerAnimator.SetTrigger(DalsarexConstant.ANIMATOR_PARAM_IS_COOL2);
        }
    }

    IEnumerator PlayerCool2()
    {
        yield return new WaitForSeconds(0.1f);
    }

    public void PlayerPassObstacle(string obstacleGenId = null, bool isNow = false)
    {
        // Settles queued obstacles. The id passed in is removed without counting as passed,
        // because FailToPassObstacle records that failure. Others count once their check time
        // passes, or at once with isNow.
        for (int i = 0, length = racePlayerInfo.toPassObstacleInfoList.Count; i < length; i++) {
            PassObstacleInfo obInfo = racePlayerInfo.toPassObstacleInfoList[i];
               
            if (obInfo.obsGenId == obstacleGenId) {
                tempList.Add(racePlayerInfo.GetObstacleKey(obInfo.obsGenId));
            } else if (isNow || Time.time > obInfo.checkTime) {

                racePlayerInfo.AddPassedObstacle(obInfo);
                tempList.Add(racePlayerInfo.GetObstacleKey(obInfo.obsGenId));
                
                // Only the local racer gets fruit score, HUD results and fire-circle
                // notifications.
                if (isPlayer) {
                    int addScore = racePlayerInfo.AddFruitCount(obInfo);
                    AddScore(addScore);
                    if (obInfo.result == QTEResult.Perfect || obInfo.result == QTEResult.Good) {
                        UIRacePlayerController.Instance.ShowQTEResult(obInfo.result, QTEInfoType.Obstacle, obInfo.fruitType);
                    }
                    if (obInfo.obstalceType == (int)ObstacleType.FireCircle && obInfo.result == QTEResult.Perfect) {
                        racePlayerInfo.fireCircle.AddValue(1);
                        NotificationDelegateCenter.getInstance().PostNotification(CmdConstant.RACE_TARGET_PREFIX + (int)RaceTargetType.FireCircle, 
                            NotificationPool.GetInstance().GetNote((int)RaceTargetType.FireCircle));
                    }
                }
                if (obInfo.result == QTEResult.Perfect) {
                    _playerEmotion.ShowEmotion((int)RabbitEmotion.PerfectObstacle, true);
                }
            }
        }
        // Keys are removed after the loop, because the list cannot change while it is being
        // walked.
        for (int i = 0, length = tempList.Count; i < length; i++) {
            racePlayerInfo.RemoveToPassObstacle(tempList[i]);
        }
        tempList.Clear();
    }

    public void MarkToPassObstacle(string obstacleGenId, DataObstaclePrefab obsInfo, QTEResult result)
    {
        // An obstacle that is already settled is not queued again.
        if (racePlayerInfo.CheckObstaclePassed(obstacleGenId)) { //被后面物体 提前将这个物体做了记录
            return;
        }
        racePlayerInfo.AddToPassObstacle(obstacleGenId, obsInfo, result);
        if (racePlayerInfo.isBigMario) {
            racePlayerInfo.marioHitObsCount++;
        }
    }

    public void FailToPassObstacle(string obstacleGenId, ObstacleType obsType)
    {
        // Settles every queued obstacle at once, then records this one as failed.
        PlayerPassObstacle(obstacleGenId, true);
        racePlayerInfo.AddPassedObstacleFail(obstacleGenId);
        if (isPlayer) {
            UIRacePlayerController.Instance.ShowQTEResult(QTEResult.Bad, QTEInfoType.Obstacle, 0);
        }
        racePlayerInfo.failObsCount++;
        if (_isNitro) {
            racePlayerInfo.nitroFailObsCount++;
        }
        if (obsType == ObstacleType.Bomb) {
            _playerEmotion.ShowEmotion((int)RabbitEmotion.FailObstacle, true);
        }
    }

    public void AddGold(int value)
    {
        // The treasure display updates only when gold is the level's treasure type.
        int goldAfter = racePlayerInfo.AddGold(value);
        if (isPlayer && RaceManager.getInstance().raceInfo.treasureType == TreasureSpaceType.Gold) {
            UIRacePlayerController.Instance.UpdateTreasureSpaceValue(racePlayerInfo.curGold.GetValue());
        }
    }

    public void AddGoldTimes(float value)
    {
        // Multiply and divide by the same value to undo a gold boost.
        racePlayerInfo.goldFactor.MultiValue(value);
        _playerEffectController.DoEffectGoldTimes(EffectOpType.Play);
    }

    public void EndGoldTimes(float value)
    {
        racePlayerInfo.goldFactor.DivisionValue(value);
        _playerEffectController.DoEffectGoldTimes(EffectOpType.Stop);
    }

    public void AddScore(int value)
    {
        int scoreAfter = racePlayerInfo.AddScore(value);
        if (isPlayer) {
            UIRacePlayerController.Instance.UpdateScore(racePlayerInfo.curScore.GetValue());
            NotificationDelegateCenter.getInstance().PostNotification(CmdConstant.RACE_TARGET_PREFIX + (int)RaceTargetType.Score,
            NotificationPool.GetInstance().GetNote((int)RaceTargetType.Score));
        }
    }

    public void AddScoreTimes(float value)
    {
        // The score effect shows while the factor is 2 or more. EndScoreTimes divides the factor
        // back down.
        racePlayerInfo.scoreFactor.MultiValue(value);
        if (racePlayerInfo.scoreFactor.GetValue() >= 2.0f) {
            _playerEffectController.DoEffectScoreTimes(EffectOpType.Play);
        }
        if (isPlayer) {
            UIRacePlayerController.Instance.ShowScoreBonus(racePlayerInfo.scoreFactor.GetValue() * racePlayerInfo.curScoreComboBonusTimes.GetValue());
        }
    }

    public void EndScoreTimes(float value)
    {
        racePlayerInfo.scoreFactor.DivisionValue(value);
        if (racePlayerInfo.scoreFactor.GetValue() < 2.0f) {
            _playerEffectController.DoEffectScoreTimes(EffectOpType.Stop);
        }
        if (isPlayer) {
            UIRacePlayerController.Instance.ShowScoreBonus(racePlayerInfo.scoreFactor.GetValue() * racePlayerInfo.curScoreComboBonusTimes.GetValue());
        }
    }

    private void AddCombo(int count)
    {
        // Only the local racer gets the multiplier. Below 10 combo it is 1, otherwise 1 +
        // floor(combo/10)/10 capped at 2; for example 27 gives 1.2 and 100 or more gives 2. A
        // sound plays when it rises.
        racePlayerInfo.curCombo.AddValue(count);
        racePlayerInfo.curComboOther.AddValue(count);
        if (isPlayer) {
            float scoreCombo;
            int curCombo = racePlayerInfo.curCombo.GetValue();
            if (curCombo < 10) {
                scoreCombo = 1.0f;
            } else {
                scoreCombo = 1.0f + (curCombo / 10) / 10.0f;
                scoreCombo = Mathf.Min(scoreCombo, 2.0f);
            }
            if (scoreCombo > racePlayerInfo.curScoreComboBonusTimes.GetValue()) {
                AudioManager.GetInstance().PlayEffect(SoundConstant.EFFECT_SCORE_BONUS, Camera.main.transform, 1.0f);
            }
            racePlayerInfo.curScoreComboBonusTimes.SetValue(scoreCombo);
            UIRacePlayerController.Instance.ShowScoreBonus(racePlayerInfo.scoreFactor.GetValue() * racePlayerInfo.curScoreComboBonusTimes.GetValue());
            NotificationDelegateCenter.getInstance().PostNotification(CmdConstant.RACE_TARGET_PREFIX + (int)RaceTargetType.Combo,
            NotificationPool.GetInstance().GetNote((int)RaceTargetType.Combo));
            // Combo thresholds reported by IsReachCombo grant their buffs.
            int result = racePlayerInfo.IsReachCombo();
            if (result == 1) {
                _playerBuffController.ConstructBuffTaskNode(DalsarexConstant.BUFF_ID_COMBO1, null, false);
            } else if (result == 2) {
                _playerBuffController.ConstructBuffTaskNode(DalsarexConstant.BUFF_ID_COMBO2_2, null, false);
            }
        }
    }

    private void BreakCombo()
    {
        // Stores the best combo before resetting it, and the local racer's multiplier returns to
        // 1.
        if (racePlayerInfo.curCombo.GetValue() > racePlayerInfo.maxCombo.GetValue()) {
            racePlayerInfo.maxCombo.SetValue(racePlayerInfo.curCombo.GetValue());
        }
        racePlayerInfo.curCombo.SetValue(0);
        racePlayerInfo.ResetReachCombo();
        //分数bonus清0
        if (isPlayer) {
            racePlayerInfo.curScoreComboBonusTimes.SetValue(1f);
            UIRacePlayerController.Instance.ShowScoreBonus(racePlayerInfo.scoreFactor.GetValue() * racePlayerInfo.curScoreComboBonusTimes.GetValue());
        }
    }

    public void ProcessQteResult(QTEResult result)
    {
        // Perfect adds 2 to the combo and Good adds 1. Bad and any other result break it.
        if (result == QTEResult.Perfect) {
            racePlayerInfo.perfectCount.AddValue(1);
            AddCombo(2);
            if (isPlayer) {
                if (Random.Range(1, 100) < 35) {
                    AudioSource soundSlog = AudioManager.GetInstance().PlayEffect(racePlayerInfo.audioClipPerfect, Camera.main.transform, 1.0f, true, false, 0f);
                }
                UIRacePlayerController.Instance.nitroModule_Imp.CollectNitro(DalsarexConstant.PERFECT_NITRO_BASE, true);
                NotificationDelegateCenter.getInstance().PostNotification(CmdConstant.RACE_TARGET_PREFIX + (int)RaceTargetType.Perfect,
                    NotificationPool.GetInstance().GetNote((int)RaceTargetType.Perfect));
            } else {
                if (Random.Range(1, 100) < 35) {
                    AudioSource soundSlog = AudioManager.GetInstance().PlayEffect(racePlayerInfo.audioClipPerfect, transform, 1.0f);
                }
            }
            _playerSkillController.DoTrigger(SkillTriggerType.Perfect, 1.0f);
        }
        else if (result == QTEResult.Good) {
            racePlayerInfo.goodCount.AddValue(1);
            AddCombo(1);
        } else if (result == QTEResult.Bad) {
            racePlayerInfo.badCount.AddValue(1);
            BreakCombo();
        } else {
            racePlayerInfo.missCount.AddValue(1);
            BreakCombo();
        }
    }

    /// <summary>
    /// 给生命值可以加到max +value
    /// </summary>
    /// <param name="deltaValue"></param>
    public void AddHp(float deltaValue, bool isPlatform = false, bool isObs = true)
    {
        
        // Healing at full HP is ignored. Obstacle amounts, healing included, scale by the Endless
        // damage factor or the level's damage factor.
        if (deltaValue > 0 && racePlayerInfo.curHp.GetValue() >= racePlayerInfo.totalHp.GetValue()) {
            return;
        }
        if (isObs) {
            RaceInfo raceInfo = RaceManager.getInstance().raceInfo;
            if (raceInfo.raceType == RaceType.Endless) {
                deltaValue *= raceInfo.GetEndlessDamageFactor();
            }
            else {
                deltaValue *= raceInfo.dataLevel.levelDamageFactor;
            }
        }
        bool addResult = racePlayerInfo.AddHp(deltaValue);
        if (isPlayer) {
            UIRacePlayerController.Instance.UpdateHpBar(racePlayerInfo.curHp.GetValue(), racePlayerInfo.totalHp.GetValue(), deltaValue);
            // A true result from AddHp ends the local racer's race with an HP loss. In PVP this is
            // also sent over the network.
            if (addResult) {
                RaceScene.getInstance().FinishRacingWithResult(false, this, false, LoseType.Hp, isPlatform);
                if (RaceManager.getInstance().raceInfo.raceType == RaceType.PVP) {
                    PVPNetwork.getInstance().DoSyncAction(PlayerActType.PVPDead);
                }
            }
        }
        _playerSkillController.DoTrigger(SkillTriggerType.HpPercent, racePlayerInfo.curHp.GetValue() / racePlayerInfo.totalHp.GetValue());
        // Damage can drop a small nitro pickup that bounces forward over 0.5 s and takes loseNitro
        // from the racer.
        if (deltaValue < 0 && racePlayerInfo.CanLoseNitro() && !isShowLevel) {
            DataObstaclePrefab data = ConfigDataModel.getInstance().GetObstacleEle((int)ObstacleType.NitroPickupSmall, 1);
            ObstacleModelBase ob = ObstacleManager.getInstance().GenObstacleGo(data, null, true);
            if (ob != null) {
                Vector3 p1 = this.transform.position + 0.5f * transform.forward;
                p1 += Vector3.up;
                Vector3 p0 = this.transform.position;
                // The path goes from the racer up to a midpoint raised one unit, then to a point
                // half a unit ahead and one unit up.
                Vector3 p2 = (p0 + p1) / 2 + Vector3.up; //弹起来
                Vector3 p3 = p1;
                Vector3[] path = new Vector3[]{
                    p0, p2, p3
                };
                // Child obstacles are moved through their parent.
                if (ob.isChildGo) {
                    ob.transform.parent.position = this.transform.position;
                    ob.transform.parent.DOPath(path, 0.5f, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Ease.OutCubic);
                }
                else {
                    ob.transform.position = this.transform.position;
                    ob.transform.DOPath(path, 0.5f, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Ease.OutCubic);
                }
                ob.genPlayerId = racePlayerInfo.playerId;
                ob.genTime = Time.time;
                ob.SetOldTransformInfo();
                ob.ShowObstacle();
            }
            AddNitro(-racePlayerInfo.nitroMgr.loseNitro);
        }
    }

    public void AddEnergy(int value)
    {
        int energyAfter = racePlayerInfo.AddEnergy(value);
        if (isPlayer && RaceManager.getInstance().raceInfo.treasureType == TreasureSpaceType.Energy) {
            UIRacePlayerController.Instance.UpdateTreasureSpaceValue(racePlayerInfo.curEnergy.GetValue());
        }
    }

    public void PlayerShieldBegin(ShieldBuff shieldBuff)
    {
        // HitProtect starts the timer for the transparent model. RabbitSkill2 hides the model and
        // makes the racer invulnerable. Other shields show a skill or plain shield effect.
        if (shieldBuff.shieldType == ShieldType.HitProtect) {
            _isHitProtect = true;
            _hitProtectTime = Time.time;
        } else if (shieldBuff.shieldType == ShieldType.RabbitSkill2) {
            HideMat();
            _playerEffectController.DoEffectShieldSkill2();
            _isGod = true;
        } else if (shieldBuff.skillInfo != null) {
            _playerEffectController.DoEffectShieldSkill(EffectOpType.Play);
        } else {
            _playerEffectController.DoEffectShield(EffectOpType.Play);
        }
    }

    public void PlayerShieldEnd(ShieldBuff shieldBuff)
    {
        // Ending HitProtect restores the skill or original materials.
        if (shieldBuff.shieldType == ShieldType.HitProtect) {
            if (_inSkillMat) {
                ChangeMatToSkillShader();
            }
            else {
                ResetMat();
            }
            _isHitProtect = false;
            _hitProtectTime = 0;
        } else if (shieldBuff.shieldType == ShieldType.RabbitSkill2) {
            ShowMat();
            _playerEffectController.DoEffectShieldSkill2();
            _isGod = false;
        } else if (shieldBuff.skillInfo != null) {
            // Skill and plain shield effects stop only when no shield of that kind remains.
            if (!_playerBuffController.CheckInShield(true)) {
                _playerEffectController.DoEffectShieldSkill(EffectOpType.Stop);
                _playerEffectController.DoEffectShieldSkillEnd();
                _playerSkillController.DoEndSkillEffect(shieldBuff.skillInfo);
            }
        } else {
            if (!_playerBuffController.CheckInShield(false)) {
                _playerEffectController.DoEffectShield(EffectOpType.Stop);
                _playerEffectController.DoEffectShieldEnd();
            }
        }
    }

    public bool IsGod()
    {
        // A finished racer also counts as invulnerable.
        return _isGod || racePlayerInfo.isFinish;
    }

    public bool IsHitProtect()
    {
        return _isHitProtect || racePlayerInfo.isFinish;
    }

    public void PlayerMagnetBegin(float radius)
    {
        _playerMagnet.gameObject.SetActive(true);
        _playerMagnet.SetMagnetInfo(radius, racePlayerInfo.trackId);
        _playerEffectController.DoEffectMagnet(EffectOpType.Play);
    }

    public void PlayerMagnetEnd()
    {
        // The magnet turns off only when no magnet buff remains. PlayerMagnetForceEnd ignores
        // buffs.
        if (!_playerBuffController.CheckInMagnet()) {
            _playerMagnet.gameObject.SetActive(false);
            _playerEffectController.DoEffectMagnet(EffectOpType.Stop);
        }
    }

    public void PlayerMagnetForceEnd()
    {
        _playerMagnet.gameObject.SetActive(false);
        _playerEffectController.DoEffectMagnet(EffectOpType.Stop);
    }

    public void PlayerMarioBegin()
    {
        // A second start while already big is ignored.
        if (racePlayerInfo.isBigMario) {
            return;
        }
        if (isPlayer) {
            AudioSource sound = AudioManager.GetInstance().PlayEffect(SoundConstant.EFFECT_MARIO, Camera.main.transform, 1.0f);
        }
        else {
            AudioSource sound = AudioManager.GetInstance().PlayEffect(SoundConstant.EFFECT_MARIO, transform, 1.0f);
        }
        racePlayerInfo.isBigMario = true;
        // Scales 2.8, then 2.0, then 2.5 over 0.4 s after stopping earlier tweens. The model lifts
        // slightly, skin width doubles and the shadow grows 2.5 times.
        Sequence s = DOTween.Sequence();
        transform.DOKill();
        s.Append(transform.DOScale(new Vector3(2.8f, 2.8f, 2.8f), 0.2f));
        s.Append(transform.DOScale(new Vector3(2.0f, 2.0f, 2.0f), 0.1f));
        s.Append(transform.DOScale(new Vector3(2.5f, 2.5f, 2.5f), 0.1f));
        _playerModel.position += Vector3.up * 0.015f;
        _motor.bpSkinWidth = 0.08f;
        _oldProjectorValue1 = _shadowProjector.farClipPlane;
        _oldProjectorValue2 = _shadowProjector.orthographicSize;
        _shadowProjector.farClipPlane *= 2.5f;
        _shadowProjector.orthographicSize *= 2.5f;
        _playerEffectController.DoEffectMarioRun(EffectOpType.Play);
        racePlayerInfo.bigMarioCount.AddValue(1);
        if (isPlayer) {
            NotificationDelegateCenter.getInstance().PostNotification(CmdConstant.RACE_TARGET_PREFIX + (int)(RaceTargetType.BigMario),
                NotificationPool.GetInstance().GetNote((int)RaceTargetType.BigMario));
        }
        _playerEmotion.ShowEmotion((int)RabbitEmotion.PerfectObstacle, false);
    }

    public void PlayerMarioEnd(bool isFinish = false)
    {
        // Shrinks back to 1 over 1 s and lifts the racer 0.2, so a fall follows. In Endless after
        // the finish, the landing skips race handling. A god buff follows unless the race is
        // finishing.
        if (racePlayerInfo.isBigMario) {
            if (RaceManager.getInstance().raceInfo.raceType == RaceType.Endless && racePlayerInfo.isFinish) {
                _isMarioEndInRespawnCountDown = true;
            }
            transform.DOKill();
            transform.DOScale(new Vector3(1.0f, 1.0f, 1.0f), 1.0f).SetEase(Ease.OutExpo);
            _playerModel.localPosition = Vector3.zero;
            racePlayerInfo.isBigMario = false;
            transform.position += transform.up * 0.2f;
            _isMarioFall = true;
            _shadowProjector.farClipPlane = _oldProjectorValue1;
            _shadowProjector.orthographicSize = _oldProjectorValue2;
            _motor.bpSkinWidth = 0.04f;
            _playerEffectController.DoEffectMarioRun(EffectOpType.Stop);
            _playerEmotion.ShowEmotion((int)RabbitEmotion.MarioEnd, false);
            if(!isFinish) {
                _playerBuffController.ConstructBuffTaskNode(DalsarexConstant.BUFF_ID_GOD, null, false);
            }
        }
    }

    public void PlayerFireEffect()
    {
        _playerEffectController.DoEffectFireCircle();
    }

    public void PlayerMarioHitEffect(Vector3 pos)
    {
        _playerEffectController.DoEffectMarioHit(pos, _controllerComponent.height);
    }

    public void PlayerExceed()
    {
        // Only counts during the race. An overtake in nitro adds to the nitro overtake count.
        if (RaceScene.getInstance().raceInfo.raceState == RaceState.Racing) {
            if (_isNitro) {
                racePlayerInfo.nitroExceed++;
                _playerEmotion.ShowEmotion((int)RabbitEmotion.NitroCrager, true);
            } else {
                _playerEmotion.ShowEmotion((int)RabbitEmotion.Exceed, true);
            }
        }
    }

    public void SaveReplayToString()
    {
        // Stores the replay as a string on the data record. SaveReplay writes it to a file
        // instead.
        string replay = _playerReplay.GetStrData(racePlayerInfo);
        racePlayerInfo.actReplay = replay;
    }

    public void SaveReplay()
    {
        _playerReplay.SaveToFile(racePlayerInfo);
    }

    public void PlayerDistTooClose()
    {
        // A close racer marks the local racer's head, while other racers turn transparent.
        if (racePlayerInfo.IsRacing()) {
            if (isPlayer) {
                _playerEffectController.DoEffectHeadMark(EffectOpType.Play);
            }
            else {
                ChangeMatToTransparent();
            }
        }
    }

    public void PlayerDistReset()
    {
        // Undoes PlayerDistTooClose, keeping a permanent head mark and returning others to their
        // current material kind.
        if (racePlayerInfo.IsRacing()) {
            if (isPlayer) {
                if (!_isAlwaysShowHeadMark) {
                    _playerEffectController.DoEffectHeadMark(EffectOpType.Stop);
                }
            }
            else {
                if (_inSkillMat) {
                    ChangeMatToSkillShader();
                }
                else {
                    ResetMat();
                }
            }
        }
    }

    public void SetIsAlwaysShowHeadMark(bool v)
    {
        _isAlwaysShowHeadMark = v;
    }

    #region "BOSS"

    /// <summary>
    /// A boss hit that sends the racer flying. Speed, acceleration, gravity and spline input stop.
    /// The local racer flies at the camera, while others fly up 8 and right 5 over 0.8 s.
    /// </summary>
    public void FlyToCam()
    {
        //飞行中 无敌
        _isHitProtect = true;
        CancelOtherState();
        SetPlayerState(PlayerState.Hit03);
        playerAnimator.SetTrigger(DalsarexConstant.ANIMATOR_PARAM_IS_HIT03);
        SetRacePlayerSpeed(0.0f);
        _isAccelerate = false;
        SetIgnoreGravity(true);
        _splineInput.enabled = false;
        _isOutOfScreen = true;
        if (isPlayer) {
            RaceScene.getInstance().cameraController.PauseUpdate();
            RaceScene.getInstance().cameraLeaderController.pauseUpdate = true;
            RaceScene.getInstance().cameraLeaderController.StopCamLeaderRunImmediate();
            // The target is the camera position moved by the rabbit's up and forward offsets, plus
            // 0.2 up in show levels.
            Vector3 cameraPos = Camera.main.transform.position + racePlayerInfo.rabbitBase.flyCamUp * Camera.main.transform.up
                + racePlayerInfo.rabbitBase.flyCamForward * Camera.main.transform.forward;
            if (isShowLevel) {
                cameraPos += 0.2f * Camera.main.transform.up;
            }
            transform.DOMove(cameraPos, 0.8f).SetEase(Ease.OutExpo);
            _playerEmotion.ShowEmotion((int)RabbitEmotion.FailObstacle, false);
            ChangeMatOutline();
            Quaternion targetQuarternion = Quaternion.LookRotation(cameraPos - transform.position);
            transform.DORotateQuaternion(targetQuarternion, 0.8f).SetEase(Ease.OutExpo);
            // In show levels the racer sinks to height zero after one second.
            if (isShowLevel) {
                RaceScene.getInstance().cameraController.ShowGlassesEffect(0.7f, 0.05f);
                cameraPos.y = 0;
                transform.DOMove(cameraPos, 2.0f).SetDelay(1.0f);
            }
            else {
                RaceScene.getInstance().cameraController.ShowGlassesEffect(0.7f, -1);
            }
            AudioManager.GetInstance().PlayEffect(SoundConstant.EFFECT_CAR_CAM_HIT, Camera.main.transform, 1, false, false, 0.7f);
            RaceScene.getInstance().cameraController.ShakeCam(new Vector2(0.03f, 0), 0.7f);
        }
        else {
            Vector3 flyPosUp = transform.position + 8 * transform.up + 5 * transform.right;
            transform.DOMove(flyPosUp, 0.8f).SetEase(Ease.OutExpo);
            Quaternion targetQuarternion = Quaternion.LookRotation(flyPosUp - transform.position);
            transform.DORotateQuaternion(targetQuarternion, 0.8f).SetEase(Ease.OutExpo);
        }
        // The pose is read when the call is made, before the tweens have moved the racer. Normal
        // races come back after 1.5 s, and show levels wait for BackToRace.
        if (!isShowLevel) {
            StartCoroutine(BackToRaceCoroutine(transform.position, transform.rotation, 1.5f));
        }
        else {
            _oldFly2CamPos = transform.position;
            _oldFly2CamRotation = transform.rotation;
        }
    }

    public void BackToRace()
    {
        // Returns to the pose saved by FlyToCam with no delay.
        StartCoroutine(BackToRaceCoroutine(_oldFly2CamPos, _oldFly2CamRotation, 0));
    }

    IEnumerator BackToRaceCoroutine(Vector3 oldPos, Quaternion oldRotation, float time)
    {
        // Restores control and cameras, then puts the racer one unit above its old position. The
        // respawn-fall flag restores start speed on landing.
        yield return new WaitForSeconds(time);
        SetPlayerState(PlayerState.Running);
        ResetMatOutline();
        _isOutOfScreen = false;
        SetIgnoreGravity(false);
        _splineInput.enabled = true;
        RaceScene.getInstance().cameraController.ResumeUpdate();
        RaceScene.getInstance().cameraLeaderController.pauseUpdate = false;
        RaceScene.getInstance().cameraLeaderController.RunFollowWP();
        _isAccelerate = true;
        _isRespawnFall = true;
        if (isShowLevel) {
            transform.DOKill();
        }
        transform.position = oldPos + Vector3.up;
        transform.rotation = oldRotation;
        // Show levels kill tweens and end one frame later in ShowDead, a final state. Other races
        // get a god buff.
        if (isShowLevel) {
            yield return new WaitForEndOfFrame();
            SetPlayerState(PlayerState.ShowDead);
        }
        else {
            _playerBuffController.ConstructBuffTaskNode(DalsarexConstant.BUFF_ID_GOD, null, false);
        }
    }

    public void BossInvertedFly()
    {
        // Turns off AI and nitro and leaves the racer in an inverted fly without gravity or speed.
        _playerAI.enabled = false;
        _motor.inputAirSlide = false;
        StopNitro(false);
        SetIgnoreGravity(true);
        SetPlayerState(PlayerState.InvertedFly);
        _isAccelerate = false;
        SetRacePlayerSpeed(0);
        _playerEffectController.DoEffectBossAttack();
    }

    public void BossAttack()
    {
        // Plays the attack pose through the normal state change.
        SetPlayerState(PlayerState.BossAttack);
    }

    #endregion
}
