/*
 * Energy pop-up. Awake localizes its static labels and wires the close and purchase buttons. Each
 * render shows the daily energy text and, when IsEnergyMaximaCollection returns true, the count it
 * outputs as "X" plus the number. A purchase request is sent only if the player has enough
 * diamonds for the current cost.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIPopEnergyExcute : UIScriptBase
{
    /// <summary>
    /// 当次领取文本
    /// </summary>
    public Text daylyRcvTxt;
    /// <summary>
    /// 钻石购买文本
    /// </summary>
    public Text diamondBuyTxt;
    /// <summary>
    /// 购买上限文本
    /// </summary>
    public Text buyAllTxt;

    /// <summary>
    /// 每日补给文本
    /// </summary>
    public Text daylyEnergyInfo;

    /// <summary>
    /// 进度信息文本
    /// </summary>
    public Text remainderEnergy;
    /// <summary>
    /// 每日规则文本
    /// </summary>
    public Text ruleTxt;
    /// <summary>
    /// 关闭按钮
    /// </summary>
    public SingleUIResponse close;
    /// <summary>
    /// 购买按钮
    /// </summary>
    public SingleUIResponse button;
    protected override void Awake()
    {
        //更新语言
        daylyRcvTxt.text = GetLangConstant(LanguageConstantType.tip_core_get_today);
        diamondBuyTxt.text = GetLangConstant(LanguageConstantType.tip_core_energy_buy);
        buyAllTxt.text = GetLangConstant(LanguageConstantType.tip_buy_all);
        ruleTxt.text = GetLangConstant(LanguageConstantType.tip_core_energy_rule);

        //添加响应
        close.AddEvent(() => { LuaCavManager.PopCavNode(UIRootType.PopEnergy); }, UnityEngine.EventSystems.EventTriggerType.PointerClick);
        button.AddEvent(() =>
        {
            OnCoreEnergyPurchase();
        }, UnityEngine.EventSystems.EventTriggerType.PointerClick);
        base.Awake();
    }

    protected override void ImplentOnRender()
    {
        base.ImplentOnRender();
        //更新界面数据
        CoreEnergyInfo coreEnergyData = GameManager._Player.GetEnergyInfo();
        daylyEnergyInfo.text = coreEnergyData.GetDaylyEnergyStr();

        int energyNum = 0;
        // When this returns false, remainderEnergy keeps whatever text it had.
        bool isLerpEnergyMaxima = coreEnergyData.IsEnergyMaximaCollection(out energyNum);
        if (isLerpEnergyMaxima == true)
        {
            remainderEnergy.text = "X" + energyNum.ToString();
        }
    }

    /// <summary>
    /// 添加购买请求
    /// </summary>
    private void OnCoreEnergyPurchase()
    {
        // The cost is read again from the energy info on every click; without enough diamonds the
        // click does nothing here.
        bool haveEnough = ResourceManager.HaveEnoughRes(ResType.Diamond, GameManager._Player.GetEnergyInfo().GetLerpEnergyCost());
        if (haveEnough == true)
        { Message_Core.SendNitroEnergyPurchaseMessage(); }
    }
}
