using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Holds one pooled CooldownTimer for the effect. Every Play and every Stop method works on the
/// same field, so starting in one mode replaces whatever timer another mode left there.
/// </summary>
public class EffectController
{
	/// <summary>
	/// Null before the first Play call and after any Stop, Clear, Release, Reset, Flush or Dispose
	/// call.
	/// </summary>
	private CooldownTimer timer;
	/// <summary>
	/// Each Play method first takes a fresh timer from the pool, then restarts it with the given
	/// duration. The old reference is overwritten, and this method does not hand it back to the
	/// pool.
	/// </summary>
	public void PlayAmbientPitch(float duration){timer = CooldownTimer.CreateIdleLow(true);timer.RestartTimerFresh(duration);}
	public string Label = "";
	/// <summary>
	/// Needs a timer from a Play call first. Before that, or after a Stop, the field is null and
	/// this throws a NullReferenceException.
	/// </summary>
	public bool IsPlaying()
	{
		return timer.IsFinishedB();
	}
	/// <summary>
	/// The null guard lets this be called repeatedly, or before any Play, without error.
	/// </summary>
	public void StopAmbient()
	{
		if (timer != null)
		{
			CooldownTimer.RecycleTimer(timer);
			// Clearing the reference after handing the timer back means a later Stop does not hand
			// the same timer back again. Any query then throws until the next Play.
			timer = null;
		}
	}
	public bool IsPaused()
	{
		return timer.IsFinishedC();
	}
	public void PlaySpatialPitch(float duration){timer = CooldownTimer.CreateFinished(false);timer.RestartTimerFresh(duration);}
	public bool IsReady()
	{
		return timer.IsFinished();
	}
	public void StopSpatial()
	{
		if (timer != null)
		{
			// This family hands timers back through ReturnTimer, not RecycleTimer. Each Stop group
			// calls its own pool method.
			CooldownTimer.ReturnTimer(timer);
			timer = null;
		}
	}
	public void StopStereo()
	{
		if (timer != null)
		{
			CooldownTimer.FreeTimer(timer);
			timer = null;
		}
	}
	/// <summary>
	/// Gives the same result as IsPlaying, IsRunning, IsAudible and IsStillPlaying, since all of
	/// them read IsFinishedB.
	/// </summary>
	public bool IsActive()
	{
		return timer.IsFinishedB();
	}
	/// <summary>
	/// Creates the timer in paused mode but restarts it through RestartFinishedC, unlike
	/// PlayStereoPitch, which uses RestartTimerFresh.
	/// </summary>
	public void PlayStereoVolume(float duration){timer = CooldownTimer.CreatePaused(false);timer.RestartFinishedC(duration);}
	public void PlayLoopingDistance(float duration){timer = CooldownTimer.CreateIdle(false);timer.RestartTimer(duration);}
	public void ReleaseAmbient()
	{
		if (timer != null)
		{
			CooldownTimer.RecycleTimer(timer);
			timer = null;
		}
	}
	public void ClearAmbient()
	{
		if (timer != null)
		{
			CooldownTimer.RecycleTimer(timer);
			timer = null;
		}
	}
	public void PlayBurstDistance(float duration){timer = CooldownTimer.CreateTracked(false);timer.RestartTimer(duration);}
	public void PlayLoopingSpeed(float duration){timer = CooldownTimer.CreateIdle(false);timer.RestartFinishedLoop(duration);}
	public void QueueLoopingDistance(float duration){timer = CooldownTimer.CreateIdle(false);timer.RestartTimer(duration);}
	public void PlayBurstPan(float duration){timer = CooldownTimer.CreateTracked(true);timer.RestartFinishedAlt(duration);}
	public void StopLooping()
	{
		if (timer != null)
		{
			CooldownTimer.ReleaseTimer(timer);
			timer = null;
		}
	}
	public void PlayLoopingPan(float duration){timer = CooldownTimer.CreateIdle(true);timer.RestartFinishedAlt(duration);}
	public bool IsLoaded()
	{
		return timer.IsFinished();
	}
	public void ClearStereo()
	{
		if (timer != null)
		{
			CooldownTimer.FreeTimer(timer);
			timer = null;
		}
	}
	public void PlayAmbientGain(float duration){timer = CooldownTimer.CreateIdleLow(false);timer.ResetTimerTo(duration);}
	public void ResetAmbient()
	{
		if (timer != null)
		{
			CooldownTimer.RecycleTimer(timer);
			timer = null;
		}
	}
	public void PlayStereoPitch(float duration){timer = CooldownTimer.CreatePaused(false);timer.RestartTimerFresh(duration);}
	public void PlayBurstSpeed(float duration){timer = CooldownTimer.CreateTracked(false);timer.RestartFinishedLoop(duration);}
	/// <summary>
	/// IsDone, HasFinished and IsEnded read the same IsFinishedE check, so these four always agree.
	/// </summary>
	public bool IsFinished()
	{
		return timer.IsFinishedE();
	}
	public void PlayLoopingLevel(float duration){timer = CooldownTimer.CreateIdle(false);timer.RestartFinishedC(duration);}
	public void ClearSpatial()
	{
		if (timer != null)
		{
			CooldownTimer.ReturnTimer(timer);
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
			// The only Stop method that goes through DisposeTimer.
			CooldownTimer.DisposeTimer(timer);
			timer = null;
		}
	}
	public void PanLoopingQuiet(float duration){timer = CooldownTimer.CreateIdle(false);timer.RestartFinishedAlt(duration);}
	public void ClearLooping()
	{
		if (timer != null)
		{
			CooldownTimer.ReleaseTimer(timer);
			timer = null;
		}
	}
	public void PlayMuffledGain(float duration){timer = CooldownTimer.CreateIdleHigh(false);timer.ResetTimerTo(duration);}
	public bool IsDone()
	{
		return timer.IsFinishedE();
	}
	public bool HasFinished()
	{
		return timer.IsFinishedE();
	}
	public void PlayLoopingPitch(float duration){timer = CooldownTimer.CreateIdle(false);timer.RestartTimerFresh(duration);}
	public void ResetStereo()
	{
		if (timer != null)
		{
			CooldownTimer.FreeTimer(timer);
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
	public void PlaySpatialVolume(float duration){timer = CooldownTimer.CreateFinished(true);timer.RestartFinishedC(duration);}
	public void ResetSpatial()
	{
		if (timer != null)
		{
			CooldownTimer.ReturnTimer(timer);
			timer = null;
		}
	}
	public bool IsEnded()
	{
		return timer.IsFinishedE();
	}
	public void PlayMuffledPitch(float duration){timer = CooldownTimer.CreateIdleHigh(false);timer.RestartTimerFresh(duration);}
	public void PlayStereoDelay(float duration){timer = CooldownTimer.CreatePaused(false);timer.RestartFinishedB(duration);}
	public bool IsAvailable()
	{
		return timer.IsFinished();
	}
	public void PlaySpatialPan(float duration){timer = CooldownTimer.CreateFinished(false);timer.RestartFinishedAlt(duration);}
	public void PlayLoopingVolume(float duration){timer = CooldownTimer.CreateIdle(false);timer.RestartFinishedC(duration);}
	public bool IsPrepared()
	{
		return timer.IsFinished();
	}
	public void PlayBurstReverb(float duration){timer = CooldownTimer.CreateTracked(true);timer.RestartTimerPaused(duration);}
	public bool IsLooping()
	{
		return timer.IsFinishedD();
	}
	public void FlushSpatial()
	{
		if (timer != null)
		{
			CooldownTimer.ReturnTimer(timer);
			timer = null;
		}
	}
	public void PlaySpatialFade(float duration){timer = CooldownTimer.CreateFinished(false);timer.RestartFinishedTimer(duration);}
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
			CooldownTimer.ReturnTimer(timer);
			timer = null;
		}
	}
	public bool IsHalted()
	{
		return timer.IsFinishedC();
	}
	public void PlayStereoReverb(float duration){timer = CooldownTimer.CreatePaused(true);timer.RestartTimerPaused(duration);}
	public void PlayAmbientBoost(float duration){timer = CooldownTimer.CreateIdleLow(true);timer.ResetTimerTo(duration);}
	public bool IsStillPlaying()
	{
		return timer.IsFinishedB();
	}
	public void DisposeStereo()
	{
		if (timer != null)
		{
			CooldownTimer.FreeTimer(timer);
			timer = null;
		}
	}
	public bool IsRunning()
	{
		return timer.IsFinishedB();
	}
	public void PlayBurstGain(float duration){timer = CooldownTimer.CreateTracked(true);timer.ResetTimerTo(duration);}
	public void PlayBurstVolume(float duration){timer = CooldownTimer.CreateTracked(false);timer.RestartFinishedC(duration);}
	public bool IsAudible()
	{
		return timer.IsFinishedB();
	}
	public void PlayStereoFade(float duration){timer = CooldownTimer.CreatePaused(true);timer.RestartFinishedTimer(duration);}
	public void PlayBurstSide(float duration){timer = CooldownTimer.CreateTracked(true);timer.RestartFinishedAlt(duration);}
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
	public void PlayMuffledSpeed(float duration){timer = CooldownTimer.CreateIdleHigh(true);timer.RestartFinishedLoop(duration);}
	public bool IsSuspended()
	{
		return timer.IsFinishedC();
	}
	public bool IsRepeating()
	{
		return timer.IsFinishedD();
	}
	public bool IsFrozen()
	{
		return timer.IsFinishedC();
	}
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
		return timer.IsFinishedD();
	}
	public void PlayLoopingGain(float duration){timer = CooldownTimer.CreateIdle(true);timer.ResetTimerTo(duration);}
	public void PlaySpatialDistance(float duration){timer = CooldownTimer.CreateFinished(false);timer.RestartTimer(duration);}
	public void ReleaseStereo()
	{
		if (timer != null)
		{
			CooldownTimer.FreeTimer(timer);
			timer = null;
		}
	}
	public void PlayStereoDistance(float duration){timer = CooldownTimer.CreatePaused(true);timer.RestartTimer(duration);}
}
