/*
 * Drives the player profile panel for either the local player or another player. Awake localizes
 * labels, wires every button and builds the achievement list once, sized to the quest groups.
 * ImplentOnRender reads para as PlayerInfoType and fills stats, icon, ladder badge, like counter
 * and button visibility from GameManager._Player or its OtherWatchInfo, then opens the achievement
 * tab. OnToggle switches between the achievement and rabbit lists and refreshes only the one
 * shown. Icon changes go through a lazily built selector whose choice is sent to the server as a
 * 0|path descriptor. Like results arrive through the static RcvFriendLike, which reaches the panel
 * through Self_Obj and SendMessage.
 */
using cn.sharesdk.unity3d;
using JalraVio;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class UIPlayerInfoExcute : UIScriptBase
{
    /// <summary>
    /// 玩家蓝钻vip主图标
    /// </summary>
    public BlueVipIcon blueVipIcon;
    /// <summary>
    /// 通关数
    /// </summary>
    public Text tip_level_complete_radio;
    /// <summary>
    /// pvp场次
    /// </summary>
    public Text tip_pvp_score;
    /// <summary>
    /// 无限关最高
    /// </summary>
    public Text tip_endless_max_distance;
    /// <summary>
    /// 纪录最高段位
    /// </summary>
    public Text tip_history_max;
    /// <summary>
    /// 完美次数
    /// </summary>
    public Text tip_perfect_sum;
    /// <summary>
    /// 极限连击数
    /// </summary>
    public Text tip_combo_max;
    /// <summary>
    /// 播放器信息标签
    /// </summary>
    public Text tip_player_info;
    /// <summary>
    /// 加为好友标签
    /// </summary>
    public Text tip_add_to_friend;
    /// <summary>
    /// 角色ID标签
    /// </summary>
    public Text tip_role_id;
    /// <summary>
    /// 头像Toggle标签
    /// </summary>
    public Text tip_role1;
    /// <summary>
    /// 成就Toggle标签
    /// </summary>
    public Text tip_achieve1;
    /// <summary>
    /// 大头像标签
    /// </summary>
    public Text tip_role2;
    /// <summary>
    /// 大成就标签
    /// </summary>
    public Text tip_achieve2;
    /// <summary>
    /// 大成就物体
    /// </summary>
    public GameObject achieveBig;
    /// <summary>
    /// 小成就物体
    /// </summary>
    public GameObject achieveSmall;
    /// <summary>
    /// 大兔子物体
    /// </summary>
    public GameObject rabbitBig;
    /// <summary>
    /// 小兔子物体
    /// </summary>
    public GameObject rabbitSmall;
    /// <summary>
    /// 兔子显示物体
    /// </summary>
    public GameObject rabbitScr;
    /// <summary>
    /// 成就显示物体
    /// </summary>
    public GameObject achieveScr;
    /// <summary>
    /// 头像选择界面
    /// </summary>
    public GameObject iconSelectGo;
    /// <summary>
    /// 通关关数
    /// </summary>
    public Text level_complete_radio;
    /// <summary>
    /// pvp数量
    /// </summary>
    public Text pvp_score;
    /// <summary>
    /// 无限关最高数
    /// </summary>
    public Text endless_max_distance;
    /// <summary>
    /// 历史最高段位
    /// </summary>
    public Text history_max;
    /// <summary>
    /// 完美次数
    /// </summary>
    public Text perfect_sum;
    /// <summary>
    /// 极限连击数
    /// </summary>
    public Text combo_max;
    /// <summary>
    /// 角色ID
    /// </summary>
    public Text roleId;
    /// <summary>
    /// 角色名字
    /// </summary>
    public Text roleName;
    /// <summary>
    /// 关闭按钮
    /// </summary>
    public SingleUIResponse close;
    /// <summary>
    /// 添加好友按钮
    /// </summary>
    public SingleUIResponse button;
    /// <summary>
    /// 头像选择界面关闭按钮
    /// </summary>
    public SingleUIResponse iconSelectClose;
    /// <summary>
    /// 点击头像
    /// </summary>
    public SingleUIResponse playerIconBtn;
    /// <summary>
    /// 切换账号按钮
    /// </summary>
    public SingleUIResponse btnQuit;
    /// <summary>
    /// 头像
    /// </summary>
    public UIPlayerIconItem iconItem;
    /// <summary>
    /// 历史玩家完成任务的组索引缓存
    /// </summary>
    private Dictionary<int, DataTask> taskGroupFinishDict;
    /// <summary>
    /// 玩家头像list缓存
    /// </summary>
    private List<SpawnBase> rabbitList;
    /// <summary>
    /// 小兔子游戏对象列表
    /// </summary>
    private List<GameObject> rabbitGoList;
    /// <summary>
    /// 成就游戏对象列表
    /// </summary>
    private List<GameObject> achieveGoList;
    /// <summary>
    /// 小兔子组件列表
    /// </summary>
    private List<UIRabbitImageItem> rabbitCmpList;
    /// <summary>
    /// 成就组件列表
    /// </summary>
    private List<UIAchieveImageItem> achieveCmpList;
    /// <summary>
    /// 头像游戏对象列表
    /// </summary>
    private List<GameObject> playerIconList;
    /// <summary>
    /// 头像组件列表
    /// </summary>
    private List<UIPlayerIconItem> iconCmpList;
    /// <summary>
    /// 小兔子模版
    /// </summary>
    public GameObject rabbitTmp;
    /// <summary>
    /// 成就模版
    /// </summary>
    public GameObject achieveTmp;
    /// <summary>
    /// 头像模版
    /// </summary>
    public GameObject playerTmp;

    #region Ladder Part 2018-2-6{
    /// <summary>
    /// 天梯排行
    /// </summary>
    public Image ladderImage;
    /// <summary>
    /// 天梯王者英文名字
    /// </summary>
    public Text kingName;
    #endregion

    #region Icon Grid Part 2018-2-8 {
    /// <summary>
    /// Toggle group of the icon selector; OnIconExchange calls SetActiveToggle on it with an index
    /// into GlobalConstant.PlayerLocalIconPath.
    /// </summary>
    public UIBPToggleGroup iconGrp;
    #endregion

    #region Like Part 2019-4-23 {
    public SingleUIResponse support_Button;

    public SingleUIResponse invite_Button;

    public SingleUIResponse like_Button;

    public Text other_Text;

    public Text likeCount_Text;

    public Slider reward_Slider;
    #endregion

    /// <summary>
    /// Start value for the next like-slider animation. It is static, so it is shared across
    /// instances. OnSliderComplete updates it, and CloseOnRender resets it to 0 so each opening
    /// animates from empty.
    /// </summary>
    private static float originalValue = 0F;

    /// <summary>
    /// Set once the icon selector items are built, so later openings only reselect the current
    /// icon.
    /// </summary>
    private bool mIconExchangeInit = false;

    /// <summary>
    /// Set from para on each render; OnIconExchange works only when this is Self.
    /// </summary>
    private PlayerInfoType infoType;

    /// <summary>
    /// GameObject of the most recently awoken panel, used as the target of the static
    /// RcvFriendLike.
    /// </summary>
    private static GameObject Self_Obj = null;

    protected override void Awake()
    {
        //更新语言
        tip_level_complete_radio.text = GetLangConstant(LanguageConstantType.tip_level_complete_radio);
        tip_endless_max_distance.text = GetLangConstant(LanguageConstantType.tip_endless_max_distance);
        tip_perfect_sum.text = GetLangConstant(LanguageConstantType.tip_perfect_sum);
        tip_combo_max.text = GetLangConstant(LanguageConstantType.tip_combo_max);
        tip_player_info.text = GetLangConstant(LanguageConstantType.tip_player_info);
        tip_add_to_friend.text = GetLangConstant(LanguageConstantType.tip_add_to_friend);
        tip_role_id.text = GetLangConstant(LanguageConstantType.tip_role_id);
        tip_achieve1.text = GetLangConstant(LanguageConstantType.btn_acheive);
        tip_achieve2.text = GetLangConstant(LanguageConstantType.btn_acheive);
        tip_role1.text = GetLangConstant(LanguageConstantType.btn_char);
        tip_role2.text = GetLangConstant(LanguageConstantType.btn_char);
        //添加响应
        rabbitGoList = new List<GameObject>();
        // These lists must exist before the Sync calls below and before OnIconExchange or the
        // render path fill them.
        achieveGoList = new List<GameObject>();
        rabbitCmpList = new List<UIRabbitImageItem>();
        achieveCmpList = new List<UIAchieveImageItem>();
        playerIconList = new List<GameObject>();
        iconCmpList = new List<UIPlayerIconItem>();
        // The bool argument is the tab to open: the small rabbit tab passes false to show rabbits,
        // and the small achievement tab passes true.
        rabbitSmall.GetComponent<SingleUIResponse>().AddArgEvent<bool>((isAch) =>
        {
            OnToggle(isAch);
        }, false, UnityEngine.EventSystems.EventTriggerType.PointerClick);

        achieveSmall.GetComponent<SingleUIResponse>().AddArgEvent<bool>((isAch) =>
        {
            OnToggle(isAch);
        }, true, UnityEngine.EventSystems.EventTriggerType.PointerClick);

        playerIconBtn.AddEvent(() =>
        {
            OnIconExchange();
        }, UnityEngine.EventSystems.EventTriggerType.PointerClick);
        //关闭界面
        close.AddEvent(() => {
            LuaCavManager.PopCavNode(UIRootType.PlayerInfo);
        }, UnityEngine.EventSystems.EventTriggerType.PointerClick);
        iconSelectClose.AddEvent(() =>
        {
            OnIconPathToServer();
        }, UnityEngine.EventSystems.EventTriggerType.PointerClick);
        //同步成就界面
        UnityEngine.Transform acheiveParTran = achieveTmp.transform.parent;
        Dictionary<int, DataTask> questDict = QuestInfoController.Instance.QuestGroupIdDict;
        uGUIPlayTool.SyncDynamicScrList(achieveGoList, achieveTmp, acheiveParTran, questDict.Count);
        uGUIPlayTool.SyncComponentList<UIAchieveImageItem>(achieveGoList, achieveCmpList);
        // The icon selector starts hidden; only OnIconExchange shows it.
        iconSelectGo.SetActive(false);
        //切换账号
        btnQuit.AddEvent(() => {
            OnBtnQuitClick();
        }, EventTriggerType.PointerClick);

        // Stored so that the static RcvFriendLike, which has no instance reference, can reach this
        // panel.
        Self_Obj = gameObject;
        support_Button.AddEvent(() => {
            OnSupportButton();
        }, EventTriggerType.PointerClick);

        like_Button.AddEvent(() => {
            OnLikeButton();
        }, EventTriggerType.PointerClick);

        invite_Button.AddEvent(() => {
            OnInviteButton();
        }, EventTriggerType.PointerClick);
        base.Awake();
    }

    /// <summary> 好友添加请求
    /// </summary>
    /// <param name="playerName">Player name.</param>
    private void OnFriendAddRequest(string playerName)
    {
        Message_Friend.FriendApply(playerName);
    }

    void OnSupportButton()
    {
        // PlayerPrefs.GetInt returns 0 when the key is missing, so the server id is then "0".
        string sid = PlayerPrefs.GetInt(GlobalConstant.PLAY_PREF_SERVER).ToString();
        GalleTec.GalleTecSupport(sid, GameManager._Player.ShortUserId);
    }

    void OnBtnQuitClick()
    {
        // The auth type is stored as an int and cast back to PlatformType to log out of that
        // platform, after which the app quits.
        PlatformType type = (cn.sharesdk.unity3d.PlatformType)PlayerPrefs.GetInt(GlobalConstant.PLAY_PREF_AUTH_TYPE);
        ShareBP.getInstance().QuitAuth(type);
        GameManager.QuitApp();
    }

    void OnIconPathToServer()
    {
        // Relies on iconCmpList having been built by OnIconExchange, the only path that shows this
        // selector and its close button. The first item whose toggle is on is sent as a type-0
        // descriptor: index 3 sends "0|" + PlayerLocalIconPath[3], matching
        // UIPlayerIconItem.SetContent. If none is on, nothing is sent and the selector stays open.
        for (int i = 0; i < GlobalConstant.PlayerLocalIconPath.Length; i++)
        {
            if (iconCmpList[i].ToggleActive == true)
            {
                Message_Player.SendPlayerIconMessage("0|" + GlobalConstant.PlayerLocalIconPath[i], OnIconExchangeSucess);
                break;
            }
        }
    }

    /// <summary>
    /// 打开头像选择：第一次打开时按本地头像生成选项，并选中当前头像
    /// </summary>
    private void OnIconExchange()
    {
        // Avatar clicks on another player's profile are ignored.
        if (infoType != PlayerInfoType.Self)
        {
            return;
        }
        if (!mIconExchangeInit)
        {
            // Built only on the first opening: one item per local icon path, each showing that
            // icon; a click on an item activates its own toggle in iconGrp.
            uGUIPlayTool.SyncDynamicScrList(playerIconList, playerTmp, playerTmp.transform.parent, GlobalConstant.PlayerLocalIconPath.Length);
            uGUIPlayTool.SyncComponentList<UIPlayerIconItem>(playerIconList, iconCmpList);
            for (int i = 0; i < iconCmpList.Count; i++)
            {
                // Copy of i for the lambda; capturing the loop variable itself would give every
                // item the final value of i.
                int index = i;
                iconCmpList[i].SetContent(GlobalConstant.PlayerLocalIconPath[i], (path) => iconGrp.SetActiveToggle(index));
            }
            mIconExchangeInit = true;
        }
        string current = GameManager._Player.PlayerIcon ?? string.Empty;
        // Type-0 descriptors lose their "0|" prefix and are looked up among the local paths, so
        // "0|5" looks up "5". Remote icons or unknown paths give -1, and the first item is
        // selected instead.
        int selected = System.Array.IndexOf(GlobalConstant.PlayerLocalIconPath, current.StartsWith("0|") ? current.Substring(2) : current);
        iconGrp.SetActiveToggle(selected < 0 ? 0 : selected);
        iconSelectGo.SetActive(true);
    }

    /// <summary>
    /// 头像交换成功
    /// </summary>
    private void OnIconExchangeSucess()
    {
        // Callback of SendPlayerIconMessage: hides the selector and reloads the header avatar from
        // the player's stored icon.
        iconSelectGo.SetActive(false);
        iconItem.UpdatePlayerIcon();
    }
    protected override void ImplentOnRender()
    {
        // Stays null for the own profile, so SetBlueVipIcon falls back to the local user's info.
        QQBlueVipInfo info = null;

        base.ImplentOnRender();
        // para is cast to int and then to PlayerInfoType to choose which data source fills the
        // panel.
        infoType = (PlayerInfoType)(int)para;
        if (infoType == PlayerInfoType.Self)
        {
            PlayerSelfRaceInfo playerRaceInfo = GameManager._Player.GetRaceInfo();
            // Completion is shown as a percentage, so 42 becomes "42%".
            level_complete_radio.text = string.Format("{0}%", LevelInfoController.Instance.LevelFinishPercent());

            endless_max_distance.text = playerRaceInfo.endlessDistance.ToString();
            // Shown as wins/total, for example 12/30.
            pvp_score.text = string.Format("{0}/{1}", playerRaceInfo.pvpWinTime, playerRaceInfo.pvpTotalTime);
            perfect_sum.text = playerRaceInfo.perfectSum.ToString();
            combo_max.text = playerRaceInfo.comboMax.ToString();
            // The highest ladder layer's ladderUiName is a language key, translated on the next
            // line.
            string dicKey = ConfigDataModel.getInstance().GetLadderLayerData(playerRaceInfo.ladderMaxId).ladderUiName;

            history_max.text = GetLangConstant(dicKey);
            roleId.text = GameManager._Player.ShortUserId;
            roleName.text = GameManager._Player.PlayerName;
            rabbitList = GameManager._Player.GetRabbitLvInfoList();
            taskGroupFinishDict = QuestInfoController.Instance.GetTaskFinishedGroupHighLayerDict();
            iconItem.ShowIcon(GameManager._Player.PlayerIcon, GameManager._Player.GetVip.MyVipInfo.ShipId);

            // On the own profile the add-friend, like and quit buttons are hidden, and support and
            // invite are shown instead.
            uGUIPlayTool.ToggleVisible(button, false);
            btnQuit.gameObject.SetActive(false);
            uGUIPlayTool.ToggleVisible(support_Button, true);
            uGUIPlayTool.ToggleVisible(like_Button, false);
            uGUIPlayTool.ToggleVisible(invite_Button, true);
            likeCount_Text.text = GameManager._Player.GetRaceInfo().likeCount.ToString();
            // The like slider animates from originalValue, which is 0 on a fresh opening, to the
            // fraction that CalculateLikes computes from the like count.
            float percent = CalculateLikes(GameManager._Player.GetRaceInfo().likeCount);
            SetLikeSlider(originalValue, percent);
            SetLadderData(playerRaceInfo.ladderId, playerRaceInfo.ladderRank);
        }
        else
        {
            PlayerOtherRaceInfo otherInfo = GameManager._Player.OtherWatchInfo;
            info = otherInfo.blueVipInfo;
            level_complete_radio.text = otherInfo.levelPercent.ToString() + "%";
            endless_max_distance.text = otherInfo.baseInfo.endlessDistance.ToString();
            pvp_score.text = string.Format("{0}/{1}", otherInfo.baseInfo.pvpWinTime, otherInfo.baseInfo.pvpTotalTime);
            perfect_sum.text = otherInfo.baseInfo.perfectSum.ToString();
            combo_max.text = otherInfo.baseInfo.comboMax.ToString();
            string dicKey = ConfigDataModel.getInstance().GetLadderLayerData(otherInfo.baseInfo.ladderMaxId).ladderUiName;
            history_max.text = GetLangConstant(dicKey);
            roleId.text = otherInfo.playerId;
            roleName.text = otherInfo.playerName;
            rabbitList = otherInfo.rabbitList;
            // The dictionary is reused between renders and emptied here; the own-profile branch
            // replaces it with the controller's dictionary instead.
            if (taskGroupFinishDict == null)
            {
                taskGroupFinishDict = new Dictionary<int, DataTask>();
            }
            else if (taskGroupFinishDict.Count > 0)
            {
                taskGroupFinishDict.Clear();
            }
            iconItem.ShowIcon(otherInfo.playerIcon, otherInfo.vipId);
            // Each finished task id of the other player is resolved to its config and keyed by its
            // group id; Dictionary.Add throws if two tasks share a group.
            for (int i = 0; i < otherInfo.taskList.Count; i++)
            {
                DataTask groupTask = ConfigDataModel.getInstance().GetTaskInfo(otherInfo.taskList[i]);
                taskGroupFinishDict.Add(groupTask.groupArgs.id, groupTask);
            }
            // The add-friend button shows only for strangers, and its click handler is replaced
            // with one bound to this player's id.
            uGUIPlayTool.ToggleVisible(button, infoType == PlayerInfoType.Stranger);
            if (button.Visiable)
            {
                button.ResetArgEvent<string>(OnFriendAddRequest, otherInfo.playerId, UnityEngine.EventSystems.EventTriggerType.PointerClick);
            }
            btnQuit.gameObject.SetActive(false);
            uGUIPlayTool.ToggleVisible(support_Button, false);
            uGUIPlayTool.ToggleVisible(like_Button, true);
            uGUIPlayTool.ToggleVisible(invite_Button, false);
            // Passing 0 means the stored like count is used rather than a fresh server value.
            CheckOtherLikeState(0);
            SetLadderData(otherInfo.ladderId, otherInfo.ladderRank);
        }
        // Every render opens on the achievement tab, which also refills the achievement list from
        // taskGroupFinishDict.
        OnToggle(true);

        SetBlueVipIcon(info);
    }
    /// <summary>
    /// 设置蓝钻VIP图标
    /// </summary>
    /// <param name="info"></param>
    void SetBlueVipIcon(QQBlueVipInfo info = null)
    {
        // Only the QQClient publisher shows the blue-vip icon; a null info means the local user's
        // own.
        if (GameManager.publisher == Publisher.QQClient)
        {
            blueVipIcon.SetContent(info == null ? QQBP.getInstance().QQUserInfo.blueVipInfo : info);
        }
    }
    /// <summary>
    /// Set ladder data
    /// </summary>
    /// <param name="rankId"></param>
    void SetLadderData(int ladderId, int rankNum)
    {
        DataLadderLevel layerData = ConfigDataModel.getInstance().GetLadderLayerData(ladderId);
        // Layers whose ladderType is 2 show kingName with the rank number; other layers hide it.
        // The layer icon is loaded in both cases.
        bool isKing = layerData.ladderType == 2;
        //kingName rankNum.
        uGUIPlayTool.ToggleVisible(kingName, isKing);
        uGUIPlayTool.LoadTextruePrefab(layerData.ladderUiLevelIcon, ladderImage);
        if (isKing)
        {
            kingName.text = GetLangConstant(LanguageConstantType.tip_ladder_rank_num, rankNum);
        }
    }

    void SetRabbitListData()
    {
        Transform rabbParTran = rabbitTmp.transform.parent;
        // Syncs the number of rabbit item objects to rabbitList.Count before each item is filled
        // with its entry.
        uGUIPlayTool.SyncDynamicScrList(rabbitGoList, rabbitTmp, rabbParTran, rabbitList.Count);
        uGUIPlayTool.SyncComponentList(rabbitGoList, rabbitCmpList);
        for (int i = 0; i < rabbitList.Count; i++)
        {
            rabbitCmpList[i].SetContent(rabbitList[i]);
        }
    }

    protected override void CloseOnRender()
    {
        // Resets the like slider start so the next opening animates from 0.
        originalValue = 0F;
        base.CloseOnRender();
    }

    void SetAchieveListData()
    {
        Dictionary<int, DataTask> questDict = QuestInfoController.Instance.QuestGroupIdDict;
        int index = 0;
        // Walks quest groups in the dictionary's enumeration order, the same dictionary whose
        // Count sized achieveCmpList in Awake. A finished group shows its highest finished task
        // with true, and an unfinished group shows its own task with false.
        foreach (KeyValuePair<int, DataTask> kv in questDict)
        {
            DataTask highLayerTask = null;
            if (taskGroupFinishDict.ContainsKey(kv.Key))
            {
                highLayerTask = taskGroupFinishDict[kv.Key];
                achieveCmpList[index].SetContent(highLayerTask, true);
            }
            else
            {
                achieveCmpList[index].SetContent(kv.Value, false);
            }
            index++;
        }
    }

    private void OnToggle(bool isAch)
    {
        // One of each pair is active: true shows the large achievement tab, the small rabbit tab
        // and the achievement list, and false shows the opposite. Only the visible list is
        // refreshed afterwards.
        achieveBig.SetActive(isAch);
        achieveSmall.SetActive(!isAch);

        rabbitBig.SetActive(!isAch);
        rabbitSmall.SetActive(isAch);

        rabbitScr.SetActive(!isAch);
        achieveScr.SetActive(isAch);

        if (isAch)
        {
            SetAchieveListData();
        }
        else
        {
            SetRabbitListData();
        }
    }

    private void OnLikeButton()
    {
        PlayerOtherRaceInfo playerInfo = GameManager._Player.OtherWatchInfo;
        // The result arrives through RcvFriendLike, which updates the like counter and disables
        // this button.
        Message_Friend.FriendLike(playerInfo.playerId);
    }

    private void OnInviteButton()
    {
        GalleTec.FBAppRequestContent requestContent = new GalleTec.FBAppRequestContent();
        GalleTec.UserInfo user = GalleTec.GetUserInfo();
        requestContent.to = null;
        requestContent.message = ExtensionFunction.GetLanguage("fb_invite_message");
        // The payload joins the user uid, "1", "like" and the server id with <sp> separators.
        requestContent.data = user.uid + "<sp>1<sp>like<sp>" + PlayerPrefs.GetInt(GlobalConstant.PLAY_PREF_SERVER).ToString();
        // to is left null, so no recipient is preset; OnInviteFriendFB receives the outcome.
        GalleTec.FBAppRequestDirect(requestContent, OnInviteFriendFB, null);
    }

    /// <summary>
    /// 好友邀请回调
    /// </summary>
    /// <param name="isSuccess"></param>
    /// <param name="userData"></param>
    private void OnInviteFriendFB(bool isSuccess, object userData)
    {
        MessageServerError err = null;
        // A success with no recipients leaves err null, and it is passed on as null; a failure
        // always produces the failure message.
        if (isSuccess)
        {
            GalleTec.FBAppRequestInfo appRequestInfo = GalleTec.GetFBAppRequestInfo();
            if (appRequestInfo.toIDs.Length > 0)
            {
                err = MessageArgsFactory.CreateSrvErrorArg("fb_invite_success");
            }
        }
        else
        {
            err = MessageArgsFactory.CreateSrvErrorArg("fb_invite_failed");
        }
        GameManager.DynamicWin.ShowServerModule(err);
    }

    /**
     * 检测点赞状态
     */
    private void CheckOtherLikeState(int value = 0)
    {
        // A player already liked gets the liked text and a disabled like button; otherwise the
        // button is enabled.
        if (GameManager._Player.OtherWatchInfo.isLike)
        {
            other_Text.text = ExtensionFunction.GetLanguage("invite_title_34");
            uGUIPlayTool.ToggleEnable(like_Button, false);
        }
        else
        {
            other_Text.text = ExtensionFunction.GetLanguage("survey_2");
            uGUIPlayTool.ToggleEnable(like_Button, true);
        }

        // A positive value comes from the server reply in RcvFriendLike, while 0 falls back to the
        // stored count; the same choice feeds the slider.
        likeCount_Text.text = value > 0 ? value.ToString() : GameManager._Player.OtherWatchInfo.baseInfo.likeCount.ToString();
        float percent = value > 0 ? CalculateLikes(value) : CalculateLikes(GameManager._Player.OtherWatchInfo.baseInfo.likeCount);
        SetLikeSlider(originalValue, percent);
    }

    private void SetLikeSlider(float original, float value)
    {
        // Tweens reward_Slider from original to value over 0.5 s with back-out easing, calling
        // OnSliderAnimation on each step and OnSliderComplete at the end. Both methods are found
        // by name, so renaming them breaks the animation.
        CocosAction.RunAction(
            gameObject,
            CCSequence.Create(
                CCSpawn.Create(
                    CCEaseBackOut.Create(
                        CCActionTween.Create(0.5f, gameObject, "OnSliderAnimation", reward_Slider, original, value)
                        )
                    ),
                CCCallFunc.Create(gameObject, "OnSliderComplete", "Slider Animation Complete")
            )
        );
    }

    void OnSliderComplete(string message)
    {
        JalraVio.GalleTec.DebugLog(message);
        // The final slider value becomes the start of the next animation.
        originalValue = reward_Slider.value;
    }

    void OnSliderAnimation(System.Object[] paras)
    {
        // paras[0] holds the current tweened value and paras[1] the slider passed to
        // CCActionTween.
        float value = JalraVio.Utilities.LoadFloat(paras[0]);
        Slider slider = (Slider)paras[1];
        slider.value = value;
    }

    public static void RcvFriendLike(Notification notify)
    {
        ByteMessage bm = notify.GetBm();
        // The first byte is the status, and only 1 continues; the string and int that follow must
        // be read in this order.
        if (boolByByteMessage(bm))
        {
            // Set before SendMessage so that CheckOtherLikeState sees the liked state and disables
            // the like button.
            GameManager._Player.OtherWatchInfo.isLike = true;
            string likeUserID = bm.readString();
            int value = bm.readInt();
            // Invokes CheckOtherLikeState by name on the panel stored in Self_Obj with the new
            // like count; DontRequireReceiver suppresses an error if no receiver exists.
            Self_Obj.SendMessage("CheckOtherLikeState", value, SendMessageOptions.DontRequireReceiver);
            JalraVio.GalleTec.DebugLog("likeUserID=" + likeUserID);
            PlayerManager player = GameManager._Player;
            int modelID = 2;
            JalraVio.GalleTec.SendNotification(player.PlayerName, player.PlayerIcon, likeUserID, modelID.ToString(), string.Empty, null, null);
            GalleTecPush.DoDailyQuestReward("Job.Daily.Friend.Like", true);
        }
    }

    private static bool boolByByteMessage(ByteMessage bm)
    {
        // Consumes one byte and returns true only when it equals 1.
        bool b = bm.readByte() == 1;
        return b;
    }

    private float CalculateLikes(int value)
    {
        // The thresholds split the slider into five 0.2 segments: below 50, 50 to 150, 150 to 350,
        // 350 to 750, and 750 to 1500.
        int[] likeArr = { 50, 150, 350, 750, 1500 };
        int likeMemCount = 0;
        if (value >= 50 && value < 150) { likeMemCount = 1; }
        else if (value >= 150 && value < 350) { likeMemCount = 2; }
        else if (value >= 350 && value < 750) { likeMemCount = 3; }
        else if (value >= 750 && value < 1500) { likeMemCount = 4; }

        if (value > 1500)
        {
            value = 1500;
        }
        float singleServerPercent = 0.2f;
        float millPercent = 0f;
        float differenceValue = 0f;
        if (likeMemCount > 0)
        {
            millPercent = likeArr[likeMemCount] - likeArr[likeMemCount - 1];
            differenceValue = value - likeArr[likeMemCount - 1];
        }
        else
        {
            millPercent = likeArr[likeMemCount];
            differenceValue = value;
        }
        likeMemCount += 1;
        // Returns 0.2 per completed segment plus the linear fraction of the current one. For 200
        // likes, segment 2 gives (0.2/200)*(200-150) + 0.2*2 = 0.45; for 30 likes, (0.2/50)*30 =
        // 0.12.
        return (singleServerPercent / millPercent) * differenceValue + singleServerPercent * (likeMemCount - 1);
    }
}
