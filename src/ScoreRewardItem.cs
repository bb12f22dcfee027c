/*
 * Shows one score reward band with its reward icon. The band that holds the player's best score is
 * highlighted, with that score shown beside it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreRewardItem : MonoBehaviour, IItems<DataScoreReward>
{
    public Image imgBg1;
    public Image imgBg2;

    public Text lbScore1;
    public Text lbScore2;
    public Text lbBestTxt;
    public Text lbBestScore;

	public uGUICommonIcon rewardIcon;
    public void Init(DataScoreReward info, int index, object[] objs)
    {
        TreasureSpaceInfo tpinfo = TreasureSpaceManager.getInstance().GetTSInfo();
        // Both bounds are strict, and a scoreMax of -1 means there is no upper bound. With a best
        // of 150, a band from 100 to 200 is highlighted. A best of exactly 200, with bands 100 to
        // 200 and 200 to 300, highlights neither band.
        if (info.scoreMin < tpinfo.bestScore && (tpinfo.bestScore < info.scoreMax || info.scoreMax == -1))
        {
            imgBg1.gameObject.SetActive(false);

            lbScore1.gameObject.SetActive(false);

            imgBg2.gameObject.SetActive(true);

            lbScore2.gameObject.SetActive(true);

            lbBestTxt.gameObject.SetActive(true);

            lbBestScore.gameObject.SetActive(true);

            lbScore2.text = info.scoreMin.ToString();

            lbBestScore.text = tpinfo.bestScore.ToString();
        }
        else
        {
            imgBg1.gameObject.SetActive(true);

            lbScore1.gameObject.SetActive(true);

            imgBg2.gameObject.SetActive(false);

            lbScore2.gameObject.SetActive(false);

            lbBestTxt.gameObject.SetActive(false);

            lbBestScore.gameObject.SetActive(false);

            lbScore1.text = info.scoreMin.ToString();
        }

        rewardIcon.ShowIcon(ResourceManager.PackRewardBasePara(new RewardItem(info.scoreUiReward)));
    }
}
