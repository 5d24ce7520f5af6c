/*
 * Drives part of the profile screen: friend-request clicks, returning to one's own profile,
 * opening subpages, cleanup when the object is disabled, backend error recovery, and opening a
 * card's cutscene. OnFriendRequestClick runs a chain of checks (friend limit, own profile, pending
 * request) and ends in either a popup or a yes/no prompt whose yes runs AddFriendFromProfile.
 * FadeIn first applies per-page gates, then clears all sections, fades the chosen page in and
 * fills it from profileData. OnDisable removes the dispatcher handlers, and the exception handlers
 * clear selection fields before calling MarkAsModified.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using SimpleJSON;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.Purchasing;

public partial class ProfileItem2 : MonoBehaviour {
	public void OnFriendRequestClick() {
		int maxFriends = GameConfig2.MaxFriends;
		// The limit test is strict: with a MaxFriends of 50, 49 friends passes and 50 goes to the
		// limit popup. A null CurrentSession also ends in that else branch.
		if ( Account.Current.CurrentSession != null && Account.Current.CurrentSession.DropChanceTable.CountFriends() < maxFriends ) {
			// Matching Footer values mean the viewed profile is the player's own, so a warning is
			// shown instead of a request.
			if ( profileData.Footer.Equals(Account.Current.CurrentSession.Footer) ) {
				CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialrequestwarnyou"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0f, 28);
			} else {
				string failedMessage;
				// A request already sent to this profile, or one received from it, blocks a new
				// request. Both directions are checked.
				if ( Account.Current.CurrentSession.DropChanceTable.HasSentFriendRequestTo(profileData) || Account.Current.CurrentSession.DropChanceTable.HasRequest(profileData) ) {
					failedMessage = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialfriendrequestfailedxxx");
					string failedName = "";
					// An empty nickname is replaced by the localized short name title in angle
					// brackets, so the message never shows a blank name.
					if ( profileData.Nickname.Length == 0 ) {
						failedName = "<" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("profilenametitleshort") + ">";
					} else {
						failedName = profileData.Nickname;
					}
					// The localized text holds an XXX marker; it is swapped for the name wrapped
					// in rich-text italics.
					failedMessage = failedMessage.Replace("XXX", "<i>" + failedName + "</i>");
					
					CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), failedMessage, LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0f, 28);
				} else {
					string requestMessage = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialrequestfriend");
					string requestName = "";
					if ( profileData.Nickname.Length == 0 ) {
						requestName = "<" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("profilenametitleshort") + ">";
					} else {
						requestName = profileData.Nickname;
					}
					requestMessage = requestMessage.Replace("XXX", "<i>" + requestName + "</i>");
					// Yes runs AddFriendFromProfile and no runs the empty OnFriendRequestCancel.
					// The request is only made once the player confirms.
					CommonUserInterface.Instance.ShowGenericPopupWithTwoButtons(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), requestMessage, LocalizedTextProvider.Default.GetDecodedTextByKeySelected("yes"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("no"), new UnityEngine.Events.UnityAction(AddFriendFromProfile), new UnityEngine.Events.UnityAction(OnFriendRequestCancel), ViewId.popupQuitConfirm, 0f, 28);
				}
			}
		} else {
			CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("friendlimitreachnotif"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0f, 28);
		}
	}
	
	public void OnProfileClick() {
		// Set before the backend call or local update so later callbacks see the own-profile page
		// as active.
		activePageType = PageType.MyProfile;
		JSONObject profileJson = null;
		JSONObject operationsJson = null;
		if ( Account.Current.CurrentSession != null ) {
			// When the session has unsaved changes, its JSON and a default operations object are
			// captured and the dirty flag is cleared. They are passed to the backend request
			// below; otherwise both stay null.
			if ( Account.Current.CurrentSession.IsDirty || Account.Current.CurrentSession.IsDirty ) {
				profileJson = Account.Current.CurrentSession.ToJsonObject();
				operationsJson = GetDefaultOperationsJsonObject(1, true);
				Account.Current.CurrentSession.IsDirty = false;
				Account.Current.CurrentSession.IsDirty = false;
			}
		}
		// Runs after the snapshot, so the captured JSON reflects the session before the story is
		// restored.
		Account.Current.RestorePreviousStory();
		
		isCardDownloadPending = false;
		// Decided on the session state after RestorePreviousStory. With no session the profile is
		// fetched from the backend, and the result arrives through the success or exception event
		// keys.
		if ( Account.Current.CurrentSession == null ) {
			CommonUserInterface.Instance.ShowConnectingAnimation(96);
			BackendOperationsManager.Instance.RequestGetUserPublicProfile(false, profileJson, operationsJson, onBackendGetPublicProfileProfileItemSuccess, onBackendGetPublicProfileProfileItemException, false);
		} else {
			UpdateContent(Account.Current.CurrentSession, PageType.MyProfile);
			// Scale is set to 1.1 before the restart-animation event is dispatched. In a Unity
			// ScrollRect a vertical position of 1 is the top, so the page opens scrolled up.
			transform.GetComponent<RectTransform>().localScale = new Vector3(1.1f, 1.1f, 1.1f);
			EventDispatcher.Instance.Dispatch("OnNeedToRestartProfileItemAnimation", 0f);
			mainScrollView.GetComponent<ScrollRect>().verticalNormalizedPosition = 1.0f;
		}
	}
	
	public void FadeIn(GameObject page) {
		// Pages are identified by GameObject name. The friends page is a component, so its
		// gameObject name is compared.
		if ( page.name == contentFriendsPage.gameObject.name ) {
			// While sync is idle, the friends page is refused with a popup and nothing else in
			// FadeIn runs.
			if ( Account.Current.IsSyncIdle() ) {
				CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialprivatenofriendsuse"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0f, 28);
				return;
			} else if ( Account.Current.CurrentSession.IsAvatarComplete ) {
				CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialprofilesuspcantuse"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0f, 28);
				return;
			}
		}
		if ( page.name == contentCutscenesPage.name ) {
			// A profile with no cutscenes gets a message instead of an empty page.
			if ( profileData.GetCutCount() == 0 ) {
				ShowZeroCutscenesMessage();
				return;
			}
		}
		// Other sections are cleared before this one is activated, so only one page is shown at a
		// time.
		ClearAllSections();
		page.SetActive(true);
		// DOTween fades the CanvasGroup alpha to MaxAlpha over FadeDuration. Interactable and
		// raycast blocking are set right away, so the page takes input while it is still fading.
		page.GetComponent<CanvasGroup>().DOFade(MaxAlpha, FadeDuration).SetEase(PanelEase);
		page.GetComponent<CanvasGroup>().interactable = true;
		page.GetComponent<CanvasGroup>().blocksRaycasts = true;
		if ( page.name == contentAvatarPage.name ) {
			PopulateAvatarGrid(profileData);
		}
		if ( page.name == contentCharactersPage.name ) {
			PopulateCharacterGrid2(profileData);
		}
		if ( page.name == contentStoriesPage.name ) {
			PopulateStories(profileData);
		}
		if ( page.name == contentCutscenesPage.name ) {
			PopulateCutscenes(profileData);
		}
		if ( page.name == contentAnthologyAchievementsPage.name ) {
			PopulateAnthologyAchievements(profileData);
		}
		// Hall of Fame and Friends are the pages here that change activePageType. The others keep
		// the current value.
		if ( page.name == contentHallOfFamePage.name ) {
			activePageType = PageType.HallOfFamePage;
			PopulateHallOfFame();
		}
		if ( page.name == contentFriendsPage.gameObject.name ) {
			activePageType = PageType.FriendsPage;
			// The list is filled from the live session rather than profileData, and incoming
			// letters are consumed after it is built.
			contentFriendsPage.PopulateContentFriends(Account.Current.CurrentSession, this);
			ConsumeIncomingFriendLetters();
		}
		if ( page.name == contentWishedCardsPage.name ) {
			// The tutorial is shown before the wished cards are filled.
			ShowWishedCardsTutorial();
			PopulateWishedCards(profileData);
		}
		// Swaps the close buttons: the main one is hidden both locally and on its GameObject, and
		// the cutscenes one is shown.
		closeButton.SetActiveLocal(false);
		closeButton.gameObject.SetActive(false);
		closeButtonCutscenes.SetActiveLocal(true);
		closeButtonActive = false;
	}
	
	void OnDisable() {
		// Resets the lobby percent-update suppression and the window-active flag, so lobby code
		// sees the profile window as closed.
		SceneLobbyManager2.doNotUpdatePercent = false;
		profileWindowActive = false;
		// Each removal passes a new UnityAction. C# delegates with the same target and method
		// compare equal, so a fresh instance stands for an earlier one. Keys are either string
		// literals or fields holding event names.
		EventDispatcher.Instance.UnregisterHandler("OnCutsceneViewLeft", new UnityAction(RestoreAfterCutscene));
		EventDispatcher.Instance.UnregisterHandler(onCutsceneAssetBundleFolderReady, new UnityAction(StartProfileRefresh));
		EventDispatcher.Instance.UnregisterHandler(onCutsceneAssetsDownloadSuccess, new UnityAction(CloseProfileView));
		EventDispatcher.Instance.UnregisterHandler(onCutsceneAssetsDownloadFailed, new UnityAction(RetryAssetDownload));
		EventDispatcher.Instance.UnregisterHandler("OnPopupProfileNicknameInputEndEdit", new UnityAction(ApplyNickNameFromClipboard));
		EventDispatcher.Instance.UnregisterHandler("OnPopupProfileNicknameInputCancel", new UnityAction(OnNicknameInputCancel));
		EventDispatcher.Instance.UnregisterHandler("OnPopupProfileLoveInputEndEdit", new UnityAction(ApplyLoveTextFromClipboard));
		EventDispatcher.Instance.UnregisterHandler("OnPopupProfileLoveInputCancel", new UnityAction(OnIgnoredCallback));
		EventDispatcher.Instance.UnregisterHandler("OnPopupProfileCredoInputEndEdit", new UnityAction(ApplyCredoFromClipboard));
		EventDispatcher.Instance.UnregisterHandler("OnPopupProfileCredoInputCancel", new UnityAction(ReservedHookA));
		// Backend callbacks are removed too, so a response that arrives after disable does not run
		// these handlers on an inactive object.
		EventDispatcher.Instance.UnregisterHandler(onBackendGetPublicProfileProfileItemSuccess, new UnityAction(OnBackendGetPublicProfileProfileItemSuccess));
		EventDispatcher.Instance.UnregisterHandler(onBackendGetPublicProfileProfileItemException, new UnityAction(OnBackendGetPublicProfileProfileItemException));
		EventDispatcher.Instance.UnregisterHandler(onBackendGetPublicProfileHallOfFameSuccess, new UnityAction(OpenHallOfFame));
		EventDispatcher.Instance.UnregisterHandler(onBackendGetPublicProfileHallOfFameException, new UnityAction(ShowBackendErrorPopup));
		EventDispatcher.Instance.UnregisterHandler("OnPopupProfileSaveCutsceneInputCancel", new UnityAction(ReservedHookB));
		EventDispatcher.Instance.UnregisterHandler("OnPopupProfileSaveCutsceneInputEndEdit", new UnityAction(RenameCutsceneFromInput));
		EventDispatcher.Instance.UnregisterHandler("OnPopupProfileUIDInputEndEdit", new UnityAction(AddFriendByUID));
		EventDispatcher.Instance.UnregisterHandler("OnPopupProfileUIDInputCancel", new UnityAction(ReopenCardOptionsIfUidInputClosed));
		EventDispatcher.Instance.UnregisterHandler(onBackendAddFriendByUIDSuccess, new UnityAction(ShowFriendRequestResult));
		EventDispatcher.Instance.UnregisterHandler(onBackendAddFriendByUIDException, new UnityAction(ShowBackendErrorPopup2));
		EventDispatcher.Instance.UnregisterHandler(onBackendRequestCustomProfileSuccess, new UnityAction(OnProfileReloaded));
		EventDispatcher.Instance.UnregisterHandler(onBackendRequestCustomProfileException, new UnityAction(ShowBackendErrorPopup3));
		EventDispatcher.Instance.UnregisterHandler("OnFriendsPopupManagerAcceptClick", new UnityAction(TryAcceptFriendRequest));
		EventDispatcher.Instance.UnregisterHandler("OnFriendsPopupManagerRejectClick", new UnityAction(RejectFriendRequest));
		EventDispatcher.Instance.UnregisterHandler("OnFriendsPopupSendPremClick", new UnityAction(PrepareSendGiftByProfileId));
		EventDispatcher.Instance.UnregisterHandler("OnFriendsPopupSendSimpleClick", new UnityAction(ConfirmShareProfile));
		EventDispatcher.Instance.UnregisterHandler("OnFriendsPopupAddToFavClick", new UnityAction(AcceptFriendRequestUI));
		EventDispatcher.Instance.UnregisterHandler("OnFriendsPopupRemovFromFavClick", new UnityAction(RemoveFriendFromList));
		EventDispatcher.Instance.UnregisterHandler("OnFriendsPopupFriendMatchClick", new UnityAction(ShowFriendMatchResults));
		EventDispatcher.Instance.UnregisterHandler("OnFriendsPopupDeleteClick", new UnityAction(RequestFriendDelete));
		EventDispatcher.Instance.UnregisterHandler(onBackendRequestFriendRejectSuccess, new UnityAction(HandleRejectFriendSuccess));
		EventDispatcher.Instance.UnregisterHandler(onBackendRequestFriendRejectException, new UnityAction(HandleFriendRejectError));
		EventDispatcher.Instance.UnregisterHandler(onBackendRequestFriendAcceptSuccess, new UnityAction(OnAcceptFriendSuccess));
		EventDispatcher.Instance.UnregisterHandler(onBackendRequestFriendAcceptException, new UnityAction(ShowBackendError2));
		EventDispatcher.Instance.UnregisterHandler(onBackendRequestFriendDeleteSuccess, new UnityAction(HandleFriendDeleteSuccess));
		EventDispatcher.Instance.UnregisterHandler(onBackendRequestFriendDeleteException, new UnityAction(ShowBackendErrorAndMark));
		EventDispatcher.Instance.UnregisterHandler(onBackendRequestShareHardSuccess, new UnityAction(HandleSendRequestSuccess));
		EventDispatcher.Instance.UnregisterHandler(onBackendRequestShareHardException, new UnityAction(OnBackendRequestShareHardException));
		EventDispatcher.Instance.UnregisterHandler(onFriendsCurrencyPopupCollect, new UnityAction(CollectFriendGift));
		EventDispatcher.Instance.UnregisterHandler(onBackendRequestCollectGiftSuccess, new UnityAction(OnGiftCollectedResult));
		EventDispatcher.Instance.UnregisterHandler(onBackendRequestCollectGiftException, new UnityAction(OnBackendRequestCollectGiftException));
		EventDispatcher.Instance.UnregisterHandler(onAllCollectableCardsDownloadSuccess, new UnityAction(OnCardOptionsClosed));
		EventDispatcher.Instance.UnregisterHandler(onAllCollectableCardsDownloadFailed, new UnityAction(OnCardDownloadFailed));
		EventDispatcher.Instance.UnregisterHandler(onProfileMessageClosed, new UnityAction(OnProfileMessageClosed));
		EventDispatcher.Instance.UnregisterHandler("OnFriendsPopupSendMessageClick", new UnityAction(ShowProfileMessageInput));
		EventDispatcher.Instance.UnregisterHandler("OnPopupProfileMessageInputEndEdit", new UnityAction(ApplyMessageFromInput));
		EventDispatcher.Instance.UnregisterHandler("OnPopupProfileMessageInputCancel", new UnityAction(ClearMessageOnInputFlag));
		EventDispatcher.Instance.UnregisterHandler(onBackendRequestSendMessageException, new UnityAction(OnBackendRequestSendMessageException));
		EventDispatcher.Instance.UnregisterHandler(onBackendRequestSendMessageSuccess, new UnityAction(OnBackendRequestSendMessageSuccess));
		EventDispatcher.Instance.UnregisterHandler(onContinueToSendSimpleMessage, new UnityAction(OnContinueToSendSimpleMessage));
		EventDispatcher.Instance.UnregisterHandler(onFriendsMessageConsume, new UnityAction(RequestFriendPublicProfile));
		EventDispatcher.Instance.UnregisterHandler(onBackendRequestConsumeMessageSuccess, new UnityAction(ResetPendingFriend));
		EventDispatcher.Instance.UnregisterHandler(onBackendRequestConsumeMessageException, new UnityAction(HandleBackendError));
		EventDispatcher.Instance.UnregisterHandler("OnPopupCardOptionsBackClick", new UnityAction(OnPopupCardOptionsBackClick));
		EventDispatcher.Instance.UnregisterHandler("OnPopupCardOptionsNextClick", new UnityAction(OnPopupCardOptionsNextClick));
		EventDispatcher.Instance.UnregisterHandler("OnPopupCardOptionsReopen", new UnityAction(OnPopupCardOptionsReopen));
		EventDispatcher.Instance.UnregisterHandler("OnPurchasingViewLeave", new UnityAction(OnPurchasingViewLeave));
		EventDispatcher.Instance.UnregisterHandler("OnApplicationFocusBasicSyncSuccess", new UnityAction(OnApplicationFocusBasicSyncSuccess));
		EventDispatcher.Instance.UnregisterHandler("OnFullscreenCardOptionClick", new UnityAction(ViewCardCutscene));
		EventDispatcher.Instance.UnregisterHandler("OnPopupCardOptionsSendGiftClick", new UnityAction(OnSendGiftClick));
		EventDispatcher.Instance.UnregisterHandler(onBackendRequestSendGiftCardSuccess, new UnityAction(OnBackendRequestSendGiftCardSuccess));
		EventDispatcher.Instance.UnregisterHandler(onBackendRequestSendGiftCardException, new UnityAction(OnBackendRequestSendGiftCardException));
		EventDispatcher.Instance.UnregisterHandler(onFriendsGiftPopulCollectPart1, new UnityAction(BeginCardGiftAnimation));
		EventDispatcher.Instance.UnregisterHandler(onFriendsGiftPopulCollectPart2, new UnityAction(OnStoriesRefresh));
		EventDispatcher.Instance.UnregisterHandler("OnPopupCardOptionsEditClick", new UnityAction(OpenMessageInputPopup));
		EventDispatcher.Instance.UnregisterHandler("onPopupCardOptionsCloseClick", new UnityAction(ClearPendingMessage));
		EventDispatcher.Instance.UnregisterHandler("OnApplicationFocusBasicSyncStart", new UnityAction(OnApplicationFocusBasicSyncStart));
		EventDispatcher.Instance.UnregisterHandler("OnPopupCardOptionsUnlockWithSpSuccessContinue", new UnityAction(RefreshCurrenciesAndFriends));
		EventDispatcher.Instance.UnregisterHandler(onBackendRequestBreakCardSuccess, new UnityAction(ShowBreakCardsResultPopup));
		EventDispatcher.Instance.UnregisterHandler(onBackendRequestBreakCardException, new UnityAction(HandleBackendErrorResponse));
		EventDispatcher.Instance.UnregisterHandler(onBackendUpgradeToGiftCardSuccess, new UnityAction(OnCardUpgradeFinished));
		EventDispatcher.Instance.UnregisterHandler(onBackendUpgradeToGiftCardException, new UnityAction(ShowBackendError));
	}
	
	public void ShowZeroCutscenesMessage() {
		CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("mypzerocutscenes"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0f, 28);
	}
	
	/// <summary>
	/// Failure of gift collection: hides the spinner, shows the generic backend error and resets
	/// every piece of gift and selection state, so the next attempt starts clean.
	/// </summary>
	private void OnBackendRequestCollectGiftException() {
		CommonUserInterface.Instance.HideConnectingAnimation();
		CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("app42error"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupBackendError, 0f, 28);
		selectedProfile = null;
		friendOptionsAnchor = null;
		friendGiftData = null;
		isGiftCollectPending = false;
		// The fade coroutine is stopped only if one is running. The field is then nulled so later
		// checks see no fade in progress.
		if ( fadeCoroutine != null ) {
			StopCoroutine(fadeCoroutine);
		}
		fadeCoroutine = null;
		showingCardGiftAnimation = false;
		// The custom card message is cleared both in the card options popup and in the local
		// cardOptionsState and customMessage fields.
		LobbyUserInterface.Instance.GetPopupCardOptions().ResetCustomMessageToFriend();
		cardOptionsState = "";
		customMessage = "";
		MarkAsModified();
	}
	
	public void OnNeedToCheckForEmptyFriendsPage() {
		// The friends page closes only when requests, friends, received gifts, messages and active
		// ids are all empty. Any non-zero count keeps it open.
		if ( profileData.DropChanceTable.Requests.Count == 0 && profileData.DropChanceTable.Friends.Count == 0 && profileData.DropChanceTable.CountReceivedGifts() == 0 && profileData.DropChanceTable.CountMessages() == 0 && profileData.CollectActiveIds().Count == 0 ) {
			activePageType = PageType.MyProfile;
			FadeOut(contentFriendsPage.gameObject);
		}
	}
	
	/// <summary>
	/// Share failure resets only the selected profile and options anchor. Unlike the gift failure
	/// above, it leaves gift and coroutine state untouched.
	/// </summary>
	private void OnBackendRequestShareHardException() {
		CommonUserInterface.Instance.HideConnectingAnimation();
		CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("app42error"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupBackendError, 0f, 28);
		selectedProfile = null;
		friendOptionsAnchor = null;
		MarkAsModified();
	}
	
	void ShowNewTutorialThenContinue() {
		// Flag bit 35 is set before the popup opens, so the tutorial shows only on the first call.
		// Later calls go straight to ShowTradeConfirmation, which the popup's continue button also
		// runs.
		if ( !Account.Current.IsCompletedFlagSet(35) ) {
			Account.Current.SetFlagBit(35);
			CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("energyhinttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("newtutorialaddtorading"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("continue"), new UnityAction(ShowTradeConfirmation), ViewId.popupTools, 0.15f, 28);
		} else {
			ShowTradeConfirmation();
		}
	}
	
	public void OnNeedToUpdatedBadgesSection() {
		// IsSwitchingUser is set to true before the badge updates. The social badge with index 0
		// is granted only when SyncVersion equals 1.
		Account.Current.IsSwitchingUser = true;
		if ( 1 == Account.Current.SyncVersion ) {
			BadgeProgressTracker.Instance.GrantSocialBadge(0);
		}
		BadgeProgressTracker.Instance.UpdateRevisionAchievements();
		BadgeProgressTracker.Instance.GrantFinalBadgeIfReady();
		BadgeProgressTracker.Instance.FlagIfLockedMismatch();
		// The badge section is rebuilt after all tracker updates, so it shows their results.
		PopulateBadges(profileData);
	}
	
	/// <summary>
	/// Serves as the no action of the friend-request prompt, where declining needs no work.
	/// </summary>
	void OnFriendRequestCancel() {
	}
	
	void OnSendMessageRequested() {
		// ShowProfileMessageInput sends to selectedProfile, so the displayed profile is chosen as
		// the recipient first.
		selectedProfile = profileData;
		ShowProfileMessageInput();
	}
	
	public void ViewCardCutscene() {
		// The card id comes from the payload of the event that triggered this handler. It is used
		// both to look up the record and as the ConfigTable key.
		int CurrentActiveCardIndex = EventDispatcher.Instance.GetIntPayload();
		ActionRecord cardRecord = EntryNavigator.Instance.LookupEntryById(CurrentActiveCardIndex);
		RecordParser cutscene = new RecordParser();
		cutscene.Title = ConfigTable.Shared.GetEnvText(CurrentActiveCardIndex);
		cutscene.TagCount = 2;
		// A non-empty cardOptionsState overrides the record's own text as the cutscene body.
		if ( cardOptionsState.Length > 0 ) {
			cutscene.Body = cardOptionsState;
		} else {
			cutscene.Body = cardRecord.Text;
		}
		cutscene.Caption = ConfigTable.Shared.GetMidText(CurrentActiveCardIndex);
		cutscene.LastItemIndex = ConfigTable.Shared.GetAntValue(CurrentActiveCardIndex);
		// ItemCount is one more than the last index: an Ant value of 3 gives ItemCount 4.
		cutscene.ItemCount = cutscene.LastItemIndex + 1;
		// Footer and Code join two ConfigTable values with fixed text. Eps 5 and Epi 2 give
		// "abs5asp2".
		cutscene.Footer = "abs" + ConfigTable.Shared.GetEpsValue(CurrentActiveCardIndex).ToString() + "asp" + ConfigTable.Shared.GetEpiValue(CurrentActiveCardIndex).ToString();
		cutscene.Code = "abs" + ConfigTable.Shared.GetMpsValue(CurrentActiveCardIndex).ToString() + "asp" + ConfigTable.Shared.GetMpiValue(CurrentActiveCardIndex).ToString();
		cutscene.Options = cardRecord;
		ViewCutscene(cutscene);
		// The analytics label carries the card id, for example "card17" for id 17.
		FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.socCards.ToString(), DiagnosticEvent.cdViewCardFull.ToString(), "card" + CurrentActiveCardIndex.ToString(), false, false);
	}
}
