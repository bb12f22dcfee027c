/*
 * VIP ship purchase panel. Awake takes the player's VipModel, registers ViewAction as its
 * callback, gives each toggle one config tier, and selects a tab. Choosing a tab fills the text,
 * shows that ship's image and rebinds the buy button. A purchase sends a VIP1010 message. The
 * model's later events drive refreshUI and the purchase animation. Each render resets the tab to
 * the owned tier, or to the first tier if the player has none.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class VipShipView : UIScriptBase
{
    public GameObject MainUI;
    public Text CountDown;
    public Text Content;
    public Text Cost;
    public Text Tip;
    public Button BuyBtn;

    public SingleUIResponse BlackBG;
    public Transform BuyOkBlackBG;
    public RectTransform ShipEFXParent;

    public List<UIToggleChange> Toggles = new List<UIToggleChange>();
    public List<GameObject> ShipEFXList = new List<GameObject>();

    public WidgetEffectDesire BtnAni = new WidgetEffectDesire();

    private VipModel model;
    private Dictionary<int, GameObject> reuseShipImgDict = new Dictionary<int, GameObject>();

    public enum VipViewActType
    {
        BuyOk,
        VipUp,
        VipEnd,
        FirstBuy
    }
    private DataVip curDataVip = new DataVip();
    #region 语言包
    /// <summary>
    /// Format string whose {0} is filled with VipLeftDays in refreshUI.
    /// </summary>
    string languageStr1 = "（剩余时间：{0}天）";    
    string languageStr3 = "购买成功!";
    string languageStr4 = "已拥有更高级飞船，无法购买";
    #endregion

    DataVip testDataVip;
    DataVip firstDataVip
    {
        get
        {
            return ConfigDataModel.getInstance().GetVipDatas()[0];
        }
    }

    protected override void ImplentOnRender()
    {
        ShipEFXParent.localPosition = Vector3.zero;
        MainUI.SetActive(true);
        BtnAni.SetToEffect(0.6f);
        ShipEFXParent.Visible(true);
        RestTab();
        base.ImplentOnRender();
    }
    protected override void CloseOnRender()
    {
        ShipEFXParent.Visible(false);
        base.CloseOnRender();
    }
    /// <summary>
    /// Every toggle is switched off first so only one ends up on. Ship ids are 1-based and toggle i
    /// holds config tier i, so VipShipId 2 selects Toggles[1].
    /// </summary>
    void RestTab()
    {
        foreach (var item in Toggles)
        {
            item.SelfTog.isOn = false;
        }
        if (model.IsVip)
        {
            SelectPanel(model.MyVipInfo);
            int tmpVipshipId = model.VipShipId - 1;
            Toggles[tmpVipshipId].SelfTog.isOn = true;
        }
        else
        {            
            SelectPanel(firstDataVip);
            Toggles[0].SelfTog.isOn = true;
        }
    }

    void Awake()
    {
        // The model must be set before Init, because RestTab reads it.
        model = GameManager._Player.GetVip;
        model.modelViewAction = ViewAction;
        Init();
        base.Awake();
    }
    void Init()
    {
        InitBtn();
        RestTab();
    }

    void InitBtn()
    {
        BlackBG.AddEvent(delegate
        {
            LuaCavManager.PopCavNode(1);
        }, UnityEngine.EventSystems.EventTriggerType.PointerClick);
        var tmpDatas = ConfigDataModel.getInstance().GetVipDatas();
        for (int i = 0; i < tmpDatas.Count; i++)
        {
            // Config tiers beyond the number of toggles get no tab.
            if (i < Toggles.Count)
            {
                Toggles[i].SetBtnText(tmpDatas[i].ShipName);
                Toggles[i].BtnID = i;
                Toggles[i].SetAction((int id, bool b) =>
                {
                    // Only reacts when a toggle turns on, so the previous tab switching off does
                    // not reselect.
                    if (b)
                    {
                        var tmpData = ConfigDataModel.getInstance().GetVipDatas()[id];
                        SelectPanel(tmpData);
                    }
                });
            }
        }
    }
    private void SelectPanel(DataVip info)
    {
        curDataVip = info;
        RefreshPanel(curDataVip);
        // Clears the previous tab's handler so a click buys only the tier now shown.
        BuyBtn.onClick.RemoveAllListeners();
        BuyBtn.onClick.AddListener(delegate
        {
            if (model.IsVip && model.VipShipId > info.ShipId)
            {
                GameManager.DynamicWin.ShowTips(languageStr4);
                return;
            }
            if (ResourceManager.HaveEnoughRes(ResType.Diamond, info.Cost))
            {
                // isUp is true only when an existing VIP buys a higher tier; buying the tier
                // already owned sends isUp false.
                bool isUp = info.ShipId > model.VipShipId && model.IsVip;
                Message_Vip.SendMessageVip(MessageConstant.VIP1010, curDataVip.ShipId, info.Cost, isUp);
            }
        });
    }

    private void RefreshPanel(DataVip info)
    {
        InitText(info);
        ShowShip(info.ShipId);
    }

    private void InitText(DataVip info)
    {
        string tmp = model.getColorContent(info.ColorKey, info).ReplaceNewLine();
        Content.text = tmp;
        Cost.text = info.Cost.ToString();
        Tip.text = "(Tip:" + GetLangConstant(info.Tip) + ")";
        refreshUI();
    }

    private void refreshUI()
    {
        // The countdown shows only while the tab for the owned tier is open.
        CountDown.gameObject.SetActive(model.IsVip && model.VipShipId == curDataVip.ShipId);
        CountDown.text = string.Format(languageStr1, model.VipLeftDays);
    }

    void ShowShip(int id)
    {
        foreach (var item in ShipEFXList)
        {
            // Activates only the effect object named "image_feichuan" followed by the ship id; all
            // others are hidden.
            item.SetActive(item.name == "image_feichuan" + id);
        }
    }

    /// <summary>
    /// Slides the ship effect to x = -230 over 2 s behind a blackout. After 3 s waitSecClose
    /// restores it and, if needPop, closes the panel.
    /// </summary>
    void ShowBuyEFX(int id, bool needPop)
    {
        StartCoroutine(waitSecClose(needPop));
        ShowShip(id);
        BuyOkBlackBG.gameObject.SetActive(true);
        ShipEFXParent.DOLocalMoveX(-230, 2);
    }

    IEnumerator waitSecClose(bool needPop)
    {
        yield return new WaitForSeconds(3);
        BuyOkBlackBG.gameObject.SetActive(false);
        ShipEFXParent.localPosition = Vector3.zero;
        if (needPop)
        {
            LuaCavManager.PopCavNode(1);
        }
    }
    /// <summary>
    /// Events that arrive while the view is not rendered are dropped.
    /// </summary>
    void ViewAction(VipViewActType type, params object[] objs)
    {
        if (!RenderView)
        {
            return;
        }
        switch (type)
        {
            case VipViewActType.VipUp:
                // objs[1] must hold an int error code, or this cast throws.
                int errorCode = (int)objs[1];
                GameManager.DynamicWin.ShowServerModule(new MessageServerError(() =>
                {
                    refreshUI();
                    ShowBuyEFX(model.VipShipId, true);
                    MainUI.SetActive(false);
                }, "tip_repeat_buy", errorCode));
                break;
            case VipViewActType.BuyOk:
                refreshUI();
                ShowBuyEFX(model.VipShipId, false);
                break;
            case VipViewActType.VipEnd:
                refreshUI();
                break;
            // On a first purchase the main UI is hidden and the panel pops itself after the
            // 3-second effect; BuyOk leaves the panel open.
            case VipViewActType.FirstBuy:
                refreshUI();
                ShowBuyEFX(model.VipShipId, true);
                MainUI.SetActive(false);
                break;
            default:
                break;
        }
    }

}
