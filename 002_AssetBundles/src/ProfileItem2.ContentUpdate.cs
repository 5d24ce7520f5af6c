/*
 * Fills the profile screen from a LobbyData and handles the popups and backend error callbacks
 * around it. UpdateContent is the entry point. It stores the profile in profileData, switches edit
 * buttons, gradients and coin texts on whether the profile IsLoaded, then calls each Populate and
 * Refresh method in turn, and ends by setting counters and the scroll position. Each Populate
 * method resets its section's children, fills or instantiates slots, and wires click listeners
 * that differ for loaded and not-loaded profiles. It then forces layout rebuilds of the section
 * and of contentMainTransform so sizes are correct in the same frame. Some of these methods read
 * the profileData field rather than their parameter, so UpdateContent must assign it first.
 */
using System.Collections.Generic;
using DG.Tweening;

public partial class ProfileItem2 : UnityEngine.MonoBehaviour {
    /// <summary>
    /// Groups cutscene entries by LastItemIndex and instantiates one cutsceneItem per distinct
    /// index, passing how many entries share it; for example, entries with LastItemIndex 3, 3 and 5
    /// give {3:2, 5:1}, so two items are created.
    /// </summary>
    private void PopulateCutscenes(LobbyData profile) {
        Dictionary<int, int> countByIndex = new Dictionary<int, int>();
        foreach (RecordParser cutscene in profile.GetCutsceneEntries()) {
            if (countByIndex.ContainsKey(cutscene.LastItemIndex)) {
                countByIndex[cutscene.LastItemIndex]++;
            } else {
                countByIndex.Add(cutscene.LastItemIndex, 1);
            }
        }

        // Every item gets the same viewport, paired with whether the profile reports that index as
        // folded.
        UnityEngine.RectTransform viewport = cutscenesScrollView.GetComponent<UnityEngine.UI.ScrollRect>().viewport;

        foreach (KeyValuePair<int, int> cutscene in countByIndex) {
            UnityEngine.GameObject cutsceneObject = UnityEngine.Object.Instantiate(cutsceneItem, contentCutscenesTransform);
            (int, int, LobbyData, UnityEngine.Events.UnityAction<UnityEngine.GameObject>, UnityEngine.Events.UnityAction<RecordParser, UnityEngine.GameObject, UnityEngine.GameObject>,
             UnityEngine.Events.UnityAction<RecordParser>, UnityEngine.Events.UnityAction, (UnityEngine.RectTransform, bool)) tuple = (cutscene.Key, cutscene.Value, profile,
                OnCutsceneRenameClick, ConfirmCutsceneDelete, ViewCutscene, UpdateFriendsHeaderStatus, (viewport, profile.ContainsFoldedCutscene(cutscene.Key)));
            // The tuple gives the item its index, count and profile, the callbacks for rename,
            // delete confirmation, viewing and header refresh, and the viewport and folded flag.
            cutsceneObject.GetComponent<ContentCutsceneItem>().SetContent(tuple);
        }

        // Rebuilding now applies the new children's sizes before the friends header status is
        // refreshed in the same call.
        UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(contentCutscenesTransform.GetComponent<UnityEngine.RectTransform>());
        UpdateFriendsHeaderStatus();
    }

    /// <summary>
    /// Consumes the static reopen flag once: it is cleared before anything else, so later calls do
    /// nothing until something sets it again.
    /// </summary>
    public void OnPopupCardOptionsReopen() {
        if (PopupCardOptions.reopenCardOptionsFlag) {
            PopupCardOptions.reopenCardOptionsFlag = false;
            // The recount must run first so VisibleEntryCount reflects the current entries; the
            // options or download view opens only when at least one entry is visible.
            EntryNavigator.Instance.RecountAll();
            if (EntryNavigator.Instance.VisibleEntryCount() > 0) {
                ShowCardOptionsOrDownload();
            }
        }
    }

    /// <summary>
    /// Empty handler; it can be passed wherever a callback is required but nothing should happen.
    /// </summary>
    public void OnGenericDoNothing() { }

