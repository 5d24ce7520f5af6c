/*
 * Alpha animation helpers for UI Images, via DOTween color tweens that keep RGB or via a coroutine
 * run on a caller-supplied MonoBehaviour, plus a RectTransform size scaler.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public static class ImageTweenExtensions
{
  public static void TweenImageAlpha(this Image image, float fromAlpha, float toAlpha, float duration, Ease ease, TweenCallback onComplete = null)
  {
    // Sets alpha to fromAlpha first so the tween always starts there, whatever the current alpha.
    var color = image.color;
    color.a = fromAlpha;
    image.color = color;
    color.a = toAlpha;
    image
    .DOColor(color, duration)
    .SetEase(ease)
    .OnComplete(onComplete);
  }

  public static void ScaleImageSize(this Image image, float widthScale, float heightScale)
  {
    var rectTransform = image.GetComponent<RectTransform>();
    var sizeDelta = rectTransform.sizeDelta;
    sizeDelta.x *= widthScale;
    sizeDelta.y *= heightScale;
    rectTransform.sizeDelta = sizeDelta;
  }

  public static void TweenAlphaByDistance(this Image image, float toAlpha, float duration, Ease ease, TweenCallback onComplete = null)
  {
    var color = image.color;
    image.color = color;
    // Scales the time by the alpha gap: going from 0.25 to 1 with a duration of 2 seconds takes
    // 1.5 seconds.
    duration *= Mathf.Clamp01(Mathf.Abs(color.a - toAlpha));
    color.a = toAlpha;
    // Stops earlier tweens on this image so they don't fight the new one.
    image.DOKill();
    image
    .DOColor(color, duration)
    .SetEase(ease)
    .OnComplete(onComplete);
  }

  private static IEnumerator AlphaFadeRoutine(Image image, float duration, Action<Image> onComplete)
  {
    var startTime = Time.time;
    while (Time.time <= startTime + duration)
    {
      var color = image.color;
      // Ramps alpha from 0 to 1 over the duration, ignoring the starting alpha.
      color.a = Mathf.Clamp01((Time.time - startTime) / duration);
      image.color = color;
      yield return new WaitForEndOfFrame();
    }
    onComplete?.Invoke(image);
  }

  public static void StartAlphaFade(this Image image, MonoBehaviour owner, float duration, Action<Image> onComplete = null)
  {
    owner.StartCoroutine(AlphaFadeRoutine(image, duration, onComplete));
  }
}
