using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public partial class SceneStoryManager : MonoBehaviour
{
	/// <summary>
	/// Mirrors the current chapter's state into StoryStep3 and LocalizedTextTable every frame.
	/// Until the story is loaded, nothing is written, so those values keep whatever they last held.
	/// </summary>
	private void Update()
	{
		if (isStoryLoaded == false) return;
		// With no chapter key, or with the flag off, NoneIndex falls back to -1, ResetCount and
		// LaunchCount to 0, and FinishCount to 0.
		if (chapterKey != null && chapterKey.Data.SceneIndex == 1)
		{
			StoryStep3.NoneIndex = chapterKey.Data.ResetIndex;
		}
		else
		{
			StoryStep3.NoneIndex = -1;
		}
		if (chapterKey != null && chapterKey.Data.ShotCount == 1)
		{
			StoryStep3.ResetCount = chapterKey.Data.ShotCount;
		}
		else
		{
			StoryStep3.ResetCount = 0;
		}
		if (chapterKey != null && chapterKey.Data.ChatAttempt == 1 && storyChatPrefab != null)
		{
			StoryStep3.LaunchCount = chapterKey.Data.ChatAttempt;
		}
		else
		{
			StoryStep3.LaunchCount = 0;
		}
		if (chapterKey != null)
		{
			StoryStep3.FinishCount = chapterKey.Data.AvatarIndexSecondary;
		}
		else
		{
			StoryStep3.FinishCount = 0;
		}
		// Text is frozen only from freeze level 2 upward. It is released as soon as the level
		// drops or the chapter key is gone.
		if (chapterKey != null && chapterKey.Data.GetFontVersion() >= 2)
		{
			LocalizedTextTable.IsFrozen = true;
		}
		else
		{
			LocalizedTextTable.IsFrozen = false;
		}
		gameSession.ResetSteps();
		UpdateStoryState();
		DisableOffscreenCameraIfIdle();
		if (AssetsManager.Instance.GetOperationState() != StoreInitState.Failed)
		{
			CommonUserInterface.Instance.UpdateConnectionAnimationProgress(AssetsManager.Instance.GetLoadingProgressSnapshot().LerpValueB());
		}
		// The long-download hint appears once downloads have stayed busy for
		// GameConfig2.SecondsPerMinute seconds. Time spent while any popup is open is not counted.
		// The timer restarts from zero whenever the manager is idle.
		if (AssetsManager.Instance.IsBusy() == true)
		{
			if (pendingFadeTime >= GameConfig2.SecondsPerMinute)
			{
				if (CommonUserInterface.Instance.AnyGenericPopupIsActive() == false)
				{
					CommonUserInterface.Instance.ShowGenericPopupNoButtons(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("longdownloadhint"), ViewId.popupTools, 0f, 28);
				}
			}
			else
			{
				if (CommonUserInterface.Instance.AnyGenericPopupIsActive() == false)
				{
					pendingFadeTime += Time.deltaTime;
				}
			}
		}
		else
		{
			pendingFadeTime = 0f;
		}
		// Counts down only while non-negative, so it stops a little below zero, at most one
		// frame's delta past it.
		if (lastPlaybackTime >= 0f)
		{
			lastPlaybackTime -= Time.deltaTime;
		}
	}

	private IEnumerator StoryFlowRoutine()
	{
		return StoryFlowIterator();
	}

	private void GrantAchievementReward()
	{
		Account.Current.SetFlagBit(5);
		achievementSyncReward = 1;
		gameSession.GetLastStep().StartPulse(1916f, 1);
	}

	/// <summary>
	/// Hides the button if forced, or once it has been visible for more than 10 seconds. Hiding
	/// also resumes the video layers and audio.
	/// </summary>
	private void TryHideSaveCutsceneButton(bool forceHide)
	{
		if (null != saveCutsceneButton)
		{
			if (forceHide == true || saveCutsceneButton.GetVisibilityTime() > 10f)
			{
				interactionCounter = null;
				saveCutsceneButton.Hide();
				ResumeVideoLayers();
				ResumeAllAudio();
			}
		}
	}

	private void ShowPlayerCharacterRender()
	{
		playerCharacterOffscreenRenderCamera.gameObject.SetActive(true);
		playerCharacterRenderTextureCanvas.enabled = true;
	}

	private void ReloadStoryView()
	{
		ResumeVideoLayers();
		ResumeAllAudio();
	}

	/// <summary>
	/// A missing "post" preference counts as on. Even then, post-processing also needs the display
	/// quality default to allow it.
	/// </summary>
	private bool IsPostProcessingEnabled()
	{
		int postSetting = 0;
		if (PlayerPrefs.HasKey("post"))
		{
			postSetting = PlayerPrefs.GetInt("post");
		}
		else
		{
			postSetting = 1;
		}
		return postSetting == 1 && DisplayQualityManager.IsEnabledByDefaultF() == true;
	}

	private void FadeInStoryCurrencyInfo()
	{
		if (null != storyInterfaceHeaderManager)
		{
			storyInterfaceHeaderManager.Hide();
		}
		CommonUserInterface.Instance.GetFader().FadeIn(OnStoryCurrencyInfoClickPart2);
	}

	private void MoveStoryHeader()
	{
		if (null != storyInterfaceHeaderManager)
		{
			RunSafeStoryAction();
			storyInterfaceHeaderManager.Show(654f);
		}
	}

	/// <summary>
	/// Checks activeSelf, so a child of an inactive parent still counts as active. An empty list
	/// returns true.
	/// </summary>
	private bool AllGameObjectsInactive()
	{
		for (int i = 0; i < backEnvironments.Count; i++)
		{
			if (backEnvironments[i].gameObject.activeSelf == true)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Fades the named layer and resets every other layer. If no layer has that name, it retries
	/// with "black". If that also fails, it logs, and by then all layers have been reset. Every
	/// layer with a matching name fades, not just the first.
	/// </summary>
	private void FadeOutLayerByName(string layerName, float duration)
	{
		if (Account.Current.GetActiveStory2(-1).Data.GetLoadVersion() < 2)
		{
			bool found = false;
			for (int i = 0; i < fadeLayers.Count; i++)
			{
				if (fadeLayers[i].gameObject.name.Equals(layerName) == true)
				{
					found = true;
					fadeLayers[i].SetFadeOutDuration(duration);
					fadeLayers[i].FadeOut(null);
				}
				else
				{
					fadeLayers[i].Reset();
				}
			}
			if (found == false)
			{
				layerName = "black";
				for (int i = 0; i < fadeLayers.Count; i++)
				{
					if (fadeLayers[i].gameObject.name.Equals(layerName) == true)
					{
						found = true;
						fadeLayers[i].SetFadeOutDuration(duration);
						fadeLayers[i].FadeOut(null);
					}
					else
					{
						fadeLayers[i].Reset();
					}
				}
				if (found == false)
				{
					AppUtilities.DiscardNoticeJ("Error. FadeDst(), layer " + layerName + " not found.");
					return;
				}
			}
		}
		else
		{
			// From fade version 2 on, the named layer fades from its current alpha. The "black"
			// fallback still uses the plain fade.
			bool found = false;
			for (int i = 0; i < fadeLayers.Count; i++)
			{
				if (fadeLayers[i].gameObject.name.Equals(layerName) == true)
				{
					found = true;
					{ fadeLayers[i].SetFadeOutDuration(duration); fadeLayers[i].FadeOutFromCurrent(null); };
				}
				else
				{
					fadeLayers[i].Reset();
				}
			}
			if (found == false)
			{
				layerName = "black";
				for (int i = 0; i < fadeLayers.Count; i++)
				{
					if (fadeLayers[i].gameObject.name.Equals(layerName) == true)
					{
						found = true;
						fadeLayers[i].SetFadeOutDuration(duration);
						fadeLayers[i].FadeOut(null);
					}
					else
					{
						fadeLayers[i].Reset();
					}
				}
				if (found == false)
				{
					AppUtilities.DiscardNoticeJ("Error. FadeDst(), layer " + layerName + " not found.");
				}
			}
		}
	}

	/// <summary>
	/// Ignored while the header is animating, so a tap mid-animation does nothing.
	/// </summary>
	private void TryAdvanceStory()
	{
		if (null != storyInterfaceHeaderManager && storyInterfaceHeaderManager.CanInteract() == true)
		{
			if (storyInterfaceHeaderManager.IsPaused() == true) return;
			HideHeaderAndFadeOut();
		}
	}

	private void RunSafeStoryAction()
	{
		try
		{
			if (gameSession.FindLastNoteShowStepOrNull() != null)
			{
				gameSession.FindLastNoteShowStepOrNull().AdvancePulseQueue();
			}
		}
		catch (Exception e)
		{
			AppUtilities.LogExceptionWithPrefix(e);
		}
	}

	private void ResetPremiumChoiceState()
	{
		EventDispatcher.Instance.Dispatch(onStoryChoiceClickConfirmed, 0f);
		environmentController = null;
		ambientConfig = null;
		ApplicationFocusManager.Deactivate();
		SetAvatarInteractable(Account.Current.GetActiveStory2(-1).Data.LockState == 1 || Account.Current.GetActiveStory2(-1).Data.InkName.Length > 0);
	}

	/// <summary>
	/// Hands the coroutine a copy, then clears the source list. Entries added afterwards are not
	/// deleted by this run.
	/// </summary>
	private void StartDeferredDeletion()
	{
		List<ViewEntry> objectsToDelete = new List<ViewEntry>();
		for (int i = 0; i < reserveCharactersD.Count; i++)
		{
			objectsToDelete.Add(reserveCharactersD[i]);
		}
		reserveCharactersD.Clear();
		StartCoroutine(DisappearNarratorRoutine(objectsToDelete));
	}

	/// <summary>
	/// Needs an active choice. The environment controller takes precedence over the ambient config.
	/// If both are missing, nothing is requested.
	/// </summary>
	private void RequestPremiumChoicePurchase()
	{
		if (gameSession.FindLastChoiceStep() == null) return;
		if (environmentController != null)
		{
			CommonUserInterface.Instance.ShowConnectingAnimation(194);
			BackendOperationsManager.Instance.RequestPremiumChoice(environmentController.choices[gameSession.FindLastChoiceStepOrFail().GetComponentState().GetStepIndex()], storyHeader.index, Account.Current.GetActiveStory2(-1).State.ComputeNextIndexE(), environmentController.GetAssetNameOrEmpty(gameSession.FindLastChoiceStep().GetComponentState().GetStepIndex()), isTransitionLocked, "$FADEMUS", "BackendOperationsManager.RequestGetSocialStatsAvatar, exception while initializing RSACryptoServiceProvider:");
		}
		else
		{
			if (ambientConfig != null)
			{
				CommonUserInterface.Instance.ShowConnectingAnimation(6);
				BackendOperationsManager.Instance.RequestPremiumChoice(ambientConfig.Choices[gameSession.FindLastChoiceStep().GetComponentState().GetStepIndex()], storyHeader.index, Account.Current.GetActiveStory2(-1).State.ComputeNextIndexE(), ambientConfig.GetAssetOrEmpty(gameSession.FindLastChoiceStepOrFail().GetComponentState().GetStepIndex()), isTransitionLocked, "areyousurerestartnotea", "");
			}
			else
			{
				AppUtilities.DiscardNoticeE("null");
			}
		}
	}

	private void HideConnectingAndFadeIn()
	{
		ResetLoadingState();
		CommonUserInterface.Instance.HideConnectingAnimation();
		CommonUserInterface.Instance.GetFader().FadeIn(ActivateAssetScenes);
		ResetCounters();
	}

	private void OnSignInSuccess()
	{
		Account.Current.GetActiveStory2(-1).Data.SetChatOpening("signinsuccess");
		Account.Current.GetActiveStory2(-1).Data.SetChatMeta(onStoryAdsProviderAdSuccess);
	}

	private void TryAdvanceIfNotPaused()
	{
		if (null != storyInterfaceHeaderManager && storyInterfaceHeaderManager.CanInteract() == true)
		{
			if (storyInterfaceHeaderManager.IsPaused() == true) return;
			HideHeaderAndFadeOut();
		}
	}

	private IEnumerator ChapterLoadRoutine()
	{
		return ChapterLoadIterator();
	}

	private void QuitApplication()
	{
		Application.Quit();
	}

	/// <summary>
	/// Alignment is applied to every matching front environment. The duration comes from the first
	/// matching back environment. With no back match, it logs and returns a fixed 830.
	/// </summary>
	private float GetAnimationDuration(string objectName, HorizontalAlignment alignment, TextSpeed speed, Ease ease)
	{
		string resolvedName = chapterKey.Data.ResolveAlias(objectName);
		for (int i = 0; i < frontEnvironments.Count; i++)
		{
			if (frontEnvironments[i].gameObject.name.Equals(resolvedName))
			{
				frontEnvironments[i].SetPosition(alignment, speed, ease);
			}
		}
		for (int i = 1; i < backEnvironments.Count; i++)
		{
			if (backEnvironments[i].gameObject.name.Equals(resolvedName))
			{
				return backEnvironments[i].SetPosition(alignment, speed, ease);
			}
		}
		AppUtilities.DiscardNoticeJ("scki2" + resolvedName + "iaps");
		return 830f;
	}

	/// <summary>
	/// Clears progress and the active slot before saving. The reward screen reads storyHeader and
	/// stats, so both are set here before it opens.
	/// </summary>
	public void OnChapterCompleted()
	{
		anyChapterCompleted = true;
		AdsManager.Instance.RefreshAdUnits();
		ApplicationFocusManager.Deactivate();
		Account.Current.ApplyStoryProgress(chapterKey, 0);
		isEnvironmentChanging = true;
		Account.Current.GetSnapshot(-1).Data.CompletionRatio = 1038f;
		Account.Current.ActiveSlot = -1;
		SceneRewardManager.storyHeader = storyHeader;
		SaveStoryProgress();
		ApplyInkStatVariables();
		// Stats are copied from index 1 up. Each index takes either the chapter slot value or the
		// header default, and index 0 is not written.
		for (int i = 1; i < anthology.header.inkStatVariables.Count; i++)
		{
			if (StoryVariables.IsStringVariableUnset(anthology.header.inkStatVariables[i]))
			{
				SceneRewardManager.stats[i] = chapterSlots[i].GetValue();
			}
			else
			{
				SceneRewardManager.stats[i] = anthology.header.inkStatVariablesDefaultValues[i];
			}
		}
		// Fires the start-of-story analytics only on the first day, and only for intro number 1.
		if (Account.Current.GetDaysSinceStart() < 1 && 1 == Account.Current.IntroNumber)
		{
			FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.gnrSelect.ToString(), DiagnosticEvent.chpStart.ToString(), AnalyticsEvent.storyStarted.ToString(), false, false);
		}
		if (null != storyInterfaceHeaderManager)
		{
			storyInterfaceHeaderManager.Hide();
		}
		ResetAudioAndSync();
	}

	private void ShowRateEpisodePopup()
	{
		isLayerHidden = true;
		// Language 0 allows button text up to size 39; every other language is capped at 33.
		int maxTextSize = 39;
		if (LanguageManager.SharedInstance.GetSelectedLanguage() != 0)
		{ maxTextSize = 33; }
		CommonUserInterface.Instance.ShowGenericPopupWithTwoButtonsAndCloseOverrideGreen(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("wasitfuntitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("rateleveoffun"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("restartepisode"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("areyousurerestartratebtn"), ConfirmRestartStory, FadeInScreen, OnStarRatingSkipped, ViewId.popupRate, 0.2f, 28).ShowStars().SetMaxButtonsTextsSize(maxTextSize);
	}

	private IEnumerator DeleteObjectsRoutine3(List<ViewEntry> objectsToDelete)
	{
		return DeleteObjectsIterator(objectsToDelete);
	}

	private ViewEntry CreateDeletionEntry(string name, GameObject target)
	{
		ViewEntry entry = new ViewEntry();
		entry.Title = name;
		entry.ViewObject = target;
		return entry;
	}

	public void OnPopupNotEnoughEnergyOrHardCurrencyDecline()
	{
		// The offer is shown only when the purchase manager knows the card's product. Otherwise
		// declining does nothing.
		ResponseParser cardEntry = Account.Current.FindActiveCardEntry();
		if (null != cardEntry && null != PurchaseManagerBridge.Instance.GetPurchaseManager().GetProductData(cardEntry.ParsedValue))
		{
			CommonUserInterface.Instance.ShowPopupOffer(cardEntry.ParsedValue, CommonUserInterface.Instance.GetPurchasingViewManager().GetProductThumbnailGraphics(cardEntry.ParsedValue));
		}
	}

	private void UpdateImageEffects()
	{
		if (IsPostProcessingEnabled() == true)
		{
			if (null != imageEffects)
			{
				imageEffects.ShowAllEffectsWithTag("");
				ShowActiveEffectTags();
			}
		}
		else
		{
			if (null != imageEffects)
			{
				imageEffects.HideAllEffects();
			}
		}
	}

	private void ShowStoryHeader()
	{
		if (null != storyInterfaceHeaderManager)
		{
			RunSafeStoryAction();
			storyInterfaceHeaderManager.Show(0f);
		}
	}

	/// <summary>
	/// Looks only at the first chapter index and returns how many packs were queued. Each pack
	/// queues at most once.
	/// </summary>
	private int QueueChapterAssetDownloads()
	{
		int queuedCount = 0;
		int checkpointIndex = gameSession.GetLastStep().AsLGDNMBBEFML().checkpointIndex;
		for (int chapterIndex = Account.Current.GetActiveStory2(-1).State.Progress[0], packIndex = 1; packIndex < storyHeader.chapterAssetPacks[chapterIndex].assetPacks.Count; packIndex++)
		{
			if (storyHeader.chapterAssetPacks[chapterIndex].assetPacks[packIndex].index >= 0 && true == DisplayQualityManager.IsAssetPackDisabled(storyHeader.chapterAssetPacks[chapterIndex]) &&
				null != storyHeader.chapterAssetPacks[chapterIndex].assetPacks[packIndex].onDemandResourcesCheckpoints &&
				storyHeader.chapterAssetPacks[chapterIndex].assetPacks[packIndex].onDemandResourcesCheckpoints.Count > 1)
			{
				// Walks checkpoints from last to first. The first one whose minInkRevision is at
				// or below the current InkRevision decides the outcome. It queues only if its
				// checkpoint is the current one; otherwise the pack is skipped. Example:
				// minInkRevision values [0, 5, 9] with InkRevision 6 pick slot 1.
				for (int slot = storyHeader.chapterAssetPacks[chapterIndex].assetPacks[packIndex].onDemandResourcesCheckpoints.Count - 1;
					slot >= 0; slot--)
				{
					if (Account.Current.GetActiveStory2(-1).State.Checkpoint >= storyHeader.chapterAssetPacks[chapterIndex].assetPacks[packIndex].onDemandResourcesCheckpoints[slot].minInkRevision)
					{
						if (storyHeader.chapterAssetPacks[chapterIndex].assetPacks[packIndex].onDemandResourcesCheckpoints[slot].checkpointIndex != checkpointIndex)
						{
							break;
						}
						if (storyHeader.chapterAssetPacks[chapterIndex].assetPacks[packIndex].storyIndexOptional >= 0)
						{
							AssetsManager.GetInstance().QueueAssetBundleDownload(AssetBundleKind._deprecated2, storyHeader.chapterAssetPacks[chapterIndex].assetPacks[packIndex].storyIndexOptional, storyHeader.chapterAssetPacks[chapterIndex].assetPacks[packIndex].index, DownloadProceedMode.finishDownloadAndProceed, storyHeader.chapterAssetPacks[chapterIndex].assetPacks[packIndex].keepAlive, true, false, null, storyHeader.chapterAssetPacks[chapterIndex].assetPacks[packIndex].onDemandResourcesCheckpoints[slot].checkpointIndex, (!storyHeader.chapterAssetPacks[chapterIndex].skipLoadKeepAliveBundlesForDefaultCompression || !DisplayQualityManager.IsEmptyKey()) && (storyHeader.chapterAssetPacks[chapterIndex].skipLoadKeepAliveBundlesForLowEndDevices && DeviceTierUtility.GetSecondaryDeviceTier() == GraphicsQualityTier.lowEnd), "OnFriendsPopupSendSimpleClick", true, true);
						}
						else
						{
							AssetsManager.Instance.QueueAssetBundleDownload(AssetBundleKind.AssetBundleStoryAssetPack, storyHeader.index, storyHeader.chapterAssetPacks[chapterIndex].assetPacks[packIndex].index, DownloadProceedMode.startDownloadAndProceed, storyHeader.chapterAssetPacks[chapterIndex].assetPacks[packIndex].keepAlive, false, true, null, storyHeader.chapterAssetPacks[chapterIndex].assetPacks[packIndex].onDemandResourcesCheckpoints[slot].checkpointIndex, storyHeader.chapterAssetPacks[chapterIndex].skipLoadKeepAliveBundlesForDefaultCompression && DisplayQualityManager.IsDefaultBundlesSuccess() || storyHeader.chapterAssetPacks[chapterIndex].skipLoadKeepAliveBundlesForLowEndDevices && DeviceTierUtility.GetDefaultDeviceTier() == GraphicsQualityTier.veryLowEnd, "<i>", true, false);
						}
						AppUtilities.DiscardNoticeC("Fixed transform child out of bounds issue." + storyHeader.chapterAssetPacks[chapterIndex].assetPacks[packIndex].index);
						queuedCount++;
						break;
					}
				}
			}
		}
		// Any previous wait routine is stopped first, so only one runs.
		if (queuedCount > 1)
		{
			if (null != loadCoroutine)
			{
				StopCoroutine(loadCoroutine);
			}
			loadCoroutine = StartCoroutine(OnDemandDownloadCoroutine());
		}
		return queuedCount;
	}

	public List<AssetStoryNpc> GetStoryNpcAssets()
	{
		return storyNpcs;
	}

	private void HidePlayerCharacterRender()
	{
		playerCharacterOffscreenRenderCamera.gameObject.SetActive(false);
		playerCharacterRenderTextureCanvas.enabled = false;
	}

	private void ClearUserCredentials()
	{
		Account.Current.GetActiveStory2(-1).Data.SetChatMetadata("");
		Account.Current.GetActiveStory2(-1).Data.SetChatMetaOther("");
	}

	public List<AssetStoryItem> GetStoryItemsAssets()
	{
		return storyItems;
	}

	private void MarkStoryReady()
	{
		isAdRequestPending = true;
		isTransitionLocked = true;
		TryPremiumChoice();
	}

	/// <summary>
	/// Every matching front environment flips, but only the first matching back environment does.
	/// The log fires whenever no back environment matches, even if a front one flipped.
	/// </summary>
	private void FlipObjectByName(string objectName, float flipDuration)
	{
		string resolvedName = chapterKey.Data.ResolveAlias(objectName);
		for (int i = 1; i < frontEnvironments.Count; i++)
		{
			if (frontEnvironments[i].gameObject.name.Equals(resolvedName))
			{
				frontEnvironments[i].Flip(flipDuration);
			}
		}
		for (int i = 1; i < backEnvironments.Count; i++)
		{
			if (backEnvironments[i].gameObject.name.Equals(resolvedName))
			{
				backEnvironments[i].Flip(flipDuration);
				return;
			}
		}
		AppUtilities.DiscardNoticeJ("XXX" + resolvedName + "$");
	}

	/// <summary>
	/// choiceData is one leading character, then the story index, then "id", then the choice id.
	/// Example: "s12id7" gives story 12 and choice 7. A part that fails to parse is logged and
	/// stays -1, and the remaining checks still run.
	/// </summary>
	public static bool PremiumChoicePurchased(string choiceData, bool isAvatarChoice, int eventTime)
	{
		int storyIndex = -1;
		try
		{
			storyIndex = int.Parse(choiceData.Substring(1, choiceData.IndexOf("id") - 1));
		}
		catch (Exception e)
		{
			AppUtilities.DiscardNoticeJ("PremiumChoicePurchased(1) - Could not parse choice data:" + choiceData);
			AppUtilities.LogExceptionWithPrefix(e);
		}
		// Checked in order: the global free-diamonds event, the free-story event for this story,
		// the free-avatar event (avatar choices only), exact strings in the fallback list, then
		// choice ids.
		if (LiveEventsManager.Instance.LiveEventActive(LiveEventReward.liveEventFreeDiamonds, -1, eventTime) == true || LiveEventsManager.Instance.LiveEventActive(LiveEventReward.liveEventFreeStory, storyIndex, eventTime) == true)
		{
			return true;
		}
		if (LiveEventsManager.Instance.LiveEventActive(LiveEventReward.liveEventFreeAvatar, -1, eventTime) == true && isAvatarChoice == true)
		{
			return true;
		}
		for (int i = 0; i < freePremiumChoicesFallback.Count; i++)
		{
			if (freePremiumChoicesFallback[i] == choiceData)
			{
				return true;
			}
		}
		int choiceId = -1;
		try
		{
			choiceId = int.Parse(choiceData.Substring(choiceData.IndexOf("id") + 2));
		}
		catch (Exception e)
		{
			AppUtilities.DiscardNoticeJ("PremiumChoicePurchased(2) - Could not parse choice data:" + choiceData);
			AppUtilities.LogExceptionWithPrefix(e);
		}
		for (int i = 0; i < freePremiumChoices.Count; i++)
		{
			if (freePremiumChoices[i] == choiceId)
			{
				return true;
			}
		}
		return false;
	}

	private void ShutdownStoryScene()
	{
		DisableCanvases();
		DisableCameras();
		HidePlayerCharacterRender();
	}

	/// <summary>
	/// Depth-first with the root first, and inactive children are included. It appends to results
	/// without clearing them, and the recursion goes as deep as the hierarchy.
	/// </summary>
	public static void FindAllObjectsInChildren(GameObject root, List<GameObject> results)
	{
		results.Add(root);
		for (int i = 0; i < root.transform.childCount; i++)
		{
			FindAllObjectsInChildren(root.transform.GetChild(i).gameObject, results);
		}
	}

	private void ResumeStoryMedia()
	{
		ResumeVideoLayers();
		ResumeAllAudio();
	}

	private void ActivateCameras()
	{
		for (int i = 0; i < cameras.Count; i++)
		{
			cameras[i].gameObject.SetActive(true);
		}
	}

	private void ShowRatePopupAction()
	{
		ShowRateEpisodePopup();
	}

	private void ScrollStoryHeader()
	{
		if (null != storyInterfaceHeaderManager)
		{
			RunSafeStoryAction();
			storyInterfaceHeaderManager.Show(1162f);
		}
	}

	public void OnGetCdnDataForAvatarScreenSuccess()
	{
		OnAvatarClick();
	}

	/// <summary>
	/// Same shape as FadeOutLayerByName, but uses the fade-mode threshold of 7 and a different
	/// fallback layer name. Below that mode, the fade and the resets are immediate.
	/// </summary>
	private void FadeOutStoryLayer(string layerName, float duration)
	{
		if (Account.Current.GetSnapshot(-1).Data.GetLoadVersion() < 7)
		{
			bool found = false;
			for (int i = 0; i < fadeLayers.Count; i++)
			{
				if (fadeLayers[i].gameObject.name.Equals(layerName) == true)
				{
					found = true;
					{ fadeLayers[i].SetFadeOutDuration(duration); fadeLayers[i].FadeOut(null); };
				}
				else
				{
					fadeLayers[i].Reset();
				}
			}
			if (found == false)
			{
				layerName = "<i>";
				for (int i = 1; i < fadeLayers.Count; i++)
				{
					if (fadeLayers[i].gameObject.name.Equals(layerName) == true)
					{
						found = true;
						fadeLayers[i].SetFadeOutDuration(duration);
						fadeLayers[i].FadeOut(null);
					}
					else
					{
						fadeLayers[i].Reset();
					}
				}
				if (found == false)
				{
					AppUtilities.DiscardNoticeJ("XXX" + layerName + "iaps");
					return;
				}
			}
		}
		else
		{
			bool found = false;
			for (int i = 0; i < fadeLayers.Count; i++)
			{
				if (fadeLayers[i].gameObject.name.Equals(layerName) == true)
				{
					found = true;
					fadeLayers[i].SetFadeOutDuration(duration);
					fadeLayers[i].FadeOutFromCurrent(null);
				}
				else
				{
					fadeLayers[i].Reset();
				}
			}
			if (found == false)
			{
				layerName = "\n\n";
				for (int i = 1; i < fadeLayers.Count; i++)
				{
					if (fadeLayers[i].gameObject.name.Equals(layerName) == true)
					{
						found = true;
						fadeLayers[i].SetFadeOutDuration(duration); fadeLayers[i].FadeOut(null);
					}
					else
					{
						fadeLayers[i].Reset();
					}
				}
				if (found == false)
				{
					AppUtilities.DiscardNoticeE(" " + layerName + "ptus");
				}
			}
		}
	}

	/// <summary>
	/// Per frame: once the newest step is done and ink is not paused, ink's next line becomes a step; steps
	/// queued by AddLine join the list once the frame's pulses have run; then the newest step plays the part of
	/// its state, unless a delayed pulse is still on its way to it.
	/// </summary>
	private void UpdateStoryState()
	{
		if (gameSession.IsFinished() && !inkInterpretingIsPaused)
		{
			if (currentStory.canContinue)
			{
				currentStory.Continue();
				gameSession.ApplyStoryLines(currentStory, false, false, true, true);
			}
			else if (currentStory.currentChoices.Count > 0 && (environmentController != null || ambientConfig != null))
			{
				// Choices that no dialog line took follow a meta line: they are an extended choice panel.
				gameSession.ApplyStoryLines(currentStory, ambientConfig == null, ambientConfig != null, true, true);
			}
		}
		if (gameSession.HasAnyPendingSteps())
		{
			gameSession.MergeAllSteps();
		}
		if (gameSession.GetStepCount() > 0 && !gameSession.GetLastStep().IsDeferred() && !gameSession.GetLastStep().ComponentIsNullOrEnded())
		{
			PlayStoryStep(gameSession.GetLastStep());
		}
	}

	/// <summary>
	/// Each state does its part and pulses the step on: the dialogs show their view, wait for a tap or a choice
	/// button and hide it; the chosen choice goes back to ink. A step kind with no view here steps on at once,
	/// or at a tap while it waits for input.
	/// </summary>
	private void PlayStoryStep(ComponentWrapper step)
	{
		switch (step.GetComponentStatus())
		{
			case StoryStep3.StepKind.dialogNarrator:
				PlayNarratorStep(step, step.AsPPJLDNGBBBJ());
				break;
			case StoryStep3.StepKind.dialogTitle:
				PlayTitleStep(step, step.AsLPKMJLLFNPP());
				break;
			case StoryStep3.StepKind.dialogNonPlayerCharacter:
				PlayNonPlayerCharacterStep(step, step.AsHPCAPPIKENI());
				break;
			case StoryStep3.StepKind.dialogPlayerCharacter:
				PlayPlayerCharacterStep(step, step.AsCFBGJNAICCD());
				break;
			case StoryStep3.StepKind.noteShow:
				PlayNoteStep(step, step.AsMEBDAEFDBND());
				break;
			case StoryStep3.StepKind.readInput:
				PlayReadInputStep(step, step.AsJIFIGDAEOHL());
				break;
			case StoryStep3.StepKind.choiceMeta:
				// The meta prices the choices of the next dialog; it is kept in the save until a choice is made.
				environmentController = step.AsOOMPODJFMKK();
				Account.Current.GetActiveStory2(-1).Data.SetChatMetadata(environmentController.rawData);
				if (environmentController.HasPositiveCost())
				{
					ApplicationFocusManager.Activate();
				}
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.choiceMetaOneToMany:
				// The same for the choices of a one-to-many panel.
				ambientConfig = step.AsBOCJKFELPOB();
				Account.Current.GetActiveStory2(-1).Data.SetChatMetaOther(ambientConfig.RawData);
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.choiceExtended:
				PlayExtendedChoiceStep(step, step.AsMNEHGNEOONE(), null);
				break;
			case StoryStep3.StepKind.choiceExtendedOneToMany:
				PlayExtendedChoiceStep(step, null, step.AsNKIINDEMILO());
				break;
			case StoryStep3.StepKind.chatMeta:
				// The chat's settings, kept in the save for the chat that opens after it.
				audioController = step.AsAIENIIOGNNE();
				Account.Current.GetActiveStory2(-1).Data.ChatMeta = audioController.RawArguments;
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.chatOpen:
				chatSequence = step.AsJJLFKJJLPJC();
				Account.Current.GetActiveStory2(-1).Data.ChatOpening = chatSequence.RawArguments;
				ShowStoryChat(0);
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.chatMessage:
				PlayChatMessageStep(step, step.AsAHKJIKNEOEC());
				break;
			case StoryStep3.StepKind.chatClose when step.AsLEILEFBLPPD().CurrentState == ChatStep.ChatStepState.delay:
				FindCurrentChat().DisappearAnimation();
				step.StartPulse(0.35f * GameBalanceConfig.Instance.GetBaseSpeed(), 1);
				break;
			case StoryStep3.StepKind.chatClose when step.AsLEILEFBLPPD().CurrentState == ChatStep.ChatStepState.destroy:
				// The closed chat is removed, and so is its opening from the save.
				StartCoroutine(DeleteObjectsCoroutine2(chatEntries));
				chatEntries = new List<ViewEntry>();
				chatSequence = null;
				Account.Current.GetActiveStory2(-1).Data.ChatOpening = "";
				Account.Current.GetActiveStory2(-1).Data.ChatAttempt = 0;
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.chapterEnd:
				// The rate popup stands between the chapter's end and the reward scene: its continue or close steps the
				// end on, and then the reward scene loads.
				if (!isPopupOpen)
				{
					isPopupOpen = true;
					StartCoroutine(BlurConnectingCoroutine());
					StartCoroutine(LoadRewardSceneWhenDone(step));
				}
				break;
			// Ads, hints, notifications, saved cutscenes and the version switches.
			case StoryStep3.StepKind.showAds:
				// The save's flag for the chapter's ads; with ads off on this build, no ad shows.
				Account.Current.GetActiveStory2(-1).Data.SceneIndex = 1;
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.hideAds:
				Account.Current.GetActiveStory2(-1).Data.SceneIndex = 0;
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.showHints:
				// The save's hints flag: while it is on, the choices show their hint tags.
				Account.Current.GetActiveStory2(-1).Data.ShotCount = 1;
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.hideHints:
				Account.Current.GetActiveStory2(-1).Data.ShotCount = 0;
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.hintShow:
				PlayHintStep(step, step.AsJLJIFLICJIA());
				break;
			case StoryStep3.StepKind.sendNotif:
				// Queued for the game's scheduler of story notifications.
				EntryQueue.PostponeStoryNotification(step.AsLFDBOEHPABA());
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.saveCutscene:
				// The scene from here on can be saved from the save-cutscene button (OnSaveCutsceneClick) until it hides.
				interactionCounter = step.AsOBCGPCKMCNK();
				if (null != saveCutsceneButton)
				{
					saveCutsceneButton.gameObject.SetActive(true);
				}
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.useLayersV2:
			case StoryStep3.StepKind.useLayersV3:
			case StoryStep3.StepKind.useDelayV2:
			case StoryStep3.StepKind.useMappingV2:
			case StoryStep3.StepKind.useEnvmoveV2:
			case StoryStep3.StepKind.useFadersV2:
			case StoryStep3.StepKind.useEmotionsV2:
			case StoryStep3.StepKind.useAvatarConfigV2:
			case StoryStep3.StepKind.useDynamicMeta:
			case StoryStep3.StepKind.useVideoV2:
			case StoryStep3.StepKind.useAnimV2:
			case StoryStep3.StepKind.useTranslationV2:
				PlayVersionStep(step);
				break;
			default:
				if (step.ComponentHasEnded())
				{
					AdvanceOnTap(step);
				}
				else
				{
					step.StartPulse(0f, 1);
				}
				break;
		}
	}

	private IEnumerator LoadRewardSceneWhenDone(ComponentWrapper step)
	{
		yield return new WaitUntil(step.ComponentIsNullOrEnded);
		LoadRewardScene();
	}

	private void PlayNarratorStep(ComponentWrapper step, StoryChoiceDialog dialog)
	{
		switch (dialog.CurrentState)
		{
			case StoryChoiceDialog.DialogState.show:
				if (dialog.Choices.Count > 0)
				{
					dialog.Presenter = environmentController;
				}
				GameObject view = Instantiate(dialogNarratorPrefab);
				view.transform.SetParent(narratorDialogPivot.transform, false);
				view.GetComponent<DialogNarratorManager>().Initialize(dialog, chapterKey, GetCachedItems());
				view.GetComponent<DialogNarratorManager>().AppearAnimation();
				reserveCharactersD.Add(CreateDeletionEntry(dialog.GetSpeakingAvatar(), view));
				step.StartPulse(0f, 1);
				break;
			case StoryChoiceDialog.DialogState.showDialog:
				step.StartPulse(0f, 1);
				break;
			case StoryChoiceDialog.DialogState.waitForInput:
				// With choices, a choice button moves the step on through TryPremiumChoice.
				if (dialog.Choices.Count == 0)
				{
					AdvanceOnTap(step);
				}
				break;
			case StoryChoiceDialog.DialogState.executeChoice:
				if (dialog.Choices.Count > 0)
				{
					ExecuteStoryChoice(dialog.Choices[dialog.GetStepIndex()]);
				}
				step.StartPulse(0f, 1);
				break;
			case StoryChoiceDialog.DialogState.hide:
				StartDeferredDeletion();
				step.StartPulse(0f, 1);
				break;
		}
	}

	private void PlayTitleStep(ComponentWrapper step, DialogueCommand title)
	{
		switch (title.State)
		{
			case DialogueCommand.DialogueState.show:
				GameObject view = Instantiate(dialogTitlePrefab);
				view.transform.SetParent(titleDialogPivot.transform, false);
				view.GetComponent<DialogTitleManager>().Initialize(title);
				view.GetComponent<DialogTitleManager>().AppearAnimation();
				pendingDeletes.Add(CreateDeletionEntry(title.Id, view));
				step.StartPulse(0f, 1);
				break;
			case DialogueCommand.DialogueState.showDialog:
				step.StartPulse(0f, 1);
				break;
			case DialogueCommand.DialogueState.waitForInput:
				AdvanceOnTap(step);
				break;
			case DialogueCommand.DialogueState.hide:
				DeletePendingObjects();
				step.StartPulse(0f, 1);
				break;
		}
	}

	/// <summary>
	/// The speaking character comes in from the right with the line's bubble, waits for a tap and leaves.
	/// </summary>
	private void PlayNonPlayerCharacterStep(ComponentWrapper step, DialogLine line)
	{
		switch (line.CurrentPhase)
		{
			case DialogLine.DialogPhase.showCharacter:
				GameObject view = Instantiate(AssetsManager.Instance.nonPlayerCharacterPrefab);
				view.transform.SetParent(nonPlayerCharacterPivot.transform, false);
				NonPlayerCharacterManager character = view.GetComponent<NonPlayerCharacterManager>();
				character.Initialize(chapterKey.Data.ResolveAlias(line.Flags), chapterKey.Data.FilterNpcPool(), SlideDirection.right);
				character.AnimateAppearance(StoryAnimation.animationStoryAppearFromRight);
				character.ShowDialog(dialogNonPlayerCharacterPrefab, line, ViewAnimation.animationAppear);
				reserveCharactersF.Add(CreateDeletionEntry(line.Flags, view));
				step.StartPulse(0f, 1);
				break;
			case DialogLine.DialogPhase.waitForInput:
				AdvanceOnTap(step);
				break;
			case DialogLine.DialogPhase.hide:
				RemoveAssetPacksByName(null);
				step.StartPulse(0f, 1);
				break;
			default:
				step.StartPulse(0f, 1);
				break;
		}
	}

	/// <summary>
	/// The player's avatar comes in from the left with the line's bubble and its choices, priced by the meta
	/// before it; a tap or a choice moves on, and the avatar leaves.
	/// </summary>
	private void PlayPlayerCharacterStep(ComponentWrapper step, DialogStep dialog)
	{
		switch (dialog.State)
		{
			case DialogStep.DialogState.showCharacter:
				if (dialog.Choices.Count > 0)
				{
					dialog.LineSettings = environmentController;
				}
				GameObject view = Instantiate(AssetsManager.Instance.playerCharacterPrefab);
				view.transform.SetParent(playerCharacterPivot.transform, false);
				PlayerCharacterManager character = view.GetComponent<PlayerCharacterManager>();
				character.InitializeFromSaveData(Account.Current.GetActiveStory2(-1).Data.GetCurrentAvatar(), SideAlignment.left, characterCanvasGroup);
				character.AnimateAppearance(StoryAnimation.animationStoryAppearFromLeft);
				character.ShowDialog(dialogPlayerCharacterPrefab, dialog, GetCachedItems(), 0, PopupAnimation.animationAppear);
				activeCharacters.Add(CreateDeletionEntry(dialog.Id, view));
				EnableOffscreenRender();
				step.StartPulse(0f, 1);
				break;
			case DialogStep.DialogState.waitForInput:
				if (dialog.Choices.Count == 0)
				{
					AdvanceOnTap(step);
				}
				break;
			case DialogStep.DialogState.executeChoice:
				if (dialog.Choices.Count > 0)
				{
					ExecuteStoryChoice(dialog.Choices[dialog.GetStepIndex()]);
				}
				step.StartPulse(0f, 1);
				break;
			case DialogStep.DialogState.hide:
				RunChoicesExcluding(null);
				step.StartPulse(0f, 1);
				break;
			default:
				step.StartPulse(0f, 1);
				break;
		}
	}

	/// <summary>
	/// A note (an achievement note when it has an icon) shows after its delay, stays for a time that grows
	/// with its text, fades out and is removed.
	/// </summary>
	private void PlayNoteStep(ComponentWrapper step, NoteDialog note)
	{
		switch (note.State)
		{
			case NoteDialog.NoteState.show:
				GameObject view = Instantiate(note.IconName.Length > 0 ? noteStoryAchievementPrefab : noteStoryPrefab);
				view.transform.SetParent(notesPivot.transform, false);
				view.GetComponent<StoryNoteManager>().Initialize(note.GetLocalizedTitleText(), note.GetLocalizedBodyText(), note.IconName);
				reserveCharactersE.Add(CreateDeletionEntry(note.Id, view));
				step.StartPulse(note.DelaySeconds, 1);
				break;
			case NoteDialog.NoteState.delayBeforeDisappear:
				step.StartPulse(note.TextLengthScale, 1);
				break;
			case NoteDialog.NoteState.disappear:
				reserveCharactersE[reserveCharactersE.Count - 1].ViewObject.GetComponent<StoryNoteManager>().DisappearAnimation();
				step.StartPulse(StoryNoteManager.fadeOutTime, 1);
				break;
			case NoteDialog.NoteState.destroy:
				FlushPendingDeletions();
				step.StartPulse(0f, 1);
				break;
		}
	}

	/// <summary>
	/// The input dialog shows; its end of edit (SubmitDialogInputVariable) stores the answer and moves on.
	/// </summary>
	private void PlayReadInputStep(ComponentWrapper step, DialogReadInputStep input)
	{
		if (input.State == DialogReadInputStep.InputState.start)
		{
			GameObject view = Instantiate(dialogReadInputPrefab);
			view.transform.SetParent(readInputPivot.transform, false);
			view.GetComponent<DialogReadInputManager>().Initialize(input, chapterKey, storyNpcs);
			reserveCharactersE.Add(CreateDeletionEntry(input.Id, view));
			step.StartPulse(0f, 1);
		}
		else if (input.State == DialogReadInputStep.InputState.hide)
		{
			FlushPendingDeletions();
			step.StartPulse(0f, 1);
		}
	}

	/// <summary>
	/// An extended choice panel (ChoiceExtendedManager after a choice meta, ChoiceExtendedOneToManyManager after a
	/// one-to-many meta; both step kinds go through the same states) shows its choices priced by that meta; a choice
	/// button moves on, the choice goes back to ink once the panel has slid out, and the panel is removed.
	/// </summary>
	private void PlayExtendedChoiceStep(ComponentWrapper step, ChoiceSequence sequence, ChoiceController oneToMany)
	{
		switch (step.GetComponentState().GetStateName())
		{
			case "show":
				GameObject view = Instantiate(sequence != null ? extendedChoicePrefab : extendedChoiceOneToManyPrefab);
				view.transform.SetParent((sequence != null ? extendedChoicePivot : extendedChoiceOneToManyPivot).transform, false);
				if (sequence != null)
				{
					sequence.SavedState = environmentController;
					view.GetComponent<ChoiceExtendedManager>().Initialize(sequence, chapterKey, GetCachedItems(), storyNpcs);
				}
				else
				{
					oneToMany.Snapshot = ambientConfig;
					view.GetComponent<ChoiceExtendedOneToManyManager>().Initialize(oneToMany, chapterKey, GetCachedItems(), storyNpcs);
				}
				reserveCharactersG.Add(CreateDeletionEntry(step.GetComponentState().Id, view));
				EnableOffscreenRender();
				step.StartPulse(0f, 1);
				break;
			case "waitForInput":
				break;
			case "executeChoice":
				GameObject panel = reserveCharactersG[reserveCharactersG.Count - 1].ViewObject;
				step.StartPulse(sequence != null ? panel.GetComponent<ChoiceExtendedManager>().GetChoiceExecutedAnimationTime() : panel.GetComponent<ChoiceExtendedOneToManyManager>().GetChoiceExecutedAnimationTime(), 1);
				ExecuteStoryChoice((sequence != null ? sequence.ChoiceItems : oneToMany.Choices)[step.GetComponentState().GetStepIndex()]);
				break;
			case "hide":
				StartCoroutine(DeleteObjectsCoroutine2(reserveCharactersG));
				reserveCharactersG = new List<ViewEntry>();
				step.StartPulse(0f, 1);
				break;
			default:
				step.StartPulse(0f, 1);
				break;
		}
	}

	/// <summary>
	/// A chat line is posted in the open chat with its choices; it moves on after its posting time, at a tap
	/// where the chat waits for one, or by a choice, whose own message is posted before ink takes it.
	/// </summary>
	private void PlayChatMessageStep(ComponentWrapper step, StoryChoiceNode message)
	{
		switch (message.State)
		{
			case StoryChoiceNode.DialogState.show:
				step.StartPulse(FindCurrentChat().PushMessage(message, audioController), 1);
				if (message.choices.Count > 0)
				{
					message.Style = environmentController;
					FindCurrentChat().PushChoices(message, chapterKey, GetCachedItems());
				}
				break;
			case StoryChoiceNode.DialogState.waitForInput:
				if (message.choices.Count == 0 && (audioController.IsAutomatic || AppUtilities.AnyTouchEnded()))
				{
					FindCurrentChat().UserInputProcessed();
					step.StartPulse(0f, 1);
				}
				break;
			case StoryChoiceNode.DialogState.executeChoice when message.choices.Count > 0:
				step.StartPulse(FindCurrentChat().PushMessageChoice(message, audioController, message.GetStepIndex()), 1);
				ExecuteStoryChoice(message.choices[message.GetStepIndex()]);
				break;
			default:
				step.StartPulse(0f, 1);
				break;
		}
	}

	/// <summary>
	/// While a step waits for a tap the prompt is shown; a touch that ends fades it out and moves the step on.
	/// </summary>
	private void AdvanceOnTap(ComponentWrapper step)
	{
		if (spawnedObjects.Count == 0)
		{
			GameObject prompt = Instantiate(tapToContinuePrefab);
			prompt.transform.SetParent(tapToContinuePivot.transform, false);
			spawnedObjects.Add(prompt);
		}
		if (AppUtilities.AnyTouchEnded())
		{
			StartCoroutine(LoadStoryRoutine());
			step.StartPulse(0f, 1);
		}
	}

	/// <summary>
	/// The choice's own ink index goes back to ink (the list can skip choices that ink still counts); the meta
	/// that priced it is done with, and the story is saved from the chosen branch on.
	/// </summary>
	private void ExecuteStoryChoice(LocalizedTextTable choice)
	{
		currentStory.ChooseChoiceIndex(choice.CurrentChoice.index);
		ClearStoryTexts();
		ResetPremiumChoiceState();
		SaveStoryProgress();
	}

	/// <summary>
	/// Turns the offscreen character render off while there is no character or frame to draw; the
	/// counterpart of EnableOffscreenRender.
	/// </summary>
	private void DisableOffscreenCameraIfIdle()
	{
		if (sceneFrameCount <= 0 && reserveCharactersG.Count == 0 && activeCharacters.Count == 0 && null != playerCharacterOffscreenRenderCamera && playerCharacterOffscreenRenderCamera.gameObject.activeSelf)
		{
			HidePlayerCharacterRender();
		}
	}

	/// <summary>
	/// Shows the front and back environments with the given name and hides every other one.
	/// </summary>
	private void ShowEnvironment3(string environmentName)
	{
		string resolvedName = chapterKey.Data.ResolveAlias(environmentName);
		for (int i = 0; i < frontEnvironments.Count; i++)
		{
			frontEnvironments[i].gameObject.SetActive(frontEnvironments[i].gameObject.name.Equals(resolvedName));
		}
		for (int i = 0; i < backEnvironments.Count; i++)
		{
			backEnvironments[i].gameObject.SetActive(backEnvironments[i].gameObject.name.Equals(resolvedName));
		}
	}

	/// <summary>
	/// Pans every environment with the given name; returns the move time of the back one, 0 when
	/// none has that name.
	/// </summary>
	private float MoveEnvironment2(string environmentName, HorizontalAlignment alignment, TextSpeed speed, Ease ease)
	{
		string resolvedName = chapterKey.Data.ResolveAlias(environmentName);
		float duration = 0f;
		for (int i = 0; i < frontEnvironments.Count; i++)
		{
			if (frontEnvironments[i].gameObject.name.Equals(resolvedName))
			{
				frontEnvironments[i].SetPosition(alignment, speed, ease);
			}
		}
		for (int i = 0; i < backEnvironments.Count; i++)
		{
			if (backEnvironments[i].gameObject.name.Equals(resolvedName))
			{
				duration = backEnvironments[i].SetPosition(alignment, speed, ease);
			}
		}
		return duration;
	}

	private float MoveEnvironmentVertical3(string environmentName, VerticalPosition position, TextSpeed speed, Ease ease)
	{
		string resolvedName = chapterKey.Data.ResolveAlias(environmentName);
		float duration = 0f;
		for (int i = 0; i < frontEnvironments.Count; i++)
		{
			if (frontEnvironments[i].gameObject.name.Equals(resolvedName))
			{
				frontEnvironments[i].SetPositionVertical(position, speed, ease);
			}
		}
		for (int i = 0; i < backEnvironments.Count; i++)
		{
			if (backEnvironments[i].gameObject.name.Equals(resolvedName))
			{
				duration = backEnvironments[i].SetPositionVertical(position, speed, ease);
			}
		}
		return duration;
	}

	/// <summary>
	/// True when a shown environment layer plays video; looping video layers count only with
	/// includeLooping.
	/// </summary>
	private bool ApplyLayerVisibility(bool includeLooping)
	{
		for (int i = 0; i < environmentLayers.Count; i++)
		{
			if (null != environmentLayers[i] && environmentLayers[i].gameObject.activeSelf && environmentLayers[i].gameObject.name.Contains("layervideo") && (includeLooping || !environmentLayers[i].gameObject.name.Contains("loop")))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Queues the on-demand packs of the current checkpoint; with none to load, the checkpoint step
	/// goes on at once.
	/// </summary>
	private void ClearStoryEntities()
	{
		if (QueueChapterAssetDownloads2() == 0)
		{
			ResetLoadState();
		}
	}

	private void LoadCurrentEnvironment()
	{
		StartCoroutine(ChangeEnvironmentRoutine(EventDispatcher.Instance.GetStringPayload(), false));
	}

	/// <summary>
	/// Nothing happens when there is no show-item step; it is advanced only while it waits for
	/// input.
	/// </summary>
	private void ResumeCameraTransition()
	{
		if (gameSession.FindLastShowItemStep() == null) return;
		RunSafeStoryAction();
		if (gameSession.FindLastShowItemStep().ComponentHasEnded())
		{
			gameSession.FindLastShowItemStep().StartPulse(0f, 1);
		}
	}

	/// <summary>
	/// The payload names the video layer whose clip has ended; that layer is faded out.
	/// </summary>
	private void ApplyCurrentEnvironmentSelection()
	{
		ShowHideEnvironmentLayer3(EventDispatcher.Instance.GetStringPayload(), 1f, 0f, 1f, false, false);
	}

	/// <summary>
	/// The hint shows its text, stays for a time that grows with it, fades out and is hidden.
	/// </summary>
	private void PlayHintStep(ComponentWrapper step, HintBubble hint)
	{
		switch (hint.State)
		{
			case HintBubble.HintState.show:
				hintText.text = hint.GetBodyForLength();
				hintText.alpha = 1f;
				hintText.gameObject.SetActive(true);
				step.StartPulse(0f, 1);
				break;
			case HintBubble.HintState.delayBeforeDisappear:
				step.StartPulse(hint.DisplayTime, 1);
				break;
			case HintBubble.HintState.disappear:
				hintText.DOFade(0f, StoryNoteManager.fadeOutTime);
				step.StartPulse(StoryNoteManager.fadeOutTime, 1);
				break;
			case HintBubble.HintState.destroy:
				hintText.gameObject.SetActive(false);
				step.StartPulse(0f, 1);
				break;
		}
	}

	/// <summary>
	/// A version switch: the version goes into the story's save, which a chapter's load reads back, and into the
	/// systems that read it while the chapter plays. The delay and dynamic meta switches have no version here.
	/// </summary>
	private void PlayVersionStep(ComponentWrapper step)
	{
		PlayerProfile data = Account.Current.GetActiveStory2(-1).Data;
		switch (step.GetComponentStatus())
		{
			case StoryStep3.StepKind.useLayersV2:
				data.SetLoadVersion(2);
				StoryEnvironmentLayerManager.SetLayersSystemVersion(2);
				break;
			case StoryStep3.StepKind.useLayersV3:
				data.SetLoadVersion(3);
				StoryEnvironmentLayerManager.SetLayersSystemVersion(3);
				break;
			case StoryStep3.StepKind.useMappingV2:
				data.SetMaterialVersion(2);
				break;
			case StoryStep3.StepKind.useEnvmoveV2:
				data.SetEffectVersion(2);
				break;
			case StoryStep3.StepKind.useFadersV2:
				data.SetDataVersion(2);
				break;
			case StoryStep3.StepKind.useEmotionsV2:
				data.SetEmoteVersion(2);
				NonPlayerCharacterManager.SetEmotionsSystemVersion(2);
				PlayerCharacterManager.SetEmotionsSystemVersion(2);
				break;
			case StoryStep3.StepKind.useAvatarConfigV2:
				data.SetAccessoryVersion(2);
				break;
			case StoryStep3.StepKind.useVideoV2:
				data.SetVideoVersion(2);
				break;
			case StoryStep3.StepKind.useAnimV2:
				data.SetAudioVersion(2);
				ImageFrameAnimation.SetAnimationSystemVersionOverride(2);
				break;
			case StoryStep3.StepKind.useTranslationV2:
				data.SetTransitionVersion(2);
				AnimationTranslation.SetTranslationSystemVersion(2);
				break;
		}
		step.StartPulse(0f, 1);
	}
}
