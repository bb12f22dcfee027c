/*
 * Holds the per-racer state for one race and the rules that update it: stats, speed, HP, obstacle
 * results, combo thresholds, score, gold and energy multipliers, and reward boxes. A
 * RacePlayerInfo is filled either from a server ByteMessage (InitDataWithBm) or from debug
 * settings (InitDummyData), then driven during the race by DoStartRun, Respawn, the speed, HP and
 * Add* methods. RacePlayerSkillInfo parses one skill's config into a trigger and its effects, and
 * can fire it on a timer through a PlayerSkillController. RaceTargetInfo parses one level goal
 * and, on each UpdateProgress call, reads the local player's RacePlayerInfo from RaceManager to
 * mark the goal finished or failed on its UITargetInfo.
 */
using System.Collections;
using System.Collections.Generic;
using JalraVio;
using UnityEngine;

/// <summary>
/// Most counters use BpInt/BpFloat and are only touched through SetValue, GetValue and AddValue;
/// plain fields hold values that are only read or set directly.
/// </summary>
public class RacePlayerInfo
{
    public string playerId;
    public string playerName;
    public string playerIcon;
    public int playerVip;
    public string playerPrefabName;
    public string playerReplay; //0912/KT-246/replay?province=A&group=B&rank=C&hardLevel=D
    public DataRabbitBase rabbitBase;
    public DataRabbitAvatar rabbitAvatar;
    public DataCoreBase nitroEquipment;
    public int nitroEquipmentLevel;
    public int nitroEquipmentStar;
    public int trackId;
    public string waypointsName;
    public bool isPlayer;   //是玩家自己么
    public bool hasAI;      //是否有AI，兔子是玩家自己
    public Vector3 initPos;
    public PlayerState playerState;
    public bool isStart;
    public bool isFinish;
    public bool isFinishWaiting;  //竞速模式中已经冲过终点的，等着其他的人冲过来
    public bool isWin;
    public BpInt raceRank;
    /// <summary>
    /// Kept as an int flag rather than a bool; only 0 and 1 are meant by the existing note.
    /// </summary>
    public int isCompleteLoop;    //0:NO  1:YES
    public BpFloat runTime;
    public RaceItemInfo raceItemInfo;

    public bool isJustStart;      //刚开始冲刺中，首次点击加速时为true
    public float distance2ndKeyWp;//本关卡第二个关键点，替代整数的那个distance
    public bool isCanControl;
    public int curLoop;//当前计数圈1 2 3
    public RaceNitroManager nitroMgr = new RaceNitroManager();//Nitro hp 加速上限均由改类掌管

    public BpFloat curHp = new BpFloat(400);
    public BpInt curGold = new BpInt(0);
    public BpInt curEnergy = new BpInt(0);
    public BpInt curScore = new BpInt(0);
    public float curSpeed;
    public BpInt jumpCount = new BpInt(0);
    public BpInt slideCount = new BpInt(0);
    public BpInt nitroCount = new BpInt(0);
    public BpFloat nitroTotalDuration = new BpFloat(0);
    public BpInt coolCount = new BpInt(0);
    public BpInt jumpWithShoeCount = new BpInt(0);
    public BpInt bigMarioCount = new BpInt(0);
    public int curExp;
    public int extraScore;//角逐界面用的，攻击技能加分，预测加分，雨滴加分等
    public string extraScoreType;//角逐界面用
    public int extraGold;
    public string extraGoldType;
    public int extraExp;
    public string extraExpType;
    public BpFloat lastTopSpeedDuration = new BpFloat(0);
    public BpInt fireCircle = new BpInt(0);

