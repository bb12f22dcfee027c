/*
 * Drives the invite window. Awake registers ViewAction as the shared InviteModel's handler, so
 * messages sent through the model land in its switch: GetInvite builds the friend rows, GetRepay
 * and RepayOk open and close the binding panel, and RewardPreview shows rewards at a position.
 * Opening the window slides the panel in and shows the grid; closing it hides the grid and
 * recomputes the model's HasBox flag. The buttons send binding requests, share an invite or open a
 * platform process, and holding the detail button shows the rule text built in InitText.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class InviteView : UIScriptBase
{
    private InviteModel model;

    public InviteRepay RepayPanel;
    public RewardPreview RewardShow;
    public GameObject ItemPrefab;
    public SingleUIResponse DetailBtn;
    public SingleUIResponse InviteBtn;
    public SingleUIResponse RepayBtn;

    public Text inviteBtnText;
    public Text repayBtnText;

    public Button BlackBtn;
    public GameObject DetailPanel;
    public Text DetailContent;
    public Transform TipPos;
    public GrahpicAniSettle PanelTween;

    public GameObject Gride;

    List<InviteFriendItem> items = new List<InviteFriendItem>();

    void Awake() {
        model = GameManager._Player.GetInvite();
        // Setting this before anything calls model.ViewAction is what lets GetInvite and the
        // preview cases reach this view. Assignment replaces any earlier handler rather than
        // adding to it.
        model._ModelViewAction = ViewAction;

        // 渠道不同，邀请好友的文字，显示不同的渠道
        if (GameManager.publisher == Publisher.QQClient)
        {
            inviteBtnText.text = ExtensionFunction.GetLanguage("invite_qq_friend");
        }else
        {
            inviteBtnText.text = ExtensionFunction.GetLanguage("wechat_invite");
        }

        repayBtnText.text = ExtensionFunction.GetLanguage("binding_friend");

        base.Awake();
    }

    void Start()
    {
        //打开的滑动动画
        PanelTween.ReadyToOpenTween(800);
        NoAni = true;


        InitBtn();
        InitText();
    }

    protected override void ImplentOnRender()
    {
        DetailPanel.SetActive(false);
        ExtensionFunction.Visible(RewardShow, false);

        PanelTween.OpenPanelPos(800);
        ExtensionFunction.Visible(Gride, true);
        base.ImplentOnRender();
       
    }

    protected override void CloseOnRender()
    {
        ExtensionFunction.Visible(Gride, false);

        // Recomputing here keeps the red-dot flag current after boxes were claimed in this window.
        model.CheckHasReward();

        base.CloseOnRender();
    }

    #region Private


    private void Init()
    {
        // Reuses or creates one row per friend info. Create then adds three placeholders, but only
        // when the friend list is empty.
        uGUIPlayTool.SyncDynamicScrList(items, model.InviteFriendInfos, ItemPrefab);

        //添加空白滑块
        Create(3);
    }

    /// <summary>
    /// 初始化按钮
    /// </summary>
    private void InitBtn()
    {
        //绑定好友
        RepayBtn.AddEvent(() =>
        {
            Message_InvitationFriend.SendMessageInvite(6304);
        }, EventTriggerType.PointerClick);

        //邀请好友
        InviteBtn.AddEvent(() =>
        {
            if (GameManager.publisher == Publisher.QQClient)
            {
                var process = new OpenProcess("invite");
            }
            else
            {
                // The player's short user id fills the format slot of tip_share_invite_1.
                string textDes = string.Format(GetLangConstant("tip_share_invite_1"),
                     GameManager._Player.ShortUserId);

                ShareBP.getInstance().ShareText(cn.sharesdk.unity3d.PlatformType.WeChat, textDes);
            }
        }, EventTriggerType.PointerClick);

        //详情
        DetailBtn.SetLongResponseEvt(0.1f, () =>
        {
            ExtensionFunction.Visible(DetailPanel, true);
        },
        () =>
        {
            ExtensionFunction.Visible(DetailPanel, false);
        }

        );

        BlackBtn.onClick.AddListener(()=>
        {
            PanelTween.ClosePanelPos(800);
        });
        InitBtnPos(model.IsRepay);
    }

    /// <summary>
    /// 创建空白格
    /// </summary>
    /// <param name="count"></param>
    void Create(int count)
    {
        //如果已经有数据  就不添加空白格
        if (GameManager._Player.GetInvite().InviteFriendInfos.Count > 0)
            return;
        for (int i = 0; i < count; i++)
        {
            if (i < items.Count)
            {
                ExtensionFunction.Visible(items[i], true);
            }
            else
            {
                GameObject newItem = uGUIPlayTool.AddChild(ItemPrefab, ItemPrefab.transform.parent);
                if (newItem)
                {
                    newItem.SetActive(true);
                    InviteFriendItem item = newItem.GetComponent<InviteFriendItem>();
                    item.NoPlayer();
                    item.SetBtnDefultEvent();
                    items.Add(item);

                }
            }
        }
    }

    /// <summary>
    /// Once bound, the binding button is hidden and the invite button is placed at its parent's
    /// origin.
    /// </summary>
    void InitBtnPos(bool isRepay) {
        ExtensionFunction.Visible(RepayBtn, !isRepay);
        if (isRepay)
        {
            InviteBtn.transform.localPosition = Vector3.zero;
        }
    }

    void InitText() {
        string str = string.Empty;
        // Joins rule texts 1 to 5. On QQClient, each part uses tip_qq_rule_i when that id exists
        // and the default tip_invite_rule_i otherwise.
        for (int i = 1; i <= 5; i++)
        {
            //默认情况下
            string a = "tip_invite_rule_" + i;
            //i渠道的处理，如果有这个Id刷新
            if (GameManager.publisher == Publisher.QQClient)
            {
                string i_id = "tip_qq_rule_" + i;
                if (ConfigDataModel.getInstance().CheckExsistLanguageById(i_id))
                {
                    str += GetLangConstant(i_id);
                }
                else
                {
                    str += GetLangConstant(a);
                }
            }
            else
            {
                str += GetLangConstant(a);
            }
        }
        str = BpUtil.ReplaceRichText(str);
        DetailContent.text = ExtensionFunction.ReplaceNewLine(str);
    }
    #endregion
    /// <summary>
    /// 实现Model方法
    /// </summary>
    /// <param name="type"></param>
    /// <param name="objs"></param>
    public void ViewAction(InviteActType type, params object[] objs)
    {
        switch (type)
        {
            case InviteActType.GetInvite:
                //Init
                Init();
                break;
            case InviteActType.GetRepay: 
                ExtensionFunction.Visible(RepayPanel, true);
                //填充信息
                RepayPanel.Init((List<RewardLocalBase>)objs[0]);
                break;
            case InviteActType.RepayOk:
                InitBtnPos(model.IsRepay);
                ExtensionFunction.Visible(RepayPanel, false);
                break;
            case InviteActType.RewardPreview:
                //显示物体
                var rewards = objs[0] as List<RewardLocalBase>;
                var pos = (Vector3)objs[1];
                ExtensionFunction.Visible(RewardShow, true);
                //传参数
                RewardShow.ShowReward(rewards, pos);
                break;
            case InviteActType.RewardPreviewOver:
                ExtensionFunction.Visible(RewardShow, false);
                break;
        }
    }
}
