/*
 * Lists every item of the player's box3ItemList as icons under container. This happens only on the
 * first StartShowResult, since isInited makes later calls return. The gain button goes back
 * through RaceScene.ShowResultUI.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIResultEndlessDetail5 : MonoBehaviour {

    public SingleUIResponse btnGain;

    public Transform container;

    RaceInfo raceInfo;

    RacePlayerInfo racePlayerInfo;

    /// <summary>
    /// Set after the first fill so repeat calls do not add duplicate icons.
    /// </summary>
    bool isInited = false;

	void Awake () {
        isInited = false;
        btnGain.AddEvent(OnBtnGainClick);
	}

	// Update is called once per frame
	void Update () {
	
	}

    public void StartShowResult()
    {
        if (isInited)
            return;
        raceInfo = RaceScene.getInstance().raceInfo;
        racePlayerInfo = RaceScene.getInstance().GetYourPlayerController().racePlayerInfo;

        DoIconAct(racePlayerInfo.box3ItemList);

        isInited = true;
    }

    void DoIconAct(List<List<RewardItem>> itemList)
    {
        for (int i = 0; i < itemList.Count; i ++)
        {
            List<RewardItem> tmpList = itemList[i];
            // A null inner list ends the whole loop, so no list after it is shown.
            if (tmpList == null)
                return;

            for (int j = 0; j < tmpList.Count; j ++)
            {
                GameObject tmpIcon = IconUtil.DoIcon(tmpList[j], container);
            }
        }
    }      
    
    void OnBtnGainClick()
    {
        RaceScene.getInstance().ShowResultUI();
    }
}
