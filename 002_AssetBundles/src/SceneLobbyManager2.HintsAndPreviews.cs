/*
 * Builds the lobby's per-anthology hint states and runs the lobby's background and popup flows.
 * UpdateAnthologiesHints fills four parallel hint arrays indexed by anthology header index.
 * DownloadMissingLowPreview2Assets is a coroutine that fetches missing preview2 bundles one at a
 * time. The isBusy and isAwaitingBackend flags are shared between that coroutine and the backend
 * and profile handlers: setting either flag pauses the coroutine until it is cleared, as
 * OnPublicProfileClick and ShowPublicProfileError do. The remaining methods show popups, start
 * timers and scene transitions, and rebuild the most-popular filter entry.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public partial class SceneLobbyManager2 : MonoBehaviour
{
    /// <summary>
    /// Recomputes four parallel arrays indexed by anthology header index, so every header index
    /// must be below 61. anthologyHintData, baseHintStates and anthologyHints follow completion,
    /// development and progress. anthologyStatusData additionally takes the descriptor's HintKind.
    /// </summary>
    public void UpdateAnthologiesHints()
    {
        anthologyHintData = new StoryHint[61];
        baseHintStates = new StoryHint[61];
        anthologyStatusData = new StoryHint[61];
        anthologyHints = new StoryHint[61];
        // Only the first anthologyOrder.Length slots are reset explicitly to hintNone; any further
        // slots keep the array's default element value.
        for (int i = 0; i < anthologyOrder.Length; ++i)
        {
            anthologyHintData[i] = StoryHint.hintNone;
            baseHintStates[i] = StoryHint.hintNone;
            anthologyStatusData[i] = StoryHint.hintNone;
            anthologyHints[i] = StoryHint.hintNone;
        }
        try
        {
            // This try wraps the whole loop, so an exception in one anthology leaves that
            // anthology and every later one at their reset values.
            for (int i = 0; i < AssetsManager.Instance.anthologyAssets.Count; ++i)
            {
                AssetAnthology anthologyAsset   = AssetsManager.Instance.anthologyAssets[i];
                AnthologyDescriptor anthologyPrefs = JsonRecordLoader.FindEntryByIdF(anthologyAsset.header.index);
                SaveStateSync anthologyPlay   = GetActiveAnthologyStorySafe(anthologyAsset.header.index);
                // The next chapter to play comes from the active save, and language support is
                // checked first at that save's current checkpoint.
                int chapterIndex                = anthologyPlay.State.ComputeNextIndexE();
                AssetStoryHeader storyHeader    = AssetQueries.GetStoryHeader(anthologyPlay.State.Index);
                bool chapterMatch = IsLanguageSupported(storyHeader, chapterIndex, anthologyPlay.State.Checkpoint, LanguageManager.SharedInstance.GetSelectedLanguage());
                // This inner try keeps a failure in the revision fallback from aborting the loop;
                // chapterMatch then keeps its earlier value.
                try
                {
                    // Fallback for a chapter unsupported at the saved checkpoint: with a real
                    // selected language other than ru and a chapter inside chapterAssetPacks, the
                    // chapter's tail revision is tried instead.
                    if (chapterMatch == false && LanguageManager.SharedInstance.GetSelectedLanguage() != Language.none && LanguageManager.SharedInstance.GetSelectedLanguage() != Language.ru && chapterIndex < storyHeader.chapterAssetPacks.Count)
                    {
                        int tailRevision = storyHeader.GetChapterTailRevision(chapterIndex);
                        if (IsLanguageSupported(storyHeader, chapterIndex, tailRevision, LanguageManager.SharedInstance.GetSelectedLanguage()))
                        {
                            // When the tail revision supports the language, the chapter is
                            // restarted and the save's checkpoint moves to that revision, so the
                            // anthology is shown as playable.
                            RestartChapterSilent(storyHeader, anthologyPlay);
                            chapterMatch = true;
                            anthologyPlay.State.Checkpoint = tailRevision;
                        }
                    }
                }
                catch (System.Exception e)
                {
                    AppUtilities.LogExceptionWithPrefix(e);
                }
                // Precedence runs in order: out of range gives completed, then pending unlock or
                // no language match gives in development. Only the last branch looks at
                // descriptors and progress.
                if (storyHeader.IsChapterOutOfRange(chapterIndex))
                {
                    anthologyHintData[anthologyAsset.header.index] = StoryHint.hintCompleted;
                    baseHintStates[anthologyAsset.header.index] = StoryHint.hintCompleted;
                    anthologyStatusData[anthologyAsset.header.index] = StoryHint.hintCompleted;
                    anthologyHints[anthologyAsset.header.index] = StoryHint.hintCompleted;
                }
                else if (storyHeader.IsChapterPendingUnlock(chapterIndex) || chapterMatch == false)
                {
                    anthologyHintData[anthologyAsset.header.index] = StoryHint.hintInDevelopment;
                    baseHintStates[anthologyAsset.header.index] = StoryHint.hintInDevelopment;
                    anthologyStatusData[anthologyAsset.header.index] = StoryHint.hintInDevelopment;
                    anthologyHints[anthologyAsset.header.index] = StoryHint.hintInDevelopment;
                }
                else
                {
                    if (anthologyPrefs != null)
                    {
                        // Only anthologies whose descriptor lists filterContinuePlaying in any of
                        // the five filter slots take their HintKind as the status value.
                        if (anthologyPrefs.PrimaryFilter == StoryFilter.filterContinuePlaying ||
                            anthologyPrefs.SecondaryFilter == StoryFilter.filterContinuePlaying ||
                            anthologyPrefs.TertiaryFilter == StoryFilter.filterContinuePlaying ||
                            anthologyPrefs.QuaternaryFilter == StoryFilter.filterContinuePlaying ||
                            anthologyPrefs.QuinaryFilter == StoryFilter.filterContinuePlaying)
                        {
                            anthologyStatusData[anthologyAsset.header.index] = anthologyPrefs.HintKind;
                            // A new-story hint reaches anthologyHints only with no progress. With
                            // HintKind hintNewStory and progress 0, anthologyHints becomes
                            // hintNewStory while the other two arrays stay hintNone.
                            if (anthologyStatusData[anthologyAsset.header.index] == StoryHint.hintNewStory && anthologyProgressPercents[anthologyAsset.header.index] <= 0)
                            {
                                anthologyHints[anthologyAsset.header.index] = StoryHint.hintNewStory;
                            }
                        }
                    }
                    // Any positive progress overrides the new-story hint. With progress 40, three
                    // arrays become hintContinuePlaying, but anthologyStatusData keeps HintKind.
                    if (anthologyProgressPercents[anthologyAsset.header.index] > 0)
                    {
                        anthologyHintData[anthologyAsset.header.index] = StoryHint.hintContinuePlaying;
                        baseHintStates[anthologyAsset.header.index] = StoryHint.hintContinuePlaying;
                        anthologyHints[anthologyAsset.header.index] = StoryHint.hintContinuePlaying;
                    }
                }
            }
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }
    }

    void QuitApplication4()
    {
            // The forum link is opened before Application.Quit is requested.
            AppUtilities.OpenForumLink();
            UnityEngine.Application.Quit();
    }

	void ShowPublicProfileError()
	{
        CommonUserInterface.Instance.HideConnectingAnimation();
        // The retry button calls OnPublicProfileClick, which starts the whole profile request
        // again.
        CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("app42error"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("retry"), new UnityEngine.Events.UnityAction(OnPublicProfileClick), ViewId.popupBackendError);
        // Clearing the flag lets DownloadMissingLowPreview2Assets leave its wait loop, because it
        // polls isAwaitingBackend.
        isAwaitingBackend = false;
	}

    private bool HasAnthologiesForFilter(StoryFilter filter)
    {
        // These five filters count as available without checking any descriptor.
        switch(filter)
        {
        case StoryFilter.filterTopRated:
        case StoryFilter.filterMostPopular:
        case StoryFilter.filterContinuePlaying:
        case StoryFilter.filterCompleted:
        case StoryFilter.filterFavorites:
            return true;
        }
        // Any other filter is available only when at least one anthology descriptor lists it in
        // one of its five filter slots. Anthologies with no descriptor are skipped.
        foreach (AssetAnthology anthologyAsset in AssetsManager.Instance.anthologyAssets)
        {
            AnthologyDescriptor anthologyPrefs = JsonRecordLoader.FindEntryByIdF(anthologyAsset.header.index);
            if (anthologyPrefs != null)
			{
                if (anthologyPrefs.PrimaryFilter == filter) return true;
                if (anthologyPrefs.SecondaryFilter == filter) return true;
                if (anthologyPrefs.TertiaryFilter == filter) return true;
                if (anthologyPrefs.QuaternaryFilter == filter) return true;
                if (anthologyPrefs.QuinaryFilter == filter) return true;
			} 
        }

		return false;
    }

	void ActivateNewFilter()
	{
		ActivateFilter(StoryFilter.filterNew);
	}

	/// <summary>
	/// Polls until every selected anthology has a preview2 asset, downloading one missing bundle
	/// per pass and refreshing large thumbnails each time.
	/// </summary>
	IEnumerator DownloadMissingLowPreview2Assets()
	{
        AppUtilities.DiscardNoticeB("Mini version preview2 assets loaded:" + AssetsManager.Instance.anthologyPreview2AssetsMini.Count.ToString());
        // The low count is logged as the preview2 asset total minus lobbyPageIndex, and
        // lobbyPageIndex itself is logged as the high count.
        AppUtilities.DiscardNoticeB("Low version preview2 assets loaded:" + (AssetsManager.Instance.anthologyPreview2Assets.Count - lobbyPageIndex).ToString());
        AppUtilities.DiscardNoticeB("High version preview2 assets loaded:" + lobbyPageIndex.ToString());
        AppUtilities.IgnoreMessageA("SceneLobbyManager2.DownloadMissingLowPreview2Assets(): Start!");
        // When IsFdmvaSet returns true, the coroutine hides the indicator and ends without
        // downloading anything.
        if (GameBalanceConfig.Instance.IsFdmvaSet())
        {
            AppUtilities.IgnoreMessageA("SceneLobbyManager2.DownloadMissingLowPreview2Assets(): Exit!");
            if (backgroundJobIndicator.activeSelf) backgroundJobIndicator.SetActive(false);
            yield break;
        }
        while (true)
        {
            yield return new WaitForEndOfFrame();
            // Waits in 0.05 s steps while the asset manager, the backend or a pending download is
            // busy. The indicator is hidden only while the backend is awaited.
            if (AssetsManager.Instance.IsBusy() || isAwaitingBackend || isBusy)
            {
		        while (AssetsManager.Instance.IsBusy() || isAwaitingBackend || isBusy)
		        {
                    if (isAwaitingBackend)
                    {
                        if (backgroundJobIndicator.activeSelf) backgroundJobIndicator.SetActive(false);
                    }
			        yield return new WaitForSeconds(0.05f);
		        }
            }
            else
            {
                if (backgroundJobIndicator.activeSelf) backgroundJobIndicator.SetActive(false);
                yield return new WaitForSeconds(0.05f);
            }
		    yield return new WaitForEndOfFrame();

		    try
		    {
			    // Large thumbnails are refreshed every pass, so newly arrived atlases appear
			    // without a separate callback.
			    foreach (GameObject go in largeItems2)
			    {
				    ThumbnailItem ti = go.GetComponent<ThumbnailItem>();
			 	    ti.UpdateGraphics(AssetQueries.GetAnthologyPreview2Atlas(ti.index));
			    }
                List<int> miniOutdatedAssetIndices = GetSelectedAnthologyIndices();
                int outdatedIndex = -1;
                // Finds the first selected index with no loaded preview2 asset. For selected [3,
                // 7] with only 3 loaded, index 3 resets to -1, index 7 stays, and the search stops
                // at 7.
                for (int i = 0; i < miniOutdatedAssetIndices.Count; ++i)
                {
                    outdatedIndex = miniOutdatedAssetIndices[i];
                    for (int a = 0; a < AssetsManager.Instance.anthologyPreview2Assets.Count; ++a)
                    {
                        if (AssetsManager.Instance.anthologyPreview2Assets[a].index == miniOutdatedAssetIndices[i])
                        {
                            outdatedIndex = -1;
                            break;
                        }
                    }
                    if (outdatedIndex >= 0) { break; }
                }
                if (outdatedIndex >= 0)
                {
                    // isBusy holds the next pass in the wait loop until something clears it, for
                    // example ReleaseBusyAfterCooldown.
                    isBusy = true;
                    // Queues a single preview2 bundle for that index; success and failure are
                    // reported to onMissingPreview2CdnSuccess and onMissingPreview2CdnFailed.
                    AssetsManager.Instance.QueueAssetBundleDownload(AssetBundleKind.AssetBundleAnthologyPreview2, outdatedIndex, -1, DownloadProceedMode.startDownloadAndProceed, false, false, false, null, -1, false, "");
                    AssetsManager.Instance.DownloadQueuedAssetBundles(onMissingPreview2CdnSuccess, onMissingPreview2CdnFailed, true);
                }
                else
                {
                    pendingAction = ItemUseAction.none;
                    // The loop ends only when nothing selected is missing and IsAnthologyPreview2Complete() is
                    // true. Otherwise it keeps polling every pass.
                    if (AssetQueries.IsAnthologyPreview2Complete())
                    {
                        AppUtilities.IgnoreMessageA("SceneLobbyManager2.DownloadMissingLowPreview2Assets(): Break, AssetsManagerUtils.AllAssetAnthologyPreview2LowAssetsLoaded() is true!");
                        break;
                    }
                }
            }
		    catch (System.Exception e)
		    {
                // Any exception ends the coroutine for good after hiding the indicator; it does
                // not retry.
                AppUtilities.LogExceptionWithPrefix(e);
			    if (backgroundJobIndicator.activeSelf) backgroundJobIndicator.SetActive(false);
			    yield break;
		    }
		    yield return new WaitForEndOfFrame ();
        }
        AppUtilities.IgnoreMessageA("SceneLobbyManager2.DownloadMissingLowPreview2Assets(): Exit!");
        AppUtilities.DiscardNoticeB("Mini version preview2 assets loaded:" + AssetsManager.Instance.anthologyPreview2AssetsMini.Count.ToString());
        AppUtilities.DiscardNoticeB("Low version preview2 assets loaded:" + (AssetsManager.Instance.anthologyPreview2Assets.Count - lobbyPageIndex).ToString());
        AppUtilities.DiscardNoticeB("High version preview2 assets loaded:" + lobbyPageIndex.ToString());
        if (backgroundJobIndicator.activeSelf) backgroundJobIndicator.SetActive(false);
        yield return null;
	}

    IEnumerator ReleaseBusyAfterCooldown()
    {
        // Clears isBusy only after a fixed 3 s, keeping the preview download loop paused until
        // then.
        yield return new WaitForSeconds(3f);
        isBusy = false;
    }

    IEnumerator BlinkItem(GameObject _target)
    {
        // A null target does nothing. Otherwise the size change, the deactivation and the
        // reactivation each happen on a separate end-of-frame step.
        if (null != _target)
        {
            yield return new WaitForEndOfFrame();
            LayoutHelper.RectSizeSetter(_target.gameObject.GetComponent<RectTransform>(), 80f);
            yield return new WaitForEndOfFrame();
            _target.gameObject.SetActive(false);
            yield return new WaitForEndOfFrame();
            _target.gameObject.SetActive(true);
            yield return new WaitForEndOfFrame();
        }
    }

    IEnumerator ShowSaveSlotSwitchedRoutine()
    {
        // The popup appears 1 s after the routine starts, and the UX is resumed once it is shown.
        yield return new WaitForSeconds(1f);
        string message = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("saveslotsswitchdone");
        string slotName = Account.Current.GetOrAddStory(focusedPreview.index).GetSlotText(-1);
        // An empty slot name falls back to the slot number counted from 1, e.g. DefaultSlot 0
        // shows "1".
        if (slotName.Length == 0)
        {
            slotName = (Account.Current.GetOrAddStory(focusedPreview.index).DefaultSlot + 1).ToString();
        }
        // The localized message holds the "XXX" placeholder, which is replaced by the slot text.
        message = message.Replace("XXX", slotName);
        CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), message, LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint);
        CommonUserInterface.Instance.ResumeUX();
    }

    void InitializeTimers()
    {
        // Each timer is acquired only while its field is null, so repeated calls keep the existing
        // timers.
        if (PrimaryHint == null)
        {
            PrimaryHint = PooledTimer.Acquire(1705f);
        }
        if (SecondaryHint == null)
        {
            SecondaryHint = PooledTimer.Acquire(877f);
        }
        if (dailyRewardTimer == null)
        {
            dailyRewardTimer = PooledTimer.Acquire(716f);
        }
    }

    public void StartOnboardingTutorial()
    {
        // Adjusts account counters and progress before the tutorial starts.
        Account.Current.AddCounterByThreshold(11);
        Account.Current.AddProgress(-115);
        Account.Current.AddProgress(-95);
        Account.Current.AddCounterByThreshold(78);
        Account.Current.AddProgress(-60);
        // Set before the fade starts, so the onboarding start step is already in place when
        // LoadRewardScene runs on fade-in completion.
        SceneOnboardingManager.startAtStep = 6;
        CommonUserInterface.Instance.GetFader().FadeIn(new DG.Tweening.TweenCallback(LoadRewardScene));
    }
	
    void HideConnectingAndReload()
    {
        CommonUserInterface.Instance.HideConnectingAnimation();
        // Replaces the connecting animation with the email collection popup.
        ShowEmailCollectPopup();
    }

    void ShowRestartPopup2()
    {
        CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKey("storyloaderr4"), LocalizedTextProvider.OkCongratsAltInstance().GetHtmlTextByKey("OnApplicationRestart"), LocalizedTextProvider.PercentEventsInstance().GetLocalizedTextByKey("\""), ViewId.popupStorySplashUpdateError, 1909f, 39);
    }

    void ShowPostEffectsNotice()
    {
        CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("notifposteffects"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupSignInSuccess, 0.2f);
    }

    void HideConnectingIndicator()
    {
        CommonUserInterface.Instance.HideConnectingAnimation();
    }

    public void RestartStory1()
    {
        RestartStoryX(1);
    }
    
    void ShowRestartRequiredPopup()
    {
        // Shown only after a failed ad and while neither the backend manager nor the asset manager
        // is busy. Both popup buttons restart the game.
        if (adFailed && !App42Manager.Instance.IsBusy() && !AssetsManager.Instance.IsBusy())
        {
            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("needtorestartgeneric"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), new UnityEngine.Events.UnityAction(RestartGame3), new UnityEngine.Events.UnityAction(RestartGame3), ViewId.popupSignInSuccess, 0.2f);
            AudioManager.Instance.ResetAudioSettings();
        }
    }

    private void OnStorySplashCheck()
    {
		// Logs the story splash analytics event before deciding whether the lobby can be
		// populated.
		FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.mntActiv.ToString(), DiagnosticEvent.mntRemAds.ToString(), AnalyticsEvent.storySplash.ToString(),true,true);
        CommonUserInterface.Instance.HideConnectingAnimation();
		// With a story splash manager at index 0, music fades over the fader's fade-in time and
		// the lobby is populated when the fade completes. Otherwise only a notice is logged.
		if(null != AssetsManager.GetInstanceOrFail().GetStorySplashManager(0)){
			AudioManager.Instance.KillMusic("signinerror001", CommonUserInterface.Instance.GetFader().GetFadeInDuration());
			CommonUserInterface.Instance.GetFader().FadeIn(new DG.Tweening.TweenCallback(StartPopulateLobby));
		}else{
			AppUtilities.DiscardNoticeJ("OnBackendAddFriendByUIDSuccess");
		}
       // Selection indices are reset in both branches.
       ResetSelectionIndices();
    }
	
	void OnPublicProfileRetry()
	{
		OnPublicProfileClick();
	}
	
    void ShowIncentAdReward()
    {
        CommonUserInterface.Instance.HideConnectingAnimation();
		//Hide the on
		notificationFreeDiamonds.SetActive(false);
		// Show the off
		notificationFreeDiamondsHidden.SetActive(true);
		CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("rewardtitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("incentadthanks"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("collect"), ViewId.popupIncentAd0Success).ShowDiamonds(incentAdResultAmount);
    }

    public void RefreshFilterItems()
    {
        // Only active filter items are searched, so an inactive most-popular item is not found and
        // a new one is created below.
        FilterItem[] foundFilterItems = scrollView2Controller.GetComponentsInChildren<FilterItem>(false);
        if (System.Array.Exists(foundFilterItems, a => a.id == StoryFilter.filterMostPopular))
        {
            FilterItem[] filterItemList = foundFilterItems;
            for (int i = 0; i < filterItemList.Length; ++i)
            {
                FilterItem filterItem = filterItemList[i];
                if (filterItem.id == StoryFilter.filterMostPopular)
                {
                    filterItem.gameObject.SetActive(true);
                    GridController[] gridControllers = scrollView0Controller.GetComponentsInChildren<GridController>(false);
                    for (int a = 0; a < gridControllers.Length; ++a)
                    {
                        GridController gridController = gridControllers[a];
                        if (gridController.filter == StoryFilter.filterMostPopular)
                        {
                            // An empty most-popular grid turns the filter toggle off; this is
                            // checked before the focused anthology's item is added.
                            if (gridController.transform.childCount == 0)
                            {
                                filterItem.toggle.isOn = false;
                            }
                            // An inactive grid is activated, and canvases are force-updated,
                            // before the item is instantiated into it. It is deactivated again if
                            // the toggle is off.
                            if (gridController.gameObject.activeSelf == false)
                            {
                                gridController.gameObject.SetActive(true);
                                Canvas.ForceUpdateCanvases();

                                InstantiateAnthologyItem(focusItem.GetComponent<FocusItem>().currentAnthologyIndex, gridController.gameObject, StoryFilter.filterMostPopular);
								// Moves the thumbnail of the currently focused anthology to the
								// front of the grid.
								foreach (Transform child in gridController.GetComponent<RectTransform>())
								{
									if (focusItem.GetComponent<FocusItem>().currentAnthologyIndex == child.GetComponent<ThumbnailItem>().index)
										child.SetAsFirstSibling();
								}

                                if (filterItem.toggle.isOn == false)
                                {
                                    gridController.gameObject.SetActive(false);
                                }
                            }
                            else
                            {
                                InstantiateAnthologyItem(focusItem.GetComponent<FocusItem>().currentAnthologyIndex, gridController.gameObject, StoryFilter.filterMostPopular);
								foreach (Transform child in gridController.GetComponent<RectTransform>())
								{
									if (focusItem.GetComponent<FocusItem>().currentAnthologyIndex == child.GetComponent<ThumbnailItem>().index)
										child.SetAsFirstSibling();
								}
                            }
                        }
                    }
                }
            }
            return;
        }
        // With no active most-popular item, one is created in the filter list, joined to the
        // toggle group, set up disabled, placed first, and switched off.
        GameObject newFilterItem = GameObject.Instantiate(filterItemPrefab, filterItemsParent) as GameObject;
        filterItems.Add(newFilterItem);
        newFilterItem.GetComponent<Toggle>().group = toogleGroupOnFilterItemsParent;
        newFilterItem.GetComponent<FilterItem>().SetContentDisabled(StoryFilter.filterMostPopular, OnFilterSelected, scrollView2Controller);
        newFilterItem.transform.SetAsFirstSibling();
        newFilterItem.GetComponent<Toggle>().isOn = false;
    }

    public void OnPublicProfileClick()
    {
        // The previous story is restored on every click. The user profile is swapped out only when
        // a filter other than index 0 is selected.
        Account.Current.RestorePreviousStory();
        if (currentFilterIndex > 0)
        {
            Account.Current.SwapOutUserProfile();
        }
        if (Account.Current.IsReadyToSync())
        {
            // The first click while ready to sync sets flag 17 and shows an explanation popup. Its
            // continue button calls this method again, which then takes the request path.
            if (!Account.Current.IsCompletedFlagSet(17))
            {
                Account.Current.SetFlagBit(17);
                CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("energyhinttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("myprofilewhatis"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("continue"), new UnityEngine.Events.UnityAction(OnPublicProfileClick), ViewId.popupTools);
            }
            else
            {
                // isAwaitingBackend pauses the preview download coroutine, and asset operations
                // are stopped before the profile is requested.
                isAwaitingBackend = true;
                AssetsManager.Instance.ForceStopAllOperations();
                // Without a session, slots are validated, a basic sync is queued, and the public
                // profile is requested. With a session, PublicProfileLoader runs instead.
                if (Account.Current.CurrentSession == null)
                {
                    Account.Current.ValidateAndReportSlots();
                    CommonUserInterface.Instance.ShowConnectingAnimation(96);
                    BackendOperationsManager.Instance.QueueBasicSync();
                    BackendOperationsManager.Instance.RequestGetUserPublicProfile(false, null, null, onBackendGetPublicProfileSuccess, onBackendGetPublicProfileException);
                }
                else
                {
                    StartCoroutine(PublicProfileLoader());
                }
            }
        }
        else
        {
            // When the account is not ready to sync, only the limitation popup is shown and
            // nothing is requested.
            CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("energyhinttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("myprofilelimitation"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("continue"), ViewId.popupTools);
        }
    }
}
