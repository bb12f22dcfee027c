/*
 * Popup that compares the local player's rank row with the friend just overtaken; ShowRankUp fills
 * both rows and shows the popup, and the close button hides it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CakeRankUpView : MonoBehaviour {
	public SingleUIResponse close;
	public Text title;
	public CakeRankItem myItem;
	public CakeRankItem frdItem;

	void Awake () {
		close.AddEvent(delegate {
			this.Visible(false);
		});
	}

	public void ShowRankUp(FriendEndlessInfo exceedInfo) {
		title.text = ExtensionFunction.GetLanguage("trophy_title_28");
		CakeMyRankInfo info = CakeReadyManager.getInstance().MyRankInfo;
		myItem.SetRankUpMyInfo(info);
		frdItem.SetRankUpInfo(exceedInfo);
		this.Visible(true);
	}
}
