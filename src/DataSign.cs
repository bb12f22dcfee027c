using System;
using System.Security;

/// <summary>
/// Daily check-in reward. Rows are kept in file order; the Nth row is check-in day index N.
/// </summary>
public class DataSign
{
    public string signUiReward;
    public string signUiDes;
    public RewardLocalBase rewardLocal;

    public void initWithXml(SecurityElement child)
    {
        signUiReward = child.Attribute("sign_ui_reward");
        signUiDes = child.Attribute("sign_ui_des");
        rewardLocal = ResourceManager.PackRewardBasePara(ResourceManager.GetRewardFormatItemSimple(signUiReward));
    }
}