    public float startReactionTime;//predict_time
    public RaceRankInfo raceRankInfo;
    /// <summary>
    /// Keyed by GetObstacleKey, so the same obstacle generated on a later loop gets a separate
    /// entry and is not seen as already passed.
    /// </summary>
    private Dictionary<string, PassObstacleInfo> passedObstacleInfoDict;
    /// <summary>
    /// Kept in step with toPassObstacleInfoList: AddToPassObstacle adds to both and
    /// RemoveToPassObstacle removes from both, so the list keeps insertion order for the same
    /// objects.
    /// </summary>
    public Dictionary<string, PassObstacleInfo> toPassObstacleInfoDict;
    /// <summary>
    /// Keys are "type_id" strings from AddEatObstacleDict plus the checkpoint key used by
    /// AddEatCheckPoint; values are running counts.
    /// </summary>
    public Dictionary<string, BpInt> eatObstacleDict;
    /// <summary>
    /// Count per obstacle type only; RaceTargetInfo.UpdateProgress reads it for goal ids 201 to
    /// 299.
    /// </summary>
    public Dictionary<int, int> eatObstacleTypeKeyDict;
    public List<PassObstacleInfo> toPassObstacleInfoList;
    public RaceLadderGroupInfo raceLadderGroupInfo;
    public BpFloat distance = new BpFloat(0);    // 分数统计相关
    public BpInt curCombo = new BpInt(0);    // 分数统计相关
    public BpInt maxCombo = new BpInt(0);    // 分数统计相关
    public BpInt perfectCount = new BpInt(0);
    public BpInt goodCount = new BpInt(0);
    public BpInt badCount = new BpInt(0);
    public BpInt missCount = new BpInt(0);
	public BpFloat scoreFactor = new BpFloat(1);
	public BpFloat goldFactor = new BpFloat(1);
	public BpFloat energyFactor = new BpFloat(1);
	public BpInt appleCount = new BpInt(0);
	public BpInt pineappleCount = new BpInt(0);
	public BpInt watermelonCount = new BpInt(0);
	public BpInt appleScore = new BpInt(0);//苹果分数
	public BpInt pineappleScore = new BpInt(0);
	public BpInt watermelonScore = new BpInt(0);
	public BpInt cakeSmallFactor = new BpInt(0);
	public BpInt cakeMediumFactor = new BpInt(0);
	public BpInt cakeLargeFactor = new BpInt(0);
	public FriendEndlessInfo winEndlessFriend = new FriendEndlessInfo();
    public BpInt curvePerfectCount = new BpInt(0);
    public BpInt curveGoodCount = new BpInt(0);
    public BpInt curveBadCount = new BpInt(0);
    public BpInt curveMissCount = new BpInt(0);
    public BpFloat curScoreComboBonusTimes = new BpFloat(1);
    public float airNitroTotalDuration;
    public float topSpeedDuration;//最高速度持续时间，每帧累计
    public float totalTopSpeedDuration;//最高速度持续时间，只有当持续状态结束的时候才累加
    public bool isTopSpeed;
    public int shieldCount;//防护网吸收障碍次数
    public bool isNitroFinish;
    public int nitroExceed;//氮气超过上限的值
    public int failObsCount;//整个赛程失败的障碍物个数
    public int nitroFailObsCount;//氮气阶段失败的障碍个数
    public int marioHitObsCount;//大马踩踏障碍的个数
    public float distance4Endless;//level_distance
    public int rankInFriend; //在好友中的排名
    public int rankInWorld; //在世界排行榜中的排名
    public bool rankIsUp;
    public int distRecordType;
    public int scoreRecordType;
    public int eatCheckPointCount;//暂时废弃三件食物相关
    public int totalCakeCount;
    public bool isActivity;
    public int selfHistoryBestScore;
    public int evaluation; //关卡评价
    public int maxWatermelonCount;
    public int maxPineappleCount;
    public int maxAppleCount;
    public int maxLevelCombo;
    public int maxCakeCount;
    public int exceedPercent;
    public bool isBestScore;
    public int respawnCount;//重生次数统计
    public float extraPercentNitro = 0; //加成
    public float extraPercentExp = 0;   //加成
    /// <summary>
    /// After InitDataWithBm this and the next two fields hold 1 plus the bonus read from the
    /// message, so they act as multipliers; a bonus of 0.2 gives 1.2.
    /// </summary>
    public BpFloat extraPercentGold = new BpFloat(0);  //加成
    public BpFloat extraPercentScore = new BpFloat(0);     //加成
    public BpFloat extraPercentEnergy = new BpFloat(0);    //加成
    public float extraPercentStartSprint = 0; //加成
    /// <summary>
    /// Set when curComboOther first reaches combo1 so IsReachCombo reports threshold 1 only once
    /// per cycle.
    /// </summary>
    private bool _isReachCombo1;        //是否达到过combo1
    public float extraPercentMotorSpeed = 0;    //加成

    //start用
    public BpInt pveRespawnHp = new BpInt(1);//AI重生的初始生命值
    public float startSpeedPerSec = 3;
    public float maxSpeedPerSec = 5;
    public float accelerate = 0.1f;
    public float jumpHeight = 0.8f;
    public float gravity = 10;
    public float slideGravity = 1;
    public float airSlideDashDiffTime = 0.12f;//1秒60帧，0.7秒42帧，7*6
    public float airSlideDashDuration = 1;
    public float airSlideDashValue = 0.1f;
    public float hitDuration = 0.6f;
    public float bananaPeelDuration = 0.6f;
    public float buffSpeedDuration = 1;
    public BpFloat totalHp = new BpFloat(400);
    public int fallDamage = -50;
    public int combo1 = 50;
    public int combo2 = 100;
    public BpInt curComboOther = new BpInt(0);//吃了一个immulse增加20
    public float durationStartRun = 2;//开跑WP的时候动画的时间
    public float timeQteStartPerfect = 0.2f;//距离前方道路结束timeQteStartPerfect时间，开始弹QTE
    public List<int> startBuffIdList = new List<int>();
    public List<int> startItemIdList = new List<int>();
    public List<RacePlayerSkillInfo> skillInfoList = new List<RacePlayerSkillInfo>();
    public List<List<RewardItem>> box3ItemList = new List<List<RewardItem>>();
    public List<RewardItem> rewardItemList = new List<RewardItem>();
    public List<RewardItem> firstRewardItemList = new List<RewardItem>();    //新增首通奖励时排名在此之前的兔子允许首通奖励
    /// <summary>
    /// Filled by AddIgnoreObsDict; only key presence matters, the bool value is never read.
    /// </summary>
    private Dictionary<ObstacleType, bool> ignoreObsDict = new Dictionary<ObstacleType, bool>();
    public AudioClip audioClipPerfect;
    public AudioClip audioClipNitro;
    public AudioClip audioClipHit;
    public UIRaceProgressMark progressMark; //竞速界面进度条标记
    public int soundCoinIndex = 1;
    /// <summary>
    /// Cursor into box3ItemList; GetBoxItemList advances it on every call.
    /// </summary>
    private int box3Index;
    public JumpHeightBuff jumpHeightBuff;
    public bool isBigMario;
    public string actReplay; //活动回放
    /// <summary>
    /// Localization keys; names equal to one of these are passed through GetLanguage in
    /// InitDataWithBm.
    /// </summary>
    ArrayList charNameList;

    /// <summary>
    /// Field initializers run before this body, so curSpeed starts at the default startSpeedPerSec
    /// of 3; InitDataWithBm later replaces startSpeedPerSec but does not reset curSpeed.
    /// </summary>
    public RacePlayerInfo()
    {
        isJustStart = true;
        isStart = false;
        isFinish = false;
        isWin = false;
        raceRank = new BpInt(0);
        runTime = new BpFloat(0);
        raceItemInfo = null;
        playerPrefabName = "Players/1200_race";
        curLoop = 0;
        passedObstacleInfoDict = new Dictionary<string, PassObstacleInfo>();
        toPassObstacleInfoDict = new Dictionary<string, PassObstacleInfo>();
        eatObstacleDict = new Dictionary<string, BpInt>();
        eatObstacleTypeKeyDict = new Dictionary<int, int>();
        toPassObstacleInfoList = new List<PassObstacleInfo>();
        raceRankInfo = new RaceRankInfo();
        curSpeed = startSpeedPerSec;
        charNameList = new ArrayList();
        charNameList.Add("name_char_10"); charNameList.Add("name_char_11"); charNameList.Add("name_char_12"); charNameList.Add("name_char_13"); charNameList.Add("name_char_14"); charNameList.Add("name_char_15");
    }
    /// <summary>
    /// Only record type 2 counts as a new history best; any other value means it is not.
    /// </summary>
    public bool isDestHistoryBest
    {
        get { return distRecordType == 2; }
    }

