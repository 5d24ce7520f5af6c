// Stand-in of DOTween: the easing curves (the Robert Penner equations; Flash eases flash back and forth).
using System;

namespace DG.Tweening
{
    internal static class Easing
    {
        /// <summary>
        /// The overshoot of the Back eases is fixed at DOTween's default of 1.70158, and there is
        /// no way to set it.
        /// </summary>
        const float Back = 1.70158f;

        public static float Evaluate(Ease ease, float t)
        {
            const float halfPi = (float)(Math.PI / 2);
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - (float)Math.Cos(t * halfPi);
                case Ease.OutSine: return (float)Math.Sin(t * halfPi);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1);
                case Ease.InQuad: return In(t, 2);
                case Ease.InOutQuad: return InOut(t, 2);
                case Ease.InCubic: return In(t, 3);
                case Ease.OutCubic: return Out(t, 3);
                case Ease.InOutCubic: return InOut(t, 3);
                case Ease.InQuart: return In(t, 4);
                case Ease.OutQuart: return Out(t, 4);
                case Ease.InOutQuart: return InOut(t, 4);
                case Ease.InQuint: return In(t, 5);
                case Ease.OutQuint: return Out(t, 5);
                case Ease.InOutQuint: return InOut(t, 5);
                case Ease.InExpo: return t == 0 ? 0 : (float)Math.Pow(2, 10 * (t - 1));
                case Ease.OutExpo: return t == 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
                case Ease.InOutExpo:
                    if (t == 0 || t == 1) return t;
                    return t < 0.5f ? 0.5f * (float)Math.Pow(2, 20 * t - 10) : 1 - 0.5f * (float)Math.Pow(2, -20 * t + 10);
                case Ease.InCirc: return 1 - (float)Math.Sqrt(1 - t * t);
                case Ease.OutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.InOutCirc:
                    return t < 0.5f ? 0.5f * (1 - (float)Math.Sqrt(1 - 4 * t * t)) : 0.5f * ((float)Math.Sqrt(1 - (2 * t - 2) * (2 * t - 2)) + 1);
                case Ease.InElastic: return 1 - Elastic(1 - t);
                case Ease.OutElastic: return Elastic(t);
                case Ease.InOutElastic: return t < 0.5f ? 0.5f * (1 - Elastic(1 - 2 * t)) : 0.5f * (1 + Elastic(2 * t - 1));
                case Ease.InBack: return t * t * ((Back + 1) * t - Back);
                case Ease.OutBack: t -= 1; return t * t * ((Back + 1) * t + Back) + 1;
                case Ease.InOutBack:
                    const float s = Back * 1.525f;
                    return t < 0.5f ? 0.5f * (4 * t * t * ((s + 1) * 2 * t - s)) : 0.5f * ((2 * t - 2) * (2 * t - 2) * ((s + 1) * (2 * t - 2) + s) + 2);
                case Ease.InBounce: return 1 - Bounce(1 - t);
                case Ease.OutBounce: return Bounce(t);
                case Ease.InOutBounce: return t < 0.5f ? 0.5f * (1 - Bounce(1 - 2 * t)) : 0.5f * (1 + Bounce(2 * t - 1));
                // All four flash eases follow the same linear curve, one flash out and back.
                // DOTween instead takes the number of flashes from the overshoot and the ease
                // power from the period.
                case Ease.Flash: case Ease.InFlash: case Ease.OutFlash: case Ease.InOutFlash: return Flash(t);
                case Ease.INTERNAL_Zero: return 1;
                // Unset, OutQuad and INTERNAL_Custom all land here. DOTween runs the tween's own
                // custom curve for INTERNAL_Custom, but here it always gives OutQuad.
                default: return Out(t, 2);
            }
        }

        static float In(float t, int p) { return (float)Math.Pow(t, p); }
        static float Out(float t, int p) { return 1 - (float)Math.Pow(1 - t, p); }
        static float InOut(float t, int p) { return t < 0.5f ? 0.5f * (float)Math.Pow(2 * t, p) : 1 - 0.5f * (float)Math.Pow(2 - 2 * t, p); }

        static float Elastic(float t)
        {
            if (t == 0 || t == 1) return t;
            const float period = 0.3f;
            return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - period / 4) * (2 * Math.PI) / period)) + 1;
        }

        static float Bounce(float t)
        {
            if (t < 1 / 2.75f) return 7.5625f * t * t;
            if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }

        // Two linear half-flashes: to the end value at mid time and back to the start.
        static float Flash(float t)
        {
            float phase = Math.Min(t * 2, 1.999999f);
            float step = (float)Math.Floor(phase);
            float frac = t >= 1 ? 1 : phase - step;
            return step == 0 ? frac : 1 - frac;
        }
    }
}
