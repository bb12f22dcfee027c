/*
 * Shows one friend in an endless list: the player icon with id and VIP value, plus the name.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndlessFriendItem : MonoBehaviour, IItems<FriendEndlessInfo>
{
    public UIPlayerIconItem PlayerIcon;
    public Text Name;

    public void Init(FriendEndlessInfo info, int index, params object[] objs)
    {
        PlayerIcon.SetContent(info.playerIcon, info.playerId, info.playerVip, null);
        Name.text = info.playerName;
    }
}
