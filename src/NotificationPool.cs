/*
 * Lazily created singleton holding a growing list of Notification objects, starting with one.
 * GetNote(int) returns the first note not flagged isUsing, appending a new one if all are busy,
 * and then resets its name and payload. PostNotification sets isUsing only while it dispatches, so
 * two calls made before any dispatch return the same object.
 */
using System.Collections.Generic;

public class NotificationPool
{
    private static NotificationPool instance;

    //プールリスト
    private List<Notification> list = new List<Notification>();

    private NotificationPool()
    {
        Notification note = new Notification();
        list.Add(note);
    }

    public static NotificationPool GetInstance()
    {
        if (NotificationPool.instance == null)
        {
            NotificationPool.instance = new NotificationPool();
        }
        return NotificationPool.instance;
    }

    private Notification GetNote()
    {
        // Example: with A in use and B free, B is returned; if both are in use, a third note is
        // created and added.
        Notification r = list[0];
        if (r.isUsing)
        {
            bool isAdd = false;
            for (int i = 1, imax = list.Count; i < imax; i++)
            {
                r = list[i];
                if (!r.isUsing)
                {
                    isAdd = true;
                    break;
                }
            }
            if (!isAdd)
            {
                r = new Notification();
                list.Add(r);
            }
        }
        return r;
    }

    public Notification GetNote(int aName)
    {
        Notification notice = GetNote();
        notice.Init(aName);
        return notice;
    }
}
