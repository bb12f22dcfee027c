/*
 * Gives one UI element a list of event entries, each tagged with an EventTrigger type, and routes
 * every EventSystem callback it implements to the first entry of that type. Listeners are added
 * with AddEvent or AddArgEvent, or replaced with ResetEvent or ResetArgEvent. Clicks can also play
 * a sound. After SetLongResponseEvt, a press held past a delay fires an enter action from Update,
 * and the release that follows fires an exit action.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UEventFire;
using UnityEngine.EventSystems;

/// <summary>
/// 统一一个游戏单体UI 事件响应基础
/// </summary>
public class SingleUIResponse : MonoBehaviour,IEventSystemHandler, IInitializePotentialDragHandler, IPointerClickHandler, IPointerDownHandler,
IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IUpdateSelectedHandler, IDropHandler, IDeselectHandler, IMoveHandler,
ISubmitHandler, ICancelHandler 
{
    /// <summary>
    /// 行为监听列表
    /// </summary>
    public List<EventOutLine> eventList = new List<EventOutLine>();
    /// <summary>
    /// When this is not AudioOriginType.None, it picks the 2D sound that is played on each click.
    /// </summary>
    public AudioOriginType audioType;
    public ButtonShowType showType;

    public enum ButtonShowType
    {
        None,
        CircleBtnShow,
        RectangleShow,
    }

	/// <summary>
	/// Returns the component already on the object, or adds one, so repeated calls on one object
	/// share a single instance.
	/// </summary>
	public static SingleUIResponse Get (GameObject go)
	{
		SingleUIResponse response = go.GetComponent<SingleUIResponse> ();
		if (response == null) {
			response = go.AddComponent<SingleUIResponse> ();
		}
		return response;
	}

    /// <summary>
    /// Appends the target's entries as shared references without checking types, so an entry whose
    /// type already exists here is never run by Excute.
    /// </summary>
    public void CopyEventArgs(SingleUIResponse target)
    {
        List<EventOutLine> list = target.eventList;
        for(int i = 0; i < list.Count; i++)
        {
            eventList.Add(list[i]);
        }
    }

    public void ShowButtonEffect()
    {
        switch (showType)
        {
            case ButtonShowType.CircleBtnShow:

                break;
            case ButtonShowType.RectangleShow:

                break;
        }
    }

    /// <summary>
    /// Clicking this element invokes the button's onClick, replacing whatever click listener this
    /// component had before.
    /// </summary>
    public void CopyEventArgs(Button target)
    {
        UnityAction action = () =>
        {
            target.onClick.Invoke();
        };
        ResetEvent(action,EventTriggerType.PointerClick);
    }

    public void ClearEvent()
    {
        eventList.Clear();
    }




    void Awake()
    {
    }

    public bool Visiable
    {
        get { return gameObject.activeSelf; }
        set
        {
            if (gameObject.activeSelf != value)
            {
                gameObject.SetActive(value);
            }
        }
    }



    #region 事件施加   
    /// <summary>
    /// Always appends a new entry. If an entry of this type already exists, the new one sits behind
    /// it and never fires, so use ResetEvent to replace a listener.
    /// </summary>
    public void AddEvent(UnityAction action, EventTriggerType tType = EventTriggerType.PointerClick)
    {
        GameArgEvent evt = new GameArgEvent();
        evt._AddListener(action, tType);
        eventList.Add(evt);
    }

    /// <summary>
    /// Reuses the first entry of the type. If that entry is not a plain GameArgEvent, a new one
    /// takes its place at the same index, so the list order stays the same. _AddListener drops the
    /// old listeners, so only the given action stays.
    /// </summary>
    public void ResetEvent(UnityAction action, EventTriggerType type = EventTriggerType.PointerClick)
    {
        EventOutLine ee;
        bool isExit = FindEvent(out ee, type);
        if (isExit)
        {
            GameArgEvent gEvent = ee as GameArgEvent;
            if (gEvent == null)
            {
                gEvent = new GameArgEvent();
                eventList[eventList.IndexOf(ee)] = gEvent;
            }
            gEvent._AddListener(action, type);
        }
        else
        {
            AddEvent(action, type);
        }
    }

    public void AddArgEvent<T>(UnityAction<T> action, T para, EventTriggerType tType = EventTriggerType.PointerClick)
    {
        GameArgEvent<T> evt = new GameArgEvent<T>();
        evt._AddListener(action, para, tType);
        eventList.Add(evt);
    }

    /// <summary>
    /// Any entry of this type that is not a GameArgEvent of the same T, for example a plain
    /// GameArgEvent, is swapped in place for a new GameArgEvent&lt;T&gt;.
    /// </summary>
    public void ResetArgEvent<T>(UnityAction<T> action,T para, EventTriggerType type = EventTriggerType.PointerClick)
    {
        EventOutLine ee;
        bool isExit = FindEvent(out ee, type);
        if (isExit)
        {
            GameArgEvent<T> gEvent = ee as GameArgEvent<T>;
            if (gEvent == null)
            {
                gEvent = new GameArgEvent<T>();
                eventList[eventList.IndexOf(ee)] = gEvent;
            }
            gEvent._AddListener(action,para, type);
        }
        else
        {
            AddArgEvent<T>(action,para ,type);
        }
    }

    /// <summary>
    /// Runs only the first entry whose type matches and stops there. With no match, nothing
    /// happens.
    /// </summary>
    void Excute(EventTriggerType type)
    {
        foreach(EventOutLine line in eventList)
        {
            if(line.GetType() == type)
            {
                line.Invoke();
                break;
            }
        }
    }

    /// <summary>
    /// Returns the first entry of the type, or null with false. Excute uses the same first-match
    /// order, so the entry found here is the one that runs.
    /// </summary>
    bool FindEvent(out EventOutLine ee, EventTriggerType type)
    {
        foreach(EventOutLine line in eventList)
        {
            if(line.GetType() == type)
            {
                ee = line;
                return true;
            }
        }
        ee = null;
        return false;
    }

    #endregion


    public virtual void OnCancel(BaseEventData eventData)
    {
        Excute(EventTriggerType.Cancel);
    }

    public virtual void OnDeselect(BaseEventData eventData)
    {
        Excute(EventTriggerType.Deselect);
    }

    public virtual void OnDrop(PointerEventData eventData)
    {
        Excute(EventTriggerType.Drop);
    }

    public virtual void OnInitializePotentialDrag(PointerEventData eventData)
    {
        Excute(EventTriggerType.InitializePotentialDrag);
    }

    public virtual void OnMove(AxisEventData eventData)
    {
        Excute(EventTriggerType.Move);
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        Excute(EventTriggerType.PointerClick);
        // The click sound plays after the listener, and only when audioType is not None.
        if(audioType != AudioOriginType.None)
        {
            AudioManager.GetInstance().Play2DEffect(audioType);
        }
    }

    public virtual void OnPointerEnter(PointerEventData eventData)
    {
        Excute(EventTriggerType.PointerEnter);
    }

    public virtual void OnPointerExit(PointerEventData eventData)
    {
        Excute(EventTriggerType.PointerExit);
    }

    /// <summary>
    /// Only when the timer has reached its delay, meaning callEnter has already fired, does the
    /// release call callExist. For example, with a delay of 0.5 s, releasing at 0.3 s skips
    /// callExist, and releasing at 0.8 s calls it.
    /// </summary>
    public virtual void OnPointerUp(PointerEventData eventData)
    {
        Excute(EventTriggerType.PointerUp);
        if (addLongResponse)
        {
            if (longEnterMach.IsTimeArrive)
            {
                //如果事件长按已经执行则 退出不执行
                if (callExist != null) callExist();
            }
            //关闭计时器
            longEnterMach.ReCalWorkRate(false);
        }
    }

    /// <summary>
    /// The hold timer starts on press. Update then counts it toward the delay.
    /// </summary>
    public virtual void OnPointerDown(PointerEventData eventData)
    {
        Excute(EventTriggerType.PointerDown);
        if (addLongResponse)
        {
            longEnterMach.ReCalWorkRate(true);
        }
    }

    public virtual void OnSelect(BaseEventData eventData)
    {
        Excute(EventTriggerType.Select);
    }

    public virtual void OnSubmit(BaseEventData eventData)
    {
        Excute(EventTriggerType.Submit);
    }

    public virtual void OnUpdateSelected(BaseEventData eventData)
    {
        Excute(EventTriggerType.UpdateSelected);
    }


    //长事件添加
    bool addLongResponse = false;
    /// <summary>
    /// The hold timer exists only after SetLongResponseEvt, and each use of it is guarded by
    /// addLongResponse.
    /// </summary>
    TimeMachine longEnterMach;              //时限机器
    UnityAction callEnter;              //进入事件
    UnityAction callExist;              //退出事件

    /// <summary>
    /// The timer is created stopped, so counting starts only on the next pointer down.
    /// </summary>
    public virtual void SetLongResponseEvt(float delay, UnityAction enterAction, UnityAction existAction)
    {
        addLongResponse = true;
        longEnterMach = new TimeMachine(0f, delay);
        longEnterMach.Stop();
        callEnter = enterAction;
        callExist = existAction;
    }

    /// <summary>
    /// Stops the hold timer, so a press that was cut short by disabling does not count on when the
    /// object comes back.
    /// </summary>
    void OnDisable()
    {
        if (addLongResponse)
        {
            longEnterMach.ReCalWorkRate(false);
        }
    }

    /// <summary>
    /// Once the delay is reached, the timer is stopped before callEnter runs, so callEnter fires
    /// once per press.
    /// </summary>
    void Update()
    {
        if (addLongResponse && longEnterMach.IsPlay)
        {
            if (!longEnterMach.IsTimeArrive)
            {
                longEnterMach.ManualClick();
                if (longEnterMach.IsTimeArrive)
                {
                    longEnterMach.Stop();
                    if (callEnter != null) callEnter();
                }
            }
        }
    }
}
