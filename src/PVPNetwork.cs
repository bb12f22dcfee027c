/*
 * Runs the local player's side of PVP race sync and applies other racers' sync messages. Start
 * picks a sampling rate from the FPS setting and, only in PVP races, creates the state buffer and
 * subscribes to action and update notifications. After StartSyncUpdate, LateUpdate samples your
 * player into the shared _actionInfo buffer, and every frameGap frames DoSyncUpdate sends the
 * buffer through BpUdpClient and clears it. One-off actions go out at once through SocketClient.
 * Incoming messages skip your own playerId and are dispatched by playerId to playerAINetworkDict.
 */
using System.Collections;
using UnityEngine;

public class PVPNetwork : MonoBehaviour
{

    private static PVPNetwork instance;
    

    public int packIndex = 0;

    /// <summary>
    /// Frames between two update packets. Both branches in Start give the same samples per packet:
    /// with G = PVP_FRAME_GAP, at 60 FPS a packet goes every 2G frames with a sample every 2nd
    /// frame; at 30 FPS it goes every G frames with a sample every frame. Either way that is G
    /// samples over G/30 seconds.
    /// </summary>
    public int frameGap = 0;
    private bool _isEveryFrame = false;
    
    private bool _isStartSync = false; //when op, sync every frame

    /// <summary>
    /// Buffer of sampled player states for the next update packet, filled in LateUpdate and emptied
    /// after each send.
    /// </summary>
    private PlayerActionInfo _actionInfo;

