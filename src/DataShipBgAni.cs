using System;
using System.Security;

/// <summary>
/// Idle action of the mascot on the hub ship. Rows are picked at random.
/// </summary>
public class DataShipBgAni
{
    /// <summary>Walk strolls between two points; any other ani_type plays qlbAction at qlbPosIndex.</summary>
    public enum BgAniType
    {
        Walk = 0,
    }

    public BgAniType aniType;
    public int qlbPosIndex;
    public PlayerState qlbAction;
    public float qlbActDuration;

    public void initWithXml(SecurityElement child)
    {
        aniType = (BgAniType)int.Parse(child.Attribute("ani_type"));
        qlbPosIndex = int.Parse(child.Attribute("qlb_pos_index"));
        qlbAction = (PlayerState)int.Parse(child.Attribute("qlb_action"));
        qlbActDuration = float.Parse(child.Attribute("qlb_act_duration"));
    }
}