    public bool isScoreHistoryBest
    {
        get { return scoreRecordType == 2; }
    }

    /// <summary>
    /// Reads fields in a fixed sequence, so the order of these reads must match the order the
    /// message was written in; inserting or removing a read shifts every later value. Rabbit and
    /// avatar ids are turned into config objects here, and the prefab name is built from the avatar
    /// model path with "_race" appended.
    /// </summary>
    public void InitDataWithBm(ByteMessage bm)
    {
        playerName = bm.readString();
        playerId = bm.readString();
        playerIcon = bm.readString();
        playerVip = bm.readInt();
        trackId = bm.readShort();

        int rabbitId = bm.readInt();
        rabbitBase = ConfigDataModel.getInstance().GetRabbitBase(rabbitId);

        int rabbitAvatarId = bm.readInt();
        rabbitAvatar = ConfigDataModel.getInstance().GetRabbitAvAtId(rabbitAvatarId);
        // Needs GetRabbitAvAtId to return an avatar for the id; a missing one would fail here on
        // modelPath.
        playerPrefabName = rabbitAvatar.modelPath + "_race";

        int nitroEquipmentId = bm.readInt();
        // An id of 0 leaves nitroEquipment null, and GetNitroTailEffectName then cannot be used
        // for this player.
        if (nitroEquipmentId != 0)
            nitroEquipment = ConfigDataModel.getInstance().GetCoreBaseInfo(nitroEquipmentId);
        // A byte of 1 sets isBreak; any other value clears it.
        nitroMgr.isBreak = bm.readByte() == 1 ? true : false;
        nitroEquipmentLevel = bm.readInt();
        nitroEquipmentStar = bm.readInt();
        curHp.SetValue(bm.readFloat());
        totalHp.SetValue(bm.readFloat());

        // Read into a local, so the hitDuration field keeps its default.
        float hitDuration = bm.readFloat();
        accelerate = bm.readFloat();
        maxSpeedPerSec = bm.readFloat();
        startSpeedPerSec = bm.readFloat();
        nitroMgr.nitroMax = bm.readFloat();
        jumpHeight = bm.readFloat();
        gravity = bm.readFloat();
        slideGravity = bm.readFloat();

        float restoreHpPerSec = bm.readFloat();
        float restoreExpPerSec = bm.readFloat();

        float angleSpeed = bm.readFloat();

        // Stored as multipliers: a bonus of 0.25 becomes 1.25 and scales AddGold, AddScore and
        // AddEnergy.
        extraPercentGold.SetValue(1 + bm.readFloat());
        extraPercentScore.SetValue(1 + bm.readFloat());
        extraPercentEnergy.SetValue(1 + bm.readFloat());

        nitroMgr.startNitroValue = bm.readInt();
        nitroMgr.nitroSpeed = bm.readFloat();
        nitroMgr.loseNitro = bm.readInt();
        durationStartRun = bm.readFloat();
        timeQteStartPerfect = bm.readFloat();
        nitroMgr.nitroConsumeSpeed = bm.readFloat();
        // Copies the consume speed into oldNitroConsumeSpeed so the nitro manager keeps the base
        // value alongside the current one.
        nitroMgr.oldNitroConsumeSpeed = nitroMgr.nitroConsumeSpeed;
        playerReplay = bm.readString();
        // A non-empty replay string marks this racer as driven by a replay; null or empty means no
        // AI.
        if (playerReplay != null && playerReplay.Length > 0)
        {
            hasAI = true;
        }
        else
        {
            hasAI = false;
        }

        // Each list is a length followed by that many entries; skills take two ints per entry, id
        // then level.
        int startBuffLen = bm.readArrLength();
        for (int i = 0; i < startBuffLen; i++)
        {
            int buffId = bm.readInt();
            startBuffIdList.Add(buffId);
        }
        int startItemLen = bm.readArrLength();
        for (int i = 0; i < startItemLen; i++)
        {
            int itemId = bm.readInt();
            startItemIdList.Add(itemId);
        }
        int skillNum = bm.readArrLength();
        for (int i = 0; i < skillNum; i++)
        {
            int skillId = bm.readInt();
            int skillLevel = bm.readInt();
            RacePlayerSkillInfo skill = new RacePlayerSkillInfo(skillId, skillLevel);
            skillInfoList.Add(skill);
        }

        fallDamage = bm.readShort();
        combo1 = bm.readShort();
        combo2 = bm.readShort();
        appleScore.SetValue(bm.readInt());
        pineappleScore.SetValue(bm.readInt());
        watermelonScore.SetValue(bm.readInt());
        cakeSmallFactor.SetValue(bm.readInt());
        cakeMediumFactor.SetValue(bm.readInt());
        cakeLargeFactor.SetValue(bm.readInt());

        //debug增加，通过活动创建的兔子如果带有char_10，char_11，则替换为唐僧和猪八戒
        if (charNameList.Contains(playerName))
        {
            // Replaces the key with its localized text so the display name is readable.
            playerName = playerName.GetLanguage();
        }

        GalleTec.DebugLog("!!!RacePlayerInfo.InitDataWithBm, playerName=" + playerName);

    }

