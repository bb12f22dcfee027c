/*
 * Tracks one chapter's levels and progress. InitWithData binds the chapter config and its region.
 * FillWithBm, or UnlockLevel when nothing has been filled yet, builds one LevelInfo per configured
 * level, and FillWithBm also applies the server records. levelInfoList and levelInfoDict hold the
 * same LevelInfo objects, one in config order and one by level id, and AddLevelInfo keeps them in
 * step. UnlockLevel and UpdateLevelStarEva then move starCount, evaSCount, isFinish and
 * standLevelPointIndex, where -1 means before the first level. Boss waypoint lookups read parallel
 * config lists by the waypoint's position in bossWpList.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChapterInfo
{
	public int chapterId;
	public DataChapter chapterData;
	
	// 地区
	public DataLevelRegion regionData;
	
	public bool isGotTreasure;		// 宝箱状态
	public int starCount;			// 总星数
	public int maxStarCount;		// 满分总星数
	
	public int evaSCount;			// 三星通关关卡数
	public int needSCount;
	
	public bool isFinish;			// 关卡通关
	
	public int curLevelId;			// NextLevelId
	public int standLevelPointIndex;// 船站立的位置Index
	
	public bool isOpen;
	
	public List<LevelInfo> levelInfoList = new List<LevelInfo>();
	public Dictionary<int, LevelInfo> levelInfoDict = new Dictionary<int, LevelInfo>();		// 方便关卡通关结算 更新关卡状态
	
	/// <summary>
	/// Index in levelInfoList of the level most recently opened by UnlockLevel; it stays -1 until
	/// then.
	/// </summary>
	public int justUnlockIndex = -1;
	
	public List<PlayerSimpleInfo> chapterFriendList = new List<PlayerSimpleInfo>();
	
	public ChapterInfo()
	{
	}
	
	public void Dummy()
	{
		chapterId = -1;
	}
	
	public void InitWithData(DataChapter chapterData)
	{
		chapterId = chapterData.chapterId;
		this.chapterData = chapterData;
		
		regionData = ConfigDataModel.getInstance().GetRegionInfo(chapterId);
		
		isOpen = false;
		
		// Three stars per level, so 12 configured levels give 36.
		maxStarCount = chapterData.levelList.Count * 3;
	}
	
	private void FillLevel()
	{
		// levelIndex is 1-based, so the first configured level gets 1. AddLevelInfo uses
		// Dictionary.Add, which allows each level id once, so this fill runs once per instance.
		for (int i = 0, count = chapterData.levelList.Count ; i < count ; ++i)
		{
			DataLevel levelData = chapterData.levelList[i];
			LevelInfo levelInfo = new LevelInfo(levelData);
			levelInfo.levelIndex = i + 1;
			AddLevelInfo(levelInfo);
		}
	}
	
	public void FillWithBm(ByteMessage bm)
	{
		FillLevel();
		// Each record is read whole even when its level id has no LevelInfo, which keeps the
		// stream aligned. Its stars still count toward starCount.
		int levelInfoCount = bm.readArrLength();
		for (int i = 0 ; i < levelInfoCount ; ++i)
		{
			int lvID = bm.readInt();
			int wipeout = bm.readInt();
			int eva = bm.readByte();
			int starCount = bm.readByte();
			int stami = bm.readInt();
			int nextStami = bm.readInt();
			this.starCount += starCount;
			if (levelInfoDict.ContainsKey(lvID))
			{
				LevelInfo levelInfo = levelInfoDict[lvID];		
				levelInfo.WipeOutCount = wipeout;
				levelInfo.NowStar = starCount;
				levelInfo.StaminaCost = stami;
				levelInfo.NextStaminaCost = nextStami;
				levelInfo.Eva = eva;
				levelInfo.OpenLevel();
			}	
		}
		
		curLevelId = 0;
		isFinish = false;
		standLevelPointIndex = -1;
		
		// The first level with no stars becomes the current one. Example: stars 3,2,0,0 give the
		// third level's id, standLevelPointIndex 1 and isFinish false. If every level has stars,
		// isFinish ends true and curLevelId stays 0.
		for (int i = 0, count = levelInfoList.Count ; i < count ; i++)
		{
			var levelInfo = levelInfoList[i];
			if (levelInfo.NowStar == 0)
			{
				curLevelId = levelInfo.levelId;
				standLevelPointIndex = i - 1;
				isFinish = false;
				break;
			}
			else
			{
				isFinish = true;
			}
		}
		
		if (curLevelId == 0)
			curLevelId = levelInfoList[levelInfoList.Count - 1].levelId;
		
		// The stream layout depends on this byte, because only a zero byte is followed by the two
		// counts. Otherwise both counts come from chapterData.rewardRankSCount, except for chapter
		// 0, where they are left unchanged.
		isGotTreasure = bm.readByte() == 0 ? false : true;
		if (isGotTreasure == false)
		{
			evaSCount = bm.readInt();
			needSCount = bm.readInt();
		}
		else
		{
			if(chapterId != 0){
				needSCount = chapterData.rewardRankSCount;
				evaSCount = needSCount;
			}
		}
		
		isOpen = true;
	}
	
	public bool IsLastLevelUnlocked()
	{
		LevelInfo levelInfo = levelInfoList[levelInfoList.Count - 1];
		return levelInfo.IsUnLocked;
	}
	
	public bool IsLastLevelAvailable()
	{
		int totalStar = LevelInfoController.Instance.totalStar;
		if (totalStar >= regionData.regionLevelStar)
			return true;
		return false;
	}
	
	public bool UnlockLevel(int levelId, int nowSta, int nextSta)
	{
		bool regionPointChange = false;
		
		// A chapter never filled from the server has no levels yet, so they are built here before
		// the lookup. An unknown levelId throws KeyNotFoundException.
		if (levelInfoDict.Count == 0)
			FillLevel();
		
		LevelInfo levelInfo = levelInfoDict[levelId];
		levelInfo.OpenLevel();
		levelInfo.StaminaCost = nowSta;
		levelInfo.NextStaminaCost = nextSta;
		levelInfo.isJustUnlock = true;
		
		justUnlockIndex = levelInfoList.IndexOf(levelInfo);
		standLevelPointIndex = justUnlockIndex - 1;
		
		// Unlocking the last level hands its index to MainScene to play the unlock. Unlocking the
		// first level returns true to the caller.
		if (justUnlockIndex == levelInfoList.Count - 1)
		{
			MainScene.getInstance().SetJustUnlockLevel(justUnlockIndex);
			MainScene.getInstance().DoUnlockLevelPointCoroutine(true);
		}
		else if (justUnlockIndex == 0)
			regionPointChange = true;
		
		return regionPointChange;
	}
	
	public void UpdateLevelStarEva(int levelId, int star, int eva)
	{
		LevelInfo levelInfo = levelInfoDict[levelId];
		// A level going from zero stars to some stars counts as newly passed.
		if (levelInfo.NowStar == 0 && star > 0)
		{
			levelInfo.isJustPass = true;
			
			if (levelId == 1003)
				MainShipManager.getInstance().SetCreateRoleTrigger();
		}
		
		// Only improvements add to starCount. Example: stored 1 star and a new result of 3 give
		// diffStar 2, star effects for stars 2 to 3, and WipeOutCount set to the maximum.
		int diffStar = star - levelInfo.NowStar;
		if (diffStar > 0)
		{
			levelInfo.SetStarEffect(levelInfo.NowStar + 1, star);
			starCount += diffStar;
			
			if (star == 3)
			{
				levelInfo.WipeOutCount = GlobalConstant.WIPE_OUT_MAX_COUNT;
			}
		}
		
		// A worse result never lowers the stored stars.
		star = Mathf.Max(star, levelInfo.NowStar);
		levelInfo.UpdateLevelProcess(star, eva);
		
		// Recounted over all levels rather than incremented, so repeated results for the same
		// level can't double-count.
		evaSCount = 0;
		for (int i = 0; i < levelInfoList.Count; i++)
		{
			LevelInfo li = levelInfoList[i];
			if (li.Eva == 4)
				evaSCount++;
		}
		
		if (star > 0)
		{
			int levelInfoIndex = levelInfoList.IndexOf(levelInfo);
			// Passing the second-to-last level while the last is still locked moves the stand
			// point onto it. Passing the last level finishes the chapter.
			if (levelInfoIndex == levelInfoList.Count - 2 && !levelInfoList[levelInfoList.Count - 1].IsUnLocked)
			{
				standLevelPointIndex = levelInfoIndex;
			}
			else if (levelInfoIndex == levelInfoList.Count - 1)
			{
				isFinish = true;
				standLevelPointIndex = levelInfoIndex;
			}
		}
	}
	
	public List<LevelInfo> GetNotSLevelList()
	{
		var addList = new List<LevelInfo>();
		for (int i = 0 ; i < levelInfoList.Count ; ++i)
		{
			LevelInfo levelInfo = levelInfoList[i];
			
			// At most four unlocked levels whose Eva is not 4 are returned, in level order.
			if (levelInfo.IsUnLocked && levelInfo.Eva != 4)
				addList.Add(levelInfo);
			if (addList.Count >= 4)
				break;
		}
		return addList;
	}
	
	public void UnlockChapter()
	{
		isOpen = true;
		needSCount = chapterData.rewardRankSCount;
	}
	
	public bool IsPassLevel9()
	{
		// Looks at the level just before the region's first level, found by its position in
		// levelInfoList, and reports whether it has any stars.
		LevelInfo levelInfo = levelInfoDict[regionData.regionLevelIdStart];
		int lvInfoIndex = levelInfoList.IndexOf(levelInfo);
		LevelInfo lv9Info = levelInfoList[lvInfoIndex - 1];
		if (lv9Info.NowStar > 0)
			return true;
		return false;
	}
	
	public bool IsCanUnlock()
	{
		int totalStar = LevelInfoController.Instance.totalStar;
		if (IsPassLevel9() && totalStar >= regionData.regionLevelStar)
			return true;
		return false;
	}
	
	private void AddLevelInfo(LevelInfo levelInfo)
	{
		levelInfoList.Add(levelInfo);
		levelInfoDict.Add(levelInfo.levelId, levelInfo);
	}
	
	public bool IsBossWp(int lpIndex)
	{
		return chapterData.bossWpList.IndexOf(lpIndex) != -1 ? true : false;
	}
	
	public int GetNextLpIndex(int lpIndex)
	{
		// When lpIndex is absent, IndexOf gives -1, index + 1 is 0, and the result is -1. The last
		// boss waypoint also gives -1.
		int index = chapterData.bossWpList.IndexOf(lpIndex);
		if (0 < index + 1 && index + 1 < chapterData.bossWpList.Count)
			return chapterData.bossWpList[index + 1];
		return -1;
	}
	
	public Vector3 GetBossFixDirection(int lpIndex)
	{
		// bossWpList, bossFixDirectionList and bossRotateList are read in parallel by position, so
		// lpIndex must be in bossWpList. Codes 1, 2 and 3 give forward, back and left, and any
		// other value gives right.
		int index = chapterData.bossWpList.IndexOf(lpIndex);
		int direction = chapterData.bossFixDirectionList[index];
		if (direction == 1)
			return Vector3.forward;
		else if (direction == 2)
			return -Vector3.forward;
		else if (direction == 3)
			return -Vector3.right;
		else 
			return Vector3.right;
	}
	
	public int GetBossRotate(int lpIndex)
	{
		int index = chapterData.bossWpList.IndexOf(lpIndex);
		return chapterData.bossRotateList[index];
	}
	
	public LevelInfo GetLevelInfoWithIndex(int index)
	{
		// The index is zero-based, unlike LevelInfo.levelIndex, and an out-of-range index gives
		// null.
		if (0 <= index && index < levelInfoList.Count)
			return levelInfoList[index];
		return null;
	}
	
	public void ClearChapterFriend()
	{
		chapterFriendList.Clear();
	}
	
	public void AddChapterFriendInfo(PlayerSimpleInfo friendInfo)
	{
		chapterFriendList.Add(friendInfo);
	}
}
