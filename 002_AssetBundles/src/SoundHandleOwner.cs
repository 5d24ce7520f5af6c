/// <summary>
/// Holds one tracked CooldownTimer, created in the constructor from a duration, plus a loop count.
/// Every method other than the constructor does the same two steps. It returns the current timer
/// through CooldownTimer.ReleaseTimer and then clears Handle. So after any of them the object holds
/// no timer until a caller assigns the public field again, and which method is called makes no
/// difference.
/// </summary>
public class SoundHandleOwner
{
    /// <summary>
    /// Public and writable. The constructor sets it and every release method clears it to null, so
    /// callers must check for null after any of those methods has run.
    /// </summary>
    public CooldownTimer Handle;

    public void StopSound1()
    {
        CooldownTimer.ReleaseTimer(Handle);
        // Clearing the field after release stops this object from exposing a timer it has already
        // handed back. A second call passes null to ReleaseTimer.
        Handle = null;
    }
    public void PauseSound1()
    {
        CooldownTimer.ReleaseTimer(Handle);
        Handle = null;
    }
    public void FadeSound1()
    {
        CooldownTimer.ReleaseTimer(Handle);
        Handle = null;
    }
    public void FadeSound2()
    {
        CooldownTimer.ReleaseTimer(Handle);
        Handle = null;
    }
    public void PauseSound2()
    {
        CooldownTimer.ReleaseTimer(Handle);
        Handle = null;
    }
    public void StopSound2()
    {
        CooldownTimer.ReleaseTimer(Handle);
        Handle = null;
    }
    public void FadeSound3()
    {
        CooldownTimer.ReleaseTimer(Handle);
        Handle = null;
    }
    public void StopSound3()
    {
        CooldownTimer.ReleaseTimer(Handle);
        Handle = null;
    }
    public void PauseSound3()
    {
        CooldownTimer.ReleaseTimer(Handle);
        Handle = null;
    }
    public void MuteSound1()
    {
        CooldownTimer.ReleaseTimer(Handle);
        Handle = null;
    }
    public void ReleaseSound1()
    {
        CooldownTimer.ReleaseTimer(Handle);
        Handle = null;
    }
    public void StopSound4()
    {
        CooldownTimer.ReleaseTimer(Handle);
        Handle = null;
    }
    public void FadeSound4()
    {
        CooldownTimer.ReleaseTimer(Handle);
        Handle = null;
    }

    public void StopSound5()
    {
        CooldownTimer.ReleaseTimer(Handle);
        Handle = null;
    }
    public void StopSound6()
    {
        CooldownTimer.ReleaseTimer(Handle);
        Handle = null;
    }
    public void StopSound7()
    {
        CooldownTimer.ReleaseTimer(Handle);
        Handle = null;
    }
    public void FadeSound5()
    {
        CooldownTimer.ReleaseTimer(Handle);
        Handle = null;
    }
    public void PauseSound4()
    {
        CooldownTimer.ReleaseTimer(Handle);
        Handle = null;
    }
    public void ReleaseSound2()
    {
        CooldownTimer.ReleaseTimer(Handle);
        Handle = null;
    }
    public void StopSound8()
    {
        CooldownTimer.ReleaseTimer(Handle);
        Handle = null;
    }

    /// <summary>
    /// Defaults to 1, but the constructor overwrites it with its argument; for example, new
    /// SoundHandleOwner(2.5f, 3) leaves LoopCount at 3.
    /// </summary>
    public int LoopCount = 1;

    public SoundHandleOwner(float duration, int loopCount)
    {
        // Each instance owns a tracked timer from construction until one of the release methods
        // runs.
        Handle = CooldownTimer.CreateTracked(duration, true);
        LoopCount = loopCount;
    }
    
    public void MuteSound2()
    {
        CooldownTimer.ReleaseTimer(Handle);
        Handle = null;
    }
    public void FadeSound6()
    {
        CooldownTimer.ReleaseTimer(Handle);
        Handle = null;
    }
    public void StopSound9()
    {
        CooldownTimer.ReleaseTimer(Handle);
        Handle = null;
    }

    public void StopSound10()
    {
        CooldownTimer.ReleaseTimer(Handle);
        Handle = null;
    }
    public void ReleaseSound3()
    {
        CooldownTimer.ReleaseTimer(Handle);
        Handle = null;
    }
    public void MuteSound3()
    {
        CooldownTimer.ReleaseTimer(Handle);
        Handle = null;
    }
}
