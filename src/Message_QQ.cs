/*
 * Sends QQ-platform requests as HTTP hash messages: pay, login check and user info, each carrying
 * the QQ open id and open key. The login check and user-info requests are built by hand without a
 * userId and carry the publisher as loginType.
 */
using UnityEngine;
using System.Collections;

public static class Message_QQ
{
    /// <summary>Orders diamond product payId (rmb yuan); the reply is read by Message_Pay.OnQQpayRcv.</summary>
    public static void SendQQPayMessage(string payId, string rmb)
    {
        // Uses the shared base builder, unlike the two requests below that add actId themselves.
        Hashtable head = MessageUtil.PackHashMessageBase(CmdConstant.PayQQ);
        
        head.Add("OPENID", QQBP.getInstance().OpenInfo.openId);
        head.Add("OPENKEY", QQBP.getInstance().OpenInfo.openKey);
        head.Add("payId", payId);
        head.Add("rmb", rmb);
        HttpClient.getInstance().post(head, CmdConstant.PayQQ, null);
    }

    /// <summary>Asks the server to check the open key with QQ (before the game login: no userId).</summary>
    public static void SendQQIsLoginMessage(QQBP.QQClientEnterInfo openInfo, bool isShowLoading)
    {
        Hashtable head = new Hashtable();
        head.Add("actId", CmdConstant.QQ_IS_LOGIN.ToString());
        // The publisher enum is sent as its int value.
        head.Add("loginType", (int)GameManager.publisher);
        head.Add("OPENID", openInfo.openId);
        head.Add("OPENKEY", openInfo.openKey);
        head.Add("PROCPARA", openInfo.procpara);
        // With isShowLoading false, the request goes through the one-argument post overload,
        // without the command code or parameters.
        if (isShowLoading)
        {
            HttpClient.getInstance().post(head, CmdConstant.QQ_IS_LOGIN, null);
        }
        else
        {
            HttpClient.getInstance().post(head);
        }
    }

    /// <summary>Asks for the player's QQ user info (reply: QQBP.OnUserInfoRcv).</summary>
    public static void SendQQUserInfoMessage(QQBP.QQClientEnterInfo openInfo)
    {
        Hashtable head = new Hashtable();
        head.Add("actId", CmdConstant.QQ_GET_USER_INFO.ToString());
        head.Add("loginType", (int)GameManager.publisher);
        head.Add("OPENID", openInfo.openId);
        head.Add("OPENKEY", openInfo.openKey);
        HttpClient.getInstance().post(head, CmdConstant.QQ_GET_USER_INFO, null);
    }

    public static void OnQQPayRcv(Notification notify)
    {
        ByteMessage bm;
        if (MessageUtil.PackNormalMessage(out bm, notify))
        {
            string key = bm.readString();
        }
    }
}
