/*
 * Main-thread consumer for the TCP client. While dispatching is on, each Update checks the
 * connection and then drains every queued message, posting each through NotificationDelegateCenter
 * under the command name mapped from its action id. On disconnect it shows server error 10008 with
 * a callback that returns home during a race or pops the PVP canvas otherwise, and stops
 * dispatching.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

public class SocketDispatcher : MonoBehaviour
{
    public bool isDoing = false;

    public static SocketDispatcher getInstance()
    {
        return Singleton.getInstance("SocketDispatcher") as SocketDispatcher;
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
        if (isDoing==true)
        {
            if (!SocketClient.GetInstance().IsConnected())
            {
                // In the fight state the error appears only if raceInfo exists; with no raceInfo
                // nothing happens and dispatching continues.
                if (GameManager.CurrState == GameStateType.GameFight)
                {
                    RaceInfo varInfo = RaceManager.getInstance().raceInfo;
                    if (varInfo != null)
                    {
                        //如果竞速中，服务器连接需要自己实现，不然直接就切回大厅了
                        MessageServerError varMsgArgs = MessageArgsFactory.CreateSrvErrorArg("10008",DoDisconnectInRace);
                        GameManager.DynamicWin.ShowServerModule(varMsgArgs);
                        // Stopping at once keeps the dialog from being shown again next frame;
                        // messages already queued are still drained below in this frame.
                        StopDispatch();
                    }

                }
                else
                {
                    MessageServerError varMsgArgs = MessageArgsFactory.CreateSrvErrorArg("10008",DoDisconnect);
                    GameManager.DynamicWin.ShowServerModule(varMsgArgs);
                    StopDispatch();
                }
            }

            ByteMessage varMsg = SocketClient.GetInstance().getResponse();
            while (varMsg != null)
            {
                short ActId = varMsg.actId;
                // Listeners receive the message in a Hashtable under the key data.
                Hashtable response = new Hashtable();
                response["data"] = varMsg;
                string cmd = CmdMessage.getCmd(ActId);
                
               // Server time is stored before posting; for example, 1500 read from the message
               // becomes 1.5.
               if (ActId == CmdConstant.PVP_SERVER_TIME)
                {
                    SocketClient.GetInstance().serverTime = varMsg.readLong()/1000d;
                }

               
                // Action ids with no mapped command are dequeued and dropped.
                if (cmd != null)
                {
                    NotificationDelegateCenter.getInstance().PostNotification(cmd, new Notification(this, cmd, response));
                }


                varMsg = SocketClient.GetInstance().getResponse();
            }
        }
    }

    /// <summary>
    /// Closes the shared client so its socket and receive thread end on quit.
    /// </summary>
    void OnApplicationQuit()
    {
        SocketClient.GetInstance().Close();
    }

    public void DoDisconnectInRace()
    {
        GameManager.ChangeScene(GameStateType.Game_Homeland, null);
    }

    public void DoDisconnect()
    {
        LuaCavManager.PopCavNode(UIRootType.Pvp, null);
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
