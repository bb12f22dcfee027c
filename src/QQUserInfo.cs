/// <summary>The player's QQ account data, from the QQ_GET_USER_INFO reply.</summary>
public class QQUserInfo
{
    public string nickname = string.Empty;
    public string figureurl = string.Empty;
    public bool is_blue_vip;
    public QQBlueVipInfo blueVipInfo = new QQBlueVipInfo();

    // Wire order: string nickname, string figureurl (head picture URL), then the QQBlueVipInfo block.
    public void Unpack(ByteMessage bm)
    {
        nickname = bm.readString();
        figureurl = bm.readString();
        blueVipInfo = new QQBlueVipInfo(bm);
        is_blue_vip = blueVipInfo.isBlueVip;
    }
}