    /// <summary>
    /// Builds a racer from debug settings instead of the network message, setting only the subset
    /// of fields the debug info carries; others keep their defaults.
    /// </summary>
    public void InitDummyData(RaceSceneDebug.DummyRabbitInfo debugRabbitInfo)
    {
        rabbitBase = ConfigDataModel.getInstance().GetRabbitBase(debugRabbitInfo.rabbitId);
        rabbitAvatar = ConfigDataModel.getInstance().GetRabbitAvAtId(debugRabbitInfo.avatarId);
        playerPrefabName = rabbitAvatar.modelPath + "_race";

        startSpeedPerSec = debugRabbitInfo.startSpeedPerSec;
        maxSpeedPerSec = debugRabbitInfo.maxSpeedPerSec;
        accelerate = debugRabbitInfo.accelerate;
        totalHp.SetValue(debugRabbitInfo.totalHp);
        curHp.SetValue(debugRabbitInfo.curHp);
        playerReplay = debugRabbitInfo.GetAI();
        if (playerReplay != null && playerReplay.Length > 0)
        {
            hasAI = true;
        }
        else
        {
            hasAI = false;
        }
        extraPercentGold.SetValue(1);
        extraPercentScore.SetValue(1);
        nitroMgr.nitroMax = debugRabbitInfo.nitroMax;
        nitroMgr.startNitroValue = debugRabbitInfo.startNitroValue;
        nitroMgr.nitroConsumeSpeed = debugRabbitInfo.nitroConsumeSpeed;
        nitroMgr.oldNitroConsumeSpeed = nitroMgr.nitroConsumeSpeed;
        nitroMgr.loseNitro = 0;
        // Walks skillIdArr and reads skillLevelArr at the same index, so the level array must be
        // at least as long as the id array.
        for (int i = 0; i < debugRabbitInfo.skillIdArr.Length; i++)
        {
            int skillId = debugRabbitInfo.skillIdArr[i];
            int skillLevel = debugRabbitInfo.skillLevelArr[i];
            RacePlayerSkillInfo skill = new RacePlayerSkillInfo(skillId, skillLevel);
            skillInfoList.Add(skill);
        }

        // Unlike InitDataWithBm this always looks up the core, even for an id of 0.
        nitroEquipment = ConfigDataModel.getInstance().GetCoreBaseInfo(debugRabbitInfo.nitroCoreId);
        nitroEquipmentLevel = debugRabbitInfo.nitroCoreLevel;
        nitroEquipmentStar = debugRabbitInfo.nitroCoreStar;
        // Overwrites the 1 set a few lines above with the debug value.
        extraPercentScore.SetValue(debugRabbitInfo.extraPercentScore);
        appleScore.SetValue(debugRabbitInfo.appleScore);
        pineappleScore.SetValue(debugRabbitInfo.pineappleScore);
        watermelonScore.SetValue(debugRabbitInfo.watermelonScore);
    }

    /// <summary>
    /// Fills fixed values for a result screen: a score and one box of five reward items with
    /// consecutive ids, so GetBoxItemList has one list to return.
    /// </summary>
    public void FillDummyResultData()
    {
        curScore.SetValue(198323);
        List<RewardItem> boxItemList = new List<RewardItem>();
        for (int i = 0; i < 5; i++)
        {
            RewardItem rewardItem = new RewardItem();
            rewardItem.rewardType = 5;
            rewardItem.rewardId = (1001 + i);
            rewardItem.rewardNum = 1;
            boxItemList.Add(rewardItem);
        }
        box3ItemList.Add(boxItemList);
    }

    /// <summary>
    /// Loads the three sounds named in the rabbit config; requires rabbitBase to be set, and an
    /// asset that is not an AudioClip leaves the field null because of the as cast.
    /// </summary>
    public void InitAudioClip()
    {
        audioClipPerfect = GameAssetManager.getInstance().LoadPrefab("Sound", rabbitBase.soundPerfect) as AudioClip;
        audioClipNitro = GameAssetManager.getInstance().LoadPrefab("Sound", rabbitBase.soundNitro) as AudioClip;
        audioClipHit = GameAssetManager.getInstance().LoadPrefab("Sound",rabbitBase.soundHit) as AudioClip;
    }

    /// <summary>
    /// Reaction time is the delay between the race's start time and this call, both on Time.time; a
    /// call 0.4 s after start stores 0.4.
    /// </summary>
    public void DoStartRun()
    {
        float curTime = Time.time;
        float startTime = RaceScene.getInstance().raceInfo.startTime;
        float startReactionTime = curTime - startTime;
        this.startReactionTime = startReactionTime;
        isStart = true;
        isFinish = false;
    }

    public void Respawn()
    {
        // A respawn is not a race start, so the reaction time is set to int.MaxValue instead of a
        // measured delay.
        startReactionTime = int.MaxValue;
        isStart = true;
        isFinish = false;
        SetCurSpeed(startSpeedPerSec);
        if (pveRespawnHp.GetValue() == 0)
        {
            ResetHp();
        }
        else
        {
            // Capping also writes the cap back into pveRespawnHp: a value of 500 with totalHp 400
            // becomes 400 in both fields.
            if (pveRespawnHp.GetValue() >= totalHp.GetValue())
            {
                pveRespawnHp.SetValue((int)totalHp.GetValue());
            }
            curHp.SetValue(pveRespawnHp.GetValue());
        }
    }

    /// <summary>
    /// Caps only from above; a speed below zero passes through unchanged.
    /// </summary>
    public void SetCurSpeed(float speed)
    {
        curSpeed = Mathf.Min(speed, maxSpeedPerSec);
    }

    /// <summary>
    /// Linear acceleration per frame: with accelerate 0.1 and deltaTime 0.02 speed grows by 0.002,
    /// then is capped at maxSpeedPerSec.
    /// </summary>
    public void DoDeltaSpeed(float deltaTime)
    {
        float newSpeed = curSpeed;
        newSpeed += accelerate * deltaTime;
        SetCurSpeed(newSpeed);
    }

