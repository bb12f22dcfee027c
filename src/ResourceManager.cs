using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class ResourceManager
{
    private static RewardLocalCollection simpleCollection;
    private static UnityAction rr;

    private static Queue<RewardItem[]> specialRwdListQueue = new Queue<RewardItem[]>();

    public static bool HasSpecialRwd
    {
        get
        {
            if (specialRwdListQueue.Count > 0)
            {
                return true;
            }
            else
            {
                isRewardExcuting = false;
                return false;
            }
        }
    }

    public static void AddSpecialRwdList(RewardItem[] arr)
    {
        specialRwdListQueue.Enqueue(arr);
    }

    public delegate void ExcuteRewardDel(RewardLocalCollection arg);

    private static Dictionary<string, Sprite> downloadImgCache = new Dictionary<string, Sprite>();

    public static Sprite GetDownloadImg(string url)
    {
        return downloadImgCache.ContainsKey(url) ? downloadImgCache[url] : null;
    }

    public static void AddToDownloadImgCache(string url, Sprite spr)
    {
        if (downloadImgCache.ContainsKey(url))
        {
            downloadImgCache[url] = spr;
        }
        else
        {
            downloadImgCache.Add(url, spr);
        }
    }

    public static bool isRewardExcuting = false;

    /// <summary>
    /// 判断资源是否足够,不足则弹提示
    /// </summary>
    /// <returns></returns>
    public static bool HaveEnoughRes(ResType type, int num)
    {
        bool res = GameManager._Player.HaveEnoughRes(type, num);
        if (!res)
        {
            switch (type)
            {
                case ResType.Carrot:
                    GameManager.PushErrorMessage(LanguageConstantType.tip_carrot_error);
                    break;
                case ResType.Diamond:
                    GameManager.PushErrorMessage(LanguageConstantType.tip_need_diamond, type);
                    break;
                case ResType.Gold:
                    GameManager.PushErrorMessage(LanguageConstantType.tip_need_gold, type);
                    break;
                case ResType.Stamina:
                    var staminaConArg = MessageArgsFactory.CreateStaminaConfirmArg(
                        ConfigDataModel.getInstance()
                            .GetBpWord(LanguageConstantType.tip_need_stamina));

                    LuaCavManager.PushCavNode(UIRootType.TipMessage, staminaConArg);
                    break;
                case ResType.CoreEnergy:
                    GameManager.PushErrorMessage(LanguageConstantType.tip_need_core_energy, type);
                    break;
                case ResType.EquipStone:
                    var normalConArg = MessageArgsFactory.CreateNormalConfirmArg(
                        ConfigDataModel.getInstance()
                            .GetBpWord(LanguageConstantType.tip_need_stone),
                        ConfirmWordType.Origin,
                        CancelWordType.Cancel,
                        () =>
                        {
                            LuaCavManager.PushCavNode(
                                UIRootType.PopGuide,
                                1014);
                        }, null);
                    LuaCavManager.PushCavNode(UIRootType.TipMessage, normalConArg);
                    break;
                case ResType.ExchangeTicket:
                    GameManager.PushErrorMessage(LanguageConstantType.tip_need_exchangeTicket);
                    break;
                case ResType.EndlessKey:
                    GameManager.PushErrorMessage(LanguageConstantType.tip_need_key, type);
                    break;
            }
        }
        return res;
    }

    public static bool HaveItemEnough(int id, int cost)
    {
        int item;
        bool enough = GameManager._Player.GetItemPacket().HaveEnoughItem(id, cost, out item);
        if (!enough)
        {
            var itemName = ExtensionFunction.GetLanguage(ConfigDataModel.getInstance().GetItemInfo(id).itemName);

            var normalConArg = MessageArgsFactory.CreateNormalConfirmArg(
                string.Format(ExtensionFunction.GetLanguage("char_piece_from"), itemName), 
                ConfirmWordType.Confirm,
                CancelWordType.Cancel,
                () =>
                {
                    LuaCavManager.PopCavNode(
                        () =>
                        {
                            LuaCavManager.PushCavNode( UIRootType.PopGuide, id);
                        }, 1);
                }, null);
            LuaCavManager.PushCavNode(UIRootType.TipMessage, normalConArg);
        }
        return enough;
    }

    /// <summary>
    /// 判断资源是否足够,不足则弹提示
    /// </summary>
    /// <param name="type"></param>
    /// <param name="num"></param>
    /// <returns></returns>
    public static bool HaveEnoughRes(int type, int num)
    {
        return HaveEnoughRes((ResType) type, num);
    }

    public static void SpendNoCheck(int type, int num)
    {
        GameManager._Player.SpendNoCheck((ResType)type, num);
    }

    public static void SpendNoCheck(ResType type, int num)
    {
        GameManager._Player.SpendNoCheck(type, num);
    }

    public static void SpendNoCheck(SpawnBase item)
    {
        GameManager._Player.SpendNoCheck(item);
    }

    public static void GainNoCheck(ResType type, int num)
    {
        GameManager._Player.GainNoCheck(type, num);
    }

    public static void GainNoCheck(SpawnBase item)
    {
        GameManager._Player.GainNoCheck(item);
    }
    #region Reward

    public static RewardItem[] GetRewardFormatItems(string rwdStr)
    {
        string[] rwdArr = rwdStr.Split(',');
        RewardItem[] items = new RewardItem[rwdArr.Length];
        for (int i = 0; i < rwdArr.Length; i++)
        {
            string[] tempArr = rwdArr[i].Split('_');
            items[i].rewardType = int.Parse(tempArr[0]);
            items[i].rewardId = int.Parse(tempArr[1]);
            items[i].rewardNum = int.Parse(tempArr[2]);
        }
        return items;
    }

    public static RewardItem GetRewardFormatItemSimple(string rwdStr)
    {
        RewardItem tempItem = new RewardItem();
        string[] tempArr = rwdStr.Split('_');
        tempItem.rewardType = int.Parse(tempArr[0]);
        tempItem.rewardId = int.Parse(tempArr[1]);
        tempItem.rewardNum = int.Parse(tempArr[2]);
        return tempItem;
    }

    #endregion

    ///type类型
    ///Id具体Id
    public static Descinfo GetBpRewardDesc(int type, int id)
    {
        ConfigDataModel config = ConfigDataModel.getInstance();
        string desKey = string.Empty;
        Descinfo info = new Descinfo();
        switch ((BpRewardType)type)
        {
            case BpRewardType.Equip:
            case BpRewardType.EquipSplit:
                desKey = config.GetEquipinfo(id).equipDes;
                info.desc = config.GetBpWordById(desKey);
                desKey = config.GetEquipinfo(id).equipName;
                info.name = config.GetBpWordById(desKey);
                break;
            case BpRewardType.Gold:
            case BpRewardType.Diamond:
            case BpRewardType.ActionPoint:
            case BpRewardType.Item:
            case BpRewardType.Carrot:
            case BpRewardType.Gift:
            case BpRewardType.EquipStone:
            case BpRewardType.Energy:
            case BpRewardType.ExchangeTicket:
                desKey = config.GetItemInfo(id).itemDes;
                info.desc = config.GetBpWordById(desKey);
                desKey = config.GetItemInfo(id).itemName;
                info.name = config.GetBpWordById(desKey);
                break;
            case BpRewardType.StartItem:
                desKey = config.GetRaceItem(id).startItemDesc;
                info.desc = config.GetBpWordById(desKey);
                desKey = config.GetRaceItem(id).startItemName;
                info.name = config.GetBpWordById(desKey);
                break;
            case BpRewardType.Rabbit:
                desKey = config.GetRabbitBase(id).rabbitDesc;
                info.desc = config.GetBpWordById(desKey);
                desKey = config.GetRabbitBase(id).rabbitName;
                info.name = config.GetBpWordById(desKey);
                break;
            case BpRewardType.Avatar:
                desKey = config.GetRabbitAvAtId(id).avatDes;
                info.desc = config.GetBpWordById(desKey);
                desKey = config.GetRabbitAvAtId(id).avatName;
                info.name = config.GetBpWordById(desKey);
                break;
            case BpRewardType.NitroCore:
                desKey = config.GetCoreBaseInfo(id).coreDesc;
                info.desc = config.GetBpWordById(desKey);
                desKey = config.GetCoreBaseInfo(id).coreName;
                info.name = config.GetBpWordById(desKey);
                break;
        }
        return info;
    }


    public static RewardLocalBase PackRewardBasePara(RewardItem item)
    {
        ConfigDataModel config = ConfigDataModel.getInstance();
        BpRewardType brType = (BpRewardType)item.rewardType;
        RewardLocalBase localBase = null;
        switch (brType)
        {
            case BpRewardType.Item:
                DataItem info = config.GetItemInfo(item.rewardId);
                localBase = new ItemRewardExpand();
                localBase.iconPath = info.itemIcon;
                localBase.namePath = info.itemName;
                localBase.des = ExtensionFunction.GetLanguage( info.itemDes);
                DataItemType itemType = (DataItemType)info.itemType;
                if (itemType == DataItemType.NitroSplit)
                {
                    localBase.framePath = "Frame/Core/core_split_frame";
                    localBase.bgPath = "Frame/Core/core_split_bg";
                }
                else
                {
                    localBase.framePath = "Frame/icon_normal";
                    localBase.bgPath = "Frame/icon_bg_mat";
                }
                break;
            case BpRewardType.Exp:
                localBase = new ResRewardExpand();
                localBase.framePath = "Frame/icon_normal";
                localBase.bgPath = "Frame/icon_bg_mat";
                localBase.iconPath = "exp_h";
                localBase.namePath = config.GetItemInfo(1004).itemName;
                break;
            case BpRewardType.ActionPoint:
                localBase = new ResRewardExpand();
                localBase.framePath = "Frame/icon_normal";
                localBase.bgPath = "Frame/icon_bg_mat";
                localBase.iconPath = "stamina_h";
                localBase.namePath = config.GetItemInfo(1003).itemName;
                break;
            case BpRewardType.Gold:
                localBase = new ResRewardExpand();
                localBase.framePath = "Frame/icon_normal";
                localBase.bgPath = "Frame/icon_bg_mat";
                localBase.iconPath = "Gold";
                localBase.namePath = config.GetItemInfo(1001).itemName;
                localBase.des = ExtensionFunction.GetLanguage(config.GetItemInfo(1001).itemDes);
                break;
            case BpRewardType.Diamond:
                localBase = new ResRewardExpand();
                localBase.framePath = "Frame/icon_normal";
                localBase.bgPath = "Frame/icon_bg_mat";
                localBase.iconPath = "Diamond";
                localBase.namePath = config.GetItemInfo(1002).itemName;
                localBase.des = ExtensionFunction.GetLanguage(config.GetItemInfo(1002).itemDes);
                break;
            case BpRewardType.Carrot:
                localBase = new ResRewardExpand();
                localBase.framePath = "Frame/icon_normal";
                localBase.bgPath = "Frame/icon_bg_mat";
                localBase.iconPath = "carrot";
                localBase.namePath = config.GetItemInfo(1010).itemName;
                localBase.des = ExtensionFunction.GetLanguage(config.GetItemInfo(1010).itemDes);
                break;
            case BpRewardType.Energy:
                localBase = new ResRewardExpand();
                localBase.framePath = "Frame/icon_normal";
                localBase.bgPath = "Frame/icon_bg_mat";
                localBase.iconPath = "Icon/Item/icon_item_1013";
                localBase.namePath =
                    config.GetItemInfo(1013).itemName;
                localBase.des =
                    ExtensionFunction.GetLanguage(config.GetItemInfo(1013).itemDes);
                break;
            case BpRewardType.StartItem:
                DataStartItem startItem = config.GetRaceItem(item.rewardId);
                localBase = new ItemRewardExpand();
                localBase.iconPath = startItem.startItemIcon;
                localBase.namePath = startItem.startItemName;
                if (startItem.startItemIsHighLayer == 1)
                {
                    localBase.bgPath = "Frame/icon_raceItemBg";
                    localBase.framePath = "Frame/icon_normal";
                }
                else
                {
                    localBase.bgPath = "Frame/icon_raceItemBg1";
                    localBase.framePath = "Frame/icon_raceItem";
                }
                break;
            case BpRewardType.Rabbit:
                localBase = new ResRewardExpand();
                localBase.framePath = "shield";
                localBase.bgPath = "shield";
                localBase.iconPath = ConfigDataModel.getInstance().GetRabbitBase(item.rewardId).rabbitRewardIcon;
                localBase.namePath =ConfigDataModel.getInstance().GetRabbitBase(item.rewardId).rabbitName;
                break;
            case BpRewardType.Avatar:
                localBase = new ResRewardExpand();
                var qualityRes = ConfigDataModel.getInstance().GetRabbitAv(item.rewardId).avatQuality;
                localBase.bgPath = GlobalConstant.IconAvFramePaths[qualityRes-1];
                localBase.framePath = "shield";
                var com = config.GetRabbitAv(item.rewardId);
                localBase.rwdQuality = (com.avatDuration == 0?(RewardQuality)1:0);
                localBase.iconPath = com.avatIcon;
                localBase.namePath =com.avatShowName;
                break;
            case BpRewardType.Gift:
                localBase = new ResRewardExpand();
                localBase.framePath = "shield";
                localBase.bgPath = "shield";
                localBase.iconPath = config.GetGiftInfo(item.rewardId).giftIcon;
                localBase.namePath =config.GetGiftInfo(item.rewardId).giftName;
                break;
            case BpRewardType.NitroCore:
                localBase = new ResRewardExpand();
                localBase.framePath = "Frame/Core/core_frame";
                localBase.bgPath = "Frame/Core/core_bg";
                var core = config.GetCoreBaseInfo(item.rewardId);
                localBase.rwdQuality = RewardQuality.Q2;
                localBase.iconPath = core.coreIcon;
                localBase.namePath =core.coreName;
                break;
            case BpRewardType.EquipStone:
                localBase = new ResRewardExpand();
                localBase.framePath = "Frame/icon_normal";
                localBase.bgPath = "Frame/icon_bg_mat";
                localBase.iconPath = "equipStone";
                localBase.namePath = config.GetItemInfo(1014).itemName;
                break;
            case BpRewardType.ExchangeTicket:
                localBase = new ResRewardExpand();
                localBase.framePath = "Frame/icon_normal";
                localBase.bgPath = "Frame/icon_bg_mat";
                localBase.iconPath = "exchangeTicket";
                localBase.namePath = config.GetItemInfo(1012).itemName;
                break;
            case BpRewardType.VipShip:
                localBase = new ResRewardExpand();
                localBase.framePath = "Frame/icon_normal";
                localBase.bgPath = "Frame/icon_bg_mat";
                localBase.iconPath = "shipMini";
                var tempDay = string.Format(config.GetBpWord(LanguageConstantType.tip_day), item.rewardNum);
                localBase.namePath = config.GetVipData(item.rewardId).ShipName+  tempDay;
                item.rewardNum = 1;
                break;
            case BpRewardType.EndlessKey:
                localBase = new ResRewardExpand();
                DataItem endlessKey = config.GetItemInfo(1016);
                localBase.framePath = "Frame/icon_normal";
                localBase.bgPath = "Frame/icon_bg_mat";
                localBase.iconPath = endlessKey.itemIcon;
                localBase.namePath = endlessKey.itemName;
                localBase.des = ExtensionFunction.GetLanguage( endlessKey.itemDes);
                break;
            default:
                break;
        }
        if (localBase != null)
        {
            localBase.type = brType;
            localBase.rewardId = item.rewardId;
            localBase.needNum = item.rewardNum;
        }
        return localBase;
    }

    public static RewardLocalBase PackRewardBasePara(NitroCoreInfo info)
    {
        RewardLocalBase localBase = new ResRewardExpand();
        localBase.framePath = info.IsHas
            ? "Frame/Core/core_frame_lv"
            : "Frame/Core/core_frame";
        localBase.bgPath = "Frame/Core/core_bg";
        localBase.iconPath = info.BaseInfo.coreIcon;
        localBase.namePath = info.BaseInfo.coreName;
        return localBase;
    }

    public static RewardLocalBase PackSkilLocalBase(DataSkill skill)
    {
        RewardLocalBase localBase = new EquipRewardExpand();
        if (skill.skillLevel == 1)
        {
            localBase.framePath = "Frame/Skill/skill_frame1";
            localBase.bgPath = "Frame/Skill/skill_bg1";
        }
        else
        {
            localBase.framePath = "Frame/Skill/skill_frame2";
            localBase.bgPath = "Frame/Skill/skill_bg2";
        }
        localBase.iconPath = skill.skillIcon;
        return localBase;
    }


    public static RewardItem HanlderRewardContentFromSrv(int rType, ByteMessage bm)
        {
            ConfigDataModel config = ConfigDataModel.getInstance();
            PlayerManager player = GameManager._Player;
            var type = (BpRewardType) rType;
            RewardItem item = new RewardItem();
            item.rewardType = rType;
            switch (type)
            {
                case BpRewardType.Gold:
                case BpRewardType.Diamond:
                case BpRewardType.EquipStone:
                    item.rewardId = bm.readInt();
                    item.rewardNum = bm.readInt();
                    player.GainNoCheck(item.rewardId, item.rewardNum);
                    if (type == BpRewardType.Gold)
                    {
#if UNITY_IOS || UNITY_ANDROID
                        string[] sendEventArr1 = {
                        "" , "3", "" , "" , item.rewardNum.ToString()
                    };
                        JalraVio.GalleTec.EventLog("GAME_COIN", sendEventArr1);
#endif
                    }
                    break;
                case BpRewardType.Carrot:
                    item.rewardId = bm.readInt();
                    item.rewardNum = bm.readInt();
                    player.GainNoCheck(item.rewardId, item.rewardNum);
                    break;
                case BpRewardType.StartItem:
                    item.rewardId = bm.readInt();
                    item.rewardNum = bm.readInt();
                    RacePrepareManager.Instance.AddItemFromReward(item.rewardId, item.rewardNum);
                    break;
                case BpRewardType.Item:
                    item.rewardId = bm.readInt();
                    item.rewardNum = bm.readInt();
                    //根据道具Type来分派
                    DataItemType iType =
                        (DataItemType)config.GetItemInfo(item.rewardId).itemType;
                    switch (iType)
                    {
                        case DataItemType.NitroSplit:
                            NitroCoreInfoController.Instance.GainSplitToMap(item.rewardId, item.rewardNum);
                            break;
                        case DataItemType.EquipSplit:
                            EquipInfoController.Instance.GainSplitToMap(item.rewardId, item.rewardNum);
                            break;
                        case DataItemType.RaceItem:
                            break;
                        default:
                            player.GetItemPacket().AddItemToPacket(item.rewardId, item.rewardNum);
                            break;
                    }
                    break;
                case BpRewardType.Equip:
                    var equipInfo = MessagePackFactory.SyncEquipBase(bm);
                    MessagePackFactory.SyncEquipLv(bm, equipInfo);
                    EquipInfoController.Instance.AddEquip(equipInfo, false);
                    item.rewardId = equipInfo.Id;
                    item.rewardNum = 1;
                    break;
                case BpRewardType.Exp:
                    //应该不会有这种情况
                    break;
                case BpRewardType.ActionPoint:
                    item.rewardId = bm.readInt();
                    item.rewardNum = bm.readInt();
                    GainNoCheck(ResType.Stamina, item.rewardNum);
                    break;
                case BpRewardType.Rabbit:
                    var tempInfo = player.GetRabbit(bm.readInt());
                    tempInfo.IsOwn = true;
                    tempInfo.IsUnlocked = true;
                    tempInfo.ResetAvState();
                    MessagePackFactory.SyncRabbitBase(tempInfo, bm);
                    MessagePackFactory.SyncRabbitLv(tempInfo, bm);
                    item.rewardId = tempInfo.Id;
                    item.rewardNum = 1;
                    player.SortRabbits();
                    break;
                case BpRewardType.Avatar:
                    var rabbitId = bm.readInt();
                    var avId = bm.readInt();
                    var hasTime = bm.readByte();//是否有时限
                    if (hasTime == 1)
                    {
                        var time = bm.readLong();//剩余时限
                        var hasInfo = bm.readByte() == 1;//是否有替换信息
                        if (hasInfo)
                        {
                            var repAvId = bm.readInt();
                            var repLong = bm.readLong();
                            GameManager._Player.GetRabbit(rabbitId)
                                .ResetAvState(repAvId, repLong);
                        }
                        else
                        {
                            RabbitAvInfo tempInfo2 = new RabbitAvInfo
                            {
                                avId = avId,
                                isOwn = true,
                                timeLeft = time,
                                isTimeLimit = true,
                                isUnLocked = true
                            };
                            GameManager._Player.GetRabbit(rabbitId)
                                .AddNewTimeLimitAv(tempInfo2);
                        }
                    }
                    else
                    {
                        RabbitInfo rabbitInfo =
                            player.GetRabbit(rabbitId);
                        rabbitInfo.ResetAvState(avId);
                    }
                    item.rewardId = avId;
                    item.rewardNum = 1;
                    break;
                case BpRewardType.NitroCore:
                    int coreId = bm.readInt();
                    item.rewardId = coreId;
                    item.rewardNum = 1;
                    bool haveEx = bm.readByte() == 0;//有多余部署
                    NitroCoreInfo coreInfo = NitroCoreInfoController.Instance.GetCoreInfo(coreId);
                    if (haveEx)
                    {
                        //多余的转为碎片
                        coreInfo.GainSplit(coreInfo.BaseInfo.coreChipCount);
                    }
                    else
                    {
                        //先完成领取在解锁
                        coreInfo.NowStar = bm.readInt();
                        coreInfo.IsUnlocked = true;
                        MessagePackFactory.SyncCoreLv(bm, coreInfo);
                    }
                    break;
                case BpRewardType.ExchangeTicket:
                    var transferType = (AvatarTransferType) bm.readByte();
                    var rabbitId2 = bm.readInt();
                    var avIdOld = bm.readInt();
                    var avIdNew = bm.readInt();
                    item.rewardNum = bm.readInt();
                    if (transferType == AvatarTransferType.RewardTransferToTicket)
                    {
                        GameManager._Player.GainNoCheck(ResType.ExchangeTicket, item.rewardNum);
                    }
                    else
                    {
                        var avInfo = new RabbitAvInfo
                        {
                            avId = avIdNew,
                            isOwn = true,
                            timeLeft = 0,
                            isUnLocked = true
                        };
                        if (transferType == AvatarTransferType.OldTransferToTicketNotInList)
                        {
                            GameManager._Player.GetRabbit(rabbitId2)
                                .ReplaceAv(avInfo, avIdOld);
                        }
                        else if (transferType == AvatarTransferType.OldTransferToTicketInList)
                        {
                            GameManager._Player.GetRabbit(rabbitId2)
                                .ReplaceAv(avIdNew, avIdOld);
                        }
                        item.rewardType = (int)BpRewardType.Avatar;
                        item.rewardId = avIdNew;
                        GameManager._Player.GainNoCheck(ResType.ExchangeTicket, item.rewardNum);
                        item.rewardNum = 1;
                    }
                    break;
                case BpRewardType.Energy:
                    item.rewardId = bm.readInt();
                    item.rewardNum = bm.readInt();
                    GameManager._Player.GetEnergyInfo().Add(item.rewardNum);
                    break;
                case BpRewardType.VipShip:
                    item.rewardId = bm.readInt();//vip类型
                    var time2 = bm.readInt();
                    item.rewardNum = bm.readInt();
                    GameManager._Player.GetVip.SetVip(item.rewardId, time2);
                    break;
                case BpRewardType.VirtualReward:
                    item.rewardType = bm.readByte();
                    item.rewardId = bm.readInt();
                    item.rewardNum = bm.readInt();
                    break;
                case BpRewardType.EndlessKey:
                    item.rewardId = bm.readInt();
                    item.rewardNum = bm.readInt();
                    player.GainNoCheck(item.rewardId, item.rewardNum);
                    break;
            }
            return item;
        }

        public static void HanlderUnlockContentFromSrv(byte rType, ByteMessage bm)
        {
            PlayerManager player = GameManager._Player;
            var len = bm.readArrLength();
            switch ((UnlockServerType) rType)
            {
                case UnlockServerType.Rabbit://兔子解锁
                    for (int i = 0; i < len; i++)
                    {
                        RabbitInfo tempInfo =
                            player.GetRabbit(bm.readInt());
                        tempInfo.IsUnlocked = true;
                    }
                    break;
                case UnlockServerType.EquipSlot://装备孔解锁
                    for (int i = 0; i < len; i++)
                    {
                        var rabbitId = bm.readInt();
                        var secLen = bm.readArrLength();
                        for (int j = 0; j < secLen; j++)
                        {
                            //装备孔解锁
                            GameManager._Player.GetRabbit(rabbitId)
                                .SetEquipSlotUnlock(bm.readByte());
                        }
                    }
                    break;
                case UnlockServerType.Level://关卡解锁:关卡id,体力,下次体力
                    int levelId = bm.readInt();
                    int ap = bm.readInt();
                    int nextAp = bm.readInt();
                    LevelInfoController.Instance.UnlockLevel(levelId, ap, nextAp);
                    break;
                case UnlockServerType.LadderShopItem://解锁竞技场商店道具
                    for (int i = 0; i < len; i++)
                    {
                        var tempId = bm.readInt();
                        var lockStatus = LadderInfoManager.Instance.lockItems.Remove(tempId);
                    }
                    break;
                case UnlockServerType.RabbitSkill://兔子技能解锁
                    for (int i = 0; i < len; i++)
                    {
                        int rabbitId = bm.readInt();
                        int skillId = bm.readInt();
                        GameManager._Player.GetRabbit(rabbitId).SetSkillUnlockInfo(skillId);
                    }
                    break;
                case UnlockServerType.System://系统解锁
                    for (short i = 0; i < len; i++)
                    {
                        int systemId = bm.readInt();
                        SystemInfoManager.Instance.AddToSystemEffectStatus(systemId, false);
                    }
                    break;
            }
        }


        public static void ResisterRewardEvt(ExcuteRewardDel action)
        {
            onRewardExcuteEvt += action;
        }

        public static void UnResisterRewardEvt(ExcuteRewardDel action)
        {
            onRewardExcuteEvt -= action;
        }

        public static void ClearExcuteRewardEvt()
        {
            onRewardExcuteEvt = null;
        }

        private static event ExcuteRewardDel onRewardExcuteEvt;

        public static void ExcuteRewardEvt(RewardItem[] items)
        {
            if (onRewardExcuteEvt != null)
            {
                simpleCollection = new RewardLocalCollection(items);
                onRewardExcuteEvt(simpleCollection);
                if (GameManager.CurrState != GameStateType.GameFight && LuaCavManager.GetCurrentCavType() != UIRootType.PopLotteryRwd)//抽奖面板不播放领取音效
                    AudioManager.GetInstance().Play2DEffect(AudioOriginType.sound_ui_receive_reward);
            }
        }

        public static void CheckSpecialRwd()
        {
            if (!HasSpecialRwd)
            {
                return;
            }
            var rwdItems = specialRwdListQueue.Dequeue();
            if (rwdItems != null)
            {
                ExcuteRewardEvt(rwdItems);
            }
            else
            {
                isRewardExcuting = false;
            }
        }

        /// <summary>
        /// 资源类型转换显示
        /// </summary>
        /// <param name="type"></param>
        /// <returns>resconstant值</returns>
        public static int GetResCode(int type)
        {
            ResType tEnum = (ResType) type;
            switch (tEnum)
            {
                case ResType.Gold:
                    return 1001;
                case ResType.Diamond:
                    return 1002;
                case ResType.Carrot:
                    return 1003;
                case ResType.Stamina:
                    return 1010;
                case ResType.ExchangeTicket:
                    return 1012;
                case ResType.CoreEnergy:
                    return 1013;
                case ResType.EquipStone:
                    return 1014;
                case ResType.RMB:
                    return 1015;
            }
            return -1;
        }

        /// <summary>
        /// 资源类型转换显示
        /// </summary>
        /// <param name="id"></param>
        /// <returns>resconstant值</returns>
        public static int GetResTypeId(int id)
        {
            int temp = 0;
            switch (id)
            {
                case 1001:
                    temp = (int)ResType.Gold;
                    break;
                case 1002:
                    temp = (int)ResType.Diamond;
                    break;
                case 1003:
                    temp = (int)ResType.Carrot;
                    break;
                case 1010:
                    temp = (int)ResType.Stamina;
                    break;
                case 1012:
                    temp = (int)ResType.ExchangeTicket;
                    break;
                case 1013:
                    temp = (int)ResType.CoreEnergy;
                    break;
                case 1014:
                    temp = (int)ResType.EquipStone;
                    break;
                case 1015:
                    temp = (int)ResType.RMB;
                    break;
                case 1016:
                    temp = (int)ResType.EndlessKey;
                    break;
                default:
                    break;
            }
            return temp;
        }

        public static string GetResErrorLang(ResType type)
        {
            switch (type)
            {
                case ResType.Diamond:
                    return LanguageConstantType.tip_diamond_error.ToString();
                case ResType.Gold:
                    return LanguageConstantType.tip_gold_error.ToString();
                case ResType.Carrot:
                    return LanguageConstantType.tip_carrot_error.ToString();
            }
            return null;
        }
}
