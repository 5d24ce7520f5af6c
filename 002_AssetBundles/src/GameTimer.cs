/*
 * Keeps one process-wide stopwatch in two static fields, a pause flag and an accumulated float,
 * that every method reads or writes, so there is no per-instance state and callers anywhere share
 * the same clock. The Advance methods add Time.deltaTime to the total only while unpaused, the
 * Pause and Resume methods flip the flag, the SetElapsedPreset methods overwrite the total with a
 * fixed number, and the GetElapsed methods return it. The flag starts true, so nothing accumulates
 * until some Resume method has run. Methods sharing a prefix have identical bodies, so any one of
 * them can stand in for another.
 */
using UnityEngine;

/// <summary>
/// Has only static members, so an instance created with new carries no state of its own and every
/// caller shares the two fields below.
/// </summary>
public class GameTimer
{
    /// <summary>
    /// Starts true, so the clock is frozen on first use; afterwards it holds whatever the last
    /// Pause or Resume call left, since no method toggles it.
    /// </summary>
    private static bool isPaused = true;
    /// <summary>
    /// Holds seconds when fed by the Advance methods, because Time.deltaTime is in seconds; presets
    /// replace it outright rather than adding to it.
    /// </summary>
    private static float elapsed = 0f;
    /// <summary>
    /// Adds the time since the last frame only when unpaused; called once per frame at 60 fps it
    /// adds about 0.0167, roughly 1 per second, but two Advance calls in the same frame add the
    /// delta twice.
    /// </summary>
    public static void AdvanceTimer1()
    {
        if (isPaused)
        {
            return;
        }
        // Time.deltaTime is scaled by Time.timeScale, so with timeScale 0 the total stays put even
        // while unpaused; inside FixedUpdate it returns the fixed step instead.
        elapsed += Time.deltaTime;
    }
    /// <summary>
    /// Same body as AdvanceTimer1; either can be used without changing results.
    /// </summary>
    public static void AdvanceTimer2()
    {
        if (isPaused)
        {
            return;
        }
        elapsed += Time.deltaTime;
    }
    /// <summary>
    /// Overwrites the total with a fixed value whatever the pause flag says; later Advance calls
    /// continue from it.
    /// </summary>
    public static void SetElapsedPreset1()
    {
        elapsed = 1991f;
    }
    /// <summary>
    /// Calling it while already paused changes nothing, and the total is kept, not cleared.
    /// </summary>
    public static void PauseTimer1()
    {
        isPaused = true;
    }
    /// <summary>
    /// Unpauses without resetting the total, so time resumes from wherever elapsed stood; it only
    /// grows once an Advance method is called afterwards.
    /// </summary>
    public static void ResumeTimer1()
    {
        isPaused = false;
    }
    public static void AdvanceTimer3()
    {
        if (isPaused)
        {
            return;
        }
        elapsed += Time.deltaTime;
    }
    public static void PauseTimer2()
    {
        isPaused = true;
    }
    public static void PauseTimer3()
    {
        isPaused = true;
    }
    /// <summary>
    /// Returns the shared total as is; it does not advance the clock, so a reader that never
    /// triggers an Advance call sees a fixed value.
    /// </summary>
    public static float GetElapsed1()
    {
        return elapsed;
    }
    public static void AdvanceTimer4()
    {
        if (isPaused)
        {
            return;
        }
        elapsed += Time.deltaTime;
    }
    public static void AdvanceTimer5()
    {
        if (isPaused)
        {
            return;
        }
        elapsed += Time.deltaTime;
    }
    public static void ResumeTimer2()
    {
        isPaused = false;
    }
    public static void ResumeTimer3()
    {
        isPaused = false;
    }
    /// <summary>
    /// Replaces rather than adds: after this preset and one unpaused Advance with a delta of 0.02,
    /// elapsed reads about 1768.02.
    /// </summary>
    public static void SetElapsedPreset2()
    {
        elapsed = 1768f;
    }
    public static void SetElapsedPreset3()
    {
        elapsed = 406f;
    }
    public static float GetElapsed2()
    {
        return elapsed;
    }
    public static float GetElapsed3()
    {
        return elapsed;
    }
    public static void PauseTimer4()
    {
        isPaused = true;
    }
    public static void AdvanceTimer6()
    {
        if (isPaused)
        {
            return;
        }
        elapsed += Time.deltaTime;
    }
    public static void AdvanceTimer7()
    {
        if (isPaused)
        {
            return;
        }
        elapsed += Time.deltaTime;
    }
    public static void PauseTimer5()
    {
        isPaused = true;
    }
    public static void ResumeTimer4()
    {
        isPaused = false;
    }
    public static float GetElapsed4()
    {
        return elapsed;
    }
    public static void ResumeTimer5()
    {
        isPaused = false;
    }
    public static void AdvanceTimer8()
    {
        if (isPaused)
        {
            return;
        }
        elapsed += Time.deltaTime;
    }
    public static float GetElapsed5()
    {
        return elapsed;
    }
    public static float GetElapsed6()
    {
        return elapsed;
    }
    public static void PauseTimer6()
    {
        isPaused = true;
    }
    public static void PauseTimer7()
    {
        isPaused = true;
    }
    public static void ResumeTimer6()
    {
        isPaused = false;
    }
    public static float GetElapsed7()
    {
        return elapsed;
    }
    /// <summary>
    /// Floats between 1024 and 2048 are spaced about 0.000122 apart, so per-frame deltas near
    /// 0.0167 still add to presets in this range with only tiny rounding.
    /// </summary>
    public static void SetElapsedPreset4()
    {
        elapsed = 1960f;
    }
    public static void SetElapsedPreset5()
    {
        elapsed = 159f;
    }
    public static void SetElapsedPreset6()
    {
        elapsed = 725f;
    }
    public static float GetElapsed8()
    {
        return elapsed;
    }
    /// <summary>
    /// The only preset that sets zero, so it is the one that returns the clock to its starting
    /// total; it leaves the pause flag untouched.
    /// </summary>
    public static void SetElapsedPreset7()
    {
        elapsed = 0f;
    }
    public static void SetElapsedPreset8()
    {
        elapsed = 1349f;
    }
    public static float GetElapsed9()
    {
        return elapsed;
    }
    public static void ResumeTimer7()
    {
        isPaused = false;
    }
    public static void SetElapsedPreset9()
    {
        elapsed = 106f;
    }
    public static void PauseTimer8()
    {
        isPaused = true;
    }
    public static void ResumeTimer8()
    {
        isPaused = false;
    }
    public static float GetElapsed10()
    {
        return elapsed;
    }
    /// <summary>
    /// A paused call returns before reading Time.deltaTime, so time spent paused is dropped rather
    /// than banked for later.
    /// </summary>
    public static void AdvanceTimer9()
    {
        if (isPaused)
        {
            return;
        }
        elapsed += Time.deltaTime;
    }
    public static float GetElapsed11()
    {
        return elapsed;
    }
    public static void SetElapsedPreset10()
    {
        elapsed = 22f;
    }
    public static void AdvanceTimer10()
    {
        if (isPaused)
        {
            return;
        }
        elapsed += Time.deltaTime;
    }
    public static void AdvanceTimer11()
    {
        if (isPaused)
        {
            return;
        }
        elapsed += Time.deltaTime;
    }
    public static void ResumeTimer9()
    {
        isPaused = false;
    }
    public static float GetElapsed12()
    {
        return elapsed;
    }
    /// <summary>
    /// Pause and Resume calls do not nest: one Resume after three Pauses fully unpauses, since the
    /// flag is a single bool, not a counter.
    /// </summary>
    public static void PauseTimer9()
    {
        isPaused = true;
    }
    public static float GetElapsed13()
    {
        return elapsed;
    }
    public static void PauseTimer10()
    {
        isPaused = true;
    }
    public static float GetElapsed14()
    {
        return elapsed;
    }
    public static void PauseTimer11()
    {
        isPaused = true;
    }
    public static void PauseTimer12()
    {
        isPaused = true;
    }
    public static void AdvanceTimer12()
    {
        if (isPaused)
        {
            return;
        }
        elapsed += Time.deltaTime;
    }
    public static float GetElapsed15()
    {
        return elapsed;
    }
    /// <summary>
    /// A preset set while paused holds that exact value until a Resume and then an Advance both
    /// happen.
    /// </summary>
    public static void SetElapsedPreset11()
    {
        elapsed = 1609f;
    }
    public static void SetElapsedPreset12()
    {
        elapsed = 411f;
    }
    public static void SetElapsedPreset13()
    {
        elapsed = 1635f;
    }
    public static float GetElapsed16()
    {
        return elapsed;
    }
    public static void PauseTimer13()
    {
        isPaused = true;
    }
    public static void ResumeTimer10()
    {
        isPaused = false;
    }
    public static void SetElapsedPreset14()
    {
        elapsed = 618f;
    }
    public static void PauseTimer14()
    {
        isPaused = true;
    }
    public static void SetElapsedPreset15()
    {
        elapsed = 1081f;
    }
    public static void SetElapsedPreset16()
    {
        elapsed = 1973f;
    }
    public static float GetElapsed17()
    {
        return elapsed;
    }
    public static void PauseTimer15()
    {
        isPaused = true;
    }
    public static void AdvanceTimer13()
    {
        if (isPaused)
        {
            return;
        }
        elapsed += Time.deltaTime;
    }
    public static void PauseTimer16()
    {
        isPaused = true;
    }
    public static void PauseTimer17()
    {
        isPaused = true;
    }
    public static void ResumeTimer11()
    {
        isPaused = false;
    }
    public static void SetElapsedPreset17()
    {
        elapsed = 1582f;
    }
    public static void SetElapsedPreset18()
    {
        elapsed = 1276f;
    }
    public static void PauseTimer18()
    {
        isPaused = true;
    }
    public static void AdvanceTimer14()
    {
        if (isPaused)
        {
            return;
        }
        elapsed += Time.deltaTime;
    }
    /// <summary>
    /// This method applies no cap of its own, so a slow frame adds its whole delta at once, limited
    /// only by Unity's Time.maximumDeltaTime.
    /// </summary>
    public static void AdvanceTimer15()
    {
        if (isPaused)
        {
            return;
        }
        elapsed += Time.deltaTime;
    }
    public static void SetElapsedPreset19()
    {
        elapsed = 339f;
    }
    public static void PauseTimer19()
    {
        isPaused = true;
    }
    public static void PauseTimer20()
    {
        isPaused = true;
    }
    public static void ResumeTimer12()
    {
        isPaused = false;
    }
    public static float GetElapsed18()
    {
        return elapsed;
    }
    public static void AdvanceTimer16()
    {
        if (isPaused)
        {
            return;
        }
        elapsed += Time.deltaTime;
    }
    public static void PauseTimer21()
    {
        isPaused = true;
    }
    public static void ResumeTimer13()
    {
        isPaused = false;
    }
    public static void AdvanceTimer17()
    {
        if (isPaused)
        {
            return;
        }
        elapsed += Time.deltaTime;
    }
    public static void ResumeTimer14()
    {
        isPaused = false;
    }
    public static void AdvanceTimer18()
    {
        if (isPaused)
        {
            return;
        }
        elapsed += Time.deltaTime;
    }
    public static void ResumeTimer15()
    {
        isPaused = false;
    }
    /// <summary>
    /// Because the field is static, the value survives scene loads; apart from the Advance methods,
    /// only a preset call changes it.
    /// </summary>
    public static float GetElapsed19()
    {
        return elapsed;
    }
    public static void AdvanceTimer19()
    {
        if (isPaused)
        {
            return;
        }
        elapsed += Time.deltaTime;
    }
    public static void ResumeTimer16()
    {
        isPaused = false;
    }
    public static void SetElapsedPreset20()
    {
        elapsed = 992f;
    }
    public static float GetElapsed20()
    {
        return elapsed;
    }
    public static void PauseTimer22()
    {
        isPaused = true;
    }
    public static void SetElapsedPreset21()
    {
        elapsed = 1363f;
    }
    public static void AdvanceTimer20()
    {
        if (isPaused)
        {
            return;
        }
        elapsed += Time.deltaTime;
    }
    public static void AdvanceTimer21()
    {
        if (isPaused)
        {
            return;
        }
        elapsed += Time.deltaTime;
    }
    public static void AdvanceTimer22()
    {
        if (isPaused)
        {
            return;
        }
        elapsed += Time.deltaTime;
    }
    public static void AdvanceTimer23()
    {
        if (isPaused)
        {
            return;
        }
        elapsed += Time.deltaTime;
    }
    public static float GetElapsed21()
    {
        return elapsed;
    }
    public static void SetElapsedPreset22()
    {
        elapsed = 1649f;
    }
    public static void SetElapsedPreset23()
    {
        elapsed = 165f;
    }
    public static float GetElapsed22()
    {
        return elapsed;
    }
    public static void ResumeTimer17()
    {
        isPaused = false;
    }
    public static void SetElapsedPreset24()
    {
        elapsed = 424f;
    }
    public static float GetElapsed23()
    {
        return elapsed;
    }
    public static float GetElapsed24()
    {
        return elapsed;
    }
    /// <summary>
    /// Pausing neither reads nor changes elapsed, so a GetElapsed call right after returns the same
    /// number as right before.
    /// </summary>
    public static void PauseTimer23()
    {
        isPaused = true;
    }
    public static float GetElapsed25()
    {
        return elapsed;
    }
    public static float GetElapsed26()
    {
        return elapsed;
    }
    public static void ResumeTimer18()
    {
        isPaused = false;
    }
    public static void AdvanceTimer24()
    {
        if (isPaused)
        {
            return;
        }
        elapsed += Time.deltaTime;
    }
    public static float GetElapsed27()
    {
        return elapsed;
    }
    public static void AdvanceTimer25()
    {
        if (isPaused)
        {
            return;
        }
        elapsed += Time.deltaTime;
    }
    public static void AdvanceTimer26()
    {
        if (isPaused)
        {
            return;
        }
        elapsed += Time.deltaTime;
    }
    public static void PauseTimer24()
    {
        isPaused = true;
    }
    public static void AdvanceTimer27()
    {
        if (isPaused)
        {
            return;
        }
        elapsed += Time.deltaTime;
    }
    public static float GetElapsed28()
    {
        return elapsed;
    }
    /// <summary>
    /// Resuming twice is harmless; the second call leaves the flag false as it was.
    /// </summary>
    public static void ResumeTimer19()
    {
        isPaused = false;
    }
    public static void PauseTimer25()
    {
        isPaused = true;
    }
    public static void SetElapsedPreset25()
    {
        elapsed = 353f;
    }
    public static void ResumeTimer20()
    {
        isPaused = false;
    }
    public static void SetElapsedPreset26()
    {
        elapsed = 1181f;
    }
    public static void SetElapsedPreset27()
    {
        elapsed = 108f;
    }
    /// <summary>
    /// Order matters within a frame: a GetElapsed call placed before this returns the earlier
    /// total, one placed after includes this frame's delta.
    /// </summary>
    public static void AdvanceTimer28()
    {
        if (isPaused)
        {
            return;
        }
        elapsed += Time.deltaTime;
    }
    public static void AdvanceTimer29()
    {
        if (isPaused)
        {
            return;
        }
        elapsed += Time.deltaTime;
    }
    public static float GetElapsed29()
    {
        return elapsed;
    }
    public static float GetElapsed30()
    {
        return elapsed;
    }
    public static void ResumeTimer21()
    {
        isPaused = false;
    }
    public static void ResumeTimer22()
    {
        isPaused = false;
    }
    public static void AdvanceTimer30()
    {
        if (isPaused)
        {
            return;
        }
        elapsed += Time.deltaTime;
    }
    public static void AdvanceTimer31()
    {
        if (isPaused)
        {
            return;
        }
        elapsed += Time.deltaTime;
    }
    /// <summary>
    /// Like every Advance method it touches elapsed only, never the pause flag.
    /// </summary>
    public static void AdvanceTimer32()
    {
        if (isPaused)
        {
            return;
        }
        elapsed += Time.deltaTime;
    }
    public static void PauseTimer26()
    {
        isPaused = true;
    }
    /// <summary>
    /// Leaves the clock frozen until a Resume method runs; it does not report whether the timer was
    /// already paused.
    /// </summary>
    public static void PauseTimer27()
    {
        isPaused = true;
    }
}
