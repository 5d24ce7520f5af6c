/*
 * Holds one story step (the StoryStep3 in step) together with a lazily created CooldownTimer and a
 * small scheduler that advances that step now or later. Most of the class is As... accessors that
 * cast step to a concrete step type and, when the cast throws, log the exception through one of
 * three AppUtilities helpers and return null. The other part drives the step: StartPulse and
 * StartPulseWithDelay either advance it at once, park a delayed request in pendingPulse, or append
 * the request to queuedPulses while one is already pending. Repeated calls to AdvancePulseQueue
 * release the pending request once its handle reports ready, then start queued requests one per
 * call in arrival order. ReleaseStateAndPending hands back the timer and fades out the pending
 * request; any later call that ensures the timer builds a new one.
 */
using UnityEngine;

public class ComponentWrapper
{
	/// <summary>
	/// Set true at the start of every pulse request. StartPulse clears it only on its
	/// immediate-advance branch and StartPulseWithDelay never clears it; IsDeferred returns the
	/// field as it stands.
	/// </summary>
	private bool isDeferred;

	/// <summary>
	/// The single delayed request waiting on its handle. While it is non-null every new request
	/// from either StartPulse method goes into queuedPulses instead, so at most one delayed request
	/// is outstanding at a time.
	/// </summary>
	private SoundHandleOwner pendingPulse;

	/// <summary>
	/// Null after the parameterless constructor. The plain casts then return null without reaching
	/// their catch, while the exact-type AvatarSetupAction accessors, GetComponentStatus and the
	/// WaitsForInput checks dereference it.
	/// </summary>
	private StoryStep3 step;

	/// <summary>
	/// Created on demand by EnsureTrackedTimer or EnsureIdleTimer and set back to null by
	/// ReleaseStateAndPending, so the next ensure call after a release makes a fresh tracked timer
	/// rather than reusing the released one.
	/// </summary>
	private CooldownTimer timer;

	/// <summary>
	/// First in, first out: requests are appended at the end and AdvancePulseQueue takes index 0.
	/// Each ScaleSettings entry reuses Tolerance to hold the delay and Count to hold the step
	/// count.
	/// </summary>
	private System.Collections.Generic.List<ScaleSettings> queuedPulses = new System.Collections.Generic.List<ScaleSettings>();

	/// <summary>
	/// Builds a wrapper with no step. The timer is created here already, so GetStateHandle and
	/// GetStateHandleCreated have one to return before any pulse is requested.
	/// </summary>
	public ComponentWrapper()
	{
		EnsureTrackedTimer();
	}

	/// <summary>
	/// Creates the timer only when none exists, so repeated calls keep one instance until
	/// ReleaseStateAndPending clears the field.
	/// </summary>
	private void EnsureTrackedTimer()
	{
		if (timer == null)
		{
			timer = CooldownTimer.CreateTracked(false);
		}
	}

	/// <summary>
	/// Stores the step after the timer exists. The step may be null; HasComponentEnded and
	/// ComponentIsNullOrEnded test for that, but ComponentHasEnded, ComponentIsActive and
	/// GetComponentStatus call into step without a check.
	/// </summary>
	public ComponentWrapper(StoryStep3 initialStep)
	{
		EnsureTrackedTimer();
		step = initialStep;
	}

	/// <summary>
	/// Every As... accessor follows this shape: cast step to the target type and return it, and if
	/// the cast throws, log the exception and return null. A null step casts to null without
	/// entering the catch, so a null result does not tell a missing step from a step of another
	/// type.
	/// </summary>
	public AvatarStep2 AsAvatarStep2()
	{
		try
		{
			// The type is checked only at run time.
			return (AvatarStep2)step;
		}
		catch (System.Exception ex)
		{
			// A step whose run-time type is neither the target nor derived from it makes the cast
			// throw InvalidCastException, which is caught here.
			AppUtilities.LogExceptionWithPrefix(ex);
			// Null is the only failure value, so every caller has to null-check the result before
			// use.
			return null;
		}
	}

