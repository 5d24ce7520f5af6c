/*
 * Shows a floating stat-change label that pops in, rises, waits, then drifts up and fades out,
 * driven by DOTween on a CanvasGroup and RectTransform. Awake hides the label and restyles the
 * particle effect on its first grandchild. Initialize must then be called to set the text and
 * start the timed routine. That routine plays the exit itself unless a disappear method already
 * ran. Both disappear methods set a shared flag, and OnDestroy kills the tweens.
 */
using UnityEngine;
using TMPro;
using System.Collections;
using DG.Tweening;

public class StatPointManager : MonoBehaviour
{
    public const float fadeInTime = 0.4f;
    public const float fadeOutTime = 0.5f;
    public const float fadeIdleTime = 2.5f;
    public const float translationAmountY = 20.0f;

    public TextMeshProUGUI text;
    CanvasGroup cg;
    RectTransform rt;

    /// <summary>
    /// Either disappear method sets this, so the timed routine skips its own exit if one was
    /// already triggered.
    /// </summary>
    bool isDisappearing = false;

    private void Awake()
    {
        cg = gameObject.GetComponent<CanvasGroup>();
        rt = gameObject.GetComponent<RectTransform>();
        // Without a CanvasGroup the label is never hidden or faded and only moves and scales.
        if (null != cg) cg.alpha = 0f;

        try
        {
            // Only the first child's first child is checked; its particles become half-transparent
            // white and colour over lifetime is switched off so they keep that colour.
            if (gameObject.transform.childCount > 0)
            {
                GameObject holder = gameObject.transform.GetChild(0).gameObject;
                if (null != holder && holder.transform.childCount > 0)
                {
                    GameObject effect = holder.transform.GetChild(0).gameObject;
                    if (null != effect)
                    {
                        ParticleSystem particles = effect.GetComponent<ParticleSystem>();
                        if (null != particles)
                        {
                            ParticleSystem.MainModule main = particles.main;
                            main.startColor = new Color(1f, 1f, 1f, 0.5f);
                            ParticleSystem.ColorOverLifetimeModule colorOverLifetime = particles.colorOverLifetime;
                            colorOverLifetime.enabled = false;
                        }
                    }
                }
            }
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }
    }

	public void Initialize(int parIndentifier, StatKind pType, int pPointsAmount)
    {
        // Zero counts as a gain and shows "+0", while negative amounts get their minus sign from
        // ToString. For example, 5 points of stat kind 2 in anthology 3 reads "+5 " followed by
        // the string under key "anthology3stat2short".
        if (pPointsAmount >= 0)
        {
            text.SetText("+" + pPointsAmount.ToString() + " " + AssetQueries.GetString("anthology" + parIndentifier.ToString() + "stat" + ((int)pType).ToString() + "short", "common", LanguageManager.SharedInstance.GetSelectedLanguage()));
        }
        else
        {
            text.SetText(pPointsAmount.ToString() + " " + AssetQueries.GetString("anthology" + parIndentifier.ToString() + "stat" + ((int)pType).ToString() + "short", "common", LanguageManager.SharedInstance.GetSelectedLanguage()));
        }

		StartCoroutine (AutoDisappearRoutine ());
	}

	IEnumerator AutoDisappearRoutine ()
	{
		FadeIn ();
		// Waits 0.4 + 2.5 = 2.9 seconds: the fade-in finishes, then the label idles.
		yield return new WaitForSeconds (fadeInTime + fadeIdleTime);
        if (!isDisappearing) DisappearAnimation();
	}

    private void FadeIn()
    {
        if (null != cg) cg.DOFade(1f, fadeInTime);
        // Rises 20 units here and another 20 on the normal exit, 40 in all.
        rt.DOAnchorPos(rt.anchoredPosition + new Vector2(0f, translationAmountY), fadeInTime).SetEase(Ease.OutQuad);
        // Snaps to 1.2 so the next tween eases it back to 1.
        LayoutHelper.SetLocalScaleTo(rt, 1.2f, 1.2f, 1.2f);
        rt.DOScale(1f, fadeInTime).SetEase(Ease.OutQuad);
    }

    public void DisappearAnimation()
    {
        isDisappearing = true;

        if (null != cg) cg.DOFade(0f, fadeOutTime);
        rt.DOAnchorPos(rt.anchoredPosition + new Vector2(0f, translationAmountY), fadeOutTime).SetEase(Ease.InQuad);
        rt.DOScale(0.8f, fadeOutTime).SetEase(Ease.InQuad);
    }

    public void DisappearAnimationLong()
    {
        isDisappearing = true;

        if (null != cg) cg.DOFade(0f, 1f);
        // Slower exit: one second, 60 units, linear easing.
        rt.DOAnchorPos(rt.anchoredPosition + new Vector2(0f, 60f), 1f).SetEase(Ease.Linear);
        rt.DOScale(0.7f, 1f).SetEase(Ease.Linear);
    }
    
    public bool IsDisappearing()
    {
        return isDisappearing;
    }

    public static float GetAnimationLength()
    {
        // Fixed value, while the timing constants sum to 0.4 + 2.5 + 0.5 = 3.4.
        return 3.5f;
    }

    void OnDestroy()
    {
        // Passing true completes the fade before killing it, while the RectTransform tweens are
        // killed where they stand.
        if (null != cg) cg.DOKill(true);
        rt.DOKill();
    }
}
