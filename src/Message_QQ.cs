using UnityEngine;
using System.Collections;

public static class Message_QQ
{
    public static void SendQQPayMessage()
    {
        Hashtable head = MessageUtil.PackHashMessageBase(CmdConstant.PayQQ);
        
        head.Add("OPENID", QQBP.getInstance().OpenInfo.openId);
        head.Add("OPENKEY", QQBP.getInstance().OpenInfo.openKey);
        HttpClient.getInstance().post(head, CmdConstant.PayQQ, null);
    }

    public static void OnQQPayRcv(Notification notify)
    {
        ByteMessage bm;
        if (MessageUtil.PackNormalMessage(out bm, notify))
        {
            // The key is read from the reply but not stored.
            string key = bm.readString();
        }
    }
}
