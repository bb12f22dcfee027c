/*
 * Turns server byte streams into client game state for rabbits, equipment, nitro cores, quests,
 * rewards and system constants. Each method reads fields from a ByteMessage one after another, so
 * the read order must match the server's layout exactly, and an optional block is read only when
 * an earlier flag says it is present. Some methods return a new object. Others write into an
 * object the caller passes in, or into the player, the GlobalConstant statics or
 * NitroCoreInfoController. The handlers in Message_Core call SyncCoreLv and SyncRabbitProp for the
 * shared parts of their replies.
 */
using UnityEngine;
using System.Collections.Generic;

public static class MessagePackFactory
{
    /// <summary>
    /// 获得flow属性
    /// </summary>
    /// <param name="bm"></param>
    public static void SyncStaminaData(ByteMessage bm)
    {
        GameManager._Player.GetStamina().SyncStaminaFromSrv(bm);      
    }

    /// <summary>
    /// 获得极限体力属性
    /// </summary>
    /// <param name="bm"></param>
    public static void SyncCoreFatigueData(ByteMessage bm)
    {
        NitroCoreInfoController.Instance.SyncCoreFatigueData(bm);
    }
    public static void SyncCoreEnergyData(ByteMessage bm)
    {
        GameManager._Player.GetEnergyInfo().SyncEnergy(bm);
    }


    /// <summary>
    /// 从包中获得升级资源信息
    /// </summary>
    /// <param name="rbtInfo"></param>
    /// <param name="bm"></param>
    public static void SyncRabbitLv(RabbitInfo rbtInfo, ByteMessage bm)
    {
        // Layer 0 properties come first in the stream. A first byte of 0 after them means the
        // rabbit is at max level, and then nothing more is read: no quality, materials or
        // evolution data.
        rbtInfo.SetPropertAtLayer(0, bm);
        bool maxLv = bm.readByte() == 0;
        if (!maxLv)
        {
            int nextQuality = bm.readInt();
            short nextUpMatCount = bm.readArrLength();
            // The stream gives the material count first, followed by that many (id, para) int
            // pairs.
            SpawnBase[] mats = new SpawnBase[nextUpMatCount];
            for (int i = 0; i < nextUpMatCount; ++i)
            {
                mats[i].id = bm.readInt(); mats[i].para = bm.readInt();
            }
            rbtInfo.SetUpgradeMats(mats);
            rbtInfo.NextQuality = nextQuality;
            // The evolution cost list exists in the stream only when this byte is 1, and its count
            // is a plain short rather than readArrLength.
            rbtInfo.EvoluteState = (bm.readByte() == 1);
            if (rbtInfo.EvoluteState)
            {
                short xcount = bm.readShort();
                List<SpawnBase> spawnBaseList = new List<SpawnBase>();
                for (short j = 0; j < xcount; ++j)
                {
                    int id = bm.readInt();
                    int param = bm.readInt();
                    spawnBaseList.Add(new SpawnBase { id = id, para = param });
                }
                rbtInfo.SetEvoCost(spawnBaseList);
            }
        }
        // IsMaxLv is set last, after the upgrade data, so that in the non-max case the materials
        // and next quality are already stored.
        rbtInfo.IsMaxLv = maxLv;
    }

    public static RabbitInfo SyncRabbitProp(ByteMessage bm)
    {
        int rabbitId = bm.readInt();
        // Used when the stream itself carries the rabbit id. It reads that id and then hands off
        // to the overload that takes the id.
        return SyncRabbitProp(bm, rabbitId);        
    }

    public static RabbitInfo SyncRabbitProp(ByteMessage bm, int rabbitId)
    {
        RabbitInfo rabbitInfo = GameManager._Player.GetRabbit(rabbitId);
        rabbitInfo.SetPropertAtLayer(0, bm);
        return rabbitInfo;
    }

    /// <summary>
    /// 从包中获得比赛参数和等级信息
    /// </summary>
    /// <param name="rbtInfo"></param>
    /// <param name="bm"></param>
    public static void SyncRabbitBase(RabbitInfo rbtInfo, ByteMessage bm)
    {
        rbtInfo.NowLv = bm.readInt();
        rbtInfo.Quality = bm.readInt();
        rbtInfo.MaxLvForQuality = bm.readInt();
        rbtInfo.NowAvId = bm.readInt();

        // A rabbit always has three slots. The stream sends only the count and byte indices of the
        // unlocked ones, and every slot not listed ends up locked.
        const int slotCount = 3;
        short count = bm.readShort();
        RabbitSlotItem[] rSlotItems = rbtInfo.GetSlot();
        // lastEmpty records whether a new array had to be made, so SetSlotList is called only in
        // that case. An existing array is written through the reference GetSlot returned.
        bool lastEmpty = rSlotItems == null;
        if (rSlotItems == null)
        {
            rSlotItems = new RabbitSlotItem[slotCount];
        }
        // Every slot is reset to locked first, so a slot that has left the server's list does not
        // stay unlocked. For example, a count of 2 with ids 0 and 2 leaves slot 1 locked.
        for (int i = 0; i < slotCount; ++i)
        {
            rSlotItems[i].isUnlock = false;
        }
        for (int i = 0; i < count; ++i)
        {
            byte id = bm.readByte();
            rSlotItems[(int)id].isUnlock = true;
        }
        if (lastEmpty)
            rbtInfo.SetSlotList(rSlotItems);
        // The max-property block follows the slot list, so it can only be read once the slot bytes
        // are consumed.
        rbtInfo.SetMaxProperty(bm);

    }

