/*
 * Fills one row of the cake ranking board, either from the manager's entry at the row index or,
 * through the rank-up methods, from a friend's or the local player's data. Init and SetRankUp both
 * pass the rank to rankIcon, which shows either a medal image or a plain number.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CakeRankItem : UIItemsBase {
	public Image leagueRankImg;
	public Image friendRankImg;
	public Text rankText;
	public UIPlayerIconItem playerIcon;
	public Text myName;
	public Text othName;
	public WWWDownloadImg flag;
	public Text score;
	public List<uGUICommonIcon> rwd;
	public GameObject isUp;

	public override void Init(int index) {
		base.Init(index);
		CakeRankInfo info = CakeReadyManager.getInstance().GetInfoByIndex(index);
		DataLeagueReward rewardData = ConfigDataModel.getInstance().GetLeagueReward(info.matchGroup, info.rank);

		rankIcon(info.rank, CakeReadyManager.getInstance().GetMatchType);
		flag.DownloadFlag(info.countryCode);
		playerIcon.SetContent(info.icon, info.uid, info.vip);
		// Both name fields get the same text, but only one is shown, so the local player's row
		// uses its own style.
		myName.text = othName.text = info.name;
		myName.Visible(info.isMe);
		othName.Visible(!info.isMe);
		// The rank-up arrow shows only for the two Chinese language codes; every other language
		// hides it.
		if (GameManager.languageShortName == "chs" || GameManager.languageShortName == "cht") {
			isUp.Visible(info.isUp);
		} else {
			isUp.Visible(false);
		}
		score.text = info.score.ToString();
		// Slot i shows reward i when the list has that index: with three slots and two rewards,
		// slot 2 is hidden, and rewards beyond the slot count are never shown.
		for (int i = 0; i < rwd.Count; i++) {
			if (rewardData != null && rewardData.rewardList != null && rewardData.rewardList.ContianIndex(i)) {
				rwd[i].Visible(true);
				rwd[i].ShowIcon(rewardData.rewardList[i]);
			} else {
				rwd[i].Visible(false);
			}
		}
	}

	/// <summary>
	/// Ranks of 3 or less get a league or friend medal, and with any other type nothing is visible;
	/// the sprite itself follows the manager's current match type. Larger ranks show as text, such
	/// as 12.
	/// </summary>
	private void rankIcon(int rank, RaceMatchType type) {
		rankText.Visible(false);
		leagueRankImg.Visible(false);
		friendRankImg.Visible(false);
		if (rank <= 3) {
			switch (type) {
			case RaceMatchType.League:
				leagueRankImg.Visible(true);
				leagueRankImg.sprite = CakeReadyManager.getInstance().GetRankSprite(rank);
				break;
			case RaceMatchType.Friend:
				friendRankImg.Visible(true);
				friendRankImg.sprite = CakeReadyManager.getInstance().GetRankSprite(rank);
				break;
			}
		} else {
			rankText.Visible(true);
			rankText.text = rank.ToString();
		}
	}

	public void SetRankUpInfo(FriendEndlessInfo info) {
		SetRankUp(info.playerId, info.playerVip, info.playerName, info.playerIcon, info.ranking, info.score);
	}

	public void SetRankUpMyInfo(CakeMyRankInfo info) {
		PlayerManager p = GameManager._Player;
		SetRankUp(p.PlayerId, p.GetVipLv(), p.PlayerName, p.PlayerIcon, info.rank, info.score);
	}

	/// <summary>
	/// Always uses the friend layout and writes only myName.
	/// </summary>
	void SetRankUp(string uid, int vip, string name, string icon, int rank, int score) {
		myName.text = name;
		playerIcon.SetContent(icon, uid, vip);
		rankIcon(rank, RaceMatchType.Friend);
		this.score.text = score.ToString();
	}
}
