/*
 * Shows the detail page for one core: a list of cores, the rotating 3D model of the current core,
 * its attributes, stars and durability, and buttons for chip source, evolve, upgrade, repair and
 * the core tree. The render parameter selects a treasure-space type. For Gold, Energy and Box, the
 * page uses the treasure space's last core and rabbit instead of the worn core and race avatar.
 * While the page is open, a coroutine refreshes durability every second, and OnUpdata re-reads the
 * controller's current core. The button handlers all read currentInfo, so they rely on Init having
 * shown a core first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CoreView : UIScriptBase
{
    /// <summary>
    /// The core on display, set in RefreshDetail and replaced in OnUpdata when the controller
    /// reports a current core.
    /// </summary>
    NitroCoreInfo currentInfo;
    [SerializeField]
    public Vector3 ModelQuaternion;
    Transform model3d;
    /// <summary>
    /// True from render to close, and gates the spin in FixedUpdate.
    /// </summary>
    bool modelRotation;

    public Sprite YellowFGSprit;
    public Sprite RedFGSprit;

    public CoreTypeIcon CoreTypeIcon;
    public Text Name;
    public Text Lv;
    /// <summary>
    /// AttText, AttSlider and AttSliderProgress are parallel arrays. Index 0 is max nitro, 1 is
    /// emission, and 2 is score addition.
    /// </summary>
    public Text[] AttText;
    public Slider[] AttSlider;
    public Text[] AttSliderProgress;
    public Text SplitText;
    public Slider SplitSlider;

    public SingleUIResponse AddBtn;
    public SingleUIResponse UpStarBtn;
    public SingleUIResponse RedFixBtn;
    public SingleUIResponse FixBtn;
    public SingleUIResponse StrenthBtn;
    public GameObject StrenthMaxBtn;
    public SingleUIResponse TreeBtn;
    public SingleUIResponse DevBtn;
    public uGUICommonIcon SkillImg;
    public Text SkillContent;

    public Text DurabilityProgress;
    public Text FixText;
    public Text UpText;
    public Image DurabilityProgressImg;
    public Image DurabilityBtn;

    public GameObject CoreItem;

    [HideInInspector]
    public TreasureSpaceType curTreasureSpaceType;

    List<CoreListItem> items = new List<CoreListItem>();

    public GameObject StarPrefab;
    public Transform AvPoint;
    public Transform RideAvPoint;

    List<GameObject> starList = new List<GameObject>();

    protected override void ImplentOnRender()
    {

        LuaCavManager.TopBarCanvasExtract.luaScript.func("ChangeToEnergy");
        object para = GetUIPara();
        // Only a nonzero boxed int becomes a space type. Null, other types and 0 all map to None.
        if (para is int && ((int)para != 0))
        {
            curTreasureSpaceType = (TreasureSpaceType)((int)para);
        }
        else
        {
            curTreasureSpaceType = TreasureSpaceType.None;
        }
        GuideEventSender.SendCanvasOpenEvt(UIRootType.Core);

        // Init picks and shows the core before the base render. SetAv then sets the camera and
        // model and takes the model transform for rotation.
        Init();
        base.ImplentOnRender();
        modelRotation = true;

        SetAv();

        // Stops the previous loop first, so that reopening the page never leaves two refresh loops
        // running.
        if(refreshDurabilityCor != null)
        {
            StopCoroutine(refreshDurabilityCor);
        }

        refreshDurabilityCor = StartCoroutine(IERefreshDurability());
    }

    protected override void CloseOnRender()
    {
        LuaCavManager.TopBarCanvasExtract.luaScript.func("ChangeToDefult");
        NitroCoreInfoController.Instance.RestCoreClickType();
        GameHomeland.Ghl.Toggle3DPlatform(false);
        ModelObjectLoader.Instance.StartCurNitro(false);
        modelRotation = false;

        GuideEventSender.SendCanvasCloseEvt(UIRootType.Core);

        // Ends the once-per-second durability refresh when the page closes.
        if(refreshDurabilityCor != null)
        {
            StopCoroutine(refreshDurabilityCor);
        }
        base.CloseOnRender();
    }

    protected override void OnUpdata()
    {
        var tmp = NitroCoreInfoController.Instance.GetCurrentInfo();
        if (tmp != null)
        {
            // A null from the controller keeps the core that was already shown.
            currentInfo = tmp;
        }
        RefreshCurrent();
        Create();
        base.OnUpdata();
    }

    protected override void Awake()
    {
        base.Awake();
    }

    void FixedUpdate()
    {
        // The Transform check is Unity's implicit bool, which is false when the model is missing
        // or destroyed. The yaw drops by 10 degrees per second; with a 0.02 s fixed step, that is
        // 0.2 degrees per step.
        if (modelRotation && model3d)
        {
            var tmp = model3d.transform.eulerAngles;
            model3d.transform.eulerAngles = new Vector3(tmp.x, tmp.y - 10 * Time.fixedDeltaTime, tmp.z);
        }
    }

    void Start()
    {

        AttText[0].text = ExtensionFunction.GetLanguage("attr_1007");
        AttText[1].text = ExtensionFunction.GetLanguage("attr_1023");
        AttText[2].text = ExtensionFunction.GetLanguage("attr_1018");

        AddBtn.AddEvent(AddSplit, UnityEngine.EventSystems.EventTriggerType.PointerClick);
        UpStarBtn.AddEvent(OnCoreEvolute, UnityEngine.EventSystems.EventTriggerType.PointerClick);
        StrenthBtn.AddEvent(OnUpgrade, UnityEngine.EventSystems.EventTriggerType.PointerClick);
        TreeBtn.AddEvent(OnTreeBtn, UnityEngine.EventSystems.EventTriggerType.PointerClick);
        RedFixBtn.AddEvent(OnFixBtn, UnityEngine.EventSystems.EventTriggerType.PointerClick);
        FixBtn.AddEvent(OnFixBtn, UnityEngine.EventSystems.EventTriggerType.PointerClick);
        DevBtn.AddEvent(OnTreeBtn, UnityEngine.EventSystems.EventTriggerType.PointerClick);
    }

    void Init()
    {
        int id = 0;
        // Only the Gold, Energy and Box spaces use the stored last core id. Every other type
        // passes 0 to ChooseWear.
        if (curTreasureSpaceType == TreasureSpaceType.Gold || curTreasureSpaceType == TreasureSpaceType.Energy || curTreasureSpaceType == TreasureSpaceType.Box)
        {
            id = TreasureSpaceManager.getInstance().GetTSInfo().lastCoreId;
        }
        NitroCoreInfoController.Instance.ChooseWear(id);
        Create();
        // Whatever ChooseWear settled on as worn core becomes the displayed one.
        var info = NitroCoreInfoController.Instance.GetCoreInfo(NitroCoreInfoController.Instance.OnWearedCore);
        RefreshDetail(info);
    }
    void Create()
    {
        List<NitroCoreInfo> coreInfos = NitroCoreInfoController.Instance.GetCoreListInfo();

        ItemsCreater.getInstance().Create<CoreListItem, NitroCoreInfo>("CoreList", items, coreInfos, CoreItem, null, null);
    }

    void SetAv()
    {

        // Uses the same space-type test as Init. Treasure-space pages aim the camera at the stored
        // rabbit's avatar and load its last core. Other pages aim at the race avatar and start the
        // current nitro.
        GameManager.HomelandWin.SetSlotTrans(AvPoint, 2.1f);

        if (curTreasureSpaceType == TreasureSpaceType.Gold || curTreasureSpaceType == TreasureSpaceType.Energy || curTreasureSpaceType == TreasureSpaceType.Box)
        {
            int id = TreasureSpaceManager.getInstance().GetTSInfo().lastRabbitId;
            GameHomeland.Ghl.SetCmrTarget(GameManager._Player.GetRabbit(id).NowAvId);
            ModelObjectLoader.Instance.SetCurNitro(TreasureSpaceManager.getInstance().GetTSInfo().lastCoreId);
        }
        else
        {
            GameHomeland.Ghl.SetCmrTarget(GameManager._Player.GetOnRaceAv());
            ModelObjectLoader.Instance.StartCurNitro(true);
        }

        GameHomeland.Ghl.Toggle3DPlatform(true);
        GameManager.HomelandWin.SetModelRotate(ModelQuaternion);
        // Must run after the model is set, because it takes whatever model is current now.
        model3d = ModelObjectLoader.Instance.GetCurrent().transform;
    }

    public GameObject EFX_xiuli;
    /// <summary>
    /// per is a fraction from 0 to 1 used as the fill amount. When a repair is needed, the red
    /// sprite, the red fix button, the fix text and the repair effect show, while the percentage
    /// text and the durability button image hide. "0%" scales the value, so 0.756 shows as "76%".
    /// </summary>
    public void SetDurabilityValue(float per)
    {
        DurabilityProgressImg.fillAmount = per;

        // Reads currentInfo, so a core must already be displayed.
        var need = currentInfo.NeedFix();
        DurabilityProgressImg.overrideSprite = need ? RedFGSprit : YellowFGSprit;
        DurabilityBtn.enabled = !need;

        ExtensionFunction.Visible(DurabilityProgress, !need);
        ExtensionFunction.Visible(RedFixBtn, need);
        ExtensionFunction.Visible(FixText, need);

        ExtensionFunction.Visible(EFX_xiuli, need);
        
        DurabilityProgress.text = ExtensionFunction.GetLanguage("flyer_durability")+":"+per.ToString("0%");
    }

    void RefreshCurrent()
    {
        if (currentInfo != null)
        {
            RefreshDetail(currentInfo);
        }
    }

    /// <summary>
    /// Makes info current and redraws everything. This covers the model slot, camera target and
    /// model; name, level and skill; stars and evolve button; the durability, strength and
    /// development buttons; attributes; and the type icon.
    /// </summary>
    void RefreshDetail(NitroCoreInfo info)
    {
        currentInfo = info;

        // These ids mount the model at RideAvPoint instead of AvPoint, both at scale 2.1.
        if (info.Id == 101|| info.Id == 103 || info.Id == 104 || info.Id == 105 || info.Id == 106)
        {
            GameManager.HomelandWin.SetSlotTrans(RideAvPoint, 2.1f);
        }
        else
        {
            GameManager.HomelandWin.SetSlotTrans(AvPoint, 2.1f);
        }
        // Both branches load info.Id as the model. Only the camera target differs between them.
        if (curTreasureSpaceType == TreasureSpaceType.Gold || curTreasureSpaceType == TreasureSpaceType.Energy || curTreasureSpaceType == TreasureSpaceType.Box)
        {
            int id = TreasureSpaceManager.getInstance().GetTSInfo().lastRabbitId;
            GameHomeland.Ghl.SetCmrTarget(GameManager._Player.GetRabbit(id).NowAvId);
            ModelObjectLoader.Instance.SetCurNitro(info.Id);
        }
        else
        {
            GameHomeland.Ghl.SetCmrTarget(GameManager._Player.GetOnRaceAv());
            ModelObjectLoader.Instance.SetCurNitro(info.Id);
        }

        SplitText.text = info.GetSplitProcessStr();
        SplitSlider.value = info.GetSplitProcess();
        Name.text = GetLangConstant(info.BaseInfo.coreName);
        Lv.text = string.Format(ExtensionFunction.GetLanguage("char_level_title_2"), info.NowLevel);

        SkillContent.text = BpUtil.ReplaceRichText(GetLangConstant(info.GetSkillDescId()));        
        SkillContent.transform.localPosition = Vector3.zero;
        SkillImg.ShowIcon(info.GetSkilLocalBase());


        SyncStarList(info.NowStar, info.MaxStarNum);
        // The evolve button hides only once the star count is at its maximum.
        ExtensionFunction.Visible(UpStarBtn, info.IsMaxStar == false);
        // Owned cores show the repair group and durability, plus an upgrade button or its max
        // marker. Unowned cores hide these and show DevBtn, which also opens the tree.
        if (info.IsHas)
        {
            ExtensionFunction.Visible(RedFixBtn.transform.parent, true);
            SetDurabilityValue(info.FatigueInfo.GetProcess());

            ExtensionFunction.Visible(DevBtn, false);

            if(info.IsMaxLevel)
            {
                ExtensionFunction.Visible(StrenthMaxBtn, true);
                ExtensionFunction.Visible(StrenthBtn, false);
            }
            else
            {
                ExtensionFunction.Visible(StrenthMaxBtn, false);
                ExtensionFunction.Visible(StrenthBtn, true);
                UpText.text = ExtensionFunction.GetLanguage("btn_improve");
            }

        }
        else
        {
            ExtensionFunction.Visible(RedFixBtn.transform.parent, false);
            ExtensionFunction.Visible(StrenthBtn, false);
            ExtensionFunction.Visible(StrenthMaxBtn, false);
            ExtensionFunction.Visible(DevBtn, true);
        }


        // Unlocked cores use their current property values, and locked ones use the base defaults.
        // The slider positions come from separate ratio methods on info.
        var attr = info.IsUnlocked ? info.NowProperty : info.BaseInfo.defaultPropertyl;
        var nitroSpend = attr.maxNitro;
        var emission = attr.GetEmission();
        var speed = attr.GetScoreAddition();
        AttSliderProgress[0].text = nitroSpend.ToString();
        AttSliderProgress[1].text = emission.ToString();
        AttSliderProgress[2].text = speed;
        AttSlider[0].value = info.GetMaxNitroPer();
        AttSlider[1].value = info.GetCustomSpeedPer();
        AttSlider[2].value = info.GetScoreAddtionPer();

        // Base cores have no type icon. Other types pass their enum value as the icon content.
        if (info.BaseInfo.CoreType != CoreTreeType.Base)
        {            
            ExtensionFunction.Visible(CoreTypeIcon, true);
            CoreTypeIcon.SetContent((int)info.BaseInfo.CoreType);
        }
        else
        {
           
            ExtensionFunction.Visible(CoreTypeIcon, false);
        }
    }
    /// <summary>
    /// Uses the same algorithm as CoreTreeItem.SyncStarList. All stars are hidden, the first MaxLv
    /// are shown (cloned as needed), and child 0 lights for indexes below nowLv.
    /// </summary>
    private void SyncStarList(int nowLv, int MaxLv)
    {
        for (int i = 0; i < starList.Count; i++)
        {
            ExtensionFunction.Visible(starList[i], false);
        }
        for (int i = 0; i < MaxLv; i++)
        {
            if(i > starList.Count - 1)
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

    void AddSplit()
    {
        // Unowned cores show a tip and stop. Owned cores open the guide for the core's chip id.
        if(!currentInfo.IsHas)
        {
            GameManager.getInstance().ShowUITip(ExtensionFunction.GetLanguage("10050"));
            return;
        }

        LuaCavManager.PushCavNode(UIRootType.PopGuide, currentInfo.BaseInfo.coreChipId);
    }

    void OnCoreEvolute()
    {
        if(!currentInfo.IsHas)
        {
            GameManager.getInstance().ShowUITip(ExtensionFunction.GetLanguage("10050"));
            return;
        }
        // When evolution is possible, a request is sent with RefreshCurrent as the callback.
        // Otherwise an error tip shows.
        if (currentInfo.CanEvolute)
        {
            Message_Core.SendNitroEvoluteMessage(currentInfo.Id, RefreshCurrent);
        }
        else
        {
            LuaCavManager.PushCavNode(UIRootType.TipMessage, MessageArgsFactory.CreateErrorNorArg("tip_split_miss"));
        }
    }

    void OnUpgrade()
    {
        // Opens the upgrade popup with the current core id and 1.
        LuaCavManager.PushCavNode(UIRootType.PopCore, currentInfo.Id, 1);
    }

    void OnFixBtn()
    {
        // The confirmation text embeds the gold repair cost. A different wording is used when a
        // repair is needed.
        var cost = currentInfo.GoldRepairCost;
        string tipKey = string.Empty;
        if (currentInfo.NeedFix())
        {
            tipKey = string.Format(ConfigDataModel.getInstance().GetBpWord(LanguageConstantType.tip_repair_core), cost);
        }
        else
        {
            tipKey = string.Format(ExtensionFunction.GetLanguage("tip_repair"), cost);
        }

        // At full durability, a tip shows for 2 and the handler stops before any dialog.
        if(currentInfo.FatigueInfo.IsMax)
        {
            GameManager.DynamicWin.ShowTips(ExtensionFunction.GetLanguage("repair_tip3"), 2);
            return;
        }

        // If no repair is possible and durability is not full, nothing happens.
        if (currentInfo.CanFatigueRepair)
        {
            LuaCavManager.PushCavNode(UIRootType.TipMessage, MessageArgsFactory.CreateNormalConfirmArg(tipKey, ConfirmWordType.Fix, CancelWordType.Ignore, new UnityEngine.Events.UnityAction(() =>
            {
                // Re-checked on confirm because state may change while the dialog is open. The
                // dialog is popped either way.
                if (currentInfo.CanFatigueRepair)
                {                    
                    Message_Core.SendNitroRepairMessage1(currentInfo.Id, RefreshCurrent);
                }
                LuaCavManager.PopCavNode(UIRootType.TipMessage);
            }), null));
        }
    }

    Coroutine refreshDurabilityCor;

    /// <summary>
    /// Runs until stopped, either on close or by the next render. It refreshes immediately and then
    /// once per second.
    /// </summary>
    IEnumerator IERefreshDurability()
    {
        while(true)
        {
            RefreshDurability();
            yield return new WaitForSeconds(1);
        }
    }
    
    void RefreshDurability()
    {
        // Durability is only shown for owned cores, so unowned ones are skipped.
        if (currentInfo != null && currentInfo.IsHas)
        {
            SetDurabilityValue(currentInfo.FatigueInfo.GetProcess());
        }
    }

    void OnTreeBtn()
    {
        // Passes the current core id as the argument. CoreTreeView treats an int render parameter
        // as its chosen core.
        LuaCavManager.PushCavNode(UIRootType.CoreTree, currentInfo.Id);
    }
}
