/*
 * Handles lobby actions around choosing and starting an anthology of stories. Selecting a preview
 * works out which story and chapter to resume. It also sets the play button's state and tea cost,
 * and writes the selection into static fields read by the purchasing and restart popups.
 * OnPlayClick branches on the isFilterInitialized flag that OnAnthologySelected leaves behind.
 * Shuffling advances a chain of account flag bits, then destroys and rebuilds the scroll items and
 * page indicators; other methods react to chapter-start results, favorites removal, social event
 * counters and Facebook setup.
 */
using System;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Firebase.Analytics;

public partial class SceneLobbyManager2 : MonoBehaviour
{
    /// <summary>
    /// The prequel check runs first and ends the click if it returns true. Otherwise
    /// isFilterInitialized decides the route: OnAnthologySelected sets it to true when the next
    /// chapter can't be played yet, which sends the click to OnPlaySoonClick, and leaves it false
    /// when play can start, which sends it to OnPlayClickStart.
    /// </summary>
    public void OnPlayClick()
    {
        if (NeedToCompletePrequelAnthology())
        {
            return;
        }

        if (!isFilterInitialized)
        {
            OnPlayClickStart();
        }
        else
        {
            OnPlaySoonClick();
        }
    }

    void RefreshFreeDiamondsNotification()
    {
        // The inner block runs only when the notification object is inactive, rewarded ads are
        // reported disabled, and at least one ad type is ready; in that case both notification
        // objects end up inactive.
        if (notificationFreeDiamonds.activeSelf == false && DeviceTierUtility.IsRewardedAdDisabled() == true)
        {
            if (AdsManager.Instance.IsReadyRewarded() == true || AdsManager.Instance.IsReadyNonRewarded() == true)
            {
                notificationFreeDiamonds.SetActive(false);
                notificationFreeDiamondsHidden.SetActive(false);

                // SetText on the next line replaces this assignment, so the label finally shows
                // the value built from GetIahcValue(0).
                notificationFreeDiamondsText.text = "YYY" + GameBalanceConfig.Instance.GetPageFlag(0).ToString();
                notificationFreeDiamondsText.SetText("0" + GameBalanceConfig.GetInstance().GetIahcValue(0).ToString(), true);

                if (Account.Current.Level == 0)
                {
                    incentAdHardButton.interactable = true;
                }
                else
                {
                    SecondaryHint.StartCountdown(Account.Current.Level);
                    incentAdHardButton.interactable = false;
                }
            }
        }

        // This check sits outside the ad branch, so a level-0 account always ends with an
        // interactable button, whatever the ad state.
        if (Account.Current.Level == 0)
        {
            incentAdHardButton.interactable = true;
        }
    }

    /// <summary>
    /// Hides the connecting animation and logs the checksum-failed analytics event. It then shows a
    /// one-button popup whose callback is OnBundleDownloadClick, and clears isAwaitingBackend so
    /// the next backend action is not blocked.
    /// </summary>
    void ShowRetryPopup()
    {
        CommonUserInterface.Instance.HideConnectingAnimation();
        FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.mntActiv.ToString(), DiagnosticEvent.d1Board.ToString(), AnalyticsEvent.checksumFailed.ToString(), true, true);
        CommonUserInterface.Instance.ShowGenericPopupOneOverride(
            LocalizedTextProvider.Default.GetPlainTextByKey("ro"),
            LocalizedTextProvider.OkCongratsStore().GetLocalizedTextByKey(""),
            LocalizedTextProvider.SelectedLanguageInstance().GetLocalizedTextByKey("CHECKSUM"),
            OnBundleDownloadClick,
            ViewId.popupChecksumError,
            731,
            (-119));

