/*
 * Holds the player's ladder season state as a lazily created shared instance, filled field by
 * field from server ByteMessage payloads. RefreshFromSrv is the full update and RefreshTreasure,
 * Refresh and RefreshRival update the treasure flag, the player's rank and the rival's rank. Every
 * read consumes bytes in sequence, so each method's read order must match the server's layout
 * exactly. When a new season is flagged it also subscribes a reward handler that unsubscribes
 * itself on its first call.
 */
using System.Collections.Generic;

public class LadderInfoManager
{
    private static LadderInfoManager instance;
    private LadderRankInfo rankInfo;
    private LadderRivalInfo rivalRankInfo;
    public short leftDayNo;
    public bool FlagContinue { get; private set; }
    public short CurrContinue { get; private set; }
    public short MaxContinue { get; private set; }
    public short TotalRaceTime { get; private set; }
    public short WinRaceTime { get; private set; }
    public short Year { get; private set; }
    public short SeasonTime { get; private set; }
    public short SeasonRemain { get; private set; }
    public long SeasonStartTime { get;private set; }
    public long SeasonEndTime { get; private set; }
    public bool ShowNewSeason { get; private set; }
    public byte lastLadderLv { get; private set; }
    public byte lastLadderStar { get; private set; }

    public int TreasureLadderId
    {
        get;
        private set;
    }

    public bool CanGetTreasure { get; private set; }

    public string LadderTittleStr
    {
        get
        {
            return null;
        }
    }

    public string LadderTimeStr
    {
        get
        {
            return null;
        }
    }

    public List<int> lockItems;
    public List<int> inactiveItems;

    /// <summary>
    /// Created on first access; the constructor is public, so other instances can still be built
    /// outside this property.
    /// </summary>
    public static LadderInfoManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new LadderInfoManager();
            }
            return instance;
        }
    }

    public LadderInfoManager()
    {
        lockItems = new List<int>();

        inactiveItems = new List<int>();
        rankInfo = new LadderRankInfo();
        rivalRankInfo = new LadderRivalInfo();
    }

    /// <summary>
    /// Reads an int id then one byte, where only the value 1 means the treasure can be taken.
    /// </summary>
    public void RefreshTreasure(ByteMessage bm)
    {
        TreasureLadderId = bm.readInt();
        CanGetTreasure = bm.readByte() == 1;
    }

    /// <summary>
    /// The two previous-season bytes are present only when the leading flag byte is 1, so skipping
    /// them otherwise keeps later reads aligned.
    /// </summary>
    public void RefreshFromSrv(ByteMessage bm)
    {
        ShowNewSeason = (bm.readByte() == 1);
        if (ShowNewSeason)
        {

            lastLadderLv = bm.readByte();
            lastLadderStar = bm.readByte();

            // Registered only on a new season; the handler removes itself, so the season reward is
            // handled once.
            ResourceManager.ResisterRewardEvt(OnSeasonRewardReceive);
        }
        else
        {
            ShowNewSeason = false;
        }
        SeasonRemain = bm.readShort();
        Year = bm.readShort();
        SeasonTime = bm.readShort();
        TreasureLadderId = bm.readInt();
        CanGetTreasure = (bm.readByte() == 1);
        SeasonStartTime = bm.readLong();
        SeasonEndTime = bm.readLong();

        CurrContinue = bm.readShort();
        MaxContinue = bm.readShort();
        TotalRaceTime = bm.readShort();
        WinRaceTime = bm.readShort();
        // The rank block sits between the race counters and the trailing continue flag, so
        // LadderRankInfo.Init must consume exactly its own bytes.
        rankInfo.Init(bm);
        FlagContinue = bm.readByte() == 1;

    }
    static void OnSeasonRewardReceive(RewardLocalCollection collection)
    {
        ResourceManager.UnResisterRewardEvt(OnSeasonRewardReceive);
    }

    public void Refresh(ByteMessage bm)
    {
        rankInfo.Init(bm);
    }

    public void RefreshRival(ByteMessage bm)
    {
        rivalRankInfo.Init(bm);
    }

    public LadderRankInfo GetLadderBase()
    {
        return rankInfo;
    }

    public LadderRivalInfo GetRivalLadderBase()
    {
        return rivalRankInfo;
    }

    private void OnLadderShopEquipItemUnlock(int id)
    {
        lockItems.Remove(id);
    }
}
