/*
 * A static broadcast registry for events. Each ProcessEventLister adds itself to one shared linked
 * list when it is constructed and removes itself in Destroy. FireEvent hands an event to every
 * listener in registration order, and subclasses override ProcessEvent to react.
 */
using System.Collections.Generic;

public class ProcessEventLister
{
    protected DalsarexEvent originEvt;

    public ProcessEventLister(DalsarexEvent evt)
    {
        DalsarexEventHandler.ResisterEvent(this);
        originEvt = evt;
    }

    public virtual void Destroy()
    {
        DalsarexEventHandler.UnResisterEvent(this);
    }

    public virtual void ProcessEvent(DalsarexEvent evt)
    {

    }
}


public static class DalsarexEventHandler
{
    private static LinkedList<ProcessEventLister> gameEventList = new LinkedList<ProcessEventLister>();
    
    public static void Clear()
    {
        gameEventList.Clear();
    }

    public static void ResisterEvent(ProcessEventLister evt)
    {
        gameEventList.AddLast(evt);
    }

    public static void UnResisterEvent(ProcessEventLister evt)
    {
        // LinkedList.Remove drops only the first occurrence, so a listener registered twice stays
        // registered once.
        gameEventList.Remove(evt);
    }

    /// <summary>
    /// Every registered listener gets the event, in registration order.
    /// </summary>
    public static void FireEvent(DalsarexEvent evt)
    {
        LinkedListNode<ProcessEventLister> currentNode = gameEventList.First;

        while (currentNode != null)
        {
            // Caching Next before the call lets a listener unregister itself inside ProcessEvent
            // without ending the walk.
            LinkedListNode<ProcessEventLister> nextNode = currentNode.Next;
            currentNode.Value.ProcessEvent(evt);
            currentNode = nextNode;
        }
    }
}
