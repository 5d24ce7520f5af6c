using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public partial class SceneLobbyManager2 : MonoBehaviour
{
	public const string onNeedToShowNoMoreEnergyPopup = "OnNeedToShowNoMoreEnergyPopup";
	public const string onNeedToShowNoMoreHardPopup = "OnNeedToShowNoMoreHardPopup";

	private const string ExitSyncSuccessEvent = "OnSceneLobbyManagerExitSyncSuccess";
	private const string Round0AssetsDownloadSuccessEvent = "OnSceneLobbyManagerRound0AssetsDownloadSuccess";
	private const string DownloadSuccessCallbackName = "OnSceneLobbyManagerRound0aAssetsDownloadSuccess";
	private const string Round0aaAssetsDownloadSuccessEvent = "OnSceneLobbyManagerRound0aaAssetsDownloadSuccess";
	private const string Round1AssetsDownloadSuccessEvent = "OnSceneLobbyManagerRound1AssetsDownloadSuccess";
	private const string AssetsDownloadFailedEvent = "OnSceneLobbyManagerAssetsDownloadFailed";

	/// <summary>
	/// Static fields keep their values across scene loads. For the index fields, -1 means none is
	/// set.
	/// </summary>
	public static int freePlayPassAnthologyIndex = -1;
	private static bool forceBundleReload = false;
	private static bool downloadRestricted = false;

	public static int currentlyPlayingAnthology = -1;

	public static int newSaveSystemErrorCode0 = -1;
	public static int newSaveSystemErrorCode1 = -1;
	public static int newSaveSystemErrorCode2 = -1;

	public static int selectedFirstStoryOffering = -1;
	public static int anthologyPropertiesInitializationCounter = 0;

	public static bool returnedFromCompletedStoryChapter = false;
	public static bool returnedFromStory = false;
	public static bool lobbyIsLoading = false;
	public static bool anthologyIsComplete = false;

	private static string ChapterPlayEventName = "OnLobbyStoryManagerAdsProviderAdSuccess";
	private static string LobbyStoryManagerAdsProviderAdFailed = "OnLobbyStoryManagerAdsProviderAdFailed";

	public static int incentAdResultAmount = 0;
	public static int incentAdResultRewardType = 0;

	public static int startPlayChapterBackendOperationResult = 0;

	public static int energyFireTime = 1000000;
	public static int dailyRewardFireTime = 86400;

	public static bool showNewSeasonUnlocked = false;
	public static bool showAnthologyComplete = false;
	public static bool showAnthologyCompleteSpecialEpisode = false;

	/// <summary>
	/// This is an int and not a bool, so it can hold more than two states.
	/// </summary>
	private static int isAnthologyFilterBusy = 0;
	public static int startChapterManInTheMiddleAttack = 0;

	public static bool lobbyIsActive = false;

	public static bool doNotUpdatePercent = false;

	public TextMeshProUGUI diamondsText;
	public TextMeshProUGUI teaText;
	public PopupDailyRewardManager dailyRewardManager;
	public PopupReturnRewardManager returnRewardManager;
	public TextMeshProUGUI textDescription;
	public TextMeshProUGUI textEpisode;
	public TextMeshProUGUI textSeason;
	public Image currencyTeaFallingImage;
	public Image currencyHardFallingImage;
	public GameObject incentAdHardTimerBlock;
	public Button incentAdHardButton;
	public TextMeshProUGUI textIncentAdHardTimer;
	public GameObject energyTimerBlock;
	public TextMeshProUGUI textEnergyTimer;
	public Button playButton;
	public GameObject notificationFreeDiamonds;
	public GameObject notificationFreeDiamondsHidden;
	public TextMeshProUGUI notificationFreeDiamondsText;
	public TextMeshProUGUI notificationFreeDiamondsInfo;
	public GameObject notificationFreeDiamondsImage;
	public TextMeshProUGUI teaTextCost;
	public GameObject teaCostSpacing;
	public GameObject teaImageCost;

	private PooledTimer PrimaryHint;
	private PooledTimer SecondaryHint;
	private PooledTimer dailyRewardTimer;

	private StoryEntryAction entryMode;
	private bool hasPendingChapterStart;

	private AssetStoryHeader currentStoryHeader;
	private SaveStateSync currentStory;
	private SaveSlotData anthologyProgress;
	private AssetAnthology currentAnthology;

	private int chapterIndex2;
	private int chapterIndex;
	private int cdnRetryCount;
	private int pendingAnthologyIndex;
	private int lastFocusIndex;

	private bool isAutoOpenDisabled;

	private bool isFilterInitialized;
	private AssetAnthologyPreview2 focusedPreview;
	private bool adFailed;

	private int[] anthologyOrder;

	private StoryHint[] anthologyHints;
	private StoryHint[] anthologyHintData;
	private StoryHint[] baseHintStates;
	private StoryHint[] anthologyStatusData;
	private int[] anthologyProgressPercents;
	private int[] anthologyProgressSnapshot;

	private RectTransform profileItemRect;
	private RectTransform profileFadeRect;
	private CanvasGroup focusCanvasGroup;
	private CanvasGroup profileCanvasGroup;
	private Vector2 focusStartPosition;
	private Vector2 focusEndPosition;
	private bool isFocusAnimating;
	private bool isProfileAnimating;
	private const int DefaultScrollOffset = -20;
	private bool isBusy;
	private ItemUseAction pendingAction;
	private int currentFilterIndex;
#if false
	private List<GameObject> largeItems2;
	private List<int> anthologyIndexOrder;
	private List<GameObject> cardItems;
	private List<GameObject> filterItems;
	private List<GameObject> gridItems;
	private List<GameObject> largeItems;
	private bool isAwaitingBackend;
	private int focusAnthologyIndex;
#endif

	public TextMeshProUGUI disclaimerImpers;
	public RectTransform logoBackgroundMask;
	public RectTransform logoBackgroundNew;

	public ParticleSystem heartsParticles;
	public ParticleSystem fireworksParticles;

	public List<ParticleSystem> themesParticles;
	public List<ParticleSystem> lobbyParticles;

	public GameObject scrollView0Controller;
	public ScrollView1Controller scrollView1Controller;
	public GameObject largeItemPrefab;
	public GameObject cardItemPrefab;
	public RectTransform largeItemsParent;

	public GameObject pageIndicatorPrefab;
	public RectTransform pageIndicatorsParent;

	public GameObject filterItemPrefab;
	public RectTransform filterItemsParent;
	public ToggleGroup toogleGroupOnFilterItemsParent;

	public ScrollView2Controller scrollView2Controller;
	public HorizontalLayoutGroup filterItemsParentHorizontalLayoutGroup;
	public ContentSizeFitter filterItemsParentContentSizeFitter;

	public GameObject smallItemPrefab;
	public GameObject smallItemParentPrefab;
	public RectTransform scrollView0Content;

	public float timeFocusItemAnimation;

	public GameObject focusFade;
	public GameObject focusItem;

	public GameObject profileFade2;
	public GameObject profileItem2;

	public GameObject wheelFade;
	public GameObject wheelItem;

	public GameObject rewardFade;
	public GameObject rewardItem;
	public ScrollRect rewardItemScrollRect;

	public Sprite defaultTagSprite;
	public Sprite inDevelopmentTagSprite;
	public Sprite completedTagSprite;

	int lobbyPageIndex;

	public GameObject footerObject;

	public RectTransform viewportRectTransform;

	public GameObject quitButtonAvailable;
	public GameObject quitButtonHidden;

	public GameObject profileButtonAvailable;
	public GameObject profileButtonOffline;
	public GameObject profileButtonHidden;

	public HorizontalLayoutGroup headerLayoutGroup;

	public GameObject additionalHeaderSpacing;
	public GameObject recommendedSetupButton;
	public GameObject shuffleButton;
	public Button shuffleButtonButton;

	public GameObject objectBeforeAds;

	public GameObject backgroundJobIndicator;
	public GameObject socialEventCounterObject;
	public TextMeshProUGUI socialEventCounterObjectText;



	#region EventNames
	public const string onBackendGetDefaultBundlesSuccess = "OnBackendGetDefaultBundlesSuccess";
	public const string onBackendGetDefaultBundlesException = "OnBackendGetDefaultBundlesException";
	private const string AvatarAssetsDownloadSuccessEvent = "OnAvatarScreenAssetsDownloadSuccess";
	private const string AvatarBundleFolderInitializeSuccessEvent = "OnAvatarScreenAssetBundleFolderInitializeSuccess";
	private const string AvatarAssetsDownloadFailedEvent = "OnAvatarScreenAssetsDownloadFailed";
	private const string BackendStartPlayChapterSuccess = "OnBackendStartPlayChapterSuccess";
	private const string BackendStartPlayChapterException = "OnBackendStartPlayChapterException";
	private const string LobbyStoryManagerDownloadSplashScreenFailed = "OnLobbyStoryManagerDownloadSplashScreenFailed";
	private const string LobbyStoryManagerDownloadSplashScreenSuccess = "OnLobbyStoryManagerDownloadSplashScreenSuccess";
	private const string BackendGetIncentRewardAdSuccess = "OnBackendGetIncentRewardAdSuccess";
	private const string BackendGetIncentRewardAdException = "OnBackendGetIncentRewardAdException";
	private const string LobbyStoryManagerExitSyncSuccess = "OnLobbyStoryManagerExitSyncSuccess";
	public const string onLobbyManInTheMiddleAttackDetected = "OnLobbyManInTheMiddleAttackDetected";
	public const string onBackendGetPublicProfileSuccess = "OnBackendGetPublicProfileSuccess";
	public const string onBackendGetPublicProfileException = "OnBackendGetPublicProfileException";
	public const string onBackendSavePublicProfileSuccess = "OnBackendSavePublicProfileSuccess";
	public const string onBackendSavePublicProfileException = "OnBackendSavePublicProfileException";
	public const string onNeedToRestartProfileItemAnimation = "OnNeedToRestartProfileItemAnimation";
	public const string onLobbyProfileDataCdnSuccess = "OnLobbyProfileDataCdnSuccess";
	public const string onLobbyProfileDataCdnFailed = "OnLobbyProfileDataCdnFailed";
	public const string onMissingPreview2CdnSuccess = "OnMissingPreview2CdnSuccess";
	public const string onMissingPreview2CdnFailed = "OnMissingPreview2CdnFailed";
	public const string onSaveSyncAnyResult = "OnSaveSyncAnyResult";
	public const string onUpdateSocialEventsCounter = "OnUpdateSocialEventsCounter";
	public const string onPopupUpdateWelcomeWhatsMoreClick = "OnPopupUpdateWelcomeWhatsMoreClick";
	public const string onBackendGetDropChancesSuccess = "OnBackendGetDropChancesSuccess";
	public const string onBackendGetDropChancesException = "OnBackendGetDropChancesException";
	public const string onLobbyWheelDataCdnSuccess = "OnLobbyWheelDataCdnSuccess";
	public const string onLobbyWheelDataCdnFailed = "OnLobbyWheelDataDataCdnFailed";

	public const string onLobbyStartFireworksEffectAutoHide = "OnLobbyStartFireworksEffectAutoHide";
	public const string onLobbyStartFireworksEffect = "OnLobbyStartFireworksEffect";
	public const string onLobbyStopFireworksEffect = "OnLobbyStopFireworksEffect";
	#endregion

	private void TryStartStorySplashDownload()
	{
		// The lobby update coroutine starts only when splash manager 1 exists. Otherwise only a
		// notice is written.
		if (null != AssetsManager.Instance.GetStorySplashManager(1))
		{
			StartCoroutine(ExitToTransitionRoutine());
		}
		else
		{
			AppUtilities.DiscardNoticeE("no");
		}
	}

	private void DestroyItemLists()
	{
		try
		{
			// Destroy is deferred to the end of the frame. The lists are cleared afterwards so
			// they hold no references to destroyed objects.
			foreach (GameObject g in largeItems2)
			{
				Destroy(g);
			}
			foreach (GameObject g in cardItems)
			{
				Destroy(g);
			}
			foreach (GameObject g in filterItems)
			{
				Destroy(g);
			}
			foreach (GameObject g in gridItems)
			{
				Destroy(g);
			}
			foreach (GameObject g in largeItems)
			{
				Destroy(g);
			}
			largeItems2.Clear();
			cardItems.Clear();
			filterItems.Clear();
			gridItems.Clear();
			largeItems.Clear();
		}
		catch (Exception e)
		{
			AppUtilities.LogExceptionWithPrefix(e);
		}
	}

	private void UpdateFocusItemForPreview(AssetAnthologyPreview2 preview)
	{
		try
		{
			// A null preview leaves the current focus unchanged.
			if (null == preview)
			{
				return;
			}
			focusedPreview = preview;
			OnAnthologySelected(preview);
			// Hints are refreshed before anthologyHintData is read at the preview's index.
			UpdateAnthologiesHints();
			StoryHint hint = anthologyHintData[preview.index];
			int currentStoryIndex = chapterIndex2;
			int storyCount = chapterIndex;
			int anthologyProgressPercent = GetAnthologyProgressPercent(preview.index);
			int storyIndex = currentStoryHeader.index;
			int anthologyIndex = currentAnthology.header.index;
			focusItem.GetComponent<FocusItem>().UpdateContent(preview, currentStory, hint, defaultTagSprite, inDevelopmentTagSprite, completedTagSprite, currentStoryIndex, storyCount, anthologyProgressPercent, storyIndex, anthologyIndex, anthologyIsComplete, GetAnthologyAvailableChaptersCount(anthologyIndex), GetAnthologyChapterCount(anthologyIndex), GetAnthologyFilter2(preview.index));
		}
		catch (Exception e)
		{
			AppUtilities.LogExceptionViaInternal(e);
		}
	}

	private List<int> GetSelectedAnthologyIndices()
	{
		List<int> list = new List<int>();
		// A focus action yields just the focused index, and only when it is not negative. A
		// shuffle action yields every index in the current order. Any other action yields an empty
		// list.
		if (pendingAction == ItemUseAction.openFocusItem && focusAnthologyIndex >= 0)
		{
			list.Add(focusAnthologyIndex);
		}
		else if (pendingAction == ItemUseAction.shuffleUse && anthologyIndexOrder.Count >= 0)
		{
			// GetRange returns a new list, so callers never share anthologyIndexOrder itself.
			list.AddRange(anthologyIndexOrder.GetRange(0, anthologyIndexOrder.Count));
		}
		return list;
	}

	public void OnNeedToShowNoMoreEnergyPopup()
	{
		// The last backend start-chapter result is passed on to the energy popup.
		CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("holdontitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("nomoreenergy"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("yes"), new UnityEngine.Events.UnityAction(OnPopupNotEnoughEnergyOrHardCurrencyGetMore), new UnityEngine.Events.UnityAction(OnPopupNotEnoughEnergyOrHardCurrencyDecline), ViewId.popupNotEnoughEnergy, 0f).ShowEnergy(startPlayChapterBackendOperationResult);
	}

	private IEnumerator FadeFocusItemTransition(GameObject background, GameObject focusItemObject, float timeOfTransition, bool updateAlpha)
	{
		// Nothing runs until the returned iterator is started as a coroutine or stepped through.
		return FocusItemExitRoutine(focusItemObject, timeOfTransition, updateAlpha, background);
	}

	private void SetCurrencyTexts(int teaAmount = -1, int diamondsAmount = -1)
	{
		// A negative amount, including the default -1, means "read the balance from the account".
		// Zero is shown as zero.
		if (teaAmount >= 0)
		{
			teaText.GetComponent<AnimationTextIncrement>().Set(teaAmount, -1f, 0f);
		}
		else
		{
			teaText.GetComponent<AnimationTextIncrement>().Set(Account.Current.FirstTypeSpent.GetValue(), -1f, 0f);
		}
		if (diamondsAmount >= 0)
		{
			diamondsText.GetComponent<AnimationTextIncrement>().Set(diamondsAmount, -1f, 0f);
			return;
		}
		diamondsText.GetComponent<AnimationTextIncrement>().Set(Account.Current.FirstTypeGained.GetValue(), -1f, 0f);
	}

	private void SignInWithFacebook()
	{
		AccountSignInManager.Instance.StartSignInLogic(LoginProvider.facebook, SyncMode.auto, LoginProvider.none, 0);
	}

	private void FinishStartupAfterSignIn()
	{
		CommonUserInterface.Instance.HideConnectingAnimation();
		EntryNavigator.Instance.ReloadEntries(CardsFilter.cardsFilterNone, -1);
		OpenWheelOfFortuneFinal();
		// The backend-wait flag is cleared only after the wheel of fortune has been opened.
		isAwaitingBackend = false;
	}

	private void HandleLobbyLoadComplete()
	{
		// The bundle-reset flag is cleared before the slot check and the download preparation that
		// follow.
		AssetsManager.Instance.CleanAssetBundleManagerHasBeenResetFlag();
		// An active slot without a loaded anthology asset cannot be opened. The slot is cleared
		// and the entry falls back to staying in the lobby before the downloads are prepared.
		if (StoryEntryAction.openActiveStory == entryMode && Account.Current.ActiveSlot >= 0 && null == AssetQueries.GetAnthologyByStoryUnsafe(Account.Current.ActiveSlot, true))
		{
			AppUtilities.DiscardNoticeJ("Account.Instance.activeStory is set to " + Account.Current.ActiveSlot.ToString() + ", but an anthology asset was not loaded for this story, falling back to lobby loading.");
			Account.Current.ActiveSlot = -1;
			entryMode = StoryEntryAction.stayInLobby;
		}
		FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.cdnActiv.ToString(), DiagnosticEvent.dldCompl.ToString(), AnalyticsEvent.cdnLbyLoadPt1.ToString()
			, false, false);
		PrepareLobbyDownloads();
	}

	public void OnFavoritesActivate()
	{
		StoryFilter favoritesFilter = StoryFilter.filterFavorites;
		FilterItem[] existingFilterItems = scrollView2Controller.GetComponentsInChildren<FilterItem>(true);
		// If a favourites filter item already exists, the focused story is added to its grid.
		// Otherwise a favourites filter item is created and switched on.
		if (Array.Exists(existingFilterItems, (FilterItem item) => item.id == favoritesFilter))
		{
			FilterItem[] array = existingFilterItems;
			for (int i = 0; i < array.Length; i++)
			{
				FilterItem filterItem = array[i];
				if (filterItem.id == favoritesFilter)
				{
					filterItem.gameObject.SetActive(true);
					GridController[] gridControllers = scrollView0Controller.GetComponentsInChildren<GridController>(true);
					for (int j = 0; j < gridControllers.Length; j++)
					{
						GridController gridController = gridControllers[j];
						if (gridController.filter == favoritesFilter)
						{
							// An empty favourites grid gets its filter toggled on, so the first
							// favourite is shown straight away.
							if (gridController.transform.childCount == 0)
							{
								filterItem.toggle.isOn = true;
							}
							if (!gridController.gameObject.activeSelf)
							{
								// The grid is activated and the canvases are forced to update
								// before the item is instantiated, so that it lays out against the
								// current grid size.
								gridController.gameObject.SetActive(true);
								Canvas.ForceUpdateCanvases();
								InstantiateAnthologyItem(focusItem.GetComponent<FocusItem>().currentAnthologyIndex, gridController.gameObject, favoritesFilter);
								foreach (Transform childTransform in gridController.transform)
								{
									// The focused story's thumbnail is moved to the front, so the
									// latest favourite is listed first.
									if (focusItem.GetComponent<FocusItem>().currentAnthologyIndex == childTransform.GetComponent<ThumbnailItem>().index)
									{
										childTransform.SetAsFirstSibling();
									}
								}
								// The grid was only switched on to build the item. It is hidden
								// again unless its filter is the selected one.
								if (!filterItem.toggle.isOn)
								{
									gridController.gameObject.SetActive(false);
								}
							}
							else
							{
								InstantiateAnthologyItem(focusItem.GetComponent<FocusItem>().currentAnthologyIndex, gridController.gameObject, favoritesFilter);
								foreach (Transform childTransform in gridController.transform)
								{
									if (focusItem.GetComponent<FocusItem>().currentAnthologyIndex == childTransform.GetComponent<ThumbnailItem>().index)
									{
										childTransform.SetAsFirstSibling();
									}
								}
							}
						}
					}
				}
			}
			return;
		}
		// The new filter item joins the shared toggle group and is placed first. Turning it on
		// lets the group switch off the previously selected filter.
		GameObject newFilterItem = UnityEngine.Object.Instantiate<GameObject>(filterItemPrefab, filterItemsParent);
		filterItems.Add(newFilterItem);
		newFilterItem.GetComponent<Toggle>().group = toogleGroupOnFilterItemsParent;
		// Selecting this item routes back through OnFilterSelected like every other filter.
		newFilterItem.GetComponent<FilterItem>().SetContent(favoritesFilter, new UnityEngine.Events.UnityAction<StoryFilter>(OnFilterSelected), scrollView2Controller);
		newFilterItem.transform.SetAsFirstSibling();
		newFilterItem.GetComponent<Toggle>().isOn = true;
	}

	private void PopulateFilterItems(StoryFilter filter, GameObject parent)
	{
		List<AssetAnthology> completedAnthologies = new List<AssetAnthology>();
		List<AssetAnthology> inDevelopmentAnthologies = new List<AssetAnthology>();
		List<AssetAnthology> newAnthologies = new List<AssetAnthology>();
		List<AssetAnthology> sortedAnthologies = new List<AssetAnthology>();
		List<AssetAnthology> inProgressAnthologies = new List<AssetAnthology>();

		for (int i = 0; i < anthologyHintData.Length; i++)
		{
			// Hints are reset from the base states on every call, so the relabelling done for the
			// top-rated filter never carries over into later filters or later calls.
			anthologyHintData[i] = baseHintStates[i];
		}
		if (filter == StoryFilter.filterTopRated || filter == StoryFilter.filterMostPopular)
		{
			if (filter == StoryFilter.filterTopRated)
			{
				List<int> recommendedIndices = Account.Current.GetRecommendedStories();
				for (int j = 0; j < recommendedIndices.Count; j++)
				{
					foreach (AssetAnthology assetAnthology in AssetsManager.Instance.anthologyAssets)
					{
						// A recommended story is skipped while it is still marked as new. The
						// inner break stops at the first asset with that index, so each
						// recommendation adds at most one entry.
						if (recommendedIndices[j] == assetAnthology.header.index && anthologyStatusData[assetAnthology.header.index] != StoryHint.hintNewStory)
						{
							sortedAnthologies.Add(assetAnthology);
							// Inside top rated, completed stories show "play again", stories in
							// progress show "try again", and stories in development keep their own
							// hint. Every other story shows "suggested".
							if (anthologyHintData[recommendedIndices[j]] == StoryHint.hintCompleted)
							{
								anthologyHintData[recommendedIndices[j]] = StoryHint.hintPlayAgain;
							}
							else if (anthologyHintData[recommendedIndices[j]] == StoryHint.hintContinuePlaying)
							{
								anthologyHintData[recommendedIndices[j]] = StoryHint.hintTryAgain;
							}
							else if (anthologyHintData[recommendedIndices[j]] != StoryHint.hintInDevelopment)
							{
								anthologyHintData[recommendedIndices[j]] = StoryHint.hintSuggested;
							}
							break;
						}
					}
					// Top rated is capped at 9 entries on displays where IsAspectBelow134 is true
					// and at 10 on all others. The cap is checked only after an entry is added.
					if ((DisplayQualityManager.IsAspectBelow134() && sortedAnthologies.Count >= 9) || (!DisplayQualityManager.IsAspectBelow134() && sortedAnthologies.Count >= 10))
					{
						break;
					}
				}
			}
			else if (filter == StoryFilter.filterMostPopular)
			{
				// Most popular looks at no more than the first 10 active entries, in their given
				// order. Every asset whose index matches an entry is added.
				for (int j = 0; j < AssetEntryFilter.ActiveEntries.Count; j++)
				{
					if (j >= 10)
					{
						break;
					}
					foreach (AssetAnthology assetAnthology2 in AssetsManager.Instance.anthologyAssets)
					{
						if (assetAnthology2.header.index == AssetEntryFilter.ActiveEntries[j].Score)
						{
							sortedAnthologies.Add(assetAnthology2);
						}
					}
				}
			}
		}
		else
		{
			foreach (AssetAnthology assetAnthology3 in AssetsManager.Instance.anthologyAssets)
			{
				if (anthologyHintData[assetAnthology3.header.index] == StoryHint.hintCompleted)
				{
					completedAnthologies.Add(assetAnthology3);
				}
				else if (anthologyHintData[assetAnthology3.header.index] == StoryHint.hintInDevelopment)
				{
					inDevelopmentAnthologies.Add(assetAnthology3);
				}
				else if (anthologyStatusData[assetAnthology3.header.index] == StoryHint.hintNewStory)
				{
					newAnthologies.Add(assetAnthology3);
				}
				else
				{
					inProgressAnthologies.Add(assetAnthology3);
				}
			}
			// For the other filters each bucket is sorted by stored progress, highest first (an
			// anthology never opened gets its fresh state). The buckets are then appended as new, in
			// progress, in development and completed, so new stories lead and completed ones come last.
			completedAnthologies = completedAnthologies.OrderByDescending((AssetAnthology o) => Account.Current.GetOrAddStory(o.header.index).ReadProgress(-1)).ToList<AssetAnthology>();
			inDevelopmentAnthologies = inDevelopmentAnthologies.OrderByDescending((AssetAnthology o) => Account.Current.GetOrAddStory(o.header.index).ReadProgress(-1)).ToList<AssetAnthology>();
			inProgressAnthologies = inProgressAnthologies.OrderByDescending((AssetAnthology o) => Account.Current.GetOrAddStory(o.header.index).ReadProgress(-1)).ToList<AssetAnthology>();
			newAnthologies = newAnthologies.OrderByDescending((AssetAnthology o) => Account.Current.GetOrAddStory(o.header.index).ReadProgress(-1)).ToList<AssetAnthology>();
			sortedAnthologies.AddRange(newAnthologies);
			sortedAnthologies.AddRange(inProgressAnthologies);
			sortedAnthologies.AddRange(inDevelopmentAnthologies);
			sortedAnthologies.AddRange(completedAnthologies);
		}
		// Favourites are the anthologies this account has already started, taken from the full
		// asset list and not from the bucketed list.
		List<int> favoriteIndices = Account.Current.GetReleasedWithProgress(AssetsManager.Instance.anthologyAssets);
		foreach (AssetAnthology assetAnthology4 in sortedAnthologies)
		{
			AnthologyDescriptor descriptor = JsonRecordLoader.FindEntryByIdF(assetAnthology4.header.index);
			if (descriptor != null)
			{
				if (descriptor.PrimaryFilter == filter)
				{
					InstantiateAnthologyItem(assetAnthology4.header.index, parent, filter);
				}
				if (descriptor.SecondaryFilter == filter)
				{
					InstantiateAnthologyItem(assetAnthology4.header.index, parent, filter);
				}
				if (descriptor.TertiaryFilter == filter)
				{
					InstantiateAnthologyItem(assetAnthology4.header.index, parent, filter);
				}
				if (descriptor.QuaternaryFilter == filter)
				{
					InstantiateAnthologyItem(assetAnthology4.header.index, parent, filter);
				}
				if (descriptor.QuinaryFilter == filter)
				{
					InstantiateAnthologyItem(assetAnthology4.header.index, parent, filter);
				}
			}
			if (filter == StoryFilter.filterTopRated)
			{
				InstantiateAnthologyItem(assetAnthology4.header.index, parent, filter);
			}
			if (filter == StoryFilter.filterMostPopular && AssetEntryFilter.ContainsActiveIndexWithin10(assetAnthology4.header.index))
			{
				InstantiateAnthologyItem(assetAnthology4.header.index, parent, filter);
			}
			// Continue playing takes only snapshot values strictly between 0 and 100. A story at 0
			// has not been started, and one at 100 is finished.
			if (filter == StoryFilter.filterContinuePlaying && anthologyProgressSnapshot[assetAnthology4.header.index] > 0 && anthologyProgressSnapshot[assetAnthology4.header.index] < 100)
			{
				InstantiateAnthologyItem(assetAnthology4.header.index, parent, filter);
			}
			// The state is null-checked first, so an anthology with no stored state never appears
			// under completed. It counts as completed once its stored progress falls outside the
			// header's chapter range.
			if (filter == StoryFilter.filterCompleted && Account.Current.FindAnthologyState(assetAnthology4.header.index) != null && assetAnthology4.header.IsStoryCountAtMaximum(Account.Current.FindAnthologyState(assetAnthology4.header.index).ReadProgress(-1)))
			{
				InstantiateAnthologyItem(assetAnthology4.header.index, parent, filter);
			}
			if (filter == StoryFilter.filterFavorites && favoriteIndices.Contains(assetAnthology4.header.index))
			{
				InstantiateAnthologyItem(assetAnthology4.header.index, parent, filter);
			}
		}
	}

	public void OnPopupNotEnoughEnergyOrHardCurrencyGetMore2()
	{
		DisableCanvases();
		CommonUserInterface.Instance.GetPurchasingViewManager().Show(true);
	}

	private void OnFilterSelected(StoryFilter selectedFilter)
	{
		StartFilterCoroutine(selectedFilter);
	}

	private IEnumerator RunLobbyRoutine2()
	{
		// As with the focus transition, this returns an iterator that does nothing until it is
		// started.
		return FilterScrollRoutine2();
	}
}
