/*
 * Tracks stamina that regenerates one point at a time up to MaxPoint. SyncStaminaFromSrv reads the
 * count and timing from a server message and works out when full recovery ends. SyncStaminaFromClt
 * rebuilds the count from that end time against the server-based clock, and Tick counts the
 * current point down each frame. MaxPoint and TimeRecoverPerPoint must be set before syncing,
 * because both feed the end-time math.
 */
using UnityEngine;

public class StaminaInfo
{
    public int MaxPoint { get; set; }
    public int TimeRecoverPerPoint { private get; set; }

    public int NowPoint { get; set; }

    private float timeRecoverRemain;//当前一点体力恢复倒计时
    private long lastServerEndTime;//体力恢复结束时间
    private bool mInit = false;
    private bool mUpdata = false;

    public string RecoverTransforStr
    {
        get { return BpUtil.TimeToUITickString(timeRecoverRemain); }
    }

    public StaminaInfo()
    { }

    public void SyncStaminaFromSrv(ByteMessage bm)
    {
        NowPoint = bm.readInt();

        long remainTime = bm.readLong();
        long seThempVersion = bm.readLong();

        if (NowPoint >= MaxPoint)
        {
            // -1 marks full with no countdown running; RecalcServerEndTime tests for this value.
            timeRecoverRemain = -1;
        }
        else
        {
            // Example: with Max 10, Now 7, 300 s per point and remainTime 120000 ms, LeftCount is
            // 2 and adds 600000 ms, so the end time is the second read value plus 720000 ms.
            int LeftCount = MaxPoint - NowPoint - 1;
            float LeftSecondCount = LeftCount * TimeRecoverPerPoint;
            lastServerEndTime = seThempVersion + remainTime + (long)(LeftSecondCount * 1000);
            // Integer division drops the milliseconds before the value is stored as seconds.
            timeRecoverRemain = remainTime / 1000;
        }

        mInit = true;
    }

    public void SyncStaminaFromClt()
    {
        if (NowPoint >= MaxPoint)
        {
            return;
        }
        long DTTime = GameManager._Timer.GetCurrTimeBaseOnServer();
        long remainTime = lastServerEndTime - DTTime;

        if (remainTime <= 0)
        {
            NowPoint = MaxPoint;
            lastServerEndTime = 0;
            timeRecoverRemain = -1;
        }
        else
        {
            // Example: 650 s left at 300 s per point gives 2 whole points plus 50 s, which rounds
            // up to 3 missing points with 50 s left on the current one.
            int LeftTime = (int)(remainTime / 1000);
            int minusTime = LeftTime / TimeRecoverPerPoint;
            int other = LeftTime - minusTime * TimeRecoverPerPoint;
            
            if (other > 0)
            {
                minusTime++;
            }

            NowPoint = MaxPoint - minusTime;
            timeRecoverRemain = other;
        }

        mUpdata = true;
    }

    public void Spend(int needNum)
    {
        NowPoint -= needNum;
        mUpdata = true;
        RecalcServerEndTime();
    }

    public void Add(int addNum)
    {
        NowPoint += addNum;
        mUpdata = true;
        RecalcServerEndTime();
    }

    private void RecalcServerEndTime()
    {
        if (NowPoint >= MaxPoint)
        {
            timeRecoverRemain = -1;
            return;
        }
        // When spending from full, the countdown starts at a full interval; otherwise the current
        // partial countdown is kept.
        if (timeRecoverRemain == -1)
        {
            timeRecoverRemain = TimeRecoverPerPoint;
        }
        int leftCount = MaxPoint - NowPoint - 1;
        lastServerEndTime = GameManager._Timer.GetCurrTimeBaseOnServer() + (long)(leftCount * TimeRecoverPerPoint + timeRecoverRemain) * 1000;
    }

    public bool Tick()
    {
        if (!mInit)
        {
            return false;
        }
        if (NowPoint >= MaxPoint)
        {
            // At full, Tick reports a change once after a spend, add or client sync set mUpdata,
            // then returns false.
            if(mUpdata)
            {
                mUpdata = false;
                return true;
            }
            return false;
        }

        timeRecoverRemain -= RealTime.deltaTime;
        if (timeRecoverRemain < 0)
        {
            // At most one point is added per Tick, even if deltaTime exceeds a whole interval.
            NowPoint++;
            if (NowPoint == MaxPoint)
            {
                timeRecoverRemain = -1;
            }
            else
            {
                timeRecoverRemain = TimeRecoverPerPoint;
            }
        }

        return true;
    }
}
