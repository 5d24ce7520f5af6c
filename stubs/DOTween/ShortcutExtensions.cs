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

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Make(target, () => ToEuler(target.rotation), v => target.rotation = Quaternion.Euler(v), endValue, duration, Lerp, (start, end) =>
            {
                // Both axis-add modes add the end angles to the start's Euler angles, and world
                // and local axes are treated alike. DOTween turns the object by that amount about
                // the world axes or about its own axes.
                if (mode == RotateMode.WorldAxisAdd || mode == RotateMode.LocalAxisAdd) return start + end;
                if (mode == RotateMode.Fast) return start + new Vector3(Shortest(end.x - start.x), Shortest(end.y - start.y), Shortest(end.z - start.z));
                return end;
            });
        }

        static float Shortest(float delta)
        {
            delta %= 360f;
            if (delta > 180f) delta -= 360f; else if (delta < -180f) delta += 360f;
            return delta;
        }

        // Euler angles in 0..360 of a rotation made as Quaternion.Euler makes it (z, then x, then y).
        static Vector3 ToEuler(Quaternion q)
        {
            double sinX = Math.Clamp(2.0 * (q.w * q.x - q.y * q.z), -1.0, 1.0);
            double x = Math.Asin(sinX);
            double y = Math.Atan2(2.0 * (q.w * q.y + q.x * q.z), 1.0 - 2.0 * (q.x * q.x + q.y * q.y));
            double z = Math.Atan2(2.0 * (q.w * q.z + q.x * q.y), 1.0 - 2.0 * (q.x * q.x + q.z * q.z));
            return new Vector3(Degrees(x), Degrees(y), Degrees(z));
        }

        static float Degrees(double radians)
        {
            double d = radians * 180.0 / Math.PI % 360.0;
            return (float)(d < 0 ? d + 360.0 : d);
        }

        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }
        public static int DOComplete(this Component target) { return TweenManager.ForTarget(target, t => t.Complete()); }
        public static int DOPause(this Component target) { return TweenManager.ForTarget(target, t => { bool was = t.playing; t.playing = false; return was; }); }
        public static int DOPlay(this Component target) { return TweenManager.ForTarget(target, t => { bool was = t.playing; t.playing = true; return !was; }); }
    }
}