	/// <summary>
	/// Same cast as AsAvatarHideStep further down, but a failure is logged through
	/// LogExceptionViaInternal instead of LogExceptionWithPrefix.
	/// </summary>
	public AvatarHideStep AsAvatarHideStepLogViaInternal()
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
	/// Returns the raw step, which may be null. The EnsureTrackedTimer call has nothing to do with
	/// the result; it recreates the timer as a side effect if it was released.
	/// </summary>
	public StoryStep3 GetComponentState()
	{
		EnsureTrackedTimer();
		return step;
	}

	/// <summary>
	/// Same cast and same logger as AsTutorialStep; TutorialStep2 is a separate type with its own
	/// accessor, AsTutorialStep2.
	/// </summary>
	public TutorialStep AsTutorialStepAlt()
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

	/// <summary>
	/// StepTracker is also reached through AsStepTracker and AsStepTrackerLogViaInternal; the three
	/// differ only in which AppUtilities logger records a failed cast.
	/// </summary>
	public StepTracker AsStepTrackerLogPrefixNo()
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

	/// <summary>
	/// PhaseTrack has four accessors in this class: this one and the Alt2 and Alt3 forms log with
	/// LogExceptionWithPrefix, and AsPhaseTrackLogViaInternal logs with LogExceptionViaInternal.
	/// </summary>
	public PhaseTrack AsPhaseTrack()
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
	/// Ensures the timer through EnsureTrackedTimer and returns it; a timer released by
	/// ReleaseStateAndPending is replaced here before it is returned, so the returned instance can
	/// differ from one fetched before the release.
	/// </summary>
	public CooldownTimer GetStateHandleCreated()
	{
		EnsureTrackedTimer();
		return timer;
	}

	public TimedSoundCue AsTimedSoundCue()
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

	public TutorialStep2 AsTutorialStep2()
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

	/// <summary>
	/// Shares its target type with AsStoryChatMessageLogPrefixNo; only the logger used on a failed
	/// cast differs.
	/// </summary>
	public StoryChatMessage AsStoryChatMessage()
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

	/// <summary>
	/// LayerShowCommand also has AsLayerShowCommand and AsLayerShowCommandLogPrefixNo; this form
	/// reports failures through LogExceptionViaInternal.
	/// </summary>
	public LayerShowCommand AsLayerShowCommandLogViaInternal()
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

	public ChatStep AsChatStepAlt()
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

	/// <summary>
	/// Same cast and logger as AsSourceLoadCommand.
	/// </summary>
	public SourceLoadCommand AsSourceLoadCommandAlt()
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

	public ClearStep AsClearStepAlt()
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

	/// <summary>
	/// DelayStep is a separate target from DelayCommand, DelayCommand2 and DelayAction, each with
	/// its own accessor; a step of one of those types fails this cast unless it also derives from
	/// DelayStep.
	/// </summary>
	public DelayStep AsDelayStep()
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

	public EnvironmentFade AsEnvironmentFade()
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

	public StoryChatMessage AsStoryChatMessageLogPrefixNo()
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
	/// Returns step.WaitsForInput() unchanged; ComponentIsActive has the same body. Unlike
	/// HasComponentEnded there is no null test on step here.
	/// </summary>
	public bool ComponentHasEnded()
	{
		return step.WaitsForInput();
	}

	/// <summary>
	/// HideAdsStep is also reached by AsHideAdsStepAlt2, which uses the same logger, and by
	/// AsHideAdsStepLogViaInternal.
	/// </summary>
	public HideAdsStep AsHideAdsStep()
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

	/// <summary>
	/// VariableCondition has three accessors; this is the one that logs a failed cast through
	/// LogExceptionPrefixNo.
	/// </summary>
	public VariableCondition AsVariableConditionLogPrefixNo()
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

	public AvatarStep AsAvatarStep()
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

	public StoryStepChoiceMeta AsStoryStepChoiceMeta()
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

	public SyncAvatarCommand AsSyncAvatarCommand()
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

	/// <summary>
	/// Pairs with AsDelayCommand2, which logs a failed cast through LogExceptionWithPrefix instead.
	/// </summary>
	public DelayCommand2 AsDelayCommand2LogPrefixNo()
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

	public AvatarSyncTask AsAvatarSyncTaskLogPrefixNo()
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

	public EnvironmentSetStep AsEnvironmentSetStep()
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

