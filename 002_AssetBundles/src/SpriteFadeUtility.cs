using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
public static class SpriteFadeUtility
{
    /// <summary>
    /// Lowers alpha from 1 toward 0 over duration seconds, then calls back once.
    /// </summary>
    private static IEnumerator FadeCoroutine(SpriteRenderer renderer, float duration, System.Action<SpriteRenderer> callback)
    {
        float startTime = Time.time;

        while (Time.time <= startTime + duration)
        {
            Color color = renderer.color;
            // Remaining share of duration: a 2 s duration with 0.5 s elapsed gives 0.75.
            color.a = 1f - Mathf.Clamp01((Time.time - startTime) / duration);
            renderer.color = color;

            // wait until end of frame to start next check
            yield return new WaitForEndOfFrame();
        }

        if (callback != null)
        {
            callback(renderer);
        }
    }
    public static void FadeOut(this SpriteRenderer renderer, MonoBehaviour owner, float duration, System.Action<SpriteRenderer> callback = null)
    {
        // Runs on owner, so disabling owner stops the fade and the callback.
        owner.StartCoroutine(FadeCoroutine(renderer, duration, callback));
    }
}
