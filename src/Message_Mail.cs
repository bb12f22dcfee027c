using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class Message_Mail
{
    //邮件列表
    public static void GetMailList(MailListType type)
    {
        Hashtable hashTable = new Hashtable();
        hashTable.Add("actId", ((short)MessageId.CMsgMailListReq).ToString());
        hashTable.Add("userId", GameManager._Player.PlayerId);
        hashTable.Add("mailType", (byte)type);
        HttpClient.getInstance().post(hashTable, (short)MessageId.CMsgMailListReq);
    }
    //邮件回调
    public static void RcvMaillList(Notification notify)
    {
        
        ByteMessage msg = notify.GetBm();
        byte mltC = msg.readByte();
        MailListType mlt = (MailListType)mltC;
        short rCount = 0;
        
        MailModel mm = GameManager._Player.GetMail;
#if DEBUGLOG_ENABLE
        UnityEngine.Debug.LogWarning("-------------------->收到邮件数据, 数据类型 = " + (int)mlt);
#endif
        switch (mlt)
        {
            case MailListType.Apply:
                rCount = msg.readShort();
                for (int i = 0; i < rCount; i++)
                {
                    mm.AddMailToDict(readMailFriendApplyData(msg));
                }
                mm.SetNoReadNum(MailListType.Apply, rCount);
                break;

            case MailListType.Gift:
                rCount = msg.readShort();
                for (int i = 0; i < rCount; i++)
                {
                    mm.AddMailToDict(readMailFriendGiftData(msg));
                }
                mm.SurplusReceiveNumber = msg.readInt();
                mm.SurplusGiveNumber = msg.readInt();
                mm.SetNoReadNum(MailListType.Gift, rCount);
                break;

            case MailListType.System:
                rCount = msg.readShort();
                for (int i = 0; i < rCount; i++)
                {
                    mm.AddMailToDict(readMailSystemData(msg));
                }
                mm.SetNoReadNum(MailListType.System, rCount);
                break;

            case MailListType.Unlock://Level unlock
                rCount = msg.readShort();
                for (int i = 0; i < rCount; i++)
                {
                    mm.AddMailToDict(readMailUnlockInfo(msg));
                }
                mm.SetNoReadNum(MailListType.Unlock, rCount);
                break;
        }
        mm.SetFlagWithType(mlt, true);
        mm.MailAction(MailActionType.MailGot, mlt);
    }

    //申请操作
    public static void SendApplyMail(MailOpType type, UnityEngine.Events.UnityAction deleteTween = null, string mailId = "")
    {
        if (GameManager._Player.GetMail.MailNum(MailListType.Apply) <= 0) return;
        Hashtable hashTable = new Hashtable();
        hashTable.Add("actId", ((short)MessageId.CMsgApplyMailOpReq).ToString());
        hashTable.Add("userId", GameManager._Player.PlayerId);
        int otype = (int)type;
        if (!string.IsNullOrEmpty(mailId))
            hashTable.Add("operateMailId", mailId);
        try
        {
            byte bType = System.Convert.ToByte(otype);
            hashTable.Add("operateType", bType);
            HttpClient.getInstance().post(hashTable, (short)MessageId.CMsgApplyMailOpReq, new object[] { type, deleteTween, mailId });
        }

        catch (System.Exception e)
        {

        }

    }

    public static void RcvApplyMail(Notification notify)
    {
        object[] paras = ProtoMsgCheckState.GetParas((short)MessageId.CMsgApplyMailOpReq) as object[];
        MailOpType type = (MailOpType)(int)paras[0];
        UnityEngine.Events.UnityAction act = paras[1] as UnityEngine.Events.UnityAction;
        string mailId = paras[2].ToString();
        ByteMessage msg = notify.GetBm();
        if (ReadMailOp(mailId, type, MailListType.Apply, msg))
        {
            BpUtil.DoAction(act);
        }

    }

    //礼物操作
    public static void SendGiftMail(MailOpType type, UnityEngine.Events.UnityAction tween = null, string mailId = "")
    {
        if (GameManager._Player.GetMail.MailNum(MailListType.Gift) <= 0) return;
        Hashtable hashTable = new Hashtable();
        hashTable.Add("actId", ((short)MessageId.CMsgFriendGiveReceiveReq).ToString());
        hashTable.Add("userId", GameManager._Player.PlayerId);
        hashTable.Add("operateType", (byte)type);
        if (!string.IsNullOrEmpty(mailId))
            hashTable.Add("operateMailId", mailId);

        HttpClient.getInstance().post(hashTable, (short)MessageId.CMsgFriendGiveReceiveReq, new object[] { type, tween, mailId });
    }

    public static void RcvGiveAndRecive(Notification notify)
    {
        object[] paras = ProtoMsgCheckState.GetParas((short)MessageId.CMsgFriendGiveReceiveReq) as object[];
        MailOpType type = (MailOpType)(int)paras[0];
        UnityEngine.Events.UnityAction act = paras[1] as UnityEngine.Events.UnityAction;
        string mailId = paras[2].ToString();
        ByteMessage msg = notify.GetBm();

        if (ReadMailOp(mailId, type, MailListType.Gift, msg))
        {
            BpUtil.DoAction(act);
        }
    }

    //领取系统邮件奖励
    public static void ReciveReward(string mailId, UnityEngine.Events.UnityAction action)
    {
        Hashtable hashTable = new Hashtable();
        hashTable.Add("actId", ((short)MessageId.COpSystemMailReq).ToString());
        hashTable.Add("userId", GameManager._Player.PlayerId);
        hashTable.Add("mailId", mailId);

        HttpClient.getInstance().post(hashTable, (short)MessageId.COpSystemMailReq, new object[] { mailId, action });
    }

    public static void RcvReciveReward(Notification notify)
    {
        object[] paras = ProtoMsgCheckState.GetParas((short)MessageId.COpSystemMailReq) as object[];
        string mailId = paras[0].ToString();
        UnityEngine.Events.UnityAction action = paras[1] as UnityEngine.Events.UnityAction;

        if (boolByNotify(notify))
        {
            GameManager._Player.GetMail.MailHandle(MailListType.System, mailId);
            BpUtil.DoAction(action);
        }

    }
    /// <summary>
    /// 关卡解锁申请操作
    /// </summary>
    /// <param name="type"></param>
    /// <param name="mailId"></param>
    /// <param name="okAction"></param>
    public static void SendUnlockMail(MailOpType type, string mailId = "", UnityEngine.Events.UnityAction okAction = null)
    {
        try
        {
            if (GameManager._Player.GetMail.MailNum(MailListType.Unlock) <= 0) return;
            Hashtable hashTable = MessageUtil.PackHashMessageBase((short)MessageId.CMsgLevelUnlockFriendSendReq);
            hashTable.Add("operateType", (byte)type);
            if (type == MailOpType.Agree || type == MailOpType.Ignore)
            {
                hashTable.Add("operateMailId", mailId);
            }

            HttpClient.getInstance().post(hashTable, (short)MessageId.CMsgLevelUnlockFriendSendReq, new object[] { type, okAction, mailId });
        }

        catch (System.Exception e)
        {

        }
    }

    /// <summary>
    /// 回调 邮件操作
    /// </summary>
    public static void RcvUnlockMail(Notification notify)
    {
        ByteMessage msg = notify.GetBm();
        object[] paras = ProtoMsgCheckState.GetParas((short)MessageId.CMsgLevelUnlockFriendSendReq) as object[];
        MailOpType type = (MailOpType)(int)paras[0];
        UnityEngine.Events.UnityAction act = paras[1] as UnityEngine.Events.UnityAction;
        string mailId = paras[2] as string;
        if (ReadMailOp(mailId, type, MailListType.Unlock, msg))
        {
            BpUtil.DoAction(act);
        }

    }

    public static void RcvPushApplyMail(Notification notify)
    {
        ByteMessage bm = notify.GetBm();
        MailFriendApplyInfo info = readMailFriendApplyData(bm);
        
        PushMailFunc(info);
    }

    public static void RcvGiveVit(Notification notify)
    {
        ByteMessage bm = notify.GetBm();
        MailFriendGiftInfo info = readMailFriendGiftData(bm);

        PushMailFunc(info);
    }

    public static void RcvSysMailPush(Notification notify)
    {
        ByteMessage bm = notify.GetBm();
        MailSystemInfo info = readMailSystemData(bm);

        PushMailFunc(info);
    }

    //关卡申请
    public static void RcvUnlockPush(Notification notify)
    {
        ByteMessage bm = notify.GetBm();
        MailUnlockInfo info = readMailUnlockInfo(bm);

        PushMailFunc(info);

    }

    //---------------------
    private static void PushMailFunc(MailInfoBase info)
    {
        GameManager._Player.GetMail.AddMailToDict(info);
        if (info != null)
        {
            GameManager._Player.GetMail.PushMailCountNum(info.MailId, info.MailType);
        }
    }

    public static void ReadMail()
    {
        List<string> nList = GameManager._Player.GetMail.CheckNoRead();
        if (nList.Count <= 0) return;

        Hashtable hashTable = new Hashtable();
        hashTable.Add("actId", ((short)MessageId.CMsgMailRead).ToString());
        hashTable.Add("userId", GameManager._Player.PlayerId);
        hashTable.Add("mailNumber", (short)nList.Count);
        for (int i = 0; i < nList.Count; i++)
        {
            hashTable.Add("mailId" + i, nList[i]);
        }

        HttpClient.getInstance().post(hashTable, (short)MessageId.CMsgMailRead);
    }

    public static void RcvReadMail(Notification notify)
    {
        if (boolByNotify(notify))
        {
            GameManager._Player.GetMail.RefreshNum();
        }
    }
    //=======================
    private static bool boolByNotify(Notification notify)
    {
        ByteMessage msg = notify.GetBm();
        byte bt = msg.readByte();
        bool b = (bt == 1);
        return b;
    }

    //邮件列表项消息体解析
    private static MailFriendApplyInfo readMailFriendApplyData(ByteMessage bm)
    {
        MailFriendApplyInfo info = new MailFriendApplyInfo();
        info.MailId = bm.readString();
        info.MailType = MailListType.Apply;
        info.UserId = bm.readString();
        info.UserName = bm.readString();
        info.UserIcon = bm.readString();
        info.VipId = bm.readInt();
        info.blueVipInfo.Unpack(bm);
        info.TableCode = bm.readInt();
        info.SendTime = bm.readLong();
        return info;
    }

    private static MailFriendGiftInfo readMailFriendGiftData(ByteMessage bm)
    {
        MailFriendGiftInfo info = new MailFriendGiftInfo();
        info.MailId = bm.readString();
        info.MailType = MailListType.Gift;
        info.UserId = bm.readString();
        info.UserName = bm.readString();
        info.UserIcon = bm.readString();
        info.VipId = bm.readInt();
        info.blueVipInfo.Unpack(bm);
        info.TableCode = bm.readInt();
        info.GiveOrReceive = bm.readByte();
        info.SendTime = bm.readLong();
        return info;
    }

    private static MailSystemInfo readMailSystemData(ByteMessage bm)
    {
        MailSystemInfo info = new MailSystemInfo();
        info.MailId = bm.readString();
        info.MailType = MailListType.System;
        byte sysType = bm.readByte();
        info.Readed = bm.readByte();
        switch (sysType)
        {
            case 1:
                info.SystemMailType = SystemMailType.Notice;
                string noticeTitleId = bm.readString();
                string noticeContentId = bm.readString();
                info.Title = ConfigDataModel.getInstance().GetBpWordById(noticeTitleId);
                info.Content = ConfigDataModel.getInstance().GetBpWordById(noticeContentId);
                info.Param = ReadStringParam(bm);
                info.SendTime = bm.readLong();
                break;

            case 2:
                info.SystemMailType = SystemMailType.Reward;
                string rewardTitleId = bm.readString();
                string rewardContentId = bm.readString();
                info.Title = ConfigDataModel.getInstance().GetBpWordById(rewardTitleId);
                info.Content = ConfigDataModel.getInstance().GetBpWordById(rewardContentId);
                info.Param = ReadStringParam(bm);
                short groupNum = bm.readShort();
                for (int i = 0; i < groupNum; i++)
                {
                    RewardItem item = new RewardItem();
                    byte rewardType = bm.readByte();
                    short itemNum = bm.readShort();
                    for (int j = 0; j < itemNum; j++)
                    {
                        item.rewardType = rewardType;
                        item.rewardId = bm.readInt();
                        item.rewardNum = bm.readInt();
                        info.RewardList.Add(ResourceManager.PackRewardBasePara(item));
                    }
                }
                info.SendTime = bm.readLong();
                break;

            default:
                break;
        }
        return info;
    }

    private static string[] ReadStringParam(ByteMessage bm)
    {
        short pNum = bm.readShort();
        string[] paras = new string[pNum];
        for (int i = 0; i < pNum; i++)
        {
            paras[i] = bm.readString();
        }
        return paras;
    }

    private static MailUnlockInfo readMailUnlockInfo(ByteMessage bm)
    {
        return new MailUnlockInfo()
        {
            MailId = bm.readString(),
            MailType = MailListType.Unlock,
            UserId = bm.readString(),
            UserName = bm.readString(),
            UserIcon = bm.readString(),
            VipId = bm.readInt(),
            TableCode = bm.readInt(),
            LevelId = bm.readInt(),
            IsAsk = (bm.readByte() == 0),
            SendTime = bm.readLong()
        };
    }

    private static List<string> ReadMailOpFew(ByteMessage bm)
    {
        short mNum = bm.readShort();
        List<string> mList = new List<string>();
        for (int i = 0; i < mNum; i++)
        {
            mList.Add(bm.readString());
        }
        return mList;
    }

    //邮件消息体解析
    /// <summary>
    /// 邮件操作返回消息处理
    /// </summary>
    /// <param name="bm"></param>
    /// <returns></returns>
    private static bool ReadMailOp(string mailId, MailOpType type, MailListType listType, ByteMessage bm)
    {
        int rstNum = MessageUtil.PackStatusMessage(bm);

        if ((rstNum == 1) || (rstNum == 2))
        {
            switch (type)
            {
                case MailOpType.Agree:
                case MailOpType.Ignore:

                    GameManager._Player.GetMail.MailHandle(listType, mailId, type == MailOpType.Agree);

                    return true;

                case MailOpType.AllAgree:
                case MailOpType.AllIgnore:
                    if (type == MailOpType.AllAgree)
                    {
                        switch (rstNum)
                        {
                            case 1:
                                GameManager._Player.GetMail.MailAllOk(listType);

                                return true;

                            case 2:
                                List<string> mList = ReadMailOpFew(bm);
                                GameManager._Player.GetMail.MailFewOk(listType, mList);

                                return true;
                        }
                    }
                    else
                    {
                        GameManager._Player.GetMail.MailAllIgnore(listType);

                        return true;
                    }
                    break;
            }
        }

        return false;
    }

    public static void RcvFriendLikeViaNotification(Notification notify)
    {
        ByteMessage msg = notify.GetBm();
        if (boolByByteMessage(msg))
        {
            string fName = msg.readString();
            JalraVio.GalleTec.SendNotification(GameManager._Player.PlayerName, 
                GameManager._Player.PlayerIcon, fName,
                "4", string.Empty, null);
        }
    }

    private static bool boolByByteMessage(ByteMessage bm)
    {
        return (bm.readByte() == 1);
    }
}
