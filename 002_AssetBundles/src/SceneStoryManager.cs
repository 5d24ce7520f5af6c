/*
 * Part of the story scene controller: it declares the event names the scene listens for, the
 * inspector-wired scene references and private state, and a set of handlers. OnEnable sets lobby
 * and settings flags, logs chapter-start analytics, routes each event name through EventDispatcher
 * to a handler here, and then pushes the story screen. The handlers reshuffle the active character
 * list, retry or give up on failed avatar-screen downloads, apply an environment and ambient sound
 * at once and record them in the active story's data, and gather visible environment layer names
 * for saved cutscenes. Retry counters and flags persist between events, so handlers depend on
 * earlier calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using GalriNixSDK;
using UnityEngine.Events;
using Firebase.Analytics;
using UnityEngine.Video;
using Ink.Runtime;

public partial class SceneStoryManager : MonoBehaviour
{
	/// <summary>
	/// Event name strings used as EventDispatcher keys in OnEnable. A listener only fires when the
	/// dispatcher raises this exact string, so changing a value means changing it wherever the
	/// event is raised.
	/// </summary>
	public const string onStoryScreenChoiceExtendedManagerEnvironmentChangeComplete = "OnStoryScreenChoiceExtendedManagerEnvironmentChangeComplete";
	public const string onStoryScreenChoiceExtendedManagerLayerChangeComplete = "OnStoryScreenChoiceExtendedManagerLayerChangeComplete";
	public const string onRewardScreenAssetsDownloadSuccess = "OnRewardScreenAssetsDownloadSuccess";
	public const string onRewardScreenAssetsDownloadFailed = "OnRewardScreenAssetsDownloadFailed";
	public const string onSceneStoryManagerPremiumChoiceAdsProviderAdSuccess = "OnSceneStoryManagerPremiumChoiceAdsProviderAdSuccess";
	public const string onSceneStoryManagerPremiumChoiceAdsProviderAdFailed = "OnSceneStoryManagerPremiumChoiceAdsProviderAdFailed";
	public const string onAvatarScreenAssetsDownloadSuccess = "OnAvatarScreenAssetsDownloadSuccess";
	public const string onAvatarScreenAssetsDownloadFailed = "OnAvatarScreenAssetsDownloadFailed";
	public const string onOnDemandResourcesDownloadSuccess = "OnOnDemandResourcesDownloadSuccess";
	public const string onOnDemandResourcesDownloadFailed = "OnOnDemandResourcesDownloadFailed";
	public const string onStoryChoiceClick = "OnStoryChoiceClick";
	public const string onStoryChoiceClickConfirmed = "OnStoryChoiceClickConfimed";
	public const string onCollectableDialogCollect = "OnCollectableDialogCollect";
	public const string onCollectableDialogUsed = "OnCollectableDialogUsed";
	public const string onCollectableDialogShown = "OnCollectableDialogShown";
	public const string onBackendPremiumChoiceRetry = "OnBackendPremiumChoiceRetry";
	public const string onBackendPremiumChoiceException = "OnBackendPremiumChoiceException";
	public const string onBackendPremiumChoiceSuccess = "OnBackendPremiumChoiceSuccess";
	public const string onAchievementSyncSuccess = "OnAchievementSyncSuccess";
	public const string onAchievementSyncException = "OnAchievementSyncException";
	public const string onStoryCurrencyInfoClick = "OnStoryCurrencyInfoClick";
	public const string onAvatarScreenClosed = "OnAvatarScreenClosed";
	public const string onStoryAdsProviderAdSuccess = "OnStoryAdsProviderAdSuccess";
	public const string onPremiumChoiceExecuted = "OnPremiumChoiceExecuted";
	public const string onPremiumChoiceExecutedHardBased = "OnPremiumChoiceExecutedHardBased";
	public const string onPremiumChoiceExecutedAdBased = "OnPremiumChoiceExecutedAdBased";
	public const string onGetCdnDataForAvatarScreenSuccess = "OnGetCdnDataForAvatarScreenSuccess";
	public const string onGetCdnDataForAvatarScreenException = "OnGetCdnDataForAvatarScreenException";
	public const string onGetCdnDataBeforeOnDemandSuccess = "OnGetCdnDataBeforeOnDemandSuccess";
	public const string onGetCdnDataBeforeOnDemandException = "OnGetCdnDataBeforeOnDemandException";
	public const string onStoryManInTheMiddleAttackDetected = "OnStoryManInTheMiddleAttackDetected";
	public const string onConsumeEnergyException = "OnConsumeEnergyException";
	public const string onConsumeEnergySuccess = "OnConsumeEnergySuccess";
	public const string onTryToFireNoteshowTimer = "OnTryToFireNoteshowTimer";

	/// <summary>
	/// Scene references assigned in the Unity inspector; none of them are created in this code.
	/// </summary>
	public Camera playerCharacterOffscreenRenderCamera;
	public RawImage playerCharacterRenderTextureRawImage;
	public Canvas playerCharacterRenderTextureCanvas;
	public GameObject environmentsBackPivot;
	public GameObject environmentsFrontPivot;
	public GameObject sharedLayersFrontPivot;
	public Button avatarButton;
	public GameObject dialogNarratorPrefab;
	public GameObject dialogTitlePrefab;
	public GameObject storyLogoPrefab;
	public GameObject narratorDialogPivot;
	public GameObject titleDialogPivot;
	public GameObject playerCharacterPivot;
	public GameObject nonPlayerCharacterPivot;
	public GameObject dialogPlayerCharacterPrefab;
	public GameObject dialogNonPlayerCharacterPrefab;
	public GameObject tapToContinuePivot;
	public GameObject notesPivot;
	public GameObject noteStoryPrefab;
	public GameObject noteStoryAchievementPrefab;
	public GameObject subtitlesPivot;
	public GameObject subtitleStoryPrefab;
	public GameObject readInputPivot;
	public GameObject dialogReadInputPrefab;
	public GameObject extendedChoicePivot;
	public GameObject extendedChoicePrefab;
	public GameObject extendedChoiceOneToManyPivot;
	public GameObject extendedChoiceOneToManyPrefab;
	public GameObject statsPivot;
	public GameObject dialogItemFoundPrefab;
	public GameObject dialogItemUsedPrefab;
	public GameObject dialogItemShownPrefab;
	public GameObject dialogItemShownFullscreenPrefab;
	public GameObject itemFoundDialogPivot;
	public GameObject tapToContinuePrefab;
	public GameObject stat0Prefab;
	public GameObject stat1Prefab;
	public GameObject stat2Prefab;
	public GameObject stat3Prefab;
	public GameObject stat4Prefab;
	public GameObject stat5Prefab;
	public GameObject stat6Prefab;
	public FaderManager preWarmFader;
	public AnimationShake animationShakeEnvironmentFront;
	public AnimationShake animationShakeEnvironmentBack;
	public StoryInterfaceHeaderManager storyInterfaceHeaderManager;
	public ImageEffectsSelector imageEffects;
	public Camera videoPlaybackCamera;
	public SaveCutsceneButtonManager saveCutsceneButton;
	public GameObject storyChatPrefab;
	public TextMeshProUGUI hintText;

	private int pendingDownloadCount;

	private static SceneStoryManager Instance2;

	private Story currentStory;
	private TextAsset chapterInk;
	private CutsceneStep interactionCounter;

	private StoryStepChoiceMeta environmentController;
	private StoryStepChoice ambientConfig;
	private ChatOpenCommand chatSequence;
	private StoryChatMessage audioController;

	private bool isStoryLoaded;
	private RectTransform dialogContainerRect;
	private RectTransform choiceContainerRect;
	private const float PageWidth = 50f;
	private bool isStoryScreenActive;
	private bool isPopupOpen;
	private bool isEnvironmentChanging;
	private bool isAvatarDownloadPending;
	private SaveStateSync chapterKey;
	private AssetStoryHeader storyHeader;
	private AssetAnthology anthology;
	private KeyedInt[] chapterSlots;
	private RenderTexture playerRenderTexture;
	private int sceneFrameCount;
	private CanvasGroup characterCanvasGroup;
	private const float FadeOutDuration = 15f;
	private int pendingNoteCount;
	private bool isTransitionLocked;
	private bool isAdRequestPending;
	private int enabledChapterNumber;
	private int layerSwapCount;
	/// <summary>
	/// Counts consecutive avatar-screen download failures in
	/// HandleAvatarScreenAssetsDownloadFailed. It returns to 0 only when it reaches
	/// GameConfig2.PrimaryTierCount and the error popup is shown.
	/// </summary>
	private int cdnRetryCount2;
	private int cdnRetryCount;
	private bool isNoteVisible;
	private float pendingFadeTime;
	private int activeLayerIndex;
	private Coroutine loadCoroutine;
	private Coroutine downloadCoroutine;
	private bool isSaveCutsceneAllowed;
	private bool isLayerHidden;

	/// <summary>
	/// Splits activeCharacters by whether Title equals _path01. Matching entries stay in
	/// activeCharacters and the rest go to DisappearPlayerLeftRoutine. For example, titles A, B, C
	/// with _path01 "B" leave activeCharacters as [B] and pass [A, C] to the routine. A null or
	/// empty _path01 sends every character to the routine and leaves activeCharacters empty.
	/// </summary>
	private void RunChoicesExcluding(string _path01)
	{
		List<ViewEntry> cachedInksRetained = new List<ViewEntry>();
		List<ViewEntry> cachedInksRemoved = new List<ViewEntry>();

		for (int i = 0; i < activeCharacters.Count; i++)
		{
			// The null and empty checks come first, so Title.Equals is not reached when there is
			// no title to compare against.
			if (_path01 == null || _path01.Length == 0 || (_path01.Length > 0 && !activeCharacters[i].Title.Equals(_path01)))
			{
				cachedInksRetained.Add(activeCharacters[i]);
			}
			else
			{
				cachedInksRemoved.Add(activeCharacters[i]);
			}
		}

		// activeCharacters is pointed at a new list rather than cleared. The routine gets its own
		// list, so later edits to activeCharacters do not change which characters it handles.
		activeCharacters = cachedInksRemoved;
		StartCoroutine(DisappearPlayerLeftRoutine(cachedInksRetained));
	}

	/// <summary>
	/// Listener for onAvatarScreenAssetsDownloadFailed. Each failure clears the loading state and
	/// the pending flag, then retries silently through AvatarScreenReadyCoroutine until the counter
	/// reaches the threshold. If PrimaryTierCount were 3, failures one and two would retry, and the
	/// third would reset the counter and show the error popup.
	/// </summary>
	private void HandleAvatarScreenAssetsDownloadFailed()
	{
		ResetLoadingState();
		isAvatarDownloadPending = false;
		cdnRetryCount2++;

		if (cdnRetryCount2 >= GameConfig2.PrimaryTierCount)
		{
			// The counter is reset before the popup, so a retry from the popup gets a fresh set of
			// silent attempts.
			cdnRetryCount2 = 0;

			FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.cdnActiv.ToString(), DiagnosticEvent.dldFail.ToString(), AnalyticsEvent.cdnStyToAvt.ToString(), false, false);

			// The connecting animation is hidden only on the give-up path. The silent retry path
			// leaves it visible.
			CommonUserInterface.Instance.HideConnectingAnimation();

			// The popup depends on the last step. Without an avatar setup action the one-button
			// popup is shown; with one, the two-button popup is shown. Both buttons there call
			// OnAvatarClick, so either choice starts the avatar flow again.
			if (gameSession.GetLastStep().AsAvatarSetupAction() == null)
			{
				CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("cdnerror"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("retry"), OnAvatarClick, ViewId.popupCdnDownloadFailed, 0f, 28);
				return;
			}

			CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("cdnerror"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("retry"), OnAvatarClick, OnAvatarClick, ViewId.popupCdnDownloadFailed, 0f);
			return;
		}

		StartCoroutine(AvatarScreenReadyCoroutine());
	}

	/// <summary>
	/// Applies an environment and an ambient sound immediately. The two parts are checked
	/// separately: an unmapped or empty environment id is only logged, and the ambient part still
	/// runs.
	/// </summary>
	private void ApplyInstantEnvironmentAndAmbient(string _methodCall, string _path01, int _chapterIndex)
	{
		if (_methodCall != null && _methodCall.Length > 0)
		{
			// Only names known to IsLayerNameMapped are shown. The narrator page is scrolled to 0
			// first, then the environment is shown and moved with TextSpeed.immediate.
			// _chapterIndex is cast directly to HorizontalAlignment to pick the position.
			if (IsLayerNameMapped(_methodCall))
			{
				ScrollToPage(CharacterRole.narrator, 0f);
				ShowEnvironment3(_methodCall);
				MoveEnvironment2(_methodCall, (HorizontalAlignment)_chapterIndex, TextSpeed.immediate, Ease.InOutCubic);
				// The environment id and position are written into the active story's data so they
				// are recorded along with the visual change.
				Account.Current.GetActiveStory2(-1).Data.Environment = _methodCall;
				Account.Current.GetActiveStory2(-1).Data.EpisodePosition = _chapterIndex;
			}
			else
			{
				AppUtilities.DiscardNoticeJ("Error. InstantEnvironmentChange(), _envId not found:" + _methodCall);
			}
		}
		else
		{
			AppUtilities.DiscardNoticeJ("Error. InstantEnvironmentChange(), _envId is null or length is 0:" + _methodCall);
		}

		if (_path01 != null && _path01.Length > 0)
		{
			// The id is resolved through chapterKey.Data.ResolveAlias for playback at volume 1f,
			// but the unresolved _path01 is what gets stored in Data.Ambience.
			AudioManager.Instance.PlayAmbient(chapterKey.Data.ResolveAlias(_path01), 1f);

			Account.Current.GetActiveStory2(-1).Data.Ambience = _path01;
			// Returning here skips the error log that follows, which only runs when the ambient id
			// is null or empty.
			return;
		}

		AppUtilities.DiscardNoticeJ("Error. InstantEnvironmentChange(), ambId is null or length is 0:" + _path01);
	}

	/// <summary>
	/// Switches the current user to the lite build variant, logs the selection, and asks for a
	/// restart through ShowRestartRequiredPopup.
	/// </summary>
	private void OnSettingsLiteModeSelected()
	{
		Account.Current.SetCurrentUser(BuildVariant.lite);

		FirebaseAnalyticsManager.Instance.LogEvent(true, FeatureEvent.gmSelect.ToString(), DiagnosticEvent.gmLite.ToString(), AnalyticsEvent.gmLocSett.ToString(), false, false);

		ShowRestartRequiredPopup();
	}

	/// <summary>
	/// Makes the same StartPulse(0f, 1) call on the last step as OnStarRatingSkipped, without
	/// changing the star rating.
	/// </summary>
	private void FadeInScreen()
	{
		gameSession.GetLastStep().StartPulse(0f, 1);
	}

	/// <summary>
	/// Walks every descendant of the environment and adds the name of each one that is an entry of
	/// environmentLayers, is active itself, has no "layervideo" in its name and is not already
	/// listed. Names found in storyLayersInUseIdsStringsAsList are logged and left out. The list
	/// passed in is filled and returned, not copied.
	/// </summary>
	private List<string> CollectActiveLayerNames(StoryEnvironmentManager storyEnvironment, List<string> storyLayersInUseIdsAsList, List<string> storyLayersInUseIdsStringsAsList)
	{
		List<GameObject> childrenGameObjects = new List<GameObject>();

		try
		{
			FindAllObjectsInChildren(storyEnvironment.gameObject, childrenGameObjects);

			for (int i = 0; i < childrenGameObjects.Count; i++)
			{
				for (int j = 0; j < environmentLayers.Count; j++)
				{
					// The Contains check on the output list stops a layer from being added twice,
					// even if environmentLayers holds the same object more than once. The
					// "layervideo" match is case-sensitive.
					if (environmentLayers[j].gameObject == childrenGameObjects[i] && childrenGameObjects[i].activeSelf && !childrenGameObjects[i].name.Contains("layervideo") && !storyLayersInUseIdsAsList.Contains(childrenGameObjects[i].name))
					{
						if (!storyLayersInUseIdsStringsAsList.Contains(childrenGameObjects[i].name))
						{
							storyLayersInUseIdsAsList.Add(childrenGameObjects[i].name);
						}
						else
						{
							AppUtilities.DiscardNoticeB("Layer " + childrenGameObjects[i].name + " stripped from saved cutscene data because it was earlier hidden with LAYERHIDE. Looks like this might be a sleeping particle emitter.");
						}
					}
				}
			}
		}
		catch (Exception e)
		{
			AppUtilities.LogExceptionWithPrefix(e);
		}

		return storyLayersInUseIdsAsList;
	}

	/// <summary>
	/// Listener for onGetCdnDataBeforeOnDemandSuccess; it only clears the story entities.
	/// </summary>
	public void OnGetCdnDataBeforeOnDemandSuccess()
	{
		ClearStoryEntities();
	}

	/// <summary>
	/// Both popup buttons are wired to RestartGame, so dismissing the popup either way restarts. It
	/// is reached from the lite-mode selection and from the
	/// "OnSettingsPopupCloseAndNeedToRestartGame2" event.
	/// </summary>
	private void ShowRestartRequiredPopup()
	{
		CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("needtorestartgeneric"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), RestartGame, RestartGame, ViewId.popupSignInSuccess, 0.2f);
	}

	/// <summary>
	/// Selects no stars before resuming the last step with the same pulse call as FadeInScreen.
	/// </summary>
	private void OnStarRatingSkipped()
	{
		StarRatingSelector.SelectNoStars();
		gameSession.GetLastStep().StartPulse(0f, 1);
	}

	private void ResumeAllAudio()
	{
		AudioManager.Instance.ResumeAll();
	}

	/// <summary>
	/// Runs each time the component is enabled. It sets lobby and settings statics, records the
	/// chapter number, logs chapter-start analytics, registers the event listeners, and finally
	/// pushes the story screen.
	/// </summary>
	void OnEnable()
	{
		SceneLobbyManager2.returnedFromStory = true;
		ApplicationFocusManager.Deactivate();
		SceneLobbyManager2.anthologyPropertiesInitializationCounter++;
		PopupSettingsManager.excludeCurrentChapterMissingLanguages = true;

		// The next index is captured once at enable time, so enabledChapterNumber stays fixed even
		// if the active story moves on during play.
		enabledChapterNumber = Account.Current.GetActiveStory2(-1).State.ComputeNextIndexE();

		// Logged only when fewer than one day has passed since start and IntroNumber is exactly 1.
		if (Account.Current.GetDaysSinceStart() < 1 && 1 == Account.Current.IntroNumber)
		{
			FirebaseAnalyticsManager.Instance.LogEvent(true, FeatureEvent.d1Ret.ToString(), DiagnosticEvent.d1Board.ToString(), AnalyticsEvent.d1ChaptSt.ToString(), true, false);
		}

		// Logs chapter start only when both slots are not unset, storyHeader is present, its index
		// is a multiple of 5 (0, 5, 10, …) and the next index is below 3. For story Index 7 with
		// next index 2, the label is "sty7chp2".
		if (!Account.Current.GetActiveStory2(-1).State.AreBothSlotsUnset() && null != storyHeader && storyHeader.index % 5 == 0 && Account.Current.GetActiveStory2(-1).State.ComputeNextIndexE() < 3)
		{
			FirebaseAnalyticsManager.Instance.LogEvent(true, FeatureEvent.chpActiv.ToString(), DiagnosticEvent.chpStart.ToString(), "sty" + Account.Current.GetActiveStory2(-1).State.Index.ToString() + "chp" + Account.Current.GetActiveStory2(-1).State.ComputeNextIndexE().ToString(), false, false);
		}

		// Limits the purchasing view to hard currency while the story screen is active.
		CommonUserInterface.Instance.GetPurchasingViewManager().SetResourcesFilter(CurrencyType.hardCurrency);

		isStoryScreenActive = true;

		// Event-to-handler routing. Several events share a handler: achievement sync success and
		// exception both go to HideConnectionAndContinue, and leaving the purchasing view or the
		// avatar screen both go to ResumeStoryScene.
		EventDispatcher.Instance.RegisterListener("OnPopupProfileSaveCutsceneInputCancel", ReloadStoryView);
		EventDispatcher.Instance.RegisterListener("OnPopupProfileSaveCutsceneInputEndEdit", SaveStoryCutsceneProgress);
		EventDispatcher.Instance.RegisterListener(onStoryManInTheMiddleAttackDetected, ShowNotGenuinePopup);
		EventDispatcher.Instance.RegisterListener("OnStoryInterfaceHeaderBackClick", ToggleStoryHeader);
		EventDispatcher.Instance.RegisterListener("OnStoryInterfaceHeaderShopClick", TryAdvanceIfNotPaused);
		EventDispatcher.Instance.RegisterListener("OnStoryInterfaceHeaderAvatarClick", OnAvatarClick);
		EventDispatcher.Instance.RegisterListener("OnStoryInterfaceHeaderSettingsClick", HandleSettingsShortcut);
		EventDispatcher.Instance.RegisterListener("OnResolutionChanged", ShowResolutionChangedPopup);
		EventDispatcher.Instance.RegisterListener("OnPostEffectSettingsChanged", UpdateImageEffects);
		EventDispatcher.Instance.RegisterListener("OnSettingsPopupClose", RefreshStoryView);
		EventDispatcher.Instance.RegisterListener("OnSettingsPopupCloseAndNeedToRestartGame", ResetProgressAndRestart);
		EventDispatcher.Instance.RegisterListener("OnSettingsPopupCloseAndNeedToRestartGame2", ShowRestartRequiredPopup);
		EventDispatcher.Instance.RegisterListener("OnSettingsPopupCloseAndNeedToShowPostEnableNotif", ShowPostEffectsNotice);
		EventDispatcher.Instance.RegisterListener("OnSettingsPopupCloseAndNeedToShowGameModeNotif", ShowLightModePopup);
		EventDispatcher.Instance.RegisterListener("OnAccountSignInSuccess", RestartAppKeepCache);
		// On-demand resource download results come back here, with failure going to
		// HandleCdnRetry. The avatar-screen failure path is handled separately by
		// HandleAvatarScreenAssetsDownloadFailed.
		EventDispatcher.Instance.RegisterListener(onOnDemandResourcesDownloadSuccess, ResetLoadState);
		EventDispatcher.Instance.RegisterListener(onOnDemandResourcesDownloadFailed, HandleCdnRetry);
		EventDispatcher.Instance.RegisterListener("OnChoiceExtendedPlayNewAmbient", SaveAndPlayChoiceAudio);
		EventDispatcher.Instance.RegisterListener("OnChoiceExtendedLayerChange", LoadLayerFromChoice);
		EventDispatcher.Instance.RegisterListener("OnChoiceExtendedEnvironmentChange", LoadCurrentEnvironment);
		EventDispatcher.Instance.RegisterListener("OnChoiceExtendedEnvironmentChangeOnInit", StartEnvironmentChangeOnInit);
		EventDispatcher.Instance.RegisterListener(onRewardScreenAssetsDownloadSuccess, HideConnectingAndFadeIn);
		EventDispatcher.Instance.RegisterListener(onRewardScreenAssetsDownloadFailed, RetryDownload);
		EventDispatcher.Instance.RegisterListener(onBackendPremiumChoiceRetry, RequestPremiumChoiceFromBackend);
		EventDispatcher.Instance.RegisterListener(onBackendPremiumChoiceException, ShowBackendErrorPopup);
		EventDispatcher.Instance.RegisterListener(onBackendPremiumChoiceSuccess, ConfirmPremiumChoice);
		EventDispatcher.Instance.RegisterListener(onAchievementSyncSuccess, HideConnectionAndContinue);
		EventDispatcher.Instance.RegisterListener(onAchievementSyncException, HideConnectionAndContinue);
		EventDispatcher.Instance.RegisterListener(onStoryCurrencyInfoClick, HideHeaderAndFadeOut);
		EventDispatcher.Instance.RegisterListener(onStoryChoiceClick, TryPremiumChoice);
		EventDispatcher.Instance.RegisterListener(onCollectableDialogCollect, OnCollectableDialogCollect);
		EventDispatcher.Instance.RegisterListener(onCollectableDialogUsed, ResumeSessionIfActive);
		EventDispatcher.Instance.RegisterListener(onCollectableDialogShown, ResumeCameraTransition);
		EventDispatcher.Instance.RegisterListener("OnDialogReadInputEndEdit", SubmitDialogInputVariable);
		EventDispatcher.Instance.RegisterListener("OnAccountSave", RefreshCache);
		EventDispatcher.Instance.RegisterListener("OnStorySplashManagerAssetsDownloadSuccess", ResetAndReload);
		EventDispatcher.Instance.RegisterListener(onAvatarScreenClosed, HandleAvatarScreenClosed);
		EventDispatcher.Instance.RegisterListener(onStoryAdsProviderAdSuccess, OnStoryAdsProviderAdSuccess);
		EventDispatcher.Instance.RegisterListener("OnPopupRemoveAdsManagerDismissed", OnRemoveAdsManagerDismissed);
		EventDispatcher.Instance.RegisterListener("OnPurchasingViewLeave", ResumeStoryScene);
		EventDispatcher.Instance.RegisterListener(SceneAvatarManager.onAvatarScreenLeft, ResumeStoryScene);
		EventDispatcher.Instance.RegisterListener(onAvatarScreenAssetsDownloadSuccess, FadeInAfterAvatarClick);
		EventDispatcher.Instance.RegisterListener(onAvatarScreenAssetsDownloadFailed, HandleAvatarScreenAssetsDownloadFailed);
		EventDispatcher.Instance.RegisterListener(onSceneStoryManagerPremiumChoiceAdsProviderAdSuccess, MarkReadyAndStart);
		EventDispatcher.Instance.RegisterListener(onSceneStoryManagerPremiumChoiceAdsProviderAdFailed, ShowAdErrorPopup);
		EventDispatcher.Instance.RegisterListener("OnPopupRemoveAdsManagerContinueToPurchasingScreen", ShutdownStoryScene);
		EventDispatcher.Instance.RegisterListener("OnPopupOfferManagerContinueToPurchasingScreen", HandleOfferManagerContinueToPurchasing);
		EventDispatcher.Instance.RegisterListener(onGetCdnDataForAvatarScreenSuccess, OnGetCdnDataForAvatarScreenSuccess);
		EventDispatcher.Instance.RegisterListener(onGetCdnDataForAvatarScreenException, OnGetCdnDataForAvatarScreenException);
		EventDispatcher.Instance.RegisterListener(onGetCdnDataBeforeOnDemandSuccess, OnGetCdnDataBeforeOnDemandSuccess);
		EventDispatcher.Instance.RegisterListener(onGetCdnDataBeforeOnDemandException, OnGetCdnDataBeforeOnDemandException);
		EventDispatcher.Instance.RegisterListener("OnVideoLayerAutoHide", ApplyCurrentEnvironmentSelection);
		EventDispatcher.Instance.RegisterListener(onConsumeEnergySuccess, HandleConsumeEnergyResult);
		EventDispatcher.Instance.RegisterListener(onConsumeEnergyException, ShowBackendErrorPopup2);
		EventDispatcher.Instance.RegisterListener(onTryToFireNoteshowTimer, RunSafeStoryAction);

		// Pushed after every listener is registered, so events raised as the screen becomes
		// current already have handlers.
		ScreenNavigator.PushScreen(ViewId.screenStory);
	}

	/// <summary>
	/// Listener for the offer popup's continue-to-purchasing event. It turns off canvases and
	/// cameras and hides the player character render.
	/// </summary>
	private void HandleOfferManagerContinueToPurchasing()
	{
		DisableCanvases();
		DisableCameras();
		HidePlayerCharacterRender();
	}
}
