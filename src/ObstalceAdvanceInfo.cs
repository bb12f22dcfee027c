/*
 * Per-section spawn table for a track. Setting SectionNum rebuilds SectionInfo with names
 * "Sec_01", "Sec_02" and so on, and SetSectionEle then assigns an XML name to one entry. Section
 * layout and race points are read from the linked SectionAdvanceInfo.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


public class ObstalceAdvanceInfo: MonoBehaviour
{
	[Serializable]
	public class SectionSpawn
	{
		public string secIndex;
		public string xmlName;

		public SectionSpawn(int index)
		{
			// The index is zero-based, but the name is one-based and zero-padded up to 9: index 0
			// gives "Sec_01" and index 9 gives "Sec_10".
			++index;
			if(index > 9)
			{
				secIndex = string.Format("Sec_{0}",index);
			}
			else
			{
				secIndex = string.Format("Sec_0{0}",index);
			}
		}
	}

	public SectionSpawn[] SectionInfo;
	public SectionAdvanceInfo sectionCtrl;
	public string preName = "Sec_";
	public string templatePreName = "Template_";

	public void SetSectionEle(int index, string xmlName)
	{
		this.SectionInfo[index].xmlName = xmlName;
	}

	public int SectionNum
	{
		set
		{
			// Assigning replaces the whole array, which discards any xmlName values already set.
			this.SectionInfo = new SectionSpawn[value];

			for (int i = 0; i < value; i++)
			{
				this.SectionInfo[i] = new SectionSpawn(i);
			}
		}

		get
		{
			return this.SectionInfo.Length;
		}
	}

    public SectionAdvanceInfo.SectionBase GetSectionBaseEle(int sectionNum)
    {
		// sectionNum is one-based: 1 reads secInfoList[0].
		return sectionCtrl.secInfoList[sectionNum - 1];
    }

	public List<Transform> GetTargetPoints()
	{
		return sectionCtrl.raceTotalPoints;
	}
}
