/*
 * Holds the per-race state shared across race types: level data, PVP room id, result flags and the
 * endless-mode run data. InitEndlessRace reads the endless setup from a server message in a fixed
 * order. That setup covers scene choice, friend ghosts, difficulty and damage lists, checkpoint
 * timing and reward boxes. During the run, RefreshCheckPoint, NextDifficultyIndex, NextFriendInfo
 * and GetCurEndlessRewardBox each advance their own cursor. GetRaceResultWndType maps the race
 * type and level mode to a result window, and the race-kind properties are derived from it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RaceInfo
{
    /// <summary>
    /// 绕远的标记点是和RaceInfo同时存在的关系
    /// </summary>
    private Dictionary<string, Dictionary<int, bool>> wpMarkDict;

    public RaceInfo()
    {
        // Checkpoint defaults: first checkpoint at 50, each later one 10 further, 30 time units
        // added per checkpoint, and 30 to start. InitEndlessRace overwrites these.
        countDown = DalsarexConstant.RACE_COUNT_DOWN;
        totalPlayerCount = 0;
        raceType = RaceType.PVE;
        nextCheckPointDist = 50.0f;
        checkPointDelta = 10.0f;
        checkPointTime = 30.0f;
        endlessInitTime = 30.0f;
        curDist = nextCheckPointDist;
        endlessTime = endlessInitTime;
        isWin = false;
        isGotRaceResult = false;
        treasureType = TreasureSpaceType.None;
    }

    public int raceId;
    public int sceneResId;
    public string waypointName;
    public string nextWaypointName1;
    public string nextWaypointName2;
    public string levelObstacle;

    public List<int> waypointIds;
    public float startTime;
    public int countDown;
    public int totalPlayerCount;
    public RaceState raceState = RaceState.None;

    public RaceType raceType;
    public TreasureSpaceType treasureType;
    public bool isFacebookRace;
    public int loopCount;

    public float totalPauseTime;

    //用于PVP的服务器id
    public string pvpRoomId;
    public DataLevel dataLevel;
    public int pveRespawnDiamond1;
    public int pveRespawnDiamond2;
    public int levelTargetValue1st;

    //绕圈数据
    private List<int> _endlessDifficultyList;          //当前绕圈的难度列表
    private List<float> _endlessDamageFactorList;      //绕圈基础伤害的加成
    /// <summary>
    /// Shared cursor into both the difficulty list and the damage-factor list. Either setter resets
    /// it to 0.
    /// </summary>
    private int _endlessIndex;                         //绕圈索引
    public float nextCheckPointDist;                    //下一个检查点的距离
    public float checkPointDelta;                       //检查点距离的偏移量
    public float checkPointTime;                        //每个检查点的时间,累加的
    public float endlessInitTime;                       //绕远的初始化时间,当前时间
    public float curDist;                               //当前距离
    public float endlessTime;                           //绕圈倒计时时间
    public int respawnDiamond;                         //绕圈的复活钻石数目
    //物品刷物记录
    private float _curEndlessDamageFactor = 1.0f;      //当前难度的药水加成
    private List<int> endlessRewardBoxList = new List<int>();

    //静态的朋友数据
    private int curRewardBoxIndex;
    private List<FriendEndlessInfo> _friendEndlessList = new List<FriendEndlessInfo>();

    public FriendEndlessInfo lastRemoveFriendInfo;
    /// <summary>
    /// True when the server sent no friends. This stops NextFriendInfo from sending the friend
    /// message.
    /// </summary>
    private bool _noFriendInfo;

    public int bestWeekScore;           //最好周记录

    public bool isWin;
    public int star;
    public bool isNewRecord;            //是否破纪录了
    public bool isGotRaceResult;        //是否已经获取到比赛结果了

    public float remainTime;            //剩余时间
    public bool isRaceTargetDone;

    //剧情数据
    public bool isTalkDone = true;

    public void InitEndlessRace(ByteMessage bm)
    {
        // The background type picks the waypoint set. Types -1, -4 and any unlisted value share
        // the same set and scene pair.
        int bgType = bm.readShort();        //背景图
        // Range with int arguments returns 1 to 99, so values 1 to 49 choose the first scene id of
        // each pair and 50 to 99 the second.
        int imgId = UnityEngine.Random.Range(1, 100);
        if (bgType == -1)
        {
            //课外      创意工坊号用作课外和创意工坊，
            waypointName = "Waypoints_D1";
            if (imgId < 50)
            {
                sceneResId = 100;
            }
            else
            {
                sceneResId = 101;
            }
        } else if (bgType == -3)
        {
            //创意工坊 
            waypointName = "Waypoints_F1";
            if (imgId < 50)
            {
                sceneResId = 120;
            }
            else
            {
                sceneResId = 121;
            }
        } else if (bgType == -2)
        {
            //免费赛,彩虹 
            waypointName = "Waypoints_I1";
            if (imgId < 50)
            {
                sceneResId = 110;
            }
            else
            {
                sceneResId = 111;
            }
        } else if (bgType == -4)
        {
            waypointName = "Waypoints_D1";
            if (imgId < 50)
            {
                sceneResId = 100;
            }
            else
            {
                sceneResId = 101;
            }
        } else      //北极光 大沙漠 
        {
            //课内
            waypointName = "Waypoints_D1";
            if (imgId < 50)
            {
                sceneResId = 100;
            }
            else
            {
                sceneResId = 101;
            }
        }
        // Starts each endless race with no marked points.
        InitEndlessWpMark();  //绕圈刷物品的数据初始化
        bestWeekScore = bm.readInt();       //周排行榜第一名成绩，不易过大
        InitFriendEndlessList(bm);          //初始化静态的朋友成绩
        // Reads stay in message order: best score, friends, difficulty string, damage-factor
        // string, respawn diamonds, then four checkpoint floats and the reward box string.
        SetEndlessDifficulty(bm.readString());
        SetEndlessDamageFactor(bm.readString());
        respawnDiamond = bm.readInt();                 //绕远死亡后给出的钻石数目
        nextCheckPointDist = bm.readFloat();      //下一个检查点的距离
        checkPointDelta = bm.readFloat();         //检查点距离的偏移量
        checkPointTime = bm.readFloat();          //每个检查点的时间
        endlessInitTime = bm.readFloat();         //绕远的初始化时间
        // The current distance and time restart from the values just received.
        curDist = nextCheckPointDist;
        endlessTime = endlessInitTime;            //当前时间
        string rewardBoxStr = bm.readString();
        curRewardBoxIndex = -1;
        //初始化宝箱数据
        string[] sb = rewardBoxStr.Split(',');
        for (int i = 0, l = sb.Length; i < l; i++)
        {
            if (!string.IsNullOrEmpty(sb[i]))
            {
                endlessRewardBoxList.Add(int.Parse(sb[i]));
            }
        }
    }

    public void InitFriendEndlessList(ByteMessage bm)
    {
        int friendLength = bm.readArrLength();            //朋友数据
        if (friendLength == 0)
        {
            _noFriendInfo = true;
        }
        else
        {
            _noFriendInfo = false;
        }
        // Each friend consumes its own InitWithBm layout from the message, in list order.
        // NextFriendInfo relies on that order.
        for (int i = 0; i < friendLength; i++)
        {
            var friendEndlessInfo = new FriendEndlessInfo();
            friendEndlessInfo.InitWithBm(bm);
            _friendEndlessList.Add(friendEndlessInfo);
        }
    }

    /// <summary>
    /// 获取当前绕远的礼哦按过宝箱
    /// </summary>
    public int GetCurEndlessRewardBox()
    {
        // Advances once per call and then stays on the last box. With boxes [5, 8], calls return
        // 5, 8, 8 and so on. An empty list keeps the index at -1 and returns 0.
        curRewardBoxIndex++;
        if (curRewardBoxIndex >= endlessRewardBoxList.Count)
        {
            curRewardBoxIndex = endlessRewardBoxList.Count - 1;
        }
        if (curRewardBoxIndex >= 0)
        {
            return endlessRewardBoxList[curRewardBoxIndex];
        }
        else
        {
            return 0;
        }
    }

    public void SetEndlessDifficulty(string s)
    {
        // For example, "1_2_3" gives difficulties [1, 2, 3]. Every part must parse as an int.
        var diffStrList = s.Split('_');
        _endlessDifficultyList = new List<int>();
        _endlessIndex = 0;
        for (int i = 0; i < diffStrList.Length; i++)
        {
            _endlessDifficultyList.Add(int.Parse(diffStrList[i]));
        }
    }

    public void SetEndlessDamageFactor(string s)
    {
        // Parsed the same way as the difficulty string. NextDifficultyIndex reads this list at the
        // same index, so it needs at least as many entries.
        var damageFactorStrList = s.Split('_');
        _endlessDamageFactorList = new List<float>();
        _endlessIndex = 0;
        for (int i = 0; i < damageFactorStrList.Length; i++)
        {
            _endlessDamageFactorList.Add(float.Parse(damageFactorStrList[i]));
        }
    }

    /// <summary>
    /// 刷新检查点
    /// </summary>
    public float RefreshCheckPoint()
    {
        // With next 50, delta 10 and time 30: next becomes 60, curDist becomes 60, and endlessTime
        // grows by 30. The method returns 30.
        nextCheckPointDist += checkPointDelta;      //距离增加,并且存储当前距离
        curDist = nextCheckPointDist;
        endlessTime += checkPointTime;              //时间增加
        return checkPointTime;
    }
    #region Level

    public void ProcessLevelData(DataLevel dataLevel)
    {
        this.dataLevel = dataLevel;
        // Only PVE and Treasure races take data from the level. Other types just store it.
        if (raceType == RaceType.PVE)
        {
            if (this.dataLevel.levelMode == 3)
            {
                //正常三个过关条件
                levelTargetValue1st = 1;            //第一个达成目标
            }
            else if (this.dataLevel.levelMode == 1)
            {
                //时间加特殊龙币
                var split = dataLevel.levelOneTarget.Split(new char[] { '_' });
                // For modes 1 and 2, levelOneTarget is split on '_' and its second part is the
                // count. It must have at least two parts.
                levelTargetValue1st = int.Parse(split[1]);      //数量
                remainTime = dataLevel.levelTime;
            }
            else if (this.dataLevel.levelMode == 2)
            {
                var split = dataLevel.levelOneTarget.Split(new char[] { '_' });
                levelTargetValue1st = int.Parse(split[1]);
                remainTime = dataLevel.levelTime;
            }
            else if (this.dataLevel.levelMode == 4)
            {
                remainTime = dataLevel.levelTime;       //限时模式
            }
            // Every PVE level registers all three targets, whatever its mode.
            RaceTargetManager.getInstance().AddLevelTarget(dataLevel.levelOneTarget);
            RaceTargetManager.getInstance().AddLevelTarget(dataLevel.levelTwoTarget);
            RaceTargetManager.getInstance().AddLevelTarget(dataLevel.levelThreeTarget);
        } 
        else if (raceType == RaceType.Treasure)
        {
            remainTime = dataLevel.levelTime;       //限时模式
        }
    }
    #endregion

    #region Endless

    /// <summary>
    /// 初始化绕圈的标记物品情况
    /// </summary>
    public void InitEndlessWpMark()
    {
        // Reuses the existing dictionary if one is there. This empties the marks of all waypoint
        // sets.
        if (wpMarkDict != null)
        {
            wpMarkDict.Clear();
        }
        else
        {
            wpMarkDict = new Dictionary<string, Dictionary<int, bool>>();
        }
    }

    /// <summary>
    /// 增加标记点
    /// </summary>
    public void AddWpMark(string wpName, int index)
    {
        Dictionary<int, bool> dic;
        if (wpMarkDict.ContainsKey(wpName))
        {
            dic = wpMarkDict[wpName];
        }
        else
        {
            dic = new Dictionary<int, bool>();
            wpMarkDict.Add(wpName, dic);
        }
        // A point marked twice is stored once.
        if (!dic.ContainsKey(index))
        {
            dic.Add(index, true);
        }
    }

    /// <summary>
    /// 重置标记点,重置到只有index的标记点
    /// </summary>
    public void ResetWpMark(string wpName)
    {
        // The name's entry is kept but emptied. Unknown names are ignored.
        if (wpMarkDict.ContainsKey(wpName))
        {
            var dic = wpMarkDict[wpName];
            dic.Clear();
        }
    }

    /// <summary>
    /// 是否存在标记点
    /// </summary>
    /// <param name="wpName"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    public bool CheckWpMarkExists(string wpName, int index)
    {
        // Returns false for an unknown name as well as for an unmarked index.
        if (wpMarkDict.ContainsKey(wpName))
        {
            var dic = wpMarkDict[wpName];
            if (dic.ContainsKey(index) == true)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 通知下一个难度
    /// </summary>
    public int NextDifficultyIndex()
    {
        // Returns the difficulty at the cursor and makes the matching damage factor current. It
        // then advances, wrapping by the difficulty count. With [1, 2, 3], successive calls return
        // 1, 2, 3, 1.
        var index = _endlessDifficultyList[_endlessIndex];
        _curEndlessDamageFactor = _endlessDamageFactorList[_endlessIndex];
        _endlessIndex++;
        if (_endlessIndex >= _endlessDifficultyList.Count)
        {
            _endlessIndex = 0;
        }
        return index;
    }

    public int GetNextDifficultyIndex()
    {
        // Peeks at the difficulty the next NextDifficultyIndex call will return, without moving
        // the cursor or changing the damage factor.
        var index = _endlessDifficultyList[_endlessIndex];
        return index;
    }

    /// <summary>
    /// 获取当前绕远难度的药水,桂圆加成
    /// </summary>
    public float GetEndlessDamageFactor()
    {
        // Stays 1.0 until NextDifficultyIndex is first called.
        return _curEndlessDamageFactor;
    }

    public FriendEndlessInfo GetCurFriendInfo()
    {
        if (_friendEndlessList.Count > 0)
        {
            // The friend at the front of the list is the next one to pass.
            return _friendEndlessList[0];
        }
        return null;
    }

    public List<FriendEndlessInfo> GetCurFriendInfos()
    {
        // Returns the live list, so changes made through it affect NextFriendInfo.
        return _friendEndlessList;
    }

    /// <summary>
    /// 切换到下一个朋友信息
    /// </summary>
    /// <returns>是否数据失效</returns>
    public bool NextFriendInfo(float playerDistance)
    {
        FriendEndlessInfo feInfo = GetCurFriendInfo();
        // Only passes the front friend once the player's distance is strictly greater than that
        // friend's distance.
        if (feInfo != null && playerDistance > feInfo.distance)
        {
            lastRemoveFriendInfo = feInfo;          //保存最后移除的朋友数据
            _friendEndlessList.RemoveAt(0);
            feInfo = GetCurFriendInfo();
            if (feInfo != null)
            {
                // The new front friend's curDistance is reduced by the player's distance. For
                // example, 300 with the player at 120 gives 180.
                feInfo.curDistance -= playerDistance;
            }
            // Sent when exactly one friend remains after a removal, and only if the race began
            // with friends.
            if (_friendEndlessList.Count == 1 && _noFriendInfo == false)
            {
                //传播当前朋友排行榜
                Message_Level.SendLevelEndlessFriendMessage();
            }
            return true;
        }
        return false;
    }
    #endregion

    //胜利失败的页面
    public RaceResultWndType GetRaceResultWndType()
    {
        RaceResultWndType raceResultWndType = RaceResultWndType.Null;
        if (raceType == RaceType.PVP)
        {
            raceResultWndType = isWin ? RaceResultWndType.PVPRaceWin : RaceResultWndType.PVPRaceLose;
        }
        else if (raceType == RaceType.Endless)
        {
            // Endless races always use the win window.
            raceResultWndType = RaceResultWndType.EndLessRaceWin;
        }
        else if (raceType == RaceType.Ladder)
        {
            raceResultWndType = isWin ? RaceResultWndType.LadderRaceWin : RaceResultWndType.LadderRaceLose;
        }
        else
        {
            //已经得到结果，还有失败的状态
            if (dataLevel.levelMode == 3)
            {
                raceResultWndType = isWin ? RaceResultWndType.TimeRaceWin : RaceResultWndType.TimeRaceLose;
            }
            else if (dataLevel.levelMode == 1)
            {
                raceResultWndType = isWin ? RaceResultWndType.SpeedRaceWin : RaceResultWndType.SpeedRaceLose;
            }
            else
            {
                raceResultWndType = isWin ? RaceResultWndType.NormalRaceWin : RaceResultWndType.NormalRaceLose;
            }
        }
        return raceResultWndType;
    }

    public bool isTimeRace
    {
        get
        {
            // True for both Time and Speed windows. Each comparison calls GetRaceResultWndType
            // again.
            return (GetRaceResultWndType() == RaceResultWndType.TimeRaceWin ||
                        GetRaceResultWndType() == RaceResultWndType.TimeRaceLose ||
                        GetRaceResultWndType() == RaceResultWndType.SpeedRaceWin ||
                        GetRaceResultWndType() == RaceResultWndType.SpeedRaceLose);
        }
    }

    public bool isSpeedRace()
    {
        // True only for the two Speed windows.
        return (GetRaceResultWndType() == RaceResultWndType.SpeedRaceWin ||
                        GetRaceResultWndType() == RaceResultWndType.SpeedRaceLose);
    }

    public bool isRankRace
    {
        get
        {
            var raceResultWndType = GetRaceResultWndType();
            // Same test as isSpeedRace, made with a single lookup.
            return (raceResultWndType == RaceResultWndType.SpeedRaceWin || raceResultWndType == RaceResultWndType.SpeedRaceLose);
        }
    }

    public RaceResultFinishType GetRaceResultFinishType()
    {
        // The star count is cast straight to the finish type's integer value.
        return (RaceResultFinishType)star;
    }
}
