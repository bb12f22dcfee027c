/*
 * Holds the logged-in player's client-side state: identity strings, level, currencies, stamina and
 * core energy, rabbits, rankings, PVP prices, and a set of feature models that are rebuilt on
 * access if their field is null. Server data arrives as ByteMessage readers and is parsed straight
 * into fields by the Reset, Refresh and Set methods, while UI code reads it back through getters.
 * Currency changes are checked with HaveEnoughRes and then applied with SpendNoCheck or
 * GainNoCheck, both of which end by calling LuaCavManager.OnBGRefresh. The ordered rabbit lists
 * are rebuilt only by SortRabbits, so it must run after rabbits are added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


/// <summary>
/// 玩家 数据管理,游戏数据的保存,唯一
/// </summary>
public class PlayerManager
{  
    #region [声明]

    public string SdkUserId;//sdk userid
    public string SdkSessionId;//sdk sessionId
    public string ShortUserId;// sdk 简短 UserId
    public string NationCode;
    public string PlayerName;
    public string PlayerId;
    //账户描述
    public string Address;//sdkid 用于搬移账户
    public string PlayerIcon;
    public string RandomName;//从服务器向服务器请求到随机名字

    /// <summary>
    /// Refreshed in place by RefreshRaceInfo; GetRaceInfo returns this same instance, so holders of
    /// it see later refreshes.
    /// </summary>
    private PlayerSelfRaceInfo raceInfo = new PlayerSelfRaceInfo();

    //动画出来完成标志位
    public bool isFinishShowLevel = false;

    /// <summary>
    /// Set only by SetPlayerInfo and zeroed by ClearPlayer; nothing here raises it during play.
    /// </summary>
    private int lv;//登录时的等级
    private int exp;
    public int current_Rank;
    private int vegetable;

    private long updateTime;

    /// <summary>
    /// Prices are keyed by the reward id of the shop entry, not by the mall id that AddMallPrice
    /// receives.
    /// </summary>
    private Dictionary<int, SpawnBase> mallSpawnDict = new Dictionary<int, SpawnBase>();

    //mainshipid 用于在商店活动界面用的模型id，同时只有一个mainshipid处于激活模式
    int _mainShipId = 1;
    bool _isEndlessAct = false;

    private List<RewardLocalBase> firstRechargeItems = new List<RewardLocalBase>();

    /// <summary>
    /// 服务器User表中的数据
    /// </summary>
    private PlayerCurrencyInfo currency = new PlayerCurrencyInfo();

    private StaminaInfo stamina = new StaminaInfo();
    private CoreEnergyInfo coreEnergyInfo = new CoreEnergyInfo();

    //系统标记
    public PlayerFlagInfo flagInfo = new PlayerFlagInfo();

    FriendModel friend = new FriendModel();
    MailModel mailModel = new MailModel();
    SysNoticeModel noticeModel = new SysNoticeModel();
    TravalModel traval = new TravalModel();

    private Dictionary<int, GameObject> model3dDict = new Dictionary<int, GameObject>();

    public DateTime TravelLeftTime { get; set; }

    LotteryModel lotteryModel = new LotteryModel();
    InviteModel inviteModel = new InviteModel();

    public Dictionary<int, DataRMBStore> DiamondPurchaseStoreDict = new Dictionary<int, DataRMBStore>();

    /// <summary>
    /// Two slots; SetPvpEnterCode chooses which one GetNowPvpPrice returns.
    /// </summary>
    private PVPPriceInfo[] pvpPriceGrp = new PVPPriceInfo[2];

    private PvpRivalInfo mMatchRivalInfo;

    /// <summary>
    /// Indexed by the integer value of RankType, so those values must fall between 0 and 4.
    /// </summary>
    private PlayerRankInfo[] rankInfo = new PlayerRankInfo[5];

    /// <summary>
    /// Keeps its objects across the parameterless RefreshRankInfo, which clears only rankInfo.
    /// </summary>
    private PlayerRankInfo[] rankCacheInfo = new PlayerRankInfo[5];

    private PlayerLevelRankInfo levelRankInfo = new PlayerLevelRankInfo();

    /// <summary>
    /// Ids of every rabbit in sorted order; ownedRabbitList holds the owned subset in the same
    /// order, and both are filled only by SortRabbits.
    /// </summary>
    private List<int> rabbitSorList = new List<int>();
    /// <summary>
    /// Master store of rabbits by id; AddRabbit overwrites any entry with the same id.
    /// </summary>
    private Dictionary<int, RabbitInfo> rabbitDict = new Dictionary<int, RabbitInfo>();
    private List<int> ownedRabbitList = new List<int>();
    public PlayerOtherRaceInfo OtherWatchInfo = new PlayerOtherRaceInfo();

    #endregion

    #region [零点事件]

    /// <summary>
    /// Raised by ResetOnMidnight; with no handler attached nothing happens.
    /// </summary>
    public event System.Action onMidnightReset;
    public bool IsShare;// 首份分享领取标记
    public bool IsDailyShare; // 18:00~20:00 的分享
    /// <summary>
    /// Stays null until GetVip creates it; GetVipLv reports 0 until then.
    /// </summary>
    private VipModel vipModel;
    private MainBGShip mainBgShip;

    public void SetMainShipId(int id)
    {
        _mainShipId = id;
    }

    public int MainShipId
    {
        get { return _mainShipId; }
    }

    public PlayerSelfRaceInfo GetRaceInfo()
    {
        return raceInfo;
    }

    public void RefreshRaceInfo(ByteMessage bm)
    {
        raceInfo.Refresh(bm);
    }

    public void AddMallPrice(int mallId, SpawnBase price)
    {
        // A mall id with no config entry is ignored and no price is stored.
        DataShop shopInfo = ConfigDataModel.getInstance().GetMallInfo(mallId);
        if (shopInfo != null)
        {
            // Stored under the reward id so GetMallPrice can be asked about the item being sold; a
            // second mall entry for the same reward replaces the first price.
            int rewardId = shopInfo.rewardItem.rewardId;
            if (mallSpawnDict.ContainsKey(rewardId))
            {
                mallSpawnDict[rewardId] = price;
            }
            else
            {
                mallSpawnDict.Add(rewardId, price);
            }
        }
    }

    public SpawnBase GetMallPrice(int rewardId)
    {
        // An unknown reward id yields default(SpawnBase) instead of throwing.
        return mallSpawnDict.ContainsKey(rewardId) ? mallSpawnDict[rewardId] : default(SpawnBase);
    }

    public void SetFirstRechargeItem(List<RewardItem> list)
    {
        // Replaces the previous list rather than appending to it.
        firstRechargeItems = list.ToLocalBaseList();
    }

    public List<RewardLocalBase> GetFirstRechargeItems()
    {
        return firstRechargeItems;
    }

    public bool IsEndlessAct
    {
        get { return _isEndlessAct; }
    }

    public void SetEndlessAct(bool value)
    {
        _isEndlessAct = value;
    }

    #endregion

    #region [Get]

    #region simpleData

    public int GetVegetable()
    {
        return vegetable;
    }

    /// <summary>
    /// 在初始化的时候(登录)就设定 等级
    /// 不需要动态刷新
    /// </summary>
    /// <returns></returns>
    public int GetLevel()
    {
        return lv;
    }

    public int GetVipLv()
    {
        if (vipModel != null)
        {
            return vipModel.VipShipId;
        }
        return 0;
    }

    public void SetEndlessKey(int num)
    {
        currency.EndlessKey = num;
    }

    public int GetCarrot()
    {
        return currency.carrot;
    }

    public int GetExp()
    {
        return exp;
    }

    public int GetGold()
    {
        return currency.gold;
    }

    public int GetDiamond()
    {
        return currency.diamond;
    }

    public int GetStone()
    {
        return currency.equipStone;
    }

    public int GetExchangeTicket()
    {
        return currency.exchangeTicket;
    }

    public int GetEndlessKey()
    {
        return currency.EndlessKey;
    }

    #endregion

    public List<DataRMBStore> DiamondStoreList { get; private set; }

    public void ResetDiamondStoreList(ByteMessage bm)
    {
        // The list object is reused, so anyone holding DiamondStoreList sees the new contents.
        if (DiamondStoreList == null)
        {
            DiamondStoreList = new List<DataRMBStore>();
        }
        else
        {
            DiamondStoreList.Clear();
        }
        // The message holds a count, then for each entry a pay id followed by whatever
        // DataRMBStore.Reset reads.
        short arrLen = bm.readArrLength();
        string[] _payid = new string[arrLen];
        for (short i = 0; i < arrLen; i++)
        {
            int payId = bm.readInt();
            DataRMBStore data;
            // Entries are cached per pay id in DiamondPurchaseStoreDict, so the same object is
            // refreshed on every reset and shared with lookups through that dictionary.
            if (!DiamondPurchaseStoreDict.TryGetValue(payId, out data))
            {
                data = new DataRMBStore(payId);
                DiamondPurchaseStoreDict[payId] = data;
            }
            data.Reset(bm);
            _payid[i] = data.payMoneyCode;
            DiamondStoreList.Add(data);
        }
        // When the list is non-empty and does not already start with pay id 999, a new
        // DataRMBStore(999) is placed at index 0; an empty message leaves the list empty.
        if (DiamondStoreList.Count > 0 && DiamondStoreList[0].payId != 999)
        {
            DiamondStoreList.Insert(0, new DataRMBStore(999));
        }
    }

    private void OniOSIAPInit(bool isSuccess)
    {
        GameManager.DynamicWin.CloseLoadingModule();
    }

    #region [体力]

    #endregion

    public bool TravalRemind()
    {
        // Zero or negative once TravelLeftTime has passed on the device clock.
        double totalseconds = (TravelLeftTime - System.DateTime.Now).TotalSeconds;

        //REM用系统时间存储方式，避免游戏被挂起无法计数
        if (GameManager._Player.GetTraval.isTravel && totalseconds <= 0)
        {
            return true;
        }

        return false;
    }

    public bool LotteryRemind()
    {
        return GameManager._Player.GetLottery.HasFree;
    }

    public bool InviteRemind()
    {
        return GameManager._Player.GetInvite().HasBox;
    }

    #endregion

    public GameObject GetAvatar(int avId)
    {
        // One model is cached per avatar id; the first request loads it from the model path
        // configured for that id, and later requests return the same GameObject.
        if (model3dDict.ContainsKey(avId))
        {
            return model3dDict[avId];
        }
        string path = ConfigDataModel.getInstance().GetRabbitAv(avId).modelPath;
        GameObject avInst = ModelObjectLoader.Instance.LoadRabbitAvModelSimple(avId, path);
        model3dDict.Add(avId, avInst);
        return avInst;
    }

    public bool HaveFriend()
    {
        return GetFriend.HaveFriend;
    }

    /// <summary>
    /// 跨天 清0信息，每24点钟，重置信息
    /// </summary>
    public void ResetOnMidnight()
    {
        // Subscribed handlers run synchronously in subscription order.
        if (onMidnightReset != null)
            onMidnightReset();
    }

    public UnityEngine.Events.UnityAction onResRcvComplete;
    public bool HaveBlueVipRwd;

    public void CompleteOnResRcv()
    {
        if (onResRcvComplete != null)
        {
            onResRcvComplete();
            // One-shot: the handler is cleared right after it runs, so later calls do nothing
            // until a new one is assigned, and a handler that reassigns itself while running is
            // cleared too.
            onResRcvComplete = null;
        }
    }

    #region [Model惰性加载]
    //邮箱
    public int GetNoReadMail()
    {
        return GetMail.NoReadNum();
    }

    public bool GetHaveFriend()
    {
        return GetFriend.HaveFriend;
    }
    public StaminaInfo GetStamina()
    {
        return stamina;
    }
    public CoreEnergyInfo GetEnergyInfo()
    {
        return coreEnergyInfo;
    }

    public FriendModel GetFriend
    {
        get
        {
            // The model fields start filled, so these null checks only matter after a field is set
            // to null, as RestModelFlag does for lotteryModel.
            if (friend == null)
            {
                friend = new FriendModel();
            }
            return friend;
        }
    }

    public MailModel GetMail
    {
        get
        {
            if (mailModel == null)
            {
                mailModel = new MailModel();
            }
            return mailModel;
        }
    }

    public InviteModel GetInvite()
    {
        if (inviteModel == null)
        {
            inviteModel = new InviteModel();
        }
        return inviteModel;
    }

    public SysNoticeModel GetNotice
    {
        get
        {
            if (noticeModel == null)
            {
                noticeModel = new SysNoticeModel();
            }
            return noticeModel;
        }
    }

    public TravalModel GetTraval
    {
        get
        {
            if (traval == null)
            {
                traval = new TravalModel();
            }
            return traval;
        }
    }

    public VipModel GetVip
    {
        get
        {
            if (vipModel == null)
            {
                vipModel = new VipModel();
            }
            return vipModel;
        }
    }

    public void RestModelFlag()
    {
        // Mail data is cleared in place, while the lottery model is dropped entirely so the next
        // GetLottery access builds a fresh one.
        GetMail.RestData();
        lotteryModel = null;//目前抽奖不能做到惰性加载
    }

    public float CaclVipRaceItemSale(ref SpawnBase price)
    {
        // Scales the price in place and rounds up: para 10 with a factor of 0.85 gives 8.5, stored
        // as 9; the factor itself is returned.
        price.para = Mathf.CeilToInt(price.para * vipModel.MyVipInfo.RaceItemSaleFloat);
        return vipModel.MyVipInfo.RaceItemSaleFloat;
    }



    #endregion



    #region 兔子图鉴

    public LotteryModel GetLottery
    {
        get
        {
            if (lotteryModel == null)
            {
                lotteryModel = new LotteryModel();
            }
            return lotteryModel;
        }
    }

    //用于打开ladder界面时，服务器发送玩家所在天梯位置，是否已经发送
    private bool ladderPosStatus = false;

    public bool LadderPosStatus
    {
        get
        {
            // Reading changes the value: the first read returns false and sets the flag, every
            // later read returns true, and no method here resets it.
            if (!ladderPosStatus)
            {
                ladderPosStatus = true;
                return false;
            }
            else return true;
        }
    }

    #endregion



    #region [Set]

    public bool HaveEnoughRes(ResType type, int num)
    {
        // Compares without changing the balance: 100 gold with num 100 is enough, with num 101 it
        // is not; types without a case always count as affordable.
        switch (type)
        {
            case ResType.Diamond:
                return currency.diamond - num >= 0;
            case ResType.Gold:
                return currency.gold - num >= 0;
            case ResType.Carrot:
                return currency.carrot - num >= 0;
            case ResType.Stamina:
                return stamina.NowPoint - num >= 0;
            case ResType.CoreEnergy:
                // Core energy delegates the rule to CoreEnergyInfo.HaveEnough instead of a plain
                // subtraction.
                return coreEnergyInfo.HaveEnough(num);
            case ResType.EquipStone:
                return currency.equipStone - num >= 0;
            case ResType.ExchangeTicket:
                return currency.exchangeTicket - num >= 0;
            case ResType.EndlessKey:
                return currency.EndlessKey - num >= 0;
            default:
                return true;
        }
    }

    /// <summary>
    /// 在上层应用中已经有res的足够检查
    /// 用在BG刷新中
    /// </summary>
    /// <param name="type"></param>
    /// <param name="num"></param>
    public void SpendNoCheck(ResType type, int num)
    {
        // Subtracts with no floor, so skipping the HaveEnoughRes check can drive a balance
        // negative.
        switch (type)
        {
            case ResType.Diamond:
                currency.diamond -= num;
                break;
            case ResType.Gold:
                currency.gold -= num;
                break;
            case ResType.Carrot:
                currency.carrot -= num;
                break;
            case ResType.Stamina:
                stamina.Spend(num);
                break;
            case ResType.CoreEnergy:
                coreEnergyInfo.Speed(num);
                break;
            case ResType.EquipStone:
                currency.equipStone -= num;
                break;
            case ResType.ExchangeTicket:
                currency.exchangeTicket -= num;
                break;
            case ResType.EndlessKey:
                currency.EndlessKey -= num;
                break;
            default:
                break;
        }
        // Runs even for types without a case, so each call produces one refresh.
        LuaCavManager.OnBGRefresh();
    }

    public void SpendNoCheck(SpawnBase sp)
    {
        // Casts sp.id straight to ResType, unlike GainNoCheck(int, int), which maps a raw id
        // through ResourceManager.GetResTypeId; the inner call already refreshes, so this path
        // refreshes twice.
        ResType type = (ResType)sp.id;
        SpendNoCheck(type, sp.para);
        LuaCavManager.OnBGRefresh();
    }

    public void GainNoCheck(int id, int num)
    {
        // Maps the item or resource id to its ResType before applying the gain.
        ResType type = (ResType)ResourceManager.GetResTypeId(id);
        GainNoCheck(type, num);
    }

    public void GainNoCheck(ResType type, int num)
    {
        // Mirror of SpendNoCheck: adds with no cap, and stamina and core energy go through their
        // own Add methods.
        switch (type)
        {
            case ResType.Diamond:
                currency.diamond += num;
                break;
            case ResType.Gold:
                currency.gold += num;
                break;
            case ResType.Carrot:
                currency.carrot += num;
                break;
            case ResType.Stamina:
                stamina.Add(num);
                break;
            case ResType.CoreEnergy:
                coreEnergyInfo.Add(num);
                break;
            case ResType.EquipStone:
                currency.equipStone += num;
                break;
            case ResType.ExchangeTicket:
                currency.exchangeTicket += num;
                break;
            case ResType.EndlessKey:
                currency.EndlessKey += num;
                break;
            default:
                break;
        }
        LuaCavManager.OnBGRefresh();
    }

    public void GainNoCheck(SpawnBase sp)
    {
        // As in the SpawnBase spend overload, sp.id is cast directly and OnBGRefresh runs twice.
        ResType type = (ResType)sp.id;
        GainNoCheck(type, sp.para);
        LuaCavManager.OnBGRefresh();
    }

    /// <summary>
    /// 设置玩家基本信息
    /// </summary>
    public void SetPlayerInfo(string plrId, string plrName, string plrIcon, int plrLv, bool isFinishShowLevel)
    {
        // The level is fixed here at login; GetLevel returns this value afterwards.
        lv = plrLv;
        PlayerId = plrId;
        this.PlayerName = plrName;
        this.PlayerIcon = plrIcon;
        this.isFinishShowLevel = isFinishShowLevel;
    }

    /// <summary>
    /// 登录时由服务器设定货币信息
    /// </summary>
    /// <param name="code"></param>
    /// <param name="num"></param>
    public void HandlerPlayerAsset(int code, int num)
    {
        // Overwrites balances with the server's absolute values instead of adding; only diamond,
        // gold, carrot, equip stone and exchange ticket are set, other types such as stamina, core
        // energy and endless key are ignored, and no refresh is fired.
        ResType type = (ResType)ResourceManager.GetResTypeId(code);
        switch (type)
        {
            case ResType.Diamond:
                currency.diamond = num;
                break;
            case ResType.Gold:
                currency.gold = num;
                break;
            case ResType.Carrot:
                currency.carrot = num;
                break;
            case ResType.EquipStone:
                currency.equipStone = num;
                break;
            case ResType.ExchangeTicket:
                currency.exchangeTicket = num;
                break;
            default:
                break;
        }
    }

    #endregion

    private ItemPacket packet;
    public ItemPacket GetItemPacket()
    {
        // Created on first access; RestItemPacket swaps in a new packet rather than emptying this
        // one, so callers holding the old reference keep its contents.
        if (packet == null)
        {
            packet = new ItemPacket();
        }
        return packet;
    }

    public void RestItemPacket()
    {
        packet = new ItemPacket();
    }

    #region PVP相关

    private bool mPvpPriceSearchState = false;


    private int mPvpResEnterCode;

    private int mPvpEnterIndex;


    public void SetPvpPrice(ByteMessage bm)
    {
        // A fresh two-slot array each time, so values from an earlier message do not linger.
        pvpPriceGrp = new PVPPriceInfo[2];
        // A price list is read first, then a reward list; entry i of each list fills slot i, and
        // raw ids are mapped through ResourceManager.GetResTypeId.
        short listlen = bm.readArrLength();
        for (short i = 0; i < listlen; i++)
        {
            pvpPriceGrp[i].priceType = (ResourceManager.GetResTypeId(bm.readInt()));
            pvpPriceGrp[i].priceNum = bm.readInt();
        }
        listlen = bm.readArrLength();
        for (short j = 0; j < listlen; j++)
        {
            pvpPriceGrp[j].rewardType = ResourceManager.GetResTypeId(bm.readInt());
            pvpPriceGrp[j].rewardNum = bm.readInt();
        }
    }

    public PVPPriceInfo[] GetPvpPrice()
    {
        return pvpPriceGrp;
    }

    public bool PvpPriceSearchState
    {
        get
        {
            // Same read-once pattern as LadderPosStatus: false on the first read, true afterwards.
            if (!mPvpPriceSearchState)
            {
                mPvpPriceSearchState = true;
                return false;
            }
            return true;
        }
    }

    public void SetPvpEnterCode(int code)
    {
        mPvpResEnterCode = code;
        // Code 1001 selects slot 0; any other code, including 0, selects slot 1.
        if (code == 1001)
        {
            mPvpEnterIndex = 0;
        }
        else
        {
            mPvpEnterIndex = 1;
        }
    }

    public int PvpEnterCode
    {
        get { return mPvpResEnterCode; }
    }

    public PVPPriceInfo GetNowPvpPrice()
    {
        // Uses the index chosen by SetPvpEnterCode; before that call it is 0.
        return pvpPriceGrp[mPvpEnterIndex];
    }


    public PvpRivalInfo MatchRivalInfo
    {
        get { return mMatchRivalInfo; }
    }

    public void SetPvpRival(ByteMessage bm)
    {
        mMatchRivalInfo.Init(bm);
    }

    #endregion


    private List<int> raceItemBufferList;

    /// <summary>
    /// 缓存服务器传过来的道具列表，用于客户端随机道具列表未加载时使用
    /// </summary>
    public void CacheItemListForSrv(List<int> itemList)
    {
        raceItemBufferList = itemList;
    }

    /// <summary>
    /// 获取已经选中的道具列表，根据赛事类型获取和其他玩家结果无关
    /// </summary>
    public List<int> GetRaceItemBufferList(int type)
    {
        // Built from the items marked as chosen in RacePrepareManager for the given race type, in
        // the order that manager returns them.
        List<DataStartItem> choosenItemList = RacePrepareManager.Instance.GetStartItemInfo(type);
        List<int> bufferList = new List<int>();
        foreach (var item in choosenItemList)
        {
            if (item.isChoosen)
            {
                bufferList.Add(item.startItemId);
            }
        }

        // The list cached by CacheItemListForSrv is discarded on each call and is not used for the
        // result.
        raceItemBufferList = null;

        return bufferList;
    }

    /// <summary>
    /// 用于检测是否再对比其他的排行榜
    /// </summary>
    public bool isRestRankContent = false;

    public void RefreshRankInfo(RankType rType, ByteMessage bm)
    {
        // The first byte of the message is this flag and must be read before the rank body that
        // PlayerRankInfo.Refresh consumes.
        isRestRankContent = ExtensionFunction.ToBool(bm.readByte());

        int rankIndex = (int)rType;
        
        if (rankCacheInfo[rankIndex] == null)
        {
            rankCacheInfo[rankIndex] = new PlayerRankInfo();
        }

        rankCacheInfo[rankIndex].Refresh(bm, rType);

        // The cache object is published as is, so both arrays point at the same instance
        // afterwards.
        rankInfo[rankIndex] = rankCacheInfo[rankIndex];
    }

    public void RefreshRankInfo()
    {
        // Clears only the published entries; GetPlayerRankInfo returns null until the next
        // refresh, which reuses the cached object.
        for (int i = 0; i < rankInfo.Length; i++)
        {
            rankInfo[i] = null;
        }
    }

    public PlayerRankInfo GetPlayerRankInfo(RankType rType)
    {
        return rankInfo[(int)rType];
    }

    public PlayerLevelRankInfo GetLevelRankInfo()
    {
        return levelRankInfo;
    }

    public void ClearRabbitAttributeClerp()
    {
        foreach (var item in rabbitDict.Values)
        {
            // Clears layer 2 of every rabbit's attributes, owned or not; other layers stay.
            item.ClearPropertAtLayer(2);
        }
    }

    public void RestAllRbtDiscount()
    {
        foreach (var item in rabbitDict)
        {
            // Assigns a new DiscountInfo to every rabbit, owned or not.
            item.Value.discount = new DiscountInfo();
        }
    }

    public List<RabbitInfo> GetAllRabbitInfoList()
    {
        List<RabbitInfo> infoList = new List<RabbitInfo>();
        foreach (var item in rabbitDict)
        {
            infoList.Add(item.Value);
        }
        return infoList;
    }

    public RabbitInfo GetRabbit(int id)
    {
        // An unknown id throws KeyNotFoundException, as do the other methods here that index
        // rabbitDict directly.
        return rabbitDict[id];
    }

    public int GetRabbitNum()
    {
        return rabbitSorList.Count;
    }

    public RabbitInfo GetRabbitAtIndex(int index)
    {
        // The index is a position in the order from SortRabbits, not a rabbit id.
        return rabbitDict[rabbitSorList[index]];
    }

    public void AddRabbit(RabbitInfo info/*服务器刷新的数据*/)
    {
        rabbitDict[info.Id] = info;
    }

    public int GetDefaultRabbit()
    {
        // The first rabbit in sorted order; this needs SortRabbits to have run with at least one
        // rabbit.
        return rabbitSorList[0];
    }

    public void SortRabbits()
    {
        List<RabbitInfo> rabbbitList = new List<RabbitInfo>();
        foreach (var item in rabbitDict.Values)
        {
            rabbbitList.Add(item);
        }

        // Order comes from CompareCmd.DoCompare, and the owned list is taken from this order, so
        // both lists agree.
        rabbbitList.Sort(new Comparison<RabbitInfo>(CompareCmd.DoCompare));

        // Both lists are rebuilt from scratch, so rabbits stored by AddRabbit show up in them only
        // after this runs.
        rabbitSorList.Clear();
        ownedRabbitList.Clear();
        foreach (var item in rabbbitList)
        {
            rabbitSorList.Add(item.Id);
            if (item.IsOwn)
            {
                ownedRabbitList.Add(item.Id);
            }
        }
    }

    public RabbitInfo GetMaxLvRabbit()
    {
        RabbitInfo info = null;
        int lastLv = 0;
        foreach (var item in rabbitDict.Values)
        {
            if (!item.IsOwn)
                continue;
            // Strictly greater, so among equal levels the first met in dictionary order wins, and
            // a rabbit at level 0 or below is never picked.
            if (item.NowLv > lastLv)
            {
                lastLv = item.NowLv;
                info = item;
            }
        }

        if (info == null)
        {
            // With no owned rabbit above level 0, falls back to the rabbit currently set to race.
            info = GetOnRaceRabbit();
        }

        return info;
    }
    //改变上场Id
    private int onRaceRabbit;

    public void SetOnRaceRabbit(int inst)
    {
        // The id is looked up in rabbitDict later by GetOnRaceRabbit and GetOnRaceAv, so it must
        // be a key there by then.
        onRaceRabbit = inst;
    }


    public RabbitInfo GetOnRaceRabbit()
    {
        return rabbitDict[onRaceRabbit];
    }

    //获取上场兔子的模型id
    public int GetOnRaceAv()
    {
        return rabbitDict[onRaceRabbit].NowAvId;
    }
    public int GetOnRaceRabbitId()
    {
        return onRaceRabbit;
    }

    //获取某兔子是否装备上某道具，用这种方法，是为了考虑在兔子界面切换兔子的情况下
    //确定该id是否装备
    public bool IsRabbitWearEquip(int rabbitId, int equipId)
    {
        RabbitInfo info = rabbitDict[rabbitId];
        return info.GetEquipWearStatus(equipId);
    }

    public int GetNextOwnedRbtId(int id, int direction)
    {
        // A single owned rabbit is returned whatever the direction.
        if (ownedRabbitList.Count == 1)
        {
            return ownedRabbitList[0];
        }

        int index = ownedRabbitList.IndexOf(id);

        // Direction 0 steps back and any other value steps forward, wrapping at both ends: with
        // owned ids [3, 7, 9], id 3 and direction 0 gives index -1, which wraps to 2 and returns
        // 9; an id not in the list starts at -1, so forward returns the first rabbit and back the
        // last.
        index = direction == 0 ? --index : ++index;

        if (index < 0)
        {
            index = ownedRabbitList.Count - 1;
        }
        else if (index == ownedRabbitList.Count)
        {
            index = 0;
        }

        return ownedRabbitList[index];
    }

    public void UnloadOwnedRabbitsEquip(string inst)
    {
        for (int i = 0; i < ownedRabbitList.Count; i++)
        {
            // Only owned rabbits are updated, each receiving the same instance string.
            rabbitDict[ownedRabbitList[i]].UpdateEquipSlot(inst);
        }
    }

    public bool GetCurrEquipWearStatus(string inst)
    {
        for (int i = 0; i < ownedRabbitList.Count; i++)
        {
            // True as soon as any owned rabbit wears the instance; unowned rabbits are not
            // checked.
            if (rabbitDict[ownedRabbitList[i]].GetEquipWearStatus(inst))
            {
                return true;
            }
        }

        return false;
    }

    public List<int> GetOwnedRabbitList()
    {
        return ownedRabbitList;
    }

    public List<SpawnBase> GetRabbitLvInfoList()
    {
        List<SpawnBase> infoLst = new List<SpawnBase>();
        for (int i = 0; i < ownedRabbitList.Count; i++)
        {
            SpawnBase info;
            info = new SpawnBase();
            // Pairs each owned rabbit id with its current level, in sorted owned order.
            info.Reset(ownedRabbitList[i], rabbitDict[ownedRabbitList[i]].NowLv);
            infoLst.Add(info);
        }
        return infoLst;
    }

    private float secPointer;

    private bool flagSecPassed = false;

    public void UpdateResData()
    {
        //已经过去的部分正好是1s
        secPointer += RealTime.deltaTime;
        // Resets to 0 instead of subtracting 1, so overshoot is dropped: with 0.4 s frames the
        // tick fires on the third frame at 1.2 s and the extra 0.2 s is lost.
        if (secPointer >= 1)
        {
            flagSecPassed = true;
            secPointer = 0;
        }
        else
        {
            flagSecPassed = false;
        }

        if (flagSecPassed)
        {
            // On a tick every rabbit, owned or not, gets AvatartClick once; on other frames
            // nothing is called.
            var enumerator = rabbitDict.Values.GetEnumerator();
            while (enumerator.MoveNext())
            {
                enumerator.Current.AvatartClick();

            }
        }
    }


    public void ClearPlayer()
    {
        // Resets identity, level, experience and the rabbit dictionary only; currencies, the
        // sorted rabbit lists and the feature models keep their values.
        lv = 0;
        exp = 0;
        PlayerName = string.Empty;
        PlayerId = string.Empty;
        rabbitDict.Clear();
    }


}
