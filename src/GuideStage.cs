/*
 * Runs the rookie guide as numbered stages, each a queue of tasks built from config.
 * RookieGuideManager tracks the current and pending stage ids, and LoadNextGuideStage has
 * GuideStage build the queue while skipping parts whose guide event is already complete. Each
 * Excute call drives the front task. Its first run shows it and moves it to Process. When the
 * task's tutorial listener matches its event, the callback written into the tutorial's
 * onEventProcess moves it to WaitForEnd. The next Excute then runs its close action and dequeues
 * it. An empty queue completes the stage, which saves it, hides the guide window and tries to load
 * the next stage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuideStage
{
    /// <summary>
    /// Tasks are kept in play order, and the first node is the task being run.
    /// </summary>
    private LinkedList<GuideTask> mGuideTaskList;
    /// <summary>
    /// True from LoadStagePlan until ClearTask or CompleteStage. GetTop returns null while it is
    /// false.
    /// </summary>
    private bool mInStage;

    public GuideStage()
    {
        mGuideTaskList = new LinkedList<GuideTask>();
    }

    public void ClearTask()
    {
        if(mGuideTaskList.Count > 0)
        {
            mGuideTaskList.Clear();
        }
        mInStage = false;
    }

    public void LoadStagePlan(int stageId)
    {
        if (mGuideTaskList.Count > 0)
        {
            mGuideTaskList.Clear();
        }

        ConfigDataModel configDataModel = ConfigDataModel.getInstance();
        // The stage's guide ids come from config in the order the tasks will be queued.
        List<int> tmpStageGuideList = configDataModel.GetGuideGroupList(stageId);
        List<int> tmpCheckList = new List<int>();

        // The first pass collects the partIndex of every guide whose event is already complete.
        for (int n = 0; n < tmpStageGuideList.Count; n++)
        {
            DataRookieGuide currGuideInfo = configDataModel.GetGuideInfo(tmpStageGuideList[n]);
            DalsarexEvent evt = currGuideInfo.GetGuideEvent();
            if (GuideEventPacker.IsGuideEventComplete(evt))
            {
                tmpCheckList.Add(currGuideInfo.classifyItem.partIndex);
            }
        }

        for (int i = 0; i < tmpStageGuideList.Count; i++)
        {
            DataRookieGuide currGuideInfo = configDataModel.GetGuideInfo(tmpStageGuideList[i]);
            DalsarexEvent evt = currGuideInfo.GetGuideEvent();
            // The second pass drops every guide that shares a collected part. For example, if
            // guides A and B are both in part 2 and only B's event is complete, both A and B are
            // skipped.
            if (tmpCheckList.Contains(currGuideInfo.classifyItem.partIndex))
            {
                continue;
            }

            AddPlan(currGuideInfo);
        }
        // Set even when no task was added. The first Excute then finds no top task and completes
        // the stage at once.
        mInStage = true;
    }

    private void AddPlan(DataRookieGuide guideInfo)
    {
        GuideShowType tmpShowType = (GuideShowType)guideInfo.guideShowtype;

        GuideTask tmpTask = null;
        switch (tmpShowType)
        {
            case GuideShowType.Dialog:
                DialogTutorial tmpDialogTutorial = new DialogTutorial(guideInfo.GetGuideEvent(), guideInfo.guideDlgId, guideInfo.buttonDelay);
                // Passing onEventProcess by ref lets GuideTask write its status callback into the
                // tutorial's field. A matched event then advances this task.
                tmpTask = new GuideTask(tmpDialogTutorial.OpenDialog, tmpDialogTutorial.Destroy, ref tmpDialogTutorial.onEventProcess);
                break;
            case GuideShowType.ShowArrow:
                ButtonEvtCallTutorial evtTur = new ButtonEvtCallTutorial(guideInfo);
                tmpTask = new GuideTask(() => {
                    // The arrow's show step only schedules work through CallDelayAction with
                    // buttonDelay, OnGuideFrameOpen and FindWidget. The task still moves to
                    // Process on that same Excute.
                    GameManager.getInstance().CallDelayAction(guideInfo.buttonDelay, OnGuideFrameOpen, evtTur.FindWidget);
                }, evtTur.Destroy, ref evtTur.onEventProcess);
                break;
            case GuideShowType.UnlockEffect:
                UnlockEffectTutorial tmpUnlockEffectCallback = new UnlockEffectTutorial(guideInfo.GetGuideEvent());
                tmpTask = new GuideTask(tmpUnlockEffectCallback.ShowEffect, tmpUnlockEffectCallback.Destroy, ref tmpUnlockEffectCallback.onEventProcess);
                break;
            case GuideShowType.ShowReward:
                RewardCallbackTutorial tmpRewardCallback = new RewardCallbackTutorial(guideInfo.GetGuideEvent());
                // Reward tasks have no show action, so they go from Init to Process with nothing
                // shown. Their close step is the tutorial's Destroy.
                tmpTask = new GuideTask(null, tmpRewardCallback.Destroy, ref tmpRewardCallback.onEventProcess);
                break;
        }
        tmpTask.guideId = guideInfo.guideId;
        mGuideTaskList.AddLast(tmpTask);
    }

    private void OnGuideFrameOpen()
    {
        GameManager.GuideWin.ShowGuidFrame();
    }

    public GuideTask GetTop()
    {
        if(!mInStage || mGuideTaskList.Count == 0)
        {
            return null;
        }
        return mGuideTaskList.First.Value;
    }

    public void RemoveCurrent()
    {
        // Removes the front node without any checks. Excute calls it only after the top task has
        // reached WaitForEnd.
        mGuideTaskList.RemoveFirst();
    }

    public bool IsInStage
    {
        get { return mInStage; }
    }

    public void CompleteStage()
    {
        // The flag is cleared first so the IsInStage check in LoadNextGuideStage does not return
        // early. The current stage is then saved, the guide window hidden, and the next stage
        // loaded.
        mInStage = false;
        Message_Guide.SaveGuideStage(RookieGuideManager.Instance.CurrGuideStage);
        GameManager.GuideWin.DisappearGuide();
        RookieGuideManager.Instance.LoadNextGuideStage();
    }
}
public class GuideTask
{
    private GuideTaskStatusType taskStatus;
    private Action onTaskComplete;
    private Action onTaskShow;
    public int guideId;

    public GuideTask(Action funcShow, Action funcClose, ref Action funcChanged)
    {
        onTaskShow = funcShow;
        onTaskComplete = funcClose;
        // Overwrites whatever the caller's callback field held, so the tutorial's onEventProcess
        // now only advances this task.
        funcChanged = OnStatusProcessChange;
        taskStatus = GuideTaskStatusType.Init;
    }

    /// <summary>
    /// This constructor sets no show or close action, so Exucte only moves the task through its
    /// statuses.
    /// </summary>
    public GuideTask(ref Action funcChanged)
    {
        funcChanged = OnStatusProcessChange;
        taskStatus = GuideTaskStatusType.Init;
    }

    public GuideTaskStatusType TaskStatus
    {
        get { return taskStatus; }
    }

    private void OnStatusProcessChange()
    {
        // Only Process moves to WaitForEnd. A callback that arrives in Init, before the task is
        // shown, is ignored.
        if(taskStatus == GuideTaskStatusType.Process)
        {
            taskStatus = GuideTaskStatusType.WaitForEnd;
        }
    }

    public void Exucte(float detlaTime)
    {
    }

    public void Exucte()
    {
        if(taskStatus == GuideTaskStatusType.Init)
        {
            if(onTaskShow != null)
            {
                onTaskShow();
            }
            taskStatus = GuideTaskStatusType.Process;
        }
        else if(taskStatus == GuideTaskStatusType.WaitForEnd)
        {
            // Runs once in practice, because Excute removes the task in the same call after it
            // reaches WaitForEnd.
            if(onTaskComplete != null)
            {
                onTaskComplete();
            }
        }
    }
}

public class RewardCallbackTutorial : ProcessEventLister
{
    public Action onEventProcess;
    public RewardCallbackTutorial(DalsarexEvent evt) : base(evt)
    {
    }

    public override void ProcessEvent(DalsarexEvent evt)
    {
        // Compares the incoming event with originEvt, the event given to the base constructor, and
        // fires only on a match.
        if (this.originEvt.EventEquals(evt))
        {
            if(onEventProcess != null)
            {
                onEventProcess();
            }
        }
    }

    public override void Destroy()
    {
        base.Destroy();
        // After the listener is torn down, the guide frame is shown again.
        GameManager.GuideWin.ShowGuidFrame();
    }
}

public class RookieGuideManager
{

    /// <summary>
    /// A lazy singleton. Clear drops it, so the next Instance builds a new manager with the guide
    /// off and both stage ids at -1.
    /// </summary>
    private static RookieGuideManager instance;
    private bool isInGuideState;
    public bool isInFriendUI;
    public RookieGuideManager()
    {
    }

    public static RookieGuideManager Instance
    {
        get
        {
            if (RookieGuideManager.instance == null)
            {
                RookieGuideManager.instance = new RookieGuideManager();
            }
            return RookieGuideManager.instance;
        }
    }

    public static void Clear()
    {
        RookieGuideManager.instance = null;
    }

    /// <summary>
    /// -1 means no stage, either current or pending.
    /// </summary>
    private int currGuideStage = -1;
    private int nextGuideStage = -1;
    public bool IsInGuideState
    {
        get { return isInGuideState; }
    }

    public void SetGuideState(bool val)
    {
        isInGuideState = val;
    }

    public int CurrGuideStage
    {
        get { return currGuideStage; }
    }

    private GuideStage guideStageScript;


    public void InitGuideStage(int guideStage, bool isStageComplete)
    {
        // Also recorded in Message_Guide.lastPushStage. If the stage is already complete, it
        // becomes current and nothing is left pending, so only a higher stage pushed later will
        // load.
        nextGuideStage = guideStage;
        Message_Guide.lastPushStage = nextGuideStage;
        guideStageScript = new GuideStage();
        if (isStageComplete)
        {
            currGuideStage = nextGuideStage;
            guideStageScript.ClearTask();
            nextGuideStage = -1;
        }
    }

    public int NextGuideStage
    {
        get { return nextGuideStage; }
    }

    public void PushNextGuideStage(int nextStage)
    {
        // Stored before the comparison, so even an old stage overwrites the pending value.
        nextGuideStage = nextStage;
        if (nextGuideStage <= currGuideStage)
        { // attemp to load old stage which has been loaded, do nothing
            return;
        }
        // Loads at once only in the homeland state. Otherwise the stage waits for a later
        // LoadNextGuideStage call.
        if(GameManager.CurrState == GameStateType.Game_Homeland)
        {
            LoadNextGuideStage();
        }
    }

    private void AlterGuideStage()
    {
        // A positive TestGuideStage restarts the guide from that stage, with the current stage
        // reset and a fresh GuideStage. The test value is then cleared to -1 so this runs once.
        if (MainMenuCtrl.TestGuideStage > 0)
        {

            nextGuideStage = MainMenuCtrl.TestGuideStage;
            currGuideStage = -1;
            isInGuideState = true;
            guideStageScript = new GuideStage();
            MainMenuCtrl.TestGuideStage = -1;
            if(MainMenuCtrl.ManualUnlockId != null)
            {
                for (int i = 0; i < MainMenuCtrl.ManualUnlockId.Length; i++)
                {
                    SystemInfoManager.Instance.AddToSystemEffectStatus(MainMenuCtrl.ManualUnlockId[i], false);
                }
            }
        }
    }

    public bool IsRookieGuideShow()
    {
        bool result = isInGuideState && guideStageScript != null && guideStageScript.IsInStage;
        return result;
    }


    public void LoadNextGuideStage()
    {
        if (!isInFriendUI)
        {
            // The pending stage is left as it is, so stages 6 and 7 can still load on a later call
            // made while isInFriendUI is true.
            if (nextGuideStage == 6 || nextGuideStage == 7)
            {
                JalraVio.GalleTec.DebugLog("!!!skip LoadNextGuideStage");  // 防止出现有引导时没有客服按钮挡着菜单
                return;
            }
        }
        if(!isInGuideState)
        {
            return;
        }
        // A stage that is running is never replaced. The new stage waits until CompleteStage calls
        // back here.
        if (guideStageScript.IsInStage)
        {
            return;
        }

        // With the current stage at 12, the guide ends here. The state goes off and the script is
        // dropped, so later calls return at the isInGuideState check.
        if (currGuideStage + 1 == 13)
        {
            isInGuideState = false;
            guideStageScript = null;
            return;
        }
        // Also catches a pending value of -1 left after an earlier load.
        if (currGuideStage >= nextGuideStage)
        { // attemp to load old stage which has been loaded, do nothing
            return;
        }

        currGuideStage = nextGuideStage;
        nextGuideStage = -1;
        guideStageScript.LoadStagePlan(currGuideStage);
    }

    public void ClearCurrGuide()
    {
        if(guideStageScript != null)
        {
            guideStageScript.ClearTask();
            currGuideStage = -1;
        }
    }

    /// <summary>
    /// Meant to be called repeatedly. It dereferences guideStageScript, so the script must exist
    /// whenever isInGuideState is true.
    /// </summary>
    public void Excute()
    {
        if (!isInGuideState)
        {
            return;
        }
        if (!guideStageScript.IsInStage)
        {
            return;
        }

        GuideTask top = guideStageScript.GetTop();
        if (top == null)
        {
            // No top task means every task is done, so the stage is completed and the next one is
            // requested.
            guideStageScript.CompleteStage();
            return;
        }
        top.Exucte();
        if (top.TaskStatus == GuideTaskStatusType.WaitForEnd)
        {
            guideStageScript.RemoveCurrent();
        }
    }

    public void Excute(float deltaTime)
    {

    }
}

public class UnlockEffectTutorial : ProcessEventLister
{
    public Action onEventProcess;
    private int systemUnlockId;
    public UnlockEffectTutorial(DalsarexEvent evt):base(evt)
    {
        // The event's args must be SystemUnlockArgs, or this cast throws InvalidCastException.
        SystemUnlockArgs args = (SystemUnlockArgs)evt.args;
        this.systemUnlockId = args.systemId;
    }

    public void ShowEffect()
    {
        
        // The stored id is read as a SystemOpenEventType. This cast only picks which Lua command
        // to send, and the raw id is what gets sent.
        SystemOpenEventType _type=(SystemOpenEventType)this.systemUnlockId;
        
        if(_type==SystemOpenEventType.Pvp||_type==SystemOpenEventType.Ladder||_type==SystemOpenEventType.Endless)
        {//天梯，无尽，pvp解锁场景
            LuaCmdSender.SendLuaCommander(LuaCmdType.TriggerModelUnlockEffect, systemUnlockId);
        }
        else{//功能解锁场景
            LuaCmdSender.SendLuaCommander(LuaCmdType.TriggerFunctionUnlockEffect, systemUnlockId);
        }
    }

    public override void Destroy()
    {
        base.Destroy();
    }

    public override void ProcessEvent(DalsarexEvent evt)
    {
        if (this.originEvt.EventEquals(evt))
        {
            SystemUnlockArgs args = (SystemUnlockArgs)evt.args;
            // The open state is pushed to the server first, then the task is advanced, and only
            // then is the system added to the local open status.
            NewStatusManager.Instance.PushSystemOpenToSrv(args.systemId);
            if (onEventProcess != null)
            {
                onEventProcess();
            }

            
            SystemInfoManager.Instance.AddToSystemOpenStatus(args.systemId);
        }
    }
}
