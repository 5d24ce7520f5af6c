/*
 * Shows a tracked cooldown timer's remaining time as clock text every frame. The timer is created
 * lazily by whichever of Awake, OnEnable or Start runs first, is reset to zero on every enable,
 * and is released on destroy.
 */
using TMPro;
using UnityEngine;

public class AnimationMovieShootTime : MonoBehaviour
{
	public TextMeshProUGUI text;

	private CooldownTimer timer;

	private void EnsureTimer()
	{
		if (this.timer == null)
		{
			this.timer = CooldownTimer.CreateTracked(false);
		}
	}

	private void OnDestroy()
	{
		CooldownTimer.ReleaseTimer(this.timer);
		this.timer = null;
	}

	private void Update()
	{
		if (null != this.text && this.timer != null)
		{
			// Remaining seconds are scaled to whole centiseconds, so 1.234 seconds becomes 123.
			this.text.SetText(AppUtilities.FormatClockCentiseconds((int)(timer.GetRemaining() * 100f)), true);
		}
	}

	private void OnEnable()
	{
		this.EnsureTimer();
		this.timer.ResetTimerTo(0f);
	}

	private void Awake()
	{
		this.EnsureTimer();
	}

	private void Start()
	{
		this.EnsureTimer();
	}
}
