/*
 * Shows the contents of one opened box. StartShowResult fetches that box type's item list from the
 * player info and fills the icon slots in order. The gain button returns to the box screen through
 * ShowResult3Endless.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIResultEndlessDetail4 : MonoBehaviour {

	public Transform[] rewardIconArr;

    public SingleUIResponse btnGain;

    RaceInfo raceInfo;

    RacePlayerInfo racePlayerInfo;

    void Awake()
    {
        btnGain.AddEvent(OnBtnGainClick);
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void StartShowResult(int boxType)
    {
        raceInfo = RaceScene.getInstance().raceInfo;
        racePlayerInfo = RaceScene.getInstance().GetYourPlayerController().racePlayerInfo;
        List<RewardItem> tmpList = racePlayerInfo.GetBoxItemList(boxType);
        int count = 0;
        // Stops at whichever runs out first; for example, 5 items and 3 slots show only the first
        // 3 items.
        for (int max = tmpList.Count, icon = rewardIconArr.Length; count < max && count < icon; count ++)
        {
            RewardItem tmp = tmpList[count];
            IconUtil.DoIcon(tmp, rewardIconArr[count]);            
        } 
    }

    void OnBtnGainClick()
    {        
        RaceScene.getInstance().ShowResult3Endless();
    }

}
