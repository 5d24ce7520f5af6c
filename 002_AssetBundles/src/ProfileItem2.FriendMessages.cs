/*
 * Handles the social actions on the profile screen: confirmation popups, backend result popups,
 * and refreshing the friends, badge and top-match sections. A typical action runs in order: a
 * confirm popup, then the action, such as SendFriendRequest or ApplyCardChoice, then a backend
 * request whose success or failure handlers are named by string. Those handlers read result codes
 * from Account.Current.ServerConfig and pick a localized popup. The methods share selectedProfile,
 * friendOptionsAnchor, customMessage and cardOptionsState. selectedProfile must be set, with a
 * non-empty Footer, before the share and message confirmations do anything, and most backend
 * handlers clear it afterwards. The section refreshers choose their panels by whether
 * profile.IsLoaded is set.
 */
using System;
using DG.Tweening;
using SimpleJSON;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class ProfileItem2 : MonoBehaviour {
	/// <summary>
	/// Only a "yes" runs ApplyCardChoice; "no" runs OnGenericDoNothing, so the wished card stays
	/// unless the user confirms.
	/// </summary>
	private void ConfirmUnwishCard()
	{
		CommonUserInterface.Instance.ShowGenericPopupWithTwoButtons(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("areyousure"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialwouldyouliketounwishcard"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("yes"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("no"), ApplyCardChoice, OnGenericDoNothing, ViewId.popupQuitConfirm, 0.15f);
	}

	/// <summary>
	/// Cancel path of the message confirmation. It clears the typed text both here and in the card
	/// options popup, and resets cardOptionsState so no pending card action is left over.
	/// </summary>
	public void OnContinueToSendSimpleMessageNegative()
	{
		customMessage = "";
		LobbyUserInterface.Instance.GetPopupCardOptions().ResetCustomMessageToFriend();
		cardOptionsState = "";
	}

	/// <summary>
	/// Success handler for the share request. The result code comes from ServerConfig "frsendhres"
	/// and defaults to 1. A present "frsendhres2" of 0 or more overrides it. Example: frsendhres=3
	/// with no override gives a congrats popup with key "socialrequestsharegr3" plus badge grants,
	/// while frsendhres=12 gives the important popup "socialrequestsharegr12" and no badges.
	/// </summary>
	private void HandleSendRequestSuccess()
	{
		CommonUserInterface.Instance.HideConnectingAnimation();
		int sendResult = 1;
		// Marks the session dirty so the next request that checks IsDirty serializes it, as
		// SendFriendRequest does.
		Account.Current.CurrentSession.IsDirty = true;
		if (Account.Current.ServerConfig["frsendhres"] != null)
		{
			sendResult = Account.Current.ServerConfig["frsendhres"].AsInt;
		}
		int sendResultOverride = -1;
		if (Account.Current.ServerConfig["frsendhres2"] != null)
		{
			sendResultOverride = Account.Current.ServerConfig["frsendhres2"].AsInt;
		}
		// The override code wins over the regular code and never grants badges.
		if (sendResultOverride >= 0)
		{
			CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialrequestsharegr" + sendResultOverride), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0f);
		}
		else if (sendResult < 10)
		{
			// Codes below 10 count as success, and only this branch calls the three
			// BadgeProgressTracker methods.
			CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("congratstitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialrequestsharegr" + sendResult), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0f);
			BadgeProgressTracker.Instance.GrantSocialBadge(2);
			BadgeProgressTracker.Instance.GrantFinalBadgeIfReady();
			BadgeProgressTracker.Instance.FlagIfLockedMismatch();
		}
		else
		{
			CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialrequestsharegr" + sendResult), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0f);
		}
		// The selection is cleared before the badges section is refreshed, so later confirmations
		// cannot act on the old target.
		selectedProfile = null;
		friendOptionsAnchor = null;
		OnNeedToUpdatedBadgesSection();
	}

	public void OnReportProfileClick()
	{
		// Both buttons take their label from the same key; OnReportProfilePositive or
		// OnReportProfileNegative handles the choice.
		CommonUserInterface.Instance.ShowGenericPopupWithTwoButtons(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("myprreporttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("myprreportbody"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("p"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("p"), OnReportProfilePositive, OnReportProfileNegative, ViewId.popupQuitConfirm, 0f);
	}

	private void EnableLobbyCameras()
	{
		// Turns on every camera in lobbyCameras; an empty list does nothing.
		for (int i = 0; i < lobbyCameras.Count; i++)
		{
			lobbyCameras[i].enabled = true;
		}
	}

	public void MarkAsModified()
	{
		// Without a current session nothing changes; otherwise IsDirty and FavoriteModeEnabled are
		// both set.
		if (Account.Current.CurrentSession != null)
		{
			Account.Current.CurrentSession.IsDirty = true;
			Account.Current.CurrentSession.FavoriteModeEnabled = true;
			AppUtilities.DiscardNoticeJ("ProfileItem.MarkAsModified() - marking user profile as modified.");
		}
	}

	/// <summary>
	/// Success handler for rejecting a friend request. The request is removed and the list
	/// refreshed while selectedProfile and friendOptionsAnchor still hold the target. Both fields
	/// are then cleared, and the page is checked for being empty.
	/// </summary>
	private void HandleRejectFriendSuccess()
	{
		CommonUserInterface.Instance.HideConnectingAnimation();
		profileData.DropChanceTable.RemoveRequestById(selectedProfile);
		profileData.IsDirty = true;
		contentFriendsPage.RefreshContentFriendsOnRejectFriend(friendOptionsAnchor);
		selectedProfile = null;
		friendOptionsAnchor = null;
		OnNeedToCheckForEmptyFriendsPage();
	}

	/// <summary>
	/// Shows customMessage in italics for a final check. Without a selected profile with a
	/// non-empty Footer it shows nothing.
	/// </summary>
	public void OnContinueToSendSimpleMessage()
	{
		if (selectedProfile != null && selectedProfile.Footer.Length > 0)
		{
			CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialmessagetitleconfirm"), "<i>" + customMessage + "</i>", LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialmessagebuttonconfirm"), OnContinueToSendSimpleMessagePositive, OnContinueToSendSimpleMessageNegative, ViewId.popupQuitConfirm, 0f);
		}
	}

	private void RequestHallOfFame()
	{
		// Saves the public profile first. The loading hint then stays until a handler named in the
		// request string takes over.
		SavePublicProfileIfModified(true);
		CommonUserInterface.Instance.ShowConnectingAnimationWithHint(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("hintloading"), 96);
		BackendOperationsManager.Instance.RequestGetHallOfFame("OnBackendGetPublicProfileHallOfFameSuccess", "OnBackendGetPublicProfileHallOfFameException");
	}

	private void RefreshSpecialCurrencyTexts()
	{
		// Reads the current values of the three balances; call again after any of them changes.
		sp0Text.text = Account.Current.Gold.GetValue().ToString();
		sp1Text.text = Account.Current.Gems.GetValue().ToString();
		sp2Text.text = Account.Current.Tickets.GetValue().ToString();
	}

	/// <summary>
	/// Unlike OnContinueToSendSimpleMessageNegative, this leaves the card options popup's own
	/// message field untouched.
	/// </summary>
	private void ClearPendingMessage()
	{
		customMessage = "";
		cardOptionsState = "";
	}

	/// <summary>
	/// Takes the dispatcher's string payload, filters its glyphs and caps its length. Example: 300
	/// filtered characters become the first 256 plus "...", 259 in all. A null or empty result sets
	/// customMessage to "". PostMessageInput runs in every case.
	/// </summary>
	private void ApplyMessageFromInput()
	{
		string text = AppUtilities.FilterAllowedGlyphs(EventDispatcher.Instance.GetStringPayload());
		if (text != null && text.Length > 0)
		{
			if (text.Length > 256)
			{
				text = text.Substring(0, 256);
				text += "...";
			}
			customMessage = text;
		}
		else
		{
			customMessage = "";
		}
		PostMessageInput();
	}

	public void OnNeedToUpdateCollectedCardsSection()
	{
		// IsSwitchingUser is set before RefreshFriendsPage runs.
		Account.Current.IsSwitchingUser = true;
		RefreshFriendsPage();
	}

	public void SetCloseButtonByPageType()
	{
		// The close button shows only for the MyProfile and RandomProfile pages. Both
		// SetActiveLocal and the GameObject are switched, and closeButtonActive mirrors the
		// result.
		if (activePageType == PageType.MyProfile || activePageType == PageType.RandomProfile)
		{
			closeButton.SetActiveLocal(true);
			closeButton.gameObject.SetActive(true);
			closeButtonActive = true;
		}
		else
		{
			closeButton.SetActiveLocal(false);
			closeButton.gameObject.SetActive(false);
			closeButtonActive = false;
		}
	}

	public void OnApplicationFocusBasicSyncSuccess()
	{
		// Refreshes only when profileData.IsLoaded is false; the lobby refresh runs as a coroutine
		// after the two synchronous updates.
		if (!profileData.IsLoaded)
		{
			RefreshFriendsPage();
			OnNeedToUpdatedBadgesSection();
			StartCoroutine(RefreshLobbyRoutine());
		}
	}

	public void OnSpecialCurrencyClick2()
	{
		// pendingCardCount picks the key suffix, e.g. 2 selects "specialcurrencytitle2" and
		// "specialcurrencydesc2".
		int cardCount = pendingCardCount;
		CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("specialcurrencytitle" + cardCount), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("specialcurrencydesc" + cardCount), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0f);
	}

	private void RefreshFriendsSection(LobbyData profile)
	{
		// When IsLoaded is set, the whole friends block, title included, is hidden.
		if (profile.IsLoaded)
		{
			friendsTitle.SetActive(false);
			friends.SetActive(false);
			noFriends.SetActive(false);
			return;
		}
		friendsTitle.SetActive(true);
		// When friends can be shown, the activity count decides the text. With 0 activity the
		// intro text shows and the count badge's parent is hidden; otherwise the events text shows
		// next to the count.
		if (profile.DropChanceTable.CanShowFriends())
		{
			friends.SetActive(true);
			noFriends.SetActive(false);
			if (profile.DropChanceTable.CountTotalActivity() == 0)
			{
				friendsActivityText.text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialfriendintro");
				friendsActivityText.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialfriendintro"));
				friendsEventsCountText.transform.parent.gameObject.SetActive(false);
			}
			else
			{
				friendsActivityText.text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialfriendevents");
				friendsActivityText.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialfriendevents"));
				friendsEventsCountText.transform.parent.gameObject.SetActive(true);
				friendsEventsCountText.text = profile.DropChanceTable.CountTotalActivity().ToString();
			}
		}
		else
		{
			friends.SetActive(false);
			noFriends.SetActive(true);
			friendsActivityText.text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialfriendintro");
			friendsActivityText.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialfriendintro"));
		}
	}

	/// <summary>
	/// Fills three placeholders in the hint. YYY gets text id 750 plus the card's rarity value,
	/// followed by the EmojiIconTable entry at that rarity. WWW gets the entry's OffsetX and QQQ
	/// its Width, each with its own emoji. Example: rarity 2 uses text id 752 and
	/// EmojiIconTable[2].
	/// </summary>
	private string BuildCardCopiesHint(int cardId)
	{
		return LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialcardhintoncopiesv2").Replace("YYY", LocalizedTextProvider.Default.GetDecodedTextByIdSelected(750 + ConfigTable.Shared.GetRarValue(cardId)) + GameConfig2.EmojiIconTable[ConfigTable.Shared.GetRarValue(cardId)]).Replace("WWW", EntryNavigator.Instance.LookupEntryById(cardId).OffsetX.ToString() + GameConfig2.EmojiIconIndex67).Replace("QQQ", EntryNavigator.Instance.LookupEntryById(cardId).Width.ToString() + GameConfig2.EmojiIconIndex75);
	}

	private void ReservedHookA()
	{
	}

	private void ReservedHookB()
	{
	}

	/// <summary>
	/// Requires a selected profile with a non-empty Footer, which is sent as "frsendh". A dirty
	/// session is serialized into postBody, and its flag is cleared at once so the same changes are
	/// not sent again. A basic sync is queued before the profile request goes out, and its result
	/// arrives through the handlers named by string.
	/// </summary>
	private void SendFriendRequest()
	{
		if (selectedProfile != null && selectedProfile.Footer.Length > 0)
		{
			CommonUserInterface.Instance.ShowConnectingAnimation(96);
			JSONObject postBody = null;
			if (Account.Current.CurrentSession != null && Account.Current.CurrentSession.IsDirty)
			{
				postBody = Account.Current.CurrentSession.ToJsonObject();
				AppUtilities.IgnoreMessageA("SocialStatsUserPublicProfile.modified = false, OnFriendsPopupManagerRejectClick()");
				Account.Current.CurrentSession.IsDirty = false;
			}
			JSONObject defaultOperationsJsonObject = GetDefaultOperationsJsonObject(0, true);
			defaultOperationsJsonObject.Add("frsendh", selectedProfile.Footer);
			FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.socFriend.ToString(), DiagnosticEvent.frSendGems.ToString(), "");
			Account.Current.IsSwitchingUser = true;
			BackendOperationsManager.Instance.QueueBasicSync();
			BackendOperationsManager.Instance.RequestGetUserPublicProfile(false, postBody, defaultOperationsJsonObject, "OnBackendRequestShareHardSuccess", "OnBackendRequestShareHardException");
		}
	}

	private void OpenMessageInputPopup()
	{
		// Opens the profile message input popup in mode 1; the typed text comes back through
		// ApplyMessageFromInput.
		CommonUserInterface.Instance.ShowPopupProfileMessageInput(1);
	}

	/// <summary>
	/// Backend error that also drops the selection and marks the session modified.
	/// ShowBackendErrorPopup3 keeps the selection, and ShowBackendError changes no state at all.
	/// </summary>
	private void ShowBackendErrorAndMark()
	{
		CommonUserInterface.Instance.HideConnectingAnimation();
		CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("app42error"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupBackendError, 0f);
		selectedProfile = null;
		friendOptionsAnchor = null;
		MarkAsModified();
	}

	private void ShowBackendErrorPopup3()
	{
		CommonUserInterface.Instance.HideConnectingAnimation();
		CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("app42error"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupBackendError, 0f);
		MarkAsModified();
	}

	public void OnContinueToSendPremGiftNegative()
	{
		ReopenCardOptions();
	}

	private void ApplyCardChoice()
	{
		// selectedCardIndex is read once, so the card removed is the one selected when the popup
		// was confirmed; the list is reloaded afterwards.
		int cardIndex = selectedCardIndex;
		Account.Current.RemoveWishedCard(cardIndex);
		Account.Current.IsSwitchingUser = true;
		ReloadCutsceneList();
	}

	private void OnCardOptionsClosed()
	{
		// Closes the popup and loading animation and resets the CDN retry count before
		// ShowCardOptionsOrDownload runs again.
		CommonUserInterface.Instance.HideGenericPopupNoButtons();
		CommonUserInterface.Instance.HideConnectingAnimation();
		ResetCdnRetryCount();
		ShowCardOptionsOrDownload();
	}

	/// <summary>
	/// Builds the confirmation text. XXX becomes the italic nickname, or the short name title in
	/// angle brackets when the nickname is empty. YYY becomes the GetShamtValue amount with an
	/// emoji. "Yes" runs SendFriendRequest and "no" runs PlaceholderHandler.
	/// </summary>
	private void ConfirmShareProfile()
	{
		if (selectedProfile != null && selectedProfile.Footer.Length > 0)
		{
			string text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialrequestsharegbody");
			string displayName = "";
			if (selectedProfile.Nickname.Length == 0)
			{
				displayName = "<" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("profilenametitleshort") + ">";
			}
			else
			{
				displayName = selectedProfile.Nickname;
			}
			text = text.Replace("XXX", "<i>" + displayName + "</i>");
			text = text.Replace("YYY", GameBalanceConfig.Instance.GetShamtValue().ToString() + GameConfig2.EmojiIconIndex108);
			CommonUserInterface.Instance.ShowGenericPopupWithTwoButtons(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("areyousure"), text, LocalizedTextProvider.Default.GetDecodedTextByKeySelected("yes"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("no"), SendFriendRequest, PlaceholderHandler, ViewId.popupQuitConfirm, 0f);
		}
	}

	/// <summary>
	/// The result code comes from ServerConfig "fruidres" and defaults to 1. A present "fruidres2"
	/// of 0 or more shows "socialfriendrequestfailed" plus that code and returns. Otherwise only 1
	/// counts as confirmed. Example: fruidres=0 with no override shows the error popup
	/// "socialrequestfriendfail".
	/// </summary>
	private void ShowFriendRequestResult()
	{
		CommonUserInterface.Instance.HideConnectingAnimation();
		int requestResult = 1;
		if (Account.Current.ServerConfig["fruidres"] != null)
		{
			requestResult = Account.Current.ServerConfig["fruidres"].AsInt;
		}
		int requestResultOverride = -1;
		if (Account.Current.ServerConfig["fruidres2"] != null)
		{
			requestResultOverride = Account.Current.ServerConfig["fruidres2"].AsInt;
		}
		if (requestResultOverride >= 0)
		{
			CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialfriendrequestfailed" + requestResultOverride), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0f);
			return;
		}
		if (1 == requestResult)
		{
			CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialrequestfriendconfirm"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0f);
		}
		else
		{
			CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialrequestfriendfail"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0f);
		}
	}

	public void OnBadgeClick2()
	{
		try
		{
			// Derives every key from badgeId. A "locked" marker is removed and remembered, and ids
			// longer than 14 characters keep only their first 12. "socialbadge" is then replaced
			// to build the desc and title keys, and stripped to get the badge number.
			string text = badgeId;
			bool badgeLocked = false;
			if (text.Contains("locked"))
			{
				badgeLocked = true;
				text = text.Replace("locked", "");
			}
			// Example: "socialbadge12" (13 characters) stays whole; any id of 15 characters or
			// more is cut to 12.
			if (text.Length > 14)
			{
				text = text.Substring(0, 12);
			}
			string badgeDescription = "";
			// The centered locked note is prepended only for a locked badge while the profile is
			// not loaded.
			if (badgeLocked && !profileData.IsLoaded)
			{
				badgeDescription = "<align=\"center\"><i><alpha=#88>" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialbadgelocked") + "</i><align=\"left\"><alpha=#FF>\n\n" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected(text.Replace("socialbadge", "socialbadgedesc"));
			}
			else
			{
				badgeDescription = LocalizedTextProvider.Default.GetDecodedTextByKeySelected(text.Replace("socialbadge", "socialbadgedesc"));
			}
			string badgeTitle = LocalizedTextProvider.Default.GetDecodedTextByKeySelected(text.Replace("socialbadge", "socialbadgetitle"));
			int badgeNumber = 0;
			// If parsing fails, the exception is logged and badgeNumber stays 0, so the code below
			// handles the badge as number 0.
			try
			{
				badgeNumber = int.Parse(text.Replace("socialbadge", ""));
			}
			catch (Exception ex)
			{
				AppUtilities.LogExceptionWithPrefix(ex);
			}
			// Badges 0, 9 and 10 have a threshold, GetSbdgValue, which replaces XXX in the
			// description.
			if (badgeNumber == 0 || badgeNumber == 9 || badgeNumber == 10)
			{
				badgeDescription = badgeDescription.Replace("XXX", GameBalanceConfig.Instance.GetSbdgValue(badgeNumber).ToString());
			}
			if (badgeNumber == 1)
			{
				// Badge 1's title shows BirthYear and never gets a progress suffix.
				badgeTitle = badgeTitle.Replace("XXX", profileData.BirthYear.ToString());
			}
			else if (badgeLocked && !profileData.IsLoaded)
			{
				// Progress for locked badges: 0 and 10 use TotalSpent, 9 uses ImportantCount, and
				// percent = ceil(value / threshold * 100). Example: 45 spent against a threshold
				// of 50 gives 90%. progressPercent stays -1 for numbers without a rule.
				float progressValue = 0f;
				int progressPercent = -1;
				if (badgeNumber == 0)
				{
					progressValue = Account.Current.TotalSpent;
					progressPercent = (int)Mathf.Ceil(progressValue / GameBalanceConfig.Instance.GetSbdgValue(badgeNumber) * 100f);
				}
				else if (badgeNumber == 9)
				{
					progressValue = profileData.ImportantCount;
					progressPercent = (int)Mathf.Ceil(progressValue / GameBalanceConfig.Instance.GetSbdgValue(badgeNumber) * 100f);
				}
				else if (badgeNumber == 10)
				{
					progressValue = Account.Current.TotalSpent;
					progressPercent = (int)Mathf.Ceil(progressValue / GameBalanceConfig.Instance.GetSbdgValue(badgeNumber) * 100f);
				}
				else if ((badgeNumber >= 3 && badgeNumber <= 8) || (badgeNumber >= 100 && badgeNumber < 200))
				{
					// Badges 3 to 8 and 100 to 199 take their percent from the tracker.
					progressPercent = BadgeProgressTracker.Instance.GetProgressForSlotIndex(badgeNumber);
				}
				// For the threshold badges, 100% requires the value to reach the threshold.
				// Example: 49.6 / 50 rounds up to 100 but is shown as 99.
				if (badgeNumber == 0 || badgeNumber == 9 || badgeNumber == 10)
				{
					if (progressValue >= GameBalanceConfig.Instance.GetSbdgValue(badgeNumber))
					{
						progressPercent = 100;
					}
					else if (progressPercent >= 100)
					{
						progressPercent = 99;
					}
				}
				// -1 means no known progress and adds no suffix; any other value is clamped to
				// 0..100 before it is appended.
				if (progressPercent >= 0)
				{
					progressPercent = Math.Clamp(progressPercent, 0, 100);
					badgeTitle = badgeTitle + " (" + progressPercent + "%)";
				}
			}
			CommonUserInterface.Instance.ShowGenericPopup(badgeTitle, badgeDescription, LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0f);
		}
		catch (Exception ex2)
		{
			AppUtilities.LogExceptionWithPrefix(ex2);
		}
	}

	private void ReturnToCardOptions()
	{
		ReopenCardOptions();
	}

	private void ShowBackendError()
	{
		// Hides the loading animation and shows the generic error, without touching the selection
		// or session.
		CommonUserInterface.Instance.HideConnectingAnimation();
		CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("app42error"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupBackendError, 0f);
	}

	/// <summary>
	/// Keeps two sets of hidden-items panels. The plain set is used when IsLoaded is false and the
	/// "Random" set when it is true, and each path first hides the other set. ongoing selects the
	/// ongoing or the regular list. A pending count above 0 shows its panel with that count, and
	/// otherwise the panel is hidden. Example: IsLoaded false, ongoing, 3 pending gives
	/// "myphiddentitle 3", while IsLoaded true uses "myphiddentitle2" with XXX replaced by 3. Both
	/// branches set the grid's bottom padding to 15.
	/// </summary>
	private void UpdateTopMatchHidden(LobbyData profile, bool ongoing)
	{
		if (!profile.IsLoaded)
		{
			topMatchOngoingHiddenRandom.SetActive(false);
			topMatchHiddenRandom.SetActive(false);
			if (profile.GetPendingCount(ongoing) > 0)
			{
				if (ongoing)
				{
					if (topMatchOngoingItemsParent.transform.childCount == 0)
					{
						topMatchOngoingItemsParent.GetComponent<GridLayoutGroup>().padding.bottom = 15;
					}
					else
					{
						topMatchOngoingItemsParent.GetComponent<GridLayoutGroup>().padding.bottom = 15;
					}
					topMatchOngoingHidden.SetActive(true);
					topMatchOngoingHiddenText.text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("myphiddentitle") + " " + profile.GetPendingCount(ongoing);
				}
				else
				{
					if (topMatchItemsParent.transform.childCount == 0)
					{
						topMatchItemsParent.GetComponent<GridLayoutGroup>().padding.bottom = 15;
					}
					else
					{
						topMatchItemsParent.GetComponent<GridLayoutGroup>().padding.bottom = 15;
					}
					topMatchHidden.SetActive(true);
					topMatchHiddenText.text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("myphiddentitle") + " " + profile.GetPendingCount(ongoing);
				}
			}
			else if (ongoing)
			{
				topMatchOngoingHidden.SetActive(false);
			}
			else
			{
				topMatchHidden.SetActive(false);
			}
			// The panel stays visible only while the avatar is incomplete; once IsAvatarComplete
			// is set, the panel chosen by ongoing is hidden again.
			if (!profile.IsAvatarComplete)
			{
				return;
			}
			if (ongoing)
			{
				topMatchOngoingHidden.SetActive(false);
			}
			else
			{
				topMatchHidden.SetActive(false);
			}
		}
		else
		{
			topMatchOngoingHidden.SetActive(false);
			topMatchHidden.SetActive(false);
			if (profile.GetPendingCount(ongoing) > 0)
			{
				if (ongoing)
				{
					if (topMatchOngoingItemsParent.transform.childCount == 0)
					{
						topMatchOngoingItemsParent.GetComponent<GridLayoutGroup>().padding.bottom = 15;
					}
					else
					{
						topMatchOngoingItemsParent.GetComponent<GridLayoutGroup>().padding.bottom = 15;
					}
					topMatchOngoingHiddenRandom.SetActive(true);
					topMatchOngoingHiddenTextRandom.text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("myphiddentitle2").Replace("XXX", profile.GetPendingCount(ongoing) + "");
				}
				else
				{
					if (topMatchItemsParent.transform.childCount == 0)
					{
						topMatchItemsParent.GetComponent<GridLayoutGroup>().padding.bottom = 15;
					}
					else
					{
						topMatchItemsParent.GetComponent<GridLayoutGroup>().padding.bottom = 15;
					}
					topMatchHiddenRandom.SetActive(true);
					topMatchHiddenTextRandom.text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("myphiddentitle2").Replace("XXX", profile.GetPendingCount(ongoing) + "");
				}
			}
			else if (ongoing)
			{
				topMatchOngoingHiddenRandom.SetActive(false);
			}
			else
			{
				topMatchHiddenRandom.SetActive(false);
			}
			// Same rule for the Random panels: a complete avatar hides the one just shown.
			if (!profile.IsAvatarComplete)
			{
				return;
			}
			if (ongoing)
			{
				topMatchOngoingHiddenRandom.SetActive(false);
			}
			else
			{
				topMatchHiddenRandom.SetActive(false);
			}
		}
	}
}
