/*
 * Shows a popup for a cake alert and hides it again when its close control is clicked. Awake wires
 * the close handler and sets the fixed signature text. ShowInvitation then fills the title and
 * body from localized keys that depend on the alert type. It also shows only the decoration that
 * fits that type, and makes the view visible.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CakeInvitationView : MonoBehaviour
{
	public SingleUIResponse close;

	public Text title;

	public Text content;

	public Text sign;

	public GameObject upGo;

	public GameObject medal;

	public GameObject cake;

	private void Awake()
	{
		this.close.AddEvent(delegate
		{
			ExtensionFunction.Visible(this, false);
		}, EventTriggerType.PointerClick);
		this.sign.text = ExtensionFunction.GetLanguage("trophy_title_21");
	}

	/// <summary>
	/// A null info returns early, so the view stays as it was and does not open.
	/// </summary>
	public void ShowInvitation(CakeAlertInfo info)
	{
		if (info == null)
		{
			return;
		}
		// All three decorations are hidden first so that each case only turns on its own;
		// otherwise items from an earlier alert would stay visible.
		ExtensionFunction.Visible(this.upGo, false);
		ExtensionFunction.Visible(this.cake, false);
		ExtensionFunction.Visible(this.medal, false);
		// For an alert type not listed here, the title and content keep the text from the previous
		// call.
		switch (info.inviType)
		{
		case CakeAlertType.Invitation:
			this.title.text = ExtensionFunction.GetLanguage("trophy_title_19");
			this.content.text = ExtensionFunction.GetLanguage("trophy_title_20");
			ExtensionFunction.Visible(this.cake, true);
			break;
		case CakeAlertType.Award:
		{
			this.title.text = ExtensionFunction.GetLanguage("trophy_title_22");
			string @string = ExtensionFunction.GetLanguage("trophy_title_group" + info.group);
			// The body template receives one argument: the group name followed directly by the
			// formatted rank text.
			this.content.text = string.Format(ExtensionFunction.GetLanguage("trophy_title_23"), @string + string.Format(ExtensionFunction.GetLanguage("tip_ladder_rank_num"), info.rank));
			ExtensionFunction.Visible(this.medal, true);
			break;
		}
		case CakeAlertType.Gratullation:
			this.title.text = ExtensionFunction.GetLanguage("trophy_title_32");
			this.content.text = ExtensionFunction.GetLanguage("trophy_title_33");
			ExtensionFunction.Visible(this.upGo, true);
			ExtensionFunction.Visible(this.cake, true);
			break;
		}
		// ReplaceSymbol runs on the body for every alert type, after the case-specific text is
		// set.
		this.content.text = ExtensionFunction.ReplaceSymbol(this.content.text);
		ExtensionFunction.Visible(this, true);
	}
}
