/*
 * Syncs main-ship part state. RcvMainShipAni marks the parts already owned and queues animations
 * for newly reported parts. PlayShipAni posts a part id under command 3027, used both as actId and
 * as the post key. RcvPlayShipAni only logs a successful reply.
 */
using UnityEngine;
using System.Collections;

public class Message_MainShip{

    public Message_MainShip()
    {
    }

    public static void RcvMainShipAni(Notification notify)
    {
        ByteMessage rcvMessage = notify.GetBm();
        short count = rcvMessage.readShort();
        for (short i = 0; i < count; i++)
        {
            int id = rcvMessage.readInt();
            MainShipManager.getInstance().SetPartInfo(id, true);
        }
        // In the second list a part is animated only if CheckPartGot is false, so ids marked by
        // the first list are skipped.
        count = rcvMessage.readShort();
        for (short i = 0; i < count; i++)
        {
            int id = rcvMessage.readInt();
            if (!MainShipManager.getInstance().CheckPartGot(id))
            {
                MainShipManager.getInstance().AddAniEvent(id);
                MainShipManager.getInstance().MainShipAniTrigger();

            }
        }
        MainShipManager.getInstance().SetShipId();

    }
    public static void PlayShipAni(int id)
    {
        System.Collections.Hashtable data = new System.Collections.Hashtable();

        data["actId"] = (3027).ToString();
        data.Add("userId", GameManager._Player.PlayerId);
        data.Add("partId",id);
        HttpClient.getInstance().post(data,3027, null);
    }
    public static void RcvPlayShipAni(Notification notify)
    {
        ByteMessage rcvMessage;
        if (MessageUtil.PackNormalMessage(out rcvMessage, notify))
        {
            Debug.Log("Send Play Ani Ok!");
        }

    }
}
