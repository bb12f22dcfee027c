// Stand-in for DOTween (DG.Tweening): the ease curves (Robert Penner's formulas as DOTween evaluates them) over a
// normalized time 0..1; 0 and 1 map exactly to 0 and 1 so a tween lands exactly on its start or end value.
using System;

namespace DG.Tweening
{
    internal static class EaseManager
    {
        private const double HalfPi = Math.PI / 2, TwoPi = Math.PI * 2;

        internal static float Evaluate(Ease ease, float x, float overshoot)
        {
            if (x <= 0f) return 0f;
            if (x >= 1f) return 1f;
            switch (ease)
            {
                case Ease.Linear: return x;
                case Ease.InSine: return 1f - (float)Math.Cos(x * HalfPi);
                case Ease.InQuad: return x * x;
                case Ease.InOutQuad: return x < 0.5f ? 2f * x * x : -2f * x * x + 4f * x - 1f;
                case Ease.OutCubic: x -= 1f; return x * x * x + 1f;
                case Ease.OutExpo: return 1f - (float)Math.Pow(2, -10 * x);
                case Ease.OutElastic:
                {
                    const float period = 0.3f;
                    float amplitude = overshoot < 1f ? 1f : overshoot;
                    double s = overshoot < 1f ? period / 4 : period / TwoPi * Math.Asin(1 / amplitude);
                    return (float)(amplitude * Math.Pow(2, -10 * x) * Math.Sin((x - s) * TwoPi / period) + 1);
                }
                case Ease.InBack: return x * x * ((overshoot + 1f) * x - overshoot);
                case Ease.OutBack: x -= 1f; return x * x * ((overshoot + 1f) * x + overshoot) + 1f;
                case Ease.InBounce: return 1f - OutBounce(1f - x);
                case Ease.OutBounce: return OutBounce(x);
                // Eases not handled above, such as OutSine or InOutCubic, fall back to OutQuad in
                // this stub, whereas DOTween evaluates each of its eases by its own curve.
                default: return -x * (x - 2f); // OutQuad
            }
        }

        private static float OutBounce(float x)
        {
            if (x < 1f / 2.75f) return 7.5625f * x * x;
            if (x < 2f / 2.75f) { x -= 1.5f / 2.75f; return 7.5625f * x * x + 0.75f; }
            if (x < 2.5f / 2.75f) { x -= 2.25f / 2.75f; return 7.5625f * x * x + 0.9375f; }
            x -= 2.625f / 2.75f;
            return 7.5625f * x * x + 0.984375f;
        }
    }
}
