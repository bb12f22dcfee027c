// Stand-in for DOTween (DG.Tweening): Tween and Tweener. A tween's playback state (delay, loops with Restart or
// Yoyo, ease, start-up that reads start values when the tween first plays, callbacks) and Goto, which puts a tween
// at a time and fires OnStart/OnPlay/OnComplete as DOTween does. A Tweener applies its value through closures.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, position, overshoot = 1.70158f;
        internal double elapsed, elapsedDelay;
        internal int loops = 1, completedLoops;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool active = true, isPlaying = true, locked, startupDone, playedOnce, delayComplete = true, isComplete;
        internal bool isIndependentUpdate;
        internal TweenCallback onStart, onPlay, onComplete;
        internal Sequence parent;

        internal Tween() { TweenManager.Add(this); }

        // Reads start values; false when that failed and the tween must die.
        internal abstract bool Startup();

        // Shows the state Goto has just set; false when the tween must die silently (a target is gone).
        internal abstract bool Apply(int prevLoops, float prevPosition, bool update);

        internal float Eval(float x) { return EaseManager.Evaluate(ease, x, overshoot); }

        internal bool TargetGone
        {
            get { UnityEngine.Object o = target as UnityEngine.Object; return !ReferenceEquals(o, null) && !o; }
        }

        // Puts the tween at `time` seconds from its start (delay excluded). update: a real frame step, which fires
        // OnStart/OnPlay and sequence callbacks; otherwise a jump (rewind or complete). False: kill silently.
        internal bool Goto(double time, bool update)
        {
            if (TargetGone) return false;
            if (!startupDone)
            {
                startupDone = true;
                if (!Startup()) return false;
            }
            if (update && !playedOnce)
            {
                playedOnce = true;
                Call(onStart);
                Call(onPlay);
                if (!active) return true;
            }
            int prevLoops = completedLoops;
            float prevPosition = position;
            bool wasComplete = isComplete;
            if (time <= 0 && (!update || duration > 0)) { completedLoops = 0; position = 0; isComplete = false; }
            else if (duration <= 0) { completedLoops = loops < 0 ? 1 : loops; position = 0; isComplete = true; }
            else
            {
                double n = Math.Floor(time / duration + 1e-6);
                if (loops >= 0 && n >= loops) { completedLoops = loops; position = duration; isComplete = true; }
                else { completedLoops = (int)n; position = (float)Math.Max(0, time - n * duration); isComplete = false; }
            }
            if (!Apply(prevLoops, prevPosition, update)) return false;
            if (active && isComplete && !wasComplete) Call(onComplete);
            return true;
        }

        internal void DoKill(bool complete)
        {
            if (!active || parent != null) return;
            if (complete && loops >= 0 && !isComplete) Goto(duration > 0 ? (double)duration * loops : 1, false);
            Deactivate();
        }

        internal virtual void Deactivate() { active = false; isPlaying = false; }

        internal static void Call(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    public sealed class Tweener : Tween
    {
        private readonly Action startup;
        private readonly Action<float> apply;

        internal Tweener(object target, float duration, Action startup, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            this.apply = apply;
        }

        internal override bool Startup() { return Run(startup); }

        internal override bool Apply(int prevLoops, float prevPosition, bool update)
        {
            bool inverse = loopType == LoopType.Yoyo && (position < duration ? completedLoops % 2 != 0 : completedLoops % 2 == 0);
            float x = duration > 0 ? position / duration : isComplete ? 1f : 0f;
            if (inverse) x = 1f - x;
            return Run(() => apply(x));
        }

        // DOTween's safe mode: an exception while reading or writing the target kills the tween instead of throwing.
        private static bool Run(Action a)
        {
            if (a == null) return true;
            try { a(); return true; }
            catch (Exception e) { Debug.LogWarning("DOTween: a tween was killed because its target failed: " + e.Message); return false; }
        }

        // A tween from the value `get` reads when the tween starts to `end`, written through `set` each frame.
        internal static Tweener To<T>(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp)
        {
            T start = default(T);
            Tweener t = null;
            t = new Tweener(target, duration, () => start = get(), x =>
            {
                float e = t.Eval(x);
                set(e == 1f ? end : e == 0f ? start : lerp(start, end, e));
            });
            return t;
        }

        internal static float Lerp(float a, float b, float e) { return a + (b - a) * e; }
        internal static Vector2 Lerp(Vector2 a, Vector2 b, float e) { return a + (b - a) * e; }
        internal static Vector3 Lerp(Vector3 a, Vector3 b, float e) { return a + (b - a) * e; }
        internal static Quaternion Lerp(Quaternion a, Quaternion b, float e) { return Quaternion.Slerp(a, b, e); }

        internal static Color Lerp(Color a, Color b, float e)
        {
            return new Color(a.r + (b.r - a.r) * e, a.g + (b.g - a.g) * e, a.b + (b.b - a.b) * e, a.a + (b.a - a.a) * e);
        }

        internal static float Snap(float v) { return (float)Math.Round(v); }
        internal static Vector2 Snap(Vector2 v) { return new Vector2(Snap(v.x), Snap(v.y)); }
        internal static Vector3 Snap(Vector3 v) { return new Vector3(Snap(v.x), Snap(v.y), Snap(v.z)); }
    }
}
