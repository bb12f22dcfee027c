/*
 * Builds friend requests as hashtables posted through HttpClient and parses the matching binary
 * replies into the player's friend model. Each Rcv handler reads its ByteMessage in the exact
 * field order the server writes, usually after a leading result byte where 1 means success. Ids
 * and callbacks given to a request are posted with it and fetched back in the reply handler
 * through ProtoMsgCheckState.GetParas, so the array layout must match on both sides. The friend
 * and recommendation lists are cleared and refilled on each reply, and then their Getting flags
 * are set to false.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class Message_Friend
{
    //获取好友列表
    public static bool GetFriendList()
    {
        Hashtable hashTable = new Hashtable();
        hashTable.Add("actId", ((short)MessageId.CMsgFriendListReq).ToString());
        hashTable.Add("userId", GameManager._Player.PlayerId);
        HttpClient.getInstance().post(hashTable, (short)MessageId.CMsgFriendListReq);
        return true;
    }

    public static void RcvSyncFriendList(Notification notify)
    {
        ByteMessage msg = notify.GetBm();
        byte rst = msg.readByte();
        if (rst == 1)
        {
            // A success byte here does not carry the list. A separate fetch is started through
            // FriendManager.RetrieveFriendList.
            FriendManager.RetrieveFriendList();
        }
        else
        {
        }
    }

    public static void RcvFriendList(Notification notify)
    {
        Debug.Log("UserId : " + GameManager._Player.PlayerId);
        ByteMessage msg = notify.GetBm();
        List<FriendInfo> friendList = GameManager._Player.GetFriend.FriendList;
        // The list is emptied first, so the duplicate check in ReadFriendData only drops ids that
        // repeat within this reply.
        friendList.Clear();
        short friendNum = msg.readShort();
        for (int i = 0; i < friendNum; i++)
        {
            FriendInfo fInfo = ReadFriendData(msg);
            if (fInfo != null)
                friendList.Add(fInfo);
        }
        // Cleared only after every entry has been read.
        GameManager._Player.GetFriend.Getting = false;
    }

    public static FriendInfo ReadFriendData(ByteMessage bm)
    {
        FriendInfo fInfo = new FriendInfo();
        fInfo.galleTecID = bm.readString();
        fInfo.UserId = bm.readString();
        fInfo.UserName = bm.readString();
        fInfo.UserIcon = bm.readString();
        fInfo.VipId = bm.readInt();
        fInfo.blueVipInfo.Unpack(bm);
        fInfo.RabbitCode = bm.readInt();
        fInfo.RabbitLv = bm.readInt();
        fInfo.TableCode = bm.readInt();
        fInfo.IsKing = (bm.readByte() == 1);
        // KingRanking is present only when the king byte is 1, and Hours only when the login state
        // is Hours. Reading either one in other cases would shift every later field.
        if (fInfo.IsKing)
            fInfo.KingRanking = bm.readShort();
        fInfo.IsApplyVit = (bm.readByte() == 1);
        fInfo.Loginstate = GetOnlineState(bm.readByte());
        if (fInfo.Loginstate == LastLoginState.Hours)
        {
            fInfo.Hours = bm.readShort();
        }
        // Every field is read before the duplicate check, so a skipped entry still moves the
        // stream on to the next friend.
        return (CheckFriendExsist(fInfo.UserId) ? null : fInfo);
    }

    private static LastLoginState GetOnlineState(byte b)
    {
        // A plain cast, so a byte with no matching LastLoginState member still gives back that
        // numeric value.
        LastLoginState ls = (LastLoginState)b;
        return ls;
    }

    private static bool CheckFriendExsist(string userID)
    {
        List<FriendInfo> flist = GameManager._Player.GetFriend.FriendList;
        for (int i = 0; i < flist.Count; i++)
        {
            if (string.Equals(flist[i].UserId, userID)) return true;
        }
        return false;
    }
    //好友推荐
    public static bool FriendRecommend()
    {
        Hashtable hashTable = new Hashtable();
        hashTable.Add("actId", ((short)MessageId.CMsgFriendRecommendReq).ToString());
        hashTable.Add("userId", GameManager._Player.PlayerId);
        HttpClient.getInstance().post(hashTable, (short)MessageId.CMsgFriendRecommendReq);
        return true;
    }
    //好友推荐回调
    public static void RcvFriendRecommend(Notification notify)
    {
        ByteMessage msg = notify.GetBm();
        // The result byte is consumed first. The count and entries are read only on success.
        if (boolByByteMessage(msg))
        {
            List<FriendInfoBase> rFriendList = GameManager._Player.GetFriend.RecommendFriendList;
            rFriendList.Clear();
            short fNum = msg.readShort();
            for (int i = 0; i < fNum; i++)
            {
                rFriendList.Add(ReadRecommendFriendData(msg));
            }
            GameManager._Player.GetFriend.RecommendGetting = false;
        }
    }

    /// <summary>
    /// Reads the shorter recommendation record with no duplicate check, so every entry is added.
    /// </summary>
    private static FriendInfoBase ReadRecommendFriendData(ByteMessage bm)
    {
        FriendInfoBase rf = new FriendInfoBase();
        rf.ShortId = bm.readString();
        rf.UserId = bm.readString();
        rf.UserName = bm.readString();
        rf.UserIcon = bm.readString();
        rf.VipId = bm.readInt();
        rf.blueVipInfo.Unpack(bm);
        return rf;
    }
    //好友申请
    public static bool FriendApply(string id)
    {
        Hashtable hashTable = new Hashtable();
        hashTable.Add("actId", ((short)MessageId.CMsgApplyFriendReq).ToString());
        hashTable.Add("userId", GameManager._Player.PlayerId);
        hashTable.Add("userShortId", id);
        HttpClient.getInstance().post(hashTable, (short)MessageId.CMsgApplyFriendReq);
        return true;
    }
    //好友申请回调
    public static void RcvFriendApply(Notification notify)
    {
        ByteMessage msg = notify.GetBm();
        if (MessageUtil.PackStatusMessage(out msg, notify))
        {
            GameManager.DynamicWin.ShowTips(uGUIPlayTool.FormatLang(LanguageConstantType.tip_ApplyOk), 2f);
        }
    }
    //赠送体力
    public static void FriendApplyVit(List<string> ids, UnityEngine.Events.UnityAction act)
    {
        Hashtable hashTable = new Hashtable();
        hashTable.Add("actId", ((short)MessageId.CMsgFriendApplyVitReq).ToString());
        hashTable.Add("userId", GameManager._Player.PlayerId);
        // applyNumber is sent as a short, followed by one key per id. For example, two ids give
        // applyUserId0 and applyUserId1.
        hashTable.Add("applyNumber", (short)ids.Count);
        for (int i = 0; i < ids.Count; i++)
        {
            hashTable.Add("applyUserId" + i, ids[i]);
        }
        // The callback goes at index 0 and the count at index 1, matching the casts in
        // RcvFriendApplyVit.
        HttpClient.getInstance().post(hashTable, (short)MessageId.CMsgFriendApplyVitReq, new object[] { act, ids.Count });
    }
    //赠送体力回调
    public static void RcvFriendApplyVit(Notification notify)
    {
        // Parameters are fetched before the result byte is read. paras[1] must be a boxed int
        // because it is unboxed with (int).
        object[] paras = ProtoMsgCheckState.GetParas((short)MessageId.CMsgFriendApplyVitReq) as object[];
        UnityEngine.Events.UnityAction act = paras[0] as UnityEngine.Events.UnityAction;
        int num = (int)paras[1];
        if (boolByNotify(notify))
        {
            GameManager.getInstance().ShowUITip("tip_ApplyOk");
            if (null != act)
            {
                act();
            }
        }
    }
    //删除好友
    public static bool FriendDelete(string id, UnityEngine.Events.UnityAction act)
    {
        Hashtable hashTable = new Hashtable();
        hashTable.Add("actId", ((short)MessageId.CMsgFrinedDeleteReq).ToString());
        hashTable.Add("userId", GameManager._Player.PlayerId);
        hashTable.Add("delUserId", id);
        // The id goes at index 0 and the callback at index 1, which is how RcvFriendDelete reads
        // them.
        HttpClient.getInstance().post(hashTable, (short)MessageId.CMsgFrinedDeleteReq, new object[] { id, act });
        return true;
    }
    //删除好友回调
    public static void RcvFriendDelete(Notification notify)
    {
        if (boolByNotify(notify))
        {
            object[] paras = ProtoMsgCheckState.GetParas((short)MessageId.CMsgFrinedDeleteReq) as object[];
            string uid = paras[0].ToString();
            UnityEngine.Events.UnityAction act = paras[1] as UnityEngine.Events.UnityAction;
            // The local list is changed only after the server answers with 1.
            GameManager._Player.GetFriend.DeleteFriend(uid);
            if (null != act)
                act();
        }
    }
    /// <summary>
    /// Consumes the leading byte of the reply, so any further reads start after it.
    /// </summary>
    private static bool boolByNotify(Notification notify)
    {
        ByteMessage msg = notify.GetBm();
        return boolByByteMessage(msg);
    }
    private static bool boolByByteMessage(ByteMessage bm)
    {
        return (bm.readByte() == 1);
    }

    public static bool FriendLike(string id)
    {
        Hashtable hashTable = new Hashtable();
        hashTable.Add("actId", ((short)MessageId.CMsgFriendLikeSendReq).ToString());
        hashTable.Add("userId", GameManager._Player.PlayerId);
        hashTable.Add("likePlayerId", id);
        HttpClient.getInstance().post(hashTable, (short)MessageId.CMsgFriendLikeSendReq);
        return true;
    }

    public static bool FriendLikeReward()
    {
        Hashtable hashTable = new Hashtable();
        hashTable.Add("actId", ((short)MessageId.CMsgFriendLikeReward).ToString());
        hashTable.Add("userId", GameManager._Player.PlayerId);
        HttpClient.getInstance().post(hashTable, (short)MessageId.CMsgFriendLikeReward);
        return true;
    }

    public static void RcvFriendLikeReward(Notification notify)
    {
        if (boolByNotify(notify))
        {
        }
    }

    public static bool FriendLikeViaNotification(string sdkUserId)
    {
        Hashtable hashTable = new Hashtable();
        hashTable.Add("actId", ((short)MessageId.CMsgFriendsLikeNotification).ToString());
        hashTable.Add("userId", GameManager._Player.PlayerId);
        hashTable.Add("likeLoginId", sdkUserId);
        HttpClient.getInstance().post(hashTable, (short)MessageId.CMsgFriendsLikeNotification);
        return true;
    }



}
