/*
 * Holds one level's per-player progress on top of its config row (levelBase): stars, best
 * evaluation, unlock flag, challenges left, VIP resets and wipe-out count. Challenges left start
 * at zero. ResetOnMidNight or UpdateVipLeftTime refill them to levelBase.levelNumber, and
 * SpendChallengeTime uses them up. Target descriptions come from config strings of the form
 * "id_value", which are formatted through a config word template.
 */
using UnityEngine;

public class LevelInfo
{
	public LevelInfo()
	{
	}
	public LevelInfo(DataLevel dt)
	{
		levelBase = dt;
		levelId = levelBase.levelId;
		_isUnLocked = false;
		SlotGo = null;
	}
	/// <summary>
	/// Loads the config row by id; levelId is then copied from that row, not from the argument.
	/// </summary>
	public LevelInfo(int levelId)
	{
		levelBase = ConfigDataModel.getInstance().GetLevelInfo(levelId);
		this.levelId = levelBase.levelId;
		_isUnLocked = false;
		SlotGo = null;
	}
	public int levelId;
	public int levelIndex;
	/// <summary>
	/// 是否刚刚解锁
	/// </summary>
	public bool isJustUnlock;
	/// <summary>
	/// 是否刚刚通过
	/// </summary>
	public bool isJustPass;

	private bool _isUnLocked;
	private int _chanllengeTimeLeft;
	/// <summary>
	/// 当前已得星
	/// </summary>
	public int NowStar { get; set; }
	public int StaminaCost { get; set; }
	public int NextStaminaCost { get; set; }
			public int Eva { get; set; }
	//如果升星需要播放特效
	StarUpgradeInfo starEffectInfo = new StarUpgradeInfo();
	public struct StarUpgradeInfo
	{
	    public int startNum;
	    public int endNum;
	    public bool haveEffect;
	}
	public StarUpgradeInfo GetStarEffectInfo()
	{
	    return this.starEffectInfo;
	}
	public bool HaveStarEffect
	{
	    get
	    {
	        return starEffectInfo.haveEffect;
	    }
	}
	public void SetStarEffect(int startNum, int endNum)
	{
	    starEffectInfo.haveEffect = true;
	    starEffectInfo.startNum = startNum;
	    starEffectInfo.endNum = endNum;
	}
	/// <summary>
	/// Only the flag is cleared; startNum and endNum keep their last values.
	/// </summary>
	public void ClearStarEffect()
	{
	    starEffectInfo.haveEffect = false;
	}
	/// <summary>
	/// VIP重置请求的次数
	/// </summary>
	/// <value>The vip reset time.</value>
	public int VipResetTime { get; set; }
	public int WipeOutCount { get; set; }

	public int VipLeftTime
	{
		// Clamped at zero. For example, with LevelRestNumMax 3 and VipResetTime 5, the result is
		// 0, not -2.
		get { return Mathf.Max(0, GameManager._Player.GetVip.MyVipInfo.LevelRestNumMax - VipResetTime); }
	}
	public void SpendStamina()
	{
	    ResourceManager.SpendNoCheck(ResType.Stamina, StaminaCost);
	}

    public void SpendChallengeTime(int num)
	{
		// There is no lower bound, so the count can drop below zero; IsMaxChanllage treats any
		// value <= 0 as exhausted.
		_chanllengeTimeLeft -= num;
	}
	public DataLevel levelBase;

	public bool IsUnLocked
	{
		get { return _isUnLocked; }
	}
	public bool IsMaxChanllage
	{
		get { return _chanllengeTimeLeft <= 0; }
	}
	public int ChanllageTimeLeft
	{
	    get{return _chanllengeTimeLeft;}
	}
	public GameObject SlotGo { get; set; }

	public void UpdateLevelProcess(int star, int eva)
	{
			NowStar = star;
			// NowStar is always overwritten, even with a lower value, but Eva only keeps a higher
			// score. With Eva 80, an update with eva 70 leaves 80.
			if (eva > Eva)
			{
			    Eva = eva;
			}
	}
	public void ResetOnMidNight()
	{
		_chanllengeTimeLeft = levelBase.levelNumber;
	}
	public string GetOneTargetDesc()
	{
		return GetTargetDesc(levelBase.levelOneTarget);
	}
	public string GetTwoTargetDesc()
	{
		return GetTargetDesc(levelBase.levelTwoTarget);
	}
	public string GetThreeTargetDesc()
	{
	    return GetTargetDesc(levelBase.levelThreeTarget);
	}

	string GetTargetDesc(string targetStr)
	{
		if (string.IsNullOrEmpty(targetStr))
		{
		    return string.Empty;
		}
		// The string must contain a value after '_', or targetInfo[1] throws. For "1_90", id 1 is
		// the time target, so "90" is parsed as a float and passed through BpUtil.TimeToUIString
		// before formatting. Other ids insert the raw text.
		string[] targetInfo = targetStr.Split('_');
		int boundId = int.Parse(targetInfo[0]);
		string targetBaseDesc = ConfigDataModel.getInstance().GetTargetWord(boundId);
		targetBaseDesc = BpUtil.ReplaceRichText(targetBaseDesc);
		//时间目标对应的描述。
		if (boundId == 1)
		{
			string timeStr = BpUtil.TimeToUIString(float.Parse(targetInfo[1]));
			return string.Format(targetBaseDesc, timeStr);
		}
		return string.Format(targetBaseDesc, targetInfo[1]);
	}

	public void OpenLevel()
	{
	    this._isUnLocked = true;
	}
	public void UpdateVipLeftTime()
	{
		// Each call costs one VIP reset (VipLeftTime drops by one) and refills the challenge
		// count.
		VipResetTime++;
		_chanllengeTimeLeft = levelBase.levelNumber;
	}
	public void SpendWipeOutCount()
	{
	    // Clamps at zero, so extra calls leave WipeOutCount at 0.
	    this.WipeOutCount--;
	    if (this.WipeOutCount < 0)
	    {
	        this.WipeOutCount = 0;
	    }
	}
}
