/*
 * Runs the lobby's activation, per-frame updates and teardown. ActivateLobby sets adFailed to true
 * and lastDiamondCheckTime to 1, then starts LobbyStartupSequence. From then on, Update fades the
 * theme particles from that value and, while adFailed is true, shows, fades and moves two overlay
 * buttons according to the vertical scroll offset of scrollView0Content. FinishDelayedLoad clears
 * adFailed, resets the loading state and chooses between resuming the saved story and staying in
 * the lobby before it requests bundles from the backend. UnsubscribeFromMessages clears
 * lobbyIsActive, navigates back and unregisters the event callbacks, and Update writes the asset
 * loading percentage every frame unless doNotUpdatePercent is set.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using TMPro;

public partial class SceneLobbyManager2 : MonoBehaviour
{
	/// <summary>
	/// Each call below removes one pairing of an event name with a callback, using the same Handler
	/// or Listener kind for that pairing. Several names repeat with different callbacks ("p",
	/// "face", "anthology", "top", "XXX" and the empty string), so each line targets only its own
	/// callback.
	/// </summary>
	void UnsubscribeFromMessages()
	{
		// Lobby is Off now, we should not react on anything!
		lobbyIsActive = false;

		// Navigation back happens after lobbyIsActive is cleared and before any callback is
		// unregistered.
		ScreenNavigator.GoBack();

        EventDispatcher.Instance.UnregisterHandler("Front environment has been destroyed according to on demand data:", RefreshSocialEventCounter);

        EventDispatcher.Instance.UnregisterListener("rt", PlayLobbyParticles);

        EventDispatcher.Instance.UnregisterHandler("OnPopupProfileSaveCutsceneInputEndEdit", StopLobbyParticles);
        EventDispatcher.Instance.UnregisterListener("app42error", RefreshPageIndicatorsDeferred);
        EventDispatcher.Instance.UnregisterHandler("XXX", HandleSaveSyncResult);
        EventDispatcher.Instance.UnregisterListener("OnFriendsPopupSendSimpleClick", RefreshLobbyState);
        EventDispatcher.Instance.UnregisterListener("w", FreezeAndFadeOut2);
        EventDispatcher.Instance.UnregisterHandler("top", FreezeAndFadeOut);
        EventDispatcher.Instance.UnregisterListener("AddNewMyProfileTopMatchEntryMutex() skip adding ", OnOkClick);
        EventDispatcher.Instance.UnregisterHandler("Audio Asset bundle loading skipped due to in-game settings (sound is off):", ClearBusyFlag);
        EventDispatcher.Instance.UnregisterListener("OnStorySplashManagerAdsProviderAdSuccess", OnBackgroundJobsDone);
        EventDispatcher.Instance.UnregisterHandler("p", InitializeProfileData);

        EventDispatcher.Instance.UnregisterListener(" not found.", ShowCdnLoadError);

        EventDispatcher.Instance.UnregisterListener("OnStorySplashManagerAssetsDownloadFailed", OpenProfileItem);

        EventDispatcher.Instance.UnregisterHandler("OnRewardSubsequentEpisodeClick", ShowPublicProfileError);
        EventDispatcher.Instance.UnregisterHandler("face", StartBackgroundRoutine);
        EventDispatcher.Instance.UnregisterListener("OnBackendRequestFriendAcceptSuccess", HideConnectingIndicator);
        EventDispatcher.Instance.UnregisterHandler("friendsoutofdatetutor", HideLoadingAnimation);
        EventDispatcher.Instance.UnregisterHandler("", ShowNotGenuineError);

        EventDispatcher.Instance.UnregisterHandler("StoryNotificationsManager.PopNotifications(): safeIterationsCounter > 1000 reached, force break!", ActivateNewFilter);
        EventDispatcher.Instance.UnregisterListener("clothes", ShowRestartRequiredPopup);
        EventDispatcher.Instance.UnregisterListener("accountSuspended", ShowRestartPopup);
        EventDispatcher.Instance.UnregisterListener("OnDeviceIdChange", ShowRestartRequiredPopup2);
        EventDispatcher.Instance.UnregisterHandler("instd", ShowPostEffectsNotice);
        EventDispatcher.Instance.UnregisterHandler("strtd", ShowRestartOrUpgradePopup);
        // Event names can also come from constants and fields, as here and with
        // ChapterPlayEventName and LobbyStoryManagerAdsProviderAdFailed further down.
        EventDispatcher.Instance.UnregisterHandler(SceneAvatarManager.onAvatarScreenLeft, StartLobbyAnimations);
        EventDispatcher.Instance.UnregisterListener("frpid", FadeInAndStopParticles);
        EventDispatcher.Instance.UnregisterListener("overlay", StartDeferredSetup);
        EventDispatcher.Instance.UnregisterHandler("p", HandleAvatarCdnRetry);
        EventDispatcher.Instance.UnregisterHandler("signinlinkgps", RestartChapter);
        EventDispatcher.Instance.UnregisterListener("episode", RestartStory);
        EventDispatcher.Instance.UnregisterHandler("PurchaseManagerUnity.OnGoogleTransactionRestore() success.", RestartStory0);
        EventDispatcher.Instance.UnregisterHandler("cardsBalance", RestartStory1);
        EventDispatcher.Instance.UnregisterHandler("usynach", RestartStory2);

        EventDispatcher.Instance.UnregisterHandler("Starting parallel download:", RestartStory3);
        EventDispatcher.Instance.UnregisterHandler("spppd", RestartStory4);
        EventDispatcher.Instance.UnregisterHandler("drft", OnStartChapterResult);

        EventDispatcher.Instance.UnregisterHandler("/", ShowDownloadFailedPopup);
        EventDispatcher.Instance.UnregisterListener("suid", OnSplashScreenDownloadFailed);
        EventDispatcher.Instance.UnregisterListener("YYY", OnStorySplashCheck);
        EventDispatcher.Instance.UnregisterHandler(ChapterPlayEventName, RequestIncentAdReward);
        EventDispatcher.Instance.UnregisterListener(LobbyStoryManagerAdsProviderAdFailed, ShowAdsErrorPopup);

        EventDispatcher.Instance.UnregisterListener("+", ShowIncentAdReward);
        EventDispatcher.Instance.UnregisterListener("-", ShowBackendErrorPopup2);

        EventDispatcher.Instance.UnregisterHandler("player", RefreshCurrencyIfInLobby);
        EventDispatcher.Instance.UnregisterListener("OnRequestCheckForUpdatesException", ResetLobbyView);
        EventDispatcher.Instance.UnregisterHandler("id", HandlePurchasingViewLeave);
        EventDispatcher.Instance.UnregisterHandler("mypsuspendedbody", RefreshIfOnLobbyScreen);
        EventDispatcher.Instance.UnregisterListener("//*", OnScreenLobbyEnter);
        EventDispatcher.Instance.UnregisterHandler("PurchaseManagerSteam.ValidatePendingProducts(). Not initialized.", QuitApplication);
        EventDispatcher.Instance.UnregisterListener("ok", OnNeedToShowNoMoreEnergyPopup);
        EventDispatcher.Instance.UnregisterListener("pmterror004", OnNeedToShowNoMoreHardPopup);

        EventDispatcher.Instance.UnregisterListener("sia", HandleAccountStatus);
        EventDispatcher.Instance.UnregisterHandler("OnPopupCardOptionsUnlockWithSpException", RefreshLanguageTexts);
        EventDispatcher.Instance.UnregisterHandler("OnSettingsPopupCloseAndNeedToRestartGame", HandleTransitionFailure);
        EventDispatcher.Instance.UnregisterHandler("p", HandleLobbyLoaded);
        EventDispatcher.Instance.UnregisterListener("", PrepareLobbyDownloads);
        EventDispatcher.Instance.UnregisterListener("importanttitle", FadeInLobby);
        EventDispatcher.Instance.UnregisterHandler("layervideo", OnCdnDownloadRetry);
        EventDispatcher.Instance.UnregisterHandler("OnBackendRequestCollectGiftSuccess", ProcessStartupChecks);
        EventDispatcher.Instance.UnregisterListener("", ShowSyncErrorPopup);
        EventDispatcher.Instance.UnregisterListener("BackendOperationsManager.RequestUnlockCardsVolume, exception while initializing RSACryptoServiceProvider:", ResetLobbyFilters);

        EventDispatcher.Instance.UnregisterListener("anthology", OnSocialModeChanged);

        EventDispatcher.Instance.UnregisterListener("\nDEP:", OnEmailCollectDone);

        EventDispatcher.Instance.UnregisterListener(" ", ShowBackendErrorPopup3);

        EventDispatcher.Instance.UnregisterListener("continue", HideConnectingAndReload);

        EventDispatcher.Instance.UnregisterListener("<align=\"center\"><alpha=#88>", ShowBackendErrorPopup);
        EventDispatcher.Instance.UnregisterListener("top", OnPublicProfileRetry);
        EventDispatcher.Instance.UnregisterListener("loop", OnRewardFirstEpisodeClick);

        EventDispatcher.Instance.UnregisterHandler("Asset bundle assets destroyed:", OpenRandomSubsequentEpisode);

        EventDispatcher.Instance.UnregisterHandler("spinsamounthint", OpenRandomAnthology);
        EventDispatcher.Instance.UnregisterHandler("", PlayRandomStoryCompleteEpisode);
        EventDispatcher.Instance.UnregisterListener("XXX", OnFreeDiamondsAdClick);
        EventDispatcher.Instance.UnregisterHandler("</b>", OpenFreePlayPassAnthology);
        EventDispatcher.Instance.UnregisterListener("copyuidbtn", FireDailyReward);
        EventDispatcher.Instance.UnregisterListener("none", ResetLobbyLayout);
        EventDispatcher.Instance.UnregisterListener("</i>", StartChapterLoadCoroutine);
        EventDispatcher.Instance.UnregisterHandler("OnLanguageChange", ShowConnectionErrorPopup);
        EventDispatcher.Instance.UnregisterHandler("face", FinishStartupAfterSignIn);
        EventDispatcher.Instance.UnregisterListener("anthology", HandleCdnDownloadFailure);
        EventDispatcher.Instance.UnregisterHandler("psk", ReloadLobbyContent);
        EventDispatcher.Instance.UnregisterHandler("os", OnAnthologyStartClick);
        EventDispatcher.Instance.UnregisterHandler("yes", StartFireworks);
        EventDispatcher.Instance.UnregisterHandler("dvcid", StopFireworks);
        EventDispatcher.Instance.UnregisterListener("anthology", BuiltInStoryAssetsDownloaded);
    }

	/// <summary>
	/// Closes the focus item and, if a preview is focused, dispatches that preview's index. It then
	/// fades out, and RequestServerSync runs only as the fade-out callback, so the sync starts
	/// after the fade rather than at once.
	/// </summary>
	void CloseFocusAndSync()
	{
		focusItem.GetComponent<FocusItem>().CloseFocus();
		// With no focused preview, the thumbnail dispatch is skipped and only the fade and sync
		// run.
		if(focusedPreview != null)
		{
            EventDispatcher.Instance.DispatchIntValue("OnNeedToHideThumbnailTagObject", focusedPreview.index);
        }
        CommonUserInterface.Instance.GetFader().FadeOut(RequestServerSync);
	}

	/// <summary>
	/// Does three independent jobs each frame: the theme particle tint fade, the scroll-driven
	/// overlay layout while adFailed is true, and the loading percentage text.
	/// </summary>
	void Update()
	{
		// A negative value means the fade is idle; ActivateLobby starts it by setting the value to
		// 1.
		if(lastDiamondCheckTime >= 0f)
		{
			// An exception here is logged rather than thrown, so the layout and percentage code
			// below still runs in the same frame.
			try
			{
				// Dividing deltaTime by 3 makes a fade from 1 to 0 take about three seconds; at 60
				// frames per second each frame subtracts about 0.0056.
				lastDiamondCheckTime -= Time.deltaTime / 3f;

				for(int i = 0; i < themesParticles.Count; i++)
				{
					if(null != themesParticles[i])
					{
                        // The remaining time is used directly as the alpha of a mid-grey tint (0.5
                        // per channel), so the particles fade out as the value falls.
                        themesParticles[i].GetComponent<Renderer>().material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, lastDiamondCheckTime));
					}
				}

				// Setting the value to -1 once it reaches 0.001 or below stops the fade block from
				// running on later frames.
				if(lastDiamondCheckTime <= 0.001f)
				{
					lastDiamondCheckTime = -1f;
				}
			}
			catch (System.Exception exc)
			{
                AppUtilities.LogExceptionWithPrefix(exc);
			}
		}

		// This block runs only between ActivateLobby, which sets adFailed to true, and
		// FinishDelayedLoad, which clears it.
		if(adFailed)
		{
			EnableHardAdUI();
			UpdateEnergyTimer();
			UpdateHardAdTimer();
			UpdateRewardFireTime();

			// The hide test and the show test below are complements. The button is shown only
			// while the content offset is below 256 and isProfileAnimating is true, and it is
			// hidden otherwise.
			if((scrollView0Content.offsetMax.y >= 256f) || !isProfileAnimating)
			{
				if(shuffleButton.gameObject.activeSelf)
				{
					shuffleButton.gameObject.SetActive(false);
				}
			}
			if((scrollView0Content.offsetMax.y < 256f) && (!shuffleButton.gameObject.activeSelf) && (isProfileAnimating))
			{
				shuffleButton.gameObject.SetActive(true);
			}

			if(shuffleButton.gameObject.activeSelf)
			{
				// Alpha falls linearly with distance from zero. An offset of 128 gives 0.5, -64
				// gives 0.75, and 256 or beyond gives 0.
				profileCanvasGroup.alpha = Mathf.Clamp01(1f - Mathf.Abs(scrollView0Content.offsetMax.y) / 256f);

				// The button is made fully transparent whenever the page indicator is not
				// centered, whatever the scroll offset.
				if(!IsPageIndicatorCentered())
				{
					profileCanvasGroup.alpha = 0f;
				}

				// The 0.1 alpha threshold keeps the button from being clickable while it is nearly
				// invisible.
				if(profileCanvasGroup.alpha > 0.1f)
				{
					shuffleButtonButton.interactable = true;
				}
				else
				{
					shuffleButtonButton.interactable = false;
				}

				// The rect is reset to focusEndPosition before the offset is added, so the
				// per-frame additions never accumulate.
				LayoutHelper.SetAnchoredPositionTo(profileFadeRect, focusEndPosition);

                if(NarrowScreenScaler.ScreenIsTooNarrow(850f))
				{
					// The logging flag is switched off only around this calculation and is always
					// set back to true afterwards, whatever its earlier value was.
					NarrowScreenScaler.showLogs = false;
					float scale = Mathf.Abs(1f - NarrowScreenScaler.CalculateNewScaleUtil(850f, AspectRatioOverride.aspectRatio225));
					NarrowScreenScaler.showLogs = true;
					// The horizontal shift is 300 times the clamped distance of the new scale from
					// 1. For example, a scale of 0.8 gives 0.2, which is a shift of 60.
					scale = Mathf.Clamp01(scale);
					// Vertically the rect follows 60 percent of the scroll offset, so an offset of
					// 100 moves it by 60.
					LayoutHelper.AddToAnchoredPosition(profileFadeRect, 300f * scale, scrollView0Content.offsetMax.y * 0.6f);
				}
				else
				{
					LayoutHelper.AddToAnchoredPosition(profileFadeRect, 0f, scrollView0Content.offsetMax.y * 0.6f);
				}
			}

			// This is the same show and hide pattern as the shuffle button, using a 1024 threshold
			// and isFocusAnimating.
			if((scrollView0Content.offsetMax.y >= 1024f) || (!isFocusAnimating))
			{
				if(recommendedSetupButton.gameObject.activeSelf)
				{
					recommendedSetupButton.gameObject.SetActive(false);
				}
			}
			if((scrollView0Content.offsetMax.y < 1024f) && (!recommendedSetupButton.gameObject.activeSelf) && (isFocusAnimating))
			{
				recommendedSetupButton.gameObject.SetActive(true);
			}

			if(recommendedSetupButton.gameObject.activeSelf)
			{
				// Alpha is full between 0 and 512. Above 512 it fades over the next 512 units (768
				// gives 0.5, and 1024 gives 0). Below 0 it fades over 128 units (-64 gives 0.5).
				if(scrollView0Content.offsetMax.y >= 512f)
				{
					focusCanvasGroup.alpha = Mathf.Clamp01(1f - Mathf.Abs(scrollView0Content.offsetMax.y - 512f) / 512f);
				}
				else if(scrollView0Content.offsetMax.y < 0f)
				{
					focusCanvasGroup.alpha = Mathf.Clamp01(1f - Mathf.Abs(scrollView0Content.offsetMax.y) / 128f);
				}
				else
				{
					focusCanvasGroup.alpha = 1f;
				}

				// profileItemRect starts from focusStartPosition every frame and then receives the
				// same 0.6 scroll parallax as the other rect.
				LayoutHelper.SetAnchoredPositionTo(profileItemRect, focusStartPosition);

				LayoutHelper.AddToAnchoredPosition(profileItemRect, 0f, scrollView0Content.offsetMax.y * 0.6f);
			}
		}

		// This runs every frame, even when adFailed is false.
		float progress = AssetsManager.Instance.GetLoadingProgressSnapshot().LerpValueB();
		if (!doNotUpdatePercent)
		{
			// The "0" format rounds to a whole percentage, so a progress of 0.456 is shown as
			// "46%".
			CommonUserInterface.Instance.UpdateConnectionAnimationProgress(
				((progress*100f).ToString("0")) + "%");
		}

	}

	/// <summary>
	/// Reactivates and replays every non-null lobby particle system, re-enables the canvases, calls
	/// SetCurrencyTexts with -1 for both values, and dispatches the focus-item close-button event
	/// with 0.
	/// </summary>
	void HandlePurchasingViewLeave()
	{
        for (int i = 0; i < lobbyParticles.Count; i++)
        {
            if (null != lobbyParticles[i])
            {
                lobbyParticles[i].gameObject.SetActive(true);
                lobbyParticles[i].Play();
            }
        }

        EnableCanvases();
		SetCurrencyTexts(-1, -1);

		EventDispatcher.Instance.Dispatch("OnNeedToActivateFocusItemCloseButton", 0f);
	}

    /// <summary>
    /// Checks whether the story header has an ink revision matching the current story state's
    /// checkpoint. If none matches, it shows a popup whose confirm action is OnRestartClick;
    /// otherwise it plays right away.
    /// </summary>
    public void CheckRevisionAndPlay()
    {
        if (null == currentStoryHeader.FindInkRevisionMatch(currentStory.State.Checkpoint))
        {
            // The chapter number in the message is shown one-based, so a chapterIndex2 of 0
            // appears as 1.
            CommonUserInterface.Instance.ShowGenericPopupOneOverride(
				LocalizedTextProvider.VolInstance().GetDecodedTextByKeyDefault("1"),
				LocalizedTextProvider.AppOpenAttributionInstance().GetEncodedTextByKeyInPreset("XXX"),
                LocalizedTextProvider.WarningImportInstance().GetPlainTextByKeyInPreset(onUpdateSocialEventsCounter) + AvatarAssetsDownloadFailedEvent + (chapterIndex2 + 1).ToString(),
                OnRestartClick,
                ViewId.popupleaderboardstranded,
                430f,
                87
                );
        }
        else
        {
            OnPlayClickExecute();
        }
    }

	/// <summary>
	/// Called every frame from Update. The inner block runs only while notificationFreeDiamonds is
	/// inactive, IsIapDisabled is true and a rewarded or non-rewarded ad is ready. Because the
	/// block activates that notification, it does not run again until something deactivates it.
	/// </summary>
	void EnableHardAdUI()
	{
        if(!notificationFreeDiamonds.activeSelf && DeviceTierUtility.IsIapDisabled())
        {
            if (AdsManager.Instance.IsReadyRewarded() 
                || AdsManager.Instance.IsReadyNonRewarded()
            )
            {
                notificationFreeDiamonds.SetActive(true);
                notificationFreeDiamondsHidden.SetActive(false);

                // The label shows a plus sign followed by the config value at index 0.
                notificationFreeDiamondsText.text = "+" + GameBalanceConfig.Instance.GetIahcValue(0).ToString();
                notificationFreeDiamondsText.SetText("+" + GameBalanceConfig.Instance.GetIahcValue(0).ToString(), true);

                // At level 0 the button is enabled. At any other level the hint countdown is reset
                // with the level and the button is disabled.
                if (Account.Current.Level == 0)
                {
                    incentAdHardButton.interactable = true;
                }
                else
                {
                    SecondaryHint.ResetCountdown(
                        Account.Current.Level
                    );

                    incentAdHardButton.interactable = false;
                }
            }
        }
        // This runs outside the ad check, so at level 0 the button is re-enabled every frame even
        // when no ad is ready.
        if (Account.Current.Level == 0)
        {
            incentAdHardButton.interactable = true;
        }
    }

	/// <summary>
	/// Resets the lobby's loading state before deciding what to load. adFailed is cleared here,
	/// which stops Update's scroll-driven block.
	/// </summary>
	void FinishDelayedLoad()
	{
        lobbyIsActive = false;

        AssetsManager.Instance.SetMaxNumberOfParallelDownloads(GameBalanceConfig.Instance.GetMnpdValue());

        adFailed = false;

        lobbyIsLoading = true;
		DestroyItemLists();
		hasPendingChapterStart = false;

		// A LastSaveCounter above 2 clears ActiveSlot, which makes the resume check below choose
		// stayInLobby.
		if (Account.Current.LastSaveCounter > 2)
		{
            Account.Current.ActiveSlot = -1;
		}

		// With a null or empty email, only the sign-in flow starts, and no bundles are requested
		// or loading hint shown here.
		if (
            (null == Account.Current.Email)
            || 
            (0 == Account.Current.Email.Length)
        )
		{
			StartGoogleOrDeviceSignIn();
			return;
		}

		// Resuming needs a non-negative active slot, a non-negative anthology slot and an existing
		// state for that anthology; missing any one of these means staying in the lobby.
		if(
            Account.Current.ActiveSlot >= 0 
            && Account.Current.ActiveAnthologySlot >= 0
            && Account.Current.FindAnthologyState(Account.Current.ActiveAnthologySlot) != null
        )
		{
			entryMode = StoryEntryAction.loadIntoStory;
        }
        else
		{
			entryMode = StoryEntryAction.stayInLobby;
        }

        CommonUserInterface.Instance.ShowConnectingAnimationWithHint(
			LocalizedTextProvider.Default.GetDecodedTextByKeySelected("hintloading"), 0
			);

		// The resume path marks a pending chapter start, applies the default slot's story
		// progress, and clears cached backend requests. It then asks the backend to load the
		// default bundles and start that chapter at the state's next index.
		if (StoryEntryAction.loadIntoStory == entryMode)
		{
			hasPendingChapterStart = true;

            Account.Current.ApplyStoryProgress
            (
                Account.Current.GetActiveStory2(
                    Account.Current.GetOrAddStory(
                        Account.Current.ActiveAnthologySlot
                    ).DefaultSlot
                ), 0
            );

			BackendOperationsManager.Instance.CleanCachedRequestsData();
			BackendOperationsManager.Instance.RequestLoadDefaultBundlesAndStartPlayChapter(
                Account.EncodeStoryKey(
                    Account.Current.ActiveSlot,
                    Account.Current.GetOrAddStory(Account.Current.ActiveAnthologySlot).DefaultSlot),

                Account.Current.GetActiveStory2(
                    Account.Current.GetOrAddStory(
                        Account.Current.ActiveAnthologySlot
                    ).DefaultSlot
                ).State.ComputeNextIndexE(),
                Account.Current.ActiveAnthologySlot,
				onBackendGetDefaultBundlesSuccess,
				onBackendGetDefaultBundlesException);
		}
		else
		{
			// The lobby path loads only the default bundles. Both paths report to the same success
			// and exception callbacks.
			BackendOperationsManager.Instance.RequestLoadDefaultBundles(
				onBackendGetDefaultBundlesSuccess,
				onBackendGetDefaultBundlesException,
				false);
		}
	}

    public void HideStoryRestartPopup()
    {
        CommonUserInterface.Instance.GetStoryRestartPopup().Hide();
    }

    void BuiltInStoryAssetsDownloaded()
    {
        StartCoroutine(RunLobbyRoutine2());
    }

    /// <summary>
    /// Adds up availableChaptersCount over the stories listed for every anthology asset whose
    /// header index matches. Only the first maxStories entries are counted, and null story headers
    /// are skipped. For example, with maxStories 3 and two stories of 5 and 4 chapters, the result
    /// is 9. An unknown index gives 0.
    /// </summary>
    public int GetAnthologyAvailableChaptersCount(int index)
    {
        try
        {
            int r = 0;

            for (int i = 0; i < AssetsManager.Instance.anthologyAssets.Count; i++)
            {
                if (AssetsManager.Instance.anthologyAssets[i].header.index == index)
                {
                    for (int ic = 0; ic < AssetsManager.Instance.anthologyAssets[i].header.maxStories; ic++)
                    {
                        if (ic < AssetsManager.Instance.anthologyAssets[i].header.availableStories.Count)
                        {
                            AssetStoryHeader storyHeader = AssetQueries.GetStoryHeader(
                                AssetsManager.Instance.anthologyAssets[i].header.availableStories[ic]);

                            if (null != storyHeader)
                            {
                                r += storyHeader.availableChaptersCount;
                            }
                        }
                    }
                }
            }

            return r;
        }
        catch (System.Exception exc)
        {
            AppUtilities.LogExceptionWithPrefix(exc);
            return 0;
        }
    }

	/// <summary>
	/// The popup appears only while adFailed is true, meaning after ActivateLobby and before
	/// FinishDelayedLoad; at other times the event is ignored.
	/// </summary>
	private void ShowAdsErrorPopup()
	{
        if(!adFailed)
        {
            return;
        }
		CommonUserInterface.Instance.ShowGenericPopup(
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"),
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("adserrorbody"),
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"),
            ViewId.popupIncentAd0Failed,
            0f,
            28);
	}

	/// <summary>
	/// Prepares the lobby for display and, as its last step, starts LobbyStartupSequence. Setting
	/// adFailed to true here enables the scroll layout and free-diamond checks in Update.
	/// </summary>
	public void ActivateLobby()
	{
		OnSocialModeChanged();

		FirebaseAnalyticsManager.Instance.LogEvent(
			false,
			FeatureEvent.lobbyShown.ToString(),
			AssetsManager.cdnDepotForAnalytics,
			"volcompletedesc",
			true,
			false );

		AssetBundles.SceneLoadOperation.ActiveCount = 1;
		quitButtonHidden.SetActive(false);
		quitButtonAvailable.SetActive(true);

		ApplicationFocusManager.Activate();

		ResetSelectionIndices();

        adFailed = true;
		lobbyIsActive = false;

		// Fades the disclaimer to fully transparent over one second.
		disclaimerImpers.DOFade(0f, 1f);

		// Both translation animations receive the same logo width with opposite signs; they are
		// set before the animations are enabled below.
		float logoWidth = logoBackgroundNew.rect.width;
		logoBackgroundMask.GetComponent<AnimationTranslation>().translationAmountX = -logoWidth;
		logoBackgroundNew.GetComponent<AnimationTranslation>().translationAmountX = logoWidth;

		// The hearts particles play only when the splash script counter is zero.
		if (0 ==  StorySplashManager.scriptHitCounter)
		{ 
			heartsParticles.Play();
		}

		// The theme particles are stopped, and setting the timer to 1 afterwards starts Update's
		// three-second tint fade on them.
		for (int i = 0; i < themesParticles.Count; i++)
		{
			if(null != themesParticles[i])
			{
				themesParticles[i].Stop();
			}
		}

		lastDiamondCheckTime = 1f;

		// Replays the lobby particles the same way HandlePurchasingViewLeave does.
		for (int i = 0; i < lobbyParticles.Count; i++)
        {
            if (null != lobbyParticles[i])
            {
                lobbyParticles[i].gameObject.SetActive(true);
                lobbyParticles[i].Play();
            }
        }
        logoBackgroundMask.GetComponent<AnimationTranslation>().enabled = true;
        logoBackgroundMask.GetComponent<AnimationCanvasGroupAlpha>().enabled = true;

        logoBackgroundNew.GetComponent<AnimationTranslation>().enabled = true;

        StartCoroutine(LobbyStartupSequence());
    }

	/// <summary>
	/// Ends on its first step without yielding, so a coroutine started from it finishes at once.
	/// </summary>
	IEnumerator EmptyRoutine()
	{
		yield break;
	}
}
