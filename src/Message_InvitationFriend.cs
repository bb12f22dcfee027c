/*
 * Sends invitation requests and turns the replies into the player's invite model and the invite
 * popup. SendMessageInvite builds the base request and adds fields for each message id.
 * RcvGetInvite rebuilds the invited-friend list and opens the popup, which marks the model as
 * initialised, so later reward-list requests open the popup from the cached data. The box reward
 * and repay replies register a one-shot reward handler that unregisters itself the first time it
 * runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Message_InvitationFriend
{
    public Message_InvitationFriend() { }

    private static System.Action aai;

    #region Send
    public static void SendMessageInvite(short messageId, params object[] objs)
    {
        // Once the model is initialised, the reward-list request is not sent again and the popup
        // opens with the stored data.
        if (GameManager._Player.GetInvite().Inited && messageId == (short)MessageId.CMsgGetInviteReward)
        {
            OpenInvite();
            return;
        }

        // Any exception while building or posting is caught and nothing further happens, including
        // the exception from PackHashMessageBase when no player id is set.
        try
        {
            Hashtable hashTable = MessageUtil.PackHashMessageBase(messageId);
            object resultObj = null;
            switch (messageId)
            {
                case (short)MessageId.CMsgScanInviteReq:
                    string fid = objs[0] as string;
                    hashTable.Add("userShortId", fid);
                    break;

                case (short)MessageId.CMsgSendBoxReq:
                    // objs must hold the box info, the receiving friend id and a callback, in that
                    // order. The callback becomes the request parameter and RcvBoxReward casts it
                    // back to UnityAction.
                    InviteBoxInfo box = objs[0] as InviteBoxInfo;
                    hashTable.Add("reciveBoxCode", box.Id);
                    hashTable.Add("reciveFriendId", (string)objs[1]);
                    resultObj = objs[2];
                    break;
            }
            
            // Only requests that set resultObj pass a parameter along with the post.
            if (resultObj == null)
                HttpClient.getInstance().post(hashTable, messageId);
            else
                HttpClient.getInstance().post(hashTable, messageId, resultObj);
        }

        catch (System.Exception e)
        {

        }
    }
    #endregion

    #region Rcv

    public static void RcvGetInvite(Notification notify)
    {
        ByteMessage msg = notify.GetBm();
        if (MessageUtil.PackNormalMessage(out msg, notify))
        {
            GameManager._Player.GetInvite().InviteFriendInfos.Clear();
            GameManager._Player.GetInvite().IsRepay = msg.readByte() == 1;
            short fNum = msg.readShort();
            for (int i = 0; i < fNum; i++)
            {
                InviteFriendInfo friend = new InviteFriendInfo()
                {
                    Id = msg.readString(),
                    Icon = msg.readString(),
                    VipId = msg.readInt(),
                    blueVipInfo = new QQBlueVipInfo(msg),
                    Name = msg.readString()
                };
                // Rate ends as the largest box id listed for this friend. For example, ids 2, 5, 3
                // give 5, and Rate stays 0 when no boxes are listed.
                int rate = 0;
                short bNum = msg.readShort();
                for (int j = 0; j < bNum; j++)
                {
                    int id = msg.readInt();
                    bool used = (msg.readByte() == 1);
                    if (id > rate)
                    {
                        rate = id;
                    }
                    // Each listed id marks every local box with the same id as got and copies the
                    // used flag from the reply. An id with no local box only affects Rate.
                    for (int k = 0; k < friend.Boxes.Length; k++)
                    {
                        if (id == friend.Boxes[k].Id)
                        {
                            friend.Boxes[k].Used = used;
                            friend.Boxes[k].Got = true;
                        }
                    }
                }

                friend.Rate = rate;
                GameManager._Player.GetInvite().InviteFriendInfos.Add(friend);
            }
            
            OpenInvite();
        }
    }

    private static void OpenInvite()
    {
        LuaCavManager.PushCavNode(UIRootType.PopInvite, null, () => 
        { 
            GameManager._Player.GetInvite().ViewAction(InviteActType.GetInvite); 
        });
        // This flag makes SendMessageInvite skip the CMsgGetInviteReward request from then on.
        GameManager._Player.GetInvite().Inited = true;
    }

    public static void RcvBoxReward(Notification notify)
    {
        ByteMessage msg = notify.GetBm();
        if (MessageUtil.PackNormalMessage(out msg, notify))
        {
            UnityEngine.Events.UnityAction act = ProtoMsgCheckState.GetParas((short)MessageId.CMsgSendBoxReq) as UnityEngine.Events.UnityAction;
            // Registered before the callback runs, so the next reward event is routed to
            // OnRewardShow.
            ResourceManager.ResisterRewardEvt(OnRewardShow);
            if (null != act) act();
        }
    }

    public static void RcvRepay(Notification notify)
    {
        ByteMessage msg = notify.GetBm();
        if (MessageUtil.PackStatusMessage(out msg, notify))
        {
            GameManager._Player.GetInvite().IsRepay = true;
            ResourceManager.ResisterRewardEvt(OnRewardShow);
            GameManager._Player.GetInvite().ViewAction(InviteActType.RepayOk);
        }
    }

    public static void RcvGetRepay(Notification notify)
    {
        ByteMessage msg = notify.GetBm();
        if (MessageUtil.PackNormalMessage(out msg, notify))
        {
            List<RewardLocalBase> rewardList = new List<RewardLocalBase>();
            short rLen = msg.readShort();
            for (int i = 0; i < rLen; i++)
            {
                RewardItem item = new RewardItem();
                item.rewardType = msg.readByte();
                item.rewardId = msg.readInt();
                item.rewardNum = msg.readInt();
                rewardList.Add(ResourceManager.PackRewardBasePara(item));
            }

            GameManager._Player.GetInvite().ViewAction(InviteActType.GetRepay, rewardList);
        }
    }


    private static void OnRewardShow(RewardLocalCollection collection)
    {
        // Unregisters itself first, so each registration handles exactly one reward event.
        ResourceManager.UnResisterRewardEvt(OnRewardShow);
        DalsarexEventController.AddRewardInfoToPlan(collection, LanguageConstantType.btn_share);
    }
    #endregion
}
