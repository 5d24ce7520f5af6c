// Stand-in of the Unity engine: the frame loop that the host and the tests drive (exists only in this stand-in).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameStep = 1f / 30f;
        public static bool QuitRequested { get; private set; }

        // Set by the host: builds a scene (one object per list of component type names) as the host's own scenes are
        // built. The scenes that a loaded asset bundle carries are built with it.
        public static Func<string[][], GameObject[]> BuildScene;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<Object> destroys = new List<Object>();
        static readonly System.Collections.Concurrent.ConcurrentQueue<Action> posted = new System.Collections.Concurrent.ConcurrentQueue<Action>();
        static int mainThread = Environment.CurrentManagedThreadId;
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        // Work finished on another thread (a web request) is taken up on the frame loop's thread, as in Unity.
        internal static bool OnMainThread => Environment.CurrentManagedThreadId == mainThread;
        internal static void Post(Action action) => posted.Enqueue(action);

        internal static void Register(GameObject go) => objects.Add(go);
        internal static void Unregister(GameObject go) => objects.Remove(go);
        internal static void Register(MonoBehaviour mb) => behaviours.Add(mb);
        internal static void Unregister(MonoBehaviour mb) => behaviours.Remove(mb);
        internal static IEnumerable<GameObject> LiveObjects() => objects.Where(g => !g.destroyed).ToArray();

        public static void RunFrame()
        {
            if (QuitRequested) return;
            mainThread = Environment.CurrentManagedThreadId;
            Time.Advance(FrameStep);
            Input.NextFrame();
            while (posted.TryDequeue(out Action action)) action();
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.running && !mb.started && !mb.destroyed) { mb.started = true; Call(mb, "Start"); }
            // FixedUpdate is never called, and each frame advances time by the fixed FrameStep.
            // Unity calls FixedUpdate on its physics step, and its frame time varies.
            Each("Update");
            RunInvokes();
            RunCoroutines(false);
            Each("LateUpdate");
            RunCoroutines(true);
            // Queued destroys run after the end-of-frame coroutines. In Unity, destruction is
            // delayed until after the current Update loop but is always done before rendering, so
            // before WaitForEndOfFrame resumes.
            Object[] due = destroys.ToArray();
            destroys.Clear();
            foreach (Object d in due) if (d) d.DestroyNow();
            SceneManager.ProcessLoads();
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n && !QuitRequested; i++) RunFrame();
        }

        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                if (QuitRequested) return false;
                RunFrame();
            }
            return condition();
        }

        public static void RegisterScene(string name, Action builder) => SceneManager.builders[name] = builder;

        // The objects of a loaded scene, built inactive, are all active before the first Awake; then each wakes in
        // turn, as when Unity loads a scene file.
        public static void ActivateScene(GameObject[] roots)
        {
            foreach (GameObject go in roots) go.active = true;
            foreach (GameObject go in roots) if (!go.destroyed && go.activeSelf) go.RefreshTree();
        }

        public static void SendApplicationPause(bool paused) => Broadcast("OnApplicationPause", paused);

        internal static void Quit()
        {
            if (QuitRequested) return;
            Broadcast("OnApplicationQuit", null);
            QuitRequested = true;
        }

        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) if (!go.destroyed && go.transform.parent == null) go.DestroyNow();
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            posted.Clear();
            mainThread = Environment.CurrentManagedThreadId;
            SceneManager.Reset();
            PlayerPrefs.ClearCache();
            Time.Reset();
            Input.Reset();
            Application.focused = true;
            QuitRequested = false;
        }

        static void Each(string callback)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.running && mb.started && !mb.destroyed) Call(mb, callback);
        }

        static void Broadcast(string callback, object arg)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, callback, arg);
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            if (methods.TryGetValue((type, name, parameters), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters && !m.IsGenericMethodDefinition);
            return methods[(type, name, parameters)] = found;
        }

        internal static void Call(Object mb, string name, object arg = null)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, 0);
            object[] args = null;
            if (arg != null) { MethodInfo m1 = FindMethod(mb.GetType(), name, 1); if (m1 != null) { m = m1; args = new[] { arg }; } }
            if (m == null) return;
            try
            {
                object result = m.Invoke(mb, args);
                if (result is IEnumerator routine && mb is MonoBehaviour owner && owner.gameObject.activeInHierarchy) StartCoroutine(owner, routine, name);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var c = new Coroutine { owner = owner, methodName = methodName };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.owner == (object)owner && (match == null || match(c))) Finish(c);
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
        }

        static void Step(Coroutine c)
        {
            for (int guard = 0; !c.done; guard++)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(c); return; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                object y = top.Current;
                c.waitFrame = Time.frameCount;
                c.waitOn = null;
                c.wait = Coroutine.Wait.Frame;
                if (y is IEnumerator nested && guard < 10000) { c.stack.Push(nested); continue; }
                if (y is WaitForSeconds s) { c.wait = Coroutine.Wait.Seconds; c.resumeAt = Time.time + s.seconds; }
                else if (y is WaitForEndOfFrame) c.wait = Coroutine.Wait.EndOfFrame;
                else if (y is Coroutine other) { if (other.done) continue; c.wait = Coroutine.Wait.Other; c.waitOn = other; }
                else if (y is AsyncOperation op) { c.wait = Coroutine.Wait.Other; c.waitOn = op; }
                return;
            }
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            if (endOfFrame) return c.wait == Coroutine.Wait.EndOfFrame;
            switch (c.wait)
            {
                case Coroutine.Wait.Frame: return Time.frameCount > c.waitFrame;
                case Coroutine.Wait.Seconds: return Time.frameCount > c.waitFrame && Time.time >= c.resumeAt;
                case Coroutine.Wait.Other: return c.waitOn is Coroutine other ? other.done : ((AsyncOperation)c.waitOn).isDone;
                default: return false;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (!c.owner) { Finish(c); continue; }
                if (Ready(c, endOfFrame)) Step(c);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time) => invokes.Add((owner, method, Time.time + time));

        internal static void CancelInvokes(MonoBehaviour owner) => invokes.RemoveAll(i => i.owner == (object)owner);

        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (i.at > Time.time || !invokes.Contains(i)) continue;
                invokes.Remove(i);
                if (!i.owner) continue;
                if (FindMethod(i.owner.GetType(), i.method, 0) == null)
                    Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                else Call(i.owner, i.method);
            }
        }

        internal static void QueueDestroy(Object target)
        {
            if (target.destroyQueued) return;
            target.destroyQueued = true;
            destroys.Add(target);
        }
    }
}
