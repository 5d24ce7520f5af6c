/*
 * Opens the lobby's focus panel for an anthology, starts the lobby's asset bundle downloads, and
 * handles lobby buttons and popups. OpenFocusItem settles which preview to show, resets an
 * out-of-range save slot, may copy a prequel save into a fresh sequel, then fills the FocusItem
 * panel and starts its transition coroutine. PrepareLobbyDownloads loads the anthology
 * descriptors, refreshes queues and entries, queues the preview, event and lobby data bundles,
 * sets the loading bar range and then starts the queued downloads. CanDownloadAnthologyBundle
 * supplies per-anthology download flags and, as a side effect, sets downloadRestricted and
 * advances lobbyPageIndex. The fields focusedPreview, isAwaitingBackend, pendingAction and
 * focusAnthologyIndex are shared by these methods and the handlers.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class SceneLobbyManager2 : MonoBehaviour
{
    #region Init Data Loading

    /// <summary>
    /// A null preview returns before any field changes. Any exception in the outer try is logged
    /// and ends the method, so the steps after the failing one are skipped; the panel may then be
    /// left unfilled or without its transition.
    /// </summary>
    private void OpenFocusItem(AssetAnthologyPreview2 preview)
    {
        try
        {
            if (null == preview)
                return;

            // The logged slot is read before the slot limit check below, so it shows the stored
            // value even when that value is about to be reset to 0.
            AppUtilities.IgnoreMessageA(
                "SceneLobbyManager.OpenFocusItem() - using save slot " +
                Account.Current.GetOrAddStory(preview.index).DefaultSlot.ToString() +
                " for anthology " + preview.index.ToString());

            // These are set from the incoming preview, and the newer preview is looked up by the
            // same index, so focusAnthologyIndex stays valid after the swap.
            pendingAction = ItemUseAction.openFocusItem;
            focusAnthologyIndex = preview.index;

            // Switch to the newer preview if there is one
            if (AssetQueries.IsPlaybackAvailableForAnthology(preview))
            {
                // isAwaitingBackend is cleared only when the lookup returns null or the same
                // object. When a different, newer preview is found, the flag keeps its current
                // value.
                AssetAnthologyPreview2 newerPreview = AssetQueries.GetAnthologyPreview2Atlas(preview.index);
                if (null != newerPreview)
                {
                    if (preview == newerPreview)
                        isAwaitingBackend = false;
                    preview = newerPreview;
                }
                else
                {
                    isAwaitingBackend = false;
                }
            }

            // Stored after the possible swap, so ReopenFocusItem and OnOpenStoryCardFocusItem
            // reopen the newer preview rather than the one passed in.
            focusedPreview = preview;

            // Fall back to the first save slot when the active one is beyond the owned slots
            try
            {
                // The limit is the free slot count, plus the paid count when the account has the
                // matching entry. Example: free 2, paid 3 gives 5 for a buyer; a non-buyer on slot
                // 3 has 3 >= 2, so the slot goes back to 0. This has its own try, so a failure
                // here is logged and the panel still opens.
                int slotLimit = GameBalanceConfig.Instance.GetSsfreeValue();
                if (Account.Current.HasMatchingEntry(GameBalanceConfig.Instance.GetSsskuString(), true))
                    slotLimit += GameBalanceConfig.Instance.GetSspaidValue();

                if (Account.Current.GetOrAddStory(preview.index).DefaultSlot >= slotLimit)
                {
                    Account.Current.GetOrAddStory(preview.index).DefaultSlot = 0;
                    AppUtilities.DiscardNoticeJ(
                        "SceneLobbyManager.OpenFocusItem() - resetting activeSaveSlotIndex to 0, user is using a paid slot.");
                }
            }
            catch (System.Exception e)
            {
                AppUtilities.LogExceptionWithPrefix(e);
            }

            // The chapter indices, story header and anthology are read only after this call, so
            // moving the reads above it would change what the panel receives.
            OnAnthologySelected(preview);
            focusFade.SetActive(true);

            // If preview.index has no entry in anthologyHintData, the lookup throws, the outer
            // catch logs it, and UpdateContent and the transition never run.
            StoryHint hint = anthologyHintData[preview.index];
            int selectedChapter2 = chapterIndex2;
            int selectedChapter = chapterIndex;
            // Progress and indices are taken before the prequel copy below, so the panel shows the
            // progress as it was before any copy.
            int progressPercent = GetAnthologyProgressPercent(preview.index);
            int storyIndex = currentStoryHeader.index;
            int anthologyIndex = currentAnthology.header.index;

            // Carry the prequel save over to a fresh sequel
            try
            {
                var header = currentAnthology.header;
                // A copy needs all four conditions: the sync flag is set, the prequel index is
                // non-negative, there is at least one available story, and the first story's save
                // has both slots unset. A sequel already started in either slot keeps its own
                // save.
                if (header.syncWithPrequel &&
                    header.prequelIndex >= 0 &&
                    header.availableStories.Count > 0 &&
                    Account.Current.GetStorySave2(header.availableStories[0], -1).State.AreBothSlotsUnset())
                {
                    bool copyPrequel = true;
                    // With a requirement index of 0 or more, the copy happens only if the required
                    // story exists and IsChapterOutOfRange is true for the next index from that
                    // story's save. A null required story blocks the copy.
                    if (header.completedStoryIndexRequirement >= 0)
                    {
                        AssetStoryHeader requiredStory = AssetQueries.GetStoryHeader(header.completedStoryIndexRequirement);
                        copyPrequel =
                            null != requiredStory &&
                            requiredStory.IsChapterOutOfRange(
                                Account.Current.GetStorySave2(requiredStory.index, -1).State.ComputeNextIndexE());
                    }

                    // The copy goes one way: the prequel's story entry is copied into the entry at
                    // header.index.
                    if (copyPrequel)
                        Account.Current.GetOrAddStory(header.index).CopyFrom(
                            Account.Current.GetOrAddStory(header.prequelIndex));
                }
            }
            catch (System.Exception e)
            {
                AppUtilities.LogExceptionWithPrefix(e);
            }

            // The panel gets the possibly swapped preview together with the values captured above.
            // The genre tag comes from GetAnthologyFilter2, which returns filterNone when no
            // descriptor names a genre.
            focusItem.GetComponent<FocusItem>().UpdateContent(
                preview,
                currentStory,
                hint,
                defaultTagSprite,
                inDevelopmentTagSprite,
                completedTagSprite,
                selectedChapter2,
                selectedChapter,
                progressPercent,
                storyIndex,
                anthologyIndex,
                anthologyIsComplete,
                GetAnthologyAvailableChaptersCount(anthologyIndex),
                GetAnthologyTotalChaptersCount(anthologyIndex),
                GetAnthologyFilter2(preview.index));

            // The transition starts only after the content is filled, so the panel never animates
            // in with stale content.
            StartCoroutine(BackgroundTransitionRoutine(focusItem, timeFocusItemAnimation, true, focusFade));

            // isLowVersion is static, so the last opened preview sets it for all previews: 0 or 1
            // large thumbnail frames gives true, 2 or more gives false. A null frame list leaves
            // the flag as it was.
            if (null != preview && null != preview.thumbnailLargeFrames)
                AssetAnthologyPreview2.isLowVersion = preview.thumbnailLargeFrames.Count <= 1;
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }
    }

    /// <summary>
    /// The order of steps matters: descriptors are loaded, queues refreshed, properties updated and
    /// entries built before anything is queued. The progress range and rate are set before
    /// DownloadQueuedAssetBundles starts the queue. Success is reported through
    /// DownloadSuccessCallbackName and failure through AssetsDownloadFailedEvent.
    /// </summary>
    private void PrepareLobbyDownloads()
    {
        // Load the anthology descriptors if not loaded yet
        if (!JsonRecordLoader.HasEntriesC())
            JsonRecordLoader.LoadAlgorithmBalanceRecords(
                AssetQueries.GetSRABalance(),
                LanguageManager.SharedInstance.GetSelectedLanguage(),
                false);

        // Refresh the anthology queues
        Account.Current.RefreshAnthologyQueues(
            AssetsManager.Instance.anthologyAssets);

        // Update content
        UpdateAnthologiesPropertiesV2(false);

        // Disable the shuffle button if not required
        if (Account.Current.IsEnabled)
        {
            // The shuffle button and isProfileAnimating both follow Account.Current.IsEnabled, so
            // they are always switched together.
            shuffleButton.SetActive(true);
            isProfileAnimating = true;
        }
        else
        {
            shuffleButton.SetActive(false);
            isProfileAnimating = false;
        }

        // Build the active asset entries
        AssetEntryFilter.BuildActiveEntriesFromAssets(
            AssetsManager.Instance.anthologyAssets);

        // Start asset bundle download sequence
        if (selectedFirstStoryOffering < 0)
        {
            // Download all the anthology header previews
            for (int i = 0; i < AssetsManager.Instance.anthologyAssets.Count; i++)
            {
                // Each anthology calls CanDownloadAnthologyBundle twice, first with useMini2 false
                // and then true. Only the false call can advance lobbyPageIndex, so a restricted
                // anthology adds at most one to it per pass.
                AssetsManager.Instance.QueueAssetBundleDownload(
                    AssetBundleKind.AssetBundleAnthologyPreview2,
                    AssetsManager.Instance.anthologyAssets[i].header.index,
                    -1,
                    DownloadProceedMode.startDownloadAndProceed,
                    false,
                    false,
                    false,
                    null,
                    -1,
                    false,
                    "",
                    CanDownloadAnthologyBundle(AssetsManager.Instance.anthologyAssets[i], false),
                    CanDownloadAnthologyBundle(AssetsManager.Instance.anthologyAssets[i], true));
            }

            // Download event assets
            for (int i = 0; i < LiveEventsManager.Instance.liveEvents.Count; i++)
            {
                // An event is queued only when IsEnabled is false and it accepts the selected
                // language as a tag.
                if (
                    !LiveEventsManager.Instance.liveEvents[i].IsEnabled
                    &&
                    LiveEventsManager.Instance.liveEvents[i].AcceptsTag(LanguageManager.SharedInstance.GetSelectedLanguage()))
                {
                    // The event's Sequence serves as the bundle index and its Title fills the
                    // string argument. CanShowAnthology decides the first trailing flag, and the
                    // second is always false.
                    AssetsManager.Instance.QueueAssetBundleDownload(
                        AssetBundleKind.AssetBundleLiveEventContent,
                        LiveEventsManager.Instance.liveEvents[i].Sequence,
                        -1,
                        DownloadProceedMode.startDownloadAndProceed,
                        false,
                        false,
                        false,
                        null,
                        -1,
                        false,
                        LiveEventsManager.Instance.liveEvents[i].Title,
                        CanShowAnthology(LiveEventsManager.Instance.liveEvents[i]),
                        false);
                }
            }
        }

        // Download lobby data asset bundle
        AssetsManager.Instance.QueueAssetBundleDownload(
            AssetBundleKind.AssetBundleLobbyData,
            0,
            -1,
            DownloadProceedMode.startDownloadAndProceed,
            false,
            false,
            false,
            null,
            -1,
            false,
            "",
            false,
            false);

        // Set the asset manager loading progress splits and then start the downloads
        if (selectedFirstStoryOffering >= 0)
        {
            // With a preselected first story offering, the downloads map onto 0.25 to 0.8 of the
            // loading bar. Otherwise they map onto 0.2 to 0.9 when entryMode is none, or 0.2 to
            // 1.0 for any other entry action.
            AssetsManager.Instance.GetLoadingProgressSnapshot().SetValueRange(
                0.25f, 0.8f);
        }
        else
        {
            if (entryMode == StoryEntryAction.none)
                AssetsManager.Instance.GetLoadingProgressSnapshot().SetValueRange(
                    0.2f, 0.9f);
            else
                AssetsManager.Instance.GetLoadingProgressSnapshot().SetValueRange(
                    0.2f, 1.0f);
        }

        AssetsManager.Instance.GetLoadingProgressSnapshot().ApplyRatePresetFast(SpeedLevel.Normal);
        // Called after the lobby data bundle and any preview or event bundles are queued, so the
        // whole queue runs under the range set above.
        AssetsManager.Instance.DownloadQueuedAssetBundles(DownloadSuccessCallbackName, AssetsDownloadFailedEvent, false);

        // Track analytics event
        FirebaseAnalyticsManager.Instance.LogEvent(
            false, FeatureEvent.cdnActiv.ToString(),
            DiagnosticEvent.dldStart.ToString(),
            AnalyticsEvent.cdnLbyLoadPt2.ToString(),
            false,
            false);
    }

    #endregion

    #region Button Events Methods

    private void QuitApplication5()
    {
        Application.Quit();
    }

    private void RestartGame()
    {
        // Both flags are passed as false to RestartApp.
        AppManager.Instance.RestartApp(false, false);
    }

    /// <summary>
    /// Does nothing when no preview has been focused. Otherwise it reopens the stored preview,
    /// which may already be the newer one, and then starts EmptyIterator.
    /// </summary>
    private void ReopenFocusItem()
    {
        if (null != focusedPreview)
        {
            OpenFocusItem(focusedPreview);
            StartCoroutine(EmptyIterator());
        }
    }

    private void OpenProfileItem()
    {
        // Unlike OpenRewardItem, this does not activate the fade object first and passes false as
        // the last argument.
        StartCoroutine(FadeFocusItemTransition(profileFade2, profileItem2, timeFocusItemAnimation, false));
    }

    private void ShowRestartPopup()
    {
        // Both active slots are set to -1 and the stored lastFilter preference is deleted and
        // saved before the popup appears. Both popup buttons call RestartGame3, so either choice
        // restarts.
        Account.Current.ActiveShareSlot = -1;
        Account.Current.ActiveSlot = -1;
        PlayerPrefs.DeleteKey("lastFilter");
        PlayerPrefs.Save();
        CommonUserInterface.Instance.ShowGenericPopupTwoOverride(
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"),
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("needtorestartgeneric"),
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"),
            new UnityEngine.Events.UnityAction(RestartGame3),
            new UnityEngine.Events.UnityAction(RestartGame3),
            ViewId.popupSignInSuccess,
            0.2f);
    }

    private void OpenRewardItem()
    {
        try
        {
            // The fade object is activated before the transition coroutine starts. Any exception
            // is logged instead of reaching the UI caller.
            rewardFade.SetActive(true);
            StartCoroutine(FadeFocusItemTransition(rewardFade, rewardItem, timeFocusItemAnimation, true));
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }
    }

    public void OnQuitClick()
    {
        // Only the confirm button is wired, to OnQuitClickPart2, so quitting needs that second
        // step.
        CommonUserInterface.Instance.ShowGenericPopupOneOverride(
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("areyousure"),
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("confirmexit"),
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("yes"),
            new UnityEngine.Events.UnityAction(OnQuitClickPart2),
            ViewId.popupQuitConfirm,
            0.0f,
            28);
    }

    private void FireDailyReward()
    {
        // A missing timer is skipped. Otherwise the countdown restarts from dailyRewardFireTime.
        if (null != dailyRewardTimer)
        {
            dailyRewardTimer.ResetCountdown(dailyRewardFireTime);
        }
    }

    public void OnPlayClick2()
    {
        // If the story header has no ink revision matching the save's checkpoint, a popup appears
        // whose button runs OnRestartClick, and play does not start. The chapter number in the
        // text is 1-based, so a chapterIndex2 of 0 shows as 1.
        if (
            currentStoryHeader.FindInkRevisionMatch(
            currentStory.State.Checkpoint) == null)
        {
            CommonUserInterface.Instance.ShowGenericPopupOneOverride(
                LocalizedTextProvider.NotTimeoutInstance().GetEncodedTextByKeyEnglish("socialfriendevents"),
                LocalizedTextProvider.CutsceneDownloadInstance().GetOutlinedTextByKey("socialjoinno"),
                LocalizedTextProvider.AppOpenAttributionInstance().GetEncodedTextByKeyInPreset(
                    "NEWSAVE: Warning: Missing anthology save data, yet story save data (") +
                "XXX" +
                (chapterIndex2 + 1).ToString(),
                new UnityEngine.Events.UnityAction(
                    OnRestartClick),
                ViewId.popupResetGameDataConfirm,
                1647.0f,
                123);

            return;
        }

        // Reached only when a matching revision exists.
        OnPlayClickExecute();
    }

    private void FadeInAndStopParticles()
    {
        CommonUserInterface.Instance.HideConnectingAnimation();
        // OnAvatarClickPart2 runs as the DOTween callback when the fade-in completes. The particle
        // stop, index reset and flag clear below run at once, not after the fade.
        CommonUserInterface.Instance.GetFader().FadeIn(new DG.Tweening.TweenCallback(OnAvatarClickPart2));

        for (int i = 0; i < lobbyParticles.Count; i++)
        {
            if (null != lobbyParticles[i])
            {
                 // Null entries in lobbyParticles are skipped, so a destroyed particle system does
                 // not stop the loop.
                 lobbyParticles[i].Stop();
            }
        }

        ResetSelectionIndices();
        isAwaitingBackend = false;
    }

    private void OpenRandomAnthology()
    {
        // Nothing happens with no released anthologies. If the drawn anthology has no preview,
        // nothing opens, but the count is still logged.
        if (Account.Current.ReleasedAnthologies.Count > 0)
        {
            AssetAnthologyPreview2 anthologyHeader = AssetQueries.GetAnthologyPreview2Atlas(
                        Account.Current.ReleasedAnthologies[
                            AppUtilities.RandomIntBounded(
                                0, Account.Current.ReleasedAnthologies.Count)]);
            if (null != anthologyHeader)
            {
                OpenFocusItem(anthologyHeader);
            }
            AppUtilities.DiscardNoticeF("" + Account.Current.ReleasedAnthologies.Count);
        }
    }

    /// <summary>
    /// Scans every anthology asset for the given index that also has a descriptor, and returns the
    /// first genre filter among primary, secondary and tertiary. Example: primary filterAll and
    /// secondary a genre returns the secondary. When a match has no genre filter, the scan goes on
    /// to any later asset with the same index and finally returns filterNone.
    /// </summary>
    private StoryFilter GetAnthologyFilter2(int anthologyIndex)
    {
        // A genre filter is any value other than 0 and the listed general filters (all, continue
        // playing, completed, favorites, most popular, top rated, none).
        bool IsGenreFilter(StoryFilter filter)
        {
            return filter != 0 &&
                   filter != StoryFilter.filterAll &&
                   filter != StoryFilter.filterContinuePlaying &&
                   filter != StoryFilter.filterCompleted &&
                   filter != StoryFilter.filterFavorites &&
                   filter != StoryFilter.filterMostPopular &&
                   filter != StoryFilter.filterTopRated &&
                   filter != StoryFilter.filterNone;
        }

        foreach (AssetAnthology anthology in AssetsManager.Instance.anthologyAssets)
        {
            AnthologyDescriptor descriptor = JsonRecordLoader.FindEntryByIdF(anthology.header.index);
            if (anthology.header.index != anthologyIndex || null == descriptor)
                continue;

            // Use the first filter that names a genre
            if (IsGenreFilter(descriptor.PrimaryFilter))
                return descriptor.PrimaryFilter;
            if (IsGenreFilter(descriptor.SecondaryFilter))
                return descriptor.SecondaryFilter;
            if (IsGenreFilter(descriptor.TertiaryFilter))
                return descriptor.TertiaryFilter;
        }

        return StoryFilter.filterNone;
    }

    private void RefreshAnthologyHints()
    {
        DisableCanvases();
    }

    #endregion

    #region Event Click

    public void OnPlaySoonClick()
    {
        // Open message!
        string message = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("comingsoondesc");

        if (null != AssetsManager.Instance.lobbyDataAsset)
        {
            // The next-update text is chosen by the selected language. Any language not listed
            // here gets the English text, wrapped in TextMeshPro italic tags with a closing
            // period.
            if (LanguageManager.SharedInstance.GetSelectedLanguage() == Language.ru)
                message +=
                    " <i>" +
                    AssetsManager.Instance.lobbyDataAsset.nextUpdateIntervalRu +
                    "</i>.";
            else
            if (LanguageManager.SharedInstance.GetSelectedLanguage() == Language.tr)
                message +=
                    " <i>" +
                    AssetsManager.Instance.lobbyDataAsset.nextUpdateIntervalTr +
                    "</i>.";
            else
            if (LanguageManager.SharedInstance.GetSelectedLanguage() == Language.pl)
                message +=
                    " <i>" +
                    AssetsManager.Instance.lobbyDataAsset.nextUpdateIntervalPl +
                    "</i>.";
            else
            if (LanguageManager.SharedInstance.GetSelectedLanguage() == Language.es)
                message +=
                    " <i>" +
                    AssetsManager.Instance.lobbyDataAsset.nextUpdateIntervalEs +
                    "</i>.";
            else
            if (LanguageManager.SharedInstance.GetSelectedLanguage() == Language.de)
                message +=
                    " <i>" +
                    AssetsManager.Instance.lobbyDataAsset.nextUpdateIntervalDe +
                    "</i>.";
            else
            if (LanguageManager.SharedInstance.GetSelectedLanguage() == Language.ro)
                message +=
                    " <i>" +
                    AssetsManager.Instance.lobbyDataAsset.nextUpdateIntervalRo +
                    "</i>.";
            else
            if (LanguageManager.SharedInstance.GetSelectedLanguage() == Language.cz)
                message +=
                    " <i>" +
                    AssetsManager.Instance.lobbyDataAsset.nextUpdateIntervalCz +
                    "</i>.";
            else
                message +=
                    " <i>" +
                    AssetsManager.Instance.lobbyDataAsset.nextUpdateIntervalEn +
                    "</i>.";
        }

        CommonUserInterface.Instance.ShowGenericPopup(
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("comingsoontitle"),
            message,
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"),
            ViewId.popupComingSoon,
            0.0f,
            28);
    }

    /// <summary>
    /// CloseFocus runs even when focusedPreview is null, in which case OpenFocusItem returns at
    /// once and the panel stays closed.
    /// </summary>
    public void OnOpenStoryCardFocusItem()
    {
        // Hide the currently open item
        focusItem
            .GetComponent<FocusItem>()
            .CloseFocus();

        // Show what was clicked
        OpenFocusItem(focusedPreview);
    }

    private void ShowDownloadFailedPopup()
    {
        // The waiting flag and the connecting animation are cleared first, so the popup never
        // appears over a spinner. The account email is added to the message. The two buttons lead
        // to RetryPlayClick and RestartApplication2.
        isAwaitingBackend = false;
        CommonUserInterface.Instance.HideConnectingAnimation();

        CommonUserInterface.Instance.ShowGenericPopupTwoOverride(
            LocalizedTextProvider.ContinueCenterInstance().GetEncodedTextByKey("leaves"),
            LocalizedTextProvider.FriendsMessageInstance().GetDecodedTextByKeyDefault("Asset bundle load operation failed during parallel mode.") +
            "hint" + Account.Current.Email + "short",
            LocalizedTextProvider.TextsClientInstance().GetEncodedTextByKeyEnglish("value"),
            new UnityEngine.Events.UnityAction(RetryPlayClick),
            new UnityEngine.Events.UnityAction(RestartApplication2),
            ViewId.popupDownloadFailed,
            1562.0f);
    }

    #endregion

    #region Process Anthologies & Bundles

    /// <summary>
    /// The checks run in a fixed order. A mini2 call returns false with no side effects when
    /// IsFdmvaSet or when no mini2 version exists. IsFhvaSet or a missing low-end version marks
    /// downloadRestricted. Under IsFlvaSet, legacy mode or a low-end tier, the base bundle is
    /// allowed, and mini2 only when anthologyOrder is negative. Any other device marks
    /// downloadRestricted and allows both only for a negative order. Example: order 3 on a low-end
    /// tier gives true for base and false for mini2.
    /// </summary>
    private bool CanDownloadAnthologyBundle(
        AssetAnthology anthology,
        bool useMini2)
    {
        try
        {
            if (useMini2 && GameBalanceConfig.Instance.IsFdmvaSet())
                return false;

            // No 2.0 content available
            if (useMini2 && !anthology.mini2VersionAvailable)
                return false;

            if (GameBalanceConfig.Instance.IsFhvaSet())
            {
                downloadRestricted = true;

                if (!useMini2)
                    lobbyPageIndex++;

                return false;
            }

            // No low end version available
            if (!anthology.lowEndVersionAvailable)
            {
                downloadRestricted = true;

                if (!useMini2)
                    lobbyPageIndex++;

                return false;
            }

            if (
                GameBalanceConfig.Instance.IsFlvaSet()
                ||
                DeviceTierUtility.IsLegacyMode())
            {
                if (!useMini2)
                    return true;

                if (anthologyOrder[anthology.header.index] >= 0)
                    return false;

                return true;
            }

            if (DeviceTierUtility.GetPrimaryDeviceTier() == GraphicsQualityTier.lowEnd)
            {
                if (!useMini2)
                    return true;

                if (anthologyOrder[anthology.header.index] >= 0)
                    return false;

                return true;
            }

            downloadRestricted = true;

            // Only the non-mini2 call advances lobbyPageIndex here, so each restricted anthology
            // adds one per pass.
            if (anthologyOrder[anthology.header.index] >= 0)
            {
                if (!useMini2)
                    lobbyPageIndex++;
                return false;
            }
            return true;
        }
        catch (System.Exception e)
        {
            // An exception, for example from the anthologyOrder lookup, is treated like a
            // restriction and yields false.
            downloadRestricted = true;
            AppUtilities.LogExceptionWithPrefix(e);
            if (!useMini2)
                lobbyPageIndex++;
            return false;
        }
    }

    #endregion

    #region Anthologies

    void LoadRewardScene()
    {
        // All asset operations stop before LoadScene replaces the current scene, so no download
        // keeps running across the switch. The fade-out is started after the load call.
        isAwaitingBackend = true;

        AssetsManager.GetInstanceOrFail().ForceStopAllOperations();
        SceneManager.LoadScene("OnRewardOptionProfileClick");

        CommonUserInterface.Instance.GetFader().FadeOut(null);
    }

    #endregion

    private int CountActiveChapters()
    {
        // Counts the progress entries strictly between 0 and 100. Example: [0, 40, 100, 99] gives
        // 2, since unstarted and finished entries are left out.
        int sum = 0;
        for (int i = 0; i < anthologyProgressSnapshot.Length; i++)
        {
            if (anthologyProgressSnapshot[i] > 0 && anthologyProgressSnapshot[i] < 100)
            {
                sum++;
            }
        }

        return sum;
    }

    private void StopFireworks()
    {
        fireworksParticles.Stop();
    }

    private IEnumerator RunLobbyCoroutine()
    {
        // Returns the routine unstarted; it runs once the caller starts it as a coroutine.
        return DelayedFinishRoutine();
    }

    private IEnumerator RunParallelLoadCoroutine()
    {
        // Like RunLobbyCoroutine, this returns DeferredLobbyRoutine without starting it.
        return DeferredLobbyRoutine();
    }

    private void SetDisclaimerText()
    {
        disclaimerImpers.text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("copyrightlobby");
    }

    private void ShowNoCurrencyPopup()
    {
        // The spinner is hidden and the analytics event logged before the popup. Its button starts
        // StartBackgroundRoutine, and isAwaitingBackend is cleared right after the popup is shown.
        CommonUserInterface.Instance.HideConnectingAnimation();

        // Track analytics event
        FirebaseAnalyticsManager.Instance.LogEvent(true, FeatureEvent.mntActiv.ToString(),
            DiagnosticEvent.d1Board.ToString(), AnalyticsEvent.lbyNoConnection.ToString(), true, false);

        CommonUserInterface.Instance.ShowGenericPopupOneOverride(
            LocalizedTextProvider.OkCongratsInstance().GetHtmlTextByKey("no"),
            LocalizedTextProvider.Default.GetEncodedTextByKeyInPreset("cardstitle"),
            LocalizedTextProvider.FavClickInstance().GetPlainTextByKey("OnApplicationFocusNeedToUpdateCurrency"),
            new UnityEngine.Events.UnityAction(StartBackgroundRoutine),
            ViewId.popupGeneric,
            21.0f,
            92);
        isAwaitingBackend = false;
    }

    private void ShowSaveSyncPopup()
    {
        // Does nothing unless a preview is focused.
        if (null != focusedPreview)
        {
            // Make sure we have updated all anthology hints by now
            try
            {
                // A failure while updating hints is logged and does not stop the save and sync
                // below.
                UpdateAnthologiesHints();
            }
            catch (System.Exception e)
            {
                AppUtilities.LogExceptionViaInternal(e);
            }

            // Progress is saved locally before the sync request goes out. The SaveSlotsItem flags
            // are cleared as soon as RequestSaveSync returns.
            Account.Current.SaveProgress();
            CommonUserInterface.Instance.ShowConnectingAnimationWithHint(
                LocalizedTextProvider.ContinueCenterInstance().GetSelectedTextByKey("،"),
                210);

            // Save file sync
            BackendOperationsManager.Instance.RequestSaveSync("OnRewardScreenAssetsDownloadFailed", "0");

            // Reset the states after a save sync
            SaveSlotsItem.slotDeleted = false;
            SaveSlotsItem.slotEdited = false;
            SaveSlotsItem.slotChanged = false;
        }
    }

    public void OnSocialModeChanged()
    {
        ShowHideSocialFeatures();
    }

    void SaveAndQuit()
    {
        // SaveProgress runs before Application.Quit, so progress is saved before the app closes.
        Account.Current.SaveProgress();
        Application.Quit();
    }
}
