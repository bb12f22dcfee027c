/*
 * Handles nitro core requests and replies: listing, upgrading, wearing, energy purchase, forging,
 * repair, evolution, the worn core's broken check, and buying. Each Send method builds a Hashtable
 * with the action id, the player id and usually nitroCoreCode, then posts it with an optional
 * parameter object. The matching receive handler gets that object back through
 * ProtoMsgCheckState.GetParas, keyed by the same command, so its shape (object array, bare int or
 * delegate) must match what the sender passed. Replies are parsed in a fixed order: core state
 * through MessagePackFactory.SyncCoreLv, then rabbit property updates, then lists of cores to
 * unlock. After parsing, handlers refresh UI canvases or run callbacks.
 */
using UnityEngine;
using System.Collections;

public static class Message_Core
{
    private static UnityEngine.Events.UnityAction pendingCallback;

    /// <summary>
    /// 初始化核心
    /// </summary>
    /// <param name="notify"></param>
    public static void OnNitroCoreListRcv(Notification notify)
    {
        // The controller is cleared before the list is rebuilt from the stream, so cores missing
        // from the new list do not survive. This handler reads notify.GetBm directly without the
        // PackNormalMessage check.
        NitroCoreInfoController.Clear();
        ByteMessage bm = notify.GetBm();
        NitroCoreInfoController.Instance.ConstrucstCoreData(bm);
    }

    public static void SendNitroUpgradeMessage(int coreId, object luaFunc)
    {
        Hashtable table = new Hashtable();
        table.Add(CmdConstant.STR_ACTID, CmdConstant.CoreUpgrade.ToString());
        table.Add(CmdConstant.STR_USERID, GameManager._Player.PlayerId);
        table.Add("nitroCoreCode", coreId);
        // The parameter array is [coreId, luaFunc]. OnNitroUpgradeRcv unboxes index 0 as int and
        // passes index 1 to LuaCmdSender.OnLua when it is not null.
        HttpClient.getInstance().post(table, CmdConstant.CoreUpgrade, new object[]{ coreId, luaFunc });
    }

    public static void OnNitroUpgradeRcv(Notification notify)
    {
        ByteMessage bm;
        if (MessageUtil.PackNormalMessage(out bm, notify))
        {
            object parms = ProtoMsgCheckState.GetParas(CmdConstant.CoreUpgrade);
            object[] paramsArray = parms as object[]; int coreId = (int)paramsArray[0];
            NitroCoreInfo coreInfo = NitroCoreInfoController.Instance.GetCoreInfo(coreId);
            object luaFunc = paramsArray[1];
            // Reply layout: the core level block, then a rabbit count with one id and property
            // block per rabbit, then a short count of core ids to unlock with Gold.
            MessagePackFactory.SyncCoreLv(bm, coreInfo);
            GuideEventSender.SendCoreUpgradeEvt(coreInfo.Id, coreInfo.NowLevel);
            short rabbitCount = bm.readArrLength();
            for (int i = 0; i < rabbitCount; ++i)
            {
                MessagePackFactory.SyncRabbitProp(bm);
            }
            short goldCount = bm.readShort();
            for (int i = 0; i < goldCount; ++i)
            {
                int goldCoreId = bm.readInt();
                NitroCoreInfoController.Instance.CoreUnlock(goldCoreId, CoreBuyType.Gold);
            }
            AudioManager.GetInstance().Play2DEffect(AudioOriginType.sound_ui_upgrade_2);
            if (luaFunc != null)
            {
                LuaCmdSender.OnLua(luaFunc);                
            }
            LuaCavManager.RefreshCurrCanvas();
            LuaCavManager.RefreshCanvas(UIRootType.Core);
        }
    }

    /// <summary>
    /// 装备核心
    /// </summary>
    /// <param name="coreId"></param>
    public static void SendNitroWearMessage(int coreId)
    {
        Hashtable table = new Hashtable();
        table.Add(CmdConstant.STR_ACTID, CmdConstant.CoreWear.ToString());
        table.Add(CmdConstant.STR_USERID, GameManager._Player.PlayerId);
        table.Add("nitroCoreCode", coreId);
        HttpClient.getInstance().post(table, CmdConstant.CoreWear, new object[]{coreId });
    }

