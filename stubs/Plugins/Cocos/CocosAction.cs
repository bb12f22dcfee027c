// Stand-in for the cocos2d-style action library the game uses (CocosAction, CC* actions): timed actions run by a
// CocosAction component that RunAction adds to the GameObject. Each frame the runner moves its actions on by
// Time.deltaTime (the first tick at time 0, as cocos2d does). CCActionTween calls its method on the target GameObject
// (SendMessage) every tick with object[] { value (float, from..to), arg }; CCCallFunc calls its method once with its
// arg; CCSequence runs its actions one after another, CCSpawn runs them together, CCEaseBackOut runs its action on
// back-out eased time (overshooting a little before it settles).
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class CCFiniteTimeAction
{
    internal float duration;
    internal abstract void Begin();
    internal abstract void Tick(float t);
}

public abstract class CCActionInterval : CCFiniteTimeAction { }

public class CCActionTween : CCActionInterval
{
    private GameObject target;
    private string method;
    private object arg;
    private float from, to;

    public static CCActionTween Create(float duration, GameObject target, string method, object arg, float from, float to)
    {
        return new CCActionTween { duration = duration, target = target, method = method, arg = arg, from = from, to = to };
    }

    internal override void Begin() { }

    internal override void Tick(float t)
    {
        if (target != null) target.SendMessage(method, new object[] { from + (to - from) * t, arg });
    }
}

public class CCCallFunc : CCFiniteTimeAction
{
    private GameObject target;
    private string method;
    private object arg;
    private bool done;

    public static CCCallFunc Create(GameObject target, string method, object arg)
    {
        return new CCCallFunc { target = target, method = method, arg = arg };
    }

    internal override void Begin() { done = false; }

    internal override void Tick(float t)
    {
        if (done) return;
        done = true;
        if (target != null) target.SendMessage(method, arg);
    }
}

public class CCSequence : CCActionInterval
{
    private CCFiniteTimeAction[] actions;
    private int begun, done;

    public static CCSequence Create(params CCFiniteTimeAction[] actions)
    {
        float d = 0f;
        foreach (CCFiniteTimeAction a in actions) d += a.duration;
        return new CCSequence { actions = actions, duration = d };
    }

    internal override void Begin() { begun = done = 0; }

    // the current action gets its share of the time; it begins when its start is reached and the next one waits
    // until it has finished (been ticked at 1)
    internal override void Tick(float t)
    {
        float elapsed = t * duration, start = 0f;
        for (int i = 0; i < actions.Length; start += actions[i].duration, i++)
        {
            if (i < done) continue;
            CCFiniteTimeAction a = actions[i];
            if (elapsed < start && t < 1f) return;
            if (i >= begun) { a.Begin(); begun = i + 1; }
            float local = t >= 1f || a.duration <= 0f ? 1f : Mathf.Min(1f, (elapsed - start) / a.duration);
            a.Tick(local);
            if (local < 1f) return;
            done = i + 1;
        }
    }
}

public class CCSpawn : CCActionInterval
{
    private CCFiniteTimeAction[] actions;
    private bool[] done;

    public static CCSpawn Create(params CCFiniteTimeAction[] actions)
    {
        float d = 0f;
        foreach (CCFiniteTimeAction a in actions) d = Mathf.Max(d, a.duration);
        return new CCSpawn { actions = actions, duration = d };
    }

    internal override void Begin()
    {
        done = new bool[actions.Length];
        foreach (CCFiniteTimeAction a in actions) a.Begin();
    }

    internal override void Tick(float t)
    {
        float elapsed = t * duration;
        for (int i = 0; i < actions.Length; i++)
        {
            if (done[i]) continue;
            CCFiniteTimeAction a = actions[i];
            float local = t >= 1f || a.duration <= 0f ? 1f : Mathf.Min(1f, elapsed / a.duration);
            a.Tick(local);
            done[i] = local >= 1f;
        }
    }
}

public class CCEaseBackOut : CCActionInterval
{
    private CCActionInterval inner;

    public static CCEaseBackOut Create(CCActionInterval action)
    {
        return new CCEaseBackOut { inner = action, duration = action.duration };
    }

    internal override void Begin() { inner.Begin(); }

    internal override void Tick(float t)
    {
        const float overshoot = 1.70158f;
        t -= 1f;
        inner.Tick(t * t * ((overshoot + 1f) * t + overshoot) + 1f);
    }
}

public class CocosAction : MonoBehaviour
{
    private sealed class Running { public CCFiniteTimeAction action; public float elapsed; public bool ticked; }

    [NonSerialized] private readonly List<Running> running = new List<Running>();

    public static void RunAction(GameObject target, CCFiniteTimeAction action)
    {
        CocosAction runner = target.GetComponent<CocosAction>() ?? target.AddComponent<CocosAction>();
        action.Begin();
        runner.running.Add(new Running { action = action });
    }

    private void Update()
    {
        foreach (Running r in running.ToArray())
        {
            if (r.ticked) r.elapsed += Time.deltaTime;
            r.ticked = true;
            float t = r.action.duration > 0f ? Mathf.Min(1f, r.elapsed / r.action.duration) : 1f;
            if (t >= 1f) running.Remove(r);
            r.action.Tick(t);
        }
    }
}
