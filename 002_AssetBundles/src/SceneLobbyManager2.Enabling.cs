/*
 * Prepares the lobby each time this component is enabled and drives the first steps of lobby
 * loading. OnEnable resets shared static flags, reports and clears any pending save-system error
 * codes, and adjusts the header layout to the screen aspect ratio. It then maps every lobby,
 * backend, download and popup event name to a handler on this class before starting the lobby
 * coroutine. BeginLobbyLoad either starts sign-in or decides from the account's slots whether to
 * load straight into a story or stay in the lobby, and sends the matching backend request. The
 * remaining methods show popups, play effects or pick an ad to show, and several of them are the
 * handlers that OnEnable registers.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public partial class SceneLobbyManager2 : MonoBehaviour
{
    /// <summary>
    /// Runs when the settings popup dispatches its game mode notice event. Once the balance flag or
    /// completed flag 16 is set, a single-button notice shows the current mode and both of its
    /// actions restart the game. Otherwise a two-choice intro popup offers SelectLiteMode or
    /// OnLocalSettingsFull.
    /// </summary>
    private void ShowGameModeNotification()
    {
        if (GameBalanceConfig.Instance.IsEgssSet() || Account.Current.IsCompletedFlagSet(16))
        {
            if (DeviceTierUtility.IsLegacyMode())
            {
                // The title is the mode's button text followed by the lower-cased "ontitle" text
                // in parentheses. The legacy branch uses button 0 texts and the other branch uses
                // button 1 texts.
                CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("lightmodebtn0") + " (" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ontitle").ToLower() + ")",
                    LocalizedTextProvider.Default.GetDecodedTextByKeySelected("lightmodeintrobody1"),
                    LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"),
                    new UnityAction(RestartGame3),
                    new UnityAction(RestartGame3),
                    ViewId.popupSignInSuccess,
                    0.2f
                );
            }
            else
            {
                CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("lightmodebtn1") + " (" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ontitle").ToLower() + ")",
                    LocalizedTextProvider.Default.GetDecodedTextByKeySelected("lightmodeintrobody2"),
                    LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"),
                    new UnityAction(RestartGame3),
                    new UnityAction(RestartGame3),
                    ViewId.popupSignInSuccess,
                    0.2f
                );
            }
        }
        else
        {
            CommonUserInterface.Instance.ShowGenericPopupWithTwoButtonsAndCloseOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("lightmodetitle"),
                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("lightmodeintrobody"),
                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("lightmodebtn0"),
                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("lightmodebtn1"),
                new UnityAction(SelectLiteMode),
                new UnityAction(OnLocalSettingsFull),
                new UnityAction(OnLocalSettingsFull),
                ViewId.popupTools,
                0.15f,
                28
            );

            // The flag is set right after the intro popup is shown. Any later call then takes the
            // confirmation branch above, whichever option the player picks.
            Account.Current.SetFlagBit(16);
        }
    }

    public void RestartStory2()
    {
        RestartStoryX(2);
    }

    /// <summary>
    /// Marks the lobby as active and loading, then chooses the entry path. Without an email the
    /// sign-in flow starts. With an email the code picks loadIntoStory or stayInLobby and sends the
    /// backend request that fits that choice.
    /// </summary>
    private void BeginLobbyLoad()
    {
        lobbyIsActive = true;
        // The parallel download limit is read from the balance config on every load rather than
        // fixed once.
        AssetsManager.Instance.SetMaxNumberOfParallelDownloads(GameBalanceConfig.Instance.GetAnthologyValue());

        adFailed = true;

        lobbyIsLoading = true;

        DestroyItemLists();

        hasPendingChapterStart = true;

        // With any saved progress counter above zero, ActiveSlot becomes -1. The check below then
        // fails, so entryMode is always stayInLobby on this path.
        if (Account.Current.LastSaveCounter > 0)
        {
            Account.Current.ActiveSlot = -1;
        }

        // A null or empty email goes to sign-in only. entryMode is not assigned on this path and
        // keeps its earlier value.
        if (Account.Current.Email == null || Account.Current.Email.Length == 0)
        {
            StartGoogleOrDeviceSignIn();
        }
        else
        {
            // All three conditions must hold. Example: ActiveSlot 2 and ActiveAnthologySlot 3 with
            // a stored state gives loadIntoStory. ActiveSlot 0, or no state for slot 3, gives
            // stayInLobby.
            if (Account.Current.ActiveSlot >= 1 && Account.Current.ActiveAnthologySlot >= 1 && Account.Current.FindAnthologyState(Account.Current.ActiveAnthologySlot) != null)
            {
                entryMode = StoryEntryAction.loadIntoStory;
            }
            else
            {
                entryMode = StoryEntryAction.stayInLobby;
            }

            // The connecting animation is shown before either request goes out, so both branches
            // start with it visible.
            CommonUserInterface.Instance.ShowConnectingAnimationWithHint(LocalizedTextProvider.Default.GetPlainTextByKeySelected("/"), 1);

            if (entryMode == StoryEntryAction.loadIntoStory)
            {
                hasPendingChapterStart = true;
                        
                // The story progress from the anthology's default save slot is applied locally
                // before the request that starts its chapter.
                Account.Current.ApplyStoryProgress(Account.Current.GetActiveStory2(Account.Current.GetOrAddStory(Account.Current.ActiveAnthologySlot).DefaultSlot), 0);

                BackendOperationsManager.Instance.CleanCachedRequestsData();

                // The story key combines the active slot with the anthology's default slot. The
                // chapter to start is computed from that slot's saved state.
                BackendOperationsManager.Instance.SignInAndStartChapter(Account.EncodeStoryKey(Account.Current.ActiveSlot, 
                        Account.Current.GetOrAddStory(Account.Current.ActiveAnthologySlot).DefaultSlot),
                    Account.Current.GetSnapshot(
                        Account.Current.GetOrAddStory(Account.Current.ActiveAnthologySlot).DefaultSlot).State.ComputeNextIndexE(),
                        Account.Current.ActiveAnthologySlot,
                        "p",
                        "<size=28px>");
            }
            else
            {
                BackendOperationsManager.Instance.RequestLoadDefaultBundles("newuseraddrequest2", "apks", true);
            }
        }
    }

    /// <summary>
    /// The email is written to storage only when it is non-empty, then the app quits.
    /// </summary>
    private void QuitGame()
    {
        if ((Account.Current.Email != null) && (Account.Current.Email.Length > 0))
            StorageFacade.SetValue(Account.Current.Email);

        Application.Quit();
    }

    /// <summary>
    /// The reward type and a local save are set before any ad is shown. Rewarded ads are tried
    /// first, then non-rewarded, then a direct failure. The event names passed here are the ones
    /// OnEnable maps to RequestIncentAdReward and ShowAdsErrorPopup.
    /// </summary>
    private void TryShowRewardedAd()
    {
        incentAdResultRewardType = 1;
            
        Account.Current.SaveProgress();

        if (AdsManager.Instance.IsReadyRewarded())
        {
            AdsManager.Instance.ShowAdRewarded(
                ChapterPlayEventName,
                LobbyStoryManagerAdsProviderAdFailed,
                LobbyStoryManagerAdsProviderAdFailed
            );
        }
        else if (AdsManager.Instance.IsReadyNonRewarded())
        {
            AdsManager.Instance.ShowAdNonRewarded(
                ChapterPlayEventName,
                ChapterPlayEventName,
                LobbyStoryManagerAdsProviderAdFailed
            );
        }
        else
        {
            // With no ad ready, the failure event is dispatched with 0.1f, so the same error popup
            // handler runs as for a failed ad.
            EventDispatcher.Instance.Dispatch(LobbyStoryManagerAdsProviderAdFailed, 0.1f);
        }
    }

    /// <summary>
    /// Registered for the cutscene-left event, as the counterpart of StopLobbyParticles. Null
    /// entries are skipped, and each other particle object is reactivated before it plays.
    /// </summary>
    private void PlayLobbyParticles()
    {
        for (int i = 0; i < lobbyParticles.Count; i++)
        {
            if (null != lobbyParticles[i])
            {
                lobbyParticles[i].gameObject.SetActive(true);

                lobbyParticles[i].Play();
            }
        }

        EnableCameras2();
    }

    /// <summary>
    /// When the Facebook manager is not yet initialized, this call starts only the init coroutine
    /// and does not open settings.
    /// </summary>
    public void OnSettingsClick()
    {
        if (FacebookManager.Instance.IsFacebookManagerInitialized())
        {
            CommonUserInterface.Instance.ShowSettings(true, false, false);
        }
        else
        {
            StartCoroutine(InitializeFacebookRoutine());
        }
    }

    /// <summary>
    /// Handler for the incent reward backend exception. Its retry button calls
    /// RequestIncentAdReward again, and the account email is appended to the message in
    /// parentheses.
    /// </summary>
    private void ShowBackendErrorPopup2()
    {
        CommonUserInterface.Instance.HideConnectingAnimation();

        CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"),
                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("app42error") + " (" + Account.Current.Email + ")",
                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("retry"),
                new UnityAction(RequestIncentAdReward),
                ViewId.popupBackendError,
                0f,
                28
            );
    }

    /// <summary>
    /// Both the confirm and the dismiss action restart the game, so any way of closing this popup
    /// restarts.
    /// </summary>
    private void ShowRestartRequiredPopup2()
    {
        CommonUserInterface.Instance.ShowGenericPopupTwoOverride(
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"),
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("needtorestartgeneric"),
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"),
            new UnityAction(RestartGame3),
            new UnityAction(RestartGame3),
            ViewId.popupSignInSuccess,
            0.2f
        );
    }

    private void StartFireworks()
    {
        fireworksParticles.Play();
    }

    private void HideLoadingAnimation2()
    {
        CommonUserInterface.Instance.HideConnectingAnimation();
    }

    /// <summary>
    /// Handler for the save sync result event. OpenFocusItem returns at once when focusedPreview is
    /// null, so the slot-switched coroutine still starts without a reopened card.
    /// </summary>
    private void HandleSaveSyncResult()
    {
        CommonUserInterface.Instance.HideConnectingAnimation();

        OpenFocusItem(focusedPreview);

        StartCoroutine(ShowSaveSlotSwitchedRoutine());
    }

    private void OnEnable()
    {
        // Cleared on each enable so the loading percentage updates again.
        doNotUpdatePercent = false;
            
        try
        {
            // A failure to start the blink coroutine is only logged, so the remaining setup and
            // listener registration still run.
            StartCoroutine(BlinkItem(objectBeforeAds));
        }
        catch(Exception ex)
        {
            AppUtilities.LogExceptionWithPrefix(ex);
        }

        LobbyTopMatchSelectorManager.updatePlayerPrefsWithAvatarDataOnAwake = false;

        currentlyPlayingAnthology = -1;

        // A value of -1 means no error. Each non-negative code is logged as its event name with
        // the code appended. Example: code 3 in slot 0 logs newSaveErr0 followed by 3.
        if(newSaveSystemErrorCode0 >= 0)
        {
            FirebaseAnalyticsManager.Instance.LogEvent(
                true,
                FeatureEvent.issueRep.ToString(),
                DiagnosticEvent.newSaveErr0.ToString() + newSaveSystemErrorCode0.ToString(),
                "",
                true,
                true
            );
        }

        if (newSaveSystemErrorCode1 >= 0)
        {
            FirebaseAnalyticsManager.Instance.LogEvent(
                true,
                FeatureEvent.issueRep.ToString(),
                DiagnosticEvent.newSaveErr1.ToString() + newSaveSystemErrorCode1.ToString(),
                "",
                true,
                true
            );
        }

        if (newSaveSystemErrorCode2 >= 0)
        {
            FirebaseAnalyticsManager.Instance.LogEvent(
                true,
                FeatureEvent.issueRep.ToString(),
                DiagnosticEvent.newSaveErr2.ToString() + newSaveSystemErrorCode2.ToString(),
                "",
                true,
                true
            );
        }

        // All three codes are reset after logging, so each error is reported on one enable only.
        newSaveSystemErrorCode0 = -1;
        newSaveSystemErrorCode1 = -1;
        newSaveSystemErrorCode2 = -1;

        // Sets the same scroll sensitivity of 100 on the three story lists and the reward list.
        scrollView0Controller.GetComponent<ScrollRect>().scrollSensitivity = 100;
        scrollView1Controller.GetComponent<ScrollRect>().scrollSensitivity = 100;
        scrollView2Controller.GetComponent<ScrollRect>().scrollSensitivity = 100;

        rewardItemScrollRect.scrollSensitivity = 100;

        FocusItem.isFocusOpened = false;

        SystemBackButtonManager.SetActiveGlobal(true);

        PlayerCharacterManager.SetCurrentAnthologyIndex(-1);

        PopupSettingsManager.forceHideSoundOption = false;

        EmotionLoopManager.ClearLoopHolder();

        ApplicationFocusManager.Deactivate();

        // Wider screens get tighter header spacing and a positive extra spacer size. Example: a
        // ratio of 2.4 gives spacing 3 and size 5. A ratio of 2.0 gives spacing 13 and size -6.
        if (DisplayQualityManager.GetAspectRatio() > 2.35f)
        {
            headerLayoutGroup.spacing = 3;

            LayoutHelper.RectSizeSetter(additionalHeaderSpacing.GetComponent<RectTransform>(), 5f);
        }
        else
        {
            headerLayoutGroup.spacing = 13;

            LayoutHelper.RectSizeSetter(additionalHeaderSpacing.GetComponent<RectTransform>(), -6f);
        }

        // Fast progress rate for the first loading steps. PrepareLobbyDownloads later switches it
        // to Normal.
        AssetsManager.Instance.GetLoadingProgressSnapshot().ApplyRatePresetFast(SpeedLevel.Fast);

        notificationFreeDiamonds.SetActive(false);
        notificationFreeDiamondsHidden.SetActive(true);

        // The common pack bundle is cached under its shortened name.
        AssetsManager.CacheAssetBundle(AssetBundleNameFormatter.ShortenAssetBundleNames("assetbundlecommonpack0"));

        ScreenNavigator.PushScreen(ViewId.screenLobby);

        // A fade-out is skipped when the scene restart manager flag is set. The flag is then
        // cleared, so the next enable without a new restart fades out as usual.
        if(!SceneRestartManager.sceneRestartManagerHit)
            CommonUserInterface.Instance.GetFader().FadeOut(null);

        SceneRestartManager.sceneRestartManagerHit = false;

        // The pending save is applied and ActiveSlot cleared only for accounts that have profile
        // data.
        if(!Account.Current.HasNoProfileData())
        {
            Account.Current.ApplyPendingSave();

            Account.Current.ActiveSlot = -1;
        }

        StorySplashManager.skipIntrusiveAd = false;

        PopupSettingsManager.excludeCurrentChapterMissingLanguages = false;

        EnsureTimers();

        /////////////////////////////// events

        EventDispatcher.Instance.RegisterListener(onUpdateSocialEventsCounter, new UnityAction(RefreshSocialEventCounter));
        // The cutscene show and leave events stop and restart the lobby particles and cameras.
        EventDispatcher.Instance.RegisterListener("OnCutsceneViewLeft", new UnityAction(PlayLobbyParticles));
        EventDispatcher.Instance.RegisterListener("OnCutsceneViewShow", new UnityAction(StopLobbyParticles));
        EventDispatcher.Instance.RegisterListener("OnCutsceneViewShowWI", new UnityAction(RefreshPageIndicatorsDeferred));

        EventDispatcher.Instance.RegisterListener(onSaveSyncAnyResult, new UnityAction(HandleSaveSyncResult));

        EventDispatcher.Instance.RegisterListener("OnSaveSlotsUnlockContinueToPurchasingScreen", new UnityAction(RefreshLobbyState));
        // Changing a save slot and deleting one run different freeze-and-fade handlers.
        EventDispatcher.Instance.RegisterListener("OnSaveSlotsItemSlotChanged", new UnityAction(FreezeAndFadeOut2));
        EventDispatcher.Instance.RegisterListener("OnSaveSlotsItemSlotDeleted", new UnityAction(FreezeAndFadeOut));
        EventDispatcher.Instance.RegisterListener("OnApplicationBeforeRestart", new UnityAction(OnOkClick));
   
        EventDispatcher.Instance.RegisterListener(onMissingPreview2CdnSuccess, new UnityAction(ClearBusyFlag));
        EventDispatcher.Instance.RegisterListener(onMissingPreview2CdnFailed, new UnityAction(OnBackgroundJobsDone));
        EventDispatcher.Instance.RegisterListener(onLobbyProfileDataCdnSuccess, new UnityAction(InitializeProfileData));
        EventDispatcher.Instance.RegisterListener(onLobbyProfileDataCdnFailed, new UnityAction(ShowCdnLoadError));
        EventDispatcher.Instance.RegisterListener(onNeedToRestartProfileItemAnimation, new UnityAction(OpenProfileItem));
        EventDispatcher.Instance.RegisterListener(onBackendGetPublicProfileException, new UnityAction(ShowPublicProfileError));
        EventDispatcher.Instance.RegisterListener(onBackendGetPublicProfileSuccess, new UnityAction(StartBackgroundRoutine));
        EventDispatcher.Instance.RegisterListener(onBackendSavePublicProfileException, new UnityAction(HideConnectingIndicator));
        EventDispatcher.Instance.RegisterListener(onBackendSavePublicProfileSuccess, new UnityAction(HideLoadingAnimation));
        EventDispatcher.Instance.RegisterListener(onLobbyManInTheMiddleAttackDetected, new UnityAction(ShowNotGenuineError));
        EventDispatcher.Instance.RegisterListener(onPopupUpdateWelcomeWhatsMoreClick, new UnityAction(ActivateNewFilter));

        // Settings and resolution events that require a restart or a notice. The game mode notice
        // event leads to ShowGameModeNotification.
        EventDispatcher.Instance.RegisterListener("OnResolutionChanged", new UnityAction(ShowRestartRequiredPopup));
        EventDispatcher.Instance.RegisterListener("OnSettingsPopupCloseAndNeedToRestartGame", new UnityAction(ShowRestartPopup));
        EventDispatcher.Instance.RegisterListener("OnSettingsPopupCloseAndNeedToRestartGame2", new UnityAction(ShowRestartRequiredPopup2));
        EventDispatcher.Instance.RegisterListener("OnSettingsPopupCloseAndNeedToShowPostEnableNotif", new UnityAction(ShowPostEffectsNotice));
        EventDispatcher.Instance.RegisterListener("OnSettingsPopupCloseAndNeedToShowGameModeNotif", new UnityAction(ShowGameModeNotification));

        EventDispatcher.Instance.RegisterListener("OnPurchasingViewLeave", new UnityAction(HandlePurchasingViewLeave));
        EventDispatcher.Instance.RegisterListener(SceneAvatarManager.onAvatarScreenLeft, new UnityAction(StartLobbyAnimations));

        // Avatar asset download events. Success fades in and stops particles, and failure goes to
        // the CDN retry handler.
        EventDispatcher.Instance.RegisterListener(AvatarAssetsDownloadSuccessEvent, new UnityAction(FadeInAndStopParticles));
        EventDispatcher.Instance.RegisterListener(AvatarBundleFolderInitializeSuccessEvent, new UnityAction(StartDeferredSetup));
        EventDispatcher.Instance.RegisterListener(AvatarAssetsDownloadFailedEvent, new UnityAction(HandleAvatarCdnRetry));

        // Each story restart popup event goes to its own restart handler. RestartStory2, for
        // example, calls RestartStoryX with 2.
        EventDispatcher.Instance.RegisterListener("OnPopupStoryRestartManagerRestartChapter", new UnityAction(RestartChapter));
        EventDispatcher.Instance.RegisterListener("OnPopupStoryRestartManagerRestartStory", new UnityAction(RestartStory));
        EventDispatcher.Instance.RegisterListener("OnPopupStoryRestartManagerRestartStory0", new UnityAction(RestartStory0));
        EventDispatcher.Instance.RegisterListener("OnPopupStoryRestartManagerRestartStory1", new UnityAction(RestartStory1));
        EventDispatcher.Instance.RegisterListener("OnPopupStoryRestartManagerRestartStory2", new UnityAction(RestartStory2));
        EventDispatcher.Instance.RegisterListener("OnPopupStoryRestartManagerRestartStory3", new UnityAction(RestartStory3));
        EventDispatcher.Instance.RegisterListener("OnPopupStoryRestartManagerRestartStory4", new UnityAction(RestartStory4));

        // Chapter start, splash download and ad events. ChapterPlayEventName triggers the incent
        // reward request. Its backend exception shows ShowBackendErrorPopup2, whose retry sends
        // the request again.
        EventDispatcher.Instance.RegisterListener(BackendStartPlayChapterSuccess, new UnityAction(OnStartChapterResult));
        EventDispatcher.Instance.RegisterListener(BackendStartPlayChapterException, new UnityAction(ShowPlayChapterError));
        EventDispatcher.Instance.RegisterListener(LobbyStoryManagerDownloadSplashScreenFailed, new UnityAction(OnSplashScreenDownloadFailed));
        EventDispatcher.Instance.RegisterListener(LobbyStoryManagerDownloadSplashScreenSuccess, new UnityAction(HandleCdnDownloadComplete));
        EventDispatcher.Instance.RegisterListener(ChapterPlayEventName, new UnityAction(RequestIncentAdReward));
        EventDispatcher.Instance.RegisterListener(LobbyStoryManagerAdsProviderAdFailed, new UnityAction(ShowAdsErrorPopup));
        EventDispatcher.Instance.RegisterListener(BackendGetIncentRewardAdSuccess, new UnityAction(ShowIncentAdReward));
        EventDispatcher.Instance.RegisterListener(BackendGetIncentRewardAdException, new UnityAction(ShowBackendErrorPopup2));

        EventDispatcher.Instance.RegisterListener("OnGenericPopupManagerHide", new UnityAction(RefreshCurrencyIfInLobby));
        EventDispatcher.Instance.RegisterListener("OnPopupOfferManagerContinueToPurchasingScreen", new UnityAction(ResetLobbyView));
        EventDispatcher.Instance.RegisterListener("OnDailyRewardPopupHide", new UnityAction(RefreshIfOnLobbyScreen));
        EventDispatcher.Instance.RegisterListener("OnReturnRewardPopupHide", new UnityAction(OnScreenLobbyEnter));

        EventDispatcher.Instance.RegisterListener(ExitSyncSuccessEvent, new UnityAction(SaveAndQuit));

        EventDispatcher.Instance.RegisterListener(onNeedToShowNoMoreEnergyPopup, new UnityAction(OnNeedToShowNoMoreEnergyPopup));
        EventDispatcher.Instance.RegisterListener(onNeedToShowNoMoreHardPopup, new UnityAction(OnNeedToShowNoMoreHardPopup));

        EventDispatcher.Instance.RegisterListener("OnAccountSignInSuccess", new UnityAction(HandleAccountStatus));
        EventDispatcher.Instance.RegisterListener("OnLanguageChange", new UnityAction(RefreshLanguageTexts));

        // Lobby download rounds. PrepareLobbyDownloads queues its batch with
        // DownloadSuccessCallbackName and AssetsDownloadFailedEvent, which lead to
        // HandleLobbyLoaded and OnCdnDownloadRetry.
        EventDispatcher.Instance.RegisterListener(Round0AssetsDownloadSuccessEvent, new UnityAction(HandleLobbyLoadComplete));
        EventDispatcher.Instance.RegisterListener(DownloadSuccessCallbackName, new UnityAction(HandleLobbyLoaded));
        EventDispatcher.Instance.RegisterListener(Round0aaAssetsDownloadSuccessEvent, new UnityAction(PrepareLobbyDownloads));
        EventDispatcher.Instance.RegisterListener(Round1AssetsDownloadSuccessEvent, new UnityAction(FadeInLobby));
        EventDispatcher.Instance.RegisterListener(AssetsDownloadFailedEvent, new UnityAction(OnCdnDownloadRetry));

        // The default bundles success event runs the startup checks, and its exception shows the
        // app error popup.
        EventDispatcher.Instance.RegisterListener(onBackendGetDefaultBundlesSuccess, new UnityAction(ProcessStartupChecks));
        EventDispatcher.Instance.RegisterListener(onBackendGetDefaultBundlesException, new UnityAction(ShowAppErrorPopup));
        EventDispatcher.Instance.RegisterListener("OnApplicationFocusNeedToUpdateCurrency", new UnityAction(ResetLobbyFilters));

        EventDispatcher.Instance.RegisterListener("OnSocialModeChanged", new UnityAction(OnSocialModeChanged));

        // Email subscribe and unsubscribe results, each with its own success and error handler.
        EventDispatcher.Instance.RegisterListener("OnEmailSubscribeSuccess", new UnityAction(OnEmailCollectDone));
        EventDispatcher.Instance.RegisterListener("OnEmailSubscribeException", new UnityAction(ShowBackendErrorPopup3));
        EventDispatcher.Instance.RegisterListener("OnEmailUnsubscribeSuccess", new UnityAction(OnConnectingDone));
        EventDispatcher.Instance.RegisterListener("OnEmailUnsubscribeException", new UnityAction(ShowBackendErrorPopup));

        // Reward option clicks, one handler per reward kind.
        EventDispatcher.Instance.RegisterListener("OnRewardOptionProfileClick", new UnityAction(OnPublicProfileRetry));
        EventDispatcher.Instance.RegisterListener("OnRewardFirstEpisodeClick", new UnityAction(OnRewardFirstEpisodeClick));
        EventDispatcher.Instance.RegisterListener("OnRewardSubsequentEpisodeClick", new UnityAction(OpenRandomSubsequentEpisode));
        EventDispatcher.Instance.RegisterListener("OnRewardReplayEpisodeClick", new UnityAction(PlayRandomReplayEpisode));
        EventDispatcher.Instance.RegisterListener("OnRewardStoryCompleteClick", new UnityAction(PlayRandomStoryCompleteEpisode));
        EventDispatcher.Instance.RegisterListener("OnRewardFreeDiamondsClick", new UnityAction(OnFreeDiamondsButton));
        EventDispatcher.Instance.RegisterListener("OnRewardFreePassPlayStore", new UnityAction(OpenFreePlayPassAnthology));

        EventDispatcher.Instance.RegisterListener("OnApplicationFocusBasicSyncSuccess", new UnityAction(FireDailyReward));
        EventDispatcher.Instance.RegisterListener("OnCardVolumeUnlockContinueToPurchasingScreen", new UnityAction(RefreshAnthologyHints));

        // The drop chances result starts chapter loading on success and shows a connection error
        // popup on exception.
        EventDispatcher.Instance.RegisterListener(onBackendGetDropChancesSuccess, new UnityAction(StartChapterLoadCoroutine));
        EventDispatcher.Instance.RegisterListener(onBackendGetDropChancesException, new UnityAction(ShowConnectionErrorPopup));

        EventDispatcher.Instance.RegisterListener(onLobbyWheelDataCdnSuccess, new UnityAction(FinishStartupAfterSignIn));
        EventDispatcher.Instance.RegisterListener(onLobbyWheelDataCdnFailed, new UnityAction(HandleCdnDownloadFailure));

        EventDispatcher.Instance.RegisterListener("OnSpinsUnlockContinueToPurchasingScreen", new UnityAction(ReloadLobbyContent));
        EventDispatcher.Instance.RegisterListener("OnCardUpgradeContinueToPurchasingScreen", new UnityAction(OnAnthologyStartClick));

        // The auto-hide fireworks event is handled by BuiltInStoryAssetsDownloaded, not by
        // StartFireworks.
        EventDispatcher.Instance.RegisterListener(onLobbyStartFireworksEffect, new UnityAction(StartFireworks));
        EventDispatcher.Instance.RegisterListener(onLobbyStopFireworksEffect, new UnityAction(StopFireworks));
        EventDispatcher.Instance.RegisterListener(onLobbyStartFireworksEffectAutoHide, new UnityAction(BuiltInStoryAssetsDownloaded));

        // Unity runs a coroutine up to its first yield inside StartCoroutine. Starting it after
        // every registration means any event its first step dispatches already has a handler.
        StartCoroutine(RunLobbyCoroutine());

        // Social feature visibility is applied last, and OnSocialModeChanged applies it again
        // later.
        ShowHideSocialFeatures();
    }
}
