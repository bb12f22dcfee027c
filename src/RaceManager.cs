/*
 * Holds the state of one race: the racers, split into the local player and opponents, and a
 * RaceInfo with level, scene and result data. InitRaceData clears everything and loads level
 * config, then AddRacePlayer or the debug helpers add racers, so initialisation must come first.
 * Pausing is done through Time.timeScale, including a gradual slow-down for guides driven from
 * FixedUpdate, and PVP scene-loaded and start notifications are subscribed in Awake and removed in
 * OnDestroy.
 */
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// 比赛管理器：管理比赛的所有信息（兔子、结果、运动状态、变量等）
/// </summary>
public class RaceManager : MonoBehaviour
{

    /// <summary>
    /// All racers in the order added; racePlayerDict indexes the same objects by playerId, and
    /// racePlayerOppList holds only those not marked as the player.
    /// </summary>
    public List<RacePlayerInfo> racePlayerList = new List<RacePlayerInfo>();
    public Dictionary<string, RacePlayerInfo> racePlayerDict = new Dictionary<string, RacePlayerInfo>();
    public List<RacePlayerInfo> racePlayerOppList = new List<RacePlayerInfo>();
    public RacePlayerInfo yourRacePlayerInfo;

    public RaceInfo raceInfo = new RaceInfo();

    // 比赛暂时状态
    public bool isPause4UI = false;
    public bool isPause = false;
    /// <summary>
    /// Set by PauseRace4Guide; while true, FixedUpdate lowers the time scale each physics step.
    /// </summary>
    private bool _isPause4Guide = false;

    // 获取唯一的实例
    public static RaceManager getInstance()
    {
        // Looked up by name in the Singleton registry; the as-cast yields null if the object found
        // is not a RaceManager.
        RaceManager retrobj = Singleton.getInstance("RaceManager") as RaceManager;

        return retrobj;
    }


    //当跳转到PVP对战场景的时候，如果跳转太快，Scene load的回调会因为冲突而出现问题，这里用来缓冲一下
    /// <summary>
    /// 跳转到PVP对战场景
    /// </summary>
    public void ChangeToPVPRace()
    {
        StartCoroutine(DoChangeToRace());
    }

    System.Collections.IEnumerator DoChangeToRace()
    {
        // WaitForSeconds counts scaled time, so the delay stretches while Time.timeScale is below
        // 1 and does not end while it is 0.
        yield return new WaitForSeconds(3f);
        GameManager.ChangeScene(GameStateType.GameFight, null);
    }


    void Awake()
    {
        // 设置PVP通知监听
        NotificationDelegateCenter.getInstance().AddObserver(CmdMessage.getCmd(CmdConstant.PVP_SCENE_LOADED), OnPVPSceneLoaded);
        NotificationDelegateCenter.getInstance().AddObserver(CmdMessage.getCmd(CmdConstant.PVP_START), OnPVPStart);
    }

    void OnDestroy()
    {
        // Unregisters only while the notification center still exists.
        if (Singleton.IsCreatedInstance("NotificationDelegateCenter"))
        {
            // 清除PVP通知监听
            NotificationDelegateCenter.getInstance().RemoveObserver(CmdMessage.getCmd(CmdConstant.PVP_SCENE_LOADED), OnPVPSceneLoaded);
            NotificationDelegateCenter.getInstance().RemoveObserver(CmdMessage.getCmd(CmdConstant.PVP_START), OnPVPStart);
        }
    }

    void Update()
    {
    }

    void FixedUpdate()
    {
        if (_isPause4Guide)
        {
            float timeScale = Time.timeScale;
            // Drops the scale by three fixed steps per physics step: with a 0.02 s step it falls
            // by 0.06 each time, and on the seventeenth step the value would be negative, so
            // PauseRace(false) sets it to exactly 0 instead.
            timeScale -= (Time.fixedDeltaTime * 3);
            if (timeScale <= 0)
            {
                PauseRace(false);
            }
            else
            {
                Time.timeScale = timeScale;
            }
        }
    }

