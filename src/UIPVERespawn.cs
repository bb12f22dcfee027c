/*
 * Shows the PVE revive choice after a loss. Show stores the lose type and fills in the loss texts,
 * the two diamond prices and the revival tip. The two revive buttons send a respawn request with
 * option 0 or 1, and give-up sends the level result and hides the panel. Show must run before a
 * revive click, because the clicks send the stored lose type.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIPVERespawn : MonoBehaviour
{
	public UILoseAction imgDalsarex;

	public Text lbLoseType;
	public Text lbRespawnDesc;

	public SingleUIResponse btnRespawn1;
	public Text lbRespawnPrice1;
	public Text lbRespawnInfo1;

	public SingleUIResponse btnRespawn2;
	public Text lbRespawnPrice2;
	public Text lbRespawnInfo2;

	public SingleUIResponse btnGiveup;

	/// <summary>
	/// Set by Show and sent as an int with each respawn request.
	/// </summary>
	private LoseType _loseType;

	void Awake()
	{
		this.btnRespawn1.AddEvent(OnBtnRaise1Click, EventTriggerType.PointerClick);
		this.btnRespawn2.AddEvent(OnBtnRaise2Click, EventTriggerType.PointerClick);
		this.btnGiveup.AddEvent(OnBtnGiveupClick  , EventTriggerType.PointerClick);
	}

	private void OnBtnRaise1Click()
	{
		RaceInfo info = RaceManager.getInstance().raceInfo;
		// Treasure-space races send their treasure type, cast to int, where other races send the
		// level id.
		if (info.treasureType == TreasureSpaceType.None) {
			Message_Level.SendLevelPVERespawnMessage(info.dataLevel.levelId, (int)_loseType, 0);
		} else {
			Message_Level.SendLevelPVERespawnMessage((int)info.treasureType, (int)_loseType, 0);
		}
	}

	private void OnBtnRaise2Click()
	{
		RaceInfo info = RaceManager.getInstance().raceInfo;
		if (info.treasureType == TreasureSpaceType.None) {
			// Identical to the first button except for the final option argument, 1 instead of 0.
			Message_Level.SendLevelPVERespawnMessage(info.dataLevel.levelId, (int)_loseType, 1);
		} else {
			Message_Level.SendLevelPVERespawnMessage((int)info.treasureType, (int)_loseType, 1);
		}
	}

	private void OnBtnGiveupClick()
	{
		RaceInfo info = RaceManager.getInstance().raceInfo;
		// Giving up reports the result for the local player and closes the panel without any
		// respawn request.
		Message_Level.SendLevelResultMessage(info, RaceManager.getInstance().yourRacePlayerInfo);
		gameObject.SetActive(false);
	}

	public void Show(LoseType loseType)
	{
		_loseType = loseType;
		imgDalsarex.PlayAction();
		// Hp losses get the hp texts, and every other lose type falls through to the time texts.
		if (loseType == LoseType.Hp) {
			lbLoseType.text = ConfigDataModel.getInstance().GetBpWordById("lose_type_hp");
			lbRespawnInfo1.text = ConfigDataModel.getInstance().GetBpWordById("tip_hp_raise1");
			lbRespawnInfo2.text = ConfigDataModel.getInstance().GetBpWordById("tip_hp_raise2");
		} else {
            lbLoseType.text = ConfigDataModel.getInstance().GetBpWordById("lose_type_time");
			lbRespawnInfo1.text = ConfigDataModel.getInstance().GetBpWordById("tip_time_raise1");
            lbRespawnInfo2.text = ConfigDataModel.getInstance().GetBpWordById("tip_time_raise2");
		}

		RaceInfo info = RaceManager.getInstance().raceInfo;
        lbRespawnPrice1.text = info.pveRespawnDiamond1.ToString();
        lbRespawnPrice2.text = info.pveRespawnDiamond2.ToString();

        // The fixed 85 fills the tip text's format placeholder.
        string strRevivalRate = string.Format(ConfigDataModel.getInstance().GetBpWordById("tip_raise_info"), 85);
        lbRespawnDesc.text = strRevivalRate;
    }
}
