/*
 * Main-thread consumer for BpUdpClient. While isDoing is set, each Update drains every queued
 * message, stores server time in the client and posts each message that has a mapped command
 * through NotificationDelegateCenter. Unlike the TCP dispatcher it does not check the connection;
 * DoDisconnect returns to the homeland scene, and quitting closes the UDP client.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

public class UdpDispatcher : MonoBehaviour
{
    /// <summary>
    /// Set by StartDispatch and cleared by StopDispatch or OnDestroy.
    /// </summary>
    public bool isDoing = false;

    public static UdpDispatcher getInstance()
    {
        return Singleton.getInstance("UdpDispatcher") as UdpDispatcher;
    }

    void Start()
    {
    }

    void Update()
    {
        //消费循环-- 单线程
        DoDispatch();
    }

    void OnDestroy()
    {
        StopDispatch();
    }

    // 消费循环
    void DoDispatch()
    {
        if (isDoing == true)
        {
            ByteMessage varMsg = BpUdpClient.GetInstance().getResponse();
            while (varMsg != null)
            {
                short ActId = varMsg.actId;
                Hashtable response = new Hashtable();
                response["data"] = varMsg;
                string cmd = CmdMessage.getCmd(ActId);
                // The value read is divided by 1000 before being stored; for example, 2500 becomes
                // 2.5.
                if (ActId == CmdConstant.PVP_SERVER_TIME)
                {
                    BpUdpClient.GetInstance().serverTime = varMsg.readLong() / 1000d;                
                }

                // Action ids with no mapped command are dequeued and dropped.
                if (cmd != null)
                {
                    NotificationDelegateCenter.getInstance().PostNotification(cmd, new Notification(this, cmd, response));
                }
                varMsg = BpUdpClient.GetInstance().getResponse();
            }
        }
    }

    void OnApplicationQuit()
    {
        BpUdpClient.GetInstance().Close();
    }

    public void DoDisconnect()
    {
        GameManager.ChangeScene(GameStateType.Game_Homeland, null);
    }

    public void StartDispatch()
    {
        isDoing = true;
    }

    public void StopDispatch()
    {
        isDoing = false;
    }

}
