/*
 * Drives the friend window. ImplentOnRender reads its parameter and either shows the friend view
 * and starts loading Facebook friends (0) or opens the add-friend panel (1). Loading clears the
 * model's friend list, fetches Facebook friends, builds a sorted uid string and a request table,
 * then asks for invite-reward info. Its reply either fetches the server friend list, when the uid
 * set matches the saved one, or saves and posts the new set; it then opens the friend or invite
 * reward tab. Server fetches raise a flag on FriendModel, and a coroutine polls that flag until it
 * turns false.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JalraVio;
/// <summary>
/// 好友界面管理
/// </summary>
public class FriendManager : UIScriptBase
{
    public FriendView ViewFriend;
    public FriendAskPanel AskPanel;
    public FriendAddPanel AddPanel;
    public GrahpicAniSettle PanelTween;
    public GameObject BlackBG;

    //static method can only call the static variable
    public static FriendManager _instance;

    private string friendString;
    private Hashtable friendHashtable;

    private void Awake()
    {

        AddEvent();
        // The static RetrieveFriendList goes through _instance, so it works only after some
        // FriendManager has run Awake.
        _instance = this;
        NoAni = true;
        PanelTween.ReadyToOpenTween(800);
        base.Awake();
    }

    private void OnEnable()
    {


    }

    private void AddEvent()
    {
        EventTriggerListener.Get(BlackBG).onClick = CloseFunction;
    }

    /// <summary>
    /// 获取好友列表
    /// </summary>
    public static void RetrieveFriendList()
    {
        _instance.GetFriendList();
    }
    private void GetFriendList()
    {
        // Registering here lets FriendModel.DeleteFriend reach ViewFriend to refresh the count.
        GameManager._Player.GetFriend.ManagerFriend = this;
        // The flag is raised before the request is sent. IEWaitFriendList keeps waiting until
        // something else lowers it.
        GameManager._Player.GetFriend.Getting = true;
        Message_Friend.GetFriendList();
        WaitGettingFriendList();
    }

    private void WaitGettingFriendList()
    {
        StartCoroutine(IEWaitFriendList());

    }

    private IEnumerator IEWaitFriendList()
    {
        // Polls every 0.1 s and shows the friend tab only once Getting is false.
        while (GameManager._Player.GetFriend.Getting)
        {
            yield return new WaitForSeconds(0.1F);
        }

        ViewFriend.TabCheck("Friend_Tab");

        GalleTec.FBLoginInfo fbLoginInfo = GalleTec.GetFBLoginInfo();
        // The Facebook sign-in reward is granted only when the player is logged in and the push
        // side reports a pending reward; assets are refreshed afterwards.
        if (fbLoginInfo.isLoggedIn && GalleTecPush.getInstance().IsHasRewardWhenFacebookSignIn)
        {
            GalleTecPush.getInstance().CPMRewardEffect("2_1002", "10");
            Message_Login.PlayerAssetRefresh(null);
        }
    }

    public IEnumerator GetFBFriends(bool shouldOpen)
    {
        GameManager.DynamicWin.DisplaySecondLayer(true);
        // When shouldOpen is true, the panel slides in and the coroutine waits 0.25 s. Otherwise
        // it waits 0.2 s before checking the login.
        if (shouldOpen)
        {
            PanelTween.OpenPanelPos(800);
            yield return new WaitForSeconds(0.25F);
        }
        else
        {
            yield return new WaitForSeconds(0.20F);
        }

        GalleTec.FBLoginInfo fbLoginInfo = GalleTec.GetFBLoginInfo();
        List<FriendInfo> friendList = GameManager._Player.GetFriend.FriendList;
        // The shared list is emptied before any fetch. When the player is not logged in it stays
        // empty and the invite tab is shown.
        friendList.Clear();
        if (fbLoginInfo.isLoggedIn)
        {
            GalleTec.FBGetFriends(OnFBGetFriends);
        }
        else
        {
            GalleTec.DebugLog("No Friends");
            ViewFriend.TabCheck("Friend_Tab");
            ViewFriend.OpenReward("Invite_Tab");
        }
    }

    private void OnFBGetFriends(bool isSuccess, object userData)
    {
        GalleTec.FBFriendsInfo fbFriendsInfo = GalleTec.GetFBFriendsInfo();
        // Reset on each callback, so a failed fetch or one with no game friends leaves
        // friendString empty.
        friendString = string.Empty;
        if (isSuccess)
        {
            GalleTec.UserInfo userInfo = GalleTec.GetUserInfo();
            // The Facebook avatar URL is sent as the player icon, prefixed with "1|".
            string str = "1|" + userInfo.avatarURL;
            Message_Player.SendPlayerIconMessage(str);

            if (fbFriendsInfo.gameFriends.Length > 0)
            {

                // create friend list of galletec 
                List<FriendInfo> friendList = GameManager._Player.GetFriend.FriendList;
                friendList.Clear();
                // The loginId keys use the original index i, so skipped empty uids leave gaps. For
                // example, valid uids at positions 0 and 2 give loginId0 and loginId2, while
                // friendNumber still counts all three entries.
                Hashtable table = new Hashtable
                {
                    {
                        "actId",
                        ((short)5014).ToString()
                    },
                    {
                        "userId",
                        GameManager._Player.PlayerId
                    },
                    {
                        "friendNumber",
                        fbFriendsInfo.gameFriends.Length
                    }
                };
                List<string> friendUids = new List<string>();
                for (int i = 0; i < fbFriendsInfo.gameFriends.Length; i++)
                {
                    if (!string.IsNullOrEmpty(fbFriendsInfo.gameFriends[i].uid))
                    {
                        friendUids.Add(fbFriendsInfo.gameFriends[i].uid);
                        table.Add("loginId" + i, fbFriendsInfo.gameFriends[i].uid);
                    }
                }
                // Sorting makes the joined string independent of the order Facebook returns. For
                // example, b,a and a,b both become "a,b" and so match the saved value.
                friendUids.Sort();
                friendString = string.Join(",", friendUids.ToArray());
                friendHashtable = table;
            }
        }
        else
        {
            GalleTec.DebugLog(fbFriendsInfo.error);
        }
        int length = 0;
        // Counts non-empty uids even when the fetch failed, and passes that count to the
        // invite-reward request.
        for (int i = 0; i < fbFriendsInfo.gameFriends.Length; i++)
        {
            if (!string.IsNullOrEmpty(fbFriendsInfo.gameFriends[i].uid))
            {
                length++;
            }
        }

        InviteRewardRequest(length);
    }

    private void InviteRewardRequest(int length)
    {
        string server = PlayerPrefs.GetInt(GlobalConstant.PLAY_PREF_SERVER).ToString();
        // The request sends an empty id array, the friend count and the saved server number as
        // text.
        GalleTec.InviteReward(new string[0], length, server, OnInviteRewardRequest, "Request");
    }

    private void OnInviteRewardRequest(bool isSuccess, object userData)
    {
        GameManager.DynamicWin.CloseLoadingModule();
        GalleTec.FBFriendsInfo friendInfo = GalleTec.GetFBFriendsInfo();
        GalleTec.InviteRewardInfo info = GalleTec.GetInviteRewardInfo();
        if (friendInfo.gameFriends.Length > 0)
        {
            string tempString = PlayerPrefs.GetString("Friend", string.Empty);
            // A match with the saved "Friend" pref means the friend set is unchanged, so the
            // server list is fetched directly. Otherwise the new string is stored and the table is
            // posted as action 5014 with no callback.
            if (tempString == friendString)
            {
                GetFriendList();
            }
            else
            {
                PlayerPrefs.SetString("Friend", friendString);
                HttpClient.getInstance().post(friendHashtable, (short)5014, null);
            }
        }
        else
        {
            ViewFriend.TabCheck("Friend_Tab");
        }
        if (!isSuccess)
        {
            MessageServerError serverError = MessageArgsFactory.CreateSrvErrorArg("system_busy_tip");
        }
        if (info.hasFriendReward)
        {
            // A reward panel scale of 0 means it is collapsed, as CloseFunction leaves it, so it
            // is opened on the tab. Otherwise only the tab is switched.
            if (ViewFriend.reward_Transform.localScale.x == 0)
                ViewFriend.OpenReward("Friend_Tab");
            else
                ViewFriend.RewardTabCheck("Friend_Tab");
        }
        else
        {
            if (ViewFriend.reward_Transform.localScale.x == 0)
                ViewFriend.OpenReward("Invite_Tab");
            else
                ViewFriend.RewardTabCheck("Invite_Tab");
        }
    }

    public void IgnoreMask()
    {
    }

    public void OpenFriendAskPanel()
    {
        AskPanel.gameObject.SetActive(true);
    }

    public void DeleteFriend(string name)
    {
        ViewFriend.RefreshFriendCountText();
    }

    public void OpenFriendAddPanel()
    {
        ExtensionFunction.Visible(AddPanel, true);
        // The recommendation list is requested again every time the add panel opens.
        GetRecommendList();
    }

    private void GetRecommendList()
    {
        Message_Friend.FriendRecommend();
        GameManager._Player.GetFriend.RecommendGetting = true;
        StartCoroutine(WaitGetRecommend());
    }

    IEnumerator WaitGetRecommend()
    {
        while (GameManager._Player.GetFriend.RecommendGetting)
        {
            yield return new WaitForSeconds(0.05F);
        }
        AddPanel.CreateRecommendGride();
    }

    private void CloseFunction(GameObject go)
    {
        PanelTween.ClosePanelPos(800);
        // Collapsing the reward panel to zero scale is the state OnInviteRewardRequest checks to
        // decide between opening the panel and switching its tab.
        ViewFriend.reward_Transform.localScale = Vector3.zero;
    }

    protected override void ImplentOnRender()
    {
        base.ImplentOnRender();
        // Only 0 (friend list) and 1 (add panel) are handled. Any other parameter changes nothing
        // beyond the base render.
        int i = (int)GetPara();
        switch (i)
        {
            case 0:
                ExtensionFunction.Visible(ViewFriend, true);
                StartCoroutine(GetFBFriends(true));
                ExtensionFunction.Visible(AddPanel, false);
                ExtensionFunction.Visible(AskPanel, false);
                // backToPop is false when entering through the list and true when the window opens
                // straight to the add panel.
                AddPanel.backToPop = false;
                break;
            case 1:
                AddPanel.backToPop = true;
                ExtensionFunction.Visible(ViewFriend, false);
                OpenFriendAddPanel();
                break;
            default:
                break;

        }
    }

    protected override void CloseOnRender()
    {
        ViewFriend.CloseRest();
        ExtensionFunction.Visible(ViewFriend, false);
        base.CloseOnRender();
    }
}
