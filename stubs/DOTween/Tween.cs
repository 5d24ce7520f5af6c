// Stand-in of DOTween: Tween and Tweener, a small working tween engine (delay, ease, loops, callbacks) stepped
// each frame by TweenManager.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, elapsedDelay, position;
        internal int loops = 1, completedLoops;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal bool active = true, playing = true, started, isComplete;
        internal TweenCallback onComplete, onKill;

        internal abstract void Startup();
        internal abstract void Apply(float easedTime);
        internal abstract void NextIncrement();

        internal void Step(float dt)
        {
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay) return;
                dt = elapsedDelay - delay;
            }
            if (!Begin()) return;
            position += dt;
            while (position >= duration)
            {
                if (loops >= 0 && completedLoops + 1 >= loops) { Finish(); return; }
                completedLoops++;
                if (loopType == LoopType.Incremental) NextIncrement();
                if (duration <= 0) { position = 0; break; }
                position -= duration;
            }
            Render(completedLoops, position);
        }

        bool Begin()
        {
            if (!started)
            {
                started = true;
                Startup();
            }
            if (TargetDestroyed()) { Kill(); return false; }
            return true;
        }

        bool TargetDestroyed() { return target is UnityEngine.Object o && o == null; }

        void Render(int loop, float pos)
        {
            if (loopType == LoopType.Yoyo && loop % 2 == 1) pos = duration - pos;
            Apply(duration <= 0 ? (loopType == LoopType.Yoyo && loop % 2 == 1 ? 0 : 1) : Easing.Evaluate(ease, pos / duration));
        }

        void Finish()
        {
            completedLoops = loops;
            position = duration;
            Render(loops - 1, duration);
            isComplete = true;
            playing = false;
            Call(onComplete);
            Kill();
        }

        internal bool Complete()
        {
            if (!active || isComplete || loops < 0) return false;
            if (!Begin()) return false;
            Finish();
            return true;
        }

        internal void Kill()
        {
            if (!active) return;
            active = false;
            playing = false;
            TweenManager.Remove(this);
            Call(onKill);
        }

        static void Call(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { UnityEngine.Debug.LogWarning("DOTween: an error inside a tween callback was taken care of: " + e); }
        }
    }

    public abstract class Tweener : Tween { }

    internal sealed class ValueTweener<T> : Tweener
    {
        readonly Func<T> getter;
        readonly Action<T> setter;
        readonly Func<T, T, float, T> lerp;
        readonly Func<T, T, T> endFromStart;
        T start, end;

        public ValueTweener(Func<T> getter, Action<T> setter, T end, float duration, Func<T, T, float, T> lerp, Func<T, T, T> endFromStart = null)
        {
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.duration = duration;
            this.lerp = lerp;
            this.endFromStart = endFromStart;
            TweenManager.Add(this);
        }

        internal override void Startup()
        {
            start = getter();
            if (endFromStart != null) end = endFromStart(start, end);
        }

        internal override void Apply(float easedTime) { setter(lerp(start, end, easedTime)); }

        internal override void NextIncrement()
        {
            T previous = start;
            start = end;
            end = lerp(previous, end, 2);
        }
    }

    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween t)
        {
            DOTweenComponent.Ensure();
            tweens.Add(t);
        }

        internal static void Remove(Tween t) { tweens.Remove(t); }

        internal static void Update(float dt)
        {
            foreach (Tween t in tweens.ToArray())
                if (t.active && t.playing) t.Step(dt);
        }

        internal static int ForTarget(object target, Func<Tween, bool> action)
        {
            int count = 0;
            foreach (Tween t in tweens.ToArray())
                if (t.active && ReferenceEquals(t.target, target) && action(t)) count++;
            return count;
        }
    }
}
