/*
 * Runs the lobby once its content has loaded, and also holds lobby event handlers and the Awake
 * setup. HandleLobbyLoaded restores a restarted chapter's save, repairs anthology progress, and
 * logs load analytics. It then settles entryMode, sets the loading-bar range, and either builds
 * the lobby lists or starts asset download for the active story. The handlers react to account
 * status, anthology focus and button clicks by showing popups, refreshing the focus item or
 * starting ChapterLoadRoutine. All of them share the partial class's fields, chiefly entryMode,
 * currentStory and selectedFirstStoryOffering.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public partial class SceneLobbyManager2 : MonoBehaviour
{
    /// <summary>
    /// The order of steps matters here: account checks can only downgrade entryMode to stayInLobby,
    /// then the chapter check may downgrade it again, and the progress range and the final branch
    /// both read the settled value.
    /// </summary>
    private void HandleLobbyLoaded()
    {
        // The save is reapplied only when auto-loading after a chapter restart and a save exists
        // for the active slot; the same lookup runs once to test and once to assign.
        if (entryMode == StoryEntryAction.autoLoadStory && SceneTransitionToLobbyManager.isRestartingChapter && Account.Current.GetStorySave(Account.Current.ActiveSlot, -1) != null)
        {
            currentStory = Account.Current.GetStorySave(Account.Current.ActiveSlot, -1);
            currentStory.ApplyActiveStateQuiet();
        }
        // The restart flag is cleared on every call, so it affects only the first lobby load after
        // a restart.
        SceneTransitionToLobbyManager.isRestartingChapter = false;
        lobbyIsLoading = false;
        // The counter is raised here and is not lowered anywhere in this method.
        isAnthologyFilterBusy++;
        // Null anthology assets and anthologies with no account state are skipped; for the others,
        // each listed story that has a save is checked.
        for (var i = 0; i < AssetsManager.Instance.anthologyAssets.Count; i++)
            if (null != AssetsManager.Instance.anthologyAssets[i])
            {
                var preview =
                    Account.Current.FindAnthologyState(AssetsManager.Instance.anthologyAssets[i].header.index);
                if (preview != null)
                    for (var j = 0; j < AssetsManager.Instance.anthologyAssets[i].header.availableStories.Count; j++)
                    {
                        var currentAnthologyPositionUnenlockedController =
                            Account.Current.GetStorySave(AssetsManager.Instance.anthologyAssets[i].header
                                .availableStories[j], -1);
                        if (currentAnthologyPositionUnenlockedController != null)
                        {
                            var scriptableObject = AssetQueries.GetStoryHeader(
                                AssetsManager.Instance.anthologyAssets[i].header.availableStories[j]);
                            // A story counts as finished when its next chapter index is out of
                            // range for its header. If the anthology's recorded progress is at or
                            // below the story's position j, progress becomes j + 1. Example: with
                            // story j = 2 finished and ReadProgress returning 1, progress is set
                            // to 3. With a progress of 3 or more, nothing changes.
                            if (null != scriptableObject && scriptableObject.IsChapterOutOfRange(currentAnthologyPositionUnenlockedController
                                    .State.ComputeNextIndexE()) && preview.ReadProgress(-1) <= j)
                            {
                                preview.SetProgressAt(j + 1, -1);
                                Debug.LogError(
                                    "Fixed the bug when anthology progress would not be incremented in SceneStoryManager at chapter end, for story with index:" +
                                    scriptableObject.index);
                            }
                        }
                    }
            }
        // FadeInLobby logs the same load-part-two event.
        FirebaseAnalyticsManager.Instance.LogEvent(false,
            FeatureEvent.cdnActiv.ToString(), DiagnosticEvent.dldCompl.ToString(), AnalyticsEvent.cdnLbyLoadPt2.ToString());
        // IsSceneLoaded acts as a one-shot signal: the tier event is logged and the flag is
        // cleared, so later lobby loads do not repeat it. A tier outside these four logs nothing
        // but still clears the flag.
        if (AssetBundles.SceneLoadOperation.IsSceneLoaded)
        {
            if (AssetBundles.SceneLoadOperation.State == AssetBundles.DeviceTier.ultra)
                FirebaseAnalyticsManager.Instance.LogEvent(false,
                    FeatureEvent.issueRepCdn.ToString(), DiagnosticEvent.cdnSigUltra.ToString(), "");
            else if (AssetBundles.SceneLoadOperation.State == AssetBundles.DeviceTier.high)
                FirebaseAnalyticsManager.Instance.LogEvent(false,
                    FeatureEvent.issueRepCdn.ToString(), DiagnosticEvent.cdnSigHigh.ToString(), "");
            else if (AssetBundles.SceneLoadOperation.State == AssetBundles.DeviceTier.mid)
                FirebaseAnalyticsManager.Instance.LogEvent(false,
                    FeatureEvent.issueRepCdn.ToString(), DiagnosticEvent.cdnSigMid.ToString(), "");
            else if (AssetBundles.SceneLoadOperation.State == AssetBundles.DeviceTier.low)
                FirebaseAnalyticsManager.Instance.LogEvent(false,
                    FeatureEvent.issueRepCdn.ToString(), DiagnosticEvent.cdnSigLow.ToString(), "");
            AssetBundles.SceneLoadOperation.IsSceneLoaded = false;
        }

        // Choosing a first-story offering sets account flag bit 5 before the checks below read bit
        // 5.
        if (selectedFirstStoryOffering >= 0)
            Account.Current.SetFlagBit(5);

        // Any nonzero ErrorCode, Hearts, LastBattleId or LastHeaderId forces the lobby. So does
        // bit 5 being unset while no offering is chosen (-1).
        if (Account.Current.ErrorCode > 0 || Account.Current.Hearts > 0 ||
            Account.Current.LastBattleId > 0 || Account.Current.LastHeaderId > 0 ||
            (!Account.Current.IsCompletedFlagSet(5) && selectedFirstStoryOffering == -1))
        {
            entryMode = StoryEntryAction.stayInLobby;
        }

        try
        {
            if (entryMode == StoryEntryAction.autoLoadStory && Account.Current.ActiveSlot >= 0)
            {
                // If the anthology or the story header cannot be found, this check is skipped and
                // auto-load goes ahead unchanged.
                var anthology = AssetQueries.GetAnthologyByStoryUnsafe(Account.Current.ActiveSlot, false);
                if (null != anthology)
                {
                    var storyHeader = AssetQueries.GetStoryHeader(Account.Current.ActiveSlot);
                    if (null != storyHeader)
                    {
                        // The value ComputeNextIndexE returns is used directly as an index into
                        // chapterAssetPacks. An index past the end throws, and the catch below
                        // then keeps the current entry mode.
                        var chapter = Account.Current.GetActiveStory2(-1).State.ComputeNextIndexE();
                        // A chapter with no asset packs cannot be loaded, so the active slot is
                        // cleared and the player stays in the lobby.
                        if (storyHeader.chapterAssetPacks[chapter].assetPacks.Count == 0)
                        {
                            Account.Current.ActiveSlot = -1;
                            entryMode = StoryEntryAction.stayInLobby;
                            AppUtilities.DiscardNoticeB(
                                "Blocking automatic story load attempt for a chapter with 0 asset packs - story:" +
                                Account.Current.ActiveSlot + ", chapter:" + chapter);
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
            // Any exception is logged and swallowed, leaving entryMode as it stood before the try
            // block.
            AppUtilities.LogExceptionWithPrefix(e);
        }

        // The first-day event fires only when less than one day has passed since start and
        // IntroNumber is 1.
        if (Account.Current.GetDaysSinceStart() < 1 && 1 == Account.Current.IntroNumber)
            FirebaseAnalyticsManager.Instance.LogEvent(true,
                FeatureEvent.d1Ret.ToString(), DiagnosticEvent.d1Board.ToString(), AnalyticsEvent.d1LobbyLoaded.ToString(), true, false);
        // The loading bar covers 0.8 to 1 when an offering is chosen, 0.9 to 1 when auto-loading,
        // and 0 to 1 otherwise. An offering takes precedence even if entryMode is still
        // autoLoadStory.
        if (selectedFirstStoryOffering >= 0)
            AssetsManager.Instance.GetLoadingProgressSnapshot().SetValueRange(0.8f, 1f);
        else if (entryMode == StoryEntryAction.autoLoadStory)
            AssetsManager.Instance.GetLoadingProgressSnapshot().SetValueRange(0.9f, 1f);
        else
            AssetsManager.Instance.GetLoadingProgressSnapshot().SetValueRange(0f, 1f);
        if (entryMode == StoryEntryAction.stayInLobby)
        {
            TransitionToLobby();
            // Top padding is -20 scaled by one minus the bottom inset fraction, and the int cast
            // truncates toward zero. A fraction of 0 gives -20; a fraction of 0.1 gives -18.
            scrollView0Content.GetComponent<VerticalLayoutGroup>().padding.top =
                (int) (-20 * (1 - DeviceTierUtility.GetBottomInsetFraction()));
            // The lobby lists are built only after TransitionToLobby.
            RebuildItemsEvery2nd();
            CreateFilterItems();
            AddAvailableFilters();
        }
        else
        {
            // On the auto-load path the completed-chapter flag is reset and the anthology comes
            // from the safe lookup before download starts.
            returnedFromCompletedStoryChapter = false;
            var anthologyDetails = AssetQueries.GetAnthologyByStorySafe(Account.Current.ActiveSlot);
            PrepareAndDownloadAssets(anthologyDetails);
        }
    }

    #region event_handlers

    /// <summary>
    /// The confirm and dismiss callbacks are both QuitGame, so closing the popup either way quits;
    /// the message appends the account email in parentheses.
    /// </summary>
    private void ShowNotGenuineError()
    {
        startChapterManInTheMiddleAttack = 1;
        CommonUserInterface.Instance.HideConnectingAnimation();
        CommonUserInterface.Instance.ShowGenericPopupTwoOverride(
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"),
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("notgenuinecopy") + " (" + Account.Current.Email + ")",
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), QuitGame, QuitGame,
            ViewId.popupAccountSuspended);
    }

    /// <summary>
    /// A null preview returns with no change. Otherwise the preview is stored, OnAnthologySelected
    /// and the hint update run, and only then are the hint, chapter indices, story header and
    /// anthology read for the focus item. Any exception, such as a missing hint entry, is logged
    /// and leaves the focus item as it was.
    /// </summary>
    private void UpdateFocusedAnthology(AssetAnthologyPreview2 preview)
    {
        try
        {
            if (null == preview)
                return;
            focusedPreview = preview;
            OnAnthologySelected(preview);
            UpdateAnthologiesHints();
            var hint = anthologyHintData[preview.index];
            var selectedChapter = chapterIndex2;
            var currentChapter = chapterIndex;
            var progressPercent = GetAnthologyProgressPercent(preview.index);
            var storyIndex = currentStoryHeader.index;
            var anthologyIndex = currentAnthology.header.index;
            focusItem.GetComponent<FocusItem>().UpdateContent(preview, currentStory, hint, defaultTagSprite,
                inDevelopmentTagSprite, completedTagSprite, selectedChapter, currentChapter, progressPercent, storyIndex,
                anthologyIndex, anthologyIsComplete, GetAnthologyAvailableChaptersCount(anthologyIndex),
                GetAnthologyTotalChaptersCount(anthologyIndex), GetAnthologyFilter2(preview.index));
        }
        catch (Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }
    }

    /// <summary>
    /// Theme changes are locked only if the selector instance initialized. A syncing account gets
    /// one of three suspension popups, and each popup quits on either button. The early return
    /// stops all further lobby loading.
    /// </summary>
    private void HandleAccountStatus()
    {
        LobbyTopMatchSelectorManager.InitializeInstance();
        if (LobbyTopMatchSelectorManager.InstanceInitialized())
            LobbyTopMatchSelectorManager.LockThemeChange();
        if (Account.Current.IsSyncing)
        {
            CommonUserInterface.Instance.HideConnectingAnimation();
            if (Account.Current.PlaySeconds > 0)
            {
                // With play time recorded, XXX becomes the masked email and YYY becomes the play
                // hours.
                var message = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("accountsuspended4");
                message = message.Replace("XXX", Account.Current.MaskIdentifier(Account.Current.Email));
                message = message.Replace("YYY", Account.Current.GetPlayHours() + "");
                CommonUserInterface.Instance.ShowGenericPopupTwoOverride(
                    LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"),
                    message, LocalizedTextProvider.Default.GetDecodedTextByKeySelected("copyuidbtn"), QuitGame,
                    QuitGame,
                    ViewId.popupAccountSuspended);
            }
            else if (Account.Current.QueueCount == 1)
            {
                // A queue count of exactly 1 selects this variant; any other count with zero play
                // seconds falls to the last one.
                var message = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("accountsuspended5");
                message = message.Replace("XXX", Account.Current.MaskIdentifier(Account.Current.Email));
                CommonUserInterface.Instance.ShowGenericPopupTwoOverride(
                    LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"),
                    message, LocalizedTextProvider.Default.GetDecodedTextByKeySelected("copyuidbtn"), QuitGame,
                    QuitGame,
                    ViewId.popupAccountSuspended);
            }
            else
            {
                var message = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("accountsuspended3");
                message = message.Replace("XXX", Account.Current.MaskIdentifier(Account.Current.Email));
                CommonUserInterface.Instance.ShowGenericPopupTwoOverride(
                    LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"),
                    message, LocalizedTextProvider.Default.GetDecodedTextByKeySelected("copyuidbtn"), QuitGame,
                    QuitGame,
                    ViewId.popupAccountSuspended);
            }
            return;
        }

        // An automatic sign-in takes the dirty flag, finishes the delayed load and broadcasts
        // onThemeChange with 0; any other sign-in source restarts the app.
        if (AccountSignInManager.Instance.GetSignInSource() == SyncMode.auto)
        {
            Account.Current.TakeDirtyFlag();
            FinishDelayedLoad();
            EventDispatcher.Instance.Dispatch("onThemeChange", 0f);
        }
        else
        {
            AppManager.Instance.RestartApp(true, false);
        }
    }

    private void FadeInLobby()
    {
        FirebaseAnalyticsManager.Instance.LogEvent(false,
            FeatureEvent.cdnActiv.ToString(), DiagnosticEvent.dldCompl.ToString(), AnalyticsEvent.cdnLbyLoadPt2.ToString());
        CommonUserInterface.Instance.HideConnectingAnimation();
        // StartStorySplash is passed as the fade-in callback rather than called directly.
        CommonUserInterface.Instance.GetFader().FadeIn(StartStorySplash);
    }

    private void StartLobbyCoroutine()
    {
        StartCoroutine(ChapterLoadRoutine());
    }

    /// <summary>
    /// isAwaitingBackend is set on both paths. With an empty stat table, drop chances are requested
    /// from the backend first; otherwise ChapterLoadRoutine starts at once, as in
    /// StartLobbyCoroutine.
    /// </summary>
    public void OnWheelOfFortuneClick()
    {
        isAwaitingBackend = true;
        if (!StatTable.Instance.HasRows())
        {
            CommonUserInterface.Instance.ShowConnectingAnimation(96);
            BackendOperationsManager.Instance.RequestGetDropChancesBalance(onBackendGetDropChancesSuccess,
                onBackendGetDropChancesException);
        }
        else
        {
            StartCoroutine(ChapterLoadRoutine());
        }
    }

    public void OnCurrencyDiamontsClick()
    {
        // The purchasing view is filtered to hard currency before the shared currency handler
        // runs.
        CommonUserInterface.Instance.GetPurchasingViewManager().SetResourcesFilter(CurrencyType.hardCurrency);
        OnCurrencyClick();
    }

    private void ShowBackendErrorPopup3()
    {
        CommonUserInterface.Instance.HideConnectingAnimation();
        // This is a single-button error popup; the 0f and 28 arguments are passed through
        // unchanged.
        CommonUserInterface.Instance.ShowGenericPopup(
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"),
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("app42error"),
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupBackendError, 0f, 28);
    }
    #endregion

    void Awake()
    {
        // Downloads start unrestricted each time the lobby wakes.
        downloadRestricted = false;
        // The language event is logged only when the country code is "de".
        if("de" == GeoLocationManager.GetCountryCode())
            FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.lang.ToString(), LanguageManager.SharedInstance.GetSelectedLanguage().ToString(), GeoLocationManager.GetCountryCode(), true, true);
        FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.techDef.ToString(), DisplayQualityManager.GetHdOrSdLabel(), DisplayQualityManager.GetEtcKey(), true, true);
        FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.techDef.ToString(), DiagnosticEvent.tier.ToString(), DeviceTierUtility.GetPrimaryDeviceTier().ToString(), true, true);
        
        // Each capability check logs exactly one of its two events under the techDef feature.
        if(DeviceTierUtility.IsSafeAreaSupported())
            FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.techDef.ToString(), DiagnosticEvent.video.ToString(), AnalyticsEvent.vidsup.ToString(), true, true);
        else
            FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.techDef.ToString(), DiagnosticEvent.video.ToString(), AnalyticsEvent.vidnosup.ToString(), true, true);
            
        if(DeviceTierUtility.IsRatingPromptEnabled())
           FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.techDef.ToString(), DiagnosticEvent.ram.ToString(), AnalyticsEvent.resloadskp.ToString(), true, true);
        else
           FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.techDef.ToString(), DiagnosticEvent.ram.ToString(), AnalyticsEvent.resloadalw.ToString(), true, true);
           
        if(DeviceTierUtility.IsRemoteConfigLoaded())
           FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.techDef.ToString(), DiagnosticEvent.post.ToString(), AnalyticsEvent.postsup.ToString(), true, true);
        else
            FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.techDef.ToString(), DiagnosticEvent.post.ToString(), AnalyticsEvent.postnosup.ToString(), true, true);
        // The two buttons' rect transforms and canvas groups are cached, and their positions at
        // Awake become the focus start and end points.
        profileItemRect = recommendedSetupButton.GetComponent<RectTransform>();
        profileFadeRect = shuffleButton.GetComponent<RectTransform>();
        focusStartPosition = profileItemRect.anchoredPosition;
        focusEndPosition = profileFadeRect.anchoredPosition;
        focusCanvasGroup = recommendedSetupButton.GetComponent<CanvasGroup>();
        profileCanvasGroup = shuffleButton.GetComponent<CanvasGroup>();

        ImageFrameAnimation.SetAnimationSystemVersionOverride(-1);

        EnsureTimers();
        
        // LastSaveCounter rises by one each time the lobby wakes, and the loading progress batch
        // size is reset to 0.
        Account.Current.LastSaveCounter++;
        AssetsManager.Instance.GetLoadingProgressSnapshot().SetBatchSizeClear(0);
    }
}