    public static void OnNitroWearRcv(Notification notify)
    {
        // The parameters are read before the message is checked, so they are fetched even when
        // PackNormalMessage fails.
        object parms = ProtoMsgCheckState.GetParas(CmdConstant.CoreWear);
        object[] paramsArray = parms as object[]; int coreId = (int)paramsArray[0];
        ByteMessage bm;
        if (MessageUtil.PackNormalMessage(out bm, notify))
        {
            // The worn core is recorded from the request parameter, not from the reply. The reply
            // holds only the rabbit property updates.
            NitroCoreInfoController.Instance.OnWearedCore = coreId;
            short rabbitCount = bm.readArrLength();
            for (int i = 0; i < rabbitCount; ++i)
            {
                MessagePackFactory.SyncRabbitProp(bm);
            }
            GuideEventSender.SendCoreWeardEvt(coreId);
            LuaCavManager.RefreshCurrCanvas();
        }   
    }

    /// <summary>
    /// 核心次数购买
    /// </summary>
    public static void SendNitroEnergyPurchaseMessage()
    {
        Hashtable table = new Hashtable();
        table.Add(CmdConstant.STR_ACTID, CmdConstant.CoreEnergyPurchase.ToString());
        table.Add(CmdConstant.STR_USERID, GameManager._Player.PlayerId);
        HttpClient.getInstance().post(table, CmdConstant.CoreEnergyPurchase);
    }

    public static void OnNitroEnergyPurchaseRcv(Notification notify)
    {
        ByteMessage bm;
        if (MessageUtil.PackNormalMessage(out bm, notify))
        {
            // Nothing is read from the reply. Success alone fills the energy.
            GameManager._Player.GetEnergyInfo().FullEnergyAfterPurchase();
            LuaCavManager.RefreshCurrCanvas();
        }                
    }

    /// <summary>
    /// 核心打造
    /// </summary>
    /// <param name="coreId"></param>
    public static void SendNitroForgeMessage(int coreId)
    {
        Hashtable table = new Hashtable();
        table.Add(CmdConstant.STR_ACTID, CmdConstant.CoreForge.ToString());
        table.Add(CmdConstant.STR_USERID, GameManager._Player.PlayerId);
        table.Add("nitroCoreCode", coreId);
        // No parameters are posted. OnNitroForgeRcv reads the core id back from the reply stream
        // instead.
        HttpClient.getInstance().post(table, CmdConstant.CoreForge);
    }

    public static void OnNitroForgeRcv(Notification notify)
    {
        ByteMessage bm;
        if (MessageUtil.PackNormalMessage(out bm, notify))
        {
            int coreId = bm.readInt();
            NitroCoreInfo coreInfo = NitroCoreInfoController.Instance.GetCoreInfo(coreId);
            // The summon cost is spent and the core is marked unlocked before its level block is
            // synced from the rest of the stream.
            coreInfo.SpendForSummon();
            coreInfo.IsUnlocked = true;            
            MessagePackFactory.SyncCoreLv(bm, coreInfo);
            GuideEventSender.SendCoreForgeEvt(coreInfo.Id);
            LuaCavManager.RefreshCurrCanvas();
            DalsarexEventController.AddCoreRewardInfoToPlan(coreInfo.Id);
        }
    }
    
    /// <summary>
    /// 核心维修
    /// </summary>
    /// <param name="coreId"></param>
    public static void SendNitroRepairMessage(int coreId)
    {
        Hashtable table = new Hashtable();
        table.Add(CmdConstant.STR_ACTID, CmdConstant.CoreRepair.ToString());
        table.Add(CmdConstant.STR_USERID, GameManager._Player.PlayerId);
        table.Add("nitroCoreCode", coreId);
        // Here the parameter is the bare coreId rather than an array, which is why
        // OnNitroRepairRcv casts GetParas straight to int.
        HttpClient.getInstance().post(table, CmdConstant.CoreRepair, coreId);
        // Assigning onResRcvComplete replaces any callback stored earlier by either repair sender.
        GameManager._Player.onResRcvComplete = () => LuaCavManager.RefreshCurrCanvas(UIRootType.Rabbit);

    }

