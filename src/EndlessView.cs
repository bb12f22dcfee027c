/*
 * Drives the endless-mode entry screen. Start builds the fixed parts: it hides prefabs and popups,
 * wires the buttons and sets localized text. ImplentOnRender rebuilds the start-item and detail
 * lists, starts a looping background sound and flies the camera to the race avatar, which then
 * spins in FixedUpdate. CloseOnRender undoes the sound, camera and spin. The Go button checks
 * endless keys and hands EndlessStart to SendNitroBrokenAsk.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class EndlessView : UIScriptBase
{
    public GameObject bgEfx;
    [SerializeField]
    public Vector3 ModelQuaternion;
    public Transform avPoint;
    private Transform model3d;
    /// <summary>
    /// Set true only when the camera fly-in finishes; cleared on close.
    /// </summary>
    private bool modelRotation = false;

    public Text TitleText;
    public SingleUIResponse RuleBtn;
    public Text DescText;
    public Text ItemTitleText;

    public SingleUIResponse DetailBtn;
    public Text KeyNumsText;
    public SingleUIResponse GoBtn;
    public Text GoKeyCostText;
    public Text GoText;

    public GameObject StartItemPrefab;

    public GameObject DetailPanel;
    public GameObject DetailItemPrefab;

    public GameObject RulePanl;
    public Text RuleText;

    public Image BackgroundImage;

    AudioSource bgSound;

    public List<RaceStartItem> StartItems = new List<RaceStartItem>();
    List<EndlessDetailItem> DetailItems = new List<EndlessDetailItem>();

    // Use this for initialization
    void Start()
    {
        InitPanel();
        InitText();
        GoBtn.AddEvent(OnGoBtn, EventTriggerType.PointerClick);
        bgEfx.Visible(false);
    }

    protected override void ImplentOnRender()
    {
        bgSound = AudioManager.GetInstance().Play2DEffect("sound_endless_bg1", true);

        GuideEventSender.SendCanvasOpenEvt(UIRootType.Endless);

        Init(true);
        base.ImplentOnRender();
        SetAv();
        GameManager.HomelandWin.ShowBackgroundCmr(true);
        GameManager.HomelandWin.SetBackgroundBg(BackgroundImage.sprite);

        GameManager.HomelandWin.OpenMainShip(false);

        bgEfx.Visible( true);
    }

    protected override void CloseOnRender()
    {
        // Stops the loop ImplentOnRender started; bgSound keeps its handle for this.
        AudioManager.GetInstance().StopLoopEffect(bgSound);

        GameManager.HomelandWin.ShowBackgroundCmr(false);
        modelRotation = false;
        ModelObjectLoader.Instance.StartCurNitro(false);

        bgEfx.Visible( false);

        base.CloseOnRender();
    }

    protected override void OnUpdata()
    {
        // Redraws the key count on every OnUpdata, so changes show while the screen is open.
        RefreshKeyNum();
        base.OnUpdata();
    }

    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Turns the model by -10 degrees per second about Y, scaled by the fixed step (0.2 degrees per
    /// step at 0.02 s). The Unity null check skips a destroyed model.
    /// </summary>
    void FixedUpdate()
    {
        if (modelRotation && model3d)
        {
            Vector3 euler = model3d.transform.eulerAngles;
            model3d.transform.eulerAngles = new Vector3
                (euler.x,
                  euler.y - 10f * Time.fixedDeltaTime,
                  euler.z);
        }
    }


    private void RefreshKeyNum()
    {
        KeyNumsText.text = "trophy_title_49".GetLanguage() + GameManager._Player.GetEndlessKey();
    }

    private void SetAv()
    {
        GameManager.HomelandWin.SetSlotTrans(avPoint, 2.1f, -1);

        Transform cam = GameHomeland.Ghl.SetCmrTarget(GameManager._Player.GetOnRaceAv(), false);

        GameHomeland.Ghl.Toggle3DPlatform(false, true);
        ModelObjectLoader.Instance.StartCurNitro( true);

        GameManager.HomelandWin.SetModelRotate(ModelQuaternion);
        // Caches the loaded model's transform for FixedUpdate to rotate.
        model3d = ModelObjectLoader.Instance.GetCurrent().transform;

        // Pulls the camera 10 units back along its view direction, then tweens it back over 1 s.
        // Rotation and the background effect start only on completion.
        Vector3 v = cam.position;
        cam.position += cam.forward * -10f;
        cam.DOMove(v, 1f).OnComplete(() =>
        {
            modelRotation = true;
            bgEfx.Visible( true);
        });
    }

    private void InitPanel()
    {
        StartItemPrefab.Visible( false);
        DetailItemPrefab.Visible( false);

        DetailPanel.Visible( false);
        RulePanl.Visible( false);

        // The first callback shows the rule panel and the second hides it; the detail button
        // follows the same pattern.
        RuleBtn.SetLongResponseEvt(0.01f, () =>
        {
            RulePanl.Visible( true);
        }, () =>
        {
            RulePanl.Visible( false);
        });

        DetailBtn.SetLongResponseEvt(0.01f, () =>
        {
            DetailPanel.Visible( true);
        }, () =>
        {
            DetailPanel.Visible( false);
        });
    }

    private void InitText()
    {
        TitleText.text = "trophy_title_1".GetLanguage();
        DescText.text = ("cake_title_3").GetLanguage().ReplaceSymbol();
        ItemTitleText.text = "resource_title_4".GetLanguage();
        GoText.text = "resource_button_1".GetLanguage();
        GoKeyCostText.text = "x" + GlobalConstant.Endless_Key_Cost.ToString();
        RuleText.text = ("cake_title_4").GetLanguage().ReplaceSymbol();
    }

    private void Init(bool first)
    {
        // Clears isChoosen on the start-item data before the lists are rebuilt, so an earlier
        // selection does not carry over.
        RestStartItemData();
        RefreshKeyNum();

        List<DataStartItem> dataList = RacePrepareManager.Instance.GetStartItemInfo(1);

        // Both lists use GetStartItemInfo(1); only the start-item list receives the first flag.
        ItemsCreater.getInstance().Create<RaceStartItem, DataStartItem>
            ("EndlessStartItem", StartItems, dataList, StartItemPrefab, null, null, true, first);
        ItemsCreater.getInstance().Create<EndlessDetailItem, DataStartItem>
            ("EndlessDetailItem", DetailItems, dataList, DetailItemPrefab, null, null, true);

        bool control = GameManager._Player.IsEndlessAct;
    }
    private void RestStartItemData()
    {
        List<DataStartItem> dataList = RacePrepareManager.Instance.GetStartItemInfo(1);
        foreach (DataStartItem item in dataList)
        {
            item.isChoosen = false;
        }
    }

    void OnGoBtn()
    {
        // Nothing happens unless the player holds at least Endless_Key_Cost endless keys; in that
        // case SendNitroBrokenAsk receives EndlessStart as its callback.
        if (ResourceManager.HaveEnoughRes(ResType.EndlessKey, GlobalConstant.Endless_Key_Cost))
        {
            Message_Core.SendNitroBrokenAsk(EndlessStart);
        }
    }

    private void EndlessStart()
    {
        // Requests level entry as RaceType.Endless with CakeReadyManager's match type, then stops
        // the background loop.
        Message_Level.SendLevelEnterMessage(999, RaceType.Endless, (int)CakeReadyManager.getInstance().GetMatchType);
        AudioManager.GetInstance().StopLoopEffect(bgSound);
    }
}
