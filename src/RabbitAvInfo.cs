/// <summary>
/// One avatar of a rabbit as the player holds it. A struct: RabbitInfo and the login parser write
/// its fields in place inside arrays. timeLeft -1 means no time limit.
/// </summary>
public struct RabbitAvInfo
{
    public int avId;
    public bool isOwn;
    public long timeLeft;
    public bool isUnLocked;
    public DiscountInfo discount;
    public bool canTicketBuy;
    public bool isTimeLimit;
}
