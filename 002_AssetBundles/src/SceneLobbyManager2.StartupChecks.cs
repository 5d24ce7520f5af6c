/*
 * Runs the lobby's startup gate and supplies the lobby scene's smaller handlers.
 * ProcessStartupChecks first sends accounts without pending ids back to onboarding. It then
 * unloads asset bundle kinds: every listed kind after a bundle-manager reset or a forced reload,
 * and a subset otherwise. Next it shows a blocking popup for a syncing account or an unsupported
 * revision, offers an update, or starts the lobby asset download. RebuildLobbyItems turns
 * anthologyOrder into a center-out carousel of thumbnails followed by live event cards, picks the
 * start position and hands the counts to scrollView1Controller. The other methods are popup, fade,
 * coroutine and timer callbacks that share fields such as focusedPreview, PrimaryHint and
 * SecondaryHint with the rest of the partial class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public partial class SceneLobbyManager2 : MonoBehaviour {
    /// <summary>
    /// Each branch ends in a return, in a popup whose buttons quit, or in a path that leads to
    /// BeginLobbyAssetDownload.
    /// </summary>
    void ProcessStartupChecks()
    {
        // Without pending ids the account cannot enter the lobby. The download queue is cleared,
        // onboarding is set to restart from step 0, and ReturnToOnboarding runs as the fader's
        // callback. Nothing below runs.
        if (!Account.Current.HasPendingIds())
        {
            AssetsManager.Instance.CleanupDownloadQueue();
            CommonUserInterface.Instance.HideConnectingAnimation();
            SceneOnboardingManager.startAtStep = 0;
            CommonUserInterface.Instance.GetFader().FadeIn(ReturnToOnboarding);
            return;
        }
        AudioManager.Instance.PlayMusic("lobby", true);
        // In this branch every listed kind is unloaded. The else branch always unloads its first
        // ten kinds and unloads the next nine only when the rating prompt is off. PurchasingView,
        // both header packs, LobbyData and TextPack are unloaded only here.
        if (AssetsManager.Instance.AssetBundleManagerHasBeenReset() || forceBundleReload)
        {
            AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleAnthologyAvatar);
            AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleAnthologyReward);
            AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleAvatarExtensionPack);
            AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleAvatarPack);
            AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleKeepAlivePack);
            AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleStory);
            AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleStoryAssetPack);
            AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleStorySplash);
            AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleCutsceneView);
            AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleProfilePack);
            AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleProfileData);
            AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleProfileData2);
            AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleProfileData3);
            AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleProfileData4);
            AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleProfileDataLocalized);
            AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleAnthologyPreview2);
            AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleLiveEventContent);
            AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleCollectableCard);
            AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleIconsPack);
            AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundlePurchasingView);
            AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleHeadersPack);
            AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleHeadersPack2);
            AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleLobbyData);
            AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleTextPack);
        }
        else
        {
            AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleAnthologyAvatar);
            AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleAnthologyReward);
            AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleAvatarExtensionPack);
            AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleAvatarPack);
            AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleKeepAlivePack);
            AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleStory);
            AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleStoryAssetPack);
            AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleStorySplash);
            AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleCutsceneView);
            AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleProfilePack);

            // When DeviceTierUtility.IsRatingPromptEnabled() returns true, these nine kinds stay
            // loaded.
            if (!DeviceTierUtility.IsRatingPromptEnabled())
            {
                AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleProfileData);
                AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleProfileData2);
                AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleProfileData3);
                AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleProfileData4);
                AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleProfileDataLocalized);
                AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleAnthologyPreview2);
                AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleLiveEventContent);
                AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleCollectableCard);
                AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleIconsPack);
            }
        }

        // Cleared after use, so a forced reload unloads everything once and later visits go back
        // to the reset check alone.
        forceBundleReload = false;

        // A pending chapter start whose backend result is negative is dropped. The active slot is
        // cleared to -1 and the entry mode keeps the player in the lobby.
        if (hasPendingChapterStart && startPlayChapterBackendOperationResult < 0)
        {
            Account.Current.ActiveSlot = -1;
            entryMode = StoryEntryAction.stayInLobby;
        }

        // A syncing account never reaches the download, because this block returns. One of three
        // texts is picked, "XXX" is replaced with the masked email, and both buttons quit.
        // PlaySeconds > 0 is tested before QueueCount == 1. For example, PlaySeconds 30 with
        // QueueCount 1 shows "accountsuspended4", and its "YYY" is filled with GetPlayHours().
        if (Account.Current.IsSyncing)
        {
            CommonUserInterface.Instance.HideConnectingAnimation();
            if (Account.Current.PlaySeconds > 0)
            {
                string suspendedText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("accountsuspended4");
                suspendedText = suspendedText.Replace("XXX", Account.Current.MaskIdentifier(Account.Current.Email));
                suspendedText = suspendedText.Replace("YYY", Account.Current.GetPlayHours().ToString());
                CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), suspendedText, LocalizedTextProvider.Default.GetDecodedTextByKeySelected("copyuidbtn"), QuitGame, QuitGame, ViewId.popupAccountSuspended, 0f);
            }
            else if (Account.Current.QueueCount == 1)
            {
                string suspendedText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("accountsuspended5");
                suspendedText = suspendedText.Replace("XXX", Account.Current.MaskIdentifier(Account.Current.Email));
                CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), suspendedText, LocalizedTextProvider.Default.GetDecodedTextByKeySelected("copyuidbtn"), QuitGame, QuitGame, ViewId.popupAccountSuspended, 0f);
            }
            else
            {
                string suspendedText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("accountsuspended3");
                suspendedText = suspendedText.Replace("XXX", Account.Current.MaskIdentifier(Account.Current.Email));
                CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), suspendedText, LocalizedTextProvider.Default.GetDecodedTextByKeySelected("copyuidbtn"), QuitGame, QuitGame, ViewId.popupAccountSuspended, 0f);
            }
            return;
        }
        // Checked only when LastCardId is non-negative. Both buttons of the resulting popup call
        // QuitApplication4, and the download is not started from here.
        if (Account.Current.LastCardId >= 0 && AppManager.Instance.UnsupportedRevision(Account.Current.LastCardId))
        {
            CommonUserInterface.Instance.HideConnectingAnimation();
            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("outdatedrev"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), QuitApplication4, QuitApplication4, ViewId.popupOutdatedRevision, 0f);
        }
        else if (Account.Current.LastDeckId >= 0 && Account.Current.LastEventId >= 0 && AppManager.Instance.UpdateAvailable(Account.Current.LastDeckId))
        {
            // The offer needs both LastDeckId and LastEventId to be non-negative. LastEventId is
            // appended to the text key, so event 2 reads "updateavailable2". "ok" runs
            // QuitApplication2, and "later" continues with BeginLobbyAssetDownload.
            CommonUserInterface.Instance.ShowGenericPopupWithTwoButtons(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("updateavailable" + Account.Current.LastEventId.ToString()), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("later"), QuitApplication2, BeginLobbyAssetDownload, ViewId.popupStoreUpdateAvailable, 0f);
        }
        else
        {
            // Default path when none of the popups above applies.
            BeginLobbyAssetDownload();
        }
    }

    /// <summary>
    /// Moves the background alpha toward 0 with an exponential Lerp at rate timeOfTransition *
    /// Time.deltaTime per frame. It stops below 0.01 because Lerp never reaches the target exactly.
    /// For example, a rate of 0.1 per frame takes alpha 1 to 0.9, then 0.81, and so on, passing
    /// below 0.01 after 44 frames. With updateAlpha true it swaps the background for focusItem,
    /// closes the focused anthology between the hide and show steps, then brings alpha back above
    /// 0.99. Alpha only changes while the rate is above zero.
    /// </summary>
    IEnumerator TransitionFocusItem(GameObject background, GameObject focusItem, float timeOfTransition, bool updateAlpha)
    {
        Image backgroundImage = background.GetComponent<Image>();
        while (backgroundImage.color.a > 0.01f)
        {
            backgroundImage.color = Color.Lerp(backgroundImage.color, new Color(1f, 1f, 1f, 0f), timeOfTransition * Time.deltaTime);
            yield return null;
        }
        if (updateAlpha)
        {
            background.SetActive(false);
            focusItem.SetActive(true);
            // Each step is yielded through StartCoroutine, so hiding, closing and showing happen
            // in this order, each finishing before the next begins.
            yield return StartCoroutine(HideBlock(focusItem));
            yield return StartCoroutine(OpenAndCloseAnthology(false));
            yield return StartCoroutine(ShowBlock(focusItem));
            while (backgroundImage.color.a < 0.99f)
            {
                backgroundImage.color = Color.Lerp(backgroundImage.color, new Color(1f, 1f, 1f, 1f), timeOfTransition * Time.deltaTime);
                yield return null;
            }
        }
    }

    /// <summary>
    /// Wraps SetActive in a coroutine that waits one frame, so it can be chained with yield return
    /// like the other steps.
    /// </summary>
    IEnumerator HideBlock(GameObject block)
    {
        block.SetActive(false);
        yield return null;
    }

    IEnumerator ShowBlock(GameObject block)
    {
        block.SetActive(true);
        yield return null;
    }

    /// <summary>
    /// With open true it reopens focusedPreview. Otherwise it closes the FocusItem component found
    /// on the class's focusItem field. It then waits one frame either way.
    /// </summary>
    IEnumerator OpenAndCloseAnthology(bool open)
    {
        if (open)
            OpenFocusItem(focusedPreview);
        else
            focusItem.GetComponent<FocusItem>().CloseFocus();
        yield return null;
    }

    /// <summary>
    /// Applies the saved state quietly, queues a postponed restart request for the story's key, and
    /// removes that chapter key locally. Both calls build the key from storyHeader.index and that
    /// story's save slot, so they address the same slot. ComputeNextIndexE is taken from the state
    /// after it has been applied. A notice is logged at the end.
    /// </summary>
    public void RestartChapterSilent(AssetStoryHeader storyHeader, SaveStateSync saveState)
    {
        saveState.ApplyActiveStateQuiet();
        BackendOperationsManager.Instance.PostponeRequestRestartChapterOrStory(Account.EncodeStoryKey(storyHeader.index, Account.Current.GetSaveSlotForStory(storyHeader.index)));
        Account.Current.RemoveChapterKey(Account.EncodeStoryKey(storyHeader.index, Account.Current.GetSaveSlotForStory(storyHeader.index)), saveState.State.ComputeNextIndexE());
        AppUtilities.DiscardNoticeJ("Error: SceneLobbyManager2.RestartChapterSilent() hit. Send this message to Morgan.");
    }

    void RequestIncentAdReward2()
    {
        // The connecting animation is shown before the backend request, with
        // incentAdResultRewardType and 1 passed on.
        CommonUserInterface.Instance.ShowConnectingAnimation(83);
        BackendOperationsManager.Instance.RequestGetIncentAdReward(incentAdResultRewardType, 1, "Character ", "SKIPPED loading of SFX bundles due to override or because SFX is off in settings.");
    }

    void StartFilterCoroutine(StoryFilter filter)
    {
        // Started on this MonoBehaviour, so Unity stops the routine if the manager is destroyed or
        // its GameObject is deactivated.
        StartCoroutine(FilterGridRefreshRoutine(filter));
    }

    void OnRefreshRequested()
    {
        FinishDelayedLoad();
    }

    /// <summary>
    /// Empty body, so using it as a callback has no effect.
    /// </summary>
    void OnIdleTick()
    {
    }

    void OnEmailCollectDone()
    {
        // The connecting animation is hidden first, then the popup from ShowEmailThanksPopup is
        // shown.
        CommonUserInterface.Instance.HideConnectingAnimation();
        ShowEmailThanksPopup();
    }

    void OnBackgroundJobsDone()
    {
        // The indicator is switched off only if it is active. OpenAnthologyCoroutine starts either
        // way.
        if (backgroundJobIndicator.activeSelf)
        {
            backgroundJobIndicator.SetActive(false);
        }
        StartCoroutine(OpenAnthologyCoroutine());
    }

    void FreezeAndFadeOut2()
    {
        // Input is frozen before the fade starts. CloseFocusAndSync runs as the fader's completion
        // callback.
        CommonUserInterface.Instance.FreezeUX();
        CommonUserInterface.Instance.GetFader().FadeIn(CloseFocusAndSync);
    }

    void OnIntroFinished()
    {
        CommonUserInterface.Instance.HideConnectingAnimation();
        // Reopens focusedPreview, then starts the routine that shows the save-slot-switched
        // notice.
        OpenFocusItem(focusedPreview);
        StartCoroutine(ShowSaveSlotSwitchedRoutine());
    }

    void InitializeProfileData()
    {
        CommonUserInterface.Instance.HideConnectingAnimation();
        // Word lists are loaded for the currently selected language before any profile data is
        // merged.
        ProfanityFilter.Instance.LoadNewlineWordLists(LanguageManager.SharedInstance.GetSelectedLanguage());
        // All profile steps share one try. An exception in one step skips the steps after it and
        // is logged with a prefix, while the public profile still opens and isAwaitingBackend is
        // still cleared.
        try
        {
            AssetsManager.Instance.profileDataAsset.MergeAllShardsIntoLoaded();
            BadgeProgressTracker.Instance.LoadBadgeDataByLanguage();
            Account.Current.CurrentSession.InitTopMatchData();
            // Hidden top matches are cleansed twice, once with false and once with true, after
            // InitTopMatchData has built the data.
            Account.Current.CurrentSession.CleanseHiddenTopMatches(false);
            Account.Current.CurrentSession.CleanseHiddenTopMatches(true);
            BadgeProgressTracker.Instance.GrantFinalBadgeIfReady();
            BadgeProgressTracker.Instance.FlagIfLockedMismatch();
        }
        catch (Exception ex)
        {
            AppUtilities.LogExceptionWithPrefix(ex);
        }
        OpenUserPublicProfile2(Account.Current.CurrentSession);
        isAwaitingBackend = false;
    }

    public void OnEnergyTimerClick()
    {
        CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("energyhinttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("energyhintbody"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0f);
    }

    public void OnBuyHardCurrencyClick()
    {
        // The purchasing view's filter is set to hard currency before OnCurrencyClick is called.
        CommonUserInterface.Instance.GetPurchasingViewManager().SetResourcesFilter(CurrencyType.hardCurrency);
        OnCurrencyClick();
    }

    /// <summary>
    /// Starts the lobby music, then activates and plays each particle system in lobbyParticles,
    /// skipping null entries. It then enables canvases and cameras and starts RunStartupRoutine.
    /// </summary>
    void StartLobbyAnimations()
    {
        AudioManager.Instance.PlayMusic("lobby", true);
        for (int i = 0; i < lobbyParticles.Count; i++)
        {
            if (null != lobbyParticles[i])
            {
                lobbyParticles[i].gameObject.SetActive(true);
                lobbyParticles[i].Play();
            }
        }
        EnableCanvases();
        EnableCameras();
        StartCoroutine(RunStartupRoutine());
    }

    public void OnFreeDiamondsClick()
    {
        // When SecondaryHint has finished or the account level is 0, a rewarded-video popup is
        // offered whose button calls TryShowRewardedAd. Otherwise OnAdTimerClick handles the
        // click.
        if (SecondaryHint.IsFinished() || Account.Current.Level == 0)
        {
            CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("freediamonds"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("freediamondsbody"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("watchvideo"), TryShowRewardedAd, ViewId.popupWatchAdGetFreeDiamonds, 0f);
        }
        else
        {
            OnAdTimerClick();
        }
    }

    /// <summary>
    /// While FirstTypeSpent is 0, the timer block shows PrimaryHint's remaining seconds truncated
    /// to int, for example 125.7 shown as 125. When ConsumeFinishPending reports the finish,
    /// FirstTypeSpent moves to 1 and the currency texts refresh with -1, -1. For any other value
    /// the block is hidden.
    /// </summary>
    private void UpdateEnergyTimer()
    {
        if (Account.Current.FirstTypeSpent.GetValue() == 0)
        {
            energyTimerBlock.SetActive(true);
            textEnergyTimer.text = AppUtilities.FormatClockSeconds((int)PrimaryHint.GetRemaining());
            textEnergyTimer.SetText(AppUtilities.FormatClockSeconds((int)PrimaryHint.GetRemaining()));
            if (PrimaryHint.ConsumeFinishPending())
            {
                Account.Current.FirstTypeSpent.SetValue(1);
                SetCurrencyTexts(-1, -1);
            }
        }
        else
        {
            energyTimerBlock.SetActive(false);
        }
        // For FirstTypeSpent values 0 to 2 with a non-null PrimaryHint,
        // RewardOption.energyFireTime holds the same truncated remaining seconds.
        if (Account.Current.FirstTypeSpent.GetValue() < 3 && PrimaryHint != null)
        {
            RewardOption.energyFireTime = (int)PrimaryHint.GetRemaining();
        }
    }

    void ShowEmailThanksPopup()
    {
        CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("emailcollecheader"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("emailcollectthanks0"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupTools, 0f);
    }

    void StartPopulateLobby()
    {
        StartCoroutine(ExitToTransitionRoutine());
    }

    void QuitApplication2()
    {
        // Used as the "ok" action of the update popup. Slot indices are reset before the forum
        // link opens and the application quits.
        Account.Current.ResetSlotIndices();
        AppUtilities.OpenForumLink();
        Application.Quit();
    }

    /// <summary>
    /// Rebuilds the lobby carousel from scratch: thumbnails from anthologyOrder first, then live
    /// event cards. It then passes the start position and item count to scrollView1Controller.
    /// </summary>
    private void RebuildLobbyItems() {
        anthologyIndexOrder.Clear();
        largeItems2.Clear();
        cardItems.Clear();
        // Maps each anthology index i to its order value anthologyOrder[i].
        Dictionary<int, int> tempLargeItemMatrix = new Dictionary<int, int>();
        for (int i = 0; i < anthologyOrder.Length; i++)
        {
            tempLargeItemMatrix.Add(i, anthologyOrder[i]);
        }
        // Entries with a negative order are dropped and the rest are sorted by ascending order.
        // The keys are then read by position below. For example, anthologyOrder {2, -1, 0, 1}
        // gives the sorted keys 2, 3, 0.
        tempLargeItemMatrix = (from pair in tempLargeItemMatrix
            orderby pair.Value
            where pair.Value >= 0
            select pair).ToDictionary(pair => pair.Key, pair => pair.Value);
        List<int> evenPositionKeys = new List<int>();
        List<int> oddPositionKeys = new List<int>();
        List<int> carouselOrder = new List<int>();
        // Continuing the example, position 0 holds key 2 and position 2 holds key 0, which are
        // even positions, and position 1 holds key 3. carouselOrder becomes 3, 2, 0 and
        // startPosition is 3 / 3 = 1.
        for (int j = 0; j < tempLargeItemMatrix.Count; j++)
        {
            if (j % 2 == 0)
            {
                evenPositionKeys.Add(tempLargeItemMatrix.Keys.ElementAt(j));
            }
            else
            {
                oddPositionKeys.Add(tempLargeItemMatrix.Keys.ElementAt(j));
            }
        }
        oddPositionKeys.Reverse();
        carouselOrder.AddRange(oddPositionKeys);
        carouselOrder.AddRange(evenPositionKeys);
        // Worked example: sorted keys a,b,c,d,e give evenPositionKeys = a,c,e and oddPositionKeys reversed = d,b, so
        // carouselOrder = d,b,a,c,e. The lowest order value sits in the middle, and the next ones
        // alternate outward to either side. startPosition = 5 / 3 = 1 is the start position in the carousel.
        int startPosition = carouselOrder.Count / 3;
        // Starts at position 1, so carouselOrder[0] gets no thumbnail here. Each preview that is
        // found gets a large item under largeItemsParent and a page indicator. A preview that is
        // not found is only logged. In the example, anthologies 2 and 0 get items and anthology 2
        // becomes focusedPreview.
        for (int k = 1; k < carouselOrder.Count; k++)
        {
            AssetAnthologyPreview2 tempAssetAnthologyPreview = AssetQueries.GetAnthologyPreview2Atlas(carouselOrder[k]);
            if (null != tempAssetAnthologyPreview)
            {
                GameObject largeItem = UnityEngine.Object.Instantiate(largeItemPrefab, largeItemsParent);
                largeItems2.Add(largeItem);
                // The delegate captures tempAssetAnthologyPreview, which is declared inside the
                // loop, so each thumbnail opens its own preview.
                largeItem.GetComponent<ThumbnailItem>().SetContent(tempAssetAnthologyPreview, delegate
                {
                    OpenFocusItem(tempAssetAnthologyPreview);
                }, anthologyHints[tempAssetAnthologyPreview.index], defaultTagSprite, inDevelopmentTagSprite, completedTagSprite, null, GetFilterForAnthology(tempAssetAnthologyPreview.index));
                AddPageIndicator();
                // The anthology at startPosition becomes focusedPreview. If that preview
                // failed to load, focusedPreview keeps whatever value it had before.
                if (k == startPosition)
                {
                    focusedPreview = tempAssetAnthologyPreview;
                }
            }
            else
            {
                AppUtilities.DiscardNoticeE("PremiumChoicePurchased(1) - Could not parse choice data:" + carouselOrder[k].ToString());
            }
        }
        if (null != focusedPreview)
        {
            // The focused anthology goes in first, so the index order starts with it and then
            // repeats the full carouselOrder from position 1.
            anthologyIndexOrder.Add(focusedPreview.index);
        }
        for (int l = 1; l < carouselOrder.Count; l++)
        {
            anthologyIndexOrder.Add(carouselOrder[l]);
        }
        // The count starts from carouselOrder.Count. Each live event whose content is found adds
        // one card, one page indicator and one to the count. Events without content are skipped.
        int tempNumberOfLargeItems = carouselOrder.Count;
        bool overrideSeasonalEventCutsceneStart = false;
        foreach (ConfigRecord singleLiveEventDescription in LiveEventsManager.Instance.GetLiveEvents())
        {
            AssetLiveEventContent liveEventContent = AssetQueries.GetLiveEventContent(singleLiveEventDescription.Sequence);
            if (liveEventContent != null)
            {
                tempNumberOfLargeItems++;
                GameObject card = UnityEngine.Object.Instantiate(cardItemPrefab, largeItemsParent);
                cardItems.Add(card);
                card.GetComponent<CardItem>().SetContent(singleLiveEventDescription, liveEventContent, delegate
                {
                    HandleLiveEventClick(singleLiveEventDescription, liveEventContent);
                });
                UnityEngine.Object.Instantiate(pageIndicatorPrefab, pageIndicatorsParent);
                // Only the first event that qualifies moves the start. Auto-open must not be
                // disabled, the initialization counter must be exactly 1, the reward must be
                // claimable, and the secondary range must be finished or have at most 288 seconds
                // left. For example, a carouselOrder of 5 with the first card qualifying gives a
                // count of 6 and a startPosition of 5.
                if (!overrideSeasonalEventCutsceneStart && !isAutoOpenDisabled && anthologyPropertiesInitializationCounter == 1 && Account.Current.CanClaimReward(singleLiveEventDescription) && (singleLiveEventDescription.SecondaryRange.IsFinished() || singleLiveEventDescription.SecondaryRange.GetRemainingSeconds() <= 288f))
                {
                    Account.Current.RecordEvent(singleLiveEventDescription);
                    startPosition = tempNumberOfLargeItems - 1;
                    overrideSeasonalEventCutsceneStart = true;
                }
            }
        }
        int minIndexToSnap = 1;
        // The carousel gets the count minus one, together with startPosition and a fixed
        // second argument of 1.
        int allAnthologiesCount = tempNumberOfLargeItems - 1;
        scrollView1Controller.UpdateContentAssetsDownloadSuccess(startPosition, minIndexToSnap, allAnthologiesCount);
    }

    void ShowBackendErrorPopup()
    {
        CommonUserInterface.Instance.HideConnectingAnimation();
        CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("app42error"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupBackendError, 0f);
    }

    void EnsureTimers()
    {
        // Only missing timers are acquired from PooledTimer. Timers already set are kept, so
        // repeated calls do not restart them.
        if (PrimaryHint == null)
        {
            PrimaryHint = PooledTimer.Acquire(1000000f);
        }
        if (SecondaryHint == null)
        {
            SecondaryHint = PooledTimer.Acquire(1000000f);
        }
        if (dailyRewardTimer == null)
        {
            dailyRewardTimer = PooledTimer.Acquire(86400f);
        }
    }

    void FlushLogs()
    {
        AppUtilities.OpenTelegramFromInstance();
    }
}
