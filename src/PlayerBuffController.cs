using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs one racer's buffs: ConstructBuffTaskNode builds a BuffTask and applies it to the racer's
/// PlayerController, Update counts the timed ones down, and a task's effect is undone when it ends.
/// </summary>
public class PlayerBuffController : MonoBehaviour
{
    //GetFinal*BuffValue的返回值，表示没有这类buff
    private const float NO_BUFF = -99.0f;
    //护盾剩余多少秒开始闪烁
    private const float SHIELD_BLINK_TIME = 2.0f;

    private PlayerController _playerController;
    private PlayerEffectController _playerEffectController;
    private PlayerSkillController _playerSkillController;

    private List<BuffTask> _buffTaskList = new List<BuffTask>();
    //最近一次由加速buff设置的马达速度，被别处改掉后重新设置
    private float _motorSpeedSet = -1f;

    private PlayerController Player
    {
        get
        {
            if (_playerController == null)
                _playerController = GetComponent<PlayerController>();
            return _playerController;
        }
    }

    private PlayerEffectController Effect
    {
        get
        {
            if (_playerEffectController == null)
                _playerEffectController = GetComponent<PlayerEffectController>();
            return _playerEffectController;
        }
    }

    private PlayerSkillController Skill
    {
        get
        {
            if (_playerSkillController == null)
                _playerSkillController = GetComponent<PlayerSkillController>();
            return _playerSkillController;
        }
    }

    private RacePlayerInfo Info
    {
        get { return Player.racePlayerInfo; }
    }

    void Update()
    {
        if (Player == null || Info == null || _buffTaskList.Count == 0)
            return;

        // A copy is walked because ending one task can end or add others.
        BuffTask[] tasks = _buffTaskList.ToArray();
        for (int i = 0; i < tasks.Length; i++)
        {
            BuffTask task = tasks[i];
            if (task.isEnd)
                continue;

            if (task.continueType == BuffContinueType.OneShot)
            {
                EndTask(task, true);
                continue;
            }

            if (!task.IsTimed)
                continue;

            task.remainTime -= Time.deltaTime;
            ShieldBuff shield = task as ShieldBuff;
            if (shield != null && !shield.isBlink && shield.shieldType == ShieldType.Normal && shield.skillInfo == null
                && task.remainTime <= SHIELD_BLINK_TIME)
            {
                shield.isBlink = true;
                Effect.DoEffectShieldBlink();
            }
            if (task.remainTime <= 0)
            {
                EndTask(task, true);
            }
        }
    }

    void LateUpdate()
    {
        // Acceleration sets the motor back to the plain speed every frame, so an active motor speed
        // buff is put back on top of it.
        if (!HasMotorSpeedTask())
        {
            _motorSpeedSet = -1f;
            return;
        }
        if (Player.isPVPOpp || !Info.IsRacing())
            return;
        if (_motorSpeedSet >= 0 && Player.GetMotorSpeed() == _motorSpeedSet)
            return;
        PlayerState state = PlayerState.BuffDash;
        float factor = GetFinalMotorSpeedBuffValue(ref state);
        Player.SetMotorMaxSpeed(Info.curSpeed * factor);
        _motorSpeedSet = Player.GetMotorSpeed();
    }

    #region 构建buff

    /// <summary>
    /// Buff from the config, started by a skill (skillInfo) or by the race itself. Buffs rolled by
    /// the UFO (isFromUFO) are not applied to a PvP opponent, whose own client reports their effects.
    /// </summary>
    public BuffTask ConstructBuffTaskNode(int buffId, RacePlayerSkillInfo skillInfo = null, bool isFromUFO = false)
    {
        if (isFromUFO && Player.isPVPOpp)
            return null;
        return StartTask(CreateTask(buffId, skillInfo, null, null), false);
    }

    /// <summary>
    /// Buff from an obstacle. ForceEndBuff with the same id and object ends it; with isIgnoreHurt
    /// (the racer's skill ignores this obstacle) an HP loss is skipped.
    /// </summary>
    public BuffTask ConstructBuffTaskNode(int buffId, DataObstaclePrefab obstacleData, GameObject originGo, bool isIgnoreHurt)
    {
        return StartTask(CreateTask(buffId, null, obstacleData, originGo), isIgnoreHurt);
    }

