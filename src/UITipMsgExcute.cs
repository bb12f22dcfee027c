/*
 * Drives a modal tip dialog whose buttons, texts and price widgets are set up again on each render
 * from a message argument object. Awake binds the close button to one of two pop calls, chosen by
 * the game state at that moment. It also gives the left and middle buttons a default pop handler
 * and fills the localized labels. ImplentOnRender casts the inherited para field to a
 * MessageNoteArgBase and hides the optional widgets. It then switches on wndType, casts to the
 * matching argument subtype, and shows, hides and rebinds the buttons to that message's callbacks.
 * CloseOnRender undoes that per-render rebinding on the left and middle buttons.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;


public class UITipMsgExcute : UIScriptBase
{
    /// <summary>
    /// Close control whose click handler is picked once in Awake by game state; the component is
    /// also disabled at login.
    /// </summary>
    public SingleUIResponse closeBtn1;

    /// <summary>
    /// leftBtn and middle start with a plain pop handler. ImplentOnRender may replace the handlers
    /// of these three buttons through ResetEvent, depending on the message type.
    /// </summary>
    public SingleUIResponse rightBtn;
    public SingleUIResponse middle;
    public SingleUIResponse leftBtn;
    public Image priceIcon;
    public Text priceTxt;
    public Text mainTxt;
    /// <summary>
    /// cmfTxt1 and cclTxt are reset to confirm and cancel on every render before a case may
    /// overwrite them. cmfTxt2 is set only in Awake, and cmfTxt3 only in the two-choice case, when
    /// it is assigned.
    /// </summary>
    public Text cmfTxt1;
    public Text cclTxt;
    public Text cmfTxt2;
    public Text cmfTxt3;
    /// <summary>
    /// Second-choice button. Every use is null-checked, so a prefab may leave it unassigned.
    /// </summary>
    public SingleUIResponse middleBtn;
    /// <summary>
    /// Shown only for StaminaConfirm when hasCPM is set; the button is hidden again at the start of
    /// each render.
    /// </summary>
    public Text cpmTxt;
    public SingleUIResponse cpmBtn;
    /// <summary>
    /// Item reward icon, shown only for ExRewardConfirm and hidden at the start of every render.
    /// </summary>
    public uGUICommonIcon exGiftIcon;

    protected override void Awake()
    {
        // The close handler is chosen by the state at Awake time, and a later state change does
        // not rebind it. A fight or login uses PopCavNodeInRace; every other state pops the
        // TipMessage root.
        if (GameManager.CurrState == GameStateType.GameFight ||
            GameManager.CurrState == GameStateType.Login)
        {
            closeBtn1.AddEvent(() =>
            {
                LuaCavManager.PopCavNodeInRace();
            }, EventTriggerType.PointerClick);
        }
        else
        {
            closeBtn1.AddEvent(() =>
            {
                LuaCavManager.PopCavNode(UIRootType.TipMessage);
            }, EventTriggerType.PointerClick);
        }

        // At login the close button's component is disabled, although its click handler was still
        // registered above.
        if (GameManager.CurrState == GameStateType.Login)
            closeBtn1.enabled = false;
        else
            closeBtn1.enabled = true;
        
        // Default handlers for the left and middle buttons. Message cases may replace them, and
        // CloseOnRender restores these same pops.
        leftBtn.AddEvent(() =>
        {
            LuaCavManager.PopCavNode(1);
        }, EventTriggerType.PointerClick);
        middle.AddEvent(() =>
        {
            LuaCavManager.PopCavNode(1);
        }, EventTriggerType.PointerClick);
        // cmfTxt1 and cclTxt are set here and again on each render, because some cases overwrite
        // them with other words.
        cmfTxt1.text = GetLangConstant(LanguageConstantType.btn_confirm);
        cmfTxt2.text = GetLangConstant(LanguageConstantType.btn_confirm);
        cclTxt.text = GetLangConstant(LanguageConstantType.btn_cancel);
        base.Awake();
    }

    /// <summary>
    /// para must hold a MessageNoteArgBase whose runtime type matches its wndType, because every
    /// case casts with as and uses the result directly.
    /// </summary>
    protected override void ImplentOnRender()
    {
        try
        {
            base.ImplentOnRender();
            MessageNoteArgBase para1 = para as MessageNoteArgBase;
            // Restore the default labels first, since NormalConfirm or the two-choice case may
            // have replaced them on an earlier render.
            cmfTxt1.text = GetLangConstant(LanguageConstantType.btn_confirm);
            cclTxt.text = GetLangConstant(LanguageConstantType.btn_cancel);
            // Optional widgets start hidden; only the cases that need them show them again.
            if (middleBtn != null) uGUIPlayTool.ToggleVisible(middleBtn, false);
            if (cpmBtn != null) uGUIPlayTool.ToggleVisible(cpmBtn, false);
            if (exGiftIcon != null) exGiftIcon.gameObject.SetActive(false);
            // Every case sets the visibility of all three main buttons and both price widgets
            // itself, so layout does not leak from the previous message. A wndType without a case
            // leaves everything as the last render did.
            switch (para1.wndType)
            {
                // Single-button notice: only the middle button is shown, keeping its current
                // handler, which is normally the default pop.
                case MessageWndType.TipNormal:
                    MessageTipNorArg t1 = para1 as MessageTipNorArg;
                    mainTxt.text = GetLangConstant(t1.langId);

                    uGUIPlayTool.ToggleVisible(leftBtn, false);
                    uGUIPlayTool.ToggleVisible(middle, true);
                    uGUIPlayTool.ToggleVisible(rightBtn, false);
                    uGUIPlayTool.ToggleVisible(priceTxt, false);
                    uGUIPlayTool.ToggleVisible(priceIcon, false);
                    mainTxt.alignment = TextAnchor.MiddleCenter;
                    break;
                // Resource-shortage notice: the right button runs onErrorLink, and the left button
                // keeps its current pop handler unless the resource is Diamond.
                case MessageWndType.ResTipLink:
                    MeesageResLinkArg t2 = para1 as MeesageResLinkArg;
                    mainTxt.text = GetLangConstant(t2.langId);

                    uGUIPlayTool.ToggleVisible(leftBtn, true);
                    uGUIPlayTool.ToggleVisible(middle, false);
                    uGUIPlayTool.ToggleVisible(rightBtn, true);
                    uGUIPlayTool.ToggleVisible(priceTxt, false);
                    uGUIPlayTool.ToggleVisible(priceIcon, false);
                    rightBtn.ResetEvent(t2.onErrorLink, EventTriggerType.PointerClick);
                    mainTxt.alignment = TextAnchor.MiddleCenter;

                    // For diamonds, the left button passes PopCavNode a callback that pushes
                    // FirstRecharge. It does so only if the player's NotEnoughDiamondShowFR flag
                    // is set when that callback runs.
                    if(t2.resType == ResType.Diamond)
                    {
                        leftBtn.ResetEvent(()=> 
                        {
                            LuaCavManager.PopCavNode(() => 
                            {
                                if(GameManager._Player.flagInfo.CheckFlag(PlayerFlagInfo.PlayerFlagType.NotEnoughDiamondShowFR))
                                {
                                    LuaCavManager.PushCavNode(UIRootType.FirstRecharge);
                                }
                            }, 1);

                        }, EventTriggerType.PointerClick);
                    }
                    break;
                case MessageWndType.CostConfirm:
                    MessageCostConfirm t3 = para1 as MessageCostConfirm;
                    // A priceId of -1 means no price widgets, and priceNum goes into the localized
                    // text as an argument. Otherwise the icon for priceId is loaded and the amount
                    // is shown separately, for example X50 for a priceNum of 50.
                    if (t3.priceId == -1)
                    {
                        uGUIPlayTool.ToggleVisible(priceIcon, false);
                        uGUIPlayTool.ToggleVisible(priceTxt, false);
                        mainTxt.text = GetLangConstant(t3.langId, t3.priceNum);
                    }
                    else
                    {
                        uGUIPlayTool.ToggleVisible(priceTxt, true);
                        uGUIPlayTool.ToggleVisible(priceIcon, true);
                        uGUIPlayTool.LoadResPrefab(t3.priceId, priceIcon);
                        priceTxt.text = "X" + t3.priceNum.ToString();
                        mainTxt.text = GetLangConstant(t3.langId);
                    }

                    uGUIPlayTool.ToggleVisible(leftBtn, true);
                    uGUIPlayTool.ToggleVisible(middle, false);
                    uGUIPlayTool.ToggleVisible(rightBtn, true);
                  

                    mainTxt.alignment = TextAnchor.UpperCenter;
                    // Confirm runs the supplied callback. Cancel keeps the left button's current
                    // handler, the default pop once CloseOnRender has run.
                    rightBtn.ResetEvent(t3.luaCallBack, EventTriggerType.PointerClick);
                    break;
                // Generic yes/no dialog; its text comes from langWord as given, not looked up by
                // an id.
                case MessageWndType.NormalConfirm:
                    MessageNormalConfirm t4 = para1 as MessageNormalConfirm;

                    uGUIPlayTool.ToggleVisible(leftBtn, true);
                    uGUIPlayTool.ToggleVisible(middle, false);
                    uGUIPlayTool.ToggleVisible(rightBtn, true);
                    uGUIPlayTool.ToggleVisible(priceIcon, false);
                    uGUIPlayTool.ToggleVisible(priceTxt, false);

                    rightBtn.ResetEvent(t4.yesCallback, EventTriggerType.PointerClick);
                    // Without a cancelCallback, the left button keeps its current handler.
                    if (t4.cancelCallback != null)
                    {
                        leftBtn.ResetEvent(t4.cancelCallback, EventTriggerType.PointerClick);
                    }
                    mainTxt.text = t4.langWord;
                    mainTxt.alignment = TextAnchor.MiddleCenter;

                    // Labels change only for the listed word types; any other type leaves the
                    // confirm and cancel words set at the top of the render.
                    if (t4.wordType == ConfirmWordType.Origin)
                    {
                        cmfTxt1.text = GetLangConstant(LanguageConstantType.tip_origin);
                    }
                    else if (t4.wordType == ConfirmWordType.Fix)
                    {
                        cmfTxt1.text = GetLangConstant(LanguageConstantType.btn_repair);
                    }
                    else if (t4.wordType == ConfirmWordType.Like)
                    {
                        // survey_2 and survey_3 go through the GetLanguage string extension
                        // instead of a language constant.
                        cmfTxt1.text = "survey_2".GetLanguage();
                    }

                    if (t4.cwordType == CancelWordType.Dislike)
                    {
                        cclTxt.text = "survey_3".GetLanguage();
                    }
                    if (t4.cwordType == CancelWordType.Ignore)
                    {
                        cclTxt.text = GetLangConstant(LanguageConstantType.btn_ignore);
                    }
                    break;
                // Both types share this branch, so a StaminaConfirm argument must also be a
                // MessageTwoChoiceConfirm. The stamina-only extras are added at the end.
                case MessageWndType.TwoChoiceConfirm:
                case MessageWndType.StaminaConfirm:
                    MessageTwoChoiceConfirm t5 = para1 as MessageTwoChoiceConfirm;

                    uGUIPlayTool.ToggleVisible(leftBtn, true);
                    uGUIPlayTool.ToggleVisible(middle, false);
                    uGUIPlayTool.ToggleVisible(rightBtn, true);
                    uGUIPlayTool.ToggleVisible(priceIcon, false);
                    uGUIPlayTool.ToggleVisible(priceTxt, false);
                    // Up to three actions: choice1 on the right, choice2 on the middle button when
                    // present, and cancel on the left.
                    if (middleBtn != null) uGUIPlayTool.ToggleVisible(middleBtn, true);

                    rightBtn.ResetEvent(t5.choice1Callback, EventTriggerType.PointerClick);
                    if (middleBtn != null) middleBtn.ResetEvent(t5.choice2Callback, EventTriggerType.PointerClick);

                    if (t5.cancelCallback != null)
                    {
                        leftBtn.ResetEvent(t5.cancelCallback, EventTriggerType.PointerClick);
                    }
                    mainTxt.text = t5.langWord;
                    mainTxt.alignment = TextAnchor.MiddleCenter;

                    // Choice labels change only for these word types; cmfTxt3 is skipped when it
                    // is not assigned.
                    if(t5.choice1WordType == ConfirmWordType.AskStamina)
                    {
                        cmfTxt1.text = GetLangConstant(LanguageConstantType.tip_friend_gift);
                    }
                    if(t5.choice2WordType == ConfirmWordType.BuyStamina && cmfTxt3 != null)
                    {
                        cmfTxt3.text = GetLangConstant(LanguageConstantType.tip_bless);
                    }

                    // A second cast of the same para reads the stamina-only fields. When hasCPM is
                    // false, cpmBtn stays hidden from the start of the render.
                    if(para1.wndType == MessageWndType.StaminaConfirm)
                    {
                        MessageStaminaConfirm stam = para1 as MessageStaminaConfirm;
                        if (stam.hasCPM)
                        {
                            uGUIPlayTool.ToggleVisible(cpmBtn, true);
                            cpmBtn.ResetEvent(stam.cpmCallback, EventTriggerType.PointerClick);
                            cpmTxt.text = stam.cpmWord;
                        }
                    }
                    break;
                // The resource type is cast to int and used as the icon id, and the count is shown
                // as X plus num, e.g. X3. The middle button keeps its current handler.
                case MessageWndType.RewardConfirm:
                    MessageRewardConfirm t6 = para1 as MessageRewardConfirm;

                    uGUIPlayTool.ToggleVisible(leftBtn, false);
                    uGUIPlayTool.ToggleVisible(middle, true);
                    uGUIPlayTool.ToggleVisible(rightBtn, false);
                    uGUIPlayTool.ToggleVisible(priceIcon, true);
                    uGUIPlayTool.ToggleVisible(priceTxt, true);
                    mainTxt.text = t6.langWord;
                    mainTxt.alignment = TextAnchor.UpperCenter;
                    uGUIPlayTool.LoadResPrefab((int)t6.resType, priceIcon);
                    priceTxt.text = "X" + t6.num.ToString();
                    break;
                case MessageWndType.ExRewardConfirm:
                    MessageExRewardConfirm t7 = para1 as MessageExRewardConfirm;

                    uGUIPlayTool.ToggleVisible(leftBtn, false);
                    uGUIPlayTool.ToggleVisible(middle, true);
                    uGUIPlayTool.ToggleVisible(rightBtn, false);
                    uGUIPlayTool.ToggleVisible(priceIcon, false);
                    uGUIPlayTool.ToggleVisible(priceTxt, false);
                    exGiftIcon.gameObject.SetActive(true);
                    mainTxt.text = t7.langWord;
                    mainTxt.alignment = TextAnchor.UpperCenter;
                    // Item id and count are joined with an underscore, e.g. id 1001 and num 2 give
                    // 1001_2. The result is parsed into a RewardItem and rendered in exGiftIcon.
                    string s = t7.rewardItemId + "_" + t7.num.ToString();
                    RewardItem item = new RewardItem(s);
                    RewardLocalBase icon = ResourceManager.PackRewardBasePara(item);
                    exGiftIcon.ShowIcon(icon);
                    // Bound for this render only; CloseOnRender later puts the default pop back.
                    middle.ResetEvent(t7.okCallback, EventTriggerType.PointerClick);
                    break;
            }
        }
        catch (System.Exception ex)
        {
            // Wrapping keeps the original exception as InnerException, so its type and stack trace
            // are not lost.
            throw new System.Exception("tip implent error", ex);
        }
    }

    /// <summary>
    /// Restores the plain pop on the left and middle buttons so a diamond, cancel or ok callback
    /// from this render does not stay for the next one.
    /// </summary>
    protected override void CloseOnRender()
    {
        leftBtn.ResetEvent(() =>
        {
            LuaCavManager.PopCavNode(1);
        }, EventTriggerType.PointerClick);
        middle.ResetEvent(() =>
        {
            LuaCavManager.PopCavNode(1);
        }, EventTriggerType.PointerClick);
        base.CloseOnRender();
    }
}
