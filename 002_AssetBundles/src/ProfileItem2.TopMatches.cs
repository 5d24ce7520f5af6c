using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Serialization;
using Sprite = UnityEngine.Sprite;

public partial class ProfileItem2 : MonoBehaviour
{
    public void OnSendGiftByProfileId()
    {
        if (Account.Current.IsSyncIdle())
        {
            CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialprivatenogiftcardsend"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0f, 28);
            return;
        }

        if (Account.Current.CurrentSession.IsAvatarComplete)
        {
            CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialprofilesuspcantuse"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0f, 28);
            return;
        }

        if (EntryNavigator.Instance.VisibleEntryCount() == 0)
        {
            CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected(""), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0f, 28);
            return;
        }

        if (Account.Current.PendingSession != null && Account.Current.PendingSession.Footer.Length > 0)
        {
            if (Account.Current.PendingSession.Footer.Equals(Account.Current.CurrentSession.Footer))
            {
                CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialrequestwarnyou2"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0f, 28);
                return;
            }

            if (!Account.Current.IsCompletedFlagSet(28))
            {
                Account.Current.SetFlagBit(28);

                CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("energyhinttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("newtutorialgifts"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("continue"), () => ResetGiftState(), ViewId.popupTools, 0f, 28);
                return;
            }

            ResetGiftState();
        }
        else
        {
            OnSendGiftByUID();
        }

    }

    private void ReloadCutsceneList()
    {
        Account.Current.PruneWishedCards();
        ShowWishedCards(profileData);
    }

    private void SavePublicProfileIfModified(bool createBlankTransition)
    {
        if (Account.Current.CurrentSession != null)
        {
            if (Account.Current.CurrentSession.IsDirty || Account.Current.GetSecondsSinceLastSync() > GameBalanceConfig.Instance.GetSppiValue())
            {
                if(!createBlankTransition)
                {
                    BackendOperationsManager.Instance.QueueRequestSaveSync();
                    CommonUserInterface.Instance.ShowConnectingAnimationWithHint(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("hintsaving"), 96);
                }
                BackendOperationsManager.Instance.RequestGetUserPublicProfile(false, Account.Current.CurrentSession.ToJsonObject(), null, "OnBackendSavePublicProfileSuccess", "OnBackendSavePublicProfileException", createBlankTransition);
                AppUtilities.IgnoreMessageA("SocialStatsUserPublicProfile.modified = false, UpdateUserPublicProfileInCloud()");
                Account.Current.CurrentSession.IsDirty = false;
                Account.Current.MarkUpdated();
            }
        }
    }

#if false
    private void PopulateFavoriteCutscenes(LobbyData gameControllerRef)
    {
        foreach (Transform child in favoriteCutscenes.transform)
        {
            child.gameObject.SetActive(false);
        }

        if (gameControllerRef.GetCutsceneNames().Count != 0) {
            titleFavoriteCutscenes.SetActive(true); 
            favoriteCutscenes.SetActive(true);
            noFavoriteCutscenes.SetActive(false);

            List<string> cutscenesIds          = gameControllerRef.GetCutsceneLabels();
            List<string> cutscenesFavoriteIds  = gameControllerRef.GetCutsceneNames();

            int contChild = 0;
            while (contChild < cutscenesIds.Count)
            {
                if (contChild < favoriteCutscenes.transform.childCount)
                {
                    Transform child = favoriteCutscenes.transform.GetChild(contChild);
                    child.gameObject.SetActive(true);

                    string uniqueId   = cutscenesIds[contChild];
                    string cutsceneId = "soci";
                    if (contChild < cutscenesFavoriteIds.Count) {
                        cutsceneId = cutscenesFavoriteIds[contChild];
                    }

					Sprite _cutSprite = AssetsManager.Instance.profileDataAsset.GetCutsceneAvatar(cutsceneId);
					
					child.GetComponent<ContentFavoriteItem>().imageThumb.sprite = _cutSprite;

                    RecordParser cutsceneClosure = profileData.GetCutsceneEntries().Find(cc => cc.MyUniqueId == uniqueId);

                    Button childButton = child.GetComponent<Button>();
                    childButton.onClick.RemoveAllListeners();
                    if (!profileData.IsLoaded)
                    {
                        childButton.onClick.AddListener(delegate {
                            OnProfileFavoritePreviewCutscene(cutsceneClosure);
                        });
                    }
                    else
                    {
                        childButton.onClick.AddListener(delegate {
                            OnProfileFavoriteUnhideCutscene(cutsceneClosure);
                        });
                    }
                }

                contChild++;
            }

            LayoutRebuilder.ForceRebuildLayoutImmediate(favoriteCutscenes.GetComponent<RectTransform>());
            LayoutRebuilder.ForceRebuildLayoutImmediate(contentMainTransform.GetComponent<RectTransform>());
        } 
        else if (gameControllerRef.IsLoaded) 
         {
            titleFavoriteCutscenes.SetActive(false);
            noFavoriteCutscenes.SetActive(false);
            favoriteCutscenes.SetActive(false);
        } else 
         {
            titleFavoriteCutscenes.SetActive(true);
            noFavoriteCutscenes.SetActive(false);
            favoriteCutscenes.SetActive(true);
         }

    }
#endif