    /// <summary>
    /// Plain motor speed boost: speedValue is a fraction (0.2 is 20% faster) for duration seconds,
    /// shown with buffState unless it is None.
    /// </summary>
    public BuffTask ConstructBuffTaskNode(float speedValue, PlayerState buffState, float duration)
    {
        BuffTask task = new BuffTask();
        task.ruleType = BuffRuleType.MotorSpeed;
        task.continueType = BuffContinueType.Duration;
        task.value = speedValue;
        task.duration = duration;
        task.remainTime = duration;
        task.speedBuffInfo = MakeSpeedInfo(speedValue, buffState, duration);
        return StartTask(task, false);
    }

    private BuffTask CreateTask(int buffId, RacePlayerSkillInfo skillInfo, DataObstaclePrefab obstacleData, GameObject originGo)
    {
        DataBuff data = ConfigDataModel.getInstance().GetBuff(buffId);
        BuffRuleType ruleType = (BuffRuleType)data.buffType;
        BuffTask task;
        if (ruleType == BuffRuleType.Shield)
        {
            ShieldBuff shield = new ShieldBuff();
            shield.shieldType = (ShieldType)(int)data.buffValue;
            shield.buffCount = 1;
            task = shield;
        }
        else if (ruleType == BuffRuleType.JumpHeight)
        {
            task = new JumpHeightBuff(data.buffValue);
            task.buffCount = int.MaxValue;
        }
        else
        {
            task = new BuffTask();
        }
        task.buffId = buffId;
        task.dataBuff = data;
        task.ruleType = ruleType;
        // Instant rules act once; the rest last buff_duration seconds, or until their source ends
        // them when it is 0 or less.
        if (IsInstantRule(ruleType))
            task.continueType = BuffContinueType.OneShot;
        else if (data.buffDuration > 0)
            task.continueType = BuffContinueType.Duration;
        else
            task.continueType = BuffContinueType.Trigger;
        task.value = data.buffValue;
        task.duration = data.buffDuration;
        task.remainTime = task.continueType == BuffContinueType.OneShot ? 0 : data.buffDuration;
        task.skillInfo = skillInfo;
        task.obstacleData = obstacleData;
        task.originGo = originGo;
        if (ruleType == BuffRuleType.Speed || ruleType == BuffRuleType.MotorSpeed)
        {
            PlayerState state = data.buffState == 0 ? PlayerState.None : (PlayerState)data.buffState;
            task.speedBuffInfo = MakeSpeedInfo(data.buffValue, state, data.buffDuration);
        }
        return task;
    }

    private bool IsInstantRule(BuffRuleType ruleType)
    {
        return ruleType == BuffRuleType.Hp || ruleType == BuffRuleType.Nitro || ruleType == BuffRuleType.AddScore
            || ruleType == BuffRuleType.AddGold || ruleType == BuffRuleType.AddEnergy || ruleType == BuffRuleType.UFO;
    }

    private SpeedBuffInfo MakeSpeedInfo(float value, PlayerState state, float duration)
    {
        SpeedBuffInfo info = new SpeedBuffInfo();
        info.buffValue = value;
        info.buffState = state;
        info.duration = duration;
        // A hit stops the racer, so only a Hit01 slowdown may go below the start speed.
        info.isSuperSlow = state == PlayerState.Hit01;
        return info;
    }

    private BuffTask StartTask(BuffTask task, bool isIgnoreHurt)
    {
        // The same buff again from the same source only refreshes the running one.
        if (task.continueType != BuffContinueType.OneShot)
        {
            BuffTask running = FindRunning(task);
            if (running != null)
            {
                running.remainTime = Mathf.Max(running.remainTime, task.remainTime);
                running.buffCount = Mathf.Max(running.buffCount, task.buffCount);
                ShieldBuff runningShield = running as ShieldBuff;
                if (runningShield != null)
                    runningShield.isBlink = false;
                return running;
            }
        }
        _buffTaskList.Add(task);
        BeginEffect(task, isIgnoreHurt);
        PlayBuffEffect(task);
        return task;
    }

    /// <summary>
    /// Shows the buff's own effect prefab (buff_effect) on the racer while a lasting buff runs;
    /// an instant buff's effect plays for one second.
    /// </summary>
    private void PlayBuffEffect(BuffTask task)
    {
        if (task.dataBuff == null || string.IsNullOrEmpty(task.dataBuff.buffEffect))
            return;
        Object fxPre = GameAssetManager.getInstance().LoadPrefab("iArts/Effect", task.dataBuff.buffEffect);
        if (fxPre == null)
            return;
        GameObject go = Instantiate(fxPre) as GameObject;
        if (go == null)
            return;
        go.transform.parent = transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        if (task.continueType == BuffContinueType.OneShot)
            Destroy(go, 1.0f);
        else
            task.effectGo = go;
    }

