/*
 * Sends rabbit requests (upgrade, summon, choose racing rabbit, dress, avatar purchase) as HTTP
 * hash messages and applies the byte replies to the player's rabbits. Each request posts an id or
 * object array that its reply handler reads back from ProtoMsgCheckState.GetParas by index. The
 * order written at the post must therefore match the order read. Reply handlers spend the cost
 * locally, sync rabbit data from the reply, refresh the canvas and, where a Lua object was posted,
 * pass results to it. Upgrades also pick evolution or level-up effects and guide events by
 * comparing the rabbit's quality before and after the sync.
 */
using UnityEngine;
using System;
using System.Collections;

public static class Message_Rabbit
{
    private static Action onLuaCallback;
    /// <summary>
    /// Rabbit
    /// </summary>
    public static void SendRabbitUpgradeMessage(int rabbitId,object ugrComplete)
    {
        Hashtable head = new Hashtable();
        head.Add("actId", CmdConstant.RabbitUpgrade.ToString());
        head.Add("userId", GameManager._Player.PlayerId);
        head.Add("rabbitCode", rabbitId);
        RabbitInfo pfRbt = GameManager._Player.GetRabbit(rabbitId);
        RabbitSkillItem[] targetSkill = pfRbt.GetTopLayerSkillGrp();
        RabbitSlotItem[] targetSlot = pfRbt.GetSlot();
        // OnRabbitUpgradeRcv reads this array by index: 0 rabbit id, 1 skills, 2 slots, 3 the Lua
        // completion object.
        HttpClient.getInstance().post(head, CmdConstant.RabbitUpgrade, new object[] { rabbitId, targetSkill, targetSlot, ugrComplete});
    }

    public static void OnRabbitUpgradeRcv(Notification notify)
    {
        ByteMessage bm;
        if (MessageUtil.PackNormalMessage(out bm, notify))
        {
            object[] objs = ProtoMsgCheckState.GetParas(CmdConstant.RabbitUpgrade) as object[];
            int id = (int)objs[0];
            RabbitInfo tmp = GameManager._Player.GetRabbit(id);
            //更新数据
            int lv = bm.readInt();
            RabbitSkillItem[] skills = objs[1] as RabbitSkillItem[];
            RabbitSlotItem[] slots = objs[2] as RabbitSlotItem[];
            /**
             * 更新数据
             */
            int oldQuality = tmp.Quality;
            tmp.SpendForUpgrade();
            // The layer-0 property is sampled before and after the syncs, and the second minus the
            // first is passed to Lua.
            BaseProperty processMinusItem = tmp.GetPropertyAtLayer(0);
            MessagePackFactory.SyncRabbitBase(tmp, bm);
            MessagePackFactory.SyncRabbitLv(tmp, bm);
            GameManager._Player.SortRabbits();
            BaseProperty processMinusItem2 = tmp.GetPropertyAtLayer(0);
            LuaCavManager.RefreshCurrCanvas();
            // Example: quality 2 before and 3 after gives true; equal quality gives false and
            // takes the level-up branch.
            bool inRarify = tmp.Quality - oldQuality > 0;
            if (inRarify)
            {
                //进化扣道具
                SpawnBase coinCost = tmp.GetEvoCost()[1];
                GameManager._Player.GetItemPacket().SpendItem(coinCost);
            }
            // objs[3] is the ugrComplete object given to SendRabbitUpgradeMessage; the property
            // difference and the evolution flag are passed with it.
            LuaCmdSender.OnLua(objs[3],processMinusItem2 - processMinusItem, inRarify);
            RabbitSkillItem[] targetSkill = tmp.GetTopLayerSkillGrp();
            RabbitSlotItem[] slott = tmp.GetSlot();

            //特效
            if (tmp.Quality - oldQuality > 0)
            {
                GuideEventSender.SendRabbitEvoluteEvt(tmp.Id, tmp.Quality);
                EffectObjectLoader.LoadEffectOnModel(EffectLoaderType.Effect_shengjienew, ModelObjectLoader.Instance.GetModelPos());
            }
            else
            {
                GuideEventSender.SendRabbitUpgradeEvt(id, tmp.NowLv);
                EffectObjectLoader.LoadEffectOnModel(EffectLoaderType.Effect_shengjinew, ModelObjectLoader.Instance.GetModelPos());
            }
            AudioManager.GetInstance().Play2DEffect(AudioOriginType.sound_ui_role_electricity_02);
            //发送角色的人物等级
            RabbitInfo mxLvRbt = GameManager._Player.GetMaxLvRabbit();
            // The Mi level report is sent only when the upgraded rabbit is the player's
            // highest-level rabbit and the publisher is Mi.
            if (mxLvRbt.Id == id && GameManager.publisher == Publisher.Mi) 
            {
                MiBP.getInstance().MiDataRoleLevelUpgrade(GameManager._Player.PlayerId , tmp.NowLv);
            }
        }
    }

