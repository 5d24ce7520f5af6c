// Stand-in of Unity's UI: UnityEngine.Events, the UnityAction delegates and UnityEvent, which call their listeners in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> calls = new List<Delegate>();

        internal Object owner;

        protected void AddCall(Delegate call) { calls.Add(call); }

        // As in Unity, every registration of the same method on the same target goes.
        protected void RemoveCall(Delegate call) { calls.RemoveAll(c => Equals(c, call)); }

        public void RemoveAllListeners() { calls.Clear(); }

        // Listeners added while the event runs wait for the next Invoke; a listener whose target
        // object was destroyed is skipped.
        protected IEnumerable<T> Listeners<T>() where T : Delegate
        {
            foreach (Delegate d in calls.ToArray())
            {
                if (d == null) continue;
                if (d.Target is Object o && o == null) continue;
                yield return (T)d;
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }
        public void Invoke() { foreach (UnityAction a in Listeners<UnityAction>()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Listeners<UnityAction<T0>>()) a(arg0); }
    }
}