    public static void SendNitroRepairMessage1(int coreId, UnityEngine.Events.UnityAction onComplete)
    {
        Hashtable table = new Hashtable();
        table.Add(CmdConstant.STR_ACTID, CmdConstant.CoreRepair.ToString());
        table.Add(CmdConstant.STR_USERID, GameManager._Player.PlayerId);
        table.Add("nitroCoreCode", coreId);
        HttpClient.getInstance().post(table, CmdConstant.CoreRepair, coreId);
        // Same request as SendNitroRepairMessage, but the caller supplies the completion callback
        // instead of a Rabbit canvas refresh.
        GameManager._Player.onResRcvComplete = onComplete;
    }

    public static void OnNitroRepairRcv(Notification notify)
    {
        ByteMessage bm;
        if (MessageUtil.PackNormalMessage(out bm, notify))
        {
            int coreId = (int)ProtoMsgCheckState.GetParas(CmdConstant.CoreRepair);
            NitroCoreInfo coreInfo = NitroCoreInfoController.Instance.GetCoreInfo(coreId);
            // Fatigue is set to full locally. The reply then carries only rabbit property updates.
            coreInfo.FullFatigueAfterPurchase();
            short rabbitCount = bm.readArrLength();
            for (int i = 0; i < rabbitCount; ++i)
            {
                MessagePackFactory.SyncRabbitProp(bm);
            }
        }
    }

    /// <summary>
    ///  核心进阶
    /// </summary>
    /// <param name="coreId"></param>
    public static void SendNitroEvoluteMessage(int coreId, UnityEngine.Events.UnityAction func)
    {
        Hashtable table = new Hashtable();
        table.Add(CmdConstant.STR_ACTID, CmdConstant.CoreEvolute.ToString());
        table.Add(CmdConstant.STR_USERID, GameManager._Player.PlayerId);
        table.Add("nitroCoreCode", coreId);
        HttpClient.getInstance().post(table, CmdConstant.CoreEvolute, new object[]{coreId, func });
    }

    public static void OnNitroEvoluteRcv(Notification notify)
    {
        ByteMessage bm;
        if (MessageUtil.PackNormalMessage(out bm, notify))
        {
            object parms = ProtoMsgCheckState.GetParas(CmdConstant.CoreEvolute);
            object[] paramsArray = parms as object[]; int coreId = (int)paramsArray[0];
            UnityEngine.Events.UnityAction func = paramsArray[1] as UnityEngine.Events.UnityAction;
            NitroCoreInfo coreInfo = NitroCoreInfoController.Instance.GetCoreInfo(coreId);
            coreInfo.SpendForEvolute();
            // The current star's attribute addition is saved before NowStar goes up, so
            // LastStarAddition keeps the value from before evolution. Swapping these two lines
            // would save the new star's addition instead.
            coreInfo.LastStarAddition = coreInfo.StarInfo.attAddition;
            coreInfo.NowStar += 1;
            MessagePackFactory.SyncCoreLv(bm, coreInfo);
            short rabbitCount = bm.readArrLength();
            for (int i = 0; i < rabbitCount; ++i)
            {
                MessagePackFactory.SyncRabbitProp(bm);
            }
            short goldCount = bm.readShort();
            for(int i = 0; i < goldCount; ++i)
            {
                int goldCoreId = bm.readInt();
                NitroCoreInfoController.Instance.CoreUnlock(goldCoreId, CoreBuyType.Gold);
            }

            if (func != null)
                func();

            // After the optional callback, the PopCore node is pushed with the core id and the
            // argument 2.
            LuaCavManager.PushCavNode(UIRootType.PopCore, coreId, 2);
        }       
    }

    /// <summary>
    /// 赛车上核心破损的检测
    /// </summary>
    public static void SendNitroBrokenAsk(UnityEngine.Events.UnityAction onCoreFull)
    {
        Hashtable table = MessageUtil.PackHashMessageBase(CmdConstant.OnRaceCoreAsk);
        // The callback itself is the posted parameter, and OnNitroBrokenRcv gets it back with an
        // as-cast.
        HttpClient.getInstance().post(table, CmdConstant.OnRaceCoreAsk, onCoreFull);
    }

