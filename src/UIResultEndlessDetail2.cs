/*
 * Plays the endless-mode result panel. StartShowResult(false) reads the race and player info from
 * RaceScene and chains one DOTween sequence. The score pops in and rolls to score plus bonus, and
 * bonus tab images fly in. The gold block then fades in and rolls to gold plus bonus while the
 * distance counts up. A new-record badge pops in if set, and after a one-second pause
 * RaceScene.ShowResult3Endless takes over. StartShowResult(true) only reveals the three buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using DG.Tweening;

public class UIResultEndlessDetail2 : MonoBehaviour {

    public Text lbScore;

    public Text lbRaceRunDist;

    public Text lbGold;

    public Text lbExp;

    public Image[] imgPlusArr;

    public GameObject newRecordGo;

    public SingleUIResponse btnShare;

    public SingleUIResponse btnReward;

    public SingleUIResponse btnAgain;

    RaceInfo raceInfo;

    RacePlayerInfo racePlayerInfo;

    /// <summary>
    /// Next unused plus image, counting down from the last; once it drops below zero, further tab
    /// types are ignored.
    /// </summary>
    int imgPlusIndex = 0;

    /// <summary>
    /// Tab types that already have an image, so a type listed for both score and gold flies in only
    /// once.
    /// </summary>
    Dictionary<string, bool> tabDict = new Dictionary<string, bool>();

    /// <summary>
    /// Editor positions of the plus images, used as their fly-in targets.
    /// </summary>
    Vector3[] targetPosArr;

    void Awake()
    {
        lbScore.text = string.Empty;
        lbRaceRunDist.text = string.Empty;
        lbGold.text = string.Empty;
        lbExp.text = string.Empty;
        imgPlusIndex = imgPlusArr.Length - 1;
        targetPosArr = new Vector3[imgPlusArr.Length];
        // Each image's editor position is stored, then the image is parked at anchored (-178, 179)
        // so DOMove in DoPlusTab can fly it back.
        for (int i = 0; i < imgPlusArr.Length; i ++)
        {
            targetPosArr[i] = imgPlusArr[i].transform.position;
            imgPlusArr[i].rectTransform.anchoredPosition = new Vector2(-178, 179);
        }
        newRecordGo.SetActive(false);
        
        btnShare.AddEvent(OnBtnShareClick);
        btnReward.AddEvent(OnBtnRewardClick);
        btnAgain.AddEvent(OnBtnAgainClick);
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void StartShowResult(bool isShowBtn)
    {
        if (isShowBtn)
        {
            ShowAllBtn();
        }
        else
        {
            HideAllBtn();
            raceInfo = RaceScene.getInstance().raceInfo;
            racePlayerInfo = RaceScene.getInstance().GetYourPlayerController().racePlayerInfo;

            // Each target adds the bonus to the base; for example, curScore 1200 and extraScore
            // 300 roll the label from 1200 to 1500.
            int targetScore = racePlayerInfo.curScore.GetValue() + racePlayerInfo.extraScore;
            int targetGold = racePlayerInfo.curGold.GetValue() + racePlayerInfo.extraGold;
            int targetExp = racePlayerInfo.curExp + racePlayerInfo.extraExp;
            int raceRunDist = (int)racePlayerInfo.distance.GetValue();

            //动作
            lbScore.text = racePlayerInfo.curScore.GetValue().ToString();
            // A Y scale of 0 hides the label until the bounce tween grows it back to 1.
            lbScore.transform.localScale = new Vector3(1, 0, 0);
            Color tmpColor = lbGold.color;
            lbGold.text = (racePlayerInfo.curGold).ToString();
            // Alpha 0 lets the DOFade below fade the gold label in.
            lbGold.color = new Color(tmpColor.r, tmpColor.g, tmpColor.b, 0f);
            tmpColor = lbExp.color;
            lbExp.color = new Color(tmpColor.r, tmpColor.g, tmpColor.b, 0f);

            lbRaceRunDist.text = "0";
            lbRaceRunDist.transform.localScale = new Vector3(1, 0, 0);            
             
            Sequence mySeq = DOTween.Sequence();
            mySeq.Append(lbScore.transform.DOScaleY(1f, 0.3f).SetEase(Ease.OutBounce));
            mySeq.Append(lbScore.DOText(targetScore.ToString(), 0.3f, true, ScrambleMode.Numerals).SetDelay(0.5f));

            DoPlusTab(racePlayerInfo.extraScoreType, mySeq);

            // The gold block is built fully first, then nested in mySeq below, so it runs as one
            // step after the score and its tabs.
            Sequence mySeqGold = DOTween.Sequence();
            mySeqGold.Append(lbGold.DOFade(1f, 0.3f));
            mySeqGold.Append(lbGold.DOText(targetGold.ToString(), 0.3f, true, ScrambleMode.Numerals).SetDelay(0.5f));

            DoPlusTab(racePlayerInfo.extraGoldType, mySeqGold);
            
            mySeq.Append(mySeqGold);

            Sequence mySeq2 = DOTween.Sequence();
            mySeq2.Append(lbRaceRunDist.transform.DOScaleY(1, 0.3f).SetEase(Ease.OutBounce));
            mySeq2.Append(lbRaceRunDist.DOText(raceRunDist.ToString(), 0.3f, true, ScrambleMode.Numerals).SetDelay(0.5f));
            // Join starts the distance counter together with the gold block rather than after it.
            mySeq.Join(mySeq2);

            if (raceInfo.isNewRecord)
            {
                newRecordGo.SetActive(true);
                // Starting from zero scale lets the badge bounce in as the last animated step.
                newRecordGo.transform.localScale = Vector3.zero;                                
                mySeq.Append(newRecordGo.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBounce));
            }

            mySeq.AppendInterval(1);
            mySeq.AppendCallback(ShowRewardDetail);
        }
    }

    void DoPlusTab(string plusType, Sequence mySeq)
    {
        // A null or empty type list adds no tabs.
        if (plusType == null || plusType.Length <= 0)
            return;
        string[] plusTypeArr = plusType.Split(',');
        for (int i = 0; i < plusTypeArr.Length; i ++)
        {
            string tmpStr = plusTypeArr[i];
            // For example, with three images, score types "a,b" take images 2 and 1; gold types
            // "a,c" then skip "a" and give "c" image 0.
            if (!tabDict.ContainsKey(tmpStr) && imgPlusIndex >= 0)
            {
                Vector3 targetPos = targetPosArr[imgPlusIndex];
                Image tmpImg = imgPlusArr[imgPlusIndex];
                uGUIPlayTool.LoadTextruePrefab("plus_tab_" + tmpStr, tmpImg);
                mySeq.Append(imgPlusArr[imgPlusIndex].transform.DOMove(targetPos, 0.5f).SetEase(Ease.OutBounce).SetDelay(0.5f));
                tabDict.Add(tmpStr, true);
                imgPlusIndex--;
            }
        }
    }

    void ShowRewardDetail()
    {
        RaceScene.getInstance().ShowResult3Endless();
    }

    void ShowAllBtn()
    {
        btnShare.gameObject.SetActive(true);
        btnReward.gameObject.SetActive(true);
        btnAgain.gameObject.SetActive(true);
    }

    void HideAllBtn()
    {
        btnShare.gameObject.SetActive(false);
        btnReward.gameObject.SetActive(false);
        btnAgain.gameObject.SetActive(false);
    }

    #region 点击事件处理

    //分享
    void OnBtnShareClick()
    {

    }

    //打开宝箱
    void OnBtnRewardClick()
    {
        RaceScene.getInstance().ShowResult5Endless();
    }

    void OnBtnAgainClick()
    {
        GameManager.ChangeScene(GameStateType.Game_Homeland, null);
    }
         
    #endregion
}
