// Stand-in of the Unity engine: Behaviour and MonoBehaviour, the components with a life cycle.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set { if (isEnabled == value) return; isEnabled = value; if (gameObject != null && !destroyed) Refresh(); }
        }
        public bool isActiveAndEnabled => isEnabled && gameObject != null && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, running;

        internal override void Refresh()
        {
            bool active = !destroyed && gameObject.activeInHierarchy;
            if (active && !awoken)
            {
                awoken = true;
                Engine.Call(this, "Awake");
                active = !destroyed && gameObject.activeInHierarchy;
            }
            if (!active) Engine.StopCoroutines(this, null);
            bool run = active && enabled;
            if (run == running) return;
            running = run;
            Engine.Call(this, run ? "OnEnable" : "OnDisable");
        }

        internal override void DestroyComponent()
        {
            if (destroyed) return;
            if (running) { running = false; Engine.Call(this, "OnDisable"); }
            Engine.StopCoroutines(this, null);
            Engine.CancelInvokes(this);
            if (awoken) Engine.Call(this, "OnDestroy");
            destroyed = true;
            Engine.Unregister(this);
        }

        public Coroutine StartCoroutine(IEnumerator routine) => Begin(routine, null);

        public Coroutine StartCoroutine(string methodName)
        {
            var method = Engine.FindMethod(GetType(), methodName, 0);
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Begin((IEnumerator)method.Invoke(this, null), methodName);
        }

        Coroutine Begin(IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (gameObject == null || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null) Engine.StopCoroutines(this, c => c == routine); }
        public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, c => c.methodName == methodName);

        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time);
    }
}