    public bool IsRacing()
    {
        return isStart && !isFinish;
    }

    /// <summary>
    /// Prefixes the loop count: loop 2 and id "17" give "2*17", so each loop tracks its own pass
    /// results.
    /// </summary>
    public string GetObstacleKey(string obsGenId)
    {
        return curLoop + "*" + obsGenId;
    }

    /// <summary>
    /// Records a failed pass with a Bad result and the current time, with no prefab data.
    /// </summary>
    public void AddPassedObstacleFail(string obstacleGenId)
    {
        PassObstacleInfo info = new PassObstacleInfo(obstacleGenId, null);
        info.result = QTEResult.Bad;
        info.checkTime = Time.time;
        AddPassedObstacle(info);
    }

    /// <summary>
    /// The first result for a key is stored as given; later calls for the same loop and obstacle
    /// update the stored entry instead of adding one.
    /// </summary>
    public void AddPassedObstacle(PassObstacleInfo info)
    {
        string obstacleKey = GetObstacleKey(info.obsGenId);
        if (!passedObstacleInfoDict.ContainsKey(obstacleKey))
        {
            passedObstacleInfoDict.Add(obstacleKey, info);
        }
        else
        {
            PassObstacleInfo tmpInfo = passedObstacleInfoDict[obstacleKey];
            if (info.result > tmpInfo.result)
            {
                tmpInfo.result = info.result;
            }
            tmpInfo.result = info.result;
        }
    }

    /// <summary>
    /// True once any result was recorded for this obstacle on the current loop.
    /// </summary>
    public bool CheckObstaclePassed(string obstacleGenId)
    {
        string obstacleKey = GetObstacleKey(obstacleGenId);
        return passedObstacleInfoDict.ContainsKey(obstacleKey);
    }

    private PassObstacleInfo GetToPassObstacleInfo(string obstacleGenId)
    {
        string obstacleKey = GetObstacleKey(obstacleGenId);
        if (toPassObstacleInfoDict.ContainsKey(obstacleKey))
        {
            return toPassObstacleInfoDict[obstacleKey];
        }
        return null;
    }

    /// <summary>
    /// Creates the pending entry on first sight, keeping dict and list in step, then keeps the
    /// lower QTEResult of the stored one and the new one by enum order.
    /// </summary>
    public void AddToPassObstacle(string obstacleGenId, DataObstaclePrefab obsInfo, QTEResult result)
    {
        PassObstacleInfo info = GetToPassObstacleInfo(obstacleGenId);
        if (info == null)
        {
            info = new PassObstacleInfo(obstacleGenId, obsInfo);
            string obstacleKey = GetObstacleKey(obstacleGenId);
            toPassObstacleInfoDict.Add(obstacleKey, info);
            toPassObstacleInfoList.Add(info);
        }

        if (info.result > result)
        {
            info.result = result;
        }
        // Each call pushes the check time 0.15 s past now, so repeated hits on the same obstacle
        // delay the check.
        info.checkTime = Time.time + 0.15f;
    }

    /// <summary>
    /// Takes an already built key from GetObstacleKey, not a raw generation id; an unknown key does
    /// nothing.
    /// </summary>
    public void RemoveToPassObstacle(string key)
    {
        if (toPassObstacleInfoDict.ContainsKey(key))
        {
            toPassObstacleInfoList.Remove(toPassObstacleInfoDict[key]);
            toPassObstacleInfoDict.Remove(key);
        }
    }

    // return count after add
    public int AddEatObstacleDict(int obstacleType, int obstacleId)
    {
        // Type 3 and id 12 give the key "3_12"; the first call stores a counter of 1 and returns
        // 1, later calls add 1 and return the new count.
        string key = obstacleType + "_" + obstacleId;
        BpInt count;
        if (eatObstacleDict.ContainsKey(key))
        {
            count = eatObstacleDict[key];
            count.AddValue(1);
        }
        else
        {
            count = new BpInt(1);
            eatObstacleDict.Add(key, count);
        }

        return count.GetValue();
    }

    /// <summary>
    /// Same counting as AddEatObstacleDict but on a plain int per type; the first call for a type
    /// returns 1.
    /// </summary>
    public int AddEatObstacleDictOnlyTypeKey(int obstacleType)
    {
        int key = obstacleType;
        int count = 1;
        if (eatObstacleTypeKeyDict.ContainsKey(key))
        {
            count = eatObstacleTypeKeyDict[key] + 1;
            eatObstacleTypeKeyDict[key] = count;
        }
        else
        {
            eatObstacleTypeKeyDict.Add(key, 1);
        }

        return count;
    }

    /// <summary>
    /// Shares eatObstacleDict with obstacle counts under its own key, and resets distance4Endless
    /// to 0 so endless distance is measured from the last checkpoint.
    /// </summary>
    public int AddEatCheckPoint()
    {
        string key = DalsarexConstant.CHECKPOINT_KEY;
        BpInt count;
        if (eatObstacleDict.ContainsKey(key))
        {
            count = eatObstacleDict[key];
            count.AddValue(1);
        }
        else
        {
            count = new BpInt(1);
            eatObstacleDict.Add(key, count);
        }
        distance4Endless = 0;
        return count.GetValue();
    }

    /// <summary>
    /// Parses an underscore list such as "3_7" into obstacle types 3 and 7. Dictionary.Add throws
    /// if a type is already present, so overlapping calls need ClearIgnoreObsDict between them, and
    /// int.Parse throws on any empty or non-numeric part.
    /// </summary>
    public void AddIgnoreObsDict(string obsTypes)
    {
        string[] arr = obsTypes.Split('_');
        for (int i = 0; i < arr.Length; i++)
        {
            ObstacleType obsType = (ObstacleType)System.Int32.Parse(arr[i]);
            ignoreObsDict.Add(obsType, true);
        }
    }

