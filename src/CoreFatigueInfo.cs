/// <summary>
/// Tracks a fatigue gauge that refills over time toward 100 plus the VIP durability bonus. The
/// server sync methods either mark it full or store a server-time end point. NowFatigue derives the
/// current value from the time remaining until that point and snaps back to full once it has
/// passed. TimeRecoverPerPoint is static and shared, and it must be set before a partly drained
/// gauge is read. Repair cost scales with the missing points.
/// </summary>
public class CoreFatigueInfo
{
    private int nowFatigue;
    private readonly int FatigueMaximaConst = 100;
	private long serverEndTime = 0;
	
	public CoreFatigueInfo()
	{
		IsMax = true;
		nowFatigue = FatigueMaxima;
	}
	
	private int FatigueMaxima
	{
		get {
			return GameManager._Player.GetVip.MyVipInfo.CoreDurableAdd + FatigueMaximaConst;
		}
	}
	
	public static int TimeRecoverPerPoint
	{
		private get;
		set;
	}
	
	public bool IsMax
	{
		get;
		private set;
	}
	
    public int NowFatigue
    {
        get 
		{ 
			if( IsMax ) return FatigueMaxima;
			
			long totalTime = serverEndTime - GameManager._Timer.GetCurrTimeBaseOnServer();
			if(totalTime <= 0)
			{
				IsMax = true;
				serverEndTime = 0;
				nowFatigue = FatigueMaxima;
			}
			else
			{
				// Missing points are the remaining seconds divided by the per-point time, rounded
				// up. Example: 250 s left at 60 s per point is 4 remainder 10, so 5 points are
				// missing.
				int timeIntUint = (int)(totalTime / 1000); 	// 秒
				int pointUint = timeIntUint / TimeRecoverPerPoint;
				int remainder = timeIntUint - pointUint * TimeRecoverPerPoint;
				if(remainder > 0)
					pointUint++;
				
				nowFatigue = FatigueMaxima - pointUint;
			}
			return nowFatigue;
		}
    }
	
	public float GetProcess()
	{
		return (float)NowFatigue / (float)FatigueMaxima;
	}
	
	public string GetProcessStr()
	{
		return string.Format("{0}/{1}", NowFatigue, FatigueMaxima);
	}
	
	public string GetProcessPercent()
	{
		return string.Format("{0}%", UnityEngine.Mathf.CeilToInt(GetProcess() * 100));
	}
	
	public int GetRepairCost(int nowGoldCost)
	{
		if (IsMax) return 0;
		else
		{
			int lerpFatigue = FatigueMaxima - NowFatigue;
			return (int)nowGoldCost * lerpFatigue;
		}
	}
	
	public void FullFatigueAfterPurchase()
	{
		IsMax = true;
		nowFatigue = FatigueMaxima;
	}
	
	public void SyncSrvFatigue(ByteMessage bm)
	{
		IsMax = bm.readByte() == 0;
		
		if( IsMax ) nowFatigue = FatigueMaxima;
		else
		{
			nowFatigue = bm.readInt();
			long startTime = bm.readLong();
			long srvCurrentTime = bm.readLong();
			
			// Example: maximum 100, current 90 and 60 s per point give 9 × 60 = 540 s, added as
			// 540000 ms to the two server values.
			double totalSec = (FatigueMaxima - nowFatigue - 1) * TimeRecoverPerPoint;
			serverEndTime = srvCurrentTime + startTime + (long)(totalSec * 1000);
		}
	}
	
	public bool SyncFatigueBroken(ByteMessage bm)
	{
		// A 0 byte means no fatigue data follows and the return value is true. Unlike
		// SyncSrvFatigue, IsMax is only changed here when fatigue data follows.
		bool noFatigue = bm.readByte() == 0;
		if(noFatigue == false)
		{
			IsMax = false;
			nowFatigue = bm.readInt();
			long startTime = bm.readLong();
			long srvCurrentTime = bm.readLong();
			
			double totalSec = (FatigueMaxima - nowFatigue - 1) * TimeRecoverPerPoint;
			serverEndTime = srvCurrentTime + startTime + (long)(totalSec * 1000);
		}
		
		return noFatigue;
	}
}
