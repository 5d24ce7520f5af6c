// TapToContinueManager.cs
using System;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;

public class TapToContinueManager : MonoBehaviour
{
    public const float fadeInTime = 0.75f;
    public const float fadeOutTime = 0.35f;

    private CanvasGroup canvasGroup;

    void Start()
    {
        if (null != canvasGroup)
        {
            canvasGroup.DOFade(1f, fadeInTime);
        }
    }

    void Awake()
    {
        canvasGroup = base.gameObject.GetComponent<CanvasGroup>();

        if (null != canvasGroup)
        {
            // Hidden in Awake, which runs before Start, so the group starts invisible and Start
            // fades alpha to 1 over fadeInTime.
            canvasGroup.alpha = 0f;
        }
    }

    void OnDestroy()
    {
        if (null != canvasGroup)
        {
            // True completes running tweens before killing them, so none keep running after
            // destruction.
            canvasGroup.DOKill(true);
        }
    }

    public void FadeOut()
    {
        if (null != canvasGroup)
        {
            // Stops any fade-in where it is, without jumping to full alpha, so the fade-out starts
            // from the current alpha.
            canvasGroup.DOKill(false);
            canvasGroup.DOFade(0f, fadeOutTime);
        }
    }
}
