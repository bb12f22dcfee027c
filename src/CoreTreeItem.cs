/*
 * Renders one core node in the core tree, along with its buy, source and preview controls. Init
 * fills the node from a NitroCoreInfo: icon, frame, a gray material when the core is not owned,
 * the unlock hint bubble, the buy or source button, the level and the stars. After Init, the
 * parent view drives the selection and connect-line effects through ShowChoosenEFX and
 * ShowConnectLineEFX. The hint bubble is resized one frame after its text changes, by a coroutine.
 * Buy sends a purchase request only when the player has enough of the matching currency.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class CoreTreeItem : MonoBehaviour, IItems<NitroCoreInfo>
{
    public NitroCoreInfo Info;
    public GameObject StarPrefab;
    public Camera Cmr2D;
    public Image TargetBg;
    public Text TargetText;
    public Image CoreImg;
    public Image CoreFrame;
    public Image CoreBg;
    public Text Lv;
    public SingleUIResponse BuyBtn;
    public SingleUIResponse SourceBtn;
    public SingleUIResponse ImgBtn;

    public GameObject GoldIcon;
    public GameObject DiamonIcon;
   

    public Material GrayMaterial;

    public Text Cost;
    public GameObject ConnectLineImg;

    public GameObject EFXChoosen;
    public GameObject EFXConnectLine;

    public Text SourceStr;
    
    /// <summary>
    /// Star objects cloned from StarPrefab. They stay across Init calls and are reused, so the list
    /// only grows; extra entries are just hidden.
    /// </summary>
    List<GameObject> starList = new List<GameObject>();
    private void Start()
    {
        SourceStr.text = ExtensionFunction.GetLanguage("tip_origin");
        SourceBtn.AddEvent(OnSourceBtn, UnityEngine.EventSystems.EventTriggerType.PointerClick);
        BuyBtn.AddEvent(Buy, UnityEngine.EventSystems.EventTriggerType.PointerClick);
        // A long press of 0.1 s opens the preview popup through OnImgBtn. The second callback
        // closes that popup.
        ImgBtn.SetLongResponseEvt(0.1f, OnImgBtn, () =>
        {
            GameManager.DynamicWin.CloseInfoPopModule();
        });
        
    }

    void OnImgBtn()
    {        
        GameManager.DynamicWin.ShowPopInfoModule(new CoreInfoPreview(Info.Id, transform));
    }

    static UnityEngine.Events.UnityAction ta;
    void OnSourceBtn()
    {
        // Info is null until Init has run, so a click before then does nothing.
        if (Info != null)
        {
            LuaCavManager.PushCavNode(UIRootType.PopGuide, Info.BaseInfo.coreChipId);
            // The id is stored globally. When CoreTreeView renders again without a parameter, it
            // reads this id and pushes the same guide again.
            GameManager.getInstance().tmpChoosenCoreId = Info.Id;
        }
    }
    public void Init(NitroCoreInfo info, int index, params object[] objs)
    {
        // Runs before Info is assigned. This works because ShowChoosenEFX(false) never reads Info,
        // and it clears effects left over when the item is reused for another core.
        RestEF();
        // The first node in a row (index 0) has no line to a predecessor. Every later node shows
        // one.
        ExtensionFunction.Visible(ConnectLineImg, index > 0);
       
        Info = info;
        string imgName = info.BaseInfo.coreIcon;       
        uGUIPlayTool.LoadTextruePrefab(imgName, CoreImg, true);

        string frameName = info.IsHas ? "Frame/Core/core_frame_lv" : "Frame/Core/core_frame";
        uGUIPlayTool.LoadTextruePrefab(frameName, CoreFrame, true);
        // Owned cores use the default material (null). Unowned ones are grayed, and the frame and
        // background copy whichever material the icon got.
        CoreImg.material = info.IsHas ? null : GrayMaterial;
        CoreFrame.material = CoreImg.material;
        CoreBg.material = CoreImg.material;
        // This must follow the Info assignment, because SetUnlockTarget and SetBuyBtn both read
        // Info.
        SetUnlockTarget();
       
        // The button is hidden first because SetBuyBtn only ever shows it. If the core is unowned
        // and its predecessor is also unowned, it stays hidden.
        ExtensionFunction.Visible(BuyBtn, false);       
        SetBuyBtn();
        ExtensionFunction.Visible(Lv, info.IsHas);
        Lv.text = info.NowLevel.ToString();
        SyncStarList(info.NowStar, info.MaxStarNum);
    }
    public void ShowChoosenEFX(bool show)
    {
        // When a node is selected and its predecessor (previousId not 0) is not owned, the bubble
        // is replaced with the generic unlock text. That text sits 60 units lower, which
        // SetUnlockTarget later resets.
        if (show)
        {
            if (Info.BaseInfo.previousId != 0)
            {
                var tmp = NitroCoreInfoController.Instance.GetCoreInfo(Info.BaseInfo.previousId);
                if (!tmp.IsHas)
                {
                    ExtensionFunction.Visible(TargetBg, true);
                    TargetBg.transform.localPosition = new Vector3(0, -60);
                    TargetText.text = ExtensionFunction.GetLanguage("tip_core_unlock");
                    UnlockTarget();
                }
            }
           
        }
        ExtensionFunction.Visible(EFXChoosen, show);
    }
    public void ShowConnectLineEFX(bool show)
    {
        ExtensionFunction.Visible(EFXConnectLine, show);
    }
    void RestEF()
    {
        ShowChoosenEFX(false);
        ShowConnectLineEFX(false);
    }
    /// <summary>
    /// Shows the controller's condition text when it allows an unlock hint for this core. The
    /// position is zeroed first to undo the offset ShowChoosenEFX may have applied.
    /// </summary>
    void SetUnlockTarget()
    {
        TargetBg.transform.localPosition = Vector3.zero;
        bool show = NitroCoreInfoController.Instance.CanShowUnlockTarget(Info.Id);
        if(show)
        {
            ExtensionFunction.Visible(TargetBg, true);
            TargetText.text = Info.GetConditionLang();
            UnlockTarget();
        }
        else
        {
            ExtensionFunction.Visible(TargetBg, false);
        }
    }

    /// <summary>
    /// There are three cases. If the core is owned, only the source button shows. If it is unowned
    /// but its predecessor is owned, the buy button shows the gold or diamond price. Otherwise
    /// nothing changes here.
    /// </summary>
    void SetBuyBtn()
    {
        var preInfo = NitroCoreInfoController.Instance.GetPreviousCoreInfo(Info.Id);
        bool preState = preInfo != null && preInfo.IsHas;
        if(Info.IsHas)
        {
            ExtensionFunction.Visible(BuyBtn, false);
            ExtensionFunction.Visible(SourceBtn, true);
        }
        else if(preState)
        {
            bool isGold = Info.BuyType == CoreBuyType.Gold;
            ExtensionFunction.Visible(BuyBtn,   true);
            ExtensionFunction.Visible(GoldIcon, isGold);
            ExtensionFunction.Visible(DiamonIcon, !isGold);
            Cost.text = isGold ? Info.BaseInfo.goldCost.ToString() : Info.BaseInfo.diamonCost.ToString();
        }
    }
    /// <summary>
    /// Hides every star, then shows MaxLv of them, cloning new ones as needed. Child 0 is lit for
    /// the first nowLv stars. For example, with nowLv 2, MaxLv 5 and 6 existing stars, stars 0–4
    /// are shown, 0–1 are lit, and star 5 stays hidden.
    /// </summary>
    private void SyncStarList(int nowLv, int MaxLv)
    {
        for (int i = 0; i < starList.Count; i++)
        {
            ExtensionFunction.Visible(starList[i], false);
        }
        for (int i = 0; i < MaxLv; i++)
        {
            if (i > starList.Count - 1)
            {
                GameObject tmp = Instantiate(StarPrefab) as GameObject;
                tmp.transform.SetParent(StarPrefab.transform.parent);
                tmp.transform.localScale = StarPrefab.transform.localScale;
                tmp.transform.localEulerAngles = Vector3.zero;
                tmp.transform.localPosition = Vector3.zero;
                starList.Add(tmp);
            }
            ExtensionFunction.Visible(starList[i].transform.GetChild(0), i < nowLv);
            ExtensionFunction.Visible(starList[i], true);
        }
    }

    void UnlockTarget()
    {
        // Adds 50 units of padding to the bubble width beyond the text width.
        StartCoroutine(Wait(50));
    }

    IEnumerator Wait(float difference = 0)
    {
        // Waits until the end of the frame so that the text's size is read after the frame has
        // processed the new text.
        yield return new WaitForEndOfFrame();
        BgFitter(difference);
    }
    void BgFitter(float difference = 0)
    {
        // Only the width changes: text width plus difference (for example, 120 + 50 = 170). The
        // height is kept.
        TargetBg.rectTransform.sizeDelta = new Vector2((TargetText.rectTransform.sizeDelta.x) + difference, (TargetBg.rectTransform.sizeDelta.y));
    }

    void Buy()
    {
        var isGold = Info.BuyType == CoreBuyType.Gold;
        // Checks the currency that matches BuyType against its cost. If there is not enough,
        // nothing is sent here.
        if(ResourceManager.HaveEnoughRes(isGold ? ResType.RES_GOLD : ResType.RES_DIAMOND, isGold ? Info.BaseInfo.goldCost : Info.BaseInfo.diamonCost))
        {
            Message_Core.SendBuyCore(Info.Id);
        }
        
    }      

}
