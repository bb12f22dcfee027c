/*
 * Sends lottery requests and applies the replies to the player's LotteryModel. A draw request
 * stores its lottery type as the request parameter, so RcvBuyLottery can tell the model which type
 * was bought. The info reply fills in the prices, the free-draw timers and the lucky items, then
 * opens the lottery view.
 */
using UnityEngine;
using System.Collections;

public static class Message_Lottery
{
    private static LotteryModel GetLottery()
    {
        return GameManager._Player.GetLottery;
    }

    public static void SendMessageLottery(short messageId, params object[] objs)
    {
        try
        {
            Hashtable hashTable = MessageUtil.PackHashMessageBase(messageId);
            object resultObj = null;
            switch (messageId)
            {
                case (short)MessageId.CMsgLotteryReq:
                    // objs[0] must be a boxed int, because it is unboxed with (int) before the
                    // enum cast. It is sent as a byte and also kept as the request parameter.
                    LotteryType lType = (LotteryType)(int)objs[0];
                    byte num = (byte)(int)lType;
                    resultObj = objs[0];
                    hashTable.Add("randomType", num);
                    break;
            }

            if (resultObj == null)
                HttpClient.getInstance().post(hashTable, messageId);
            else
                HttpClient.getInstance().post(hashTable, messageId, resultObj);
        }

        catch (System.Exception e)
        {

        }
    }



    public static void RcvGetLottery(Notification notify)
    {
        ByteMessage msg;
        if (MessageUtil.PackNormalMessage(out msg, notify))
        {
            try
            {
                LotteryModel ll = GetLottery();
                LuaCavManager.PopCavNode(99);
                int lp = msg.readInt();
                ll.Inited = true;
                ll.LuckItemType = lp;
                ll.GoldCost = msg.readInt();
                ll.GoldTenCost = msg.readInt();
                ll.DiamondCost = msg.readInt();
                ll.DiaTenCost = msg.readInt();

                // Remaining times are in milliseconds from now. A value of 0 makes the gold draw
                // free, and for example 60000 sets the end time one minute after receipt.
                long timeRemain = msg.readLong();
                ll.IsGoldFree = (timeRemain == 0);
                ll.GoldEndTime = System.DateTime.Now.AddMilliseconds(timeRemain);

                timeRemain = msg.readLong();
                ll.DiamondEndTime = System.DateTime.Now.AddMilliseconds(timeRemain);

                ll.GoldFreeNum = msg.readInt();
                ll.GoldFreeNumMax = msg.readInt();

                // The lucky items are rebuilt from config for the received type, not read from the
                // reply.
                ll.LuckItems.Clear();
                foreach (RewardItem ri in ConfigDataModel.getInstance().GetLotteryLuckyItem(ll.LuckItemType).RewardItems)
                {
                    ll.LuckItems.Add(ResourceManager.PackRewardBasePara(ri));
                }

                LuaCavManager.PushCavNode(UIRootType.Lottery);
            }
            catch (System.Exception e)
            {

            }
        }
    }

    public static void RcvBuyLottery(Notification notify)
    {
        // Fetched before the reply is read, so the type is known on both branches. A failed reply
        // resets the panel instead of refreshing the model.
        object paraObj = ProtoMsgCheckState.GetParas((short)MessageId.CMsgLotteryReq);
        LotteryType type = (LotteryType)(int)paraObj;
        ByteMessage msg;
        LotteryModel ll = GetLottery();
        if (MessageUtil.PackNormalMessage(out msg, notify))
        {
            ll.BuyOkRefresh(type);
            if (null != ll.ViewAction)
            {
                ll.ViewAction(LotteryViewType.BuyLottery);
            }
        }
        else if (null != ll.ViewAction)
        {
            ll.ViewAction(LotteryViewType.RestPanel);
        }
    }




}
