/*
 * Holds shared state for the cake match screens and is found by name through Singleton: the
 * ranking list, the local player's rank, the match type and end time, cached medal sprites and two
 * pending queues. Views read it when they render. Alerts queue in arrival order, while the
 * overtaken-friend queue holds at most one entry. Group round, title and description texts come
 * from localization keys that end in the match group or its round.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CakeReadyManager : MonoBehaviour {
	public bool isGetMsg;
	/// <summary>
	/// Maps match group to round; any group not listed gives round -1 in GetGroupRound.
	/// </summary>
	public Dictionary<int, int> matchGroupRoundDict = new Dictionary<int, int>() {
		{1,1},
		{2,2},
		{3,2},
		{4,3},
		{5,3},
		{6,3},
		{7,3},};
	public CakeMyRankInfo MyRankInfo = new CakeMyRankInfo();
	public DateTime MatchEndTime;
	private List<CakeRankInfo> cakeRankInfoList = new List<CakeRankInfo>();
	private Dictionary<string, Sprite> rankSprCache = new Dictionary<string, Sprite>();

	private Queue<CakeAlertInfo> alertInfoQueue = new Queue<CakeAlertInfo>();

	public bool haveCakeAlert { get {return alertInfoQueue.Count > 0;} }
	public void AddCakeAlertInfo(CakeAlertInfo info) {alertInfoQueue.Enqueue (info);}
	/// <summary>
	/// Returns null when empty; each alert is handed out once.
	/// </summary>
	public CakeAlertInfo GetCakeAlertInfo() {if (!haveCakeAlert) { return null; } return alertInfoQueue.Dequeue ();}

	RaceMatchType matchType = RaceMatchType.None;
	public RaceMatchType GetMatchType {get { return matchType; }}
	public void SetMatchType(int type) {matchType = (RaceMatchType)type;}

	public RaceMatchType exceedTmpType = RaceMatchType.None;
	public void SetExceedTmpType() { exceedTmpType = GetMatchType; }

	private Queue<FriendEndlessInfo> exceedEndlessFrdInfo = new Queue<FriendEndlessInfo>();
	public bool haveExceedInfo { get {return exceedEndlessFrdInfo.Count > 0;} }
	/// <summary>
	/// Clearing first keeps only the newest overtaken friend.
	/// </summary>
	public void SetExceedInfo(FriendEndlessInfo info) {
		exceedEndlessFrdInfo.Clear();
		exceedEndlessFrdInfo.Enqueue(info);
	}
	public FriendEndlessInfo GetExceedInfo() {if (!haveExceedInfo) { return null; } return exceedEndlessFrdInfo.Dequeue ();}

	public static CakeReadyManager getInstance () {
		// The as cast gives null if the named object is not this type.
		CakeReadyManager instance = Singleton.getInstance ("CakeReadyManager") as CakeReadyManager;
		return instance;
	}

	public int GetGroupRound() {
		if (matchGroupRoundDict.ContainsKey(MyRankInfo.matchGroup)) {
			return matchGroupRoundDict[MyRankInfo.matchGroup];
		}
		return -1;
	}

	/// <summary>
	/// Group 5 gives round 3, so the text is the round3 title, two spaces, then the group5 title;
	/// an unmapped group leaves out the round part.
	/// </summary>
	public string GetGroupTitleStr() {
		string str = string.Empty;

		int round = GetGroupRound();
		if (round != -1) {
			str += ExtensionFunction.GetLanguage("trophy_title_round" + round) + "  ";
		}
		str += ExtensionFunction.GetLanguage("trophy_title_group" + MyRankInfo.matchGroup);

		return str;
	}

	public string GetGroupContent() {
		int round = GetGroupRound();
		return round != -1 ? ExtensionFunction.GetLanguage("trophy_title_content" + round) : string.Empty;
	}

	public string GetGroupDescription() {
		return ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage("trophy_title_desc" + MyRankInfo.matchGroup));
	}

	public string GetTimeLeftString() {
		return uGUIPlayTool.TimeSpanToStringAuto(GameManager._Timer.GetTimeLeft(MatchEndTime));
	}

	public void RestInfoList(List<CakeRankInfo> infos) {
		// Keeps the caller's list itself, not a copy.
		cakeRankInfoList = infos;
	}

	public int GetListCount() {
		return cakeRankInfoList.Count;
	}

	public CakeRankInfo GetInfoByIndex(int index) {
		if (cakeRankInfoList.ContianIndex(index)) {
			return cakeRankInfoList[index];
		}
		return null;
	}

	public void OpenCakePanel(RaceMatchType type) {
		LuaCavManager.PushCavNode(UIRootType.CakeReady, type);
	}

	public Sprite GetRankSprite(int rankNo) {
		// The key uses the enum name, so League with rank 2 gives "League_2". It loads
		// Sprite/Rank/world_2 once and reuses it after that; other types return null and cache
		// nothing.
		string key = GetMatchType + "_" + rankNo;
		if (rankSprCache.ContainsKey(key)) {
			return rankSprCache[key];
		}
		switch (GetMatchType) {
		case RaceMatchType.League:
			Sprite leagueSpr = uGUIPlayTool.LoadTextrueSprite("Sprite/Rank/world_" + rankNo);
			rankSprCache.Add(key, leagueSpr);
			return leagueSpr;
		case RaceMatchType.Friend:
			Sprite friendSpr = uGUIPlayTool.LoadTextrueSprite("Sprite/Rank/friend_" + rankNo);
			rankSprCache.Add(key, friendSpr);
			return friendSpr;
		default:
			return null;
		}
	}
}