    public void ClearIgnoreObsDict()
    {
        ignoreObsDict.Clear();
    }

    public bool CheckIgnoreObstacle(ObstacleType obstacleType)
    {
        return ignoreObsDict.ContainsKey(obstacleType);
    }

    /// <summary>
    /// All factors multiply and the product is cut toward zero: value 100, scoreFactor 1, combo
    /// bonus 1.5 and extraPercentScore 1.2 give 180, which is added and returned.
    /// </summary>
    public int AddScore(int value)
    {
        int deltaScore = (int)(value * scoreFactor.GetValue() * curScoreComboBonusTimes.GetValue() * extraPercentScore.GetValue());
        curScore.AddValue(deltaScore);
        return deltaScore;
    }

    /// <summary>
    /// Value 50 with goldFactor 1 and extraPercentGold 1.25 gives 62 after the cast drops 62.5's
    /// fraction.
    /// </summary>
    public int AddGold(int value)
    {
        int deltaGold = (int)(value * goldFactor.GetValue() * extraPercentGold.GetValue());
        curGold.AddValue(deltaGold);
        return deltaGold;
    }

    public int AddEnergy(int value)
    {
        int deltaEnergy = (int)(value * energyFactor.GetValue() * extraPercentEnergy.GetValue());
        curEnergy.AddValue(deltaEnergy);
        return deltaEnergy;
    }

    public void ResetHp()
    {
        curHp.SetValue(totalHp.GetValue());
    }

    /// <summary>
    /// Clamps HP into 0 to totalHp and returns true only when it hits 0; cur 30 with fallDamage -50
    /// goes to -20, is set to 0, and returns true.
    /// </summary>
    public bool AddHp(float value)
    {
        curHp.AddValue(value);
        if (curHp.GetValue() > totalHp.GetValue())
        {
            curHp.SetValue(totalHp.GetValue());
        }

        if (curHp.GetValue() <= 0)
        {
            curHp.SetValue(0);
            return true;
        }

        return false;
    }

    public string getStrRunTime()
    {
        return BpUtil.TimeToString(runTime.GetValue());
    }

    /// <summary>
    /// Counts box lists not yet handed out by GetBoxItemList.
    /// </summary>
    public int GetRemainBoxItemCount(int boxType)
    {
        return box3ItemList.Count - box3Index;
    }

    /// <summary>
    /// Returns the next box list and advances the cursor even when none is left, in which case it
    /// returns null.
    /// </summary>
    public List<RewardItem> GetBoxItemList(int boxType)
    {
        List<RewardItem> itemList = null;
        int index = box3Index++;
        if (index < box3ItemList.Count)
        {
            itemList = box3ItemList[index];
        }
        return itemList;
    }

    /// <summary>
    /// And binds tighter than or: any non-player can always lose nitro, while the player needs both
    /// loseNitro and a stored amount above zero.
    /// </summary>
    public bool CanLoseNitro()
    {
        return !isPlayer || nitroMgr.loseNitro > 0 && nitroMgr.storageAmount > 0;
    }

    /// <summary>
    /// Returns 1 the first time curComboOther reaches combo1, 2 when it reaches combo2 (then clears
    /// the count and the flag), else 0. With combo1 50 and combo2 100, a value of 60 returns 1
    /// once, then 0 until 100 returns 2. A jump straight past 100 returns 1 on that call and 2 on
    /// the next.
    /// </summary>
    public int IsReachCombo()
    {
        if (!_isReachCombo1 && curComboOther.GetValue() >= combo1)
        {
            _isReachCombo1 = true;
            return 1;
        }

        if (curComboOther.GetValue() >= combo2)
        {
            curComboOther.SetValue(0);
            _isReachCombo1 = false;
            return 2;
        }
        return 0;
    }

    /// <summary>
    /// Starts a fresh combo cycle, so the next IsReachCombo can report threshold 1 again.
    /// </summary>
    public void ResetReachCombo()
    {
        _isReachCombo1 = false;
        curComboOther.SetValue(0);
    }

    //tail_effect money_effect
    public string GetNitroTailEffectName(bool isBig)
    {
        // Star 5 or more gives level 3, stars 3 and 4 give 2, anything lower gives 1; with effect2
        // "X", star 4 and isBig the name is "X2_B".
        string level;
        if (nitroEquipmentStar >= 5)
        {
            level = "3";
        }
        else if (nitroEquipmentStar < 5 && nitroEquipmentStar >= 3)
        {
            level = "2";
        }
        else
        {
            level = "1";
        }
        string nitroTailEffectName;
        if (isBig)
        {
            nitroTailEffectName = nitroEquipment.effect2 + level + "_B";
        }
        else
        {
            nitroTailEffectName = nitroEquipment.effect2 + level;
        }
        return nitroTailEffectName;
    }

    /// <summary>
    /// Converts remaining seconds to points at 1000 per second, scaled by the score multiplier: 3.5
    /// s with 1.2 gives 4200.
    /// </summary>
    public int GetTimeExtraScore(float remainTime)
    {
        return (int)(remainTime * 1000 * extraPercentScore.GetValue());
    }

    public int AddFruitCount(PassObstacleInfo item)
    {
        return AddFruitCount(item.result, (FruitType)item.fruitType);
    }

    // 增加水果数量,返回增加的分数
    public int AddFruitCount(QTEResult result, FruitType fruitType)
    {
        int fruitNumber = 0;
        if (result == QTEResult.Perfect)
        {
            fruitNumber = 2;
        }
        else if (result == QTEResult.Good)
        {
            fruitNumber = 1;
        }
        int fruitScore = 0;
        if (fruitType == FruitType.Apple)
        {
            appleCount.AddValue(fruitNumber);
            fruitScore = appleScore.GetValue() * fruitNumber;
        }
        else if (fruitType == FruitType.Pineapple)
        {
            pineappleCount.AddValue(fruitNumber);
            fruitScore = pineappleScore.GetValue() * fruitNumber;
        }
        else if (fruitType == FruitType.Watermelon)
        {
            watermelonCount.AddValue(fruitNumber);
            fruitScore = watermelonScore.GetValue() * fruitNumber;
        }
        return fruitScore;
    }