	/// <summary>
	/// Same cast and logger as AsAvatarSnapshotTask; AsAvatarSnapshotTask2 targets the different
	/// type AvatarSnapshotTask2.
	/// </summary>
	public AvatarSnapshotTask AsAvatarSnapshotTaskAlt()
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

	/// <summary>
	/// TimedStep accessor that logs through LogExceptionViaInternal; AsTimedStep does the same cast
	/// with LogExceptionWithPrefix.
	/// </summary>
	public TimedStep AsTimedStepLogViaInternal()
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

	public DialogReadInputStep AsDialogReadInputStep()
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
	/// A null step counts as not at a checkpoint, so this returns false instead of calling
	/// IsAtCheckpoint on null.
	/// </summary>
	public bool HasComponentEnded()
	{
		return step != null && step.IsAtCheckpoint();
	}

	/// <summary>
	/// One of three StepController casts: this one and AsStepControllerLogViaInternal log via
	/// LogExceptionViaInternal, AsStepController via LogExceptionWithPrefix.
	/// </summary>
	public StepController AsStepControllerLogViaInternalAlt2()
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

	public AvatarUnlockAction AsAvatarUnlockActionAlt()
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

	public UseLayersStep AsUseLayersStep()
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

	public StopMusicStep AsStopMusicStepAlt()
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

	/// <summary>
	/// Targets IdentifiedChoice; AsIdentifiedStep casts to IdentifiedStep, and a step of one type
	/// satisfies the other cast only if it derives from it.
	/// </summary>
	public IdentifiedChoice AsIdentifiedChoice()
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

	/// <summary>
	/// Same cast and logger as AsCheckpointLoaderAlt.
	/// </summary>
	public CheckpointLoader AsCheckpointLoader()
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

	public PhaseTrack AsPhaseTrackLogViaInternal()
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
	/// When a request is pending, sets its handle's remaining time to zero; with nothing pending it
	/// does nothing. The step itself is not advanced here: only a later AdvancePulseQueue call,
	/// once TryConsumeFlagE returns true, fades the owner and applies its steps.
	/// </summary>
	public void ResumeComponentTimer()
	{
		if (pendingPulse != null)
		{
			pendingPulse.Handle.ZeroRemaining();
		}
	}

	/// <summary>
	/// ScriptedStep also has AsScriptedStep and AsScriptedStepLogPrefixNo; this and AsScriptedStep
	/// share a logger.
	/// </summary>
	public ScriptedStep AsScriptedStepAlt2()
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

	public ChatOpenCommand AsChatOpenCommand()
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

