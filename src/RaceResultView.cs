/*
 * Root of the race-result screen, choosing which result module to show. ImplentOnRender picks
 * index 0 for a win, 2 for a loss and 5 for any treasure race whatever its outcome, fills that
 * module and makes it visible.
 */
using UnityEngine;

public class RaceResultView : UIScriptBase
{
    private int cavId = 0;

    public GameObject share_Obj;
    public GameObject endlessShare_Obj;

    /// <summary>
    /// Static copies of the share objects, set in Awake, let ShareButtonState be called without a
    /// view reference; Awake must have run first.
    /// </summary>
    public static GameObject Share_Obj;
    public static GameObject EndlessShare_Obj;


    protected override void Awake()
    {
        base.Awake();
        Share_Obj = share_Obj;
        EndlessShare_Obj = endlessShare_Obj;
    }

    protected override void ImplentOnRender()
    {
        RaceInfo raceInfo = RaceManager.getInstance().raceInfo;
        if (raceInfo.isWin)
        {
            cavId = 0;
        }
        else
        {
            cavId = 2;
        }

        if (raceInfo.raceType == RaceType.Treasure)
        {
            cavId = 5;
        }
        scriptModuleGrp[cavId].OnImplent(this);

        ExtensionFunction.Visible(scriptModuleGrp[cavId], true);

        base.ImplentOnRender();
    }

    public int GetCurrentWnd()
    {
        return cavId;
    }


    public void OnRuntimeUpdate(object obj)
    {
        // Runtime updates go only to module 1, and only when it is a RaceResultWinSecendPanel.
        UIScriptModule winPanel = scriptModuleGrp[1];

        if (winPanel is RaceResultWinSecendPanel)
        {
            RaceResultWinSecendPanel scondWin = winPanel as RaceResultWinSecendPanel;

            scondWin.OnRuntimeUpdate(obj);
        }
    }


    public override void OnModuleToggle(int moduleType, bool needOpen = false)
    {
        base.OnModuleToggle(moduleType, needOpen);

        for (int i = 0; i < scriptModuleGrp.Length; i++)
        {
            // Only the module whose index equals moduleType stays visible.
            ExtensionFunction.Visible(scriptModuleGrp[i], i == moduleType);
        }
    }


    protected override void CloseOnRender()
    {
        base.CloseOnRender();
    }


    protected override void OnUpdata()
    {
        base.OnUpdata();
    }

    //控制分享按钮的可点击性
    public static void ShareButtonState(bool isActive)
    {
        Share_Obj.SetActive(isActive);
        EndlessShare_Obj.SetActive(isActive);
    }

}
