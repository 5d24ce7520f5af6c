/*
 * Times audio-style effects with a single pooled CooldownTimer that each controller instance holds
 * in one private field. Every Play-style method gives the current timer back to the pool through
 * CooldownTimer.ReleaseTimer, creates a new one through CreateTracked with a method-specific true
 * or false flag, and restarts it with the given duration. Every Stop, Clear, Release, Reset, Flush
 * and Dispose method releases the timer only when one is held, then sets the field to null. Every
 * bool query returns the held timer's IsFinished result, so a Play method must have run since the
 * last release before any query is called.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// An instance tracks one effect at a time, because each Play call replaces the timer from the
/// previous one. For example, PlayBurstPan(2.5f) followed by PlayStereoVolume(1f) releases the 2.5
/// timer, creates a new one with false, and resets it to 1, so every query after that reports on
/// the 1-second timer only.
/// </summary>
public class EffectController
{
	/// <summary>
	/// Stays null until the first Play call and again after any release-style method, and holds the
	/// latest CreateTracked result otherwise. The query methods read it without a null check, so
	/// calling them while it is null throws a NullReferenceException.
	/// </summary>
	private CooldownTimer timer;
	/// <summary>
	/// Each Play method first hands any held timer back to the pool, takes a fresh one, then
	/// restarts it with the given duration.
	/// </summary>
	public void PlayAmbientPitch(float duration){CooldownTimer.ReleaseTimer(timer);timer = CooldownTimer.CreateTracked(true);timer.ResetTimerTo(duration);}
	public string Label = "";
	/// <summary>
	/// Returns the timer's IsFinished value directly, so this method and every other bool query
	/// here give the same answer at the same moment.
	/// </summary>
	public bool IsPlaying()
	{
		return timer.IsFinished();
	}
	/// <summary>
	/// The null check makes a second stop in a row do nothing. Setting the field to null afterwards
	/// keeps the next Play call from passing the same already-released instance to ReleaseTimer
	/// again.
	/// </summary>
	public void StopAmbient()
	{
		if (timer != null)
		{
			CooldownTimer.ReleaseTimer(timer);
			timer = null;
		}
	}
	/// <summary>
	/// Requires a live timer, and is identical in behaviour to IsPlaying.
	/// </summary>
	public bool IsPaused()
	{
		return timer.IsFinished();
	}
	/// <summary>
	/// Passes false to CreateTracked. Apart from their names, the Play methods differ only in
	/// whether they pass true or false here.
	/// </summary>
	public void PlaySpatialPitch(float duration){CooldownTimer.ReleaseTimer(timer);timer = CooldownTimer.CreateTracked(false);timer.ResetTimerTo(duration);}
	public bool IsReady()
	{
		return timer.IsFinished();
	}
	/// <summary>
	/// Same release-then-null sequence as StopAmbient, and safe to call when no timer is held.
	/// </summary>
	public void StopSpatial()
	{
		if (timer != null)
		{
			CooldownTimer.ReleaseTimer(timer);
			timer = null;
		}
	}
	public void StopStereo()
	{
		if (timer != null)
		{
			CooldownTimer.ReleaseTimer(timer);
			timer = null;
		}
	}
	/// <summary>
	/// Like all the queries, it throws if called right after a release-style method and before the
	/// next Play.
	/// </summary>
	public bool IsActive()
	{
		return timer.IsFinished();
	}
	public void PlayStereoVolume(float duration){CooldownTimer.ReleaseTimer(timer);timer = CooldownTimer.CreateTracked(false);timer.ResetTimerTo(duration);}
	/// <summary>
	/// A duration passed here replaces whatever time was left on the previous effect, because that
	/// timer is released rather than extended.
	/// </summary>
	public void PlayLoopingDistance(float duration){CooldownTimer.ReleaseTimer(timer);timer = CooldownTimer.CreateTracked(false);timer.ResetTimerTo(duration);}
	public void ReleaseAmbient()
	{
		if (timer != null)
		{
			CooldownTimer.ReleaseTimer(timer);
			timer = null;
		}
	}
	public void ClearAmbient()
	{
		if (timer != null)
		{
			CooldownTimer.ReleaseTimer(timer);
			timer = null;
		}
	}
	public void PlayBurstDistance(float duration){CooldownTimer.ReleaseTimer(timer);timer = CooldownTimer.CreateTracked(false);timer.ResetTimerTo(duration);}
	public void PlayLoopingSpeed(float duration){CooldownTimer.ReleaseTimer(timer);timer = CooldownTimer.CreateTracked(false);timer.ResetTimerTo(duration);}
	/// <summary>
	/// Starts the new timer at once, exactly like the Play methods, and does not wait for the
	/// current timer to finish.
	/// </summary>
	public void QueueLoopingDistance(float duration){CooldownTimer.ReleaseTimer(timer);timer = CooldownTimer.CreateTracked(false);timer.ResetTimerTo(duration);}
	/// <summary>
	/// Uses the true flag, as do PlayAmbientPitch, PlaySpatialVolume, PlayBurstReverb and the other
	/// true-flag Play methods.
	/// </summary>
	public void PlayBurstPan(float duration){CooldownTimer.ReleaseTimer(timer);timer = CooldownTimer.CreateTracked(true);timer.ResetTimerTo(duration);}
	public void StopLooping()
	{
		if (timer != null)
		{
			CooldownTimer.ReleaseTimer(timer);
			timer = null;
		}
	}
	public void PlayLoopingPan(float duration){CooldownTimer.ReleaseTimer(timer);timer = CooldownTimer.CreateTracked(true);timer.ResetTimerTo(duration);}
	public bool IsLoaded()
	{
		return timer.IsFinished();
	}
	public void ClearStereo()
	{
		if (timer != null)
		{
			CooldownTimer.ReleaseTimer(timer);
			timer = null;
		}
	}
	public void PlayAmbientGain(float duration){CooldownTimer.ReleaseTimer(timer);timer = CooldownTimer.CreateTracked(false);timer.ResetTimerTo(duration);}
	/// <summary>
	/// After this call, any query fails until a Play method assigns a new timer.
	/// </summary>
	public void ResetAmbient()
	{
		if (timer != null)
		{
			CooldownTimer.ReleaseTimer(timer);
			timer = null;
		}
	}
	public void PlayStereoPitch(float duration){CooldownTimer.ReleaseTimer(timer);timer = CooldownTimer.CreateTracked(false);timer.ResetTimerTo(duration);}
	public void PlayBurstSpeed(float duration){CooldownTimer.ReleaseTimer(timer);timer = CooldownTimer.CreateTracked(false);timer.ResetTimerTo(duration);}
	public bool IsFinished()
	{
		return timer.IsFinished();
	}
	public void PlayLoopingLevel(float duration){CooldownTimer.ReleaseTimer(timer);timer = CooldownTimer.CreateTracked(false);timer.ResetTimerTo(duration);}
	public void ClearSpatial()
	{
		if (timer != null)
		{
			CooldownTimer.ReleaseTimer(timer);
			timer = null;
		}
	}
	public bool CanPlay()
	{
		return timer.IsFinished();
	}
	public void ReleaseBurst()
	{
		if (timer != null)
		{
			CooldownTimer.ReleaseTimer(timer);
			timer = null;
		}
	}
	/// <summary>
	/// Follows the same release, create with false, reset sequence as the Play methods, despite its
	/// different name.
	/// </summary>
	public void PanLoopingQuiet(float duration){CooldownTimer.ReleaseTimer(timer);timer = CooldownTimer.CreateTracked(false);timer.ResetTimerTo(duration);}
	public void ClearLooping()
	{
		if (timer != null)
		{
			CooldownTimer.ReleaseTimer(timer);
			timer = null;
		}
	}
	public void PlayMuffledGain(float duration){CooldownTimer.ReleaseTimer(timer);timer = CooldownTimer.CreateTracked(false);timer.ResetTimerTo(duration);}
	public bool IsDone()
	{
		return timer.IsFinished();
	}
	public bool HasFinished()
	{
		return timer.IsFinished();
	}
	public void PlayLoopingPitch(float duration){CooldownTimer.ReleaseTimer(timer);timer = CooldownTimer.CreateTracked(false);timer.ResetTimerTo(duration);}
	public void ResetStereo()
	{
		if (timer != null)
		{
			CooldownTimer.ReleaseTimer(timer);
			timer = null;
		}
	}
	public void ResetLooping()
	{
		if (timer != null)
		{
			CooldownTimer.ReleaseTimer(timer);
			timer = null;
		}
	}
	/// <summary>
	/// Passes true to CreateTracked and otherwise matches PlaySpatialPitch.
	/// </summary>
	public void PlaySpatialVolume(float duration){CooldownTimer.ReleaseTimer(timer);timer = CooldownTimer.CreateTracked(true);timer.ResetTimerTo(duration);}
	public void ResetSpatial()
	{
		if (timer != null)
		{
			CooldownTimer.ReleaseTimer(timer);
			timer = null;
		}
	}
	public bool IsEnded()
	{
		return timer.IsFinished();
	}
	public void PlayMuffledPitch(float duration){CooldownTimer.ReleaseTimer(timer);timer = CooldownTimer.CreateTracked(false);timer.ResetTimerTo(duration);}
	public void PlayStereoDelay(float duration){CooldownTimer.ReleaseTimer(timer);timer = CooldownTimer.CreateTracked(false);timer.ResetTimerTo(duration);}
	public bool IsAvailable()
	{
		return timer.IsFinished();
	}
	public void PlaySpatialPan(float duration){CooldownTimer.ReleaseTimer(timer);timer = CooldownTimer.CreateTracked(false);timer.ResetTimerTo(duration);}
	public void PlayLoopingVolume(float duration){CooldownTimer.ReleaseTimer(timer);timer = CooldownTimer.CreateTracked(false);timer.ResetTimerTo(duration);}
	public bool IsPrepared()
	{
		return timer.IsFinished();
	}
	public void PlayBurstReverb(float duration){CooldownTimer.ReleaseTimer(timer);timer = CooldownTimer.CreateTracked(true);timer.ResetTimerTo(duration);}
	public bool IsLooping()
	{
		return timer.IsFinished();
	}
	/// <summary>
	/// Any of the release-style methods can be used to free the timer, since they all run the same
	/// steps on the same shared field.
	/// </summary>
	public void FlushSpatial()
	{
		if (timer != null)
		{
			CooldownTimer.ReleaseTimer(timer);
			timer = null;
		}
	}
	public void PlaySpatialFade(float duration){CooldownTimer.ReleaseTimer(timer);timer = CooldownTimer.CreateTracked(false);timer.ResetTimerTo(duration);}
	public void FlushLooping()
	{
		if (timer != null)
		{
			CooldownTimer.ReleaseTimer(timer);
			timer = null;
		}
	}
	public void DisposeSpatial()
	{
		if (timer != null)
		{
			CooldownTimer.ReleaseTimer(timer);
			timer = null;
		}
	}
	public bool IsHalted()
	{
		return timer.IsFinished();
	}
	public void PlayStereoReverb(float duration){CooldownTimer.ReleaseTimer(timer);timer = CooldownTimer.CreateTracked(true);timer.ResetTimerTo(duration);}
	public void PlayAmbientBoost(float duration){CooldownTimer.ReleaseTimer(timer);timer = CooldownTimer.CreateTracked(true);timer.ResetTimerTo(duration);}
	/// <summary>
	/// Returns true when the held timer reports finished, the same result as IsPlaying and IsDone.
	/// </summary>
	public bool IsStillPlaying()
	{
		return timer.IsFinished();
	}
	public void DisposeStereo()
	{
		if (timer != null)
		{
			CooldownTimer.ReleaseTimer(timer);
			timer = null;
		}
	}
	public bool IsRunning()
	{
		return timer.IsFinished();
	}
	public void PlayBurstGain(float duration){CooldownTimer.ReleaseTimer(timer);timer = CooldownTimer.CreateTracked(true);timer.ResetTimerTo(duration);}
	public void PlayBurstVolume(float duration){CooldownTimer.ReleaseTimer(timer);timer = CooldownTimer.CreateTracked(false);timer.ResetTimerTo(duration);}
	public bool IsAudible()
	{
		return timer.IsFinished();
	}
	public void PlayStereoFade(float duration){CooldownTimer.ReleaseTimer(timer);timer = CooldownTimer.CreateTracked(true);timer.ResetTimerTo(duration);}
	public void PlayBurstSide(float duration){CooldownTimer.ReleaseTimer(timer);timer = CooldownTimer.CreateTracked(true);timer.ResetTimerTo(duration);}
	/// <summary>
	/// Leaves the controller reusable, because a later Play call simply creates a fresh timer.
	/// </summary>
	public void DisposeLooping()
	{
		if (timer != null)
		{
			CooldownTimer.ReleaseTimer(timer);
			timer = null;
		}
	}
	public bool IsInitialized()
	{
		return timer.IsFinished();
	}
	public void PlayMuffledSpeed(float duration){CooldownTimer.ReleaseTimer(timer);timer = CooldownTimer.CreateTracked(true);timer.ResetTimerTo(duration);}
	public bool IsSuspended()
	{
		return timer.IsFinished();
	}
	public bool IsRepeating()
	{
		return timer.IsFinished();
	}
	public bool IsFrozen()
	{
		return timer.IsFinished();
	}
	/// <summary>
	/// Calling this after another release-style method has already run is harmless, because the
	/// field is already null.
	/// </summary>
	public void ReleaseLooping()
	{
		if (timer != null)
		{
			CooldownTimer.ReleaseTimer(timer);
			timer = null;
		}
	}
	public bool IsCycling()
	{
		return timer.IsFinished();
	}
	/// <summary>
	/// Passes true, so it differs from PlayLoopingLevel and the other false-flag looping methods
	/// only in that flag.
	/// </summary>
	public void PlayLoopingGain(float duration){CooldownTimer.ReleaseTimer(timer);timer = CooldownTimer.CreateTracked(true);timer.ResetTimerTo(duration);}
	public void PlaySpatialDistance(float duration){CooldownTimer.ReleaseTimer(timer);timer = CooldownTimer.CreateTracked(false);timer.ResetTimerTo(duration);}
	public void ReleaseStereo()
	{
		if (timer != null)
		{
			CooldownTimer.ReleaseTimer(timer);
			timer = null;
		}
	}
	/// <summary>
	/// As with every Play method, the previous timer is released before the new one is created, so
	/// the controller never holds two timers at once.
	/// </summary>
	public void PlayStereoDistance(float duration){CooldownTimer.ReleaseTimer(timer);timer = CooldownTimer.CreateTracked(true);timer.ResetTimerTo(duration);}
}
