/*
 * Two UnityEvent subclasses that each store an EventTrigger type, and the generic one also stores
 * a fixed argument. _AddListener clears the old listeners before adding one, so each event holds a
 * single listener. SingleUIResponse matches events by the type returned from GetType.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UEventFire
{
    public class GameArgEvent : UnityEvent, EventOutLine
    {
        private EventTriggerType tType;

        /// <summary>
        /// This GetType hides object.GetType. Called on a GameArgEvent or an EventOutLine
        /// reference, it returns the trigger type and not the runtime Type.
        /// </summary>
        public EventTriggerType GetType()
        {
            return tType;
        }

        public void _AddListener(UnityAction uAction, EventTriggerType type)
        {
            tType = type;
            RemoveAllListeners();
            AddListener(uAction);
        }

        /// <summary>
        /// The new keyword hides the base Invoke, so only calls made through this class or
        /// EventOutLine reach this method.
        /// </summary>
        public new void Invoke()
        {
            base.Invoke();
        }
    }


    //事件参数
    public class GameArgEvent<T> : UnityEvent<T>,EventOutLine
    {
        private T iPara;
        private EventTriggerType tType;

        public EventTriggerType GetType()
        {
            return tType;
        }

        public void _AddListener(UnityAction<T> uAction,T para, EventTriggerType type)
        {
            tType = type;
            iPara = para;
            RemoveAllListeners();
            AddListener(uAction);
        }

        /// <summary>
        /// Passes the argument stored by the last _AddListener, so each invoke sends the same
        /// value.
        /// </summary>
        public new void Invoke()
        {
            base.Invoke(iPara);
        }
    }
}
