// Stand-in of DOTween: the shortcut tweens on UI objects (RectTransform, CanvasGroup, Graphic, ScrollRect).
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions46
    {
        static Vector2 Lerp(Vector2 a, Vector2 b, float t) { return a + (b - a) * t; }
        static Color Lerp(Color a, Color b, float t) { return a + (b - a) * t; }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return ShortcutExtensions.Make(target, () => target.anchoredPosition, v => target.anchoredPosition = snapping ? new Vector2(ShortcutExtensions.Snap(v.x, true), ShortcutExtensions.Snap(v.y, true)) : v, endValue, duration, Lerp);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return ShortcutExtensions.Make(target, () => target.anchoredPosition.x, v => { Vector2 p = target.anchoredPosition; p.x = ShortcutExtensions.Snap(v, snapping); target.anchoredPosition = p; }, endValue, duration, ShortcutExtensions.Lerp);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return ShortcutExtensions.Make(target, () => target.alpha, v => target.alpha = v, endValue, duration, ShortcutExtensions.Lerp);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return ShortcutExtensions.Make(target, () => target.color.a, v => { Color c = target.color; c.a = v; target.color = c; }, endValue, duration, ShortcutExtensions.Lerp);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return ShortcutExtensions.Make(target, () => target.color, v => target.color = v, endValue, duration, Lerp);
        }

        public static Tweener DOVerticalNormalizedPos(this ScrollRect target, float endValue, float duration, bool snapping = false)
        {
            return ShortcutExtensions.Make(target, () => target.verticalNormalizedPosition, v => target.verticalNormalizedPosition = ShortcutExtensions.Snap(v, snapping), endValue, duration, ShortcutExtensions.Lerp);
        }
    }
}