	public SubtitleItem AsSubtitleItem()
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
	/// Chooses the first of three outcomes that applies: queue behind a pending request, become the
	/// pending request, or advance the step now. Example with nothing pending: StartPulse(0.5f, 2)
	/// creates a pending owner; a StartPulse(0f, 1) made before that owner fires is queued rather
	/// than run, even with zero delay, because the pending test comes first.
	/// </summary>
	public void StartPulse(float delay = 0f, int steps = 1)
	{
		// The timer must exist before the immediate branch resets it, and it may have been
		// released since construction.
		EnsureTrackedTimer();
		isDeferred = true;
		// While a request is pending, new ones wait behind it in arrival order whatever their
		// delay.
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
			// Only delays above 0.001f become the pending request; 0.001f itself, zero and
			// negative delays fall through to the immediate branch.
			pendingPulse = new SoundHandleOwner(delay, steps);
		}
		else if (step != null)
		{
			// Only this branch clears the flag. If step is null and the delay is at most 0.001f,
			// none of the branches runs: the request is dropped and isDeferred stays true.
			isDeferred = false;
			// The timer restarts from zero each time the step is advanced by this method.
			timer.ResetTimerTo(0f);
			step.Advance(steps);
		}
	}

	/// <summary>
	/// Moves the scheduler on by at most one request per call. Trace with queue [(0.2f, 1), (0f,
	/// 3)] and nothing pending: the first call makes (0.2f, 1) pending and removes it from the
	/// queue; once its handle's flag is consumed, a call fades it and advances by its LoopCount;
	/// the next call advances by 3 at once.
	/// </summary>
	public void AdvancePulseQueue()
	{
		if (pendingPulse != null)
		{
			// Polled on every call while a request is pending; when it returns false the queue is
			// left untouched.
			if (pendingPulse.Handle.TryConsumeFlagE())
			{
				// The owner is faded out before the advance it triggers, and before the reference
				// is dropped.
				pendingPulse.FadeSound1();
				// The step count is read back from the owner while it is still held.
				int loopCount = pendingPulse.LoopCount;
				// Cleared before StartPulse so that this advance runs now, ahead of any requests
				// queued behind it, and the next call drains the queue.
				pendingPulse = null;
				StartPulse(0f, loopCount);
			}
		}
		else if (queuedPulses.Count > 0)
		{
			// pendingPulse is null on this path, so StartPulse cannot enqueue: it makes the head
			// pending, advances the step, or drops it when step is null. The RemoveAt(0) that
			// follows therefore removes that same head entry.
			StartPulse(queuedPulses[0].Tolerance, queuedPulses[0].Count);
			queuedPulses.RemoveAt(0);
		}
	}

	/// <summary>
	/// Hands the timer back and cancels the pending request; the wrapper stays usable, since the
	/// next ensure call builds a new timer. queuedPulses is left as it is, so AdvancePulseQueue can
	/// still start requests queued before this call.
	/// </summary>
	public void ReleaseStateAndPending()
	{
		CooldownTimer.ReleaseTimer(timer);
		timer = null;
		if (pendingPulse != null)
		{
			// The pending owner is faded out just as when it fires, but its steps are never
			// applied to the step.
			pendingPulse.FadeSound1();
			pendingPulse = null;
		}
	}

	/// <summary>
	/// Reads Kind straight from step with no null test.
	/// </summary>
	public StoryStep3.StepKind GetComponentStatus()
	{
		return step.Kind;
	}

	public bool IsDeferred()
	{
		return isDeferred;
	}

	/// <summary>
	/// HideHintsAction has three accessors: this one and AsHideHintsActionAlt2 log with
	/// LogExceptionWithPrefix, AsHideHintsActionLogViaInternal with LogExceptionViaInternal.
	/// </summary>
	public HideHintsAction AsHideHintsAction()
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

	public NoteDialog AsNoteDialog()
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

	public HideHintsAction AsHideHintsActionAlt2()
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

	/// <summary>
	/// Same cast and logger as AsChatOpenCommand.
	/// </summary>
	public ChatOpenCommand AsChatOpenCommandAlt()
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
	/// Same three-way choice as StartPulse with other constants: only delays above 298f become
	/// pending, anything up to 298f advances the step at once, the timer is reset to 1513f instead
	/// of 0f, and isDeferred stays true on every path. Example with nothing pending and a step set:
	/// StartPulseWithDelay(5f, 1) advances immediately, where StartPulse(5f, 1) would make the
	/// request pending.
	/// </summary>
	public void StartPulseWithDelay(float delay = 0f, int steps = 1)
	{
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
			pendingPulse = new SoundHandleOwner(delay, steps);
		}
		else if (step != null)
		{
			// Unlike StartPulse, the immediate branch sets the flag true again, so IsDeferred
			// reports true after this advance.
			isDeferred = true;
			timer.ResetTimerTo(1513f);
			step.Advance(steps);
		}
	}

	/// <summary>
	/// Same lazy creation as EnsureTrackedTimer; GetStateHandle and StartPulseWithDelay go through
	/// this one.
	/// </summary>
	private void EnsureIdleTimer()
	{
		if (timer == null)
		{
			timer = CooldownTimer.CreateTracked(false);
		}
	}

	/// <summary>
	/// FadeStep2 is its own target; AsFadeStep and AsFadeStepAlt cast to FadeStep.
	/// </summary>
	public FadeStep2 AsFadeStep2()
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

	public OneShotStep AsOneShotStep()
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
	/// A timer released by ReleaseStateAndPending is recreated here before it is returned, so
	/// callers do not have to construct one themselves.
	/// </summary>
	public CooldownTimer GetStateHandle()
	{
		EnsureIdleTimer();
		return timer;
	}

	/// <summary>
	/// DummyStep also has AsDummyStepLogViaInternal and AsDummyStepLogPrefixNo; this form logs with
	/// LogExceptionWithPrefix.
	/// </summary>
	public DummyStep AsDummyStep()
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

	public StepTracker AsStepTracker()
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

	public EmotionStep AsEmotionStep()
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

	public NpcPropDisableTask AsNpcPropDisableTask()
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

	/// <summary>
	/// Targets IndexedSetStep, not IndexedStep, which has its own three accessors.
	/// </summary>
	public IndexedSetStep AsIndexedSetStep()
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

	public AvatarSnapshotTask AsAvatarSnapshotTask()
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

	public HideHintsAction AsHideHintsActionLogViaInternal()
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

	/// <summary>
	/// ScreenShakeStep has three accessors, one per logger; this is the LogExceptionPrefixNo form.
	/// </summary>
	public ScreenShakeStep AsScreenShakeStepLogPrefixNo()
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
	/// Runs the same body as ResumeComponentTimer: zeroes the pending handle's remaining time and
	/// does nothing when no request is pending.
	/// </summary>
	public void PauseComponentTimer()
	{
		if (pendingPulse != null)
		{
			pendingPulse.Handle.ZeroRemaining();
		}
	}

	public DialogueCommand AsDialogueCommandLogPrefixNo()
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

	/// <summary>
	/// Same cast and logger as AsLocalizedTextCommand.
	/// </summary>
	public LocalizedTextCommand AsLocalizedTextCommandAlt()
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

	public AvatarStep3 AsAvatarStep3()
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

	public HintBubble AsHintBubble()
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

	/// <summary>
	/// CompletableStep has several accessors here; this one logs a failed cast with
	/// LogExceptionPrefixNo, AsCompletableStepLogViaInternal with LogExceptionViaInternal, the rest
	/// with LogExceptionWithPrefix.
	/// </summary>
	public CompletableStep AsCompletableStepLogPrefixNo()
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

	public CheckpointLoader AsCheckpointLoaderAlt()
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

	public HideAdsStep AsHideAdsStepAlt2()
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

	/// <summary>
	/// SceneCommand is reached through AsSceneCommand, AsSceneCommandAlt2, AsSceneCommandAlt3 and
	/// AsSceneCommandLogPrefixNo; only the last uses a different logger.
	/// </summary>
	public SceneCommand AsSceneCommandAlt2()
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

	/// <summary>
	/// Same cast and logger as AsStoryChoiceDialog and AsStoryChoiceDialogAlt2.
	/// </summary>
	public StoryChoiceDialog AsStoryChoiceDialogAlt()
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

	public LayerLoadTask AsLayerLoadTask()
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

	public StoryChoiceNode AsStoryChoiceNode()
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

	public FadeInAction AsFadeInAction()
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

	public ProgressStep AsProgressStep()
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

	public StoryChoiceDialog AsStoryChoiceDialog()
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

	/// <summary>
	/// The LogExceptionPrefixNo form of the LayerShowCommand cast.
	/// </summary>
	public LayerShowCommand AsLayerShowCommandLogPrefixNo()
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

	public SetPovStep AsSetPovStepLogPrefixNo()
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

	public UncacheAssetPackTask AsUncacheAssetPackTask()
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

	public AvatarQueryCommand AsAvatarQueryCommand()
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

	/// <summary>
	/// CutsceneStep accessor logging through LogExceptionViaInternal; AsCutsceneStep uses
	/// LogExceptionWithPrefix.
	/// </summary>
	public CutsceneStep AsCutsceneStepLogViaInternal()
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

	public InputStep AsInputStep()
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

	public AvatarDressingStep AsAvatarDressingStep()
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

	public StepController AsStepControllerLogViaInternal()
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
	/// Unlike the plain casts, this compares the exact run-time type: a subclass of
	/// AvatarSetupAction gives null without any log, and a null step makes GetType throw
	/// NullReferenceException, which is logged through LogExceptionPrefixNo before null is
	/// returned.
	/// </summary>
	public AvatarSetupAction AsAvatarSetupActionLogPrefixNoAlt2()
	{
		try
		{
			// Once the exact type matches, the cast below cannot fail.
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

	/// <summary>
	/// Pairs with AsStoryChoiceNode, which logs through LogExceptionWithPrefix.
	/// </summary>
	public StoryChoiceNode AsStoryChoiceNodeLogPrefixNo()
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

	public RangedRandomAction AsRangedRandomAction()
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
	/// Same exact-type check as AsAvatarSetupAction, logged through LogExceptionWithPrefix.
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

	/// <summary>
	/// LogExceptionPrefixNo form of the LanguageCondition cast; AsLanguageCondition uses
	/// LogExceptionWithPrefix.
	/// </summary>
	public LanguageCondition AsLanguageConditionLogPrefixNo()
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

	public FadeMusicAction AsFadeMusicAction()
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

	/// <summary>
	/// The only CompletableStep accessor that reports failures through LogExceptionViaInternal.
	/// </summary>
	public CompletableStep AsCompletableStepLogViaInternal()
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

	public DelayCommand AsDelayCommand()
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

	/// <summary>
	/// Targets IdentifiedStep; AsIdentifiedChoice covers IdentifiedChoice.
	/// </summary>
	public IdentifiedStep AsIdentifiedStep()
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

	public FadeStep AsFadeStepAlt()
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

	public MappingAction AsMappingAction()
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

	public NotificationTask AsNotificationTask()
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

	public TutorialStep AsTutorialStep()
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

	/// <summary>
	/// AvatarConfigStep has four accessors; this one and AsAvatarConfigStepLogViaInternalAlt log
	/// via LogExceptionViaInternal, AsAvatarConfigStep and AsAvatarConfigStepAlt3 via
	/// LogExceptionWithPrefix.
	/// </summary>
	public AvatarConfigStep AsAvatarConfigStepLogViaInternal()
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

	public SnapshotProgress AsSnapshotProgress()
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

	public TimedCondition AsTimedCondition()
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

	public AvatarConfigStep AsAvatarConfigStepLogViaInternalAlt()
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

	public ImportVarsStep AsImportVarsStep()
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

	public EmotionIdStep AsEmotionIdStepLogPrefixNo()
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

	public AvatarOutfitStep AsAvatarOutfitStep()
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

	/// <summary>
	/// Casts to StoryStepChoice; AsStoryStepChoiceMeta targets the separate type
	/// StoryStepChoiceMeta.
	/// </summary>
	public StoryStepChoice AsStoryStepChoice()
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

	public DialogStep AsDialogStep()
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

	public LanguageCondition AsLanguageCondition()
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

	public BackendWaitAction AsBackendWaitAction()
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

	public SceneCommand AsSceneCommandLogPrefixNo()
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

	public SceneCommand AsSceneCommand()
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

	public PrepareVideoStep AsPrepareVideoStepLogPrefixNo()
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

	public ProgressStep2 AsProgressStep2()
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

	public UseAnimV2Step AsUseAnimV2StepLogPrefixNo()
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

	/// <summary>
	/// StoryStep2 has four accessors, AsStoryStep2 and its Alt, Alt2 and Alt3 forms, all with the
	/// same logger.
	/// </summary>
	public StoryStep2 AsStoryStep2()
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

	public HideAdsStep AsHideAdsStepLogViaInternal()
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

	public DialogueStep AsDialogueStep()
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

	/// <summary>
	/// LogExceptionPrefixNo form of AsSnapshotProgress.
	/// </summary>
	public SnapshotProgress AsSnapshotProgressLogPrefixNo()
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

	public AvatarHideStep AsAvatarHideStep()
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

	/// <summary>
	/// ChapterStep2 accessor logging through LogExceptionViaInternal; AsChapterStep2 uses
	/// LogExceptionWithPrefix, and ChapterStep is a separate target.
	/// </summary>
	public ChapterStep2 AsChapterStep2LogViaInternal()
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

	public StepTracker AsStepTrackerLogViaInternal()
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

	public ScreenShakeStep AsScreenShakeStepLogViaInternal()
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

	public MappingAction AsMappingActionLogPrefixNo()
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

	public DialogueStep AsDialogueStepAlt()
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

	public FadeStep AsFadeStep()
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

	public SourceLoadCommand AsSourceLoadCommand()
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
	/// The opposite null policy from HasComponentEnded: a missing step counts as done, so this
	/// returns true without calling IsDone.
	/// </summary>
	public bool ComponentIsNullOrEnded()
	{
		return step == null || step.IsDone();
	}

	public ImportVarsStep AsImportVarsStepLogViaInternal()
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

	public ChapterStep2 AsChapterStep2()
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

	public CompletableStep AsCompletableStep()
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

	public ChapterStep AsChapterStep()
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

	public ClearStep AsClearStep()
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

	public ProgressTracker2 AsProgressTracker2()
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

	public DelayAction AsDelayAction()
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

	/// <summary>
	/// The exact-type check shared with the Alt3 and LogPrefixNo forms: a subclass returns null
	/// silently, while a null step throws inside the try and is logged with LogExceptionWithPrefix.
	/// </summary>
	public AvatarSetupAction AsAvatarSetupAction()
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

	public AvatarConfigStep AsAvatarConfigStep()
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

	/// <summary>
	/// A step that is not an ElementStep or derived from it is logged and yields null.
	/// </summary>
	public ElementStep AsElementStep()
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

	public StoryStepExportVars AsStoryStepExportVars()
	{
		try
		{
			return (StoryStepExportVars)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public SfxCommand AsSfxCommandLogPrefixNo()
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

	public EmotionLoopStep AsEmotionLoopStep()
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

	public WaitCondition AsWaitConditionLogPrefixNo()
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

	public ScreenShakeStep AsScreenShakeStep()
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

	public CompletableStep AsCompletableStepAlt3()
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

	/// <summary>
	/// Same cast and logger as AsImportStepAlt; AsImportStepLogViaInternal logs elsewhere, and
	/// ImportVarsStep is a separate target.
	/// </summary>
	public ImportStep AsImportStep()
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

	public IndexedStep AsIndexedStep()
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

	public StoryStepChoice AsStoryStepChoiceAlt()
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

	/// <summary>
	/// Same exact-type check as AsAvatarSetupAction, but a null step is logged through
	/// LogExceptionPrefixNo.
	/// </summary>
	public AvatarSetupAction AsAvatarSetupActionLogPrefixNo()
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

	public CompletableStep AsCompletableStepAlt4()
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

	public ImportStep AsImportStepAlt()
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

	public DialogueCommand AsDialogueCommand()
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

	public EnvironmentMoveAction AsEnvironmentMoveAction()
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

	public AvatarOutfitStep2 AsAvatarOutfitStep2()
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

	public AvatarSyncTask AsAvatarSyncTask()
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

	/// <summary>
	/// Targets AvatarConfigTask, a type apart from AvatarConfigStep, which has its own accessors.
	/// </summary>
	public AvatarConfigTask AsAvatarConfigTask()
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

	public AvatarUnlockAction AsAvatarUnlockAction()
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

	/// <summary>
	/// IndexedStep has three accessors; this one and AsIndexedStepLogPrefixNoAlt2 both log via
	/// LogExceptionPrefixNo.
	/// </summary>
	public IndexedStep AsIndexedStepLogPrefixNo()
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

	public ChapterStep AsChapterStepLogViaInternal()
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

	public LayerHideCommand AsLayerHideCommand()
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

	public LocalizedTextCommand AsLocalizedTextCommand()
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

	public StoryStep2 AsStoryStep2Alt()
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

	public AvatarTargetStep AsAvatarTargetStep()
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

	public StopMusicStep AsStopMusicStep()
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

	/// <summary>
	/// Same cast and logger as AsBackendWaitAction.
	/// </summary>
	public BackendWaitAction AsBackendWaitActionAlt()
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

	public VariableCondition AsVariableCondition()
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

	public ScriptedStep AsScriptedStep()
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

	public ItemUseAction2 AsItemUseAction2()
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

	/// <summary>
	/// Same cast and logger as AsAvatarStep3; AsAvatarStep3LogViaInternal differs only in its
	/// logger.
	/// </summary>
	public AvatarStep3 AsAvatarStep3Alt()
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

	public UseAnimV2Step AsUseAnimV2Step()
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

	public AvatarOutfitStep AsAvatarOutfitStepAlt()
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

	public VideoV2Action AsVideoV2Action()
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

	public DummyStep AsDummyStepLogViaInternal()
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

	public SetPovStep AsSetPovStep()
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

	/// <summary>
	/// LogExceptionPrefixNo form of the DummyStep cast.
	/// </summary>
	public DummyStep AsDummyStepLogPrefixNo()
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

	public OneShotStep AsOneShotStepAlt()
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

	public ChatStep AsChatStep()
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

	public FadeOutAction AsFadeOutAction()
	{
		try
		{
			return (FadeOutAction)step;
		}
		catch (System.Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return null;
		}
	}

	public SceneCommand AsSceneCommandAlt3()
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

	public RestoreStep AsRestoreStep()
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

	/// <summary>
	/// Same cast and logger as AsPhaseTrack and AsPhaseTrackAlt3.
	/// </summary>
	public PhaseTrack AsPhaseTrackAlt2()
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

	public EnvironmentMoveAction AsEnvironmentMoveActionLogPrefixNo()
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

	/// <summary>
	/// A step of any other type is logged and yields null.
	/// </summary>
	public AchievementRequirement AsAchievementRequirement()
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

	public IndexedStep AsIndexedStepLogPrefixNoAlt2()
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

	public PopupCommand AsPopupCommand()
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

	public TranslationOperation AsTranslationOperation()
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

	public LayerShowCommand AsLayerShowCommand()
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

	public StepController AsStepController()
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

	public PhaseTrack AsPhaseTrackAlt3()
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

	public ChoiceSequence AsChoiceSequence()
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

	/// <summary>
	/// Targets AvatarSnapshotTask2, separate from AvatarSnapshotTask.
	/// </summary>
	public AvatarSnapshotTask2 AsAvatarSnapshotTask2()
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

	public TimedStep AsTimedStep()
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

	public EmotionIdStep AsEmotionIdStep()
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

	public MusicCue AsMusicCue()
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

	public AvatarConfigStep AsAvatarConfigStepAlt3()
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

	public ChoiceStep AsChoiceStep()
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

	public PrepareVideoStep AsPrepareVideoStep()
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

	public StoryStep2 AsStoryStep2Alt2()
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

	public StoryChoiceDialog AsStoryChoiceDialogAlt2()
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

	public StoryStepChoice AsStoryStepChoiceAlt2()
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

	/// <summary>
	/// StoryStep, StoryStep2 and the field's own type StoryStep3 are three different types here;
	/// this cast succeeds only when step's run-time type is StoryStep or derives from it.
	/// </summary>
	public StoryStep AsStoryStep()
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

	public CutsceneStep AsCutsceneStep()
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

	public VariableCondition AsVariableConditionAlt2()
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

	public StoryStep2 AsStoryStep2Alt3()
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

	public NpcPropEnableAction AsNpcPropEnableAction()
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

	public DelayCommand AsDelayCommandLogViaInternal()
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

	public ShowAdsTask AsShowAdsTask()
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

	/// <summary>
	/// LogExceptionPrefixNo form of AsAvatarStep; AvatarStep2 and AvatarStep3 have their own
	/// accessors.
	/// </summary>
	public AvatarStep AsAvatarStepLogPrefixNo()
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

	public ScriptedStep AsScriptedStepLogPrefixNo()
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

	public DialogLine AsDialogLine()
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

	public WaitCondition AsWaitCondition()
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

	/// <summary>
	/// Targets ChoiceController; ChoiceStep, ChoiceSequence and the story-choice types each have
	/// separate accessors.
	/// </summary>
	public ChoiceController AsChoiceController()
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

	public AvatarStep3 AsAvatarStep3LogViaInternal()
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

	public ChoiceStep AsChoiceStepLogPrefixNo()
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

	public PopupCommand AsPopupCommandAlt()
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

	public ImportStep AsImportStepLogViaInternal()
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

	public DelayCommand2 AsDelayCommand2()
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
	/// Same body as ComponentHasEnded: returns step.WaitsForInput() with no null test on step.
	/// </summary>
	public bool ComponentIsActive()
	{
		return step.WaitsForInput();
	}

	/// <summary>
	/// Pairs with AsSfxCommandLogPrefixNo; this form logs a failed cast through
	/// LogExceptionWithPrefix.
	/// </summary>
	public SfxCommand AsSfxCommand()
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