    #region 初始化数据

    // 测试模式调用
    public void InitDummyData(RaceSceneDebug raceSceneDebug)
    {
        // A positive level id runs PVE from level config; zero or negative runs Endless, where -3,
        // -2 and -4 each pick a waypoint set and scene id and any other value falls back to the D1
        // set.
        int levelId = raceSceneDebug.levelId;
        if (levelId > 0)
        {
            InitRaceData(1, levelId, RaceType.PVE, null);
            // Set after InitRaceData so the debug value overrides the one from level config.
            raceInfo.dataLevel.levelDamageFactor = raceSceneDebug.levelDamageFactor;
        }
        else
        {
            InitRaceData(1, levelId, RaceType.Endless, null);
            if (levelId == -3)
            {
                raceInfo.waypointName = "Waypoints_F1";
                raceInfo.sceneResId = 120;
            }
            else if (levelId == -2)
            {
                raceInfo.waypointName = "Waypoints_I1";
                raceInfo.sceneResId = 110;
            }
            else if (levelId == -4)
            {
                raceInfo.waypointName = "Waypoints_C1";
                raceInfo.sceneResId = 130;
            }
            else
            {
                raceInfo.waypointName = "Waypoints_D1";
                raceInfo.sceneResId = 101;
            }

            // Called after the waypoint name is set, since Endless races get no level config from
            // InitRaceData.
            raceInfo.InitEndlessWpMark();
        }

        if (raceSceneDebug.isRecord)
        {
            // Record mode adds exactly two racers built from the first debug rabbit, with the
            // first as the local player.
            RaceSceneDebug.DummyRabbitInfo debugRabbitInfo = raceSceneDebug.rabbitArr[0];
            AddDummyRacePlayer("joker", "joker_921", 1, debugRabbitInfo, true);
            AddDummyRacePlayer("batman", "batman_921", 2, debugRabbitInfo, false);
        }
        else
        {
            for (int i = 0; i < raceSceneDebug.rabbitArr.Length; i++)
            {
                RaceSceneDebug.DummyRabbitInfo debugRabbitInfo = raceSceneDebug.rabbitArr[i];
                bool isPlayer = false;
                if (i == 0)
                {
                    isPlayer = true;
                }
                // One racer per debug rabbit on track i + 1; only index 0 is the local player.
                AddDummyRacePlayer("p" + i, "player_" + i, i + 1, debugRabbitInfo, isPlayer);
            }
        }
    }

    /// <summary>
    /// 初始化比赛数据
    /// </summary>
    public void InitRaceData(int raceId, int levelId, RaceType raceType, string roomId)
    {
        racePlayerList.Clear();
        racePlayerDict.Clear();
        racePlayerOppList.Clear();

        raceInfo = new RaceInfo();
        raceInfo.raceId = raceId;
        raceInfo.raceType = raceType;
        raceInfo.pvpRoomId = roomId;

        // Only these race types load level config; other types, such as Endless, leave waypoint
        // and scene to the caller.
        if (raceType == RaceType.PVE
            || raceType == RaceType.PVP
            || raceType == RaceType.Ladder
            || raceType == RaceType.ShowLevel)
        {
            InitLevelData(levelId);
        }
    }

    public void InitLevelData(int levelId)
    {
        DataLevel dataLevel = ConfigDataModel.getInstance().GetLevelInfo(levelId);
        // An unknown level id leaves the new RaceInfo without level data.
        if (dataLevel != null)
        {
            raceInfo.ProcessLevelData(dataLevel);
            raceInfo.waypointName = dataLevel.levelWp;
            raceInfo.levelObstacle = dataLevel.levelObstacle;
            raceInfo.sceneResId = dataLevel.levelSceneResId;
        }
    }

