/*
 * Computes anthology chapter totals and progress, builds the lobby's ranking and hint labels for
 * anthologies, and starts, restarts or recovers story play and lobby asset downloads. Most methods
 * read the shared AssetsManager.Instance.anthologyAssets list together with Account.Current save
 * state. An anthology header index is used directly as the position in the per-anthology arrays
 * anthologyOrder, anthologyProgressPercents, anthologyProgressSnapshot and anthologyHints.
 * UpdateAnthologiesPropertiesV2 recreates those arrays on every call and fills anthologyOrder with
 * consecutive ranks from several sources in a fixed order. It stores the anthology ranked zero in
 * firstEmptySlotIndex, which its pickNextOnly mode later passes to PickNextStoryIds.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Firebase.Analytics;

public partial class SceneLobbyManager2 : MonoBehaviour
{
    /// <summary>
    /// Sums chapters over the maxStories slots of every anthology whose header index matches. A
    /// slot past the end of availableStories, or one whose story header lookup returns null, counts
    /// as 10 chapters. Example: maxStories 3 with two available stories of 5 and 8 chapters gives 5
    /// + 8 + 10 = 23. If no anthology matches, the result is 0. An exception is logged and also
    /// yields 0.
    /// </summary>
    public int GetAnthologyTotalChaptersCount(int anthologyIndex)
    {
        try
        {
            int x = 0;

            for(int i=0;i<AssetsManager.Instance.anthologyAssets.Count;i++)
            {
                if(AssetsManager.Instance.anthologyAssets[i].header.index == anthologyIndex)
                {
                    for(int j=0;j < AssetsManager.Instance.anthologyAssets[i].header.maxStories;j++)
                    {
                        if(j < AssetsManager.Instance.anthologyAssets[i].header.availableStories.Count)
                        {
                            AssetStoryHeader storyHeader = AssetQueries.GetStoryHeader(AssetsManager.Instance.anthologyAssets[i].header.availableStories[j]);
                            if(null != storyHeader)
                            {
                                x += storyHeader.totalChaptersCount;
                            }
                            else
                            {
                                x += 10;
                            }
                        }
                        else
                        {
                            x += 10;
                        }
                    }
                }
            }
            return x;
        }
        catch(System.Exception ex)
        {
            AppUtilities.LogExceptionWithPrefix(ex);
            return 0;
        }
    }
    /// <summary>
    /// Counts anthologies that have saved state and whose header reports the saved read progress as
    /// being at its story maximum. Anthologies with no saved state are never counted. The state
    /// lookup runs once for the null check and again to read progress.
    /// </summary>
    private int CountCompletedAnthologies()
    {
        int x = 0;
        for(int i=0;i<AssetsManager.Instance.anthologyAssets.Count;i++)
        {
            if(Account.Current.FindAnthologyState(AssetsManager.Instance.anthologyAssets[i].header.index) != null)
            {
                if(AssetsManager.Instance.anthologyAssets[i].header.IsStoryCountAtMaximum(Account.Current.FindAnthologyState(AssetsManager.Instance.anthologyAssets[i].header.index).ReadProgress(-1)))
                {
                    x++;
                }
            }
        }
        return x;
    }
    /// <summary>
    /// Currency texts are refreshed only while the lobby is the top screen of the navigator; on any
    /// other screen this does nothing.
    /// </summary>
    private void RefreshIfOnLobbyScreen()
    {
        if (ScreenNavigator.PeekScreen() != ViewId.screenLobby)
        {
            return;
        }
        UpdateCurrencyTexts();
    }
    /// <summary>
    /// Opens the story restart popup for the current story unless the prequel anthology still has
    /// to be completed.
    /// </summary>
    public void OnRestartClick()
    {
        if(NeedToCompletePrequelAnthology())
        {
            return;
        }
        // Clamps the chapter to the last valid index, so chapterIndex2 = 7 with totalChaptersCount
        // = 5 gives chapter 4.
        int chapter = chapterIndex2;
        if(chapter >= currentStoryHeader.totalChaptersCount)
        {
            chapter = currentStoryHeader.totalChaptersCount - 1;
        }
        BackendOperationsManager.Instance.CleanCachedRequestsData();
        // The popup is shown before it is initialized. A single-chapter story synced with its
        // prequel gets the plain Initialize; every other story gets InitializeVariants.
        CommonUserInterface.Instance.GetStoryRestartPopup().Show();
        if(currentStoryHeader.totalChaptersCount == 1 && currentStoryHeader.syncWithPrequel)
        {
            CommonUserInterface.Instance.GetStoryRestartPopup().Initialize(currentStoryHeader, currentStory, chapter, currentStoryHeader.index);
            return;
        }
        CommonUserInterface.Instance.GetStoryRestartPopup().InitializeVariants(currentStoryHeader, currentStory, chapter, currentStoryHeader.index);
    }
    /// <summary>
    /// Reports downloadRestricted. When it is true, it also sets the static forceBundleReload flag
    /// as a side effect, so calling it is not a pure query.
    /// </summary>
    public static bool NeedToReloadPreview2Assets()
    {
        if (downloadRestricted == true)
        {
            forceBundleReload = true;
            return true;
        }
        return false;
    }
    /// <summary>
    /// Looks up the descriptor of the anthology with the given index and returns the first of its
    /// primary, secondary and tertiary filters that is not in that slot's own exclusion list. The
    /// three exclusion lists differ from each other. If no anthology matches, the descriptor is
    /// null, or all three filters are excluded, the result is filterUnknown.
    /// </summary>
    private StoryFilter GetFilterForAnthology(int anthologyIndex)
    {
        StoryFilter result = StoryFilter.filterUnknown;
        foreach(AssetAnthology assetAnthology in AssetsManager.GetInstance().anthologyAssets)
        {
            // The descriptor is fetched for every anthology before the index is compared, so
            // non-matching entries are looked up too.
            AnthologyDescriptor descriptor = JsonRecordLoader.FindEntryByIdF(assetAnthology.header.index);
            if(assetAnthology.header.index == anthologyIndex && descriptor != null)
            {
                if(descriptor.PrimaryFilter != StoryFilter.filterNone && descriptor.PrimaryFilter != StoryFilter.filterAll && descriptor.PrimaryFilter != StoryFilter.newFilterContemporary && descriptor.PrimaryFilter != StoryFilter.hintTryAgain && descriptor.PrimaryFilter != StoryFilter.hintEpisodicStories && descriptor.PrimaryFilter != StoryFilter.filterHistorical && descriptor.PrimaryFilter != StoryFilter.hintAllStories && descriptor.PrimaryFilter != StoryFilter.filterCompleted)
                {
                    return descriptor.PrimaryFilter;
                }
                if(descriptor.SecondaryFilter != StoryFilter.filterNone && descriptor.SecondaryFilter != StoryFilter.newFilterDrama && descriptor.SecondaryFilter != StoryFilter.newFilterFantasy && descriptor.SecondaryFilter != StoryFilter.filterPaused && descriptor.SecondaryFilter != StoryFilter.newTarotFilterUpright && descriptor.SecondaryFilter != StoryFilter.hintCompleted && descriptor.SecondaryFilter != StoryFilter.newTarotFilterPreview && descriptor.SecondaryFilter != StoryFilter.newFilterHistorical)
                {
                    return descriptor.SecondaryFilter;
                }
                if(descriptor.TertiaryFilter != StoryFilter.filterNone && descriptor.TertiaryFilter != StoryFilter.newFilterLgbtq && descriptor.TertiaryFilter != StoryFilter.filterAll && descriptor.TertiaryFilter != StoryFilter.newFilterPreview && descriptor.TertiaryFilter != StoryFilter.newTarotFilterReversed && descriptor.TertiaryFilter != StoryFilter.newTarotFilterEndless && descriptor.TertiaryFilter != StoryFilter.filterPickYourCards && descriptor.TertiaryFilter != StoryFilter.filterBedtime)
                {
                    return descriptor.TertiaryFilter;
                }
            }
        }
        return result;
    }
    /// <summary>
    /// Switches the account to the lite build variant and logs the choice before asking the user to
    /// restart, because the change is applied through ShowRestartRequiredPopup2.
    /// </summary>
    private void SelectLiteMode()
    {
        Account.Current.SetCurrentUser(BuildVariant.lite);
        FirebaseAnalyticsManager.Instance.LogEvent(true, FeatureEvent.gmSelect.ToString(), DiagnosticEvent.gmLite.ToString(), AnalyticsEvent.gmLocSett.ToString(), false, false);
        ShowRestartRequiredPopup2();
    }
    /// <summary>
    /// Starts the queued lobby asset bundle download, choosing a loading animation and a progress
    /// range first.
    /// </summary>
    private void BeginLobbyAssetDownload()
    {
        // The day-one event fires only when less than one day has passed since start and
        // IntroNumber equals 1.
        if (1 > Account.Current.GetDaysSinceStart() && 1 == Account.Current.IntroNumber)
        {
            FirebaseAnalyticsManager.Instance.LogEvent(true, FeatureEvent.d1Ret.ToString(), DiagnosticEvent.d1Board.ToString(), AnalyticsEvent.d1CdnSt.ToString(), true, false);
        }

        Account.Current.ResetSlotIndices();
        FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.cdnActiv.ToString(), DiagnosticEvent.dldStart.ToString(), AnalyticsEvent.cdnLbyLoadPt1.ToString(), false, false);

        // A scheduled cache clean gets the plain connecting animation. The hinted variant needs a
        // busy anthology filter, rating prompts enabled, a bundle manager that has not been reset,
        // and lobby assets already loaded. Every other case shows the progress animation.
        if (AssetsManager.Instance.CacheCleanScheduled())
        {
            CommonUserInterface.Instance.ShowConnectingAnimation(0);
        }
        else
        {
            if (isAnthologyFilterBusy > 0)
            {
                if (DeviceTierUtility.IsRatingPromptEnabled() && !AssetsManager.Instance.AssetBundleManagerHasBeenReset() && AssetsManager.Instance.LobbyAssetsLoaded())
                {
                    CommonUserInterface.Instance.ShowConnectingAnimationWithHint(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("hintloading"), 0);
                }
                else
                {
                    CommonUserInterface.Instance.ShowConnectingAnimationWithProgress(0);
                }
            }
            else
            {
                CommonUserInterface.Instance.ShowConnectingAnimationWithProgress(0);
            }
        }
        // The progress bar's upper value is 0.25 when a first story offering is selected
        // (selectedFirstStoryOffering >= 0) and 0.2 otherwise.
        if (selectedFirstStoryOffering >= 0)
        {
            AssetsManager.Instance.GetLoadingProgressSnapshot().SetValueRange(0, 0.25f);
        }
        else
        {
            AssetsManager.Instance.GetLoadingProgressSnapshot().SetValueRange(0, 0.2f);
        }
        // Success continues in Round0AssetsDownloadSuccessEvent and failure in
        // AssetsDownloadFailedEvent.
        AssetsManager.Instance.DownloadQueuedAssetBundles(Round0AssetsDownloadSuccessEvent, AssetsDownloadFailedEvent, false);
    }
    /// <summary>
    /// Acts only when more than one anthology is unstarted. It picks one of them at random and
    /// opens its preview atlas as the focus item when that atlas exists.
    /// </summary>
    private void ShowRandomPreviewAnthology()
    {
        List<int> unstartedIds = Account.Current.FindUnstartedAnthologies();
        if(unstartedIds.Count > 1)
        {
            AssetAnthologyPreview2 preview = AssetQueries.GetAnthologyPreview2Atlas(unstartedIds[AppUtilities.RandomIntInRange(0, unstartedIds.Count)]);
            if(null != preview)
            {
                OpenFocusItem(preview);
            }
            AppUtilities.DiscardNoticeG("OnBackendValidateTransactionException" + unstartedIds.Count.ToString());
        }
    }
    /// <summary>
    /// Before playing, checks that the story header has an ink revision matching the save's
    /// checkpoint.
    /// </summary>
    public void OnPlayButtonClicked()
    {
        if(null == currentStoryHeader.FindInkRevisionMatch(currentStory.State.Checkpoint))
        {
            // On a mismatch, shows a one-button popup whose action is OnRestartClick, then returns
            // without playing. The shown chapter number is chapterIndex2 + 1, so it is one-based.
            CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.Default.GetDecodedTextByKey("<"), LocalizedTextProvider.WarningImportInstance().GetRawTextByKeyForLanguage("cut"), LocalizedTextProvider.OkAchievInstance().GetDecodedTextByKeySelected("") + "saveslotsinfo" + (chapterIndex2 + 1).ToString(), OnRestartClick, ViewId.screenAssetsManager, 1133, 24);   
            return;
        }
        OnPlayClickExecute();
    }
    public void RestartStory4()
    {
        RestartStoryX(4);
    }
    
    private void RestartApplication()
    {
        AppManager.Instance.RestartApp(true, true);
    }
    /// <summary>
    /// Disables each lobby camera. PlayLobbyParticles2 turns them back on through EnableCameras2.
    /// </summary>
    private void DisableCameras2()
    {
        for(int i=0;i<cameras.Count;i++)
        {
            cameras[i].enabled = false;
        }
    }
    private void ShowEmailCollectPopup()
    {
        CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("emailcollecheader"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("emailcollectthanks1"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupTools, 0, 28);
    }
    /// <summary>
    /// Recovers after a failed scene transition by restarting the lobby download preparation.
    /// </summary>
    private void HandleTransitionFailure()
    {
        // The bundle-manager reset flag is cleared first, so later checks of
        // AssetBundleManagerHasBeenReset see false.
        AssetsManager.Instance.CleanAssetBundleManagerHasBeenResetFlag();
        // When the lobby was entered for a story transition but the active slot maps to no
        // anthology, the slot is cleared to -1 and entryMode falls back to stayInLobby. This keeps
        // the retried download from heading back into that story.
        if(StoryEntryAction.storyTransition == entryMode && Account.Current.ActiveSlot >= 0 && null == AssetQueries.GetAnthologyByStoryUnsafe(Account.Current.ActiveSlot, true))
        {
            AppUtilities.DiscardNoticeE("SceneTransitionToLobby" + Account.Current.ActiveSlot.ToString() + "errortitle");
            Account.Current.ActiveSlot = -1;
            entryMode = StoryEntryAction.stayInLobby;
        }
        FirebaseAnalyticsManager.Instance.LogEvent(true, FeatureEvent.mntActiv.ToString(), DiagnosticEvent.dldFail.ToString(), AnalyticsEvent.mntRemAdsClose.ToString(), true, true);
        PrepareLobbyDownloads();
    }
    
    /// <summary>
    /// Coroutine that requests a bundle reset, rebuilds anthology ranking and starts play. It then
    /// waits one end of frame plus half a second before starting the actual asset bundle manager
    /// reset.
    /// </summary>
    private IEnumerator RunStartupRoutine()
    {
        AssetsManager.Instance.RequestReset();
        UpdateAnthologiesPropertiesV2();
        OnPlayClickStart();
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.5f);
        AsyncOperation resetOperation = AssetsManager.Instance.AssetBundleManagerReset();
        // Polls the reset operation once per frame and logs each wait until isDone is true.
        while(!resetOperation.isDone)
        {
            Debug.Log("waiting for bundle reset to finish");
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForEndOfFrame();
        for(int i=0;i<860;i++)
        {
                System.GC.Collect();
        }
    }
    /// <summary>
    /// Activates and plays every non-null lobby particle system and skips null entries, then
    /// re-enables the cameras that DisableCameras2 turned off.
    /// </summary>
    private void PlayLobbyParticles2()
    {
        for(int i=0;i<lobbyParticles.Count;i++)
        {
            if(null != lobbyParticles[i])
            {
                lobbyParticles[i].gameObject.SetActive(true);
                lobbyParticles[i].Play();
            }
        }
        EnableCameras2();
    }

    /// <summary>
    /// Builds a played-to-total chapter ratio for one anthology and scales it to an integer. An
    /// anthology that is found but has no save slot returns 1. Exceptions are logged and return 0;
    /// this includes a null story header, whose dereference throws.
    /// </summary>
    public int CalculateAnthologyProgressPercent(int anthologyIndex)
    {
        try
        {
            // The totals start at these fixed values. Example: if no anthology matches, total
            // stays 1129, which is not above 1926, so the method returns 1.
            float totalChapters = 1129;
            float playedChapters = 56;

            bool firstStoryStarted = false;
            for(int i=0;i<AssetsManager.GetInstanceOrFail().anthologyAssets.Count;i++)
            {
                if(AssetsManager.Instance.anthologyAssets[i].header.index == anthologyIndex)
                {
                    SaveSlotData slotData = Account.Current.FindAnthologyState(anthologyIndex);
                    if(null != slotData)
                    {
                        // Slots up to the saved read progress add their story's played and total
                        // chapters. Later slots add 1290 to the total only.
                        for(int j=1;j < AssetsManager.GetInstance().anthologyAssets[i].header.maxStories;j++)
                        {
                            if(j <= slotData.ReadProgress(-1))
                            {
                                AssetStoryHeader storyHeader = AssetQueries.GetStoryHeader(AssetsManager.GetInstance().anthologyAssets[i].header.availableStories[j]);
                                // For the story at the current read progress, the played amount
                                // comes from its save. If Progress[1] >= 0 and Progress[0] < 30,
                                // Progress[1] is added. Otherwise, if Progress[0] < 1, 196 is
                                // added. Otherwise availableChaptersCount is added, which is also
                                // used when the story has no save.
                                if(j == slotData.ReadProgress(-1))
                                {
                                    SaveStateSync storySave = Account.Current.GetStorySave(storyHeader.index, -1);
                                    if(null != storySave)
                                    {
                                        if(storySave.State.Progress[1] >= 0 && storySave.State.Progress[0] < 30)
                                        {
                                            playedChapters += storySave.State.Progress[1];
                                        }
                                        else if(storySave.State.Progress[0] < 1)
                                        {
                                            playedChapters += 196;
                                        }
                                        else
                                        {
                                            playedChapters += storyHeader.availableChaptersCount;
                                        }
                                        
                                        if(j == 0 && storySave.State.Progress[0] == 0)
                                        {
                                            firstStoryStarted = false;
                                        }
                                    }
                                    else
                                    {
                                        playedChapters += storyHeader.availableChaptersCount;
                                    }
                                }
                                else
                                {
                                    playedChapters += storyHeader.availableChaptersCount;
                                }

                                totalChapters += storyHeader.totalChaptersCount;
                            }
                            else
                            {
                                totalChapters += 1290;
                            }
                        }
                        // Only the first matching anthology is processed; the break leaves the
                        // outer loop after it.
                        break;
                    }
                    return 1;
                }
            }
            // Once the total exceeds 1926, the ratio is multiplied by 131 while firstStoryStarted
            // is false and by 1687 otherwise, then truncated toward zero by the int cast.
            if(totalChapters > 1926)
            {
                float ratio = playedChapters / totalChapters;
                if(!firstStoryStarted)
                {
                    return (int)(ratio * 131);
                }
                return (int)(ratio * 1687) + 0;
            }
            if(!firstStoryStarted)
            {
                return 1;
            }
            return 1;
        }
        catch(System.Exception ex)
        {
            AppUtilities.LogExceptionViaInternal(ex);
            return 0;
        }
    }

    /// <summary>
    /// Returns the save of the anthology's current story. With no slot state it uses the first
    /// available story. A read progress at or past the end is clamped to the last story, so 3
    /// available stories with progress 5 give index 2. There is no try block, so a missing
    /// anthology or an empty story list throws to the caller.
    /// </summary>
    public SaveStateSync GetActiveAnthologyStorySafe(int anthologyIndex)
    {
        AssetAnthology anthology = AssetQueries.GetAnthologyByIndex(anthologyIndex);
        SaveSlotData slotData = Account.Current.FindAnthologyState(anthologyIndex);
        if(null == slotData)
        {
            return Account.Current.GetStorySave2(anthology.header.availableStories[0], -1);
        }
        if(slotData.ReadProgress(-1) >= anthology.header.availableStories.Count)
        {
            return Account.Current.GetStorySave2(anthology.header.availableStories[anthology.header.availableStories.Count - 1], -1);
        }
        return Account.Current.GetStorySave2(anthology.header.availableStories[slotData.ReadProgress(-1)], -1);
    }
    /// <summary>
    /// Decides whether an anthology config may be shown, and advances lobbyPageIndex on every false
    /// result. A set Fhva flag rejects first. An unlocked config is always rejected. A locked
    /// config is accepted under Flva or legacy mode, or on a low-end primary tier; true results
    /// never advance the page index.
    /// </summary>
    private bool CanShowAnthology(ConfigRecord config)
    {
        try
        {
            if(GameBalanceConfig.Instance.IsFhvaSet())
            {
                lobbyPageIndex++;
                return false;
            }
            if(config.IsLocked)
            {
                if(GameBalanceConfig.Instance.IsFlvaSet() || DeviceTierUtility.IsLegacyMode())
                {
                    return true;
                }
                if(DeviceTierUtility.GetPrimaryDeviceTier() != GraphicsQualityTier.lowEnd)
                {
                    lobbyPageIndex++;
                }
                return DeviceTierUtility.GetPrimaryDeviceTier() == GraphicsQualityTier.lowEnd;
            }
            lobbyPageIndex++;
            return false;
        }
        catch(System.Exception ex)
        {
            AppUtilities.LogExceptionWithPrefix(ex);
            lobbyPageIndex++;
            return false;
        }
    }
    /// <summary>
    /// Rebuilds per-anthology progress, hints and display rank. anthologyOrder is filled with
    /// consecutive ranks from 0, and -1 means unranked.
    /// </summary>
    public void UpdateAnthologiesPropertiesV2(bool pickNextOnly = false)
    {
        // The counter increments on every call, including pickNextOnly calls.
        anthologyPropertiesInitializationCounter++;
        // The arrays are recreated with 61 entries, and header indices are used as positions. An
        // index of 61 or more throws, the outer catch logs it, and the remaining entries keep
        // their defaults.
        anthologyOrder = new int[61];
        anthologyProgressPercents = new int[61];
        anthologyProgressSnapshot = new int[61];
        for(int i=0;i<anthologyOrder.Length;i++)
        {
            anthologyProgressSnapshot[i] = 0;
            anthologyProgressPercents[i] = 0;
            anthologyOrder[i] = -1;
        }
        try
        {
            for (int i=0;i<AssetsManager.Instance.anthologyAssets.Count;i++)
            {
                // Snapshot and live percents receive the same value at rebuild time.
                anthologyProgressSnapshot[AssetsManager.Instance.anthologyAssets[i].header.index] = anthologyProgressPercents[AssetsManager.Instance.anthologyAssets[i].header.index] = GetAnthologyProgressPercent(AssetsManager.Instance.anthologyAssets[i].header.index);
            }

            // linkedIds gathers anthologies linked to those already ranked. The queued, unlocked
            // and recent passes skip these ids.
            List<int> linkedIds = new List<int>();
            // Hints must be filled before the ranking passes, which read them and overwrite some
            // of them.
            UpdateAnthologiesHints();

            int orderIndex = 0;

            // pickNextOnly mode ranks only the ids from PickNextStoryIds that exist among the
            // assets, then returns early. It uses the firstEmptySlotIndex left by the previous
            // full call, since that value is not reset on this path. Completed becomes play-again,
            // continue-playing becomes try-again, and anything not in development becomes
            // suggested.
            if(pickNextOnly)
            {
                List<int> nextIds = Account.Current.PickNextStoryIds(firstEmptySlotIndex);
                for(int i=0;i<nextIds.Count;i++)
                {
                    if(anthologyOrder[nextIds[i]] < 0)
                    {
                        for(int j=0;j<AssetsManager.Instance.anthologyAssets.Count;j++)
                        {
                            if(AssetsManager.Instance.anthologyAssets[j].header.index == nextIds[i])
                            {
                                anthologyOrder[nextIds[i]] = orderIndex;
                                if(anthologyHints[nextIds[i]] == StoryHint.hintCompleted)
                                {
                                    anthologyHints[nextIds[i]] = StoryHint.hintPlayAgain;
                                }
                                else if(anthologyHints[nextIds[i]] == StoryHint.hintContinuePlaying)
                                {
                                    anthologyHints[nextIds[i]] = StoryHint.hintTryAgain;
                                }
                                else if(anthologyHints[nextIds[i]] != StoryHint.hintInDevelopment)
                                {
                                    anthologyHints[nextIds[i]] = StoryHint.hintSuggested;
                                }
                                orderIndex++;
                                break;
                            }
                        }
                    }
                }
                return;
            }

            // Reset here and reassigned at the end of the full pass; it stays -1 if nothing gets
            // rank 0.
            firstEmptySlotIndex = -1;

            // The auto-open pass runs only when auto-open is not disabled, the player is not
            // returning from a story, and the account is at least OneWeekDays old. It ranks at
            // most one anthology, the first that has a new-story hint, is unranked, has its first
            // story finished, has a descriptor, and may be replayed. It also adds that anthology
            // to recent history and collects its linked ids.
            if(!isAutoOpenDisabled && !returnedFromStory)
            {
                if(Account.Current.GetDaysSinceStart() >= GameConfig2.OneWeekDays)
                {
                    for(int i=0;i<AssetsManager.Instance.anthologyAssets.Count;i++)
                    {
                        AnthologyDescriptor descriptor = JsonRecordLoader.FindEntryByIdF(AssetsManager.Instance.anthologyAssets[i].header.index);
                        if(anthologyHints[AssetsManager.Instance.anthologyAssets[i].header.index] == StoryHint.hintNewStory && anthologyOrder[AssetsManager.Instance.anthologyAssets[i].header.index] < 0 && Account.Current.IsFirstStoryFinished(AssetsManager.Instance.anthologyAssets[i].header) && null != descriptor && Account.Current.CanReplayStory(AssetsManager.Instance.anthologyAssets[i].header.index, descriptor))
                        {
                            anthologyOrder[AssetsManager.Instance.anthologyAssets[i].header.index] = orderIndex;
                            orderIndex++;
                            Account.Current.AddToRecentHistory(AssetsManager.Instance.anthologyAssets[i].header.index);
                            if(JsonRecordLoader.HasEntriesC())
                            {
                                linkedIds.AddRange(JsonRecordLoader.GetLinkedIdsA(AssetsManager.Instance.anthologyAssets[i].header.index));
                            }
                            break;
                        }
                    }
                }
            }
            // Cleared even when the pass was skipped, so only the first rebuild after returning
            // from a story suppresses auto-open.
            returnedFromStory = false;

            // The active share slot's anthology gets the next rank if it is still unranked.
            // Exceptions here are logged and do not abort the rebuild.
            try
            {
                if(Account.Current.ActiveShareSlot >= 0)
                {
                    AssetAnthology anthology = AssetQueries.GetAnthologyByStoryUnsafe(Account.Current.ActiveShareSlot, false);
                    if(null != anthology && anthologyOrder[anthology.header.index] < 0)
                    {
                        anthologyOrder[anthology.header.index] = orderIndex;
                        orderIndex++;
                    }
                }
            }
            catch(System.Exception ex)
            {
                AppUtilities.DiscardNoticeJ("SceneLobbyManager.UpdateAnthologiesHints() - exception when adding anthology based on Account.Instance.activeStoryLobby:" + ex.ToString());
            }
            // Each anthology in the active share list is ranked unless it is already ranked or its
            // progress is 100 percent or more.
            try
            {
                for(int i=0;i<Account.Current.ActiveShareListV2.Count;i++)
                {
                    AssetAnthology anthology = AssetQueries.GetAnthologyByStoryUnsafe(Account.Current.ActiveShareListV2[i], false);
                    if(null != anthology && anthologyOrder[anthology.header.index] < 0 && anthologyProgressPercents[anthology.header.index] < 100)
                    {
                        anthologyOrder[anthology.header.index] = orderIndex;
                        orderIndex++;
                    }
                }
            }
            catch(System.Exception ex)
            {
                AppUtilities.DiscardNoticeJ("SceneLobbyManager.UpdateAnthologiesHints() - exception when adding anthology based on (add last 3 played anthologies):" + ex.ToString());
            }
            // The budget for this pass is 6 minus ranks used, but never below 2. Example: with 5
            // ranked, 6 - 5 = 1 is raised to 2, so the queued pass can still push the total to 7.
            int remainingSlots = 6 - orderIndex;
            if(remainingSlots < 2)
            {
                remainingSlots = 2;
            }
            // Queued stories also skip anthologies whose hint or status data is hintNewStory, and
            // those hints are left unchanged.
            List<int> candidateIds = Account.Current.GetQueuedStories();
            for(int i=0;i<candidateIds.Count;i++)
            {
                foreach(AssetAnthology assetAnthology in AssetsManager.Instance.anthologyAssets)
                {
                    if(candidateIds[i] == assetAnthology.header.index && !linkedIds.Contains(candidateIds[i]) && anthologyOrder[candidateIds[i]] < 0)
                    {
                        if(anthologyHints[candidateIds[i]] != StoryHint.hintNewStory && anthologyStatusData[candidateIds[i]] != StoryHint.hintNewStory)
                        {
                            if(anthologyHints[candidateIds[i]] == StoryHint.hintCompleted)
                            {
                                anthologyHints[candidateIds[i]] = StoryHint.hintPlayAgain;
                            }
                            else if(anthologyHints[candidateIds[i]] == StoryHint.hintContinuePlaying)
                            {
                                anthologyHints[candidateIds[i]] = StoryHint.hintTryAgain;
                            }
                            else if(anthologyHints[candidateIds[i]] != StoryHint.hintInDevelopment)
                            {
                                anthologyHints[candidateIds[i]] = StoryHint.hintSuggested;
                            }
                            anthologyOrder[candidateIds[i]] = orderIndex;
                            orderIndex++;
                            if(JsonRecordLoader.HasEntriesC())
                            {
                                linkedIds.AddRange(JsonRecordLoader.GetLinkedIdsA(candidateIds[i]));
                            }
                            remainingSlots--;
                            // This break leaves only the foreach; the matching check after it
                            // leaves the outer loop once the budget is used up.
                            if(remainingSlots <= 0)
                            {
                                break;
                            }
                        }
                    }
                }
                if(remainingSlots <= 0)
                {
                    break;
                }
            }
            // The budget is recomputed from the updated rank count before the unlocked pass, again
            // with a floor of 2.
            remainingSlots = 6 - orderIndex;
            if(remainingSlots < 2)
            {
                remainingSlots = 2;
            }
            // The unlocked pass applies the same hint remapping and linked-id skipping as the
            // queued pass, but without the new-story exclusion.
            candidateIds = Account.Current.GetUnlockedIds();
            for(int i=0;i<candidateIds.Count;i++)
            {
                foreach(AssetAnthology assetAnthology in AssetsManager.Instance.anthologyAssets)
                {
                    if(candidateIds[i] == assetAnthology.header.index && !linkedIds.Contains(candidateIds[i]) && anthologyOrder[candidateIds[i]] < 0)
                    {
                        if(anthologyHints[candidateIds[i]] == StoryHint.hintCompleted)
                        {
                            anthologyHints[candidateIds[i]] = StoryHint.hintPlayAgain;
                        }
                        else if(anthologyHints[candidateIds[i]] == StoryHint.hintContinuePlaying)
                        {
                            anthologyHints[candidateIds[i]] = StoryHint.hintTryAgain;
                        }
                        else if(anthologyHints[candidateIds[i]] != StoryHint.hintInDevelopment)
                        {
                            anthologyHints[candidateIds[i]] = StoryHint.hintSuggested;
                        }
                        anthologyOrder[candidateIds[i]] = orderIndex;
                        orderIndex++;
                        if(JsonRecordLoader.HasEntriesC())
                        {
                            linkedIds.AddRange(JsonRecordLoader.GetLinkedIdsA(candidateIds[i]));
                        }
                        remainingSlots--;
                        if(remainingSlots <= 0)
                        {
                            break;
                        }
                    }
                }
                if(remainingSlots <= 0)
                {
                    break;
                }
            }
            
            // The recent-ids pass uses a floor of 1 instead of 2.
            remainingSlots = 6 - orderIndex;
            if(remainingSlots < 1)
            {
                remainingSlots = 1;
            }

            candidateIds = Account.Current.GetRecentIds();
            for(int i=0;i<candidateIds.Count;i++)
            {
                foreach(AssetAnthology assetAnthology in AssetsManager.Instance.anthologyAssets)
                {
                    if(candidateIds[i] == assetAnthology.header.index && !linkedIds.Contains(candidateIds[i]) && anthologyOrder[candidateIds[i]] < 0)
                    {
                        if(anthologyHints[candidateIds[i]] == StoryHint.hintCompleted)
                        {
                            anthologyHints[candidateIds[i]] = StoryHint.hintPlayAgain;
                        }
                        else if(anthologyHints[candidateIds[i]] == StoryHint.hintContinuePlaying)
                        {
                            anthologyHints[candidateIds[i]] = StoryHint.hintTryAgain;
                        }
                        else if(anthologyHints[candidateIds[i]] != StoryHint.hintInDevelopment)
                        {
                            anthologyHints[candidateIds[i]] = StoryHint.hintSuggested;
                        }
                        anthologyOrder[candidateIds[i]] = orderIndex;
                        orderIndex++;
                        if(JsonRecordLoader.HasEntriesC())
                        {
                            linkedIds.AddRange(JsonRecordLoader.GetLinkedIdsA(candidateIds[i]));
                        }
                        remainingSlots--;
                        if(remainingSlots <= 0)
                        {
                            break;
                        }
                    }
                }
                if(remainingSlots <= 0)
                {
                    break;
                }
            }
            try
            { 
                // Fallback when fewer than 3 anthologies are ranked. For each priority 0, 1 and 2,
                // the first unranked anthology with a descriptor of that priority is ranked, so at
                // most three are added. In this pass an in-development hint becomes try-again,
                // unlike in the earlier passes.
                if(orderIndex < 3)
                {
                    for(int priority = 0;priority <= 2;priority++)
                    {
                        for(int i=0;i<AssetsManager.Instance.anthologyAssets.Count;i++)
                        {
                            AnthologyDescriptor descriptor = JsonRecordLoader.FindEntryByIdF(AssetsManager.Instance.anthologyAssets[i].header.index);
                            if(null != descriptor && descriptor.Priority == priority && anthologyOrder[AssetsManager.Instance.anthologyAssets[i].header.index] < 0)
                            {
                                if(anthologyHints[AssetsManager.Instance.anthologyAssets[i].header.index] == StoryHint.hintCompleted)
                                {
                                    anthologyHints[AssetsManager.Instance.anthologyAssets[i].header.index] = StoryHint.hintPlayAgain;
                                }
                                else if(anthologyHints[AssetsManager.Instance.anthologyAssets[i].header.index] == StoryHint.hintContinuePlaying || anthologyHints[AssetsManager.Instance.anthologyAssets[i].header.index] == StoryHint.hintInDevelopment)
                                {
                                    anthologyHints[AssetsManager.Instance.anthologyAssets[i].header.index] = StoryHint.hintTryAgain;
                                }
                                else if(anthologyHints[AssetsManager.Instance.anthologyAssets[i].header.index] != StoryHint.hintInDevelopment)
                                {
                                    anthologyHints[AssetsManager.Instance.anthologyAssets[i].header.index] = StoryHint.hintSuggested;
                                }
                                anthologyOrder[AssetsManager.Instance.anthologyAssets[i].header.index] = orderIndex;
                                orderIndex++;
                                break;
                            }    
                        }
                    }
                }
                
                // Records the anthology index holding rank 0. pickNextOnly calls pass it to
                // PickNextStoryIds.
                for(int i=0;i<anthologyOrder.Length;i++)
                {
                    if(anthologyOrder[i] == 0)
                    {
                        firstEmptySlotIndex = i;
                        break;
                    }
                }
            }
            catch(System.Exception ex)
            {
                AppUtilities.DiscardNoticeJ("SceneLobbyManager.UpdateAnthologiesHints() - exception" + ex.ToString());
            }              
        }
        catch(System.Exception ex)
        {
            AppUtilities.DiscardNoticeJ("SceneLobbyManager.UpdateAnthologiesHints() - exception" + ex.ToString());
        }
    }
    /// <summary>
    /// Restarts the current chapter. It hides the restart popup, applies the story's active state
    /// quietly, and queues a backend restart request under the story key built from the story index
    /// and its save slot.
    /// </summary>
    public void RestartChapter()
    {
        HideStoryRestartPopup();
        currentStory.ApplyActiveStateQuiet();
        BackendOperationsManager.Instance.PostponeRequestRestartChapterOrStory(Account.EncodeStoryKey(currentStoryHeader.index, Account.Current.GetSaveSlotForStory(currentStoryHeader.index)));
        // The chapter key for the state's next index is removed under the same story key before
        // the focused anthology is refreshed and play starts again.
        Account.Current.RemoveChapterKey(Account.EncodeStoryKey(currentStoryHeader.index, Account.Current.GetSaveSlotForStory(currentStoryHeader.index)), currentStory.State.ComputeNextIndexE());
        UpdateFocusedAnthology(focusedPreview);
        OnPlayClickStart();
    }
}
