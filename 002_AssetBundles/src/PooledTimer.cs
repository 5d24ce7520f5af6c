/// <summary>
/// Keeps countdown timers based on wall-clock DateTime.Now and tracks live ones in a shared static
/// array of 200 slots. The static Acquire and Create methods build that array lazily through
/// EnsurePool, construct a timer, record its slot index and store it there. The release methods
/// clear a slot only when it still holds that same instance. A timer notices expiry only when
/// UpdateRemaining runs, through GetRemaining, IsFinished or the TickAll and TickFirstSlots sweeps.
/// That first update raises both finished and finishPending, and ConsumeFinishPending then hands
/// the event out a single time.
/// </summary>
public class PooledTimer { 
      
    private static PooledTimer[] pool = null; 
    /// <summary>
    /// This fixed capacity bounds the array, both slot-finding scans and the TickAll sweep.
    /// </summary>
    private const int PoolSize = 200;        
    private System.DateTime endTime; 
      
    private System.DateTime startTime; 
      
    private int tag; 
      
    private bool finished; 
      
    private bool finishPending; 
      
    private float UpdateRemaining() 
    { 
        // Remaining time is recomputed against the current clock on every call.
        double TotalSeconds = (endTime - System.DateTime.Now).TotalSeconds; 
        // The first call after expiry sets both flags and reports 0. Later calls skip this branch
        // and return the negative seconds as they are.
        if (TotalSeconds <= 0.0 && !finished) 
        { 
            finished =(finishPending=true); 
            return 0f; 
        } 
        return (float)TotalSeconds; 
    }

    public static PooledTimer CreateUntil(System.DateTime until, int tag) 
    { 
        EnsurePool(); 
        PooledTimer timer = new PooledTimer(until, tag);
        timer.slotIndex = FindFreeSlotInFirstBlock(); 
        pool[timer.slotIndex] = timer; 
        return timer; 
    } 
      
    public float GetRemaining() 
    {
        return UpdateRemaining();
    } 
      
    public float GetProgress() 
    { 
        // Progress is elapsed time over total duration: with a 10 s countdown and 4 s left, 1 -
        // 4/10 = 0.6. A zero or negative span, as the parameterless constructor produces, reports
        // 1.
        double total = (double)(endTime - startTime).Ticks; 
        if (total <= 0.0) 
        { 
            return 1f; 
        } 
        return UnityEngine.Mathf.Clamp(1f - (float)((endTime - System.DateTime.Now).Ticks / total), 0f, 1f); 
    } 
      
    public bool PeekFinishPending() 
    { 
        if (finishPending) 
        { 
            finishPending = true; 
            return true; 
        } 
        return false; 
    }    
      
    /// <summary>
    /// A value of -1 means the timer is not held in the array. The release methods check this
    /// before indexing.
    /// </summary>
    private int slotIndex = -1;
      
    public PooledTimer() 
    { 
        ResetCountdown(0f); 
        tag = 0; 
    }
      
    private PooledTimer(float seconds) 
    { 
        ResetCountdown(seconds); 
    } 
      
    private PooledTimer(System.DateTime until, int tag) 
    { 
        // ResetCountdown sets startTime to now and clears both flags before endTime is
        // overwritten, so progress runs from creation to the given moment.
        ResetCountdown(0f); 
        this.tag = tag; 
        endTime = until; 
    }
      
    public float GetRemainingSeconds() 
    {
        return UpdateRemaining();
    }   
      
    public static void Release(PooledTimer timer) 
    { 
        // The identity check keeps a stale timer from clearing a slot that another timer now
        // holds. It also does nothing once ClearPool has dropped the array.
        if (timer != null && pool != null && timer.slotIndex >= 0 && pool[timer.slotIndex] == timer) 
        { 
            pool[timer.slotIndex] = null; 
            timer.slotIndex = -1; 
        } 
    } 
      
    public static PooledTimer CreateUntilChecked(System.DateTime until, int tag) 
    { 
        EnsurePool(); 
        PooledTimer timer = new PooledTimer(until, tag); 
        timer.slotIndex = FindFreeSlotInFirstBlock(); 
        pool[timer.slotIndex] = timer; 
        return timer; 
    } 
      
    public System.DateTime GetExpiryTime() 
    { 
        return endTime; 
    } 
      
    public int GetTag() 
    { 
        return tag; 
    } 
      
    public static void ReleaseInstance(PooledTimer timer) 
    { 
        if (timer != null && pool != null && timer.slotIndex >= 0 && pool[timer.slotIndex] == timer) 
        { 
            pool[timer.slotIndex] = null; 
            timer.slotIndex = -1; 
        } 
    } 
      
