/*
 * Describes a track obstacle or pickup and drives its life cycle: reset for reuse, show and hide,
 * triggering, buffs, scripted motion and being knocked away. InitModel puts pooled state back to
 * defaults and applies per-placement template overrides, and SetOldTransformInfo records the pose
 * that ResetTransform, DoMovement and ActiveSelf return to. Movement either tweens along a line
 * with DOTween or orbits the recorded position each frame through Update. FinishTrigger and
 * UnActiveSelf remove or park the object, and ActiveSelf brings a parked one back. Subclasses
 * supply the abstract hooks that these routines call.
 */
using DG.Tweening;
using UnityEngine;

public abstract class ObstacleModelBase : MonoBehaviour
{
    [HideInInspector] public bool isChildGo;

    /// <summary>
    /// 障碍物ID
    /// </summary>
    public int obstacleId;

    /// <summary>
    /// 障碍物类型
    /// </summary>
    public int obstacleType;

    /// <summary>
    /// 障碍物属性
    /// </summary>
    public DataObstaclePrefab obPrefabData;

    /// <summary>
    /// 开启Log
    /// </summary>
    public bool LogModelInfo;

    /// <summary>
    /// Copied from the template in InitModel. When a flag is off, the matching trigger object is
    /// also deactivated.
    /// </summary>
    public bool perfectIsOn;
    public bool goodIsOn;

    public Transform perfectTrigger;
    public Transform goodTrigger;

    #region 灵魂道具

    public GameObject soulEffectGo;

    /// <summary>
    /// 灵魂道具的灵魂特效(随灵魂道具的其它道具消失而消失)
    /// </summary>
    public GameObject soulEffectExtGo;

    public EffectLife soulEffectDisappearGo;

    #endregion

    /// <summary>
    /// 是否已经被触发
    /// </summary>
    public bool isTriggerred;

    /// <summary>
    /// 关键路点下标
    /// </summary>
    //扫描生成(玩家点数大于等于时，该路点上的障碍物生成)
    public int keyWpIndex;

    /// <summary>
    /// 生成该障碍物的玩家ID
    /// </summary>
    public string genPlayerId;

    /// <summary>
    /// 生成该障碍物的时间
    /// </summary>
    public float genTime;

    /// <summary>
    /// Random placeholder set in Awake. InitModel replaces it with the id passed in.
    /// </summary>
    private string generateId;
    protected float bornDelay;
    protected bool isShow;
    /// <summary>
    /// Zero means the object is not being pulled by a magnet. Any other value is the track id of
    /// the player pulling it.
    /// </summary>
    protected int magnetTrackId;
    /// <summary>
    /// float.MaxValue means no refresh is scheduled. UnActiveSelf sets the time at which the object
    /// may come back.
    /// </summary>
    [HideInInspector] public float refreshTime = float.MaxValue;

    [HideInInspector] public bool isMarioHit = false;
    private Vector3 marioDirection;
    private float marioSpeed;
    private float marioTime;
    private float marioDuration;

    //主要记录本身旋转角度为0或者180时的角度
    private Vector3 oldScale;
    /// <summary>
    /// Captured by SetOldTransformInfo. It is the pose ResetTransform restores and also the centre
    /// of the orbit in RotateAround.
    /// </summary>
    private Vector3 oldPos;
    private Vector3 oldRotation;
    /// <summary>
    /// Captured in Awake, before any placement. InitModel writes it back so a reused instance
    /// starts from its prefab offset.
    /// </summary>
    private Vector3 oldLocalPos;

    /// <summary>
    /// Guards against starting the same movement twice. A finished reverse move clears isMovement,
    /// and a finished forward move clears isMovementReverse, so forward and reverse moves
    /// alternate.
    /// </summary>
    private bool isMovement;

    //当移动方向为反向且非loop时执行
    private bool isMovementReverse;
    private bool isRotateAround;
    private Vector3 rotateAroundDir;

    /// <summary>
    /// Sign of the orbit: +1 or -1, multiplied into the angular speed in RotateAround.
    /// </summary>
    private int cwValue;

    //增益
    protected int[] buffs;

    public abstract void InitObstacle();

    public abstract void FinishGenObstacle();

    public abstract void ShowObstacle();

    public abstract void HideObstacle();

    public abstract void ActiveObstacle();

    public abstract void DisableCollider();

    public abstract void MovementFinish();

    public abstract void MovementReverseFinish();

    public abstract void SetLayer4Guide(int layerId);

    public abstract void DoSoul();

    public abstract void ResetSoul();

