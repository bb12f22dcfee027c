// Stand-in for DOTween (DG.Tweening): the tweens that are more than a value going from start to end, built as
// DOTween's plugins do: rotations by euler angles (Fast = shortest way, LocalAxisAdd = added to the start rotation,
// look-at), shakes (random offsets that fade out and return to the start), paths (Catmull-Rom through the
// waypoints from the current position, at constant speed) and text that is typed in with scrambled numerals.
using System;
using System.Text;
using UnityEngine;

namespace DG.Tweening
{
    internal static class SpecialTweens
    {
        internal static Tweener Rotate(Transform target, bool local, Vector3 end, float duration, RotateMode mode, Func<Vector3> lookAtEnd)
        {
            Quaternion startRotation = Quaternion.identity;
            Vector3 start = Vector3.zero, change = Vector3.zero;
            Tweener t = null;
            t = new Tweener(target, duration, () =>
            {
                startRotation = local ? target.localRotation : target.rotation;
                start = startRotation.eulerAngles;
                if (lookAtEnd != null) end = lookAtEnd();
                // Only LocalAxisAdd gets its own handling here. FastBeyond360 and WorldAxisAdd
                // fall through to the shortest-way rotation below, unlike DOTween, where
                // FastBeyond360 turns the full given angle and WorldAxisAdd adds the rotation on
                // world axes.
                if (mode == RotateMode.LocalAxisAdd) { change = end; return; }
                for (int i = 0; i < 3; i++)
                {
                    float c = (end[i] > 360f ? end[i] % 360f : end[i]) - start[i];
                    float abs = Math.Abs(c);
                    change[i] = abs > 180f ? (c > 0 ? -(360f - abs) : 360f - abs) : c;
                }
            }, x =>
            {
                float e = t.Eval(x);
                Quaternion q = mode == RotateMode.LocalAxisAdd ? startRotation * Quaternion.Euler(change * e)
                    : e == 1f ? Quaternion.Euler(end) : Quaternion.Euler(start + change * e);
                if (local) target.localRotation = q; else target.rotation = q;
            });
            return t;
        }

        internal static Tweener LookAt(Transform target, Vector3 towards, float duration, AxisConstraint axisConstraint)
        {
            return Rotate(target, false, Vector3.zero, duration, RotateMode.Fast, () =>
            {
                Vector3 to = towards;
                // Only AxisConstraint.Y is applied in this stub. X and Z act as None here, while
                // DOTween also honours those constraints.
                if (axisConstraint == AxisConstraint.Y) to.y = target.position.y;
                Vector3 dir = to - target.position;
                if (dir == Vector3.zero) dir = target.forward;
                return Quaternion.LookRotation(dir, Vector3.up).eulerAngles;
            });
        }

        // DOTween's Shake: vibrato * duration steps of shrinking, longer and longer moves at random angles; the
        // last step returns to the start. Each step is eased on its own.
        internal static Tweener Shake(object target, Func<Vector3> get, Action<Vector3> set, float duration, Vector3 strength,
            int vibrato, float randomness, bool vectorBased)
        {
            float magnitude = vectorBased ? strength.magnitude : strength.x;
            int n = Math.Max(2, (int)(vibrato * duration));
            float decrease = magnitude / n, sum = 0f;
            float[] durations = new float[n];
            for (int i = 0; i < n; i++) sum += durations[i] = duration * (i + 1) / n;
            for (int i = 0; i < n; i++) durations[i] *= duration / sum;
            Vector3[] offsets = new Vector3[n];
            float angle = UnityEngine.Random.Range(0f, 360f);
            for (int i = 0; i < n - 1; i++)
            {
                if (i > 0) angle = angle - 180f + UnityEngine.Random.Range(-randomness, randomness);
                Vector3 to = Quaternion.Euler(0f, UnityEngine.Random.Range(-randomness, randomness), 0f) * FromAngle(angle, magnitude);
                if (vectorBased)
                {
                    to = new Vector3(ClampMagnitude(to, strength.x).x, ClampMagnitude(to, strength.y).y, ClampMagnitude(to, strength.z).z);
                    strength = ClampMagnitude(strength, magnitude - decrease);
                }
                offsets[i] = to;
                magnitude -= decrease;
            }
            Vector3 start = Vector3.zero;
            Tweener t = null;
            t = new Tweener(target, duration, () => start = get(), x =>
            {
                if (x >= 1f) { set(start); return; }
                float time = x * duration;
                Vector3 from = Vector3.zero;
                int i = 0;
                for (; i < n - 1 && time > durations[i]; i++) { time -= durations[i]; from = offsets[i]; }
                float e = t.Eval(durations[i] > 0f ? time / durations[i] : 1f);
                set(start + from + (offsets[i] - from) * e);
            });
            return t;
        }

