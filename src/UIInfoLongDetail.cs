/*
 * Long info popup that fills title, name, level, icon, attribute rows, optional hearts,
 * description text and reward icons from a MessageInfoPreviewModule. ShowContent writes every
 * widget first. SetBg then resets the optional parts to a default layout and turns on those the
 * popup type needs, and only after that does the component become visible. Heart icons are pooled
 * in heartList and reused across calls.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using System;

public class UIInfoLongDetail : UInfoPopDetail
{
    public GameObject BgShort;
    public GameObject BgHeight;
    public GameObject BgGift;
    public GameObject BgMoreShort;
    /// <summary>
    /// 上部标题文字
    /// </summary>
    public Text TitleText;
    public OutlineBP TitleShadow;
    /// <summary>
    /// 装备名称文字
    /// </summary>
    public Text NameText;

    public uGUICommonIcon Icon;
    public GameObject[] AttBarArr;
    public UIAttributeItem[] AttItems;
    public Text[] ContentTexts;
    public Text OneContentText;
    public Text LvText;

    public GameObject AttGrid;
    public GameObject RewardGrid;
    public GameObject RewardItem;

    public GameObject heartPre;
    /// <summary>
    /// Pool of heart copies made from heartPre. It only grows; extra entries are hidden, not
    /// destroyed.
    /// </summary>
    private List<GameObject> heartList = new List<GameObject>();

    List<uGUICommonIcon> rewardItems = new List<uGUICommonIcon>();


    public override void ShowContent(MessageInfoPreviewModule args)
    {
        TitleText.text = args.GetTitle();
        NameText.text = args.GetName();
        LvText.text = args.GetLv();
        RewardLocalBase rzBase = args.GetLocalBase();
        if (rzBase != null)
        {
            Icon.ShowIcon(rzBase);
        }
        // Row i shows Atts[i] in the order the dictionary enumerates.
        var Atts = args.GetAttributeDict().ToArray();
        //上下两个属性条
        ExtensionFunction.Visible(AttBarArr[0], (Atts.Length > 0));
        ExtensionFunction.Visible(AttBarArr[1], (Atts.Length > 2));
        // Rows beyond the attribute count are hidden, and attributes beyond AttItems.Length are
        // not shown.
        for (int i = 0; i < AttItems.Length; i++)
        {
            if (Atts.Length > i)
            {
                ExtensionFunction.Visible(AttItems[i], true);
                AttItems[i].SetContent(Atts[i].Key, Atts[i].Value);
            }
            else
            {
                ExtensionFunction.Visible(AttItems[i], false);
            }
        }

        // When no heart template is assigned, the hearts area is left untouched.
        if (heartPre)
        {
            if (args.hasHeart)
            {
                ExtensionFunction.Visible(heartPre.transform.parent, true);
                // The first row's value text is cleared because hearts replace it. That value must
                // still parse as an int, or int.Parse throws, and at least one attribute must
                // exist. For example, "75" gives 75 / 20 = 3 hearts by integer division.
                AttItems[0].text2.text = string.Empty;
                //星星个数
                SyncStarList((int.Parse(Atts[0].Value))/20);
            }
            else
            {
                ExtensionFunction.Visible(heartPre.transform.parent, false);

            }
        }

        // Content lines are joined with ^ before ReplaceNewLine, so ["a","b"] becomes "a^b" and an
        // empty list gives an empty string.
        var conList = args.GetContentList();
        string tmpStr = string.Empty;
        for (int i = 0; i < conList.Count; i++)
        {
            if (i != 0)
            {
                tmpStr += "^";
            }
            tmpStr += conList[i];
        }

        OneContentText.text = args.GetOneContnent();

        List<RewardLocalBase> rewardLocals = args.GetRewardLocalBaseList();
        for (int i = 0; i < rewardLocals.Count; i++)
        {
            ItemsCreater.getInstance().Create("PopInfoPreviewRwd", rewardItems, rewardLocals, RewardItem);
        }

        // Multi-line content goes to ContentTexts[1], and single or no content goes to
        // ContentTexts[0]; the other text is hidden so only one shows.
        if (conList.Count > 1)
        {
            ExtensionFunction.Visible(ContentTexts[0], false);
            ExtensionFunction.Visible(ContentTexts[1], true);
            ContentTexts[1].text = tmpStr.ReplaceNewLine();
        }
        else
        {
            ExtensionFunction.Visible(ContentTexts[1], false);
            ExtensionFunction.Visible(ContentTexts[0], true);
            ContentTexts[0].text = tmpStr.ReplaceNewLine();
        }
        // SetBg's visibility changes are in place before the base call, AdaptionUI and making the
        // component visible.
        SetBg(args.PopType);
        base.ShowContent(args);
        AdaptionUI();
        ExtensionFunction.Visible(this, true);
    }

    /// <summary>
    /// 根据类型来设置背景图
    /// </summary>
    /// <param name="type"></param>
    void SetBg(InfoPopType type)
    {
        // Every optional part is reset to the default layout first because one instance serves
        // many popup types; without this, parts turned on for an earlier type would stay visible.
        // MatDesc, RaceItemDesc, EquipDetail and unlisted types keep this default, with no
        // background shown.
        ExtensionFunction.Visible(BgShort, false);
        ExtensionFunction.Visible(BgHeight, false);
        ExtensionFunction.Visible(BgGift, false);
        ExtensionFunction.Visible(BgMoreShort, false);
        ExtensionFunction.Visible(LvText, false);
        ExtensionFunction.Visible(RewardGrid, false);
        ExtensionFunction.Visible(OneContentText, false);

        ExtensionFunction.Visible(NameText, true);
        ExtensionFunction.Visible(AttGrid, true);
        ExtensionFunction.Visible(NameText, true);
        ExtensionFunction.Visible(Icon, true);
        ExtensionFunction.Visible(Icon._frame, true);
        // Default title outline colour, which Gift, CoreDetail, Rabbit and Avatar overwrite below.
        TitleShadow.effectColor = new UnityEngine.Color32(4, 69, 118, 255);

        switch (type)
        {
            case InfoPopType.MatDesc:
                break;
            case InfoPopType.RaceItemDesc:
                break;
            case InfoPopType.EquipDetail:
                break;
            case InfoPopType.CheckIn:
                ExtensionFunction.Visible(BgMoreShort, true);
                break;
            case InfoPopType.RewardDetail:
                ExtensionFunction.Visible(BgMoreShort, true);
                // Reward details replace the attribute grid with the single content line.
                ExtensionFunction.Visible(AttGrid, false);
                ExtensionFunction.Visible(OneContentText, true);
                break;
            case InfoPopType.SkilLDetail:
                ExtensionFunction.Visible(BgMoreShort, true);
                ExtensionFunction.Visible(Icon._frame, false);
                break;
            // Gift shows the reward grid and gift background in place of the name, icon and
            // attributes.
            case InfoPopType.Gift:
                TitleShadow.effectColor = new UnityEngine.Color32(254, 161, 0, 255);
                ExtensionFunction.Visible(NameText, false);
                ExtensionFunction.Visible(AttGrid, false);
                ExtensionFunction.Visible(Icon, false);
                ExtensionFunction.Visible(RewardGrid, true);
                ExtensionFunction.Visible(BgGift, true);
                break;
            case InfoPopType.CoreDetail:
                TitleShadow.effectColor = new UnityEngine.Color32(209, 114, 232, 255);
                ExtensionFunction.Visible(BgShort, true);
                ExtensionFunction.Visible(LvText, true);
                break;
            case InfoPopType.Rabbit:
                TitleShadow.effectColor = new UnityEngine.Color32(235, 112, 119, 255);
                ExtensionFunction.Visible(BgHeight, true);
                break;
            case InfoPopType.Avatar:
                TitleShadow.effectColor = new UnityEngine.Color32(74, 131, 252, 255);
                ExtensionFunction.Visible(BgShort, true);
                break;
        }
    }

    /// <summary>
    /// 根据星星阶级刷新星星列表
    /// </summary>
    /// <param name="nowLv"></param>
    void SyncStarList(int nowLv)
    {
        // Shows the first nowLv hearts and creates copies of heartPre only when the pool is too
        // small, then hides the rest. For example, with a pool of 5, nowLv 3 shows entries 0 to 2
        // and hides 3 and 4, while nowLv 7 shows all 5 and adds 2 new ones.
        for (int i = 0; i < nowLv; i++)
        {
            if (i >= heartList.Count)
            {
                GameObject instance = Instantiate(heartPre) as GameObject;
                // Copies go under the template's parent with its local scale and zero rotation and
                // position, so they sit in the same container as the template.
                instance.transform.SetParent(heartPre.transform.parent);
                instance.transform.localScale = heartPre.transform.localScale;
                instance.transform.localEulerAngles = Vector3.zero;
                instance.transform.localPosition = Vector3.zero;
                ExtensionFunction.Visible(instance, true);
                heartList.Add(instance);
            }
            else
            {
                ExtensionFunction.Visible(heartList[i], true);
            }
        }

        for (int i = nowLv; i < heartList.Count; i++)
        {
            ExtensionFunction.Visible(heartList[i], false);
        }
    }
}