    /// <summary>
    /// Awake runs before InitModel, so the id here only lasts until a real one is assigned.
    /// </summary>
    private void Awake()
    {
        generateId = Random.Range(1, 100000).ToString();
        oldLocalPos = transform.localPosition;
    }

    private void Start()
    {
        // On the low particle setting the extra soul effect is switched off once at start,
        // whatever the soul state.
        if (GameManager.graphicSetting.particleLevel == GraphicSetting.SettingLevel.Low)
        {
            if (null != soulEffectExtGo)
            {
                soulEffectExtGo.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Advances the orbit only while DoCycleMovement has it switched on. Subclasses that define
    /// their own Update must call this explicitly.
    /// </summary>
    protected void Update()
    {
        if (isRotateAround)
        {
            RotateAround();
        }
    }


    /// <summary>
    /// 初始化障碍物信息
    /// </summary>
    /// <param name="dataObstacle">障碍物属性</param>
    /// <param name="generateId">障碍物生成ID</param>
    public void InitModel(DataObstaclePrefab dataObstacle, string generateId, DataObstacleTemplate dt)
    {
        // Clears every runtime flag and tween before the subclass hook runs. A pooled instance
        // would otherwise keep motion, magnet or knock-away state from its last use.
        this.generateId = generateId;

        obstacleId = dataObstacle.obstacleId;
        obstacleType = dataObstacle.obstacleType;
        obPrefabData = dataObstacle;

        isTriggerred = false;

        refreshTime = float.MaxValue;

        bornDelay = 0;
        isShow = false;
        magnetTrackId = 0;
        isMarioHit = false;
        isMovement = false;
        isMovementReverse = false;
        isRotateAround = false;

        // DOKill(false) stops tweens where they are without jumping them to their end values. The
        // local position is then reset explicitly.
        transform.DOKill(false);
        transform.localPosition = oldLocalPos;

        //初始化Model
        InitObstacle();

        // Without a template, only the prefab defaults apply and the trigger setup below is
        // skipped.
        if (dt == null)
        {
            return;
        }

        keyWpIndex = dt.keyWpIndex;

        perfectIsOn = dt.perfectTriggerActive;

        if (!dt.perfectTriggerActive)
        {
            perfectTrigger.gameObject.SetActive(false);
        }

        goodIsOn = dt.goodTriggerActive;
        if (!dt.goodTriggerActive)
        {
            goodTrigger.gameObject.SetActive(false);
        }

        // float.MaxValue in the template means keep the prefab's trigger height. Any other value
        // overrides the local y. The next block treats the trigger's scale the same way.
        if (dt.goodTriggerY != float.MaxValue)
        {
            Vector3 trp = goodTrigger.transform.localPosition;
            trp.y = dt.goodTriggerY;
            goodTrigger.transform.localPosition = trp;
        }

        if (dt.goodTriggerScaleY != float.MaxValue)
        {
            Vector3 trs = goodTrigger.transform.localScale;
            trs.y = dt.goodTriggerScaleY;
            goodTrigger.transform.localScale = trs;
        }
    }

    /// <summary>
    /// Must be called once the object sits at its final placement. ResetTransform, and so
    /// DoMovement and ActiveSelf, snap back to these values.
    /// </summary>
    public void SetOldTransformInfo()
    {
        oldPos = transform.position;
        oldRotation = transform.rotation.eulerAngles;
        oldScale = transform.localScale;
    }

    public string GetGenerateId()
    {
        return generateId;
    }

    /// <summary>
    /// 无敌状态
    /// </summary>
    /// <param name="playerId"></param>
    public void LaunchGod(string playerId)
    {
        PlayerBuffController pbc = RaceScene.getInstance().GetPlayerBuffController(playerId);
        pbc.ConstructBuffTaskNode(DalsarexConstant.BUFF_ID_GOD);
    }

    /// <summary>
    /// 激活增益效果
    /// </summary>
    /// <param name="playerId"></param>
    public bool LaunchBuffEffect(string playerId, bool isCheckShield, bool onlyHp = false)
    {
        PlayerBuffController pbc = RaceScene.getInstance().GetPlayerBuffController(playerId);
        if (isCheckShield)
        {
            if (pbc.ConsumeShield())
            {
                return false;
            }
        }
        // Loads the prefab data by type and id if InitModel never supplied it.
        if (obPrefabData == null)
        {
            obPrefabData = ConfigDataModel.getInstance().GetObstacleEle(obstacleType, obstacleId);
        }
        // Keeps a copy of the buff ids so that ExitBuffEffect can force-end exactly the buffs
        // started here.
        buffs = obPrefabData.buffList.ToArray();
        for (int i = 0; i < buffs.Length; i++)
        {
            pbc.ConstructBuffTaskNode(buffs[i], obPrefabData, gameObject, onlyHp);
        }
        return true;
    }

    /// <summary>
    /// 消除增益效果
    /// </summary>
    protected void ExitBuffEffect(string playerId)
    {
        PlayerBuffController pbc = RaceScene.getInstance().GetPlayerBuffController(playerId);
        if (buffs != null)
        {
            for (int i = 0; i < buffs.Length; i++)
            {
                pbc.ForceEndBuff(buffs[i], gameObject);
            }
        }
    }

    /// <summary>
    /// Returns BlockPart for every contact point; loc is not examined.
    /// </summary>
    public HurdleHeightType GetSolidContactPointType(Vector3 loc)
    {
        return (HurdleHeightType.BlockPart);
    }

    public void DisposeObstacleAlterAction(HurdleCrossAction action)
    {
    }

    /// <summary>
    /// 隐藏自己,延时一段时间(有粒子的效果，延时一段时间5s)刷新
    /// </summary>
    /// <param name="delayTime"></param>
    public void HideSelf(float delayTime)
    {
        if (delayTime <= 0)
        {
            return;
        }
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
        isShow = false;
        bornDelay = delayTime;
    }

    /// <summary>
    /// The isShow guard skips redundant child activation when the children are already shown.
    /// </summary>
    public void ShowSelf()
    {
        if (isShow)
            return;
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(true);
        }
        isShow = true;
    }

    /// <summary>
    /// 完成触发
    /// </summary>
    public void FinishTrigger()
    {
        FinishTrigger(false, 0, false);
    }

    /// <summary>
    /// 完成触发
    /// </summary>
    /// <param name="isDestory">是否永久摧毁</param>
    public void FinishTrigger(bool isDestory, float animTime = 0f, bool isTriggerObs = false, bool isParent = false)
    {
        if ((obPrefabData != null && obPrefabData.canDestory == 1) || isMarioHit)
        {
            isTriggerred = true;
            magnetTrackId = 0;
            isMarioHit = false;
            // Shrinks the object to zero over animTime. The fallback Destroy below is delayed by
            // the same time, so the shrink can play first.
            if (animTime > 0)
            {
                transform.DOScale(Vector3.zero, animTime);
            }
            bool isOk = ObstacleManager.getInstance().DestoryObstacle(this, isDestory, animTime, isTriggerObs);
            // Fallback for when ObstacleManager reports it did not handle the object. Trigger
            // obstacles go back through WpTriggerController, and other objects are destroyed
            // outright. isParent makes both paths act on the parent instead.
            if (!isOk)
            {
                if (isTriggerObs)
                {
                    if (isParent)
                    {
                        WpTriggerController.getInstance().removeTriggerObs(transform.parent);
                    }
                    else
                    {
                        WpTriggerController.getInstance().removeTriggerObs(transform);
                    }
                }
                else
                {
                    if (isParent)
                    {
                        Destroy(transform.parent.gameObject, animTime);
                    }
                    else
                    {
                        Destroy(gameObject, animTime);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Example: at Time.time 10, with a prefab refreshTime of 5 and a delay of 1, refreshTime
    /// becomes 16. The object is deactivated after the 1 s delay.
    /// </summary>
    public void UnActiveSelf(float delayTime)
    {
        refreshTime = Time.time + obPrefabData.refreshTime + delayTime;
        StartCoroutine(DoUnActiveSelf(delayTime));
    }

    private System.Collections.IEnumerator DoUnActiveSelf(float delayTime)
    {
        if (delayTime > 0)
        {
            yield return new WaitForSeconds(delayTime);
        }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Undoes the trigger and knock-away state and snaps back to the recorded pose. It restarts
    /// looping movement, because non-looping movement is started elsewhere on demand.
    /// </summary>
    public void ActiveSelf()
    {
        gameObject.SetActive(true);

        isTriggerred = false;
        isMarioHit = false;

        transform.DOKill(false);

        ResetTransform();

        refreshTime = float.MaxValue;
        magnetTrackId = 0;

        isMovement = false;
        isRotateAround = false;

        if (obPrefabData.moveLoop == 1)
        {
            DoMovement();
        }

        ActiveObstacle();
    }

    public void SetMegnetTrackId(int trackId)
    {
        magnetTrackId = trackId;
    }

    private void ResetTransform()
    {
        transform.localScale = oldScale;
        transform.position = oldPos;
        transform.rotation = Quaternion.Euler(oldRotation);
    }


    /// <summary>
    /// Returns false if a movement is already running. Otherwise it restarts from the recorded
    /// pose, so repeated calls never stack offsets.
    /// </summary>
    public bool DoMovement()
    {
        if (isMovement)
            return false;
        transform.DOKill(false);
        ResetTransform();

        // moveType 1 is a line tween and 2 is an orbit. Any other value starts nothing but still
        // marks the object as moving.
        if (obPrefabData.moveType == 1)
        {
            DoLineMovement();
        }
        else if (obPrefabData.moveType == 2)
        {
            DoCycleMovement();
        }

        isMovement = true;
        return true;
    }

    private void DoLineMovement()
    {
        Vector3 dir = GetLineMoveDirection();
        Vector3 toPos = transform.position + dir * obPrefabData.moveDist;
        // The tween lasts moveDist / moveSpeed seconds; for example, 6 units at 3 units/s takes 2
        // s. Looping uses Yoyo, so the object shuttles back and forth forever. A single run calls
        // MovementCallback when it ends.
        float duration = obPrefabData.moveDist / obPrefabData.moveSpeed;

        if (obPrefabData.moveLoop == 1)
        {
            transform.DOMove(toPos, duration).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutQuad);
        }
        else
        {
            transform.DOMove(toPos, duration).SetEase(Ease.InOutQuad).OnComplete(MovementCallback);
        }
    }

    private void DoCycleMovement()
    {
        // Moves the object onto the orbit radius before choosing the axis. The offset is along up
        // for Z-axis orbits and along forward otherwise, so it always lies in the orbit's plane
        // around oldPos.
        isRotateAround = true;
        if (obPrefabData.moveDirection == (int)ObstacleCycleDirection.Z_CW || obPrefabData.moveDirection == (int)ObstacleCycleDirection.Z_CCW)
        {
            transform.position += transform.up * obPrefabData.moveDist;
        }
        else
        {
            transform.position += transform.forward * obPrefabData.moveDist;
        }

        switch ((ObstacleCycleDirection)obPrefabData.moveDirection)
        {
            case ObstacleCycleDirection.X_CW:
                rotateAroundDir = transform.right;
                cwValue = 1;
                break;
            case ObstacleCycleDirection.X_CCW:
                rotateAroundDir = transform.right;
                cwValue = -1;
                break;
            case ObstacleCycleDirection.Y_CW:
                rotateAroundDir = transform.up;
                cwValue = 1;
                break;
            case ObstacleCycleDirection.Y_CCW:
                rotateAroundDir = transform.up;
                cwValue = -1;
                break;
            case ObstacleCycleDirection.Z_CW:
                rotateAroundDir = transform.forward;
                cwValue = 1;
                break;
            case ObstacleCycleDirection.Z_CCW:
                rotateAroundDir = transform.forward;
                cwValue = -1;
                break;
        }
    }

    /// <summary>
    /// Starts from the current position, not the recorded pose, so a reverse move heads back from
    /// wherever the forward move stopped. Only line movement is reversed; for other move types only
    /// the flag is set.
    /// </summary>
    public bool DoMovementReverse(float delayTime)
    {
        if (isMovementReverse)
        {
            return false;
        }

        transform.DOKill(false);

        if (obPrefabData.moveType == 1)
        {
            DoLineMovementReverse(delayTime);
        }
        isMovementReverse = true;
        return true;
    }

    private void DoLineMovementReverse(float delayTime)
    {
        Vector3 dir = -1.0f * GetLineMoveDirection();
        Vector3 toPos = transform.position + dir * obPrefabData.moveDist;
        float duration = obPrefabData.moveDist / obPrefabData.moveSpeed;

        if (obPrefabData.moveLoop == 1)
        {
            transform.DOMove(toPos, duration).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutQuad);
        }
        else
        {
            // Only the non-looping reverse honours delayTime before moving.
            transform.DOMove(toPos, duration).SetDelay(delayTime).SetEase(Ease.InOutQuad).OnComplete(MovementReverseCallback);
        }
    }

    private Vector3 GetLineMoveDirection()
    {
        // Move direction values outside the enum fall back to forward.
        Vector3 dir = transform.forward;
        switch ((ObstacleLineDirection)obPrefabData.moveDirection)
        {
            case ObstacleLineDirection.Up:
                dir = transform.up;
                break;
            case ObstacleLineDirection.Down:
                dir = -transform.up;
                break;
            case ObstacleLineDirection.Left:
                dir = -transform.right;
                break;
            case ObstacleLineDirection.Right:
                dir = transform.right;
                break;
            case ObstacleLineDirection.Forward:
                dir = transform.forward;
                break;
            case ObstacleLineDirection.Backward:
                dir = -transform.forward;
                break;
        }

        return dir;
    }

    private void MovementCallback()
    {
        isMovementReverse = false;
        MovementFinish();
    }

    private void MovementReverseCallback()
    {
        isMovement = false;
        MovementReverseFinish();
    }

    protected void RotateAround()
    {
        // Orbits oldPos at moveSpeed degrees per second, with the sign set by cwValue. Resetting
        // the rotation afterwards keeps the object's orientation fixed while its position circles.
        transform.RotateAround(oldPos, rotateAroundDir, cwValue * obPrefabData.moveSpeed * Time.deltaTime);
        transform.rotation = Quaternion.Euler(oldRotation);
    }

    /// <summary>
    /// Starts the knock-away. It spins the object without end, picks a launch direction and speed,
    /// and disables collisions. DoMarioHit then moves it each frame until the duration ends.
    /// </summary>
    public void ReadyMarioHit(Transform playerTrans, float duration = 2, float rotateTime = 0.5f)
    {
        isMarioHit = true;
        marioDuration = duration;
        Vector3 rotToVec3 = new Vector3(360, 0, 0); // 旋转到的角度
        // An integer roll from 0 to 99. A roll of 1 to 32 spins around Y, 33 to 65 around Z, and 0
        // or 66 to 99 keep the X spin.
        float randSide = Random.Range(0, 100);
        if (0 < randSide && randSide < 33)
        {
            rotToVec3 = new Vector3(0, 360, 0);
        }
        else if (33 <= randSide && randSide < 66)
        {
            rotToVec3 = new Vector3(0, 0, 360);
        }
        transform.DOKill(false);
        transform.DORotate(rotToVec3, rotateTime, RotateMode.LocalAxisAdd).SetLoops(-1).SetEase(Ease.Linear);

        int signSpeedDirection = 1;
        // There is a 75% chance the object flies toward the player's left. The integer ranges give
        // 3 to 7 units sideways, 2 to 4 up and 3 to 7 forward before normalising.
        if (Random.Range(0, 100) < 75)
        {
            signSpeedDirection = -1;
        }
        Vector3 speedDirection = Random.Range(3, 8) * signSpeedDirection * playerTrans.right + Random.Range(2, 5) * playerTrans.up + Random.Range(3, 8) * playerTrans.forward;
        marioDirection = speedDirection.normalized;
        // The launch speed is an integer from 15 to 24 units/s.
        marioSpeed = Random.Range(15, 25);
        marioTime = 0;
        DisableCollider();
    }

    /// <summary>
    /// Meant to run once per frame while the object is knocked away. It returns true only on the
    /// frame the duration ends and the object is finished.
    /// </summary>
    public bool DoMarioHit(bool isTriggerObs = false)
    {
        if (isMarioHit)
        {
            transform.position += marioSpeed * marioDirection * Time.deltaTime;
            // Slows the object by 2 units/s each second; for example, a launch at 20 is down to 16
            // after 2 s.
            marioSpeed -= 2.0f * Time.deltaTime;
            marioTime += Time.deltaTime;
            // FinishTrigger runs even for non-destroyable prefabs, because isMarioHit is still set
            // when it is called.
            if (marioTime >= marioDuration)
            {
                transform.DOKill(false);
                if (isTriggerObs)
                {
                    FinishTrigger(true, 0, isTriggerObs);
                }
                else
                {
                    FinishTrigger();
                }
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Same countdown as DoMarioHit, but it leaves the position alone.
    /// </summary>
    public bool DoMarioHit4Wall()
    {
        if (isMarioHit)
        {
            marioTime += Time.deltaTime;
            if (marioTime >= marioDuration)
            {
                transform.DOKill(false);
                FinishTrigger();
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Triggers the cracked explosion and resets the timer that DoMarioHit4Wall counts down. Speed
    /// and direction are not set here.
    /// </summary>
    public void DoMarioHitExplode(float duration = 2)
    {
        Exploder.Utils.ExploderSingleton.ExploderInstance.ExplodeCracked();
        isMarioHit = true;
        marioDuration = duration;
        transform.DOKill(false);
        marioTime = 0;
        DisableCollider();
    }
}
