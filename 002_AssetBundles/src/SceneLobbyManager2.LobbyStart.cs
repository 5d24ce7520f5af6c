/*
 * Drives the lobby scene's start-up and click handling. It refreshes localized text on every lobby
 * item it has created, computes an anthology's progress percentage and chapter counts from the
 * AssetsManager anthology headers and the account's save data, and builds one grid per story
 * filter that has content. It also answers clicks that open focus items, profiles, live-event
 * cards and popups. The item lists are filled by InstantiateAnthologyItem and AddAvailableFilters
 * and read back by RefreshLanguageTexts. isAwaitingBackend is cleared by the connection error
 * popup and set again before returning to onboarding. Most handlers catch and log their own
 * exceptions instead of letting them escape.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public partial class SceneLobbyManager2 : MonoBehaviour
{
    //global variables
    public List<Canvas> canvases = new List<Canvas>();
    /// <summary>
    /// DisableExtraCameras turns off every entry from index 1 on, so the camera at index 0 keeps
    /// its enabled state.
    /// </summary>
    public List<Camera> cameras = new List<Camera>();
    /// <summary>
    /// Seconds that Start waits before calling SetDisclaimerText.
    /// </summary>
    public float disclaimerImpersLifeTime = 5f;

    /// <summary>
    /// Thumbnails that get both a language refresh and a hint refresh in RefreshLanguageTexts, the
    /// hint looked up by each thumbnail's index.
    /// </summary>
    private List<GameObject> largeItems2 = new List<GameObject>();
    private List<int> anthologyIndexOrder = new List<int>();
    private List<GameObject> cardItems = new List<GameObject>();
    private List<GameObject> filterItems = new List<GameObject>();
    /// <summary>
    /// Receives each grid parent that AddAvailableFilters creates, one per filter that passes its
    /// checks.
    /// </summary>
    private List<GameObject> gridItems = new List<GameObject>();
    /// <summary>
    /// InstantiateAnthologyItem adds every thumbnail it creates here, whatever the filter branch.
    /// </summary>
    private List<GameObject> largeItems = new List<GameObject>();

    private int firstEmptySlotIndex = -1;
    /// <summary>
    /// Starts true, is cleared once the connection error popup is shown, and is set true again by
    /// ReturnToOnboarding before the scene changes.
    /// </summary>
    private bool isAwaitingBackend = true;
    private int focusAnthologyIndex = -1;
    private float lastDiamondCheckTime = -1;

    void Start()
    {
        // The localized disclaimer text is shown at once, and SetDisclaimerText is scheduled to
        // run after disclaimerImpersLifeTime seconds.
        disclaimerImpers.text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("disclaimerimpers");
        Invoke(nameof(SetDisclaimerText), disclaimerImpersLifeTime);
    }

    /// <summary>
    /// local function that updates all displayed texts to the current selected language
    /// </summary>
    private void RefreshLanguageTexts()
    {
        // One try covers all loops, so a missing component or hint entry stops the refresh of
        // every list after it; the exception is only logged.
        try
        {
            // Called before the loops, and the largeItems2 loop below reads anthologyHintData.
            UpdateAnthologiesHints();

            int i, item_count;
            item_count = largeItems2.Count;
            for (i = 0; i < item_count; i++)
            {
                var temp = largeItems2[i];
                var thumb = temp.GetComponent<ThumbnailItem>();
                thumb.OnLanguageChange();
                // anthologyHintData must hold an entry for thumb.index, otherwise the lookup
                // throws and the remaining lists keep their old language.
                thumb.UpdateAnthologieHint(anthologyHintData[thumb.index]);
            }


            item_count = cardItems.Count;
            for (i = 0; i < item_count; i++)
            {
                var temp = cardItems[i];
                var card = temp.GetComponent<CardItem>();
                card.OnLanguageChange();
            }

            item_count = filterItems.Count;
            for (i = 0; i < item_count; i++)
            {
                var temp = filterItems[i];
                var filter = temp.GetComponent<FilterItem>();
                filter.OnLanguageChange();
            }

            // Unlike largeItems2, these thumbnails get only the language change and keep their
            // current hint.
            item_count = largeItems.Count;
            for (i = 0; i < item_count; i++)
            {
                var temp = largeItems[i];
                var thumb = temp.GetComponent<ThumbnailItem>();
                thumb.OnLanguageChange();
            }

            // The focus item is refreshed on every call, whether or not it is on screen.
            focusItem.GetComponent<FocusItem>().OnLanguageChange();
        }
        catch (Exception exc)
        {
            AppUtilities.LogExceptionWithPrefix(exc);
        }
    }

    private void ReloadLobbyEntries()
    {
        StopLobbyParticles();
    }

    public void OnCurrencyCupClick()
    {
        CommonUserInterface.Instance.GetPurchasingViewManager().SetResourcesFilter(CurrencyType.energy);
        OnCurrencyClick();
    }

    private void ResetLobbyView()
    {
        DisableCanvases();
    }

    

    /// <summary>
    /// Sums played and total chapters over the stories of the anthology whose header index matches
    /// id. Each reached story adds its totalChaptersCount to the total and every unreached story
    /// adds a flat 10. Example: maxStories 3, read progress 1, story 0 has 5 available and 5 total
    /// chapters, story 1 has 8 total with Progress[1] = 2. Played is 5 + 3 = 8, total is 5 + 8 + 10
    /// = 23, and (int)(8/23*100) gives 34.
    /// </summary>
    public int GetAnthologyProgressPercent(int id)
    {
        try
        {
            float totalChapters = 0;
            float playedChapters = 0;
            bool prologueStarted = false;
            // Only the first matching anthology is used: the break after its stories leaves the
            // loop.
            for (int a = 0; a < AssetsManager.Instance.anthologyAssets.Count; a++)
            {
                if(AssetsManager.Instance.anthologyAssets[a].header.index == id)
                {
                    // With no save slot for the anthology the method returns 0 at once.
                    SaveSlotData tempAssetStoryProgressAnthology = Account.Current.FindAnthologyState(id);
                    if (null != tempAssetStoryProgressAnthology)
                    {
                        for (int b = 0; b < AssetsManager.Instance.anthologyAssets[a].header.maxStories; b++)
                        {
                            // Stories up to and including the read progress index count as
                            // reached.
                            if (b <= tempAssetStoryProgressAnthology.ReadProgress(-1))
                            {
                                // A null story header would throw here; the catch logs it and the
                                // method returns 0.
                                AssetStoryHeader tempAssetStoryHeader = AssetQueries.GetStoryHeader(AssetsManager.Instance.anthologyAssets[a].header.availableStories[b]);
                                //last played story of an anthology
                                if (b == tempAssetStoryProgressAnthology.ReadProgress(-1))
                                {
                                    SaveStateSync tempAssetStoryProgressStory = Account.Current.GetStorySave(tempAssetStoryHeader.index, -1);
                                    if (null != tempAssetStoryProgressStory)
                                    {
                                        //story finished
                                        if (tempAssetStoryProgressStory.State.Progress[1] >= 0 && tempAssetStoryProgressStory.State.Progress[1] < 100)
                                        {
                                            // A Progress[1] value from 0 to 99 counts as that many
                                            // chapters plus one, so Progress[1] = 2 adds 3.
                                            playedChapters += tempAssetStoryProgressStory.State.Progress[1] + 1;
                                        }
                                        //story not started
                                        else if (tempAssetStoryProgressStory.State.Progress[1] < 0)
                                        {
                                            playedChapters += 0;
                                        }
                                        //story ongoing
                                        else
                                        {
                                            // Progress[1] of 100 or more counts every available
                                            // chapter of the story.
                                            playedChapters += tempAssetStoryHeader.availableChaptersCount;
                                        }

                                        // prologueStarted is set only when the first story is the
                                        // last one reached and its Progress[0] is 0; it adds one
                                        // to the final percent.
                                        if (0 == b && 0 == tempAssetStoryProgressStory.State.Progress[0])
                                        {
                                            prologueStarted = true;
                                        }
                                    }
                                    else
                                    {
                                        // With no story save, the last reached story counts all of
                                        // its available chapters.
                                        playedChapters += tempAssetStoryHeader.availableChaptersCount;
                                    }
                                }
                                else
                                {
                                    // Stories before the last reached one count all of their
                                    // available chapters.
                                    playedChapters += tempAssetStoryHeader.availableChaptersCount;
                                }
                                totalChapters += tempAssetStoryHeader.totalChaptersCount;
                            }
                            else
                            {
                                totalChapters += 10;
                            }
                        }

                        // Leaves the anthology loop after the match, which skips the return 0
                        // below, because that return is reached only when the save slot is null.
                        break;
                    }
                    return 0;
                }
            }
            // When no anthology matches, totalChapters stays 0 and prologueStarted stays false, so
            // the result is 0.
            if (0 < totalChapters)
            {
                float playedFraction = (playedChapters / totalChapters);
                if (false == prologueStarted)
                {
                    return (int)(playedFraction * 100);
                }
                // The cast truncates before the prologue bonus is added, so 34.8 becomes 34 and
                // then 35.
                return (int)(playedFraction * 100) + 1;
            }
            
            if(false == prologueStarted)
            {
                return 0;
            }
            return 1;
        }
        catch (Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }
        return 0;
    }


    /// <summary>
    /// Returns false when chapterIndex is past the chapter packs. Otherwise it scans the ink
    /// revisions from the last entry backwards and stops at the first one that equals revision. A
    /// revision of 0 or less stops at the last entry. Only that one revision's languages are
    /// checked, and if no revision matches the result is false.
    /// </summary>
    private bool IsLanguageSupported(AssetStoryHeader storyHeader, int chapterIndex, int revision, Language language)
    {
        try
        {
            if (chapterIndex >= storyHeader.chapterAssetPacks.Count)
            {
                return false;
            }
            for (int i = storyHeader.chapterAssetPacks[chapterIndex].inkRevisions.Count - 1; i >= 0; i--)
            {

                if (storyHeader.chapterAssetPacks[chapterIndex].inkRevisions[i].revision == revision || revision <= 0)
                {
                    for (int a = 0; a < storyHeader.chapterAssetPacks[chapterIndex].inkRevisions[i].supportedLanguages.Count; a++)
                    {
                        if (language == storyHeader.chapterAssetPacks[chapterIndex].inkRevisions[i].supportedLanguages[a])
                        {
                            return true;
                        }
                    }
                    // The break means earlier revisions are never checked, even when this one
                    // lacks the language.
                    break;
                }
            }
        }
        catch (Exception exc)
        {
            AppUtilities.LogExceptionWithPrefix(exc);
            // Any exception makes the method report the language as supported.
            return true;
        }
        return false;
    }

    void ShowConnectionErrorPopup()
    {
        CommonUserInterface.Instance.HideConnectingAnimation();
        // The retry button of this one-button popup calls OnWheelOfFortuneClick.
        CommonUserInterface.Instance.ShowGenericPopupOneOverride(
                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"),
                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("app42error"),
                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("retry"),
                new UnityAction(OnWheelOfFortuneClick),
                ViewId.popupBackendError, 0.0f);

        isAwaitingBackend = false;
    }

    void ReturnToOnboarding()
    {
        isAwaitingBackend = true;

        // Asset operations are stopped before the onboarding scene is loaded, and the fade-out is
        // requested after the load call.
        AssetsManager.Instance.ForceStopAllOperations();
        UnityEngine.SceneManagement.SceneManager.LoadScene("SceneOnboarding");

        CommonUserInterface.Instance.GetFader().FadeOut(null);

    }

    public void OnAvatarClick()
    {
        // Nothing happens while the prequel anthology still has to be completed, so no connecting
        // animation is left showing.
        if (NeedToCompletePrequelAnthology()) { return; }

        CommonUserInterface.Instance.ShowConnectingAnimation(96);
        StartCoroutine(ConnectAndOpenStory());
    }

    /// <summary>
    /// Releases the three pooled timers and nulls their fields so this component keeps no reference
    /// to instances that went back to the pool, then destroys the item lists.
    /// </summary>
    private void OnDestroy()
    {
        try
        {
            PooledTimer.ReleaseToPool(PrimaryHint);
            PooledTimer.ReleaseToPool(SecondaryHint);
            PooledTimer.ReleaseToPool(dailyRewardTimer);
            PrimaryHint = SecondaryHint = dailyRewardTimer = null;
            DestroyItemLists();
        }
        catch (Exception exc)
        {
            AppUtilities.LogExceptionWithPrefix(exc);
        }
    }

    private void OpenUserPublicProfile2(LobbyData profileData)
    {
        try
        {
            // Null profile data makes the method a no-op: no fade, no tutorial step and no
            // analytics event.
            if (null == profileData)
            {
                return;
            }
            AppUtilities.IgnoreMessageA("SocialStatsUserPublicProfile.modified = false, OpenUserPublicProfile()");
            // The dirty flag is cleared before the profile view is filled.
            profileData.IsDirty = false;

          
            profileFade2.SetActive(true);
            profileItem2.GetComponent<ProfileItem2>().UpdateContent(profileData, ProfileItem2.PageType.MyProfile);
            StartCoroutine(FadeFocusItemTransition(profileFade2, profileItem2, timeFocusItemAnimation, true));

            //check tutorial
            if(false == Account.Current.IsSyncIdle())
            {
                if (false == Account.Current.IsCompletedFlagSet(23))
                {
                    Account.Current.SetFlagBit(23);
                }
                else if (false == Account.Current.IsCompletedFlagSet(24))
                {
                    Account.Current.SetFlagBit(24);

                    // The intro popup is shown only when no notifications are queued; flag 24 is
                    // set either way, so the popup is not offered again.
                    if (NotificationQueue.Instance.GetRemainingCount() == 0)
                    {
                        CommonUserInterface.Instance.ShowGenericPopup(
                            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"),
                            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("mypsuspintrobody"),
                            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("mypsuspintrobtn"),
                            ViewId.popupTools, 0.75f);
                    }

                }
            }

            


            //log analytics event
            FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.socActiv.ToString(), 
                DiagnosticEvent.socView.ToString(), "", false, false);
        }
        catch (Exception exc)
        {
            AppUtilities.LogExceptionWithPrefix(exc);
        }
    }

    public void OnNeedToShowNoMoreHardPopup()
    {

        // Yes leads to the get-more flow and the second button to the decline flow. ShowDiamonds
        // is called on the returned popup with the result of the last start-play backend
        // operation.
        CommonUserInterface.Instance.ShowGenericPopupTwoOverride(
                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("holdontitle"),
                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("nomorediamonds"),
                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("yes"),
                new UnityAction(OnPopupNotEnoughEnergyOrHardCurrencyGetMore),
                new UnityAction(OnPopupNotEnoughEnergyOrHardCurrencyDecline),
                ViewId.popupNotEnoughHardCurrency, 0.0f).ShowDiamonds(startPlayChapterBackendOperationResult);
    }


    public void OnPopupNotEnoughEnergyOrHardCurrencyGetMore()
    {
        // The fade runs first, and the rest of the get-more flow continues in the callback handed
        // to FadeIn.
        CommonUserInterface.Instance.GetFader().FadeIn(OnPopupNotEnoughEnergyOrHardCurrencyGetMore2);
    }

    void RunPendingStartupAction()    
    {
        ViewId headScreen;
        headScreen = ScreenNavigator.GetHeadScreen();

        // Currency texts are updated only when the head screen is the cross-share continue-game
        // popup; any other head screen leaves them unchanged.
        if (ViewId.popupCrossShareContinueGame != headScreen)
        {
            return;
        }

        UpdateCurrencyTexts();
    }

    void ClearPlaceholder()
    {

    }

    private void HandleLiveEventClick(ConfigRecord record, AssetLiveEventContent content)
    {
        try
        {
            if (null == content || null == record)
            {
                return;
            }

            AssetAnthology tempAssetAnthology;
            // Looks up the anthology for the record using the account's active share slot, and may
            // return null.
            tempAssetAnthology = AssetQueries.GetAnthologyByStoryUnsafe(record, 
                Account.Current.ActiveShareSlot);


            //if the anthology is brand new, and it has NO assetAnthology, `EVEN IF IT HAS AN ASSETLIVEVENTCONTENT`
            //then a single tap would give no effect ... 
            //so show a popup warning the player to close app and re-enter, so he gets all new content downloaded
            bool isSeasonOrAvatar;
            isSeasonOrAvatar = true;
            // Free avatar, free tea, free diamonds and kind 0 are reward kinds that need no
            // anthology; every other kind is treated as needing one.
            if(record.Kind == LiveEventReward.liveEventFreeAvatar ||
                0 == (int)record.Kind ||
                record.Kind == LiveEventReward.liveEventFreeTea || 
                record.Kind == LiveEventReward.liveEventFreeDiamonds)
    {
                isSeasonOrAvatar = false;
            }
            // A kind that needs an anthology but has none here cannot be opened, so the player is
            // asked to restart, and both buttons call RestartGame3.
            if (null == tempAssetAnthology && isSeasonOrAvatar)
            {
                //if the new anthology is a special episode, we want the system to re-load it next time, because it currently is not in the list of downloaded anthologies ...
                //it will get downloaded at next app start
                try
                {
                    if(record.Kind == LiveEventReward.liveEventBonusStory)
                    {
                        // For a bonus story the active share slot is set from the record before
                        // the restart popup appears.
                        Account.Current.ActiveShareSlot = record.ParseIntOrCommaSplit();
                    }
                }
                catch (Exception exc)
                {
                    AppUtilities.LogExceptionWithPrefix(exc);
                }
                
                CommonUserInterface.Instance.ShowGenericPopupTwoOverride(
                    LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"),
                    LocalizedTextProvider.Default.GetDecodedTextByKeySelected("needtorestartspecialepisode"),
                    LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"),
                    new UnityAction(RestartGame3),
                    new UnityAction(RestartGame3),
                    ViewId.popupSignInSuccess, 0.0f);
            }
            else 
            {
                // For reward kinds the anthology can be null, and then only the card below is
                // shown, with no anthology selected.
                if ((AssetAnthology)null != tempAssetAnthology)
                {
                    AssetAnthologyPreview2 tempAssetAnthologyPreview2 = null;
                    tempAssetAnthologyPreview2 = AssetQueries.GetAnthologyPreview2Atlas(tempAssetAnthology.header.index);
                    if ((AssetAnthologyPreview2)null != tempAssetAnthologyPreview2)
                    {
                        // focusedPreview is kept, and OnNewSeasonMessageClose later reopens it.
                        focusedPreview = tempAssetAnthologyPreview2;
                        OnAnthologySelected(focusedPreview);
                    }
                    else
                    {
                        AppUtilities.DiscardNoticeJ("SceneLobbyManager.OpenCardFocusItem() - could not find AssetAnthologyPreview2 for anthology with index:" + tempAssetAnthology.header.index.ToString());
                    }
                }

                // The card is filled and animated whether or not a preview was found.
                focusFade.SetActive(true);
                                  
                focusItem.GetComponent<FocusItem>().UpdateCardContent(record, content);
                StartCoroutine(BackgroundTransitionRoutine(focusItem, timeFocusItemAnimation, true, focusFade));
            }
        }
        catch (Exception exc)
        {
            AppUtilities.LogExceptionWithPrefix(exc);
        }
    }

    private void OpenRandomSubsequentEpisode()
    {
        // With no unlocked ids nothing is opened or logged.
        if (Account.Current.GetUnlockedIds().Count > 0)
        {
            // Picks one unlocked id by a random index bounded by the list count and looks up its
            // preview.
            AssetAnthologyPreview2 tempAssetAnthologyPreview2 = AssetQueries.GetAnthologyPreview2Atlas(Account.Current.GetUnlockedIds()[AppUtilities.RandomIntBounded(0, Account.Current.GetUnlockedIds().Count)]);
            if ((AssetAnthologyPreview2)null != tempAssetAnthologyPreview2)
            {
                // The focus item opens only when a preview exists, but the log line below runs
                // either way.
                OpenFocusItem(tempAssetAnthologyPreview2);
            }
            AppUtilities.IgnoreMessageA("SceneLobbyManager2.OnRewardSubsequentEpisodeClick() getting one random out of " + Account.Current.GetUnlockedIds().Count);
        }
    }


    void ResetSelectionIndices()
    {
        // Resets the CDN retry count and both selection indices to zero.
        cdnRetryCount = 0;
        pendingAnthologyIndex = 0;
        lastFocusIndex = 0;
    }

    public void RestartStory3() { RestartStoryX(3); }

    public void OnAdTimerClick()
    {
        CommonUserInterface.Instance.ShowGenericPopup(
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("energyhinttitle"),
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("adhintbody"),
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"),
            ViewId.popupEnergyHint, 0.0f);
    }

    
    void FreezeAndFadeOut()
    {
        // The UX is frozen first, and CloseFocusAndFade is passed as the callback of the fade.
        CommonUserInterface.Instance.FreezeUX();
        CommonUserInterface.Instance.GetFader().FadeIn(CloseFocusAndFade);
    }

    public void OnAvatarClickPart2()
    {
        // The focus item close button is deactivated and cameras and canvases are turned off
        // before the avatar scene manager is shown.
        EventDispatcher.Instance.Dispatch("OnNeedToDeactivateFocusItemCloseButton", 0.0f);
        DisableCameras();

        DisableCanvases();

        //deactivate lobby particles
        for (int mm = 0; mm < lobbyParticles.Count; mm++)
        {
            // Null entries in lobbyParticles are skipped; each other system is cleared before its
            // object is deactivated.
            if ((ParticleSystem)null != lobbyParticles[mm])
            {
                lobbyParticles[mm].Clear();
                lobbyParticles[mm].gameObject.SetActive(false);
            }
        }

        AssetsManager.Instance.GetSceneAvatarManager(0).Show(null, null, null, null, null, true, false, true, false);
    }

    /// <summary>
    /// when user dismissed new season message view
    /// </summary>
    public void OnNewSeasonMessageClose()
    {
        // Reopens whatever preview focusedPreview currently holds, for example the one set by a
        // live event click.
        OpenFocusItem(focusedPreview);
    }


    /// <summary>
    /// Sums availableChaptersCount over the stories of every anthology whose index matches id, so
    /// duplicate matches are added together. The loop starts at 1 to leave out the prologue and is
    /// bounded by both maxStories and the length of availableStories. Example: maxStories 4 with 3
    /// available stories counts stories 1 and 2 only. Null story headers add nothing.
    /// </summary>
    public int GetAvailableChapterCount(int id){
        try
        {
            int chapterCount = 0;
            for (int i = 0; i < AssetsManager.GetInstanceOrFail().anthologyAssets.Count; i++)
            {
                if (AssetsManager.GetInstanceOrFail().anthologyAssets[i].header.index == id)
                {
                    //skip prologue

                    for (int b = 1; b < AssetsManager.GetInstance().anthologyAssets[i].header.maxStories; b++)
                    {

                        if (b < AssetsManager.Instance.anthologyAssets[i].header.availableStories.Count)
                        {
                            AssetStoryHeader tempAssetStoryHeader = AssetQueries.GetStoryHeader(AssetsManager.Instance.anthologyAssets[i].header.availableStories[b]);
                            if ((AssetStoryHeader)null != tempAssetStoryHeader)
                            {
                                chapterCount += tempAssetStoryHeader.availableChaptersCount;
                            }
                        }
                    }
                }
            }
            return chapterCount;
        }
        catch (Exception exc)
        {
            AppUtilities.LogExceptionPrefixNo(exc);

        }
        // Reached only after an exception, and then the method returns 1 instead of the partial
        // sum.
        return 1;
    }

    void DisableExtraCameras()
    {
        // Starting at 1 leaves the first camera untouched; with one camera or none the loop does
        // nothing.
        for (int i = 1; i < cameras.Count; i++)
        {
            cameras[i].enabled = false;
        }
    }
   

    /// <summary>
    /// Creates one small thumbnail under parent and records it in largeItems; tapping it opens the
    /// focus item for the captured preview. The branches differ only in the data passed: filterNew
    /// passes anthologyStatusData, the others pass anthologyHintData, and only filterMostPopular
    /// passes the active entry filter value. When no preview exists for the index, nothing is
    /// created and a notice is logged.
    /// </summary>
    void InstantiateAnthologyItem(int anthologyIndex, GameObject parent, StoryFilter filter)
    {
        AssetAnthologyPreview2 tempAssetAnthologyPreview2 = null;
        tempAssetAnthologyPreview2 = AssetQueries.GetAnthologyPreview2Atlas(anthologyIndex);
        if ((AssetAnthologyPreview2)null != tempAssetAnthologyPreview2)
        {
            GameObject item;
            if (filter == StoryFilter.filterNew)
            {
                item = Instantiate(smallItemPrefab, parent.GetComponent<RectTransform>());
                largeItems.Add(item);
                item.GetComponent<ThumbnailItem>().SetContent(tempAssetAnthologyPreview2,
                () =>
                {
                    OpenFocusItem(tempAssetAnthologyPreview2);
                },
                anthologyStatusData[tempAssetAnthologyPreview2.index],
                defaultTagSprite,
                inDevelopmentTagSprite,
                completedTagSprite,
                null, GetAnthologyFilter2(tempAssetAnthologyPreview2.index));
            }
            else if (filter == StoryFilter.filterMostPopular)
            {
                GameObject popularItem;
                popularItem = Instantiate(smallItemPrefab, parent.GetComponent<RectTransform>());
                largeItems.Add(popularItem);
                popularItem.GetComponent<ThumbnailItem>().SetContent(tempAssetAnthologyPreview2,
                () =>
                {
                    OpenFocusItem(tempAssetAnthologyPreview2);
                },
                anthologyHintData[tempAssetAnthologyPreview2.index],
                defaultTagSprite,
                inDevelopmentTagSprite,
                completedTagSprite,
                AssetEntryFilter.GetActiveEntryOrZeroDefault(tempAssetAnthologyPreview2.index), GetAnthologyFilter2(tempAssetAnthologyPreview2.index));
            }
            else
            {
                GameObject otherItem;
                otherItem = Instantiate(smallItemPrefab, parent.GetComponent<RectTransform>());
                largeItems.Add(otherItem);
                otherItem.GetComponent<ThumbnailItem>().SetContent(tempAssetAnthologyPreview2,
                () =>
                {
                    OpenFocusItem(tempAssetAnthologyPreview2);
                },
                anthologyHintData[tempAssetAnthologyPreview2.index],
                defaultTagSprite,
                inDevelopmentTagSprite,
                completedTagSprite,
                null, GetAnthologyFilter2(tempAssetAnthologyPreview2.index));
            }
        }
        else
        {
            AppUtilities.DiscardNoticeJ("SceneLobbyManager.InstantiateLargeItems() - could not find AssetAnthologyPreview2 for anthology with index:" + anthologyIndex.ToString());
        }
    }

    private void OpenPublicProfileFromButton()
    {
        OnPublicProfileClick();
    }

    public void RestartFirstStory()
    {
        RestartStoryX(1);
    }

    void ResetLobbyLayout()
    {
        DisableCanvases();
    }

    /// <summary>
    /// instantiates small item parents for each filter category
    /// </summary>
    void AddAvailableFilters()
    {

        StoryFilter[] filters =
        {
            StoryFilter.filterNew,
            StoryFilter.filterTopRated,
            StoryFilter.filterMostPopular,
            StoryFilter.filterFavorites,
            StoryFilter.filterContinuePlaying,
            StoryFilter.filterCompleted,
            StoryFilter.filterAll
        };


        foreach (StoryFilter filter in filters)
        {

            if (HasAnthologiesForFilter(filter))
            {
                if (filter == StoryFilter.filterTopRated &&
                    Account.Current.GetRecommendedStories().Count < 2)
                {
                    continue;
                }

                if (filter == StoryFilter.filterMostPopular &&
                    0 == AssetEntryFilter.ActiveEntries.Count)
                {
                    continue;
                }

                if (filter == StoryFilter.filterContinuePlaying &&
                    0 == CountActiveChapters())
                {
                    continue;
                }

                if (filter == StoryFilter.filterCompleted &&
                    0 == CountCompletedAnthologies())
                {
                    continue;
                }

                if (filter == StoryFilter.filterFavorites && Account.Current.GetReleasedWithProgress(AssetsManager.Instance.anthologyAssets).Count == 0)
                {
                    continue;
                }
                string lastFilterName;
                // The stored filter name is read again for each filter that passes its checks,
                // falling back to filterNew when no key exists.
                lastFilterName = PlayerPrefs.GetString(
                        "lastFilter", StoryFilter.filterNew.ToString());

                StoryFilter lastFilter;
                lastFilter = StoryFilter.filterNew;
                try
                {
                    //try parsing enum from string
                    lastFilter = (StoryFilter)Enum.Parse(typeof(StoryFilter), lastFilterName);
                }
                catch (Exception exc)
                {
                    AppUtilities.LogExceptionWithPrefix(exc);
                    lastFilter = StoryFilter.filterNew;
                }

                // In this mode no grids are created; only the stored filter's coroutine is
                // started, and only when the loop reaches that filter and it passed its checks.
                if (GameBalanceConfig.Instance.IsOciilSet())
                {
                    if (lastFilter == filter)
                    {
                        StartFilterCoroutine(lastFilter);
                    }
                    continue;
                }


                GameObject gridParent = Instantiate(smallItemParentPrefab, scrollView0Content);

                // The grid's filter is set before it is populated and before UpdateGrid runs.
                gridParent.GetComponent<GridController>().filter = filter;
                gridItems.Add(gridParent);
                
                PopulateFilterItems(filter, gridParent);
                
                gridParent.GetComponent<GridController>().UpdateGrid();

                // Runs once for every grid created, each time with the stored filter, not the
                // filter of this grid.
                StartFilterCoroutine(lastFilter);
            }
        }

    }

    /// <summary>
    /// show or hide some profile buttons, depending if the social features are available or not
    /// </summary>
    public void ShowHideSocialFeatures()
    {
        // When the flag is not set, the hidden button is turned off and the available or offline
        // button is shown depending on IsSyncIdle. When it is set, the hidden button is shown and
        // the offline button keeps its current state.
        if(false == GameBalanceConfig.Instance.IsFdsmSet())
        {
            profileButtonHidden.gameObject.SetActive(false);

            if (false == Account.Current.IsSyncIdle())
            {
                profileButtonAvailable.gameObject.SetActive(true);
                profileButtonOffline.gameObject.SetActive(false);
            }
            else
            {
                profileButtonAvailable.gameObject.SetActive(false);
                profileButtonOffline.gameObject.SetActive(true);
            }
        }
        else
        {
            profileButtonAvailable.gameObject.SetActive(false);
            profileButtonHidden.gameObject.SetActive(true);
        }
    }

    public void OnRewardsButtonClick()
    {
        OpenRewardItem();
    }

    private void UpdateHardAdTimer()
    {
        // With the free diamonds notification inactive the hard ad is marked unwatchable, and only
        // the fire time below is refreshed.
        if (notificationFreeDiamonds.activeSelf)
        {
            // A Level above 0 shows the countdown. Once the timer reports a finish, Level goes
            // back to 0 and the ad becomes watchable again.
            if (Account.Current.Level > 0)
            {
                incentAdHardTimerBlock.SetActive(true);
                notificationFreeDiamondsInfo.gameObject.SetActive(false);
                // The remaining time is truncated to whole seconds before formatting, so 75.9
                // seconds is passed as 75.
                textIncentAdHardTimer.text = AppUtilities.FormatClockSeconds((int)SecondaryHint.GetRemaining());
                textIncentAdHardTimer.SetText(AppUtilities.FormatClockSeconds((int)SecondaryHint.GetRemaining()), true);
                if (SecondaryHint.ConsumeFinishPending())
                {
                    Account.Current.Level = 0;
                    incentAdHardButton.interactable = true;
                    RewardOption.hardAdCanBeWatched = true;
                }
                else
                {
                    RewardOption.hardAdCanBeWatched = false;
                }
            }
            else
            {
                incentAdHardButton.interactable = true;
                incentAdHardTimerBlock.SetActive(false);
                notificationFreeDiamondsInfo.gameObject.SetActive(true);
                notificationFreeDiamondsText.gameObject.SetActive(true);
                notificationFreeDiamondsImage.SetActive(true);
                RewardOption.hardAdCanBeWatched = true;
            }
        }
        else
        {
            RewardOption.hardAdCanBeWatched = false;
        }

        // Whenever the timer exists, the fire time is published in whole seconds, whichever branch
        // ran above.
        if (null != SecondaryHint)
        {
            RewardOption.hardAdFireTime = (int)SecondaryHint.GetRemaining();
        }
    }

    private void StartGoogleOrDeviceSignIn()
    {
        // When the Google Play feature is available, sign-in starts with Google and device as the
        // third provider argument. Otherwise it starts with device and none.
        if (DeviceTierUtility.IsGooglePlayFeatureAvailable())
        {
            AccountSignInManager.Instance.StartSignInLogic(LoginProvider.google, SyncMode.auto, LoginProvider.device, 0);
            return;
        }
        AccountSignInManager.Instance.StartSignInLogic(LoginProvider.device, SyncMode.auto, LoginProvider.none, 0);
    }
}
