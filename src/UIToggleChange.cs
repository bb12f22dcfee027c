/*
 * Shows FG when its Toggle is on and BG when it is off, and reports each change with BtnID through
 * the action set by SetAction. Start finds the Toggle if it is unassigned, replaces all of its
 * value listeners, and applies the current state at once.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIToggleChange : MonoBehaviour
{
	public GameObject FG;

	public GameObject BG;

	public Text FgText;

	public Text BgText;

	public Toggle SelfTog;

	[HideInInspector]
	public int BtnID { get; set; }

	private void Start()
	{
		if (!this.SelfTog)
		{
			this.SelfTog = base.GetComponent<Toggle>();
		}
		if (this.SelfTog)
		{
			this.Init();
		}
		else
		{
			Debug.Log("Self Toggle is null!");
		}
	}

	public void HandClick()
	{
		// Shows the on state and notifies the action, but does not change the Toggle's isOn.
		this.ValueChanged(true);
	}

	protected virtual void ValueChanged(bool on)
	{
		this.FG.SetActive(on);
		this.BG.SetActive(!on);
		if (this.changedAction != null)
		{
			this.changedAction(this.BtnID, on);
		}
	}

	private void Init()
	{
		// Clears every existing listener on the Toggle, including ones added elsewhere, before
		// adding ValueChanged.
		this.SelfTog.onValueChanged.RemoveAllListeners();
		this.SelfTog.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<bool>(this.ValueChanged));
		this.ValueChanged(this.SelfTog.isOn);
	}

	public void SetBtnText(string str)
	{
		if (this.FgText)
		{
			this.FgText.text = str;
		}
		if (this.BgText)
		{
			this.BgText.text = str;
		}
	}

	public void SetAction(UnityEngine.Events.UnityAction<int, bool> action)
	{
		this.changedAction = action;
	}

	private UnityEngine.Events.UnityAction<int, bool> changedAction;
}
