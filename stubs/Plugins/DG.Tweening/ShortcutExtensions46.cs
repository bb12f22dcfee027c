// Stand-in for DOTween (DG.Tweening): the DO* shortcuts on uGUI objects that the game calls (RectTransform
// anchored position, Graphic colour and alpha, Text typing, Slider value). Image and Text use the Graphic ones.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions46
    {
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Tweener.To(target, () => target.anchoredPosition, v => target.anchoredPosition = snapping ? Tweener.Snap(v) : v,
                endValue, duration, Tweener.Lerp);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return Tweener.To(target, () => target.anchoredPosition.x, v => target.anchoredPosition = new Vector2(v, target.anchoredPosition.y),
                endValue, duration, Tweener.Lerp);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return Tweener.To(target, () => target.anchoredPosition.y,
                v => target.anchoredPosition = new Vector2(target.anchoredPosition.x, snapping ? Tweener.Snap(v) : v), endValue, duration, Tweener.Lerp);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return Tweener.To(target, () => target.color, v => target.color = v, endValue, duration, Tweener.Lerp);
        }

        // Only alpha moves; the colour keeps whatever else sets it meanwhile.
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Tweener.To(target, () => target.color.a, v =>
            {
                Color c = target.color;
                c.a = v;
                target.color = c;
            }, endValue, duration, Tweener.Lerp);
        }

        // Numerals is the only scramble mode the game uses.
        public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled, ScrambleMode scrambleMode)
        {
            return SpecialTweens.Text(target, endValue, duration, richTextEnabled);
        }

        public static Tweener DOValue(this Slider target, float endValue, float duration)
        {
            return Tweener.To(target, () => target.value, v => target.value = v, endValue, duration, Tweener.Lerp);
        }
    }
}
