/*
 * Tracks requests sent to the server and drives the loading overlay while replies are outstanding.
 * PushProtoTaskEle queues a request, and Update moves queued requests into the awaiting list,
 * starting a timeout timer when the first one arrives. RecevieProtoToStack removes the matching
 * entry when a reply comes, then stops the timer or retargets it to the next oldest request. If
 * the timer expires, the overlay closes, a timeout error is shown outside fights, and all pending
 * entries are dropped.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using PathologicalGames;

public class TaskProtoMgr : MonoBehaviour
{
    /// <summary>
    /// One tracked request: pushtime is when it was queued, realsettime when Update moved it to the
    /// awaiting list, and totaldetaltime the wait from realsettime until its reply.
    /// </summary>
    [SerializeField]
    public class TaskInfo
    {
        public int protoid;
        public float pushtime;     //请求时间     
        public float realsettime; //真正设置等待时间
        public float totaldetaltime; //等待接受时间
        public int taskid; //任务ID,(对应UNITY主线程的ID)
    }

    /// <summary>
    /// Both lists add at the front and read from the back, so Last is always the oldest entry.
    /// </summary>
    private LinkedList<TaskInfo> mTaskSendList;
    private LinkedList<TaskInfo> mTaskUnRecList;
    private List<TaskInfo> mTaskOrderHstys;
    /// <summary>
    /// A reply to one of these commands closes the loading overlay outright, even if other requests
    /// are still pending.
    /// </summary>
    private List<short> protoIgnoreCmd = new List<short> { CmdConstant.LevelEnter };

    float lerpTimeVar = 0.5f;
    //钟表精灵
    TimeMachine lastUnRecProMch;
    /// <summary>
    /// taskid of the entry the timer is currently tracking, or -1 when none is.
    /// </summary>
    int lastWaitRecTaskId = -1; //任务ID,(对应UNITY主线程的ID)

    /// <summary>
    /// Static counter giving each pushed request a rising taskid; Awake resets it to 0.
    /// </summary>
    static int currentBout;

    static public TaskProtoMgr getInstance()
    {
        return Singleton.getInstance("TaskProtoMgr") as TaskProtoMgr;
    }

    void Awake()
    {
       mTaskSendList = new LinkedList<TaskInfo>();
       mTaskUnRecList = new LinkedList<TaskInfo>();
       // Timer sized by the server timeout and started idle.
       lastUnRecProMch = new TimeMachine(0, GlobalConstant.SERVER_TIMEOUT);
       lastUnRecProMch.ReCalWorkRate(false);
       currentBout = 0;
       lastWaitRecTaskId = -1;
    }

    /// <summary>
    /// Only queues; the overlay and timer start in the next Update on the main thread.
    /// </summary>
    public void PushProtoTaskEle(int protoId)
    {
        TaskInfo mTaskEle = new TaskInfo();
        mTaskEle.protoid = protoId;
        mTaskEle.pushtime = RealTime.time;
        mTaskEle.taskid = currentBout;
        mTaskSendList.AddFirst(mTaskEle);
        currentBout++;
    }


    public void RecevieProtoToStack(int protoId, bool rlt)
    {
        // A reply with nothing pending, such as one arriving after a timeout cleared the list, is
        // ignored.
        if (mTaskUnRecList.Count == 0)
        {
            return;
        }

        LinkedListNode<TaskInfo> varNode;
        TaskInfo varEle = mTaskUnRecList.Last.Value;

        // Common case: the reply matches the oldest pending request.
        if (varEle.protoid == protoId)
        {
            varEle.totaldetaltime = RealTime.time - varEle.realsettime;
            mTaskUnRecList.RemoveLast();
            
            //删除无用的协议
            if (protoIgnoreCmd.Contains((short)protoId))
            {
                lastUnRecProMch.ReCalWorkRate(false);
                lastWaitRecTaskId = -1;    
                GameManager.DynamicWin.CloseLoadingModule();
                return;
            }

             // Example: requests 101 then 102 are pending with the timer on 101's task; the reply
             // to 101 removes it, 102 remains, so the timer restarts on 102's taskid and the
             // overlay stays up.
             if (lastWaitRecTaskId == varEle.taskid)
             {
                 if (mTaskUnRecList.Count == 0)
                 {
                     lastUnRecProMch.ReCalWorkRate(false);
                     lastWaitRecTaskId = -1;
                     GameManager.DynamicWin.CloseLoadingModule();
                 }
                 else
                 {
                     varEle = mTaskUnRecList.Last.Value;
                     lastUnRecProMch.ReCalWorkRate(true);
                     lastWaitRecTaskId = varEle.taskid;
                     GameManager.DynamicWin.DisplayFirstLayer(true);
                 } 
            }           
        }
        else
        {
            // Out-of-order reply: the oldest entry with this protoid is removed and the timer is
            // left alone.
            if (FindRecLastRightValue(out varNode, protoId))
            {
                TaskInfo tmpVar = varNode.Value;
    		    mTaskUnRecList.Remove(tmpVar);
                tmpVar.totaldetaltime = RealTime.time - tmpVar.realsettime;
            }
        }      
    }

    //softlogy ,只能全部遍历
    bool FindRecLastRightValue(out LinkedListNode<TaskInfo> varNode, int protoId)
    {            
        bool found = false;
        varNode = mTaskUnRecList.First;
        LinkedListNode<TaskInfo> tmpnode=varNode;
        // Walks from First to Last keeping the last match, so the result is the match nearest
        // Last, the oldest pending one with this protoid.
        for (; tmpnode != null; tmpnode = tmpnode.Next)
        {
            if (tmpnode.Value.protoid == protoId)
            {
                found = true;
                varNode = tmpnode;
            }
        }
        if (!found)
        {
            varNode = null;
        }
        return found;
    }

    public void ResetUnRcvProtoState(short protoId, System.Action onProtoSend)
    {
    }

    void Update()
    {
        //只有在发送列表里面有发送消息
        while (mTaskSendList.Count>0)
        {
            // Taking from Last keeps send order; if the awaiting list was empty, this request
            // becomes the one the timer and the first overlay layer track.
            TaskInfo varEle = mTaskSendList.Last.Value;
            mTaskSendList.RemoveLast();
            varEle.realsettime = RealTime.time;

            if (mTaskUnRecList.Count == 0)
            {
                lastUnRecProMch.ReCalWorkRate(true);
                GameManager.DynamicWin.DisplayFirstLayer(true);
                lastWaitRecTaskId = varEle.taskid;
            }
            mTaskUnRecList.AddFirst(varEle);
        }

        if (lastUnRecProMch.IsPlay)
        {
            lastUnRecProMch.ManualClick();

            // The second overlay layer is shown once the timer's progress passes lerpTimeVar, 0.5.
            if (lastUnRecProMch.GetProcess().x > lerpTimeVar)
            {
                GameManager.DynamicWin.DisplaySecondLayer(true);
            }
            
            // On timeout all pending requests are forgotten, so late replies hit the early return
            // in RecevieProtoToStack.
            if (lastUnRecProMch.IsTimeArrive)
            {
                GameManager.DynamicWin.CloseLoadingModule();
                // No dialog during a fight; elsewhere the error offers QuitApp and
                // GameManager.CurrEvent is enabled again.
                if (GameManager.CurrState !=  GameStateType.GameFight)
                {
                    MessageServerError varMsgArgs = MessageArgsFactory.CreateSrvErrorArg("tip_timeout_error1",GameManager.QuitApp);                
                    GameManager.DynamicWin.ShowServerModule(varMsgArgs);
                    GameManager.CurrEvent.enabled = true;
                }            
                lastUnRecProMch.Stop();
                mTaskUnRecList.Clear();
                lastWaitRecTaskId = -1;
            }
        }
    }
}
