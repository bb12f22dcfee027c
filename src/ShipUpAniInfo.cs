/*
 * Pairs a part's config with its owned flag, which starts false; AniOk reports the part through
 * Message_MainShip and marks it owned.
 */
using UnityEngine;


public class ShipUpAniInfo
{
    public bool got;
    public DataShipUpAni data;
    public ShipUpAniInfo(DataShipUpAni info)
    {
        data = info;
        got = false;
    }

    public void AniOk()
    {
        Message_MainShip.PlayShipAni(data.partId);
        got = true;
    }

    public enum ShipAniType
    {
        UvAni = 1,    //透明度切换
        Normal = 2,    //正常的动画，如船开门 
    }
}
