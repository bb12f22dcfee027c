/*
 * A result-screen module whose buttons send the player to upgrade screens or close the current
 * result window. Initialize stores the script on every call but registers the click handlers only
 * once, guarded by mInit. The level and core handlers check that a system id is unlocked, queue a
 * WinLink plan naming the target window and the racing rabbit, then switch to the homeland scene.
 * OnEquipDevelop and OnPlayAgain follow the same pattern with other targets.
 */
using UnityEngine.EventSystems;

public class UIRaceResult_Stronger : UIScriptModule
{
    public SingleUIResponse levelBtn;

    public SingleUIResponse coreBtn;

    public SingleUIResponse backBtn;

    private UIScriptBase script;

    /// <summary>
    /// This empty override replaces the base OnEnable, so the base implementation isn't called.
    /// </summary>
    protected override void OnEnable()
    {
    }

    protected override void Initialize(UIScriptBase script)
    {
        // script is refreshed on every call, so OnHomeClick acts on the latest caller even when
        // the handlers are already registered.
        this.script = script;
        if (mInit)
        {
            return;
        }
        mInit = true;
        levelBtn.AddEvent(OnLevelDevelop, EventTriggerType.PointerClick);
        coreBtn.AddEvent(OnCoreUpClick, EventTriggerType.PointerClick);
        backBtn.AddEvent(OnHomeClick, EventTriggerType.PointerClick);
    }

    public override void OnImplent(UIScriptBase script)
    {
        base.OnImplent(script);
    }

    private void OnLevelDevelop()
    {
        int id = 1;
        if (SystemInfoManager.Instance.IsSystemUnlockWithDescTips1(id))
        {
            DalsarexEventController.AddPlan(GuideType.WinLink, new LinkWndPara(UIRootType.Rabbit, GameManager._Player.GetOnRaceRabbitId()));
            GameManager.ChangeScene(GameStateType.Game_Homeland);
        }
    }

    private void OnEquipDevelop()
    {
        int id = 5;
        if (SystemInfoManager.Instance.IsSystemUnlockWithDescTips1(id))
        {
            DalsarexEventController.AddPlan(GuideType.WinLink, new LinkWndPara(UIRootType.Equip, GameManager._Player.GetOnRaceRabbitId()));
            GameManager.ChangeScene(GameStateType.Game_Homeland);
        }
    }

    private void OnPlayAgain()
    {
        // Endless and any race type not listed keep HomelandWin; PVE, PVP and Ladder map to their
        // own windows.
        UIRootType uIRootType = UIRootType.HomelandWin;
        switch (RaceManager.getInstance().raceInfo.raceType)
        {
            case RaceType.PVE:
                uIRootType = UIRootType.Level;
                break;
            case RaceType.Endless:
                break;
            case RaceType.PVP:
                uIRootType = UIRootType.Pvp;
                break;
            case RaceType.Ladder:
                uIRootType = UIRootType.Ladder;
                break;
        }
        DalsarexEventController.AddPlan(GuideType.WinLink, new LinkWndPara(uIRootType, GameManager._Player.GetOnRaceRabbitId()));
        GameManager.ChangeScene(GameStateType.Game_Homeland);
    }

    private void OnHomeClick()
    {
        // Only a RaceResultView can report its current window, which is then toggled off.
        if ((bool)script && script is RaceResultView)
        {
            RaceResultView raceResultView = (RaceResultView)script;
            script.OnModuleToggle(raceResultView.GetCurrentWnd(), false);
        }
    }

    private void OnCoreUpClick()
    {
        int id = 8;
        if (SystemInfoManager.Instance.IsSystemUnlockWithDescTips1(id))
        {
            DalsarexEventController.AddPlan(GuideType.WinLink, new LinkWndPara(UIRootType.Core, GameManager._Player.GetOnRaceRabbitId()));
            GameManager.ChangeScene(GameStateType.Game_Homeland);
        }
    }
}
