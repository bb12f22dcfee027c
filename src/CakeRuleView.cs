/*
 * Rules popup with two tabs: selecting the first shows the rule panel, selecting the second shows
 * the guide panel, and enabling the popup resets it to the first tab.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class CakeRuleView : MonoBehaviour {
	public SingleUIResponse close;
	public UIToggleSelect[] tabs;
	public GameObject rulePanel;
	public GameObject guidPanel;

	void Awake () {
		close.AddEvent(delegate {
			this.Visible(false);
		});

		tabs [0].AddClickEvent (delegate (bool b) {
			ShowPanel(b);
		});
		tabs [1].AddClickEvent (delegate(bool b) {
			ShowPanel(!b);
		});
	}

	void OnEnable() {
		ExtensionFunction.choseOne (tabs, 0, false);
		ShowPanel (true);
	}

	private void ShowPanel(bool rule) {
		this.Visible (true);
		rulePanel.Visible (rule);
		guidPanel.Visible (!rule);
	}
}
