/*
 * Popup listing the ways to obtain an item. On each render the item id arrives in para and the
 * item's origin list is read from config. Each origin then fills one guide row with a label, an
 * enabled flag and, for most types, a click handler that opens the matching screen. Most types are
 * gated by a system-open check, while star treasure and mall are always enabled. Closing resets
 * the pop window camera to its default.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIPopGuideExcute : UIScriptBase
{
    public Text tittle;
    public Transform layout;//有动画状态机
    public SingleUIResponse response;

    public UIPopGuide_Item[] guideItems;

    /// <summary>
    /// The title and close handler are bound once here, so they stay in place across later renders.
    /// </summary>
    protected override void Awake()
    {
        this.tittle.text = GetLangConstant(LanguageConstantType.tip_origin);
        response.AddEvent(() =>
        {
            LuaCavManager.PopCavNode(UIRootType.PopGuide);

        });
        base.Awake();
    }

    protected override void ImplentOnRender()
    {
        // Puts the animated layout back at y 0 on every render, keeping its x and z.
        var pos = layout.localPosition;
        layout.localPosition = new Vector3(pos.x, 0, pos.z);
        base.ImplentOnRender();

        int id;
        // para may arrive boxed as an int or as a double, and any other type fails the cast. A
        // double such as 1203.0 is truncated to 1203.
        if (para.GetType().Name == "Int32")
        {
            id = (int)para;
        }
        else
        {
            double paraDouble = (double)para;
            id = (int)paraDouble;
        }

        var guide = ConfigDataModel.getInstance().GetItemInfo(id).OriginInfo;
        // guideItems must have at least guide.Length entries, since each of those indexes is
        // written below.
        uGUIPlayTool.ToggleUnityComponent(guideItems, 0, guide.Length);
        for (int i = 0; i < guide.Length; i++)
        {
            var enable = false;
            // The default label comes from the language key btn_from_ plus the numeric origin
            // type, for example btn_from_4. Level origins overwrite it.
            var cn = string.Format("btn_from_{0}", (int)guide[i].originType);
            cn = GetLangConstant(cn);
            switch (guide[i].originType)
            {
                case UISystemLinkType.Level:
                    int levelId = guide[i].arg1;
                    // A known level is enabled only if the player has info for it, and it is
                    // labelled with the level name. An unknown level builds its label from arg2,
                    // so arg2 15 gives chapter 2, stage 5.
                    if (ConfigDataModel.getInstance().ContianLevelInfo(levelId))
                    {
                        DataLevel level = ConfigDataModel.getInstance().GetLevelInfo(levelId);
                        enable = LevelInfoController.Instance.HaveLevelInfo(levelId);
                        cn = level.levelName.GetLanguage();
                    }
                    else
                    {
                        int chapter = guide[i].arg2 / 10 + 1;
                        int stage = guide[i].arg2 % 10;
                        cn = string.Format(("item_from").GetLanguage(), chapter, stage);
                    }
                    // The click handler is replaced only when enabled, so a disabled row keeps
                    // whatever handler a previous render left on it.
                    if (enable)
                    {
                        guideItems[i].response.ResetEvent(() =>
                        {
                            LuaCavManager.PopCavNode(UIRootType.PopGuide);
                            // levelId is declared inside the loop body, so each closure keeps its
                            // own row's level.
                            GameHomeland.Ghl.OnLevelEnter1(false, levelId, GoToLevle);
                        });
                    }
                    break;

                case UISystemLinkType.Portal:
                    enable = SystemInfoManager.Instance.IsSystemOpenStatus(10);
                    if (enable)
                    {
                        guideItems[i].response.ResetEvent(() =>
                        {
                            Message_Lottery.SendMessageLottery(5200);
                        });
                    }
                    break;
                case UISystemLinkType.Travel:
                    enable = SystemInfoManager.Instance.IsSystemOpenStatus(9);
                    if (enable)
                    {
                        guideItems[i].response.ResetEvent(() =>
                        {
                            LuaCavManager.PopCavNode(99);
                            LuaCavManager.PushCavNode(UIRootType.Traval);
                        });
                    }
                    break;
                case UISystemLinkType.LadderShop:
                    enable = SystemInfoManager.Instance.IsSystemOpenStatus(6);
                    if (enable)
                    {
                        guideItems[i].response.ResetEvent(() =>
                        {
                            LuaCavManager.PopCavNode(99);
                            Message_Rank.SendLadderRankMessage(1);
                        });
                    }
                    break;
                case UISystemLinkType.Endless:
                    enable = SystemInfoManager.Instance.IsSystemOpenStatus(3);
                    if (enable)
                    {
                        guideItems[i].response.ResetEvent(() =>
                        {
                            LuaCavManager.PopCavNode(99);
                            LuaCavManager.PushCavNode(UIRootType.Endless, RaceOriginType.Endless);
                        });
                    }
                    break;
                case UISystemLinkType.StarTreasure:
                    enable = true;
                    guideItems[i].response.ResetEvent(() =>
                    {
                        LuaCavManager.PopCavNode(99);
                        Message_Level.SendLevelListOpenMessageToTreasure();
                    });
                    break;
                case UISystemLinkType.Mall:
                    enable = true;
                    // arg1 and arg2 are copied into locals so that the closure holds this row's
                    // values. Reading guide[i] at click time would use the loop's shared i, which
                    // has moved on by then.
                    var tmpArg1 = guide[i].arg1;
                    var tmpArg2 = guide[i].arg2;
                    guideItems[i].response.ResetEvent(() =>
                    {
                        LuaCavManager.PushCavNode(UIRootType.Mall, new object[] { tmpArg1, tmpArg2 });
                    });
                    break;


                // Unlike the earlier gated types, the piece origins set their handler whether or
                // not the system is open.
                case UISystemLinkType.DalsarexPieces:
                    enable = SystemInfoManager.Instance.IsSystemOpenStatus(15);
                    var tmparg1 = guide[i].arg1;
                    guideItems[i].response.ResetEvent(() =>
                    {
                        LuaCavManager.PopCavNode(UIRootType.PopGuide);
                        GameHomeland.Ghl.OnPieceViewEnter(tmparg1);
                    });
                    break;
                case UISystemLinkType.XiaoHuaPieces:
                    enable = SystemInfoManager.Instance.IsSystemOpenStatus(16);
                    var tmparg = guide[i].arg1;
                    guideItems[i].response.ResetEvent(() =>
                    {
                        LuaCavManager.PopCavNode(UIRootType.PopGuide);
                        GameHomeland.Ghl.OnPieceViewEnter(tmparg);
                    });
                    break;
                case UISystemLinkType.SiCongPieces:
                    enable = SystemInfoManager.Instance.IsSystemOpenStatus(17);
                    var sicongArg = guide[i].arg1;
                    guideItems[i].response.ResetEvent(() =>
                    {
                        LuaCavManager.PopCavNode(UIRootType.PopGuide);
                        GameHomeland.Ghl.OnPieceViewEnter(sicongArg);
                    });
                    break;
                case UISystemLinkType.GoldTreasure:
                    enable = SystemInfoManager.Instance.IsSystemOpenStatus(12);
                    // All three treasure origins share OpenTreasure and differ only in the system
                    // id that gates them.
                    guideItems[i].response.ResetEvent(OpenTreasure);
                    break;
                case UISystemLinkType.EnergyTreasure:
                    enable = SystemInfoManager.Instance.IsSystemOpenStatus(13);
                    guideItems[i].response.ResetEvent(OpenTreasure);
                    break;
                case UISystemLinkType.BoxTreasure:
                    enable = SystemInfoManager.Instance.IsSystemOpenStatus(14);
                    guideItems[i].response.ResetEvent(OpenTreasure);
                    break;

                default:
                    // Any origin type not handled above throws, which stops the render partway
                    // through the rows.
                    throw new ArgumentOutOfRangeException();
            }
            guideItems[i].SetContent(enable, cn);
        }
    }

    protected override void CloseOnRender()
    {
        base.CloseOnRender();
        GameManager.PopWin.SetCmrDefault();
    }

    public void GoToLevle()
    {
    }

    private void OpenTreasure()
    {
        // Pops the guide popup and passes entering the treasure screen as that pop's callback.
        LuaCavManager.PopCavNode(UIRootType.PopGuide, () => GameHomeland.Ghl.OnTreasureMainEnter(false));
    }
}
