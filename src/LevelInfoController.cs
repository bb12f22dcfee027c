/*
 * Keeps the player's chapter and level progress, the friends who helped unlock levels and those
 * asking for help, in one shared instance. Levels are stored twice: in a flat LevelDict keyed by
 * level id and inside each ChapterInfo's levelInfoDict. Lookups by level id first ask
 * ConfigDataModel for the level's chapter and then index chapterDict, so they throw when the
 * chapter or level has not been added. The constructor hooks DailyClear to the player's midnight
 * reset, and Clear drops the instance so the next access builds empty tables.
 */
using System;
using System.Collections.Generic;

public class LevelInfoController
{
    private static LevelInfoController instance;
    public static LevelInfoController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new LevelInfoController();
            }

            return instance;
        }
    }

    /// <summary>
    /// These fields are public and not updated by the methods here, except justUnlockChapterId,
    /// which UnlockLevel sets.
    /// </summary>
    public ChapterInfo curChapter;
    public int totalStar;
    public int justUnlockChapterId;

    private Dictionary<int, ChapterInfo> chapterDict;
    private List<ChapterInfo> chapterList;

    /// <summary>
    /// Read by DailyClear, ClearVipLeftTime and IsLevelGuideComplete; the chapter-based lookups use
    /// each chapter's own levelInfoDict instead.
    /// </summary>
    private Dictionary<int, LevelInfo> LevelDict;
    private List<FriendBriefInfo> unlockHelpedFriendList;
    private LinkedList<FriendBriefInfo> unlockRequestFriendList;

    public List<FriendBriefInfo> GetHelpedFriendList()
    {
        return unlockHelpedFriendList;
    }

    public LinkedList<FriendBriefInfo> GetRequestFriendList()
    {
        return unlockRequestFriendList;
    }

    public int PlayerHelpedNum { get; private set; }

    public LevelInfoController()
    {
        LevelDict = new Dictionary<int, LevelInfo>();
        chapterDict = new Dictionary<int, ChapterInfo>();
        chapterList = new List<ChapterInfo>();
        unlockHelpedFriendList = new List<FriendBriefInfo>();
        unlockRequestFriendList = new LinkedList<FriendBriefInfo>();
        // Requires GameManager._Player to exist when the instance is first created.
        GameManager._Player.onMidnightReset += DailyClear;
    }

    public static void Clear()
    {
        instance = null;
    }

    public bool RaceBeforePass1002;
    public void SetRaceBeforePass1002()
    {
        RaceBeforePass1002 = IsPassLevel1002();
    }

    /// <summary>
    /// After each level's midnight reset, its VipResetTime is set to 0 for every entry in
    /// LevelDict.
    /// </summary>
    public void DailyClear()
    {
        int vipResetTime = 0;
        foreach (var item in LevelDict.Values)
        {
            item.ResetOnMidNight();
            item.VipResetTime = vipResetTime;
        }
    }

    public LevelInfo GetLevelInfo(int levelId)
    {
        // 根据 levelId 查出 chapterId
        int chapterId = ConfigDataModel.getInstance().GetLevelInfo(levelId).chapterId;
        return GetLevelInfoWithChapterLevel(chapterId, levelId);
    }

    public LevelInfo GetLevelInfoWithChapterLevel(int chapterId, int levelId)
    {
        // Indexes directly, so a missing chapter or level throws KeyNotFoundException rather than
        // returning null.
        return chapterDict[chapterId].levelInfoDict[levelId];
    }

    /// <summary>
    /// 返回关卡完成度，0~100
    /// </summary>
    /// <returns></returns>
    public int LevelFinishPercent()
    {
        float totalStarCount = 0;
        float curStarCount = 0;
        for (int i = 0; i < chapterList.Count; i++)
        {
            ChapterInfo chapter = chapterList[i];
            totalStarCount += chapter.maxStarCount;
            curStarCount += chapter.starCount;
        }

        if (totalStarCount <= 0)
        {
            return 0;
        }
        return (int)(curStarCount / totalStarCount * 100);
    }

    public void ClearVipLeftTime()
    {
        var enumerator = LevelDict.Values.GetEnumerator();
        while (enumerator.MoveNext())
        {
            enumerator.Current.VipResetTime = 0;
        }
    }

    public void ResetVipLeftTime(int vipTime)
    {
        var enumerator = LevelDict.Values.GetEnumerator();
        while (enumerator.MoveNext())
        {
        }
    }

    /// <summary>
    /// 获取已开启且未满星的章节
    /// </summary>
    /// <returns></returns>
    public List<ChapterInfo> GetUnfullChapter()
    {
        List<ChapterInfo> ret = new List<ChapterInfo>();
        for (int i = 0; i < chapterList.Count; i++)
        {
            ChapterInfo chapter = chapterList[i];
            if (chapter.isOpen && chapter.starCount < chapter.maxStarCount)
            {
                ret.Add(chapter);
            }
            if (ret.Count >= 4) break;
        }
        return ret;
    }

    /// <summary>
    /// Adds or overwrites by levelId, so the latest object for an id wins in LevelDict.
    /// </summary>
    public void AddLevelInfo(LevelInfo levelInfo)
    {
        if (!LevelDict.ContainsKey(levelInfo.levelId))
        {
            LevelDict.Add(levelInfo.levelId, levelInfo);
        }
        else
        {
            LevelDict[levelInfo.levelId] = levelInfo;
        }
    }

    /// <summary>
    /// On a duplicate id only the dictionary gets the new object; chapterList keeps the first
    /// object at its original position, so list-based methods still see that one.
    /// </summary>
    public void AddChapterInfo(ChapterInfo chapterInfo)
    {
        if (!chapterDict.ContainsKey(chapterInfo.chapterId))
        {
            chapterDict.Add(chapterInfo.chapterId, chapterInfo);
            chapterList.Add(chapterInfo);
        }
        else
        {
            chapterDict[chapterInfo.chapterId] = chapterInfo;
        }
    }

    /// <summary>
    /// Unlike GetLevelInfoWithChapterLevel, returns null for an unknown chapter instead of
    /// throwing.
    /// </summary>
    public ChapterInfo GetChapterInfo(int chapterId)
    {
        if (chapterDict.ContainsKey(chapterId))
        {
            return chapterDict[chapterId];
        }
        else
        {
            return null;
        }
    }

    public List<ChapterInfo> GetChapterInfoList()
    {
        return chapterList;
    }

    /// <summary>
    /// Records the chapter as just unlocked only when ChapterInfo.UnlockLevel returns true.
    /// </summary>
    public void UnlockLevel(int levelId, int ap, int nextAp)
    {
        int chapterId = ConfigDataModel.getInstance().GetLevelInfo(levelId).chapterId;
        bool ret = chapterDict[chapterId].UnlockLevel(levelId, ap, nextAp);

        if (ret)
        {
            justUnlockChapterId = chapterId;
        }
    }

    public void UpdateLevelStar(int levelId, int star, int eva)
    {
        int chapterId = ConfigDataModel.getInstance().GetLevelInfo(levelId).chapterId;
        ChapterInfo chapterInfo = chapterDict[chapterId];
        chapterInfo.UpdateLevelStarEva(levelId, star, eva);
    }

    /// <summary>
    /// True once level 1002 has at least one star; throws if its chapter or level has not been
    /// loaded.
    /// </summary>
    public bool IsPassLevel1002()
    {
        int chapterId = ConfigDataModel.getInstance().GetLevelInfo(1002).chapterId;
        ChapterInfo chapterInfo = chapterDict[chapterId];
        LevelInfo levelInfo = chapterInfo.levelInfoDict[1002];

        return levelInfo.NowStar > 0;
    }

    /// <summary>
    /// The list is resized to the server count first, then every slot is replaced by a newly parsed
    /// entry in read order.
    /// </summary>
    public void UpdateFriendHelpedList(ByteMessage bm)
    {
        short structCount = bm.readArrLength();
        uGUIPlayTool.ModifyStructListLength(unlockHelpedFriendList, structCount);
        for (short i = 0; i < structCount; i++)
        {
            unlockHelpedFriendList[i] = new FriendBriefInfo(bm, false);
        }
    }
    // 清空其中的经过一天后已经不能激活的图鉴冗余帮助过我的好友信息
    public void UpdateFriendHelpedList()
    {
        unlockHelpedFriendList.Clear();
    }
    /// <summary>
    /// The helped count precedes the array, so it must be read first. Existing nodes are reused and
    /// refilled through ReadBm, stopping at the count or the end of the list.
    /// </summary>
    public void UpdateFriendHelphfullList(ByteMessage bm)
    {
        PlayerHelpedNum = bm.readInt();
        short structCount = bm.readArrLength();
        uGUIPlayTool.ModifyStructListLength(unlockRequestFriendList, structCount);
        for (LinkedListNode<FriendBriefInfo> ptr = unlockRequestFriendList.First; structCount > 0 && ptr != null; ptr = ptr.Next, structCount--)
        {
            ptr.Value = ptr.Value.ReadBm(bm, true);
        }
    }

    /// <summary>
    /// For each id, only the first matching node is removed; later duplicates stay in the list.
    /// </summary>
    public void DeleteFriendHelpfullList(List<string> list)
    {
        foreach (string playerId in list)
        {
            for (LinkedListNode<FriendBriefInfo> ptr = unlockRequestFriendList.First; ptr != null; ptr = ptr.Next)
            {
                if (string.Equals(ptr.Value.playerId, playerId))
                {
                    unlockRequestFriendList.Remove(ptr);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// True only if the level is in LevelDict with NowStar at least baseStage: NowStar 2 with
    /// baseStage 3 gives false.
    /// </summary>
    public bool IsLevelGuideComplete(int id, int baseStage)
    {
        return (LevelDict.ContainsKey(id) && (!(LevelDict[id].NowStar < baseStage)));
    }

    /// <summary>
    /// Checks each lookup step before indexing, so unknown ids, unloaded chapters or null entries
    /// return false instead of throwing.
    /// </summary>
    public bool HaveLevelInfo(int id)
    {
        if (ConfigDataModel.getInstance().ContianLevelInfo(id))
        {
            int chapterId = ConfigDataModel.getInstance().GetLevelInfo(id).chapterId;
            if (chapterDict.ContainsKey(chapterId) && chapterDict[chapterId].levelInfoDict.ContainsKey(id))
            {
                LevelInfo levelInfo = chapterDict[chapterId].levelInfoDict[id];
                if (levelInfo != null)
                {
                    return levelInfo.IsUnLocked;
                }
            }
        }
        return false;
    }
}
