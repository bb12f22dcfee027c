using UnityEngine;
using UnityEngine.UI;
using JalraVio;
using UnityEngine.Events;

/// <summary>
/// FB邀请好友单元
/// </summary>
public class InviteFBItem : UIScriptItem, IItems<GalleTec.FBFriends>
{

    /// <summary>
    /// 用户名称
    /// </summary>
    public Text Name;
    /// <summary>
    /// 添加按钮
    /// </summary>
    public Button friendAdd_Button;

    /// <summary>
    /// 每个好友信息
    /// </summary>
    public GalleTec.FBFriends Info;

    public UIPlayerIconItem PlayerIcon;

    /// <summary>
    /// toggle
    /// </summary>
    public Toggle friend_Toggle;

    /// <summary>
    /// ID
    /// </summary>
    public string id;

    public GameObject go;

    /// <summary>
    /// The add button only flips the toggle, so selection state lives entirely in friend_Toggle.
    /// </summary>
    void Start()
    {
        friendAdd_Button.AddEvent(() =>
        {
            SetToggle();
        });
    }

    /// <summary>
    /// 初始化
    /// </summary>
    void InitItem()
    {
        // Every rebind clears the toggle, so a reused item never carries a previous friend's
        // selection.
        Name.text = this.Info.name;
        //AvatarURL
        PlayerIcon.SetContent(Info.avatarURL, Info.id);

        id = Info.id;
        friend_Toggle.isOn = false;
    }

    //设置Toggle
    void SetToggle()
    {
        // Inverts the current state, so two presses return the toggle to where it started.
        friend_Toggle.isOn = !friend_Toggle.isOn;
    }

    /// <summary>
    /// item初始化
    /// </summary>
    /// <param name="info"></param>
    /// <param name="index"></param>
    /// <param name="objs"></param>
    public void Init(GalleTec.FBFriends info, int index, object[] objs)
    {
        // Info must be set before InitItem, which reads name, avatar and id from it.
        this.Info = info;
        InitItem();
    }
}
