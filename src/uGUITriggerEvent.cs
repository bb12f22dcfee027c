/*
 * Makes sure an EventTrigger is on the object in Awake, then AddClickResponseEvt sets one callback
 * for one event type on it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// DEPRECATED
/// uGUI 事件协助脚本
/// </summary>
public class uGUITriggerEvent : MonoBehaviour {
    EventTrigger mTrigger;

    void Awake()
    {
        mTrigger = GetComponent<EventTrigger>();
        if(mTrigger == null)
        {
            mTrigger = gameObject.AddComponent<EventTrigger>();
        }
    }

    /// <summary>
    /// 为脚本添加单一的响应行为
    /// </summary>
    public void AddClickResponseEvt(UnityAction< BaseEventData> callBack, EventTriggerType actionType)
    {
        // A fresh list replaces the old one, so each call removes every earlier entry and only the
        // last registered type and callback stay.
        mTrigger.delegates = new List<EventTrigger.Entry>();
        EventTrigger.Entry evtEntry = new EventTrigger.Entry();
        evtEntry.eventID = actionType;
        evtEntry.callback.AddListener(callBack);
        mTrigger.delegates.Add(evtEntry);
    }

    void Add(BaseEventData baseData)
    {

    }
}
