/*
 * Renders one ranking row, either another player's entry from a RankSystemInfo or the local
 * player's own summary from a PlayerRankInfo. Both paths pick a visual set by rank type, show a
 * medal or a rank number, show the score or a placeholder text, and fill the rabbit, name, player
 * icon and nation flag, plus a blue VIP icon when the publisher is Publisher.QQClient.
 * SetSelfStatus switches the row to the self styling. Calls arrive through SendMessage and
 * BroadcastMessage by method name, so renaming these methods breaks them.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIRank_Item : UIScriptItem
{
    public Image[] rankTypeMetalGrp = new Image[5];
    public GameObject[] rankTypeGoGrp = new GameObject[5];
    public GameObject[] rankSelfGoGrp = new GameObject[5];
    public GameObject rankMoreGo;
    public Text rankTxt;
    public Text rankOthText;
    public Text scroeTxt;
    public Image rbtImg;
    public UIRabbitImageItem rabbitItem;
    public Text nameSelfTxt;
    public Text nameOtherTxt;
    public GameObject nameSelfGo;
    public GameObject nameOtherGo;
    public UIPlayerIconItem playerIcon;
    public Text kingTxt;
    public Text noKingTxt;
    public BlueVipIcon blueVipIcon;
    public WWWDownloadImg flag;

    private int mRankTypeIndex;

    void Awake()
    {
        // Set once here; SetSelfDetail may later hide kingTxt, and SetDetail shows it again.
        kingTxt.text = GetLangConstant(LanguageConstantType.tip_points);
    }

    void SetDetail(RankSystemInfo srvInfo)
    {
        // The rank type as an int indexes rankTypeGoGrp, rankTypeMetalGrp, rankSelfGoGrp and the
        // medal path table, so it must be within all their lengths.
        mRankTypeIndex = (int)srvInfo.rankType;
        uGUIPlayTool.ToggleUnityComponent(rankTypeGoGrp, mRankTypeIndex);

        // Ranks 1 to 3 show a medal sprite, so num 2 picks RankMetalSpritePath[type][1]; other
        // ranks show the number in both rank texts.
        bool isMetal = srvInfo.num <= 3;

        uGUIPlayTool.ToggleVisible(rankTxt, !isMetal);
        // rankOthText follows rankTxt's active state.
        ExtensionFunction.Visible (rankOthText, rankTxt.gameObject.activeSelf);
        uGUIPlayTool.ToggleVisible(rankTypeMetalGrp[mRankTypeIndex], isMetal);
        if (isMetal)
        {
            string spritePath = GlobalConstant.RankMetalSpritePath[mRankTypeIndex][srvInfo.num - 1];
            uGUIPlayTool.LoadTextruePrefab(spritePath, rankTypeMetalGrp[mRankTypeIndex]);
        }
        else
        {
            string str = srvInfo.num.ToString();
            rankOthText.text = rankTxt.text = str;
        }

        rabbitItem.SetContent(srvInfo.rbtId, srvInfo.rbtLv);

        nameSelfTxt.text = srvInfo.userName;
        nameOtherTxt.text = srvInfo.userName;
        uGUIPlayTool.ToggleVisible(scroeTxt, true);
        scroeTxt.text = srvInfo.score.ToString();

        uGUIPlayTool.ToggleVisible(kingTxt, true);
        uGUIPlayTool.ToggleVisible(rankMoreGo, false);

        // A zero or negative score shows the ready-go placeholder instead of the number.
        bool hasScore = srvInfo.score > 0;
        uGUIPlayTool.ToggleVisible(noKingTxt, !hasScore); // notking
        uGUIPlayTool.ToggleVisible(scroeTxt, hasScore); // number
        noKingTxt.text = GetLangConstant(LanguageConstantType.tip_ready_go); // notking
        noKingTxt.alignment = TextAnchor.MiddleCenter;

        // Self styling is cleared here, so a row earlier marked by SetSelfStatus shows as another
        // player's.
        uGUIPlayTool.ToggleVisible(rankSelfGoGrp[mRankTypeIndex], false);
        uGUIPlayTool.ToggleVisible(nameSelfGo, false);
        uGUIPlayTool.ToggleVisible(nameOtherGo, true);

        playerIcon.SetContent(srvInfo.userIcon, srvInfo.userId, srvInfo.vipId, Message_Player.SendPlayerInfoMessage);

        DownloadFlag(srvInfo.nationCode);

        if (GameManager.publisher == Publisher.QQClient)
        {
            blueVipIcon.SetContent(srvInfo.blueVipInfo);
        }
    }

    void SetSelfStatus()
    {
        uGUIPlayTool.ToggleVisible(rankSelfGoGrp[mRankTypeIndex], true);
        uGUIPlayTool.ToggleVisible(nameSelfGo, true);
        uGUIPlayTool.ToggleVisible(nameOtherGo, false);
    }

    void SetSelfDetail(PlayerRankInfo rankInfo)
    {
        // Fills the player's own row: SetSelfStatus runs first, then the avatar, name and icon
        // come from GameManager._Player rather than from rankInfo.
        mRankTypeIndex = (int)rankInfo.rType;
        uGUIPlayTool.ToggleUnityComponent(rankTypeGoGrp, mRankTypeIndex);
        SetSelfStatus();

        uGUIPlayTool.ToggleVisible(rankTxt, true);
        ExtensionFunction.Visible (rankOthText, rankTxt.gameObject.activeSelf);
        uGUIPlayTool.ToggleVisible(rankMoreGo, false);
        uGUIPlayTool.ToggleVisible(rankTypeMetalGrp[mRankTypeIndex], false);

        // avatar
        string icon = ConfigDataModel.getInstance().GetRabbitBase(rankInfo.rankRbtId).rabbitHeadIcon;
        uGUIPlayTool.LoadTextruePrefab(icon, rbtImg);

        nameSelfTxt.text = GameManager._Player.PlayerName;
        playerIcon.SetContent(GameManager._Player.PlayerIcon, GameManager._Player.PlayerId, GameManager._Player.GetVip.VipShipId, Message_Player.SendPlayerInfoMessage);

        bool hasScore = rankInfo.rankScore > 0;
        uGUIPlayTool.ToggleVisible (noKingTxt, !hasScore); // notking
        uGUIPlayTool.ToggleVisible (scroeTxt, hasScore); // number
        noKingTxt.text = GetLangConstant (LanguageConstantType.tip_ready_go); // notking
        noKingTxt.alignment = TextAnchor.MiddleCenter;

        rabbitItem.SetContent(rankInfo.rankRbtId, rankInfo.rabbitLv);

        // Ranks above 1000 hide the number and show rankMoreGo. Rank 0 shows '?' with the
        // left-aligned not-king text and no score. Any other rank shows its number and score.
        if (rankInfo.rankNo > 1000)
        {
            uGUIPlayTool.ToggleVisible(rankTxt, false);
			ExtensionFunction.Visible (rankOthText, rankTxt.gameObject.activeSelf);
            uGUIPlayTool.ToggleVisible(rankMoreGo, true);

            scroeTxt.text = rankInfo.rankScore.ToString();
        }
        else
        {
            if (rankInfo.rankNo == 0)
            {
                uGUIPlayTool.ToggleVisible(kingTxt, false);
                uGUIPlayTool.ToggleVisible(scroeTxt, false);
                uGUIPlayTool.ToggleVisible(noKingTxt, true);
                noKingTxt.text = GetLangConstant(LanguageConstantType.tip_not_king);
                noKingTxt.alignment = TextAnchor.MiddleLeft;

                string str = "?";
                rankOthText.text = rankTxt.text = str;
            }
            else
            {
                string str = rankInfo.rankNo.ToString();
                rankOthText.text = rankTxt.text = str;
                scroeTxt.text = rankInfo.rankScore.ToString();
            }
        }

        DownloadFlag(rankInfo.nationCode);

        if (GameManager.publisher == Publisher.QQClient)
        {
            blueVipIcon.SetContent(QQBP.getInstance().QQUserInfo.blueVipInfo);
        }
    }

    void DownloadFlag(string nationCode)
    {
        // The flag is made visible before the download is requested for the nation code.
        ExtensionFunction.Visible(flag, true);
        flag.DownloadFlag(nationCode);
    }
}
