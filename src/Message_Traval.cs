/*
 * Sends travel requests and parses travel replies into the player's TravalModel, then tells the
 * model which step finished through TravalAction or TravalViewAction. Replies are read only when
 * MessageUtil.PackNormalMessage reports a good status, and each reader's field order must match
 * the reply layout.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public static class Message_Traval
{
    /// <summary>
    /// For message 5103, obj must be an object[] of {int travel code, own rabbits, friend rabbits}.
    /// Each list becomes a count key plus numbered keys: two own rabbits and one friend give
    /// selfRabbitNumber=2, selfRabbitCode0, selfRabbitCode1, friendNumber=1 and userId0. Any
    /// exception, such as obj of the wrong shape, is swallowed and nothing is sent.
    /// </summary>
    public static void SendMessageTraval(short messageId, object obj = null)
    {
        try
        {
            Hashtable hashtable = MessageUtil.PackHashMessageBase(messageId);
            object parameters = null;
            switch (messageId)
            {
                case 5103:
                    object[] tArr = obj as object[];
                    int travalType = (int)tArr[0];
                    List<TravalFrdInfo> selfRabbit = tArr[1] as List<TravalFrdInfo>;
                    List<TravalFrdInfo> frdRabbit = tArr[2] as List<TravalFrdInfo>;
                    hashtable.Add("travelCode", travalType);

                    hashtable.Add("selfRabbitNumber", (short)selfRabbit.Count);
                    for (int i = 0; i < selfRabbit.Count; i++)
                    {
                        hashtable.Add("selfRabbitCode" + i, selfRabbit[i].RabbitId);
                    }
                    hashtable.Add("friendNumber", (short)frdRabbit.Count);
                    for (int i = 0; i < frdRabbit.Count; i++)
                    {
                        hashtable.Add("userId" + i, frdRabbit[i].UserId);
                    }
                    break;
            }
            if (parameters == null)
            {
                HttpClient.getInstance().post(hashtable, messageId, null);
            }
            else
            {
                HttpClient.getInstance().post(hashtable, messageId, parameters);
            }
        }
        catch (Exception)
        {
        }
    }

    public static void RcvGetTraval(Notification notify)
    {
        ByteMessage bm = notify.GetBm();
        if (MessageUtil.PackNormalMessage(out bm, notify))
        {
            TravalModel model = GameManager._Player.GetTraval;
            model.PlaceCode = bm.readInt();
            // The city code maps to a word id, which is then looked up for the display name.
            model.PlaceName = ConfigDataModel.getInstance().GetBpWordById(ConfigDataModel.getInstance().GetTravalCityName(model.PlaceCode));
            byte type = bm.readByte();
            model.isTravel = (type == 1);
            type = bm.readByte();
            model.HaveNewPoscard = (type == 1);
            // A travelling reply carries a finish flag, then either the next place (finished) or
            // two longs and a time type (in progress). The first long is milliseconds added to the
            // local clock to give the end time. A reply that is not travelling carries a
            // completion fraction instead.
            if (model.isTravel)
            {
                type = bm.readByte();
                model.Info.IsFinish = (type == 1);
                if (model.Info.IsFinish)
                {
                    model.Info.NextTravalPlace = bm.readInt();
                }
                else
                {
                    long time = bm.readLong();
                    long sev = bm.readLong();
                    model.Info.EndTime = DateTime.Now.AddMilliseconds(time);
                    GameManager._Player.TravelLeftTime = model.Info.EndTime;
                    model.Info.TimeType = (TravalTimeType)bm.readInt();
                }
            }
            else
            {
                model.InitRabbit();
                float per = bm.readFloat();
                // The fraction is stored as a percent, so 0.35 becomes 35.
                model.CurFinishPer = per * 100f;
            }

            model.TravalAction(TravalViewActType.GetTraval, null);
        }
    }
    /// <summary>
    /// Replaces the friend list with the reply's entries, sorts them with CompareCmd.DoCompare and
    /// marks friends as loaded.
    /// </summary>
    public static void RcvTravalGetFrdInfos(Notification notify)
    {
        ByteMessage bm = notify.GetBm();
        if (MessageUtil.PackNormalMessage(out bm, notify))
        {
            TravalModel model = GameManager._Player.GetTraval;
            short length = bm.readShort();
            model.FrdRabbitInfos.Clear();
            for (int i = 0; i < length; i++)
            {
                model.FrdRabbitInfos.Add(ReadTravalFrdInfo(bm));
            }
            model.FrdRabbitInfos.Sort(CompareCmd.DoCompare);
            model.FriendInit = true;
            model.TravalAction(TravalViewActType.GetFriend, null);
        }
    }
    /// <summary>
    /// Marks each listed postcard as fully collected (Percent 1). Codes not already in CardInfos
    /// are skipped, and cards that are not listed keep their value.
    /// </summary>
    public static void RcvPostcard(Notification notify)
    {
        ByteMessage bm = notify.GetBm();
        if (MessageUtil.PackNormalMessage(out bm, notify))
        {
            short length = bm.readShort();
            TravalModel model = GameManager._Player.GetTraval;
            for (int i = 0; i < length; i++)
            {
                int code = bm.readInt();
                if (model.CardInfos.ContainsKey(code))
                {
                    model.CardInfos[code].Percent = 1f;
                }
            }
            model.TravalViewAction(TravalViewActType.GetPostcard, null);
        }
    }

    /// <summary>
    /// Nothing is read past the status; a good reply just signals the Begin action.
    /// </summary>
    public static void RcvTravalBegin(Notification notify)
    {
        ByteMessage bm = notify.GetBm();
        if (MessageUtil.PackNormalMessage(out bm, notify))
        {
            TravalModel model = GameManager._Player.GetTraval;
            model.TravalAction(TravalViewActType.Begin, null);
        }
    }


    /// <summary>
    /// Field order must match the friend record in the reply. The rabbit state byte sets both State
    /// and CurState.
    /// </summary>
    static TravalFrdInfo ReadTravalFrdInfo(ByteMessage bm)
    {
        TravalFrdInfo model = new TravalFrdInfo();
        model.UserId = bm.readString();
        model.UserName = bm.readString();
        model.UserIcon = bm.readString();
        model.VipId = bm.readInt();
        model.RabbitId = bm.readInt();
        model.RabbitLv = bm.readInt();
        model.RabbitAvCode = bm.readInt();
        model.Quality = bm.readInt();
        TravalRabbitType type = (TravalRabbitType)bm.readByte();
        model.State = type;
        model.CurState = type;
        return model;
    }
}