    /// <summary>
    /// HP loss takes priority; a timeout counts only when the race is not a speed race; anything
    /// else is reported as the target not being reached.
    /// </summary>
    public RaceLoseType GetLoseType()
    {
        if (curHp.GetValue() <= 0)
        {
            return RaceLoseType.HpLimit;
        }
        if (RaceManager.getInstance().raceInfo.remainTime <= 0 && !RaceManager.getInstance().raceInfo.isSpeedRace())
        {
            return RaceLoseType.TimeLimit;
        }
        return RaceLoseType.TargetNotReach;
    }

    public bool HaveFirstPerfectRwd()
    {
        return firstRewardItemList != null && firstRewardItemList.Count > 0;
    }
}

/// <summary>
/// Per-skill runtime state built from the skill config for one id and level; the effect lists stay
/// null unless the skill has a Buff effect.
/// </summary>
public class RacePlayerSkillInfo
{
    public int skillId;
    public int skillLevel;
    public DataSkill dataSkill;
    public SkillTriggerType triggerType;
    public float triggerValue;
    public float effectValueSpecial;
    public List<int> effectBuffIdArr;
    public bool isTriggered;
    public float oldValue;
    public List<BuffTask> buffTaskList;
    public GameObject effectGo;
    private float _buffTriggerTime = 0f;

    public RacePlayerSkillInfo(int skillId, int skillLevel)
    {
        this.skillId = skillId;
        this.skillLevel = skillLevel;
        dataSkill = ConfigDataModel.getInstance().GetSkill(skillId, skillLevel);
        // The config stores the trigger type as a numeric string; int.Parse throws if it is empty
        // or not a number.
        triggerType = (SkillTriggerType)(int.Parse(dataSkill.triggerType));
        if (dataSkill.triggerValue != null && dataSkill.triggerValue.Length > 0)
        {
            triggerValue = float.Parse(dataSkill.triggerValue);
        }

        // Walks effect types and values by the same index, so effectValueList must have an entry
        // for every Buff position.
        for (int i = 0; i < dataSkill.effectTypeList.Count; i++)
        {
            SkillEffectType effectType = (SkillEffectType)dataSkill.effectTypeList[i];
            if (effectType == SkillEffectType.Buff)
            {
                // Each Buff entry creates new lists, so if several Buff entries exist only the
                // last one's ids remain; "101*102" yields buff ids 101 and 102.
                effectBuffIdArr = new List<int>();
                buffTaskList = new List<BuffTask>();
                string[] arr = dataSkill.effectValueList[i].Split('*');
                for (int j = 0; j < arr.Length; j++)
                {
                    effectBuffIdArr.Add(int.Parse(arr[j]));
                }
            }
            else if (effectType == SkillEffectType.ObstacleType)
            {
                continue;
            }
            else if (effectType == SkillEffectType.MotorSpeed
                || effectType == SkillEffectType.NitroConsume
                || effectType == SkillEffectType.NitroSpeed
                || effectType == SkillEffectType.NitroHp
            )
            {
                // The special value comes from the single effectValue field, not from
                // effectValueList, and is left at 0 when that field is empty.
                if (dataSkill.effectValue != null && dataSkill.effectValue.Length > 0)
                {
                    effectValueSpecial = float.Parse(dataSkill.effectValue);
                }
            }
        }
    }

