// Stand-in for DOTween (DG.Tweening): the DOTween entry points the game calls, the tween manager and its driver.
// On first use a "[DOTween]" GameObject (DontDestroyOnLoad) gets a MonoBehaviour whose Update advances every live
// tween by Time.deltaTime, or Time.unscaledDeltaTime for SetUpdate(true) tweens. A new tween waits for the next
// driver update, so the chained settings apply before it starts. When the driver is gone (Engine.Reset destroys
// everything) its tweens are dropped and the next new tween builds a new driver.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence() { return new Sequence(); }

        public static int Kill(object targetOrId) { return TweenManager.Kill(targetOrId, false); }
    }

    internal static class TweenManager
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static readonly List<Tween> pending = new List<Tween>();
        private static DOTweenComponent driver;

        internal static void Add(Tween t)
        {
            // a driver built while Engine.Reset tore the scene down was dropped without being destroyed
            if (driver == null || !driver.updated && !Engine.AllSceneObjects().Contains(driver.gameObject))
            {
                Clear();
                GameObject go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                driver = go.AddComponent<DOTweenComponent>();
            }
            pending.Add(t);
        }

        internal static void Update(DOTweenComponent from, float deltaTime, float unscaledDeltaTime)
        {
            if (!ReferenceEquals(from, driver)) return;
            from.updated = true;
            tweens.AddRange(pending);
            pending.Clear();
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active || t.parent != null || !t.isPlaying) continue;
                t.locked = true;
                double dt = t.isIndependentUpdate ? unscaledDeltaTime : deltaTime;
                if (!t.delayComplete)
                {
                    t.elapsedDelay += dt;
                    if (t.elapsedDelay < t.delay) continue;
                    dt = t.elapsedDelay - t.delay;
                    t.delayComplete = true;
                }
                t.elapsed += dt;
                if (!t.Goto(t.elapsed, true) || t.isComplete) t.Deactivate();
            }
            tweens.RemoveAll(t => !t.active || t.parent != null);
        }

        // Kills the top-level tweens whose target is this object (nested tweens belong to their sequence).
        internal static int Kill(object target, bool complete)
        {
            int n = 0;
            foreach (Tween t in tweens.Concat(pending).ToArray())
                if (t.active && t.parent == null && t.target != null && ReferenceEquals(t.target, target))
                {
                    t.DoKill(complete);
                    n++;
                }
            return n;
        }

        internal static void DriverDestroyed(DOTweenComponent c)
        {
            if (ReferenceEquals(c, driver)) Clear();
        }

        private static void Clear()
        {
            foreach (Tween t in tweens.Concat(pending).ToArray()) t.Deactivate();
            tweens.Clear();
            pending.Clear();
        }
    }

    internal sealed class DOTweenComponent : MonoBehaviour
    {
        internal bool updated;

        private void Update() { TweenManager.Update(this, Time.deltaTime, Time.unscaledDeltaTime); }

        private void OnDestroy() { TweenManager.DriverDestroyed(this); }
    }
}
