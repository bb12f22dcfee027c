/*
 * Shows one friend row: name, last-login text, player and rabbit icons, and the blue VIP icon for
 * the QQ publisher, all filled by Init from a FriendInfo. Tapping the background requests that
 * player's info. The delete button is shown only after ChangeBtnType(2); it asks for confirmation,
 * sends FriendDelete, and its callback slides the row out and hides it. The ask-energy button
 * sends a Facebook app request to the fbID that InitItem looks up, and the result callback shows a
 * success or failure message.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using JalraVio;
public class FriendItem : UIScriptItem, IItems<FriendInfo>
{
    const string languageStr1 = "敬请期待！"; 
    public Text Name;
    public Text LastLoginText;
    public Button DeleteBtn;
    public FriendInfo Info;
    public UIPlayerIconItem PlayerIcon;
    public UIRabbitImageItem RabbitIcon;
    public Button BgBtn;
    public BlueVipIcon blueVipIcon;

    public Button askEnergy_Button;
    public Text askEnergy_Text;

    //FBID for ask energy
    public string fbID;

    private void Start()
    {
        // The delete handler is bound once here, unlike the ask and background handlers, which
        // InitItem rebinds on every Init.
        ExtensionFunction.AddEvent(DeleteBtn, openSurePanel);
    }

    private void openSurePanel()
    {
        string str = string.Format(GetLangConstant("friend_SureDelete"), Info.UserName);
        // The confirm action sends the delete request with DoDelete as its callback and closes the
        // tip layer at once, without waiting for the reply. There is no cancel action.
        LuaCavManager.PushCavNode(UIRootType.TipMessage, MessageArgsFactory.CreateNormalConfirmArg(str, () =>
        {
            Message_Friend.FriendDelete(Info.UserId, DoDelete);
            LuaCavManager.PopCavNode(UIRootType.TipMessage, null);
        }, null));
    }

    private void DoDelete()
    {
      
        // The fly-out tween starts with -800 over 0.5 seconds. Hiding waits for OnComplete so that
        // the slide can be seen before the row disappears.
        Tweener tween = ShowFlyOut(-800, 0.5f);
        tween.OnComplete(delegate()
        {
            ExtensionFunction.Visible(this, false);  
        });
    }

    private void InitItem()
    {
        // The delete button is hidden on every Init, so a reused row starts in normal mode until
        // ChangeBtnType(2) shows it again.
        ExtensionFunction.Visible(DeleteBtn, false);
        Name.text = Info.UserName;
        LastLoginText.text = LastLoginTimeText();
        PlayerIcon.SetContent(Info.UserIcon, Info.UserId, Info.VipId);
        RabbitIcon.SetContent(Info.RabbitCode, Info.RabbitLv);

        // AddEvent clears the button's listeners first, so a reused row keeps one handler.
        askEnergy_Button.gameObject.SetActive(true);
        ExtensionFunction.AddEvent(askEnergy_Button, FBAskEnergy);
        askEnergy_Text.text = ExtensionFunction.GetLanguage(askEnergy_Text.transform.name);
        GalleTec.FBFriendsInfo friendInfo = GalleTec.GetFBFriendsInfo();

        // Matches the game friend by galleTecID to learn the Facebook id used by FBAskEnergy. If
        // no entry matches, fbID stays null, not the id of the friend a reused row showed before.
        fbID = null;
        for (int i = 0; i < friendInfo.gameFriends.Length; i++)
        {
            if (friendInfo.gameFriends[i].uid == Info.galleTecID)
            {
                fbID = friendInfo.gameFriends[i].id;
            }
        }
        // The lambda reads the Info field when the button is clicked, so it targets whichever
        // friend Info holds at that time.
        ExtensionFunction.AddEvent(BgBtn, () =>
        {
            Message_Player.SendPlayerInfoMessage(Info.UserId);
        });
    }

    private string LastLoginTimeText()
    {
        string Day = string.Empty;
        string Hours = string.Empty;
        string onlineStr = uGUIPlayTool.FormatLang(LanguageConstantType.str_online);
        string hourStr = uGUIPlayTool.FormatLang(LanguageConstantType.str_hoursLogin);
        string dayStr = uGUIPlayTool.FormatLang(LanguageConstantType.str_daysLogin);
        // Hours holds the count and Day holds the label, joined count first. For example, the
        // Hours state with Info.Hours 0 gives "1" plus the hours text, FiveDay gives "5" plus the
        // days text, and online gives just the online text. Unlisted states return an empty
        // string.
        switch (Info.Loginstate)
        {
            case LastLoginState.OnLine:
                Hours = string.Empty;
                Day = onlineStr;
                break;
            case LastLoginState.Hours:
                // Zero or negative hour counts are shown as 1, so a login minutes ago reads as one
                // hour rather than zero.
                Hours = Info.Hours <= 0 ? "1" : Info.Hours.ToString();
                Day = hourStr;
                break;
            case LastLoginState.OneDay:
                Hours = "1";
                Day = dayStr;
                break;
            case LastLoginState.TwoDay:
                Hours = "2";
                Day = dayStr;
                break;
            case LastLoginState.ThreeDay:
                Hours = "3";
                Day = dayStr;
                break;
            case LastLoginState.FourDay:
                Hours = "4";
                Day = dayStr;
                break;
            case LastLoginState.FiveDay:
                Hours = "5";
                Day = dayStr;
                break;
            default:
                break;
        }
        return Hours + Day;
    }

    /// <summary>
    /// 1 hides the delete button and 2 shows it. Any other value leaves the button as it is.
    /// </summary>
    public void ChangeBtnType(int type)
    {
        switch (type)
        {
            case 1://列表普通模板
                ExtensionFunction.Visible(DeleteBtn, false);
                break;
            case 2://删除模板
                ExtensionFunction.Visible(DeleteBtn, true);
                break;
            default:
                break;
        }
    }

    public void Init(FriendInfo info, int index, object[] objs)
    {
        Info = info;
        InitItem();
        // Only the first 20 rows fade in, each starting 0.1 s after the previous one: index 0
        // starts at 0.1 s and index 19 at 2.0 s. Later rows get no fade effect.
        if (index < 20)
            ShowFadeInEffect(800, (index + 1) * 0.1F, GlobalConstant.ItemDefaultEaseType, GlobalConstant.ItemFadeDuration);

        // The blue VIP icon is filled only for the QQClient publisher. For other publishers it is
        // left untouched.
        if (GameManager.publisher == Publisher.QQClient)
        {
            blueVipIcon.SetContent(info.blueVipInfo);
        }
    }

    private void FBAskEnergy()
    {
        GalleTec.FBAppRequestContent fbAppRequestContent = new GalleTec.FBAppRequestContent();
        GalleTec.UserInfo userInfo = GalleTec.GetUserInfo();

        fbAppRequestContent.to = new string[] { fbID };
        fbAppRequestContent.message = Info.UserName + " " + ExtensionFunction.GetLanguage("fb_ask_energy_message");
        // The data joins the sender's uid, 1, stamina and the saved server number with <sp>. For
        // example, uid u7 on server 3 gives u7<sp>1<sp>stamina<sp>3.
        fbAppRequestContent.data = userInfo.uid + "<sp>1<sp>stamina<sp>" + PlayerPrefs.GetInt(GlobalConstant.PLAY_PREF_SERVER);
        GalleTec.FBAppRequestDirect(fbAppRequestContent, OnFBAskEnergy);
    }

    private void OnFBAskEnergy(bool isSuccess, object userData)
    {
        MessageServerError serverError = null;
        if (isSuccess)
        {
            //ask for energy result with success
            serverError = MessageArgsFactory.CreateSrvErrorArg("fb_ask_energy_success");
            // The daily friend-stamina quest is reported only on success. A failure just shows its
            // message.
            GalleTecPush.DoDailyQuestReward("Job.Daily.Friend.Stamina", true);
        }
        else
        {
            //ask for energy result with failed
            serverError = MessageArgsFactory.CreateSrvErrorArg("fb_ask_energy_failed");
        }
        GameManager.DynamicWin.ShowServerModule(serverError);
    }
}