        private static Vector3 FromAngle(float degrees, float magnitude)
        {
            double r = degrees * Math.PI / 180.0;
            return new Vector3(magnitude * (float)Math.Cos(r), magnitude * (float)Math.Sin(r), 0f);
        }

        private static Vector3 ClampMagnitude(Vector3 v, float max)
        {
            float m = v.magnitude;
            return m > max && m > 0f ? v * (max / m) : v;
        }

        internal static Tweener Path(Transform target, Vector3[] path, float duration, int resolution)
        {
            PathCurve curve = null;
            Tweener t = null;
            t = new Tweener(target, duration, () =>
            {
                Vector3[] points = new Vector3[path.Length + 1];
                points[0] = target.position;
                Array.Copy(path, 0, points, 1, path.Length);
                curve = new PathCurve(points, resolution);
            }, x => target.position = curve.Point(t.Eval(x)));
            return t;
        }

        private sealed class PathCurve
        {
            private readonly Vector3[] points;
            private readonly float[] lengths;

            internal PathCurve(Vector3[] points, int resolution)
            {
                this.points = points;
                int n = Math.Max(1, (points.Length - 1) * Math.Max(1, resolution));
                lengths = new float[n + 1];
                Vector3 prev = Raw(0f);
                for (int i = 1; i <= n; i++)
                {
                    Vector3 p = Raw(i / (float)n);
                    lengths[i] = lengths[i - 1] + (p - prev).magnitude;
                    prev = p;
                }
            }

            // The point at this share of the path's length.
            internal Vector3 Point(float perc)
            {
                if (perc <= 0f) return points[0];
                if (perc >= 1f) return points[points.Length - 1];
                int n = lengths.Length - 1;
                float goal = perc * lengths[n];
                int i = 0;
                while (i < n - 1 && lengths[i + 1] < goal) i++;
                float span = lengths[i + 1] - lengths[i];
                return Raw((i + (span > 0f ? (goal - lengths[i]) / span : 0f)) / n);
            }

            private Vector3 Raw(float perc)
            {
                int sections = points.Length - 1;
                if (sections < 1) return points[0];
                int i = Math.Min((int)Math.Floor(perc * sections), sections - 1);
                float u = perc * sections - i;
                Vector3 b = points[i], c = points[i + 1];
                Vector3 a = i > 0 ? points[i - 1] : b + (b - c);
                Vector3 d = i + 2 < points.Length ? points[i + 2] : c + (c - b);
                return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
            }
        }

        // DOTween's StringPlugin with scrambling: the end text is revealed from the left (rich-text tags count as
        // no characters) and the rest of its length shows random numerals.
        internal static Tweener Text(UnityEngine.UI.Text target, string end, float duration, bool richTextEnabled)
        {
            const string numerals = "0123456789";
            end = end ?? "";
            int total = 0;
            for (int i = 0; i < end.Length; i++) if (!SkipTag(end, ref i, richTextEnabled)) total++;
            Tweener t = null;
            t = new Tweener(target, duration, null, x =>
            {
                int len = Math.Max(0, Math.Min(total, (int)Math.Round(total * t.Eval(x))));
                if (len == total) { target.text = end; return; }
                StringBuilder sb = new StringBuilder();
                for (int i = 0, shown = 0; i < end.Length && shown < len; i++)
                {
                    int from = i;
                    if (SkipTag(end, ref i, richTextEnabled)) sb.Append(end, from, i - from + 1);
                    else { sb.Append(end[i]); shown++; }
                }
                for (int i = len; i < total; i++) sb.Append(numerals[UnityEngine.Random.Range(0, numerals.Length)]);
                target.text = sb.ToString();
            });
            return t;
        }

        // At a rich-text tag: moves i to its '>' and returns true.
        private static bool SkipTag(string s, ref int i, bool richText)
        {
            if (!richText || s[i] != '<') return false;
            int close = s.IndexOf('>', i);
            if (close < 0) return false;
            i = close;
            return true;
        }
    }
}