    public void AddDummyRacePlayer(string playerName, string playerId, int trackId, RaceSceneDebug.DummyRabbitInfo debugRabbitInfo, bool isPlayer)
    {
        RacePlayerInfo racePlayerInfo = new RacePlayerInfo();
        racePlayerInfo.InitDummyData(debugRabbitInfo);
        racePlayerInfo.playerName = playerName;
        racePlayerInfo.playerId = playerId;
        racePlayerInfo.trackId = trackId;
        racePlayerInfo.isPlayer = isPlayer;
        AddRacePlayer(racePlayerInfo);
    }

    public void AddRacePlayer(RacePlayerInfo racePlayerInfo)
    {
        racePlayerList.Add(racePlayerInfo);
        // Dictionary.Add throws on a duplicate playerId after the list already holds the entry, so
        // ids must be unique within a race.
        racePlayerDict.Add(racePlayerInfo.playerId, racePlayerInfo);
        if (racePlayerInfo.isPlayer)
        {
            yourRacePlayerInfo = racePlayerInfo;
        }
        else
        {
            racePlayerOppList.Add(racePlayerInfo);
        }

        // Counts every racer, the local player included.
        raceInfo.totalPlayerCount++;
    }

    #endregion

    //场景loaded完毕发送协议
    public void RaceSceneLoaded()
    {
        ByteMessage message = new ByteMessage(CmdConstant.PVP_SCENE_LOADED);
        // Sends the room id stored by InitRaceData.
        message.writeString(RaceManager.getInstance().raceInfo.pvpRoomId);
        SocketClient.GetInstance().SendMessage(message);
    }

    // 场景loaded通知
    public void OnPVPSceneLoaded(Notification notify)
    {
    }

    //pvp开始
    public void OnPVPStart(Notification notify)
    {
        RaceScene.getInstance().StartCountDown();
    }

    //暂停比赛
    public void PauseRace(bool isUI)
    {
        // Freezes game time at once; isPause4UI is raised only when the pause comes from UI.
        Time.timeScale = 0;
        isPause = true;
        if (isUI)
        {
            isPause4UI = true;
        }
    }

    public void PauseRace4Guide(bool isPauseNow = false)
    {
        if (isPauseNow)
        {
            PauseRace(false);
        }
        else
        {
            _isPause4Guide = true;
        }
    }

    //切状态暂停游戏
    public void PauseRace4App()
    {
        if (!GuideManager.getInstance().isInGuide && raceInfo.raceState == RaceState.Racing)
        {
            // Goes through the pause button handler, so the same UI path runs as for a manual
            // pause.
            UIRacePlayerController.Instance.OnBtnPauseClick();
        }
    }

    //恢复比赛
    public void ResumeRace(bool isGuide = false)
    {
        // Outside guides, a race in progress resumes through a countdown; guide resumes and
        // non-racing states restore time scale 1 at once and clear the pause and guide flags.
        if (!isGuide && raceInfo.raceState == RaceState.Racing)
        {
            RaceScene.getInstance().CountDown4Resume();
        }
        else
        {
            Time.timeScale = 1;
            isPause = false;
            _isPause4Guide = false;
        }
    }

    //恢复UI
    public void ResumeUI()
    {
        Time.timeScale = 1;
        isPause = true;
    }

    /// <summary>
    /// 更新PVP比赛结果
    /// </summary>
    public void UpdatePVPResult()
    {

        for (int i = 0; i < racePlayerList.Count; i++)
        {
            RacePlayerInfo playerInfo = racePlayerList[i];
            // The local player gets raceInfo.isWin and every opponent gets the opposite.
            if (raceInfo.isWin)
            {
                if (playerInfo.isPlayer)
                {
                    playerInfo.isWin = true;
                }
                else
                {
                    playerInfo.isWin = false;
                }
            }
            else
            {
                if (playerInfo.isPlayer)
                {
                    playerInfo.isWin = false;
                }
                else
                {
                    playerInfo.isWin = true;
                }
            }
        }

        // Marks the result as available once every racer's flag is written.
        raceInfo.isGotRaceResult = true;
    }
}
