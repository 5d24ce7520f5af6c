/*
 * Keeps countdown timers in a fixed static pool of 2000 slots. CreateTracked allocates the pool on
 * first use, then stores each new timer in the first empty slot. StepAllTimers then advances every
 * stored timer by Time.deltaTime, scaled per timer. When a timer first reaches zero, it records
 * the overshoot ratio, raises a one-shot completion flag and dispatches its name through
 * EventDispatcher. ReleaseTimer and ClearPool remove timers from stepping.
 */
using System;
using UnityEngine;

public class CooldownTimer
{
    private const int MAX_COUNT = 2000;

    private string _cancelTime = "";
    private float _circuitDuration;
    private float _duration;
    private float _timer;
    /// <summary>
    /// Set once the countdown passes zero; it stops the finish block from running again until
    /// ResetTimerTo clears it.
    /// </summary>
    private bool IsInactive;
    private bool isCancelled;
    private float Ratio = 1f;

    private int _index = -1;
    private string _name;
    /// <summary>
    /// The constructors set this to -1 when their flag is false, so the timer's value grows instead
    /// of shrinking.
    /// </summary>
    private int _timerMultiply = 1;

    public static void SetActiveTag(string tagName)
    {
        CurrentTagName = tagName;
    }

    public static CooldownTimer CreateTracked(float duration, string timerName, bool WillDestroyTimerWithScene = true)
    {
        EnsureGameManager();

        var timer = new CooldownTimer(duration, timerName, WillDestroyTimerWithScene);
        timer._index = GetAvailableIndex();
        _timers[timer._index] = timer;

        return timer;
    }

    public static CooldownTimer CreateTracked(bool WillDestroyTimerOnLoad = true)
    {
        EnsureGameManager();
        var _timer = new CooldownTimer(WillDestroyTimerOnLoad);

        _timer._index = GetAvailableIndex();
        _timers[_timer._index] = _timer;

        return _timer;
    }

    public static CooldownTimer CreateTracked(float duration, bool WillDestroyTimerOnLoad = true)
    {
        EnsureGameManager();
        var _timer = new CooldownTimer(duration, WillDestroyTimerOnLoad);

        _timer._index = GetAvailableIndex();
        _timers[_timer._index] = _timer;

        return _timer;
    }

    /// <summary>
    /// The slot is cleared only if it still holds this exact timer, so a stale or already released
    /// timer cannot empty another timer's slot.
    /// </summary>
    public static void ReleaseTimer(CooldownTimer _timer)
    {
        if (_timer != null && _timers != null && _timer._index >= 0 && _timers[_timer._index] == _timer)
        {
            _timers[_timer._index] = null;
            _timer._index = -1;
        }
    }

    public float GetElapsed()
    {
        return _duration - _timer;
    }

    public bool IsFinished()
    {
        return IsInactive;
    }

    public static void ClearActiveTag()
    {
        CurrentTagName = "";
    }

    /// <summary>
    /// Returns the lowest null slot, so released slots are reused first.
    /// </summary>
    private static int GetAvailableIndex()
    {
        for (var i = 0; i < MAX_COUNT; i++)
            if (_timers[i] == null)
                return i;
        return 0;
    }

    public static void CountActiveD()
    {
        if (_timers != null)
        {
            var length = 0;
            for (var i = 0; i < MAX_COUNT; i++)
            {
                if (_timers[i] != null)
                    length += 1;
            }
        }
    }

    public float GetRatio()
    {
        return Ratio;
    }

    /// <summary>
    /// Restoring _name from _timeName re-arms the completion event, which UpdateTimer clears after
    /// dispatching it once.
    /// </summary>
    public void ResetTimerTo(float duration)
    {
        IsInactive = isCancelled = false;
        _duration = _timer = duration;
        _name = _timeName;
    }

    public float GetRemaining()
    {
        return _timer;
    }

    private static void EnsureGameManager()
    {
        if (_timers == null)
        {
            _timers = new CooldownTimer[MAX_COUNT];
            for (var i = 0; i < MAX_COUNT; i++)
                _timers[i] = null;
        }
    }

    public static void StepAllTimers()
    {
        if (_timers != null)
            for (var i = 0; i < MAX_COUNT; i++)
                if (_timers[i] != null)
                    _timers[i].UpdateTimer();
    }

    /// <summary>
    /// A timer whose tag filter equals the active tag is frozen and skips this step.
    /// </summary>
    private void UpdateTimer()
    {
        if (_cancelTime.Length > 0 && CurrentTagName.Length > 0 &&
            CurrentTagName.Equals(_cancelTime)) return;

        _timer -= Time.deltaTime * _circuitDuration * _timerMultiply;

        // With a duration of 2 and a value of -0.1 after the step, Ratio becomes 0.05, the share
        // of the duration overshot in the last frame.
        if (_timer <= 0f && !IsInactive)
        {
            //Make sure Ratio is zero at the end of timer.
            if (Mathf.Approximately(_duration, 0f))
                Ratio = 0f;
            else
                Ratio = Mathf.Abs(_timer / _duration);

            IsInactive = isCancelled = true;
            _timer = 0f;

            // Nulling the name after dispatch keeps the event to one firing per run.
            if (_name != null)
            {
                EventDispatcher.Instance.Dispatch(_name, 0f);
                _name = null;
            }
        }
    }

    public void SetTimeScale(float duration)
    {
        _circuitDuration = duration;
    }

    private CooldownTimer(float duration, bool WillDestroyTimerWithScene = true)
    {
        if (!WillDestroyTimerWithScene) _timerMultiply = -1;
        _circuitDuration = 1f;

        ResetTimerTo(duration);
    }

    public void SetTagFilter(string tagName)
    {
        _cancelTime = tagName;
    }

    public void ZeroRemaining()
    {
        _timer = 0f;
    }

    private CooldownTimer(float duration, string timerName, bool WillDestroyTimerWithScene = true)
    {
        if (!WillDestroyTimerWithScene) _timerMultiply = -1;
        _circuitDuration = 1f;

        ResetTimerTo(duration);
        // ResetTimerTo runs before _timeName is assigned, so it sets _name to null, and this line
        // then sets both names.
        _timeName = _name = timerName;
    }

    /// <summary>
    /// Dropping the array stops all stepping; the next CreateTracked allocates a fresh pool.
    /// </summary>
    public static void ClearPool()
    {
        _timers = null;
    }

    private CooldownTimer(bool WillDestroyTimerOnLoad = true)
    {
        if (!WillDestroyTimerOnLoad) _timerMultiply = -1;
        _circuitDuration = 1f;
        ResetTimerTo(0f);
    }

    /// <summary>
    /// Gives progress from 0 to 1; with a duration of 4 and 1 remaining, it returns 0.75.
    /// </summary>
    public float ComputeClampedC()
    {
        // Protect agains division by zero.
        // This way its still fully decreased.
        if (Mathf.Approximately(_duration, 0))
            return 1f;
        return Mathf.Clamp(1f - _timer / _duration, 0f, 1f);
    }

    /// <summary>
    /// Returns true once per completion and then clears the flag, so callers can react to a finish
    /// a single time.
    /// </summary>
    public bool TryConsumeFlagE()
    {
        if (isCancelled)
        {
            isCancelled = false;
            return true;
        }
        return false;
    }

    private static string CurrentTagName = "";
    private static CooldownTimer[] _timers = null;

    private string _timeName;
}
