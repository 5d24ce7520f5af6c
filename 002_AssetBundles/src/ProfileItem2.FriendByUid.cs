/*
 * Backs the profile screen's social and card actions: sending a friend request or a card by a
 * typed UID or nickname, opening card options or downloading missing card assets first, retrying
 * failed downloads, showing achievement and wished-card content, and reacting to gift-send and
 * card-upgrade results. The methods share fields of the partial class: cdnRetryCount links
 * OnCardDownloadFailed to ShowCardOptionsOrDownload, cardOptionsState and customMessage carry
 * card-options state until a send succeeds, and selectedProfile and cardViewMode choose what the
 * card options popup shows. Requests go through BackendOperationsManager with success and
 * exception callbacks, and most results end in a generic popup whose buttons call back into these
 * methods.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class ProfileItem2 : MonoBehaviour{

    /// <summary>
    /// Branches on the input popup's flag: 0 and 1 take a 24-character identifier checked against
    /// Account.Current.Email, while 2 and any other value take a nickname checked against the
    /// session nickname. Flags 0 and 2 send a backend profile request. Flag 1 and any other value
    /// put the target into the clamped entry and call OnSendGiftClick. Any input that fails
    /// validation sets showError, and the popup is then chosen at the end.
    /// </summary>
    private void AddFriendByUID() {
        // Filters the dispatched payload to allowed glyphs; a null or empty result falls through
        // to the error popup.
        string validatedUID = AppUtilities.FilterAllowedGlyphs(EventDispatcher.Instance.GetStringPayload());
        bool showError = false;
        if (validatedUID != null && validatedUID.Length > 0) {
            if (CommonUserInterface.Instance.GetPopupProfileUIDInput().GetFlag() < 2) {
                // A 30-character filtered input is cut to its first 24 characters; a 20-character
                // one sets showError.
                if (validatedUID.Length >= 24) {
                    validatedUID = validatedUID.Substring(0, 24);
                    if (CommonUserInterface.Instance.GetPopupProfileUIDInput().GetFlag() == 0) { //uid
                        // Entering one's own identifier only shows a warning; nothing is sent.
                        if (validatedUID.Equals(Account.Current.Email)) {
                            CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialrequestwarnyou"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0.25f, 28);
                        } else {
                            CommonUserInterface.Instance.ShowConnectingAnimation(96);
                            SimpleJSON.JSONObject jsonProfile = null;
                            // A modified session is serialized and sent along with the request,
                            // and its dirty flag is cleared so the same changes are not sent again
                            // by a later request.
                            if (Account.Current.CurrentSession != null && Account.Current.CurrentSession.IsDirty) {
                                jsonProfile = Account.Current.CurrentSession.ToJsonObject();
                                AppUtilities.IgnoreMessageA("SocialStatsUserPublicProfile.modified = false, OnPopupProfileUIDInputEndEdit()");
                                Account.Current.CurrentSession.IsDirty = false;
                            }
                            // The target goes into the operations JSON under "fruid" here and
                            // under "frnick" in the nickname branch, and both branches use the
                            // same success and exception callbacks.
                            SimpleJSON.JSONObject jsonOperations = GetDefaultOperationsJsonObject(0, true);
                            jsonOperations.Add("fruid", validatedUID);
                            FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.socFriend.ToString(), DiagnosticEvent.frRequest.ToString(), "", false, false);
                            FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.socFriend.ToString(), DiagnosticEvent.frRequestUID.ToString(), "", false, false);
                            // IsSwitchingUser is set before the request is started.
                            Account.Current.IsSwitchingUser = true;
                            BackendOperationsManager.Instance.RequestGetUserPublicProfile(false, jsonProfile, jsonOperations, onBackendAddFriendByUIDSuccess, onBackendAddFriendByUIDException, false);
                        }
                    } else if (validatedUID.Equals(Account.Current.Email)) {
                        CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialrequestwarnyou2"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ReopenCardOptions, ReopenCardOptions, ViewId.popupEnergyHint, 0.25f);
                    } else {
                        // An empty Description marks a UID target; the nickname branch below puts
                        // the encoded nickname there instead.
                        EntryNavigator.Instance.ResolveEntryClamped().Caption = validatedUID;
                        EntryNavigator.Instance.ResolveEntryClamped().Description = "";
                        OnSendGiftClick();
                    }
                } else showError = true;
            } else if (CommonUserInterface.Instance.GetPopupProfileUIDInput().GetFlag() == 2) {
                // The comparison is exact and case-sensitive, while the value sent is lowercased
                // first.
                if (validatedUID.Equals(Account.Current.CurrentSession.Nickname)) {
                    CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialrequestwarnyou"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0.25f, 28);
                } else {
                    CommonUserInterface.Instance.ShowConnectingAnimation(96);
                    SimpleJSON.JSONObject jsonProfile = null;
                    if (Account.Current.CurrentSession != null && Account.Current.CurrentSession.IsDirty) {
                        jsonProfile = Account.Current.CurrentSession.ToJsonObject();
                        AppUtilities.IgnoreMessageA("SocialStatsUserPublicProfile.modified = false, OnPopupProfileUIDInputEndEdit()");
                        Account.Current.CurrentSession.IsDirty = false;
                    }
                    SimpleJSON.JSONObject jsonOperations = GetDefaultOperationsJsonObject(0, true);
                    // The nickname is lowercased, UTF-8 encoded and Base64 encoded, so "Ana"
                    // becomes "ana" and is sent as "YW5h".
                    jsonOperations.Add("frnick", Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(validatedUID.ToLowerInvariant())));
                    FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.socFriend.ToString(), DiagnosticEvent.frRequest.ToString(), "", false, false);
                    FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.socFriend.ToString(), DiagnosticEvent.frRequestNick.ToString(), "", false, false);
                    Account.Current.IsSwitchingUser = true;
                    BackendOperationsManager.Instance.RequestGetUserPublicProfile(false, jsonProfile, jsonOperations, onBackendAddFriendByUIDSuccess, onBackendAddFriendByUIDException, false);
                }
            } else if (validatedUID.Equals(Account.Current.CurrentSession.Nickname)) {
                CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialrequestwarnyou2"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0.25f, 28);
            } else {
                EntryNavigator.Instance.ResolveEntryClamped().Caption = validatedUID;
                // Uses the same lowercase, UTF-8, Base64 encoding as the nickname request, while
                // Caption keeps the text as typed.
                EntryNavigator.Instance.ResolveEntryClamped().Description = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(validatedUID.ToLowerInvariant()));
                OnSendGiftClick();
            }
        } else showError = true;

        // Flags 0 and 1 get the "malformed" message and the other flags get "malformed2". Flags 0
        // and 2 show a one-button popup; the other flags show a two-button popup whose buttons
        // both call ReopenCardOptions.
        if (showError) {
            if (CommonUserInterface.Instance.GetPopupProfileUIDInput().GetFlag() == 0) { //uid
                CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialenteruseridmalformed"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0.25f, 28);
            } else {
                if (CommonUserInterface.Instance.GetPopupProfileUIDInput().GetFlag() == 1) {
                    CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialenteruseridmalformed"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ReopenCardOptions, ReopenCardOptions, ViewId.popupEnergyHint, 0.25f);
                } else {
                    if (CommonUserInterface.Instance.GetPopupProfileUIDInput().GetFlag() == 2) {
                        CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialenteruseridmalformed2"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0.25f, 28);
                    } else {
                        CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialenteruseridmalformed2"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ReopenCardOptions, ReopenCardOptions, ViewId.popupEnergyHint, 0.25f);
                    }
                }
            }
            return;
        }
    }

    /// <summary>
    /// Before any card options open, checks that the visible entries are ready; if not, starts the
    /// download coroutine and stops. For an incoming gift, a running gift animation is dismissed
    /// first and this method does nothing more on that call. Otherwise the gift's card is selected
    /// before the popup opens.
    /// </summary>
    public void ShowCardOptionsOrDownload() {
        // Stays empty unless the incoming gift carries a non-empty label.
        string cardMp4 = "";
        if (!AssetQueries.CovCardStateCheck(EntryNavigator.Instance.GetVisibleEntries())) {
            StartCoroutine(DownloadViewMissionMethod());
            return;
        }

        if (cardViewMode == GiftCardAction.viewGiftCardAsIncomingGift) {
            if (showingCardGiftAnimation) {
                StartCoroutine(CardGiftDisappearCoroutine());
                return;
            }
            // A negative gift card index leaves the current selection unchanged.
            if (friendGiftData != null && friendGiftData.Gift != null && friendGiftData.Gift.Index >= 0) {
                // Selecting by the gift index makes ResolveEntryClamped below return the gifted
                // card.
                EntryNavigator.Instance.SelectEntryById(friendGiftData.Gift.Index);
                if (friendGiftData.Gift.Label != null && friendGiftData.Gift.Label.Length > 0) {
                    // The label is kept both in cardOptionsState and in the value passed to the
                    // popup.
                    cardOptionsState = cardMp4 = friendGiftData.Gift.Label;
                }
            }
            // Dispatched for every incoming-gift view that reaches this point, even one without
            // gift data.
            EventDispatcher.Instance.Dispatch("OnLobbyStartFireworksEffectAutoHide", 0.0f);
        }

        LobbyUserInterface.Instance.ShowPopupCardOptions(EntryNavigator.Instance.ResolveEntryClamped(), selectedProfile, cardViewMode, cardMp4);
	}

	private void EmptyCallback() {
	}

    private void UpdateAvatarSectionHeader (){
		UpdateSectionHeaderStatus(AssetCategory.Avatar);
	}

    /// <summary>
    /// DestroyImmediate removes each child at once, so childCount drops on every pass; a deferred
    /// destroy would leave the count unchanged within the frame and the loop would never end.
    /// </summary>
    private void ClearAllSections() {
        while (contentAvatarTransform.childCount > 0) {
            UnityEngine.Object.DestroyImmediate(contentAvatarTransform.GetChild(0).gameObject);
        }
        while (contentCharactersTransform.childCount > 0) {
            UnityEngine.Object.DestroyImmediate(contentCharactersTransform.GetChild(0).gameObject);
        }
        while (contentStoriesTransform.childCount > 0) {
            UnityEngine.Object.DestroyImmediate(contentStoriesTransform.GetChild(0).gameObject);
        }
        while (contentCutscenesTransform.childCount > 0) {
            UnityEngine.Object.DestroyImmediate(contentCutscenesTransform.GetChild(0).gameObject);
        }
        while (contentAnthologyAchievementsTransform.childCount > 0) {
            UnityEngine.Object.DestroyImmediate(contentAnthologyAchievementsTransform.GetChild(0).gameObject);
        }
        while (contentHallOfFameTransform.childCount > 0) {
            UnityEngine.Object.DestroyImmediate(contentHallOfFameTransform.GetChild(0).gameObject);
        }
        while (contentWishedCardsPageTransform.childCount > 0) {
            UnityEngine.Object.DestroyImmediate(contentWishedCardsPageTransform.GetChild(0).gameObject);
        }
    }

    /// <summary>
    /// Sets to zero the counter that OnCardDownloadFailed compares with
    /// GameConfig2.PrimaryTierCount.
    /// </summary>
    private void ResetCdnRetryCount (){
		cdnRetryCount = 0;
	}

    public void OpenCustomProfileFromFriends(LobbyData profile) {
        // Set before RequestCustomProfile so the request runs with this profile kind.
        currentProfileKind = 1;
        RequestCustomProfile(profile);
    }

	/// <summary>
	/// Builds a list of anthology rankings from the entries. With entries (Primary 3, Secondary 5),
	/// (Primary 7, Secondary 0) and (Primary 9, Secondary 12), the body is the intro text, then
	/// "Title3 (top 5%), Title9 (12%)." and count is 2. The last popup argument gets smaller as the
	/// list grows: above 48 entries it is 13, above 40 it is 16, above 32 it is 19, above 24 it is
	/// 22, above 16 it is 25, and otherwise it is 28.
	/// </summary>
	public void OnAchievementClick(StepLibrary achievement) {
		if (achievement != null) {
			string title = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialachievtitletype" + achievement.Tally);
			string description = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialachievtypedesc") + "\n\n";
			int count = 0;
			for (int i = 0; i < achievement.Entries.Count; i++) {
				// Only entries with Secondary from 1 to 100 are listed; 0, negative and larger
				// values are skipped.
				if (achievement.Entries[i].Secondary > 0 && achievement.Entries[i].Secondary < 101) {
					if (count > 0) {
						description += ", ";
					}
					string anthologyTitle = AssetQueries.GetString("anthology" + achievement.Entries[i].Primary, "anthologiestitle", LanguageManager.SharedInstance.GetSelectedLanguage());
					if (count == 0) {
						// Only the first listed entry carries the lowercased "top" word before its
						// percentage.
						description = description + anthologyTitle + " (" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialtop").ToLowerInvariant() + " " + achievement.Entries[i].Secondary + "%)";
					} else {
						description = description + anthologyTitle + " (" + achievement.Entries[i].Secondary + "%)";
					}
					count++;
				}
			}
			// The closing period is added only when at least one entry was listed.
			if (count > 0) {
				description += ".";
			}
			if (count > 48) {
				CommonUserInterface.Instance.ShowGenericPopup(title, description, LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupQuitConfirm, 0f, 13);
			} else {
				if (count > 40) {
					CommonUserInterface.Instance.ShowGenericPopup(title, description, LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupQuitConfirm, 0f, 16);
				} else {
					if (count > 32) {
						CommonUserInterface.Instance.ShowGenericPopup(title, description, LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupQuitConfirm, 0f, 19);
					} else {
						if (count > 24) {
							CommonUserInterface.Instance.ShowGenericPopup(title, description, LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupQuitConfirm, 0f, 22);
						} else {
							if (count > 16) {
								CommonUserInterface.Instance.ShowGenericPopup(title, description, LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupQuitConfirm, 0f, 25);
							} else {
								CommonUserInterface.Instance.ShowGenericPopup(title, description, LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupQuitConfirm, 0f, 28);
							}
						}
					}
				}
			}
		}
	}

    /// <summary>
    /// Each failure retries through ShowCardOptionsOrDownload, which checks the assets again and
    /// may start another download. When the count reaches PrimaryTierCount, the failure is logged
    /// and a popup appears instead; with a limit of 3, failures one and two retry and the third
    /// shows the popup. The counter is reset before the popup so a manual retry gets the full
    /// number of attempts again. Retry reopens the flow and the other button calls
    /// ClearGiftCardViewState.
    /// </summary>
    private void OnCardDownloadFailed() {
        cdnRetryCount++;
        if (cdnRetryCount >= GameConfig2.PrimaryTierCount) {
            CommonUserInterface.Instance.HideConnectingAnimation();
            CommonUserInterface.Instance.HideGenericPopupNoButtons();
            FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.cdnActiv.ToString(), DiagnosticEvent.dldFail.ToString(), AnalyticsEvent.cdnPrfToCrd.ToString(), false, false);
            cdnRetryCount = 0;
            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("cdnerror"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("retry"), ShowCardOptionsOrDownload, ClearGiftCardViewState, ViewId.popupCdnDownloadFailed, 0f);
        } else {
            ShowCardOptionsOrDownload();
        }
    }

    /// <summary>
    /// A profile with no active ids hides the title, the empty notice and the list, and returns
    /// before the old items are cleared.
    /// </summary>
    private void ShowWishedCards(LobbyData profile) {
        if (profile.CollectActiveIds().Count == 0) {
            titleWishedCards.SetActive(false);
            noWishedCards.SetActive(false);
            wishedCards.SetActive(false);
            return;
        }

        Transform parent = wishedCards.transform;

        // Old card items are removed first so repeated calls do not stack duplicates.
        while (parent.childCount > 0) {
            DestroyImmediate(parent.GetChild(0).gameObject);
        }
        Vector2 viewportUpDownMargins = CalculateViewportUpDownMargins(mainScrollView);
        List<int> matchingIds = Account.Current.GetMatchingIds(profile);
        List<int> wishedCardIds = profile.GetWishCodeNumbers();

        if (wishedCardIds.Count != 0) {
            titleWishedCards.SetActive(true);
            noWishedCards.SetActive(false);
            wishedCards.SetActive(true);
            foreach (int wishedCardId in wishedCardIds) {
                // Each listener captures its own copy of the id, so every card reports the id it
                // was built with.
                int cardId = wishedCardId;
                ContentCardItem contentCardItem = Instantiate(cardItem, parent).GetComponent<ContentCardItem>();
                contentCardItem.SetContent(cardId, profile.IsLoaded, viewportUpDownMargins, false, false);
                contentCardItem.onCardPressButton.onClick.AddListener(delegate () {
                    this.OnWishedCardClickFromMyProfile(cardId);
                });
                if (profile.IsLoaded) {
                    // The trade-match frame appears only on a loaded profile whose Footer differs
                    // from the current session's and only for ids in the matching list.
                    if (!Account.Current.CurrentSession.Footer.Equals(profile.Footer) && matchingIds.Contains(cardId)) {
                        contentCardItem.tradingFrameAnimation.gameObject.SetActive(true);
                        contentCardItem.tradingFrameAnimation.framesSD = AssetsManager.Instance.profileDataAsset3.tradeMatchSprites.ToArray();
                    }
                }
            }
        } else {
            // When the wished list is empty, a loaded profile hides the whole section, while one
            // not yet loaded shows the title with the empty notice.
            if (profile.IsLoaded) {
                titleWishedCards.SetActive(false);
                wishedCards.SetActive(false);
                noWishedCards.SetActive(false);
            } else {
                titleWishedCards.SetActive(true);
                wishedCards.SetActive(false);
                noWishedCards.SetActive(true);
            }
        }
        // The list is rebuilt before the main content so the parent layout uses the list's new
        // size in the same frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(parent.GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(contentMainTransform.GetComponent<RectTransform>());
	}

	/// <summary>
	/// Replace removes every occurrence of "achiev", not just the prefix; "achiev12" becomes "12"
	/// and is used both for the anthology lookup and for the title and description keys.
	/// </summary>
	public void OnAnthologyAchievementClick(string achievementId) {
		if (achievementId.StartsWith("achiev")) {
			achievementId = achievementId.Replace("achiev", "");
		}
		string anthologyTitle = AssetQueries.GetString("anthology" + GetAnthologyIndexFromAchievementId(achievementId), "anthologiestitle", LanguageManager.SharedInstance.GetSelectedLanguage());
		// The anthology title is wrapped in italic rich-text tags in front of the description.
		CommonUserInterface.Instance.ShowGenericPopup(AssetQueries.GetString(achievementId, "achievtitle", LanguageManager.SharedInstance.GetSelectedLanguage()), "<i>" + anthologyTitle + ":</i> " + AssetQueries.GetString(achievementId, "achievdesc", LanguageManager.SharedInstance.GetSelectedLanguage()), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupQuitConfirm, 0f, 28);
	}

	/// <summary>
	/// The popup is chosen from two server config values. With neither present, sendResult is 2 and
	/// the override is -1, so the congratulations popup shows "socialrequestsharegr2". Any override
	/// of 0 or more takes precedence. After any branch, the collection and badge sections are
	/// refreshed and the custom message and card-options state are cleared.
	/// </summary>
	public void OnBackendRequestSendGiftCardSuccess (){
        CommonUserInterface.Instance.HideConnectingAnimation();
		LobbyUserInterface.Instance.ShowLetterDisappearAnimation("");
		int sendResult = 2;
		// Marking the session dirty makes the next profile request (see AddFriendByUID) send the
		// serialized session.
		Account.Current.CurrentSession.IsDirty = true;
		if (Account.Current.ServerConfig["frsendhres"] != null) {
			sendResult = Account.Current.ServerConfig["frsendhres"].AsInt;
		}
		int sendResultOverride = -1;
		if (Account.Current.ServerConfig["frsendhres2"] != null) {
			sendResultOverride = Account.Current.ServerConfig["frsendhres2"].AsInt;
		}
		if (sendResultOverride >= 0) {
			CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialrequestsharegr" + sendResultOverride), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ReopenCardOptions, ReopenCardOptions, ViewId.popupEnergyHint, 0f);
		} else if (sendResult < 10) {
			CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("congratstitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialrequestsharegr" + sendResult), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0f, 28);
            BadgeProgressTracker.Instance.GrantSocialBadge(2);
            BadgeProgressTracker.Instance.GrantFinalBadgeIfReady();
            BadgeProgressTracker.Instance.FlagIfLockedMismatch();
            selectedProfile = null;
            friendOptionsAnchor = null;
        } else {
            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialrequestsharegr" + sendResult), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ReopenCardOptions, ReopenCardOptions, ViewId.popupEnergyHint, 0f);
        }

        OnNeedToUpdateCollectedCardsSection();
        OnNeedToUpdatedBadgesSection();

        LobbyUserInterface.Instance.GetPopupCardOptions().ResetCustomMessageToFriend();
        customMessage = "";

        cardOptionsState = "";
    }

	private void FadeInStoriesPage(){
		FadeIn(contentStoriesPage);
	}

	/// <summary>
	/// Turns off the enabled flag of each entry in lobbyCanvases; their game objects stay active.
	/// </summary>
	private void DisableLobbyCanvases(){
		for (int i = 0; i < lobbyCanvases.Count; i++) {
			lobbyCanvases[i].enabled = false;
		}
	}

	private void OnCardUpgradeFinished(){
        CommonUserInterface.Instance.HideConnectingAnimation();
		// Only the value 1 counts as success; every other value shows the failure popup.
		if (upgradeToGiftCardResult == 1) {
            OnNeedToUpdateCollectedCardsSection();
            RefreshBadgesAndProfile();
            ReloadCutsceneList();
            // After the refresh, the popup offers to open the upgraded card, while the other
            // button calls ResetCardFilterToPrevious.
            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("congratstitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialcardupgradesuccess"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("open"), OpenUpgradedCard, ResetCardFilterToPrevious, ViewId.popupTools, 0f);
		} else {
			CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialcardupgradefailed"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("continue"), ViewId.popupBackendError, 0f, 28);
		}
	}

	private void OpenUpgradedCard() {
		// The filter is reset to none before selecting so that currentCardIndex is among the
		// loaded entries.
		EntryNavigator.Instance.ReloadEntries(CardsFilter.cardsFilterNone, -1);
		EntryNavigator.Instance.SelectEntryById(currentCardIndex);
		OnCardClickFromMyProfile(currentCardIndex);
	}

    private void ShowUidInputPopup() {
		// 0 is also the value marked uid in AddFriendByUID's flag checks.
		CommonUserInterface.Instance.ShowPopupProfileUIDInput(0); // uid
	}
}
