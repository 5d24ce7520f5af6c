/*
 * Drives a profile screen built from a main page and sub-pages (avatar, characters, stories,
 * cutscenes, anthology achievements, hall of fame, wished cards, friends), all wired through
 * serialized scene references. Sub-pages open through FadeIn and close through FadeOut, which
 * first refreshes the main profile or the friends section from profileData and then fades the page
 * out and resets the close button. Friend and gift actions start from
 * GetDefaultOperationsJsonObject and attach the current session only when it is marked dirty,
 * clearing that flag. They then start a public-profile request whose outcome is reported under one
 * of the named success or exception event constants. Card actions set cardViewMode and the
 * EntryNavigator filter before calling ShowCardOptionsOrDownload, and HandleBackendError clears
 * pending friend state after a failed request.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Firebase.Analytics;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public partial class ProfileItem2 : MonoBehaviour {
	/// <summary>
	/// Passed to DOFade in FadeOut as the end alpha, not as a time; at 0 a closing page ends fully
	/// transparent.
	/// </summary>
	private readonly float fadeDuration = 0f;
	[Header("Header")]
	public ContentHeader avatarHeader;

	[Header("Messages")]
	[SerializeField]
	private GameObject iRCPlayTitle = null;
	[SerializeField]
	private GameObject iRCPlayMsg = null;
	[SerializeField]
	private GameObject editRCPlayButton = null;
	[SerializeField]
	private GameObject credoTitle = null;
	[SerializeField]
	private GameObject credoMsg = null;
	[SerializeField]
	private GameObject editCredoButton = null;

	[Header("Friends")]
	[SerializeField]
	private GameObject friendsTitle                     = null;
	[SerializeField]
	private GameObject noFriends                        = null;
	[SerializeField]
	private GameObject friends                          = null;
	[SerializeField]
	private TextMeshProUGUI friendsEventsCountText      = null;

	[Header("Achievements")]
	[SerializeField]
	private GameObject achievementsTitle                = null;
	[SerializeField]
	private GameObject achievements                     = null;
	[SerializeField]
	private GameObject anthologyAchievementsTitle       = null;
	[SerializeField]
	private GameObject anthologyAchievements            = null;
	[SerializeField]
	private GameObject noAnthologyAchievements          = null;
	[SerializeField]
	private GameObject anthologyAchievementsHidden      = null;
	[SerializeField]
	private TextMeshProUGUI anthologyAchievementsHiddenText = null;
	[SerializeField]
	private Button anthologyAchievementsExpandButton    = null;

	[Header("Cards")]
	[SerializeField]
	private GameObject titleCards                       = null;
	[SerializeField]
	private GameObject cards                            = null;
	[SerializeField]
	private GameObject cardsHidden                      = null;
	[SerializeField]
	private TextMeshProUGUI cardsHiddenText             = null;
	[SerializeField]
	private Button cardsExpandButton                    = null;

	[Header("WishedCards")]
	[SerializeField]
	private GameObject titleWishedCards                 = null;
	[SerializeField]
	private GameObject wishedCards                      = null;
	[SerializeField]
	private GameObject noWishedCards                    = null;

	[Header("TradingCards")]
	[SerializeField]
	private GameObject titleTradingCards                = null;
	[SerializeField]
	private GameObject tradingCards                     = null;

	[Header("Badges")]
	[SerializeField]
	private GameObject titleBadges                      = null;
	[SerializeField]
	private GameObject badges                           = null;

	[Header("Coins")]
	[SerializeField]
	private GameObject titleCoins                       = null;
	[SerializeField]
	private GameObject coins                            = null;
	[SerializeField]
	private TextMeshProUGUI sp0Text                     = null;
	[SerializeField]
	private TextMeshProUGUI sp1Text                     = null;
	[SerializeField]
	private TextMeshProUGUI sp2Text                     = null;

	[Header("Favorite Items")]
	[SerializeField]
	private GameObject titleFavoriteCutscenes           = null;
	[SerializeField]
	private GameObject favoriteCutscenes                = null;
	[SerializeField]
	private GameObject noFavoriteCutscenes              = null;
	[SerializeField]
	private GameObject titleFavoriteChars               = null;
	[SerializeField]
	private GameObject favoriteChars                    = null;
	[SerializeField]
	private GameObject noFavoriteChars                  = null;
	[SerializeField]
	private GameObject titleFavoriteStories             = null;
	[SerializeField]
	private GameObject favoriteStories                  = null;
	[SerializeField]
	private GameObject noFavoriteStories                = null;

	[Header("Top Match")]
	[SerializeField]
	private GameObject titleTopMatch                    = null;
	[SerializeField]
	private GameObject topMatchItemsParent              = null;
	[SerializeField]
	private GameObject topMatchHidden                   = null;
	[SerializeField]
	private TextMeshProUGUI topMatchHiddenText          = null;
	[SerializeField]
	private GameObject topMatchHiddenRandom             = null;
	[SerializeField]
	private TextMeshProUGUI topMatchHiddenTextRandom    = null;
	[SerializeField]
	private GameObject titleTopMatchOngoing             = null;
	[SerializeField]
	private GameObject topMatchOngoingItemsParent       = null;
	[SerializeField]
	private GameObject topMatchOngoingHidden            = null;
	[SerializeField]
	private TextMeshProUGUI topMatchOngoingHiddenText   = null;
	[SerializeField]
	private GameObject topMatchOngoingHiddenRandom      = null;
	[SerializeField]
	private TextMeshProUGUI topMatchOngoingHiddenTextRandom= null;

	[Header("Content Transforms")]
	[SerializeField]
	private Transform contentMainTransform              = null;

	[SerializeField]
	private Transform contentAvatarTransform            = null;
	[SerializeField]
	private TextMeshProUGUI contentAvatarHeaderStatus   = null;

	[SerializeField]
	private Transform contentCharactersTransform        = null;
	[SerializeField]
	private TextMeshProUGUI contentCharactersHeaderStatus= null;

	[SerializeField]
	private Transform contentStoriesTransform           = null;
	[SerializeField]
	private TextMeshProUGUI contentStoriesHeaderStatus  = null;

	[SerializeField]
	private Transform contentCutscenesTransform         = null;
	[SerializeField]
	private TextMeshProUGUI contentCutscenesHeaderStatus= null;

	[SerializeField]
	private Transform contentAnthologyAchievementsTransform     = null;
	[SerializeField]
	private TextMeshProUGUI contentAnthologyAchievementsHeaderStatus = null;

	[SerializeField]
	private Transform contentHallOfFameTransform        = null;

	[SerializeField]
	private Transform contentWishedCardsPageTransform   = null;
	[SerializeField]
	private TextMeshProUGUI contentWishedCardsHeaderStatus = null;

	[Header("Content Pages")]
	[SerializeField]
	private GameObject contentMainPage                  = null;
	[SerializeField]
	private ContentFriendsPage contentFriendsPage       = null;
	[SerializeField]
	private GameObject contentAvatarPage                = null;
	[SerializeField]
	private GameObject contentCharactersPage            = null;
	[SerializeField]
	private GameObject contentStoriesPage               = null;
	[SerializeField]
	private GameObject contentCutscenesPage             = null;
	[SerializeField]
	private GameObject contentAnthologyAchievementsPage = null;
	[SerializeField]
	private GameObject contentHallOfFamePage            = null;
	[SerializeField]
	private GameObject contentWishedCardsPage           = null;

	[Header("Prefabs")]
	[SerializeField]
	private GameObject gridItem                         = null;
	[SerializeField]
	private GameObject anthologyAchievementGridItem     = null;
	[SerializeField]
	private GameObject cutsceneItem                     = null;
	[SerializeField]
	private GameObject cutsceneItemSmall                = null;
	[SerializeField]
	private GameObject topMatchItem                     = null;
	[SerializeField]
	private GameObject anthologyAchievementItem         = null;
	[SerializeField]
	private GameObject hallOfFameItem                   = null;
	[SerializeField]
	private GameObject cardItem                         = null;

	[Header("Scroll Views")]
	[SerializeField]
	private Transform mainScrollView                    = null;
	[SerializeField]
	private Transform avatarScrollView                  = null;
	[SerializeField]
	private Transform charactersScrollView              = null;
	[SerializeField]
	private Transform storiesScrollView                 = null;
	[SerializeField]
	private Transform cutscenesScrollView               = null;
	[SerializeField]
	private Transform anthologyAchievementsScrollView   = null;
	[SerializeField]
	private Transform hallOfFameScrollView              = null;
	[SerializeField]
	private Transform wishedCardScrollView              = null;

	[Header("Footer")]
	[SerializeField]
	private GameObject myProfileFooter                  = null;
	[SerializeField]
	private GameObject randomFooter                     = null;
	[SerializeField]
	private GameObject hallOfFameFooter                 = null;
	[SerializeField]
	private GameObject friendFooter                     = null;

	[HideInInspector]
	public PageType activePageType          = 0;

	private GameObject activePage           = null;
	// Canvas names to return to, newest last; BuildProfileRoutine shows and drops the last one.
	private List<string> backButtonHolder = new List<string>();
	/// <summary>
	/// The profile on display. FadeOut and UpdateLoveText dereference it without a null check, so
	/// it has to be set before either runs.
	/// </summary>
	private LobbyData profileData            = null;
	private Vector3 cachedPosition        = new Vector3(0f, 0f, 0f);

	/// <summary>
	/// These names are passed to backend requests as their success and exception events, in pairs;
	/// CollectFriendGift and OnAddFriendByProfileId use the collect-gift and add-friend pairs.
	/// </summary>
	public const string onBackendUpgradeToGiftCardSuccess                   = "OnBackendUpgradeToGiftCardSuccess";
	public const string onBackendUpgradeToGiftCardException                 = "OnBackendUpgradeToGiftCardException";

	public const string onBackendGetPublicProfileProfileItemSuccess         = "OnBackendGetPublicProfileProfileItemSuccess";
	public const string onBackendGetPublicProfileProfileItemException       = "OnBackendGetPublicProfileProfileItemException";

	public const string onBackendGetPublicProfileHallOfFameSuccess          = "OnBackendGetPublicProfileHallOfFameSuccess";
	public const string onBackendGetPublicProfileHallOfFameException        = "OnBackendGetPublicProfileHallOfFameException";

	public const string onBackendAddFriendByUIDSuccess                      = "OnBackendAddFriendByUIDSuccess";
	public const string onBackendAddFriendByUIDException                    = "OnBackendAddFriendByUIDException";

	public const string onBackendRequestCustomProfileSuccess                = "OnBackendRequestCustomProfileSuccess";
	public const string onBackendRequestCustomProfileException              = "OnBackendRequestCustomProfileException";

	public const string onBackendRequestFriendRejectSuccess                 = "OnBackendRequestFriendRejectSuccess";
	public const string onBackendRequestFriendRejectException               = "OnBackendRequestFriendRejectException";

	public const string onBackendRequestFriendAcceptSuccess                 = "OnBackendRequestFriendAcceptSuccess";
	public const string onBackendRequestFriendAcceptException               = "OnBackendRequestFriendAcceptException";

	public const string onBackendRequestFriendDeleteSuccess                 = "OnBackendRequestFriendDeleteSuccess";
	public const string onBackendRequestFriendDeleteException               = "OnBackendRequestFriendDeleteException";

	public const string onBackendRequestShareHardSuccess                    = "OnBackendRequestShareHardSuccess";
	public const string onBackendRequestShareHardException                  = "OnBackendRequestShareHardException";

	public const string onBackendRequestCollectGiftSuccess                  = "OnBackendRequestCollectGiftSuccess";
	public const string onBackendRequestCollectGiftException                = "OnBackendRequestCollectGiftException";

	public const string onCutsceneViewShow                                  = "OnCutsceneViewShow";
	public const string onFriendsCurrencyPopupCollect                       = "OnFriendsCurrencyPopupCollect";
	public const string onFriendsGiftPopulCollectPart1                      = "OnFriendsGiftPopulCollectPart1";
	public const string onProfileMessageClosed                              = "OnProfileMessageClosed";

	public const string onContinueToSendSimpleMessage                       = "OnContinueToSendSimpleMessage";

	public const string onBackendRequestSendMessageSuccess                  = "OnBackendRequestSendMessageSuccess";
	public const string onBackendRequestSendMessageException                = "OnBackendRequestSendMessageException";

	public const string onFriendsMessageConsume                             = "OnFriendsMessageConsume";
	public const string onBackendRequestConsumeMessageSuccess               = "OnBackendRequestConsumeMessageSuccess";
	public const string onBackendRequestConsumeMessageException             = "OnBackendRequestConsumeMessageException";

	public const string onBackendRequestSendGiftCardSuccess                 = "OnBackendRequestSendGiftCardSuccess";
	public const string onBackendRequestSendGiftCardException               = "OnBackendRequestSendGiftCardException";

	public const string onFriendsGiftPopulCollectPart2                      = "OnFriendsGiftPopulCollectPart2";

	public const string onBackendRequestBreakCardSuccess                    = "OnBackendRequestBreakCardSuccess";
	public const string onBackendRequestBreakCardException                  = "OnBackendRequestBreakCardException";

	public const string onCardUpgradeContinueToPurchasingScreen             = "OnCardUpgradeContinueToPurchasingScreen";

	public List<Image> blurredPreviews                      = null;
	public List<Image> gradientsTop                         = null;
	public List<Image> gradientsBottom                      = null;

	public GameObject mainGradientBottom                    = null;
	public GameObject mainGradientBottom1                   = null;

	public RectTransform mainScrollViewPort                 = null;

	public TextMeshProUGUI credoText                        = null;
	public TextMeshProUGUI loveText                         = null;

	public TextMeshProUGUI completedStories                 = null;
	public TextMeshProUGUI ongoingStories                   = null;
	public TextMeshProUGUI notStartedStories                = null;
	public TextMeshProUGUI daysStrike                       = null;
	public TextMeshProUGUI totalChapters                    = null;
	public TextMeshProUGUI creationDate                     = null;

	public TextMeshProUGUI friendsActivityText              = null;

	public List<Button> editButtons                         = null;

	public SystemBackButtonManager closeButton              = null;
	public SystemBackButtonManager closeButtonCutscenes     = null;

	public GameObject viewAnthologyAchievementsButton       = null;
	public GameObject getMoreCardsButtonMainPage            = null;

	private RecordParser pendingCutscene                    = null;

	/// <summary>
	/// Event names used for cutscene asset bundle preparation and downloads, and for collectable
	/// card downloads.
	/// </summary>
	private const string onCutsceneAssetBundleFolderReady   = "OnCutsceneViewAssetBundleFolderInitializeSuccess";
	private const string onCutsceneAssetsDownloadSuccess    = "OnCutsceneViewAssetsDownloadSuccess";
	private const string onCutsceneAssetsDownloadFailed     = "OnCutsceneViewAssetsDownloadFailed";

	private const string onAllCollectableCardsDownloadSuccess = "OnAllCollectableCardsDownloadSuccess";
	private const string onAllCollectableCardsDownloadFailed  = "OnAllCollectableCardsDownloadFailed";

	private int cdnRetryCount                                 = 0;
	private Sprite cachedSprite                               = null;

	private bool isCardDownloadPending                        = false;
	private int currentProfileKind                            = 0;

	private LobbyData selectedProfile                         = null;
	private GameObject friendOptionsAnchor                    = null;

	/// <summary>
	/// CollectFriendGift and the failure path both touch this pending friend and gift state.
	/// ResetPendingGift clears giftCollectProfile and isGiftCollectPending together, and
	/// HandleBackendError clears hasPendingFriendAction.
	/// </summary>
	private bool isGiftCollectPending                         = false;
	private bool hasPendingFriendAction                       = false;
	private bool isCollectingGift                             = false;

	/// <summary>
	/// Gift to collect. Its Footer and ContactSocialId go into the collect request, and an empty
	/// Footer means there is nothing to collect.
	/// </summary>
	private LobbyData friendGiftData                          = null;
	private LobbyData giftCollectProfile                      = null;
	private LobbyData friendCompareProfile                    = null;

	/// <summary>
	/// HandleBackendError stops messageCoroutine and sets it back to null, so a null value means no
	/// message coroutine is running.
	/// </summary>
	private Coroutine fadeCoroutine                           = null;
	private Coroutine messageCoroutine                        = null;
	private Coroutine downloadCoroutine                       = null;

	/// <summary>
	/// Set to viewGiftCardAsCollected or sendGiftCardByUserId just before ShowCardOptionsOrDownload
	/// runs.
	/// </summary>
	private GiftCardAction cardViewMode;
	public bool showingCardGiftAnimation                    = false;

	/// <summary>
	/// Entry id selected in EntryNavigator once the collected filter has been applied.
	/// </summary>
	private int currentCardIndex          = 0;
	private int pendingCardCount        = 0;
	private bool isCardOptionsOpen              = false;

	/// <summary>
	/// Builds the base operations object that the friend requests here extend. "fgupp" takes
	/// getPublicProfile as given, and "sshrpp" is 1 or 0 depending on shareProfile. For example,
	/// (0, true) gives {"fgupp":0,"sshrpp":1}, and callers then add their own keys.
	/// </summary>
	public static SimpleJSON.JSONObject GetDefaultOperationsJsonObject(int getPublicProfile, bool shareProfile) {
		SimpleJSON.JSONObject resultJsonObject= new SimpleJSON.JSONObject();
		resultJsonObject.Add("fgupp", getPublicProfile);
		if (shareProfile) {
			resultJsonObject.Add("sshrpp", 1);
		} else {
			resultJsonObject.Add("sshrpp", 0);
		}

		return resultJsonObject;
	}

	private void ConfirmTradeCard() {
		// Only the yes button runs RemoveWishedCardAndRefresh. The no button goes to NoOp.
		CommonUserInterface.Instance.ShowGenericPopupWithTwoButtons(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("areyousure"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialwouldyouliketountradecard"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("yes"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("no"), new UnityAction(RemoveWishedCardAndRefresh), new UnityAction(NoOp), ViewId.popupQuitConfirm, 0.15f, 28);
	}

	private void ShowCharactersPage() {
		FadeIn(contentCharactersPage);
	}

	private void PopulateWishedCards(LobbyData profile) {
		// Margins are measured once and shared by every card item created below.
		Vector2 viewportMargins = CalculateViewportUpDownMargins(wishedCardScrollView);

		List<Sprite> cardSprites = AssetsManager.Instance.profileDataAsset2.publicProfileCards;
		List<int> wishedCardIds = profile.GetWishCodeNumbers();
		List<int> activeCardIds = profile.CollectActiveIds();

		// Creates one item per sprite in publicProfileCards. Each call appends under
		// contentWishedCardsPageTransform, and nothing here removes items added earlier.
		for (int cardIndex = 0; cardIndex < cardSprites.Count; cardIndex++) {
			GameObject cardObject = Instantiate(cardItem, contentWishedCardsPageTransform);

			// The loop index doubles as the card id. Sprite order in publicProfileCards therefore
			// has to line up with the ids from GetWishCodeNumbers and CollectActiveIds.
			bool isWished = wishedCardIds.Contains(cardIndex);
			cardObject.GetComponent<ContentCardItem>().SetContent(cardIndex, profile.IsLoaded, viewportMargins, true, isWished);
			// Every item gets the same listener. Pressing any card resets the wished-card
			// selection; that card's id is not passed along.
			cardObject.GetComponent<ContentCardItem>().onCardPressButton.onClick.AddListener(() => OnCardItemPressed());

			// Cards whose id is in the active list are dimmed to 30% opacity, made
			// non-interactable and lose their press animation. With active ids {2, 5}, items 2 and
			// 5 are greyed out and the rest stay usable.
			if (activeCardIds.Contains(cardIndex)) {
				cardObject.GetComponent<ContentCardItem>().onCardPressButton.GetComponent<AnimationPress>().enabled = false;
				cardObject.GetComponent<ContentCardItem>().canvasGroup.interactable = false;
				cardObject.GetComponent<ContentCardItem>().canvasGroup.alpha = 0.3f;
			}
		}

		// Called once, after every card item exists.
		UpdateSectionHeaderStatus(AssetCategory.Card);
	}

	private void ResetPendingGift() {
		giftCollectProfile = null;
		isGiftCollectPending = false;
	}

	/// <summary>
	/// Update <see cref="loveText"/>.
	/// </summary>
	public void UpdateLoveText(bool isUserEdit) {
		// Both the title and the message start visible. Only the empty-and-loaded case below hides
		// them again, so every other path leaves them shown. profileData must not be null here.
		iRCPlayTitle.SetActive(true);
		iRCPlayMsg.SetActive(true);

		// When the setting is empty, a loaded profile hides the section entirely. Otherwise a
		// localized placeholder wrapped in angle brackets is shown at 75% opacity.
		if (profileData.DecodedSetting.Length == 0) {
			if (profileData.IsLoaded) {
				iRCPlayTitle.SetActive(false);
				iRCPlayMsg.SetActive(false);
			} else {
				loveText.SetText("<" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("profileiplayrclong") + ">");
				loveText.text = "<" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("profileiplayrclong") + ">";
				loveText.GetComponent<CanvasGroup>().alpha = 0.75f;
			}
		} else {
			// Real text is always shown at full opacity, which undoes the 0.75 left by an earlier
			// placeholder.
			loveText.SetText(profileData.DecodedSetting);
			loveText.text = profileData.DecodedSetting;
			loveText.GetComponent<CanvasGroup>().alpha = 1f;

			// Only user edits mark profileData dirty and log the socEditLove analytics event. An
			// edit that empties the text takes the branch above, so it is neither marked dirty nor
			// logged.
			if (isUserEdit) {
				AppUtilities.IgnoreMessageA("SocialStatsUserPublicProfile.modified = true, UpdateLoveText()");

				profileData.IsDirty = true;

				FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.socActiv.ToString(), DiagnosticEvent.socEdit.ToString(), AnalyticsEvent.socEditLove.ToString(), false, false);
			}
		}
	}

	private void OpenHallOfFame() {
		// Hides the connecting indicator before either outcome, so it never stays on over the
		// popup or the hall of fame.
		CommonUserInterface.Instance.HideConnectingAnimation();

		// With zero profiles the user gets the hall-of-fame-missing popup. With one or more, the
		// hall of fame opens.
		if (Account.Current.Profiles.Count == 0) {
			CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialhalloffamemissing"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0f, 28);
		} else {
			ShowHallOfFame();
		}
	}

	public void OnCardViewAsCollectedClick() {
		cardViewMode = GiftCardAction.viewGiftCardAsCollected;
		// Entries are reloaded with the collected filter before currentCardIndex is selected, so
		// the selection is made in the filtered list.
		EntryNavigator.Instance.ReloadEntries(CardsFilter.cardsFilterCollected, -1);
		EntryNavigator.Instance.SelectEntryById(currentCardIndex);

		ShowCardOptionsOrDownload();
	}

	public void FadeOut(GameObject target) {
		// Pages are matched by GameObject name, not by reference. Closing any of these five
		// sub-pages re-renders the main page from profileData before the fade starts.
		if (target.name == contentAvatarPage.name || target.name == contentCharactersPage.name ||
			target.name == contentStoriesPage.name || target.name == contentCutscenesPage.name ||
			target.name == contentWishedCardsPage.name) {
			ShowProfileData(profileData);
		}
		// Applies only when the friends page closes while it is the active page type. With no
		// pending events the whole friends section is rebuilt; otherwise only the counter text
		// changes, so 3 pending events show "3".
		if (target.name == contentFriendsPage.name && activePageType == PageType.FriendsPage) {
			int pendingEventsCount = profileData.DropChanceTable.CountTotalPending();
			if (pendingEventsCount == 0) {
				RefreshFriendsSection(profileData);
			} else {
				friendsEventsCountText.text = pendingEventsCount.ToString();
			}
		}

		// fadeDuration (0) is the target alpha and FadeDuration is the tween length. The page is
		// deactivated only when the tween completes.
		target.GetComponent<CanvasGroup>().DOFade(fadeDuration, FadeDuration).SetEase(PanelEase).OnComplete(delegate() {
				target.SetActive(false);
			});

		// Interaction and raycasts are turned off at once, without waiting for the fade, so the
		// closing page takes no more clicks.
		target.GetComponent<CanvasGroup>().interactable = false;
		target.GetComponent<CanvasGroup>().blocksRaycasts = false;

		// Runs on every fade-out, whichever page is the target.
		SetCloseButtonByPageType();
	}

	private void ShowAddFriendPopup() {
		// Opens the profile id input popup. The add itself happens in OnAddFriendByProfileId.
		CommonUserInterface.Instance.ShowPopupProfileUIDInput(3);
	}

	private void NoOpHandler() {

	}

	public void OnCardClickFromFriends(int cardId) {
		// Card clicks from the friends view take exactly the same path as clicks on the user's own
		// profile.
		OnCardClickFromMyProfile(cardId);
	}

	private void CollectFriendGift() {
		// Without gift data, or with an empty Footer, nothing happens: no indicator is shown and
		// no request is sent.
		if (friendGiftData != null && friendGiftData.Footer.Length > 0) {
			CommonUserInterface.Instance.ShowConnectingAnimation(96);

			SimpleJSON.JSONObject sessionJson = null;

			// A dirty session is serialized into this request and its flag cleared at once, so
			// later requests don't carry the same changes again. A clean or missing session leaves
			// sessionJson null.
			if (Account.Current.CurrentSession != null && Account.Current.CurrentSession.IsDirty) {
				sessionJson = Account.Current.CurrentSession.ToJsonObject();

				AppUtilities.IgnoreMessageA("SocialStatsUserPublicProfile.modified = false, OnFriendsCurrencyPopupCollect()");
				Account.Current.CurrentSession.IsDirty = false;
			}

			// Adds the gift's Footer and the sender's ContactSocialId to the default
			// {"fgupp":0,"sshrpp":1} object.
			SimpleJSON.JSONObject operationsJson = GetDefaultOperationsJsonObject(0, true);
			operationsJson.Add("frcgft", friendGiftData.Footer);
			operationsJson.Add("frcgftsuid", friendGiftData.ContactSocialId);

			// Unlike OnAddFriendByProfileId, this queues a basic sync before the request. The
			// result arrives under the collect-gift success or exception event.
			Account.Current.IsSwitchingUser = true;
			BackendOperationsManager.Instance.QueueBasicSync();
			BackendOperationsManager.Instance.RequestGetUserPublicProfile(false, sessionJson, operationsJson, onBackendRequestCollectGiftSuccess, onBackendRequestCollectGiftException, false);
		}
	}

	private void PlaceholderHandler() {

	}

	private void OnCardItemPressed() {
		ResetWishedCardSelection();
	}

	public void OnAddFriendByProfileId(string profileId) {
		// Same request shape as CollectFriendGift, with the typed profile id sent under "frpid".
		// The indicator stays up until a response handler or HandleBackendError hides it.
		CommonUserInterface.Instance.ShowConnectingAnimation(96);

		SimpleJSON.JSONObject sessionJson = null;

		// The dirty session is included and its flag cleared here, in the same way as for gift
		// collection.
		if (Account.Current.CurrentSession != null && Account.Current.CurrentSession.IsDirty) {
			sessionJson = Account.Current.CurrentSession.ToJsonObject();

			AppUtilities.IgnoreMessageA("SocialStatsUserPublicProfile.modified = false, OnAddFriendByProfileId()");
			Account.Current.CurrentSession.IsDirty = false;
		}

		SimpleJSON.JSONObject operationsJson = GetDefaultOperationsJsonObject(0, true);
		operationsJson.Add("frpid", profileId);

		// Two analytics events are logged per attempt, the general friend request and its
		// profile-id variant, both with an empty label.
		FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.socFriend.ToString(), DiagnosticEvent.frRequest.ToString(), "", false, false);
		FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.socFriend.ToString(), DiagnosticEvent.frRequestPID.ToString(), "", false, false);
		Account.Current.IsSwitchingUser = true;
		// The outcome arrives under onBackendAddFriendByUIDSuccess or
		// onBackendAddFriendByUIDException.
		BackendOperationsManager.Instance.RequestGetUserPublicProfile(false, sessionJson, operationsJson, onBackendAddFriendByUIDSuccess, onBackendAddFriendByUIDException, false);
	}

	private void PrepareSendGiftCard() {
		// Clears leftover message text and the selected recipient so each gift starts empty. The
		// mode is then switched to sendGiftCardByUserId.
		LobbyUserInterface.Instance.GetPopupCardOptions().ResetCustomMessageToFriend();
		cardOptionsState = "";
		customMessage = "";

		selectedProfile = null;
		cardViewMode = GiftCardAction.sendGiftCardByUserId;

		// The entry list is reloaded unfiltered only when a filter is active, so every card can be
		// offered. A list that is already unfiltered is not reloaded.
		if (EntryNavigator.Instance.ReadFilter() != CardsFilter.cardsFilterNone) {
			EntryNavigator.Instance.ReloadEntries(CardsFilter.cardsFilterNone, -1);
		}

		ShowCardOptionsOrDownload();
	}

	private void HandleBackendError() {
		// Shared failure path. It hides the indicator, shows the generic backend error popup, and
		// drops the pending friend comparison and action.
		CommonUserInterface.Instance.HideConnectingAnimation();
		CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("app42error"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupBackendError, 0f, 28);

		friendCompareProfile = null;
		hasPendingFriendAction = false;

		// The coroutine is stopped only when one is running. The handle is nulled in either case,
		// so later checks see nothing running.
		if (messageCoroutine != null) {
			StopCoroutine(messageCoroutine);
		}

		messageCoroutine = null;
		// Runs on every failure, after the pending state has been reset.
		MarkAsModified();
	}
}
