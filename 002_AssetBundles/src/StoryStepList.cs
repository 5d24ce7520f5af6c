/*
 * Builds and tracks an ordered list of story steps, each a ComponentWrapper around a StoryStep3
 * created from one line of an Ink story. AddLine picks the step class by searching the line for
 * marker substrings, or by its tags when no marker matches. It stages the new step in a prepend or
 * append list instead of the active list. MergeAllSteps later splices the staged steps before and
 * after the active steps, so lookups and last-step checks see a new step only after a merge. The
 * search methods walk the active list from newest to oldest, and HasChangedStateText keeps a
 * signature of unfinished step states between calls.
 */
using System;
using System.Collections.Generic;
using Ink.Runtime;

/// <summary>
/// Holds three lists: the active steps, plus two staging lists that only MergeAllSteps moves into
/// it. Every lookup and last-step check reads the active list alone.
/// </summary>
public class StoryStepList
{
    /// <summary>
    /// Joined state names from the last HasChangedStateText call that found a non-empty, different
    /// signature; empty until then.
    /// </summary>
    private string lastStateText = "";

    /// <summary>
    /// Active steps, oldest first. A new list is assigned on every merge and on every purging
    /// AddLine.
    /// </summary>
    private List<ComponentWrapper> steps = new List<ComponentWrapper>();

    /// <summary>
    /// Steps staged by AddLine with append false. On the next MergeAllSteps they go before the
    /// active steps, in the order they were added.
    /// </summary>
    private List<ComponentWrapper> prependedSteps = new List<ComponentWrapper>();

    /// <summary>
    /// Steps staged by AddLine with append true. On the next MergeAllSteps they go after the active
    /// steps.
    /// </summary>
    private List<ComponentWrapper> appendedSteps = new List<ComponentWrapper>();

	/// <summary>
	/// Calls ReleaseStateAndPending on every wrapper in the active, prepended and appended lists,
	/// in that order. No wrapper is removed from any list here.
	/// </summary>
	public void UpdateAllSteps()
	{
		for (int i = 0; i < steps.Count; i++)
		{
			steps[i].ReleaseStateAndPending();
		}
		for (int j = 0; j < prependedSteps.Count; j++)
		{
			prependedSteps[j].ReleaseStateAndPending();
		}
		for (int k = 0; k < appendedSteps.Count; k++)
		{
			appendedSteps[k].ReleaseStateAndPending();
		}
	}

	/// <summary>
	/// Newest active step. Throws ArgumentOutOfRangeException when the active list is empty, so
	/// callers check the count first, as IsStepListEmptyOrDone, HasActiveStep, IsFinished and
	/// IsLastStepWaitingInput do.
	/// </summary>
	public ComponentWrapper GetLastStep()
	{
		return steps[steps.Count - 1];
	}

