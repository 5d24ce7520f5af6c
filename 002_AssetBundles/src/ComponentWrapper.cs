using ODPLEGCOEDI = StoryStepExportVars;
using GLOOFHCHJHD = FadeOutAction;
using UnityEngine;

/// <summary>
/// Wraps one StoryStep3 and hands it out as any of many specific step kinds. It also runs advance
/// requests for the step, either at once, after a delay, or queued behind a delay still pending. It
/// owns one CooldownTimer that can be released and later recreated.
/// </summary>
public class ComponentWrapper
{
	/// <summary>
	/// Every StartPulse and StartPulseWithDelay call sets this to true first. Only the immediate
	/// branch of StartPulse clears it, so a queued or delayed request leaves it true.
	/// </summary>
	private bool isDeferred;

	/// <summary>
	/// Holds at most one delayed advance at a time. While it is set, every new request goes to
	/// queuedPulses instead of starting.
	/// </summary>
	private SoundHandleOwner pendingPulse;

	private StoryStep3 step;

	/// <summary>
	/// Null after ReleaseStateAndPending. Any member that calls EnsureTrackedTimer or
	/// EnsureIdleTimer creates a fresh one.
	/// </summary>
	private CooldownTimer timer;

	/// <summary>
	/// First-in, first-out list of requests waiting behind pendingPulse. Tolerance holds the delay
	/// and Count holds the step count. ReleaseStateAndPending does not clear it.
	/// </summary>
	private System.Collections.Generic.List<ScaleSettings> queuedPulses = new System.Collections.Generic.List<ScaleSettings>();

	/// <summary>
	/// Leaves step null. The cast accessors then return null without logging, but
	/// ComponentHasEnded, ComponentIsActive and GetComponentStatus throw NullReferenceException.
	/// </summary>
	public ComponentWrapper()
	{
		EnsureTrackedTimer();
	}

	/// <summary>
	/// Creates a timer only when none exists. The kind is fixed by whichever of EnsureTrackedTimer
	/// or EnsureIdleTimer runs first after the field becomes null, and an existing timer is never
	/// swapped for the other kind.
	/// </summary>
	private void EnsureTrackedTimer()
	{
		if (timer == null)
		{
			timer = CooldownTimer.CreateTracked(false);
		}
	}

	/// <summary>
	/// The timer is created before the step is stored, so a wrapper always starts with a tracked
	/// timer.
	/// </summary>
	public ComponentWrapper(StoryStep3 initialStep)
	{
		EnsureTrackedTimer();
		step = initialStep;
	}