    public static PooledTimer AcquireNew() 
    { 
        EnsurePool(); 
        PooledTimer timer = new PooledTimer(); 
        timer.slotIndex = FindFreeSlotInFirstBlock(); 
        pool[timer.slotIndex] = timer; 
        return timer; 
    } 
      
    public static PooledTimer AcquireFirstFree() 
    { 
        EnsurePool(); 
        PooledTimer timer = new PooledTimer(); 
        timer.slotIndex = FindFreeSlot(); 
        pool[timer.slotIndex] = timer; 
        return timer; 
    } 
      
    public void StartCountdown(float seconds) 
    { 
        finished = (finishPending = false); 
        startTime = System.DateTime.Now; 
        endTime = startTime.AddSeconds((double)seconds); 
    } 
      
    public static void ClearPool() 
    { 
        // Timers still held keep their old slotIndex, and the next acquire builds a fresh empty
        // array.
        pool = null; 
    } 
      
    private PooledTimer(float seconds, int tag) 
    { 
        ResetCountdown(seconds); 
        this.tag = tag; 
    } 
      
    public static void ReleaseToPool(PooledTimer timer) 
    { 
        if (timer != null && pool != null && timer.slotIndex >= 0 && pool[timer.slotIndex] == timer) 
        { 
            pool[timer.slotIndex] = null; 
            timer.slotIndex = -1; 
        } 
    } 
      
    public static PooledTimer Acquire() 
    { 
        EnsurePool(); 
        PooledTimer timer = new PooledTimer(); 
        timer.slotIndex = FindFreeSlot(); 
        pool[timer.slotIndex] = timer; 
        return timer; 
    } 
      
    public static void TickAll() 
    { 
        if (pool != null) 
        { 
            // Sweeps every slot so held timers raise their flags on expiry even when nothing
            // queries them.
            for (int i = 0; i < PoolSize; i++) 
            { 
                if (pool[i] != null) 
                { 
                    pool[i].UpdateRemaining(); 
                } 
            } 
        } 
    } 
      
    private static int FindFreeSlot() 
    { 
        // A linear scan for the lowest empty slot, so freed slots are refilled first.
        for (int i = 0; i < PoolSize; i++) 
        { 
            int freeSlot; 
            if (pool[freeSlot = i] == null) 
            { 
                return freeSlot; 
            } 
        } 
        return 0; 
    } 
      
    private static int FindFreeSlotInFirstBlock() 
    { 
        for (int i = 0; i < PoolSize; i++) 
        { 
            int freeSlot; 
            if (pool[freeSlot = i] == null) 
            { 
                return freeSlot; 
            } 
        } 
        return 0; 
    } 
      
    public static PooledTimer Acquire(float seconds, int tag) 
    { 
        EnsurePool(); 
        PooledTimer timer = new PooledTimer(seconds, tag); 
        timer.slotIndex = FindFreeSlot(); 
        pool[timer.slotIndex] = timer; 
        return timer; 
    } 
      
    public static void TickFirstSlots() 
    { 
        if (pool != null) 
        { 
            // Only slots 0 to 64 are swept here. Timers in higher slots update only when read
            // directly or by TickAll.
            for (int i = 0; i < 65; i++) 
            { 
                if (pool[i] != null) 
                { 
                 pool[i].UpdateRemaining();   
                } 
            } 
        } 
    } 
      
    public static PooledTimer Acquire(System.DateTime until, int tag) 
    { 
        EnsurePool(); 
        PooledTimer timer = new PooledTimer(until, tag); 
        timer.slotIndex = FindFreeSlot(); 
        pool[timer.slotIndex] = timer; 
        return timer; 
    } 
      
    public bool IsFinished() 
    { 
        UpdateRemaining();
        return finished; 
    } 
      
    public void ResetCountdown(float seconds) 
    { 
        // Clearing both flags lets a timer that has already fired count down and fire again.
        finished = (finishPending = false); 
        startTime = System.DateTime.Now; 
        endTime = startTime.AddSeconds((double)seconds); 
    } 
      
    private static void EnsurePool() 
    { 
        if (pool == null) 
        { 
            pool = new PooledTimer[PoolSize]; 
            for (int i = 0; i < PoolSize; i++) 
            { 
                pool[i] = null; 
            } 
        } 
    } 
      
    public static PooledTimer Acquire(float seconds) 
    { 
        EnsurePool(); 
        PooledTimer timer = new PooledTimer(seconds); 
        timer.slotIndex = FindFreeSlot(); 
        pool[timer.slotIndex] = timer; 
        return timer; 
    } 
      
    public bool ConsumeFinishPending() 
    { 
        // This returns true once per expiry because it clears the flag it reports, unlike
        // IsFinished, which keeps returning true.
        if (finishPending) 
        { 
            finishPending = false; 
            return true; 
        } 
        return false; 
    } 
} 
