// Stand-in helper of the outside services: runs their answers on the engine's main thread, on the next frame, from a hidden component (a new engine world drops the answers left from the old one).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine
{
    internal sealed class StandInMainThread : MonoBehaviour
    {
        static readonly Queue<Action> pending = new Queue<Action>();
        static StandInMainThread pump;

        internal static void Post(Action action)
        {
            if (!pump)
            {
                pending.Clear();
                var go = new GameObject("ServiceStandIns");
                DontDestroyOnLoad(go);
                pump = go.AddComponent<StandInMainThread>();
            }
            pending.Enqueue(action);
        }

        void Update()
        {
            for (int n = pending.Count; n > 0; n--)
            {
                Action action = pending.Dequeue();
                try { action(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
