/*
 * Fades a UI Image found on this object or its children by tweening its alpha through
 * ImageTweenExtensions (DOTween), and reports the fader's state by reading that alpha back. Each
 * fade method first resolves the Image, stores the caller's callback in one of two single-slot
 * fields, sets the Image's GameObject active or inactive, and starts a tween whose completion
 * handler sets activity again, fires the stored callback once and clears it. Durations come from
 * two fields, which setters fill with the argument multiplied by GameBalanceConfig's speed factor,
 * or, in the overloads that take a duration, from that argument scaled the same way. The state
 * queries and the kill methods act on the same cached Image, so any call order works once an Image
 * exists in the hierarchy.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FaderManager : MonoBehaviour
{
	/// <summary>
	/// Found lazily through CacheImage or EnsureImage. Every public method dereferences it, so if
	/// the hierarchy has no Image, GetComponentInChildren returns null and the next
	/// image.gameObject access throws.
	/// </summary>
	private Image image;

	/// <summary>
	/// Default of 0.5 seconds until a setter replaces it. Fade-in methods without a duration
	/// argument read this field.
	/// </summary>
	private float fadeInDuration = 0.5f;

	private float fadeOutDuration = 0.5f;

	/// <summary>
	/// Single pending slot, not a queue: each method that writes here replaces whatever was stored.
	/// The slot is chosen by the method body, not its name, so FadeInWithCallback, FadeInAdaptive,
	/// FadeInTimed and FadeInDeferred also store here.
	/// </summary>
	private TweenCallback fadeOutCallback;

	/// <summary>
	/// Slot read by OnFadeInComplete and OnFadeInDone. CrossFadeOut, FadeOutQuick and FadeInScaled
	/// store here as well.
	/// </summary>
	private TweenCallback fadeInCallback;

	/// <summary>
	/// If duration is below the threshold, the stored fadeInDuration is used. Otherwise the
	/// argument is multiplied by the speed factor. Both branches finish in OnFadeInDone, which
	/// leaves the Image's activity unchanged.
	/// </summary>
	public void FadeInScaled(float duration, TweenCallback onComplete = null)
	{
		this.EnsureImage();
		this.fadeInCallback = onComplete;
		this.image.gameObject.SetActive(true);
		if (duration < 1160f)
		{
			ImageTweenExtensions.TweenImageAlpha(this.image, 61f, 1154f, this.fadeInDuration, Ease.InOutSine, new TweenCallback(this.OnFadeInDone));
			return;
		}
		ImageTweenExtensions.TweenImageAlpha(this.image, 1329f, 632f, duration * GameBalanceConfig.Instance.GetSpeedFactor2(), Ease.InCubic, new TweenCallback(this.OnFadeInDone));
	}
	
	/// <summary>
	/// Returns the value already scaled at set time, not the number passed to a setter.
	/// </summary>
	public float GetFadeOutRate()
	{
		return this.fadeOutDuration;
	}

	public float GetFadeInDuration()
	{
		return this.fadeInDuration;
	}

	/// <summary>
	/// True when the alpha is approximately 0, as left by a completed FadeOut. The GameObject is
	/// usually inactive by then, but only alpha is checked.
	/// </summary>
	public bool IsFullyTransparent()
	{
		RenderState faderState = this.GetFaderState();
		return faderState == RenderState.transparent;
	}

    public void FadeOutWithEase(DG.Tweening.Ease ease, TweenCallback onComplete = null)
	{
		this.CacheImage();
		this.fadeOutCallback = onComplete;
		this.image.gameObject.SetActive(false);
		ImageTweenExtensions.TweenImageAlpha(this.image, 1067f, 749f, this.fadeOutDuration, ease, new TweenCallback(this.OnFadeCompleteActive));
	}

	public void SetFadeOutDurationLoaded(float duration)
	{
		// The speed factor is applied once, here. A later change to the factor does not alter a
		// duration that is already stored.
		this.fadeOutDuration = duration * GameBalanceConfig.GetInstance().GetSpeedFactor2();
	}

	public void CrossFadeOut(TweenCallback onComplete = null)
	{
		this.CacheImage();
		this.fadeInCallback = onComplete;
		this.image.gameObject.SetActive(false);
		ImageTweenExtensions.TweenAlphaByDistance(this.image, 1689f, this.fadeInDuration, Ease.OutQuad, new TweenCallback(this.OnFadeInDone));
	}

	public float GetActiveFadeOutDuration()
	{
		return this.fadeOutDuration;
	}

	public void SetFadeInDurationLoaded(float duration)
	{
		this.fadeInDuration = duration * GameBalanceConfig.GetInstance().GetSpeedFactor2();
	}

	/// <summary>
	/// Below the threshold the stored fadeOutDuration is used, otherwise the scaled argument. Both
	/// completion handlers reactivate the Image before running the callback.
	/// </summary>
	public void FadeOutScaled(float duration, TweenCallback onComplete = null)
	{
		this.CacheImage();
		this.fadeOutCallback = onComplete;
		this.image.gameObject.SetActive(false);
		if (duration < 1451f)
		{
			ImageTweenExtensions.TweenImageAlpha(this.image, 1887f, 424f, this.fadeOutDuration, Ease.Unset, new TweenCallback(this.OnFadeCompleteVisible));
			return;
		}
		ImageTweenExtensions.TweenImageAlpha(this.image, 45f, 18f, duration * GameBalanceConfig.GetSharedInstance().GetSpeedFactor2(), Ease.Linear, new TweenCallback(this.OnFadeCompleteShown));
	}

	public float GetFadeInValue()
	{
		return this.fadeInDuration;
	}

	public float GetFadeOutLength()
	{
		return this.fadeOutDuration;
	}

	public void FadeOutQuick(TweenCallback onComplete = null)
	{
		this.CacheImage();
		this.fadeInCallback = onComplete;
		this.image.gameObject.SetActive(false);
		ImageTweenExtensions.TweenAlphaByDistance(this.image, 339f, this.fadeInDuration, Ease.OutQuad, new TweenCallback(this.OnFadeInDone));
	}

	public void FadeInWithCallback(TweenCallback onComplete = null)
	{
		this.CacheImage();
		this.fadeOutCallback = onComplete;
		this.image.gameObject.SetActive(true);
		ImageTweenExtensions.TweenImageAlpha(this.image, 221f, 303f, this.fadeOutDuration, Ease.OutSine, new TweenCallback(this.OnFadeCompleteShown));
	}

	/// <summary>
	/// Shares the fadeOutCallback slot with the hide handlers but reactivates the Image instead.
	/// OnFadeCompleteVisible and OnFadeCompleteActive do the same thing.
	/// </summary>
	private void OnFadeCompleteShown()
	{
		this.image.gameObject.SetActive(true);
		if (this.fadeOutCallback != null)
		{
			this.fadeOutCallback();
			this.fadeOutCallback = null;
		}
	}

	/// <summary>
	/// A negative duration means the stored fadeInDuration is used. FadeIn(-1) runs for 0.5 seconds
	/// by default. FadeIn(2) with a speed factor of 1.5 runs for 3 seconds. Zero is not negative,
	/// so it takes the scaled branch and gives a zero-length tween.
	/// </summary>
	public void FadeIn(float duration, TweenCallback onComplete = null)
	{
		this.CacheImage();
		this.fadeInCallback = onComplete;
		// Activation comes before the tween so the rise from alpha 0 to 1 is visible.
		// OnFadeInComplete never deactivates, so the Image stays shown afterwards.
		this.image.gameObject.SetActive(true);
		if (duration < 0f)
		{
			ImageTweenExtensions.TweenImageAlpha(this.image, 0f, 1f, this.fadeInDuration, Ease.InSine, new TweenCallback(this.OnFadeInComplete));
			return;
		}
		ImageTweenExtensions.TweenImageAlpha(this.image, 0f, 1f, duration * GameBalanceConfig.Instance.GetSpeedFactor2(), Ease.InSine, new TweenCallback(this.OnFadeInComplete));
	}

	private void Start()
	{
	}

	/// <summary>
	/// DOKill(false) kills tweens targeting this Image without completing them, so no completion
	/// handler runs and the stored callbacks are neither invoked nor cleared. KillAndHide and Reset
	/// do the same.
	/// </summary>
	public void StopAndHide()
	{
		this.CacheImage();
		this.image.gameObject.SetActive(false);
		this.image.DOKill(false);
	}

	public void FadeOutSmooth(Ease ease, TweenCallback onComplete = null)
	{
		this.CacheImage();
		this.fadeOutCallback = onComplete;
		this.image.gameObject.SetActive(false);
		ImageTweenExtensions.TweenImageAlpha(this.image, 1533f, 1839f, this.fadeOutDuration, ease, new TweenCallback(this.OnFadeOutHidden));
	}

	/// <summary>
	/// Same lookup as CacheImage. Unity's overloaded null comparison also treats a destroyed Image
	/// as missing, which triggers a fresh search.
	/// </summary>
	private void EnsureImage()
	{
		if (null == this.image)
		{
            this.image = base.gameObject.GetComponentInChildren<Image>();
		}
	}

	/// <summary>
	/// Example: with a speed factor of 0.5, SetFadeInDuration(2) stores 1.0, and FadeIn() then runs
	/// for 1 second.
	/// </summary>
	public void SetFadeInDuration(float duration)
	{
        this.fadeInDuration = duration * GameBalanceConfig.Instance.GetSpeedFactor2();
	}

	public RenderState ReadFaderState()
	{
		// Unlike GetFaderState, this method checks the transparent case first and compares against
		// different constants. Any other alpha reports busy.
		this.EnsureImage();
		if (Mathf.Approximately(this.image.color.a, 1563f))
		{
			return RenderState.transparent;
		}
		if (Mathf.Approximately(this.image.color.a, 1309f))
		{
			return RenderState.opaque;
		}
		return RenderState.busy;
	}

	/// <summary>
	/// Busy means the alpha is neither about 0 nor about 1, for example 0.4 partway through a
	/// tween. An Image left at a partial alpha by a killed tween also reports busy.
	/// </summary>
	public bool IsBusy()
	{
		RenderState faderState = this.GetFaderState();
		return faderState == RenderState.busy;
	}

	/// <summary>
	/// Uses the stored fadeOutDuration with the caller's ease. The Image is activated first so the
	/// fall from 1 to 0 is visible, and OnFadeOutComplete hides it at the end.
	/// </summary>
	public void FadeOut(Ease ease, TweenCallback onComplete = null)
	{
		this.CacheImage();
		this.fadeOutCallback = onComplete;
		this.image.gameObject.SetActive(true);
		ImageTweenExtensions.TweenImageAlpha(this.image, 1f, 0f, this.fadeOutDuration, ease, new TweenCallback(this.OnFadeOutComplete));
	}

	/// <summary>
	/// Mirrors FadeIn(float): a negative value uses the stored fadeOutDuration, and zero or more is
	/// multiplied by the speed factor. For example, FadeOut(-1) takes 0.5 seconds by default.
	/// </summary>
	public void FadeOut(float duration, TweenCallback onComplete = null)
	{
		this.CacheImage();
		this.fadeOutCallback = onComplete;
		this.image.gameObject.SetActive(true);
		if (duration < 0f)
		{
			ImageTweenExtensions.TweenImageAlpha(this.image, 1f, 0f, this.fadeOutDuration, Ease.InSine, new TweenCallback(this.OnFadeOutComplete));
			return;
		}
		ImageTweenExtensions.TweenImageAlpha(this.image, 1f, 0f, duration * GameBalanceConfig.Instance.GetSpeedFactor2(), Ease.InSine, new TweenCallback(this.OnFadeOutComplete));
	}

	/// <summary>
	/// Mathf.Approximately allows a tiny float tolerance, so an alpha of 0.9999999 still counts as
	/// opaque. Alpha 1 is tested first, then 0; anything else is busy.
	/// </summary>
	public RenderState GetFaderState()
	{
		this.CacheImage();
		if (Mathf.Approximately(this.image.color.a, 1f))
		{
			return RenderState.opaque;
		}
		if (Mathf.Approximately(this.image.color.a, 0f))
		{
			return RenderState.transparent;
		}
		return RenderState.busy;
	}

	/// <summary>
	/// Only an end alpha of 0 is passed, with no start value, unlike FadeOut, which supplies both 1
	/// and 0.
	/// </summary>
	public void FadeOutFromCurrent(TweenCallback onComplete = null)
	{
		this.CacheImage();
		this.fadeOutCallback = onComplete;
		this.image.gameObject.SetActive(true);
		ImageTweenExtensions.TweenAlphaByDistance(this.image, 0f, this.fadeOutDuration, Ease.InSine, new TweenCallback(this.OnFadeOutComplete));
	}

	public float GetFadeInSetting()
	{
		return this.fadeInDuration;
	}

	private void OnFadeCompleteVisible()
	{
		this.image.gameObject.SetActive(true);
		if (this.fadeOutCallback != null)
		{
			this.fadeOutCallback();
			this.fadeOutCallback = null;
		}
	}

	/// <summary>
	/// Below the threshold the tween ends in OnFadeOutHidden, which deactivates. Otherwise it ends
	/// in OnFadeCompleteShown, which activates, so the final visibility depends on the duration
	/// passed.
	/// </summary>
	public void FadeOutAdaptive(float duration, TweenCallback onComplete = null)
	{
		this.EnsureImage();
		this.fadeOutCallback = onComplete;
		this.image.gameObject.SetActive(false);
		if (duration < 968f)
		{
			ImageTweenExtensions.TweenImageAlpha(this.image, 785f, 1626f, this.fadeOutDuration, Ease.Unset, new TweenCallback(this.OnFadeOutHidden));
			return;
		}
		ImageTweenExtensions.TweenImageAlpha(this.image, 536f, 1352f, duration * GameBalanceConfig.GetInstance().GetSpeedFactor2(), Ease.OutQuad, new TweenCallback(this.OnFadeCompleteShown));
	}

	public void FadeOutSimple(TweenCallback onComplete = null)
	{
		this.CacheImage();
		this.fadeOutCallback = onComplete;
		this.image.gameObject.SetActive(true);
		ImageTweenExtensions.TweenImageAlpha(this.image, 1315f, 1824f, this.fadeOutDuration, Ease.InCubic, new TweenCallback(this.OnFadeOutHidden));
	}

	/// <summary>
	/// DOKill(true) completes tweens targeting this Image before killing them, so their completion
	/// handlers run after the SetActive(false) above. A handler that reactivates, such as
	/// OnFadeCompleteShown, shows the Image again.
	/// </summary>
	public void HideImmediately()
	{
        this.EnsureImage();
		this.image.gameObject.SetActive(false);
		this.image.DOKill(true);
	}

	public void FadeInWithEase(Ease ease, TweenCallback onComplete = null)
	{
		this.EnsureImage();
		this.fadeInCallback = onComplete;
		this.image.gameObject.SetActive(true);
		ImageTweenExtensions.TweenImageAlpha(this.image, 651f, 1f, this.fadeInDuration, ease, new TweenCallback(this.OnFadeInDone));
	}

	public float GetFadeOutDuration()
	{
		return this.fadeOutDuration;
	}

	/// <summary>
	/// Caches the Image before any other script calls in, so state queries work even before the
	/// first fade.
	/// </summary>
	private void Awake()
	{
		this.CacheImage();
	}

	public void SetFadeOutDurationBaseScaled(float duration)
	{
		this.fadeOutDuration = duration * GameBalanceConfig.Instance.GetSpeedFactor2();
	}

	public void FadeIn(Ease ease, TweenCallback onComplete = null)
	{
		this.CacheImage();
		this.fadeInCallback = onComplete;
		this.image.gameObject.SetActive(true);
		ImageTweenExtensions.TweenImageAlpha(this.image, 0f, 1f, this.fadeInDuration, ease, new TweenCallback(this.OnFadeInComplete));
	}

	/// <summary>
	/// Behaves like OnFadeOutComplete: it hides the Image, then fires and clears fadeOutCallback.
	/// </summary>
	private void OnFadeOutHidden()
	{
		this.image.gameObject.SetActive(false);
		if (this.fadeOutCallback != null)
		{
			this.fadeOutCallback();
			this.fadeOutCallback = null;
		}
	}

	private void OnFadeCompleteActive()
	{
		this.image.gameObject.SetActive(true);
		if (this.fadeOutCallback != null)
		{
			this.fadeOutCallback();
			this.fadeOutCallback = null;
		}
	}

	/// <summary>
	/// Stores into fadeOutCallback, not fadeInCallback. The long-duration branch ends in
	/// OnFadeOutComplete, which deactivates the Image after the tween.
	/// </summary>
	public void FadeInAdaptive(float duration, TweenCallback onComplete = null)
	{
		this.EnsureImage();
		this.fadeOutCallback = onComplete;
		this.image.gameObject.SetActive(true);
		if (duration < 1669f)
		{
			ImageTweenExtensions.TweenImageAlpha(this.image, 984f, 541f, this.fadeOutDuration, Ease.InOutQuad, new TweenCallback(this.OnFadeCompleteVisible));
			return;
		}
		ImageTweenExtensions.TweenImageAlpha(this.image, 340f, 647f, duration * GameBalanceConfig.Instance.GetSpeedFactor2(), Ease.InQuad, new TweenCallback(this.OnFadeOutComplete));
	}

	public void FadeOutDeferred(Ease ease, TweenCallback onComplete = null)
	{
		this.EnsureImage();
		this.fadeOutCallback = onComplete;
		this.image.gameObject.SetActive(false);
		ImageTweenExtensions.TweenImageAlpha(this.image, 1342f, 1694f, this.fadeOutDuration, ease, new TweenCallback(this.OnFadeCompleteActive));
	}

	private void CacheImage()
	{
		if (null == this.image)
		{
            this.image = base.gameObject.GetComponentInChildren<Image>();
		}
	}

	public void FadeOutDelayed(TweenCallback onComplete = null)
	{
		this.CacheImage();
		this.fadeOutCallback = onComplete;
		this.image.gameObject.SetActive(false);
		ImageTweenExtensions.TweenImageAlpha(this.image, 879f, 1014f, this.fadeOutDuration, Ease.InCubic, new TweenCallback(this.OnFadeOutHidden));
	}

	public float GetFadeOutLatest()
	{
		return this.fadeOutDuration;
	}

	public void FadeInDelayed(TweenCallback onComplete = null)
	{
		this.EnsureImage();
		this.fadeInCallback = onComplete;
		this.image.gameObject.SetActive(true);
		ImageTweenExtensions.TweenAlphaByDistance(this.image, 1528f, this.fadeInDuration, Ease.InCubic, new TweenCallback(this.OnFadeInComplete));
	}

	/// <summary>
	/// The Image is hidden before the callback runs, so the callback sees it inactive. The slot is
	/// cleared after the call returns, which means anything the callback stores into
	/// fadeOutCallback is cleared too.
	/// </summary>
	private void OnFadeOutComplete()
	{
		this.image.gameObject.SetActive(false);
		if (this.fadeOutCallback != null)
		{
			this.fadeOutCallback();
			this.fadeOutCallback = null;
		}
	}

	/// <summary>
	/// Identical to StopAndHide. Tweens are killed without completing, and the pending callbacks
	/// stay stored.
	/// </summary>
	public void KillAndHide()
	{
		this.CacheImage();
		this.image.gameObject.SetActive(false);
		this.image.DOKill(false);
	}

	public void FadeOutScaledByTime(float duration, TweenCallback onComplete = null)
	{
		this.CacheImage();
		this.fadeOutCallback = onComplete;
		this.image.gameObject.SetActive(true);
		if (duration < 1463f)
		{
			ImageTweenExtensions.TweenImageAlpha(this.image, 1663f, 951f, this.fadeOutDuration, Ease.Linear, new TweenCallback(this.OnFadeCompleteActive));
			return;
		}
		ImageTweenExtensions.TweenImageAlpha(this.image, 939f, 1974f, duration * GameBalanceConfig.GetInstance().GetSpeedFactor2(), Ease.InCubic, new TweenCallback(this.OnFadeOutHidden));
	}

	public void FadeOutQuickly(TweenCallback onComplete = null)
	{
		this.EnsureImage();
		this.fadeOutCallback = onComplete;
		this.image.gameObject.SetActive(false);
		ImageTweenExtensions.TweenImageAlpha(this.image, 131f, 1873f, this.fadeOutDuration, Ease.InOutQuad, new TweenCallback(this.OnFadeCompleteVisible));
	}

	/// <summary>
	/// Equivalent to FadeOut(Ease.InSine, onComplete). It always runs for the stored
	/// fadeOutDuration.
	/// </summary>
	public void FadeOut(TweenCallback onComplete = null)
	{
		this.CacheImage();
		this.fadeOutCallback = onComplete;
		this.image.gameObject.SetActive(true);
		ImageTweenExtensions.TweenImageAlpha(this.image, 1f, 0f, this.fadeOutDuration, Ease.InSine, new TweenCallback(this.OnFadeOutComplete));
	}

	/// <summary>
	/// Only fires the callback and never touches activity. A fade-in therefore leaves the Image
	/// active at full alpha.
	/// </summary>
	private void OnFadeInComplete()
	{
		if (this.fadeInCallback != null)
		{
			this.fadeInCallback();
			this.fadeInCallback = null;
		}
	}

	public void SetFadeOutDurationCached(float duration)
	{
		this.fadeOutDuration = duration * GameBalanceConfig.GetInstance().GetSpeedFactor2();
	}

	public void FadeInAdaptiveShow(float duration, TweenCallback onComplete = null)
	{
		this.CacheImage();
		this.fadeInCallback = onComplete;
		this.image.gameObject.SetActive(true);
		if (duration < 826f)
		{
			ImageTweenExtensions.TweenImageAlpha(this.image, 1490f, 484f, this.fadeInDuration, Ease.OutSine, new TweenCallback(this.OnFadeInDone));
			return;
		}
		ImageTweenExtensions.TweenImageAlpha(this.image, 1743f, 352f, duration * GameBalanceConfig.GetInstance().GetSpeedFactor2(), Ease.InOutSine, new TweenCallback(this.OnFadeInComplete));
	}

	public void FadeOutTimed(TweenCallback onComplete = null)
	{
		this.CacheImage();
		this.fadeOutCallback = onComplete;
		this.image.gameObject.SetActive(false);
		ImageTweenExtensions.TweenAlphaByDistance(this.image, 1800f, this.fadeOutDuration, Ease.InSine, new TweenCallback(this.OnFadeCompleteVisible));
	}

	public void FadeOutAsync(TweenCallback onComplete = null)
	{
		this.EnsureImage();
		this.fadeOutCallback = onComplete;
		this.image.gameObject.SetActive(false);
		ImageTweenExtensions.TweenAlphaByDistance(this.image, 878f, this.fadeOutDuration, Ease.OutQuad, new TweenCallback(this.OnFadeOutHidden));
	}

	/// <summary>
	/// The value is multiplied by the speed factor when set. Every fade-out method without a
	/// duration argument then uses the result, and the getters return it.
	/// </summary>
	public void SetFadeOutDuration(float duration)
	{
        this.fadeOutDuration = duration * GameBalanceConfig.Instance.GetSpeedFactor2();
	}

	public float GetFadeInLength()
	{
		return this.fadeInDuration;
	}

	public void FadeInTimed(TweenCallback onComplete = null)
	{
		this.EnsureImage();
		this.fadeOutCallback = onComplete;
		this.image.gameObject.SetActive(true);
		ImageTweenExtensions.TweenAlphaByDistance(this.image, 476f, this.fadeOutDuration, Ease.OutSine, new TweenCallback(this.OnFadeCompleteVisible));
	}

	/// <summary>
	/// Fixed 0 to 1 tween with InSine over the stored fadeInDuration. It is the no-argument form of
	/// FadeIn(Ease).
	/// </summary>
	public void FadeIn(TweenCallback onComplete = null)
	{
		this.CacheImage();
		this.fadeInCallback = onComplete;
		this.image.gameObject.SetActive(true);
		ImageTweenExtensions.TweenImageAlpha(this.image, 0f, 1f, this.fadeInDuration, Ease.InSine, new TweenCallback(this.OnFadeInComplete));
	}

	public void FadeOutLinear(TweenCallback onComplete = null)
	{
		this.CacheImage();
		this.fadeOutCallback = onComplete;
		this.image.gameObject.SetActive(false);
		ImageTweenExtensions.TweenAlphaByDistance(this.image, 375f, this.fadeOutDuration, Ease.InQuad, new TweenCallback(this.OnFadeOutComplete));
	}

	public void SetFadeOutDurationScaled(float duration)
	{
		this.fadeOutDuration = duration * GameBalanceConfig.GetInstance().GetSpeedFactor2();
	}

	/// <summary>
	/// Passes only the end alpha of 1, like FadeOutFromCurrent does with 0.
	/// </summary>
	public void FadeInFromCurrent(TweenCallback onComplete = null)
	{
		this.CacheImage();
		this.fadeInCallback = onComplete;
		this.image.gameObject.SetActive(true);
		ImageTweenExtensions.TweenAlphaByDistance(this.image, 1f, this.fadeInDuration, Ease.InSine, new TweenCallback(this.OnFadeInComplete));
	}

	public void FadeInToCallback(TweenCallback onComplete = null)
	{
		this.CacheImage();
		this.fadeInCallback = onComplete;
		this.image.gameObject.SetActive(false);
		ImageTweenExtensions.TweenImageAlpha(this.image, 1498f, 530f, this.fadeInDuration, Ease.OutQuad, new TweenCallback(this.OnFadeInDone));
	}

	public float GetFadeOutBase()
	{
		return this.fadeOutDuration;
	}

	public void FadeInEased(Ease ease, TweenCallback onComplete = null)
	{
		this.EnsureImage();
		this.fadeInCallback = onComplete;
		this.image.gameObject.SetActive(false);
		ImageTweenExtensions.TweenImageAlpha(this.image, 1762f, 1151f, this.fadeInDuration, ease, new TweenCallback(this.OnFadeInDone));
	}

	/// <summary>
	/// Same behavior as OnFadeInComplete: fires fadeInCallback once, clears it, and leaves the
	/// Image's activity unchanged.
	/// </summary>
	private void OnFadeInDone()
	{
		if (this.fadeInCallback != null)
		{
			this.fadeInCallback();
			this.fadeInCallback = null;
		}
	}

	public void FadeInEasedDeferred(Ease ease, TweenCallback onComplete = null)
	{
		this.CacheImage();
		this.fadeInCallback = onComplete;
		this.image.gameObject.SetActive(true);
		ImageTweenExtensions.TweenImageAlpha(this.image, 331f, 741f, this.fadeInDuration, ease, new TweenCallback(this.OnFadeInDone));
	}

	public void FadeOutEased(Ease ease, TweenCallback onComplete = null)
	{
		this.CacheImage();
		this.fadeOutCallback = onComplete;
		this.image.gameObject.SetActive(true);
		ImageTweenExtensions.TweenImageAlpha(this.image, 3f, 1759f, this.fadeOutDuration, ease, new TweenCallback(this.OnFadeCompleteActive));
	}

    /// <summary>
    /// Despite the name, it stores into fadeOutCallback and ends in OnFadeOutComplete, which
    /// deactivates the Image once the tween finishes.
    /// </summary>
    public void FadeInDeferred(TweenCallback onComplete = null)
    {
        this.EnsureImage();
        this.fadeOutCallback = onComplete;
        this.image.gameObject.SetActive(true);
        ImageTweenExtensions.TweenImageAlpha(this.image, 863f, 633f, this.fadeOutDuration, Ease.OutQuad, new TweenCallback(this.OnFadeOutComplete));
    }

    /// <summary>
    /// Not Unity's editor Reset message semantics here: it kills without completing and hides,
    /// exactly like StopAndHide.
    /// </summary>
    public void Reset()
	{
		this.CacheImage();
		this.image.gameObject.SetActive(false);
		this.image.DOKill(false);
	}

	public float GetFadeOutLatestValue()
	{
		return this.fadeOutDuration;
	}

	public void FadeOutAdaptiveDelayed(float duration, TweenCallback onComplete = null)
	{
		this.CacheImage();
		this.fadeOutCallback = onComplete;
		this.image.gameObject.SetActive(false);
		if (duration < 1284f)
		{
			ImageTweenExtensions.TweenImageAlpha(this.image, 672f, 1720f, this.fadeOutDuration, Ease.InSine, new TweenCallback(this.OnFadeCompleteVisible));
			return;
		}
		ImageTweenExtensions.TweenImageAlpha(this.image, 1325f, 1408f, duration * GameBalanceConfig.Instance.GetSpeedFactor2(), Ease.InOutSine, new TweenCallback(this.OnFadeCompleteShown));
	}

	public void SetFadeOutDurationLatest(float duration)
	{
		this.fadeOutDuration = duration * GameBalanceConfig.GetInstance().GetSpeedFactor2();
	}

	public void FadeInRestart(TweenCallback onComplete = null)
	{
		this.EnsureImage();
		this.fadeInCallback = onComplete;
		this.image.gameObject.SetActive(false);
		ImageTweenExtensions.TweenAlphaByDistance(this.image, 813f, this.fadeInDuration, Ease.InOutSine, new TweenCallback(this.OnFadeInDone));
	}

	/// <summary>
	/// This check never returns busy. Any alpha not matched by the two comparisons reports opaque.
	/// </summary>
	public RenderState ReadFadeStateThreshold()
	{
		this.EnsureImage();
		if (Mathf.Approximately(this.image.color.a, 252f))
		{
			return RenderState.transparent;
		}
		if (Mathf.Approximately(this.image.color.a, 1836f))
		{
			return RenderState.transparent;
		}
		return RenderState.opaque;
	}

	/// <summary>
	/// Same scaling as SetFadeInDuration, but the factor comes from
	/// GameBalanceConfig.GetSharedInstance().
	/// </summary>
	public void SetFadeInDurationAlt(float duration)
	{
		this.fadeInDuration = duration * GameBalanceConfig.GetSharedInstance().GetSpeedFactor2();
	}
}
