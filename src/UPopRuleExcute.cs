/*
 * Hosts the rule popup: its close button pops the PopRule node, and each render calls
 * GameHomeland.Ghl.StopCmr before turning module 0 off.
 */
using UnityEngine;
using UnityEngine.Events;

public class UPopRuleExcute : UIScriptBase
{
    public SingleUIResponse closeResponse;

    static UnityAction adx;
    // Use this for initialization
    protected override void Awake()
    {
        closeResponse.AddEvent(() => { LuaCavManager.PopCavNode(UIRootType.PopRule); }, UnityEngine.EventSystems.EventTriggerType.PointerClick);
        base.Awake();
    }

    protected override void ImplentOnRender()
    {
		GameHomeland.Ghl.StopCmr();
        base.ImplentOnRender();
        OnModuleToggle(0, false);
    }

}
