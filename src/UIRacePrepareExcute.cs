/*
 * On render, runs the base render, calls OnModuleToggle(0, false), places prepareSlot and aims the
 * camera at what GetOnRaceAv returns.
 */
using UnityEngine;
using DG.Tweening;
using static GameHomeland;

public class UIRacePrepareExcute : UIScriptBase
{
    public Transform prepareSlot;

    protected override void ImplentOnRender()
    {
        base.ImplentOnRender();
        OnModuleToggle(0, false);

        Ghl.SetSlotTrans(prepareSlot, 2.1f);
        Ghl.SetCmrTarget(GameManager._Player.GetOnRaceAv());
    }
}
