/*
 * Rebuilds the lobby's anthology carousel and filter tabs, and drives the ways out of the lobby:
 * bundle downloads before the story splash, the backend request that starts a chapter, the save
 * sync and the return to onboarding. Both rebuild methods sort anthologyOrder and lay the ranked
 * indices out in carouselOrder. They then create one thumbnail per preview found and one card per
 * live event under largeItemsParent, and pass the focus index and item count to
 * scrollView1Controller. They share focusedPreview, anthologyIndexOrder, largeItems2 and cardItems
 * with the rest of the class, and RequestServerSync does nothing until focusedPreview has been
 * set. Download and backend results come back through callback methods of the class, such as
 * Round1AssetsDownloadSuccessEvent and BackendStartPlayChapterSuccess.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public partial class SceneLobbyManager2 : MonoBehaviour
{
	/// <summary>
	/// Frees cached bundle assets, queues the bundles the story splash needs and starts the
	/// download. Once the batch ends, control passes to Round1AssetsDownloadSuccessEvent or
	/// AssetsDownloadFailedEvent.
	/// </summary>
	private void PrepareAndDownloadAssets(AssetAnthology assetAnthology)
	{
		// The icons pack is destroyed only when the rating prompt check returns false; otherwise
		// its loaded assets stay.
		if (!DeviceTierUtility.IsRatingPromptEnabled())
		{
			AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleIconsPack, -1);
		}
		if (null != AssetsManager.Instance.profileDataAsset)
		{
			AssetsManager.Instance.profileDataAsset.ResetProfileCaches();
		}
		AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleProfilePack, -1);
		AssetsManager.Instance.UnloadPersistentAssetBundles();
		// For accounts with SyncVersion 0 in their first 28 days, the current day since start is
		// kept under "erd". It is written and saved only when it differs from the stored value;
		// storedDay is -1 when the key is missing, so a second lobby entry on the same day does no
		// write.
		if (Account.Current.SyncVersion == 0 && Account.Current.GetDaysSinceStart() < 28)
		{
			int storedDay = -1;
			if (PlayerPrefs.HasKey("erd"))
			{
				storedDay = PlayerPrefs.GetInt("erd");
			}
			if (storedDay < 0 || storedDay != Account.Current.GetDaysSinceStart())
			{
				PlayerPrefs.SetInt("erd", Account.Current.GetDaysSinceStart());
				PlayerPrefs.Save();
			}
		}
		FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.cdnActiv.ToString(), DiagnosticEvent.dldStart.ToString(), AnalyticsEvent.cdnLbyToSpl.ToString(), false, false);
		// entryMode 0 shows the connecting overlay with progress; any other mode shows the plain
		// overlay.
		if (entryMode == 0)
		{
			CommonUserInterface.Instance.ShowConnectingAnimationWithProgress(0);
		}
		else
		{
			CommonUserInterface.Instance.ShowConnectingAnimation(0);
		}
		AudioManager.Instance.KillMusic("", -1f);
		// Fires only on the first day since start, and only when IntroNumber is 1.
		if (Account.Current.GetDaysSinceStart() < 1 && 1 == Account.Current.IntroNumber)
		{
			FirebaseAnalyticsManager.Instance.LogEvent(true, FeatureEvent.d1Ret.ToString(), DiagnosticEvent.d1Board.ToString(), AnalyticsEvent.d1SplashCdnSt.ToString(), true, false);
		}
		// Both lookups use the active slot and may return null. The keep-alive and icons queues
		// check for null, while the splash queue below runs either way.
		currentStoryHeader = AssetQueries.GetStoryHeader(Account.Current.ActiveSlot);
		currentAnthology = AssetQueries.GetAnthologyByStoryUnsafe(Account.Current.ActiveSlot, true);
		if (null != currentStoryHeader && null != currentAnthology && currentAnthology.header.enableSplashScreenAudio)
		{
			// The keep-alive pack is queued only when the next chapter index has an entry in
			// chapterAssetPacks; with 3 packs, index 3 skips it. Its skip flag is true when that
			// chapter opts out for default compression on a default-key display, or for low-end
			// devices on a low-end tier.
			int chapter = Account.Current.GetActiveStory2(-1).State.ComputeNextIndexE();
			if (chapter < currentStoryHeader.chapterAssetPacks.Count)
			{
				AssetsManager.Instance.QueueAssetBundleDownload(AssetBundleKind.AssetBundleKeepAlivePack, currentAnthology.header.GetResolvedAssetsIndex(), -1, DownloadProceedMode.finishDownloadAndProceed, true, false, false, null, -1, (currentStoryHeader.chapterAssetPacks[chapter].skipLoadKeepAliveBundlesForDefaultCompression && DisplayQualityManager.IsDefaultKey()) || (currentStoryHeader.chapterAssetPacks[chapter].skipLoadKeepAliveBundlesForLowEndDevices && DeviceTierUtility.GetPrimaryDeviceTier() == GraphicsQualityTier.lowEnd), "", false, false);
			}
		}
		// The icons pack uses startDownloadAndProceed, while the keep-alive and splash bundles use
		// finishDownloadAndProceed.
		if (null != currentAnthology && currentAnthology.header.enableIconsPack)
		{
			AssetsManager.Instance.QueueAssetBundleDownload(AssetBundleKind.AssetBundleIconsPack, currentAnthology.header.GetResolvedAssetsIndex(), -1, DownloadProceedMode.startDownloadAndProceed, false, false, false, null, -1, false, "", false, false);
		}
		// The splash bundle is queued for the active slot every time, with CanShowAnthologySplash
		// supplying one of its flags.
		AssetsManager.Instance.QueueAssetBundleDownload(AssetBundleKind.AssetBundleStorySplash, Account.Current.ActiveSlot, -1, DownloadProceedMode.finishDownloadAndProceed, false, false, true, null, -1, false, "", CanShowAnthologySplash(currentAnthology), false);
		// Called after every queue call, so the batch holds all the bundles queued above.
		AssetsManager.Instance.DownloadQueuedAssetBundles(Round1AssetsDownloadSuccessEvent, AssetsDownloadFailedEvent, false);
	}
	/// <summary>
	/// Opens the focus view for one random unstarted anthology. An empty list does nothing. If no
	/// preview exists for the picked index, nothing opens but the log line is still written.
	/// </summary>
	private void OnRewardFirstEpisodeClick()
	{
		List<int> list = Account.Current.FindUnstartedAnthologies();
		if (list.Count > 0)
		{
			// RandomIntBounded over 0 and list.Count picks a position in the list, and the value
			// at that position is the anthology index looked up.
			AssetAnthologyPreview2 p = AssetQueries.GetAnthologyPreview2Atlas(list[AppUtilities.RandomIntBounded(0, list.Count)]);
			if (null != p)
			{
				OpenFocusItem(p);
			}
			AppUtilities.IgnoreMessageA("SceneLobbyManager2.OnRewardFirstEpisodeClick() getting one random out of " + list.Count.ToString());
		}
	}
	/// <summary>
	/// Both buttons of this popup call OnRefreshRequested, so refreshing is the only way on from
	/// here. The message includes the account email.
	/// </summary>
	private void ShowSyncErrorPopup()
	{
		CommonUserInterface.Instance.HideConnectingAnimation();
		CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKey("x$"), LocalizedTextProvider.WarningImportAltInstance().GetEncodedTextByKey("love") + "All stories will be synced with server due to duplicate save system error." + Account.Current.Email + "<i>", LocalizedTextProvider.WarningImportInstance().GetOutlinedTextByKey("\""), OnRefreshRequested, OnRefreshRequested, ViewId.popupSyncError, 1995f);
	}
	private void EnableCameras2()
	{
		for (int i = 0; i < cameras.Count; i++)
		{
			cameras[i].enabled = true;
		}
	}
	/// <summary>
	/// Creates one tab per filter, in the fixed order of the array, and skips any filter that would
	/// show nothing. It then starts FilterHighlightRoutine on the remembered tab.
	/// </summary>
	private void CreateFilterItems()
	{
		StoryFilter[] array = new StoryFilter[7]
		{
			StoryFilter.filterNew,
			StoryFilter.filterTopRated,
			StoryFilter.filterMostPopular,
			StoryFilter.filterFavorites,
			StoryFilter.filterContinuePlaying,
			StoryFilter.filterCompleted,
			StoryFilter.filterAll
		};
		Transform selectedFilterItem = null;
		// Every filter needs HasAnthologiesForFilter. On top of that, top rated needs at least two
		// recommended stories, most popular needs active entries, continue playing needs an active
		// chapter, completed needs a completed anthology, and favorites needs a released anthology
		// with progress.
		foreach (StoryFilter storyFilter in array)
		{
			if (!HasAnthologiesForFilter(storyFilter))
			{
				continue;
			}
			if (storyFilter == StoryFilter.filterTopRated && Account.Current.GetRecommendedStories().Count < 2)
			{
				continue;
			}
			if (storyFilter == StoryFilter.filterMostPopular && AssetEntryFilter.ActiveEntries.Count == 0)
			{
				continue;
			}
			if (storyFilter == StoryFilter.filterContinuePlaying && CountActiveChapters() == 0)
			{
				continue;
			}
			if (storyFilter == StoryFilter.filterCompleted && CountCompletedAnthologies() == 0)
			{
				continue;
			}
			if (storyFilter == StoryFilter.filterFavorites && Account.Current.GetReleasedWithProgress(AssetsManager.Instance.anthologyAssets).Count == 0)
			{
				continue;
			}
			GameObject filterItem = UnityEngine.Object.Instantiate(filterItemPrefab, filterItemsParent);
			filterItems.Add(filterItem);
			// Joining the shared ToggleGroup lets only one tab be on at a time.
			filterItem.GetComponent<Toggle>().group = toogleGroupOnFilterItemsParent;
			// Selects the tab whose filter name equals the saved "lastFilter" string. With no
			// saved value, filterNew is compared, so the New tab is chosen if it was created.
			if (storyFilter.ToString() == PlayerPrefs.GetString("lastFilter", StoryFilter.filterNew.ToString()))
			{
				selectedFilterItem = filterItem.transform;
			}
			filterItem.GetComponent<FilterItem>().SetContent(storyFilter, OnFilterChanged, scrollView2Controller);
		}
		try
		{
			// Falls back to the first tab. If no tab was created, a null selectedFilterItem is passed to
			// the scroll routine.
			if (null == selectedFilterItem && filterItems.Count > 0)
			{
				selectedFilterItem = filterItems[0].transform;
			}
		}
		catch (Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
		}
		StartCoroutine(FilterHighlightRoutine(selectedFilterItem));
	}
	/// <summary>
	/// Marks the lobby as waiting on the backend, stops asset operations and asks the backend to
	/// start chapterIndex2. ShowPlayChapterError clears isAwaitingBackend again.
	/// </summary>
	public void OnPlayClickExecute()
	{
		isAwaitingBackend = true;
		AssetsManager.Instance.ForceStopAllOperations();
		if (currentStory != null)
		{
			Account.Current.ApplyStoryProgress(currentStory, 0);
		}
		// The view index goes back to 0, PlaceholderLimit grows by one and AssetIndex becomes
		// currentlyPlayingAnthology, which the request sends. Without an anthologyProgress, the
		// previous currentlyPlayingAnthology is sent.
		if (anthologyProgress != null)
		{
			anthologyProgress.ViewIndex = 0;
			anthologyProgress.PlaceholderLimit++;
			currentlyPlayingAnthology = anthologyProgress.AssetIndex;
		}
		// currentStoryHeader must be set at this point. Its index is read without a null check to
		// build the story key together with that story's save slot.
		BackendOperationsManager.Instance.RequestStartPlayChapter(BackendStartPlayChapterSuccess, BackendStartPlayChapterException, Account.EncodeStoryKey(currentStoryHeader.index, Account.Current.GetSaveSlotForStory(currentStoryHeader.index)), chapterIndex2, currentlyPlayingAnthology, false);
		CommonUserInterface.Instance.ShowConnectingAnimation(96);
		AdsManager.Instance.RefreshAdUnits();
		ApplicationFocusManager.Deactivate();
	}
	/// <summary>
	/// Does nothing while focusedPreview is null. A failure in UpdateAnthologiesHints is logged and
	/// does not stop the sync. Progress is saved before the request, and both outcomes go to
	/// onSaveSyncAnyResult.
	/// </summary>
	private void RequestServerSync()
	{
		if (null != focusedPreview)
		{
			try
			{
				UpdateAnthologiesHints();
			}
			catch (Exception ex)
			{
				AppUtilities.LogExceptionWithPrefix(ex);
			}
			Account.Current.SaveProgress();
			CommonUserInterface.Instance.ShowConnectingAnimationWithHint(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("serversync"), 96);
			BackendOperationsManager.Instance.RequestSaveSync(onSaveSyncAnyResult, onSaveSyncAnyResult);
			// The three slot flags are cleared as soon as the request has been issued.
			SaveSlotsItem.slotDeleted = false;
			SaveSlotsItem.slotEdited = false;
			SaveSlotsItem.slotChanged = false;
		}
	}
	/// <summary>
	/// Runs StorySplashCoroutine on this MonoBehaviour, so Unity stops it if the object is
	/// destroyed or deactivated.
	/// </summary>
	private void StartDeferredSetup()
	{
		StartCoroutine(StorySplashCoroutine());
	}
	/// <summary>
	/// Rebuilds the carousel in the every-eighth layout. Zero-valued entries are dropped, the
	/// top-ranked key and carouselOrder[0] get no item, and the focus sits about one fifth of the
	/// way in.
	/// </summary>
	private void RebuildItemsEvery8th()
	{
		anthologyIndexOrder.Clear();
		largeItems2.Clear();
		cardItems.Clear();
		// Keys are positions in anthologyOrder, and later code uses them as anthology indices for
		// preview lookups.
		Dictionary<int, int> anthologyRanks = new Dictionary<int, int>();
		for (int i = 0; i < anthologyOrder.Length; i++)
		{
			anthologyRanks.Add(i, anthologyOrder[i]);
		}
		// Sorted by order value, with zero entries dropped.
		anthologyRanks = anthologyRanks.OrderBy((KeyValuePair<int, int> pair) => pair.Value).Where((KeyValuePair<int, int> pair) => pair.Value != 0).ToDictionary((KeyValuePair<int, int> pair) => pair.Key, (KeyValuePair<int, int> pair) => pair.Value);
		List<int> everyEighthRank = new List<int>();
		List<int> otherRanks = new List<int>();
		List<int> carouselOrder = new List<int>();
		// Starts at rank 1, so the top-ranked key is left out. Every 8th rank is moved to the end.
		// With ranks k1..k9, carouselOrder is k9,k7,k6,k5,k4,k3,k2,k1,k8.
		for (int j = 1; j < anthologyRanks.Count; j++)
		{
			if (j % 8 == 0)
			{
				everyEighthRank.Add(anthologyRanks.Keys.ElementAt(j));
			}
			else
			{
				otherRanks.Add(anthologyRanks.Keys.ElementAt(j));
			}
		}
		// With nine ranked keys k1..k9, k9 goes into everyEighthRank and k2..k8 go into
		// otherRanks, so after the reverse carouselOrder is k8,k7,k6,k5,k4,k3,k2,k9.
		otherRanks.Reverse();
		carouselOrder.AddRange(otherRanks);
		carouselOrder.AddRange(everyEighthRank);
		// Integer division: with those 8 entries focusIndex is 8 / 5 = 1, which is k7.
		int focusIndex = carouselOrder.Count / 5;
		// Starts at 1, so carouselOrder[0] gets no item and is left out of the index order below.
		for (int k = 1; k < carouselOrder.Count; k++)
		{
			AssetAnthologyPreview2 assetAnthologyPreview2 = AssetQueries.GetAnthologyPreview2Atlas(carouselOrder[k]);
			if (null != assetAnthologyPreview2)
			{
				GameObject largeItem = UnityEngine.Object.Instantiate(largeItemPrefab, largeItemsParent);
				largeItems2.Add(largeItem);
				largeItem.GetComponent<ThumbnailItem>().SetContent(assetAnthologyPreview2, delegate
				{
					OpenFocusItem(assetAnthologyPreview2);
				}, anthologyHints[assetAnthologyPreview2.index], defaultTagSprite, inDevelopmentTagSprite, completedTagSprite, null, GetFilterForAnthology(assetAnthologyPreview2.index));
				AddPageIndicator();
				// focusedPreview is not reset at the start of the rebuild, so if the preview at
				// focusIndex is missing it keeps its earlier value.
				if (k == focusIndex)
				{
					focusedPreview = assetAnthologyPreview2;
				}
			}
			else
			{
				AppUtilities.DiscardNoticeJ("CLIENT.SCREEN.AVATAR." + carouselOrder[k].ToString());
			}
		}
		// The focused index is added first and then again at its carousel position, so
		// anthologyIndexOrder holds it twice.
		if (null != focusedPreview)
		{
			anthologyIndexOrder.Add(focusedPreview.index);
		}
		for (int l = 1; l < carouselOrder.Count; l++)
		{
			anthologyIndexOrder.Add(carouselOrder[l]);
		}
		// Starts at the full carouselOrder count, which includes entry 0 and any entry without a
		// preview, and grows by one per live event card.
		int itemCount = carouselOrder.Count;
		bool eventOpened = true;
		// Each live event with content gets a card placed after the anthology items, plus a page
		// indicator made straight from the prefab.
		foreach (ConfigRecord liveEventDesc in LiveEventsManager.Instance.GetLiveEvents())
		{
			AssetLiveEventContent assetLiveEvent = AssetQueries.GetLiveEventContent(liveEventDesc.Sequence);
			if (assetLiveEvent != null)
			{
				itemCount++;
				GameObject cardItem = UnityEngine.Object.Instantiate(cardItemPrefab, largeItemsParent);
				cardItems.Add(cardItem);
				cardItem.GetComponent<CardItem>().SetContent(liveEventDesc, assetLiveEvent, delegate
				{
					HandleLiveEventClick(liveEventDesc, assetLiveEvent);
				});
				UnityEngine.Object.Instantiate(pageIndicatorPrefab, pageIndicatorsParent);
				if (!eventOpened && !isAutoOpenDisabled && anthologyPropertiesInitializationCounter == 0 && Account.Current.CanClaimReward(liveEventDesc))
				{
					if (liveEventDesc.SecondaryRange.IsFinished() || liveEventDesc.SecondaryRange.GetRemaining() <= 614f)
					{
						Account.Current.RecordEvent(liveEventDesc);
						focusIndex = itemCount - 1;
						eventOpened = true;
					}
				}
			}
		}
		// The full itemCount is passed as the presented count here, while RebuildItemsEvery2nd
		// passes one less.
		int scrollToIndexOnStart = 0;
		int numOfPresentedItems = itemCount - 0;
		scrollView1Controller.UpdateContentAssetsDownloadSuccess(focusIndex, scrollToIndexOnStart, numOfPresentedItems);
	}
	/// <summary>
	/// Reached from OnSetupRecommended once the tip has been seen. It bumps counters 10 to 14 and
	/// sets the static startAtStep before the fade, so the value is in place when
	/// ReturnToOnboarding runs.
	/// </summary>
	public void OnSetupRecommendedFinalize()
	{
		Account.Current.AddCounterByThreshold(10);
		Account.Current.AddCounterByThreshold(11);
		Account.Current.AddCounterByThreshold(12);
		Account.Current.AddCounterByThreshold(13);
		Account.Current.AddCounterByThreshold(14);
		SceneOnboardingManager.startAtStep = 3;
		CommonUserInterface.Instance.GetFader().FadeIn(ReturnToOnboarding);
	}
	/// <summary>
	/// Error path of the start-chapter request. It clears the flag set by OnPlayClickExecute and
	/// offers RetryPlayClick or RestartApplication2, with the account email in the message.
	/// </summary>
	private void ShowPlayChapterError()
	{
		isAwaitingBackend = false;
		CommonUserInterface.Instance.HideConnectingAnimation();
		CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("app42error") + " (" + Account.Current.Email + ")", LocalizedTextProvider.Default.GetDecodedTextByKeySelected("retry"), RetryPlayClick, RestartApplication2, ViewId.popupBackendErrorStartPlayChapter, 0f);
	}
	private void HideLoadingAnimation()
	{
		CommonUserInterface.Instance.HideConnectingAnimation();
	}
	/// <summary>
	/// Runs PublicProfileLoader as a coroutine bound to this object's lifetime.
	/// </summary>
	private void StartBackgroundRoutine()
	{
		StartCoroutine(PublicProfileLoader());
	}
	/// <summary>
	/// Sets downloadRestricted, logs the lobby's startup analytics, caches the rect transforms,
	/// positions and canvas groups of the two buttons, then resets timers and the loading batch
	/// size.
	/// </summary>
	private void InitializeLobbyAnalytics()
	{
		downloadRestricted = true;
		if (GeoLocationManager.GetCountryCode().Equals("notenoughstats"))
		{
			FirebaseAnalyticsManager.Instance.LogEvent(true, FeatureEvent.socFeatrs.ToString(), LanguageManager.SharedInstance.GetSelectedLanguage().ToString(), GeoLocationManager.GetCountryCode(), true, true);
		}
		FirebaseAnalyticsManager.Instance.LogEvent(true, FeatureEvent.bugRep.ToString(), DisplayQualityManager.GetHdLabelAlt(), DisplayQualityManager.GetEtcKey(), false, false);
		FirebaseAnalyticsManager.Instance.LogEvent(true, FeatureEvent.d1Ret.ToString(), DiagnosticEvent.socEdit.ToString(), DeviceTierUtility.GetDefaultDeviceTier().ToString(), false, true);
		// Each of the three checks from here logs exactly one of two events, so one call logs five
		// or six events in all.
		if (DeviceTierUtility.IsTutorialComplete())
		{
			FirebaseAnalyticsManager.Instance.LogEvent(true, FeatureEvent.d1Ret.ToString(), DiagnosticEvent.tutComplete.ToString(), AnalyticsEvent.tutCompleteLobby.ToString(), true, true);
		}
		else
		{
			FirebaseAnalyticsManager.Instance.LogEvent(true, FeatureEvent.chpActiv.ToString(), DiagnosticEvent.dldFail.ToString(), AnalyticsEvent.socEditPic.ToString(), true, false);
		}
		if (DeviceTierUtility.IsShareEnabled())
		{
			FirebaseAnalyticsManager.Instance.LogEvent(true, FeatureEvent.techDef.ToString(), DiagnosticEvent.shareOn.ToString(), AnalyticsEvent.shareEnabled.ToString(), true, false);
		}
		else
		{
			FirebaseAnalyticsManager.Instance.LogEvent(true, FeatureEvent.bugRep.ToString(), DiagnosticEvent.frRequest.ToString(), AnalyticsEvent.shareDisabled.ToString(), true, false);
		}
		if (DeviceTierUtility.IsRemoteConfigLoaded())
		{
			FirebaseAnalyticsManager.Instance.LogEvent(true, FeatureEvent.socActiv.ToString(), DiagnosticEvent.rcLoaded.ToString(), AnalyticsEvent.rcLoadedLobby.ToString(), true, true);
		}
		else
		{
			FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.cdnActiv.ToString(), DiagnosticEvent.rcMissing.ToString(), AnalyticsEvent.rcMissingLobby.ToString(), false, true);
		}
		// The rects must be fetched before their anchored positions are read. Those positions are
		// Vector2 copies taken once, so later moves of the buttons do not change
		// focusStartPosition or focusEndPosition.
		profileItemRect = recommendedSetupButton.GetComponent<RectTransform>();
		profileFadeRect = shuffleButton.GetComponent<RectTransform>();
		focusStartPosition = profileItemRect.anchoredPosition;
		focusEndPosition = profileFadeRect.anchoredPosition;
		focusCanvasGroup = recommendedSetupButton.GetComponent<CanvasGroup>();
		profileCanvasGroup = shuffleButton.GetComponent<CanvasGroup>();
		ImageFrameAnimation.SetAnimationSystemVersionOverride(-1);
		EnsureTimers();
		// LastSaveCounter grows by one on each call.
		Account.Current.LastSaveCounter++;
		AssetsManager.GetInstance().GetLoadingProgressSnapshot().SetBatchSizeClear(0);
	}
	/// <summary>
	/// On the first call flag 9 is unset, so it is set and a tip popup opens whose button calls
	/// this method again. That second call sees the flag and goes on to OnSetupRecommendedFinalize,
	/// and any later call skips the popup.
	/// </summary>
	public void OnSetupRecommended()
	{
		if (!Account.Current.IsCompletedFlagSet(9))
		{
			Account.Current.SetFlagBit(9);
			CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("energyhinttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("tutrecommbody"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("continue"), OnSetupRecommended, ViewId.popupTools, 0f, 28);
		}
		else
		{
			OnSetupRecommendedFinalize();
		}
	}
	/// <summary>
	/// Rebuilds the carousel with the best-ranked anthology in the middle. Every non-negative entry
	/// is kept, ranks alternate on either side of the centre, and the centre item gets the focus.
	/// </summary>
	private void RebuildItemsEvery2nd()
	{
		anthologyIndexOrder.Clear();
		largeItems2.Clear();
		cardItems.Clear();
		Dictionary<int, int> anthologyRanks = new Dictionary<int, int>();
		for (int i = 0; i < anthologyOrder.Length; i++)
		{
			anthologyRanks.Add(i, anthologyOrder[i]);
		}
		// Pairs each position with its order value, sorts by that value and drops the unplaced
		// entries (-1), so only ranked anthologies appear in the carousel.
		anthologyRanks = anthologyRanks.OrderBy((KeyValuePair<int, int> pair) => pair.Value).Where((KeyValuePair<int, int> pair) => pair.Value >= 0).ToDictionary((KeyValuePair<int, int> pair) => pair.Key, (KeyValuePair<int, int> pair) => pair.Value);
		List<int> evenRanks = new List<int>();
		List<int> oddRanks = new List<int>();
		List<int> carouselOrder = new List<int>();
		// Even ranks go to evenRanks and odd ranks to oddRanks. With sorted keys a,b,c,d,e, evenRanks is a,c,e
		// and oddRanks is b,d.
		for (int j = 0; j < anthologyRanks.Count; j++)
		{
			if (j % 2 == 0)
			{
				evenRanks.Add(anthologyRanks.Keys.ElementAt(j));
			}
			else
			{
				oddRanks.Add(anthologyRanks.Keys.ElementAt(j));
			}
		}
		// Reversing the odd ranks and putting them before the even ones puts the best-ranked
		// anthology in the middle. For the example, carouselOrder is d,b,a,c,e.
		oddRanks.Reverse();
		carouselOrder.AddRange(oddRanks);
		carouselOrder.AddRange(evenRanks);
		// For the five-key example, focusIndex is 5 / 2 = 2, which is a. With four keys the order
		// is d,b,a,c, and index 2 is still a.
		int focusIndex = carouselOrder.Count / 2;
		for (int k = 0; k < carouselOrder.Count; k++)
		{
			AssetAnthologyPreview2 assetAnthologyPreview2 = AssetQueries.GetAnthologyPreview2Atlas(carouselOrder[k]);
			if (null != assetAnthologyPreview2)
			{
				GameObject largeItem = UnityEngine.Object.Instantiate(largeItemPrefab, largeItemsParent);
				largeItems2.Add(largeItem);
				largeItem.GetComponent<ThumbnailItem>().SetContent(assetAnthologyPreview2, delegate
				{
					OpenFocusItem(assetAnthologyPreview2);
				}, anthologyHints[assetAnthologyPreview2.index], defaultTagSprite, inDevelopmentTagSprite, completedTagSprite, null, GetAnthologyFilter2(assetAnthologyPreview2.index));
				AddPageIndicator();
				if (k == focusIndex)
				{
					focusedPreview = assetAnthologyPreview2;
				}
			}
			else
			{
				AppUtilities.DiscardNoticeJ("SceneLobbyManager.InstantiateLargeItems() - could not find AssetAnthologyPreview2 for anthology with index:" + carouselOrder[k].ToString());
			}
		}
		if (null != focusedPreview)
		{
			anthologyIndexOrder.Add(focusedPreview.index);
		}
		// Every carousel entry is added after the focused index, including entries that had no
		// preview.
		for (int l = 0; l < carouselOrder.Count; l++)
		{
			anthologyIndexOrder.Add(carouselOrder[l]);
		}
		int itemCount = carouselOrder.Count;
		bool eventOpened = false;
		foreach (ConfigRecord liveEventDesc in LiveEventsManager.Instance.GetLiveEvents())
		{
			AssetLiveEventContent assetLiveEvent = AssetQueries.GetLiveEventContent(liveEventDesc.Sequence);
			if (assetLiveEvent != null)
			{
				itemCount++;
				GameObject cardItem = UnityEngine.Object.Instantiate(cardItemPrefab, largeItemsParent);
				cardItems.Add(cardItem);
				cardItem.GetComponent<CardItem>().SetContent(liveEventDesc, assetLiveEvent, delegate
				{
					HandleLiveEventClick(liveEventDesc, assetLiveEvent);
				});
				UnityEngine.Object.Instantiate(pageIndicatorPrefab, pageIndicatorsParent);
				// A card opens itself at most once per rebuild. It needs eventOpened false,
				// auto-open allowed, the initialization counter at 1 and a claimable reward, and
				// its secondary range must be finished or have at most 1 left.
				if (!eventOpened && !isAutoOpenDisabled && anthologyPropertiesInitializationCounter == 1 && Account.Current.CanClaimReward(liveEventDesc))
				{
					if (liveEventDesc.SecondaryRange.IsFinished() || liveEventDesc.SecondaryRange.GetRemaining() <= 1f)
					{
						Account.Current.RecordEvent(liveEventDesc);
						// Focuses the card's own slot after all anthology entries; with 5 entries,
						// the first card has itemCount 6 and focusIndex 5.
						focusIndex = itemCount - 1;
						eventOpened = true;
					}
				}
			}
		}
		int scrollToIndexOnStart = 0;
		// itemCount counts anthology positions plus event cards. With 5 anthologies and 2 cards, 6 is
		// passed here.
		int numOfPresentedItems = itemCount - 1;
		scrollView1Controller.UpdateContentAssetsDownloadSuccess(focusIndex, scrollToIndexOnStart, numOfPresentedItems);
	}
	/// <summary>
	/// When Google Play cloud save is ready, the call passes facebook, auto sync, googlePlay and 0.
	/// Otherwise it passes none, no sync, facebook and 1.
	/// </summary>
	private void SignInWithFacebook2()
	{
		if (DeviceTierUtility.IsGooglePlayCloudSaveReady())
		{
			AccountSignInManager.Instance.StartSignInLogic(LoginProvider.facebook, SyncMode.auto, LoginProvider.googlePlay, 0);
		}
		else
		{
			AccountSignInManager.Instance.StartSignInLogic(LoginProvider.none, SyncMode.none, LoginProvider.facebook, 1);
		}
	}
	/// <summary>
	/// Tells the player which anthology to finish first. The title is read under "anthology" plus
	/// the index, for example "anthology3" for 3, with "anthologiestitle" and the selected
	/// language, and is shown in italics.
	/// </summary>
	public void OnNeedToCompleteAnthology(int anthologyIndex)
	{
		string text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("onneedtocompleteanthology") + " <i>" + AssetQueries.GetString("anthology" + anthologyIndex.ToString(), "anthologiestitle", LanguageManager.SharedInstance.GetSelectedLanguage()) + "</i>.";
		CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), text, LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupComingSoon, 0f, 28);
	}
}
