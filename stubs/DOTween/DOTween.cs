// Stand-in of DOTween: the DOTween class (Init, Kill by target, To) and the getter/setter delegates of DG.Tweening.Core.
using DG.Tweening.Core;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public static class DOTween
    {
        /// <summary>
        /// This stub ignores all three arguments and only ensures the update component exists,
        /// unlike DOTween, which applies these settings.
        /// </summary>
        public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour)
        {
            DOTweenComponent.Ensure();
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            return TweenManager.ForTarget(targetOrId, t => { t.Kill(complete); return true; });
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new ValueTweener<float>(() => getter(), v => setter(v), endValue, duration, (a, b, t) => a + (b - a) * t);
        }
    }
}
