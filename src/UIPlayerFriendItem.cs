/*
 * Fills a friend list cell from a FriendBriefInfo: icon, name, the stored playerId and an optional
 * VIP frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPlayerFriendItem : UIScriptItem
{
    public Image icon;
    public Image frame;
    public Text name;
    public Toggle tg;

    [HideInInspector]
    public string playerId;

	public void SetContent (FriendBriefInfo friendInfo) 
	{
        if (!string.IsNullOrEmpty(friendInfo.playerIcon))
        {
            // playerIcon must hold an integer, a '|', then a value; type 0 loads a bundled icon
            // from the player icon folder, and any other type goes to HeadPicManager.
            var iconString = friendInfo.playerIcon.Split('|');
            int type = int.Parse(iconString[0]);
            if (type == 0)
            {
                string input = iconString[1];
                uGUIPlayTool.LoadTextruePrefab(GlobalConstant.PlayerIconFolder + input,icon);
            }
            else
            {
                // The playerId field is only updated below, so the incoming id is used here.
                HeadPicManager.getInstance().ShowHeadPic(icon, iconString[1], friendInfo.playerId);
            }
        }
		name.text = friendInfo.playerName;
        playerId = friendInfo.playerId;
        // The frame is optional, and its texture name ends with the friend's VIP id.
        if (frame)
        {
            uGUIPlayTool.LoadTextruePrefab(GlobalConstant.PlayerIconFolder + "Main_icon_frame" + friendInfo.vipId, frame);
        }
    }
}