    private BuffTask FindRunning(BuffTask task)
    {
        if (task.dataBuff == null)
            return null;
        for (int i = 0; i < _buffTaskList.Count; i++)
        {
            BuffTask running = _buffTaskList[i];
            if (running.buffId == task.buffId && running.originGo == task.originGo && running.skillInfo == task.skillInfo
                && running.continueType != BuffContinueType.OneShot)
            {
                return running;
            }
        }
        return null;
    }

    #endregion

    #region 结束buff

    /// <summary>
    /// Ends the obstacle buffs with this id that came from obstacleGo, e.g. when the racer leaves a
    /// trigger region.
    /// </summary>
    public void ForceEndBuff(int buffId, GameObject obstacleGo)
    {
        BuffTask[] tasks = _buffTaskList.ToArray();
        for (int i = 0; i < tasks.Length; i++)
        {
            if (!tasks[i].isEnd && tasks[i].buffId == buffId && tasks[i].originGo == obstacleGo)
            {
                EndTask(tasks[i], true);
            }
        }
    }

    /// <summary>
    /// Ends a task its skill no longer wants; the skill is not told again. Unknown or ended tasks
    /// are ignored.
    /// </summary>
    public void RemoveBuffTask(BuffTask task)
    {
        if (task != null && !task.isEnd && _buffTaskList.Contains(task))
        {
            EndTask(task, false);
        }
    }

    private void EndTask(BuffTask task, bool isNotifySkill)
    {
        // Removed first so that the PlayerController callbacks below see only the tasks left.
        _buffTaskList.Remove(task);
        task.isEnd = true;
        if (task.continueType != BuffContinueType.OneShot)
        {
            EndEffect(task);
        }
        if (task.effectGo != null)
        {
            Destroy(task.effectGo);
            task.effectGo = null;
        }
        if (isNotifySkill && task.skillInfo != null)
        {
            Skill.DoEndBuffEffect(task.skillInfo, task);
        }
    }

    #endregion

    #region 效果

    private void BeginEffect(BuffTask task, bool isIgnoreHurt)
    {
        switch (task.ruleType)
        {
            case BuffRuleType.Hp:
                if (task.value < 0 && isIgnoreHurt)
                    break;
                Player.AddHp(task.value, false, task.obstacleData != null);
                break;
            case BuffRuleType.Nitro:
                Player.AddNitro((int)task.value);
                break;
            case BuffRuleType.AddScore:
                Player.AddScore((int)task.value);
                break;
            case BuffRuleType.AddGold:
                Player.AddGold((int)task.value);
                break;
            case BuffRuleType.AddEnergy:
                Player.AddEnergy((int)task.value);
                break;
            case BuffRuleType.Speed:
            case BuffRuleType.MotorSpeed:
                if (IsSlowTask(task))
                {
                    Player.PlayerBuffSpeedBegin(task.speedBuffInfo);
                }
                else
                {
                    Player.PlayerMotorSpeedBuffChange();
                    _motorSpeedSet = -1f;
                }
                break;
            case BuffRuleType.JumpHeight:
                Player.PlayerBuffJumpBegin((JumpHeightBuff)task);
                SyncAct(PlayerActType.JumpShoesStart);
                break;
            case BuffRuleType.Shield:
                Player.PlayerShieldBegin((ShieldBuff)task);
                if (((ShieldBuff)task).shieldType == ShieldType.Normal)
                    SyncAct(PlayerActType.ShieldStart);
                break;
            case BuffRuleType.Magnet:
                Player.PlayerMagnetBegin(task.value);
                SyncAct(PlayerActType.MagnetStart);
                break;
            case BuffRuleType.Mario:
                Player.PlayerMarioBegin();
                SyncAct(PlayerActType.MarioStart);
                break;
            case BuffRuleType.ScoreTimes:
                Player.AddScoreTimes(task.value);
                break;
            case BuffRuleType.GoldTimes:
                Player.AddGoldTimes(task.value);
                break;
            case BuffRuleType.MaxSpeed:
                task.appliedValue = CalcValue(task, Info.maxSpeedPerSec);
                Info.maxSpeedPerSec += task.appliedValue;
                break;
            case BuffRuleType.Accelerate:
                task.appliedValue = CalcValue(task, Info.accelerate);
                Info.accelerate += task.appliedValue;
                break;
            case BuffRuleType.NitroSpeed:
                task.appliedValue = CalcValue(task, Info.nitroMgr.nitroSpeed);
                Info.nitroMgr.nitroSpeed += task.appliedValue;
                Player.RefreshNitroSpeed();
                break;
            case BuffRuleType.NitroConsumeSpeed:
                task.appliedValue = CalcValue(task, Info.nitroMgr.nitroConsumeSpeed);
                Info.nitroMgr.nitroConsumeSpeed += task.appliedValue;
                break;
            case BuffRuleType.UFO:
                StartUFO();
                break;
            default:
                // The other rules (gravity, nitro gain factors, race packs, forces) change nothing in
                // the race itself.
                break;
        }
    }

