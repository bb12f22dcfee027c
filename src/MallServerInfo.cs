/*
 * Reads one mall entry from a message whose layout depends on two flag bytes. The discount fields
 * follow only when the tip type is Discount, and the two limit counts follow only when the limit
 * type is not None. Reading the discount block also syncs the shared timer to a server time before
 * the end time is derived.
 */
using System;

public class MallServerInfo
{
    public int mallId;
    public MallGoodTipType tipType; //提示类型
    public bool longDuration;   //是否是永久截止时间
    public DateTime discountEndTime = new DateTime(); //折扣的截止时间
    public float discount;  //折扣率（百分比）
    public SpawnBase price = new SpawnBase();   //原价
    public MallGoodLimitType limitType; //限制类型
    public int leftLmtNum;  //左限制次数
    public int rightLmtNum; //右限制次数

    public MallServerInfo(ByteMessage bm)
    {
        mallId = bm.readInt();
        tipType = (MallGoodTipType)bm.readByte();
        if (tipType == MallGoodTipType.Discount)
        {
            long discountTimeLeft = bm.readLong();
            longDuration = discountTimeLeft == -1;
            GameManager._Timer.SyncServerLongTime(bm.readLong());
            discountEndTime = GameManager._Timer.GetEndTime(discountTimeLeft);
            discount = bm.readFloat();
            // C# evaluates arguments left to right, so the first int read becomes the first
            // SpawnBase argument.
            price = new SpawnBase(bm.readInt(), bm.readInt());
        }

        limitType = (MallGoodLimitType)bm.readByte();
        if (limitType != MallGoodLimitType.None)
        {
            leftLmtNum = bm.readInt();
            rightLmtNum = bm.readInt();
        }
    }
    
}
