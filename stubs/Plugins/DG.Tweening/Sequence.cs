// Stand-in for DOTween (DG.Tweening): Sequence, a timeline of nested tweens, callbacks and intervals. Nested tweens
// start (read their start values) when the timeline reaches them and fire their own callbacks; sequence callbacks
// fire in insertion order as the timeline passes them; a Restart loop rewinds every nested tween first.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public float start, end;
            public Tween tween;
            public TweenCallback callback;
        }

        private readonly List<Item> items = new List<Item>();
        internal float lastInsert;
        private bool cycleStarted;

        internal Sequence() { ease = Ease.Linear; }

        internal void DoInsert(float at, Tween t)
        {
            // A rejected insert (the sequence has already started or is inactive, or the tween is
            // null, inactive, this sequence, or already nested) is dropped silently here, whereas
            // DOTween logs an error for it.
            if (locked || !active || t == null || t == this || !t.active || t.parent != null) return;
            at += t.delay;
            t.parent = this;
            t.locked = true;
            t.delay = 0;
            t.delayComplete = true;
            if (t.loops < 0) t.loops = 1;
            Add(new Item { start = at, end = at + t.duration * t.loops, tween = t });
        }

        internal void DoInsertCallback(float at, TweenCallback callback)
        {
            if (!locked && active) Add(new Item { start = at, end = at, callback = callback });
        }

        internal void DoAppendInterval(float interval)
        {
            if (locked || !active) return;
            lastInsert = duration;
            duration += interval;
        }

        internal void DoPrependInterval(float interval)
        {
            if (locked || !active) return;
            foreach (Item i in items) { i.start += interval; i.end += interval; }
            duration += interval;
            lastInsert = 0;
        }

        private void Add(Item i)
        {
            lastInsert = i.start;
            items.Add(i);
            if (i.end > duration) duration = i.end;
        }

        internal override bool Startup() { return true; }

        internal override void Deactivate()
        {
            base.Deactivate();
            foreach (Item i in items) if (i.tween != null) i.tween.Deactivate();
        }

        internal override bool Apply(int prevLoops, float prevPosition, bool update)
        {
            if (completedLoops < prevLoops || completedLoops == prevLoops && position < prevPosition)
            {
                if (!Rewind()) return false;
                prevLoops = 0;
                prevPosition = 0;
            }
            if (isComplete && prevLoops == completedLoops) return true;
            int loop = prevLoops;
            float from = prevPosition;
            while (loop < completedLoops)
            {
                if (!Cycle(loop, from, duration, update)) return false;
                if (!active) return true;
                loop++;
                if (loop == completedLoops && isComplete) return true;
                if (loopType != LoopType.Yoyo && !Rewind()) return false;
                from = 0;
                cycleStarted = false;
            }
            return Cycle(loop, from, position, update);
        }

        // Plays part of one loop; odd loops of a Yoyo sequence run the timeline backwards.
        private bool Cycle(int loop, float from, float to, bool update)
        {
            from = Map(from);
            to = Map(to);
            if (loopType == LoopType.Yoyo && loop % 2 == 1) return Run(duration - from, duration - to, update);
            return Run(from, to, update);
        }

        private float Map(float p)
        {
            return ease == Ease.Linear || duration <= 0 ? p : Eval(p / duration) * duration;
        }

        private bool Run(float from, float to, bool update)
        {
            bool includeFrom = update && !cycleStarted;
            if (update) cycleStarted = true;
            if (to >= from)
            {
                for (int n = 0; n < items.Count; n++)
                {
                    Item i = items[n];
                    if (i.tween == null)
                    {
                        if (update && (i.start > from || includeFrom && i.start == from) && i.start <= to) Call(i.callback);
                    }
                    else if (to >= i.start && from <= i.end && !i.tween.Goto(to - i.start, update)) return false;
                    if (!active) return true;
                }
            }
            else
            {
                for (int n = items.Count - 1; n >= 0; n--)
                {
                    Item i = items[n];
                    if (i.tween == null)
                    {
                        if (update && (i.start < from || includeFrom && i.start == from) && i.start >= to) Call(i.callback);
                    }
                    else if (from >= i.start && to <= i.end && i.tween.startupDone && !i.tween.Goto(Math.Max(0, to - i.start), update)) return false;
                    if (!active) return true;
                }
            }
            return true;
        }

        // Puts every nested tween that has started back at its start, last one first, without callbacks.
        private bool Rewind()
        {
            for (int n = items.Count - 1; n >= 0; n--)
            {
                Tween t = items[n].tween;
                if (t != null && t.startupDone && !t.Goto(0, false)) return false;
            }
            cycleStarted = false;
            return true;
        }
    }
}