    public static QuestServerInfo SynaQuestInfoBase(ByteMessage bm)
    {
        QuestServerInfo questInfo = new QuestServerInfo
        {
            id = bm.readInt(),
            status = bm.readByte(),
            param = bm.readInt()
        };
        // A trailing long is present only for quests whose status is OnMail. Other statuses leave
        // dataLong at its default.
        if(questInfo.status == (byte)QuestExamineState.OnMail)
        {
            questInfo.dataLong = bm.readLong();
        }
        return questInfo;
    }

    public static EquipInfo SyncEquipBase(ByteMessage bm)
    {
        EquipInfo eInfo = new EquipInfo();
        // Inst has to be read before the loop, because each rabbit entry is tagged with this
        // equipment's Inst string.
        eInfo.Inst = bm.readString();
        eInfo.Id = bm.readInt();
        short enumCount = bm.readArrLength();
        for(int i = 0; i < enumCount; ++i)
        {
            int rabbitId = bm.readInt();
            int slotNo = bm.readByte();
            RabbitInfo rInfo = GameManager._Player.GetRabbit(rabbitId);
            rInfo.UpdateEquipSlot(slotNo, true, eInfo.Inst);
        }
        // A byte of 0 marks the equipment as new.
        eInfo.IsNew = bm.readByte() == 0;
        return eInfo;
    }

    public static void SyncEquipLv(ByteMessage bm, EquipInfo eInfo)
    {
        eInfo.NowLv = bm.readInt();
        short bpWordCount = bm.readArrLength();
        SpawnBase[] bpWords = new SpawnBase[bpWordCount];
        for(short i = 0; i < bpWordCount; ++i)
        {
            bpWords[i].id = bm.readInt();
            bpWords[i].para = bm.readInt();
        }
        // The first (id, para) array in the level block goes to the sell price. The second is the
        // current attributes, stored with flag true.
        eInfo.SetSellPrice(bpWords);
        SpawnBase[] attributes = new SpawnBase[bm.readArrLength()];

        for(int i = 0; i < attributes.Length; ++i)
        {
            attributes[i].id = bm.readInt();
            attributes[i].para = bm.readInt();
        }
        eInfo.SetAttributes(attributes, true);
        // Unlike SyncRabbitLv, a byte of 1 here means max level. The next-level attributes (flag
        // false) and the EquipUpgradeRes block, which reads its own part of the stream, follow
        // only when not at max.
        eInfo.IsMaxLv = bm.readByte() == 1;
        if(!eInfo.IsMaxLv)
        {
            attributes = new SpawnBase[bm.readArrLength()];
            for (int i = 0; i < attributes.Length; ++i)
            {
                attributes[i].id = bm.readInt();
                attributes[i].para = bm.readInt();
            }
            eInfo.SetAttributes(attributes, false);
            EquipUpgradeRes eupgradeRes = new EquipUpgradeRes(bm);
            eInfo.SetUpgradeRes(eupgradeRes);
        }
    }

    public static void SyncCoreLv(ByteMessage bm, NitroCoreInfo coreInfo)
    {
        coreInfo.NowLevel = bm.readInt();
        coreInfo.SetNowProperty(bm);
        // The next-level property block and the int upgrade cost are present only when the core is
        // not at max level.
        coreInfo.IsMaxLevel = bm.readByte().ToBool();
        if(!coreInfo.IsMaxLevel)
        {
             coreInfo.SetNextProperty(bm);
             coreInfo.UpgradeCost = bm.readInt();
        }
    }

    public static void SyncSystemConstant(ByteMessage bm, ref PlayerManager plr)
    {
        // Floats are truncated to int by the cast. For example, 30.7 becomes 30. The fields are
        // read in a fixed order, and the first-recharge reward list closes the block.
        plr.GetStamina().TimeRecoverPerPoint = (int)bm.readFloat();
        plr.GetStamina().MaxPoint = bm.readInt();
        GlobalConstant.LADDER_STAMINA_COST = bm.readInt();
        GlobalConstant.PVP_STAMINA_COST = bm.readInt();
        GlobalConstant.ENDLESS_STAMINA_COST = bm.readInt();
        GlobalConstant.WIPE_OUT_MAX_COUNT = bm.readInt();
        plr.GetEnergyInfo().DaylyEnergyMaximaConst = bm.readInt();
        CoreFatigueInfo.TimeRecoverPerPoint = (int)bm.readFloat();
        plr.GetEnergyInfo().EnergyPerDiamond = bm.readInt();
        GlobalConstant.LEVEL_CHALLEGE_RESET_COST = bm.readInt();
        GameManager._Player.GetLottery.GoldFreeInterval = bm.readInt();
        GameManager._Player.GetLottery.DiaFreeInterval = bm.readInt();
        GameManager._Player.SetFirstRechargeItem(UnpackReward(bm));

    }

    public static List<RewardItem> UnpackReward(ByteMessage bm)
    {
        List<RewardItem> rewardItems = new List<RewardItem>();
        // Count 0 or a negative count gives an empty list. Each RewardItem reads its own fields
        // from the stream.
        short rwdCount = bm.readShort();
        for(int i = 0; i < rwdCount; ++i)
        {
            rewardItems.Add(new RewardItem(bm));
        }
        return rewardItems;
    }
}
