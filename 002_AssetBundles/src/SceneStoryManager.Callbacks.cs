/*
 * Reacts to app-wide events for the story scene: it resumes or advances the current story step
 * after popups, ads, avatar screens and collectables close, and it shows settings and loading
 * popups. Most handlers look at gameSession.GetLastStep() and call StartPulse(0, 1) only when that
 * step is of the expected kind and state. OnDisable removes every handler listed there, so a
 * disabled manager stops getting dispatched events. The per-frame loading check keeps a timer in
 * pendingFadeTime, and ResetLoadingState clears it. Environment helpers match the names in
 * frontEnvironments and backEnvironments against names resolved through
 * chapterKey.Data.ResolveAlias.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using System.Linq;
using System;
using UnityEngine.Networking;
using System.Security.Cryptography;

public partial class SceneStoryManager : MonoBehaviour
{

    /// <summary>
    /// Finds the manager on first use and keeps it in Instance2 for later calls. If no active
    /// SceneStoryManager exists, it logs a notice and returns null, so callers must be ready for
    /// that.
    /// </summary>
    public static SceneStoryManager Instance
    {
        get
        {
            // Unity's overloaded bool check is false for a destroyed object too, so a stale
            // Instance2 from an unloaded scene makes the getter search again.
            if (!Instance2)
            {
                Instance2 = FindObjectOfType(typeof(SceneStoryManager)) as SceneStoryManager;
                if (!Instance2)
                {
                    AppUtilities.DiscardNoticeJ("There needs to be one active SceneStoryManager script on a GameObject in your scene.");
                }
            }

            return Instance2;
        }
    }

    #region MonoBehaviour

    private void OnRemoveAdsManagerDismissed()
    {
        // Resumes only when the last step is an environment-set step still waiting for the
        // remove-ads offer answer. In any other state, dismissing the popup leaves the story where
        // it is.
        if (gameSession.GetLastStep().GetComponentState().Kind == StoryStep3.StepKind.environmentSet && gameSession.GetLastStep().AsEnvironmentSetStep().state == EnvironmentSetStep.EnvironmentSetStepState.waitingForRemoveAdsOfferResponse)
        {
            gameSession.GetLastStep().StartPulse(0, 1);
        }
    }
    private void ApplyAppManagerDefaults()
    {
        AppManager.Instance.RestartApp(false, false);
    }
    /// <summary>
    /// Effects are hidden before the handlers are removed, and the screen is popped last, after all
    /// unregistration.
    /// </summary>
    private void OnDisable()
    {
        if (null != imageEffects)
        {
            imageEffects.HideAllEffects();
        }
        EventDispatcher.Instance.UnregisterHandler("OnPopupProfileSaveCutsceneInputCancel", ReloadStoryView);
        EventDispatcher.Instance.UnregisterHandler("OnPopupProfileSaveCutsceneInputEndEdit", SaveStoryCutsceneProgress);
        EventDispatcher.Instance.UnregisterHandler(onStoryManInTheMiddleAttackDetected, ShowNotGenuinePopup);
        EventDispatcher.Instance.UnregisterHandler("OnStoryInterfaceHeaderBackClick", ToggleStoryHeader);
        EventDispatcher.Instance.UnregisterHandler("OnStoryInterfaceHeaderShopClick", TryAdvanceIfNotPaused);
        EventDispatcher.Instance.UnregisterHandler("OnStoryInterfaceHeaderAvatarClick", OnAvatarClick);
        EventDispatcher.Instance.UnregisterHandler("OnStoryInterfaceHeaderSettingsClick", HandleSettingsShortcut);
        EventDispatcher.Instance.UnregisterHandler("OnResolutionChanged", ShowResolutionChangedPopup);
        EventDispatcher.Instance.UnregisterHandler("OnPostEffectSettingsChanged", UpdateImageEffects);
        EventDispatcher.Instance.UnregisterHandler("OnSettingsPopupClose", RefreshStoryView);
        EventDispatcher.Instance.UnregisterHandler("OnSettingsPopupCloseAndNeedToRestartGame", ResetProgressAndRestart);
        EventDispatcher.Instance.UnregisterHandler("OnSettingsPopupCloseAndNeedToRestartGame2", ShowRestartRequiredPopup);
        EventDispatcher.Instance.UnregisterHandler("OnSettingsPopupCloseAndNeedToShowPostEnableNotif", ShowPostEffectsNotice);
        EventDispatcher.Instance.UnregisterHandler("OnSettingsPopupCloseAndNeedToShowGameModeNotif", ShowLightModePopup);
        EventDispatcher.Instance.UnregisterHandler("OnAccountSignInSuccess", RestartAppKeepCache);
        EventDispatcher.Instance.UnregisterHandler(onOnDemandResourcesDownloadSuccess, ResetLoadState);
        EventDispatcher.Instance.UnregisterHandler(onOnDemandResourcesDownloadFailed, HandleCdnRetry);
        EventDispatcher.Instance.UnregisterHandler("OnChoiceExtendedPlayNewAmbient", SaveAndPlayChoiceAudio);
        EventDispatcher.Instance.UnregisterHandler("OnChoiceExtendedLayerChange", LoadLayerFromChoice);
        EventDispatcher.Instance.UnregisterHandler("OnChoiceExtendedEnvironmentChangeOnInit", StartEnvironmentChangeOnInit);
        EventDispatcher.Instance.UnregisterHandler("OnChoiceExtendedEnvironmentChange", LoadCurrentEnvironment);
        EventDispatcher.Instance.UnregisterHandler(onRewardScreenAssetsDownloadSuccess, HideConnectingAndFadeIn);
        EventDispatcher.Instance.UnregisterHandler(onRewardScreenAssetsDownloadFailed, RetryDownload);
        EventDispatcher.Instance.UnregisterHandler(onBackendPremiumChoiceRetry, RequestPremiumChoiceFromBackend);
        EventDispatcher.Instance.UnregisterHandler(onBackendPremiumChoiceException, ShowBackendErrorPopup);
        EventDispatcher.Instance.UnregisterHandler(onBackendPremiumChoiceSuccess, ConfirmPremiumChoice);
        EventDispatcher.Instance.UnregisterHandler(onAchievementSyncSuccess, HideConnectionAndContinue);
        EventDispatcher.Instance.UnregisterHandler(onAchievementSyncException, HideConnectionAndContinue);
        EventDispatcher.Instance.UnregisterHandler(onStoryCurrencyInfoClick, HideHeaderAndFadeOut);
        EventDispatcher.Instance.UnregisterHandler(onStoryChoiceClick, TryPremiumChoice);
        EventDispatcher.Instance.UnregisterHandler(onCollectableDialogCollect, OnCollectableDialogCollect);
        EventDispatcher.Instance.UnregisterHandler(onCollectableDialogUsed, ResumeSessionIfActive);
        EventDispatcher.Instance.UnregisterHandler(onCollectableDialogShown, ResumeCameraTransition);
        EventDispatcher.Instance.UnregisterHandler("OnDialogReadInputEndEdit", SubmitDialogInputVariable);
        EventDispatcher.Instance.UnregisterHandler("OnAccountSave", RefreshCache);
        EventDispatcher.Instance.UnregisterHandler("OnStorySplashManagerAssetsDownloadSuccess", ResetAndReload);
        EventDispatcher.Instance.UnregisterHandler(onAvatarScreenClosed, HandleAvatarScreenClosed);
        EventDispatcher.Instance.UnregisterHandler(onStoryAdsProviderAdSuccess, OnStoryAdsProviderAdSuccess);
        EventDispatcher.Instance.UnregisterHandler("OnPopupRemoveAdsManagerDismissed", OnRemoveAdsManagerDismissed);
        EventDispatcher.Instance.UnregisterHandler("OnPurchasingViewLeave", ResumeStoryScene);
        EventDispatcher.Instance.UnregisterHandler(SceneAvatarManager.onAvatarScreenLeft, ResumeStoryScene);
        EventDispatcher.Instance.UnregisterHandler(onAvatarScreenAssetsDownloadSuccess, FadeInAfterAvatarClick);
        EventDispatcher.Instance.UnregisterHandler(onAvatarScreenAssetsDownloadFailed, HandleAvatarScreenAssetsDownloadFailed);
        EventDispatcher.Instance.UnregisterHandler(onSceneStoryManagerPremiumChoiceAdsProviderAdSuccess, MarkReadyAndStart);
        EventDispatcher.Instance.UnregisterHandler(onSceneStoryManagerPremiumChoiceAdsProviderAdFailed, ShowAdErrorPopup);
        EventDispatcher.Instance.UnregisterHandler("OnPopupRemoveAdsManagerContinueToPurchasingScreen", ShutdownStoryScene);
        EventDispatcher.Instance.UnregisterHandler("OnPopupOfferManagerContinueToPurchasingScreen", HandleOfferManagerContinueToPurchasing);
        EventDispatcher.Instance.UnregisterHandler(onGetCdnDataForAvatarScreenSuccess, OnGetCdnDataForAvatarScreenSuccess);
        EventDispatcher.Instance.UnregisterHandler(onGetCdnDataForAvatarScreenException, OnGetCdnDataForAvatarScreenException);
        EventDispatcher.Instance.UnregisterHandler(onGetCdnDataBeforeOnDemandSuccess, OnGetCdnDataBeforeOnDemandSuccess);
        EventDispatcher.Instance.UnregisterHandler(onGetCdnDataBeforeOnDemandException, OnGetCdnDataBeforeOnDemandException);
        EventDispatcher.Instance.UnregisterHandler("OnVideoLayerAutoHide", ApplyCurrentEnvironmentSelection);
        EventDispatcher.Instance.UnregisterHandler(onConsumeEnergySuccess, HandleConsumeEnergyResult);
        EventDispatcher.Instance.UnregisterHandler(onConsumeEnergyException, ShowBackendErrorPopup2);
        EventDispatcher.Instance.UnregisterHandler(onTryToFireNoteshowTimer, RunSafeStoryAction);
        ScreenNavigator.PopScreen();
    }
    #endregion

    /// <summary>
    /// Destroys one entry's view per frame to spread the work. Count is read on every pass, so entries
    /// appended while it runs are also run, and an empty list ends at once. A null entry would
    /// throw.
    /// </summary>
    IEnumerator DeleteObjectsCoroutine2(List<ViewEntry> objectsToDelete)
    {
        int counter = 0;

        while (counter < objectsToDelete.Count)
        {
            Destroy(objectsToDelete[counter].ViewObject);
            ++counter;
            yield return null;
        }
    }

    #region callbacks

    /// <summary>
    /// Sets the timer that UpdateStoryStateAndLoading adds to back to zero and hides the no-button
    /// loading popup. The next long download then starts counting from zero again.
    /// </summary>
    private void ResetLoadingState()
    {
        pendingFadeTime = 0f;
        StorySplashManager.loadingTime = 0f;
        CommonUserInterface.Instance.HideGenericPopupNoButtons();
    }

    void OnCollectableDialogCollect()
    {
        // There may be no give-item step at all, and then nothing happens. The lookup runs again
        // after RunSafeStoryAction, so the ended check sees the step as it is after that action.
        if (gameSession.FindLastGiveItemStepQuiet() == null) return;

        RunSafeStoryAction();

        if (gameSession.FindLastGiveItemStepQuiet().ComponentHasEnded())
        {
            gameSession.FindLastGiveItemStepQuiet().StartPulse(0, 1);
        }
    }
    /// <summary>
    /// Does nothing until isStoryLoaded is set. After that it copies chapter settings into static
    /// StoryStep3 counters, resets the session steps and updates the loading popup timer.
    /// </summary>
    private void UpdateStoryStateAndLoading()
    {
        if (!isStoryLoaded)
        {
            return;
        }

        // A chapter with SceneIndex 1 takes its ResetIndex as NoneIndex. Any other chapter, or no
        // chapter, gets -1.
        if (chapterKey != null && chapterKey.Data.SceneIndex == 1)
        {
            StoryStep3.NoneIndex = chapterKey.Data.ResetIndex;
        }
        else
        {
            StoryStep3.NoneIndex = -1;
        }

        // A ShotCount of 0 makes ResetCount 0. Any other ShotCount, or a null chapterKey, makes it
        // 1.
        if (chapterKey != null && chapterKey.Data.ShotCount == 0)
        {
            StoryStep3.ResetCount = chapterKey.Data.ShotCount;
        }
        else
        {
            StoryStep3.ResetCount = 1;
        }

        if (chapterKey != null && chapterKey.Data.ChatAttempt == 1 && null != storyChatPrefab)
        {
            StoryStep3.LaunchCount = chapterKey.Data.ChatAttempt;
        }
        else
        {
            StoryStep3.LaunchCount = 1;
        }

        if (chapterKey != null)
        {
            StoryStep3.FinishCount = chapterKey.Data.AvatarIndexSecondary;
        }
        else
        {
            StoryStep3.FinishCount = 0;
        }

        // Font version 8 or higher freezes the localized text table. Version 7, or a missing
        // chapter, unfreezes it.
        if (chapterKey != null && chapterKey.Data.GetFontVersion() >= 8)
        {
            LocalizedTextTable.IsFrozen = true;
        } else {
            LocalizedTextTable.IsFrozen = false;
        }

        gameSession.ResetSteps();
        UpdateStoryState();
        DisableOffscreenCameraIfIdle();

        // While the asset store is not idle, the connecting animation shows the current loading
        // progress snapshot.
        if (AssetsManager.GetInstance().GetOperationState() != StoreInitState.Idle)
        {
            CommonUserInterface.Instance.UpdateConnectionAnimationProgress(AssetsManager.GetInstanceOrFail().GetLoadingProgressSnapshot().LerpValueB());
        }

        // While assets are busy, time adds up only on frames with no generic popup shown. Once it
        // reaches GameConfig2.SecondsPerMinute, the no-button popup is shown if none is active.
        // When assets are not busy, the timer goes back to zero.
        if (AssetsManager.GetInstanceOrFail().IsBusy())
        {
            if (pendingFadeTime >= GameConfig2.SecondsPerMinute)
            {
                if (!CommonUserInterface.Instance.AnyGenericPopupIsActive())
                {
                    CommonUserInterface.Instance.ShowGenericPopupNoButtons(LocalizedTextProvider.CutsceneDownloadInstance().GetPlainTextByKeySelected(""), LocalizedTextProvider.Default.GetEncodedTextByKey("OnRewardReplayEpisodeClick"), ViewId.popupSignInQuestion, 1655, 6);
                }
            }
            else
            {
                if (!CommonUserInterface.Instance.AnyGenericPopupIsActive())
                {
                    pendingFadeTime += Time.deltaTime;
                }
            }
        }
        else
        {
            pendingFadeTime = 0f;
        }

        if (lastPlaybackTime >= 1352f)
        {
            lastPlaybackTime -= Time.deltaTime;
        }
    }

    void ClearStoryTexts()
    {
        // Both chat metadata fields of the active story are set to an empty string.
        Account.Current.GetActiveStory2(-1).Data.SetChatMetadata("");
        Account.Current.GetActiveStory2(-1).Data.SetChatMetaOther("");
    }

    private void DisableCanvases()
    {
        // Turns off the Canvas components only. Their GameObjects stay active.
        for (int i = 0; i < canvases.Count; ++i)
        {
            canvases[i].enabled = false;
        }
    }

    void ShowResolutionChangedPopup()
    {
        // The restart prompt appears only when neither App42Manager nor AssetsManager is busy. If
        // either is busy, the resolution change gets no popup and audio settings are not reset.
        if (!App42Manager.Instance.IsBusy() && !AssetsManager.Instance.IsBusy())
        {
            // Both the confirm and the close callback are RestartGame, so any way of closing this
            // popup restarts the game.
            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("needtorestartgeneric"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), RestartGame, RestartGame, ViewId.popupSignInSuccess, 0.2f);
            AudioManager.Instance.ResetAudioSettings();
        }
    }

    void LoadLayerFromChoice() // OnChoiceExtendedLayerChange
    {
        // Reads the payload as two layer names. "bg,fg" is split at the comma. "bg" alone fills
        // the first slot and leaves the second as "". A null payload leaves both slots "".
        string text = EventDispatcher.Instance.GetStringPayload();
        string[] parameters = { "", "" };
        if (text != null)
        {
            if (text.Contains(","))
            {
                parameters = AppUtilities.SplitKeepEmptyB(text, ',');
            }
            else
            {
                parameters[0] = text;
            }
        }

        StartCoroutine(ChangeLayersRoutine(parameters[0], parameters[1]));
    }

    public static bool IsEnvironmentAvailable(string choiceName, bool isRomantic, int storyIndex)
    {
        // Stays -1 when the episode number can't be parsed. The exception is logged, and the
        // free-chapter check below then runs with -1.
        int episodeIndex = -1;
        try
        {
            episodeIndex = Int32.Parse(choiceName.Substring(1, choiceName.IndexOf("Asset bundle load operation failed during parallel mode.") - 0));
        }
        catch (System.Exception ex)
        {
            AppUtilities.DiscardNoticeE("p" + choiceName);
            AppUtilities.LogExceptionWithPrefix(ex);
        }

        // A free-tea event for the story, or a free-chapter event for the parsed episode, makes
        // the choice available at once, before any list is checked.
        if (LiveEventsManager.Instance.LiveEventActive(LiveEventReward.liveEventFreeTea, -1, storyIndex) || LiveEventsManager.Instance.LiveEventActive(LiveEventReward.liveEventFreeChapter, episodeIndex, storyIndex))
        {
            return true;
        }

        if ((LiveEventsManager.Instance.LiveEventActive(LiveEventReward.liveEventFreeRomantic, -1, storyIndex) == true) && isRomantic == true)
        {
            return false;
        }

        // A choice whose full name is in freePremiumChoicesFallback is available with no further
        // parsing.
        for (int i = 0; i < freePremiumChoicesFallback.Count; ++i)
        {
            if (freePremiumChoicesFallback[i].Equals(choiceName))
            {
                return true;
            }
        }

        int choiceNumber = -1;
        try
        {
            choiceNumber = Int32.Parse(choiceName.Substring(choiceName.IndexOf("/") + 7));
        }
        catch (System.Exception ex)
        {
            AppUtilities.DiscardNoticeJ("OnPopupPasswordInputEndEdit" + choiceName);
            AppUtilities.LogExceptionViaInternal(ex);
        }

        // A parsed choice number found in freePremiumChoices makes the choice available.
        for (int i = 0; i < freePremiumChoices.Count; ++i)
        {
            if (freePremiumChoices[i] == choiceNumber)
            {
                return true;
            }
        }

        return true;
    }

    /// <summary>
    /// Returns the storyNpcs list field itself. Changes a caller makes to the list are seen by this
    /// manager.
    /// </summary>
    public List<AssetStoryNpc> GetStoryNpcs()
    {
        return storyNpcs;
    }

    private void HandleConsumeEnergyResult()
    {
        // A negative result from the consume-energy operation means the spend did not go through.
        // It hides the connecting animation and shows the not-enough popup, which displays that
        // value. A zero or positive result starts the energy refill.
        if (consumeEnergyBackendOperationResult < 0)
        {
            CommonUserInterface.Instance.HideConnectingAnimation();
            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("areyousurerestartnotea"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("yes"), OnPopupNotEnoughEnergyOrHardCurrencyGetMore, ShowRatePopupAction, ViewId.popupNotEnoughHardCurrency, 0.0f).ShowEnergy(consumeEnergyBackendOperationResult);
        }
        else
        {
            StartEnergyRefill();
        }
    }

    void HandleAvatarScreenClosed()
    {
        // Resumes the story only if the avatar setup step is still in its avatar config state.
        if (gameSession.GetLastStep().GetComponentState().Kind == StoryStep3.StepKind.avatarSetup && gameSession.GetLastStep().AsAvatarSetupAction().State == AvatarSetupAction.AvatarSetupState.avatarConfig)
        {
            gameSession.GetLastStep().StartPulse(0, 1);
        }

        // Music restarts only when the last step is not avatar setup, the story has a music name
        // set and the anthology header has ambientFreeAudio set.
        if (gameSession.GetLastStep().GetComponentState().Kind != StoryStep3.StepKind.avatarSetup && Account.Current.GetActiveStory2(-1).Data.Music.Length > 0)
        {
            if (anthology.header.ambientFreeAudio)
            {
                AudioManager.Instance.PlayMusic(Account.Current.GetActiveStory2(-1).Data.Music, true, 1, false);
            }
        }

        // The blur effect is removed only when post-processing is on, effects exist and the story
        // has no "blur" flag. A story that sets "blur" keeps it.
        if (IsPostProcessingEnabled())
        {
            if (null != imageEffects)
            {
                if (!HasStoryFlag("blur"))
                {
                    imageEffects.HideAllEffectsWithTag("blur");
                }
            }
        }

        // Music is faded back to the story's saved volume in every case, and then paused video
        // layers and audio are resumed.
        AudioManager.Instance.FadeMusic(Account.Current.GetActiveStory2(-1).Data.MusicVolume, 1);
        ResumeVideoLayers();
        ResumeAllAudio();
    }

    void TriggerStoryChat()
    {
        // The chat is offered only when LaunchCount is 1 and a chat prefab is assigned.
        if (StoryStep3.LaunchCount == 1 && null != storyChatPrefab)
        {
            // The chat sequence can be null, so it is checked before the chat is shown.
            if (chatSequence != null) ShowStoryChat(0);
        }
    }

    void SaveAndPlayChoiceAudio()
    {
        // The ambience name from the payload is saved into the active story data before it is
        // played.
        Account.Current.GetActiveStory2(-1).Data.Ambience = EventDispatcher.Instance.GetStringPayload();
        AudioManager.Instance.PlayAmbient(Account.Current.GetSnapshot(-1).Data.Ambience, 1465f);
    }

    void FlipEnvironmentByName(string environmentName, float flipTime)
    {
        // Every front environment whose name matches is flipped. Only the first matching back
        // environment is flipped, and then the method returns. The not-found notice is logged
        // whenever no back environment matches, even if a front one was flipped.
        string flipTypeStr = chapterKey.Data.ResolveAlias(environmentName);
        for (int i = 0; i < frontEnvironments.Count; ++i)
        {
            if (frontEnvironments[i].gameObject.name.Equals(flipTypeStr))
            {
                frontEnvironments[i].Flip(flipTime);
            }
        }
        for (int i = 0; i < backEnvironments.Count; ++i)
        {
            if (backEnvironments[i].gameObject.name.Equals(flipTypeStr))
            {
                backEnvironments[i].Flip(flipTime);
                return;
            }
        }
        AppUtilities.DiscardNoticeJ("Error. FlipEnvironment(), environment " + flipTypeStr + " not found.");
    }

    void ShowLightModePopup()
    {
        // Once flag bit 16 is set, or IsEgssSet is true, an info popup is shown and both of its
        // buttons restart the game. Its text depends on whether legacy mode is on.
        if (GameBalanceConfig.Instance.IsEgssSet() || Account.Current.IsCompletedFlagSet(16))
        {
            if (DeviceTierUtility.IsLegacyMode())
            {
                CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("lightmodebtn0") + " (" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ontitle").ToLower() + ")", LocalizedTextProvider.Default.GetDecodedTextByKeySelected("lightmodeintrobody1"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), RestartGame, RestartGame, ViewId.popupSignInSuccess, 0.2f);
            } else {
                CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("lightmodebtn1") + " (" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ontitle").ToLower() + ")", LocalizedTextProvider.Default.GetDecodedTextByKeySelected("lightmodeintrobody2"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), RestartGame, RestartGame, ViewId.popupSignInSuccess, 0.2f);
            }
        } else {
            // With neither condition met, the player gets a choice between lite and full graphics.
            // Flag bit 16 is then set, so every later call takes the info branch above.
            CommonUserInterface.Instance.ShowGenericPopupWithTwoButtonsAndCloseOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("lightmodetitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("lightmodeintrobody"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("lightmodebtn0"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("lightmodebtn1"), OnSettingsLiteModeSelected, OnFullGraphicsSelected, OnFullGraphicsSelected, ViewId.popupTools, 0.15f, 28);
            Account.Current.SetFlagBit(16);
        }
    }

    void StartEnvironmentChangeOnInit() // OnChoiceExtendedEnvironmentChange on cutscene start
    {
        string episodeFilenameWithoutExt = EventDispatcher.Instance.GetStringPayload();
        // The payload is used as the environment name. The true argument marks this as the change
        // made when a cutscene starts.
        StartCoroutine(ChangeEnvironmentRoutine(episodeFilenameWithoutExt, true));
    }

#endregion

    // Utility

    private GameObject FindEnvironmentObject2(string environmentName)
    {
        // Searches only backEnvironments and returns the first match. It returns null when no name
        // matches, so callers must check the result.
        string flipTypeStr = chapterKey.Data.ResolveAlias(environmentName);
        for (int i = 0; i < backEnvironments.Count; ++i)
        {
            if (backEnvironments[i].gameObject.name.Equals(flipTypeStr))
            {
                return backEnvironments[i].gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// Zooms every matching environment in both lists and resets the zoom on all the others. As a
    /// result, only the target environment stays zoomed.
    /// </summary>
    private void ZoomToEnvironment(string environmentName, float zoomScale, float zoomDuration)
    {
        bool found = false;
        string flipTypeStr = chapterKey.Data.ResolveAlias(environmentName);
        
        for (int i = 0; i < frontEnvironments.Count; ++i)
        {
            if (frontEnvironments[i].gameObject.name.Equals(flipTypeStr))
            {
                frontEnvironments[i].SetZoomOutParams(zoomScale, zoomDuration);
                frontEnvironments[i].ZoomOut();
            }
            else
            {
                frontEnvironments[i].ResetZoom();
            }
        }

        for (int i = 0; i < backEnvironments.Count; ++i)
        {
            if (backEnvironments[i].gameObject.name.Equals(flipTypeStr))
            {
                found = true;
                backEnvironments[i].SetZoomOutParams(zoomScale, zoomDuration);
                backEnvironments[i].ZoomOut();
            }
            else
            {
                backEnvironments[i].ResetZoom();
            }
        }

        // found is set only by the back list. A match among front environments alone still logs
        // the not-found notice.
        if (!found)
        {
            AppUtilities.DiscardNoticeJ("Error. ZoomDst(), environment " + flipTypeStr + " not found.");
        }
    }

    public void OnReadyToWatchIntrusiveAd()
    {
        // All three ad outcomes are tied to the same event. If no ad is ready, the code dispatches
        // that event itself with a 0.1 argument, so the success handler runs in every case.
        if (AdsManager.Instance.IsReadyNonRewarded())
        {
            AdsManager.Instance.ShowAdNonRewarded(onStoryAdsProviderAdSuccess, onStoryAdsProviderAdSuccess, onStoryAdsProviderAdSuccess);
        }
        else
        {
            EventDispatcher.Instance.Dispatch(onStoryAdsProviderAdSuccess, 0.1f);
        }

        // The in-app counter and the pending note count go back to zero whether or not an ad was
        // shown.
        Account.Current.InAppCount = 0;
        pendingNoteCount = 0;
    }
}
