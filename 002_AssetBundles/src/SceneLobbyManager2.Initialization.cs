/*
 * Sets up the lobby scene and holds the lobby's click and flow handlers. InitializeLobby resets
 * static flags on other managers and reports any pending save-system error codes once before
 * clearing them. It then tunes the scroll views and header layout, binds a long list of dispatcher
 * keys to methods of this instance, and starts the lobby coroutine. The other methods are entry
 * points reached through those bindings or through UI: filter selection, the anthology splash
 * decision, the shuffle tutorial gated by account flag bits, story restart that resets later story
 * saves, and quit or restart paths. Several handlers write the isAwaitingBackend and pendingAction
 * fields, which other parts of the class share.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public partial class SceneLobbyManager2 : MonoBehaviour
{
	/// <summary>
	/// Steps whose order matters: each save-system error code is read before it is reset to -1, and
	/// the restart flag is read for the fade decision before it is cleared.
	/// </summary>
	private void InitializeLobby()
	{
		doNotUpdatePercent = true;
		// Only the blink coroutine start is guarded, so a failure there is logged and the rest of
		// the setup still runs.
		try
		{
			StartCoroutine(BlinkItem(objectBeforeAds));
		}
		catch (Exception ex)
		{
			AppUtilities.LogExceptionViaInternal(ex);
		}
		LobbyTopMatchSelectorManager.updatePlayerPrefsWithAvatarDataOnAwake = true;
		currentlyPlayingAnthology = -1;
		// A code of -1 is the cleared state written below, so a recorded code is reported once.
		// The event name is the enum name with the number appended: a code of 3 gives
		// "saveSystemErrorCode03".
		if (newSaveSystemErrorCode0 >= 0)
		{
			FirebaseAnalyticsManager.Instance.LogEvent(true, FeatureEvent.newSaveSystem0.ToString(), DiagnosticEvent.saveSystemErrorCode0.ToString() + newSaveSystemErrorCode0.ToString(), "DialogNonPlayerCharacterManager.InputDataIsValid() - step is null.", false, false);
		}
		if (newSaveSystemErrorCode1 >= 0)
		{
			FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.newSaveSystem1.ToString(), DiagnosticEvent.saveSystemErrorCode1.ToString() + newSaveSystemErrorCode1.ToString(), "Vol", true, true);
		}
		// This code uses a threshold of 1, not 0. A recorded value of 0 is therefore never
		// reported, but it is still reset to -1 below.
		if (newSaveSystemErrorCode2 >= 1)
		{
			FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.newSaveSystem2.ToString(), DiagnosticEvent.saveSystemErrorCode2.ToString() + newSaveSystemErrorCode2.ToString(), "", false, false);
		}
		// The codes are cleared after reporting so that entering the lobby again does not send the
		// same codes a second time.
		newSaveSystemErrorCode0 = -1;
		newSaveSystemErrorCode1 = -1;
		newSaveSystemErrorCode2 = -1;
		scrollView0Controller.GetComponent<ScrollRect>().scrollSensitivity = 1904f;
		scrollView1Controller.GetComponent<ScrollRect>().scrollSensitivity = 1136f;
		scrollView2Controller.GetComponent<ScrollRect>().scrollSensitivity = 1935f;
		rewardItemScrollRect.scrollSensitivity = 1219f;
		FocusItem.isFocusOpened = true;
		SystemBackButtonManager.SetGlobalEnabled5(true);
		PlayerCharacterManager.SetCurrentAnthologyIndex(-1);
		PopupSettingsManager.forceHideSoundOption = false;
		EmotionLoopManager.ClearLoopDictionary();
		ApplicationFocusManager.Activate();
		// The aspect ratio picks one of two spacing pairs. A ratio above 1179 takes the first
		// pair, and a ratio of exactly 1179 falls to the else branch.
		if (DisplayQualityManager.GetAspectRatioAlt() > 1179f)
		{
			headerLayoutGroup.spacing = 1006f;
			LayoutHelper.RectSizeSetter(additionalHeaderSpacing.GetComponent<RectTransform>(), 139f);
		}
		else
		{
			headerLayoutGroup.spacing = 1143f;
			LayoutHelper.RectSizeSetter(additionalHeaderSpacing.GetComponent<RectTransform>(), 1973f);
		}
		AssetsManager.GetInstance().GetLoadingProgressSnapshot().ApplyRatePresetFast(SpeedLevel.Normal);
		notificationFreeDiamonds.SetActive(false);
		notificationFreeDiamondsHidden.SetActive(false);
		AssetsManager.CacheAssetBundle(AssetBundleNameFormatter.ExpandAssetBundleShortNames("'"));
		ScreenNavigator.PushPanel(ViewId.lobbyHeader);
		// The fade-in is skipped only while sceneRestartManagerHit is set. Because the flag is
		// cleared straight after, one set flag suppresses exactly one fade-in.
		if (!SceneRestartManager.sceneRestartManagerHit)
		{
			CommonUserInterface.Instance.GetFader().FadeIn(null);
		}
		SceneRestartManager.sceneRestartManagerHit = false;
		// Only an account that has profile data gets its pending save applied, and its active slot
		// is then reset to -1.
		if (!Account.Current.HasNoProfileData())
		{
			Account.Current.ApplyPendingSave();
			Account.Current.ActiveSlot = -1;
		}
		StorySplashManager.skipIntrusiveAd = true;
		PopupSettingsManager.excludeCurrentChapterMissingLanguages = true;
		EnsureTimers();
		// Each registration binds a dispatcher key to a parameterless method of this instance,
		// through one of three calls: RegisterHandlerGroup, RegisterListener or RegisterHandler.
		// The same key string can appear in more than one call; "ok" is bound to OnOkClick,
		// RestartStory2 and RefreshCurrencyIfInLobby. How repeated keys behave depends on the
		// dispatcher.
		EventDispatcher.Instance.RegisterHandlerGroup(", index:", new UnityAction(RefreshSocialEventCounter));
		EventDispatcher.Instance.RegisterHandlerGroup("OnGooglePlayServicesLoginFailed", new UnityAction(PlayLobbyParticles));
		EventDispatcher.Instance.RegisterHandlerGroup("OnApplicationFocusNeedToUpdateCurrency", new UnityAction(StopLobbyParticles));
		EventDispatcher.Instance.RegisterListener("", new UnityAction(RefreshPageIndicatorsDeferred));
		EventDispatcher.Instance.RegisterHandler("abld", new UnityAction(HandleSaveSyncResult));
		EventDispatcher.Instance.RegisterHandlerGroup("sac", new UnityAction(RefreshLobbyState));
		EventDispatcher.Instance.RegisterHandler("", new UnityAction(FreezeAndFadeOut2));
		EventDispatcher.Instance.RegisterListener("OnStoryChoiceClick", new UnityAction(FreezeAndFadeOut));
		EventDispatcher.Instance.RegisterListener("ok", new UnityAction(OnOkClick));
		EventDispatcher.Instance.RegisterListener("/", new UnityAction(ClearBusyFlag));
		EventDispatcher.Instance.RegisterHandlerGroup("Asset bundle load operation failed during parallel mode.", new UnityAction(OnBackgroundJobsDone));
		EventDispatcher.Instance.RegisterHandler(" ", new UnityAction(InitializeProfileData));
		EventDispatcher.Instance.RegisterHandler("wshcds", new UnityAction(ShowCdnLoadError));
		EventDispatcher.Instance.RegisterHandlerGroup("XXX", new UnityAction(OpenProfileItem));
		EventDispatcher.Instance.RegisterHandlerGroup("\u3008", new UnityAction(ShowPublicProfileError));
		EventDispatcher.Instance.RegisterHandler("sig", new UnityAction(StartBackgroundRoutine));
		EventDispatcher.Instance.RegisterHandler("PC", new UnityAction(HideLoadingAnimation2));
		EventDispatcher.Instance.RegisterListener("OnStorySceneEnd", new UnityAction(HideLoadingAnimation));
		EventDispatcher.Instance.RegisterHandlerGroup("locked", new UnityAction(ShowNotGenuineError));
		EventDispatcher.Instance.RegisterHandlerGroup("\u2033", new UnityAction(ActivateNewFilter));
		EventDispatcher.Instance.RegisterHandler("cardoptionssendasgift", new UnityAction(ShowRestartRequiredPopup));
		EventDispatcher.Instance.RegisterHandlerGroup("itemstitle", new UnityAction(ShowRestartPopup));
		EventDispatcher.Instance.RegisterHandler("blur", new UnityAction(ShowRestartRequiredPopup2));
		EventDispatcher.Instance.RegisterHandler(" stopping!", new UnityAction(ShowPostEffectsNotice));
		// Some keys come from fields or static members instead of literals, so their values are
		// set wherever those members are defined.
		EventDispatcher.Instance.RegisterListener(LobbyStoryManagerDownloadSplashScreenSuccess, new UnityAction(ShowRestartOrUpgradePopup));
		EventDispatcher.Instance.RegisterHandlerGroup("youreceived", new UnityAction(HandlePurchasingViewLeave));
		EventDispatcher.Instance.RegisterHandler(SceneAvatarManager.onAvatarScreenLeft, new UnityAction(StartLobbyAnimations));
		EventDispatcher.Instance.RegisterHandler("amfc", new UnityAction(FadeInAndStopParticles));
		EventDispatcher.Instance.RegisterListener("OnFacebookLoginSuccess", new UnityAction(StartDeferredSetup));
		EventDispatcher.Instance.RegisterHandler("errortitle", new UnityAction(HandleAvatarCdnRetry));
		EventDispatcher.Instance.RegisterHandler("bdid", new UnityAction(RestartChapter));
		EventDispatcher.Instance.RegisterListener("-", new UnityAction(RestartStory));
		EventDispatcher.Instance.RegisterHandlerGroup("spppd", new UnityAction(RestartStory0));
		EventDispatcher.Instance.RegisterHandlerGroup("frsendhres", new UnityAction(RestartStory1));
		EventDispatcher.Instance.RegisterHandler("ok", new UnityAction(RestartStory2));
		EventDispatcher.Instance.RegisterHandlerGroup("AssetProfileData.GetCharSprite(): anthologyIndex (", new UnityAction(RestartStory3));
		EventDispatcher.Instance.RegisterListener("OnPopupOfferManagerContinueToPurchasingScreen", new UnityAction(RestartStory4));
		EventDispatcher.Instance.RegisterHandler("CEA", new UnityAction(OnStartChapterResult));
		EventDispatcher.Instance.RegisterHandlerGroup("]", new UnityAction(ShowPlayChapterError));
		EventDispatcher.Instance.RegisterHandlerGroup("frsgcuid", new UnityAction(OnSplashScreenDownloadFailed));
		EventDispatcher.Instance.RegisterListener(onLobbyStartFireworksEffect, new UnityAction(OnStorySplashCheck));
		EventDispatcher.Instance.RegisterListener(ChapterPlayEventName, new UnityAction(RequestIncentAdReward));
		EventDispatcher.Instance.RegisterListener(LobbyStoryManagerAdsProviderAdFailed, new UnityAction(ShowAdsErrorPopup));
		EventDispatcher.Instance.RegisterListener("Success Callback: ", new UnityAction(ShowIncentAdReward));
		EventDispatcher.Instance.RegisterHandlerGroup("OnRestorePurchasesZeroResult", new UnityAction(ShowBackendErrorPopup2));
		EventDispatcher.Instance.RegisterHandler("ok", new UnityAction(RefreshCurrencyIfInLobby));
		EventDispatcher.Instance.RegisterListener("stat6", new UnityAction(ResetLobbyView));
		EventDispatcher.Instance.RegisterHandler("OnSceneStoryManagerPremiumChoiceAdsProviderAdSuccess", new UnityAction(RunPendingStartupAction));
		EventDispatcher.Instance.RegisterHandler("backendSyncFail", new UnityAction(OnScreenLobbyEnter));
		EventDispatcher.Instance.RegisterHandler("\n\n<align=\"center\"><size=120%>", new UnityAction(SaveAndQuit));
		EventDispatcher.Instance.RegisterHandlerGroup("e", new UnityAction(OnNeedToShowNoMoreEnergyPopup));
		EventDispatcher.Instance.RegisterHandler("OnBackendValidateTransactionSuccess", new UnityAction(OnNeedToShowNoMoreHardPopup));
		EventDispatcher.Instance.RegisterHandlerGroup("accountsuspended5", new UnityAction(HandleAccountStatus));
		EventDispatcher.Instance.RegisterListener("null", new UnityAction(RefreshLanguageTexts));
		EventDispatcher.Instance.RegisterListener("Account.StoriesAvailableAtSaveSlot(), _slotIndex out of bounds.", new UnityAction(HandleLobbyLoadComplete));
		EventDispatcher.Instance.RegisterHandlerGroup("suid", new UnityAction(HandleLobbyLoaded));
		EventDispatcher.Instance.RegisterHandler("", new UnityAction(PrepareLobbyDownloads));
		EventDispatcher.Instance.RegisterHandlerGroup("SubDepots(), cdnSubDepots:", new UnityAction(FadeInLobby));
		EventDispatcher.Instance.RegisterHandlerGroup("+", new UnityAction(OnCdnDownloadRetry));
		EventDispatcher.Instance.RegisterHandlerGroup("Account.ResolveSaveSlots(): saveSlotIndex is bigger than max slots count.", new UnityAction(ProcessStartupChecks));
		EventDispatcher.Instance.RegisterHandler("actant", new UnityAction(ShowAppErrorPopup));
		EventDispatcher.Instance.RegisterListener("shamt", new UnityAction(ResetLobbyFilters));
		EventDispatcher.Instance.RegisterListener("s", new UnityAction(OnSocialModeChanged));
		EventDispatcher.Instance.RegisterHandlerGroup("socialenteruseridmalformed2", new UnityAction(OnEmailCollectDone));
		EventDispatcher.Instance.RegisterListener("Tracking status received: {0}", new UnityAction(ShowBackendErrorPopup3));
		EventDispatcher.Instance.RegisterHandlerGroup("itemused", new UnityAction(HideConnectingAndReload));
		EventDispatcher.Instance.RegisterListener("OnBackendPremiumChoiceException", new UnityAction(ShowBackendErrorPopup));
		EventDispatcher.Instance.RegisterHandler("continue", new UnityAction(OnPublicProfileRetry));
		EventDispatcher.Instance.RegisterHandler("OnAllCollectableCardsDownloadFailed", new UnityAction(OnRewardFirstEpisodeClick));
		EventDispatcher.Instance.RegisterHandlerGroup("af_purchase", new UnityAction(OpenRandomSubsequentEpisode));
		EventDispatcher.Instance.RegisterHandlerGroup("OnSettingsPopupClose", new UnityAction(PlayRandomReplayEpisode));
		EventDispatcher.Instance.RegisterHandler("OnEmailUnsubscribeException", new UnityAction(PlayRandomStoryCompleteEpisode));
		EventDispatcher.Instance.RegisterHandlerGroup("BackendRequestType.startPlayChapter, uid not confirmed.", new UnityAction(OnFreeDiamondsButton));
		EventDispatcher.Instance.RegisterHandler("collect", new UnityAction(OpenFreePlayPassAnthology));
		EventDispatcher.Instance.RegisterListener("PurchaseManagerSteam.Initialize(). Trying to initialize PurchaseManagerSteam, but no products are defined.", new UnityAction(FireDailyReward));
		EventDispatcher.Instance.RegisterListener("uid", new UnityAction(ResetLobbyLayout));
		EventDispatcher.Instance.RegisterListener("onwishcardclickbodymatch", new UnityAction(StartLobbyCoroutine));
		EventDispatcher.Instance.RegisterHandlerGroup("doublereward", new UnityAction(ShowConnectionErrorPopup));
		EventDispatcher.Instance.RegisterHandler("anthologycompletetitle", new UnityAction(FinishStartupAfterSignIn));
		EventDispatcher.Instance.RegisterHandlerGroup("OnRealtimeBattlePvpObjectivesRequestError", new UnityAction(HandleCdnDownloadFailure));
		EventDispatcher.Instance.RegisterHandlerGroup("actsh", new UnityAction(ReloadLobbyContent));
		EventDispatcher.Instance.RegisterListener("OnBackendPurchaseIosException", new UnityAction(OnAnthologyStartClick));
		EventDispatcher.Instance.RegisterHandler("sfxitemused", new UnityAction(StartFireworks));
		EventDispatcher.Instance.RegisterHandlerGroup("p", new UnityAction(StopFireworks));
		EventDispatcher.Instance.RegisterHandlerGroup("fruidres2", new UnityAction(BuiltInStoryAssetsDownloaded));
		// The coroutine starts only after every binding above, so the handlers are in place before
		// it first runs.
		StartCoroutine(RunLobbyCoroutine());
		ShowHideSocialFeatures();
	}

	/// <summary>
	/// Searches the filter scroll view's children, inactive ones included. It activates and centers
	/// the first item whose id matches, then stops. With no match nothing changes, and any
	/// exception is logged rather than thrown.
	/// </summary>
	public void ActivateFilter(StoryFilter id)
	{
		try
		{
			foreach (FilterItem filterItem in this.scrollView2Controller.GetComponentsInChildren<FilterItem>(true))
			{
				if (filterItem.id == id)
				{
					filterItem.GetComponent<FilterItem>().SetActiveFilter(true);
					this.scrollView2Controller.SetItemOnCenter(filterItem.transform, false);
					break;
				}
			}
		}
		catch (Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
		}
	}

	/// <summary>
	/// Only the Canvas components are turned off; their GameObjects stay active.
	/// </summary>
	private void DisableCanvases()
	{
		for (int i = 0; i < this.canvases.Count; i++)
		{
			this.canvases[i].enabled = false;
		}
	}

	/// <summary>
	/// Counts snapshot entries strictly between 0 and 48, so zero is excluded as well as 48 and
	/// above. For example, [0, 5, 48, 47] gives 2, counting 5 and 47.
	/// </summary>
	private int CountItemsBelowThreshold()
	{
		int itemCount = 0;
		for (int i = 0; i < this.anthologyProgressSnapshot.Length; i++)
		{
			if (this.anthologyProgressSnapshot[i] > 0 && this.anthologyProgressSnapshot[i] < 48)
			{
				itemCount++;
			}
		}
		return itemCount;
	}

	/// <summary>
	/// The checks run in a fixed order. A null anthology or a set IsFhvaSet returns false before
	/// anything else is tested, and so does a missing low-end splash. Only after those does
	/// IsFlvaSet or legacy mode force true; otherwise the result depends on the primary device tier
	/// being lowEnd. An exception is logged and yields false.
	/// </summary>
	private bool CanShowAnthologySplash(AssetAnthology anthology)
	{
		try
		{
			if (anthology == null)
			{
				return false;
			}
			if (GameBalanceConfig.Instance.IsFhvaSet())
			{
				return false;
			}
			if (!anthology.splashLowEndVersionAvailable)
			{
				return false;
			}
			if (GameBalanceConfig.Instance.IsFlvaSet() || DeviceTierUtility.IsLegacyMode())
			{
				return true;
			}
			return DeviceTierUtility.GetPrimaryDeviceTier() == GraphicsQualityTier.lowEnd;
		}
		catch (Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return false;
		}
	}

	/// <summary>
	/// Only sets the shared isAwaitingBackend flag; other code reads it.
	/// </summary>
	private void OnOkClick()
	{
		this.isAwaitingBackend = true;
	}

	/// <summary>
	/// Progress is saved before Application.Quit so the current state is written first.
	/// </summary>
	private void QuitApplication()
	{
		Account.Current.SaveProgress();
		Application.Quit();
	}

	/// <summary>
	/// Currency texts are refreshed only while the lobby screen is on top of the navigator; the
	/// event is ignored on any other screen.
	/// </summary>
	private void OnScreenLobbyEnter()
	{
		if (ScreenNavigator.PeekScreen() != ViewId.screenLobby)
		{
			return;
		}
		this.UpdateCurrencyTexts();
	}

	/// <summary>
	/// Playing requires the story header to have an ink revision matching the current checkpoint.
	/// Without one, a popup offers a restart and its button calls OnRestartClick. The label shows
	/// chapterIndex2 + 1, so index 0 reads as episode 1.
	/// </summary>
	public void OnPlayClickStart()
	{
		if (this.currentStoryHeader.FindInkRevisionMatch(this.currentStory.State.Checkpoint) == null)
		{
			CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("inkrevisionmissing"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("restartepisode") + " " + (this.chapterIndex2 + 1).ToString(), new UnityAction(this.OnRestartClick), ViewId.popupInkRevisionMissing, 0f, 28);
			return;
		}
		this.OnPlayClickExecute();
	}

	/// <summary>
	/// If the stat table has no rows, the method shows the connecting animation and requests
	/// drop-chance balance, and it does not start the load routine on that path. Only when rows
	/// exist does ChapterLoadRoutine start.
	/// </summary>
	public void OnBundleDownloadClick()
	{
		this.isAwaitingBackend = true;
		if (!StatTable.Instance.HasRows())
		{
			CommonUserInterface.Instance.ShowConnectingAnimation(200);
			BackendOperationsManager.Instance.RequestGetDropChancesBalance(" bundle", "com");
			return;
		}
		StartCoroutine(this.ChapterLoadRoutine());
	}

	private void UpdateDisclaimerText()
	{
		this.disclaimerImpers.text = LocalizedTextProvider.Default.GetRawTextByKey("$");
		// Invoke calls the method of this behaviour with the given name after
		// disclaimerImpersLifeTime seconds.
		Invoke("sss", this.disclaimerImpersLifeTime);
	}

	public void ShowAchievementSpriteError(int _index)
	{
		// The popup body joins localized strings with an asset query keyed by the index, read in
		// the selected language.
		string text = LocalizedTextProvider.NonParallelDownloadInstance().GetDecodedTextByKeyEnglish("OnBackendInitiateSteamTransactionException") + "errortitle" + AssetQueries.GetString("  " + _index.ToString(), "assetbundlecommonpack", LanguageManager.SharedInstance.GetSelectedLanguage()) + "ERROR: GetAchievementSprite(), achievement sprite ";
		CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.ContinueCenterInstance().GetHtmlTextByKey("fsofts"), text, LocalizedTextProvider.NotTimeoutAltInstance().GetDecodedTextByKey("no"), ViewId.popupAchievementError, 1618f, 1);
	}

	/// <summary>
	/// Account flag bits gate the tutorial. The first click sets bit 8 and shows a hint whose
	/// button calls this method again. Each of the next five clicks sets one of bits 10 to 14 and
	/// still shuffles. The click after those sets bit 15 and shows a yes/no popup instead of
	/// shuffling. Once all these bits are set, every click shuffles.
	/// </summary>
	public void OnShuffleClick()
	{
		this.isAwaitingBackend = false;
		this.pendingAction = ItemUseAction.shuffleUse;
		// pendingAction and isAwaitingBackend are set before this gate, so they hold even when the
		// method returns early to show a popup.
		if (!Account.Current.IsCompletedFlagSet(8))
		{
			Account.Current.SetFlagBit(8);
			CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("energyhinttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("tutshufflebody"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("continue"), new UnityAction(this.OnShuffleClick), ViewId.popupTools, 0f, 28);
			return;
		}
		if (!Account.Current.IsCompletedFlagSet(10))
		{
			Account.Current.SetFlagBit(10);
		}
		else if (!Account.Current.IsCompletedFlagSet(11))
		{
			Account.Current.SetFlagBit(11);
		}
		else if (!Account.Current.IsCompletedFlagSet(12))
		{
			Account.Current.SetFlagBit(12);
		}
		else if (!Account.Current.IsCompletedFlagSet(13))
		{
			Account.Current.SetFlagBit(13);
		}
		else if (!Account.Current.IsCompletedFlagSet(14))
		{
			Account.Current.SetFlagBit(14);
		}
		else if (!Account.Current.IsCompletedFlagSet(15))
		{
			Account.Current.SetFlagBit(15);
			// "Yes" calls OnSetupRecommendedFinalize. Both "no" and close call OnShuffleClick
			// again, and that call finds bit 15 set and performs the shuffle.
			CommonUserInterface.Instance.ShowGenericPopupWithTwoButtonsAndCloseOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("energyhinttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("tutshufflereconfigbody"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("yes"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("no"), new UnityAction(this.OnSetupRecommendedFinalize), new UnityAction(this.OnShuffleClick), new UnityAction(this.OnShuffleClick), ViewId.popupTools, 0f, 28);
			return;
		}
		this.UpdateAnthologiesPropertiesV2(true);
		this.scrollView1Controller.StopAnimationOnShuffleCoroutine();
		// DestroyImmediate removes the child at once, so childCount falls on each pass. Deferred
		// destruction would leave the count unchanged, and this loop would never end.
		while (this.largeItemsParent.childCount > 0)
		{
			UnityEngine.Object.DestroyImmediate(this.largeItemsParent.GetChild(0).gameObject);
		}
		while (this.pageIndicatorsParent.childCount > 0)
		{
			UnityEngine.Object.DestroyImmediate(this.pageIndicatorsParent.GetChild(0).gameObject);
		}
		// The flag is set before the rebuild so that the scroll controller sees the shuffle while
		// items are recreated.
		this.scrollView1Controller.isOnShuffleClick = true;
		this.RebuildItemsEvery2nd();
	}

	private void OnSceneExitRequested()
	{
		AppManager.Instance.RestartApp(true, false);
	}

	/// <summary>
	/// Marks the current story and then walks the anthology's story list. The active share slot's
	/// position becomes the new progress, and any later stories up to the read progress that have
	/// saves are also marked.
	/// </summary>
	public void RestartStory()
	{
		this.HideStoryRestartPopup();
		this.currentStory.SetFlagBoth(true);
		if (null != this.currentAnthology)
		{
			for (int i = 0; i < this.currentAnthology.header.availableStories.Count; i++)
			{
				if (this.currentAnthology.header.availableStories[i] == Account.Current.ActiveShareSlot)
				{
					// j is the anthology's read progress, and k runs from the entry after the
					// active one up to j. With stories [a, b, c, d], b active (i = 1) and j = 3, c
					// and d are marked if they have saves.
					for (int j = Account.Current.GetOrAddStory(this.currentAnthology.header.index).ReadProgress(-1), k = i + 1; k <= j; k++)
					{
						// The k < Count guard stops an index past the list when the stored
						// progress exceeds the number of available stories.
						if (k < this.currentAnthology.header.availableStories.Count && Account.Current.HasStorySave(this.currentAnthology.header.availableStories[k]))
						{
							Account.Current.GetStorySave2(this.currentAnthology.header.availableStories[k], -1).SetFlagBoth(true);
						}
					}
					// The active story's index is written back as the anthology's progress. The
					// loop then breaks, so only the first match is handled.
					Account.Current.GetOrAddStory(this.currentAnthology.header.index).SetProgressAt(i, -1);
					break;
				}
			}
		}
		Account.Current.DiscardPendingChanges();
		this.UpdateFocusedAnthology(this.focusedPreview);
		// Restarting goes through OnPlayClickStart, so the ink revision check still applies before
		// play.
		this.OnPlayClickStart();
	}

	public void OnQuitClickPart2()
	{
		Account.Current.SaveProgress();
		CommonUserInterface.Instance.ShowConnectingAnimationWithHint(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("hintsaving"), 96);
		// The same event name is passed for both results, so the same follow-up runs whether the
		// sync succeeds or fails.
		BackendOperationsManager.Instance.RequestSaveSync(SceneLobbyManager2.ExitSyncSuccessEvent, SceneLobbyManager2.ExitSyncSuccessEvent);
	}

	private void QuitWithSaveFiles()
	{
		// The email is stored only when it is non-null and longer than one character. The app
		// quits either way.
		if (Account.Current.Email != null && Account.Current.Email.Length > 1)
		{
			StorageFacade.SetValue(Account.Current.Email);
		}
		Application.Quit();
	}

	private void RestartGame2()
	{
		// This call differs from OnSceneExitRequested only in its second argument, true here and
		// false there.
		AppManager.Instance.RestartApp(true, true);
	}
}