	/// <summary>
	/// Counts active steps whose state is an ElementStep, the type AddLine builds for "$INCSTAT"
	/// lines. Staged steps are not counted until merged.
	/// </summary>
	public int CountIncStatSteps()
	{
		int count = 0;
		for (int i = steps.Count - 1; i >= 0; i--)
		{
			ElementStep incStatStep = null;
			// An exception from GetComponentState goes to LogExceptionWithPrefix and leaves
			// incStatStep null, so that step is not counted and the loop goes on.
			try
			{
				incStatStep = steps[i].GetComponentState() as ElementStep;
			}
			catch (Exception ex)
			{
				AppUtilities.LogExceptionWithPrefix(ex);
			}
			if (incStatStep != null)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Counts active steps only; staged prepended and appended steps are left out.
	/// </summary>
	public int GetStepCount()
	{
		return steps.Count;
	}

    /// <summary>
    /// Runs the same backward search as FindLastGiveItemStepOrFail for the newest TutorialStep,
    /// built from "$GIVEITEM" lines. It differs only in the notice passed when none is found.
    /// </summary>
    public ComponentWrapper FindLastGiveItemStepQuiet()
    {
        for (int i = steps.Count - 1; i >= 0; i--)
        {
            TutorialStep giveItemStep = null;
            try
            {
                giveItemStep = steps[i].GetComponentState() as TutorialStep;
            }
            catch (Exception ex)
            {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            if (giveItemStep != null)
            {
                return steps[i];
            }
        }
        // Reached only when no active step matched, which includes an empty list.
        AppUtilities.DiscardNoticeH("tmo");
        return null;
    }

    /// <summary>
    /// Calls AdvancePulseQueue on each active step, oldest first. Staged steps are not touched.
    /// </summary>
    public void ResetSteps()
    {
        for (int i = 0; i < steps.Count; i++)
        {
            steps[i].AdvancePulseQueue();
        }
    }

    /// <summary>
    /// Finds the newest active step whose state is a DialogReadInputStep, built from "$READINPUT"
    /// lines. An exception while reading a step's state goes to LogExceptionWithPrefix and that
    /// step is skipped.
    /// </summary>
    public ComponentWrapper FindLastReadInputStep()
    {
        for (int i = steps.Count - 1; i >= 0; i--)
        {
            DialogReadInputStep readInputStep = null;
            try
            {
                readInputStep = steps[i].GetComponentState() as DialogReadInputStep;
            }
            catch (Exception ex)
            {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            if (readInputStep != null)
            {
                return steps[i];
            }
        }
        AppUtilities.DiscardNoticeB("LastDialogReadInputStep() - could not find a dialog read input step.");
        return null;
    }

    /// <summary>
    /// Finds the newest active NoteDialog, built from "$NOTESHOW" lines. Unlike the other typed
    /// searches, a miss returns null with no notice.
    /// </summary>
    public ComponentWrapper FindLastNoteShowStepOrNull()
    {
        for (int i = steps.Count - 1; i >= 0; i--)
        {
            NoteDialog noteStep = null;
            try
            {
                noteStep = steps[i].GetComponentState() as NoteDialog;
            }
            catch (Exception ex)
            {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            if (noteStep != null)
            {
                return steps[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Reports whether the names of the unfinished active steps differ from the signature saved by
    /// the last call that returned true from the comparison. Any staged step makes it return true
    /// at once, without touching lastStateText.
    /// </summary>
    public bool HasChangedStateText()
    {
        if (prependedSteps.Count > 0 || appendedSteps.Count > 0)
        {
            return true;
        }
        // The signature is the state names of the not-done steps, oldest first, joined with no
        // separator. Example: steps named Intro (done), Talk and Wait give "TalkWait". A second
        // call with the same states returns false.
        string text = "";
        for (int i = 0; i < steps.Count; i++)
        {
            if (!steps[i].GetComponentState().IsDone())
            {
                text += steps[i].GetComponentState().GetStateName();
            }
        }
        // An empty signature returns false but keeps the old lastStateText. So if every step
        // becomes done and the same names later reappear, that still counts as unchanged.
        if (text.Length == 0 || text.Equals(lastStateText))
        {
            return false;
        }
        lastStateText = text;
        return true;
    }

    /// <summary>
    /// Needs at least two active steps. With exactly one, it returns false even if that step has
    /// ended; otherwise it returns whether the newest step has ended.
    /// </summary>
    public bool IsLastStepWaitingInput()
    {
        if (steps.Count > 1)
        {
            return GetLastStep().HasComponentEnded();
        }
        return false;
    }

    /// <summary>
    /// True when AddLine has staged any step that MergeAllSteps has not yet moved into the active
    /// list.
    /// </summary>
    public bool HasAnyPendingSteps()
    {
        if (prependedSteps.Count > 0 || appendedSteps.Count > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Finds the newest active PopupCommand, built from "$SHOWITEM" lines. On a miss, a notice goes
    /// to DiscardNoticeB and null is returned.
    /// </summary>
    public ComponentWrapper FindLastShowItemStep()
    {
        for (int i = steps.Count - 1; i >= 0; i--)
        {
            PopupCommand showItemStep = null;
            try
            {
                showItemStep = steps[i].GetComponentState() as PopupCommand;
            }
            catch (Exception ex)
            {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            if (showItemStep != null)
            {
                return steps[i];
            }
        }
        AppUtilities.DiscardNoticeB("LastShowItemStep() - could not find a give item step.");
        return null;
    }

    /// <summary>
    /// Finds the newest active ItemUseAction2, built from "$USEITEM" lines. On a miss, a notice
    /// goes to DiscardNoticeB and null is returned instead of an exception.
    /// </summary>
    public ComponentWrapper FindLastUseItemStepOrFail()
    {
        for (int i = steps.Count - 1; i >= 0; i--)
        {
            ItemUseAction2 useItemStep = null;
            try
            {
                useItemStep = steps[i].GetComponentState() as ItemUseAction2;
            }
            catch (Exception ex)
            {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            if (useItemStep != null)
            {
                return steps[i];
            }
        }
        AppUtilities.DiscardNoticeB("LastUseItemStep() - could not find a give item step.");
        return null;
    }

    /// <summary>
    /// Indexes the active list only, with 0 as the oldest step. Any index outside 0 to Count - 1
    /// throws ArgumentOutOfRangeException. Gives the same result as GetStep.
    /// </summary>
    public ComponentWrapper GetStepAt(int index)
    {
        return steps[index];
    }

    /// <summary>
    /// Builds a new active list from the prepended, current and appended steps, each group kept in
    /// insertion order. Example: active [X], prepends A then B and append C give [A, B, X, C]. Both
    /// staging lists are emptied afterward, so a second call adds nothing twice.
    /// </summary>
    public void MergeAllSteps()
    {
        List<ComponentWrapper> list = new List<ComponentWrapper>();
        for (int i = 0; i < prependedSteps.Count; i++)
        {
            list.Add(prependedSteps[i]);
        }
        for (int j = 0; j < steps.Count; j++)
        {
            list.Add(steps[j]);
        }
        for (int k = 0; k < appendedSteps.Count; k++)
        {
            list.Add(appendedSteps[k]);
        }
        steps = list;
        prependedSteps.Clear();
        appendedSteps.Clear();
    }

    /// <summary>
    /// Passes the Ink Story's currentText, currentTags and currentChoices to the string-based
    /// AddLine. ApplyStoryLines does the same.
    /// </summary>
    public void AddLine(Story story, bool isChoiceSequence, bool isChoiceController, bool append, bool purgeFinished)
    {
        AddLine(story.currentText, story.currentTags, story.currentChoices, isChoiceSequence, isChoiceController, append, purgeFinished);
    }

    /// <summary>
    /// Same as GetStepAt: it indexes the active list and throws outside its range.
    /// </summary>
    public ComponentWrapper GetStep(int index)
    {
        return steps[index];
    }

    /// <summary>
    /// Finds the newest active step whose step index is 0 or more. AddLine sets index 0 on
    /// NoteDialog and HintBubble and 1 on ElementStep, and a purging AddLine sets -1 on ended
    /// steps. There is no try/catch here, so an exception from GetComponentState reaches the
    /// caller.
    /// </summary>
    public ComponentWrapper FindLastChoiceStep()
    {
        for (int i = steps.Count - 1; i >= 0; i--)
        {
            if (steps[i].GetComponentState().GetStepIndex() >= 0)
            {
                return steps[i];
            }
        }
        AppUtilities.DiscardNoticeB("LastChoiceStep() - could not find a choice step.");
        return null;
    }

    /// <summary>
    /// Finds the newest active TutorialStep. An exception while reading a state skips that step,
    /// and a miss sends a notice to DiscardNoticeB and returns null.
    /// </summary>
    public ComponentWrapper FindLastGiveItemStepOrFail()
    {
        for (int i = steps.Count - 1; i >= 0; i--)
        {
            TutorialStep giveItemStep = null;
            try
            {
                giveItemStep = steps[i].GetComponentState() as TutorialStep;
            }
            catch (Exception ex)
            {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            if (giveItemStep != null)
            {
                return steps[i];
            }
        }
        AppUtilities.DiscardNoticeB("LastGiveItemStep() - could not find a give item step.");
        return null;
    }

    /// <summary>
    /// True for an empty active list; otherwise it returns whether the newest step has ended.
    /// HasActiveStep gives the same answer except on an empty list.
    /// </summary>
    public bool IsStepListEmptyOrDone()
    {
        if (steps.Count > 0)
        {
            return GetLastStep().HasComponentEnded();
        }
        return true;
    }

    /// <summary>
    /// Runs the same search as FindLastChoiceStep, but on a miss passes an empty string to
    /// DiscardNoticeB.
    /// </summary>
    public ComponentWrapper FindLastChoiceStepOrFail()
    {
        for (int i = steps.Count - 1; i >= 0; i--)
        {
            if (steps[i].GetComponentState().GetStepIndex() >= 0)
            {
                return steps[i];
            }
        }
        AppUtilities.DiscardNoticeB("");
        return null;
    }

    /// <summary>
    /// Turns one story line into a step and stages it. The optional purge of the active list runs
    /// first, even when the text is empty. text and tags must not be null, because Length and Count
    /// are read on them.
    /// </summary>
    public void AddLine(string text, List<string> tags, List<Choice> choices, bool isChoiceSequence, bool isChoiceController, bool append, bool purgeFinished)
    {
        if (purgeFinished)
        {
            // Keeps only steps that are neither null nor ended. Each dropped step gets
            // ReleaseStateAndPending before it is left out.
            List<ComponentWrapper> list = new List<ComponentWrapper>();
            for (int i = 0; i < steps.Count; i++)
            {
                if (steps[i].ComponentIsNullOrEnded())
                {
                    steps[i].ReleaseStateAndPending();
                }
                else
                {
                    list.Add(steps[i]);
                }
            }
            // Still walks the pre-purge list, because steps is reassigned only below. Every ended
            // step there gets step index -1.
            for (int j = 0; j < steps.Count; j++)
            {
                if (steps[j].HasComponentEnded())
                {
                    steps[j].GetComponentState().SetStepIndex(-1);
                }
            }
            steps = list;
        }
        // An empty line creates no step, so only the purge above takes effect.
        if (text.Length == 0)
        {
            return;
        }
        StoryStep3 step = null;
        // The two choice flags win over any text, with ChoiceSequence first if both are set. After
        // that, markers are tested in order and the first substring found decides, so a line
        // holding two markers gets the earlier one.
        if (isChoiceSequence)
        {
            step = new ChoiceSequence(choices);
        }
        else if (isChoiceController)
        {
            step = new ChoiceController(choices);
        }
        else if (text.Contains("$CHAPTSTART"))
        {
            step = new ChapterStep2(text);
        }
        else if (text.Contains("$CHAPTEND"))
        {
            step = new ChapterStep(text);
        }
        else if (text.Contains("$ENVSET"))
        {
            step = new EnvironmentSetStep(text);
        }
        else if (text.Contains("$ENVFLIP"))
        {
            step = new ProgressStep2(text);
        }
        else if (text.Contains("$ENVMOVEV"))
        {
            // "$ENVMOVEV" has to be tested before "$ENVMOVE", which it contains. Likewise
            // "$ENVFADESRC" and "$ENVFADEDST" come before "$ENVFADE", and "$CHOICEMETAONETOMANY"
            // before "$CHOICEMETA".
            step = new StoryStep2(text);
        }
        else if (text.Contains("$ENVMOVE"))
        {
            step = new EnvironmentMoveAction(text);
        }
        else if (text.Contains("$ENVFADESRC"))
        {
            step = new FadeStep2(text);
        }
        else if (text.Contains("$ENVFADEDST"))
        {
            step = new FadeStep(text);
        }
        else if (text.Contains("$ENVFADE"))
        {
            step = new EnvironmentFade(text);
        }
        else if (text.Contains("$PLAYAMB"))
        {
            step = new TimedSoundCue(text);
        }
        else if (text.Contains("$STOPAMB"))
        {
            step = new TimedCondition(text);
        }
        else if (text.Contains("$PLAYMUS"))
        {
            step = new MusicCue(text);
        }
        else if (text.Contains("$STOPMUS"))
        {
            step = new StopMusicStep(text);
        }
        else if (text.Contains("$PLAYSFX"))
        {
            step = new SfxCommand(text);
        }
        else if (text.Contains("$STOPSFX"))
        {
            step = new WaitCondition(text);
        }
        else if (text.Contains("$FADEMUS"))
        {
            step = new FadeMusicAction(text);
        }
        else if (text.Contains("$CHOICEMETAONETOMANY"))
        {
            step = new StoryStepChoice(text);
        }
        else if (text.Contains("$CHOICEMETA"))
        {
            step = new StoryStepChoiceMeta(text);
        }
        else if (text.Contains("$NOTESHOW"))
        {
            step = new NoteDialog(text);
            step.SetStepIndex(0);
        }
        else if (text.Contains("$HINTSHOW"))
        {
            step = new HintBubble(text);
            step.SetStepIndex(0);
        }
        else if (text.Contains("$SUBTITLE"))
        {
            step = new SubtitleItem(text);
        }
        else if (text.Contains("$SENDNOTIF"))
        {
            step = new NotificationTask(text);
        }
        else if (text.Contains("$LAYERUTIL"))
        {
            step = new SceneCommand(text);
        }
        else if (text.Contains("$EMLOOPSTART"))
        {
            step = new EmotionLoopStep(text);
        }
        else if (text.Contains("$EMLOOPEND"))
        {
            step = new EmotionIdStep(text);
        }
        else if (text.Contains("$LAYERSHOW"))
        {
            step = new LayerShowCommand(text);
        }
        else if (text.Contains("$LAYERHIDE"))
        {
            step = new LayerHideCommand(text);
        }
        else if (text.Contains("$SAVECUTSCENE"))
        {
            step = new CutsceneStep(text);
        }
        else if (text.Contains("ACHIEVEMENTISUNLOCKED"))
        {
            step = new AchievementRequirement(text);
        }
        else if (text.Contains("ACHIEVEMENTUNLOCK"))
        {
            step = new BackendWaitAction(text);
        }
        else if (text.Contains("SETBIT"))
        {
            step = new IndexedStep(text);
        }
        else if (text.Contains("ISBITSET"))
        {
            step = new IndexedSetStep(text);
        }
        else if (text.Contains("$DELAY"))
        {
            step = new DelayCommand(text);
        }
        else if (text.Contains("$SHAKESCREEN"))
        {
            step = new ScreenShakeStep(text);
        }
        else if (text.Contains("$IGNORECHOICE"))
        {
            step = new IdentifiedChoice(text);
        }
        else if (text.Contains("$EMPTYSTEP"))
        {
            step = new InputStep(text);
        }
        else if (text.Contains("$DUMMY"))
        {
            step = new DummyStep(text);
        }
        else if (text.Contains("$UNCACHEASSETPACK"))
        {
            // "$UNCACHEASSETPACK" contains "$CACHEASSETPACK", so it has to be tested first.
            step = new UncacheAssetPackTask(text);
        }
        else if (text.Contains("$CACHEASSETPACK"))
        {
            step = new StoryStep(text);
        }
        else if (text.Contains("$ENABLEAVATAREXTENSION"))
        {
            step = new AvatarStep(text);
        }
        else if (text.Contains("$DISABLEAVATAREXTENSION"))
        {
            step = new IdentifiedStep(text);
        }
        else if (text.Contains("$INVOKEAVATAREXTENSION "))
        {
            // Matches only when a space follows the marker. A line ending in
            // "$INVOKEAVATAREXTENSION" falls through to the later tests.
            step = new TimedStep(text);
        }
        else if (text.Contains("$SHOWADS"))
        {
            step = new ShowAdsTask(text);
        }
        else if (text.Contains("$HIDEADS"))
        {
            step = new HideAdsStep(text);
        }
        else if (text.Contains("$SHOWHINTS"))
        {
            step = new TutorialStep2(text);
        }
        else if (text.Contains("$HIDEHINTS"))
        {
            step = new HideHintsAction(text);
        }
        else if (text.Contains("$DEFAULTLANG"))
        {
            step = new LanguageCondition(text);
        }
        else if (text.Contains("$READINPUT"))
        {
            step = new DialogReadInputStep(text);
        }
        else if (text.Contains("$TRYAVATARCONFIG"))
        {
            step = new AvatarConfigTask(text);
        }
        else if (text.Contains("$AVATARCONFIG"))
        {
            step = new AvatarStep3(text);
        }
        else if (text.Contains("$NPCFROMAVATAR"))
        {
            step = new AvatarStep2(text);
        }
        else if (text.Contains("REMOVEAVATARCOMPONENT"))
        {
            step = new AvatarDressingStep(text);
        }
        else if (text.Contains("ADDAVATARCOMPONENT"))
        {
            step = new AvatarOutfitStep(text);
        }
        else if (text.Contains("UNHIDEAVATARCOMPONENT"))
        {
            // "UNHIDEAVATARCOMPONENT" contains "HIDEAVATARCOMPONENT", so it is tested first.
            // Markers without "$" match anywhere in the line.
            step = new AvatarOutfitStep2(text);
        }
        else if (text.Contains("HIDEAVATARCOMPONENT"))
        {
            step = new AvatarHideStep(text);
        }
        else if (text.Contains("$EXPORTVARS"))
        {
            step = new StoryStepExportVars(text);
        }
        else if (text.Contains("$IMPORTVARS"))
        {
            step = new ImportVarsStep(text);
        }
        else if (text.Contains("$GETVAR"))
        {
            step = new VariableCondition(text);
        }
        else if (text.Contains("$SETVAR"))
        {
            step = new LocalizedTextCommand(text);
        }
        else if (text.Contains("$HASAVATARCOMPONENT"))
        {
            step = new AvatarQueryCommand(text);
        }
        else if (text.Contains("$CHOICEEXECUTED"))
        {
            step = new ChoiceStep(text);
        }
        else if (text.Contains("$ADDMAPPINGINFO"))
        {
            // A "$ADDMAPPINGINFOIFMISSING" line also contains "$ADDMAPPINGINFO", so it lands here.
            // Example: "$ADDMAPPINGINFOIFMISSING key" is passed on as "$ADDMAPPINGINFOIFMISSING
            // key, ifmissing(1)".
            if (text.Contains("ADDMAPPINGINFOIFMISSING"))
            {
                step = new MappingAction(text + ", ifmissing(1)");
            }
            else
            {
                step = new MappingAction(text);
            }
        }
        else if (text.Contains("REMOVEMAPPINGINFO"))
        {
            step = new SourceLoadCommand(text);
        }
        else if (text.Contains("$STRCONTAINS"))
        {
            step = new ScriptedStep(text);
        }
        else if (text.Contains("$GETRANDOMINT"))
        {
            step = new RangedRandomAction(text);
        }
        else if (text.Contains("$IMPORTSETTINGS"))
        {
            step = new ImportStep(text);
        }
        else if (text.Contains("$SETPOV"))
        {
            step = new SetPovStep(text);
        }
        else if (text.Contains("$SETAVATAR"))
        {
            step = new AvatarSyncTask(text);
        }
        else if (text.Contains("$INCSTAT"))
        {
            step = new ElementStep(text);
            step.SetStepIndex(1);
        }
        else if (text.Contains("$GIVEITEM"))
        {
            step = new TutorialStep(text);
        }
        else if (text.Contains("$USEITEM"))
        {
            step = new ItemUseAction2(text);
        }
        else if (text.Contains("$USELAYERSV2"))
        {
            step = new UseLayersStep(text);
        }
        else if (text.Contains("$USELAYERSV3"))
        {
            step = new LayerLoadTask(text);
        }
        else if (text.Contains("$USEENVMOVEV2"))
        {
            step = new ProgressTracker2(text);
        }
        else if (text.Contains("$USEFADERSV2"))
        {
            step = new PhaseTrack(text);
        }
        else if (text.Contains("$USEEMOTIONSV2"))
        {
            step = new EmotionStep(text);
        }
        else if (text.Contains("$USEAVATARCONFIGV2"))
        {
            step = new AvatarConfigStep(text);
        }
        else if (text.Contains("$USEDYNAMICMETA"))
        {
            step = new StepController(text);
        }
        else if (text.Contains("$PRELOADASSET"))
        {
            step = new OneShotStep(text);
        }
        else if (text.Contains("$USEDELAYV2"))
        {
            step = new DelayAction(text);
        }
        else if (text.Contains("$USEVIDEOV2"))
        {
            step = new VideoV2Action(text);
        }
        else if (text.Contains("$PREPAREVIDEO"))
        {
            step = new PrepareVideoStep(text);
        }
        else if (text.Contains("$USEANIMV2"))
        {
            step = new UseAnimV2Step(text);
        }
        else if (text.Contains("$USETRANSLATIONV2"))
        {
            step = new TranslationOperation(text);
        }
        else if (text.Contains("$USEMAPPINGV2"))
        {
            step = new ProgressStep(text);
        }
        else if (text.Contains("$SHOWITEM"))
        {
            step = new PopupCommand(text);
        }
        else if (text.Contains("$AVATARLOCK"))
        {
            step = new CompletableStep(text);
        }
        else if (text.Contains("$AVATARUNLOCK"))
        {
            step = new AvatarUnlockAction(text);
        }
        else if (text.Contains("$AVATARSETUP"))
        {
            step = new AvatarSetupAction(text);
        }
        else if (text.Contains("$NPCPROPENABLE"))
        {
            step = new NpcPropEnableAction(text);
        }
        else if (text.Contains("$NPCPROPDISABLE"))
        {
            step = new NpcPropDisableTask(text);
        }
        else if (text.Contains("$NPCPROPIGNORECLEAR"))
        {
            // "$NPCPROPIGNORECLEAR" contains "$NPCPROPIGNORE", which is why it is tested first.
            step = new ClearStep(text);
        }
        else if (text.Contains("$NPCPROPIGNORE"))
        {
            step = new StepTracker(text);
        }
        else if (text.Contains("$NPCHIDEDIALOG"))
        {
            step = new DelayStep(text);
        }
        else if (text.Contains("$NPCFADEOUT"))
        {
            step = new FadeOutAction(text);
        }
        else if (text.Contains("$NPCFADEIN"))
        {
            step = new FadeInAction(text);
        }
        else if (text.Contains("$TAKEAVATARSNAPSHOT"))
        {
            step = new AvatarSnapshotTask2(text);
        }
        else if (text.Contains("$RESTOREAVATARSNAPSHOT"))
        {
            step = new AvatarSnapshotTask(text);
        }
        else if (text.Contains("TAKEANDRESTOREAVATARSNAPSHOT"))
        {
            step = new AvatarTargetStep(text);
        }
        else if (text.Contains("$TAKEENVSNAPSHOT"))
        {
            step = new SnapshotProgress(text);
        }
        else if (text.Contains("$RESTOREENVSNAPSHOT"))
        {
            step = new RestoreStep(text);
        }
        else if (text.Contains("$SYNCAVATAR"))
        {
            step = new SyncAvatarCommand(text);
        }
        else if (text.Contains("$SHOWLOGO"))
        {
            step = new DialogueStep(text);
        }
        else if (text.Contains("ONDEMANDRESOURCESCHECKPOINTHIT"))
        {
            step = new CheckpointLoader(text);
        }
        else if (text.Contains("CHATOPEN"))
        {
            step = new ChatOpenCommand(text);
        }
        else if (text.Contains("CHATMETA"))
        {
            step = new StoryChatMessage(text);
        }
        else if (text.Contains("CHATDELAY"))
        {
            step = new DelayCommand2(text);
        }
        else if (text.Contains("CHATCLOSE"))
        {
            step = new ChatStep(text);
        }
        else
        {
            // No marker matched, so the tags pick a dialogue class. Each tag sets at most one
            // flag, tested in this order: exactly "narrator", exactly "title", containing both
            // "char" and "story", then containing both "item" and "story". The last applies only
            // while StoryStep3.LaunchCount is 1.
            bool hasCharacterTag = false;
            bool hasNarratorTag = false;
            bool hasTitleTag = false;
            bool hasItemTag = false;
            for (int i = 0; i < tags.Count; i++)
            {
                if (tags[i].Equals("narrator"))
                {
                    hasNarratorTag = true;
                }
                else if (tags[i].Equals("title"))
                {
                    hasTitleTag = true;
                }
                else if (tags[i].Contains("char") && tags[i].Contains("story"))
                {
                    hasCharacterTag = true;
                }
                else if (tags[i].Contains("item") && tags[i].Contains("story") && StoryStep3.LaunchCount == 1)
                {
                    hasItemTag = true;
                }
            }
            // Forces the item class when FinishCount is 2 or more, LaunchCount is 1 and no item
            // tag was seen. Example: tags ["narrator"] with FinishCount 2 and LaunchCount 1 give a
            // StoryChoiceNode. If an item tag is already present this is skipped, and a narrator
            // tag still wins.
            if (StoryStep3.FinishCount >= 2 && StoryStep3.LaunchCount == 1 && !hasItemTag)
            {
                hasItemTag = true;
                hasNarratorTag = false;
                hasTitleTag = false;
                hasCharacterTag = false;
            }
            // When several flags are set, narrator comes first, then title, then character, then
            // item. With none set, the line becomes a DialogStep with its choices.
            if (hasNarratorTag)
            {
                step = new StoryChoiceDialog(text, choices, tags);
            }
            else if (hasTitleTag)
            {
                step = new DialogueCommand(text, tags);
            }
            else if (hasCharacterTag)
            {
                step = new DialogLine(text, tags);
            }
            else if (hasItemTag)
            {
                step = new StoryChoiceNode(text, tags, choices);
            }
            else
            {
                step = new DialogStep(text, tags, choices);
            }
        }
        // The new wrapper is staged, not made active. Lookups see it only after MergeAllSteps.
        if (step != null)
        {
            ComponentWrapper item = new ComponentWrapper(step);
            if (append)
            {
                appendedSteps.Add(item);
            }
            else
            {
                prependedSteps.Add(item);
            }
        }
    }

    /// <summary>
    /// True when nothing is active or staged. With active steps, it depends only on whether the
    /// newest one is null or ended, ignoring staged steps. With only staged steps, it is false.
    /// </summary>
    public bool IsFinished()
    {
        if (steps.Count == 0 && appendedSteps.Count == 0 && prependedSteps.Count == 0)
        {
            return true;
        }
        if (steps.Count > 0)
        {
            return GetLastStep().ComponentIsNullOrEnded();
        }
        return false;
    }

    /// <summary>
    /// Forwards the Story's current text, tags and choices exactly like the Story overload of
    /// AddLine.
    /// </summary>
    public void ApplyStoryLines(Story story, bool isChoiceSequence, bool isChoiceController, bool append, bool purgeFinished)
    {
        AddLine(story.currentText, story.currentTags, story.currentChoices, isChoiceSequence, isChoiceController, append, purgeFinished);
    }

    /// <summary>
    /// Returns whether the newest active step has ended, and false when there are no active steps.
    /// It matches IsStepListEmptyOrDone except on an empty list.
    /// </summary>
    public bool HasActiveStep()
    {
        if (steps.Count > 0)
        {
            return GetLastStep().HasComponentEnded();
        }
        return false;
    }
}
