/*
 * Fades a CanvasGroup's alpha between startAlpha and endAlpha using DOTween. It can optionally
 * wait before starting, repeat after a delay, reverse direction on each repeat, loop, or
 * deactivate its GameObject when finished. OnEnable resets the counters and snaps alpha to the
 * starting value. Update then counts down either the start delay or the repeat delay and calls
 * PlayAnimation when the countdown runs out. The tween's completion callback, OnAnimationComplete,
 * decides whether to disable the object, schedule another repeat, or stop.
 */
using System;
using DG.Tweening;
using UnityEngine;

[ExecuteInEditMode]
public class AnimationCanvasGroupAlpha : MonoBehaviour
{
	private void OnDestroy()
	{
		if (null != this.canvasGroup)
		{
			this.canvasGroup.DOKill(false);
		}
		this.tween = null;
	}

	/// <summary>
	/// Killing the canvas group's tweens and clearing the reference means IsPlaying reports false
	/// while disabled, and a later OnEnable starts again from scratch.
	/// </summary>
	private void OnDisable()
	{
		if (null != this.canvasGroup)
		{
			this.canvasGroup.DOKill(false);
		}
		this.tween = null;
	}

	private void OnEnable()
	{
		this.repeatsLeft = this.repeatTimes;
		this.SetDirection(false);
		this.useFlipState = false;
		this.playReversed = false;
		// When playOnEnable is off, the countdown is set so large that Update won't reach zero in
		// normal play, so nothing starts until PlayAnimation is called.
		if (this.playOnEnable)
		{
			this.startDelayTimer = this.delayAtStart;
		}
		else
		{
			this.startDelayTimer = 1e+07f;
		}
		this.ResetRepeatDelay();
		// Running Update immediately lets a zero delayAtStart start the fade on the same frame: 0
		// minus deltaTime is at most 0.
		this.Update();
	}

	public void SetDirection(bool reversed = false)
	{
		if (null == this.canvasGroup)
		{
			try
			{
				this.canvasGroup = base.gameObject.GetComponent<CanvasGroup>();
			}
			catch (Exception ex)
			{
				AppUtilities.LogExceptionWithPrefix(ex);
			}
			if (null == this.canvasGroup)
			{
				AppUtilities.DiscardNoticeJ("AnimationCanvasGroupAlpha - no canvas group attached.");
				return;
			}
		}
		// Swapping the endpoints and snapping alpha to fromAlpha makes a later PlayAnimation fade
		// from endAlpha back to startAlpha.
		if (reversed)
		{
			this.fromAlpha = this.endAlpha;
			this.toAlpha = this.startAlpha;
		}
		else
		{
			this.fromAlpha = this.startAlpha;
			this.toAlpha = this.endAlpha;
		}
		this.canvasGroup.alpha = this.fromAlpha;
	}

	public bool IsPlaying()
	{
		return this.tween != null && !this.tween.IsComplete();
	}

	private void Awake()
	{
		this.canvasGroup = base.gameObject.GetComponent<CanvasGroup>();
	}

	private void ResetRepeatDelay()
	{
		this.waitingForRepeat = false;
		this.repeatDelayTimer = -1f;
	}

	private void OnAnimationComplete()
	{
		if (this.disableAfterPlay || this.disableOnComplete)
		{
			base.gameObject.SetActive(false);
			return;
		}
		if (!this.repeatOnComplete)
		{
			this.repeatDelayTimer = -1f;
			return;
		}
		// With flipAnimationOnComplete set, playReversed is toggled even when no repeats remain.
		if (this.repeatsLeft > 0)
		{
			this.waitingForRepeat = true;
			this.repeatDelayTimer = this.repeatOnCompleteDelay;
			this.repeatsLeft--;
		}
		else
		{
			this.repeatDelayTimer = -1f;
		}
		if (this.flipAnimationOnComplete)
		{
			this.useFlipState = true;
			this.playReversed = !this.playReversed;
		}
	}

	private void Update()
	{
		// While a repeat is pending, the start-delay countdown does not advance.
		if (this.waitingForRepeat)
		{
			this.repeatDelayTimer -= Time.deltaTime;
			if (this.repeatDelayTimer < 0f)
			{
				this.ResetRepeatDelay();
				this.PlayAnimation(false);
				return;
			}
		}
		else
		{
			this.startDelayTimer -= Time.deltaTime;
			if (this.startDelayTimer <= 0f)
			{
				this.startDelayTimer = 1e+07f;
				this.ResetRepeatDelay();
				this.PlayAnimation(false);
			}
		}
	}

	public void PlayAnimation(bool disableOnFinish = false)
	{
		if (null == this.canvasGroup)
		{
			try
			{
				this.canvasGroup = base.gameObject.GetComponent<CanvasGroup>();
			}
			catch (Exception ex)
			{
				AppUtilities.LogExceptionWithPrefix(ex);
			}
			if (null == this.canvasGroup)
			{
				AppUtilities.DiscardNoticeJ("AnimationCanvasGroupAlpha - no canvas group attached.");
				return;
			}
		}
		this.disableAfterPlay = disableOnFinish;
		this.waitingForRepeat = false;
		this.canvasGroup.DOKill(false);
		float endValue = this.toAlpha;
		// The flip state decides which endpoint to start from, so alternate repeats run the fade
		// backwards.
		if (this.useFlipState)
		{
			if (this.playReversed)
			{
				this.canvasGroup.alpha = this.toAlpha;
				endValue = this.fromAlpha;
			}
			else
			{
				this.canvasGroup.alpha = this.fromAlpha;
				endValue = this.toAlpha;
			}
		}
		else
		{
			this.canvasGroup.alpha = this.fromAlpha;
		}
		if (!this.looped)
		{
			// Two loops with Yoyo make a single there-and-back play. OnComplete fires only after
			// both loops finish.
			if (this.cycleType != LoopType.Restart)
			{
				this.tween = this.canvasGroup.DOFade(endValue, this.animationTime).SetEase(this.animationEase).OnComplete(delegate()
				{
					this.OnAnimationComplete();
				}).SetLoops(2, this.cycleType);
				return;
			}
			this.tween = this.canvasGroup.DOFade(endValue, this.animationTime).SetEase(this.animationEase).OnComplete(delegate()
			{
				this.OnAnimationComplete();
			});
			return;
		}
		else
		{
			this.tween = this.canvasGroup.DOFade(endValue, this.animationTime).SetEase(this.animationEase).OnComplete(delegate()
			{
				this.OnAnimationComplete();
			}).SetLoops(100000, this.cycleType);
			return;
		}
	}

	public float startAlpha;

	public float endAlpha;

	public Ease animationEase = Ease.OutQuad;

	public float animationTime = 1f;

	public bool looped;

	public LoopType cycleType;

	public bool repeatOnComplete;

	public float repeatOnCompleteDelay = 1f;

	/// <summary>
	/// The default is large enough that repeatOnComplete effectively repeats without limit.
	/// </summary>
	public int repeatTimes = 1000000;

	public float delayAtStart;

	public bool playOnEnable = true;

	public bool disableOnComplete;

	public bool flipAnimationOnComplete;

	private CanvasGroup canvasGroup;

	private float startDelayTimer;

	private bool waitingForRepeat;

	private float repeatDelayTimer = -1f;

	private float fromAlpha;

	private float toAlpha;

	private bool disableAfterPlay;

	private int repeatsLeft;

	private bool useFlipState;

	private bool playReversed;

	private Tweener tween;
}
