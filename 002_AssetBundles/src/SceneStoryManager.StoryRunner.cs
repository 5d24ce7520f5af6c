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
		for (int i = 0; i < backEnvironments.Count; i++)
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
		Account.Current.GetSnapshot(-1).Data.CompletionRatio = 1f;
		Account.Current.ActiveSlot = -1;
		SceneRewardManager.storyHeader = storyHeader;
		SaveStoryProgress();
		ApplyInkStatVariables();
		// Stats are copied from index 0 up. Each index takes either the chapter slot value or the
		// header default.
		for (int i = 0; i < anthology.header.inkStatVariables.Count; i++)
		{
			if (StoryVariables.HasVariableValue(anthology.header.inkStatVariables[i]))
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
		int checkpointIndex = gameSession.GetLastStep().AsCheckpointLoader().checkpointIndex;
		for (int chapterIndex = Account.Current.GetActiveStory2(-1).State.Progress[0], packIndex = 0; packIndex < storyHeader.chapterAssetPacks[chapterIndex].assetPacks.Count; packIndex++)
		{
			if (storyHeader.chapterAssetPacks[chapterIndex].assetPacks[packIndex].index >= 0 && true == DisplayQualityManager.IsAssetPackDisabled(storyHeader.chapterAssetPacks[chapterIndex]) &&
				null != storyHeader.chapterAssetPacks[chapterIndex].assetPacks[packIndex].onDemandResourcesCheckpoints &&
				storyHeader.chapterAssetPacks[chapterIndex].assetPacks[packIndex].onDemandResourcesCheckpoints.Count > 0)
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
		if (queuedCount > 0)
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
		for (int i = 0; i < frontEnvironments.Count; i++)
		{
			if (frontEnvironments[i].gameObject.name.Equals(resolvedName))
			{
				frontEnvironments[i].Flip(flipDuration);
			}
		}
		for (int i = 0; i < backEnvironments.Count; i++)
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
	/// Per frame: once the newest step is done and ink is not paused, ink's next line becomes a step (a story
	/// loaded at a line makes that line's step again first, with its choices); steps queued by AddLine join the
	/// list once the frame's pulses have run; then each step plays the part of its state, unless it is done or a
	/// delayed pulse is still on its way to it.
	/// </summary>
	private void UpdateStoryState()
	{
		if (gameSession.IsFinished() && !inkInterpretingIsPaused)
		{
			if (gameSession.GetStepCount() == 0 && currentStory.currentText.Length > 0)
			{
				// A story loaded at a line (a new one has none): the line on screen is made again with its choices.
				gameSession.ApplyStoryLines(currentStory, false, false, true, true);
			}
			else if (currentStory.canContinue)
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
		for (int i = 0; i < gameSession.GetStepCount(); i++)
		{
			if (!gameSession.GetStep(i).IsDeferred() && !gameSession.GetStep(i).ComponentIsNullOrEnded())
			{
				PlayStoryStep(gameSession.GetStep(i));
			}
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
				PlayNarratorStep(step, step.AsStoryChoiceDialog());
				break;
			case StoryStep3.StepKind.dialogTitle:
				PlayTitleStep(step, step.AsDialogueCommand());
				break;
			case StoryStep3.StepKind.dialogNonPlayerCharacter:
				PlayNonPlayerCharacterStep(step, step.AsDialogLine());
				break;
			case StoryStep3.StepKind.dialogPlayerCharacter:
				PlayPlayerCharacterStep(step, step.AsDialogStep());
				break;
			case StoryStep3.StepKind.noteShow:
				PlayNoteStep(step, step.AsNoteDialog());
				break;
			case StoryStep3.StepKind.readInput:
				PlayReadInputStep(step, step.AsDialogReadInputStep());
				break;
			case StoryStep3.StepKind.choiceMeta:
				// The meta prices the choices of the next dialog; it is kept in the save until a choice is made.
				environmentController = step.AsStoryStepChoiceMeta();
				Account.Current.GetActiveStory2(-1).Data.SetChatMetadata(environmentController.rawData);
				if (environmentController.HasPositiveCost())
				{
					ApplicationFocusManager.Activate();
				}
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.choiceMetaOneToMany:
				// The same for the choices of a one-to-many panel.
				ambientConfig = step.AsStoryStepChoice();
				Account.Current.GetActiveStory2(-1).Data.SetChatMetaOther(ambientConfig.RawData);
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.choiceExtended:
				PlayExtendedChoiceStep(step, step.AsChoiceSequence(), null);
				break;
			case StoryStep3.StepKind.choiceExtendedOneToMany:
				PlayExtendedChoiceStep(step, null, step.AsChoiceController());
				break;
			case StoryStep3.StepKind.chatMeta:
				// The chat's settings, kept in the save for the chat that opens after it.
				audioController = step.AsStoryChatMessageLogPrefixNo();
				Account.Current.GetActiveStory2(-1).Data.ChatMeta = audioController.RawArguments;
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.chatOpen:
				chatSequence = step.AsChatOpenCommand();
				Account.Current.GetActiveStory2(-1).Data.ChatOpening = chatSequence.RawArguments;
				ShowStoryChat(0);
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.chatMessage:
				PlayChatMessageStep(step, step.AsStoryChoiceNode());
				break;
			case StoryStep3.StepKind.chatClose when step.AsChatStep().CurrentState == ChatStep.ChatStepState.delay:
				FindCurrentChat().DisappearAnimation();
				step.StartPulse(0.35f * GameBalanceConfig.Instance.GetBaseSpeed(), 1);
				break;
			case StoryStep3.StepKind.chatClose when step.AsChatStep().CurrentState == ChatStep.ChatStepState.destroy:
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
			// Staging: environments, layers, timing, titles and assets.
			case StoryStep3.StepKind.chapterStart:
				// The chapter's first line follows; its start shows nothing of its own.
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.environmentSet:
				PlayEnvironmentSetStep(step, step.AsEnvironmentSetStep());
				break;
			case StoryStep3.StepKind.environmentFlip:
				FlipEnvironmentByName(step.AsProgressStep2().TargetId, step.AsProgressStep2().ScaleFactor);
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.environmentMove:
				PlayEnvironmentMoveStep(step, step.AsEnvironmentMoveAction());
				break;
			case StoryStep3.StepKind.environmentMoveVertical:
				PlayEnvironmentMoveVerticalStep(step, step.AsStoryStep2());
				break;
			case StoryStep3.StepKind.environmentFade:
				PlayEnvironmentFadeStep(step, step.AsEnvironmentFade());
				break;
			case StoryStep3.StepKind.environmentFadeSrc:
				// The colour layer covers the environment and stays.
				FadeToLayer(step.AsFadeStep2().FadeColor, step.AsFadeStep2().FadeTime);
				PlayStagingEffects(step.AsFadeStep2().Music, false, "", step.AsFadeStep2().Sfx, step.AsFadeStep2().SfxLoop, -1f);
				step.StartPulse(step.AsFadeStep2().FadeTime, 1);
				break;
			case StoryStep3.StepKind.environmentFadeDst:
				// The colour layer fades away from the environment.
				FadeOutLayerByName(step.AsFadeStep().FadeColor, step.AsFadeStep().Duration);
				PlayStagingEffects(step.AsFadeStep().Music, false, "", step.AsFadeStep().Sfx, step.AsFadeStep().SfxLoop, -1f);
				step.StartPulse(step.AsFadeStep().Duration, 1);
				break;
			case StoryStep3.StepKind.layerShow:
				PlayLayerShowStep(step, step.AsLayerShowCommandLogPrefixNo());
				break;
			case StoryStep3.StepKind.layerHide:
				PlayLayerHideStep(step, step.AsLayerHideCommand());
				break;
			case StoryStep3.StepKind.layerUtil:
				PlayLayerUtilStep(step, step.AsSceneCommandLogPrefixNo());
				break;
			case StoryStep3.StepKind.shakeScreen:
				PlayStagingEffects("", false, "", step.AsScreenShakeStepLogPrefixNo().SfxName, step.AsScreenShakeStepLogPrefixNo().LoopSfx, step.AsScreenShakeStepLogPrefixNo().Duration);
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.delay:
				step.StartPulse(step.AsDelayCommand().Time, 1);
				break;
			case StoryStep3.StepKind.chatDelay:
				step.StartPulse(step.AsDelayCommand2LogPrefixNo().Duration, 1);
				break;
			case StoryStep3.StepKind.subtitleShow:
				PlaySubtitleStep(step, step.AsSubtitleItem());
				break;
			case StoryStep3.StepKind.storyLogo:
				PlayStoryLogoStep(step, step.AsDialogueStep());
				break;
			case StoryStep3.StepKind.takeEnvSnapshot:
				// The environment, its position and the ambient are kept in the save until a restore.
				Account.Current.GetActiveStory2(-1).Data.BuildEnvironmentSummary();
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.restoreEnvSnapshot:
				Account.Current.GetActiveStory2(-1).Data.ParseEnvironmentSummary();
				ApplyInstantEnvironmentAndAmbient(Account.Current.GetActiveStory2(-1).Data.Environment, Account.Current.GetActiveStory2(-1).Data.Ambience, Account.Current.GetActiveStory2(-1).Data.EpisodePosition);
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.prepareVideo:
				// Each video layer is shown unseen, which only prepares its video; a later layer show plays it.
				for (int i = 0; i < step.AsPrepareVideoStepLogPrefixNo().ExtractedIds.Count; i++)
				{
					ShowHideEnvironmentLayer3(step.AsPrepareVideoStepLogPrefixNo().ExtractedIds[i], 0f, 1f, 0f, true, true);
				}
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.preloadAsset:
				// The chapter's packs are loaded with it, so there is nothing more to load here.
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.cacheAssetPack:
				// The pack's bundle stays loaded when its last user lets it go, until it is uncached.
				AssetsManager.CacheAssetBundle(AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.AssetBundleStoryAssetPack, step.AsStoryStep().StoryNumber, step.AsStoryStep().Id5));
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.uncacheAssetPack:
				AssetsManager.UncacheAssetBundle(AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.AssetBundleStoryAssetPack, storyHeader.index, step.AsUncacheAssetPackTask().AssetPackId));
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.onDemandResoucesCheckpointHit:
				PlayCheckpointStep(step, step.AsCheckpointLoader());
				break;
			// Audio and the chapter language: music, ambience and effects play at once, and the save keeps what a resumed chapter plays again.
			case StoryStep3.StepKind.playAmbient:
				// The ambience plays under its mapped name; the save keeps the chapter's own id, as the resume maps it again.
				TimedSoundCue ambientCue = step.AsTimedSoundCue();
				AudioManager.Instance.PlayAmbient(chapterKey.Data.ResolveAlias(ambientCue.CueId), ambientCue.Duration);
				Account.Current.GetActiveStory2(-1).Data.Ambience = ambientCue.CueId;
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.stopAmbient:
				AudioManager.Instance.KillAmbient("", step.AsTimedCondition().TimeLimit);
				Account.Current.GetActiveStory2(-1).Data.Ambience = "";
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.playMusic:
				MusicCue musicCue = step.AsMusicCue();
				AudioManager.Instance.PlayMusic(musicCue.Id3, musicCue.IsLooping, musicCue.Duration, false);
				Account.Current.GetActiveStory2(-1).Data.Music = musicCue.Id3;
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.stopMusic:
				// Without an id every music stops; with one, only that music, and the save forgets only the music that stopped.
				StopMusicStep musicStop = step.AsStopMusicStep();
				AudioManager.Instance.KillMusic(musicStop.musicId, musicStop.fadeDuration);
				if (musicStop.musicId.Length == 0 || musicStop.musicId.Equals(Account.Current.GetActiveStory2(-1).Data.Music))
				{
					Account.Current.GetActiveStory2(-1).Data.Music = "";
				}
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.fadeMusic:
				FadeMusicAction musicFade = step.AsFadeMusicAction();
				AudioManager.Instance.FadeMusic(musicFade.TargetVolume, musicFade.FadeTime);
				Account.Current.GetActiveStory2(-1).Data.MusicVolume = musicFade.TargetVolume;
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.playSfx:
				// An effect plays once or loops, over its fade time, after its delay; a copy of it still playing stops first.
				SfxCommand sfxCue = step.AsSfxCommandLogPrefixNo();
				if (sfxCue.Looping)
				{
					AudioManager.Instance.PlaySfxLooped(sfxCue.Id2, true, sfxCue.Time, sfxCue.Delay);
				}
				else
				{
					AudioManager.Instance.PlaySfxNoLoop(sfxCue.Id2, true, sfxCue.Time, sfxCue.Delay);
				}
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.stopSfx:
				AudioManager.Instance.KillSfx(step.AsWaitConditionLogPrefixNo().TargetId, step.AsWaitConditionLogPrefixNo().TimeoutSeconds);
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.defaultLang:
				// Reading the line set the chapter's language; the save keeps it for a chapter resumed past that line.
				Account.Current.GetActiveStory2(-1).Data.Language = step.AsLanguageCondition().LanguageCode;
				step.StartPulse(0f, 1);
				break;
			// Characters and the player's avatar.
			case StoryStep3.StepKind.npcFromAvatar:
				// A character dressed as the player's avatar, in the parts the line names instead.
				AvatarStep2 npcFromAvatar = step.AsAvatarStep2();
				Account.Current.GetActiveStory2(-1).Data.SetAvatarOutfit(npcFromAvatar.IdTag, npcFromAvatar.ClothesTag, npcFromAvatar.HairTag, npcFromAvatar.TrinketTag, npcFromAvatar.OverlayTag);
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.npcPropEnable:
				// The characters' props (their overlays) in the save's pool, worn from the next character shown on.
				Account.Current.GetActiveStory2(-1).Data.AddNpcPoolEntries(step.AsNpcPropEnableAction().NpcIds);
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.npcPropDisable:
				Account.Current.GetActiveStory2(-1).Data.PruneNpcPool(step.AsNpcPropDisableTask().Ids);
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.npcPropIgnore:
				Account.Current.GetActiveStory2(-1).Data.AddIgnoredNpcs(step.AsStepTrackerLogPrefixNo().TargetIds);
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.npcPropIgnoreClear:
				Account.Current.GetActiveStory2(-1).Data.ClearIgnoredNpcs();
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.npcHideDialog:
				// The characters on screen lose their bubbles; the step goes on after its delay.
				for (int i = 0; i < reserveCharactersF.Count; i++)
				{
					reserveCharactersF[i].ViewObject.GetComponent<NonPlayerCharacterManager>().DestroyDialogs();
				}
				step.StartPulse(step.AsDelayStep().delaySeconds, 1);
				break;
			case StoryStep3.StepKind.npcFadeOut when step.AsFadeOutAction().State == FadeOutAction.FadeOutState.start:
				// The characters on screen fade out over the step's time, are removed, and the step waits its delay.
				for (int i = 0; i < reserveCharactersF.Count; i++)
				{
					reserveCharactersF[i].ViewObject.GetComponent<NonPlayerCharacterManager>().FadeOut(step.AsFadeOutAction().Duration);
				}
				step.StartPulse(step.AsFadeOutAction().Duration, 1);
				break;
			case StoryStep3.StepKind.npcFadeOut when step.AsFadeOutAction().State == FadeOutAction.FadeOutState.fadeOutDone:
				StartCoroutine(DeleteObjectsCoroutine2(reserveCharactersF));
				reserveCharactersF = new List<ViewEntry>();
				step.StartPulse(step.AsFadeOutAction().Delay, 1);
				break;
			case StoryStep3.StepKind.npcFadeIn:
				// The next character to appear fades in over the step's time.
				NonPlayerCharacterManager.SetCustomFadeInTime(step.AsFadeInAction().Duration);
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.emotionLoopStart:
				EmotionLoopManager.RegisterEmotionLoop(step.AsEmotionLoopStep());
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.emotionLoopEnd:
				EmotionLoopManager.UnregisterEmotionLoop(step.AsEmotionIdStepLogPrefixNo().ObjectId);
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.avatarConfig:
				PlayAvatarConfigStep(step.AsAvatarStep3());
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.tryAvatarConfig:
				PlayTryAvatarConfigStep(step.AsAvatarConfigTask());
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.avatarSetup when step.AsAvatarSetupAction().State == AvatarSetupAction.AvatarSetupState.start:
				// The avatar editor opens with the step's choices; its closing (HandleAvatarScreenClosed) moves on.
				OnAvatarClick();
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.avatarSetup:
				// avatarConfig: the editor is open.
				break;
			case StoryStep3.StepKind.avatarLock:
			case StoryStep3.StepKind.avatarUnlock:
				Account.Current.GetActiveStory2(-1).Data.LockState = step.GetComponentStatus() == StoryStep3.StepKind.avatarLock ? 1 : 0;
				SetAvatarInteractable(Account.Current.GetActiveStory2(-1).Data.LockState == 1 || Account.Current.GetActiveStory2(-1).Data.InkName.Length > 0);
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.addAvatarComponent:
				// The avatar wears each part that the step names, and those the story unlocks are the player's from then on.
				AvatarOutfitStep add = step.AsAvatarOutfitStep();
				ForEachAvatarPart((part, name) => ApplyAvatarComponent(part, name, ""), add.Body, add.Hair, add.Clothes, add.Face, add.Trinkets, add.Overlays);
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.removeAvatarComponent:
				PlayRemoveAvatarComponentStep(step.AsAvatarDressingStep());
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.hideAvatarComponent:
				AvatarHideStep hide = step.AsAvatarHideStep();
				ForEachAvatarPart(UpdateAvatarConfiguration, hide.Body, hide.Hair, hide.Clothes, hide.Face, hide.Trinkets, hide.Overlays);
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.unhideAvatarComponent:
				AvatarOutfitStep2 unhide = step.AsAvatarOutfitStep2();
				ForEachAvatarPart((part, name) => Account.Current.GetActiveStory2(-1).Data.RemoveHiddenAccessory(name), unhide.Body, unhide.Hair, unhide.Clothes, unhide.Face, unhide.Trinkets, unhide.Overlays);
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.takeAvatarSnapshot:
				// The chosen parts of the avatar into the snapshot; a persistent one outlives its restore.
				AvatarSnapshotTask2 take = step.AsAvatarSnapshotTask2();
				Account.Current.GetActiveStory2(-1).Data.RestoreAvatar(take.PersistentId, take.TargetIndex, take.IncludeHair, take.IncludeBody, take.IncludeClothes, take.IncludeFace, take.IncludeTrinkets, take.IncludeOverlay);
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.restoreAvatarSnapshot:
				Account.Current.GetActiveStory2(-1).Data.CommitAvatar(step.AsAvatarSnapshotTask().SnapshotIndex);
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.takeAndRestoreAvatarSnapshot:
				// The current avatar gets the chosen parts of the avatar back, and only those.
				AvatarTargetStep takeAndRestore = step.AsAvatarTargetStep();
				Account.Current.GetActiveStory2(-1).Data.ClearAvatarSlots(takeAndRestore.HasHair, takeAndRestore.HasBody, takeAndRestore.HasClothes, takeAndRestore.HasFace, takeAndRestore.HasTrinket, takeAndRestore.HasOverlay);
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.setAvatar:
				PlaySetAvatarStep(step.AsAvatarSyncTask());
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.syncAvatar:
				SyncAvatarCommand sync = step.AsSyncAvatarCommand();
				Account.Current.GetActiveStory2(-1).Data.CopyAvatarSlots(sync.SourceIndex, sync.TargetIndex, sync.TargetsHair, sync.TargetsBody, sync.TargetsClothes, sync.TargetsFace, sync.TargetsTrinket, sync.TargetsOverlay);
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.setPov:
				Account.Current.GetActiveStory2(-1).Data.PointOfView = step.AsSetPovStep().characterId;
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.enableAvatarExtension:
				Account.Current.GetActiveStory2(-1).Data.GetCurrentAvatar().AddExtensionOnce(step.AsAvatarStep().AvatarId);
				ShowAvatarExtensions();
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.disableAvatarExtension:
				Account.Current.GetActiveStory2(-1).Data.GetCurrentAvatar().RemoveExtension(step.AsIdentifiedStep().Identifier);
				ShowAvatarExtensions();
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.invokeAvatarExtension:
				// The player's extension plays on screen; the step goes on after its time.
				for (int i = 0; i < activeCharacters.Count; i++)
				{
					activeCharacters[i].ViewObject.GetComponent<PlayerCharacterManager>().InvokeExtension(step.AsTimedStepLogViaInternal().StepId);
				}
				step.StartPulse(step.AsTimedStepLogViaInternal().TimeLimit, 1);
				break;
			// Items, stats and the ink variables.
			case StoryStep3.StepKind.giveItem:
			case StoryStep3.StepKind.useItem:
			case StoryStep3.StepKind.showItem:
				PlayItemDialogStep(step);
				break;
			case StoryStep3.StepKind.incStat:
				PlayIncStatStep(step, step.AsElementStep());
				break;
			case StoryStep3.StepKind.exportVars when step.AsStoryStepExportVars().State == StoryStepExportVars.ExportState.start:
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.setVar:
			case StoryStep3.StepKind.getVar:
			case StoryStep3.StepKind.strContains:
			case StoryStep3.StepKind.getRandomInt:
			case StoryStep3.StepKind.setBit:
			case StoryStep3.StepKind.isBitSet:
			case StoryStep3.StepKind.choiceExecuted:
			case StoryStep3.StepKind.hasAvatarComponent:
			case StoryStep3.StepKind.exportVars:
			case StoryStep3.StepKind.importVars:
			case StoryStep3.StepKind.importSettings:
			case StoryStep3.StepKind.addMappingInfo:
			case StoryStep3.StepKind.removeMappingInfo:
			case StoryStep3.StepKind.achievementIsUnlocked:
				PlayVariableStep(step);
				break;
			case StoryStep3.StepKind.achievementUnlock:
				PlayAchievementUnlockStep(step, step.AsBackendWaitAction());
				break;
			// Ads, hints, notifications, saved cutscenes and the version switches.
			case StoryStep3.StepKind.showAds:
			case StoryStep3.StepKind.hideAds:
				// The chapter's ads are off on this build (the ad system never starts): no ad shows or hides.
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.showHints:
			case StoryStep3.StepKind.hideHints:
				// The save's hints flag: while it is on, the choices show their hint tags.
				Account.Current.GetActiveStory2(-1).Data.ShotCount = step.GetComponentStatus() == StoryStep3.StepKind.showHints ? 1 : 0;
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.hintShow:
				PlayHintStep(step, step.AsHintBubble());
				break;
			case StoryStep3.StepKind.sendNotif:
				// Queued for the game's scheduler of story notifications.
				EntryQueue.PostponeStoryNotification(step.AsNotificationTask());
				step.StartPulse(0f, 1);
				break;
			case StoryStep3.StepKind.saveCutscene:
				// The scene from here on can be saved from the save-cutscene button (OnSaveCutsceneClick) until it hides.
				interactionCounter = step.AsCutsceneStepLogViaInternal();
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
				AudioManager.Instance.PlaySfx(dialog.HintText);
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
				AudioManager.Instance.PlaySfx(title.CombinedText, title.SfxLoop);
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
	/// The other characters leave; the speaking character comes in from the right unless she is on screen, shows the line's
	/// bubble, emotion and sound, waits for a tap and stays.
	/// </summary>
	private void PlayNonPlayerCharacterStep(ComponentWrapper step, DialogLine line)
	{
		switch (line.CurrentPhase)
		{
			case DialogLine.DialogPhase.showCharacter:
				RemoveAssetPacksByName(line.Flags);
				if (reserveCharactersF.Count == 0)
				{
					GameObject view = Instantiate(AssetsManager.Instance.nonPlayerCharacterPrefab);
					view.transform.SetParent(nonPlayerCharacterPivot.transform, false);
					view.GetComponent<NonPlayerCharacterManager>().Initialize(chapterKey.Data.ResolveAlias(line.Flags), chapterKey.Data.FilterNpcPool(), SlideDirection.right);
					view.GetComponent<NonPlayerCharacterManager>().AnimateAppearance(StoryAnimation.animationStoryAppearFromRight);
					reserveCharactersF.Add(CreateDeletionEntry(line.Flags, view));
				}
				NonPlayerCharacterManager character = reserveCharactersF[0].ViewObject.GetComponent<NonPlayerCharacterManager>();
				character.ShowDialog(dialogNonPlayerCharacterPrefab, line, ViewAnimation.animationAppear);
				character.SetEmotion(AssetAvatarComponent.ParseEnumValue13(line.FaceExpression), PopupAppearMode.appearDelayed, AssetAvatarComponent.ParseEnumValue13(line.BodyExpression));
				AudioManager.Instance.PlaySfx(line.Tag);
				step.StartPulse(0f, 1);
				break;
			case DialogLine.DialogPhase.waitForInput:
				AdvanceOnTap(step);
				break;
			default:
				step.StartPulse(0f, 1);
				break;
		}
	}

	/// <summary>
	/// The player's avatar comes in from the left with the line's bubble, emotion, sound and choices, priced by the
	/// meta before it; a tap or a choice moves on, and the avatar leaves.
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
				character.SetEmotion(AssetAvatarComponent.ParseEnumValue13(dialog.SpeakerEmotion), AppearAnimation.appearDelayed, AssetAvatarComponent.ParseEnumValue13(dialog.PortraitEmotion));
				AudioManager.Instance.PlaySfx(dialog.DialogText);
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
	/// A chat line is posted in the open chat with its sound and choices; it moves on after its posting time, at a tap
	/// where the chat waits for one, or by a choice, whose own message is posted before ink takes it.
	/// </summary>
	private void PlayChatMessageStep(ComponentWrapper step, StoryChoiceNode message)
	{
		switch (message.State)
		{
			case StoryChoiceNode.DialogState.show:
				step.StartPulse(FindCurrentChat().PushMessage(message, audioController), 1);
				AudioManager.Instance.PlaySfx(message.Title);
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
	/// The step's colour layer covers the scene; behind it the environment is shown at its position with its zoom,
	/// flip, layers and sound, and kept in the save as the chapter's load reads it; the colour layer then
	/// fades away.
	/// </summary>
	private void PlayEnvironmentSetStep(ComponentWrapper step, EnvironmentSetStep set)
	{
		switch (set.state)
		{
			case EnvironmentSetStep.EnvironmentSetStepState.start:
				FadeToLayer(set.fade2.Key, set.timeIn);
				step.StartPulse(set.timeIn, 1);
				break;
			case EnvironmentSetStep.EnvironmentSetStepState.changeEnvironment:
				ApplyInstantEnvironmentAndAmbient(set.id2, set.ambience, (int)set.position);
				if (IsLayerNameMapped(set.id2))
				{
					MoveEnvironmentVertical3(set.id2, set.positionVertical, TextSpeed.immediate, Ease.InOutCubic);
					if (set.flip2 != 0f)
					{
						FlipEnvironmentByName(set.id2, set.flip2);
					}
					Account.Current.GetActiveStory2(-1).Data.EpisodePositionVersion = (int)set.positionVertical;
					// The environment now covers the empty background that the pre-warm fader hid since the load.
					preWarmFader.gameObject.SetActive(false);
				}
				for (int i = 0; i < set.layersShown.Count; i++)
				{
					ShowStoryLayer(set.layersShown[i], 0f, 1f, 0f, true, false);
				}
				for (int i = 0; i < set.layersHidden.Count; i++)
				{
					ShowStoryLayer(set.layersHidden[i], 1f, 0f, 0f, false, false);
				}
				PlayStagingEffects(set.music, set.musicLoop, "", set.sfx2, set.sfxLoop, -1f);
				step.StartPulse(0f, 1);
				break;
			case EnvironmentSetStep.EnvironmentSetStepState.changeEnvironmentVideoPrepared:
				FadeOutLayerByName(set.fade2.Value, set.timeOut);
				if (set.zoom2 != null)
				{
					ZoomToEnvironment(set.id2, set.zoom2.ScaleX, set.timeOut);
				}
				step.StartPulse(set.timeOut, 1);
				break;
			case EnvironmentSetStep.EnvironmentSetStepState.attemptToShowAd:
				// The chapter's ads are off on this build (the ad system never starts): the step is done.
				step.StartPulse(0f, EnvironmentSetStep.EnvironmentSetStepState.done - set.state);
				break;
		}
	}

	/// <summary>
	/// The shown environment pans to the step's position at its speed; the next line waits for the move, or for the
	/// step's own wait.
	/// </summary>
	private void PlayEnvironmentMoveStep(ComponentWrapper step, EnvironmentMoveAction move)
	{
		float moveTime = MoveEnvironment2(Account.Current.GetActiveStory2(-1).Data.Environment, move.Position, move.MoveSpeed, Ease.InOutCubic);
		Account.Current.GetActiveStory2(-1).Data.EpisodePosition = (int)move.Position;
		PlayStagingEffects(move.MusicName, false, "", move.SfxName, move.SfxLoop, -1f);
		step.StartPulse(move.WaitSeconds >= 0f ? move.WaitSeconds : moveTime, 1);
	}

	private void PlayEnvironmentMoveVerticalStep(ComponentWrapper step, StoryStep2 move)
	{
		float moveTime = MoveEnvironmentVertical3(Account.Current.GetActiveStory2(-1).Data.Environment, move.PositionVertical, move.MoveSpeed, Ease.InOutCubic);
		Account.Current.GetActiveStory2(-1).Data.EpisodePositionVersion = (int)move.PositionVertical;
		PlayStagingEffects(move.MusicTrack, false, "", move.SfxName, move.SfxLoop, -1f);
		step.StartPulse(move.WaitTime >= 0f ? move.WaitTime : moveTime, 1);
	}

	/// <summary>
	/// The colour layer covers the environment and fades away again, each over the step's time.
	/// </summary>
	private void PlayEnvironmentFadeStep(ComponentWrapper step, EnvironmentFade fade)
	{
		if (fade.CurrentPhase == EnvironmentFade.FadePhase.fadeIn)
		{
			FadeToLayer(fade.FadeColor, fade.FadeTime);
			PlayStagingEffects(fade.Music, false, "", fade.SoundEffect, fade.LoopSfx, -1f);
		}
		else
		{
			FadeOutLayerByName(fade.FadeColor, fade.FadeTime);
		}
		step.StartPulse(fade.FadeTime, 1);
	}

	/// <summary>
	/// The layers fade from one alpha to the other over the step's time and are kept in the save (pinned when
	/// persistent); the next line waits for the step's delay.
	/// </summary>
	private void PlayLayerShowStep(ComponentWrapper step, LayerShowCommand show)
	{
		for (int i = 0; i < show.Ids.Count; i++)
		{
			ShowStoryLayer(show.Ids[i], show.StartAlpha, show.EndAlpha, show.Duration, true, show.Persistent);
		}
		PlayStagingEffects(show.MusicFile, show.MusicLoop, show.AmbientFile, show.SfxFile, show.SfxLoop, show.ShakeIntensity);
		step.StartPulse(show.Delay, 1);
	}

	private void PlayLayerHideStep(ComponentWrapper step, LayerHideCommand hide)
	{
		for (int i = 0; i < hide.Ids.Count; i++)
		{
			ShowStoryLayer(hide.Ids[i], hide.StartAlpha, hide.EndAlpha, hide.Time, false, hide.IsPersistent);
		}
		PlayStagingEffects(hide.Music, hide.MusicLoop, hide.Ambience, hide.Sfx, hide.SfxLoop, hide.ShakeScreen);
		step.StartPulse(hide.Delay, 1);
	}

	private void PlayLayerUtilStep(ComponentWrapper step, SceneCommand layers)
	{
		for (int i = 0; i < layers.ShowTargets.Count; i++)
		{
			ShowStoryLayer(layers.ShowTargets[i], 0f, 1f, layers.Duration, true, layers.Persistent);
		}
		for (int i = 0; i < layers.HideTargets.Count; i++)
		{
			ShowStoryLayer(layers.HideTargets[i], 1f, 0f, layers.Duration, false, layers.Persistent);
		}
		PlayStagingEffects(layers.Music, layers.MusicLoop, layers.Ambience, layers.Sfx, layers.SfxLoop, layers.ShakeScreen);
		step.StartPulse(layers.Delay, 1);
	}

	/// <summary>
	/// Shows or hides an environment layer, fading from one alpha to the other over the time, and keeps it in the
	/// save's shown or hidden layers.
	/// </summary>
	private void ShowStoryLayer(string layerName, float fromAlpha, float toAlpha, float time, bool show, bool pinned)
	{
		ShowHideEnvironmentLayer3(layerName, fromAlpha, toAlpha, time, show, false);
		if (show)
		{
			Account.Current.GetActiveStory2(-1).Data.AddEnvironmentLayer(layerName, pinned);
		}
		else
		{
			Account.Current.GetActiveStory2(-1).Data.ToggleEnvironment(layerName, pinned);
		}
	}

	/// <summary>
	/// The music, ambient and sound effect that a staging step names start with it (music and ambient kept in the
	/// save, as the chapter's load plays them), and the environments shake for the time given (none when negative).
	/// </summary>
	private void PlayStagingEffects(string music, bool musicLoop, string ambience, string sfx, bool sfxLoop, float shakeTime)
	{
		if (music.Length > 0)
		{
			AudioManager.Instance.PlayMusic(music, musicLoop, 1f, false);
			Account.Current.GetActiveStory2(-1).Data.Music = music;
		}
		if (ambience.Length > 0)
		{
			AudioManager.Instance.PlayAmbient(chapterKey.Data.ResolveAlias(ambience), 1f);
			Account.Current.GetActiveStory2(-1).Data.Ambience = ambience;
		}
		if (sfx.Length > 0)
		{
			AudioManager.Instance.PlaySfx(sfx, sfxLoop);
		}
		if (shakeTime >= 0f)
		{
			animationShakeEnvironmentFront.animationTime = shakeTime;
			animationShakeEnvironmentFront.PlayAnimation();
			animationShakeEnvironmentBack.animationTime = shakeTime;
			animationShakeEnvironmentBack.PlayAnimation();
		}
	}

	/// <summary>
	/// The subtitle shows for its reading time (or the step's wait), fades out and is removed.
	/// </summary>
	private void PlaySubtitleStep(ComponentWrapper step, SubtitleItem subtitle)
	{
		switch (subtitle.State)
		{
			case SubtitleItem.SubtitleState.show:
				GameObject view = Instantiate(subtitleStoryPrefab);
				view.transform.SetParent(subtitlesPivot.transform, false);
				view.GetComponent<StorySubtitleManager>().Initialize(subtitle.GetDisplayText());
				reserveCharactersE.Add(CreateDeletionEntry(subtitle.Id, view));
				step.StartPulse(subtitle.WaitSeconds >= 0f ? subtitle.WaitSeconds : subtitle.ReadingTime, 1);
				break;
			case SubtitleItem.SubtitleState.disappear:
				reserveCharactersE[reserveCharactersE.Count - 1].ViewObject.GetComponent<StorySubtitleManager>().DisappearAnimation();
				step.StartPulse(StorySubtitleManager.fadeOutTime, 1);
				break;
			case SubtitleItem.SubtitleState.destroy:
				FlushPendingDeletions();
				step.StartPulse(0f, 1);
				break;
		}
	}

	/// <summary>
	/// The story's logo named by the step fades in over the title pivot, waits for a tap and fades out.
	/// </summary>
	private void PlayStoryLogoStep(ComponentWrapper step, DialogueStep logo)
	{
		switch (logo.currentState)
		{
			case DialogueStep.DialogueStepState.show:
				GameObject view = Instantiate(storyLogoPrefab);
				view.transform.SetParent(titleDialogPivot.transform, false);
				view.GetComponent<StoryLogoManager>().Initialize(availableStoryLogos.Find(sprite => sprite.name.Equals(logo.targetId)));
				view.GetComponent<StoryLogoManager>().AppearAnimation();
				reserveCharactersA.Add(CreateDeletionEntry(logo.targetId, view));
				step.StartPulse(0f, 1);
				break;
			case DialogueStep.DialogueStepState.showDialog:
				step.StartPulse(0f, 1);
				break;
			case DialogueStep.DialogueStepState.waitForInput:
				AdvanceOnTap(step);
				break;
			case DialogueStep.DialogueStepState.hide:
				StartCoroutine(DisappearLogoRoutine(reserveCharactersA));
				reserveCharactersA = new List<ViewEntry>();
				step.StartPulse(0f, 1);
				break;
		}
	}

	/// <summary>
	/// At an on-demand checkpoint the environments and characters of another checkpoint's packs go, memory is
	/// freed, this checkpoint's packs are downloaded (their download's success steps on) and joined to the story,
	/// and the checkpoint is kept in the save for the splash to load its packs next time.
	/// </summary>
	private void PlayCheckpointStep(ComponentWrapper step, CheckpointLoader checkpoint)
	{
		switch (checkpoint.currentStage)
		{
			case CheckpointLoader.LoadStage.destroyAssets:
				DestroyOtherCheckpointAssets(checkpoint.checkpointIndex);
				step.StartPulse(0f, 1);
				break;
			case CheckpointLoader.LoadStage.cleanMemory:
				Resources.UnloadUnusedAssets();
				step.StartPulse(0f, 1);
				// With nothing to download, ResetLoadState steps on at once.
				ClearStoryEntities();
				break;
			case CheckpointLoader.LoadStage.downloadAssets:
				break;
			case CheckpointLoader.LoadStage.saveCheckpoint:
				RegisterAssetPacks();
				Account.Current.GetActiveStory2(-1).State.OrderCount = checkpoint.checkpointIndex;
				step.StartPulse(0f, 1);
				break;
			default:
				step.StartPulse(0f, 1);
				break;
		}
	}

	private void DestroyOtherCheckpointAssets(int checkpointIndex)
	{
		List<MonoBehaviour> gone = new List<MonoBehaviour>();
		gone.AddRange(backEnvironments.FindAll(environment => environment.GetOnDemandResourcesCheckpointIndex() >= 0 && environment.GetOnDemandResourcesCheckpointIndex() != checkpointIndex));
		gone.AddRange(frontEnvironments.FindAll(environment => environment.GetOnDemandResourcesCheckpointIndex() >= 0 && environment.GetOnDemandResourcesCheckpointIndex() != checkpointIndex));
		gone.AddRange(environmentLayers.FindAll(layer => layer.GetOnDemandResourcesCheckpointIndex() >= 0 && layer.GetOnDemandResourcesCheckpointIndex() != checkpointIndex));
		for (int i = 0; i < gone.Count; i++)
		{
			Destroy(gone[i].gameObject);
		}
		backEnvironments.RemoveAll(environment => gone.Contains(environment));
		frontEnvironments.RemoveAll(environment => gone.Contains(environment));
		environmentLayers.RemoveAll(layer => gone.Contains(layer));
		storyNpcs.RemoveAll(npc => npc.GetCheckpointIndex01() >= 0 && npc.GetCheckpointIndex01() != checkpointIndex);
	}

	/// <summary>
	/// The avatar wears each part that the step names, or its fallback where the part is missing; a part the
	/// story unlocks stays unlocked.
	/// </summary>
	private void PlayAvatarConfigStep(AvatarStep3 config)
	{
		ApplyAvatarComponent(AvatarPart.body, config.Body, config.Fallback);
		ApplyAvatarComponent(AvatarPart.face, config.Face, config.Fallback);
		ApplyAvatarComponent(AvatarPart.hair, config.Hair, config.Fallback);
		ApplyAvatarComponent(AvatarPart.clothes, config.Clothes, config.Fallback);
		ApplyAvatarComponent(AvatarPart.trinket, config.Trinket, config.Fallback);
		ApplyAvatarComponent(AvatarPart.overlay, config.Overlay, config.Fallback);
	}

	/// <summary>
	/// Of each part's list the avatar wears the first that exists; with none there, the part stays as it is.
	/// </summary>
	private void PlayTryAvatarConfigStep(AvatarConfigTask config)
	{
		List<string>[] names = { config.Body, config.Hair, config.Clothes, config.Face, config.Trinkets, config.Overlays };
		for (int part = 0; part < names.Length; part++)
		{
			// The lookup falls back to any unlocked part; only the part of that very name counts here.
			string found = names[part].Find(name => AssetQueries.GetAvatarComponentAsset((AvatarPart)part, name)?.id == name);
			if (found != null)
			{
				ApplyAvatarComponent((AvatarPart)part, found, "");
			}
			else if (names[part].Count > 0)
			{
				AppUtilities.DiscardNoticeJ("Could not find an existent component for tryAvatarConfig/" + (AvatarPart)part + ", forcing default option.");
			}
		}
	}

	/// <summary>
	/// Each name of a step's part lists, given in AvatarPart's order (body, hair, clothes, face, trinket, overlay),
	/// with its part.
	/// </summary>
	private static void ForEachAvatarPart(Action<AvatarPart, string> action, params List<string>[] names)
	{
		for (int part = 0; part < names.Length; part++)
		{
			for (int i = 0; i < names[part].Count; i++)
			{
				action((AvatarPart)part, names[part][i]);
			}
		}
	}

	/// <summary>
	/// Each part that the step names is no longer the player's, in the story or the anthology, and the avatar
	/// takes it off.
	/// </summary>
	private void PlayRemoveAvatarComponentStep(AvatarDressingStep dressing)
	{
		string[] names = { dressing.Body, dressing.Hair, dressing.Clothes, dressing.Face, dressing.Trinket, dressing.Overlay };
		for (int part = 0; part < names.Length; part++)
		{
			if (names[part].Length == 0) continue;
			Account.Current.GetActiveStory2(-1).Data.RemoveAccessory(names[part]);
			Account.Current.GetPreferredAnthology().RemoveComponent(names[part]);
			if (Account.Current.GetActiveStory2(-1).Data.GetCurrentAvatar().Components[part].Equals(names[part]))
			{
				Account.Current.GetActiveStory2(-1).Data.GetCurrentAvatar().Components[part] = "";
			}
		}
	}

	/// <summary>
	/// The player goes on as the avatar of the step's id, taking the parts the step copies from the one left
	/// (body and face merged where it syncs them). With autosuffix on, the parts named from then on are those
	/// of that avatar ("+id"), and no other avatar can be set: snapshots do that work then.
	/// </summary>
	private void PlaySetAvatarStep(AvatarSyncTask task)
	{
		PlayerProfile data = Account.Current.GetActiveStory2(-1).Data;
		if (data.SceneIndex == 1)
		{
			AppUtilities.DiscardNoticeJ("SceneStoryManager.StoryStep.StoryStepType.setAvatar, using SETAVATAR is not allowed once autosuffix() had been enabled, use TAKE/RESTORE avatar snapshot");
			return;
		}
		data.CopyAvatarSlots(data.AvatarIndex, task.Id12, task.CopyHair, task.CopyBody, task.CopyClothes, task.CopyFace, task.CopyTrinket, task.CopyOverlay);
		if (task.SyncBodyFace)
		{
			data.MergeAvatarBodyFace(data.AvatarIndex, task.Id12);
		}
		data.AvatarIndex = task.Id12;
		if (task.AutoSuffix)
		{
			data.SceneIndex = 1;
			data.ResetIndex = task.Id12;
		}
		if (task.UpdateLobbyIndex)
		{
			Account.Current.GetPreferredAnthology().AvatarIndex = task.Id12;
		}
	}

	/// <summary>
	/// The player's avatar on screen wears the extensions of the current avatar.
	/// </summary>
	private void ShowAvatarExtensions()
	{
		for (int i = 0; i < activeCharacters.Count; i++)
		{
			activeCharacters[i].ViewObject.GetComponent<PlayerCharacterManager>().InitializeExtensions(Account.Current.GetActiveStory2(-1).Data.GetCurrentAvatar().Extensions);
		}
	}

	/// <summary>
	/// An item dialog (found, used, or shown, fullscreen or not) shows the chapter's item; its button moves the step on
	/// through the collectable dialog handlers, and the dialog is removed.
	/// </summary>
	private void PlayItemDialogStep(ComponentWrapper step)
	{
		StoryStep3.StepKind kind = step.GetComponentStatus();
		switch (step.GetComponentState().GetStateName())
		{
			case "show":
				bool fullscreen = kind == StoryStep3.StepKind.showItem && step.AsPopupCommand().IsFullscreen;
				GameObject view = Instantiate(kind == StoryStep3.StepKind.giveItem ? dialogItemFoundPrefab : kind == StoryStep3.StepKind.useItem ? dialogItemUsedPrefab : fullscreen ? dialogItemShownFullscreenPrefab : dialogItemShownPrefab);
				view.transform.SetParent(itemFoundDialogPivot.transform, false);
				int assetsIndex = anthology.header.GetResolvedAssetsIndex();
				if (kind == StoryStep3.StepKind.giveItem)
				{
					view.GetComponent<DialogItemFoundManager>().Initialize(step.AsTutorialStep(), assetsIndex);
				}
				else if (kind == StoryStep3.StepKind.useItem)
				{
					view.GetComponent<DialogItemUsedManager>().Initialize(step.AsItemUseAction2(), assetsIndex);
				}
				else if (fullscreen)
				{
					view.GetComponent<DialogItemShownFullscreenManager>().Initialize(step.AsPopupCommand(), assetsIndex);
				}
				else
				{
					view.GetComponent<DialogItemShownManager>().Initialize(step.AsPopupCommand(), assetsIndex);
				}
				reserveCharactersE.Add(CreateDeletionEntry(step.GetComponentState().Id, view));
				step.StartPulse(0f, 1);
				break;
			case "waitForInput":
				break;
			case "hide":
				FlushPendingDeletions();
				step.StartPulse(0f, 1);
				break;
			default:
				step.StartPulse(0f, 1);
				break;
		}
	}

	/// <summary>
	/// A stat rises by its value, or by the value of the ink variable that it names: the anthology's ink variable of
	/// that stat and the chapter's gain in the save. Its label rises into view, stays for its animation and is removed.
	/// </summary>
	private void PlayIncStatStep(ComponentWrapper step, ElementStep stat)
	{
		int amount = stat.Value.Length > 0 ? StoryVariables.ReadIntOrZero(stat.Value) : stat.NumericValue;
		switch (stat.Phase)
		{
			case ElementStep.StepPhase.show:
				StoryVariables.WriteIntVariable(anthology.header.inkStatVariables[(int)stat.Type], GetCachedItems()[(int)stat.Type].GetValue() + amount);
				Account.Current.GetActiveStory2(-1).Data.SetStat(stat.Type, amount, stat.Id4);
				SaveStoryProgress();
				step.StartPulse(0f, 1);
				break;
			case ElementStep.StepPhase.instantiate:
				GameObject[] prefabs = { stat0Prefab, stat1Prefab, stat2Prefab, stat3Prefab, stat4Prefab, stat5Prefab, stat6Prefab };
				GameObject view = Instantiate(prefabs[(int)stat.Type]);
				view.transform.SetParent(statsPivot.transform, false);
				view.GetComponent<StatPointManager>().Initialize(anthology.header.GetResolvedAssetsIndex(), stat.Type, amount);
				reserveCharactersH.Add(CreateDeletionEntry(stat.Id4, view));
				step.StartPulse(0f, 1);
				break;
			case ElementStep.StepPhase.delayBeforeHide:
				step.StartPulse(StatPointManager.GetAnimationLength(), 1);
				break;
			case ElementStep.StepPhase.hide:
				StartCoroutine(DeleteObjectsCoroutine2(reserveCharactersH));
				reserveCharactersH = new List<ViewEntry>();
				step.StartPulse(0f, 1);
				break;
			default:
				step.StartPulse(0f, 1);
				break;
		}
	}

	/// <summary>
	/// A command on the ink variables, on the variables that the story's save exports to later chapters and stories, on
	/// the item mapping, the account's flags or its achievements does its work at once; the ink state is saved with the
	/// result and the step is done.
	/// </summary>
	private void PlayVariableStep(ComponentWrapper step)
	{
		PlayerProfile data = Account.Current.GetActiveStory2(-1).Data;
		switch (step.GetComponentStatus())
		{
			case StoryStep3.StepKind.setVar:
				StoryVariables.WriteStringVariable(step.AsLocalizedTextCommand().VariableName, step.AsLocalizedTextCommand().LocalizedText1());
				break;
			case StoryStep3.StepKind.getVar:
				// From the save of the story named, or of the anthology's latest story, else from this story's save.
				VariableCondition read = step.AsVariableCondition();
				AssetAnthology scope = AssetQueries.GetAnthologyByIndex(read.AnthologyId);
				SaveStateSync source = read.StoryId >= 0 ? Account.Current.GetStorySave(read.StoryId) : read.AnthologyId < 0 ? Account.Current.GetActiveStory2(-1) : scope != null ? Account.Current.FindLatestAvailableStory(scope.header) : null;
				if (source != null)
				{
					WriteExportedVariable(source.Data, read.ReadVariableName, read.WriteVariableName);
				}
				break;
			case StoryStep3.StepKind.strContains:
				ScriptedStep contains = step.AsScriptedStep();
				StoryVariables.WriteBoolVariable(contains.SetBody, StoryVariables.ReadStringVariableOrEmpty(contains.GetBody).Contains(contains.GetEmptyValue()));
				break;
			case StoryStep3.StepKind.getRandomInt:
				RangedRandomAction random = step.AsRangedRandomAction();
				StoryVariables.WriteIntVariable(random.SetExpression, AppUtilities.RandomIntInRange(random.MinValue, random.MaxValue));
				break;
			case StoryStep3.StepKind.setBit:
				Account.Current.SetFlagBit(step.AsIndexedStep().TargetIndex);
				break;
			case StoryStep3.StepKind.isBitSet:
				StoryVariables.WriteBoolVariable(step.AsIndexedSetStep().SetValue, Account.Current.IsCompletedFlagSet(step.AsIndexedSetStep().Index));
				break;
			case StoryStep3.StepKind.choiceExecuted:
				StoryVariables.WriteBoolVariable(step.AsChoiceStep().SetValue, data.GetCmeEntries().Contains(step.AsChoiceStep().Id9));
				break;
			case StoryStep3.StepKind.hasAvatarComponent:
				AvatarQueryCommand query = step.AsAvatarQueryCommand();
				StoryVariables.WriteBoolVariable(query.SetKey, (query.TargetKey.Length == 0 || data.HasAccessory(query.TargetKey)) && (query.AnyKeys.Count == 0 || query.AnyKeys.Exists(data.HasAccessory)) && query.AllKeys.TrueForAll(data.HasAccessory));
				break;
			case StoryStep3.StepKind.exportVars:
				// Each variable is kept under its name and type; an unset one is dropped.
				StoryStepExportVars export = step.AsStoryStepExportVars();
				for (int i = 0; i < export.VariableNames.Count && i < export.VariableTypes.Count; i++)
				{
					data.SetEventValue(export.VariableNames[i] + export.VariableTypes[i], Convert.ToString(currentStory.variablesState[export.VariableNames[i]], System.Globalization.CultureInfo.InvariantCulture));
				}
				break;
			case StoryStep3.StepKind.importVars:
				foreach (string name in step.AsImportVarsStep().VarNames)
				{
					WriteExportedVariable(data, name, name);
				}
				break;
			case StoryStep3.StepKind.importSettings:
				// What outlives an episode comes over from the prequel, as a new game of a synced story starts with it.
				if (storyHeader.prequelIndex >= 0)
				{
					data.CopyFrom(Account.Current.GetStorySave2(storyHeader.prequelIndex, -1).Data);
				}
				break;
			case StoryStep3.StepKind.addMappingInfo:
				data.SetMaterialMapping(step.AsMappingActionLogPrefixNo().Source, step.AsMappingActionLogPrefixNo().Destination, step.AsMappingActionLogPrefixNo().IfMissing);
				break;
			case StoryStep3.StepKind.removeMappingInfo:
				data.RemoveMaterialMapping(step.AsSourceLoadCommand().SourcePath);
				break;
			case StoryStep3.StepKind.achievementIsUnlocked:
				StoryVariables.WriteBoolVariable(step.AsAchievementRequirement().SetName, AchievementIsUnlocked(step.AsAchievementRequirement().Id7, achievements));
				break;
		}
		SaveStoryProgress();
		step.StartPulse(0f, 1);
	}

	/// <summary>
	/// An exported variable of the save, if it has one, goes into the ink variable in that variable's type.
	/// </summary>
	private void WriteExportedVariable(PlayerProfile data, string exportedName, string variableName)
	{
		string value = data.FindEventValue(ref exportedName);
		object current = currentStory.variablesState[variableName];
		try
		{
			if (value != null)
			{
				currentStory.variablesState[variableName] = current == null ? value : Convert.ChangeType(value, current.GetType(), System.Globalization.CultureInfo.InvariantCulture);
			}
		}
		catch (Exception e)
		{
			AppUtilities.LogExceptionWithPrefix(e);
		}
	}

	/// <summary>
	/// An achievement whose listed flags are all set is kept as the account's unsynced achievement with its token and
	/// synced with the server; the sync's end steps it on (HideConnectionAndContinue, then ClaimAchievementReward, after
	/// the achievements tip the first time). Without its flags the step is done at once.
	/// </summary>
	private void PlayAchievementUnlockStep(ComponentWrapper step, BackendWaitAction unlock)
	{
		switch (unlock.State)
		{
			case BackendWaitAction.BackendWaitState.start when !unlock.BitIndices.TrueForAll(Account.Current.IsCompletedFlagSet):
				step.StartPulse(0f, 3);
				break;
			case BackendWaitAction.BackendWaitState.start:
				Account.Current.SetCredentials(unlock.TargetId, unlock.Token);
				step.StartPulse(0f, 1);
				break;
			case BackendWaitAction.BackendWaitState.delay:
				CommonUserInterface.Instance.ShowConnectingAnimation();
				BackendOperationsManager.Instance.RequestAchievementsSync(onAchievementSyncSuccess, onAchievementSyncException);
				step.StartPulse(0f, 1);
				break;
		}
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
