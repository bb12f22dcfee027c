/// <summary>
/// Holds the daily check-in state as a lazily created singleton whose constructor subscribes
/// OnCheckInRewardShow to reward events. InitCheckInData must read a message in a fixed order:
/// three shorts for total days, current day index and days left, then a byte where only 1 sets the
/// current-day state. SetRewardAck arms a one-shot flag, so only the next reward event is passed to
/// the reward plan with a tip text. SetCurrAck clears the current-day state, and per-day entries
/// come from the config model by index.
/// </summary>
public class CheckInManager
{
    private static CheckInManager manger;
    private short dayLeftCount;
    private short currentDayIndex;

    private short totalDayCount;

    private bool waitForReward;

    private bool currentDayState;

    public CheckInManager()
    {
        ResourceManager.ResisterRewardEvt(OnCheckInRewardShow);
    }

    public static CheckInManager Mgr
    {
        get { if (manger == null) { manger = new CheckInManager(); } return manger; }
    }

    public short DayLeft
    {
        get { return this.dayLeftCount; }
    }

    public short CurrentIndex
    {
        get { return this.currentDayIndex; }
    }

    public short TotalDay
    {
        get { return this.totalDayCount; }
    }

    public bool CurrentDayState
    {
        get { return this.currentDayState; }
    }

    private void OnCheckInRewardShow(RewardLocalCollection collection)
    {
        if(this.waitForReward == true)
        {
            this.waitForReward = false;
            DalsarexEventController.AddRewardInfoToPlan(collection, LanguageConstantType.tip_get_reward3);
        }
    }

    public DataSign GetChceckInAtIndex(int index)
    {
        return ConfigDataModel.getInstance().GetChceckInDataAtIndex(index);
    }

    public void SetRewardAck()
    {
        waitForReward = true;
    }

    public void SetCurrAck()
    {
        currentDayState = false;
    }

    public short DayLeftCount
    {
        get { return dayLeftCount; }
    }

    public int CurrentDayIndex
    {
        get { return currentDayIndex; }
    }

    public void InitCheckInData(ByteMessage bm)
    {
        totalDayCount = bm.readShort();
        currentDayIndex = bm.readShort();
        dayLeftCount = bm.readShort();
        currentDayState = bm.readByte() == 1;
    }
}