        isAwaitingBackend = false;
    }

    /// <summary>
    /// Resolves the selected anthology to an active story slot and a next chapter. It then
    /// configures the play button, cost widgets and description texts, and sets isFilterInitialized
    /// for OnPlayClick. Every button and cost widget is reset before the branches, so nothing
    /// carries over from the previously selected anthology.
    /// </summary>
    void OnAnthologySelected(AssetAnthologyPreview2 anthologyPreview)
    {
        currentAnthology = AssetQueries.GetAnthologyByIndex(anthologyPreview.index);

        anthologyProgress = Account.Current.FindAnthologyState(anthologyPreview.index);
        if (null == anthologyProgress)
        {
            Account.Current.ActiveShareSlot = currentAnthology.header.availableStories[0];     // Select the first story of this anthology because progress does not exist.
            chapterIndex = 0;
        }
        else
        {
            // ReadProgress(-1) is clamped to the last available story. With 3 available stories, a
            // progress of 1 selects the story at index 1, while a progress of 5 selects index 2.
            if (anthologyProgress.ReadProgress(-1) < currentAnthology.header.availableStories.Count)
            {
                Account.Current.ActiveShareSlot = currentAnthology.header.availableStories[anthologyProgress.ReadProgress(-1)];
                chapterIndex = anthologyProgress.ReadProgress(-1);
            }
            else
            {
                Account.Current.ActiveShareSlot = currentAnthology.header.availableStories[currentAnthology.header.availableStories.Count - 1];
                chapterIndex = currentAnthology.header.availableStories.Count - 1;
            }
        }
        // Re-fetches the progress through GetOrAddStory after the slot is chosen; the
        // IncrementViewIndex check at the end uses this value.
        anthologyProgress = Account.Current.GetOrAddStory(anthologyPreview.index);
        currentStory = Account.Current.GetStorySave2(Account.Current.ActiveShareSlot, -1);
        currentStoryHeader = AssetQueries.GetStoryHeader(Account.Current.ActiveShareSlot);
        // chapterIndex2 is the next chapter to play in the selected story, computed from its saved
        // state, and every play-button decision below depends on it.
        chapterIndex2 = currentStory.State.ComputeNextIndexE();
        anthologyIsComplete = false;

        bool lastChapter = false;
        bool firstChapterOfSeason = false;
        bool returnValue;

        if (null != currentAnthology)
        {
            // Finds where the active story sits in availableStories. If it is the last available
            // story, lastChapter is true only when that position also equals maxStories - 1. For
            // example, with maxStories 4 and 4 stories available, index 3 gives true; with only 3
            // available, index 2 gives false. For an earlier story, lastChapter is true when its
            // position is below the anthology's read progress.
            for (int index = 0; index < currentAnthology.header.availableStories.Count; index++)
            {
                if (currentAnthology.header.availableStories[index] == Account.Current.ActiveShareSlot)
                {
                    if (index == currentAnthology.header.availableStories.Count - 1)
                    {
                        if (index == currentAnthology.header.maxStories - 1)
                        {
                            lastChapter = true;
                        }
                        else
                        {
                            lastChapter = false;
                        }
                    }
                    else
                    {
                        if (index < Account.Current.GetOrAddStory(currentAnthology.header.index).ReadProgress(-1))
                        {
                            lastChapter = true;
                        }
                        else
                        {
                            lastChapter = false;
                        }
                    }

                    // Only the first story of the anthology with next chapter 0 counts as the
                    // first chapter of the season.
                    if (index == 0 && chapterIndex2 == 0)
                    {
                        firstChapterOfSeason = true;
                    }

                    break;
                }
            }
        }
        else
        {
            AppUtilities.DiscardNoticeJ("InitStoryChapterInformation() - currentAnthology is null.");
        }



        // The second condition keeps chapterIndex2 within chapterAssetPacks before
        // GetChapterTailRevision is called, so a story with no further chapters keeps its existing
        // checkpoint.
        if (!currentStory.State.AreSlotsEqualSetNotUnset() && chapterIndex2 < currentStoryHeader.chapterAssetPacks.Count)
        {
            currentStory.State.Checkpoint = currentStoryHeader.GetChapterTailRevision(chapterIndex2);
        }

        // The checkpoint is published first, and the language check on the next line uses that
        // same checkpoint.
        PopupSettingsManager.inkRevision = currentStory.State.Checkpoint;
        returnValue = IsLanguageSupported(currentStoryHeader, chapterIndex2, currentStory.State.Checkpoint, LanguageManager.SharedInstance.GetSelectedLanguage());

        // The first chapter of a season is always reported as available for the selected language.
        // returnValue itself is still used later to gate the play path.
        if (firstChapterOfSeason)
        {
            PopupStoryRestartManager.currentChapterAvailableForSelectedLanguage = true;
        }
        else
        {
            PopupStoryRestartManager.currentChapterAvailableForSelectedLanguage = returnValue;
        }

        // Defaults are hidden cost widgets, an interactable button at full alpha and padding
        // 15/27; the branches below change these only where needed.
        teaTextCost.gameObject.SetActive(false);
        teaCostSpacing.SetActive(false);
        teaImageCost.SetActive(false);

        playButton.interactable = true;
        playButton.gameObject.GetComponent<CanvasGroup>().alpha = 1.0f;
        playButton.gameObject.GetComponent<HorizontalLayoutGroup>().padding.left = 15;
        playButton.gameObject.GetComponent<HorizontalLayoutGroup>().padding.right = 27;


        // Stays false unless a branch below sets it, and false means OnPlayClick starts the
        // chapter directly.
        isFilterInitialized = false;

        PurchasingViewManager.activeAnthology = currentAnthology.header.index;
        PurchasingViewManager.activeStory = currentStoryHeader.index;

        // The story has no chapter at chapterIndex2. If more stories can still follow (lastChapter
        // false), the play route becomes the soon path. Otherwise the anthology is marked complete
        // and the button is disabled and dimmed to alpha 0.3.
        if (currentStoryHeader.IsChapterOutOfRange(chapterIndex2))
        {
            if (!lastChapter)
            {
                isFilterInitialized = true;
                playButton.gameObject.GetComponent<AnimationButtonFlash>().StopFlashAnimation();
            }
            else
            {
                anthologyIsComplete = true;
                isFilterInitialized = false;

                playButton.interactable = false;
                playButton.gameObject.GetComponent<CanvasGroup>().alpha = 0.3f;
                playButton.gameObject.GetComponent<AnimationButtonFlash>().StopFlashAnimation();
            }

            // An anthology with maxStories 1 uses the volume-complete description and any other
            // count uses the season one. The episode label shows the season-complete text in both
            // cases.
            if (currentAnthology.header.maxStories == 1)
            {
                textDescription.text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("volcompletedesc");
                textDescription.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("volcompletedesc"), true);
            }
            else
            {
                textDescription.text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("seasoncompletedesc");
                textDescription.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("seasoncompletedesc"), true);
            }

            textEpisode.text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("seasoncomplete");
            textEpisode.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("seasoncomplete"), true);
        }
        else
        {
            // A chapter pending unlock or not available in the selected language goes to the soon
            // path without flashing; a playable chapter makes the button flash.
            if (currentStoryHeader.IsChapterPendingUnlock(chapterIndex2) || returnValue == false)
            {
                isFilterInitialized = true;
                playButton.gameObject.GetComponent<AnimationButtonFlash>().StopFlashAnimation();
            }
            else
            {
                playButton.gameObject.GetComponent<AnimationButtonFlash>().RestartFlashAnimation();   // Start flashing.
            }

            // The tea cost of 1 is shown only when this chapter's story key isn't blocked, no
            // free-tea live event is active, and no free-story event is active for this story. The
            // padding moves to 12/30 to make room for the icon.
            if (!Account.Current.IsKeyBlocked(Account.EncodeStoryKey(currentStory.State.Index, Account.Current.GetSaveSlotForStory(currentStory.State.Index)), chapterIndex2)
                && !LiveEventsManager.Instance.LiveEventActive(LiveEventReward.liveEventFreeTea, -1, -1)
                && !LiveEventsManager.Instance.LiveEventActive(LiveEventReward.liveEventFreeStory, currentStoryHeader.index, -1))
            {
                teaTextCost.gameObject.SetActive(true);
                teaImageCost.SetActive(true);
                teaTextCost.text = "1";
                teaTextCost.SetText("1", true);
                teaCostSpacing.SetActive(true);
                playButton.gameObject.GetComponent<HorizontalLayoutGroup>().padding.left = 12;
                playButton.gameObject.GetComponent<HorizontalLayoutGroup>().padding.right = 30;
            }
        }

        // The view index grows whenever the flag is left false, and that includes the
        // completed-anthology case.
        if (!isFilterInitialized && anthologyProgress != null)
        {
            anthologyProgress.IncrementViewIndex();
        }
    }

    /// <summary>
    /// Disabling the canvases is the only step this reload performs.
    /// </summary>
    void ReloadLobbyContent()
    {
        DisableCanvases();
    }

    void StopLobbyParticles()
    {
        // Null entries in lobbyParticles are skipped, so destroyed particle systems don't stop the
        // loop; the cameras are disabled after all particles are stopped.
        for (int index = 0; index < lobbyParticles.Count; index++)
        {
            if (null != lobbyParticles[index])
            {
                lobbyParticles[index].Stop();
            }
        }

        DisableCameras2();
    }

    /// <summary>
    /// Returns false when the indicator parent is missing or empty, or when anything throws; a
    /// child indicator with fewer than two children makes GetChild(1) throw and lands in the catch.
    /// An aspect ratio of 215 or more returns true outright. Otherwise the first indicator with an
    /// active child 1 decides. With 7 indicators, lastIndex is 6 and middleIndex is 1, so index 0
    /// gives false, 1 or 3 give true, and 6 gives false. With a single indicator, 0 equals
    /// middleIndex and gives true. If no child 1 is active, the result is true.
    /// </summary>
    bool IsPageIndicatorAtEnd()
    {
        try
        {
            if (null == pageIndicatorsParent || pageIndicatorsParent.childCount == 0)
            {
                return false;
            }

            if (DisplayQualityManager.GetAspectRatio() >= 215d)
            {
                return true;
            }

            int lastIndex = pageIndicatorsParent.childCount - 1;
            int middleIndex = lastIndex / 6;

            foreach (Transform indicator in pageIndicatorsParent)
            {
                if (indicator.GetChild(1).gameObject.activeSelf)
                {
                    int siblingIndex = indicator.GetSiblingIndex();

                    if (siblingIndex == middleIndex)
                    {
                        return true;
                    }

                    if (siblingIndex > 0 && siblingIndex < lastIndex)
                    {
                        return true;
                    }

                    return false;
                }
            }

            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    void StartChapterLoadCoroutine()
    {
        StartCoroutine(ChapterLoadRoutine());
    }

    /// <summary>
    /// Clears the backend-wait flag and the pending item action before anything else, so a shuffle
    /// started from a popup callback begins clean.
    /// </summary>
    public void ShuffleAnthologies()
    {
        isAwaitingBackend = false;
        pendingAction = ItemUseAction.none;

        // While flag 0 is not complete, bit 6 is set and a popup is shown whose callback calls
        // this method again, and the shuffle stops for now.
        if (!Account.Current.IsCompletedFlagSet(0))
        {
            Account.Current.SetFlagBit(6);
            CommonUserInterface.Instance.ShowGenericPopupOneOverride(
                LocalizedTextProvider.Default.GetPlainTextByKeyInPreset("face"),
                LocalizedTextProvider.OkCongratsAltInstance().GetRawTextByKey("ok"),
                LocalizedTextProvider.WarningImportAltInstance().GetDecodedTextByKey(""),
                ShuffleAnthologies,
                ViewId.popupComingSoon,
                1800,
                42);
            return;
        }

        // At most one bit is set per call. The first five branches set their bit and still fall
        // through to the shuffle below, while the sixth shows a two-button popup and returns
        // without shuffling.
        if (!Account.Current.IsCompletedFlagSet(-68))
        {
            Account.Current.SetFlagBit(-9);
        }
        else if (!Account.Current.IsCompletedFlagSet(-100))
        {
            Account.Current.SetFlagBit(73);
        }
        else if (!Account.Current.IsCompletedFlagSet(-120))
        {
            Account.Current.SetFlagBit(89);
        }
        else if (!Account.Current.IsCompletedFlagSet(57))
        {
            Account.Current.SetFlagBit(121);
        }
        else if (!Account.Current.IsCompletedFlagSet(70))
        {
            Account.Current.SetFlagBit(123);
        }
        else if (!Account.Current.IsCompletedFlagSet(-51))
        {
            Account.Current.SetFlagBit(-100);
            CommonUserInterface.Instance.ShowGenericPopupWithTwoButtonsAndCloseOverride(
                            LocalizedTextProvider.Default.GetRawTextByKeyForLanguage("ok"),
                            LocalizedTextProvider.SelectedLanguageInstance().GetRawTextByKeyForLanguage(""),
                            LocalizedTextProvider.OkAchievInstance().GetPlainTextByKey("socialrequestwarnyou2"),
                            LocalizedTextProvider.WarningImportInstance().GetEncodedTextByKeyEnglish("importanttitle"),
                            StartOnboardingTutorial,
                            OnShuffleClick,
                            ShuffleAnthologies,
                            ViewId.popupShuffleInfo,
                            341,
                            DefaultScrollOffset);
            return;
        }

        UpdateAnthologiesPropertiesV2(false);
        scrollView1Controller.StopAnimationOnShuffleCoroutine();

        // DestroyImmediate removes the child at once, so childCount drops on each pass; Unity's
        // Destroy is deferred to the end of the frame and would leave this loop spinning.
        while (largeItemsParent.childCount > 0)
        {
            DestroyImmediate(largeItemsParent.GetChild(0).gameObject);
        }

        while (pageIndicatorsParent.childCount > 0)
        {
            DestroyImmediate(pageIndicatorsParent.GetChild(0).gameObject);
        }

        // Set before RebuildItemsEvery2nd so the scroll controller treats the rebuild as a
        // shuffle.
        scrollView1Controller.isOnShuffleClick = true;
        RebuildItemsEvery2nd();
    }


    public void ShowMaintenancePopup()
    {
        // Shows the maintenance popup under ViewId.popupMaintenance; no callback is passed, so
        // dismissing it triggers nothing here.
        CommonUserInterface.Instance.ShowGenericPopup(
            LocalizedTextProvider.CutsceneDownloadInstance().GetRawTextByKeyInPreset("ltwt"),
            LocalizedTextProvider.NotTimeoutAltInstance().GetRawTextByKey("ProfileItem.OnBackendGetPublicProfileProfileItemSuccess() - both profiles are null!"),
            LocalizedTextProvider.UidInstance().GetOutlinedTextByKeyInLanguage("blur"),
            ViewId.popupMaintenance,
            1099,
            70);

        return;
    }

    /// <summary>
    /// Currency texts are refreshed first in every case. A value of 1 in
    /// startChapterManInTheMiddleAttack only hides the connecting animation and leaves
    /// isAwaitingBackend unchanged. A non-negative backend result plays the tea-falling animations
    /// when the net energy balance isn't zero, then starts the splash routine.
    /// </summary>
    void OnStartChapterResult()
    {
        UpdateCurrencyTexts();

        if (startChapterManInTheMiddleAttack == 1)
        {
            CommonUserInterface.Instance.HideConnectingAnimation();
        }
        else if (startPlayChapterBackendOperationResult >= 0)
        {
            if (Account.Current.GetNetBalance(CurrencyType.energy) != 0)
            {
                currencyTeaFallingImage.gameObject.SetActive(true);
                currencyTeaFallingImage.GetComponent<AnimationTranslation>().PlayAnimation();
                currencyTeaFallingImage.GetComponent<AnimationCanvasGroupAlpha>().PlayAnimation(false);
                _ = Account.Current.SyncVersion;
            }

            StartCoroutine(ShowStorySplashRoutine());
        }
        else
        {
            // A negative result clears the wait flag and points the purchasing view at energy
            // before the no-energy popup appears.
            isAwaitingBackend = false;
            CommonUserInterface.Instance.HideConnectingAnimation();
            CommonUserInterface.Instance.GetPurchasingViewManager().SetResourcesFilter(CurrencyType.energy);
            OnNeedToShowNoMoreEnergyPopup();
        }
    }

    /// <summary>
    /// Every filter change goes through StartFilterCoroutine.
    /// </summary>
    void OnFilterChanged(StoryFilter filter)
    {
        StartFilterCoroutine(filter);
    }

    public void OnFavoritesDeactivate()
    {
        StoryFilter filterDesactivado = StoryFilter.filterFavorites;

        // Favorites count as empty when no released anthology has progress. That case switches the
        // tab away and hides it; otherwise only the thumbnail of the focused anthology is removed.
        bool anyFavoriteStory = Account.Current.GetReleasedWithProgress(AssetsManager.Instance.anthologyAssets).Count > 0;

        if (!anyFavoriteStory)
        {
            FilterItem[] itemsForScrolling = scrollView2Controller.GetComponentsInChildren<FilterItem>(true);

            for (int j = 0; j < itemsForScrolling.Count(); j++)
            {
                if (itemsForScrolling[j].id == filterDesactivado)
                {
                    // The default replacement is the filter item one sibling after favorites under
                    // filterItemsParent. It is overridden by the continue-playing item when
                    // chapters are active, or by the all item otherwise, and the last match found
                    // wins.
                    int index = itemsForScrolling[j].transform.GetSiblingIndex() + 1;
                    FilterItem activateFilter = filterItemsParent.transform.GetChild(index).GetComponent<FilterItem>();

                    if (CountActiveChapters() > 0)
                    {
                        for (int i = 0; i < itemsForScrolling.Count(); i++)
                        {
                            if (itemsForScrolling[i].id == StoryFilter.filterContinuePlaying)
                            {
                                activateFilter = itemsForScrolling[i];
                            }
                        }

                    }
                    else
                    {
                        for (int i = 0; i < itemsForScrolling.Count(); i++)
                        {
                            if (itemsForScrolling[i].id == StoryFilter.filterAll)
                            {
                                activateFilter = itemsForScrolling[i];
                            }
                        }
                    }

                    // The replacement is switched on and its filter started before favorites is
                    // switched off and hidden.
                    activateFilter.toggle.isOn = true;
                    StartFilterCoroutine(activateFilter.id);
                    itemsForScrolling[j].toggle.isOn = false;

                    itemsForScrolling[j].gameObject.SetActive(false);
                }
            }

            GridController[] gridForScrolling = scrollView0Controller.GetComponentsInChildren<GridController>(true);

            foreach (GridController items in gridForScrolling)
            {
                // The hidden favorites grid is moved to sibling index 4, and the thumbnail for the
                // focused anthology is destroyed at the end of the frame.
                if (items.filter == filterDesactivado)
                {
                    items.gameObject.SetActive(false);
                    items.transform.SetSiblingIndex(4);

                    foreach (ThumbnailItem items2 in items.GetComponentsInChildren<ThumbnailItem>(true))
                    {
                        if (items2.index == focusItem.GetComponent<FocusItem>().currentAnthologyIndex)
                        {
                            Destroy(items2.gameObject);
                        }

                    }
                }

            }

        }
        else // This code removes a story from Favorites without changing tab.
        {
            GridController[] gridForScrolling = scrollView0Controller.GetComponentsInChildren<GridController>(true);

            foreach (GridController items in gridForScrolling)
            {
                if (items.filter == filterDesactivado)
                {
                    foreach (ThumbnailItem items2 in items.GetComponentsInChildren<ThumbnailItem>(true))
                    {
                        if (items2.index == focusItem.GetComponent<FocusItem>().currentAnthologyIndex)
                        {
                            Destroy(items2.gameObject);
                            // The grid coroutine runs for each matching thumbnail removed, so the
                            // favorites grid stays on screen.
                            StartCoroutine(GridControllerCoroutine(items.gameObject));
                        }
                    }
                }

            }
        }
    }

    public void OnPopupNotEnoughEnergyOrHardCurrencyDecline()
    {
        // The offer is shown only when an active card entry exists and the purchase manager has
        // product data for its ParsedValue.
        ResponseParser productDataByCategory = Account.Current.FindActiveCardEntry();

        if (productDataByCategory != null && null != PurchaseManagerBridge.Instance.GetPurchaseManager().GetProductData(productDataByCategory.ParsedValue))
        {
            CommonUserInterface.Instance.ShowPopupOffer(productDataByCategory.ParsedValue, CommonUserInterface.Instance.GetPurchasingViewManager().GetProductThumbnailGraphics(productDataByCategory.ParsedValue));
        }
    }

    void RefreshSocialEventCounter()
    {
        try
        {
            // A non-negative payload becomes the stored count, while negative payloads only toggle
            // visibility. The block after this chain sets visibility again from
            // currentFilterIndex, so the final state follows the stored count. For example, a
            // payload of -2 with a stored 0 still ends hidden, and a payload of 5 shows "5".
            int sharesCounter = EventDispatcher.Instance.GetIntPayload();

            if (sharesCounter >= 0)
            {
                currentFilterIndex = sharesCounter;
            }
            else if (sharesCounter == -1)
            {
                socialEventCounterObject.gameObject.SetActive(false);
            }
            else if (sharesCounter == -2)
            {
                socialEventCounterObject.gameObject.SetActive(true);
            }
            else
            {
                socialEventCounterObject.gameObject.SetActive(false);
            }

            if (currentFilterIndex == 0)
            {
                socialEventCounterObject.gameObject.SetActive(false);
            }
            else
            {
                socialEventCounterObject.gameObject.SetActive(true);
                socialEventCounterObjectText.text = currentFilterIndex.ToString();
                socialEventCounterObjectText.SetText(currentFilterIndex.ToString(), true);
            }
        }
        catch (Exception ex)
        {
            // Any exception resets the count to 0, hides the counter and logs the exception.
            currentFilterIndex = 0;
            socialEventCounterObject.gameObject.SetActive(false);
            AppUtilities.LogExceptionWithPrefix(ex);
        }
    }

    public void OnFacebookButtonClicked()
    {
        // Settings open only once the Facebook manager reports it is initialized; otherwise the
        // initialization coroutine runs and settings are not opened by this call.
        if(FacebookManager.Instance.IsFacebookManagerInitialized() == true)
        {
            CommonUserInterface.Instance.ShowSettings(false, true, true);
        }
        else
        {
            StartCoroutine(InitializeFacebookRoutine());
        }
    }

    void AddPageIndicator()
    {
        // The indicator button sizes are updated after instantiation so the new indicator is
        // included.
        Instantiate(pageIndicatorPrefab, pageIndicatorsParent);
        scrollView1Controller.UpdateIndicatorsButtonsSize();
    }
}
