/*
 * Shows the first-recharge offer. Rendering displays the first two reward items as the gold and
 * diamond icons, so at least two are needed. The button closes this window and then opens the
 * store with shopDiamondId.
 */
using UnityEngine;

public class FirstRechargeExcute : UIScriptBase
{
    public uGUICommonIcon gold;
    public uGUICommonIcon diamond;
    public SingleUIResponse goBtn;
    [SerializeField]
    public int shopDiamondId = 3;
    protected override void Awake()
    {
        goBtn.AddEvent(() => {
            // The store push runs in the pop callback, after this window has been popped.
            LuaCavManager.PopCavNode(UIRootType.FirstRecharge, () => {
                LuaCavManager.PushCavNode(UIRootType.Store, shopDiamondId);
            });
        }, UnityEngine.EventSystems.EventTriggerType.PointerClick);
        base.Awake();
    }

    protected override void ImplentOnRender()
    {

        var res = GameManager._Player.GetFirstRechargeItems();
        gold.ShowIcon(res[0]);
        diamond.ShowIcon(res[1]);

        base.ImplentOnRender();
    }
    protected override void CloseOnRender()
    {

        base.CloseOnRender();
    }
}
