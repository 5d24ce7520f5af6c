/*
 * Part of a profile screen component that wires its UI to account state, localized text and
 * backend requests through named events. OnEnable sets every scroll view's sensitivity and
 * subscribes handlers to UI and backend success/exception event names, so the backend flows here
 * end in handlers reached through the dispatcher rather than through direct calls. Several actions
 * are gated by account flag bits, which are set before a tutorial popup is shown so that each
 * tutorial appears once. Friend and gift handlers share the selectedProfile and
 * friendOptionsAnchor fields, which must stay set until the handler that uses them has run. Text
 * such as headers and counts is built by replacing XXX and YYY placeholders in localized
 * templates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using Random = UnityEngine.Random;

public partial class ProfileItem2 : MonoBehaviour
{
    /// <summary>
    /// Shows the wished-cards tutorial only while flag bit 37 is unset. The bit is set before the
    /// popup opens, so later calls do nothing however the popup is closed.
    /// </summary>
    private void ShowWishedCardsTutorial()
    {
        if (!Account.Current.IsCompletedFlagSet(37))
        {
            Account.Current.SetFlagBit(37);
            CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("energyhinttitle"),
                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("newtutorialwishedcards"),
                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("continue"),
                ViewId.popupTools, 0.75f, 28);
        }
    }

    /// <summary>
    /// Builds the collected-cards note by filling the template's XXX with the active id count and
    /// YYY with the table's row count, then appends a rounded percentage. For example, 25 of 200
    /// gives 12.5, which Math.Round's default to-even rounding turns into 12, so the text ends in "
    /// (12%)". Returns "n/a" when no profile data is loaded.
    /// </summary>
    public string GetCollectedCardsNoteText()
    {
        if (profileData != null)
        {
            string originalText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("");
            var wishedBySpecificUser = profileData.CollectActiveIds();
            string startDeleted = originalText.Replace("XXX", wishedBySpecificUser.Count + "");
            
            int TotalDataBaseCount = ConfigTable.Shared.GetRowCountChecked();
            string endDeleted = startDeleted.Replace("YYY", TotalDataBaseCount + "");
            
            // Both operands are cast to double so the ratio isn't truncated by integer division
            // before it is scaled to a percentage.
            int percentage = (int)Math.Round((((double) wishedBySpecificUser.Count / (double) TotalDataBaseCount ) * 100f));
            
            return endDeleted +" (" + percentage + "%)";
        }
        return "n/a";
    }
    
    private void OnNicknameInputCancel()
    {
    }

    /// <summary>
    /// Pages are matched by GameObject name, not by reference. Confirming on the wished-cards page
    /// clears the account's wished cards, while any other page is reset through OnContentPageReset.
    /// Choosing "no" runs OnEmptyAction in both cases.
    /// </summary>
    public void ConfirmClearFavorites(GameObject page)
    {
        if (page.name == contentWishedCardsPage.name)
        {
            CommonUserInterface.Instance.ShowGenericPopupWithTwoButtons(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("areyousure"),
                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("clearwishedchardsbody"),
                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("yes"),
                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("no"),
                delegate { Account.Current.ClearWishedCards(); },
                OnEmptyAction,
                ViewId.popupQuitConfirm, 0);
            // The early return keeps the generic favorites popup from also opening on top of the
            // wished-cards one.
            return;
        }
        CommonUserInterface.Instance.ShowGenericPopupWithTwoButtons(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("areyousure"),
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("clearfavbody"),
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("yes"),
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("no"),
            delegate { OnContentPageReset(page); },
            OnEmptyAction,
            ViewId.popupQuitConfirm, 0);
    }

    /// <summary>
    /// Returns the gift flow to a fresh send-by-profile-id state aimed at the account's pending
    /// session, clearing the custom message both in the popup and in the local fields. It then
    /// reopens card options, or starts a download, through ShowCardOptionsOrDownload.
    /// </summary>
    private void ResetGiftState()
    {
        LobbyUserInterface.Instance.GetPopupCardOptions().ResetCustomMessageToFriend();
        cardOptionsState = "";
        customMessage = "";
        selectedProfile = Account.Current.PendingSession;
        cardViewMode = GiftCardAction.sendGiftCardByProfileId;
        // Entries are reloaded only when a filter is active, so an unfiltered list isn't rebuilt
        // for nothing.
        if (EntryNavigator.Instance.ReadFilter() != CardsFilter.cardsFilterNone)
        {
            EntryNavigator.Instance.ReloadEntries(CardsFilter.cardsFilterNone, -1);
        }
        ShowCardOptionsOrDownload();
    }

    /// <summary>
    /// With card options open, this clears the open flag first and then requests the upgrade. A
    /// second call before options reopen therefore takes the refresh branch instead of sending
    /// another request. The success and exception event names passed to the backend are the ones
    /// OnEnable subscribes to OnCardUpgradeFinished and ShowBackendError.
    /// </summary>
    public void ExecuteCardUpgradeBackendRequest()
    {
        if (isCardOptionsOpen)
        {
            isCardOptionsOpen = false;
            // The selected card index is the key the config table maps to the card id checked for
            // ownership below, and it is also what the backend request receives.
            int loveRequiredForUpgrade = selectedCardIndex;
            int cardId = ConfigTable.Shared.GetRarValue(loveRequiredForUpgrade);
            // If the card isn't owned, no request is sent and no spinner appears, but
            // isCardOptionsOpen stays cleared.
            if (Account.Current.OwnsCard(cardId))
            {
                CommonUserInterface.Instance.ShowConnectingAnimation(32);
                BackendOperationsManager.Instance.RequestUpgradeToGiftCard(
                    onBackendUpgradeToGiftCardSuccess,
                    onBackendUpgradeToGiftCardException,
                    loveRequiredForUpgrade);
            }
        }
        else
        {
            RefreshBadgesAndProfile();
            ReloadCutsceneList();
        }
    }

    /// <summary>
    /// Maps the selected card index to a card id and then to a product key, and looks that key up
    /// in both the purchase manager and the item catalog. A price string is returned only when both
    /// lookups succeed. The text comes from the catalog record's Hint with a fixed " US$" suffix,
    /// not from the store product.
    /// </summary>
    public string GetCardUpgradeLocalizedCostData()
    {
        int loveRequiredForUpgrade = selectedCardIndex;
        Product productData = PurchaseManagerBridge.Instance.GetPurchaseManager().
            GetProductData(GameBalanceConfig.Instance.GetCuskuString(ConfigTable.Shared.GetRarValue(loveRequiredForUpgrade)));
        ProductRecord priceInfo = ItemCatalog.Instance.FindFirstByName(GameBalanceConfig.Instance.GetCuskuString(ConfigTable.Shared.GetRarValue(loveRequiredForUpgrade)));
        if (productData != null && priceInfo != null)
        {
            return priceInfo.Hint + " US$";
        }
        // On a failed lookup this logs and returns an empty string, so callers must accept an
        // empty price label.
        AppUtilities.DiscardNoticeJ("ProfileItem2.GetCardUpgradeLocalizedCostData() - productData is null.");
        return "";
    }

    /// <summary>
    /// Sets flag bit 36 the first time through. Both branches then open the create-gift-card popup,
    /// so the flag only records that the step was seen.
    /// </summary>
    private void ShowUpgradeTutorialThenRefresh()
    {
        if (!Account.Current.IsCompletedFlagSet(36))
        {
            Account.Current.SetFlagBit(36);
            ShowCreateGiftCardPopup();
            return;            
        }
        ShowCreateGiftCardPopup();
    }

    /// <summary>
    /// Returns true when the viewed profile's Footer equals the current session's, or when the
    /// profile reports that footer through HasAnyBlockedUser. It returns false while the profile
    /// isn't loaded or there is no current session.
    /// </summary>
    public bool AlreadyLiked()
    {
        if (profileData.IsLoaded && Account.Current.CurrentSession != null)
        {
            if (profileData.Footer.Equals(Account.Current.CurrentSession.Footer))
            {
                return true;
            }
            return profileData.HasAnyBlockedUser(Account.Current.CurrentSession.Footer);
        }
        return false;
    }

    /// <summary>
    /// Runs each time the component becomes active. It raises scroll sensitivity on all eight
    /// scroll rects and subscribes every handler this view needs, so handlers only react while the
    /// view has been enabled.
    /// </summary>
    void OnEnable()
    {
        profileWindowActive = true;
        mainScrollView.GetComponent<ScrollRect>().scrollSensitivity = 100;
        avatarScrollView.GetComponent<ScrollRect>().scrollSensitivity = 100;
        charactersScrollView.GetComponent<ScrollRect>().scrollSensitivity = 100;
        storiesScrollView.GetComponent<ScrollRect>().scrollSensitivity = 100;
        cutscenesScrollView.GetComponent<ScrollRect>().scrollSensitivity = 100;
        hallOfFameScrollView.GetComponent<ScrollRect>().scrollSensitivity = 100;
        wishedCardScrollView.GetComponent<ScrollRect>().scrollSensitivity = 100;
        contentFriendsPage.friendsScrollView.GetComponent<ScrollRect>().scrollSensitivity = 100;

        // Some events are named by string literals and others by fields. Backend calls are
        // registered in success/exception pairs, so each request this view sends has a handler for
        // both outcomes.
        EventDispatcher.Instance.RegisterListener("OnCutsceneViewLeft", RestoreAfterCutscene);
        EventDispatcher.Instance.RegisterListener(onCutsceneAssetBundleFolderReady, StartProfileRefresh);
        EventDispatcher.Instance.RegisterListener(onCutsceneAssetsDownloadSuccess, CloseProfileView);
        EventDispatcher.Instance.RegisterListener(onCutsceneAssetsDownloadFailed, RetryAssetDownload);
        EventDispatcher.Instance.RegisterListener("OnPopupProfileNicknameInputEndEdit", ApplyNickNameFromClipboard);
        EventDispatcher.Instance.RegisterListener("OnPopupProfileNicknameInputCancel", OnNicknameInputCancel);      
        EventDispatcher.Instance.RegisterListener("OnPopupProfileLoveInputEndEdit", ApplyLoveTextFromClipboard);
        EventDispatcher.Instance.RegisterListener("OnPopupProfileLoveInputCancel", OnIgnoredCallback);
        EventDispatcher.Instance.RegisterListener("OnPopupProfileCredoInputEndEdit", ApplyCredoFromClipboard);
        EventDispatcher.Instance.RegisterListener("OnPopupProfileCredoInputCancel", ReservedHookA);       

        EventDispatcher.Instance.RegisterListener(onBackendGetPublicProfileProfileItemSuccess, OnBackendGetPublicProfileProfileItemSuccess);
        EventDispatcher.Instance.RegisterListener(onBackendGetPublicProfileProfileItemException, OnBackendGetPublicProfileProfileItemException);
        EventDispatcher.Instance.RegisterListener(onBackendGetPublicProfileHallOfFameSuccess, OpenHallOfFame);
        EventDispatcher.Instance.RegisterListener(onBackendGetPublicProfileHallOfFameException, ShowBackendErrorPopup);

        EventDispatcher.Instance.RegisterListener("OnPopupProfileSaveCutsceneInputCancel", ReservedHookB);
        EventDispatcher.Instance.RegisterListener("OnPopupProfileSaveCutsceneInputEndEdit", RenameCutsceneFromInput);
        EventDispatcher.Instance.RegisterListener("OnPopupProfileUIDInputEndEdit", AddFriendByUID);
        EventDispatcher.Instance.RegisterListener("OnPopupProfileUIDInputCancel", ReopenCardOptionsIfUidInputClosed);
        EventDispatcher.Instance.RegisterListener(onBackendAddFriendByUIDSuccess, ShowFriendRequestResult);
        EventDispatcher.Instance.RegisterListener(onBackendAddFriendByUIDException, ShowBackendErrorPopup2);
        EventDispatcher.Instance.RegisterListener(onBackendRequestCustomProfileSuccess, OnProfileReloaded);
        EventDispatcher.Instance.RegisterListener(onBackendRequestCustomProfileException, ShowBackendErrorPopup3);
        EventDispatcher.Instance.RegisterListener("OnFriendsPopupManagerAcceptClick", TryAcceptFriendRequest);
        EventDispatcher.Instance.RegisterListener("OnFriendsPopupManagerRejectClick", RejectFriendRequest);
        EventDispatcher.Instance.RegisterListener("OnFriendsPopupSendPremClick", PrepareSendGiftByProfileId);
        EventDispatcher.Instance.RegisterListener("OnFriendsPopupSendSimpleClick", ConfirmShareProfile);
        EventDispatcher.Instance.RegisterListener("OnFriendsPopupAddToFavClick", AcceptFriendRequestUI);
        EventDispatcher.Instance.RegisterListener("OnFriendsPopupRemovFromFavClick", RemoveFriendFromList);
        EventDispatcher.Instance.RegisterListener("OnFriendsPopupFriendMatchClick", ShowFriendMatchResults);
        EventDispatcher.Instance.RegisterListener("OnFriendsPopupDeleteClick", RequestFriendDelete);
        EventDispatcher.Instance.RegisterListener(onBackendRequestFriendRejectSuccess, HandleRejectFriendSuccess);
        EventDispatcher.Instance.RegisterListener(onBackendRequestFriendRejectException, HandleFriendRejectError);
        EventDispatcher.Instance.RegisterListener(onBackendRequestFriendAcceptSuccess, OnAcceptFriendSuccess);
        EventDispatcher.Instance.RegisterListener(onBackendRequestFriendAcceptException, ShowBackendError2);
        EventDispatcher.Instance.RegisterListener(onBackendRequestFriendDeleteSuccess, HandleFriendDeleteSuccess);
        EventDispatcher.Instance.RegisterListener(onBackendRequestFriendDeleteException, ShowBackendErrorAndMark);
        EventDispatcher.Instance.RegisterListener(onBackendRequestShareHardSuccess, HandleSendRequestSuccess);
        EventDispatcher.Instance.RegisterListener(onBackendRequestShareHardException, OnBackendRequestShareHardException);
        EventDispatcher.Instance.RegisterListener(onFriendsCurrencyPopupCollect, CollectFriendGift);
        EventDispatcher.Instance.RegisterListener(onBackendRequestCollectGiftSuccess, OnGiftCollectedResult);
        EventDispatcher.Instance.RegisterListener(onBackendRequestCollectGiftException, OnBackendRequestCollectGiftException);
        EventDispatcher.Instance.RegisterListener(onAllCollectableCardsDownloadSuccess, OnCardOptionsClosed);
        EventDispatcher.Instance.RegisterListener(onAllCollectableCardsDownloadFailed, OnCardDownloadFailed);
        EventDispatcher.Instance.RegisterListener(onProfileMessageClosed, OnProfileMessageClosed);
        EventDispatcher.Instance.RegisterListener("OnFriendsPopupSendMessageClick", ShowProfileMessageInput);
        EventDispatcher.Instance.RegisterListener("OnPopupProfileMessageInputEndEdit", ApplyMessageFromInput);
        EventDispatcher.Instance.RegisterListener("OnPopupProfileMessageInputCancel", ClearMessageOnInputFlag);
        EventDispatcher.Instance.RegisterListener(onBackendRequestSendMessageException, OnBackendRequestSendMessageException);
        EventDispatcher.Instance.RegisterListener(onBackendRequestSendMessageSuccess, OnBackendRequestSendMessageSuccess);
        EventDispatcher.Instance.RegisterListener(onContinueToSendSimpleMessage, OnContinueToSendSimpleMessage);
        EventDispatcher.Instance.RegisterListener(onFriendsMessageConsume, RequestFriendPublicProfile);
        EventDispatcher.Instance.RegisterListener(onBackendRequestConsumeMessageSuccess, ResetPendingFriend);
        EventDispatcher.Instance.RegisterListener(onBackendRequestConsumeMessageException, HandleBackendError);
        EventDispatcher.Instance.RegisterListener("OnPopupCardOptionsBackClick", OnPopupCardOptionsBackClick);
        EventDispatcher.Instance.RegisterListener("OnPopupCardOptionsNextClick", OnPopupCardOptionsNextClick);
        EventDispatcher.Instance.RegisterListener("OnPopupCardOptionsReopen", OnPopupCardOptionsReopen);

        EventDispatcher.Instance.RegisterListener("OnPurchasingViewLeave", OnPurchasingViewLeave);

        EventDispatcher.Instance.RegisterListener("OnApplicationFocusBasicSyncSuccess", OnApplicationFocusBasicSyncSuccess);
        
        EventDispatcher.Instance.RegisterListener("OnFullscreenCardOptionClick", ViewCardCutscene);

        EventDispatcher.Instance.RegisterListener("OnPopupCardOptionsSendGiftClick", OnSendGiftClick);

        EventDispatcher.Instance.RegisterListener(onBackendRequestSendGiftCardSuccess, OnBackendRequestSendGiftCardSuccess);
        EventDispatcher.Instance.RegisterListener(onBackendRequestSendGiftCardException, OnBackendRequestSendGiftCardException);
        EventDispatcher.Instance.RegisterListener(onFriendsGiftPopulCollectPart1, BeginCardGiftAnimation);
        EventDispatcher.Instance.RegisterListener(onFriendsGiftPopulCollectPart2, OnStoriesRefresh);

        EventDispatcher.Instance.RegisterListener("OnPopupCardOptionsEditClick", OpenMessageInputPopup);
        EventDispatcher.Instance.RegisterListener("onPopupCardOptionsCloseClick", ClearPendingMessage);

        EventDispatcher.Instance.RegisterListener("OnApplicationFocusBasicSyncStart", OnApplicationFocusBasicSyncStart);

        EventDispatcher.Instance.RegisterListener("OnPopupCardOptionsUnlockWithSpSuccessContinue", RefreshCurrenciesAndFriends);

        EventDispatcher.Instance.RegisterListener(onBackendRequestBreakCardSuccess, ShowBreakCardsResultPopup);
        EventDispatcher.Instance.RegisterListener(onBackendRequestBreakCardException, HandleBackendErrorResponse);

        // These two events close the upgrade request sent by ExecuteCardUpgradeBackendRequest.
        EventDispatcher.Instance.RegisterListener(onBackendUpgradeToGiftCardSuccess, OnCardUpgradeFinished);
        EventDispatcher.Instance.RegisterListener(onBackendUpgradeToGiftCardException, ShowBackendError);
    }
    
    /// <summary>
    /// Calls UpdateHideState on every item under both the ongoing and the finished top-match
    /// parents except the given one, so exceptItem keeps its state. Each child is expected to carry
    /// a ContentTopMatchItem component.
    /// </summary>
    private void HideOtherTopMatchItems(Transform exceptItem)
    {
        foreach (Transform ongoingEntry in topMatchOngoingItemsParent.transform)
        {
            if (ongoingEntry != exceptItem)
            {
                ongoingEntry.GetComponent<ContentTopMatchItem>().UpdateHideState();
            }
        }
        foreach (Transform topMatchEntry in topMatchItemsParent.transform)
        {
            if (topMatchEntry != exceptItem)
            {
                topMatchEntry.GetComponent<ContentTopMatchItem>().UpdateHideState();
            }
        }
    }

    /// <summary>
    /// After a failed friend reject, this hides the spinner and shows the generic backend error. It
    /// then drops the selected profile and anchor so no later handler acts on the stale selection,
    /// and marks the view as modified.
    /// </summary>
    private void HandleFriendRejectError()
    {
        CommonUserInterface.Instance.HideConnectingAnimation();
        CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"),
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("app42error"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), 
            ViewId.popupBackendError);
        selectedProfile = null;
        friendOptionsAnchor = null;
        MarkAsModified();
    }

    /// <summary>
    /// Runs three gates in order, and each one stops the flow with its own popup. When the account
    /// reports IsSyncIdle a no-friends-add notice is shown. When the session's IsAvatarComplete is
    /// true a suspended-profile notice is shown. The first time through, flag bit 29 is set and the
    /// friends tutorial opens with ShowFriendLimitPopup as its continue action. Otherwise
    /// ShowFriendLimitPopup runs directly.
    /// </summary>
    public void OnAddFriendByUID()
    {
        if (Account.Current.IsSyncIdle())
        {
            CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), 
                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialprivatenofriendsadd"), 
                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint);
            return;
        }
        if (Account.Current.CurrentSession.IsAvatarComplete)
        {
            CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), 
                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialprofilesuspcantuse"), 
                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint);
            return;
        }
        if (!Account.Current.IsCompletedFlagSet(29))
        {
            Account.Current.SetFlagBit(29);
            CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("energyhinttitle"), 
                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("newtutorialfriends"), 
                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("continue"), ShowFriendLimitPopup, ViewId.popupTools);
            return;
        }
        ShowFriendLimitPopup();
    }

    /// <summary>
    /// Takes the digits from the key as the anthology index, looks up that anthology's title in the
    /// selected language and puts it, in italics, in place of XXX in the click message. A parse or
    /// lookup failure is logged and no popup is shown.
    /// </summary>
    private void ShowAnthologyClickPopup(string anthologyKey)
    {
        try
        {
            int anthologyIndex = int.Parse(AppUtilities.ExtractDigits(anthologyKey));
            string stringToReturn = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("randomprofclickanth").Replace("XXX", "<i>" + AssetQueries.GetString("anthology" + anthologyIndex, "anthologiestitle", LanguageManager.SharedInstance.GetSelectedLanguage()) + "</i>");
            CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("energyhinttitle"),
                stringToReturn, LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint);
        } catch (Exception ex) {
            AppUtilities.LogExceptionWithPrefix(ex);
        }
    }

    /// <summary>
    /// Renumbers only active children, by their order in the hierarchy. With children active,
    /// inactive, active, the two active items receive indices 0 and 1, so hidden items leave no
    /// gaps.
    /// </summary>
    private void ResetTopMatchIndexOrder(Transform parent)
    {
        int visibleIndex = 0;
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (child.gameObject.activeSelf)
            {
                child.GetComponent<ContentTopMatchItem>().ResetIndexOrder(visibleIndex);
                visibleIndex++;
            }
        }
    }

    /// <summary>
    /// Removes every "achiev" occurrence, takes the text before the first "id" and strips lowercase
    /// "a" before parsing. For example, "achieva12id3" becomes "a12id3", then "a12", then 12.
    /// </summary>
    public int GetAnthologyIndexFromAchievementId(string achievementId)
    {
        if (achievementId.StartsWith("achiev"))
        {
            achievementId = achievementId.Replace("achiev", "");
        }
        int anthologyIndex = 0;
        try
        {
            // If "id" is missing, IndexOf returns -1 and Substring throws. Non-digit leftovers
            // make int.Parse throw. Both land in the catch and yield 0.
            anthologyIndex = int.Parse(achievementId.Substring(0, achievementId.IndexOf("id")).Replace("a", ""));
        }
        catch (Exception ex)
        {
            anthologyIndex = 0;
            AppUtilities.LogExceptionWithPrefix(ex);
        }
        return anthologyIndex;
    }

    /// <summary>
    /// Waits through two frames, each to its end, before clamping the scroll rects and restoring a
    /// back button, so the work happens after the UI has had frames to lay itself out.
    /// </summary>
    private IEnumerator BuildProfileRoutine()
    {
        yield return null;
        yield return new WaitForEndOfFrame();
        yield return null;
        yield return new WaitForEndOfFrame();
        mainScrollView.GetComponent<ScrollRect>().movementType = ScrollRect.MovementType.Clamped;
        storiesScrollView.GetComponent<ScrollRect>().movementType = ScrollRect.MovementType.Clamped;
        charactersScrollView.GetComponent<ScrollRect>().movementType = ScrollRect.MovementType.Clamped;
        cutscenesScrollView.GetComponent<ScrollRect>().movementType = ScrollRect.MovementType.Clamped;
        hallOfFameScrollView.GetComponent<ScrollRect>().movementType = ScrollRect.MovementType.Clamped;
        avatarScrollView.GetComponent<ScrollRect>().movementType = ScrollRect.MovementType.Clamped;
        wishedCardScrollView.GetComponent<ScrollRect>().movementType = ScrollRect.MovementType.Clamped;
        contentFriendsPage.friendsScrollView.GetComponent<ScrollRect>().movementType = ScrollRect.MovementType.Clamped;
        // The holder is copied before entries are removed because removing from a List while a
        // foreach enumerates it throws InvalidOperationException.
        List<string> backButtonKeys = new List<string>();
        foreach (string item in backButtonHolder)
        {
            backButtonKeys.Add(item);
        }
        foreach (string backButtonKey in backButtonKeys)
        {
            if (backButtonKey.Contains("Empty___"))
            {
                backButtonHolder.Remove(backButtonKey);
            }
        }
        // Pops the last remaining non-placeholder entry and re-activates the GameObject with that
        // name, if one exists. An empty holder does nothing here.
        if (backButtonHolder.Count > 0)
        {
            string backSlot = backButtonHolder[backButtonHolder.Count - 1]; backButtonHolder.RemoveAt(backButtonHolder.Count - 1);
            GameObject.Find(backSlot)?.SetActive(true);
        }
        // Resets the main scroll view to its top-left position after the back-button handling.
        mainScrollView.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
        mainScrollView.GetComponent<ScrollRect>().horizontalNormalizedPosition = 0;
        yield break;
    }

    /// <summary>
    /// Uses selectedProfile to unfriend and friendOptionsAnchor to update the friends page before
    /// clearing both. Clearing them first would pass null to these calls. The profile is flagged
    /// dirty, and the empty-friends check runs last, after the list has changed.
    /// </summary>
    private void HandleFriendDeleteSuccess()
    {
        CommonUserInterface.Instance.HideConnectingAnimation();
        profileData.DropChanceTable.UnfriendUser(selectedProfile);
        profileData.IsDirty = true;
        contentFriendsPage.RefreshContentFriendsOnDeleteFriend(friendOptionsAnchor);
        selectedProfile = null;
        friendOptionsAnchor = null;
        OnNeedToCheckForEmptyFriendsPage();
    }

    /// <summary>
    /// Fills the header's XXX with the number of valid card ids and YYY with the number of
    /// achievements returned for the available achievement names. It sets the text through both
    /// SetText and the text property, then starts the blink coroutine on the header transform.
    /// </summary>
    private void RefreshAnthologyAchievementsHeader()
    {
        string headerText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("mypachievtitle");
        int count = profileData.GetValidCardIds().Count;
        headerText = headerText.Replace("XXX", count.ToString() ?? "");
        int achievementCount = AssetQueries.GetAchievements(AssetsManager.Instance.profileDataAsset.LoadAvailableAchievementNames(), true).Count;
        headerText = headerText.Replace("YYY", achievementCount.ToString() ?? "");
        contentAnthologyAchievementsHeaderStatus.SetText(headerText, true);
        contentAnthologyAchievementsHeaderStatus.text = headerText;
        StartCoroutine(BlinkHeaderStatus(contentAnthologyAchievementsHeaderStatus.transform));
    }

    /// <summary>
    /// Turns every lobby canvas back on. An empty list leaves nothing to do.
    /// </summary>
    private void EnableLobbyCanvases()
    {
        for (int i = 0; i < lobbyCanvases.Count; i++)
        {
            lobbyCanvases[i].enabled = true;
        }
    }
}