    public void OnHallOfFameClick()
    {
        if (Account.Current.IsSyncIdle())
        {
            CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialprivatenohalloffame"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0f, 28);
            return;
        }

        if (Account.Current.CurrentSession.IsAvatarComplete)
        {
            CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialprofilesuspcantuse"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0f, 28);
            return;
        }

        if (!Account.Current.IsCompletedFlagSet(26))
        {
            Account.Current.SetFlagBit(26);
            CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("energyhinttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("newtutorialhalloffame"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("continue"), () => RequestHallOfFame(), ViewId.popupTools, 0f, 28);
            return;
        }

        RequestHallOfFame();
    }

    private void PrepareSendGiftByProfileId()
    {
        if (EntryNavigator.Instance.VisibleEntryCount() == 0)
        {
            CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected(""), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0f, 28);
            return;
        }
        if (selectedProfile != null && selectedProfile.Footer.Length > 0)
        {
            cardViewMode = GiftCardAction.sendGiftCardByProfileId;
            if (EntryNavigator.Instance.ReadFilter() != CardsFilter.cardsFilterNone)
            {
                EntryNavigator.Instance.ReloadEntries(CardsFilter.cardsFilterNone, -1);
            }
            ShowCardOptionsOrDownload();
        }
    }

    private void PopulateCharacterGrid2(LobbyData profile)
    {
        Vector2 viewport = CalculateViewportUpDownMargins(charactersScrollView);

        foreach (Sprite item in AssetsManager.Instance.profileDataAsset.GetCharListOrLoaded())
        {
            GameObject spawned = Instantiate(gridItem, contentCharactersTransform);
            spawned.GetComponent<ContentGridItem>().SetContent(
                profile,
                item,
                AssetCategory.Char,
                viewport
            );
            spawned.GetComponent<ContentGridItem>().gridButton.onClick.AddListener(OnCharacterItemClicked);
        }

        UpdateSectionHeaderStatus(AssetCategory.Char);
    }

    private void PopulateAnthologyAchievements(LobbyData profile)
    {
        Vector2 viewport = CalculateViewportUpDownMargins(anthologyAchievementsScrollView);

        foreach (Sprite item in AssetQueries.GetAchievements(
                 AssetsManager.Instance.profileDataAsset.LoadAvailableAchievementNames(),
                 true
                ))
        {
            GameObject spawned = Instantiate(anthologyAchievementGridItem, contentAnthologyAchievementsTransform);
            ContentAnthologyAchievementGridItem myContent = spawned.GetComponent<ContentAnthologyAchievementGridItem>();
            myContent.SetContent(
                profile,
                item,
                viewport
            );
            myContent.gridButton.onClick.AddListener(
                () => OnAnthologyAchievementClick(item.name)
            );
        }

        RefreshAnthologyAchievementsHeader();
    }

