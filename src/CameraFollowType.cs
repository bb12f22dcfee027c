/*
 * Camera follow modes numbered 0 to 5, Default at 0.
 */
using UnityEngine;


public enum CameraFollowType
{
    Default = 0,
    RabbitInfo = 1,
    RabbitLevel = 2,
    EquipMain = 3,
    Main = 4,
    Rank = 5
}
