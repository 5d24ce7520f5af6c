/*
 * Runs the story scene controller. Awake resets shared flags and builds the offscreen render
 * texture used to show the player character. It then resolves chapterKey, storyHeader and
 * anthology, which the other methods read. TryPremiumChoice handles the last choice step in one of
 * three ways: it shows a rewarded ad, sends a backend premium-choice request, or checks a stat
 * requirement. ConfirmPremiumChoice reads the backend result fields, fires the executed events and
 * resumes the step with StartPulse. The isAdRequestPending flag blocks a second premium attempt
 * while one is in progress, and the remaining methods handle popups, avatar components, energy
 * requests and UI toggles.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

    public partial class SceneStoryManager : MonoBehaviour {

		private void Awake()
		{
			// -1 means no energy-consumption result has arrived; RequestEnergyConsumption sets the
			// same value again before each request.
			consumeEnergyBackendOperationResult = -1;
			SceneTransitionToLobbyManager.isRestartingChapter = false;
			inkInterpretingIsPaused = false;
			SceneAvatarManager.topPercentDifference = 0;
			// Falls back to stat0Prefab when stat6Prefab is unassigned, so stat6Prefab is set
			// whenever stat0Prefab is.
			if (null == stat6Prefab && null != stat0Prefab)
			{
				stat6Prefab = stat0Prefab;
			}
			ResetLoadingState();
			isAvatarDownloadPending = false;
			Account.Current.LastSaveCounter = 0;
			characterCanvasGroup = playerCharacterRenderTextureRawImage.GetComponent<CanvasGroup>();
			// The texture matches the current screen size and has no depth buffer. The offscreen
			// camera draws into it and the RawImage displays it, so both must point at this one
			// texture.
			playerRenderTexture = new RenderTexture(Screen.width, Screen.height, 0);
			playerCharacterOffscreenRenderCamera.targetTexture = playerRenderTexture;
			playerCharacterRenderTextureRawImage.texture = playerRenderTexture;
			InitializeChapterSlots();
			chapterKey = Account.Current.GetActiveStory2(-1);
			Account.Current.ApplyStoryProgress(chapterKey, 0);
			// LaunchCount copies ChatAttempt only when it is exactly 1 and a chat prefab is
			// assigned; otherwise it is 0.
			if (chapterKey != null && chapterKey.Data.ChatAttempt == 1 && null != storyChatPrefab)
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
			// The layer system version comes from the chapter's load version. The story header is
			// looked up by the chapter state's index, and the anthology by that header's index.
			StoryEnvironmentLayerManager.SetLayersSystemVersion(chapterKey.Data.GetLoadVersion());
			storyHeader = AssetQueries.GetStoryHeader(chapterKey.State.Index);
			anthology = AssetQueries.GetAnthologyByStoryUnsafe(storyHeader.index);
			// -1 tells the character and purchasing managers that the story belongs to no
			// anthology.
			if (null != anthology)
			{
				PlayerCharacterManager.SetCurrentAnthologyIndex(anthology.header.index);
			}
			else
			{
				PlayerCharacterManager.SetCurrentAnthologyIndex(-1);
			}
			PurchasingViewManager.activeAnthology = null != anthology ? anthology.header.index : -1;
			PurchasingViewManager.activeStory = storyHeader.index;
			dialogContainerRect = environmentsBackPivot.GetComponent<RectTransform>();
			choiceContainerRect = environmentsFrontPivot.GetComponent<RectTransform>();
		}

		/// <summary>
		/// Audio is paused only when PauseActiveVideoLayers reports a pause. Flag bit 20 records
		/// that the info popup was seen: the first click shows it, with continue leading to the
		/// input and the other button reloading the story view, and later clicks go straight to the
		/// input.
		/// </summary>
		public void OnSaveCutsceneClick()
		{
			if (PauseActiveVideoLayers())
			{
				PauseAudio();
			}
			if (Account.Current.IsCompletedFlagSet(20))
			{
				ShowSaveCutsceneInput();
			}
			else
			{
				CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("savecutsceneinfo"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("continue"), ShowSaveCutsceneInput, ReloadStoryView, ViewId.popupTools, 0f);
			}
		}

		private void ShowSaveCutsceneInput()
		{
			Account.Current.SetFlagBit(20);
			CommonUserInterface.Instance.ShowPopupProfileSaveCutsceneInput();
		}

		/// <summary>
		/// Scans pendingCharacters from index 1 onward. An entry is kept only when keywords is
		/// non-empty and exactly equals its Title; every other entry goes to the removal list
		/// handed to DisappearPlayerRightRoutine. Example: with keywords "A" and titles [x, A, B],
		/// B is passed on for removal, pendingCharacters becomes [A], and x at index 0 lands in
		/// neither list.
		/// </summary>
		private void RemoveStoriesMatching(string keywords)
		{
			List<ViewEntry> entriesToRemove = new List<ViewEntry>();
			List<ViewEntry> entriesToKeep = new List<ViewEntry>();
			for (int i = 1; i < pendingCharacters.Count; i++)
			{
				if (keywords == null || keywords.Length == 0 || (keywords.Length > 0 && !(pendingCharacters[i].Title.Equals(keywords))))
				{
					entriesToRemove.Add(pendingCharacters[i]);
				}
				else
				{
					entriesToKeep.Add(pendingCharacters[i]);
				}
			}
			pendingCharacters = entriesToKeep;
			StartCoroutine(DisappearPlayerRightRoutine(entriesToRemove));
		}

		/// <summary>
		/// Returns OnDemandPreparationCoroutine's enumerator as is, so the caller must start it as
		/// a coroutine.
		/// </summary>
		private IEnumerator ProcessQueuedStoriesRoutine()
		{
			return OnDemandPreparationCoroutine();
		}

		/// <summary>
		/// isAdRequestPending is set before any slow work so repeated taps return early. Every
		/// branch that ends without an ad or backend request clears it again.
		/// </summary>
		private void TryPremiumChoice()
		{
			if (gameSession.FindLastChoiceStep() == null || isAdRequestPending)
			{
				return;
			}
			isAdRequestPending = true;
			if (!gameSession.FindLastChoiceStep().ComponentHasEnded())
			{
				isAdRequestPending = false;
				return;
			}
			int stepIndex = gameSession.FindLastChoiceStep().GetComponentState().GetStepIndex();
			// Four rules are checked in fixed order and the first match wins:
			// environmentController cost, environmentController stat, ambientConfig cost,
			// ambientConfig stat. A step matching none simply resumes, and the Count guards keep
			// step indices past the configured lists out of each branch.
			if (environmentController != null && stepIndex < environmentController.costs.Count && environmentController.costs[stepIndex] > 0)
			{
				// An eligible micro-priced choice is paid with a rewarded ad instead of currency.
				// Progress is saved first, both failure callbacks share one handler, and
				// isTransitionLocked rules this path out.
				if (!isTransitionLocked && QualifiesAsAdBasedChoice(environmentController.choices[stepIndex], environmentController.costStrings[stepIndex], environmentController.hasAvatarAsset))
				{
					Account.Current.SaveProgress();
					AdsManager.Instance.ShowAdRewarded(onSceneStoryManagerPremiumChoiceAdsProviderAdSuccess, onSceneStoryManagerPremiumChoiceAdsProviderAdFailed, onSceneStoryManagerPremiumChoiceAdsProviderAdFailed);
					return;
				}
				// Sends the choice node, story index, next index from the active story state, the
				// choice's asset name or empty, and isTransitionLocked. isAdRequestPending stays
				// set on this path; ConfirmPremiumChoice clears it.
				CommonUserInterface.Instance.ShowConnectingAnimation(96);
				BackendOperationsManager.Instance.RequestPremiumChoice(environmentController.choices[stepIndex], storyHeader.index, Account.Current.GetActiveStory2(-1).State.ComputeNextIndexE(), environmentController.GetAssetNameOrEmpty(stepIndex), isTransitionLocked, onBackendPremiumChoiceSuccess, onBackendPremiumChoiceException);
				return;
			}
			if (environmentController != null && stepIndex < environmentController.stats.Count && environmentController.stats[stepIndex] > 0)
			{
				isAdRequestPending = false;
				// Stat gates cost nothing: the cached item for the required stat type must reach
				// the requirement. With a requirement of 3, a value of 5 resumes the step, while a
				// value of 2 shows the not-enough-stats popup.
				if (GetCachedItems()[(int)environmentController.statTypes[stepIndex]].GetValue() >= environmentController.stats[stepIndex])
				{
					gameSession.FindLastChoiceStep().StartPulse(0f, 1);
					return;
				}
				CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("holdontitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("notenoughstats"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupNotEnoughStats, 0f, 28);
				return;
			}
			// Same cost and stat rules against ambientConfig, reached only when no
			// environmentController rule matched this step.
			if (ambientConfig != null && stepIndex < ambientConfig.Costs.Count && ambientConfig.Costs[stepIndex] > 0)
			{
				if (!isTransitionLocked && QualifiesAsAdBasedChoice(ambientConfig.Choices[stepIndex], ambientConfig.CostTexts[stepIndex], ambientConfig.HasPremiumAccess))
				{
					Account.Current.SaveProgress();
					AdsManager.Instance.ShowAdRewarded(onSceneStoryManagerPremiumChoiceAdsProviderAdSuccess, onSceneStoryManagerPremiumChoiceAdsProviderAdFailed, onSceneStoryManagerPremiumChoiceAdsProviderAdFailed);
					return;
				}
				CommonUserInterface.Instance.ShowConnectingAnimation(96);
				BackendOperationsManager.Instance.RequestPremiumChoice(ambientConfig.Choices[stepIndex], storyHeader.index, Account.Current.GetActiveStory2(-1).State.ComputeNextIndexE(), ambientConfig.GetAssetOrEmpty(stepIndex), isTransitionLocked, onBackendPremiumChoiceSuccess, onBackendPremiumChoiceException);
				return;
			}
			if (ambientConfig != null && stepIndex < ambientConfig.Stats.Count && ambientConfig.Stats[stepIndex] > 0)
			{
				isAdRequestPending = false;
				if (GetCachedItems()[(int)ambientConfig.StatTypes[stepIndex]].GetValue() >= ambientConfig.Stats[stepIndex])
				{
					gameSession.FindLastChoiceStep().StartPulse(0f, 1);
					return;
				}
				CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("holdontitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("notenoughstats"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupNotEnoughStats, 0f, 28);
				return;
			}
			isAdRequestPending = false;
			gameSession.FindLastChoiceStep().StartPulse(0f, 1);
		}

		/// <summary>
		/// Sends the premium-choice request without the ad and bounds checks of TryPremiumChoice,
		/// preferring environmentController over ambientConfig. stepIndex is used without a range
		/// check, so the chosen list must hold an entry for it. With neither config set, it only
		/// logs a notice.
		/// </summary>
		private void RequestPremiumChoiceFromBackend()
		{
			if (gameSession.FindLastChoiceStep() == null)
			{
				return;
			}
			int stepIndex = gameSession.FindLastChoiceStep().GetComponentState().GetStepIndex();
			if (environmentController != null)
			{
				CommonUserInterface.Instance.ShowConnectingAnimation(96);
				BackendOperationsManager.Instance.RequestPremiumChoice(environmentController.choices[stepIndex], storyHeader.index, Account.Current.GetActiveStory2(-1).State.ComputeNextIndexE(), environmentController.GetAssetNameOrEmpty(stepIndex), isTransitionLocked, onBackendPremiumChoiceSuccess, onBackendPremiumChoiceException);
				return;
			}
			if (ambientConfig != null)
			{
				CommonUserInterface.Instance.ShowConnectingAnimation(96);
				BackendOperationsManager.Instance.RequestPremiumChoice(ambientConfig.Choices[stepIndex], storyHeader.index, Account.Current.GetActiveStory2(-1).State.ComputeNextIndexE(), ambientConfig.GetAssetOrEmpty(stepIndex), isTransitionLocked, onBackendPremiumChoiceSuccess, onBackendPremiumChoiceException);
				return;
			}
			AppUtilities.DiscardNoticeJ("OnBackendPremiumChoiceRetry() - invalid situation.");
		}

		/// <summary>
		/// Empty names are ignored. A missing asset is retried under the default name, and if that
		/// also fails the call logs and stops. Exposable components are registered in both the
		/// preferred anthology and the active story's accessories under the pack header index. When
		/// p_bSaveOnPersistent is set, the resolved name, possibly the default, is written into the
		/// current avatar's slot for that part.
		/// </summary>
		private void ApplyAvatarComponent(AvatarPart p_eAnimGroup, string p_sAnimName, string p_sDefaultAnimName, bool p_bSaveOnPersistent = true)
		{
			if (p_sAnimName.Length <= 0)
			{
				return;
			}
			AssetAvatarComponent assetAvatarComponent = AssetQueries.GetAvatarComponentAsset(p_eAnimGroup, p_sAnimName);
			if (assetAvatarComponent == null && p_sDefaultAnimName != null && p_sDefaultAnimName.Length > 0)
			{
				p_sAnimName = p_sDefaultAnimName;
				assetAvatarComponent = AssetQueries.GetAvatarComponentAsset(p_eAnimGroup, p_sAnimName);
			}
			if (!(assetAvatarComponent != null))
			{
				AppUtilities.DiscardNoticeJ("SceneStoryManager.UpdateAvatarConfiguration(), avatar component asset missing:" + p_sAnimName);
				return;
			}
			if (assetAvatarComponent.exposition == AvatarVisibility.exposable)
			{
				Account.Current.GetPreferredAnthology().AddComponent(p_sAnimName, assetAvatarComponent.GetPackHeaderRef29().index);
				Account.Current.GetActiveStory2(-1).Data.AddAccessory(p_sAnimName, assetAvatarComponent.GetPackHeaderRef29().index);
			}
			if (p_bSaveOnPersistent)
			{
				Account.Current.GetActiveStory2(-1).Data.GetCurrentAvatar().Components[(int)p_eAnimGroup] = p_sAnimName;
			}
		}

		/// <summary>
		/// Clears both active slots to -1 and deletes the lastFilter preference, saving PlayerPrefs
		/// at once so the deletion persists before the restart. Both popup buttons call
		/// RestartGame.
		/// </summary>
		private void ResetProgressAndRestart()
		{
			Account.Current.ActiveShareSlot = -1;
			Account.Current.ActiveSlot = -1;
			PlayerPrefs.DeleteKey("lastFilter");
			PlayerPrefs.Save();
			CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("needtorestartgeneric"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), RestartGame, RestartGame, ViewId.popupSignInSuccess, 0.2f);
		}

		/// <summary>
		/// True only when all of these hold: the cost string is "micro", SyncVersion is 0, in-app
		/// purchases are disabled on this device tier, a rewarded ad is ready, the gem count is 0,
		/// and ArePremiumChoicesPurchased reports the choice as not bought. If any one fails,
		/// TryPremiumChoice sends the backend request instead.
		/// </summary>
		public static bool QualifiesAsAdBasedChoice(MessageNode exchange, string coinCurrency, bool adBased)
		{
			if (coinCurrency.Equals("micro") && Account.Current.SyncVersion == 0 && DeviceTierUtility.IsIapDisabled() && AdsManager.Instance.IsReadyRewarded() && Account.Current.GemCount == 0 && !ArePremiumChoicesPurchased(exchange, adBased, -1))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// isAvatarDownloadPending blocks overlapping asset loads; Awake clears it, and the error
		/// popup's buttons call this method again.
		/// </summary>
		public void OnAvatarClick()
		{
			if (isAvatarDownloadPending)
			{
				return;
			}
			isAvatarDownloadPending = true;
			StartCoroutine(RunAssetLoadRoutine());
		}

		/// <summary>
		/// Sets flag bit 22, zeroes the pending sync reward and resumes the last step, which may
		/// not be a choice step.
		/// </summary>
		private void ClaimAchievementReward()
		{
			Account.Current.SetFlagBit(22);
			achievementSyncReward = 0;
			gameSession.GetLastStep().StartPulse(0f, 1);
		}

		/// <summary>
		/// The pending flag and connecting animation are cleared before any check, so the UI is
		/// released even on the early returns.
		/// </summary>
		private void ConfirmPremiumChoice()
		{
			isAdRequestPending = false;
			CommonUserInterface.Instance.HideConnectingAnimation();
			if (gameSession.FindLastChoiceStep() == null)
			{
				return;
			}
			// A premiumChoiceManInTheMiddleAttack value of 1 ends the confirmation with no popup
			// and no resume.
			if (premiumChoiceManInTheMiddleAttack == 1)
			{
				return;
			}
			// A negative result shows the not-enough-diamonds popup, passing that value to
			// ShowDiamonds, and leaves the step waiting.
			if (premiumChoiceBackendOperationResult < 0)
			{
				CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("holdontitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("nomorediamonds"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("yes"), OnPopupNotEnoughEnergyOrHardCurrencyGetMore, OnPopupNotEnoughEnergyOrHardCurrencyDecline, ViewId.popupNotEnoughHardCurrency, 0f).ShowDiamonds(premiumChoiceBackendOperationResult);
				return;
			}
			// The generic executed event always fires, followed by exactly one of the ad-based or
			// hard-currency events, chosen by isTransitionLocked.
			EventDispatcher.Instance.Dispatch(onPremiumChoiceExecuted, 0f);
			if (isTransitionLocked)
			{
				EventDispatcher.Instance.Dispatch(onPremiumChoiceExecutedAdBased, 0f);
			}
			else
			{
				EventDispatcher.Instance.Dispatch(onPremiumChoiceExecutedHardBased, 0f);
			}
			int stepIndex = gameSession.FindLastChoiceStep().GetComponentState().GetStepIndex();
			// The chosen option's body strings are appended to freePremiumChoicesFallback.
			// ambientConfig takes precedence when set, and its bound check uses CostTexts.Count.
			if (ambientConfig != null)
			{
				if (stepIndex < ambientConfig.CostTexts.Count)
				{
					List<string> collection = ambientConfig.Choices[stepIndex].GetBodyList();
					freePremiumChoicesFallback.AddRange(collection);
				}
			}
			else if (environmentController != null && stepIndex < environmentController.costStrings.Count)
			{
				List<string> collection2 = environmentController.choices[stepIndex].GetBodyList();
				freePremiumChoicesFallback.AddRange(collection2);
			}
			// Pairs each security id with the key at the same position; choiceSecurityKeyList must
			// be at least as long as choiceSecurityIdList.
			for (int i = 0; i < choiceSecurityIdList.Count; i++)
			{
				Account.Current.GetActiveStory2(-1).Data.SetSckValue(choiceSecurityIdList[i], choiceSecurityKeyList[i]);
			}
			gameSession.FindLastChoiceStep().StartPulse(0f, 1);
		}

		private void RequestEnergyConsumption()
		{
			// Chapter 0 of a story whose index is a multiple of 5 skips the backend and starts
			// RestartChapterCoroutine. For example, story 10 takes that path and story 11 does
			// not.
			if (enabledChapterNumber == 0 && storyHeader.index % 5 == 0)
			{
				StartEnergyRefill();
				return;
			}
			// The request carries the story key encoded from the story index and its save slot,
			// the chapter number and the anthology index.
			consumeEnergyBackendOperationResult = -1;
			CommonUserInterface.Instance.ShowConnectingAnimation(96);
			BackendOperationsManager.Instance.RequestConsumeEnergy(onConsumeEnergySuccess, onConsumeEnergyException, Account.EncodeStoryKey(storyHeader.index, Account.Current.GetSaveSlotForStory(storyHeader.index)), enabledChapterNumber, anthology.header.index);
		}

		public void OnStoryAdsProviderAdSuccess()
		{
			// Resumes only while the last step is an environment-set step in its showingAd state,
			// so an ad success arriving at any other time has no effect.
			if (gameSession.GetLastStep().GetComponentState().Kind == StoryStep3.StepKind.environmentSet && gameSession.GetLastStep().AsEnvironmentSetStep().state == EnvironmentSetStep.EnvironmentSetStepState.showingAd)
			{
				gameSession.GetLastStep().StartPulse(0f, 1);
			}
		}

		public void OnGetCdnDataForAvatarScreenException()
		{
			CommonUserInterface.Instance.HideConnectingAnimation();
			// Both popup buttons retry OnAvatarClick, and the message appends the account email in
			// parentheses.
			CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("app42error") + " (" + Account.Current.Email + ")", LocalizedTextProvider.Default.GetDecodedTextByKeySelected("retry"), OnAvatarClick, OnAvatarClick, ViewId.popupBackendError, 0f);
		}

		public void OnGetCdnDataBeforeOnDemandException()
		{
			CommonUserInterface.Instance.HideConnectingAnimation();
			// Both buttons call ClearStoryEntities instead of retrying the request.
			CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("app42error") + " (" + Account.Current.Email + ")", LocalizedTextProvider.Default.GetDecodedTextByKeySelected("retry"), ClearStoryEntities, ClearStoryEntities, ViewId.popupBackendError, 0f);
		}

		private void SaveStoryProgress()
		{
			// Writes the story state as JSON under the story index, but only once the story is
			// loaded and the story screen is active.
			if (!isStoryLoaded)
			{
				return;
			}
			if (isStoryScreenActive)
			{
				Account.Current.SetStoryTitle(storyHeader.index, currentStory.state.ToJson());
			}
		}

		private void EnableAllCanvases()
		{
			for (int i = 0; i < canvases.Count; i++)
			{
				((Behaviour)canvases[i]).enabled = true;
			}
		}

		/// <summary>
		/// Clearing ambientConfig leaves environmentController as the only source for later premium
		/// checks. The avatar becomes interactable when LockState is 1 or an ink name is set.
		/// </summary>
		private void ResetChoiceAndPromptPremium()
		{
			EventDispatcher.Instance.Dispatch(onStoryChoiceClickConfirmed, 0f);
			ambientConfig = null;
			SetAvatarInteractable(Account.Current.GetActiveStory2(-1).Data.LockState == 1 || Account.Current.GetActiveStory2(-1).Data.InkName.Length > 0);
		}

		/// <summary>
		/// Does nothing without a header manager or while it is paused. RunSafeStoryAction runs
		/// first; then an interactable header acts as a back click, and otherwise the header is
		/// shown immediately.
		/// </summary>
		private void ToggleStoryHeader()
		{
			if (null != storyInterfaceHeaderManager)
			{
				if (storyInterfaceHeaderManager.IsPaused())
				{
					return;
				}
				if (storyInterfaceHeaderManager.CanInteract())
				{
					RunSafeStoryAction();
					OnBackClick();
					return;
				}
				RunSafeStoryAction();
				storyInterfaceHeaderManager.Show(0f);
			}
		}

		/// <summary>
		/// Returns FadeOutTapToContinueRoutine's enumerator unchanged; the caller must start it.
		/// </summary>
		private IEnumerator LoadStoryRoutine()
		{
			return FadeOutTapToContinueRoutine();
		}

		/// <summary>
		/// Hides the story view by disabling canvases, cameras and the player render;
		/// EnableAllCanvases reverses only the canvas part.
		/// </summary>
		private void InitializeStoryUi()
		{
			DisableCanvases();
			DisableCameras();
			HidePlayerCharacterRender();
		}

		public void FadeInAndContinue()
		{
			// When the fade-in finishes, OnPopupNotEnoughEnergyOrHardCurrencyGetMore2 runs.
			CommonUserInterface.Instance.GetFader().FadeIn(OnPopupNotEnoughEnergyOrHardCurrencyGetMore2);
		}

		public void OnSettingsClick()
		{
			// Settings open only once the manager reports it is initialized, using the anthology's
			// post-effects setting; otherwise only the init coroutine starts.
			if (FacebookManager.Instance.IsFacebookManagerInitialized())
			{
				CommonUserInterface.Instance.ShowSettings(false, anthology.header.enablePostEffects, true);
				if (PauseActiveVideoLayers())
				{
					PauseAudio();
				}
			}
			else
			{
				StartCoroutine(FacebookInitCoroutine());
			}
		}

		private IEnumerator WaitForFacebookRoutine()
		{
			return FacebookWaitEnumerator();
		}

		private void StartEnergyRefill()
		{
			StartCoroutine(RestartChapterCoroutine());
		}

		/// <summary>
		/// Returns the live list rather than a copy, so changes made by callers show up in this
		/// manager.
		/// </summary>
		public List<AssetStoryItem> GetStoryItems()
		{
			return storyItems;
		}

		private void ActivateAssetScenes()
		{
			AssetsManager.Instance.ActivatePendingScenes();
		}
	}
