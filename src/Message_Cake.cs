/*
 * Sends the race-match (cake) lobby request and parses its reply into CakeReadyManager.
 * SendCakeInit posts the request type and an optional callback as parameters. RcvGetCakeInfo gets
 * them back through ProtoMsgCheckState.GetParas and uses the type to decide whether a second alert
 * block is present in the stream. The reply fills in the match type, the player's own rank, the
 * rank list and queued alerts. It then opens the panel when the player is on the homeland screen
 * and runs the callback.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine.Events;


public class Message_Cake
{
    public Message_Cake()
    {
    }

    public static void CheckCanSend(RaceMatchType type)
    {
        // Sends only when isGetMsg is false and the requested type differs from the match type
        // CakeReadyManager already holds.
        if (!CakeReadyManager.getInstance().isGetMsg && type != CakeReadyManager.getInstance().GetMatchType)
        {
            SendCakeInit(type);
        }
    }

    /// <summary>
    /// 发送请求比赛大厅列表
    /// </summary>
    /// <param name="type">大厅显示类型 只有0和1，0只显示当前阶段大厅，1显示全部</param>
    public static void SendCakeInit(RaceMatchType type,UnityAction act = null)
    {
        Hashtable table = MessageUtil.PackHashMessageBase(CmdConstant.SYS_RACE_MATCH_APPLY);
        table.Add("applyMatchType", (int)type);
        // The object array [type as int, act] is what RcvGetCakeInfo reads back as paras[0] and
        // paras[1].
        HttpClient.getInstance().post(table, CmdConstant.SYS_RACE_MATCH_APPLY, new object[] { (int)type, act});
    }

    public static void RcvGetCakeInfo(Notification notify)
    {
        ByteMessage bm;
        if (MessageUtil.PackNormalMessage(out bm, notify))
        {
            object[] paras = ProtoMsgCheckState.GetParas(CmdConstant.SYS_RACE_MATCH_APPLY) as object[];
            int requestType = (int)paras[0];
            UnityAction act = paras[1] as UnityAction;
            // 进阶赛 ----蛋糕机弹窗
            byte state0 = bm.readByte();
            if (state0.ToBool())
            {
                byte xtype = bm.readByte();
                CakeAlertType type = (CakeAlertType)xtype;
                PackCakeAlert(type, bm);
            }
            //标记比赛类型
            byte matchType = bm.readByte();
            CakeReadyManager.getInstance().SetMatchType(matchType);

            // Match type 2 answered to a request of type 1 shows the trophy_title_55 tip.
            if(matchType == 2 && requestType == 1)
            {
                GameManager.getInstance().ShowUITip(ExtensionFunction.GetLanguage("trophy_title_55"));
            }
            //当前比赛组信息
            CakeMyRankInfo myRank = CakeReadyManager.getInstance().MyRankInfo;
            myRank.matchGroup = bm.readInt();
            long end = bm.readLong();
            // The server sends a raw long end value, which GameManager._Timer.GetEndTime converts
            // into the stored end time.
            CakeReadyManager.getInstance().MatchEndTime = GameManager._Timer.GetEndTime(end);
            myRank.countryCode = bm.readString();
            myRank.rank = bm.readShort();
            myRank.score = bm.readInt();
            myRank.isUp = bm.readByte().ToBool();
            myRank.historyBestScore = bm.readInt();
            
            short length = bm.readShort();
            List<CakeRankInfo> rankList = new List<CakeRankInfo>();
            for (int a = 0; a < length; ++a)
            {
                CakeRankInfo rankInfo = new CakeRankInfo();
                rankInfo.SetInfoByBm(bm);
                // Entries do not carry a group in the stream, so each one takes the player's own
                // matchGroup.
                rankInfo.matchGroup = myRank.matchGroup;
                rankList.Add(rankInfo);
            }
            CakeReadyManager.getInstance().RestInfoList(rankList);

            // 普通赛---兔子碎片弹窗
            if (requestType == 1)
            {
                byte state2 = bm.readByte();
                if (state2.ToBool())
                {
                    byte xtype = bm.readByte();
                    CakeAlertType type = (CakeAlertType)xtype;
                    PackCakeAlert(type, bm);
                }
            }
            if (GameManager.CurrState == GameStateType.Game_Homeland)
            {
                CakeReadyManager.getInstance().OpenCakePanel((RaceMatchType)matchType);
                LuaCavManager.RefreshCurrCanvas();
            }

            act.DoAction();
        }
        // isGetMsg is reset whether or not the message passed PackNormalMessage.
        CakeReadyManager.getInstance().isGetMsg = false;
    }

    private static void PackCakeAlert(CakeAlertType type, ByteMessage bm)
    {
        int amount = 0;
        int rabbitId = 0;
        // Only Award and Gratullation alerts carry an amount and a rabbit id. Other types are
        // queued with both set to 0.
        if (type == CakeAlertType.Award || type == CakeAlertType.Gratullation)
        {
            amount = bm.readInt();
            rabbitId = bm.readInt();
        }
        CakeReadyManager.getInstance().AddCakeAlertInfo(new CakeAlertInfo(type, rabbitId, amount));
    }
}
