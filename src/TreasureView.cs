/*
 * Drives the treasure run preparation screen. Each render reads the current TreasureSpaceInfo from
 * the manager, and Init uses it to fill titles, rules, bonuses, remaining runs, start items, the
 * best reward icon and the recommendation bubbles. SetAv places the last used rabbit and core and
 * slides the slot into view before the model starts to spin. The Go button checks stamina, then
 * goes through SendNitroBrokenAsk to TreasureSpaceStart, which either opens an ad tip or enters
 * the level. Closing stops the core effect, halts the spin and resets the back button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class TreasureView : UIScriptBase
{
	public Text TitleText;
	public Text DescText;
	public SingleUIResponse RuleBtn;
	public Text ItemTitleText;
    public SingleUIResponse DetailBtn;
	public Text KeyNumsText;
	public SingleUIResponse GoBtn;
    public Text lbApCost;
	public Text btnFightText;
    public SingleUIResponse btnRabbit;
    public SingleUIResponse btnCore;
    public RectTransform bubbleRabbit;
    public RectTransform bubbleCore;
    public Text lbBubbleRabbit;
    public Text lbBubbleCore;
    public Text lbExtraPercent;
    public Text lbExtraScorePercent;
    public Text lbScore;
    public uGUICommonIcon bestRewardItem;
    public SingleUIResponse btnMoreReward;
   
    /// <summary>
    /// Filled by ItemsCreater in Init without a prefab; TreasureSpaceStart reads it and may hand it
    /// to the ad tip.
    /// </summary>
    public List<RaceStartItem> StartItems = new List<RaceStartItem>();

    List<EndlessDetailItem> DetailItems = new List<EndlessDetailItem>();

    public GameObject DetailPanel;
    public GameObject DetailItemPrefab;
    public GameObject RulePanl;
    public Text RuleText;
    public Image BackgroundImage;

    public GameObject bgEfx;

    /// <summary>
    /// Refreshed from the manager at the start of every render; Init, SetAv and the click handlers
    /// all read it.
    /// </summary>
    TreasureSpaceInfo _curInfo;

    [SerializeField]
    public Vector3 ModelQuaternion;
    public Transform avPoint;
    Transform model3d;

    /// <summary>
    /// Set only when the slide-in tween completes and cleared on close; Update turns the model only
    /// while this is true.
    /// </summary>
    bool modelRotation;

    /// <summary>
    /// InitPanel hides the panels and the template first. The background effect stays hidden until
    /// SetAv's tween finishes.
    /// </summary>
    private void Start()
    {
        InitPanel();
		GoBtn.AddEvent(OnGoBtn, UnityEngine.EventSystems.EventTriggerType.PointerClick);
        btnRabbit.AddEvent(OnBtnRabbitClick, UnityEngine.EventSystems.EventTriggerType.PointerClick);
        btnCore.AddEvent(OnBtnCoreClick, UnityEngine.EventSystems.EventTriggerType.PointerClick);
        btnMoreReward.AddEvent(OnBtnMoreRewardClick, UnityEngine.EventSystems.EventTriggerType.PointerClick);

        bgEfx.Visible(false);
    }

    protected override void ImplentOnRender()
    {
        _curInfo = TreasureSpaceManager.getInstance().GetTSInfo();
        // A parameter sends the back button to BackToTreasureMain. Clearing it stops later renders
        // without a new parameter from registering again, and CloseOnRender restores the default.
        if (GetPara() != null)
        {
            LuaCmdSender.SendLuaCommander(LuaCmdType.SetBackBtnCallback, new UnityEngine.Events.UnityAction(BackToTreasureMain));
            SetPara(null);
        }
        
        // _curInfo must already be set here, because Init and SetAv both read it.
        Init(true);
        base.ImplentOnRender();
        SetAv();
        GameManager.HomelandWin.ShowBackgroundCmr(true);
        GameManager.HomelandWin.SetBackgroundBg(BackgroundImage.sprite);
        GameManager.HomelandWin.OpenMainShip(false);

    }

	protected override void CloseOnRender()
    {
        // Mirrors the render: the core effect stops, the spin flag drops so Update stops turning
        // the model, and the back button returns to default.
        ModelObjectLoader.Instance.StartCurNitro(false);
        bgEfx.Visible(false);
        base.CloseOnRender();
        modelRotation = false;
        LuaCmdSender.SendLuaCommander(LuaCmdType.SetBackBtnDefault);
    }

    protected override void OnUpdata()
    {
        base.OnUpdata();
    }

    protected override void Awake()
    {
        base.Awake();
    }

    void Update()
    {
        if (modelRotation  && model3d)
        {
            Vector3 cur = model3d.transform.eulerAngles;
            // Each Update subtracts 10 times fixedDeltaTime degrees from y, so with a
            // fixedDeltaTime of 0.02 the model turns 0.2 degrees per frame.
            model3d.transform.eulerAngles = new Vector3(cur.x, cur.y - 10*Time.fixedDeltaTime, cur.z);
        }
    }

    void SetAv()
    {
        GameManager.HomelandWin.SetSlotTrans(avPoint, 2.1f);
        // The camera target is the avatar of the last used rabbit, and the core shown is the last
        // used core.
        Transform slotTrans = GameHomeland.Ghl.SetCmrTarget(GameManager._Player.GetRabbit(_curInfo.lastRabbitId).NowAvId, false);
        ModelObjectLoader.Instance.SetCurNitro(_curInfo.lastCoreId);
        GameHomeland.Ghl.Toggle3DPlatform(true);
        GameManager.HomelandWin.SetModelRotate(ModelQuaternion);
        model3d = ModelObjectLoader.Instance.GetCurrent().transform;

        Vector3 orgPos = slotTrans.position;
        // The slot is moved 10 units back along its own forward axis and tweened back to where it
        // was over 1 second. Only then do the spin and the background effect start.
        slotTrans.position = slotTrans.position + slotTrans.forward * -10;
        slotTrans.DOMove(orgPos, 1).OnComplete(() =>
        {
            modelRotation = true;
            bgEfx.Visible(true);
        });
    }
  
    private void InitPanel()
    {
        DetailItemPrefab.Visible(false);
        DetailPanel.Visible(false);
        RulePanl.Visible(false);

        // 0.01 is passed with two callbacks; the first shows the rule panel and the second hides
        // it, and the detail button below works the same way.
        RuleBtn.SetLongResponseEvt(0.01f, () =>
        {
            RulePanl.Visible(true);
        }, () =>
        {
            RulePanl.Visible(false);
        });

        DetailBtn.SetLongResponseEvt(0.01f, () =>
        {
            DetailPanel.Visible(true);
        }, () =>
        {
            DetailPanel.Visible(false);
        });

    }
       
    /// <summary>
    /// 初始化界面
    /// </summary>
    private void Init(bool first)
    {
        // Item choices for this type are cleared before the widgets are rebuilt.
        ResetStartItemData();

        //Text
        ItemTitleText.text = ExtensionFunction.GetLanguage("resource_title_4");
        btnFightText.text = ExtensionFunction.GetLanguage("resource_button_1");
        lbApCost.text = _curInfo.ap.ToString();
        string extraDes = string.Empty;
        if (_curInfo.tsType == TreasureSpaceType.Gold)
        {
            // A pieceRabbitId of 0 picks the general gold keys; any other id builds
            // rabbit-specific title and rule keys from that id.
            if (_curInfo.pieceRabbitId == 0)
            {
                TitleText.text = ExtensionFunction.GetLanguage("gold_title1");
                RuleText.text = ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage("gold_title_4"));
            }
            else
            {
                TitleText.text = ExtensionFunction.GetLanguage("char_title_" + _curInfo.pieceRabbitId.ToString());
                RuleText.text = ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage("dalsarex_title_" + _curInfo.pieceRabbitId));
            }
            DescText.text = ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage("gold_title_3"));
            // The factor is a fraction shown as the nearest whole percent: 0.3 gives "+30%".
            extraDes = ConfigDataModel.getInstance().GetBpWordById("name_item_1001") + "+" + Mathf.RoundToInt(_curInfo.extraFactor * 100) + "%";
        }
        else if (_curInfo.tsType == TreasureSpaceType.Energy)
        {
            if (_curInfo.pieceRabbitId == 0)
            {
                TitleText.text = ExtensionFunction.GetLanguage("energy_title1");            
                RuleText.text = ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage("energy_title_4"));
            }
            else
            {
                TitleText.text = ExtensionFunction.GetLanguage("char_title_" + _curInfo.pieceRabbitId.ToString());
                RuleText.text = ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage("dalsarex_title_" + _curInfo.pieceRabbitId));
            }            
            DescText.text = ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage("energy_title_3"));
            extraDes = ConfigDataModel.getInstance().GetBpWordById("name_item_1013") + "+" + Mathf.RoundToInt(_curInfo.extraFactor*100) + "%";  
        }
        lbExtraPercent.text = extraDes;
        // Mathf.RoundToInt rounds halves to even, so a scoreFactor of 0.125 shows as +12%.
        lbExtraScorePercent.text = ConfigDataModel.getInstance().GetBpWordById("tip_attr_1018") + "+" + Mathf.RoundToInt(_curInfo.scoreFactor*100) + "%";
        lbScore.text = _curInfo.bestScore.ToString();
        // Piece runs show the manager's pieceRemainCount instead of the info's own remainCount.
        if (_curInfo.pieceRabbitId == 0)
        {
            KeyNumsText.text = ExtensionFunction.GetLanguage("resource_title_5") + _curInfo.remainCount;
        }
        else
        {
            KeyNumsText.text = ExtensionFunction.GetLanguage("resource_title_5") + TreasureSpaceManager.getInstance().pieceRemainCount;
        }
                 
        List<DataStartItem> sItems = RacePrepareManager.Instance.GetStartItemInfo((int)_curInfo.tsType);

        // Start items get no prefab and receive first, while detail items are copies of the hidden
        // DetailItemPrefab; both are built from the same list.
        ItemsCreater.getInstance().Create<RaceStartItem, DataStartItem>("treasureStartItem",
           StartItems, sItems, null, null, null,
           true, first);
        ItemsCreater.getInstance().Create<EndlessDetailItem, DataStartItem>("treasureDetailItem",
          DetailItems, sItems, DetailItemPrefab, null, null,
          true);

        bool hasReward = false;
        // The reward list is looked up by GetTypeOrPieceRabbitId, the same value
        // OnBtnMoreRewardClick passes to the popup. Bands use the same strict bounds as
        // ScoreRewardItem, and if several bands match, the last one's icon stays.
        List<DataScoreReward> drSreList = ConfigDataModel.getInstance().GetScoreRewardList(_curInfo.GetTypeOrPieceRabbitId());
        for (int i = 0; i < drSreList.Count; i++)
        {
            DataScoreReward dsre = drSreList[i];
            if (dsre.scoreMin < _curInfo.bestScore && (_curInfo.bestScore < dsre.scoreMax || dsre.scoreMax == -1))
            {
                hasReward = true;
                bestRewardItem.ShowIcon(ResourceManager.PackRewardBasePara(new RewardItem(dsre.scoreUiReward)));
            }
        }

        // When no band matches, including a best score sitting exactly on a bound, the icon is
        // left empty.
        if (!hasReward)
        {
            bestRewardItem.ShowEmptyIcon();
        }

        // A bubble appears only when the recommended rabbit or core differs from the last used
        // one.
        if (_curInfo.rabbitId == _curInfo.lastRabbitId)
        {
            bubbleRabbit.gameObject.SetActive(false);
        }
        else
        {
            bubbleRabbit.gameObject.SetActive(true);
        }

        if (_curInfo.coreId == _curInfo.lastCoreId)
        {
            bubbleCore.gameObject.SetActive(false);
        }
        else
        {
            bubbleCore.gameObject.SetActive(true);
        }

        // "eng" puts the name first, with a space before the recommend text; every other language
        // puts the recommend text first with no space.
        switch (GameManager.languageShortName)
        {
            default:
                lbBubbleRabbit.text = ExtensionFunction.GetLanguage("recommend_mode") + ExtensionFunction.GetLanguage(ConfigDataModel.getInstance().GetRabbitBase(_curInfo.rabbitId).rabbitName);
                lbBubbleCore.text = ExtensionFunction.GetLanguage("recommend_mode") + ExtensionFunction.GetLanguage(ConfigDataModel.getInstance().GetCoreBaseInfo(_curInfo.coreId).coreName);
                break;
            case "eng" :
                lbBubbleRabbit.text = ExtensionFunction.GetLanguage(ConfigDataModel.getInstance().GetRabbitBase(_curInfo.rabbitId).rabbitName) + " " + ExtensionFunction.GetLanguage("recommend_mode");
                lbBubbleCore.text = ExtensionFunction.GetLanguage(ConfigDataModel.getInstance().GetCoreBaseInfo(_curInfo.coreId).coreName) + " " + ExtensionFunction.GetLanguage("recommend_mode");
                break;
        }
        
    }

    private void ResetStartItemData()
    {
        List<DataStartItem> sItems = RacePrepareManager.Instance.GetStartItemInfo((int)_curInfo.tsType);
        
        foreach (DataStartItem dsItem in sItems)
        {
            dsItem.isChoosen = false;
        }
    }

    /// <summary>
    /// 开始点击
    /// </summary>
	private void OnGoBtn()
	{
        // Without enough stamina for ap nothing more happens here; with enough, TreasureSpaceStart
        // runs as the callback of SendNitroBrokenAsk.
        if (ResourceManager.HaveEnoughRes(ResType.Stamina, _curInfo.ap))
        {
            Message_Core.SendNitroBrokenAsk(TreasureSpaceStart);
        }
    }

    private void OnBtnRabbitClick()
    {
        GameHomeland.Ghl.OnRabbitEnterWithParam(_curInfo.lastRabbitId, (int)_curInfo.tsType);
    }

    private void OnBtnCoreClick()
    {
        GameHomeland.Ghl.OnCoreEnter((int)_curInfo.tsType);
    }

    private void OnBtnMoreRewardClick()
    {
        // The popup receives the same id used for the reward list in Init, and TreasureRewardView
        // casts it back to int.
        LuaCavManager.PushCavNode(UIRootType.PopTreasureReward, _curInfo.GetTypeOrPieceRabbitId());
    }

	private void TreasureSpaceStart()
	{
        // The flag becomes true if any start item has Info and is not chosen. It is then forced
        // false when cpmInfo is not active or the info's remainCount is 0 or less.
        bool isNoLostAvaliable = false;
        for (int i = 0; i < StartItems.Count; i++)
        {
            if (StartItems[i].Info != null && !StartItems[i].IsChoosen)
            {
                isNoLostAvaliable = true;
                break;
            }
        }

        JalraVio.GalleTec.CPMInfo cpmInfo = GalleTecPush.QueryCPM(GalleTecPush.CpmActType.GiftEndless);
        if (!cpmInfo.isActive)
            isNoLostAvaliable = false;

        TreasureSpaceInfo tpInfo = TreasureSpaceManager.getInstance().GetTSInfo();
        if (tpInfo.remainCount <= 0)
            isNoLostAvaliable = false;
        
        if (isNoLostAvaliable)
        {
            // Random.Range with ints excludes 101, giving values 1 to 100. Values 22 to 100 open
            // the ad tip, 79 times in 100; otherwise the level starts directly.
            if (Random.Range(1, 101) > 21)
            {
                // The tip receives the start item widgets and the current info under these keys.
                System.Collections.Hashtable hash = new System.Collections.Hashtable();
                hash["StartItems"] = StartItems;
                hash["_curInfo"] = _curInfo;
                LuaCavManager.PushCavNode(UIRootType.TipMessageAd, hash);
            }
            else
            {
                Message_Level.SendLevelEnterMessage((int)(_curInfo.tsType), RaceType.Treasure, 0);
            }
        }
        else
        {
            // Both paths that skip the tip enter the level with the same arguments.
            Message_Level.SendLevelEnterMessage((int)(_curInfo.tsType), RaceType.Treasure, 0);
        }
	}

    private void BackToTreasureMain()
    {
        // A pieceRabbitId of 0 returns to the treasure main screen and any other id to the piece
        // screen, matching the branch Init used for titles.
        if (_curInfo.pieceRabbitId == 0)
        {
            GameHomeland.Ghl.OnTreasureMainEnter(true);
        }
        else
        {
            GameHomeland.Ghl.OnPieceMainEnter(true);
        }
    }

    public void UnselectAllRabbits()
    {
    }

    public void UnselectAllCores()
    {
        
    }
}
