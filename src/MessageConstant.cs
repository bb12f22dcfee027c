/// <summary>Command ids passed as a short to the Message_* senders (VIP1010 is CmdConstant.BuyVip).</summary>
public class MessageConstant
{
    public const short VIP1010 = CmdConstant.BuyVip;
}