	/// <summary>
	/// All As* accessors follow this pattern. A step of the target type is returned as is. A step
	/// of another type throws InvalidCastException, which is logged and turned into null. A null
	/// step casts to null with no exception and no log entry, so null can mean either "no step" or
	/// "wrong kind".
	/// </summary>
	public AvatarStep2 AsGHBDFPINMNE()
	{
		try
		{
			// Casting through object lets this compile however the target type relates to
			// StoryStep3. The type is checked only at run time.
			return (AvatarStep2)step;
		}
		catch (System.Exception ex)
		{
			// Only a failed cast reaches this handler. Callers that probe several kinds in turn
			// get one log entry per miss.
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	/// <summary>
	/// Same cast pattern, logged through LogExceptionViaInternal. Accessors with the same target
	/// type differ only in which AppUtilities logging helper they call.
	/// </summary>
	public AvatarHideStep AsHFLGFPCLPNNAlt()
	{
		try
		{
			return (AvatarHideStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionViaInternal(ex);
			return null;
		}
	}

	/// <summary>
	/// Recreates a tracked timer as a side effect if ReleaseStateAndPending has run, even though
	/// only the step is returned.
	/// </summary>
	public StoryStep3 GetComponentState()
	{
		// Runs before the return, so reading the step after a release leaves the wrapper holding a
		// timer again.
		EnsureTrackedTimer();
		return step;
	}

	public TutorialStep AsBECFKKLHHDEAlt()
	{
		try
		{
			return (TutorialStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public StepTracker AsAJODEJFJICN()
	{
		try
		{
			return (StepTracker)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionPrefixNo(ex);
			return null;
		}
	}

	public PhaseTrack AsMAKLPNFOABC()
	{
		try
		{
			return (PhaseTrack)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	/// <summary>
	/// Creates a tracked timer only when none exists. An idle timer made earlier by EnsureIdleTimer
	/// is returned unchanged.
	/// </summary>
	public CooldownTimer GetStateHandleCreated()
	{
		EnsureTrackedTimer();
		return timer;
	}

	public TimedSoundCue AsBAJKEDPHOFG()
	{
		try
		{
			return (TimedSoundCue)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public TutorialStep2 AsHHGPGNBKOJI()
	{
		try
		{
			return (TutorialStep2)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public StoryChatMessage AsAIENIIOGNNEAlt()
	{
		try
		{
			return (StoryChatMessage)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public LayerShowCommand AsPPMMFLPHJMKAlt2()
	{
		try
		{
			return (LayerShowCommand)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionViaInternal(ex);
			return null;
		}
	}

	public ChatStep AsLEILEFBLPPDAlt()
	{
		try
		{
			return (ChatStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public SourceLoadCommand AsCDPJLFOMPHEAlt()
	{
		try
		{
			return (SourceLoadCommand)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public ClearStep AsCLEHBKPMEOKAlt()
	{
		try
		{
			return (ClearStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public DelayStep AsKJCFDJCKGKM()
	{
		try
		{
			return (DelayStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public EnvironmentFade AsBGFNHBBAIMO()
	{
		try
		{
			return (EnvironmentFade)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public StoryChatMessage AsAIENIIOGNNE()
	{
		try
		{
			return (StoryChatMessage)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionPrefixNo(ex);
			return null;
		}
	}

	/// <summary>
	/// Makes the same call as ComponentIsActive. Throws NullReferenceException when no step is set.
	/// </summary>
	public bool ComponentHasEnded()
	{
		return step.WaitsForInput();
	}

	public HideAdsStep AsOGNEBGCOKOF()
	{
		try
		{
			return (HideAdsStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public VariableCondition AsHFIKIHBJOJFAlt()
	{
		try
		{
			return (VariableCondition)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionPrefixNo(ex);
			return null;
		}
	}

	public AvatarStep AsACELFJHEEAC()
	{
		try
		{
			return (AvatarStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public StoryStepChoiceMeta AsOOMPODJFMKK()
	{
		try
		{
			return (StoryStepChoiceMeta)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public SyncAvatarCommand AsMIMILELNHEB()
	{
		try
		{
			return (SyncAvatarCommand)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public DelayCommand2 AsOPMAEPMOBEM()
	{
		try
		{
			return (DelayCommand2)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionPrefixNo(ex);
			return null;
		}
	}

	public AvatarSyncTask AsPPDLGNILMDLAlt()
	{
		try
		{
			return (AvatarSyncTask)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionPrefixNo(ex);
			return null;
		}
	}

	public EnvironmentSetStep AsABNIKMLKJNM()
	{
		try
		{
			return (EnvironmentSetStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public AvatarSnapshotTask AsCDANABGMPBJAlt()
	{
		try
		{
			return (AvatarSnapshotTask)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public TimedStep AsEEDGBFEMMFP()
	{
		try
		{
			return (TimedStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionViaInternal(ex);
			return null;
		}
	}

	public DialogReadInputStep AsJIFIGDAEOHL()
	{
		try
		{
			return (DialogReadInputStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	/// <summary>
	/// Null-safe: returns false when no step is set.
	/// </summary>
	public bool HasComponentEnded()
	{
		return step != null && step.IsAtCheckpoint();
	}

	public StepController AsCJGBGHGMACIAlt2()
	{
		try
		{
			return (StepController)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionViaInternal(ex);
			return null;
		}
	}

	public AvatarUnlockAction AsMEOHDBDIPLLAlt()
	{
		try
		{
			return (AvatarUnlockAction)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public UseLayersStep AsIFEOHJJIHDF()
	{
		try
		{
			return (UseLayersStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public StopMusicStep AsMNGNGAHDDAIAlt()
	{
		try
		{
			return (StopMusicStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public IdentifiedChoice AsOFGBOMAGCJJ()
	{
		try
		{
			return (IdentifiedChoice)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public CheckpointLoader AsLGDNMBBEFML()
	{
		try
		{
			return (CheckpointLoader)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public PhaseTrack AsMAKLPNFOABCAlt()
	{
		try
		{
			return (PhaseTrack)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionViaInternal(ex);
			return null;
		}
	}

	/// <summary>
	/// Does nothing unless a delayed advance is pending. Queued requests are not affected.
	/// </summary>
	public void ResumeComponentTimer()
	{
		if (pendingPulse != null)
		{
			pendingPulse.Handle.ZeroRemaining();
		}
	}

	public ScriptedStep AsNOEJNMJIJPPAlt2()
	{
		try
		{
			return (ScriptedStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public ChatOpenCommand AsJJLFKJJLPJC()
	{
		try
		{
			return (ChatOpenCommand)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public SubtitleItem AsMPEKHFGHOIH()
	{
		try
		{
			return (SubtitleItem)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	/// <summary>
	/// Advances the step by steps, now or after delay, or queues the request if a delayed advance
	/// is already pending. Delays of 0.001 or less count as immediate: 0.0005 advances now, 0.002
	/// becomes pending.
	/// </summary>
	public void StartPulse(float delay = 0f, int steps = 1)
	{
		// Runs before any branch, so the immediate branch always has a timer to reset.
		EnsureTrackedTimer();
		// Set before branching so that both the queued and the delayed path report the wrapper as
		// deferred.
		isDeferred = true;
		// Checked first, so while one delay runs, even a zero-delay request waits its turn rather
		// than overtaking it.
		if (pendingPulse != null)
		{
			ScaleSettings item = new ScaleSettings
			{
				Tolerance = delay,
				Count = steps
			};
			queuedPulses.Add(item);
		}
		else if (delay > 0.001f)
		{
			// The only place a new pending pulse starts from a fresh request. The queue is drained
			// one entry at a time by AdvancePulseQueue.
			pendingPulse = new SoundHandleOwner(delay, steps);
		}
		else if (step != null)
		{
			// Cleared only here, after confirming there is a step to advance.
			isDeferred = false;
			// Runs before Advance, so anything Advance does with this wrapper's timer starts from
			// zero.
			timer.ResetTimerTo(0f);
			step.Advance(steps);
		}
	}

	/// <summary>
	/// Moves the pending or queued requests forward by at most one action per call. While a pulse
	/// is pending, the queue is not touched.
	/// </summary>
	public void AdvancePulseQueue()
	{
		if (pendingPulse != null)
		{
			// The queue is only consulted on a call where no pulse is pending, so queued requests
			// wait for the pending one to finish.
			if (pendingPulse.Handle.TryConsumeFlagE())
			{
				// The pending pulse is faded before its advance is requested and before the
				// reference is dropped.
				pendingPulse.FadeSound1();
				// pendingPulse is still set at this point, so StartPulse appends this advance to
				// queuedPulses with zero delay instead of running it. It runs on a later call,
				// after any requests queued earlier. Clearing pendingPulse before this call would
				// run it here instead.
				StartPulse(0f, pendingPulse.LoopCount);
				// Clearing after StartPulse lets the next call drain the queue.
				pendingPulse = null;
			}
		}
		else if (queuedPulses.Count > 0)
		{
			// pendingPulse is null here, so StartPulse never re-queues the entry. It either
			// advances now or makes the entry the new pending pulse, which holds back the rest of
			// the queue.
			StartPulse(queuedPulses[0].Tolerance, queuedPulses[0].Count);
			// Removed only after StartPulse has read it. For example, entries (2, 1) and (0, 3)
			// take two calls to start, and the second one waits until the first one's delay is
			// over.
			queuedPulses.RemoveAt(0);
		}
	}

	/// <summary>
	/// Hands the timer back and drops any pending pulse. queuedPulses and isDeferred are left as
	/// they are, so a later AdvancePulseQueue call can still start queued requests.
	/// </summary>
	public void ReleaseStateAndPending()
	{
		// After this the field is set to null, so this wrapper never touches the returned timer
		// again. Later Ensure* calls create a new one.
		CooldownTimer.ReleaseTimer(timer);
		timer = null;
		if (pendingPulse != null)
		{
			// Faded before the reference is dropped, matching the order used when a pulse finishes
			// in AdvancePulseQueue.
			pendingPulse.FadeSound1();
			pendingPulse = null;
		}
	}

	/// <summary>
	/// Throws NullReferenceException when no step is set.
	/// </summary>
	public StoryStep3.StepKind GetComponentStatus()
	{
		return step.Kind;
	}

	public bool IsDeferred()
	{
		return isDeferred;
	}

	public HideHintsAction AsJIOEJBNNBAIAlt()
	{
		try
		{
			return (HideHintsAction)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public NoteDialog AsMEBDAEFDBND()
	{
		try
		{
			return (NoteDialog)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public HideHintsAction AsJIOEJBNNBAIAlt2()
	{
		try
		{
			return (HideHintsAction)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public ChatOpenCommand AsJJLFKJJLPJCAlt()
	{
		try
		{
			return (ChatOpenCommand)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	/// <summary>
	/// Variant of StartPulse. It ensures an idle timer instead of a tracked one, uses 298 as the
	/// delay threshold, and keeps isDeferred true even after an immediate advance.
	/// </summary>
	public void StartPulseWithDelay(float delay = 0f, int steps = 1)
	{
		// An existing tracked timer is kept, so the idle kind applies only if no timer exists.
		EnsureIdleTimer();
		isDeferred = true;
		if (pendingPulse != null)
		{
			ScaleSettings item = new ScaleSettings
			{
				Tolerance = delay,
				Count = steps
			};
			queuedPulses.Add(item);
		}
		else if (delay > 298f)
		{
			// Only delays above 298 become pending. 300 waits, while 298 or 10 advance at once
			// when a step is set.
			pendingPulse = new SoundHandleOwner(delay, steps);
		}
		else if (step != null)
		{
			// Unlike StartPulse, the immediate path leaves the wrapper reported as deferred.
			isDeferred = true;
			// Runs before Advance, as in StartPulse, but restarts the timer with 1513 instead of
			// resetting it to zero.
			timer.ResetTimerTo(1513f);
			step.Advance(steps);
		}
	}

	/// <summary>
	/// Counterpart of EnsureTrackedTimer that creates an idle timer. It too does nothing when any
	/// timer exists.
	/// </summary>
	private void EnsureIdleTimer()
	{
		if (timer == null)
		{
			timer = CooldownTimer.CreateTracked(false);
		}
	}

	public FadeStep2 AsHNAPCDKDFJL()
	{
		try
		{
			return (FadeStep2)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public OneShotStep AsOIKNHAPABJE()
	{
		try
		{
			return (OneShotStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	/// <summary>
	/// Creates an idle timer only when none exists. An existing tracked timer is returned
	/// unchanged.
	/// </summary>
	public CooldownTimer GetStateHandle()
	{
		EnsureIdleTimer();
		return timer;
	}

	public DummyStep AsMFPIBFOMILO()
	{
		try
		{
			return (DummyStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public StepTracker AsAJODEJFJICNAlt2()
	{
		try
		{
			return (StepTracker)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public EmotionStep AsOBDELBMLBCB()
	{
		try
		{
			return (EmotionStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public NpcPropDisableTask AsJFICCJNEHLL()
	{
		try
		{
			return (NpcPropDisableTask)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public IndexedSetStep AsKFDMKOKJJMD()
	{
		try
		{
			return (IndexedSetStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public AvatarSnapshotTask AsCDANABGMPBJ()
	{
		try
		{
			return (AvatarSnapshotTask)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public HideHintsAction AsJIOEJBNNBAI()
	{
		try
		{
			return (HideHintsAction)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionViaInternal(ex);
			return null;
		}
	}

	public ScreenShakeStep AsLKLOGFLFCOL()
	{
		try
		{
			return (ScreenShakeStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionPrefixNo(ex);
			return null;
		}
	}

	/// <summary>
	/// Does nothing unless a delayed advance is pending.
	/// </summary>
	public void PauseComponentTimer()
	{
		if (pendingPulse != null)
		{
			pendingPulse.Handle.ZeroRemaining();
		}
	}

	public DialogueCommand AsLPKMJLLFNPPAlt()
	{
		try
		{
			return (DialogueCommand)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionPrefixNo(ex);
			return null;
		}
	}

	public LocalizedTextCommand AsJLIHCPIJPBLAlt()
	{
		try
		{
			return (LocalizedTextCommand)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public AvatarStep3 AsGMMJLFCGCLK()
	{
		try
		{
			return (AvatarStep3)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public HintBubble AsJLJIFLICJIA()
	{
		try
		{
			return (HintBubble)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public CompletableStep AsFGMEMIKMBFAAlt2()
	{
		try
		{
			return (CompletableStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionPrefixNo(ex);
			return null;
		}
	}

	public CheckpointLoader AsLGDNMBBEFMLAlt()
	{
		try
		{
			return (CheckpointLoader)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public HideAdsStep AsOGNEBGCOKOFAlt2()
	{
		try
		{
			return (HideAdsStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public SceneCommand AsGIFPHOLBNAJAlt2()
	{
		try
		{
			return (SceneCommand)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public StoryChoiceDialog AsPPJLDNGBBBJAlt()
	{
		try
		{
			return (StoryChoiceDialog)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public LayerLoadTask AsLBBOEDODNHP()
	{
		try
		{
			return (LayerLoadTask)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public StoryChoiceNode AsAHKJIKNEOEC()
	{
		try
		{
			return (StoryChoiceNode)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public FadeInAction AsFDABFDDHLGK()
	{
		try
		{
			return (FadeInAction)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public ProgressStep AsFHFDJEILIEN()
	{
		try
		{
			return (ProgressStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public StoryChoiceDialog AsPPJLDNGBBBJ()
	{
		try
		{
			return (StoryChoiceDialog)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public LayerShowCommand AsPPMMFLPHJMK()
	{
		try
		{
			return (LayerShowCommand)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionPrefixNo(ex);
			return null;
		}
	}

	public SetPovStep AsHEIKFBMIMFPAlt()
	{
		try
		{
			return (SetPovStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionPrefixNo(ex);
			return null;
		}
	}

	public UncacheAssetPackTask AsJGEKGLHLDLI()
	{
		try
		{
			return (UncacheAssetPackTask)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public AvatarQueryCommand AsAJJOBNIMMCB()
	{
		try
		{
			return (AvatarQueryCommand)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public CutsceneStep AsOBCGPCKMCNK()
	{
		try
		{
			return (CutsceneStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionViaInternal(ex);
			return null;
		}
	}

	public InputStep AsCIIPKBNDKCE()
	{
		try
		{
			return (InputStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public AvatarDressingStep AsONPCLALJGNE()
	{
		try
		{
			return (AvatarDressingStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public StepController AsCJGBGHGMACI()
	{
		try
		{
			return (StepController)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionViaInternal(ex);
			return null;
		}
	}

	/// <summary>
	/// Unlike the plain casts, this accepts only the exact type AvatarSetupAction. A derived type
	/// returns null without logging.
	/// </summary>
	public AvatarSetupAction AsOEHNCELHPAOAlt2()
	{
		try
		{
			// A null step throws NullReferenceException from GetType. That is the case the handler
			// logs, not a cast failure.
			if (step.GetType() == typeof(AvatarSetupAction))
			{
				return (AvatarSetupAction)step;
			}
			return null;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionPrefixNo(ex);
			return null;
		}
	}

	public StoryChoiceNode AsAHKJIKNEOECAlt()
	{
		try
		{
			return (StoryChoiceNode)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionPrefixNo(ex);
			return null;
		}
	}

	public RangedRandomAction AsAOPEDCDFLCN()
	{
		try
		{
			return (RangedRandomAction)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	/// <summary>
	/// Same exact-type check as AsOEHNCELHPAO, logged through LogExceptionWithPrefix.
	/// </summary>
	public AvatarSetupAction AsAvatarSetupActionAlt3()
	{
		try
		{
			if (step.GetType() == typeof(AvatarSetupAction))
			{
				return (AvatarSetupAction)step;
			}
			return null;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public LanguageCondition AsIMOMCABKAGMAlt()
	{
		try
		{
			return (LanguageCondition)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionPrefixNo(ex);
			return null;
		}
	}

	public FadeMusicAction AsEBHMIHONNDF()
	{
		try
		{
			return (FadeMusicAction)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public CompletableStep AsFGMEMIKMBFAAlt()
	{
		try
		{
			return (CompletableStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionViaInternal(ex);
			return null;
		}
	}

	public DelayCommand AsJLFHJIHEEMA()
	{
		try
		{
			return (DelayCommand)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public IdentifiedStep AsIDBHKIPIELM()
	{
		try
		{
			return (IdentifiedStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public FadeStep AsAABEBBMLBFAAlt()
	{
		try
		{
			return (FadeStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public MappingAction AsKGCIEFGIAOEAlt()
	{
		try
		{
			return (MappingAction)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public NotificationTask AsLFDBOEHPABA()
	{
		try
		{
			return (NotificationTask)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public TutorialStep AsBECFKKLHHDE()
	{
		try
		{
			return (TutorialStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public AvatarConfigStep AsIJHNIHGINBN()
	{
		try
		{
			return (AvatarConfigStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionViaInternal(ex);
			return null;
		}
	}

	public SnapshotProgress AsLKADIADJDIN()
	{
		try
		{
			return (SnapshotProgress)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public TimedCondition AsPHMPMGFMAEK()
	{
		try
		{
			return (TimedCondition)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public AvatarConfigStep AsIJHNIHGINBNAlt()
	{
		try
		{
			return (AvatarConfigStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionViaInternal(ex);
			return null;
		}
	}

	public ImportVarsStep AsCOEOFEBGGME()
	{
		try
		{
			return (ImportVarsStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public EmotionIdStep AsFHAFNGCBPMI()
	{
		try
		{
			return (EmotionIdStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionPrefixNo(ex);
			return null;
		}
	}

	public AvatarOutfitStep AsMPIEKDIHLPJ()
	{
		try
		{
			return (AvatarOutfitStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public StoryStepChoice AsBOCJKFELPOB()
	{
		try
		{
			return (StoryStepChoice)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public DialogStep AsCFBGJNAICCD()
	{
		try
		{
			return (DialogStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public LanguageCondition AsIMOMCABKAGM()
	{
		try
		{
			return (LanguageCondition)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public BackendWaitAction AsCFBCNDADDPH()
	{
		try
		{
			return (BackendWaitAction)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public SceneCommand AsGIFPHOLBNAJ()
	{
		try
		{
			return (SceneCommand)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionPrefixNo(ex);
			return null;
		}
	}

	public SceneCommand AsGIFPHOLBNAJAlt()
	{
		try
		{
			return (SceneCommand)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public PrepareVideoStep AsBKKGKCMIHNG()
	{
		try
		{
			return (PrepareVideoStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionPrefixNo(ex);
			return null;
		}
	}

	public ProgressStep2 AsKHFANMGPILA()
	{
		try
		{
			return (ProgressStep2)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public UseAnimV2Step AsMFOADHHMOJP()
	{
		try
		{
			return (UseAnimV2Step)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionPrefixNo(ex);
			return null;
		}
	}

	public StoryStep2 AsFDOIKPNIMGG()
	{
		try
		{
			return (StoryStep2)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public HideAdsStep AsOGNEBGCOKOFAlt()
	{
		try
		{
			return (HideAdsStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionViaInternal(ex);
			return null;
		}
	}

	public DialogueStep AsHJNPCNNFKOH()
	{
		try
		{
			return (DialogueStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public SnapshotProgress AsLKADIADJDINAlt()
	{
		try
		{
			return (SnapshotProgress)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionPrefixNo(ex);
			return null;
		}
	}

	public AvatarHideStep AsHFLGFPCLPNN()
	{
		try
		{
			return (AvatarHideStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public ChapterStep2 AsHHECEPMPGBN()
	{
		try
		{
			return (ChapterStep2)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionViaInternal(ex);
			return null;
		}
	}

	public StepTracker AsAJODEJFJICNAlt()
	{
		try
		{
			return (StepTracker)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionViaInternal(ex);
			return null;
		}
	}

	public ScreenShakeStep AsLKLOGFLFCOLAlt()
	{
		try
		{
			return (ScreenShakeStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionViaInternal(ex);
			return null;
		}
	}

	public MappingAction AsKGCIEFGIAOE()
	{
		try
		{
			return (MappingAction)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionPrefixNo(ex);
			return null;
		}
	}

	public DialogueStep AsHJNPCNNFKOHAlt()
	{
		try
		{
			return (DialogueStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public FadeStep AsAABEBBMLBFA()
	{
		try
		{
			return (FadeStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public SourceLoadCommand AsCDPJLFOMPHE()
	{
		try
		{
			return (SourceLoadCommand)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	/// <summary>
	/// Returns true when no step is set, so it is safe to call before one is assigned.
	/// </summary>
	public bool ComponentIsNullOrEnded()
	{
		return step == null || step.IsDone();
	}

	public ImportVarsStep AsCOEOFEBGGMEAlt()
	{
		try
		{
			return (ImportVarsStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionViaInternal(ex);
			return null;
		}
	}

	public ChapterStep2 AsHHECEPMPGBNAlt()
	{
		try
		{
			return (ChapterStep2)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public CompletableStep AsFGMEMIKMBFA()
	{
		try
		{
			return (CompletableStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public ChapterStep AsFJKDDMAJACD()
	{
		try
		{
			return (ChapterStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public ClearStep AsCLEHBKPMEOK()
	{
		try
		{
			return (ClearStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public ProgressTracker2 AsNALPOFMLJBK()
	{
		try
		{
			return (ProgressTracker2)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public DelayAction AsAOJPOKIMDMB()
	{
		try
		{
			return (DelayAction)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public AvatarSetupAction AsOEHNCELHPAO()
	{
		try
		{
			if (step.GetType() == typeof(AvatarSetupAction))
			{
				return (AvatarSetupAction)step;
			}
			return null;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public AvatarConfigStep AsIJHNIHGINBNAlt2()
	{
		try
		{
			return (AvatarConfigStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public ElementStep AsBOGHJIDGMEM()
	{
		try
		{
			return (ElementStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public ODPLEGCOEDI AsODPLEGCOEDI()
	{
		try
		{
			return (ODPLEGCOEDI)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public SfxCommand AsABAGLNMBMLO()
	{
		try
		{
			return (SfxCommand)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionPrefixNo(ex);
			return null;
		}
	}

	public EmotionLoopStep AsAPFAJHABDAG()
	{
		try
		{
			return (EmotionLoopStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public WaitCondition AsBBBEGLFDCNF()
	{
		try
		{
			return (WaitCondition)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionPrefixNo(ex);
			return null;
		}
	}

	public ScreenShakeStep AsLKLOGFLFCOLAlt2()
	{
		try
		{
			return (ScreenShakeStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public CompletableStep AsFGMEMIKMBFAAlt3()
	{
		try
		{
			return (CompletableStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public ImportStep AsFJDOHIECCJO()
	{
		try
		{
			return (ImportStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public IndexedStep AsKFNOACIDHFI()
	{
		try
		{
			return (IndexedStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public StoryStepChoice AsBOCJKFELPOBAlt()
	{
		try
		{
			return (StoryStepChoice)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public AvatarSetupAction AsOEHNCELHPAOAlt()
	{
		try
		{
			if (step.GetType() == typeof(AvatarSetupAction))
			{
				return (AvatarSetupAction)step;
			}
			return null;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionPrefixNo(ex);
			return null;
		}
	}

	public CompletableStep AsFGMEMIKMBFAAlt4()
	{
		try
		{
			return (CompletableStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public ImportStep AsFJDOHIECCJOAlt()
	{
		try
		{
			return (ImportStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public DialogueCommand AsLPKMJLLFNPP()
	{
		try
		{
			return (DialogueCommand)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public EnvironmentMoveAction AsFHLAGGOMHHE()
	{
		try
		{
			return (EnvironmentMoveAction)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public AvatarOutfitStep2 AsNLGPGHNPECB()
	{
		try
		{
			return (AvatarOutfitStep2)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public AvatarSyncTask AsPPDLGNILMDL()
	{
		try
		{
			return (AvatarSyncTask)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public AvatarConfigTask AsENGACHKLHFN()
	{
		try
		{
			return (AvatarConfigTask)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public AvatarUnlockAction AsMEOHDBDIPLL()
	{
		try
		{
			return (AvatarUnlockAction)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public IndexedStep AsKFNOACIDHFIAlt()
	{
		try
		{
			return (IndexedStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionPrefixNo(ex);
			return null;
		}
	}

	public ChapterStep AsFJKDDMAJACDAlt()
	{
		try
		{
			return (ChapterStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionViaInternal(ex);
			return null;
		}
	}

	public LayerHideCommand AsAKOBAEAHJCH()
	{
		try
		{
			return (LayerHideCommand)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public LocalizedTextCommand AsJLIHCPIJPBL()
	{
		try
		{
			return (LocalizedTextCommand)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public StoryStep2 AsFDOIKPNIMGGAlt()
	{
		try
		{
			return (StoryStep2)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public AvatarTargetStep AsKLCOLKJDFHO()
	{
		try
		{
			return (AvatarTargetStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public StopMusicStep AsMNGNGAHDDAI()
	{
		try
		{
			return (StopMusicStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public BackendWaitAction AsCFBCNDADDPHAlt()
	{
		try
		{
			return (BackendWaitAction)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public VariableCondition AsHFIKIHBJOJF()
	{
		try
		{
			return (VariableCondition)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public ScriptedStep AsNOEJNMJIJPP()
	{
		try
		{
			return (ScriptedStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public ItemUseAction2 AsLHIBHPGEKFE()
	{
		try
		{
			return (ItemUseAction2)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public AvatarStep3 AsGMMJLFCGCLKAlt()
	{
		try
		{
			return (AvatarStep3)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public UseAnimV2Step AsMFOADHHMOJPAlt()
	{
		try
		{
			return (UseAnimV2Step)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public AvatarOutfitStep AsMPIEKDIHLPJAlt()
	{
		try
		{
			return (AvatarOutfitStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public VideoV2Action AsOJPGCAJFGJP()
	{
		try
		{
			return (VideoV2Action)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public DummyStep AsMFPIBFOMILOAlt()
	{
		try
		{
			return (DummyStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionViaInternal(ex);
			return null;
		}
	}

	public SetPovStep AsHEIKFBMIMFP()
	{
		try
		{
			return (SetPovStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public DummyStep AsMFPIBFOMILOAlt2()
	{
		try
		{
			return (DummyStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionPrefixNo(ex);
			return null;
		}
	}

	public OneShotStep AsOIKNHAPABJEAlt()
	{
		try
		{
			return (OneShotStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public ChatStep AsLEILEFBLPPD()
	{
		try
		{
			return (ChatStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public GLOOFHCHJHD AsGLOOFHCHJHD()
	{
		try
		{
			return (GLOOFHCHJHD)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public SceneCommand AsGIFPHOLBNAJAlt3()
	{
		try
		{
			return (SceneCommand)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public RestoreStep AsJHDNKNBPKAK()
	{
		try
		{
			return (RestoreStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public PhaseTrack AsMAKLPNFOABCAlt2()
	{
		try
		{
			return (PhaseTrack)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public EnvironmentMoveAction AsFHLAGGOMHHEAlt()
	{
		try
		{
			return (EnvironmentMoveAction)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionPrefixNo(ex);
			return null;
		}
	}

	public AchievementRequirement AsFKEGFJADKFD()
	{
		try
		{
			return (AchievementRequirement)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public IndexedStep AsKFNOACIDHFIAlt2()
	{
		try
		{
			return (IndexedStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionPrefixNo(ex);
			return null;
		}
	}

	public PopupCommand AsFAHOHJFPFLI()
	{
		try
		{
			return (PopupCommand)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public TranslationOperation AsLLAEDBEOAOA()
	{
		try
		{
			return (TranslationOperation)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public LayerShowCommand AsPPMMFLPHJMKAlt()
	{
		try
		{
			return (LayerShowCommand)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public StepController AsCJGBGHGMACIAlt()
	{
		try
		{
			return (StepController)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public PhaseTrack AsMAKLPNFOABCAlt3()
	{
		try
		{
			return (PhaseTrack)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public ChoiceSequence AsMNEHGNEOONE()
	{
		try
		{
			return (ChoiceSequence)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public AvatarSnapshotTask2 AsMJJNALDJADO()
	{
		try
		{
			return (AvatarSnapshotTask2)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public TimedStep AsEEDGBFEMMFPAlt()
	{
		try
		{
			return (TimedStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public EmotionIdStep AsFHAFNGCBPMIAlt()
	{
		try
		{
			return (EmotionIdStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public MusicCue AsANGBCDIOCLJ()
	{
		try
		{
			return (MusicCue)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public AvatarConfigStep AsIJHNIHGINBNAlt3()
	{
		try
		{
			return (AvatarConfigStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public ChoiceStep AsJJIOKALPIME()
	{
		try
		{
			return (ChoiceStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public PrepareVideoStep AsBKKGKCMIHNGAlt()
	{
		try
		{
			return (PrepareVideoStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public StoryStep2 AsFDOIKPNIMGGAlt2()
	{
		try
		{
			return (StoryStep2)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public StoryChoiceDialog AsPPJLDNGBBBJAlt2()
	{
		try
		{
			return (StoryChoiceDialog)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public StoryStepChoice AsBOCJKFELPOBAlt2()
	{
		try
		{
			return (StoryStepChoice)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public StoryStep AsDJEJLFCMOIC()
	{
		try
		{
			return (StoryStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public CutsceneStep AsOBCGPCKMCNKAlt()
	{
		try
		{
			return (CutsceneStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public VariableCondition AsHFIKIHBJOJFAlt2()
	{
		try
		{
			return (VariableCondition)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public StoryStep2 AsFDOIKPNIMGGAlt3()
	{
		try
		{
			return (StoryStep2)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public NpcPropEnableAction AsHLMDMAHCBKH()
	{
		try
		{
			return (NpcPropEnableAction)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public DelayCommand AsJLFHJIHEEMAAlt()
	{
		try
		{
			return (DelayCommand)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionViaInternal(ex);
			return null;
		}
	}

	public ShowAdsTask AsELGNJJMBCDI()
	{
		try
		{
			return (ShowAdsTask)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public AvatarStep AsACELFJHEEACAlt()
	{
		try
		{
			return (AvatarStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionPrefixNo(ex);
			return null;
		}
	}

	public ScriptedStep AsNOEJNMJIJPPAlt()
	{
		try
		{
			return (ScriptedStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionPrefixNo(ex);
			return null;
		}
	}

	public DialogLine AsHPCAPPIKENI()
	{
		try
		{
			return (DialogLine)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public WaitCondition AsBBBEGLFDCNFAlt()
	{
		try
		{
			return (WaitCondition)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public ChoiceController AsNKIINDEMILO()
	{
		try
		{
			return (ChoiceController)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public AvatarStep3 AsGMMJLFCGCLKAlt2()
	{
		try
		{
			return (AvatarStep3)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionViaInternal(ex);
			return null;
		}
	}

	public ChoiceStep AsJJIOKALPIMEAlt()
	{
		try
		{
			return (ChoiceStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionPrefixNo(ex);
			return null;
		}
	}

	public PopupCommand AsFAHOHJFPFLIAlt()
	{
		try
		{
			return (PopupCommand)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public ImportStep AsFJDOHIECCJOAlt2()
	{
		try
		{
			return (ImportStep)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionViaInternal(ex);
			return null;
		}
	}

	public DelayCommand2 AsOPMAEPMOBEMAlt()
	{
		try
		{
			return (DelayCommand2)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	/// <summary>
	/// Makes the same call as ComponentHasEnded. Throws NullReferenceException when no step is set.
	/// </summary>
	public bool ComponentIsActive()
	{
		return step.WaitsForInput();
	}

	public SfxCommand AsABAGLNMBMLOAlt()
	{
		try
		{
			return (SfxCommand)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}
}
