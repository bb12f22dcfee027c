/*
 * Holds one friend's endless-run entry as read from a ByteMessage. The three Init methods each
 * expect a different field layout and fill only the fields they read. Each Init method replaces a
 * name that matches one of five robot name keys with its localized text. InitWithBm also resolves
 * the rabbit base and avatar through ConfigDataModel and derives the prefab name from the avatar.
 */
using System.Collections;
using UnityEngine;

public class FriendEndlessInfo
{
    #region Data

    public string playerId;
    public string playerName;
    public string playerIcon;
    public int playerVip;
    public DataRabbitBase rabbitBase;
    public DataRabbitAvatar rabbitAvatar;
    public string playerPrefabName;
    /// <summary>
    /// The distance the friend reached, as sent by the server.
    /// </summary>
    public float distance;
    /// <summary>
    /// Starts equal to distance. RaceInfo.NextFriendInfo later reduces it by the player's distance.
    /// </summary>
    public float curDistance;
    public int score;
    public int ranking;

    public QQBlueVipInfo blueVipInfo;

    public GameObject friendGo;

    /// <summary>
    /// The robot name keys that get localized. Other player names are kept as received.
    /// </summary>
    private ArrayList charNameList;

    #endregion

    public FriendEndlessInfo()
    {
        charNameList = new ArrayList();
        charNameList.Add("name_robot_1");
        charNameList.Add("name_robot_2");
        charNameList.Add("name_robot_3");
        charNameList.Add("name_robot_4");
        charNameList.Add("name_robot_5");
    }

    /// <summary>
    /// Reads, in order: id, name, icon, vip level, blue-vip data, rabbit base id, avatar id, then
    /// distance. The blue-vip object is built from the same message at that point in the sequence.
    /// </summary>
    public void InitWithBm(ByteMessage bm)
    {
        playerId = bm.readString();
        playerName = bm.readString();
        playerIcon = bm.readString();
        playerVip = bm.readInt();
        blueVipInfo = new QQBlueVipInfo(bm);
        int rabbitBaseId = bm.readInt();
        rabbitBase = ConfigDataModel.getInstance().GetRabbitBase(rabbitBaseId);
        int rabbitAvatarId = bm.readInt();
        rabbitAvatar = ConfigDataModel.getInstance().GetRabbitAvAtId(rabbitAvatarId);
        // Depends on the avatar lookup returning an entry. The prefab name is the avatar's
        // modelPath plus "_friend".
        playerPrefabName = rabbitAvatar.modelPath + "_friend";
        distance = bm.readFloat();
        curDistance = distance;
        // Clears any earlier game object reference, because a fresh read means no object has been
        // spawned yet.
        friendGo = null;
        if (charNameList.Contains(playerName))
        {
            playerName = ExtensionFunction.GetLanguage(playerName);
        }
        JalraVio.GalleTec.DebugLog("!!!FriendEndlessInfo.InitWithBm, playerName=" + playerName);
    }

    /// <summary>
    /// Short layout with name, icon and vip only. Id, distance and avatar fields keep whatever they
    /// held before.
    /// </summary>
    public void InitWithBmSimple1(ByteMessage bm)
    {
        playerName = bm.readString();
        playerIcon = bm.readString();
        playerVip = bm.readInt();
        if (charNameList.Contains(playerName))
        {
            playerName = ExtensionFunction.GetLanguage(playerName);
        }
        JalraVio.GalleTec.DebugLog("!!!FriendEndlessInfo.InitWithBmSimple1, playerName=" + playerName);
    }

    /// <summary>
    /// Ranking layout: ranking first, then name, icon and score.
    /// </summary>
    public void InitWithBmSimple2(ByteMessage bm)
    {
        ranking = bm.readInt();
        playerName = bm.readString();
        playerIcon = bm.readString();
        score = bm.readInt();
        if (charNameList.Contains(playerName))
        {
            playerName = ExtensionFunction.GetLanguage(playerName);
        }
        JalraVio.GalleTec.DebugLog("!!!FriendEndlessInfo.InitWithBmSimple2, playerName=" + playerName);
    }
}
