/*
 * Tears down the lobby's event wiring when the component is disabled, and holds several lobby flow
 * steps: checking for an unfinished prequel story, retrying a failed splash-screen download up to
 * a limit, opening the wheel with a fade, and starting a lobby load. Shared fields carry state
 * between these steps, chiefly lobbyIsActive, lobbyIsLoading, pendingAnthologyIndex, entryMode,
 * hasPendingChapterStart and isAwaitingBackend. A splash failure either starts
 * RetryDownloadCoroutine or, once the limit is hit, shows a popup whose retry button leads back to
 * OnPlayClickStart through RetryPlayClick. StartLobbyLoad picks between starting a chapter on the
 * backend and requesting default bundles, based on the account's active slots.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public partial class SceneLobbyManager2 : MonoBehaviour
{
    /// <summary>
    /// Unity calls this when the component or its GameObject is disabled or destroyed. It marks the
    /// lobby inactive, pops a screen, then removes one handler per lobby event so a disabled lobby
    /// no longer reacts to dispatched events.
    /// </summary>
    private void OnDisable()
    {
        lobbyIsActive = false;
        ScreenNavigator.PopScreen();
        // Each UnityAction here is a new delegate. C# delegates built from the same instance
        // method on the same object compare equal, so a removal that matches by equality still
        // finds the handler added earlier. Each event name must be paired with the same method it
        // was added with, or nothing is removed.
        EventDispatcher.Instance.UnregisterHandler(onUpdateSocialEventsCounter, new UnityAction(RefreshSocialEventCounter));
        EventDispatcher.Instance.UnregisterHandler("OnCutsceneViewLeft", new UnityAction(PlayLobbyParticles));
        EventDispatcher.Instance.UnregisterHandler("OnCutsceneViewShow", new UnityAction(StopLobbyParticles));
        EventDispatcher.Instance.UnregisterHandler("OnCutsceneViewShowWI", new UnityAction(RefreshPageIndicatorsDeferred));
        EventDispatcher.Instance.UnregisterHandler(onSaveSyncAnyResult, new UnityAction(HandleSaveSyncResult));
        EventDispatcher.Instance.UnregisterHandler("OnSaveSlotsUnlockContinueToPurchasingScreen", new UnityAction(RefreshLobbyState));
        EventDispatcher.Instance.UnregisterHandler("OnSaveSlotsItemSlotChanged", new UnityAction(FreezeAndFadeOut2));
        EventDispatcher.Instance.UnregisterHandler("OnSaveSlotsItemSlotDeleted", new UnityAction(FreezeAndFadeOut));
        EventDispatcher.Instance.UnregisterHandler("OnApplicationBeforeRestart", new UnityAction(OnOkClick));
        EventDispatcher.Instance.UnregisterHandler(onMissingPreview2CdnSuccess, new UnityAction(ClearBusyFlag));
        EventDispatcher.Instance.UnregisterHandler(onMissingPreview2CdnFailed, new UnityAction(OnBackgroundJobsDone));
        EventDispatcher.Instance.UnregisterHandler(onLobbyProfileDataCdnSuccess, new UnityAction(InitializeProfileData));
        EventDispatcher.Instance.UnregisterHandler(onLobbyProfileDataCdnFailed, new UnityAction(ShowCdnLoadError));
        EventDispatcher.Instance.UnregisterHandler(onNeedToRestartProfileItemAnimation, new UnityAction(OpenProfileItem));
        EventDispatcher.Instance.UnregisterHandler(onBackendGetPublicProfileException, new UnityAction(ShowPublicProfileError));
        EventDispatcher.Instance.UnregisterHandler(onBackendGetPublicProfileSuccess, new UnityAction(StartBackgroundRoutine));
        EventDispatcher.Instance.UnregisterHandler(onBackendSavePublicProfileException, new UnityAction(HideConnectingIndicator));
        EventDispatcher.Instance.UnregisterHandler(onBackendSavePublicProfileSuccess, new UnityAction(HideLoadingAnimation));
        EventDispatcher.Instance.UnregisterHandler(onLobbyManInTheMiddleAttackDetected, new UnityAction(ShowNotGenuineError));
        EventDispatcher.Instance.UnregisterHandler(onPopupUpdateWelcomeWhatsMoreClick, new UnityAction(ActivateNewFilter));
        EventDispatcher.Instance.UnregisterHandler("OnResolutionChanged", new UnityAction(ShowRestartRequiredPopup));
        EventDispatcher.Instance.UnregisterHandler("OnSettingsPopupCloseAndNeedToRestartGame", new UnityAction(ShowRestartPopup));
        EventDispatcher.Instance.UnregisterHandler("OnSettingsPopupCloseAndNeedToRestartGame2", new UnityAction(ShowRestartRequiredPopup2));
        EventDispatcher.Instance.UnregisterHandler("OnSettingsPopupCloseAndNeedToShowPostEnableNotif", new UnityAction(ShowPostEffectsNotice));
        EventDispatcher.Instance.UnregisterHandler("OnSettingsPopupCloseAndNeedToShowGameModeNotif", new UnityAction(ShowGameModeNotification));
        // This event name is a static member of SceneAvatarManager rather than a field or literal
        // of this class, so renaming it there changes this removal too.
        EventDispatcher.Instance.UnregisterHandler(SceneAvatarManager.onAvatarScreenLeft, new UnityAction(StartLobbyAnimations));
        EventDispatcher.Instance.UnregisterHandler(AvatarAssetsDownloadSuccessEvent, new UnityAction(FadeInAndStopParticles));
        EventDispatcher.Instance.UnregisterHandler(AvatarBundleFolderInitializeSuccessEvent, new UnityAction(StartDeferredSetup));
        EventDispatcher.Instance.UnregisterHandler(AvatarAssetsDownloadFailedEvent, new UnityAction(HandleAvatarCdnRetry));
        EventDispatcher.Instance.UnregisterHandler("OnPopupStoryRestartManagerRestartChapter", new UnityAction(RestartChapter));
        EventDispatcher.Instance.UnregisterHandler("OnPopupStoryRestartManagerRestartStory", new UnityAction(RestartStory));
        EventDispatcher.Instance.UnregisterHandler("OnPopupStoryRestartManagerRestartStory0", new UnityAction(RestartStory0));
        EventDispatcher.Instance.UnregisterHandler("OnPopupStoryRestartManagerRestartStory1", new UnityAction(RestartStory1));
        EventDispatcher.Instance.UnregisterHandler("OnPopupStoryRestartManagerRestartStory2", new UnityAction(RestartStory2));
        EventDispatcher.Instance.UnregisterHandler("OnPopupStoryRestartManagerRestartStory3", new UnityAction(RestartStory3));
        EventDispatcher.Instance.UnregisterHandler("OnPopupStoryRestartManagerRestartStory4", new UnityAction(RestartStory4));
        EventDispatcher.Instance.UnregisterHandler(BackendStartPlayChapterSuccess, new UnityAction(OnStartChapterResult));
        EventDispatcher.Instance.UnregisterHandler(BackendStartPlayChapterException, new UnityAction(ShowPlayChapterError));
        EventDispatcher.Instance.UnregisterHandler(LobbyStoryManagerDownloadSplashScreenFailed, new UnityAction(OnSplashScreenDownloadFailed));
        EventDispatcher.Instance.UnregisterHandler(LobbyStoryManagerDownloadSplashScreenSuccess, new UnityAction(HandleCdnDownloadComplete));
        EventDispatcher.Instance.UnregisterHandler(ChapterPlayEventName, new UnityAction(RequestIncentAdReward));
        EventDispatcher.Instance.UnregisterHandler(LobbyStoryManagerAdsProviderAdFailed, new UnityAction(ShowAdsErrorPopup));
        EventDispatcher.Instance.UnregisterHandler(BackendGetIncentRewardAdSuccess, new UnityAction(ShowIncentAdReward));
        EventDispatcher.Instance.UnregisterHandler(BackendGetIncentRewardAdException, new UnityAction(ShowBackendErrorPopup2));
        EventDispatcher.Instance.UnregisterHandler("OnGenericPopupManagerHide", new UnityAction(RefreshCurrencyIfInLobby));
        EventDispatcher.Instance.UnregisterHandler("OnPopupOfferManagerContinueToPurchasingScreen", new UnityAction(ResetLobbyView));
        EventDispatcher.Instance.UnregisterHandler("OnPurchasingViewLeave", new UnityAction(HandlePurchasingViewLeave));
        EventDispatcher.Instance.UnregisterHandler("OnDailyRewardPopupHide", new UnityAction(RefreshIfOnLobbyScreen));
        EventDispatcher.Instance.UnregisterHandler("OnReturnRewardPopupHide", new UnityAction(OnScreenLobbyEnter));
        EventDispatcher.Instance.UnregisterHandler(ExitSyncSuccessEvent, new UnityAction(SaveAndQuit));
        EventDispatcher.Instance.UnregisterHandler(onNeedToShowNoMoreEnergyPopup, new UnityAction(OnNeedToShowNoMoreEnergyPopup));
        EventDispatcher.Instance.UnregisterHandler(onNeedToShowNoMoreHardPopup, new UnityAction(OnNeedToShowNoMoreHardPopup));
        EventDispatcher.Instance.UnregisterHandler("OnAccountSignInSuccess", new UnityAction(HandleAccountStatus));
        EventDispatcher.Instance.UnregisterHandler("OnLanguageChange", new UnityAction(RefreshLanguageTexts));
        EventDispatcher.Instance.UnregisterHandler(Round0AssetsDownloadSuccessEvent, new UnityAction(HandleLobbyLoadComplete));
        EventDispatcher.Instance.UnregisterHandler(DownloadSuccessCallbackName, new UnityAction(HandleLobbyLoaded));
        EventDispatcher.Instance.UnregisterHandler(Round0aaAssetsDownloadSuccessEvent, new UnityAction(PrepareLobbyDownloads));
        EventDispatcher.Instance.UnregisterHandler(Round1AssetsDownloadSuccessEvent, new UnityAction(FadeInLobby));
        EventDispatcher.Instance.UnregisterHandler(AssetsDownloadFailedEvent, new UnityAction(OnCdnDownloadRetry));
        EventDispatcher.Instance.UnregisterHandler(onBackendGetDefaultBundlesSuccess, new UnityAction(ProcessStartupChecks));
        EventDispatcher.Instance.UnregisterHandler(onBackendGetDefaultBundlesException, new UnityAction(ShowAppErrorPopup));
        EventDispatcher.Instance.UnregisterHandler("OnApplicationFocusNeedToUpdateCurrency", new UnityAction(ResetLobbyFilters));
        EventDispatcher.Instance.UnregisterHandler("OnSocialModeChanged", new UnityAction(OnSocialModeChanged));
        EventDispatcher.Instance.UnregisterHandler("OnEmailSubscribeSuccess", new UnityAction(OnEmailCollectDone));
        EventDispatcher.Instance.UnregisterHandler("OnEmailSubscribeException", new UnityAction(ShowBackendErrorPopup3));
        EventDispatcher.Instance.UnregisterHandler("OnEmailUnsubscribeSuccess", new UnityAction(OnConnectingDone));
        EventDispatcher.Instance.UnregisterHandler("OnEmailUnsubscribeException", new UnityAction(ShowBackendErrorPopup));
        EventDispatcher.Instance.UnregisterHandler("OnRewardOptionProfileClick", new UnityAction(OnPublicProfileRetry));
        EventDispatcher.Instance.UnregisterHandler("OnRewardFirstEpisodeClick", new UnityAction(OnRewardFirstEpisodeClick));
        EventDispatcher.Instance.UnregisterHandler("OnRewardSubsequentEpisodeClick", new UnityAction(OpenRandomSubsequentEpisode));
        EventDispatcher.Instance.UnregisterHandler("OnRewardReplayEpisodeClick", new UnityAction(PlayRandomReplayEpisode));
        EventDispatcher.Instance.UnregisterHandler("OnRewardStoryCompleteClick", new UnityAction(PlayRandomStoryCompleteEpisode));
        EventDispatcher.Instance.UnregisterHandler("OnRewardFreeDiamondsClick", new UnityAction(OnFreeDiamondsButton));
        EventDispatcher.Instance.UnregisterHandler("OnRewardFreePassPlayStore", new UnityAction(OpenFreePlayPassAnthology));
        EventDispatcher.Instance.UnregisterHandler("OnApplicationFocusBasicSyncSuccess", new UnityAction(FireDailyReward));
        EventDispatcher.Instance.UnregisterHandler("OnCardVolumeUnlockContinueToPurchasingScreen", new UnityAction(RefreshAnthologyHints));
        EventDispatcher.Instance.UnregisterHandler(onBackendGetDropChancesSuccess, new UnityAction(StartChapterLoadCoroutine));
        EventDispatcher.Instance.UnregisterHandler(onBackendGetDropChancesException, new UnityAction(ShowConnectionErrorPopup));
        EventDispatcher.Instance.UnregisterHandler(onLobbyWheelDataCdnSuccess, new UnityAction(FinishStartupAfterSignIn));
        EventDispatcher.Instance.UnregisterHandler(onLobbyWheelDataCdnFailed, new UnityAction(HandleCdnDownloadFailure));
        EventDispatcher.Instance.UnregisterHandler("OnSpinsUnlockContinueToPurchasingScreen", new UnityAction(ReloadLobbyContent));
        EventDispatcher.Instance.UnregisterHandler("OnCardUpgradeContinueToPurchasingScreen", new UnityAction(OnAnthologyStartClick));
        EventDispatcher.Instance.UnregisterHandler(onLobbyStartFireworksEffect, new UnityAction(StartFireworks));
        EventDispatcher.Instance.UnregisterHandler(onLobbyStopFireworksEffect, new UnityAction(StopFireworks));
        EventDispatcher.Instance.UnregisterHandler(onLobbyStartFireworksEffectAutoHide, new UnityAction(BuiltInStoryAssetsDownloaded));
    }
    /// <summary>
    /// Returns true and hands off to OnNeedToCompleteAnthology only when the current anthology
    /// names a required story whose save still yields a next chapter index that the story header
    /// does not report as out of range. In every other case, including any exception, it returns
    /// false.
    /// </summary>
    public bool NeedToCompletePrequelAnthology()
    {
        try
        {
            // A negative requirement index means no prequel is required, so the method falls
            // through to false.
            if (currentAnthology.header.completedStoryIndexRequirement >= 0)
            {
                AssetStoryHeader storyHeader = AssetQueries.GetStoryHeader(currentAnthology.header.completedStoryIndexRequirement);
                // An unknown story index gives no header here, and that also counts as nothing to
                // complete.
                if (null != storyHeader)
                {
                    // Example: if the requirement is story 3 and its save computes a next index
                    // that IsChapterOutOfRange rejects, the prequel is treated as done and the
                    // result is false. If the index is accepted, the player is sent to that
                    // story's anthology.
                    if (!storyHeader.IsChapterOutOfRange(Account.Current.GetStorySave2(storyHeader.index, -1).State.ComputeNextIndexE()))
                    {
                        // If this lookup yields null, reading header throws, the exception is
                        // caught below and the method returns false without having called
                        // OnNeedToCompleteAnthology.
                        AssetAnthology prequelAnthology = AssetQueries.GetAnthologyByStorySafe(storyHeader.index);
                        OnNeedToCompleteAnthology(prequelAnthology.header.index);
                        return true;
                    }
                }
            }
        }
        catch (Exception e)
        {
            // Exceptions are logged and swallowed, so callers only ever see true or false.
            AppUtilities.LogExceptionWithPrefix(e);
        }
        return false;
    }
    /// <summary>
    /// Delegates entirely to AppUtilities and touches no lobby state.
    /// </summary>
    private void ClearDiagnostics()
    {
        AppUtilities.OpenTelegramFromInstance();
    }
    /// <summary>
    /// pendingAnthologyIndex counts failed attempts here. With PrimaryTierCount 3, the first two
    /// failures raise it to 1 and 2 and retry. The third raises it to 3, which resets it and shows
    /// the error popup. With a count of 1 or less, the first failure goes straight to the popup.
    /// </summary>
    private void OnSplashScreenDownloadFailed()
    {
        pendingAnthologyIndex++;
        if (pendingAnthologyIndex >= GameConfig2.PrimaryTierCount)
        {
            // The counter is reset before the popup, so a retry from the popup gets a full new set
            // of automatic attempts.
            pendingAnthologyIndex = 0;
            FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.cdnActiv.ToString(), DiagnosticEvent.dldFail.ToString(), AnalyticsEvent.cdnLbyToSpl.ToString(), false, false);
            CommonUserInterface.Instance.HideConnectingAnimation();
            // The retry action leads back into the play flow through RetryPlayClick, and the other
            // action is RestartApplication2. The connecting animation is hidden first so that it
            // does not cover the popup.
            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("cdnerror"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("retry"), RetryPlayClick, RestartApplication2, ViewId.popupCdnDownloadFailed, 0f);
            // The backend wait is cleared only on this give-up path, and the early return skips
            // the automatic retry.
            isAwaitingBackend = false;
            return;
        }
        // Below the limit, no popup is shown and the next attempt comes from the coroutine.
        StartCoroutine(RetryDownloadCoroutine());
    }
    /// <summary>
    /// Adapter that lets the failure popup's retry button restart the play flow from its start.
    /// </summary>
    private void RetryPlayClick()
    {
        OnPlayClickStart();
    }
    /// <summary>
    /// The fade object is activated before the transition coroutine starts, so it is visible while
    /// the wheel item is focused over timeFocusItemAnimation seconds.
    /// </summary>
    public void OpenWheelOfFortuneFinal()
    {
        try
        {
            wheelFade.SetActive(true);
            StartCoroutine(FadeFocusItemTransition(wheelFade, wheelItem, timeFocusItemAnimation, true));
        }
        catch (Exception e)
        {
            // A missing reference or other failure is logged, and the wheel simply does not open.
            AppUtilities.LogExceptionWithPrefix(e);
        }
    }
    /// <summary>
    /// Resets the lobby into a loading state and then branches in three ways: sign-in when the
    /// account has no email, a backend chapter start, or a default bundle request.
    /// </summary>
    private void StartLobbyLoad()
    {
        lobbyIsActive = false;
        // The base count of load operations comes from the balance config and is set before any
        // request below is sent.
        AssetsManager.GetInstanceOrFail().SetBaseLoadOperationCount(GameBalanceConfig.Instance.GetMnpdValue());
        adFailed = true;
        lobbyIsLoading = true;
        // Existing item lists are destroyed up front so that a reload rebuilds them from scratch.
        DestroyItemLists();
        hasPendingChapterStart = true;
        // With a save counter above 2, the active slot is cleared to -1. That makes the
        // stayInLobby test below fail, so loading always goes into a story.
        if (Account.Current.LastSaveCounter > 2)
        {
            Account.Current.ActiveSlot = -1;
        }
        // A null or empty email sends the account to sign-in and stops here, with the loading
        // flags above already set.
        if (Account.Current.Email == null || Account.Current.Email.Length == 0)
        {
            StartGoogleOrDeviceSignIn();
            return;
        }
        // stayInLobby needs all three conditions: an active slot of 0 or more, an anthology slot
        // of at least 1, and a stored state for that anthology. Example: ActiveSlot 2 and
        // ActiveAnthologySlot 1 with a known state stays in the lobby, while ActiveSlot -1 loads
        // into a story.
        if (Account.Current.ActiveSlot >= 0 && Account.Current.ActiveAnthologySlot >= 1 && Account.Current.FindAnthologyState(Account.Current.ActiveAnthologySlot) != null)
        {
            entryMode = StoryEntryAction.stayInLobby;
        }
        else
        {
            entryMode = StoryEntryAction.loadIntoStory;
        }
        // The connecting animation is shown for both branches and is not hidden within this
        // method.
        CommonUserInterface.Instance.ShowConnectingAnimationWithHint(LocalizedTextProvider.Default.GetOutlinedTextByKeyInLanguage("nam"), 0);
        if (entryMode == StoryEntryAction.loadIntoStory)
        {
            // The chapter start is made right here, so the pending flag set above is cleared for
            // this branch only.
            hasPendingChapterStart = false;
            // Progress of the default-slot story is applied before the backend call, which then
            // reads its next chapter index from that same story's state.
            Account.Current.ApplyStoryProgress(Account.Current.GetActiveStory2(Account.Current.GetOrAddStory(Account.Current.ActiveAnthologySlot).DefaultSlot), 0);
            BackendOperationsManager.Instance.CleanCachedRequestsData();
            // The story key is encoded from the active slot and the anthology's default slot, and
            // it is sent along with the next chapter index and the anthology slot.
            BackendOperationsManager.Instance.SignInAndStartChapter(Account.EncodeStoryKey(Account.Current.ActiveSlot, Account.Current.GetOrAddStory(Account.Current.ActiveAnthologySlot).DefaultSlot), Account.Current.GetActiveStory2(Account.Current.GetOrAddStory(Account.Current.ActiveAnthologySlot).DefaultSlot).State.ComputeNextIndexE(), Account.Current.ActiveAnthologySlot, "OnBackendInitiateSteamTransactionFailed", "");
        }
        else
        {
            // In the stayInLobby branch, no chapter is started and only the default bundle request
            // is sent, so hasPendingChapterStart stays true.
            BackendOperationsManager.Instance.RequestLoadDefaultBundles(" not found.", "lastFilter", true);
        }
    }
    /// <summary>
    /// The connecting animation is hidden before the email collect popup opens, so the popup is not
    /// left under the spinner.
    /// </summary>
    private void OnLobbyLoadFailedCleanup()
    {
        CommonUserInterface.Instance.HideConnectingAnimation();
        ShowEmailCollectPopup();
    }
    /// <summary>
    /// Used by OnSplashScreenDownloadFailed for attempts below the limit. What each retry does
    /// lives in ContinueAfterDelayRoutine.
    /// </summary>
    private IEnumerator RetryDownloadCoroutine()
    {
        // Returns the routine unstarted; it runs once the caller starts it as a coroutine.
        return ContinueAfterDelayRoutine();
    }
}