    public static PVPNetwork getInstance()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;
    }

	void Start ()
    {
        
        if (GameManager.graphicSetting.FPS == 60) //mobile use 30, it's 2 frame gap
        {
            frameGap = DalsarexConstant.PVP_FRAME_GAP * 2;
            _isEveryFrame = false;
        }
        else
        {
            frameGap = DalsarexConstant.PVP_FRAME_GAP;
            _isEveryFrame = true;
        }

        RaceInfo raceInfo = RaceManager.getInstance().raceInfo;
        // Outside PVP the object is deactivated before the buffer is created or observers are
        // added, so none of the sync paths run.
        if (raceInfo.raceType != RaceType.PVP) 
        {
            gameObject.SetActive(false);
            return;
        }

        _actionInfo = new PlayerActionInfo();
        NotificationDelegateCenter.getInstance().AddObserver(CmdMessage.getCmd(CmdConstant.PVP_SYNC_ACT), OnPvpSyncAct);
        NotificationDelegateCenter.getInstance().AddObserver(CmdMessage.getCmd(CmdConstant.PVP_SYNC_UPDATE), OnPvpSyncUpdate);
    }

    void OnDestroy()
    {
        if (Singleton.IsCreatedInstance("NotificationDelegateCenter"))
        {
            NotificationDelegateCenter.getInstance().RemoveObserver(CmdMessage.getCmd(CmdConstant.PVP_SYNC_ACT), OnPvpSyncAct);
            NotificationDelegateCenter.getInstance().RemoveObserver(CmdMessage.getCmd(CmdConstant.PVP_SYNC_UPDATE), OnPvpSyncUpdate);
        }

        SocketClient.GetInstance().Close();
        BpUdpClient.GetInstance().Close();
    }

    void FixedUpdate()
    {
        // Advances the client's copy of server time by each physics step; DoServerTime requests a
        // server-time message every 30 seconds.
        SocketClient.GetInstance().serverTime += Time.fixedDeltaTime;
    }
	
	void LateUpdate ()
    {
        if (_isStartSync)
        {
            if (_isEveryFrame)
            {
                _actionInfo.AddPlayerState(RaceScene.getInstance().GetYourPlayerController());
            }
            else
            {
                if (Time.frameCount % 2 == 0) //every 2nd frame
                {
                    _actionInfo.AddPlayerState(RaceScene.getInstance().GetYourPlayerController());
                }
            }

            // frameGap is even at 60 FPS, so send frames are also sampling frames and the last
            // sample is buffered before it goes out.
            if (Time.frameCount % frameGap == 0)
            {
                DoSyncUpdate();
            }
            
        }
        

    }

    /// <summary>
    /// Must run before LateUpdate sends anything; Start must already have set frameGap and created
    /// _actionInfo.
    /// </summary>
    public void StartSyncUpdate()
    {
        InvokeRepeating("DoServerTime", 0.0f, 30.0f); //sync client/server time every 30 sec

        _isStartSync = true;
    }

    public void StopSyncUpdate()
    {
        // Sync keeps going for 10 more seconds before it stops.
        StartCoroutine(DoStopSyncUpdate());
    }

    private IEnumerator DoStopSyncUpdate()
    {
        yield return new WaitForSeconds(10.0f); //wait and display your location to other side

        _isStartSync = false;
    }

    public void DoServerTime()
    {
        ByteMessage bm = new ByteMessage(CmdConstant.PVP_SERVER_TIME);

        SocketClient.GetInstance().SendMessage(bm);
    }

    public void DoSyncAction(PlayerActType syncAction)
    {
        DoSyncAction(syncAction, QTEResult.None);
    }

    public void DoSyncAction(PlayerActType syncAction, QTEResult result)
    {
        DoSyncAction(syncAction, result, string.Empty);
    }

    public void DoSyncAction(PlayerActType syncAction, string genId)
    {
        DoSyncAction(syncAction, QTEResult.None, genId);
    }

    /// <summary>
    /// The shorter overloads land here with QTEResult.None and an empty genId. Actions go out at
    /// once through SocketClient with your player's current state, not through the UDP buffer.
    /// </summary>
    public void DoSyncAction(PlayerActType syncAction, QTEResult result, string genId)
    {
        PlayerController pc = RaceScene.getInstance().GetYourPlayerController();
        ByteMessage bm = PlayerActionInfo.MakeActBm(CmdConstant.PVP_SYNC_ACT, pc, syncAction, result, genId);
        
        SocketClient.GetInstance().SendMessage(bm);
    }

    public void OnPvpSyncAct(Notification notify)
    {
        ByteMessage bm = notify.GetBm();
        PlayerActionInfo actionInfo = new PlayerActionInfo();
        actionInfo.InitWithActBm(bm);

        //不用理会自己发送的消息，自己的状态等于同步的状态（没有预期的也属正常，因为是位置状态同步，不是事件）
        if (RaceManager.getInstance().yourRacePlayerInfo.playerId == actionInfo.playerId)
        {
            return; //my message
        }

        PlayerAINetwork ai = RaceScene.getInstance().playerAINetworkDict[actionInfo.playerId];
        if (ai != null)
        {
            ai.DoPVPAct(actionInfo); //handle action 
        }
        else
        {
            Debug.Log("unknown playerAINetwork " + actionInfo.playerId);
        }
    }

    /// <summary>
    /// Builds one packet from every state buffered since the last send, records the send time for
    /// the echo timing in OnPvpSyncUpdate, then clears the buffer so the next packet holds only new
    /// samples.
    /// </summary>
    public void DoSyncUpdate()
    {
        PlayerController pc = RaceScene.getInstance().GetYourPlayerController();
        ByteMessage bm = _actionInfo.MakeUpdateBm(CmdConstant.PVP_SYNC_UPDATE, pc, PlayerActType.PVPUpdate, QTEResult.None, string.Empty);

        BpUdpClient.GetInstance().SendMessage(bm);
        BpUdpClient.GetInstance().lastSendTime = BpUtil.CurrentTimeMilli();


        _actionInfo.ClearPlayerState();
    }

    public void OnPvpSyncUpdate(Notification notify)
    {
        ByteMessage bm = notify.GetBm();
        PlayerActionInfo actionInfo = new PlayerActionInfo();
        // Messages that fail to decode are dropped before any lookup.
        bool success = actionInfo.InitWithUpdateBm(bm);

        if (!success)
        {
            return;
        }

        //不用理会自己发送的消息，自己的状态等于同步的状态（没有预期的也属正常，因为是位置状态同步，不是事件）
        if (RaceManager.getInstance().yourRacePlayerInfo.playerId == actionInfo.playerId)
        {
            Debug.Log("yourself act, skip it, act=" + (PlayerActType)actionInfo.actType);
            // Your own echoed packet measures round-trip time in milliseconds: sent at 1000 and
            // echoed back at 1080 gives 80.
            BpUdpClient.GetInstance().diffSendRecieve = (int)(BpUtil.CurrentTimeMilli() - BpUdpClient.GetInstance().lastSendTime);
            return; //my message
        }

        Debug.Log("act=" + (PlayerActType)actionInfo.actType);

        PlayerAINetwork ai = RaceScene.getInstance().playerAINetworkDict[actionInfo.playerId];
        if (ai != null)
        {
            ai.DoPVPUpdate(actionInfo); //handle act
        }
        else
        {
            Debug.Log("unknown playerAINetwork " + actionInfo.playerId);
        }
    }
}