    public static void SendRabbitPurchaseMessage(int rabbitId, SpawnBase purchaseItem, object luaFunc)
    {
        Hashtable head = new Hashtable();
        head.Add("actId", CmdConstant.RabbutSummon.ToString());
        head.Add("userId", GameManager._Player.PlayerId);
        head.Add("rabbitCode", rabbitId);
        // OnRabbitPurchaseRcv reads {rabbitId, purchaseItem, luaFunc} by index in this order.
        HttpClient.getInstance().post(head, CmdConstant.RabbutSummon, new object[] { rabbitId, purchaseItem, luaFunc });
    }

    public static void OnRabbitPurchaseRcv(Notification notify)
    {
        ByteMessage bm;
        if (MessageUtil.PackNormalMessage(out bm, notify))
        {
            object[] objs = ProtoMsgCheckState.GetParas(CmdConstant.RabbutSummon) as object[];
            RabbitInfo tmp = GameManager._Player.GetRabbit((int)objs[0]);
            RewardLocalBase rlb = ResourceManager.PackRewardBasePara(new RewardItem(tmp.Id,(int)ResType.Rabbit));
            RewardLocalCollection rlc = new RewardLocalCollection(rlb);
            DalsarexEventController.AddRewardInfoToPlan(rlc, LanguageConstantType.tip_buy_success);
            // The cost is spent from the posted item, not from any value in the reply.
            SpawnBase targetCost = (SpawnBase)objs[1];
            GameManager._Player.GetItemPacket().SpendItem(targetCost);
            // Ownership and unlock flags are set before the base and level syncs read the reply.
            tmp.IsOwn = true;
            tmp.IsUnlocked = true;
            tmp.ResetAvState();
            MessagePackFactory.SyncRabbitBase(tmp, bm);
            MessagePackFactory.SyncRabbitLv(tmp, bm);
            GameManager._Player.SortRabbits();
            // The Lua object receives the rabbit id as its only argument.
            MessageUtil.OnLua(objs[2],new object[]{ tmp.Id});
            LuaCavManager.RefreshCurrCanvas();
        }
    }

    /// <summary>
    /// 设定上赛道的兔子
    /// </summary>
    /// <param name="rbtId"></param>
    public static void SendRabbitGoRaceMessage(int rbtId)
    {
        Hashtable head = new Hashtable();
        head.Add("actId", CmdConstant.RabbitGoRace.ToString());
        head.Add("userId", GameManager._Player.PlayerId);
        head.Add("rabbitCode", rbtId);
        // The id itself is posted, and OnRabbitGoRaceRcv unboxes it as an int.
        HttpClient.getInstance().post(head, CmdConstant.RabbitGoRace, rbtId);
    }

    public static void OnRabbitGoRaceRcv(Notification notify)
    {
        ByteMessage bm;
        if (MessageUtil.PackNormalMessage(out bm, notify))
        {
            int idx = (int)ProtoMsgCheckState.GetParas(CmdConstant.RabbitGoRace);
            GameManager._Player.SetOnRaceRabbit(idx);
            LuaCavManager.RefreshCurrCanvas();
        }
    }


    private static void OnLuaFunc()
    {
        if (onLuaCallback != null)
        {
            onLuaCallback();
        }
        onLuaCallback = null;
    }



