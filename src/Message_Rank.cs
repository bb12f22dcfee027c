/*
 * Sends rank, PVP price, ladder, race-preparation and ladder-shop requests through HttpClient and
 * handles their replies, updating player and manager state and then opening or refreshing a UI
 * canvas. Send methods post a table built by MessageUtil.PackHashMessageBase together with an
 * extra object, and several handlers read that object back through ProtoMsgCheckState.GetParas
 * with the same command id. That call also clears the stored object, so a handler can read it only
 * once. Rank requests share the static waitRcv flag, so only one is in flight at a time. Reward
 * popups use one-shot listeners that unregister themselves when they fire.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public static class Message_Rank
{
        /// <summary>
        /// Set when a rank request is posted and cleared only by OnRankRcv, so while a reply is
        /// outstanding further SendRankMessage calls return without sending.
        /// </summary>
        public static bool waitRcv = false;
        /// <summary>
        /// Overload that keeps the current canvas, which is only refreshed when the reply comes
        /// back.
        /// </summary>
        public static void SendRankMessage(int starNo, int endNo, RankType rType)
        {
            SendRankMessage(starNo, endNo, rType, false);
        }

        /// <summary>
        /// starNo and endNo become the "start" and "end" fields of the request, and Nation rankings
        /// also carry the player's nation code. The rank type and IsCavOpen are stored as the
        /// request parameter array that OnRankRcv unpacks as {rType, IsCavOpen}.
        /// </summary>
        public static void SendRankMessage(int starNo, int endNo, RankType rType, bool IsCavOpen)
        {
            if (waitRcv)
            {
                return;
            }
            waitRcv = true;
            Hashtable request = MessageUtil.PackHashMessageBase(CmdConstant.RankList);
            // The rank type is sent as a single byte, so RankType values must fit in 0..255.
            request.Add("type", (byte)rType);
            request.Add("start", starNo);
            request.Add("end", endNo);
            if (rType == RankType.Nation)
            {
                request.Add("countryCode", GameManager._Player.NationCode);
            }

            HttpClient.getInstance().post(request, CmdConstant.RankList
                , new object[] { rType, IsCavOpen });
        }

        public static byte rType { get; set; }

        /// <summary>
        /// waitRcv is cleared at the end whether or not the reply status was good, so a failed
        /// reply still lets the next rank request go out. On success it stores the ranking on the
        /// player, then pushes the Rank canvas for that type when IsCavOpen was true, or refreshes
        /// the current canvas otherwise.
        /// </summary>
        public static void OnRankRcv(Notification notify)
        {
            ByteMessage bm;
            Boolean state = MessageUtil.PackNormalMessage(out bm, notify);
            if (state)
            {
                object pars = ProtoMsgCheckState.GetParas(CmdConstant.RankList);
                object[] argArr = (object[])pars;
                RankType rType = (RankType)(int)argArr[0];
                bool cavOpen = (bool)argArr[1];

                if (GameManager._Player == null) throw new Exception("Player Null");
                GameManager._Player.RefreshRankInfo(rType, bm);

                if (cavOpen)
                {
                    LuaCavManager.PushCavNode(UIRootType.Rank, rType);
                }
                else
                {
                    LuaCavManager.RefreshCurrCanvas();
                }
            }
            waitRcv = false;
        }

        /// <summary>
        /// If the price search has already been done (PvpPriceSearchState set), the PVP canvas
        /// opens at once with no request. Otherwise only the search request is posted here and the
        /// canvas is left to the reply.
        /// </summary>
        public static void SendPvpPriceSearchMessage()
        {
            if (GameManager._Player.PvpPriceSearchState)
            {
                LuaCavManager.PushCavNode(UIRootType.Pvp);
            }
            else
            {
                Hashtable request = MessageUtil.PackHashMessageBase(CmdConstant.PvpPriceSearch);
                HttpClient.getInstance().post(request, CmdConstant.PvpPriceSearch, null);
            }
        }

        /// <summary>
        /// Reads only the price part of the reply; OnPvpPriceRcv calls it first and then reads the
        /// PVP server address from the same reply.
        /// </summary>
        public static void OnPvpPriceDataRcv(Notification notify)
        {
            ByteMessage bm = notify.GetBm();
            GameManager._Player.SetPvpPrice(bm);
        }

        public static void OnPvpPriceRcv(Notification notify)
        {
            OnPvpPriceDataRcv(notify);

            ByteMessage bm = notify.GetBm();
            // The server address, TCP port and UDP port are read after SetPvpPrice has taken the
            // price data, in the order string, int, int, which must match the reply layout.
            GameManager.SERVER_PVP_IP = bm.readString();
            GameManager.SERVER_PVP_TCP_PORT = bm.readInt();
            GameManager.SERVER_PVP_UDP_PORT = bm.readInt();
            LuaCavManager.PushCavNode(UIRootType.Pvp);
        }

        /// <summary>
        /// The reply carries two arrays of item ids, read in order: inactive items, then locked
        /// items. Entries are appended to LadderInfoManager's collections without clearing them
        /// first.
        /// </summary>
        public static void OnLadderShopListRcv(Notification notify)
        {
            var bm = notify.GetBm();

            var len = bm.readArrLength();
            for (short i = 0; i < len; i++)
            {
                LadderInfoManager.Instance.inactiveItems.Add(bm.readInt());
            }

            len = bm.readArrLength();
            for (short i = 0; i < len; i++)
            {
                var itemId = bm.readInt();
                LadderInfoManager.Instance.lockItems.Add(itemId);
            }
        }

        /// <summary>
        /// moduleIndex is not sent to the server. It is kept as the request parameter so that
        /// OnLadderRankRcv can open the ladder canvas on that module.
        /// </summary>
        public static void SendLadderRankMessage(int moduleIndex)
        {
            var request = MessageUtil.PackHashMessageBase(CmdConstant.LadderRank);
            HttpClient.getInstance().post(request, CmdConstant.LadderRank, moduleIndex);
        }

        public static void OnLadderRankDataRcv(Notification notify)
        {
            var bm = notify.GetBm();
            LadderInfoManager.Instance.RefreshFromSrv(bm);
        }

        /// <summary>
        /// Refreshes ladder data, then casts the stored parameter back to int, so it must be the
        /// int given to SendLadderRankMessage.
        /// </summary>
        public static void OnLadderRankRcv(Notification notify)
        {
            OnLadderRankDataRcv(notify);
            var curTarType = (int)ProtoMsgCheckState.GetParas(CmdConstant.LadderRank);
            LuaCavManager.PushCavNode(UIRootType.Ladder, curTarType);
        }

        public static void SendLadderTreasureMessage()
        {
            var request = MessageUtil.PackHashMessageBase(CmdConstant.LadderTreasure);
            HttpClient.getInstance().post(request, CmdConstant.LadderTreasure, null);
        }

        /// <summary>
        /// On a good reply it refreshes the treasure data and the canvas, then registers
        /// OnTreasureRewardReceive so that the next reward collection raised by ResourceManager is
        /// queued with the tip_get_reward5 button text.
        /// </summary>
        public static void OnLadderTreasureRcv(Notification notify)
        {
            ByteMessage bm;
            if (MessageUtil.PackNormalMessage(out bm, notify))
            {
                LadderInfoManager.Instance.RefreshTreasure(bm);
                
                LuaCavManager.RefreshCurrCanvas();
                ResourceManager.ResisterRewardEvt(OnTreasureRewardReceive);
            }
        }

        /// <summary>
        /// Unregisters itself before queuing, so it handles one reward collection per successful
        /// treasure reply.
        /// </summary>
        static void OnTreasureRewardReceive(RewardLocalCollection collection)
        {
            LanguageConstantType btnWord = LanguageConstantType.tip_get_reward5;
            ResourceManager.UnResisterRewardEvt(OnTreasureRewardReceive);
            DalsarexEventController.AddRewardInfoToPlan(collection, btnWord);
        }

        public static void SendRacePrepareMessage()
        {
            var request = MessageUtil.PackHashMessageBase(CmdConstant.RacePrepareList);
            HttpClient.getInstance().post(request, CmdConstant.RacePrepareList, null);
        }

        /// <summary>
        /// Guide path: after storing the preparation data it moves GameHomeland to the next guide
        /// stage. OnRacePrepareDataRcv on its own only stores the data.
        /// </summary>
        public static void OnRacePrepareRcv(Notification notify)
        {
            OnRacePrepareDataRcv(notify);
            GameHomeland.Ghl.LoadNextGuideStage();
        }

        public static void OnRacePrepareDataRcv(Notification notify)
        {
            var bm = notify.GetBm();
            RacePrepareManager.Instance.RefreshPrepareData(bm);
        }

        /// <summary>
        /// Sends the item code and source type. The parameter array {id, origin, act} lets
        /// OnRaceItemPurchase find the item and run act once the purchase is confirmed; act may be
        /// null.
        /// </summary>
        public static void SendRaceItemPurchaseMessage(int id, RaceOriginType origin, UnityAction act = null)
        {
            var request = MessageUtil.PackHashMessageBase(CmdConstant.RaceItemPurchase);
            request.Add("preMatchItemCode", id);
            request.Add("sourceType", (int)origin);
            HttpClient.getInstance().post(request, CmdConstant.RaceItemPurchase, new object[] { id, origin, act });
        }

        public static void OnRaceItemPurchase(Notification notify)
        {
            ByteMessage bm;
            if (MessageUtil.PackNormalMessage(out bm, notify))
            {
                var objArr = ProtoMsgCheckState.GetParas(CmdConstant.RaceItemPurchase) as object[];
                var id = (int)objArr[0];
                var origin = (RaceOriginType)objArr[1];
                var act = objArr[2] as UnityAction;

                var dataitem = ConfigDataModel.getInstance().GetRaceItem(id);
                // The reply's first byte picks the currency: 1 means carrots and anything else
                // means gold. For carrots an int price follows, and RefreshTreasurePrice reads
                // further price data for the origin. The acknowledgment then receives that price,
                // where the gold path receives the item id.
                RaceItemBoughtType buyType = bm.readByte() == 1 ? RaceItemBoughtType.Carrot : RaceItemBoughtType.Gold;
                if (buyType == RaceItemBoughtType.Carrot)
                {
                    var treasurePrice = bm.readInt();
                    RacePrepareManager.Instance.RefreshTreasurePrice(bm, (byte)origin);
                    RacePrepareManager.Instance.OnItemBoughtAck(treasurePrice, origin, buyType);
                }
                else
                {
                    RacePrepareManager.Instance.OnItemBoughtAck(id, origin, buyType);
                }

                GuideEventSender.SendBuyRaceItemEvt(id);

                LuaCavManager.RefreshCurrCanvas();
                // act runs only on a good reply; when the purchase fails it is never invoked.
                BpUtil.DoAction(act);
            }
        }

        /// <summary>
        /// The item list is stored as the request parameter rather than sent, and
        /// OnLadderRivalMatchRcv caches it on the player once the server answers.
        /// </summary>
        public static void SendLadderMatchMessage(List<int> itemList)
        {
            var request = MessageUtil.PackHashMessageBase(CmdConstant.LadderRivalMatch);
            HttpClient.getInstance().post(request, CmdConstant.LadderRivalMatch, itemList);
        }

        /// <summary>
        /// Same request with an empty list, so the handler gets an empty list rather than null from
        /// this path.
        /// </summary>
        public static void SendLadderMatchMessage()
        {
            var request = MessageUtil.PackHashMessageBase(CmdConstant.LadderRivalMatch);
            HttpClient.getInstance().post(request, CmdConstant.LadderRivalMatch, new List<int>());
        }

        /// <summary>
        /// Caches the stored item list, refreshes rival data, then broadcasts "NoteRivalAck" to the
        /// Lua side.
        /// </summary>
        public static void OnLadderRivalMatchRcv(Notification notify)
        {
            ByteMessage bm;
            if (MessageUtil.PackNormalMessage(out bm, notify))
            {
                var preIdsFromSrv = ProtoMsgCheckState.GetParas(CmdConstant.LadderRivalMatch) as List<int>;
                GameManager._Player.CacheItemListForSrv(preIdsFromSrv);

                LadderInfoManager.Instance.RefreshRival(bm);

                LuaCavManager.BroadcastCsharpNote("NoteRivalAck");
            }
        }

        /// <summary>
        /// id is sent in the request as converItemCode and is also stored as the parameter that
        /// OnLadderShopPurchaseRcv reads.
        /// </summary>
        public static void SendLadderShopPurchase(int id)
        {
            var request = MessageUtil.PackHashMessageBase(CmdConstant.LadderShopPurchase);
            request.Add("converItemCode", id);
            HttpClient.getInstance().post(request, CmdConstant.LadderShopPurchase, id);
        }

        /// <summary>
        /// On a good reply the carrot price is spent and the item added locally, without resource
        /// checks. A first byte of 1 marks the list as empty, and in that case the id is not added
        /// to inactiveItems. EquipSplit items return before the reward listener is registered, so
        /// no purchase popup is queued for them.
        /// </summary>
        public static void OnLadderShopPurchaseRcv(Notification notify)
        {
            ByteMessage bm;
            if (MessageUtil.PackNormalMessage(out bm, notify))
            {
                var id = (int)ProtoMsgCheckState.GetParas(CmdConstant.LadderShopPurchase);
                bool isListEmpty = bm.readByte() == 1;
                var itemProto = ConfigDataModel.getInstance().GetLadderShopItem(id);
                ResourceManager.SpendNoCheck(ResType.Carrot, itemProto.ladderItemPrice);
                itemProto.itemBase.AddOwnNoCheck();
                if (!isListEmpty)
                {
                    LadderInfoManager.Instance.inactiveItems.Add(id);
                }

                if (itemProto.itemBase.type == BpRewardType.EquipSplit)
                    return;

                ResourceManager.ResisterRewardEvt(onLadderShopPurchaseShow);
            }
        }


        /// <summary>
        /// One-shot listener: it unregisters itself, then queues the reward collection with the
        /// tip_buy_success text.
        /// </summary>
        static void onLadderShopPurchaseShow(RewardLocalCollection collection)
        {
            ResourceManager.UnResisterRewardEvt(onLadderShopPurchaseShow);
            DalsarexEventController.AddRewardInfoToPlan(collection, LanguageConstantType.tip_buy_success);
        }
}
