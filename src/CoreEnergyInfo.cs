/*
 * Holds the player's core energy and how much of it was collected today. The daily cap adds the
 * VIP bonus to DaylyEnergyMaximaConst on every read. SyncEnergy loads both counts from the server,
 * and the first sync hooks the midnight reset that zeroes today's count.
 */
using System;
public class CoreEnergyInfo
{
	public int DaylyEnergyMaximaConst;
	
	private int DaylyEnergyMaxima
	{
		get {
			return DaylyEnergyMaximaConst + GameManager._Player.GetVip.MyVipInfo.CoreEnergyAdd; 
		}
	}
	
	public int NowEnergy
	{ 
		get; 
		set; 
	}
	
	public int TodayCollectEnergy
	{ 
		get; 
		private set;
	}
	
	public int EnergyPerDiamond
	{
		private get;
		set;
	}
	
	public string GetDaylyEnergyStr()
	{
		return string.Format("{0}/{1}", TodayCollectEnergy, DaylyEnergyMaxima);
	}
	
	public bool HaveEnough(int needNum)
	{
		return NowEnergy - needNum >= 0;
	}
	
	public void Speed(int needNum)
	{	
		NowEnergy -= needNum;
	}

	public void Add(int addNum)
	{
		// Outside the homeland state, gains stop once today's cap is reached. The last gain is
		// kept whole in NowEnergy but clamped in the daily count. Example: cap 100, 95 collected
		// and an add of 10 give NowEnergy +10 and 100 collected.
		if (GameManager.CurrState != GameStateType.Game_Homeland)
		{
			if (TodayCollectEnergy < DaylyEnergyMaxima)
			{
				NowEnergy += addNum;
				TodayCollectEnergy += addNum;
				TodayCollectEnergy = UnityEngine.Mathf.Min(TodayCollectEnergy, DaylyEnergyMaxima);
			}
		}
		else
		{
			NowEnergy += addNum;
		}
	}
	
	public void FullEnergyAfterPurchase()
	{	
		// The shortfall is taken before TodayCollectEnergy is set to the cap, since
		// GetLerpEnergyCost reads it too.
		int lerpCount = DaylyEnergyMaxima - TodayCollectEnergy;
		ResourceManager.SpendNoCheck(ResType.Diamond, GetLerpEnergyCost());
		
		TodayCollectEnergy = DaylyEnergyMaxima;
		NowEnergy += lerpCount;
	}
	
	public void SyncEnergy(ByteMessage bm)
	{
		NowEnergy = bm.readInt();
		TodayCollectEnergy = bm.readInt();
		Init();
	}
	
	public bool IsEnergyMaximaCollection(out int lerpNum)
	{
		lerpNum = (DaylyEnergyMaxima - TodayCollectEnergy);
		return lerpNum >= 0;
	}
	
	public int GetLerpEnergyCost()
	{
		// Rounded up, so 25 energy left at 10 per diamond costs 3.
		var divide = (float)(DaylyEnergyMaxima - TodayCollectEnergy) / (float)(EnergyPerDiamond);
		return UnityEngine.Mathf.CeilToInt(divide);
	}
	
    private void DaylyClear()
    {
		TodayCollectEnergy = 0;
    }
	
	bool mInit = false;
	private void Init()
	{
		if( mInit ) return;
		mInit = true;
		
		GameManager._Player.onMidnightReset+=new Action(DaylyClear);
	}
}
