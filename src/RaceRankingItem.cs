/*
 * Fills a race ranking row with icon, name and score. Any rank up to 3 uses "Rank/rank_icon_" plus
 * the rank (rank 2 gives "rank_icon_2") and hides the number text. Higher ranks show the default
 * icon with the number.
 */
using UnityEngine;
using JalraVio;
using UnityEngine.UI;

public class RaceRankingItem : UIScriptItem, IItems<RankLevelInfo> {
    public UIPlayerIconItem playerIcon;
    public Text name_Text;
    public Text score_Text;
    public Text rank_Text;
    public Image rank_Img;

    void InitItem(RankLevelInfo info)
    {
		// Adds the "1|" prefix unless it is already present.
		if(info.playerIcon.Length > 2 && info.playerIcon.Substring(0,2) == "1|"){
			playerIcon.SetContent(info.playerIcon);
		}else{
			playerIcon.SetContent("1|" + info.playerIcon);
		}

        name_Text.text = info.playerName;
        score_Text.text = info.score.ToString();

        if (info.rankNo <= 3)
        {
            rank_Text.gameObject.SetActive(false);
            string spriteName = "Rank/rank_icon_" + info.rankNo;
            uGUIPlayTool.LoadTextruePrefab(spriteName, rank_Img);
        }
        else
        {
            rank_Text.gameObject.SetActive(true);
            uGUIPlayTool.LoadTextruePrefab("Rank/rank_icon_default", rank_Img);
            rank_Text.text = info.rankNo.ToString();
        }

    }

    public void Init(RankLevelInfo info, int index, object[] objs)
    {
        InitItem(info);
    }
}
