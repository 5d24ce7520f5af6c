// Stand-in of DOTween: the shortcut tweens on engine objects (Transform) and the tween controls by
// target on components (DOKill, DOComplete, DOPause, DOPlay).
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        internal static Tweener Make<T>(object target, Func<T> getter, Action<T> setter, T end, float duration, Func<T, T, float, T> lerp, Func<T, T, T> endFromStart = null)
        {
            return new ValueTweener<T>(getter, setter, end, duration, lerp, endFromStart) { target = target };
        }

        internal static float Lerp(float a, float b, float t) { return a + (b - a) * t; }
        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }
        internal static float Snap(float v, bool snapping) { return snapping ? (float)Math.Round(v) : v; }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, () => target.localScale, v => target.localScale = v, endValue, duration, Lerp);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Make(target, () => target.localPosition.y, v => { Vector3 p = target.localPosition; p.y = Snap(v, snapping); target.localPosition = p; }, endValue, duration, Lerp);
        }

        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }
        public static int DOComplete(this Component target) { return TweenManager.ForTarget(target, t => t.Complete()); }
        public static int DOPause(this Component target) { return TweenManager.ForTarget(target, t => { bool was = t.playing; t.playing = false; return was; }); }
        public static int DOPlay(this Component target) { return TweenManager.ForTarget(target, t => { bool was = t.playing; t.playing = true; return !was; }); }
    }
}
