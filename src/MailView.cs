/*
 * Drives a tabbed mail window with five lists: Apply, Gift, System, Unlock and Notification. A
 * toggle's on event calls SelectPanel, which uses ChangeGride to show that tab's scroll view,
 * record the tab in panelStatus, and refresh counts and reminder badges. It then either builds
 * items from the shared MailModel's cached list or sends a request for that list. Awake registers
 * MailViewAction as the model's callback; its actions build items, play delete animations or hide
 * everything. Notifications skip the model and are fetched and deleted through GalleTec with
 * callbacks. Awake must run before Start, because Start's first SelectPanel reads model.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using JalraVio;

public class MailView : UIScriptModule
{
    #region 文本描述
    private const string languageStr1 = "成功向所有好友赠送一点体力";
    #endregion

    #region 成员变量
    /// <summary>
    /// Set by ReOpen and cleared by the next Create, so the reopen argument passed to ItemsCreater
    /// is true for exactly one build.
    /// </summary>
    private bool reopen;
    public Text StrText1;
    public Text StrText1_1;
    public Text StrText2;
    public Text StrText2_1;
    public Text StrText3;
    public Text StrText3_1;
    public Text StrText4;
    public Text StrText5;
    public Text StrText6;
    public Text StrText7;

    public Text StrText8;
    public Text StrText9;
    public Text StrText10;
    public Text StrText10_1;

    public GameObject Item1Prefab;
    public GameObject Item2Prefab;
    public GameObject Item3Prefab;
    public GameObject Item4Prefab;
    public GameObject notificationPrefab;

    public GameObject ApplyGride;
    public GameObject GiftGride;
    public GameObject SysMailGride;
    public GameObject UnlockGride;
    public GameObject NotificationGrid;

    public GameObject ApplyScroll;
    public GameObject GfitScroll;
    public GameObject SysScroll;
    public GameObject UnlockScroll;
    public GameObject NotificationScroll;

    public Toggle ApplyPanelBtn;
    public Toggle GiftPanelBtn;
    public Toggle SysPanelBtn;
    public Toggle UnlockPanelBtn;
    public Toggle NotificationPanelBtn;

    public GameObject TogApplyFG;
    public GameObject TogGiftFG;
    public GameObject TogSysFG;
    public GameObject TogUnlockFG;
    public GameObject TogNotificationFG;

    public SingleUIResponse AllIgnoreBtn;
    public SingleUIResponse AllAcceptBtn;
    public SingleUIResponse allClear_Button;

    public Button GiftAllIgnoreBtn;
    public Button GiftAllAgreeBtn;

    public SingleUIResponse UnlockAllOkBtn;
    public SingleUIResponse UnlockAllNoBtn;

    public List<GameObject> Remind = new List<GameObject>();

    public Text MailCounText;
    public Text NoMailText;
    public Text RewardContText;
    public Text GiveCountText;
    public Text SysMailCountText;
    public Text UnlockCountText;
    public Text Tips1;

    private MailModel model;
    /// <summary>
    /// Current tab: 0 until a tab is first shown, then 1 Apply, 2 Gift, 3 System, 4 Unlock and 5
    /// Notification, as set in ChangeGride. RefreshRemind compares it with (int)MailListType, so
    /// the badge logic relies on the enum's integer values following this numbering.
    /// </summary>
    private int panelStatus;
    /// <summary>
    /// Item components that ItemsCreater builds for each tab; code reads them through the
    /// properties below.
    /// </summary>
    private List<MailItem1> _ApplyItems = new List<MailItem1>();
    private List<MailItem2> _GiftItems = new List<MailItem2>();
    private List<MailItem3> _SysItems = new List<MailItem3>();
    private List<MailItem4> _UnlockItems = new List<MailItem4>();
    private List<NotificationItem> _notificationItems = new List<NotificationItem>();
    #endregion

    #region 属性
    /// <summary>
    /// Each getter calls ListRemoveNull on the backing list before returning it, so loops over the
    /// property work on the cleaned list; the setter swaps the list without that step.
    /// </summary>
    private List<MailItem1> ApplyItems
    {
        get
        {
            _ApplyItems.ListRemoveNull<MailItem1>();
            return _ApplyItems;
        }
        set { _ApplyItems = value; }
    }
    private List<MailItem2> GiftItems
    {
        get
        {
            _GiftItems.ListRemoveNull<MailItem2>();
            return _GiftItems;
        }
        set { _GiftItems = value; }
    }
    private List<MailItem3> SysItems
    {
        get
        {
            _SysItems.ListRemoveNull<MailItem3>();
            return _SysItems;
        }
        set { _SysItems = value; }
    }
    private List<MailItem4> UnlockItems
    {
        get
        {
            _UnlockItems.ListRemoveNull<MailItem4>();
            return _UnlockItems;
        }
        set { _UnlockItems = value; }
    }

    private List<NotificationItem> notificationItems
    {
        get
        {
            _notificationItems.ListRemoveNull<NotificationItem>();
            return _notificationItems;
        }
        set { _notificationItems = value; }
    }
    #endregion

    /// <summary>
    /// Takes the player's mail model and hands it MailViewAction as its callback before Start makes
    /// its first SelectPanel call.
    /// </summary>
    private void Awake()
    {
        model = GameManager._Player.GetMail;
        model.SetMailAction = MailViewAction;
        InitString();
    }

    /// <summary>
    /// Opens the System tab by calling SelectPanel directly, not by changing any toggle's isOn.
    /// </summary>
    private void Start()
    {
        InitBtnEvent();
        InitAction();
        SelectPanel(true, MailListType.System);
    }

    public override void OnImplent(UIScriptBase script)
    {
        base.OnImplent(script);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    /// <summary>
    /// Each tab toggle passes its own type to SelectPanel. SelectPanel drops the off event, so when
    /// tabs switch only the toggle turned on acts.
    /// </summary>
    private void InitBtnEvent()
    {
        ApplyPanelBtn.onValueChanged.AddListener(delegate(bool b) { SelectPanel(b, MailListType.Apply); });
        GiftPanelBtn.onValueChanged.AddListener(delegate(bool b) { SelectPanel(b, MailListType.Gift); });
        SysPanelBtn.onValueChanged.AddListener(delegate(bool b) { SelectPanel(b, MailListType.System); });
        UnlockPanelBtn.onValueChanged.AddListener(delegate(bool b) { SelectPanel(b, MailListType.Unlock); });
        NotificationPanelBtn.onValueChanged.AddListener(delegate(bool b) { SelectPanel(b, MailListType.Notification); });

        // Bulk actions send only a MailOpType, with null and an empty string in the other
        // arguments.
        AllIgnoreBtn.AddEvent(delegate { Message_Mail.SendApplyMail(MailOpType.AllIgnore, null, string.Empty); },
            EventTriggerType.PointerClick);
        AllAcceptBtn.AddEvent(delegate { Message_Mail.SendApplyMail(MailOpType.AllAgree, null, string.Empty); },
            EventTriggerType.PointerClick);

        GiftAllAgreeBtn.onClick.AddListener(delegate
        {
            Message_Mail.SendGiftMail(MailOpType.AllAgree, null, string.Empty);
        });
        GiftAllIgnoreBtn.onClick.AddListener(delegate
        {
            Message_Mail.SendGiftMail(MailOpType.AllIgnore, null, string.Empty);
        });

        // Unlock bulk calls take the empty string first and null second, the reverse of the Apply
        // and Gift calls.
        UnlockAllOkBtn.AddEvent(delegate { Message_Mail.SendUnlockMail(MailOpType.AllAgree, string.Empty, null); },
            EventTriggerType.PointerClick);
        UnlockAllNoBtn.AddEvent(delegate { Message_Mail.SendUnlockMail(MailOpType.AllIgnore, string.Empty, null); },
            EventTriggerType.PointerClick);

        allClear_Button.AddEvent(DeleteNotification, EventTriggerType.PointerClick);
        // Apply and Gift tabs are hidden, and the other three toggles are laid out 149 units apart
        // from x = -262: System at -262, Unlock at -113, Notification at 36. Each line reads the x
        // the line before it just set, so their order matters; Notification also copies Unlock's y
        // and z.
        ApplyPanelBtn.gameObject.SetActive(false);
        GiftPanelBtn.gameObject.SetActive(false);
        NotificationPanelBtn.gameObject.SetActive(true);
        SysPanelBtn.transform.localPosition = new Vector3(-262, SysPanelBtn.transform.localPosition.y, SysPanelBtn.transform.localPosition.z);
        UnlockPanelBtn.transform.localPosition = new Vector3(SysPanelBtn.transform.localPosition.x + 149, UnlockPanelBtn.transform.localPosition.y, UnlockPanelBtn.transform.localPosition.z);
        NotificationPanelBtn.transform.localPosition = new Vector3(UnlockPanelBtn.transform.localPosition.x + 149, UnlockPanelBtn.transform.localPosition.y, UnlockPanelBtn.transform.localPosition.z);
    }

    //初始化下界面文字
    public void InitString()
    {
        // The 'all agree' label comes from GetBpWordById, not FormatLang, and is reused for
        // StrText5 and StrText9.
        string possess_action_title = ConfigDataModel.getInstance().GetBpWordById("btn_all_agree");
        Tips1.text = uGUIPlayTool.FormatLang(LanguageConstantType.tip_system_mail_time);

        // Paired labels such as StrText1 and StrText1_1 get the same string through chained
        // assignment.
        StrText1.text = StrText1_1.text = uGUIPlayTool.FormatLang(LanguageConstantType.tip_new_friend);
        StrText2.text = StrText2_1.text = uGUIPlayTool.FormatLang(LanguageConstantType.tip_friend_gift);
        StrText3.text = StrText3_1.text = uGUIPlayTool.FormatLang(LanguageConstantType.tip_system_notice);
        StrText4.text = uGUIPlayTool.FormatLang(LanguageConstantType.btn_all_ignore);
        StrText5.text = possess_action_title;
        StrText6.text = uGUIPlayTool.FormatLang(LanguageConstantType.tip_today_last_num);
        StrText7.text = uGUIPlayTool.FormatLang(LanguageConstantType.tip_gift_num);

        StrText8.text = uGUIPlayTool.FormatLang(LanguageConstantType.btn_all_ignore);
        StrText9.text = possess_action_title;
        NoMailText.text = uGUIPlayTool.FormatLang(LanguageConstantType.tip_NoMail);
        StrText10.text = StrText10_1.text = ConfigDataModel.getInstance().GetBpWordById("tip_star_request");

    }

    private void InitAction()
    {

    }

    /// <summary>
    /// Does nothing while no tab has been shown yet (panelStatus 0). Otherwise it flags reopen and
    /// switches back to the System tab, so the next Create builds with reopen set.
    /// </summary>
    public void ReOpen()
    {
        if (panelStatus != 0)
        {
            reopen = true;
            SelectPanel(true, MailListType.System);
        }
    }

    private void SelectPanel(bool status, MailListType type)
    {
        // Toggle off events arrive with status false and are ignored.
        if (!status) return;
        // Switches the visible panel and refreshes counts from current data first; items are built
        // afterwards, either here or when the model reports back.
        ChangeGride(type);

        if (type == MailListType.Notification)
        {
            RefreshNotification();
        }
        else if (!model.GetFlagWithType(type) || type == MailListType.Unlock)
        {
            // This branch runs when the model's flag for the type is false, or always for Unlock,
            // so Unlock is fetched again even when cached. Unlock items are hidden here whichever
            // tab is being requested.
            for (int i = 0; i < UnlockItems.Count; i++)
            {
                UnlockItems[i].Visible(false);
            }
            // No items are built here; Create runs later, when MailViewAction receives MailGot.
            Message_Mail.GetMailList(type);
        }
        else
        {
            // Flag set and tab not Unlock: builds straight from the model's cached list, with no
            // request.
            Create(type);
        }
    }

    private void RefreshNotification()
    {
        // Notifications come from GalleTec, not from the mail model; OnRefreshNotification
        // receives the result.
        GalleTec.RefreshNotification(OnRefreshNotification);
    }

    /// <summary>
    /// On success, builds notification items with a null parent argument, unlike Create, which
    /// passes the tab's grid. On failure it shows the system-busy server message.
    /// </summary>
    private void OnRefreshNotification(bool isSuccess, object userData)
    {
        if (isSuccess)
        {
            GalleTec.NotificationInfo notificationsInfo = GalleTec.GetNotificationInfo();
            // The notification array is copied into a List for ItemsCreater; an empty array gives
            // an empty list.
            List<GalleTec.Notification> notifications = new List<GalleTec.Notification>();
            notifications.AddRange(notificationsInfo.notifications);
            ItemsCreater.getInstance().Create<NotificationItem, GalleTec.Notification>("Notification", notificationItems, notifications, notificationPrefab,
                null, null, true);
        }
        else
        {
            MessageServerError msgArg = MessageArgsFactory.CreateSrvErrorArg("system_busy_tip", null);
            GameManager.DynamicWin.ShowServerModule(msgArg);
        }
    }

    /// <summary>
    /// Builds one mail tab's items from the model's cached list, using that tab's prefab and grid.
    /// Notification has no case here, so for that type nothing is built and only reopen is cleared.
    /// </summary>
    private void Create(MailListType type)
    {
        List<MailInfoBase> list = model.GetMailLilst(type);
        // reopen is read once, so the build uses its value from before it is cleared below.
        bool isReOpen = reopen;

        switch (type)
        {
            case MailListType.Apply:
                {
                    ItemsCreater.getInstance().Create<MailItem1, MailInfoBase>("MailApply", ApplyItems, list, GetItemPrefab(type), GetGride(type), null, true, isReOpen);
                    break;
                }

            case MailListType.Gift:
                {
                    ItemsCreater.getInstance().Create<MailItem2, MailInfoBase>("MailGift", GiftItems, list, GetItemPrefab(type), GetGride(type), null, true, isReOpen);
                    break;
                }

            case MailListType.System:
                {
                    ItemsCreater.getInstance().Create<MailItem3, MailInfoBase>("MailSys", SysItems, list, GetItemPrefab(type), GetGride(type), null, true, isReOpen);
                    break;
                }

            case MailListType.Unlock:
                {
                    ItemsCreater.getInstance().Create<MailItem4, MailInfoBase>("MailUnlock", UnlockItems, list, GetItemPrefab(type), GetGride(type), null, true, isReOpen);
                    break;
                }
        }

        if (reopen)
        {
            reopen = false;
        }
    }

    //Toggle切换界面
    private void ChangeGride(MailListType type)
    {
        ApplyScroll.SetActive(false);
        GfitScroll.SetActive(false);
        SysScroll.SetActive(false);
        UnlockScroll.SetActive(false);
        NotificationScroll.SetActive(false);

        TogApplyFG.SetActive(false);
        TogGiftFG.SetActive(false);
        TogSysFG.SetActive(false);
        TogUnlockFG.SetActive(false);
        TogNotificationFG.SetActive(false);

        // Notification items are hidden on every switch, even back to Notification, and stay
        // hidden until OnRefreshNotification builds them again.
        for (int i = 0; i < notificationItems.Count; i++)
        {
            notificationItems[i].Visible(false);
        }

        switch (type)
        {
            case MailListType.Apply:
                {
                    ApplyScroll.SetActive(true);
                    RestScrollPos(ApplyGride);
                    TogApplyFG.SetActive(true);
                    panelStatus = 1;
                    break;
                }

            case MailListType.Gift:
                {
                    GfitScroll.SetActive(true);
                    RestScrollPos(GiftGride);
                    TogGiftFG.SetActive(true);
                    panelStatus = 2;
                    break;
                }

            case MailListType.System:
                {
                    SysScroll.SetActive(true);
                    RestScrollPos(SysMailGride);
                    TogSysFG.SetActive(true);
                    panelStatus = 3;
                    break;
                }

            case MailListType.Unlock:
                {
                    UnlockScroll.SetActive(true);
                    RestScrollPos(UnlockGride);
                    TogUnlockFG.SetActive(true);
                    panelStatus = 4;
                    break;
                }

            case MailListType.Notification:
                {
                    NotificationScroll.SetActive(true);
                    RestScrollPos(NotificationGrid);
                    TogNotificationFG.SetActive(true);
                    panelStatus = 5;
                    break;
                }
        }

        // Must come after panelStatus is set, because RefreshRemind hides the badge of the current
        // tab.
        RefreshPanel(type);
    }

    //感叹号
    private void RefreshRemind()
    {
        // Remind[i] is the badge for MailListType value i + 1, so Remind[0] goes with value 1
        // (Apply). The current tab's badge is hidden. Notification shows its badge when GalleTec's
        // cached info holds any notifications, and the other tabs show theirs when the model
        // reports unread mail.
        for (int i = 0; i < Remind.Count; i++)
        {
            MailListType type = (MailListType)(i + 1);
            if ((int)type == panelStatus)
            {
                Remind[i].Visible(false);
            }
            else if (type == MailListType.Notification)
            {
                GalleTec.NotificationInfo notificationsInfo = GalleTec.GetNotificationInfo();
                Remind[i].Visible(notificationsInfo.notifications.Length > 0);
            }
            else
            {
                Remind[i].Visible(model.GetNoReadNum(type) > 0);
            }
        }
    }

    private void RestScrollPos(GameObject gride)
    {
        // Only y is reset; x and z are kept.
        Vector3 pos = gride.transform.localPosition;
        gride.transform.localPosition = new Vector3(pos.x, 0, pos.z);
    }

    //好友申请
    public void RefreshApply()
    {
        int count = model.MailNum(MailListType.Apply);
        CountUpdate(count, MailCounText);
    }

    private void CountUpdate(int count, Text text)
    {
        // Shows the no-mail text when count is zero or less. If a label is given it writes, for
        // example, "x3" for count 3. Gift and Notification pass null, so they only toggle the
        // no-mail text.
        NoMailText.Visible(count <= 0);
        if (text)
            text.text = "x" + count;
    }

    //好友赠送
    public void RefreshGift()
    {
        // Remaining receive and give counts from the model, each shown as "x" followed by the
        // number.
        RewardContText.text = "x" + model.SurplusReceiveNumber;
        GiveCountText.text = "x" + model.SurplusGiveNumber;
        CountUpdate(model.MailNum(MailListType.Gift), null);
    }

    //系统消息
    private void RefreshSysMail()
    {
        int count = model.MailNum(MailListType.System);
        CountUpdate(count, SysMailCountText);
    }

    //解锁邮件
    private void RefreshUnlockMail()
    {
        int count = model.MailNum(MailListType.Unlock);
        CountUpdate(count, UnlockCountText);
    }

    private void RefreshNotificationCount()
    {
        // When reached through SelectPanel, this runs before RefreshNotification starts. It
        // therefore counts whatever GetNotificationInfo held at that moment.
        GalleTec.NotificationInfo notificationsInfo = GalleTec.GetNotificationInfo();
        int count = notificationsInfo.notifications.Length;
        CountUpdate(count, null);
    }

    private void DoAllBtn(MailOpType type)
    {
        Message_Mail.SendApplyMail(type, null, string.Empty);
    }

    private void DoGiftAllBtn(MailOpType type)
    {
    }

    //刷新界面
    private void RefreshPanel(MailListType type)
    {
        RefreshRemind();

        switch (type)
        {
            case MailListType.Apply:
                {
                    RefreshApply();
                    break;
                }

            case MailListType.Gift:
                {
                    RefreshGift();
                    break;
                }

            case MailListType.System:
                {
                    RefreshSysMail();
                    break;
                }

            case MailListType.Unlock:
                {
                    RefreshUnlockMail();
                    break;
                }

            case MailListType.Notification:
                {
                    RefreshNotificationCount();
                    break;
                }
        }
    }
    #region 流程管理

    /// <summary>
    /// Callback the model received in Awake. For every action except RestData, objs[0] holds the
    /// MailListType; MailFewOk also holds a List&lt;string&gt; of mail ids in objs[1].
    /// </summary>
    public void MailViewAction(MailActionType type, params object[] objs)
    {
        switch (type)
        {
            case MailActionType.MailGot:
                {
                    // Builds into that type's own grid whether or not its tab is the one showing,
                    // then refreshes counts and badges for that type.
                    MailListType mailtype = (MailListType)objs[0];
                    Create(mailtype);
                    RefreshPanel(mailtype);
                    break;
                }

            case MailActionType.MailOpOk:
                {
                    MailListType mailtype = (MailListType)objs[0];
                    RefreshPanel(mailtype);
                    break;
                }

            case MailActionType.MailOpAllOk:
                {
                    MailListType mailtype = (MailListType)objs[0];
                    // Every item of the type starts its delete animation before the counts are
                    // refreshed.
                    DoDeletAllTween(mailtype);
                    RefreshPanel(mailtype);
                    break;
                }

            case MailActionType.MailFewOk:
                {
                    MailListType mailtype = (MailListType)objs[0];
                    List<string> idList = objs[1] as List<string>;
                    // For Apply, only items whose MailId is in the list animate. Gift and Unlock
                    // animate all their items, and System animates none (see DoDeleteTween).
                    DoDeleteTween(mailtype, idList);
                    RefreshPanel(mailtype);
                    //好友成功的tip提示
                    MailFewTip(mailtype);
                    break;
                }

            case MailActionType.RestData:
                {
                    // Hides every item in all five lists.
                    this.DisableAll(ApplyItems);
                    this.DisableAll(GiftItems);
                    this.DisableAll(SysItems);
                    this.DisableAll(UnlockItems);
                    this.DisableAll(notificationItems);
                    break;
                }
        }
    }

    /// <summary>
    /// Only Apply shows a tip; the other cases do nothing.
    /// </summary>
    private void MailFewTip(MailListType type)
    {
        switch (type)
        {
            case MailListType.Apply:
                {
                    GameManager.getInstance().ShowUITip("tip_friendmail_ok");
                    break;
                }
            case MailListType.Gift:
                {
                    break;
                }

            case MailListType.System:
                {
                    break;
                }

            case MailListType.Unlock:
                {
                    break;
                }
        }
    }

    private void DoDeletAllTween(MailListType type)
    {
        switch (type)
        {
            case MailListType.Apply:
                {
                    this.DeleteAllTween(ApplyItems);
                    break;
                }

            case MailListType.Gift:
                {
                    this.DeleteAllTween(GiftItems);
                    break;
                }

            case MailListType.System:
                {
                    this.DeleteAllTween(SysItems);
                    break;
                }

            case MailListType.Unlock:
                {
                    this.DeleteAllTween(UnlockItems);
                    break;
                }
        }
    }

    private void DoDeleteTween(MailListType type, List<string> idList)
    {
        switch (type)
        {
            case MailListType.Apply:
                {
                    this.DeleteTween(ApplyItems, idList);
                    break;
                }

            case MailListType.Gift:
                {
                    this.DeleteAllTween(GiftItems);
                    break;
                }

            case MailListType.System:
                {
                    break;
                }

            case MailListType.Unlock:
                {
                    this.DeleteAllTween(UnlockItems);
                    break;
                }
        }
    }

    /// <summary>
    /// Compares each id with every item, so the work grows as ids × items, and several items
    /// sharing an id all animate.
    /// </summary>
    private void DeleteTween<T>(List<T> items, List<string> idList) where T : MailItemBase
    {
        for (int i = 0; i < idList.Count; i++)
        {
            for (int j = 0; j < items.Count; j++)
            {
                if (items != null && items[j].MailId == idList[i])
                {
                    items[j].DeleteTween();
                }
            }
        }
    }

    private void DisableAll<T>(List<T> list) where T : MonoBehaviour
    {
        for (int i = 0; i < list.Count; i++)
        {
            list[i].Visible(false);
        }
    }

    private void DeleteAllTween<T>(List<T> items) where T : MailItemBase
    {
        for (int i = 0; i < items.Count; i++)
        {
            items[i].DeleteTween();
        }
    }

    /// <summary>
    /// Notification, like any value without a case, gets null.
    /// </summary>
    private GameObject GetItemPrefab(MailListType type)
    {
        switch (type)
        {
            case MailListType.Apply:
                return Item1Prefab;
            case MailListType.Gift:
                return Item2Prefab;
            case MailListType.System:
                return Item3Prefab;
            case MailListType.Unlock:
                return Item4Prefab;
        }
        return null;
    }

    /// <summary>
    /// Parent grid that Create passes to ItemsCreater; null for Notification.
    /// </summary>
    private Transform GetGride(MailListType type)
    {
        switch (type)
        {
            case MailListType.Apply:
                return ApplyGride.transform;
            case MailListType.Gift:
                return GiftGride.transform;
            case MailListType.System:
                return SysMailGride.transform;
            case MailListType.Unlock:
                return UnlockGride.transform;
        }
        return null;
    }

    /// <summary>
    /// Gathers the ids of all cached notifications and asks GalleTec to delete them. With none
    /// cached, no request is sent and no loading layer is shown.
    /// </summary>
    private void DeleteNotification()
    {
        GalleTec.NotificationInfo notificationsInfo = GalleTec.GetNotificationInfo();

        if (notificationsInfo.notifications.Length > 0)
        {
            string[] getNotificationIdList = new string[notificationsInfo.notifications.Length];
            for (int i = 0; i < notificationsInfo.notifications.Length; i++)
            {
                getNotificationIdList[i] = notificationsInfo.notifications[i].id;
            }

            // Shown before the request; OnDeleteNotification calls CloseLoadingModule first, on
            // success and failure alike.
            GameManager.DynamicWin.DisplaySecondLayer(true);
            GalleTec.DeleteNotification(getNotificationIdList, OnDeleteNotification);
        }
    }

    private void OnDeleteNotification(bool isSuccess, object userData)
    {
        GameManager.DynamicWin.CloseLoadingModule();

        if (isSuccess)
        {
            // On success only the displayed items animate out; this method does not touch the
            // cached notification info.
            for (int i = 0; i < notificationItems.Count; i++)
            {
                notificationItems[i].DeleteTween();
            }
        }
    }
    #endregion
}
