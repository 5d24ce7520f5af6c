/*
 * Lobby helpers that pick which popup to show, count anthology chapters, find a display filter,
 * restart a story, retry CDN downloads and keep reward timers in step. Most of them read or change
 * the shared Account.Current, such as flag bits, progress and the pending reward values, and read
 * AssetsManager's anthology list and lobby data asset. PreInitializeThumbnailsPart1 shows at most
 * one startup popup and runs ShowPendingPopups only when none was shown. Popups get method groups
 * as their button callbacks, so the flow goes on in those methods once the player answers. Several
 * private coroutine methods just hand back another routine's enumerator for StartCoroutine to run.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;

public partial class SceneLobbyManager2 : MonoBehaviour
{
	/// <summary>
	/// Sums the chapter counts of the stories in every anthology whose header index matches. A
	/// missing story header or an empty story slot subtracts a fixed amount, so the result can be
	/// negative.
	/// </summary>
	public int GetAnthologyChapterCount(int anthologyIndex)
	{
		int r = 0;

		try
		{

		// Every anthology is scanned and the loop does not stop at the first match, so two assets
		// with the same header index both add to the total.
		for (int i = 0; i < AssetsManager.GetInstanceOrFail().anthologyAssets.Count; i++)
		{
			if (AssetsManager.GetInstance().anthologyAssets[i].header.index == anthologyIndex)
			{
				// The loop runs maxStories times, not availableStories.Count times. Each slot past
				// the end of availableStories adds -36, and each listed story with no header adds
				// -95. For example, maxStories 3 with two stories of 5 and 4 chapters gives 5 + 4
				// - 36 = -27.
				for (int j = 0; j < AssetsManager.GetInstanceOrFail().anthologyAssets[i].header.maxStories; j++)
				{
					if (j < AssetsManager.GetInstance().anthologyAssets[i].header.availableStories.Count)
					{
						AssetStoryHeader h = AssetQueries.GetStoryHeader(AssetsManager.GetInstanceOrFail().anthologyAssets[i].header.availableStories[j]);
						if (null != h)
						{
							r += h.totalChaptersCount;
						}
						else
						{
							r += -95;
						}
					}
					else
					{
						r += -36;
					}
				}
			}
		}

		}
		catch (Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			// Any exception discards the partial sum and returns 0, the same value as an index
			// that matches no anthology.
			return 0;
		}

		return r;
	}

    /// <summary>
    /// Returns the ConnectLobbyState enumerator unchanged, so StartCoroutine on this runs that
    /// routine.
    /// </summary>
    IEnumerator ConnectAndOpenStory()
    {
        return ConnectLobbyState();
    }

    void RestartGame3()
    {
        AppManager.Instance.RestartApp(true, false);
    }

    void ShowRewardFade()
    {
        try
        {
            // The fade object is deactivated before the coroutine starts, and the coroutine gets
            // it along with rewardItem and timeFocusItemAnimation. An exception here is logged,
            // and the coroutine is then not started.
            rewardFade.SetActive(false);
            StartCoroutine(FadeFocusItemTransition(rewardFade, rewardItem, timeFocusItemAnimation, true));
        }
        catch (Exception ex)
        {
            AppUtilities.LogExceptionPrefixNo(ex);
        }
    }

    public void HideStoryRestartPopup2()
    {
        CommonUserInterface.Instance.GetStoryRestartPopup().Hide();
    }

    void CloseFocusAndFade()
    {
        // The focus item closes first, and ReopenFocusItem runs only after the fader finishes
        // fading out.
        focusItem.GetComponent<FocusItem>().CloseFocus();
        CommonUserInterface.Instance.GetFader().FadeOut(ReopenFocusItem);
    }

    void ShowSocialJoinPopup()
    {
        // The request is written and saved before the popup appears, so it is recorded whichever
        // button the player picks.
        PlayerPrefs.SetInt("socialJoinRequest", 1);
        PlayerPrefs.Save();

        // With Russian selected, the yes button runs FlushLogs under its own view id, and the
        // method returns. Any other language gets CloseAppPopup as the yes callback. The no button
        // runs OnIdleTick in both cases.
        if (LanguageManager.SharedInstance.GetSelectedLanguage() == Language.ru)
        {
            CommonUserInterface.Instance.ShowGenericPopupWithTwoButtons(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialjointitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialjoinbody"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialjoinyes"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialjoinno"), FlushLogs, OnIdleTick, ViewId.popupSocialJoinRequestVkontakte, 0f, 28);
            return;
        }

        CommonUserInterface.Instance.ShowGenericPopupWithTwoButtons(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialjointitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialjoinbody"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialjoinyes"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialjoinno"), CloseAppPopup, OnIdleTick, ViewId.popupSocialJoinRequestFacebook, 0f, 28);
    }

    void ShowCdnLoadError()
    {
        CommonUserInterface.Instance.HideConnectingAnimation();
        // The failure is logged before the popup. Its only button runs StartBackgroundRoutine,
        // which is how this error leads back into loading.
        FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.cdnActiv.ToString(), DiagnosticEvent.dldFail.ToString(), AnalyticsEvent.cdnLbyToPrf.ToString(), false, false);
        CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("cdnerror"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("retry"), StartBackgroundRoutine, ViewId.popupCdnDownloadFailed, 0f, 28);
        // Clears the flag that OnWheelOfFortuneClick sets, so a failed CDN load no longer counts
        // as waiting for the backend.
        isAwaitingBackend = false;
    }

    void OnLocalSettingsFull()
    {
        // The full build variant is stored before the restart popup, so the choice is already in
        // place when the app restarts.
        Account.Current.SetCurrentUser(BuildVariant.full);
        FirebaseAnalyticsManager.Instance.LogEvent(true, FeatureEvent.gmSelect.ToString(), DiagnosticEvent.gmFull.ToString(), AnalyticsEvent.gmLocSett.ToString(), false, false);
        ShowRestartRequiredPopup2();
    }

    void OnFreeDiamondsButton()
    {
        OnFreeDiamondsClick();
    }

    void ShowRestartOrUpgradePopup()
    {
        // Three outcomes: when either condition holds, the telemetry check picks one of two popups
        // and returns. Otherwise a lite-or-full choice is shown and flag 53 is set.
        if (GameBalanceConfig.GetInstance().IsEgssSet() || Account.Current.IsCompletedFlagSet(-12))
        {
            if (DeviceTierUtility.IsTelemetryEnabled())
            {
                // Both buttons of this popup run RestartGame3, so every answer restarts the app.
                CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.WarningImportAltInstance().GetDecodedTextByKeyInPreset("AssetBundleEmptyOperation: ") + "cbp" + LocalizedTextProvider.ContinueCenterInstance().GetEncodedTextByKey("lck").ToLower() + "snap", LocalizedTextProvider.ContinueCenterInstance().GetOutlinedTextByKeyInLanguage("(Done) GeoLocationManager.GetCountryCode():"), LocalizedTextProvider.Default.GetDecodedTextByKeyDefault(""), RestartGame3, RestartGame3, ViewId.openFBGroup, 1067f);
                return;
            }

            // Here the first button runs OnSceneExitRequested and the second runs RestartGame.
            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.WarningImportInstance().GetDecodedTextByKeyDefault("p") + onBackendGetDefaultBundlesSuccess + LocalizedTextProvider.AppOpenAttributionInstance().GetDecodedTextByKey("$").ToLower() + "fsofts", LocalizedTextProvider.Default.GetLocalizedTextByKey("areyousure"), LocalizedTextProvider.FriendsMessageInstance().GetDecodedTextByKey(""), OnSceneExitRequested, RestartGame, ViewId.reloadCancel, 1957f);
            return;
        }

        // The second button and the close action both run OnLocalSettingsFull, so only the first
        // button, SelectLiteMode, avoids choosing the full variant.
        CommonUserInterface.Instance.ShowGenericPopupWithTwoButtonsAndCloseOverride(LocalizedTextProvider.OkCongratsStore().GetEncodedTextByKey("importanttitle"), LocalizedTextProvider.FavClickInstance().GetPlainTextByKeyInPreset("OnBackendUpgradeToGiftCardException"), LocalizedTextProvider.TextsClientInstance().GetRawTextByKey("-"), LocalizedTextProvider.Default.GetRawTextByKeyForLanguage("blur"), SelectLiteMode, OnLocalSettingsFull, OnLocalSettingsFull, ViewId.startGiftCardCollect, 1244f, -95);

        // Reached only on the lite-or-full path, because both earlier branches return first.
        Account.Current.SetFlagBit(53);
    }

    void OnAnthologyStartClick()
    {
        DisableCanvases();
    }

    void UpdateDailyRewardTimer()
    {
        if (null != dailyRewardTimer)
        {
            dailyRewardTimer.ResetCountdown(dailyRewardFireTime);
        }
    }

    /// <summary>
    /// Returns the first of the primary, secondary and tertiary filters that is not in that
    /// filter's exclusion list, for the anthology whose index matches and which has a descriptor.
    /// If none qualifies, or no anthology matches, defaultFilter is returned.
    /// </summary>
    StoryFilter GetAnthologyFilter(int anthologyIndex)
    {
        StoryFilter w = StoryFilter.defaultFilter;

        for (int r = 0; r < AssetsManager.GetInstance().anthologyAssets.Count; r++)
        {
            AssetAnthology item = AssetsManager.GetInstance().anthologyAssets[r];

            // The descriptor is looked up for every anthology, before the index comparison, not
            // only for the matching one.
            AnthologyDescriptor progressData = JsonRecordLoader.FindEntryByIdF(item.header.index);

            if (item.header.index == anthologyIndex && null != progressData)
            {
                // Each of the three filters has its own exclusion list, so the same value can be
                // skipped as primary yet returned as secondary or tertiary. If all three are
                // excluded, the loop goes on and a later asset with the same index can still
                // return a filter.
                if (progressData.PrimaryFilter != StoryFilter.none && progressData.PrimaryFilter != StoryFilter.filterAll && progressData.PrimaryFilter != StoryFilter.newFilterSizzling && progressData.PrimaryFilter != StoryFilter.newFilterValhalla && progressData.PrimaryFilter != StoryFilter.newFilterMixed_Valhalla && progressData.PrimaryFilter != StoryFilter.newFilterMixedValhallaFemale && progressData.PrimaryFilter != StoryFilter.newFilterMixedValhallaMale && progressData.PrimaryFilter != StoryFilter.newFilterMixedValhallaLgbtq)
                {
                    return progressData.PrimaryFilter;
                }
                else if (progressData.SecondaryFilter != StoryFilter.none && progressData.SecondaryFilter != StoryFilter.newFilterSupernatural && progressData.SecondaryFilter != StoryFilter.newFilterSizzling && progressData.SecondaryFilter != StoryFilter.emojipackLgbtq4 && progressData.SecondaryFilter != StoryFilter.emojipackGlow2 && progressData.SecondaryFilter != StoryFilter.emojipackFoolify3 && progressData.SecondaryFilter != StoryFilter.emojipackFoolify2 && progressData.SecondaryFilter != StoryFilter.couponWolfPack1)
                {
                    return progressData.SecondaryFilter;
                }
                else if (progressData.TertiaryFilter != StoryFilter.none && progressData.TertiaryFilter != StoryFilter.filterAll && progressData.TertiaryFilter != StoryFilter.newFilterLgbtq && progressData.TertiaryFilter != StoryFilter.emojipackGeneric2 && progressData.TertiaryFilter != StoryFilter.limitedTimeOffer7LgbtqEmojiReload && progressData.TertiaryFilter != StoryFilter.limitedTimeOffer3LgbtqEmojiReload && progressData.TertiaryFilter != StoryFilter.emojipackLgbtq4 && progressData.TertiaryFilter != StoryFilter.couponEroticT1)
                {
                    return progressData.TertiaryFilter;
                }
            }
        }

        return w;
    }

    void EnableCameras()
    {
        for (int i = 0; i < cameras.Count; i++)
        {
            cameras[i].enabled = true;
        }
    }

    void ShowPendingPopups()
    {
        // Persistent bundles are unloaded each time this runs, even when no popup follows.
        AssetsManager.Instance.UnloadPersistentAssetBundles();
        
        // At most one popup per call. The new-season popup takes precedence, and the
        // anthology-complete flags stay set for a later call when both are pending.
        if (showNewSeasonUnlocked)
        {
            showNewSeasonUnlocked = false;
            CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("newseasontitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("newseasonawaits"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), OnNewSeasonMessageClose, ViewId.popupSeasonComplete, 1f, 28);
        }
        else if (showAnthologyComplete)
        {
            // The special-episode flag only picks the message text. Both anthology flags are
            // cleared after showing, so the popup appears once.
            if (showAnthologyCompleteSpecialEpisode)
            {
                CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("anthologycompletetitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("anthologycompletespecialepisode"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupSeasonComplete, 1f, 28);
            }
            else
            {
                CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("anthologycompletetitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("anthologycomplete"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupSeasonComplete, 1f, 28);
            }

            showAnthologyComplete = false;
            showAnthologyCompleteSpecialEpisode = false;
        }
    }

    void StartStorySplash()
    {
        // The exit transition starts only when story splash manager 0 exists. Otherwise only a
        // notice is logged and the lobby stays where it is.
        if (null != AssetsManager.Instance.GetStorySplashManager(0))        
        {
            StartCoroutine(ExitToTransitionRoutine());
        }
        else
        {
            AppUtilities.DiscardNoticeJ("There are no story splash managers!");
        }
    }

    IEnumerator StorySplashCoroutine()
    {
        return QueueDownloadsRoutine();
    }
    
    void UpdateRewardFireTime()
    {
        if (null != dailyRewardTimer)
        {
            // The remaining time is cast to int, which truncates toward zero, so 12.9 becomes 12.
            RewardOption.dailyRewardFireTime = (int)dailyRewardTimer.GetRemaining();
        }
        else
        {
            // Without a timer the fire time falls back to 86400.
            RewardOption.dailyRewardFireTime = 86400;
        }
    }

    public void StartLobbyConnect()
    {
        // When the prequel check returns true, the method stops before the connecting animation,
        // so nothing needs hiding.
        if (true == NeedToCompletePrequelAnthology())
        {
            return;
        }

        CommonUserInterface.Instance.ShowConnectingAnimation(230);
        StartCoroutine(ConnectAndOpenStory());
    }

    /// <summary>
    /// Chooses at most one startup popup, in fixed priority order: return reward, update welcome,
    /// daily reward, first tutorial, extra Russian lobby tutorial, owner change. Then it syncs the
    /// stored welcome id, resets timers and updates the currency texts to match the branch taken.
    /// </summary>
    public void PreInitializeThumbnailsPart1()
    {
        bool showWelcomeUpdate = false;
        bool showDailyReward = false;
        bool showReturnReward = false;
        bool showTutorialInitialize = false;
        bool showTutorialLobbyExtra = false;
        bool showOwnerChangeSuccess = false;

        // These are the same positive values that make HandleLobbyLoaded stay in the lobby. They
        // are set to -1 further down, so the reward shows once.
        if (Account.Current.LastBattleId > 0 || Account.Current.LastHeaderId > 0)
        {
            showReturnReward = true;
            returnRewardManager.Show(Account.Current.LastBattleId, Account.Current.LastHeaderId);
        }
        else if (Account.Current.GetDaysSinceStart() >= 3 && null != AssetsManager.Instance.lobbyDataAsset && false == Account.Current.AvatarUrl.Equals(AssetsManager.Instance.lobbyDataAsset.updateWelcomeId) && AssetsManager.Instance.lobbyDataAsset.updateWelcomeSupportedLangs.Contains(LanguageManager.SharedInstance.GetSelectedLanguage().ToString()))
        {
            showWelcomeUpdate = true;
            CommonUserInterface.Instance.ShowPopupUpdateWelcome();
        }
        else if (Account.Current.ErrorCode > 0 || Account.Current.Hearts > 0)
        {
            // ErrorCode and Hearts are passed to the daily reward manager along with DiscountRate.
            // All three are set to -1 further down.
            showDailyReward = true;
            dailyRewardManager.Show(Account.Current.DiscountRate, Account.Current.ErrorCode, Account.Current.Hearts);
        }
        else if (false == Account.Current.IsCompletedFlagSet(5))
        {
            showTutorialInitialize = true;
            Account.Current.SetFlagBit(5);                 // We set it at this time so this tutorial is not launched again at start of the game.

            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("tutorgametitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("tutorgamebody"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), RefreshIfOnLobbyScreen, RefreshIfOnLobbyScreen, ViewId.popupTutorialLobby0, 0f);
        }
        else if (false == Account.Current.IsCompletedFlagSet(6) && LanguageManager.SharedInstance.GetSelectedLanguage() == Language.ru && Account.Current.GetDaysSinceStart() >= 3)
        {
            showTutorialLobbyExtra = true;
            Account.Current.SetFlagBit(6);                 // We set it at this time so this tutorial is not launched again at start of the game.
            
            if (LanguageManager.SharedInstance.GetSelectedLanguage() == Language.ru)
            {
                CommonUserInterface.Instance.ShowPopupOnlineResources(AssetsManager.Instance.lobbyDataAsset.onlineResourcesLink, -1);
            }
            else
            {
                CommonUserInterface.Instance.ShowPopupOnlineResources(AssetsManager.Instance.lobbyDataAsset.onlineResourcesLinkEn, -1);
            }
        }
        else if(Account.Current.TakeDirtyFlag())
        {
            // The owner-change popup shows only when TakeDirtyFlag returns true and no earlier
            // branch was taken.
            showOwnerChangeSuccess = true;

            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ownerchangesuccess"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), RefreshIfOnLobbyScreen, RefreshIfOnLobbyScreen, ViewId.popupOwnerChangeSuccess, 0f);
        }

        if (null != AssetsManager.Instance.lobbyDataAsset)
        {
            // A new welcome id reinitializes the account lists. The id is then stored, so the
            // welcome branch above stops matching until the lobby data carries a different id.
            if (false == Account.Current.AvatarUrl.Equals(AssetsManager.Instance.lobbyDataAsset.updateWelcomeId))
            {
                Account.Current.InitializeLists();
            }

            Account.Current.AvatarUrl = AssetsManager.Instance.lobbyDataAsset.updateWelcomeId;
        }
        
        Account.Current.TakeDirtyFlag();
        
        // Both timers are reset from their stored fire times whichever popup was shown.
        PrimaryHint.ResetCountdown(energyFireTime);
        dailyRewardTimer.ResetCountdown(dailyRewardFireTime);

        // Pending popups are shown only when no startup popup was, so two popups never open in one
        // call.
        if (false == showReturnReward && false == showWelcomeUpdate && false == showDailyReward && false == showTutorialInitialize && false == showTutorialLobbyExtra && false == showOwnerChangeSuccess)
        {
            ShowPendingPopups();
            
            UpdateCurrencyTexts();
        }
        else if(showReturnReward)
        {
            // The shown totals subtract the pending reward from the current values, so the reward
            // is counted once the popup finishes. For example, a spent value of 120 with
            // LastBattleId 20 shows 100.
            SetCurrencyTexts(Account.Current.FirstTypeSpent.GetValue() - Account.Current.LastBattleId, Account.Current.FirstTypeGained.GetValue() - Account.Current.LastHeaderId);

            Account.Current.LastBattleId = -1;
            Account.Current.LastHeaderId = -1;
        }
        else if (showDailyReward)
        {
            // Same subtraction with ErrorCode and Hearts. All three daily values are then reset to
            // -1, so HandleLobbyLoaded no longer forces the lobby for them.
            SetCurrencyTexts(Account.Current.FirstTypeSpent.GetValue() - Account.Current.ErrorCode, Account.Current.FirstTypeGained.GetValue() - Account.Current.Hearts);
            
            Account.Current.ErrorCode = -1;
            Account.Current.Hearts = -1;
            Account.Current.DiscountRate = -1;
        }
        else if(showWelcomeUpdate || showTutorialInitialize || showTutorialLobbyExtra || showOwnerChangeSuccess)
        {
            UpdateCurrencyTexts();
        }
    }

    public void OnCurrencyClick()
    {
        // Null entries are skipped. Particles stop before the fade, and the currency view opens in
        // OnCurrencyClickPart2 once the fade-in ends.
        for (int i = 0; i < lobbyParticles.Count; i++)
        {
            if (null != lobbyParticles[i])
            {
                lobbyParticles[i].Stop();
            }
        }

        CommonUserInterface.Instance.GetFader().FadeIn(OnCurrencyClickPart2);
    }

    void CloseAppPopup()
    {
        AppUtilities.OpenFacebookFromSingleton();
    }

    public void ShowNextUpdateInterval()
    {
        string aux = LocalizedTextProvider.ContinueCenterInstance().GetEncodedTextByKeyEnglish("LastDialogReadInputStep() - could not find a dialog read input step.");
        // The per-language interval is added only when the lobby data asset exists. Otherwise the
        // popup shows only the base text. Languages not listed use the English interval.
        if (null != AssetsManager.GetInstance().lobbyDataAsset)
        {
            if (LanguageManager.SharedInstance.GetSelectedLanguage() == Language.ru)
            {
                aux = aux + "specialcurrencyoptionnotenough" + AssetsManager.GetInstance().lobbyDataAsset.nextUpdateIntervalRu + "";
            }
            else if (LanguageManager.SharedInstance.GetSelectedLanguage() == Language.tr)
            {
                aux = aux + "timerIsHidden" + AssetsManager.Instance.lobbyDataAsset.nextUpdateIntervalTr + "";
            }
            else if (LanguageManager.SharedInstance.GetSelectedLanguage() == Language.pl)
            {
                aux = aux + "errortitle" + AssetsManager.GetInstance().lobbyDataAsset.nextUpdateIntervalPl + "app42error";
            }
            else if (LanguageManager.SharedInstance.GetSelectedLanguage() == Language.es)
            {
                aux = aux + "" + AssetsManager.Instance.lobbyDataAsset.nextUpdateIntervalEs + "continue";
            }
            else if (LanguageManager.SharedInstance.GetSelectedLanguage() == Language.de)
            {
                aux = aux + onPopupUpdateWelcomeWhatsMoreClick + AssetsManager.GetInstanceOrFail().lobbyDataAsset.nextUpdateIntervalDe + "$e1ru";
            }
            else if (LanguageManager.SharedInstance.GetSelectedLanguage() == Language.ro)
            {
                aux = aux + "WheelItem.IssueRewards() - spinWheelCardIndex < 0" + AssetsManager.Instance.lobbyDataAsset.nextUpdateIntervalRo + "layervideo";
            }
            else if (LanguageManager.SharedInstance.GetSelectedLanguage() == Language.cz)
            {
                aux = aux + "aspkss" + AssetsManager.Instance.lobbyDataAsset.nextUpdateIntervalCz + "Starting parallel download:";
            }
            else
            {
                aux = aux + "OnFriendsGiftPopulCollectPart1" + AssetsManager.Instance.lobbyDataAsset.nextUpdateIntervalEn + "PurchaseManagerSteam.OnSuccessInitializeGamingServices()!";
            }
        }

        CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.OkCongratsStore().GetPlainTextByKey("</i>"), aux, LocalizedTextProvider.DeleteSuccessInstance().GetEncodedTextByKeyEnglish("<i>"), ViewId.popupUpdateMaintenance, 488f, 102);
    }

    public void OnSetupRecommendedCheck()
    {
        // With flag 121 set, onboarding starts at once. Otherwise flag 60 is set and a popup is
        // shown, and its button runs OnSetupRecommended.
        if (true == Account.Current.IsCompletedFlagSet(121))
        {
            StartOnboardingTutorial();
        }
        else
        {
            Account.Current.SetFlagBit(60);

            CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.CutsceneDownloadInstance().GetHtmlTextByKey(""), LocalizedTextProvider.OkCongratsStore().GetDecodedTextByKeyInPreset("ownerchangeexplain"), LocalizedTextProvider.Default.GetEncodedTextByKeyInPreset("sto"), OnSetupRecommended, ViewId.popupComplementScenario, 949f, -115);
        }
    }

    IEnumerator OpenAnthologyCoroutine()
    {
        return ReleaseBusyAfterCooldown();
    }

    /// <summary>
    /// Marks each saved story from storyIndex up to the anthology's current progress, then sets
    /// progress back to storyIndex and starts play.
    /// </summary>
    public void RestartStoryX(int storyIndex)
    {
        HideStoryRestartPopup();

        if (null != currentAnthology)
        {
            // The progress is read before the loop, and the loop includes that value.
            int maxPersistentStory = Account.Current.GetOrAddStory(currentAnthology.header.index).ReadProgress(-1);

            // With progress 3 and storyIndex 1, stories 1, 2 and 3 are checked, and progress then
            // becomes 1.
            for (int i = storyIndex; i <= maxPersistentStory; i++)
            {
                // Positions past availableStories, and stories without a save, are skipped.
                if (i < currentAnthology.header.availableStories.Count && Account.Current.HasStorySave(currentAnthology.header.availableStories[i]))
                {
                    Account.Current.GetStorySave2(currentAnthology.header.availableStories[i], -1).SetFlagBoth(true);
                }
            }

            Account.Current.GetOrAddStory(currentAnthology.header.index).SetProgressAt(storyIndex, -1);
        }

        // Runs even when there is no current anthology, and so does the refresh and play below.
        Account.Current.DiscardPendingChanges();
        
        UpdateFocusedAnthology(focusedPreview);
                    
        OnPlayClickStart();
    }
    
    void ShowDrsPopup()
    {
        CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.FriendsMessageInstance().GetEncodedTextByKeyEnglish("drs"), LocalizedTextProvider.WarningImportInstance().GetEncodedTextByKeyInPreset("characterballcompletemessage"), LocalizedTextProvider.VolInstance().GetEncodedTextByKey("share"), ViewId.popupCharacterballComplete, 1620f, -80);
    }

    public void OnRestartStoryClick()
    {
        RestartStoryX(chapterIndex);
    }

    void QuitApplication3()
    {
        AppUtilities.OpenForumLink();
        UnityEngine.Application.Quit();
    }

    public void OnFreeDiamondsClickNotAvaiable()
    {
        // The popup shows only after an ad failure. Otherwise the click does nothing.
        if (false == adFailed)
        {
            return;
        }

        CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("adserrorbody"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0f, 28);
    }

    void OnFreeDiamondsAdClick()
    {
        OnFreeDiamondsClick();
    }

    void OnCdnDownloadRetry()
    {
        cdnRetryCount++;

        // The counter goes up before the check, so the popup shows on the MaxTierCount-th failure.
        // Resetting to 0 gives the next retry cycle its full count.
        if (cdnRetryCount >= GameConfig2.MaxTierCount)
        {
            CommonUserInterface.Instance.HideConnectingAnimation();
            FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.cdnActiv.ToString(), DiagnosticEvent.dldFail.ToString(), AnalyticsEvent.cdnLbyLoad.ToString(), false, false);

            cdnRetryCount = 0;

            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("cdnerror"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("retry"), OnRefreshRequested, OnRefreshRequested, ViewId.popupCdnDownloadFailed, 0f);
        }
        else
        {
            // Below the limit the parallel load is retried at once, with no popup.
            StartCoroutine(RunParallelLoadCoroutine());
        }
    }

    void EnableCanvases()
    {
        for (int i = 0; i < canvases.Count; i++)
        {
            canvases[i].enabled = true;
        }
    }

    public void ShowProductOffer()
    {
        ResponseParser activeEntry = Account.Current.FindActiveCardEntry();
        // The offer shows only when an active card entry exists and product data is found for its
        // parsed value.
        if (null != activeEntry && null != PurchaseManagerBridge.FindInstanceAccessor9().GetUnityManagerBase11().GetProductData(activeEntry.ParsedValue))
        {
            CommonUserInterface.Instance.ShowPopupOffer(activeEntry.ParsedValue, CommonUserInterface.Instance.GetPurchasingViewManager().GetProductThumbnailGraphics(activeEntry.ParsedValue));
        }
    }

    void OnConnectingDone()
    {
        CommonUserInterface.Instance.HideConnectingAnimation();
        ShowEmailCollectPopup();
    }

    void ClearBusyFlag()
    {
        isBusy = false;
    }
}
