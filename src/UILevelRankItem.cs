/*
 * Shows one row of a level leaderboard. Awake binds the add-friend button and hides the invite
 * elements. SetDetail fills rank, names, score and icon from a server RankLevelInfo and shows the
 * friend styling, while SetSelf switches to the self background and name. SetAddFriend hides the
 * info block and shows an invite prompt instead. A click goes through InviteFriendFB, which asks
 * for confirmation when there is no Facebook login, then sends an app request whose result
 * OnInviteFriendFB reports.
 */
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;
using JalraVio;

//排行榜，1.0
public class UILevelRankItem : UIScriptItem
{

    public Image imgSelfBg;
    public Image imgFriendBg;
    //排名
    public Text txtRank;
    //积分
    public Text txtScore;
    public Image imgRank;
    //self name
    public Text txtSelfName;
    public Text txtFriendName;
    //icon
    public UIPlayerIconItem playerIcon;

    public GameObject infoGo;
    //加好友元素
    public Image imgPlus;
    public Text txtAddFriend;
    public SingleUIResponse btnAddFriend;


    private void Awake()
    {
        btnAddFriend.AddEvent(OnBtnAddFriendClick, EventTriggerType.PointerClick);
        imgPlus.gameObject.SetActive(false);
        txtAddFriend.gameObject.SetActive(false);
        btnAddFriend.gameObject.SetActive(false);
    }

    void SetAddFriend()
    {
        imgPlus.gameObject.SetActive(true);
        txtAddFriend.gameObject.SetActive(true);
        btnAddFriend.gameObject.SetActive(true);

        infoGo.SetActive(false);
        imgSelfBg.gameObject.SetActive(false);
    }
    void SetDetail(RankLevelInfo srvInfo)
    {
        // Any rank of 3 or below, zero and negatives included, loads a per-rank icon path such as
        // Rank/rank_icon_2 and hides the number text. Higher ranks load the default icon and show
        // the number.
        if (srvInfo.rankNo <= 3)
        {
            txtRank.gameObject.SetActive(false);

            string srtIconPath1 = "Rank/rank_icon_" + srvInfo.rankNo;
            uGUIPlayTool.LoadTextruePrefab(srtIconPath1, imgRank, true);
        }
        else {
            uGUIPlayTool.LoadTextruePrefab("Rank/rank_icon_default", imgRank, true);
            // The text object is re-enabled here, so a pooled row that once showed rank 1 to 3
            // shows the number again.
            txtRank.gameObject.SetActive(true);
            txtRank.text = srvInfo.rankNo.ToString();
        }
        
        txtSelfName.text = srvInfo.playerName;
        // Both name texts get the same name; the visibility toggles below and in SetSelf decide
        // which one is seen.
        txtFriendName.text = srvInfo.playerName;
        txtScore.text = srvInfo.score.ToString();
        playerIcon.ShowIcon(srvInfo.playerIcon, srvInfo.vipLv);

        imgSelfBg.gameObject.SetActive(false);
        imgFriendBg.gameObject.SetActive(true);
        txtSelfName.gameObject.SetActive(false);
        txtFriendName.gameObject.SetActive(true);

        txtAddFriend.text = ConfigDataModel.getInstance().GetBpWordById("invite_friend");
        //QQ BlueVip
        if (GameManager.publisher == Publisher.QQClient && playerIcon.blueVipIcon != null)
        {
            playerIcon.blueVipIcon.SetContent(srvInfo.blueVipInfo);
        }
    }
    /// <summary>
    /// Only swaps the self and friend visuals, so the name, score and icon still come from an
    /// earlier SetDetail call.
    /// </summary>
    void SetSelf()
    {
        imgSelfBg.gameObject.SetActive(true);
        imgFriendBg.gameObject.SetActive(false);
        txtSelfName.gameObject.SetActive(true);
        txtFriendName.gameObject.SetActive(false);
        //QQ BlueVip
        if (GameManager.publisher == Publisher.QQClient && playerIcon.blueVipIcon != null)
        {
            playerIcon.blueVipIcon.SetContent(QQBP.getInstance().QQUserInfo.blueVipInfo);
        }
    }

    void OnBtnAddFriendClick()
    {
        InviteFriendFB(true);
    }


    #region 邀请好友
    /// <summary>
    /// With shouldPop true and no Facebook login, it shows a confirm box instead. The box's OK
    /// calls back with shouldPop false, which skips the login check and sends the request.
    /// </summary>
    void InviteFriendFB(bool shouldPop=true)
    {
        // On the retry from the confirm box, this pop removes that box before the request goes
        // out.
        LuaCavManager.PopCavNode(UIRootType.TipMessage);
        GalleTec.FBLoginInfo info = GalleTec.GetFBLoginInfo();
        if (info.isLoggedIn || !shouldPop)
        {
            GalleTec.FBAppRequestContent content = new GalleTec.FBAppRequestContent();
            GalleTec.UserInfo userInfo = GalleTec.GetUserInfo();
            content.to = null;
            content.message = ExtensionFunction.GetLanguage("fb_invite_message");
            // The request data joins the user id, a 0, the word invite and the saved server id
            // with <sp> separators. For example, uid 42 on server 3 gives 42<sp>0<sp>invite<sp>3.
            content.data = userInfo.uid + "<sp>0<sp>invite<sp>" + PlayerPrefs.GetInt(GlobalConstant.PLAY_PREF_SERVER); ;
            GalleTec.FBAppRequestDirect(content, OnInviteFriendFB, null);
        }
        else
        {
            string str = ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage("invite_title_27"));
            LuaCavManager.PushCavNode(UIRootType.TipMessage, MessageArgsFactory.CreateNormalConfirmArg(str, () => { InviteFriendFB(false); }, null));
        }
    }
    void OnInviteFriendFB(bool isSuccess, object userData)
    {
        GalleTec.UserInfo userInfo = GalleTec.GetUserInfo();
        // Whatever the outcome, the player icon message is sent with a 1| prefix before the avatar
        // URL, and a success or failure notice is shown afterwards.
        string str = "1|" + userInfo.avatarURL;
        Message_Player.SendPlayerIconMessage(str, null);
        MessageServerError errorArg = null;
        if (isSuccess)
        {
            errorArg = MessageArgsFactory.CreateSrvErrorArg("fb_invite_success");
        }
        else
        {
            errorArg = MessageArgsFactory.CreateSrvErrorArg("fb_invite_failed");

        }
        GameManager.DynamicWin.ShowServerModule(errorArg);
    }
    #endregion

}
