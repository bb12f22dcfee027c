/*
 * Reads one discount record from a message in a fixed order: time left, rate, buy type and price.
 * A time left of -1 marks a permanent discount, and the end time is derived from the time left
 * through the shared timer.
 */
using System;

/// <summary> 折扣信息 </summary>
public class DiscountInfo
{
    public bool isDiscount; //是否有折扣
    public long discountTimeLeft;   //折扣剩余时间
    public DateTime discountEndTime;    //折扣截至时间
    public float discount;  //折扣率(百分比)
    public int discountBuyType; //减价方式
    public int discountPrice;   //减价的优惠
    public bool longDuration;   //永久折扣标识

    public void UnpackMsg(ByteMessage bm)
    {
        discountTimeLeft = bm.readLong();
        longDuration = discountTimeLeft == -1;
        discountEndTime = GameManager._Timer.GetEndTime(discountTimeLeft);
                
        discount = bm.readFloat();
        discountBuyType = bm.readInt();
        discountPrice = bm.readInt();
    }
}
