/*
 * Controls the cake match board. On each render it hides the popups, starts a countdown that
 * updates once per second, selects the tab for the match type, builds the ranking grid and group
 * texts from CakeReadyManager, and then shows a pending rank-up popup. Tab clicks ask Message_Cake
 * to check the chosen match type, and the go button opens the endless screen. The countdown runs
 * from render until close.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CakeView : UIScriptBase {
    public LoopItemsGrid RankGrid;
    public UIToggleSelect[] tabs;
    public SingleUIResponse ruleBtn;
    public Text historyBestScore;
    public Text boardTitle;
    public Image boardTitleBg;
    public Text boardContent;
    public Text boardDescription;
    public SingleUIResponse goBtn;
    public Text timeLeft;
    public CakeRuleView ruleView;
    public CakeInvitationView invitationView;
    public CakeRankUpView rankUpView;
    Coroutine timeCoroutine;

    protected override void Awake() {
        goBtn.AddEvent(delegate {
            LuaCavManager.PushCavNode(UIRootType.Endless);
        });

        tabs[0].AddPointClickEvent(() => Message_Cake.CheckCanSend(RaceMatchType.League));
        tabs[1].AddPointClickEvent(() => Message_Cake.CheckCanSend(RaceMatchType.Friend));

        ruleBtn.AddEvent(delegate {
            ruleView.Visible(true);
        });
        base.Awake();
    }

    protected override void ImplentOnRender() {
        GuideEventSender.SendCanvasOpenEvt(UIRootType.CakeReady);
        CloseAllPop();
        StartRefreshTime();
        // A parameter, if passed, must box an int holding the match type; without one the
        // manager's type is used.
        object para = GetPara();
        if (para != null) {
            RaceMatchType matchType = (RaceMatchType)(int)para;
            ToggleTab(matchType);
        } else {
            ToggleTab(CakeReadyManager.getInstance().GetMatchType);
        }
        Init();
        // Dequeuing means the rank-up popup shows once for each stored entry.
        if (CakeReadyManager.getInstance().haveExceedInfo) {
			rankUpView.ShowRankUp(CakeReadyManager.getInstance().GetExceedInfo());
        }
        base.ImplentOnRender();
    }

    protected override void CloseOnRender() {
        StopRefreshTime();
        base.CloseOnRender();
    }

    protected override void OnUpdata() {
        // Keeps the selected tab in step with the manager's type after an update.
        ToggleTab(CakeReadyManager.getInstance().GetMatchType);
        base.OnUpdata();
    }

    public void ToggleTab(RaceMatchType matchType) {
        if (matchType == RaceMatchType.None) {
            Debug.Log("CakeMatchType error!");
            return;
        }
        // Tabs start at zero and the enum value is shifted by one, so value 1 selects tabs[0].
        tabs.choseOne((int)matchType - 1, false);
    }

    void Init() {
        RankGrid.Create(CakeReadyManager.getInstance().GetListCount());
        historyBestScore.text = CakeReadyManager.getInstance().MyRankInfo.historyBestScore.ToString();
        // The title background prefab name ends with the group's round number.
        uGUIPlayTool.LoadTextruePrefab("Main_title_smll" + CakeReadyManager.getInstance().GetGroupRound(), boardTitleBg, true);
        boardTitle.text = CakeReadyManager.getInstance().GetGroupTitleStr();
        boardContent.text = CakeReadyManager.getInstance().GetGroupContent();
        boardDescription.text = CakeReadyManager.getInstance().GetGroupDescription();
    }

    void CloseAllPop() {
        ruleView.Visible(false);
        invitationView.Visible(false);
		rankUpView.Visible (false);
    }

    void StartRefreshTime() {
        // Stopping first keeps a single countdown running if render happens twice.
        StopRefreshTime();
        timeCoroutine = StartCoroutine(IeRefreshTime());
    }

    void StopRefreshTime() {
        if (timeCoroutine != null) {
            StopCoroutine(timeCoroutine);
        }
    }

    IEnumerator IeRefreshTime() {
        while (true) {
            string timeStr = CakeReadyManager.getInstance().GetTimeLeftString();
            // An empty time string blanks the label instead of being formatted.
            timeLeft.text = string.IsNullOrEmpty(timeStr) ? string.Empty : string.Format(ExtensionFunction.GetLanguage("trophy_title_24"), timeStr);
            yield return new WaitForSeconds(1);
        }
    }

    private void CheckPop() {
        // Shows at most one queued alert per call, in arrival order.
        if (CakeReadyManager.getInstance().haveCakeAlert) {
            CakeAlertInfo info = CakeReadyManager.getInstance().GetCakeAlertInfo();
            invitationView.ShowInvitation(info);
        }
    }
}
