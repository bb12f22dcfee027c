/*
 * Mirrors a Toggle onto the fg and bg objects and forwards real state changes to listeners on its
 * own toggleEvent. curIsOn holds the last state seen. When defultEvent is set, DefultEvent invokes
 * toggleEvent only if isOn differs from that state. HandClick sets the visuals and state directly
 * and can invoke toggleEvent itself.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIToggleSelect : MonoBehaviour
{
	public bool defultEvent;

	public GameObject fg;

	public GameObject bg;

	public SingleUIResponse bgBtn;

	public Toggle toggle;

	private bool curIsOn;

	private Toggle.ToggleEvent toggleEvent = new Toggle.ToggleEvent();

	private void Awake()
	{
		this.curIsOn = this.toggle.isOn;
		if (this.defultEvent)
		{
			this.toggle.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<bool>(this.DefultEvent));
		}
	}

	private void DefultEvent(bool isOn)
	{
		Debug.Log(base.name + " DefultEvent " + isOn);
		ExtensionFunction.Visible(this.fg, isOn);
		ExtensionFunction.Visible(this.bg, !isOn);
		if (this.toggleEvent != null && this.curIsOn != this.toggle.isOn)
		{
			this.toggleEvent.Invoke(isOn);
		}
		this.curIsOn = this.toggle.isOn;
	}

	public void ResetClickEvent(UnityEngine.Events.UnityAction<bool> act)
	{
		// Replaces every listener on toggleEvent, whereas AddClickEvent keeps the existing ones.
		this.toggleEvent.RemoveAllListeners();
		this.toggleEvent.AddListener(act);
	}

	public void AddClickEvent(UnityEngine.Events.UnityAction<bool> act)
	{
		this.toggleEvent.AddListener(act);
	}

	public void AddPointClickEvent(UnityEngine.Events.UnityAction act)
	{
		if (this.bgBtn)
		{
			this.bgBtn.AddEvent(act, EventTriggerType.PointerClick);
		}
	}

	public void HandClick(bool open, bool doAct = true)
	{
		Debug.Log(base.name + "HandClick");
		ExtensionFunction.Visible(this.fg, open);
		ExtensionFunction.Visible(this.bg, !open);
		// curIsOn is set before isOn changes. The isOn assignment below can trigger DefultEvent,
		// which then sees no change and does not invoke toggleEvent a second time.
		this.curIsOn = open;
		if (doAct)
		{
			this.toggleEvent.Invoke(open);
		}
		this.curIsOn = (this.toggle.isOn = open);
	}
}