    /// <summary>
    /// Only TimeSec skills fire here: elapsed time builds up each frame and, once it reaches
    /// triggerValue, resets to 0, starts the effect and returns true for that frame. With
    /// triggerValue 5 it fires about every 5 seconds; time beyond the threshold is dropped by the
    /// reset.
    /// </summary>
    public bool Update(PlayerSkillController playerSkillController)
    {
        if (triggerType == SkillTriggerType.TimeSec)
        {
            _buffTriggerTime += Time.deltaTime;
            if (_buffTriggerTime >= triggerValue)
            {
                _buffTriggerTime = 0;
                playerSkillController.DoStartSkillEffect(this);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// DontRequireReceiver means no error when nothing on the object handles PlayEffect.
    /// </summary>
    public void PlaySkillFX()
    {
        if (effectGo == null)
            return;
        effectGo.SetActive(true);
        effectGo.SendMessage("PlayEffect", SendMessageOptions.DontRequireReceiver);
    }

    public void StopSkillFX()
    {
        if (effectGo == null)
            return;
        effectGo.SetActive(false);
    }
}

public class RaceRankInfo
{
    public int wpLoop;
    public int currentWpIndex;//当前所朝向的路点序号
    public float distanceToPrevWp;//当前方向目标路点到上一路点的distance
}

/// <summary>
/// One level goal parsed from an "id_value" string, shown through uiTargetInfo and checked against
/// the local player's stats.
/// </summary>
public class RaceTargetInfo
{
    public int targetId;
    public string targetInfoDetail;
    public string targetInfo;
    public int targetValue;
    public string targetValueDisplay;
    public string targetIcon;
    public string targetValueDesc;
    public float curValue;
    public bool isShowProgress;
    public bool isFinished;
    public bool isFail;
    public UITargetInfo uiTargetInfo;
    public bool showValue = true;
    /// <summary>
    /// Goal id 1 is the time goal; its value is formatted as a time and reaching it fails the goal.
    /// </summary>
    public bool isTimeTarget
    {
        get { return targetId == 1; }
    }

    /// <summary>
    /// "5_30000" gives id 5 and value 30000; the id from DataTarget is what gets stored, while the
    /// parsed id picks the display format. arr[1] is parsed again as a float for the time display,
    /// and desc is expected to hold a {0} slot for targetValueDisplay.
    /// </summary>
    public RaceTargetInfo(string levelTargetStr)
    {
        string[] arr = levelTargetStr.Split('_');
        int targetId = int.Parse(arr[0]);
        int targetValue = int.Parse(arr[1]);
        DataTarget dataTarget = ConfigDataModel.getInstance().GetTargetInfo(targetId);
        this.targetId = dataTarget.targetId;
        targetInfo = ConfigDataModel.getInstance().GetBpWordById(dataTarget.targetDesRace);
        if (!string.IsNullOrEmpty(dataTarget.targetValueDescRace))
        {
            targetValueDesc = ConfigDataModel.getInstance().GetBpWordById(dataTarget.targetValueDescRace);
        }
        else
        {
            targetValueDesc = string.Empty;
        }
        if (dataTarget.targetIcon == 1)
        {
            targetIcon = "race_target_" + this.targetId;
        }
        else
        {
            targetIcon = string.Empty;
        }
        this.targetValue = targetValue;
        string desc = ConfigDataModel.getInstance().GetBpWordById(dataTarget.targetDes);
        desc = BpUtil.ReplaceRichText(desc);
        if (targetId == 1)
        {
            targetValueDisplay = BpUtil.TimeToUIString(float.Parse(arr[1]));
        }
        else
        {
            targetValueDisplay = arr[1];
        }
        this.targetInfoDetail = string.Format(desc, targetValueDisplay);
        // Goal 6 hides its number in the UI.
        if (targetId == 6)
            showValue = false;
        this.isShowProgress = dataTarget.showProgress == 1 ? true : false;
    }

    /// <summary>
    /// Ids 201 to 299 share case 200 and use id minus 200 as the obstacle type: 203 reads the eaten
    /// count of type 3, and curValue stays unchanged until that type has been eaten. Ids with no
    /// case keep their previous curValue.
    /// </summary>
    public void UpdateProgress()
    {
        int targetId = this.targetId;
        int lengthIndex = 0;
        if (200 < this.targetId && this.targetId < 300)
        {
            targetId = 200;
            lengthIndex = this.targetId - 200;
        }

        RacePlayerInfo playerInfo = RaceManager.getInstance().yourRacePlayerInfo;
        switch (targetId)
        {
            case 4:
                curValue = playerInfo.slideCount.GetValue();
                break;
            case 7:
                // Takes the larger of the best and the running combo so a combo still in progress
                // counts.
                curValue = Mathf.Max(playerInfo.maxCombo.GetValue(), playerInfo.curCombo.GetValue());
                break;
            case 9:
                curValue = playerInfo.coolCount.GetValue();
                break;
            case 3:
                curValue = playerInfo.curvePerfectCount.GetValue();
                break;
            case 2:
                curValue = Mathf.Floor(playerInfo.nitroTotalDuration.GetValue());
                break;
            case 8:
                curValue = playerInfo.perfectCount.GetValue();
                break;
            case 5:
                curValue = playerInfo.curScore.GetValue();
                break;
            case 200:
                int eatCount;
                if (lengthIndex != 0 && playerInfo.eatObstacleTypeKeyDict.TryGetValue(lengthIndex, out eatCount))
                {
                    curValue = eatCount;
                }
                break;
            case 17:
                curValue = playerInfo.jumpWithShoeCount.GetValue();
                break;
            case 18:
                curValue = playerInfo.bigMarioCount.GetValue();
                break;
            case 19:
                curValue = playerInfo.topSpeedDuration;
                break;
            case 20:
                curValue = playerInfo.fireCircle.GetValue();
                break;
            case 21:
                curValue = RaceManager.getInstance().raceInfo.remainTime;
                break;
            case 10:
                // HP as a whole percentage: 250 of 400 gives 62.
                curValue = (int)(playerInfo.curHp.GetValue() / playerInfo.totalHp.GetValue() * 100);
                break;
            case 6:
                // Rank 0 means no rank yet, so float.MaxValue keeps the rank-at-most check from
                // passing early.
                if (playerInfo.raceRank.GetValue() == 0)
                {
                    curValue = float.MaxValue;
                }
                else
                {
                    curValue = playerInfo.raceRank.GetValue();
                }
                break;
            case 1:
                curValue = playerInfo.runTime.GetValue();
                break;
            default:
                break;
        }

        // curValue is refreshed even after the goal ended, but the UI and flags stop changing once
        // finished or failed.
        if (isFail || isFinished)
            return;

        // Progress goals finish when the value reaches the target; others are checked per id
        // below, where 6 and 21 compare downward and 1 and 21 mark failure instead of success.
        if (isShowProgress)
        {
            uiTargetInfo.UpdateProgress(this);
            if (curValue >= targetValue)
            {
                isFinished = true;
            }
        }
        else
        {
            if (this.targetId == 10 && curValue >= targetValue)
            {
                uiTargetInfo.ShowTick();
                isFinished = true;
            }
            else if (this.targetId == 6 && curValue <= targetValue)
            {
                uiTargetInfo.ShowTick();
                isFinished = true;
            }
            else if (this.targetId == 1 && curValue >= targetValue)
            {
                uiTargetInfo.ShowFail();
                isFinished = false;
                isFail = true;
            }
            else if (this.targetId == 21 && curValue <= targetValue)
            {
                uiTargetInfo.ShowFail();
                isFinished = false;
                isFail = true;
            }
            else if (this.targetId == 5 && curValue >= targetValue)
            {
                uiTargetInfo.ShowTick();
                isFinished = true;
            }
            else if (this.targetId == 19 && curValue >= targetValue)
            {
                uiTargetInfo.ShowTick();
                isFinished = true;
            }
        }
    }

    // true显示，false关闭
    public void ResetTarget(bool isShow)
    {
        if (isShow)
        {
            uiTargetInfo.ShowAct(0);
        }
        uiTargetInfo.imgStar.gameObject.SetActive(true);
        isFail = false;
    }
}
