/*
 * Refreshes a level leaderboard from a server message. Existing entry objects are updated in place
 * and new ones are appended; afterwards, login ids from a comma-separated string are assigned to
 * the entries by position.
 */
using System.Collections.Generic;

public class PlayerLevelRankInfo
{
	public int selfRankNo { get; set; }

	public List<RankLevelInfo> levelRankList = new List<RankLevelInfo>();

	public short realListLenth { get; set; }
	public int targetLevelId { get; set; }

	public bool haveMe = false;

	public void RefreshFromSrv(ByteMessage bm)
	{
		selfRankNo = bm.readShort();
		realListLenth = bm.readArrLength();

		// The list never shrinks. Entries past realListLenth keep data from an earlier refresh, so
		// realListLenth is the count to use.
		int selfListLength = levelRankList.Count;
		for(int i = 0; i < realListLenth;i++)
		{
			if(i < selfListLength)
			{
				//因为玩家数据可以能排名发生变化，服务器推送玩家数据不会改表引用，所以不重新new.
				levelRankList[i].Refresh(bm);
			}
			else
			{
				var info = RankLevelInfo.Construct(bm);
				levelRankList.Add(info);
				
			}
		}
		string loginIds = bm.readString();
		JalraVio.GalleTec.DebugLog("!!!RefreshFromSrv, loginIds=" + loginIds);
		// Ids are matched by position, and any extra ids are ignored. For example, "a,b" with 3
		// entries sets ids on the first two only.
		if(loginIds.Length > 0)
		{
			string[] arr = loginIds.Split(',');
			for(int i = 0; i < realListLenth;i++)
			{
				if(i < arr.Length)
				{
					levelRankList[i].SetLoginId(arr[i]);
				}
			}
		}

	}
}
