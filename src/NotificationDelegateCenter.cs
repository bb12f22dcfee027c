/*
 * Routes named notifications to C# delegates and Lua functions. C# listeners for a type are
 * combined into one multicast delegate, while Lua functions are kept in a list. A post calls the
 * delegates first and then the Lua functions in the order they were added. While that happens, the
 * notification is flagged isUsing so NotificationPool will not hand it out. The instance itself
 * comes from Singleton.
 */
using System.Collections.Generic;
using UnityEngine;
using LuaInterface;

public class NotificationDelegateCenter : MonoBehaviour
{
    private Dictionary<string, OnNotificationDelegate> eventListerners = new Dictionary<string, OnNotificationDelegate>();
    private Dictionary<string, List<LuaFunction>> eventListernersLua = new Dictionary<string, List<LuaFunction>>();

    public static NotificationDelegateCenter getInstance()
    {
        return Singleton.getInstance("NotificationDelegateCenter") as NotificationDelegateCenter;
    }

    public void AddObserver(string type, OnNotificationDelegate listener)
    {
        // The dictionary indexer throws on a missing key, so the key is seeded with null before +=
        // reads it.
        if (!eventListerners.ContainsKey(type))
        {
            eventListerners[type] = null;
        }
        eventListerners[type] += listener;
    }

    public void AddObserverLua(string type, LuaFunction fnLua)
    {
        if (!eventListernersLua.ContainsKey(type))
        {
            eventListernersLua[type] = new List<LuaFunction>();
        }

        // Duplicates are not filtered, so a function added twice is called twice per post.
        eventListernersLua[type].Add(fnLua);
    }

    public void RemoveObserver(string type, OnNotificationDelegate listener)
    {
        if (!eventListerners.ContainsKey(type))
        {
            return;
        }
        eventListerners[type] -= listener;
        // Dropping the key once the last delegate is removed keeps ContainsKey and HasObserver
        // accurate.
        if (eventListerners[type] == null) eventListerners.Remove(type);
    }

    /// <summary>
    /// Removes every C# listener for the type at once; Lua listeners are left in place.
    /// </summary>
    public void RemoveObserver(string type)
    {
        if(eventListerners.ContainsKey(type))
        {
            eventListerners.Remove(type);
        }
    }

    public void RemoveObserverLua(string type)
    {
        if (eventListernersLua.ContainsKey(type))
        {
            eventListernersLua.Remove(type);
        }
    }

    public void ClearObserver()
    {
        this.eventListerners.Clear();
        this.eventListernersLua.Clear();
    }

    //The part of key logic
    public void PostNotification(string type, Notification note)
    {
        if (note != null) note.isUsing = true;
        if (this.eventListerners.ContainsKey(type))
        {
            eventListerners[type](note);
        }

        if (this.eventListernersLua.ContainsKey(type))
        {
            List<LuaFunction> list = eventListernersLua[type];
            foreach (LuaFunction fnLua in list)
            {
                if (note != null)
                {
                    // Lua functions receive the notification as an argument only when there is
                    // one.
                    fnLua.Call(note);
                }
                else
                {
                    fnLua.Call();
                }
            }
        }
        if (note != null) note.isUsing = false;
    }

    /// <summary>
    /// Pops cmdId from ProtoMsgCheckState, then dispatches exactly as the two-argument overload
    /// does.
    /// </summary>
    public void PostNotification(short cmdId, string type, Notification note)
    {
        ProtoMsgCheckState.Pop(cmdId);
        PostNotification(type, note);
    }

    public void PostNotification(string type)
    {
        PostNotification(type, null);
    }

    public bool HasObserver(string type)
    {
        return eventListerners.ContainsKey(type) || eventListernersLua.ContainsKey(type);
    }
}
