/*
 * Fills one rank row from a RankLevelInfo: rank number, name, icon, and either the score or the
 * formatted run time, depending on IsScoreModel. Both markers are hidden first and then the one
 * for the current mode is shown; the value goes into the same Score text in either case. A row
 * whose playerId equals the local player's gets the me panel and MeColor's name colour, while
 * other rows get OtherPanel and OtherColor.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class FriendRankItem : MonoBehaviour, IItems<RankLevelInfo>
{
    public Text Ranking;
    public Text Name;
    public Text Score;
    public UIPlayerIconItem Icon;
    public GameObject mePanel;
    public GameObject OtherPanel;
    public GameObject ScoreGo;
    public GameObject TimeGo;

    public Text MeColor;
    public Text OtherColor;
    public void Init(RankLevelInfo info, int index, object[] obj) { 
        Ranking.text = info.rankNo.ToString();
        Name.text = info.playerName;
        Icon.SetContent(info.playerIcon, info.playerId, info.vipLv);
        ExtensionFunction.Visible(ScoreGo,false);
        ExtensionFunction.Visible(TimeGo,false);
        if (info.IsScoreModel)
        {
            ExtensionFunction.Visible(ScoreGo, true);
            Score.text = info.score.ToString();
        } else {
            ExtensionFunction.Visible(TimeGo, true);
            Score.text = BpUtil.TimeToString(info.runTime);
        }
       
        MePanel(info.playerId == GameManager._Player.PlayerId);
    }

    public void ChangeRanking(int ranking)
    {
        Ranking.text = ranking.ToString();
    }

    public void MePanel(bool yes)
    {
        mePanel.SetActive(yes);
        OtherPanel.SetActive(!yes);
        Name.color = yes ? MeColor.color : OtherColor.color;
    }
}
