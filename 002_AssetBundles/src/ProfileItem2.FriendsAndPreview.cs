/*
 * Handles a profile screen's friend actions (accepting a request, sending a message, viewing
 * another profile, finishing a gift collection), card upgrade, break and gift, cutscene deletion,
 * the hall-of-fame page, likes, top-match lists and the dark-theme tint of the blurred preview
 * images. The backend calls in the friend and profile functions share one sequence: show a
 * connecting animation, snapshot the session as JSON if it is dirty and clear that flag, build a
 * request from GetDefaultOperationsJsonObject with an operation key, log an analytics event, set
 * IsSwitchingUser, and call RequestGetUserPublicProfile with success and exception callbacks.
 * Selection state such as selectedProfile, friendOptionsAnchor and selectedCardIndex must be set
 * before these actions run, and the result handlers clear it afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine.Purchasing;
using UnityEngine.Networking;
using DG.Tweening;
using UnityEngine.Events;

public partial class ProfileItem2 : MonoBehaviour
{
	readonly Ease PanelEase = Ease.OutQuad;
	readonly float FadeDuration = 0.5f;
	readonly float MaxAlpha = 1f;
	
	float hallOfFameScrollPosition = 1f;

	#region Variables

	[HideInInspector] public int maxShownItems = 18;
	public List<Canvas> lobbyCanvases = new List<Canvas> ();
	public List<Camera> lobbyCameras = new List<Camera> ();

	bool closeButtonActive = true;
	string customMessage = "";
	string badgeId = "";
	/// <summary>
	/// Index -1 means no card is selected; OnCardBreakPositive acts only on values of 0 or more.
	/// </summary>
	int selectedCardIndex = -1;
	/// <summary>
	/// Cleared to an empty string once a gift collection result has been handled.
	/// </summary>
	string cardOptionsState = "";
	List<string> pendingCardIds = new List<string> ();
	List<string> pendingGiftIds = new List<string> ();

	#endregion

	#region Friend Functions

	/// <summary>
	/// Rebuilds the friend items on the friends page from profileData first, then repopulates the
	/// card list from the same data.
	/// </summary>
	void RefreshFriendsPage()
	{
		contentFriendsPage.PopulateCardsOnFriends (profileData, this);
		PopulateCards (profileData);
	}

	/// <summary>
	/// Maps selectedCardIndex through ConfigTable.GetRarValue and then GetCuskuString to a product
	/// key, and looks that key up both in the purchase manager and in the item catalog. Both
	/// lookups must succeed before the online page opens.
	/// </summary>
	public void PurchaseCardUpgradeWeb()
	{
		int cardSlot = selectedCardIndex;

		Product product = PurchaseManagerBridge.Instance.GetPurchaseManager().GetProductData(GameBalanceConfig.Instance.GetCuskuString(ConfigTable.Shared.GetRarValue(cardSlot)));

		ProductRecord bginfo = ItemCatalog.Instance.FindFirstByName(GameBalanceConfig.Instance.GetCuskuString(ConfigTable.Shared.GetRarValue(cardSlot)));

		if (product != null &&
		    bginfo != null)
		{
			// The address is the record's localized label with a uid query parameter holding the
			// account email appended, so the page can tell which account is buying.
			CommonUserInterface.Instance.ShowPopupOnlineResources (bginfo.GetLocalizedLabel () + "?"+"uid" + "=" + Account.Current.Email, 2);
		}
		else
		{
			// On failure the flag set by UpgradeSelectedCard is cleared, which closes the card
			// options state.
			AppUtilities.DiscardNoticeJ("ProfileItem2.PurchaseCardUpgradeWeb(): productData or productBalanceData is null");
			
			isCardOptionsOpen = false;
		}
	}

	/// <summary>
	/// Called when the gift-collect backend call returns. It picks one of two popups, clears the
	/// friend selection, refreshes the badge, incoming gift, collected card and collected gift
	/// sections, and resets the custom message in both the card options popup and this class.
	/// </summary>
	void OnGiftCollectedResult()
	{
		CommonUserInterface.Instance.HideConnectingAnimation ();

		// Only a gift with a non-negative card index is recorded as accepted friend data. Both
		// buttons of that popup lead to ShowGiftCollectedPopup.
		if (friendGiftData != null && friendGiftData.Gift != null && friendGiftData.Gift.Index >= 0)
		{
			giftCollectProfile = friendGiftData;
			profileData.DropChanceTable.OnUserAccepted (friendGiftData);

			CommonUserInterface.Instance.ShowGenericPopupTwoOverride (LocalizedTextProvider.Default.GetDecodedTextByKeySelected ("congratstitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected ("socialgiftcollectinfodone1"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected ("continue"), new UnityAction (ShowGiftCollectedPopup), new UnityAction (ShowGiftCollectedPopup), ViewId.popupBonusUnlock, 0f);
		}
		else
		{
			CommonUserInterface.Instance.ShowGenericPopup (LocalizedTextProvider.Default.GetDecodedTextByKeySelected ("congratstitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected ("socialgiftcollectinfodone"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected ("continue"), ViewId.popupBonusUnlock, 0f, 28);
			// Only this branch clears the pending flag; the accepted branch leaves it as it is.
			isGiftCollectPending = false;
		}

		// Clearing the selection means any later friend action needs a fresh selection.
		selectedProfile = null;
		friendOptionsAnchor = null;
		friendGiftData = null;

		OnNeedToUpdatedBadgesSection();
		OnNeedToUpdateIncomingGiftsSection();
		OnNeedToUpdateCollectedCardsSection();
		OnNeedToUpdateCollectedGiftsSection();

		LobbyUserInterface.Instance.GetPopupCardOptions().ResetCustomMessageToFriend();

		cardOptionsState = "";
		customMessage = "";
	}

	void TryAcceptFriendRequest()
	{
		int maxFriends = GameConfig2.MaxFriends;

		// The current friend count must be below GameConfig2.MaxFriends. When the session is null,
		// the limit popup is shown as well.
		if (Account.Current.CurrentSession != null && Account.Current.CurrentSession.DropChanceTable.CountFriends() < maxFriends)
		{
			// Footer carries the friend's id, sent below as "fraccpid". With no selected profile
			// or an empty Footer, nothing happens and no animation is shown.
			if (selectedProfile != null && selectedProfile.Footer.Length > 0)
			{
				CommonUserInterface.Instance.ShowConnectingAnimation (96);

				// Unsaved session changes travel with this request. Clearing IsDirty right after
				// the snapshot keeps the same changes from being sent again with a later request.
				JSONObject cachedUserPublicProfileChanges  = null;
				if (Account.Current.CurrentSession != null &&
					Account.Current.CurrentSession.IsDirty)
				{
					cachedUserPublicProfileChanges =  Account.Current.CurrentSession.ToJsonObject ();
					AppUtilities.IgnoreMessageA ("SocialStatsUserPublicProfile.modified = false, OnFriendsPopupManagerAcceptClick()");
					Account.Current.CurrentSession.IsDirty = false;
				}

				JSONObject request = GetDefaultOperationsJsonObject (0, true);
				request.Add ("fraccpid", selectedProfile.Footer);
				FirebaseAnalyticsManager.Instance.LogEvent (false, FeatureEvent.socFriend.ToString(), DiagnosticEvent.frAccept.ToString(), "", false, false);
				Account.Current.IsSwitchingUser = true;

				BackendOperationsManager.Instance.RequestGetUserPublicProfile(
					false,
					cachedUserPublicProfileChanges,
					request,
					onBackendRequestFriendAcceptSuccess,
					onBackendRequestFriendAcceptException,
					false
				);
			}
		}
		else
		{
			CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("friendlimitreachnotif"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0f, 28);
		}
	}

	/// <summary>
	/// Applies an accepted friend locally. Expects selectedProfile, friendOptionsAnchor and the
	/// current session to be non-null, and clears both selection fields at the end.
	/// </summary>
	void AcceptFriendRequestUI()
	{
		// The session is marked dirty so the new favourite is uploaded with the next backend request.
		Account.Current.CurrentSession.DropChanceTable.AddFavorite(selectedProfile);
		friendOptionsAnchor.GetComponent<ContentFriendItem>().UpdateContent(true);
		// The favoured friend's item is moved to its sorted position in the list.
		contentFriendsPage.SetSiblingIndexInSortedFriendsList(profileData, selectedProfile, friendOptionsAnchor);
		Account.Current.IsSwitchingUser = true;
		Account.Current.CurrentSession.IsDirty = true;
		selectedProfile = null;
		friendOptionsAnchor = null;
	}

	public void OnProfileMessageClosed()
	{
		isCollectingGift = false;
	}

	/// <summary>
	/// Flags 32 and 34 control one-time behaviour. Example: with neither bit set and no social
	/// badge, the first branch is skipped and bit 34 is set. Later visits skip both branches, but
	/// the congratulation popup still appears once the badge is earned, because bit 32 is still
	/// clear.
	/// </summary>
	public void ShowHallOfFame()
	{
		if (!Account.Current.IsCompletedFlagSet(32) && Account.Current.CurrentSession.HasSocialBadge())
		{
			Account.Current.SetFlagBit(32);
			Account.Current.SetFlagBit(34);
			// Both buttons of this popup call HideFireworksEffect, so the effect stays until the
			// player dismisses it.
			CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("energyhinttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("halloffamecongrats"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("continue"), new UnityAction(HideFireworksEffect), new UnityAction(HideFireworksEffect), ViewId.popupTools, 0.75f);
			FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.socFriend.ToString(), DiagnosticEvent.frReachHof.ToString(), "", false, false);
		}
		else if (!Account.Current.IsCompletedFlagSet(34))
		{
			Account.Current.SetFlagBit(34);
			HideFireworksEffect();
		}

		// This access event is logged on every visit, whichever branch ran above.
		FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.socFriend.ToString(), DiagnosticEvent.frAccHoff.ToString(), "", false, false);
		FadeIn(contentHallOfFamePage);
	}

	/// <summary>
	/// Copies the selection to currentCardIndex, the index the gift send and
	/// ResetCardFilterToPrevious use.
	/// </summary>
	void SelectCardAndSendGift()
	{
		currentCardIndex = selectedCardIndex;

		// Any active filter is cleared first, so the selection below runs against the unfiltered
		// card list.
		if (EntryNavigator.Instance.ReadFilter() != CardsFilter.cardsFilterNone)
		{
			EntryNavigator.Instance.ReloadEntries(CardsFilter.cardsFilterNone, -1);
		}
			
		EntryNavigator.Instance.SelectEntryById (currentCardIndex);

		OnSendGiftByProfileId ();
	}

	/// <summary>
	/// Always reloads the unfiltered list and then reselects currentCardIndex. It never restores an
	/// earlier filter.
	/// </summary>
	void ResetCardFilterToPrevious()
	{
		EntryNavigator.Instance.ReloadEntries(CardsFilter.cardsFilterNone, -1);
		EntryNavigator.Instance.SelectEntryById(currentCardIndex);
	}

	/// <summary>
	/// Sets isCardOptionsOpen before branching. The backend path runs if the account already owns
	/// the product mapped from the card slot; otherwise the web purchase path opens, and that path
	/// clears the flag again if its lookups fail.
	/// </summary>
	void UpgradeSelectedCard()
	{
		isCardOptionsOpen = true;
		int cardSlot = selectedCardIndex;
		int productId = ConfigTable.Shared.GetRarValue(cardSlot);

		if (Account.Current.OwnsCard(productId))
		{
			ExecuteCardUpgradeBackendRequest();
		}
		else
		{
			PurchaseCardUpgradeWeb();
		}
	}

	void ClearUpgradeFlag()
	{
		isCardOptionsOpen = false;
	}

	#endregion

	#region Cutscene Functions

	public void OnCutsceneRenameClick(GameObject go)
	{
		CommonUserInterface.Instance.ShowPopupProfileSaveCutsceneInput ();
		// Stored so the page is known once the rename input popup returns.
		activePage = go;
	}

	public void ConfirmCutsceneDelete(RecordParser cutsceneDataItem, GameObject cutsceneContentItem, GameObject cutsceneAnthologyAchieveItem)
	{
		// Yes removes the cutscene using the three arguments captured by the lambda; No calls
		// OnDestroyEmpty.
		CommonUserInterface.Instance.ShowGenericPopupWithTwoButtons (LocalizedTextProvider.Default.GetDecodedTextByKeySelected ("areyousure"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected ("mypmsg0"),
				LocalizedTextProvider.Default.GetDecodedTextByKeySelected ("yes"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected ("no"),
				(() => RemoveCutsceneFromPage(cutsceneDataItem, cutsceneContentItem, cutsceneAnthologyAchieveItem)),
				new UnityAction(OnDestroyEmpty), ViewId.popupQuitConfirm, 0f, 28);
	}

	/// <summary>
	/// Removes the cutscene from the profile data and its favourites, then updates the UI.
	/// Cutscenes are grouped by ItemCount. Example: with remaining entries of counts 3 and 5,
	/// removing the only count-5 cutscene destroys the whole group item, while removing one of
	/// several count-3 cutscenes destroys only its own item and updates the group's counters.
	/// </summary>
	void RemoveCutsceneFromPage(RecordParser cutscene, GameObject cutsceneContentItem, GameObject cutsceneAnthologyAchieveItem)
	{
		profileData.DeleteCutscene(cutscene.RecordId);
		profileData.RemoveFavoriteCutscene(cutscene.RecordId);

		if (profileData.GetCutsceneEntries().Count != 0)
		{
			if (!profileData.GetCutsceneEntries().Exists(entry => entry.ItemCount == cutscene.ItemCount))
			{
				Destroy(cutsceneAnthologyAchieveItem);
				return;
			}

			// Unity's Destroy takes effect at the end of the frame, so the component calls on the
			// group item below still reach a live object.
			Destroy(cutsceneContentItem);
			cutsceneAnthologyAchieveItem.GetComponent<ContentCutsceneItem>().UpdateCutsceneCountOnRemove();
			cutsceneAnthologyAchieveItem.GetComponent<ContentCutsceneItem>().UpdateFavCutsceneCount();

			// Layout is rebuilt in coroutines for both the scroll view and the group item so their
			// sizes reflect the removed row.
			StartCoroutine(LayoutRebuildCoroutine(cutscenesScrollView.GetComponent<RectTransform>()));
			StartCoroutine(LayoutRebuildCoroutine(cutsceneAnthologyAchieveItem.GetComponent<RectTransform>()));
		}
		else
		{
			// No cutscenes remain, so the group item goes and the whole cutscenes page fades out.
			Destroy(cutsceneAnthologyAchieveItem);
			cutsceneAnthologyAchieveItem.GetComponent<ContentCutsceneItem>().UpdateCutsceneCountOnRemove();
			cutsceneAnthologyAchieveItem.GetComponent<ContentCutsceneItem>().UpdateFavCutsceneCount();
			FadeOut(contentCutscenesPage);
		}
	}

	#endregion

	#region Popup Friends Manager Callbacks

	public void OnContinueToSendSimpleMessagePositive()
	{
		if(selectedProfile != null && selectedProfile.Footer.Length > 0)
		{
			// Shows a connecting animation with a hint and plays the letter animation before the
			// request goes out.
			CommonUserInterface.Instance.ShowConnectingAnimationWithHint (LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialmessagesending"), 0);
			LobbyUserInterface.Instance.ShowLetterAppearAnimation(true, "");

			JSONObject cachedUserPublicProfileChanges  = null;
			if (Account.Current.CurrentSession != null &&
				Account.Current.CurrentSession.IsDirty)
			{
				cachedUserPublicProfileChanges =  Account.Current.CurrentSession.ToJsonObject ();
				AppUtilities.IgnoreMessageA ("SocialStatsUserPublicProfile.modified = false, OnContinueToSendSimpleMessagePositive()");
				Account.Current.CurrentSession.IsDirty = false;
			}

			JSONObject request = GetDefaultOperationsJsonObject (0, true);
			request.Add ("frsmpid", selectedProfile.Footer);
			FirebaseAnalyticsManager.Instance.LogEvent (false, FeatureEvent.socFriend.ToString(), DiagnosticEvent.frSendMsg.ToString(), "", false, false);

			// The message is sent Base64-encoded under "frsmmsg64". An empty custom message sends
			// the encoding of the literal "Error." instead.
			if (customMessage.Length > 0)
				request.Add ("frsmmsg64", AppUtilities.EncodeBase64Text (customMessage));
			else
				request.Add ("frsmmsg64", AppUtilities.EncodeBase64Text ("Error."));

			Account.Current.IsSwitchingUser = true;

			// A basic sync is queued before the profile request that carries the message.
			BackendOperationsManager.Instance.QueueBasicSync();
			BackendOperationsManager.Instance.RequestGetUserPublicProfile(
				false, 
				cachedUserPublicProfileChanges, 
				request,
				onBackendRequestSendMessageSuccess, 
				onBackendRequestSendMessageException,
				false
			);
		}
	}

	public void OnCardBreakPositive()
	{
		// Breaking needs a selected card (index -1 means none) that exists and has a positive
		// copy count (Width). Otherwise nothing happens and no popup is shown.
		if (selectedCardIndex >= 0 &&
			EntryNavigator.Instance.LookupEntryById(selectedCardIndex) != null &&
			EntryNavigator.Instance.LookupEntryById(selectedCardIndex).Width > 0)
		{
			CommonUserInterface.Instance.ShowConnectingAnimation (96);
			BackendOperationsManager.Instance.RequestBreakCard(onBackendRequestBreakCardSuccess, onBackendRequestBreakCardException, selectedCardIndex);
		}
	}

	#endregion

	#region Backend Callbacks

	/// <summary>
	/// Hides the connecting animation and shows the generic backend error popup.
	/// </summary>
	void HandleBackendErrorResponse()
	{
		CommonUserInterface.Instance.HideConnectingAnimation();
		CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("app42error"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupBackendError, 0f, 28);
	}

	/// <summary>
	/// Same popup as HandleBackendErrorResponse, but it also calls MarkAsModified afterwards.
	/// </summary>
	void ShowBackendErrorPopup2()
	{
		CommonUserInterface.Instance.HideConnectingAnimation();
		CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("app42error"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupBackendError, 0f, 28);
		MarkAsModified ();
	}

	#endregion

	#region OTHERS

	public void OnPublicProfileNicknameEdit()
	{
		CommonUserInterface.Instance.ShowPopupProfileNickNameInput();
	}

	void DoNothing()
	{
	}

	void OpenStoryProfileTab()
	{
		UpdateSectionHeaderStatus(AssetCategory.Story);
	}

	#endregion

	#region High Fives

	public void Unlike()
	{
		// Runs only for a loaded profile with a non-empty AcceptTitle. It lowers the displayed
		// like count by one, clears Account.Country and shows the like button again in place of
		// the already-liked one.
		if (profileData.IsLoaded && profileData.AcceptTitle.Length > 0)
		{
			profileData.PlayingCount--;
			Account.Current.Country = "";

			avatarHeader.likesText.text = profileData.PlayingCount.ToString();

			avatarHeader.likeButton.gameObject.SetActive(true);
			avatarHeader.alreadyLikedButton.gameObject.SetActive(false);
		}
	}

	#endregion

	#region Popup Friend Options Callbacks

	/// <summary>
	/// Opens another player's profile through the shared request sequence. Its first argument is
	/// true, unlike the friend accept and message calls, which pass false. A null profile or empty
	/// Footer does nothing.
	/// </summary>
	public void RequestCustomProfile(LobbyData fInfo)
	{
		if (fInfo != null && fInfo.Footer.Length > 0)
		{
			CommonUserInterface.Instance.ShowConnectingAnimation (96);

			JSONObject cachedUserPublicProfileChanges  = null;
			if (Account.Current.CurrentSession != null &&
				Account.Current.CurrentSession.IsDirty)
			{
				cachedUserPublicProfileChanges =  Account.Current.CurrentSession.ToJsonObject ();
				AppUtilities.IgnoreMessageA ("SocialStatsUserPublicProfile.modified = false, RequestCustomProfile()");
				Account.Current.CurrentSession.IsDirty = false;
			}

			JSONObject request = GetDefaultOperationsJsonObject (0, true);
			request.Add ("cuspid", fInfo.Footer);
			FirebaseAnalyticsManager.Instance.LogEvent (false, FeatureEvent.socFriend.ToString(), DiagnosticEvent.frView.ToString(), "", false, false);
			Account.Current.IsSwitchingUser = true; 
			
			BackendOperationsManager.Instance.RequestGetUserPublicProfile(
				true,
				cachedUserPublicProfileChanges, 
				request,
				onBackendRequestCustomProfileSuccess, 
				onBackendRequestCustomProfileException,
				false
			);
		}
	}

	#endregion

	#region Populate Content

	/// <summary>
	/// profileData is assigned before the header update, so any later method of this class reads
	/// the same profile the header shows.
	/// </summary>
	public void PopulateHeaderContent(LobbyData populatedProfileData)
	{
		profileData = populatedProfileData;
		avatarHeader.UpdateHeaderContent(populatedProfileData, this);
	}
		
	/// <summary>
	/// Builds a hint from the digits in id, which pick the anthology title. For example, if
	/// ExtractDigits returns "12", the title key is "anthology12". The XXX and YYY placeholders are
	/// replaced with the anthology title and the character name in italic rich-text tags.
	/// </summary>
	void ShowRandomProfileHint(string id)
	{
		try
		{
			int anthologyId = Int32.Parse(AppUtilities.ExtractDigits(id));

			string popupText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected ("randomprofclickchar")
				.Replace ("XXX", "<i>" + AssetQueries.GetString ("anthology" + anthologyId.ToString(), "anthologiestitle", LanguageManager.SharedInstance.GetSelectedLanguage ()) + "</i>")
				.Replace ("YYY", "<i>" + AssetQueries.GetString (id, "profilechars", LanguageManager.SharedInstance.GetSelectedLanguage ()) + "</i>");
				
			CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("energyhinttitle"), popupText, LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0f, 28);
		}
		catch(Exception e)
		{
			AppUtilities.LogExceptionWithPrefix (e);
		}
	}

	#endregion

	public void OnApplicationFocusBasicSyncStart()
	{
		LobbyUserInterface.Instance.GetPopupCardOptions().IsActive();
	}

	#region Preview

	/// <summary>
	/// Releases sprite references held by the header thumbnail and the blurred previews. It
	/// destroys cachedSprite, which RefreshPreviewColors creates at runtime, and stops the fade,
	/// download and message coroutines so none keeps running after this object is gone.
	/// </summary>
	void OnDestroy()
	{
		avatarHeader.avatarImageThumb.sprite = null;
		
		for (int idx = 0; idx < blurredPreviews.Count; idx++)
		{
			blurredPreviews[idx].sprite = null;
		}

		if (null != cachedSprite)
		{
			Destroy(cachedSprite);
			cachedSprite = null;
		}

		if (fadeCoroutine != null)
			StopCoroutine(fadeCoroutine);
		
		fadeCoroutine = null;

		if (downloadCoroutine != null)
			StopCoroutine(downloadCoroutine);
		
		downloadCoroutine = null;

		if (messageCoroutine != null)
			StopCoroutine(messageCoroutine);
		
		messageCoroutine = null;
	}

	/// <summary>
	/// First resets every blurred preview to white, hidden and without a sprite, and sets every
	/// gradient to white while keeping its alpha. Only the dark theme then applies a tint.
	/// </summary>
	void RefreshPreviewColors()
	{
		for (int idx = 0; idx < blurredPreviews.Count; idx++)
		{
			blurredPreviews[idx].sprite = null;
			blurredPreviews[idx].color = new UnityEngine.Color(1f, 1f, 1f, 1f);
			blurredPreviews[idx].gameObject.SetActive(false);
		}

		for (int i = 0; i < gradientsBottom.Count; i++)
		{
			gradientsBottom[i].color = new Color(1, 1, 1, gradientsBottom[i].color.a);
		}

		for (int i = 0; i < gradientsTop.Count; i++)
		{
			gradientsTop[i].color = new Color(1, 1, 1, gradientsTop[i].color.a);
		}

		if (Account.Current.CurrentTheme == ThemeVariant.dark)
		{
			try
			{
				Color originalBG = new UnityEngine.Color(1f, 1f, 1f, 1f);
				Color edittedBG = new UnityEngine.Color(1f, 1f, 1f, 1f);

				for (int idx = 0; idx < blurredPreviews.Count; idx++)
				{
					blurredPreviews[idx].gameObject.SetActive(true);
				}

				// The previous thumbnail is destroyed before a new one replaces it, so repeated
				// refreshes do not keep old sprites alive.
				if (null != cachedSprite)
				{
					Destroy(cachedSprite);
				}

				// Creates the thumbnail from the avatar's theme sprite and writes a colour sampled
				// from it into originalBG through the ref parameter.
				cachedSprite = AppUtilities.CreateThumbnailSprite(AssetsManager.Instance.profileDataAsset.FindThemeSpriteByAnthologyIndex(profileData.GetDecodedAvatarIcon()), 2, 16, ref originalBG);

				for (int idx = 0; idx < blurredPreviews.Count; idx++)
				{
					blurredPreviews[idx].sprite = cachedSprite;
				}

				// The colour is scaled so its smallest channel becomes 1, then halved. Example:
				// (0.2, 0.4, 0.8) has minimum 0.2, gives bMul 5 and becomes (0.5, 1.0, 2.0).
				float br = originalBG.r;
				if(originalBG.g < br)
				{
					br = originalBG.g;
				}
				if(originalBG.b < br)
				{
					br = originalBG.b;
				}

				float bMul = 1 / br;

				edittedBG.r = originalBG.r * bMul * 0.5f;
				edittedBG.g = originalBG.g * bMul * 0.5f;
				edittedBG.b = originalBG.b * bMul * 0.5f;

				// An average above 0.375 is scaled down to exactly 0.375. In the example the
				// average is about 1.167, fMul about 3.11, and the result is about (0.161, 0.321,
				// 0.643) at alpha 0.375.
				float avg = (edittedBG.r + edittedBG.g + edittedBG.b) / 3;
				if (avg > 0.375f)
				{

					float fMul = avg / 0.375f;
					edittedBG.r = edittedBG.r / fMul;
					edittedBG.g = edittedBG.g / fMul;
					edittedBG.b = edittedBG.b / fMul;
				}
				edittedBG.a = 0.375f;

				for (int idx = 0; idx < blurredPreviews.Count; idx++)
				{
					blurredPreviews[idx].color = edittedBG;
				}
				
				// Gradients get the tint brightened by 1.6, about (0.257, 0.514, 1.029) in the
				// example. Each gradient keeps its own alpha because alpha is reassigned per item.
				edittedBG *= 1.6f;
				for (int i = 0; i < gradientsTop.Count; i++)
				{
					edittedBG.a = gradientsTop[i].color.a;
					gradientsTop[i].color = edittedBG;
				}
				for (int i = 0; i < gradientsBottom.Count; i++)
				{
					edittedBG.a = gradientsBottom[i].color.a;
					gradientsBottom[i].color = edittedBG;
				}
			}
			catch(Exception e)
			{
				for (int idx = 0; idx < blurredPreviews.Count; idx++)
				{
					blurredPreviews[idx].sprite = null;
					blurredPreviews[idx].color = new UnityEngine.Color(1f, 1f, 1f, 1f);
					blurredPreviews[idx].gameObject.SetActive(false);
				}

				for (int i = 0; i < gradientsBottom.Count; i++)
				{
					gradientsBottom[i].color = new Color(1, 1, 1, gradientsBottom[i].color.a);
				}

				for (int i = 0; i < gradientsTop.Count; i++)
				{
					gradientsTop[i].color = new Color(1, 1, 1, gradientsTop[i].color.a);
				}

				AppUtilities.LogExceptionWithPrefix (e);
			}
		}
	}

	#endregion

	#region Avatar Overlay

	/// <summary>
	/// Returns 0 whenever parsing throws, after logging the exception.
	/// </summary>
	public int ParseAvatarOverlayIndex(string overlayName)
	{
		if (overlayName.StartsWith(""))
		{
			overlayName = overlayName.Replace("", ")");
		}

		int retVal = 0;

		try
		{
			retVal = Int32.Parse(overlayName.Substring(1, overlayName.IndexOf("")).Replace("avataroverlay0", "none"));
		}
		catch(Exception e)
		{
			retVal = 0;
			AppUtilities.LogExceptionPrefixNo (e);
		}

		return retVal;
	}

	#endregion

	#region top match

	/// <summary>
	/// Undoes hidden top matches for one of two groups, the ongoing list or the regular list. It
	/// resets the pending list, hides that group's hidden-items marker (the random-profile variant
	/// when the profile is loaded), sets a bottom padding of 15 on its grid and repopulates the
	/// group.
	/// </summary>
	public void UnhideAllTopMatchItems(bool topMatchOngoingProfile = false)
	{
		profileData.ResetPendingList(topMatchOngoingProfile);

		if (topMatchOngoingProfile)
		{
			if (profileData.IsLoaded) {
				topMatchOngoingHiddenRandom.SetActive (false);			
			} else {
				topMatchOngoingHidden.SetActive (false);			
			}

			topMatchOngoingItemsParent.GetComponent<GridLayoutGroup> ().padding.bottom = 15;
			PopulateTopMatches (profileData, titleTopMatchOngoing, topMatchOngoingItemsParent, topMatchOngoingProfile, true);
		}
		else
		{
			if (profileData.IsLoaded) {
				topMatchHiddenRandom.SetActive (false);			
			} else {
				topMatchHidden.SetActive (false);			
			}

			topMatchItemsParent.GetComponent<GridLayoutGroup> ().padding.bottom = 15;
			PopulateTopMatches (profileData, titleTopMatch, topMatchItemsParent, topMatchOngoingProfile, true);
		}
	}

	/// <summary>
	/// Hides one match item, records it as hidden and renumbers the group's remaining items. The
	/// group's layout is rebuilt immediately, before the main content, because the outer layout
	/// depends on the group's new size within the same frame.
	/// </summary>
	void HideMatchItemAndRebuildLayout(GameObject matchItem, LobbyData matchData, bool topMatchOngoingProfile = false)
	{
		matchItem.SetActive(false);
		UpdateTopMatchHidden(matchData, topMatchOngoingProfile);

		if (topMatchOngoingProfile)
		{
			ResetTopMatchIndexOrder(topMatchOngoingItemsParent.transform);
			LayoutRebuilder.ForceRebuildLayoutImmediate(topMatchOngoingItemsParent.GetComponent<RectTransform>());
		}
		else
		{
			ResetTopMatchIndexOrder(topMatchItemsParent.transform);
			LayoutRebuilder.ForceRebuildLayoutImmediate(topMatchItemsParent.GetComponent<RectTransform>());
		}

		LayoutRebuilder.ForceRebuildLayoutImmediate(contentMainTransform.GetComponent<RectTransform>());
	}

	#endregion
}
