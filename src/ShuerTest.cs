/*
 * Each click on a drawn Begin button records the real time and copies 1 to 25 into a list. Numbers
 * are then drawn at random into a string, and a line break after every fifth lays them out as a 5
 * × 5 grid.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShuerTest : MonoBehaviour {

	float mtriggerAtBeginingTime;
	int[] shuerArray = new int[25];

	List<int> tmpList = new List<int>();
	void Awake()
	{
		for(int i = 0;i < shuerArray.Length; i ++)
		{
			shuerArray[i] = i + 1;
		}
	}

	void OnGUI()
	{
		if(GUILayout.Button("Begin",GUILayout.Width(70)))
		{
			mtriggerAtBeginingTime = Time.realtimeSinceStartup;
			string tmpStr = string.Empty;
			tmpList = new List<int>(shuerArray);
			int counter = 0;
			for(int i = 24; i >= 0; i --)
			{
				int index = Random.Range(0, i);
				tmpStr += tmpList[index] + "   ";
				// Removing the drawn entry means no number repeats, and 25 passes empty the list.
				tmpList.RemoveAt(index);
				if(++counter == 5)
				{
					counter = 0;
					tmpStr += "\n";
				}
			}
		}
	}
}
