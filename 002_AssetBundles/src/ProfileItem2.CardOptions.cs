/*
 * Runs the card-options popup and several friend, badge, hall-of-fame and cutscene flows of the
 * profile screen. These share this partial class's fields, such as profileData, selectedProfile,
 * friendOptionsAnchor, selectedCardIndex and isCardDownloadPending. ShowCardOptions picks one
 * generic popup for the selected card, and the buttons it wires (view, gift, break, trade) lead
 * back into handlers here that update Account.Current and redraw part of the profile.
 * TryOpenFriendProfile sets isCardDownloadPending before it asks the backend for a profile, and
 * OnBackendGetPublicProfileProfileItemSuccess reads that flag to choose between the pending and
 * the current session. Many steps set Account.Current.IsSwitchingUser, which
 * OnFriendsPageBackButtonClick reads to choose a full profile reload over a local redraw.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using SimpleJSON;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

#pragma warning disable 0168 // variable declared but not used.
#pragma warning disable 0219 // variable assigned but not used.
#pragma warning disable 0414 // private field assigned but not used.

public partial class ProfileItem2 : MonoBehaviour
{
	/// <summary>
	/// Gets the sprite list from profile.BuildBadgeSprites(profile.IsLoaded), calling it once for
	/// the count check and again to fill the slots. Only existing child slots are used, so extra
	/// sprites are dropped: with 5 sprites and 3 children, the first 3 show and the other 2 do not
	/// appear.
	/// </summary>
	private void PopulateBadges(LobbyData profile)
	{
		if (profile.BuildBadgeSprites(profile.IsLoaded).Count > 0)
		{
			// Every slot loses its old listeners and is hidden before reuse, so a reused button
			// keeps no handler from an earlier profile and unused slots stay hidden.
			foreach (Transform badge in badges.transform){
				badge.GetComponent<Button>().onClick.RemoveAllListeners();
				badge.gameObject.SetActive(false); // deactivate badge
				
			}
			titleBadges.SetActive(true); // activate badges
			badges.SetActive(true); // activate badges

			List<Sprite> badgesInMemory = profile.BuildBadgeSprites(profile.IsLoaded);
			for (int i = 0; i < badgesInMemory.Count; i++){
				if (i < badges.transform.childCount)
				{
					badges.transform.GetChild(i).gameObject.SetActive(true);
					// The sprite is copied into a local inside the loop so each click lambda
					// captures its own sprite and not the shared loop index.
					Sprite sprite = badgesInMemory[i];
					badges.transform.GetChild(i).GetComponent<ContentBadgeItem>().imageThumb.sprite = sprite;
					badges.transform.GetChild(i).GetComponent<Button>().onClick.AddListener(() => OnBadgeClick(sprite.name));
				}
			}
		}
		else
		{
			// With no badges, both the title and the container are hidden, and the child slots
			// keep whatever state they had.
			titleBadges.SetActive(false); // deactivate badges
			badges.SetActive(false); // deactivate badges
		}
	}

	/// <summary>
	/// Clears cardOptionsState, plays the popup's flip-scale animation, then hands control to
	/// ShowCardOptionsOrDownload.
	/// </summary>
	public void OnPopupCardOptionsNextClick()
	{
		cardOptionsState = "";
		LobbyUserInterface.Instance.GetPopupCardOptions().FlipVerticalAnimatedPopupManagerAnimationsScale();
		ShowCardOptionsOrDownload();
	}
	
	public void CollectIncomingGifts()
	{
		// The coroutine handle is kept in fadeCoroutine, and each call overwrites the previous
		// handle.
		fadeCoroutine = StartCoroutine(FriendsCurrencyPopupCoroutine());
	}

	public void OnReportProfileNegative()
	{
		// Acts only when the profile is loaded and AcceptTitle is non-empty, and then it only
		// clears ReplacementUserId. In every other case the method does nothing.
		if (profileData.IsLoaded && profileData.AcceptTitle.Length > 0)
		{
			Account.Current.ReplacementUserId = "";
			return;
		}
	}
	
	public void OnNeedToUpdateCollectedGiftsSection()
	{
		// The flag is set before the gift list is refreshed, and the back button later reads it to
		// pick a full reload over a local redraw.
		Account.Current.IsSwitchingUser = true;
		
		contentFriendsPage.UpdateReceivedGifts(profileData);
	}

	public void ShowCollectedGifts()
	{	
	}

	public void OnPurchasingViewLeave()
	{
		// The card options are reopened in every case. Only a profile that is not loaded also gets
		// the friends and badge refresh and the card-upgrade request, and the basic sync is forced
		// at the end either way.
		OnPopupCardOptionsReopen();
		
		if (!profileData.IsLoaded)
		{
			RefreshFriendsPage();
			OnNeedToUpdatedBadgesSection();
			
			ExecuteCardUpgradeBackendRequest();
		}

		ApplicationFocusManager.Instance.ForceBasicSync();
	}
	
	private void OnIgnoredCallback()
	{
	}
	
	private void RefreshBadgesAndProfile()
	{
		// Wished cards on the account are updated first, because PopulateTradingCards redraws from
		// profileData right after.
		Account.Current.UpdateWishedCards();
		PopulateTradingCards(profileData);
	}
	
	private void OnEmptyAction()
	{
	}
	
	/// <summary>
	/// The "yes" handler of ShowTradeConfirmation. It takes selectedCardIndex as the card id, so
	/// that field must still hold the card that was shown when the popup opened.
	/// </summary>
	private void TradeCardConfirmed()
	{
		int targetCardId = selectedCardIndex;
		Account.Current.AddWishedCard3(targetCardId);
		// Marks the account as switching so the next back-button press reloads the profile and
		// does not redraw stale data.
		Account.Current.IsSwitchingUser = true;
		RefreshBadgesAndProfile();
		SlideTitleTradingCardsDown();
	}
	
	public void OnBackendGetPublicProfileProfileItemSuccess()
	{
		// The connecting spinner is hidden first, whichever branch runs below.
		CommonUserInterface.Instance.HideConnectingAnimation();

		// isCardDownloadPending picks the view. When it is true and a pending session exists, the
		// pending session is shown as RandomProfile with a match percent. When it is false and a
		// current session exists, the user's own profile is shown. Any other case only logs a
		// notice.
		if (isCardDownloadPending && Account.Current.PendingSession != null)
		{
			// A failure in ComputeMatchPercent is logged and swallowed, so the random profile is
			// still shown without a fresh match percent.
			try
			{
				if (Account.Current.CurrentSession != null && Account.Current.PendingSession != null)
				{
					Account.Current.PendingSession.ComputeMatchPercent(Account.Current.CurrentSession);
				}
			}
			catch (Exception e)
			{
				AppUtilities.LogExceptionWithPrefix(e);
			}

			UpdateContent(Account.Current.PendingSession, PageType.RandomProfile);
			
			FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.socActiv.ToString(), DiagnosticEvent.socShuffle.ToString(), "");
		}
		else if (!isCardDownloadPending && Account.Current.CurrentSession != null)
		{
			UpdateContent(Account.Current.CurrentSession, PageType.MyProfile);
		}
		else
		{
			AppUtilities.DiscardNoticeJ("ProfileItem.OnBackendGetPublicProfileProfileItemSuccess() - both profiles are null!");
		}

		contentHallOfFamePage.SetActive(false);
		contentFriendsPage.gameObject.SetActive(false);
		
		// The item is scaled to 1.05 before the restart event is dispatched. The flag is cleared
		// so the next success call goes back to the own-profile branch, and the scroll view jumps
		// to the top (normalized position 1).
		transform.GetComponent<RectTransform>().localScale = new Vector3(1.05f,1.05f,1.05f);
		EventDispatcher.Instance.Dispatch("OnNeedToRestartProfileItemAnimation", 0f);
		isCardDownloadPending = false;
		mainScrollView.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
	}
	
	private void RequestFriendDelete()
	{
		// Does nothing unless a profile is selected and its Footer is non-empty. The Footer is
		// sent as the "frdelpid" parameter.
		if (selectedProfile != null && selectedProfile.Footer.Length > 0)
		{
			CommonUserInterface.Instance.ShowConnectingAnimation(96);

			JSONObject publicProfileToUpdate = null;
			// The session is serialized only when it is dirty, and IsDirty is cleared at once so
			// later requests don't send the same changes again. When the session is clean, null is
			// passed as the profile body.
			if (Account.Current.CurrentSession != null && Account.Current.CurrentSession.IsDirty)
			{
				publicProfileToUpdate = Account.Current.CurrentSession.ToJsonObject();
				AppUtilities.IgnoreMessageA("SocialStatsUserPublicProfile.modified = false, OnFriendsPopupDeleteClick()");
				Account.Current.CurrentSession.IsDirty = false;
			}

			JSONObject parameters = GetDefaultOperationsJsonObject(0, true);
			parameters.Add("frdelpid", selectedProfile.Footer);
			
			FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.socFriend.ToString(), DiagnosticEvent.frDelete.ToString(), "");
			
			Account.Current.IsSwitchingUser = true;
			BackendOperationsManager.Instance.RequestGetUserPublicProfile(false, publicProfileToUpdate, parameters, onBackendRequestFriendDeleteSuccess, onBackendRequestFriendDeleteException, false);	
		}
	}

	public void OnFriendsRefreshClick()
	{
	}

	/// <summary>
	/// Builds the card text from a localized template. XXX becomes the +1 text (empty when null),
	/// YYY the italic character name, and ZZZ the italic anthology title looked up under
	/// "anthology" plus the entry's OffsetY; for OffsetY 3 the key is "anthology3". The card
	/// description follows after two line breaks.
	/// </summary>
	private void ShowCardOptions(){
		isCardOptionsOpen = false;
		int targetCardId = selectedCardIndex;
		
		string targetMessage = "";
		targetMessage = "<align=\"center\"><alpha=#88>" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialcardvolinfonotev2").Replace("XXX",ConfigTable.Shared.GetBdhPlusOneText(targetCardId) ?? "").Replace("YYY", "<i>" + AssetQueries.GetString(targetCardId, "cardschar", LanguageManager.SharedInstance.GetSelectedLanguage()) + "</i>").Replace("ZZZ", "<i>" + AssetQueries.GetString("anthology" + EntryNavigator.Instance.LookupEntryById(targetCardId).OffsetY.ToString(),"anthologiestitle", LanguageManager.SharedInstance.GetSelectedLanguage()) + "</i>") + "<alpha=#FF><align=\"left\">" + "\n" + "\n" + "<i>" + ConfigTable.Shared.GetLocalizedCardsDesc(targetCardId) + "</i>";
		
		// A loaded profile gets only an OK popup and returns early. The branch below applies to a
		// profile that is not loaded, which also gets the copies hint and action buttons.
		if (profileData.IsLoaded)
		{
			string popupTitle = ConfigTable.Shared.GetLocalizedCardsTitle(targetCardId);
			CommonUserInterface.Instance.ShowGenericPopup(popupTitle, targetMessage, LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint);
			return;
		}
		else
		{
			targetMessage = targetMessage + "\n" + "\n" + BuildCardCopiesHint(targetCardId);
			
			string popupTitle = ConfigTable.Shared.GetLocalizedCardsTitle(targetCardId);
			string btn1Txt = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialcollectedcardbreakv2");
			
			// A copy count (Width) above 0 adds the break button. An event card gets a trade toggle
			// whose label and handler depend on HasTradedCard.
			if (EntryNavigator.Instance.LookupEntryById(targetCardId).Width > 0)
			{
				// An entry with Id above 0 or a visible entry gets the gift button. Within that
				// case, only Id above 0 gets the trade toggle, and a visible entry with Id 0 gets
				// a trade button wired to ShowGiftCardMissingPopup.
				if (EntryNavigator.Instance.LookupEntryById(targetCardId).Id > 0 || EntryNavigator.Instance.IsEntryVisible(targetCardId))
				{
					if (EntryNavigator.Instance.LookupEntryById(targetCardId).Id > 0)
					{
						// HasTradedCard chooses the label "socialremovetradeable" with
						// ConfirmTradeCard, or "socialmaketradeable" with
						// ShowNewTutorialThenContinue.
						if (Account.Current.HasTradedCard(targetCardId))
						{
							CommonUserInterface.Instance.ShowGenericPopupWithFourButtonsInside(popupTitle,
								targetMessage, LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialcollectedcardopenv2"),
								LocalizedTextProvider.Default.GetDecodedTextByKeySelected("cardoptionssendasgift"), btn1Txt,
								LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialremovetradeable"),
								OnCardViewAsCollectedClick, OnCardViewClickFromMyProfile, OnBreakCardClick,
								ConfirmTradeCard,
								OnGenericDoNothing, ViewId.popupEnergyHint);
						}
						else
						{
							CommonUserInterface.Instance.ShowGenericPopupWithFourButtonsInside(popupTitle,
								targetMessage, LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialcollectedcardopenv2"),
								LocalizedTextProvider.Default.GetDecodedTextByKeySelected("cardoptionssendasgift"), btn1Txt,
								LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialmaketradeable"), OnCardViewAsCollectedClick,
								OnCardViewClickFromMyProfile, OnBreakCardClick,
								ShowNewTutorialThenContinue,
								OnGenericDoNothing, ViewId.popupEnergyHint);
						}
					}
					else if (EntryNavigator.Instance.IsEntryVisible(targetCardId))
					{
						CommonUserInterface.Instance.ShowGenericPopupWithFourButtonsInside(popupTitle, targetMessage,
							LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialcollectedcardopenv2"),
							LocalizedTextProvider.Default.GetDecodedTextByKeySelected("cardoptionssendasgift"), btn1Txt,
							LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialmaketradeable"), OnCardViewAsCollectedClick,
							OnCardViewClickFromMyProfile, OnBreakCardClick,
							ShowGiftCardMissingPopup,
							OnGenericDoNothing, ViewId.popupEnergyHint);
					}
				}
				else
				{

					// An entry that has neither Id above 0 nor visibility loses the gift button.
					// Its four buttons are open, break, make-gift-card and make-tradeable, in that
					// order.
					CommonUserInterface.Instance.ShowGenericPopupWithFourButtonsInside(popupTitle, targetMessage,
						LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialcollectedcardopenv2"), btn1Txt,
						LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialmakegiftcard"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialmaketradeable"),
						OnCardViewAsCollectedClick, OnBreakCardClick,
						ShowUpgradeTutorialThenRefresh, ShowGiftCardMissingPopup,
						OnGenericDoNothing, ViewId.popupEnergyHint);
				}
			}
			else
			{
				// With a copy count of 0 there is no break button. Id above 0 gives three buttons,
				// a visible entry with Id 0 gives open and gift only, and any other entry gives
				// just the open button.
				if (EntryNavigator.Instance.LookupEntryById(targetCardId).Id > 0 || EntryNavigator.Instance.IsEntryVisible(targetCardId))
				{
					if (EntryNavigator.Instance.LookupEntryById(targetCardId).Id > 0)
					{					
							if (Account.Current.HasTradedCard(targetCardId))
							{
								CommonUserInterface.Instance.ShowGenericPopupWithThreeButtonsInside(popupTitle, targetMessage,
									LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialcollectedcardopenv2"),
									LocalizedTextProvider.Default.GetDecodedTextByKeySelected("cardoptionssendasgift"),
									LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialremovetradeable"),
									OnCardViewAsCollectedClick, OnCardViewClickFromMyProfile,
									ConfirmTradeCard, OnGenericDoNothing,
									ViewId.popupEnergyHint);
							}
							else
							{
								CommonUserInterface.Instance.ShowGenericPopupWithThreeButtonsInside(popupTitle, targetMessage,
									LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialcollectedcardopenv2"),
									LocalizedTextProvider.Default.GetDecodedTextByKeySelected("cardoptionssendasgift"),
									LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialmaketradeable"),
									OnCardViewAsCollectedClick, OnCardViewClickFromMyProfile,
									ShowNewTutorialThenContinue, OnGenericDoNothing,
									ViewId.popupEnergyHint);
							}
					}
					else if (EntryNavigator.Instance.IsEntryVisible(targetCardId))
					{
						CommonUserInterface.Instance.ShowGenericPopupWithTwoButtonsAndCloseOverride(popupTitle, targetMessage,
							LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialcollectedcardopenv2"),
							LocalizedTextProvider.Default.GetDecodedTextByKeySelected("cardoptionssendasgift"),
							OnCardViewAsCollectedClick, OnCardViewClickFromMyProfile, OnGenericDoNothing,
							ViewId.popupEnergyHint);	
					}
				}
				else
				{
					CommonUserInterface.Instance.ShowGenericPopupTwoOverride(popupTitle, targetMessage,
						LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialcollectedcardopenv2"),
						OnCardViewAsCollectedClick, OnGenericDoNothing,
						ViewId.popupEnergyHint);
				}
			}
		}
		// Reached only on the path for a profile that is not loaded, because the loaded branch
		// returns before it.
		currentCardIndex = targetCardId;
	}

	private void RemoveFriendFromList()
	{
		// Order matters: the favourite is removed from the data first, then the item is redrawn and
		// re-sorted. The selection is cleared last because the sort call still reads
		// selectedProfile and friendOptionsAnchor.
		Account.Current.CurrentSession.DropChanceTable.RemoveFavorite(selectedProfile);
		friendOptionsAnchor.GetComponent<ContentFriendItem>().UpdateContent(false);
		contentFriendsPage.SetSiblingIndexInSortedFriendsList(profileData, selectedProfile, friendOptionsAnchor);
		Account.Current.IsSwitchingUser = true;
		
		selectedProfile = null;
		friendOptionsAnchor = null;
	}
	
	public void OnFriendsPageBackButtonClick()
	{
		// A pending user switch or a missing session forces the full OnProfileClick reload.
		// Otherwise the current session is redrawn locally and the friends page fades out.
		if (Account.Current.IsSwitchingUser || Account.Current.CurrentSession == null)
		{
			OnProfileClick();
			return;
		}
		
		UpdateContent(Account.Current.CurrentSession, PageType.MyProfile);
		FadeOut(contentFriendsPage.gameObject);
	}
	
	/// <summary>
	/// Fills the header template with two counts: XXX with the number of cutscene labels and YYY
	/// with the number of cutscene entries. With 4 labels and 10 entries, the placeholders become
	/// "4" and "10".
	/// </summary>
	private void UpdateFriendsHeaderStatus()
	{
		string text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("mypnotif0");
		text = text.Replace("XXX", profileData.GetCutsceneLabels().Count.ToString() ?? "");
		text = text.Replace("YYY", profileData.GetCutsceneEntries().Count.ToString() ?? "");
			
		// The text is set both through SetText and through the text property.
		contentCutscenesHeaderStatus.SetText(text);
		contentCutscenesHeaderStatus.text = text;
	}

	public void OnBackendRequestSendMessageSuccess()
	{
		CommonUserInterface.Instance.HideConnectingAnimation();
		LobbyUserInterface.Instance.ShowLetterDisappearAnimation("");
		
		// The typed message and the popup's copy of it are both reset, along with
		// cardOptionsState, so the next card-options visit starts blank.
		customMessage = "";
		LobbyUserInterface.Instance.GetPopupCardOptions().ResetCustomMessageToFriend();
		cardOptionsState = "";
		
		int returnActionId = -1;
		// The server config key "frsendhres2" chooses a follow-up popup. A value of 2 shows the
		// body "socialrequestsharegr2". A missing key leaves -1, and -1 or any other negative
		// value shows nothing.
		if (Account.Current.ServerConfig["frsendhres2"] != null)
		{
			returnActionId = Account.Current.ServerConfig["frsendhres2"].AsInt;
		}

		if (returnActionId >= 0)
		{
			CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialrequestsharegr" + returnActionId.ToString()), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint);
		}
	}
	
	private void CheckEmptyFriendsPage()
	{
		OnNeedToCheckForEmptyFriendsPage();
	}
	
	private void CloseProfileView()
	{
		// The close buttons and any open popups are hidden before the fade. The fader then calls
		// ShowCutsceneView once its fade-in finishes, and the lobby music is stopped.
		closeButton.SetActiveLocal(false);
		closeButtonCutscenes.SetActiveLocal(false);
		CommonUserInterface.Instance.HideGenericPopupNoButtons();
		CommonUserInterface.Instance.HideConnectingAnimation();

		CommonUserInterface.Instance.GetFader().FadeIn(ShowCutsceneView);
		AudioManager.Instance.KillMusic("");

		CloseTimer();
	}

	// Runs as the cutscene view opens; the profile screen keeps no countdown of its own to stop.
	private void CloseTimer()
	{
	}

	private void PopulateHallOfFame()
	{
		// The counter starts at 0 and is increased before each item is made, so the first profile
		// gets rank 1, the second rank 2, and so on in Account.Current.Profiles order.
		int counterHallOfFame = 0;
		// The viewport margins are computed once and shared by every item.
		Vector2 margins = CalculateViewportUpDownMargins(hallOfFameScrollView);
			
		foreach (LobbyData hallOfFameProfile in Account.Current.Profiles)
		{
			counterHallOfFame++;
			GameObject thiHallOfFameItem = Instantiate(hallOfFameItem, contentHallOfFameTransform);
			// Each item is told whether its profile is already in the current session's friend
			// table, so this needs a non-null CurrentSession.
			bool hostIsMyFriend = Account.Current.CurrentSession.DropChanceTable.HasFriend(hallOfFameProfile); 
			thiHallOfFameItem.GetComponent<ContentHallOfFameItem>().SetContent(counterHallOfFame, hallOfFameProfile, margins, hostIsMyFriend);
			// The foreach variable is captured fresh on each pass, so each button opens its own
			// profile.
			thiHallOfFameItem.GetComponent<ContentHallOfFameItem>().profileButton.onClick.AddListener(() => OpenCustomProfileFromHallOfFame(hallOfFameProfile));
		}

		// The saved scroll position is applied after all items are created.
		hallOfFameScrollView.GetComponent<ScrollRect>().verticalNormalizedPosition = hallOfFameScrollPosition;
	}

	/// <summary>
	/// Undoes CloseProfileView once the cutscene ends. The main close button comes back only if
	/// closeButtonActive was set, while the cutscene close button always returns.
	/// </summary>
	private void RestoreAfterCutscene()
	{
		if (closeButtonActive)
		{
			closeButton.SetActiveLocal(true);
			closeButton.gameObject.SetActive(true);
		}

		closeButtonCutscenes.SetActiveLocal(true);

		AudioManager.Instance.PlayMusic("lobby", true);
		EnableLobbyCameras();
		EnableLobbyCanvases();
		// The cutscene view's asset bundle assets are released after the lobby cameras and
		// canvases are back, and then the card options are reopened.
		AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleCutsceneView, -1);
		OnPopupCardOptionsReopen();
	}

	private void ShowTradeConfirmation()
	{
		// "Yes" runs TradeCardConfirmed and "no" returns to the card options through
		// ReturnToCardOptions.
		CommonUserInterface.Instance.ShowGenericPopupWithTwoButtons(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("areyousure"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialwouldyouliketotradecard"),
			LocalizedTextProvider.Default.GetDecodedTextByKeySelected("yes"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("no"),
			TradeCardConfirmed, ReturnToCardOptions,
			ViewId.popupQuitConfirm, 0.15f);
	}
	
	private void RetryAssetDownload()
	{
		// Each failed download raises the count. While it stays below GameConfig2.PrimaryTierCount
		// the download is retried at once. When it reaches the limit, the count is reset, the
		// failure is logged, and an error popup offers a manual retry. With a limit of 3, calls
		// one and two retry and call three shows the popup.
		cdnRetryCount++;
	
		if (cdnRetryCount >= GameConfig2.PrimaryTierCount)
		{
			CommonUserInterface.Instance.HideConnectingAnimation();
			FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.cdnActiv.ToString(), DiagnosticEvent.dldFail.ToString(),AnalyticsEvent.cdnPrfToCut.ToString());
			cdnRetryCount = 0;
			CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("cdnerror"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("retry"), DownloadAssetBundleFolder, ViewId.popupCdnDownloadFailed);
		}
		else
		{
			DownloadAssetBundleFolder();
		}
	}

	public void OnSuspendedHeaderClick()
	{
		// A loaded profile and one that is not loaded read different body keys,
		// "mypsuspendedbody2" and "mypsuspendedbody".
		if (profileData.IsLoaded)
		{
			CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("mypsuspendedbody2"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint);
		}
		else
		{
			CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("mypsuspendedbody"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint);
		}
	}

	private void ShowBackendError2()
	{
		// After a backend error the friend selection and anchor are cleared, so a later action
		// can't act on a stale friend, and the profile is marked as modified.
		CommonUserInterface.Instance.HideConnectingAnimation();
		CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("app42error"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupBackendError);
		selectedProfile = null;
		friendOptionsAnchor = null;
		MarkAsModified();
	}

	public void TryOpenFriendProfile()
	{
		// Three guards run in order, and each shows a popup and returns: an idle sync, a complete
		// avatar, then an unset completion flag 54.
		if (Account.Current.IsSyncIdle())
		{
			CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.ContinueCenterInstance().GetPlainTextByKey("splash"),
				LocalizedTextProvider.FriendsMessageInstance().GetRawTextByKey("nastring"),
				LocalizedTextProvider.Default.GetPlainTextByKey("mussplash"),
				ViewId.none, 1432f, -46);
			return;
		}

		if (Account.Current.CurrentSession != null && Account.Current.CurrentSession.IsAvatarComplete)
		{
			CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetSelectedTextByKey("VAR"),
				LocalizedTextProvider.UidInstance().GetOutlinedTextByKey("ver"),
				LocalizedTextProvider.WarningImportInstance().GetLocalizedTextByKey("clearfavbody"),
				ViewId.none, 1244f, -79);
			return;
		}
		
		if (!Account.Current.IsCompletedFlagSet(54))
		{
			// Sets bit 8 before the popup. The popup's button calls this method again, so the flow
			// resumes once the guards pass.
			Account.Current.SetFlagBit(8);
			
			CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.PercentEventsInstance().GetEncodedTextByKey("errortitle"),
				LocalizedTextProvider.NotTimeoutAltInstance().GetRawTextByKey("getCardVolumesBalance"), 
				LocalizedTextProvider.Default.GetLocalizedTextByKey("newuseraddrequest1"),
				TryOpenFriendProfile,
				ViewId.generic, 349f, -124);

			return;

		}
		
		// The flag is raised before the request so OnBackendGetPublicProfileProfileItemSuccess
		// shows the pending session.
		isCardDownloadPending = true;
		CommonUserInterface.Instance.ShowConnectingAnimation(125);
		
		if (Account.Current.CurrentSession != null)
		{
			// A dirty session, or one whose last sync is older than the Sppi value, is sent with
			// the request. IsDirty is then cleared and the account marked updated, and the method
			// returns before the plain request below.
			if (Account.Current.CurrentSession.IsDirty || Account.Current.GetSecondsSinceLastSync() > GameBalanceConfig.GetSharedInstance().GetSppiValue())
			{
				BackendOperationsManager.Instance.RequestGetUserPublicProfile(false, Account.Current.CurrentSession.ToJsonObject(), null, "importanttitle", "envlhav", false);
				AppUtilities.DiscardNoticeG("socialfriendmatchinfo0");
				Account.Current.CurrentSession.IsDirty = false;
				Account.Current.MarkUpdated();
				return;
			}
		}
		
		BackendOperationsManager.Instance.RequestGetUserPublicProfile(false, null, null, "CustomCodeCallback - lastCallbackObj not confirmed. Killing response execution.", "areyousure", true);
	}
	
	private void ShowFriendRequestPrompt(){

		// The dialog's two buttons open ShowProfileUidInput and ShowUidInputPopup, and the close
		// override runs OnEmptyAction2.
		CommonUserInterface.Instance.ShowGenericPopupWithTwoButtonsAndCloseOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("newuseraddrequest0"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("newuseraddrequest3"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("newuseraddrequest1"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("newuseraddrequest2"),
			ShowProfileUidInput, ShowUidInputPopup, OnEmptyAction2, ViewId.popupQuitConfirm);
	}
	
	private void ResetPendingFriend()
	{
		// Hides the spinner and clears the compared profile and the pending-action flag together,
		// so no half-finished friend action stays behind.
		CommonUserInterface.Instance.HideConnectingAnimation();
		friendCompareProfile = null;
		hasPendingFriendAction = false;
	}
}
