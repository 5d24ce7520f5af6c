/*
 * Keeps a list of TextMeshPro labels, each with two optional objects, and ties them to one pooled
 * countdown timer. A caller registers labels, starts a countdown with a length and an optional
 * event name, then calls RefreshLabelsEnd repeatedly. Each refresh writes the remaining whole
 * seconds into every active label. When the timer reports its finish, the refresh hides each
 * entry's PopupRoot, shows its BackdropRoot and dispatches the event. The start methods release
 * any held timer before acquiring a new one, and the many pause and resume methods only flip the
 * flag that the refresh reads.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class TimerLabelPresenter{
    /// <summary>
    /// Registered labels in the order they were added; the register methods keep each label at most
    /// once, and only the clear and reset methods remove entries.
    /// </summary>
    private List<StatusPopup> labelEntries = new List<StatusPopup>();

    /// <summary>
    /// Null when no countdown is held; every Is/Has/TimerExists query just tests this for null, and
    /// every release path sets it back to null so the same timer is not released twice by this
    /// class.
    /// </summary>
    private PooledTimer countdownTimer;

    /// <summary>
    /// Read only by RefreshLabelsEnd; starting or releasing a countdown does not reset it, so a
    /// countdown started while paused stays silent until one of the methods that set it to false
    /// runs.
    /// </summary>
    private bool isPaused;

    /// <summary>
    /// Empty by default, which means no event is dispatched on finish; each start method overwrites
    /// it.
    /// </summary>
    private string finishEventName = "";

    /// <summary>
    /// Adds an entry only if no existing entry holds the same label, compared with Unity's object
    /// equality; calling again with a label already present returns early and keeps the first
    /// call's objects, even if new ones are passed.
    /// </summary>
    public void RegisterLabel(TextMeshProUGUI label, GameObject runningObject = null, GameObject finishedObject = null)
    {
        for (int i = 0; i < labelEntries.Count; i++)
        {
            if (!(labelEntries[i].StatusText != label))
            {
                return;
            }
        }
        StatusPopup entry = new StatusPopup();
        entry.StatusText = label;
        entry.PopupRoot = runningObject;
        entry.BackdropRoot = finishedObject;
        labelEntries.Add(entry);
    }

    /// <summary>
    /// Same checks and result as RegisterLabel; the other Register methods below do the same, so
    /// any of them keeps the one-entry-per-label rule.
    /// </summary>
    public void RegisterLabelCopy(TextMeshProUGUI label, GameObject runningObject = null, GameObject finishedObject = null)
    {
        for (int i = 0; i < labelEntries.Count; i++)
        {
            if (!(labelEntries[i].StatusText != label))
            {
                return;
            }
        }
        StatusPopup entry = new StatusPopup();
        entry.StatusText = label;
        entry.PopupRoot = runningObject;
        entry.BackdropRoot = finishedObject;
        labelEntries.Add(entry);
    }

    /// <summary>
    /// Releasing first hands the old timer back before the new one is acquired, so any finish it
    /// had pending is never seen by RefreshLabelsEnd; the event name from an earlier start is
    /// replaced, defaulting to none.
    /// </summary>
    public void StartCountdown(float seconds, string eventName = "")
    {
        ReleaseCountdownFinal();
        countdownTimer = PooledTimer.Acquire(seconds);
        finishEventName = eventName;
    }

    public void ReleaseCountdown()
    {
        if (countdownTimer != null)
        {
            PooledTimer.ReleaseToPool(countdownTimer);
            countdownTimer = null;
        }
    }

    /// <summary>
    /// Same shape as StartCountdown, but the old timer goes back through PooledTimer.Release rather
    /// than ReleaseToPool.
    /// </summary>
    public void RestartCountdown(float seconds, string eventName = "")
    {
        CancelCountdownLast();
        countdownTimer = PooledTimer.Acquire(seconds);
        finishEventName = eventName;
    }

    public bool IsCountdownSet()
    {
        return countdownTimer != null;
    }

    /// <summary>
    /// Entries are dropped without touching their objects, so a PopupRoot or BackdropRoot keeps
    /// whatever active state it had.
    /// </summary>
    public void ClearLabels()
    {
        labelEntries.Clear();
        ReleaseCountdown();
    }

    public void ReleaseCountdownAlt()
    {
        if (countdownTimer != null)
        {
            PooledTimer.ReleaseToPool(countdownTimer);
            countdownTimer = null;
        }
    }

    /// <summary>
    /// Pausing only stops RefreshLabelsEnd from acting; nothing here tells the timer itself to
    /// stop.
    /// </summary>
    public void PauseCountdown()
    {
        isPaused = true;
    }

    /// <summary>
    /// Differs from the other release methods only in using PooledTimer.ReleaseInstance.
    /// </summary>
    public void ReleaseCountdownWithNotify()
    {
        if (countdownTimer != null)
        {
            PooledTimer.ReleaseInstance(countdownTimer);
            countdownTimer = null;
        }
    }

    public void ResumeCountdown()
    {
        isPaused = false;
    }

    public void UnpauseCountdown()
    {
        isPaused = false;
    }

    public bool HasCountdown()
    {
        return countdownTimer != null;
    }

    public void SuspendCountdown()
    {
        isPaused = true;
    }

    public void ContinueCountdown()
    {
        isPaused = false;
    }

    public bool IsCountdownActive()
    {
        return countdownTimer != null;
    }

    /// <summary>
    /// Does nothing while no timer is held or while paused. Otherwise it checks for a finish first
    /// and updates text second, so on the finishing call the labels are still written after the
    /// objects switch.
    /// </summary>
    public void RefreshLabelsEnd()
    {
        if (countdownTimer != null && !isPaused)
        {
            // The finish work runs only in a call where this returns true; with no labels
            // registered, the event is still dispatched.
            if (countdownTimer.ConsumeFinishPending())
            {
                for (int i = 0; i < labelEntries.Count; i++)
                {
                    // Either object may be null because registration makes both optional, so each
                    // is checked separately.
                    if (null != labelEntries[i].PopupRoot)
                    {
                        labelEntries[i].PopupRoot.SetActive(value: false);
                    }
                    if (null != labelEntries[i].BackdropRoot)
                    {
                        labelEntries[i].BackdropRoot.SetActive(value: true);
                    }
                }
                // The null check matters because a start method can be given a null event name
                // explicitly.
                if (finishEventName != null && finishEventName.Length > 0)
                {
                    // The event carries 0 as its value.
                    EventDispatcher.Instance.Dispatch(finishEventName, 0f);
                }
            }
            for (int i = 0; i < labelEntries.Count; i++)
            {
                // Labels whose own object is inactive keep their old text; activeSelf ignores
                // parents, so a label under an inactive parent is still written.
                if (labelEntries[i].StatusText.gameObject.activeSelf)
                {
                    // The cast truncates toward zero: 59.7 seconds remaining shows as 59, and
                    // anything under one second shows as 0 before formatting.
                    labelEntries[i].StatusText.SetText(AppUtilities.FormatClockSeconds((int)countdownTimer.GetRemaining()), true);
                }
            }
        }
    }

    /// <summary>
    /// Releases through ReleaseCountdown, which uses ReleaseToPool, before acquiring, as
    /// StartCountdown does.
    /// </summary>
    public void ReplaceCountdown(float seconds, string eventName = "")
    {
        ReleaseCountdown();
        countdownTimer = PooledTimer.Acquire(seconds);
        finishEventName = eventName;
    }

    public bool HasActiveCountdown()
    {
        return countdownTimer != null;
    }

    public void ReplaceCountdownAlt(float seconds, string eventName = "")
    {
        ReleaseCountdown();
        countdownTimer = PooledTimer.Acquire(seconds);
        finishEventName = eventName;
    }

    public void ClearLabelsAndCancel()
    {
        labelEntries.Clear();
        ReleaseCountdownFinal();
    }

    public void HoldCountdown()
    {
        isPaused = true;
    }

    public bool TimerExists()
    {
        return countdownTimer != null;
    }

    public void ReleaseCountdownFinal()
    {
        if (countdownTimer != null)
        {
            PooledTimer.ReleaseToPool(countdownTimer);
            countdownTimer = null;
        }
    }

    public bool IsCountdownLive()
    {
        return countdownTimer != null;
    }

    public void FreezeCountdown()
    {
        isPaused = true;
    }

    /// <summary>
    /// Release, ReleaseToPool and ReleaseInstance are the three PooledTimer calls the release
    /// methods choose between; this group uses Release.
    /// </summary>
    public void CancelCountdown()
    {
        if (countdownTimer != null)
        {
            PooledTimer.Release(countdownTimer);
            countdownTimer = null;
        }
    }

    public void CancelCountdownAlt()
    {
        if (countdownTimer != null)
        {
            PooledTimer.Release(countdownTimer);
            countdownTimer = null;
        }
    }

    public void CancelCountdownSecond()
    {
        if (countdownTimer != null)
        {
            PooledTimer.Release(countdownTimer);
            countdownTimer = null;
        }
    }

    public void HaltCountdown()
    {
        isPaused = true;
    }

    /// <summary>
    /// Clears entries and hands the timer back through PooledTimer.Release.
    /// </summary>
    public void ResetAllLabels()
    {
        labelEntries.Clear();
        CancelCountdownOnce();
    }

    public bool IsCountdownRunning()
    {
        return countdownTimer != null;
    }

    public void StallCountdown()
    {
        isPaused = true;
    }

    public void ReplaceCountdownWithStop(float seconds, string eventName = "")
    {
        ReleaseCountdown();
        countdownTimer = PooledTimer.Acquire(seconds);
        finishEventName = eventName;
    }

    public void ClearLabelsAndStop()
    {
        labelEntries.Clear();
        ReleaseCountdownFinal();
    }

    public void ClearAllLabels()
    {
        labelEntries.Clear();
        ReleaseCountdownFinal();
    }

    public void ClearLabelList()
    {
        labelEntries.Clear();
        ReleaseCountdownFinal();
    }

    public void StillCountdown()
    {
        isPaused = true;
    }

    /// <summary>
    /// Like RestartCountdown; the suffix changes only which release method runs first.
    /// </summary>
    public void RestartCountdownFromFinish(float seconds, string eventName = "")
    {
        CancelCountdownAlt();
        countdownTimer = PooledTimer.Acquire(seconds);
        finishEventName = eventName;
    }

    public void RestartCountdownFromMMB(float seconds, string eventName = "")
    {
        CancelCountdown();
        countdownTimer = PooledTimer.Acquire(seconds);
        finishEventName = eventName;
    }

    public void BlockCountdown()
    {
        isPaused = true;
    }

    public void UnlockCountdown()
    {
        isPaused = false;
    }

    public void CancelCountdownOnce()
    {
        if (countdownTimer != null)
        {
            PooledTimer.Release(countdownTimer);
            countdownTimer = null;
        }
    }

    public void UnblockCountdown()
    {
        isPaused = false;
    }

    public void UnstallCountdown()
    {
        isPaused = false;
    }

    public void ClearLabelEntries()
    {
        labelEntries.Clear();
        ReleaseCountdownAlt();
    }

    public void LockCountdown()
    {
        isPaused = true;
    }

    public bool HasLiveCountdown()
    {
        return countdownTimer != null;
    }

    public void RegisterLabelNext(TextMeshProUGUI label, GameObject runningObject = null, GameObject finishedObject = null) {
        for (int i = 0; i < labelEntries.Count; i++) {
            if (!(labelEntries[i].StatusText != label)) {
                return;
            }
        }
        StatusPopup entry = new StatusPopup();
        entry.StatusText = label;
        entry.PopupRoot = runningObject;
        entry.BackdropRoot = finishedObject;
        labelEntries.Add(entry);
    }

    public void MuteCountdown()
    {
        isPaused = true;
    }

    public bool IsCountdownPresent()
    {
        return countdownTimer != null;
    }

    public void UnfreezeCountdown()
    {
        isPaused = false;
    }

    public void UnholdCountdown()
    {
        isPaused = false;
    }

    public void CancelCountdownLast()
    {
        if (countdownTimer != null)
        {
            PooledTimer.Release(countdownTimer);
            countdownTimer = null;
        }
    }

    /// <summary>
    /// Same as ClearLabels but through ReleaseCountdownOnce, which also uses ReleaseToPool.
    /// </summary>
    public void ResetLabels()
    {
        labelEntries.Clear();
        ReleaseCountdownOnce();
    }

    public void SilenceCountdown()
    {
        isPaused = true;
    }

    public void RegisterLabelBulk(TextMeshProUGUI label, GameObject runningObject = null, GameObject finishedObject = null) {
        for (int i = 0; i < labelEntries.Count; i++) {
            if (!(labelEntries[i].StatusText != label)) {
                return;
            }
        }
        StatusPopup entry = new StatusPopup();
        entry.StatusText = label;
        entry.PopupRoot = runningObject;
        entry.BackdropRoot = finishedObject;
        labelEntries.Add(entry);
    }

    public void UnsuspendCountdown()
    {
        isPaused = false;
    }

    public void QuietCountdown()
    {
        isPaused = true;
    }

    public bool HasRunningCountdown()
    {
        return countdownTimer != null;
    }

    /// <summary>
    /// The one clear method that gives the timer back through ReleaseInstance.
    /// </summary>
    public void ClearLabelsAndRelease()
    {
        labelEntries.Clear();
        ReleaseCountdownWithNotify();
    }

    public void RegisterLabelLast(TextMeshProUGUI label, GameObject runningObject = null, GameObject finishedObject = null) {
        for (int i = 0; i < labelEntries.Count; i++) {
            if (!(labelEntries[i].StatusText != label)) {
                return;
            }
        }
        StatusPopup entry = new StatusPopup();
        entry.StatusText = label;
        entry.PopupRoot = runningObject;
        entry.BackdropRoot = finishedObject;
        labelEntries.Add(entry);
    }

    public bool IsCountdownAlive()
    {
        return countdownTimer != null;
    }

    public void ThawCountdown()
    {
        isPaused = false;
    }

    public void SettleCountdown()
    {
        isPaused = true;
    }

    public void UnmuteCountdown()
    {
        isPaused = false;
    }

    /// <summary>
    /// Called by ResetLabels and RestartCountdownFromLecf; uses ReleaseToPool like
    /// ReleaseCountdown.
    /// </summary>
    public void ReleaseCountdownOnce()
    {
        if (countdownTimer != null)
        {
            PooledTimer.ReleaseToPool(countdownTimer);
            countdownTimer = null;
        }
    }

    public void ResetLabelsAndStop()
    {
        labelEntries.Clear();
        CancelCountdownAlt();
    }

    public void ResetLabelEntries()
    {
        labelEntries.Clear();
        CancelCountdownAlt();
    }

    public void DormantCountdown()
    {
        isPaused = true;
    }

    public bool HasCountdownSet()
    {
        return countdownTimer != null;
    }

    public void DeferCountdown()
    {
        isPaused = true;
    }

    public void IdleCountdown()
    {
        isPaused = true;
    }

    /// <summary>
    /// Clears entries and releases through PooledTimer.Release.
    /// </summary>
    public void ClearLabelsAndHalt()
    {
        labelEntries.Clear();
        CancelCountdown();
    }

    /// <summary>
    /// Releases through Release, then acquires the new timer.
    /// </summary>
    public void RestartCountdownFromOmon(float seconds, string eventName = "")
    {
        CancelCountdownOnce();
        countdownTimer = PooledTimer.Acquire(seconds);
        finishEventName = eventName;
    }

    public void RestartCountdownFromLecf(float seconds, string eventName = "")
    {
        ReleaseCountdownOnce();
        countdownTimer = PooledTimer.Acquire(seconds);
        finishEventName = eventName;
    }

    public bool IsCountdownHeld()
    {
        return countdownTimer != null;
    }

    public void WaitCountdown()
    {
        isPaused = true;
    }

    /// <summary>
    /// Same as ReleaseCountdownWithNotify.
    /// </summary>
    public void ReleaseCountdownWithNotifyAlt()
    {
        if (countdownTimer != null)
        {
            PooledTimer.ReleaseInstance(countdownTimer);
            countdownTimer = null;
        }
    }

    public void RestartCountdownFromMjcj(float seconds, string eventName = "")
    {
        ReleaseCountdownFinal();
        countdownTimer = PooledTimer.Acquire(seconds);
        finishEventName = eventName;
    }

    /// <summary>
    /// Sets the same flag as PauseCountdown and its many synonyms; any method that sets it to
    /// false, such as ResumeCountdown or ThawCountdown, undoes it.
    /// </summary>
    public void RestCountdown()
    {
        isPaused = true;
    }
}
