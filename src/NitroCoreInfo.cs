/*
 * Tracks each nitro core's unlock state, star, level, chip (split) count and fatigue, and decides
 * whether it can be summoned, evolved, upgraded or repaired. NitroCoreInfoController is a lazily
 * created singleton that keeps the cores in a dictionary keyed by id. ConstrucstCoreData fills it
 * from a server message, then moves chip items from the player's item packet into each core's
 * split count. Setting Id loads BaseInfo and MaxStarNum, and setting NowStar loads StarInfo, so Id
 * must be set first. UI selection lives in each core's State and is driven by ChooseWear,
 * RestCoreClickType and Choosen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class NitroCoreInfo
{
    /// <summary>
    /// Backing field; assign through Id so that BaseInfo and MaxStarNum stay in step with it.
    /// </summary>
    private int id;
    private int nowStar;

    public CoreListClickType State;

    public bool IsHas;
    public CoreBuyType BuyType;

    /// <summary>
    /// DefultInfo assigns Id before it reads BaseInfo.coreDefaultStar, so this constructor produces
    /// a locked core at its default star and level 1.
    /// </summary>
    public NitroCoreInfo(int coreId)
    {
        DefultInfo(coreId);
    }

    /// <summary>
    /// Starts unlocked. ConstrucstCoreData uses this constructor and then calls DefultInfo for
    /// cores that are not owned, which resets IsUnlocked to false.
    /// </summary>
    public NitroCoreInfo()
    {
        IsUnlocked = true;

        FatigueInfo = new CoreFatigueInfo();
    }

    public bool IsWearedCore
    {
        get
        {
            // Compares against the controller singleton; reading this creates the controller if
            // none exists yet.
            return Id == NitroCoreInfoController.Instance.OnWearedCore;
        }
    }

    public CoreFatigueInfo FatigueInfo { get; private set; }
    public DataCoreBase BaseInfo { get; private set; }

    /// <summary>
    /// 显示在图鉴未解锁的时候预览
    /// </summary>
    public NitroCoreProperty NowProperty;
    /// <summary>
    /// 同上
    /// </summary>
    private NitroCoreProperty nextLerpProperty;

    /// <summary>
    /// The order matters. Id must be set before NowStar, because the NowStar setter looks up
    /// StarInfo with the current id and the default star comes from BaseInfo.
    /// </summary>
    public void DefultInfo(int coreId)
    {
        Id = coreId;
        NowStar = BaseInfo.coreDefaultStar;
        NowLevel = 1;
        IsUnlocked = false;
        FatigueInfo = new CoreFatigueInfo();
    }

    public string GetSkillDescId()
    {
        // Depends on StarInfo, so NowStar must already be set for the current Id.
        return ConfigDataModel.getInstance().GetSkill(StarInfo.coreSkillId, StarInfo.coreSkillLevel).skillDesc;
    }

    public RewardLocalBase GetSkilLocalBase()
    {
        return ResourceManager.PackSkilLocalBase(ConfigDataModel.getInstance().GetSkill(StarInfo.coreSkillId, StarInfo.coreSkillLevel));
    }

    public int Id
    {
        get
        {
            return id;
        }
        set
        {
            // Every assignment reloads the config, even when the id is unchanged.
            id = value;
            BaseInfo = ConfigDataModel.getInstance().GetCoreBaseInfo(id);
            MaxStarNum = ConfigDataModel.getInstance().GetCoreStarNum(id);
        }
    }

    public int MaxStarNum { get; private set; }

    public int NowStar
    {
        get { return nowStar; }
        set
        {
            nowStar = value;
            // Uses the current id, so assigning NowStar before Id looks up the wrong core's star
            // row.
            StarInfo = ConfigDataModel.getInstance().GetCoreStarInfo(id, nowStar);
        }
    }
    public int NowLevel { get; set; }

    public DataCoreStar StarInfo { get; private set; }

    public string LastStarAddition { get; set; }

    public bool IsMaxLevel { get; set; }
    public bool IsMaxStar
    {
        get
        {
            // Equality check: a star above MaxStarNum would not count as max.
            return nowStar == MaxStarNum;
        }
    }
    public bool IsUnlocked { get; set; }
    public int UpgradeCost { get; set; }

    public string GetSplitOriginWord()
    {
        string originId = ConfigDataModel.getInstance().GetItemInfo(BaseInfo.coreChipId).itemFromDes;
        return ConfigDataModel.getInstance().GetBpWordById(originId);
    }

    public void SetNowProperty(ByteMessage bm)
    {
        NowProperty.ConstructProperty(bm);
    }
    public void SetNextProperty(ByteMessage bm)
    {
        nextLerpProperty.ConstructProperty(bm);
    }
    public NitroCoreProperty NextLerpProperty
    {
        get
        {
            return nextLerpProperty;
        }
    }
    /// <summary>
    /// These caps are the denominators for the three bar ratios below.
    /// </summary>
    int maxNitroLimit = 500;
    int maxCustomSpeed = 8000;
    int maxScoreAddition = 20000;
    public float GetMaxNitroPer()
    {
        // Floored at 0.3 but not capped at 1. A maxNitro of 100 gives 0.2, which shows as 0.3; 400
        // gives 0.8; 600 gives 1.2.
        float per = 1f * NowProperty.maxNitro / maxNitroLimit;
        return per > 0.3f ? per : 0.3f;
    }
    public float GetCustomSpeedPer()
    {
        float per = 1f * NowProperty.customSpeed / maxCustomSpeed;
        return per > 0.3f ? per : 0.3f;
    }
    public float GetScoreAddtionPer()
    {
        float per = 1f * NowProperty.scoreAddition / maxScoreAddition;
        return per > 0.3f ? per : 0.3f;
    }

    public bool CanEvolute
    {
        get
        {
            // To evolve, the core must be unlocked and below max star, and it must hold at least
            // the chip count that the current star row requires.
            return IsUnlocked && nowStar < MaxStarNum && splitNum >= StarInfo.upgradeChipCount;
        }
    }

    public bool CanSummon
    {
        get
        {
            // Summoning applies only to locked cores and compares chips against the base row's
            // coreChipCount, not the star row.
            return !IsUnlocked && splitNum >= BaseInfo.coreChipCount;
        }
    }

    public bool CanUpgrade()
    {
        return IsUnlocked && !IsMaxLevel && GameManager._Player.HaveEnoughRes(ResType.Gold, UpgradeCost);
    }

    public bool CanFatigueRepair
    {
        get
        {
            // Same test as CanFatigueRepairRace, except gold is checked through ResourceManager
            // rather than GameManager._Player; FixOnWearCore picks between the two.
            return IsUnlocked && !FatigueInfo.IsMax && ResourceManager.HaveEnoughRes(ResType.Gold, FatigueInfo.GetRepairCost(StarInfo.repairCoinCost));
        }
    }

    public bool CanFatigueRepairRace
    {
        get
        {
            return IsUnlocked && !FatigueInfo.IsMax && GameManager._Player.HaveEnoughRes(ResType.Gold, FatigueInfo.GetRepairCost(StarInfo.repairCoinCost));
        }
    }

    public int GoldRepairCost
    {
        get
        {
            return FatigueInfo.GetRepairCost(StarInfo.repairCoinCost);
        }
    }

    public void SpendForEvolute()
    {
        // Subtracts without checking; CanEvolute is the guard that keeps splitNum from going
        // negative.
        splitNum -= StarInfo.upgradeChipCount;
    }

    public void SpendForSummon()
    {
        splitNum -= BaseInfo.coreChipCount;
    }

    public void FullFatigueAfterPurchase()
    {
        int tempCost = FatigueInfo.GetRepairCost(StarInfo.repairCoinCost);
        FatigueInfo.FullFatigueAfterPurchase();
    }

    int splitNum = 0;
    public int SplitNum
    {
        get
        {
            return splitNum;
        }
    }
    public void GainSplit(int num)
    {
        splitNum += num;
    }
    public string GetSplitProcessStr()
    {
        // Unlocked and below max: 7 chips toward 10 gives "7/10". At max star only "7" is shown.
        // Locked cores show progress toward coreChipCount.
        if (IsUnlocked)
        {
            if (IsMaxStar)
            {
                return splitNum.ToString();
            }
            else
            {
                return string.Format("{0}/{1}", splitNum, StarInfo.upgradeChipCount);
            }
        }
        else
        {
            return string.Format("{0}/{1}", splitNum, BaseInfo.coreChipCount);
        }
    }

    public float GetSplitProcess()
    {
        if (IsUnlocked)
        {
            if (IsMaxStar)
            {
                return 1f;
            }
            else
            {
                // Can exceed 1 when more chips are held than required, for example 12/10 = 1.2.
                return (float)splitNum / (float)StarInfo.upgradeChipCount;
            }
        }
        else
        {
            return (float)splitNum / (float)BaseInfo.coreChipCount;
        }
    }
    public float GetSplitPer()
    {
        // Floors the bar at 0.2 so it stays visible: 1/10 shows as 0.2 and 5/10 as 0.5.
        return GetSplitProcess() > 0.2f ? GetSplitProcess() : 0.2f;
    }

    /// <summary>
    /// 是否在核心列表中提示能升星或者召唤
    /// </summary>
    public bool NeedRedTip
    {
        get
        {
            // Unlocked cores show the tip when they can evolve; locked cores show it when they can
            // be summoned.
            if (IsUnlocked)
            {
                return CanEvolute;
            }
            else
            {
                return CanSummon;
            }
        }
    }

    public bool NeedFix()
    {
        // durableCost is a percentage. With durableCost 20 the threshold is 0.2, so a fatigue
        // process of 0.15 needs repair and 0.25 does not.
        float tempPre = StarInfo.durableCost * 1f / 100f;
        return FatigueInfo.GetProcess() - tempPre < 0;
    }

    public string GetConditionLang()
    {
        const string cir = "desc_core_condition_3";
        const string cir1 = "desc_core_condition_1";
        const string cir2 = "desc_core_condition_2";

        //显示核心召唤条件的信息
        if (BaseInfo.previousId == 0)
        {
            return string.Empty;
        }

        NitroCoreInfo tempInfo = NitroCoreInfoController.Instance.GetCoreInfo(BaseInfo.previousId);
        string coreName = tempInfo.BaseInfo.coreName.GetLanguage();
        List<int[]> conditionList = BaseInfo.coreConditions;
        int lastStarCondition = 0;
        int levelCondition = 0;

        // Each condition is an [type, param] pair. A later entry of the same type overwrites an
        // earlier one, and unknown types are ignored.
        for (int i = 0; i < conditionList.Count; i++)
        {
            int[] tempCondition = conditionList[i];
            int condType = tempCondition[0];
            int param = tempCondition[1];

            switch (condType)
            {
                case (int)LevelUpCondType.CoreStar:
                    lastStarCondition = param;
                    break;
                case (int)LevelUpCondType.CoreLv:
                    levelCondition = param;
                    break;
                default:
                    break;
            }
        }

        // The template depends on which conditions are set. With star 3 and level 0, cir1 receives
        // the name and 3. With both set, cir receives name, star and level. With neither set, cir2
        // is used with level 0.
        if (lastStarCondition == 0)
        {
            return string.Format(cir2.GetLanguage().ReplaceSymbol(), coreName, levelCondition);
        }
        else if (levelCondition == 0)
        {
            return string.Format(cir1.GetLanguage().ReplaceSymbol(), coreName, lastStarCondition);
        }
        else
        {
            return string.Format(cir.GetLanguage().ReplaceSymbol(), coreName, lastStarCondition, levelCondition);
        }
    }

    /// <summary>
    /// 获取氮气特效的名字
    /// </summary>
    /// <returns>The nitro tail effect name.</returns>
    public string GetNitroTailEffectName(bool isBig)
    {
        string idPostfix;

        // Star 5 or more gives suffix "3", stars 3 to 4 give "2", and anything lower gives "1".
        // For example, star 4 with isBig gives effect2 + "2_B".
        if (nowStar >= 5)
        {
            idPostfix = "3";
        }
        else if (nowStar < 5 && nowStar >= 3)
        {
            idPostfix = "2";
        }
        else
        {
            idPostfix = "1";
        }

        string nitroEffectName;
        if (isBig)
        {
            nitroEffectName = BaseInfo.effect2 + idPostfix + "_B";
        }
        else
        {
            nitroEffectName = BaseInfo.effect2 + idPostfix;
        }
        return nitroEffectName;
    }
}


public class NitroCoreInfoController
{
    /// <summary>
    /// Every core keyed by its id; the lookups below index it directly and throw
    /// KeyNotFoundException for an unknown id.
    /// </summary>
    private Dictionary<int, NitroCoreInfo> nitroCoreDict;

    private static NitroCoreInfoController instance;

    /// <summary>
    /// One shared list is reused by GetUnlockCoreList and GetLockedCoreList. Calling either one
    /// clears and refills the list the other returned.
    /// </summary>
    private List<NitroCoreInfo> tempCoreList;

    public NitroCoreInfoController()
    {
        nitroCoreDict = new Dictionary<int, NitroCoreInfo>();
        tempCoreList = new List<NitroCoreInfo>();
    }

    public NitroCoreInfo GetCoreInfo(int coreId)
    {
        return nitroCoreDict[coreId];
    }

    public NitroCoreInfo GetCurrentInfo()
    {
        // Returns the first Choosen core in dictionary enumeration order, or null if none is
        // chosen.
        foreach (var info in nitroCoreDict.Values)
        {
            if (info.State == CoreListClickType.Choosen)
                return info;
        }
        return null;
    }

    public void CoreUnlock(int id, CoreBuyType buytype = CoreBuyType.Invalid)
    {
        NitroCoreInfo tempInfo = nitroCoreDict[id];
        // Unlocking does not set IsHas; CoreGot sets both IsHas and IsUnlocked.
        tempInfo.IsUnlocked = true;
        tempInfo.BuyType = buytype;
        Debug.Log("CoreUnlock ID : " + id + " buyType : " + buytype);
    }

    public void CoreGot(int id)
    {
        NitroCoreInfo tempInfo = nitroCoreDict[id];
        tempInfo.IsHas = true;
        tempInfo.IsUnlocked = true;
        Debug.Log("CoreGot ID : " + id);
    }

    public NitroCoreInfo GetPreviousCoreInfo(int id)
    {
        NitroCoreInfo tempInfo = nitroCoreDict[id];
        if (tempInfo.BaseInfo.previousId != 0)
        {
            return GetCoreInfo(tempInfo.BaseInfo.previousId);
        }
        return null;
    }


    public List<NitroCoreInfo> GetCoreTreeInfo(CoreTreeType type)
    {
        List<NitroCoreInfo> tempList = new List<NitroCoreInfo>();
        foreach (var coreInfo in nitroCoreDict.Values)
        {
            if (coreInfo.BaseInfo.CoreType == type)
            {
                tempList.Add(coreInfo);
            }
        }
        // Builds a new list on each call, sorted with CompareCmd.DoCompare.
        tempList.Sort(CompareCmd.DoCompare);
        return tempList;
    }

    public List<NitroCoreInfo> GetCoreListInfo()
    {
        List<NitroCoreInfo> tempList = new List<NitroCoreInfo>();
        foreach (var coreInfo in nitroCoreDict.Values)
        {
            tempList.Add(coreInfo);
        }
        tempList.Sort(CompareCmd.DoCoreListCompare);
        return tempList;
    }

    public int OnWearedCore { get; set; }

    /// <summary>
    /// Created on first access. Clear drops the instance, so the next access starts with an empty
    /// dictionary.
    /// </summary>
    public static NitroCoreInfoController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new NitroCoreInfoController();
            }
            return instance;
        }
    }

    public static void Clear()
    {
        instance = null;
    }

    /// <param name="onFixComplete">On fix complete.</param>
    /// <param name="isShowStore">最后一机位时, 是否显示战力补充商店.</param>
	public void FixOnWearCore(UnityAction onFixComplete, bool isShowStore)
    {
        // With isShowStore true, nothing happens when the gold check fails. With it false, a
        // failed check pops the race node and shows the gold error tip.
        if (isShowStore)
        {
            if (GetCoreInfo(OnWearedCore).CanFatigueRepair)
            {
                Message_Core.SendNitroRepairMessage1(OnWearedCore, onFixComplete);
            }
        }
        else
        {
            if (GetCoreInfo(OnWearedCore).CanFatigueRepairRace)
            {
                Message_Core.SendNitroRepairMessage1(OnWearedCore, onFixComplete);
            }
            else
            {
                LuaCavManager.PopCavNodeInRace();
                var tipMsg = MessageArgsFactory.CreateSrvErrorArg("tip_gold_error");
                GameManager.DynamicWin.ShowServerModule(tipMsg);
            }
        }
    }

    public void UpdateCoreSplitData(ByteMessage bm)
    {
    }

    public void ReConstructCoreInfo(ByteMessage bm)
    {
        // Reads the core id, then the star, then the level data through SyncCoreLv. The core must
        // already exist in the dictionary.
        int coreID = bm.readInt();
        NitroCoreInfo uptateCore = nitroCoreDict[coreID];
        uptateCore.NowStar = bm.readInt();
        MessagePackFactory.SyncCoreLv(bm, uptateCore);
    }

    /// <summary>
    /// Message layout: worn core id, array length, then for each core its id and an owned byte. An
    /// owned core follows with its star and level data; any other core follows with a flag byte
    /// and, if the flag is set, a buy-type byte.
    /// </summary>
    public void ConstrucstCoreData(ByteMessage bm)
    {
        OnWearedCore = bm.readInt();
        short coreListNum = bm.readArrLength();
        for (short i = 0; i < coreListNum; i++)
        {
            NitroCoreInfo tempCoreInfo = new NitroCoreInfo();
            int coreid = bm.readInt();
            // Assigned before NowStar so the star lookup uses this core's id.
            tempCoreInfo.Id = coreid;
            byte have = bm.readByte();

            tempCoreInfo.IsHas = have.ToBool();            
            if (tempCoreInfo.IsHas)
            {
                tempCoreInfo.NowStar = bm.readInt();
                MessagePackFactory.SyncCoreLv(bm, tempCoreInfo);
            }
            else
            {
                tempCoreInfo.DefultInfo(coreid);
                bool haspep = bm.readByte().ToBool();
                if (haspep)
                {
                    byte peptype = bm.readByte();
                    tempCoreInfo.BuyType = (CoreBuyType)peptype;
                }
            }
            // Dictionary.Add throws on a duplicate id, so this expects an empty dictionary, such
            // as a new one after Clear.
            nitroCoreDict.Add(tempCoreInfo.Id, tempCoreInfo);//加入

        }

        //灵数碎片物品包
        ItemPacket itemPack = GameManager._Player.GetItemPacket();
        // Runs only after every core is loaded. Each core takes its chip items out of the item
        // packet and adds the absorbed count to its split number.
        foreach (NitroCoreInfo info in nitroCoreDict.Values)
        {
            int spendItemNum = itemPack.AbsorbItem(info.BaseInfo.coreChipId);
            info.GainSplit(spendItemNum);            
        }
    }

    public void GainSplitToMap(int splitId, int splitNum)
    {
        bool findCore = false;

        // Only the first core whose chip id matches receives the chips; chips with no matching
        // core are not recorded.
        var it = (IEnumerator<NitroCoreInfo>)nitroCoreDict.Values.GetEnumerator();
        while (it.MoveNext())
        {
            if (it.Current.BaseInfo.coreChipId == splitId)
            {
                it.Current.GainSplit(splitNum);
                findCore = true;
                break;
            }
        }
    }

    public void SyncCoreFatigueData(ByteMessage bm)
    {
        short coreListNum = bm.readArrLength();      
        for (short i = 0; i < coreListNum; i++)
        {
            int coreid = bm.readInt();
            // Each entry is a core id followed by the fatigue data that SyncSrvFatigue reads, so
            // the read order must match the server layout.
            nitroCoreDict[coreid].FatigueInfo.SyncSrvFatigue(bm);
        }
    }


    /// <summary>
    /// 获得已经解锁的核心列表
    /// </summary>
    /// <returns>The unlock core list.</returns>
    public List<NitroCoreInfo> GetUnlockCoreList()
    {
        tempCoreList.Clear();

        foreach (NitroCoreInfo coreInfo in nitroCoreDict.Values)
        {
            if (coreInfo.IsUnlocked)
            {
                tempCoreList.Add(coreInfo);
            }
        }

        tempCoreList.Sort(SortInUnlock);
        return tempCoreList;
    }
    /// <summary>
    /// 获得未解锁的核心列表
    /// </summary>
    /// <returns>The locked core list.</returns>s
    public List<NitroCoreInfo> GetLockedCoreList()
    {
        tempCoreList.Clear();

        foreach (NitroCoreInfo coreInfo in nitroCoreDict.Values)
        {
            if (!coreInfo.IsUnlocked)
            {
                tempCoreList.Add(coreInfo);
            }
        }
        tempCoreList.Sort(SortInLock);
        return tempCoreList;
    }

    /// <summary>
    /// Sorts by star descending, then level descending, then id ascending. Star 5 comes before star
    /// 3; at equal star and level, id 2 comes before id 7.
    /// </summary>
    int SortInUnlock(NitroCoreInfo font, NitroCoreInfo behind)
    {
        if (font.NowStar == behind.NowStar)
        {
            if (font.NowLevel == behind.NowLevel)
            {
                return font.Id - behind.Id;
            }
            else
            {
                return behind.NowLevel - font.NowLevel;
            }
        }
        else
        {
            return behind.NowStar - font.NowStar;
        }
    }

    /// <summary>
    /// Sorts cores with more chips first, and breaks ties by ascending id.
    /// </summary>
    int SortInLock(NitroCoreInfo font, NitroCoreInfo behind)
    {
        if (font.SplitNum == behind.SplitNum)
        {
            return font.Id - behind.Id;
        }
        else
        {
            return (behind.SplitNum - font.SplitNum);
        }
    }


    public NitroCoreTipStatus GetCoreTipStatus()
    {
        // Each flag becomes true if at least one core in that group needs a red tip.
        var coreTipStatus = new NitroCoreTipStatus();
        foreach (NitroCoreInfo coreInfo in nitroCoreDict.Values)
        {
            if (coreInfo.NeedRedTip)
            {
                if (coreInfo.IsUnlocked)
                {
                    coreTipStatus.haveTipInUnlock = true;
                }
                else
                {
                    coreTipStatus.haveTipInLock = true;
                }
            }
        }
        return coreTipStatus;
    }

    public void TickCoreFatigue()
    {
        var it = (IEnumerator<NitroCoreInfo>)nitroCoreDict.Values.GetEnumerator();
    }


    public bool CanShowUnlockTarget(int id)
    {
        NitroCoreInfo myInfo = GetCoreInfo(id);
        // An owned core shows no unlock target. A core with no predecessor always shows one.
        // Otherwise the predecessor must be owned and this core's buy type must be Diamon.
        if (myInfo.IsHas)
        {
            return false;
        }
        int prevId = myInfo.BaseInfo.previousId;

        if (prevId == 0)
        {
            return true;
        }
        NitroCoreInfo prevInfo = GetCoreInfo(prevId);
        return prevInfo.IsHas && myInfo.BuyType == CoreBuyType.Diamon;
    }

    public void RestCoreClickType()
    {
        foreach (NitroCoreInfo info in nitroCoreDict.Values)
        {
            // Marks the worn core as Choosen and clears all others.
            info.State = info.IsWearedCore ? CoreListClickType.Choosen : CoreListClickType.None;
        }
    }
    /// <summary>
    /// A coreId of 0 selects the worn core; any other id selects that core, and every other core is
    /// cleared.
    /// </summary>
    public void ChooseWear(int coreId = 0)
    {
        foreach (NitroCoreInfo info in nitroCoreDict.Values)
        {
            if (coreId == 0)
            {
                info.State = info.IsWearedCore ? CoreListClickType.Choosen : CoreListClickType.None;
            }
            else
            {
                if (info.Id == coreId)
                {
                    info.State = CoreListClickType.Choosen;
                }
                else
                {
                    info.State = CoreListClickType.None;
                }
            }
        }
    }
    /// <summary>
    /// Acts as a two-step click. The first click on a core marks it Choosen and returns false; a
    /// second click moves it to Confirm and returns true. Every other core is reset to None.
    /// </summary>
    public bool Choosen(NitroCoreInfo info)
    {
        bool isChoosen = false;
        foreach (NitroCoreInfo target in nitroCoreDict.Values)
        {
            if (target == info)
            {
                if (target.State == CoreListClickType.Choosen)
                {
                    target.State = CoreListClickType.Confirm;
                    isChoosen = true;
                }
                else
                {
                    target.State = CoreListClickType.Choosen;
                }
            }
            else
            {
                target.State = CoreListClickType.None;
            }
        }
        return isChoosen;
    }
}
