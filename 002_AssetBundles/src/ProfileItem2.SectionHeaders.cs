/*
 * Drives actions on the profile screen. It sends a gift card to a recipient chosen by profile id,
 * nick or uid; it builds popups for wished cards, card-break results and the friend limit; and it
 * refreshes the "XXX of YYY" counters in the section headers, then re-centres them a few frames
 * later. It also resets content pages and fills the achievement badges. selectedCardIndex is
 * written by OnWishedCardClickFromMyProfile and read later by RemoveWishedCardAndRefresh and
 * OpenCardUpgradeWebLink. Many handlers set Account.Current.IsSwitchingUser after changing account
 * data, and OnHallOfFamePageBackButtonClick reads it to choose between OnProfileClick and an
 * in-place refresh.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using SimpleJSON;

public partial class ProfileItem2 : MonoBehaviour
{
	/// <summary>
	/// The recipient is chosen in this order: the selected profile's Footer, then the current
	/// entry's Description, then its Caption. The guard only tests Footer and Caption. If only
	/// Description is non-empty, nothing is sent and no animation is shown. If both Description and
	/// Caption are set, the nick wins over the uid.
	/// </summary>
	public void OnContinueToSendPremGiftPositive()
	{
		if (((selectedProfile != null) && (selectedProfile.Footer.Length > 0)) || (EntryNavigator.Instance.ResolveEntryClamped().Caption.Length > 0))
		{
			CommonUserInterface.Instance.ShowConnectingAnimationWithHint(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialmessagesending"), 0);
			LobbyUserInterface.Instance.ShowLetterAppearAnimation(true, "");

			JSONObject socialStatsUserPublicProfileJson = null;

			// The session snapshot goes with the request only while the session is dirty, and the
			// flag is cleared as soon as the snapshot is taken. When the session is clean, null is
			// passed as the profile JSON.
			if ((Account.Current.CurrentSession != null) && (Account.Current.CurrentSession.IsDirty))
			{
				socialStatsUserPublicProfileJson = Account.Current.CurrentSession.ToJsonObject();
				AppUtilities.IgnoreMessageA("SocialStatsUserPublicProfile.modified = false, OnContinueToSendPremGiftPositive()");
				Account.Current.CurrentSession.IsDirty = false;
			}

			// Exactly one of the recipient keys frsgcpid, frsgcnick or frsgcuid is added below,
			// matching the branch taken.
			JSONObject socialItemJSON = GetDefaultOperationsJsonObject(0, true);

			if ((selectedProfile != null) && (selectedProfile.Footer.Length > 0))
			{
				socialItemJSON.Add("frsgcpid", selectedProfile.Footer);
				FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.socCards.ToString(), DiagnosticEvent.cdSendCardPID.ToString(), "card" + EntryNavigator.Instance.ResolveEntryClamped().Index.ToString(), false, false);
			}
			else if (EntryNavigator.Instance.ResolveEntryClamped().Description.Length > 0)
			{
				socialItemJSON.Add("frsgcnick", EntryNavigator.Instance.ResolveEntryClamped().Description);
				FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.socCards.ToString(), DiagnosticEvent.cdSendCardNick.ToString(), "card" + EntryNavigator.Instance.ResolveEntryClamped().Index.ToString(), false, false);
			}
			else
			{
				// This branch is reached only when there is no usable selected profile footer and
				// no nick. By the guard above, Caption (the recipient UID) is non-empty here.
				socialItemJSON.Add("frsgcuid", EntryNavigator.Instance.ResolveEntryClamped().Caption);
				FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.socCards.ToString(), DiagnosticEvent.cdSendCardUID.ToString(), "card" + EntryNavigator.Instance.ResolveEntryClamped().Index.ToString(), false, false);
			}

			// This generic send event is logged on top of the recipient-specific event above. A
			// send therefore logs two events, or three when a custom message is attached.
			FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.socCards.ToString(), DiagnosticEvent.cdSendCard.ToString(), "card" + EntryNavigator.Instance.ResolveEntryClamped().Index.ToString(), false, false);

			// An empty customMessage leaves out the frsgcmsg64 key entirely. A non-empty one is
			// Base64-encoded by AppUtilities before it is added.
			if (customMessage.Length > 0)
			{
				socialItemJSON.Add("frsgcmsg64", AppUtilities.EncodeBase64Text(customMessage));
				FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.socCards.ToString(), DiagnosticEvent.cdSendCardMsg.ToString(), "card" + EntryNavigator.Instance.ResolveEntryClamped().Index.ToString(), false, false);
			}

			socialItemJSON.Add("frsgccid", EntryNavigator.Instance.ResolveEntryClamped().Index);

			// The basic sync is queued before the profile request. The success and failure
			// callbacks passed in handle the outcome of the send.
			Account.Current.IsSwitchingUser = true;
			BackendOperationsManager.Instance.QueueBasicSync();
			BackendOperationsManager.Instance.RequestGetUserPublicProfile(false, socialStatsUserPublicProfileJson, socialItemJSON, onBackendRequestSendGiftCardSuccess, onBackendRequestSendGiftCardException, false);
		}
	}

	void OnDestroyEmpty()
	{
	}

	public void DownloadAssetBundleFolder()
	{
		StartCoroutine(AssetBundleInitCoroutine());
	}

	/// <summary>
	/// Child position i on the wished-cards page is treated as card number i, so the page's
	/// children must stay in card order. Every item is reset first, then those whose index is in
	/// the wish list are re-selected, and finally the Card header counter is refreshed.
	/// </summary>
	void ResetWishedCardSelection()
	{
		for (int i = 0; i < contentWishedCardsPageTransform.childCount; i++)
		{
			ContentCardItem contentCardItem = contentWishedCardsPageTransform.GetChild(i).GetComponent<ContentCardItem>();
			contentCardItem.ResetItem();

			if (profileData.GetWishCodeNumbers().Contains(i))
			{
				contentCardItem.SelectItem();
			}
		}

		UpdateSectionHeaderStatus(AssetCategory.Card);
	}

	IEnumerator DownloadAssetBundleFolderRoutine()
	{
		yield break;
	}

	/// <summary>
	/// GetWorldCorners fills the array as bottom-left, top-left, top-right, bottom-right. The
	/// result's x is therefore the world y of the viewport's top edge and its y is the world y of
	/// its bottom edge. The transform must carry a ScrollRect.
	/// </summary>
	public Vector2 CalculateViewportUpDownMargins(Transform transform)
	{
		RectTransform viewPortContentRectTransform = transform.GetComponent<ScrollRect>().viewport;
		
		Vector3[] corners = new Vector3[4];
		viewPortContentRectTransform.GetWorldCorners(corners);

		return new Vector2(corners[1].y, corners[0].y);
	}

	/// <summary>
	/// hallOfFameScrollPosition is reset to 1 in both branches, after the navigation call has run.
	/// </summary>
	public void OnHallOfFamePageBackButtonClick()
	{
		if (Account.Current.IsSwitchingUser || (Account.Current.CurrentSession == null))
		{
			OnProfileClick();
		}
		else
		{
			UpdateContent(Account.Current.CurrentSession, PageType.MyProfile);
			FadeOut(contentHallOfFamePage);
		}

		hallOfFameScrollPosition = 1f;
	}

	/// <summary>
	/// Lobby cameras and canvases are switched off before the show event is dispatched and
	/// pendingCutscene is handed to the cutscene view manager.
	/// </summary>
	void ShowCutsceneView()
	{
		DisableLobbyCameras();
		DisableLobbyCanvases();

		EventDispatcher.Instance.Dispatch(onCutsceneViewShow, 0f);

		CommonUserInterface.Instance.GetCutsceneViewManager().Show(pendingCutscene);
	}

	/// <summary>
	/// Runs its popup and refresh steps only when breakCardsResult is positive, but
	/// breakCardsResult is reset to 0 either way. It reads slots 0 to 2 of
	/// breakCardSpecialCurrenciesReward, so that list needs at least three entries here.
	/// </summary>
	void ShowBreakCardsResultPopup()
	{
		CommonUserInterface.Instance.HideConnectingAnimation();

		if (breakCardsResult > 0)
		{
			string rewardText = "";
			// Each non-zero slot appends its amount and its own icon. For example, rewards [5,0,2]
			// give "5" plus icon 109, then " 2" plus icon 69. Only slots 1 and 2 add a leading
			// space, so [0,3,0] gives a text that starts with a space.
			for (int i = 0; i < 3; ++i)
			{
				int rewardValue = breakCardSpecialCurrenciesReward[i];
				if (rewardValue > 0)
				{
					if (i == 0)
					{
						rewardText = rewardText + rewardValue.ToString() + GameConfig2.EmojiIconIndex109;
					}
					else if (i == 1)
					{
						rewardText = rewardText + " " + rewardValue.ToString() + GameConfig2.EmojiIconIndex77;
					}
					else if (i == 2)
					{
						rewardText = rewardText + " " + rewardValue.ToString() + GameConfig2.EmojiIconIndex69;
					}
				}
			}

			string text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("cardbreaksuccessbody");
			text = text + "\n\n" + "<align=\"center\"><size=120%>" + rewardText;

			// The copies-left line appears only when selectedCardIndex is non-negative and an
			// entry exists for it. The count comes from the entry's Width and replaces XXX.
			if ((selectedCardIndex >= 0) && (EntryNavigator.Instance.LookupEntryById(selectedCardIndex) != null))
			{
				int copiesLeft = EntryNavigator.Instance.LookupEntryById(selectedCardIndex).Width;
				text = text + "\n\n" + "<align=\"center\"><size=100%><alpha=#88>" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("cardcollectecdopyleft").Replace("XXX", copiesLeft.ToString());
			}

			// The collect button and the close action both call CheckEmptyFriendsPage.
			CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("congratstitle"), text, LocalizedTextProvider.Default.GetDecodedTextByKeySelected("collect"), new UnityEngine.Events.UnityAction(this.CheckEmptyFriendsPage), new UnityEngine.Events.UnityAction(this.CheckEmptyFriendsPage), ViewId.popupEnergyHint, 0f);

			// The popup text is built before RecountAll runs, so the copies-left figure shown is
			// the value from before the recount.
			breakCardSpecialCurrenciesReward.Clear();
			EntryNavigator.Instance.RecountAll();

			RefreshSpecialCurrencyTexts();
			OnNeedToUpdateCollectedCardsSection();

			// CurrentSession is dereferenced here without a null check. When it has no active ids
			// left, the wished cards are cleared and the wish list is flushed.
			if (Account.Current.CurrentSession.CollectActiveIds().Count == 0)
			{
				Account.Current.ClearWishedCards();
				Account.Current.FlushWishList();
			}

			RefreshBadgesAndProfile();
			ReloadCutsceneList();
			Account.Current.IsSwitchingUser = true;
		}

		breakCardsResult = 0;
	}

	void ShowFriendLimitPopup()
	{
		var friendLimit = GameConfig2.MaxFriends;

		// A null session falls through to the limit popup. The prompt shows only while the rank is
		// below MaxFriends.
		if ((Account.Current.CurrentSession != null) && (Account.Current.CurrentSession.DropChanceTable.CountFriends() < friendLimit))
		{
			ShowFriendRequestPrompt();
		}
		else
		{
			CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("friendlimitreachnotif"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0f, 28);
		}
	}

	void ShowCharactersHeaderStatus()
	{
		UpdateSectionHeaderStatus(AssetCategory.Char);
	}

	/// <summary>
	/// Only flag value 1 clears the message. Any other flag leaves customMessage and the
	/// card-options popup unchanged.
	/// </summary>
	void ClearMessageOnInputFlag()
	{
		if (CommonUserInterface.Instance.GetPopupProfileMessageInput().GetFlag() == 1)
		{
			customMessage = "";
			LobbyUserInterface.Instance.GetPopupCardOptions().UpdateMessage(customMessage);
		}
	}

	public void OnWishedCardClickFromMyProfile(int cardIndex)
	{
		selectedCardIndex = cardIndex;

		string textInfo = "";

		// Fills the XXX, YYY and ZZZ placeholders. LookupEntryById(cardIndex) must return an entry
		// here, since its OffsetY (anthology) is read without a check.
		textInfo = "<align=\"center\"><alpha=#88>" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialcardvolinfonotev2").Replace("XXX", ConfigTable.Shared.GetBdhPlusOneText(cardIndex)).Replace("YYY", "<i>" + AssetQueries.GetString(cardIndex, "cardschar", LanguageManager.SharedInstance.GetSelectedLanguage()) + "</i>").Replace("ZZZ", "<i>" + AssetQueries.GetString("anthology" + EntryNavigator.Instance.LookupEntryById(cardIndex).OffsetY.ToString(), "anthologiestitle", LanguageManager.SharedInstance.GetSelectedLanguage()) + "</i>") + "<alpha=#FF><align=\"left\">";

		// This branch handles a loaded profile whose Footer differs from the current session's,
		// which means another player's profile. The else branch covers an unloaded profile or the
		// player's own. CurrentSession is dereferenced without a null check.
		if (profileData.IsLoaded && !profileData.Footer.Equals(Account.Current.CurrentSession.Footer))
		{
			string title = ConfigTable.Shared.GetLocalizedCardsTitle(cardIndex);
			string name = "";

			// An empty nickname is replaced by the localized short title wrapped in angle
			// brackets.
			if (profileData.Nickname.Length == 0)
			{
				name = "<" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("profilenametitleshort") + ">";
			}
			else
			{
				name = profileData.Nickname;
			}

			// Buttons by case: on a matching card, a friend gets message plus gift and a
			// non-friend gets friend request plus gift. On a non-matching card, a friend gets
			// message plus gift if the card is traded, otherwise message only. A non-friend gets
			// friend request plus gift if traded, otherwise friend request only. Close and cancel
			// do nothing.
			if (Account.Current.GetMatchingIds(profileData).Contains(cardIndex))
			{
				if (Account.Current.CurrentSession.DropChanceTable.HasFriend(profileData))
				{
					CommonUserInterface.Instance.ShowGenericPopupWithTwoButtonsAndCloseOverride(title, textInfo + "\n\n" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("onwishcardclickbodymatch").Replace("XXX", "<i>" + name + "</i>"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("tradewishcardoption2"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("tradewishcardoption1"), new UnityEngine.Events.UnityAction(this.OnSendMessageRequested), new UnityEngine.Events.UnityAction(this.SelectCardAndSendGift), new UnityEngine.Events.UnityAction(this.DoNothing), ViewId.popupEnergyHint, 0f, 28);
				}
				else
				{
					CommonUserInterface.Instance.ShowGenericPopupWithTwoButtonsAndCloseOverride(title, textInfo + "\n\n" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("onwishcardclickbodymatch").Replace("XXX", "<i>" + name + "</i>"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("tradewishcardoption0"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("tradewishcardoption1"), new UnityEngine.Events.UnityAction(this.OnFriendRequestPopupOption), new UnityEngine.Events.UnityAction(this.SelectCardAndSendGift), new UnityEngine.Events.UnityAction(this.DoNothing), ViewId.popupEnergyHint, 0f, 28);
				}
			}
			else if (Account.Current.CurrentSession.DropChanceTable.HasFriend(profileData))
			{
				if (Account.Current.HasTradedCard(cardIndex))
				{
					CommonUserInterface.Instance.ShowGenericPopupWithTwoButtonsAndCloseOverride(title, textInfo + "\n\n" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("onwishcardclickbody").Replace("XXX", "<i>" + name + "</i>"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("tradewishcardoption2"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("tradewishcardoption1"), new UnityEngine.Events.UnityAction(this.OnSendMessageRequested), new UnityEngine.Events.UnityAction(this.SelectCardAndSendGift), new UnityEngine.Events.UnityAction(this.DoNothing), ViewId.popupEnergyHint, 0f, 28);
				}
				else
				{
					CommonUserInterface.Instance.ShowGenericPopupTwoOverride(title, textInfo + "\n\n" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("onwishcardclickbody").Replace("XXX", "<i>" + name + "</i>"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("tradewishcardoption2"), new UnityEngine.Events.UnityAction(this.OnSendMessageRequested), new UnityEngine.Events.UnityAction(this.DoNothing), ViewId.popupEnergyHint, 0f);
				}
			}
			else
			{
				if (Account.Current.HasTradedCard(cardIndex))
				{
					CommonUserInterface.Instance.ShowGenericPopupWithTwoButtonsAndCloseOverride(title, textInfo + "\n\n" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("onwishcardclickbody").Replace("XXX", "<i>" + name + "</i>"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("tradewishcardoption0"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("tradewishcardoption1"), new UnityEngine.Events.UnityAction(this.OnFriendRequestPopupOption), new UnityEngine.Events.UnityAction(this.SelectCardAndSendGift), new UnityEngine.Events.UnityAction(this.DoNothing), ViewId.popupEnergyHint, 0f, 28);
				}
				else
				{
					CommonUserInterface.Instance.ShowGenericPopupTwoOverride(title, textInfo + "\n\n" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("onwishcardclickbody").Replace("XXX", "<i>" + name + "</i>"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("tradewishcardoption0"), new UnityEngine.Events.UnityAction(this.OnFriendRequestPopupOption), new UnityEngine.Events.UnityAction(this.DoNothing), ViewId.popupEnergyHint, 0f);
				}
			}
		}
		else
		{
			string title = ConfigTable.Shared.GetLocalizedCardsTitle(cardIndex);

			// An unloaded profile gets a popup offering to remove the wished card through
			// ConfirmUnwishCard. A loaded profile that is the player's own gets an information
			// popup with only an OK button.
			if (!profileData.IsLoaded)
			{
				CommonUserInterface.Instance.ShowGenericPopupTwoOverride(title, textInfo + "\n\n" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("onwishcardclickbodyplayer"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialremovewishedcard"), new UnityEngine.Events.UnityAction(this.ConfirmUnwishCard), new UnityEngine.Events.UnityAction(this.OnGenericDoNothing), ViewId.popupEnergyHint, 0f);
			}
			else
			{
				CommonUserInterface.Instance.ShowGenericPopup(title, textInfo + "\n\n" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("onwishcardclickbodyplayer"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0f, 28);
			}
		}
	}

	void DisableLobbyCameras()
	{
		for ( int i=0; i<lobbyCameras.Count; ++i ) {
			lobbyCameras[i].enabled = false;
		}
	}

	/// <summary>
	/// Delegates to OnSendGiftByUID with no other work.
	/// </summary>
	public void OnGetMoreCardsClick()
	{
		OnSendGiftByUID();
	}

	/// <summary>
	/// Each category fills mypnotif0 with XXX set to the selected count and YYY set to the total.
	/// Char and Story count children whose ContentGridItem is selected, so every child needs that
	/// component. The text is applied through both SetText and the text property.
	/// </summary>
	void UpdateSectionHeaderStatus(AssetCategory contentType)
	{
		if (contentType == AssetCategory.Avatar)
		{
			// The avatar selected count is fixed at 1. With 12 avatar children, for example, XXX
			// becomes 1 and YYY becomes 12.
			int mySelectedTotal = 1;
			int allSelectedTotal = contentAvatarTransform.childCount;

			string text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("mypnotif0");
			text = text.Replace("XXX", mySelectedTotal.ToString());
			text = text.Replace("YYY", allSelectedTotal.ToString());

			contentAvatarHeaderStatus.SetText(text, true);
			contentAvatarHeaderStatus.text = text;

			// The avatar, character and story headers are re-centred by a coroutine a few frames
			// later.
			StartCoroutine(BlinkHeaderStatus(contentAvatarHeaderStatus.transform));
		}

		if (contentType == AssetCategory.Char)
		{
			int mySelectedTotal = 0;
			foreach (Transform contentCharacterItem in contentCharactersTransform)
			{
				if (contentCharacterItem.GetComponent<ContentGridItem>().isSelected)
				{
					mySelectedTotal++;
				}
			}
			int allSelectedTotal = contentCharactersTransform.childCount;

			string text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("mypnotif0");
			text = text.Replace("XXX", mySelectedTotal.ToString());
			text = text.Replace("YYY", allSelectedTotal.ToString());

			contentCharactersHeaderStatus.SetText(text, true);
			contentCharactersHeaderStatus.text = text;

			StartCoroutine(BlinkHeaderStatus(contentCharactersHeaderStatus.transform));
		}

		if (contentType == AssetCategory.Story)
		{
			int mySelectedTotal = 0;
			foreach (Transform contentStoryItem in contentStoriesTransform)
			{
				if (contentStoryItem.GetComponent<ContentGridItem>().isSelected)
				{
					mySelectedTotal++;
				}
			}
			int allSelectedTotal = contentStoriesTransform.childCount;

			string text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("mypnotif0");
			text = text.Replace("XXX", mySelectedTotal.ToString());
			text = text.Replace("YYY", allSelectedTotal.ToString());

			contentStoriesHeaderStatus.SetText(text, true);
			contentStoriesHeaderStatus.text = text;

			StartCoroutine(BlinkHeaderStatus(contentStoriesHeaderStatus.transform));
		}

		// The card counter uses the wish-list size against the asset's public profile card count.
		// It forces its mesh update immediately instead of starting the blink coroutine.
		if (contentType == AssetCategory.Card)
		{
			int mySelectedCardTotal = (profileData.GetWishCodeNumbers().Count);
			int allSelectedCardTotal = (AssetsManager.Instance.profileDataAsset2.publicProfileCards.Count);

			string text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("mypnotif0");
			text = text.Replace("XXX", mySelectedCardTotal.ToString());
			text = text.Replace("YYY", allSelectedCardTotal.ToString());

			contentWishedCardsHeaderStatus.SetText(text, true);
			contentWishedCardsHeaderStatus.text = text;

			contentWishedCardsHeaderStatus.ForceMeshUpdate(false, false);
		}
	}

	public void OnPublicProfileLoveEdit()
	{
		CommonUserInterface.Instance.ShowPopupProfileLoveInput();
	}

	/// <summary>
	/// Removes the card last stored in selectedCardIndex by OnWishedCardClickFromMyProfile.
	/// </summary>
	void RemoveWishedCardAndRefresh()
	{
		int currentIndex = selectedCardIndex;

		Account.Current.RemoveTradedCard(currentIndex);

		Account.Current.IsSwitchingUser = true;

		RefreshBadgesAndProfile();
	}

	/// <summary>
	/// Flag bit 39 is set before the tween starts, so the slide happens at most once per account
	/// flag.
	/// </summary>
	void SlideTitleTradingCardsDown()
	{
		if (!Account.Current.IsCompletedFlagSet(39))
		{
			Account.Current.SetFlagBit(39);

			float delta = 60f;
			// The target is the title's negated local y minus 60. A title at y -400, for example,
			// moves the content to y 340 over one second.
			float verticalMove = -titleTradingCards.GetComponent<RectTransform>().localPosition.y - delta;

			contentMainTransform.GetComponent<RectTransform>().DOLocalMoveY(verticalMove, 1.0f, false);
		}
	}

	IEnumerator RefreshLobbyRoutine()
	{
		yield return null;
		yield return null;
		yield return null;
	}

	/// <summary>
	/// Pages are matched by GameObject name and each check is a separate if, so pages that share a
	/// name would all be reset. The cutscene branch resets its items but refreshes no header
	/// counter.
	/// </summary>
	void OnContentPageReset(GameObject callingSource)
	{
		if (callingSource.name == contentCharactersPage.name)
		{
			profileData.ResetFreePass();

			foreach (Transform contentCharacterItem in contentCharactersTransform)
			{
				contentCharacterItem.GetComponent<ContentGridItem>().ResetItem();
			}

			UpdateSectionHeaderStatus(AssetCategory.Char);
		}

		if (callingSource.name == contentStoriesPage.name)
		{
			profileData.ResetFavoriteStoriesDirty();

			foreach (Transform contentStoryItem in contentStoriesTransform)
			{
				contentStoryItem.GetComponent<ContentGridItem>().ResetItem();
			}

			UpdateSectionHeaderStatus(AssetCategory.Story);
		}

		if (callingSource.name == contentCutscenesPage.name)
		{
			profileData.ClearCutscenesDirty();

			foreach (Transform contentCutsceneItem in contentCutscenesTransform)
			{
				foreach (ContentCusceneSmallItem smallItem in contentCutsceneItem.GetComponentsInChildren<ContentCusceneSmallItem>())
				{
					smallItem.ResetItem();
				}
			}
		}

		// Resetting the wished-cards page also clears the wished cards stored on the account, not
		// only the UI items.
		if (callingSource.name == contentWishedCardsPage.name)
		{
			Account.Current.ClearWishedCards();

			foreach (Transform contentCardItem in contentWishedCardsPageTransform)
			{
				contentCardItem.GetComponent<ContentCardItem>().ResetItem();
			}

			UpdateSectionHeaderStatus(AssetCategory.Card);
		}
	}

	void OnFriendRequestPopupOption()
	{
		OnFriendRequestClick();
	}

	#region UNITY METHODS

	/// <summary>
	/// Stores the starting local scale in cachedPosition.
	/// </summary>
	void Start()
	{
		cachedPosition = transform.localScale;
	}
	#endregion

	/// <summary>
	/// A friend is added only when the pending profile has a non-empty Footer. The pending profile
	/// and the pending flag are cleared in every case.
	/// </summary>
	void ApplyPendingFriendAdd()
	{
		if ((giftCollectProfile != null) && (giftCollectProfile.Footer.Length > 0))
		{
			OnAddFriendByProfileId(giftCollectProfile.Footer);
		}

		giftCollectProfile = null;
		isGiftCollectPending = false;
	}

	public void OnPublicProfileCredoEdit()
	{
		CommonUserInterface.Instance.ShowPopupProfileCredoInput();
	}

	/// <summary>
	/// Acts only in the incoming-gift view mode. A running fade coroutine is stopped before the
	/// field is nulled.
	/// </summary>
	void ClearGiftCardViewState()
	{
		if (cardViewMode == GiftCardAction.viewGiftCardAsIncomingGift)
		{
			LobbyUserInterface.Instance.ShowLetterDisappearAnimation("");

			selectedProfile = null;
			friendOptionsAnchor = null;
			friendGiftData = null;

			isGiftCollectPending = false;

			if (fadeCoroutine != null)
			{
				StopCoroutine(fadeCoroutine);
			}
			fadeCoroutine = null;

			showingCardGiftAnimation = false;
		}
	}

	/// <summary>
	/// Every slot is hidden first, so slots left over from a longer earlier list do not stay
	/// visible.
	/// </summary>
	void ShowAchievements(LobbyData achievementList)
	{
		// reset current state
		foreach (Transform achievementItem in achievements.transform)
		{
			achievementItem.gameObject.SetActive(false);
		}

		// update achievements section
		if (achievementList.GetBadges().Count > 0)
		{
			achievementsTitle.SetActive(true);
			achievements.SetActive(true);

			List<StepLibrary> currentAchievementsList = achievementList.GetBadges();

			// Badges beyond the number of slots are dropped. With 7 badges and 5 slots, for
			// example, only the first 5 are shown.
			for (int i = 0; i < currentAchievementsList.Count; i++)
			{
				if (i < achievements.transform.childCount)
				{
					StepLibrary achievement = currentAchievementsList[i];

					Component achievementSlot = achievements.transform.GetChild(i);
					achievementSlot.gameObject.SetActive(true);

					achievementSlot.GetComponent<ContentAchievementItem>().SetContent(achievement);
					// Listeners are removed before one is added, so a reused slot does not pile up
					// handlers. The lambda captures the per-iteration achievement local, so each
					// slot opens its own badge.
					achievementSlot.GetComponent<Button>().onClick.RemoveAllListeners();
					achievementSlot.GetComponent<Button>().onClick.AddListener(() =>
					{
						OnAchievementClick(achievement);
					});
				}
			}
		}
		else
		{
			achievementsTitle.SetActive(false);
			achievements.SetActive(false);
		}
	}

	/// <summary>
	/// Waits five frames, then forces mesh updates on the three animated headers before reading the
	/// rect width. The header's x is then set to minus half that width, so a width of 300 gives x
	/// -150; y is kept and z is zeroed.
	/// </summary>
	IEnumerator BlinkHeaderStatus(Transform headerStatusTransform)
	{
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;

		contentAvatarHeaderStatus.ForceMeshUpdate();
		contentCharactersHeaderStatus.ForceMeshUpdate();
		contentStoriesHeaderStatus.ForceMeshUpdate();

		RectTransform rectTransform = headerStatusTransform.GetComponent<RectTransform>();
		rectTransform.transform.localPosition = new Vector3(
			-rectTransform.rect.width / 2,
			rectTransform.transform.localPosition.y,
			0
		);
	}

	/// <summary>
	/// Filtered input longer than 10 characters is cut to 10 and given "...", so a 14-character
	/// entry becomes 13 characters. Null or empty input stores the literal string stat1long
	/// instead.
	/// </summary>
	void ApplyLoveTextFromInput()
	{
		string loveText = AppUtilities.FilterAllowedGlyphs(EventDispatcher.Instance.GetStringPayload());

		if ((loveText != null) && (loveText.Length > 0))
		{
			if (loveText.Length > 10)
			{
				loveText = loveText.Substring(0, 10);
				loveText += "...";
			}

			profileData.DecodedSetting = loveText;
		}
		else
		{
			profileData.DecodedSetting = "stat1long";
		}

		UpdateLoveText(true);
	}

	/// <summary>
	/// The flag is set before the incoming-gifts list is rebuilt from profileData.
	/// </summary>
	public void OnNeedToUpdateIncomingGiftsSection()
	{
		Account.Current.IsSwitchingUser = true;
		contentFriendsPage.UpdateIncommingGifts(profileData);
	}

	/// <summary>
	/// The product is looked up by a name derived from the card's rarity value. The stored link is
	/// the product label followed by ?uid= and the account email. If no product is found, the
	/// previous link stays in place, but PurchaseCardUpgradeWeb is still called.
	/// </summary>
	void OpenCardUpgradeWebLink()
	{
		int cardIndex = selectedCardIndex;

		ProductRecord product = ItemCatalog.Instance.FindFirstByName(GameBalanceConfig.Instance.GetCuskuString(ConfigTable.Shared.GetRarValue(cardIndex)));
		if (product != null)
		{
			ProductThumbnailManager.lastAccessedProductWebLink = product.GetLocalizedLabel() + "?uid=" + Account.Current.Email;
		}

		PurchaseCardUpgradeWeb();
	}
}