    private void RejectFriendRequest()
    {
        if (selectedProfile != null && selectedProfile.Footer.Length > 0)
        {
            CommonUserInterface.Instance.ShowConnectingAnimation(96);
            SimpleJSON.JSONObject lastStateSocial = null;
            if (Account.Current.CurrentSession != null && Account.Current.CurrentSession.IsDirty)
            {
                lastStateSocial = Account.Current.CurrentSession.ToJsonObject();
                AppUtilities.IgnoreMessageA("SocialStatsUserPublicProfile.modified = false, OnFriendsPopupManagerRejectClick()");
                Account.Current.CurrentSession.IsDirty = false;
            }
            SimpleJSON.JSONObject jsonObject = GetDefaultOperationsJsonObject(0, true);
            jsonObject.Add("frrjctpid", selectedProfile.Footer);

            FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.socFriend.ToString(), DiagnosticEvent.frReject.ToString(), "", false, false);

            Account.Current.IsSwitchingUser = true;
            BackendOperationsManager.Instance.RequestGetUserPublicProfile(false, lastStateSocial, jsonObject, onBackendRequestFriendRejectSuccess, onBackendRequestFriendRejectException, false);
        }
    }

    private void ShowNewUserAddRequestPopup()
    {
        CommonUserInterface.Instance.ShowGenericPopupWithTwoButtonsAndCloseOverride(
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected(""),
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("newuseraddrequest3"),
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("newuseraddrequest1"),
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("newuseraddrequest2"),
            ShowProfileUidInput, ShowAddFriendPopup, OnEmptyAction2,
            ViewId.popupQuitConfirm, 0f, 28
        );
    }

    private void PopulateTopMatches(LobbyData publicProfile, GameObject topMatchRandomHolder, GameObject topMatchHolder, 
		   bool isOngoing = false, bool unHide = false)
    {
        if (unHide)
        {
            if (!publicProfile.IsLoaded)
            {
                // Enable back the hidden entries (to avoid waiting too long or any request)
                for (int i = 0; i < topMatchHolder.transform.childCount; i++)
                {
                    Transform child = topMatchHolder.transform.GetChild(i);
                    if (!child.gameObject.activeSelf)
                    {
                        child.gameObject.SetActive(true);
                        child.GetComponent<ContentTopMatchItem>().ResetOnUnhide();
                    }
                }
            }
        } 
        else
        {
            if (isOngoing)
                pendingGiftIds.Clear();
            else
                pendingCardIds.Clear();

            while (topMatchHolder.transform.childCount > 0)
            {
                DestroyImmediate(topMatchHolder.transform.GetChild(0).gameObject);
            }
        }

        topMatchRandomHolder.SetActive(false);
        topMatchHolder.SetActive(false);

        List<TextPair> myProfileTopMatchList = new List<TextPair>();

        if (isOngoing)
        {
            myProfileTopMatchList = publicProfile.GetOngoingTopMatches();
        }
        else
        {
            myProfileTopMatchList = publicProfile.GetTopMatches();
        }

        if (myProfileTopMatchList.Count == 0)
        {
            if (!publicProfile.IsLoaded)
            {
                topMatchOngoingHiddenRandom.SetActive(false);
                topMatchHiddenRandom.SetActive(false);

                if (isOngoing)
                {
                    topMatchOngoingHidden.SetActive(false);
                } else
                {
                    topMatchHidden.SetActive(false);
                }
                
            }
            else
            {
                topMatchOngoingHidden.SetActive(false);
                topMatchHidden.SetActive(false);

                if (isOngoing)
                {
                    topMatchOngoingHiddenRandom.SetActive(false);
                }
                else
                {
                    topMatchHiddenRandom.SetActive(false);
                }
                
            }

            LayoutRebuilder.ForceRebuildLayoutImmediate(topMatchHolder.GetComponent<RectTransform>());
            LayoutRebuilder.ForceRebuildLayoutImmediate(contentMainTransform.GetComponent<RectTransform>());
            return;
        }

        Vector2 viewport = CalculateViewportUpDownMargins(mainScrollView);

        topMatchRandomHolder.SetActive(true);
        topMatchHolder.SetActive(true);

        if (!publicProfile.HasMoreTopMatches(isOngoing) && publicProfile.IsLoaded)
        {
            topMatchRandomHolder.SetActive(false);
            topMatchHolder.SetActive(false);
        }

        int numIndexPosition = 0;

        for (int i = 0; i < myProfileTopMatchList.Count; i++)
        {
            TextPair myProfileTopMatchEntry = myProfileTopMatchList[i];
            if (!publicProfile.ContainsEntryId(myProfileTopMatchEntry, isOngoing))
            {
				if (unHide)
				{					
					// Prevent spawning a copy of existing one
					if (isOngoing)
					{
						if (pendingGiftIds.Contains( myProfileTopMatchEntry.BuildCombinedText23() ))
						{
							numIndexPosition++;
							continue;
						}
					} else {
						if (pendingCardIds.Contains( myProfileTopMatchEntry.BuildCombinedText23() ))
						{
							numIndexPosition++;
							continue;
						}
					}
				}

                GameObject newEntry = Instantiate(topMatchItem, topMatchHolder.transform);
                newEntry.GetComponent<ContentTopMatchItem>().SetContent(
                    myProfileTopMatchEntry,
                    viewport,
                    publicProfile,
                    () =>
                    {
                        HideOtherTopMatchItems(newEntry.transform);
                    },
                    () =>
                    {
                        OnProfileHintRequested(myProfileTopMatchEntry.SecondPart);
                    }
                );

                if (isOngoing)
                {
                    pendingGiftIds.Add(myProfileTopMatchEntry.BuildCombinedText23());
                }
                else
                {
                    pendingCardIds.Add(myProfileTopMatchEntry.BuildCombinedText23());
                }


                if (!publicProfile.IsLoaded)
                {
                    ContentTopMatchItem hideBtn = newEntry.GetComponent<ContentTopMatchItem>();

                    hideBtn.hide.onClick.AddListener(
                        () => {
                            publicProfile.AddEntryId(myProfileTopMatchEntry, isOngoing);
                        }
                    );
                    hideBtn.hide.onClick.AddListener(
                        () => {
                            HideMatchItemAndRebuildLayout(newEntry, publicProfile, isOngoing);
                        }
                    );
					if (unHide) {
						// We are unhideMe at this point
						newEntry.transform.SetSiblingIndex(numIndexPosition);
						numIndexPosition++;
					}
                }
            }
        }

        if (!publicProfile.IsLoaded && unHide)
        {
            ResetTopMatchIndexOrder(topMatchHolder.transform);
        }

        UpdateTopMatchHidden(publicProfile, isOngoing);

        LayoutRebuilder.ForceRebuildLayoutImmediate(topMatchHolder.GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(contentMainTransform.GetComponent<RectTransform>());
    }

    public void OnCardClickFromMyProfile(int cardIndex)
    {
        selectedCardIndex = cardIndex;
        if (!Account.Current.IsCompletedFlagSet(31))
        {
            Account.Current.SetFlagBit(31);
            CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("energyhinttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("newtutorialcollectablecards"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("continue"), () => ShowCardOptions(), ViewId.popupTools, 0f, 28);
            return;
        }

        ShowCardOptions();

    }

    public void OnCardViewClickFromMyProfile()
    {
        if (Account.Current.IsSyncIdle())
        {
            CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialprivatenogiftcardsend"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0f, 28);
            return;
        }

        if (Account.Current.CurrentSession.IsAvatarComplete)
        {
            CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialprofilesuspcantuse"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0f, 28);
            return;
        }

        if (EntryNavigator.Instance.ReadFilter() != CardsFilter.cardsFilterNone)
        {
            EntryNavigator.Instance.ReloadEntries(CardsFilter.cardsFilterNone, -1);
        }

        cardViewMode = GiftCardAction.sendGiftCardByUserId;
        EntryNavigator.Instance.SelectEntryById(currentCardIndex);
        ShowCardOptionsOrDownload();
    }

    //Tutorialize Badge selection
    public void OnBadgeClick(string badgeName)
    {
        badgeId = badgeName;

        if (!Account.Current.IsCompletedFlagSet(27))
        {
            Account.Current.SetFlagBit(27);
            CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("energyhinttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("newtutorialbadges"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("continue"), () => OnBadgeClick2(), ViewId.popupTools, 0f, 28);
            return;
        }

        OnBadgeClick2();
    }

    private void RenameCutsceneFromInput()
    {
        string text = AppUtilities.FilterAllowedGlyphs(EventDispatcher.Instance.GetStringPayload());


        if(!string.IsNullOrEmpty(text))
        { 
            ContentCusceneSmallItem _myContent = activePage.GetComponent<ContentCusceneSmallItem>();
            profileData.RenameCutscene2(_myContent.Cutscene.RecordId, text);
            _myContent.RenameCutscene();
        }
    } 
    
    public void OnSendGiftByUID()
    {
        if (Account.Current.IsSyncIdle())
        {
            CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialprivatenogiftcardsend"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0f, 28);
            return;
        }

        if (Account.Current.CurrentSession.IsAvatarComplete)
        {
            CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialprofilesuspcantuse"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0f, 28);
            return;
        }

        if (EntryNavigator.Instance.VisibleEntryCount() == 0)
        {
            CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected(""), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0f, 28);
            return;
        }

        if (!Account.Current.IsCompletedFlagSet(28))
        {
            Account.Current.SetFlagBit(28);
            CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("energyhinttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("newtutorialgifts"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("continue"), () => PrepareSendGiftCard(), ViewId.popupTools, 0f, 28);
            return;
        }

        PrepareSendGiftCard();
    }
}
