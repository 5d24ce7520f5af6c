// Stand-in of DOTween: the chained settings of a tween (ease, loops, delay, callbacks) and its controls
// (Kill, IsComplete, ElapsedPercentage).
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (t != null && t.active) t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null && t.active && !t.started) { t.loops = loops == 0 ? 1 : loops < 0 ? -1 : loops; t.loopType = loopType; }
            return t;
        }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (t != null && t.active && !t.started) t.delay = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onKill = action; return t; }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active) return;
            if (complete && t.Complete()) return;
            t.Kill();
        }

        public static bool IsComplete(this Tween t) { return t != null && t.active && t.isComplete; }

        public static float ElapsedPercentage(this Tween t, bool includeLoops = true)
        {
            if (t == null || !t.active || t.duration <= 0) return 0;
            if (!includeLoops) return t.position / t.duration;
            if (t.loops < 0) return 0;
            return (t.completedLoops * t.duration + t.position) / (t.loops * t.duration);
        }
    }
}
