using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

/// <summary>
/// The player's pre-race start items: how many of each are owned, which ones are picked for the
/// next race, and the blessing (treasure) price per race mode. A start item is offered in the modes
/// listed in its start_item_mode: RaceOriginType numbers (Endless 1, Pvp 4, Ladder 5) and
/// TreasureSpaceType numbers for the treasure rooms.
/// </summary>
public class RacePrepareManager
{
    private static RacePrepareManager instance;

    //道具id -> 拥有数量
    private Dictionary<int, int> _ownItemDict = new Dictionary<int, int>();
    //已选择使用的道具，按选择顺序
    private List<int> _usageList = new List<int>();
    //(int)RaceOriginType -> 祝福价格
    private Dictionary<int, SpawnBase> _treasurePriceDict = new Dictionary<int, SpawnBase>();
    private Dictionary<RaceItemBoughtType, UnityAction<int>> _prepareActionDict = new Dictionary<RaceItemBoughtType, UnityAction<int>>();

    public static RacePrepareManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new RacePrepareManager();
            }
            return instance;
        }
    }

    #region 服务器数据

    /// <summary>
    /// Reads RacePrepareList (8002) and RaceItem_DATA (8108), which carry no status byte:
    /// short n, n × (int startItemId, int ownCount), then short m, m × (byte raceOrigin, treasure
    /// price as RefreshTreasurePrice reads it). The owned counts replace the local ones.
    /// </summary>
    public void RefreshPrepareData(ByteMessage bm)
    {
        _ownItemDict.Clear();
        short itemCount = bm.readArrLength();
        for (int i = 0; i < itemCount; i++)
        {
            int itemId = bm.readInt();
            _ownItemDict[itemId] = bm.readInt();
        }
        // Picks of items no longer owned are dropped.
        _usageList.RemoveAll(id => GetOwnNum(id) <= 0);

        short priceCount = bm.readArrLength();
        for (int i = 0; i < priceCount; i++)
        {
            byte origin = bm.readByte();
            RefreshTreasurePrice(bm, origin);
        }
    }

    /// <summary>
    /// Reads one blessing price for the mode: int resource id (1001 gold, 1002 diamond, 1003
    /// carrot, ...) and int amount.
    /// </summary>
    public void RefreshTreasurePrice(ByteMessage bm, byte origin)
    {
        int resId = bm.readInt();
        int amount = bm.readInt();
        _treasurePriceDict[origin] = new SpawnBase(ResourceManager.GetResTypeId(resId), amount);
    }

    /// <summary>
    /// Blessing price for the mode, with id as a ResType number; id 0 when none is known.
    /// </summary>
    public SpawnBase GetTreasurePrice(int origin)
    {
        SpawnBase price;
        if (_treasurePriceDict.TryGetValue(origin, out price))
            return price;
        return new SpawnBase(0, 0);
    }

    #endregion

    #region 道具数量

    private int GetOwnNum(int itemId)
    {
        int num;
        _ownItemDict.TryGetValue(itemId, out num);
        return num;
    }

    private void AddOwnNum(int itemId, int num)
    {
        _ownItemDict[itemId] = Mathf.Max(0, GetOwnNum(itemId) + num);
        if (_ownItemDict[itemId] <= 0)
            _usageList.Remove(itemId);
    }

    private bool IsInMode(DataStartItem item, int mode)
    {
        return item.CheckItemMode(mode);
    }

    /// <summary>
    /// The config's start items for a mode, sorted by id. They are the config's own objects, so
    /// their isChoosen flags last until the caller clears them.
    /// </summary>
    public List<DataStartItem> GetStartItemInfo(int mode)
    {
        List<DataStartItem> list = new List<DataStartItem>();
        foreach (DataStartItem item in ConfigDataModel.getInstance().GetStartItem().Values)
        {
            if (IsInMode(item, mode))
                list.Add(item);
        }
        list.Sort((a, b) => a.startItemId.CompareTo(b.startItemId));
        return list;
    }

    /// <summary>
    /// Every start item of the mode with the number owned (0 for ones not owned yet).
    /// </summary>
    public Dictionary<int, int> GetPrepareTotalOwnItemDict(RaceOriginType origin)
    {
        Dictionary<int, int> dict = new Dictionary<int, int>();
        List<DataStartItem> list = GetStartItemInfo((int)origin);
        for (int i = 0; i < list.Count; i++)
        {
            dict[list[i].startItemId] = GetOwnNum(list[i].startItemId);
        }
        return dict;
    }

    /// <summary>
    /// Number owned of one item, 0 when the item is not offered in the mode.
    /// </summary>
    public int GetPrepareTotalOwnSimple(int itemId, RaceOriginType origin)
    {
        if (!IsInMode(ConfigDataModel.getInstance().GetRaceItem(itemId), (int)origin))
            return 0;
        return GetOwnNum(itemId);
    }

    public int GetEndlessItemNum(int itemId)
    {
        return GetOwnNum(itemId);
    }

    /// <summary>
    /// True when the item can be picked, that is when at least one is owned.
    /// </summary>
    public bool HaveItemSelectedOption(int itemId)
    {
        return GetOwnNum(itemId) > 0;
    }

    /// <summary>
    /// One of the item was spent on the race just entered.
    /// </summary>
    public void UsedItem(int itemId)
    {
        AddOwnNum(itemId, -1);
    }

    public void AddItemFromCollection(int itemId, int num)
    {
        AddOwnNum(itemId, num);
    }

    public void AddItemFromReward(int itemId, int num)
    {
        AddOwnNum(itemId, num);
    }

    #endregion

    #region 购买与选择

    /// <summary>
    /// One registered action per kind; a later registration replaces the earlier one.
    /// </summary>
    public void ResisterPrepareAction(RaceItemBoughtType type, UnityAction<int> action)
    {
        _prepareActionDict[type] = action;
    }

    /// <summary>
    /// A confirmed purchase of one item. A carrot purchase is a blessing: itemId is the item it
    /// gave, which is picked at once, and the Treasure action runs; otherwise the Normal action.
    /// </summary>
    public void OnItemBoughtAck(int itemId, RaceOriginType origin, RaceItemBoughtType buyType)
    {
        AddOwnNum(itemId, 1);
        RaceItemBoughtType actionType = RaceItemBoughtType.Normal;
        if (buyType == RaceItemBoughtType.Carrot)
        {
            OnItemUsageAck(itemId);
            actionType = RaceItemBoughtType.Treasure;
        }
        UnityAction<int> action;
        if (_prepareActionDict.TryGetValue(actionType, out action) && action != null)
        {
            action(itemId);
        }
    }

    public void OnItemUsageAck(int itemId)
    {
        if (!_usageList.Contains(itemId))
            _usageList.Add(itemId);
    }

    public void OnItemUnSelectAck(int itemId)
    {
        _usageList.Remove(itemId);
    }

    /// <summary>
    /// True when the item is picked for the next race.
    /// </summary>
    public bool HaveUsageSelection(int itemId)
    {
        return _usageList.Contains(itemId);
    }

    /// <summary>
    /// The picked items that take effect in the mode, in pick order. Items sharing a cover class
    /// (start_item_cover_id "class_level") override each other: the highest level stays.
    /// </summary>
    public List<int> GetPrepareEffectOverrideResult(RaceOriginType origin)
    {
        List<int> result = new List<int>();
        ConfigDataModel config = ConfigDataModel.getInstance();
        for (int i = 0; i < _usageList.Count; i++)
        {
            int itemId = _usageList[i];
            DataStartItem item = config.GetRaceItem(itemId);
            if (GetOwnNum(itemId) <= 0 || !IsInMode(item, (int)origin))
                continue;
            int coverClass = item.ladderClassify.id;
            int replaceIndex = -1;
            bool isCovered = false;
            for (int j = 0; j < result.Count && coverClass != 0; j++)
            {
                DataStartItem other = config.GetRaceItem(result[j]);
                if (other.ladderClassify.id != coverClass)
                    continue;
                if (item.ladderClassify.para >= other.ladderClassify.para)
                    replaceIndex = j;
                else
                    isCovered = true;
                break;
            }
            if (replaceIndex >= 0)
                result.RemoveAt(replaceIndex);
            if (!isCovered)
                result.Add(itemId);
        }
        return result;
    }

    /// <summary>
    /// The item ids sent with the match request: the picked items that take effect.
    /// </summary>
    public List<int> GetPrepareEffectToSrv(RaceOriginType origin)
    {
        return GetPrepareEffectOverrideResult(origin);
    }

    #endregion
}
