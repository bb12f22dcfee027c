/*
 * Track section data kept on a scene object: section transforms, the full ordered list of race
 * points, and each section's start index and length. Gem assets are loaded from Resources on first
 * access and cached. TryFindSection matches a position to a section transform within a small
 * distance. SetRaceLookAt turns each race point toward the next, so the points form a closed loop.
 */
using UnityEngine;
using System.Collections.Generic;

public class SectionAdvanceInfo: MonoBehaviour 
{
	[System.Serializable]
	public class SectionBase
	{
		public int SectionStartIndex;
		public int SectionLth;
	}

	public bool isPointsCreate = false;
	public string baseFolder = "WayPointPrevious";
	public string baseNode = "Sec_";
	public string implentFolder = "ObstacleImplent";
	private Object mGem;
	private Object mReGem;
	public bool showKeyCoin = true;
	public float goldDeltHeight = 1f;

	public Object GemResource
	{
		get
		{
			if(mGem == null)
			{
				Object obj = Resources.Load("Obstacle/Gem1");
				mGem = obj;
			}
			
			return mGem;
		}
	}

	public Object GemResReserve
	{
		get
		{
			if(mReGem == null)
			{
				// Loads the same asset path as GemResource but caches it in a separate field.
				Object obj = Resources.Load("Obstacle/Gem1");
				mReGem = obj;
			}
			
			return mReGem;
		}
	}

	public List<Transform> secTransList = new List<Transform>();
	public List<Transform> raceTotalPoints = new List<Transform>();
	public List<SectionBase> secInfoList;

	public bool TryFindSection(Vector3 pos, out Transform sec)
	{
		foreach (Transform tmpSec in this.secTransList)
		{
			Vector3 tmpVec =  tmpSec.position - pos;
			// A squared distance below 0.01 means the positions are within 0.1 units of each
			// other.
			if (tmpVec.sqrMagnitude < 0.01f)
			{
				sec = tmpSec;
				return true;
			}
		}
		sec = null;
		return false;
	}

	public void SetRaceLookAt()
	{
		for (int index = 0;index<raceTotalPoints.Count - 1;index++)
		{
			raceTotalPoints[index].LookAt(raceTotalPoints[index+1]);
		}
		// The last point faces the first to close the loop. An empty list makes this index -1 and
		// throws.
		raceTotalPoints[raceTotalPoints.Count - 1].LookAt(raceTotalPoints[0]);
	}
}
