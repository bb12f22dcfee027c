/*
 * Queries and buys mall items over HttpClient. SendMallTabQuery posts a tab with a callback;
 * OnMallTabQuery parses the item list, caches each price on the player and invokes that callback.
 * OnMallPurchase refreshes the canvas and registers a reward listener, which unregisters itself
 * and logs purchases using the cached price entries.
 */
using System.Collections;
using System.Collections.Generic;
using JalraVio;
using UnityEngine;

public static class Message_Mall
{
    public static void SendMallTabQuery(int tabType,MallInfoCallbackDel onMallCallback)
    {
        System.Collections.Hashtable data = MessageUtil.PackHashMessageBase(CmdConstant.MallTabInfo);
        data.Add("tabCode", tabType);

        HttpClient.getInstance().post(data, CmdConstant.MallTabInfo,onMallCallback);
    }

    public static void OnMallTabQuery(Notification notify)
    {
        ByteMessage rcvMessage;
        if (MessageUtil.PackNormalMessage(out rcvMessage, notify))
        {
            // The callback is the one SendMallTabQuery passed with the request; each item's price
            // is also cached by mall id for the purchase log.
            MallInfoCallbackDel callBack = ProtoMsgCheckState.GetProtoPara(CmdConstant.MallTabInfo) as MallInfoCallbackDel;
            short mallCount = rcvMessage.readArrLength();
            List<MallServerInfo> mallInfoList = new List<MallServerInfo>();

            for (short mallIdx = 0; mallIdx < mallCount; mallIdx++)
            {
                MallServerInfo mallInfo = new MallServerInfo(rcvMessage);
                mallInfoList.Add(mallInfo);
                GameManager._Player.AddMallPrice(mallInfo.mallId, mallInfo.price);
            }
            
            callBack(mallInfoList);
        }        
    }

    public static void SendMallItemPurchase(int tabType, int mallId)
    {
        System.Collections.Hashtable data = MessageUtil.PackHashMessageBase(CmdConstant.MallPurchase);
        data.Add("tabCode", tabType);
        data.Add("shopId", mallId);

        HttpClient.getInstance().post(data, CmdConstant.MallPurchase);
    }

    public static void OnMallPurchase(Notification notify)
    {
        ByteMessage rcvMessage;
        if (MessageUtil.PackNormalMessage(out rcvMessage, notify))
        {
            LuaCavManager.RefreshCurrCanvas();
            // OnMallItemRewardRcv runs when ResourceManager raises its reward event.
            ResourceManager.ResisterRewardEvt(OnMallItemRewardRcv);

            
        }
    }

    /// <summary>
    /// Unregisters first, so the handler runs once per purchase. The cached price entry is looked
    /// up by reward id: id 0 is skipped, 1 logs subtype "0", 2 logs "1", and any other id logs
    /// nothing.
    /// </summary>
    static void OnMallItemRewardRcv(RewardLocalCollection collection)
    {
        ResourceManager.UnResisterRewardEvt(OnMallItemRewardRcv);
        DalsarexEventController.AddRewardInfoToPlan(collection, LanguageConstantType.tip_get_reward_6);
        List<RewardLocalBase> copyList = collection.GetRwdListSimple();
        foreach (RewardLocalBase reward in copyList)
        {
            SpawnBase spawn = GameManager._Player.GetMallPrice(reward.rewardId);

            if (spawn.id == 0)
                continue;

            string logSubType = string.Empty;
            if (spawn.id == 1)
            {
                logSubType = "0";
            }
            else if (spawn.id == 2)
            {
                logSubType = "1";
            }
            else
            {
                logSubType = string.Empty;
            }

            if (logSubType != string.Empty)
            {
                GalleTec.EventLog("PURCHASE_ITEM", string.Empty, logSubType, string.Empty, reward.rewardId.ToString(), spawn.para.ToString());
            }
        }
    }
}
