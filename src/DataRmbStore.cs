/// <summary>
/// Holds one paid store entry keyed by payId, whose values are refreshed from a ByteMessage by
/// Reset.
/// </summary>
public class DataRMBStore
{
    public int payId;
    public int diamondReceiveNum;
    public int diamondFreeNum;
    public int rmb;
    public string DateStartTime;
    public string DateEndTime;
    public string payMoneyCode;
    public string uiIcon;

    public string payName;
    public string payDes;

    public DataRMBStore(int id)
    {
        payId = id;
    }

    /// <summary>
    /// Reads three ints and then two strings in a fixed order that must match the message layout.
    /// The date, name and description fields are not touched.
    /// </summary>
    public void Reset(ByteMessage bm)
    {
        diamondReceiveNum = bm.readInt();
        diamondFreeNum = bm.readInt();
        rmb = bm.readInt();
        payMoneyCode = bm.readString();
        
        uiIcon = bm.readString();
    }
}