    private void EndEffect(BuffTask task)
    {
        switch (task.ruleType)
        {
            case BuffRuleType.Speed:
            case BuffRuleType.MotorSpeed:
                Player.PlayerBuffSpeedEnd(task.speedBuffInfo);
                if (!IsSlowTask(task) && HasMotorSpeedTask())
                {
                    Player.PlayerMotorSpeedBuffChange();
                    _motorSpeedSet = -1f;
                }
                break;
            case BuffRuleType.JumpHeight:
                // A newer jump buff may have taken over; only the one in use is ended.
                if (Info.jumpHeightBuff == task)
                {
                    Player.PlayerBuffJumpEnd();
                    SyncAct(PlayerActType.JumpShoesEnd);
                }
                break;
            case BuffRuleType.Shield:
                Player.PlayerShieldEnd((ShieldBuff)task);
                if (((ShieldBuff)task).shieldType == ShieldType.Normal && !CheckInShield(true) && !CheckInShield(false))
                    SyncAct(PlayerActType.ShieldEnd);
                break;
            case BuffRuleType.Magnet:
                Player.PlayerMagnetEnd();
                if (!CheckInMagnet())
                    SyncAct(PlayerActType.MagnetEnd);
                break;
            case BuffRuleType.Mario:
                if (!HasTask(BuffRuleType.Mario))
                {
                    Player.PlayerMarioEnd(Info.isFinish);
                    SyncAct(PlayerActType.MarioEnd);
                }
                break;
            case BuffRuleType.ScoreTimes:
                Player.EndScoreTimes(task.value);
                break;
            case BuffRuleType.GoldTimes:
                Player.EndGoldTimes(task.value);
                break;
            case BuffRuleType.MaxSpeed:
                Info.maxSpeedPerSec -= task.appliedValue;
                break;
            case BuffRuleType.Accelerate:
                Info.accelerate -= task.appliedValue;
                break;
            case BuffRuleType.NitroSpeed:
                Info.nitroMgr.nitroSpeed -= task.appliedValue;
                Player.RefreshNitroSpeed();
                break;
            case BuffRuleType.NitroConsumeSpeed:
                Info.nitroMgr.nitroConsumeSpeed -= task.appliedValue;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Attribute buffs give a fraction of the racer's value: 0.1 adds a tenth of baseValue.
    /// </summary>
    private float CalcValue(BuffTask task, float baseValue)
    {
        return baseValue * task.value;
    }

    private bool IsSlowTask(BuffTask task)
    {
        return task.ruleType == BuffRuleType.Speed && task.value < 0;
    }

    private bool IsMotorSpeedTask(BuffTask task)
    {
        return (task.ruleType == BuffRuleType.MotorSpeed || task.ruleType == BuffRuleType.Speed) && !IsSlowTask(task);
    }

    private bool HasMotorSpeedTask()
    {
        for (int i = 0; i < _buffTaskList.Count; i++)
        {
            if (IsMotorSpeedTask(_buffTaskList[i]))
                return true;
        }
        return false;
    }

    private bool HasTask(BuffRuleType ruleType)
    {
        for (int i = 0; i < _buffTaskList.Count; i++)
        {
            if (_buffTaskList[i].ruleType == ruleType)
                return true;
        }
        return false;
    }

    private void SyncAct(PlayerActType act)
    {
        // In PvP the local racer tells the opponent's client about its visible buffs.
        if (Player.isPlayer && RaceManager.getInstance().raceInfo.raceType == RaceType.PVP)
        {
            PVPNetwork.getInstance().DoSyncAction(act);
        }
    }

    #endregion

    #region 速度

    /// <summary>
    /// Factor for the strongest running slowdown (0.4 for a -0.6 buff), with its state put in
    /// state; -99 when no slowdown runs, and state is then left as it was.
    /// </summary>
    public float GetFinalSpeedBuffValue(ref PlayerState state)
    {
        BuffTask strongest = null;
        for (int i = 0; i < _buffTaskList.Count; i++)
        {
            BuffTask task = _buffTaskList[i];
            if (IsSlowTask(task) && (strongest == null || task.value < strongest.value))
            {
                strongest = task;
            }
        }
        if (strongest == null)
            return NO_BUFF;
        state = strongest.speedBuffInfo.buffState;
        return Mathf.Max(0f, 1.0f + strongest.value);
    }

    /// <summary>
    /// Factor for all running motor speed buffs together (1.3 for 0.1 and 0.2), with the newest
    /// one's state put in state; -99 when none runs, and state is then left as it was.
    /// </summary>
    public float GetFinalMotorSpeedBuffValue(ref PlayerState state)
    {
        float total = 0f;
        BuffTask newest = null;
        for (int i = 0; i < _buffTaskList.Count; i++)
        {
            BuffTask task = _buffTaskList[i];
            if (IsMotorSpeedTask(task))
            {
                total += task.value;
                newest = task;
            }
        }
        if (newest == null)
            return NO_BUFF;
        state = newest.speedBuffInfo.buffState;
        return Mathf.Max(0f, 1.0f + total);
    }

    #endregion

    #region 护盾、磁铁

    /// <summary>
    /// True while a hit-absorbing shield runs that came from a skill (isSkill) or not.
    /// </summary>
    public bool CheckInShield(bool isSkill)
    {
        for (int i = 0; i < _buffTaskList.Count; i++)
        {
            ShieldBuff shield = _buffTaskList[i] as ShieldBuff;
            if (shield != null && shield.shieldType == ShieldType.Normal && (shield.skillInfo != null) == isSkill)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Lets a running shield absorb one hit: true if one did. The shield ends when its hits are
    /// used up.
    /// </summary>
    public bool ConsumeShield()
    {
        for (int i = 0; i < _buffTaskList.Count; i++)
        {
            ShieldBuff shield = _buffTaskList[i] as ShieldBuff;
            if (shield != null && shield.shieldType == ShieldType.Normal)
            {
                shield.buffCount--;
                Info.shieldCount++;
                if (shield.buffCount <= 0)
                {
                    EndTask(shield, true);
                }
                return true;
            }
        }
        return false;
    }

    public bool CheckInMagnet()
    {
        return HasTask(BuffRuleType.Magnet);
    }

    #endregion

    #region UFO

    /// <summary>
    /// A UFO buff on the local racer shows the UFO and asks the server what it drops; the answer
    /// comes back through DoUFO. Other racers get theirs from the server by id, or not at all.
    /// </summary>
    private void StartUFO()
    {
        if (!Player.isPlayer)
            return;
        float selfDist = Player.GetFinishedTotalDistance();
        float otherDist = -1f;
        List<RacePlayerInfo> playerList = RaceManager.getInstance().racePlayerList;
        for (int i = 0; i < playerList.Count; i++)
        {
            if (playerList[i] == Info)
                continue;
            float dist = RaceScene.getInstance().GetPlayerControllerByTrackId(playerList[i].trackId).GetFinishedTotalDistance();
            otherDist = Mathf.Max(otherDist, dist);
        }
        if (otherDist < 0)
            otherDist = selfDist;
        Effect.DoEffectUFO(this);
        Message_Level.SendLevelUFOMessage(RaceManager.getInstance().raceInfo, selfDist, otherDist);
    }

    /// <summary>
    /// Server answer for this racer's UFO: the box and item whose buffs the UFO hands out.
    /// </summary>
    public void DoUFO(int ufoType, int invokePos)
    {
        Effect.DoEffectUFOResult(ufoType, invokePos);
    }

    /// <summary>
    /// A PvP opponent's UFO: shown here with its result; the buffs it gives are not applied.
    /// </summary>
    public void DoUFO4PvpOpp(int ufoType, int invokePos)
    {
        Effect.DoEffectUFO(this);
        Effect.DoEffectUFOResult(ufoType, invokePos);
    }

    #endregion
}
