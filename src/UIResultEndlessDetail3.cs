/*
 * Runs the reward-box step of the endless results. StartShowResult shows the remaining count for
 * box kind 3, spawns the RewardBox3 prefab at boxPosTrans and reveals the panel. The open-all
 * button plays the box's open animation when the count label is not "0". After 2.33 seconds it
 * hands over to RaceScene.ShowResult5Endless. HideBox destroys the spawned box and hides the
 * panel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIResultEndlessDetail3 : MonoBehaviour {

    public Text box2Count;

    public GameObject rewardBoxParentGo;

    public Transform boxPosTrans;

    public SingleUIResponse btnBox2;

    public SingleUIResponse btnOpenAll;

    /// <summary>
    /// Box spawned by the latest StartShowResult; HideBox destroys it and clears this reference.
    /// </summary>
    UIRewardBox box2;

    RaceInfo raceInfo;

    RacePlayerInfo racePlayerInfo;

    void Awake()
    {
        btnOpenAll.AddEvent(OnBtnOpenAllClick);
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void StartShowResult()
    {
        raceInfo = RaceScene.getInstance().raceInfo;
        racePlayerInfo = RaceScene.getInstance().GetYourPlayerController().racePlayerInfo;

        box2Count.text = racePlayerInfo.GetRemainBoxItemCount(3).ToString();

        Object pref = GameAssetManager.getInstance().LoadPrefab("iArts/UI_3d/RewardBox3");

        GameObject go;
        go = (GameObject)Instantiate(pref);
        // Setting the parent and then a zero localPosition centres the box on boxPosTrans.
        go.transform.parent = boxPosTrans;
        go.transform.localPosition = Vector3.zero;
        box2 = go.GetComponent<UIRewardBox>();

        btnOpenAll.gameObject.SetActive(true);

        rewardBoxParentGo.SetActive(true);
    }

    public void HideBox()
    {
        if (box2 != null)
        {
            Destroy(box2.gameObject);
            box2 = null;
        }

        rewardBoxParentGo.SetActive(false);
    }

    void OnBtnBox2Click()
    {
        // The count is read back from the label text, so any label other than "0" allows opening.
        if (box2Count.text == "0")
            return;

        box2.OpenBox();

        StartCoroutine(DoOpenBox(2));
    }

    IEnumerator DoOpenBox(int boxType)
    {
        yield return new WaitForSeconds(2.33f);
        RaceScene.getInstance().ShowResult4Endless(boxType);
    }

    void OnBtnOpenAllClick()
    {
        if (box2Count.text != "0")
        {
            box2.OpenBox();
        }
        
        StartCoroutine(DoOpenAllBox());
    }

    IEnumerator DoOpenAllBox()
    {
        yield return new WaitForSeconds(2.33f);
        RaceScene.getInstance().ShowResult5Endless();
    }

    void OnBtnBackClick()
    {
        HideBox();
        RaceScene.getInstance().ShowResult2Endless(true);
    }
}
