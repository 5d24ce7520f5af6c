// Stand-in of DOTween: the hidden component, on a DontDestroyOnLoad object made on first use, whose Update steps
// every tween by the frame's scaled time.
using UnityEngine;

namespace DG.Tweening
{
    internal class DOTweenComponent : MonoBehaviour
    {
        static DOTweenComponent instance;

        internal static void Ensure()
        {
            if (instance != null) return;
            GameObject go = new GameObject("[DOTween]");
            Object.DontDestroyOnLoad(go);
            instance = go.AddComponent<DOTweenComponent>();
        }

        void Update() { TweenManager.Update(Time.deltaTime); }
    }
}