    /// <summary>
    /// Dress
    /// </summary>
    public static void SendRabbitDressMessage(int rId, int aId)
    {
        Hashtable head = new Hashtable();
        head.Add("actId", CmdConstant.RabbitDress.ToString());
        head.Add("userId", GameManager._Player.PlayerId);
        head.Add("rabbitCode", rId);
        head.Add("avId", aId);
        HttpClient.getInstance().post(head, CmdConstant.RabbitDress, new object[] { rId, aId });
    }

    public static void OnRabbitDressRcv(Notification notify)
    {
        ByteMessage bm;
        if (MessageUtil.PackNormalMessage(out bm, notify))
        {
            object[] objs = ProtoMsgCheckState.GetParas(CmdConstant.RabbitDress) as object[];
            int id = (int)objs[0];
            // SyncRabbitProp returns the rabbit for this id. Its current avatar is then set to the
            // requested avatar id from the posted array.
            RabbitInfo r = MessagePackFactory.SyncRabbitProp(bm,id);
            r.NowAvId = (int)objs[1];
            LuaCavManager.RefreshCurrCanvas();
            // Uses the avatar id just set, so it must run after NowAvId is updated.
            GameHomeland.Ghl.SetCmrTarget1(r.NowAvId,true,false);
        }
    }

    /// <summary>
    /// Rabbit Ava Buy
    /// </summary>
    public static void SendRabbitAvPurchaseMessage(int rId, int aId, double buyType)
    {
        Hashtable head = new Hashtable();
        head.Add("actId", CmdConstant.RabbitAvPurchase.ToString());
        head.Add("userId", GameManager._Player.PlayerId);
        head.Add("rabbitCode", rId);
        head.Add("avCode", aId);
        // Casting the double to byte truncates, for example 1.0 to 1. The same byte goes into the
        // header and the posted array.
        head.Add("buyType", (byte)buyType);
        HttpClient.getInstance().post(head, CmdConstant.RabbitAvPurchase, new object[] { rId, aId, (byte)buyType });
    }

    public static void OnRabbitAvPurchaseRcv(Notification notify)
    {
        ByteMessage bm;
        if (MessageUtil.PackNormalMessage(out bm, notify))
        {
            object[] objs = ProtoMsgCheckState.GetParas(CmdConstant.RabbitAvPurchase) as object[];
            RabbitInfo r = GameManager._Player.GetRabbit((int)objs[0]);
            int id = (int)objs[1];
            r.ResetAvState(id);
            byte buyType = (byte)objs[2];
            RewardLocalBase rlb = ResourceManager.PackRewardBasePara(new RewardItem(id,(int)ResType.RabbitGarment));
            RewardLocalCollection rlc = new RewardLocalCollection(rlb);
            DalsarexEventController.AddRewardInfoToPlan(rlc, LanguageConstantType.tip_buy_success);

            DataRabbitAvatar still = ConfigDataModel.getInstance().GetRabbitAv(id);
            // buyType 0 pays the avatar's price item; any other value pays unlockTicketPrice in
            // exchange tickets.
            if (buyType == 0)
            {
                ResourceManager.SpendNoCheck(still.avPriceItem);
            }
            else 
            {
                ResourceManager.SpendNoCheck(ResType.ExchangeTicket, still.unlockTicketPrice);
            }

            // When this byte is 1, the reply adds a duplicate avatar id and an exchange-ticket
            // amount credited to the player. Otherwise nothing more is read.
            bool inRepeat = bm.readByte() == 1;
            if (inRepeat)
            {
                int avId = bm.readInt();
                int glodCnt = bm.readInt();
                r.RemoveTimeLimitAv(avId);
                GameManager._Player.GainNoCheck(ResType.ExchangeTicket, glodCnt);
                GameManager.DynamicWin.ShowTips(ConfigDataModel.getInstance().GetBpWord(LanguageConstantType.tip_repeat_avatar), 2f);
                // If the rabbit was wearing the removed duplicate, it switches to the avatar just
                // bought.
                if (r.NowAvId == avId)
                {
                    r.NowAvId = id;
                }
            }
            LuaCavManager.RefreshCurrCanvas();
        }
    }
}