    public static void OnNitroBrokenRcv(Notification notify)
    {
        ByteMessage bm;
        if (MessageUtil.PackNormalMessage(out bm, notify))
        {
            UnityEngine.Events.UnityAction action = ProtoMsgCheckState.GetParas(CmdConstant.OnRaceCoreAsk) as UnityEngine.Events.UnityAction;
            NitroCoreInfoController instance = NitroCoreInfoController.Instance;
            // When no core is worn (an id of 0 or less), nothing is checked and the callback runs
            // at once.
            if(instance.OnWearedCore <= 0)
            {
                action();
                return;
            }

            CoreFatigueInfo fatigueInfo = instance.GetCoreInfo(instance.OnWearedCore).FatigueInfo;
            // When SyncFatigueBroken returns true, the callback runs with no prompt. Otherwise the
            // player is asked whether to repair.
            if(fatigueInfo.SyncFatigueBroken(bm))
            {
                action();                
            }
            else
            {
                // The gold repair cost is formatted into the tip_repair_core text. For example, a
                // cost of 50 fills the text's placeholder with 50.
                int needGold = instance.GetCoreInfo(instance.OnWearedCore).GoldRepairCost;
                string warnStr = string.Format(ConfigDataModel.getInstance().GetBpWord
                    (LanguageConstantType.tip_repair_core), needGold);
                // During a race the prompt goes to the race tip root and FixOnWearCore gets false;
                // elsewhere the normal tip root is used with true. Choosing Ignore runs the
                // original callback in both cases.
                if (GameManager.CurrState == GameStateType.GameFight)
                {
                    LuaCavManager.PushCavNodeInRace(UIRootType.TipMessageRace, MessageArgsFactory.CreateNormalConfirmArg(warnStr,
                    ConfirmWordType.Fix, CancelWordType.Ignore,
                    () => { instance.FixOnWearCore(action, false); },
                    action));
                }
                else
                {
                    LuaCavManager.PushCavNode(UIRootType.TipMessage, MessageArgsFactory.CreateNormalConfirmArg(warnStr,
                    ConfirmWordType.Fix, CancelWordType.Ignore,
                    () => { instance.FixOnWearCore(action, true); },
                    action));
                }
            }
        }
    }

    /// <summary>
    /// 发送购买核心
    /// </summary>
    /// <param name="id">核心的Id</param>
    public static void SendBuyCore(int id)
    {
        var hash = new Hashtable()
        {
            { CmdConstant.STR_ACTID, ""+CmdConstant.OnBuyCore },
            { CmdConstant.STR_USERID, GameManager._Player.PlayerId },
            { "nitroCoreCode", id },
        };

        // The empty-string concatenation turns the command into the action id string. No
        // parameters are passed, and OnCoreBuy reads the core id from the reply.
        HttpClient.getInstance().post(hash, CmdConstant.OnBuyCore,null);
    }

    /// <summary>
    /// 购买核心的返回处理
    /// </summary>
    /// <param name="notify">网络层发来的数据</param>
    public static void OnCoreBuy(Notification notify)
    {
        ByteMessage bm;
        if (MessageUtil.PackNormalMessage(out bm, notify))
        {
            var coreId = bm.readInt();
            var coreInfo = NitroCoreInfoController.Instance.GetCoreInfo(coreId);
            // CoreGot is called before the level block is synced into the returned core info.
            NitroCoreInfoController.Instance.CoreGot(coreId);
            MessagePackFactory.SyncCoreLv(bm, coreInfo);
            var goldCoreCount = bm.readShort();
            for (int i = 0; i < goldCoreCount; ++i)
            {
                var id = bm.readInt();
                // Unlike the upgrade and evolution replies, which always unlock with Gold, each
                // unlock entry here carries its own buy type byte after the id.
                var buyType = (CoreBuyType)bm.readByte();
                NitroCoreInfoController.Instance.CoreUnlock(id, buyType);
            }
            LuaCavManager.RefreshCurrCanvas();    
        }
    }
}
