/*
 * Data for one rabbit in the travel pick lists, the player's or a friend's; State holds the saved
 * choice and CurState the pending one that the pick panel and slots read and write.
 */
using UnityEngine;
using UnityEngine.UI;

public class TravalFrdInfo
{
    public string UserId;
    public string UserName;
    public string UserIcon;
    public int VipId;

    public int RabbitId;
    public int RabbitAvCode;
    public int RabbitLv;
    public int Quality;

    public TravalRabbitType State;
    public TravalRabbitType CurState;
    public RabbitInfo Rabbit;
}
