// Stand-in for DOTween (DG.Tweening): the DO* shortcuts on engine objects that the game calls (Transform moves,
// scales, rotations, look-at, paths, shakes and blendable moves; AudioSource volume and pitch; Material colour and
// float) and DOKill. Every shortcut's target is the object it is called on, which DOKill and DOTween.Kill match.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenManager.Kill(target, complete);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Tweener.To(target, () => target.position, v => target.position = snapping ? Tweener.Snap(v) : v, endValue, duration, Tweener.Lerp);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return Tweener.To(target, () => target.position.y, v =>
            {
                Vector3 p = target.position;
                p.y = v;
                target.position = p;
            }, endValue, duration, Tweener.Lerp);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Tweener.To(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, Tweener.Lerp);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return Tweener.To(target, () => target.localPosition.x, v =>
            {
                Vector3 p = target.localPosition;
                p.x = v;
                target.localPosition = p;
            }, endValue, duration, Tweener.Lerp);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Tweener.To(target, () => target.localPosition.y, v =>
            {
                Vector3 p = target.localPosition;
                p.y = snapping ? Tweener.Snap(v) : v;
                target.localPosition = p;
            }, endValue, duration, Tweener.Lerp);
        }

        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration)
        {
            Vector3 moved = Vector3.zero;
            return Tweener.To(target, () => moved, v =>
            {
                target.localPosition += v - moved;
                moved = v;
            }, byValue, duration, Tweener.Lerp);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Tweener.To(target, () => target.localScale, v => target.localScale = v, endValue, duration, Tweener.Lerp);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Tweener.To(target, () => target.localScale.y, v =>
            {
                Vector3 s = target.localScale;
                s.y = v;
                target.localScale = s;
            }, endValue, duration, Tweener.Lerp);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return SpecialTweens.Rotate(target, false, endValue, duration, mode, null);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return SpecialTweens.Rotate(target, true, endValue, duration, mode, null);
        }

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return Tweener.To(target, () => target.rotation, v => target.rotation = v, endValue, duration, Tweener.Lerp);
        }

        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration, AxisConstraint axisConstraint = AxisConstraint.None)
        {
            return SpecialTweens.LookAt(target, towards, duration, axisConstraint);
        }

        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType,
            PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            // pathType and pathMode are ignored in this stub, so the tween always follows a
            // Catmull-Rom curve. DOTween draws straight segments for PathType.Linear and uses
            // pathMode when orienting along the path.
            return SpecialTweens.Path(target, path, duration, resolution);
        }

        public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato,
            float randomness = 90f, bool snapping = false)
        {
            return SpecialTweens.Shake(target, () => target.localPosition, v => target.localPosition = snapping ? Tweener.Snap(v) : v,
                duration, new Vector3(strength, strength, strength), vibrato, randomness, false);
        }

        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato, float randomness)
        {
            return SpecialTweens.Shake(target, () => target.localPosition, v => target.localPosition = v, duration, strength, vibrato, randomness, true);
        }

        public static Tweener DOShakeScale(this Transform target, float duration, float strength, int vibrato, float randomness)
        {
            return SpecialTweens.Shake(target, () => target.localScale, v => target.localScale = v, duration,
                new Vector3(strength, strength, strength), vibrato, randomness, false);
        }

        public static Tweener DOShakeScale(this Transform target, float duration, Vector3 strength, int vibrato, float randomness)
        {
            return SpecialTweens.Shake(target, () => target.localScale, v => target.localScale = v, duration, strength, vibrato, randomness, true);
        }

        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            return Tweener.To(target, () => target.volume, v => target.volume = v, endValue, duration, Tweener.Lerp);
        }

        public static Tweener DOPitch(this AudioSource target, float endValue, float duration)
        {
            return Tweener.To(target, () => target.pitch, v => target.pitch = v, endValue, duration, Tweener.Lerp);
        }

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            return Tweener.To(target, () => target.color, v => target.color = v, endValue, duration, Tweener.Lerp);
        }

        public static Tweener DOFloat(this Material target, float endValue, string property, float duration)
        {
            return Tweener.To(target, () => target.GetFloat(property), v => target.SetFloat(property, v), endValue, duration, Tweener.Lerp);
        }
    }
}
