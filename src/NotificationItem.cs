/*
 * Fills one notification row. It formats the content, sets the avatar, and picks the action label
 * by notification type. The delete button removes the notification on the server and, on success,
 * slides the row out. The action button only does something for type 2, where it sends a like and
 * then deletes the row.
 */
using UnityEngine;
using UnityEngine.UI;
using JalraVio;
using DG.Tweening;

public class NotificationItem : UIScriptItem, IItems<JalraVio.GalleTec.Notification>
{
    public Text name_Text;
    public Text content_Text;
    public Text action_Text;
    public Button delete_Button;
    public Button action_Button;
    public UIPlayerIconItem player_Icon;

    private int type;
    private GameObject go;
    private string id = string.Empty;
    private string uid = string.Empty;

    public void DeleteTween()
    {
        ShowFlyOut(-800, 0.5f).OnComplete(
            () =>
            {
				ExtensionFunction.Visible(this, false);
            }
            );
    }
    /// <summary>
    /// Rows past index 30 get no fly-in. The delay is startFade plus index times ItemFadeDelta;
    /// Init always passes isReopen true, so startFade is 0.8.
    /// </summary>
    public void FlyInTween(int index,bool isReopen)
    {
        if (index > 30)
            return;
        float startFade = 0.2f;

        if (isReopen)
            startFade = 0.8f;

        ShowFadeInEffect(800,
            startFade + index * GlobalConstant.ItemFadeDelta,
            GlobalConstant.ItemDefaultEaseType,
            GlobalConstant.ItemFadeDuration);
    }

    /// <summary>
    /// Text that starts with "#99#" is split on that marker. For "#99#k#99#,a,b", the parts are "",
    /// "k" and ",a,b". The leading comma is dropped, and "a" and "b" fill the localized template
    /// "k". Text without the marker, or with an empty template id, is returned unchanged.
    /// </summary>
    private string galletecParseMail(string srcTxt)
        {
            if (srcTxt.StartsWith("#99#", System.StringComparison.InvariantCultureIgnoreCase))
            {
                string[] srcMailTxt = srcTxt.Split(new string[] { "#99#" }, System.StringSplitOptions.None);
                string mailTemplateTXTid = srcMailTxt.Length >= 2 ? srcMailTxt[1] : string.Empty;
                string mailParams = srcMailTxt.Length >= 3 ? srcMailTxt[2] : string.Empty;
                if (mailTemplateTXTid != string.Empty)
                {
                    if (mailParams.StartsWith(",", System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        mailParams = mailParams.Substring(1, mailParams.Length - 1);
                    }

                    string[] ss = mailParams.Split(',');
                    return string.Format(ExtensionFunction.GetLanguage(mailTemplateTXTid), ss);
                }

            }
            return srcTxt;
        }


    public void Init(JalraVio.GalleTec.Notification info, int index, object[] objs)
    {
        id = info.id;
        uid = info.uid;
        name_Text.text = info.name;
        info.content = galletecParseMail(info.content);
        content_Text.text = info.content;
		// Adds the "1|" prefix unless the URL already starts with it; URLs of two characters or
		// fewer always get it.
		if (info.avatarURL.Length > 2 && info.avatarURL.Substring (0, 2) == "1|") {
			player_Icon.SetContent(info.avatarURL);
		} else {
			player_Icon.SetContent("1|" + info.avatarURL);
		}
        type = info.type;
        string actionText = string.Empty;
		// The button is re-shown first, because type 4 hides it and the row may be reused; types
		// outside 1 to 4 leave the label empty.
		action_Button.gameObject.SetActive(true);
        switch(type){
            case 1:
                actionText = ExtensionFunction.GetLanguage("invite_title_22");
                break;
            case 2:
                actionText = ExtensionFunction.GetLanguage("survey_2");
                break;
            case 3:
                actionText = ExtensionFunction.GetLanguage("invite_title_24");
                break;
            case 4:
			action_Button.gameObject.SetActive(false);
                break;

        }
        action_Text.text = actionText;

        FlyInTween(index, true);
    }
    void Start()
    {
		ExtensionFunction.AddEvent(delete_Button, DeleteNotification);
        ExtensionFunction.AddEvent(action_Button, DoAction);
    }
    void DeleteNotification()
    {
        GameManager.DynamicWin.DisplaySecondLayer();
        JalraVio.GalleTec.DeleteNotification(new string[] { id }, OnDeleteNotification);
    }
    /// <summary>
    /// The loading layer closes whatever the outcome; only success slides the row 800 left over 0.5
    /// s and then hides it.
    /// </summary>
    void OnDeleteNotification(bool isSuccess, object userData)
    {
		GameManager.DynamicWin.CloseLoadingModule();
        if(isSuccess)
        {
            DeleteTween();
        }
    }
    void DoAction()
    {
        switch(type)
        {
            case 2:
                Message_Friend.FriendLikeViaNotification(uid);
                DeleteNotification();
                break;
        }
    }
}
