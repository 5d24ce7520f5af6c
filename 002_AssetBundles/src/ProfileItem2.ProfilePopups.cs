/*
 * Drives one profile screen. It switches footers and edit buttons by profile kind, and rebuilds
 * the avatar, character, favorite-story and achievement sections from a LobbyData. It writes the
 * event dispatcher's string payload into the credo, love text or nickname, cut to a length limit.
 * It also shows localized popups for gifts, friend matches, reports, gift cards and backend
 * errors, and starts backend requests and coroutines. Most of these methods share the profileData
 * and selectedProfile fields, and several popup flows clear selectedProfile and
 * friendOptionsAnchor once they have used them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using SimpleJSON;
using TMPro;

public partial class ProfileItem2 : MonoBehaviour
{
    /// <summary>
    /// Hides all four footers first, then turns on only the one for the given kind. A PageType
    /// value outside these four cases therefore leaves every footer hidden.
    /// </summary>
    private void ShowFooterForProfileKind(PageType profileMode)
    {
        myProfileFooter.SetActive(false);
        randomFooter.SetActive(false);
        hallOfFameFooter.SetActive(false);
        friendFooter.SetActive(false);

        switch(profileMode)
        {
            case PageType.MyProfile:
                myProfileFooter.SetActive(true);
                break;
            case PageType.RandomProfile:
                randomFooter.SetActive(true);
                break;
            case PageType.HallOfFameProfile:
                hallOfFameFooter.SetActive(true);
                break;
            case PageType.FriendProfile:
                friendFooter.SetActive(true);
                break;
        }
    }

    private void ApplyCredoFromClipboard()
    {
        // The dispatcher payload is filtered before the null and length checks, so text made only
        // of filtered-out glyphs also ends up as an empty bio.
        string credoText = AppUtilities.FilterAllowedGlyphs(EventDispatcher.Instance.GetStringPayload());
        if (credoText != null && credoText.Length > 0) {
            // Text over 256 characters keeps its first 256 and gets "..." added. For example, 300
            // characters become 259, so the stored bio can run three characters past the limit.
            if (credoText.Length > 256)
            {
                credoText = credoText.Substring(0, 256);
                credoText += "...";
            }
            profileData.Bio = credoText;
        }
        else
        {
            // Null or empty input clears the bio instead of leaving the old one in place.
            profileData.Bio = "";
        }

        UpdateCredoText(true);
    }

    /// <summary>
    /// Rebuilds the achievement strip from pData. The list is walked from its last entry backwards,
    /// and once maxShownItems items have been placed, a summary line with a show-more button
    /// replaces the rest.
    /// </summary>
    private void RefreshAnthologyAchievements(LobbyData pData)
    {
        // Show anthology button in header
        if (AssetQueries.HasAnyAchievement(AssetsManager.Instance.profileDataAsset.LoadAvailableAchievementNames()))
        {
            // The header button depends only on whether any achievement name is available in the
            // asset, not on pData.
            viewAnthologyAchievementsButton.SetActive(true);
        }
        else
        {
            viewAnthologyAchievementsButton.SetActive(false);
        }

        if (pData.GetValidCardIds().Count > 0)
        {
            // Update the UI
            // First, destroy all children:
            Transform contentTransform = anthologyAchievements.transform;
            // DestroyImmediate removes child 0 at once, so childCount drops on every pass and the
            // loop ends. A deferred destroy would leave the count unchanged and the loop would
            // never exit.
            while (contentTransform.transform.childCount > 0)
            {
                DestroyImmediate(contentTransform.transform.GetChild(0).gameObject);
            }

            anthologyAchievementsTitle.SetActive(true);
            anthologyAchievements.SetActive(true);
            noAnthologyAchievements.SetActive(false);
            anthologyAchievementsHidden.SetActive(false);

            int counter = 0;
            List<string> achievementsList = pData.GetValidCardIds();
            // Because the walk goes backwards, the last id in the list becomes the first item in
            // the strip.
            for (int i = achievementsList.Count - 1; i >= 0; i--)
            {
                // This check runs before an item is placed. A list of exactly maxShownItems ids
                // fills every slot and ends the loop without ever showing the summary.
                if (counter == maxShownItems)
                {
                    anthologyAchievementsHidden.SetActive(true);
                    string hiddenText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("mypachievtitle");
                    // The owned count here is read from profileData rather than pData.
                    int numAnthologyAchievements = profileData.GetValidCardIds().Count;
                    hiddenText = hiddenText.Replace("XXX", numAnthologyAchievements.ToString());
                    List<Sprite> achievements = AssetQueries.GetAchievements(AssetsManager.Instance.profileDataAsset.LoadAvailableAchievementNames(), true);
                    int numAllPossibleAchievements = achievements.Count;
                    hiddenText = hiddenText.Replace("YYY", numAllPossibleAchievements.ToString());
                    // The percentage is owned over all possible achievements, rounded. For
                    // example, 12 of 40 gives 30, shown as " (30%)" after the filled-in text.
                    int percentage = (int)Math.Round(((double)numAnthologyAchievements / (double)numAllPossibleAchievements) * 100);
                    hiddenText = hiddenText + " (" + percentage + "%)";
                    anthologyAchievementsHiddenText.SetText(hiddenText);
                    anthologyAchievementsHiddenText.text = hiddenText;
                    anthologyAchievementsExpandButton.GetComponent<AnimationPress>().enabled = true;
                    anthologyAchievementsExpandButton.GetComponent<Button>().enabled = true;
                    // Removing the listener before adding it keeps repeated refreshes from
                    // stacking several show-more handlers on the same button.
                    anthologyAchievementsExpandButton.onClick.RemoveListener(OnAnthologyAchievementShowMore);
                    anthologyAchievementsExpandButton.onClick.AddListener(OnAnthologyAchievementShowMore);
                    break;
                }

                // Add transform from Prefab gridItem to Transform Content
                GameObject go = Instantiate(anthologyAchievementItem, contentTransform);
                // Each loop pass copies the id into its own local, so every item's click handler
                // opens its own achievement.
                string achievementId = achievementsList[i];
                go.GetComponent<ContentAnthologyAchievementsItem>().SetContent(achievementId);
                go.GetComponent<Button>().onClick.AddListener(
                    () => OnAnthologyAchievementClick(achievementId));

                counter += 1;
            }
            // Both the strip and the main content are rebuilt through the coroutine, so the outer
            // layout picks up the strip's new size.
            StartCoroutine(LayoutRebuildCoroutine(contentTransform.GetComponent<RectTransform>()));
            StartCoroutine(LayoutRebuildCoroutine(contentMainTransform.GetComponent<RectTransform>()));
        }
        else
        {
            // With no valid ids, a loaded profile hides the whole section. Otherwise the title and
            // the empty placeholder stay visible.
            if (pData.IsLoaded)
            {
                anthologyAchievementsTitle.SetActive(false);
                anthologyAchievements.SetActive(false);
                noAnthologyAchievements.SetActive(false);
            }
            else
            {
                anthologyAchievementsTitle.SetActive(true);
                anthologyAchievements.SetActive(false);
                noAnthologyAchievements.SetActive(true);
            }
            anthologyAchievementsHidden.SetActive(false);
        }
    }

    private void OnCharacterItemClicked()
    {
        UpdateSectionHeaderStatus(AssetCategory.Char);
    }

    /// <summary>
    /// The viewport margins are worked out once and handed to every grid item. Items are added to
    /// the existing content and not cleared first, and each one refreshes the avatar section header
    /// when clicked.
    /// </summary>
    private void PopulateAvatarGrid(LobbyData pData)
    {
        Vector2 upDownMargins = CalculateViewportUpDownMargins(avatarScrollView);

        foreach (Sprite item in AssetsManager.Instance.profileDataAsset.GetThemeListByReady())
        {
            // Add transform from Prefab gridItem to Transform Content
            GameObject go = Instantiate(gridItem, contentAvatarTransform);
            go.GetComponent<ContentGridItem>().SetContent(pData, item, AssetCategory.Avatar, upDownMargins);
            go.GetComponent<ContentGridItem>().gridButton.onClick.AddListener(
                UpdateAvatarSectionHeader);
        }

        UpdateSectionHeaderStatus(AssetCategory.Avatar);
    }

    /// <summary>
    /// Offers to add the gift's sender as a friend, but only when no friend request has been sent
    /// to them and none has come from them. In every other case the pending flag is simply cleared.
    /// </summary>
    private void ShowGiftCollectedPopup()
    {
        if(giftCollectProfile != null && giftCollectProfile.Footer.Length > 0)
        {
            if(!Account.Current.CurrentSession.DropChanceTable.HasSentFriendRequestTo(giftCollectProfile) &&
                !Account.Current.CurrentSession.DropChanceTable.HasRequest(giftCollectProfile))
            {
                string msg = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialgiftcollectinfodone2");
                string friendName = "";
                // An empty nickname is shown as a localized placeholder in angle brackets, so the
                // sentence still reads properly.
                if (giftCollectProfile.Nickname.Length == 0)
                {
                    friendName = "<" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("profilenametitleshort") + ">";
                }
                else
                {
                    friendName = giftCollectProfile.Nickname;
                }
                msg = msg.Replace("XXX", "<i>" + friendName + "</i>");

                // Yes runs ApplyPendingFriendAdd. Both No and the close override run
                // ResetPendingGift, so dismissing the popup counts as declining.
                CommonUserInterface.Instance.ShowGenericPopupWithTwoButtonsAndCloseOverride(
                    LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"),
                    msg,
                    LocalizedTextProvider.Default.GetDecodedTextByKeySelected("yes"),
                    LocalizedTextProvider.Default.GetDecodedTextByKeySelected("no"),
                    ApplyPendingFriendAdd,
                    ResetPendingGift,
                    ResetPendingGift,
                    ViewId.popupQuitConfirm, 0f, 28);
            }
            else
            {
                isGiftCollectPending = false;
            }
        }
        else
        {
            isGiftCollectPending = false;
        }
    }

    private void UpdateEditButtonsVisibility()
    {
        // The edit buttons are shown only while profileData is not loaded and hidden once it is.
        if(!profileData.IsLoaded)
        {
            editRCPlayButton.SetActive(true);
            editCredoButton.SetActive(true);
        }
        else
        {
            editRCPlayButton.SetActive(false);
            editCredoButton.SetActive(false);
        }
    }

    private void ShowBackendErrorPopup()
    {
        // The connecting animation is hidden first so the error popup is not covered by it. The
        // retry button calls RequestHallOfFame again.
        CommonUserInterface.Instance.HideConnectingAnimation();
        CommonUserInterface.Instance.ShowGenericPopupOneOverride(
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"),
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("app42error"),
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("retry"),
            RequestHallOfFame,
            ViewId.popupBackendError, 0f, 28);

        MarkAsModified();
    }

    private void ShowGiftCardMissingPopup()
    {
        // Yes starts the upgrade tutorial and refresh. No runs an empty handler, so it only closes
        // the popup.
        CommonUserInterface.Instance.ShowGenericPopupWithTwoButtons(
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialtradegiftcardmissingtitle"),
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialtradegiftcardmissingbody"),
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("yes"),
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("no"),
            ShowUpgradeTutorialThenRefresh,
            NoOpHandler,
            ViewId.popupQuitConfirm, 0.15f, 28);
    }

    public void OnReportProfilePositive()
    {
        // The report button is swapped for the reported icon in every case. The account update,
        // the notice and the analytics event below happen only for a loaded profile with a
        // non-empty AcceptTitle.
        avatarHeader.reportButton.SetActive(false);
        avatarHeader.reportedIcon.SetActive(true);

        if (profileData.IsLoaded && profileData.AcceptTitle.Length > 0)
        {
            // AcceptTitle is stored on the account as ReplacementUserId before the confirmation
            // popup and the analytics event, which carries the selected language.
            Account.Current.ReplacementUserId = profileData.AcceptTitle;
            CommonUserInterface.Instance.ShowGenericPopup(
                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"),
                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("myprreportdonebody"),
                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"),
                ViewId.popupEnergyHint, 0.25f, 28);
            FirebaseAnalyticsManager.Instance.LogEvent(
                false, FeatureEvent.socActiv.ToString(), DiagnosticEvent.socReport.ToString(),
                LanguageManager.SharedInstance.GetSelectedLanguage().ToString(), false, false);
        }
    }

    private void ShowProfileUidInput()
    {
        CommonUserInterface.Instance.ShowPopupProfileUIDInput(1);
    }

    /// <summary>
    /// Builds the match popup for selectedProfile. The title carries the compatibility percentage,
    /// and the body lists the localized name of every matched anthology, separated by commas and
    /// ending with a period.
    /// </summary>
    private void ShowFriendMatchResults()
    {
        if(selectedProfile != null && selectedProfile.Footer.Length > 0)
        {
            string friendMatchTitle = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialfriendmatchtitle");
            friendMatchTitle = friendMatchTitle.Replace("XXX", selectedProfile.Compatibility + "%");
            string friendMatchMsg;
            // Zero compatibility or no matches picks the info1 text. Any names are still added
            // after it, but without the blank line that info0 gets.
            if(selectedProfile.Compatibility == 0 || selectedProfile.MatchedIds.Count == 0)
            {
                friendMatchMsg = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialfriendmatchinfo1");
            }
            else
            {
                friendMatchMsg = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialfriendmatchinfo0") + "\n\n";
            }

            int achievementsCounter = 0;
            for(int i = 0; i < selectedProfile.MatchedIds.Count; i++)
            {
                if(achievementsCounter > 0)
                {
                    friendMatchMsg += ", ";
                }
                // Each name is looked up under the key "anthology" plus the matched id, in the
                // currently selected language.
                string anthologyAchievementString = AssetQueries.GetString(
                    "anthology" + selectedProfile.MatchedIds[i].ToString(), "anthologiestitle", LanguageManager.SharedInstance.GetSelectedLanguage());
                friendMatchMsg += anthologyAchievementString;
                achievementsCounter += 1;
            }
            // Add an extra period at the end
            if(achievementsCounter > 0)
            {
                friendMatchMsg += ".";
            }

            // The last argument steps down as the list grows: 28 for up to 16 names, then 25, 22,
            // 19 and 16 in bands of eight, and 13 above 48. For example, 30 names fall in the 25
            // to 32 band and get 22.
            if (achievementsCounter > 48)
            {
                CommonUserInterface.Instance.ShowGenericPopup(friendMatchTitle, friendMatchMsg,
                    LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupQuitConfirm, 0f, 13);
            }
            else if (achievementsCounter > 40)
            {
                CommonUserInterface.Instance.ShowGenericPopup(friendMatchTitle, friendMatchMsg,
                    LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupQuitConfirm, 0f, 16);
            }
            else if (achievementsCounter > 32)
            {
                CommonUserInterface.Instance.ShowGenericPopup(friendMatchTitle, friendMatchMsg,
                    LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupQuitConfirm, 0f, 19);
            }
            else if (achievementsCounter > 24)
            {
                CommonUserInterface.Instance.ShowGenericPopup(friendMatchTitle, friendMatchMsg,
                    LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupQuitConfirm, 0f, 22);
            }
            else if (achievementsCounter > 16)
            {
                CommonUserInterface.Instance.ShowGenericPopup(friendMatchTitle, friendMatchMsg,
                    LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupQuitConfirm, 0f, 25);
            }
            else
            {
                CommonUserInterface.Instance.ShowGenericPopup(friendMatchTitle, friendMatchMsg,
                    LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupQuitConfirm, 0f, 28);
            }
        }
        // Reset
        selectedProfile = null;
        // The selection is cleared even when no popup was shown, so every call ends with both
        // fields set to null.
        friendOptionsAnchor = null;
    }

    private void AddFriendFromProfile()
    {
        // Sends a friend request by the profile's Footer id and hides the add button, which stops
        // a second request from this header.
        if(profileData.IsLoaded && profileData.Footer.Length > 0)
        {
            OnAddFriendByProfileId(profileData.Footer);
            avatarHeader.addFriendButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Built the same way as the avatar grid, from the character list, and each item refreshes the
    /// character section header when clicked.
    /// </summary>
    private void PopulateCharacterGrid(LobbyData pData)
    {
        Vector2 upDownMargins = CalculateViewportUpDownMargins(charactersScrollView);

        foreach (Sprite avatar in AssetsManager.Instance.profileDataAsset.GetCharListOrLoaded())
        {
            // Add transform from Prefab gridItem to Transform Content
            GameObject go = Instantiate(gridItem, contentCharactersTransform);
            go.GetComponent<ContentGridItem>().SetContent(pData, avatar, AssetCategory.Char, upDownMargins);
            go.GetComponent<ContentGridItem>().gridButton.onClick.AddListener(
                OnCharacterItemClicked);
        }

        UpdateSectionHeaderStatus(AssetCategory.Char);
    }

    private void RequestFriendPublicProfile()
    {
        // Runs only for a compare profile with a non-empty Message. The connecting animation is
        // started before the request is queued.
        if (friendCompareProfile != null && friendCompareProfile.Message != null && friendCompareProfile.Message.Length > 0)
        {
            CommonUserInterface.Instance.ShowConnectingAnimation(96);
            JSONObject userProfileJson = null;
            // A dirty session is serialized into the request and its flag is cleared, so the same
            // changes are not sent again with the next request.
            if (Account.Current.CurrentSession != null && Account.Current.CurrentSession.IsDirty)
            {
                userProfileJson = Account.Current.CurrentSession.ToJsonObject();
                AppUtilities.IgnoreMessageA("SocialStatsUserPublicProfile.modified = false, OnFriendsMessageConsume()");
                Account.Current.CurrentSession.IsDirty = false;
            }
            // The operations object carries the friend's Footer id and social id. IsSwitchingUser
            // is set and a basic sync is queued before the profile request, which reports back
            // through the two consume callbacks.
            JSONObject operationsJson = GetDefaultOperationsJsonObject(0, true);
            operationsJson.Add("frcmpid", friendCompareProfile.Footer);
            operationsJson.Add("frcmpidsuid", friendCompareProfile.ContactSocialId);
            Account.Current.IsSwitchingUser = true;
            BackendOperationsManager.Instance.QueueBasicSync();
            BackendOperationsManager.Instance.RequestGetUserPublicProfile(false, userProfileJson, operationsJson,
                onBackendRequestConsumeMessageSuccess, onBackendRequestConsumeMessageException, false);
        }
    }

    private void ShowCreateGiftCardPopup()
    {
        // Closes the card options state and copies selectedCardIndex into a local, so the config
        // lookups below all use the same index.
        isCardOptionsOpen = false;
        int cardIndex = selectedCardIndex;
        string buttonText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialcreategiftcardbutton");
        string bodyText = "";
        // Flag 38 makes the long body text appear only the first time. The flag is set right away,
        // so every later call shows the short version.
        if (!Account.Current.IsCompletedFlagSet(38))
        {
            Account.Current.SetFlagBit(38);
            bodyText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialcreategiftcardbody");
        }
        else
        {
            bodyText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialcreategiftcardbodysmall");
        }

        int hrdValue = ConfigTable.Shared.GetHrdValue(cardIndex);
        int engValue = ConfigTable.Shared.GetEngValue(cardIndex);
        // The XXX cost uses the hrd value with one emoji when that value is positive, and
        // otherwise the eng value with the other emoji.
        if (hrdValue > 0)
        {
            bodyText = bodyText.Replace("XXX", GameConfig2.EmojiIconIndex108 + hrdValue.ToString());
        }
        else
        {
            bodyText = bodyText.Replace("XXX", GameConfig2.EmojiIconIndex3 + engValue.ToString());
        }
        buttonText = buttonText.Replace("XXX", GetCardUpgradeLocalizedCostData());

        int rarValue = ConfigTable.Shared.GetRarValue(cardIndex);
        // If the account already owns the card named by the rar value, the button text is replaced
        // with the v2 text and the cost filled in above is dropped.
        if (Account.Current.OwnsCard(rarValue))
        {
            buttonText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialcreategiftcardbuttonv2");
        }

        // Confirming runs UpgradeSelectedCard, and the other action runs ClearUpgradeFlag.
        CommonUserInterface.Instance.ShowGenericPopupTwoOverride(
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialcreategiftcardtitle"),
            bodyText,
            buttonText,
            UpgradeSelectedCard,
            ClearUpgradeFlag,
            ViewId.popupQuitConfirm, 0.15f);
    }

    public void Like()
    {
        // Only a loaded profile with a non-empty AcceptTitle can be liked. The count is raised
        // locally, AcceptTitle is stored as the account's Country, and the like button is swapped
        // for the already-liked one.
        if (profileData.IsLoaded && profileData.AcceptTitle.Length > 0)
        {
            profileData.PlayingCount++;
            Account.Current.Country = profileData.AcceptTitle;
            avatarHeader.likesText.text = profileData.PlayingCount.ToString();
            avatarHeader.likeButton.gameObject.SetActive(false);
            avatarHeader.alreadyLikedButton.gameObject.SetActive(true);
        }
    }

    private void OnAcceptFriendSuccess()
    {
        // Hide Connecting Animation
        CommonUserInterface.Instance.HideConnectingAnimation();

        // The accepted request moves to the friends, before selectedProfile is cleared below. The
        // coroutine gets these values as arguments when it starts, so clearing the fields
        // afterwards doesn't change what it works with.
        bool isNewFriend = profileData.DropChanceTable.AcceptRequest(selectedProfile);

        // Refresh friend data containers
        StartCoroutine(contentFriendsPage.RefreshContentFriendsOnAcceptFriend(friendOptionsAnchor, selectedProfile, isNewFriend));

        // Reset
        selectedProfile = null;
        friendOptionsAnchor = null;

        // The profile is flagged dirty after the friend list changed, so its new state counts as
        // modified.
        profileData.IsDirty = true;
    }

    /// <summary>
    /// Works the same way as the credo: the payload is filtered, cut to 256 characters plus "...",
    /// or cleared when empty, and then stored as DecodedSetting.
    /// </summary>
    private void ApplyLoveTextFromClipboard()
    {
        string credoText = AppUtilities.FilterAllowedGlyphs(EventDispatcher.Instance.GetStringPayload());
        if (credoText != null && credoText.Length > 0)
        {
            if (credoText.Length > 256)
            {
                credoText = credoText.Substring(0, 256);
                credoText += "...";
            }
            profileData.DecodedSetting = credoText;
        }
        else
        {
            profileData.DecodedSetting = "";
        }

        UpdateLoveText(true);
    }

    private void DisableEditButtonsForOthers(LobbyData pData)
    {
        // Applies only to a complete avatar on a profile that is not loaded. It hides both edit
        // buttons and makes every button in editButtons non-interactable.
        if (pData.IsAvatarComplete && !pData.IsLoaded)
        {
            editCredoButton.SetActive(false);
            editRCPlayButton.SetActive(false);
            editButtons.ForEach((r) => r.interactable = false);
        }
    }

    public void OpenCustomProfileFromHallOfFame(LobbyData pData)
    {
        // The hall-of-fame scroll position is saved before leaving, and pData becomes the
        // account's PendingSession before the profile is requested.
        hallOfFameScrollPosition = hallOfFameScrollView.GetComponent<ScrollRect>().verticalNormalizedPosition;
        Account.Current.PendingSession = pData;
        currentProfileKind = 0;
        RequestCustomProfile(pData);
    }

    /// <summary>
    /// Sets the avatar thumbnail, fills the favorite and wished sections, and makes pData the owner
    /// of the current session's table. The preview colors are refreshed last, after all sections
    /// are filled.
    /// </summary>
    private void ShowProfileData(LobbyData pData)
    {
        // Update UI
        avatarHeader.avatarImageThumb.sprite = AssetsManager.Instance.profileDataAsset.FindThemeSpriteByAnthologyIndex(pData.GetDecodedAvatarIcon());

        PopulateFavoriteCutscenes(pData);
        PopulateFavoriteChars(pData);
        PopulateFavoriteStories(pData);
        ShowWishedCards(pData);
        Account.Current.CurrentSession.DropChanceTable.AssignOwner(pData);

        RefreshPreviewColors();
    }

    private void PopulateFavoriteStories(LobbyData pData)
    {
        // Every existing slot is hidden first, so slots left over from an earlier profile stay off
        // when this profile has fewer stories.
        foreach (Transform child in favoriteStories.transform)
        {
            child.gameObject.SetActive(false);
        }

        if (pData.GetFavoriteStories().Count > 0)
        {
            titleFavoriteStories.SetActive(true);
            favoriteStories.SetActive(true);
            noFavoriteStories.SetActive(false);

            for (int j = 0; j < pData.GetFavoriteStories().Count; j++)
            {
                // Only as many stories as there are child slots are shown, and any extras are
                // skipped.
                if (j < favoriteStories.transform.childCount)
                {
                    Transform child = favoriteStories.transform.GetChild(j);
                    child.gameObject.SetActive(true);

                    // Slots are filled in reverse order. With three stories, slot 0 gets index 2
                    // and slot 2 gets index 0.
                    int reversedCounter = pData.GetFavoriteStories().Count - 1 - j;
                    Sprite thumbSprite = AssetsManager.Instance.profileDataLocalizedAsset.FindSpriteByKey(pData.GetFavoriteStories()[reversedCounter]);
                    child.GetComponent<ContentFavoriteItem>().imageThumb.sprite = thumbSprite;
                    Button favoriteButton = child.GetComponent<Button>();
                    // Slots are reused, so old listeners are removed before the new one is added.
                    // This keeps earlier profiles' handlers from firing.
                    favoriteButton.onClick.RemoveAllListeners();
                    if (!profileData.IsLoaded)
                    {
                        // While the profile is not loaded, the button opens the stories page. Once
                        // it is loaded, the button shows the anthology popup for the sprite's
                        // name.
                        favoriteButton.onClick.AddListener(FadeInStoriesPage);
                    }
                    else
                    {
                        // Avoid closure by declaring a copy within scope
                        Sprite saveThumbSprite = thumbSprite;
                        favoriteButton.onClick.AddListener(() => ShowAnthologyClickPopup(saveThumbSprite.name));
                    }
                }
            }
            // The layout is rebuilt right away, without waiting for the end of the frame, so the
            // main content measures the new story row.
            UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(favoriteStories.GetComponent<RectTransform>());
            UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(contentMainTransform.GetComponent<RectTransform>());
        }
        else
        {
            // Same empty-state rule as the achievements: hidden entirely when loaded, otherwise
            // the title and the placeholder are shown.
            if(pData.IsLoaded)
            {
                titleFavoriteStories.SetActive(false);
                noFavoriteStories.SetActive(false);
                favoriteStories.SetActive(false);
            }
            else
            {
                titleFavoriteStories.SetActive(true);
                noFavoriteStories.SetActive(true);
                favoriteStories.SetActive(false);
            }
        }
    }

    private void BeginCardGiftAnimation()
    {
        // selectedProfile and the animation flag are set before the coroutine starts, so the
        // coroutine sees the gift's profile from its first step.
        if(friendGiftData != null && friendGiftData.Footer.Length > 0)
        {
            selectedProfile = friendGiftData;
            showingCardGiftAnimation = true;
            StartCoroutine(IncomingCardGiftCoroutine());
        }
    }

    private void OnEmptyAction2()
    {

    }

    private void ShowProfileMessageInput()
    {
        // The message input opens only for a selected profile with a non-empty Footer.
        if (selectedProfile != null && selectedProfile.Footer.Length > 0)
        {
            CommonUserInterface.Instance.ShowPopupProfileMessageInput(0);
        }
    }

    public void OnPopupCardOptionsBackClick()
    {
        // Clears the options state and flips the popup back before ShowCardOptionsOrDownload
        // chooses what to show next.
        cardOptionsState = "";

        LobbyUserInterface.Instance.GetPopupCardOptions().FlipVerticalAnimatedPopupManagerAnimationsScale();

        ShowCardOptionsOrDownload();
    }

    private void ApplyNickNameFromClipboard()
    {
        string nickName = AppUtilities.FilterAllowedGlyphs(EventDispatcher.Instance.GetStringPayload());
        if (nickName != null && nickName.Length > 0)
        {
            // Nicknames are limited to 24 characters. For example, 30 characters become the first
            // 24 plus "...", which makes 27.
            if (nickName.Length > 24)
            {
                nickName = nickName.Substring(0, 24);
                nickName += "...";
            }
            profileData.Nickname = nickName;
        }
        else
        {
            profileData.Nickname = "";
        }

        avatarHeader.UpdateNickNameText(true);
    }

    private void StartProfileRefresh()
    {
        StartCoroutine(DownloadReceiveMissionMethod());
    }

    public void OnSpecialCurrencyClick(int specialCurrencyTypeId)
    {
        // The currency type id is stored in pendingCardCount before any branch, so
        // OnSpecialCurrencyClick2 can read it on either path.
        pendingCardCount = specialCurrencyTypeId;
        // Flag 30 is set before the tutorial popup is shown, so the hint appears only once. Its
        // continue button, and every later call, go to OnSpecialCurrencyClick2.
        if (!Account.Current.IsCompletedFlagSet(30))
        {
            Account.Current.SetFlagBit(30);
            CommonUserInterface.Instance.ShowGenericPopupOneOverride(
                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("energyhinttitle"),
                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("newtutorialtreasures"),
                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("continue"),
                OnSpecialCurrencyClick2,
                ViewId.popupTools, 0f, 28);
        }
        else
        {
            OnSpecialCurrencyClick2();
        }
    }
}
