/*
 * Scales a UI element's RectTransform with a DOTween tween, starting after a delay once enabled
 * and optionally replaying after a pause when it ends. Awake records the starting scale, OnEnable
 * arms a countdown that Update runs down, and PlayAnimation resets the scale and starts the tween.
 * Its completion callback can arm a repeat countdown, which Update serves first.
 */
using DG.Tweening;
using UnityEngine;

public class AnimationScale : MonoBehaviour
{
	public Ease animationEase = Ease.OutQuad;

	public float animationTime = 1f;

	public float scaleFactor;

	public bool looped;

	public LoopType cycleType = LoopType.Restart;

	public bool repeatOnComplete;

	public float repeatOnCompleteDelay = 1f;

	public float delayAtStart;

	public bool playOnEnable = true;

	private Vector3 originalScale;

	private RectTransform rectTransform;

	private float startDelayTimer;

	/// <summary>
	/// -1 means no repeat is pending.
	/// </summary>
	private float repeatDelayTimer = -1f;

	private bool waitingToRepeat;

	private WideScreenScaler wideScreenScaler;

	private float AdjustScaleFactor(float value)
	{
		// wideScreenScaler is fetched only when Awake already saw a too-wide screen, so otherwise
		// the value passes through unchanged.
		if (WideScreenScaler.ScreenIsTooWide(1440f) && null != wideScreenScaler)
		{
			return value * WideScreenScaler.CalculateNewScaleUtil(1440f);
		}
		return value;
	}

	public void PlayAnimation()
	{
		waitingToRepeat = false;
		// Killing first means a replay starts again from the original scale.
		base.gameObject.transform.DOKill();
		rectTransform.localScale = AdjustScale(originalScale);
		if (!looped)
		{
			// With a type such as Yoyo, two loops grow to scaleFactor and shrink back before
			// OnAnimationComplete runs; Restart plays once.
			if (cycleType != LoopType.Restart)
			{
				rectTransform.DOScale(AdjustScaleFactor(scaleFactor), animationTime).SetEase(animationEase).OnComplete(OnAnimationComplete)
					.SetLoops(2, cycleType);
			}
			else
			{
				rectTransform.DOScale(AdjustScaleFactor(scaleFactor), animationTime).SetEase(animationEase).OnComplete(OnAnimationComplete);
			}
		}
		else
		{
			rectTransform.DOScale(AdjustScaleFactor(scaleFactor), animationTime).SetEase(animationEase).OnComplete(OnAnimationComplete)
				.SetLoops(100000, cycleType);
		}
	}

	private void OnEnable()
	{
		if (playOnEnable)
		{
			startDelayTimer = delayAtStart;
		}
		else
		{
			// 1E+07 seconds parks the countdown so Update does not start the tween.
			startDelayTimer = 1E+07f;
		}
		ResetRepeat();
		// Running Update now lets a zero delay start the tween this frame.
		Update();
	}

	private void ResetRepeat()
	{
		waitingToRepeat = false;
		repeatDelayTimer = -1f;
	}

	private void Update()
	{
		if (waitingToRepeat)
		{
			repeatDelayTimer -= Time.deltaTime;
			if (repeatDelayTimer < 0f)
			{
				ResetRepeat();
				PlayAnimation();
			}
			return;
		}
		startDelayTimer -= Time.deltaTime;
		if (startDelayTimer <= 0f)
		{
			// Parking the timer again makes the start delay fire once per enable.
			startDelayTimer = 1E+07f;
			ResetRepeat();
			PlayAnimation();
		}
	}

	private Vector3 AdjustScale(Vector3 scale)
	{
		if (WideScreenScaler.ScreenIsTooWide(1440f) && null != wideScreenScaler)
		{
			return WideScreenScaler.CalculateNewScaleUtil(scale, 1440f);
		}
		return scale;
	}

	private void OnDestroy()
	{
		base.gameObject.transform.DOKill();
	}

	private void OnDisable()
	{
		base.gameObject.transform.DOKill();
	}

	private void Awake()
	{
		startDelayTimer = delayAtStart;
		rectTransform = base.gameObject.GetComponent<RectTransform>();
		if (WideScreenScaler.ScreenIsTooWide(1440f))
		{
			wideScreenScaler = base.gameObject.GetComponent<WideScreenScaler>();
		}
		originalScale = rectTransform.localScale;
	}

	private void OnAnimationComplete()
	{
		if (!repeatOnComplete)
		{
			repeatDelayTimer = -1f;
			return;
		}
		waitingToRepeat = true;
		repeatDelayTimer = repeatOnCompleteDelay;
	}
}