    /// <summary>
    /// Setting the static flag keeps the expanded state for every ProfileItem2 instance, not only
    /// this one.
    /// </summary>
    private void ExpandCollectedCards(LobbyData profile) {
        expandCollectedCardsByDefault = true;
        UnityEngine.Vector2 viewportUpDownMargins = CalculateViewportUpDownMargins(mainScrollView);
        UnityEngine.Transform cardsParent = cards.transform;
        List<int> cardCollection = profile.CollectActiveIds();
        // Adds only the ids from position maxShownItems onward; with maxShownItems 6 and ten ids,
        // indices 6 to 9 add four cards, and a list no longer than maxShownItems adds none.
        for (int index = maxShownItems; index < cardCollection.Count; index++) {
            int id = cardCollection[index];
            UnityEngine.GameObject cardObject = UnityEngine.Object.Instantiate(cardItem, cardsParent);
            cardObject.GetComponent<ContentCardItem>().SetContent(id, profile.IsLoaded, viewportUpDownMargins, false, false);
            // id is declared inside the loop, so each lambda captures its own card id rather than
            // the last one.
            cardObject.GetComponent<ContentCardItem>().onCardPressButton.onClick.AddListener(()
                => OnTradingCardClickFromMyProfile(id));
        }

        // Removing listeners and disabling the press animation and button keeps the expand action
        // from running a second time.
        cardsExpandButton.onClick.RemoveAllListeners();
        cardsExpandButton.GetComponent<AnimationPress>().enabled = false;
        cardsExpandButton.GetComponent<UnityEngine.UI.Button>().enabled = false;

        UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(cardsParent.GetComponent<UnityEngine.RectTransform>());
        UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(contentMainTransform.GetComponent<UnityEngine.RectTransform>());
    }

