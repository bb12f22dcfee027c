/*
 * A Selectable button that raises onClick on a left click or a submit, and raises onPointDown and
 * onPointUp on left pointer press and release. When a ScrollRect is linked, it records scroll
 * movement and skips onPointDown if the scroll value changed since this component's last Update,
 * which clears the flag every frame. A submit also plays the Pressed colour transition. A
 * coroutine then returns the button to its current state after the colours' fade duration.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class ButtonC : Selectable, IPointerClickHandler, ISubmitHandler
{
	private bool mScrollMoved;

	public ScrollRect scroll;

	[FormerlySerializedAs("onClick")]
	private ButtonC.ButtonClickedEvent m_OnClick = new ButtonC.ButtonClickedEvent();

	private UnityEvent m_PointDown = new UnityEvent();

	private UnityEvent m_PointUp = new UnityEvent();

	protected ButtonC()
	{
	}

	private void Awake()
	{
		// The listener is added only if scroll is assigned by Awake. If scroll is assigned later,
		// mScrollMoved is never set.
		if (this.scroll != null)
		{
			this.scroll.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<Vector2>(this.OnScrollValueChanged));
		}
	}

	private void OnScrollValueChanged(Vector2 pos)
	{
		this.mScrollMoved = true;
	}

	public ButtonC.ButtonClickedEvent onClick
	{
		get
		{
			return this.m_OnClick;
		}
		set
		{
			this.m_OnClick = value;
		}
	}

	public UnityEvent onPointDown
	{
		get
		{
			return this.m_PointDown;
		}
		set
		{
			this.m_PointDown = value;
		}
	}

	public UnityEvent onPointUp
	{
		get
		{
			return this.m_PointUp;
		}
		set
		{
			this.m_PointUp = value;
		}
	}

	private void Press()
	{
		// An inactive or non-interactable button ignores clicks and submits here, and onClick is
		// not invoked.
		if (!this.IsActive() || !this.IsInteractable())
		{
			return;
		}
		this.m_OnClick.Invoke();
	}

	public virtual void OnPointerClick(PointerEventData eventData)
	{
		if (eventData.button != PointerEventData.InputButton.Left)
		{
			return;
		}
		this.Press();
	}

	public override void OnPointerDown(PointerEventData eventData)
	{
		base.OnPointerDown(eventData);
		if (eventData.button != PointerEventData.InputButton.Left)
		{
			return;
		}
		// If the linked ScrollRect moved since the last Update, onPointDown is not raised for this
		// press, but onPointUp is still raised on release.
		if (this.scroll && this.mScrollMoved)
		{
			return;
		}
		this.m_PointDown.Invoke();
	}

	public override void OnPointerUp(PointerEventData eventData)
	{
		base.OnPointerUp(eventData);
		if (eventData.button != PointerEventData.InputButton.Left)
		{
			return;
		}
		this.m_PointUp.Invoke();
	}

	public virtual void OnSubmit(BaseEventData eventData)
	{
		this.Press();
		// Press already checks these conditions on its own. This second check only guards the
		// Pressed visual and the coroutine.
		if (!this.IsActive() || !this.IsInteractable())
		{
			return;
		}
		base.DoStateTransition(Selectable.SelectionState.Pressed, false);
		base.StartCoroutine(this.OnFinishSubmit());
	}

	private IEnumerator OnFinishSubmit()
	{
		// The wait uses unscaled time, so it still ends when Time.timeScale is 0. It then
		// reapplies whatever state is current at that moment.
		float fadeTime = base.colors.fadeDuration;
		float elapsedTime = 0f;
		while (elapsedTime < fadeTime)
		{
			elapsedTime += Time.unscaledDeltaTime;
			yield return null;
		}
		base.DoStateTransition(base.currentSelectionState, false);
		yield break;
	}

	private void Update()
	{
		// Clearing the flag every frame means mScrollMoved only marks scroll changes since the
		// last Update.
		this.mScrollMoved = false;
	}

	public class ButtonClickedEvent : UnityEvent
	{
	}
}
