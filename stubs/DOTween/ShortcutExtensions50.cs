// Stand-in of DOTween: the shortcut tweens on AudioMixer (DOSetFloat) and DOKill by mixer.
using UnityEngine.Audio;

namespace DG.Tweening
{
    public static class ShortcutExtensions50
    {
        public static Tweener DOSetFloat(this AudioMixer target, string floatName, float endValue, float duration)
        {
            return ShortcutExtensions.Make(target, () => { target.GetFloat(floatName, out float v); return v; }, v => target.SetFloat(floatName, v), endValue, duration, ShortcutExtensions.Lerp);
        }

        public static int DOKill(this AudioMixer target, bool complete = false) { return DOTween.Kill(target, complete); }
    }
}