    /// <summary>
    /// Slots are reused children of favoriteChars, not instantiated; all are hidden first, so slots
    /// left over from an earlier profile do not stay visible.
    /// </summary>
    private void PopulateFavoriteChars(LobbyData profile) {
        foreach (UnityEngine.Transform child in favoriteChars.transform)
            child.gameObject.SetActive(false);
        if (profile.GetFavoriteCharacters().Count != 0) {
            titleFavoriteChars.SetActive(true);
            favoriteChars.SetActive(true);
            noFavoriteChars.SetActive(false);
            for (int index = 0; index < profile.GetFavoriteCharacters().Count; ++index) {
                // Favorites beyond the number of child slots are not shown.
                if (index < favoriteChars.transform.childCount) {
                    UnityEngine.Component slot = favoriteChars.transform.GetChild(index);
                    slot.gameObject.SetActive(true);
                    // Slots fill in reverse order: with three favorites, slot 0 shows entry 2,
                    // slot 1 shows entry 1 and slot 2 shows entry 0.
                    int reversedIndex = profile.GetFavoriteCharacters().Count - 1 - index;
                    UnityEngine.Sprite charSprite = AssetsManager.Instance.profileDataAsset.FindCharSpriteByIndexChecked(profile.GetFavoriteCharacters()[reversedIndex]);
                    slot.GetComponent<ContentFavoriteItem>().imageThumb.sprite = charSprite;
                    UnityEngine.UI.Button slotButton = slot.GetComponent<UnityEngine.UI.Button>();
                    slotButton.onClick.RemoveAllListeners();
                    // This reads the profileData field, not the profile parameter, so it relies on
                    // UpdateContent having set the field; the not-loaded case opens the characters
                    // page, the loaded case shows a hint keyed by the sprite name.
                    if (!profileData.IsLoaded)
                        slotButton.onClick.AddListener(ShowCharactersPage);
                    else
                        slotButton.onClick.AddListener(() => OnProfileHintRequested(charSprite.name));
                }
            }
            UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(favoriteChars.GetComponent<UnityEngine.RectTransform>());
            UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(contentMainTransform.GetComponent<UnityEngine.RectTransform>());
        } else {
            // With no favorites, a loaded profile hides the whole section, while a not-loaded one
            // keeps the title and shows the empty placeholder.
            if (profile.IsLoaded) {
                titleFavoriteChars.SetActive(false);
                noFavoriteChars.SetActive(false);
                favoriteChars.SetActive(false);
            } else {
                titleFavoriteChars.SetActive(true);
                noFavoriteChars.SetActive(true);
                favoriteChars.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The popup coroutine starts only when notifications remain; its handle is kept in
    /// downloadCoroutine.
    /// </summary>
    public void ShowProfileMessages() {
        if (NotificationQueue.Instance.GetRemainingCount() > 0) {
            downloadCoroutine = StartCoroutine(ProfileMessagePopupCoroutine());
        }
    }

    public void PostMessageInput() {
        // A flag of 0 sends the message only if text was entered, and otherwise clears the
        // selected profile and anchor; any other flag stores the text in cardOptionsState and
        // pushes it to the card options popup.
        if (CommonUserInterface.Instance.GetPopupProfileMessageInput().GetFlag() == 0) {
            if (customMessage.Length > 0) {
                OnContinueToSendSimpleMessage();
            } else {
                selectedProfile = null;
                friendOptionsAnchor = null;
            }
        } else {
            cardOptionsState = customMessage;
            LobbyUserInterface.Instance.GetPopupCardOptions().UpdateMessage(customMessage);
        }
    }

    private void ShowPremiumChoiceError() {
        CommonUserInterface.Instance.HideConnectingAnimation();
        // The popup's button calls RequestHallOfFame; MarkAsModified runs after the popup is
        // shown.
        CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.Default.GetOutlinedTextByKey("OnBackendPremiumChoiceException"),
                                                                 LocalizedTextProvider.DeleteSuccessInstance().GetPlainTextByKeySelected("suid"),
                                                                 LocalizedTextProvider.SelectedLanguageInstance().GetRawTextByKeyInPreset(" "),
                                                                 RequestHallOfFame, ViewId.popupPremiumChoice, 702f, 43);
        MarkAsModified();
    }

    private void RefreshCurrenciesAndFriends() {
        RefreshSpecialCurrencyTexts();
        RefreshFriendsPage();
        // BuildProfileRoutine runs as a coroutine over later frames, so it finishes after this
        // method returns.
        StartCoroutine(BuildProfileRoutine());
    }

    private void PopulateFavoriteCutscenes(LobbyData profile) {
        // Same slot-reuse pattern as the favorite characters; all children are hidden first.
        foreach (UnityEngine.Transform child in favoriteCutscenes.transform)
            child.gameObject.SetActive(false);
        if (profile.GetCutsceneNames().Count != 0) {
            titleFavoriteCutscenes.SetActive(true);
            this.favoriteCutscenes.SetActive(true);
            noFavoriteCutscenes.SetActive(false);
            List<string> cutscenesKeys = profile.GetCutsceneLabels();
            // This local shadows the favoriteCutscenes field, which is why the GameObject is
            // reached through this. in the rest of the method.
            List<string> favoriteCutscenes = profile.GetCutsceneNames();
            // The section shows when the names list is non-empty, but the loop runs over the
            // labels list; names are paired with labels by position, and a label with no matching
            // name keeps an empty cutsceneEnv.
            for (int index = 0; index < cutscenesKeys.Count; ++index) {
                if (index < this.favoriteCutscenes.transform.childCount) {
                    UnityEngine.Transform slot = this.favoriteCutscenes.transform.GetChild(index);
                    slot.gameObject.SetActive(true);
                    string uniqueId = cutscenesKeys[index];
                    string cutsceneEnv = "";
                    if (index < favoriteCutscenes.Count)
                        cutsceneEnv = favoriteCutscenes[index];
                    UnityEngine.Sprite cutsceneSprite = AssetsManager.Instance.profileDataAsset.FindCutsceneSpriteByEnv(cutsceneEnv);
                    slot.GetComponent<ContentFavoriteItem>().imageThumb.sprite = cutsceneSprite;
                    // Find returns null when no entry has this RecordId; ViewCutscene then does
                    // nothing.
                    RecordParser cutscene = profileData.GetCutsceneEntries().Find(x => x.RecordId.Equals(uniqueId));
                    slot.GetComponent<UnityEngine.UI.Button>();
                    slot.GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
                    // A not-loaded profile opens the matched cutscene entry, and a loaded one
                    // opens the anthology popup for the environment name, reading profileData
                    // rather than the parameter.
                    if (!profileData.IsLoaded)
                        slot.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(()
                            => ViewCutscene(cutscene));
                    else
                        slot.GetComponent<UnityEngine.UI.Button>().onClick
                                 .AddListener(()
                                                  => ShowAnthologyCutPopup(cutsceneEnv));
                }
            }
            UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(this.favoriteCutscenes.GetComponent<UnityEngine.RectTransform>());
            UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(contentMainTransform.GetComponent<UnityEngine.RectTransform>());
        } else {
            if (profile.IsLoaded) {
                titleFavoriteCutscenes.SetActive(false);
                noFavoriteCutscenes.SetActive(false);
                this.favoriteCutscenes.SetActive(false);
            } else {
                titleFavoriteCutscenes.SetActive(true);
                noFavoriteCutscenes.SetActive(true);
                this.favoriteCutscenes.SetActive(false);
            }
        }
    }

    private void PopulateTradingCards(LobbyData profile) {
        UnityEngine.Transform cardsParent = this.tradingCards.transform;
        // DestroyImmediate removes the child at once, so childCount drops on each pass; Unity's
        // deferred Destroy would leave childCount unchanged and this loop would never end.
        while (cardsParent.childCount > 0)
            UnityEngine.Object.DestroyImmediate(cardsParent.GetChild(0).gameObject);
        UnityEngine.Vector2 viewportUpDownMargins = CalculateViewportUpDownMargins(mainScrollView);
        // The matching ids are computed once, before the loop, and checked for each card below.
        List<int> allCollectibleCardPrototypeIds = Account.Current.GetMatchingIds(profile);
        List<int> tradingCards = profile.GetPrimaryIds();
        if (tradingCards.Count != 0) {
            titleTradingCards.SetActive(true);
            this.tradingCards.SetActive(true);
            foreach (int id in tradingCards) {
                ContentCardItem contentCardItem =
                    UnityEngine.Object.Instantiate(cardItem, cardsParent).GetComponent<ContentCardItem>();
                contentCardItem.SetContent(id, profile.IsLoaded, viewportUpDownMargins, false, false);
                contentCardItem.onCardPressButton.onClick.AddListener(()
                    => OnTradingCardClickFromMyProfile(id));
                // The trade-match frame animation is enabled only for a loaded profile whose
                // Footer differs from the current session's and only for cards in the matching
                // list.
                if (profile.IsLoaded && !Account.Current.CurrentSession.Footer.Equals(profile.Footer)
                                     && allCollectibleCardPrototypeIds.Contains(id)) {
                    contentCardItem.tradingFrameAnimation.gameObject.SetActive(true);
                    contentCardItem.tradingFrameAnimation.framesSD =
                        AssetsManager.Instance.profileDataAsset3.tradeMatchSprites.ToArray();
                }
            }
        } else {
            // An empty id list hides both the title and the container; the rebuilds below still
            // run.
            titleTradingCards.SetActive(false);
            this.tradingCards.SetActive(false);
        }
        UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(cardsParent.GetComponent<UnityEngine.RectTransform>());
        UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(contentMainTransform.GetComponent<UnityEngine.RectTransform>());
    }

    private void OnAnthologyAchievementShowMore() {
        UnityEngine.Transform achievementsParent = anthologyAchievements.transform;
        List<string> availableAchievementIds = profileData.GetValidCardIds();
        // Walks downward from Count - maxShownItems - 1 to 0; with ten ids and maxShownItems 4,
        // indices 5 to 0 add six items in that order, and when Count is not above maxShownItems
        // the start index is negative and nothing is added.
        for (int index = availableAchievementIds.Count - maxShownItems - 1; index >= 0; index--) {
            string achievementId = availableAchievementIds[index];
            UnityEngine.GameObject achievementObject = UnityEngine.Object.Instantiate(anthologyAchievementItem, achievementsParent);
            achievementObject.GetComponent<ContentAnthologyAchievementsItem>().SetContent(achievementId);
            achievementObject.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(()
                => OnAnthologyAchievementClick(achievementId));
        }

        // Removing only this method as a listener, and disabling the button, makes the show-more
        // action run once.
        anthologyAchievementsExpandButton.onClick.RemoveListener(OnAnthologyAchievementShowMore);
        anthologyAchievementsExpandButton.GetComponent<AnimationPress>().enabled = false;
        anthologyAchievementsExpandButton.GetComponent<UnityEngine.UI.Button>().enabled = false;

        UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(achievementsParent.GetComponent<UnityEngine.RectTransform>());
        UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(contentMainTransform.GetComponent<UnityEngine.RectTransform>());
    }

    private void HideFireworksEffect() {
        // Dispatches the auto-hide event with a value of 0.
        EventDispatcher.Instance.Dispatch("OnLobbyStartFireworksEffectAutoHide", 0f);
    }

    private void OnProfileHintRequested(string hint) {
        ShowRandomProfileHint(hint);
    }

    /// <summary>受け取ったLobbyDataの情報をUIに反映する</summary>
    public void UpdateContent(LobbyData profile, PageType pageType) {
        // Any open card options state is reset at the start of every content update.
        isCardOptionsOpen = false;

        // For a not-loaded profile, the account's wished cards are updated and pruned before
        // anything is displayed.
        if (!profile.IsLoaded) {
            Account.Current.UpdateWishedCards();
            Account.Current.PruneWishedCards();
        }
        closeButtonActive = true;
        profileData = profile;
        activePageType = pageType;
        // An avatar icon that is dirty or empty is replaced with the name of a randomly picked
        // theme sprite.
        if (profileData.AvatarIconDirty || profileData.AvatarIcon.Equals(""))
            profileData.SetAvatarIcon2(AssetsManager.Instance.profileDataAsset.PickRandomThemeSpriteBase().name);
        // This chooses which bottom gradient is visible and the viewport bottom offset: -30 in the
        // first case, 0 otherwise.
        if (Account.Current.IsSyncIdle() || (profile.IsAvatarComplete && !profile.IsLoaded)) {
            mainGradientBottom.SetActive(false);
            mainGradientBottom1.SetActive(true);
            LayoutHelper.SetBottomOffset(mainScrollViewPort, -30f);
        } else {
            mainGradientBottom.SetActive(true);
            mainGradientBottom1.SetActive(false);
            LayoutHelper.SetBottomOffset(mainScrollViewPort, 0f);
        }
        if (!profileData.IsLoaded) {
            ShowProfileMessages();
            profileData.SyncCutsceneEntries(Account.Current.Messages);
            for (int index = 0; index < editButtons.Count; ++index)
                editButtons[index].gameObject.SetActive(true);
            // The three story counters are overwritten from the account only when at least one
            // differs, and only then is the profile marked dirty, so unchanged data is not flagged
            // for saving.
            if (profile.CommentCount != Account.Current.GetCompletedAnthologyIds().Count
                || profile.ItemIndex != Account.Current.GetPlayableAnthologyIds().Count
                || profile.FlipCount != Account.Current.FindUnstartedAnthologies().Count) {
                profileData.CommentCount = Account.Current.GetCompletedAnthologyIds().Count;
                profileData.ItemIndex = Account.Current.GetPlayableAnthologyIds().Count;
                profileData.FlipCount = Account.Current.FindUnstartedAnthologies().Count;
                AppUtilities.IgnoreMessageA("SocialStatsUserPublicProfile.modified = true, UpdateContent()");
                profileData.IsDirty = true;
            }
            getMoreCardsButtonMainPage.gameObject.SetActive(true);
        } else {
            for (int index = 0; index < editButtons.Count; ++index)
                editButtons[index].gameObject.SetActive(false);
            getMoreCardsButtonMainPage.gameObject.SetActive(false);
        }
        // Clears the pending cutscene before the sections are rebuilt.
        pendingCutscene = null;
        // The sections fill in this order, and several of them read the profileData field assigned
        // above.
        PopulateHeaderContent(profile);
        UpdateEditButtonsVisibility();
        RefreshFriendsSection(profile);
        PopulateCards(profile);
        PopulateAnthologyAchievements(profile);
        PopulateTradingCards(profile);
        PopulateBadges(profile);
        ShowAchievements(profile);
        RefreshAnthologyAchievements(profile);
        PopulateFavoriteCutscenes(profile);
        PopulateFavoriteChars(profile);
        PopulateFavoriteStories(profile);
        // The two calls differ only in the target title and parent and in the fourth flag.
        PopulateTopMatches(profile, titleTopMatch, topMatchItemsParent, false, false);
        PopulateTopMatches(profile, titleTopMatchOngoing, topMatchOngoingItemsParent, true, false);
        RefreshPreviewColors();
        // Coin, gem and ticket texts come from the account and appear only for a not-loaded
        // profile.
        if (profile.IsLoaded) {
            titleCoins.SetActive(false);
            coins.SetActive(false);
        } else {
            titleCoins.SetActive(true);
            coins.SetActive(true);
            sp0Text.text = Account.Current.Gold.GetValue().ToString();
            sp1Text.text = Account.Current.Gems.GetValue().ToString();
            sp2Text.text = Account.Current.Tickets.GetValue().ToString();
        }
        completedStories.SetText(profileData.CommentCount.ToString() ?? "");
        ongoingStories.SetText(profileData.ItemIndex.ToString() ?? "");
        notStartedStories.SetText(profileData.FlipCount.ToString() ?? "");
        completedStories.text = profileData.CommentCount.ToString() ?? "";
        ongoingStories.text = profileData.ItemIndex.ToString() ?? "";
        notStartedStories.text = profileData.FlipCount.ToString() ?? "";
        // For a not-loaded profile, the chapter total comes from the account and is stored back
        // into the profile; for a loaded one, a ChatCount of 0 shows the localized placeholder
        // instead of the number.
        if (!profileData.IsLoaded) {
            totalChapters.SetText(Account.Current.CountCompletedChapters().ToString() ?? "");
            totalChapters.text = Account.Current.CountCompletedChapters().ToString() ?? "";
            profileData.SetCompletedChapters(Account.Current.CountCompletedChapters());
        } else {
            if (profileData.ChatCount == 0) {
                totalChapters.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("nastring"));
                totalChapters.text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("nastring");
            } else {
                totalChapters.SetText(profileData.ChatCount.ToString() ?? "");
                totalChapters.text = profileData.ChatCount.ToString() ?? "";
            }
        }
        // A negative ImportantCount replaces both the streak and the creation date with the
        // localized placeholder.
        if (profileData.ImportantCount < 0) {
            daysStrike.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("nastring"));
            daysStrike.text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("nastring");
            creationDate.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("nastring"));
            creationDate.text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("nastring");
        } else {
            daysStrike.SetText(profileData.ImportantCount.ToString() ?? "");
            daysStrike.text = profileData.ImportantCount.ToString() ?? "";
            creationDate.SetText(profileData.SignatureText ?? "");
            creationDate.text = profileData.SignatureText ?? "";
        }
        avatarHeader.UpdateNickNameText(false);
        UpdateCredoText(false);
        UpdateLoveText(false);
        // Until flag bit 21 is set, the view starts at the bottom and tweens to the top over 1.5
        // seconds; the bit is set only in OnComplete, so a tween that is killed early leaves it
        // unset and the animation plays again next time.
        if (!Account.Current.IsCompletedFlagSet(21)) {
            mainScrollView.GetComponent<UnityEngine.UI.ScrollRect>().verticalNormalizedPosition = 0.0f;
            mainScrollView.GetComponent<UnityEngine.UI.ScrollRect>().DOVerticalNormalizedPos(1f, 1.5f)
                          .OnComplete(() => Account.Current.SetFlagBit(21));
        } else {
            mainScrollView.GetComponent<UnityEngine.UI.ScrollRect>().verticalNormalizedPosition = 1f;
        }
        // Edit buttons are disabled and the footer chosen after all content is filled, then a
        // final rebuild settles the whole layout.
        DisableEditButtonsForOthers(profile);
        ShowFooterForProfileKind(activePageType);
        UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(contentMainTransform.GetComponent<UnityEngine.RectTransform>());
    }

    #region variables

    /// <summary>
    /// These fields are static, so every ProfileItem2 shares one copy that outlives any single
    /// instance, including the one reward list.
    /// </summary>
    public static bool profileWindowActive = false;
    public static int unlockCardWithSpecialCurrencyResult;
    public static int upgradeToGiftCardResult;
    public static int breakCardsResult;
    public static List<int> breakCardSpecialCurrenciesReward = new List<int>();
    public static bool expandCollectedCardsByDefault;

    #endregion


    public void ConsumeIncomingFriendLetters() {
        // Pending letters start FriendsLetterCoroutine, with its handle kept in messageCoroutine;
        // otherwise a tutorial popup is shown once, because flag bit 29 is set before it is
        // displayed.
        if (Account.Current.CurrentSession.DropChanceTable.CountMessages() > 0) {
            messageCoroutine = StartCoroutine(FriendsLetterCoroutine());
        } else if (!Account.Current.IsCompletedFlagSet(29)) {
            Account.Current.SetFlagBit(29);
            CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("energyhinttitle"),
                                                          LocalizedTextProvider.Default.GetDecodedTextByKeySelected("newtutorialfriends"),
                                                          LocalizedTextProvider.Default.GetDecodedTextByKeySelected("continue"), ViewId.popupTools, 0.0f,
                                                          28);
        }
    }

    public void OnOfflineHeaderClick() {
        // Shows a one-button popup with the localized offline title and body.
        CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"),
                                                      LocalizedTextProvider.Default.GetDecodedTextByKeySelected("mypofflinebody"),
                                                      LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0.0f,
                                                      28);
    }

    /// <summary>
    /// After a failed send, the animations and error popup are shown, then the custom message is
    /// cleared in this class, in the card options popup and in cardOptionsState, so the next
    /// attempt starts empty.
    /// </summary>
    public void OnBackendRequestSendMessageException() {
        CommonUserInterface.Instance.HideConnectingAnimation();
        LobbyUserInterface.Instance.ShowLetterDisappearAnimation("");
        CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"),
                                                      LocalizedTextProvider.Default.GetDecodedTextByKeySelected("app42error"),
                                                      LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupBackendError,
                                                      0.0f, 28);
        customMessage = "";
        LobbyUserInterface.Instance.GetPopupCardOptions().ResetCustomMessageToFriend();
        cardOptionsState = "";
        MarkAsModified();
    }

    public void OnBackendGetPublicProfileProfileItemException() {
        CommonUserInterface.Instance.HideConnectingAnimation();
        // A missing current session is restored from the previous one, if one exists, before the
        // retry popup appears.
        if (Account.Current.CurrentSession == null && Account.Current.PreviousSession != null) {
            Account.Current.CurrentSession = Account.Current.PreviousSession;
            AppUtilities.DiscardNoticeJ(
                "ProfileItem.OnBackendGetPublicProfileProfileItemException() - Account.Instance.userPublicProfile is null, replacing with temp copy");
        }
        // The retry button calls OnShuffleClick while a card download is pending and
        // OnProfileClick otherwise.
        if (isCardDownloadPending) {
            CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"),
                                                                     LocalizedTextProvider.Default.GetDecodedTextByKeySelected("app42error"),
                                                                     LocalizedTextProvider.Default.GetDecodedTextByKeySelected("retry"), OnShuffleClick,
                                                                     ViewId.popupBackendError, 0f,
                                                                     28);
        } else {
            CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"),
                                                                     LocalizedTextProvider.Default.GetDecodedTextByKeySelected("app42error"),
                                                                     LocalizedTextProvider.Default.GetDecodedTextByKeySelected("retry"), OnProfileClick,
                                                                     ViewId.popupBackendError, 0f,
                                                                     28);
        }
        MarkAsModified();
    }
}
