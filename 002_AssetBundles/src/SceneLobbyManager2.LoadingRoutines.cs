/*
 * Lobby-scene coroutines that load assets, pace startup, switch filter grids and animate focus
 * items. The two loaders wait for AssetsManager to go idle, queue asset bundle downloads, set up
 * the shared loading progress snapshot, then start the queue and return, leaving the outcome to
 * the success or failure callbacks. LobbyStartupSequence runs the post-load steps with fixed
 * delays. The filter, transition and grid routines share gridItems, the isFocusAnimating flag and
 * the logo background objects with the rest of the class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using UnityEngine.EventSystems;
using Random = UnityEngine.Random;
using UnityEngine.Networking;
using UnityEngine.Purchasing;

public partial class SceneLobbyManager2 : MonoBehaviour {
    IEnumerator ChapterLoadRoutine()
    {
        // Clears the progress batch and shows the progress overlay before waiting a frame.
        AssetsManager.Instance.GetLoadingProgressSnapshot().SetBatchSizeClear(0);
        CommonUserInterface.Instance.ShowConnectingAnimationWithProgress(96);
        yield return new WaitForEndOfFrame();

        // Polls every 0.05 s until the manager is idle, so this queue is not mixed into a running
        // batch; it waits indefinitely if the manager never goes idle.
        while (AssetsManager.Instance.IsBusy())
        {
            AppUtilities.IgnoreMessageA("SceneLobbyManager2.OpenWheelOfFortuneCdn(): AssetsManager.Instance.IsBusy()");
            yield return new WaitForSeconds(0.05f);
        }

        AssetsManager.Instance.QueueAssetBundleDownload(AssetBundleKind.AssetBundleProfileData4, 0, -1,
            DownloadProceedMode.startDownloadAndProceed, false, false, false, null, -1, false, "", false, false);
        // The rate and range must be set before DownloadQueuedAssetBundles starts, because the
        // overlay reads this snapshot while the download runs.
        AssetsManager.Instance.GetLoadingProgressSnapshot().ApplyRatePresetFast(SpeedLevel.Fast);
        AssetsManager.Instance.GetLoadingProgressSnapshot().SetValueRange(0f, 1f);
        // The coroutine ends here without waiting for the download; the result arrives through the
        // wheel data callbacks.
        AssetsManager.Instance.DownloadQueuedAssetBundles(onLobbyWheelDataCdnSuccess, onLobbyWheelDataCdnFailed, false);
    }
	
    IEnumerator PublicProfileLoader()
    {
        // Reset on every open, so a new profile view starts with collected cards collapsed.
        ProfileItem2.expandCollectedCardsByDefault = false;

        AssetsManager.Instance.GetLoadingProgressSnapshot().SetBatchSizeClear(0);
        CommonUserInterface.Instance.ShowConnectingAnimationWithProgress(96);
        yield return new WaitForEndOfFrame();

        while (AssetsManager.Instance.IsBusy())
        {
            AppUtilities.IgnoreMessageA("SceneLobbyManager2.OpenPublicProfile(): AssetsManager.Instance.IsBusy()");
            yield return new WaitForSeconds(0.05f);
        }

        int selectedLanguage = (int)LanguageManager.SharedInstance.GetSelectedLanguage();

        // Only language values 0 and 1 keep their own localized bundle; any higher value, for
        // example 3, falls back to index 0.
        if (selectedLanguage > 1)
            selectedLanguage = 0;

        // avatar localization
        AssetsManager.Instance.QueueAssetBundleDownload(AssetBundleKind.AssetBundleProfileDataLocalized, selectedLanguage, -1, DownloadProceedMode.finishDownloadAndProceed, false, false, false, null, -1, false, "", false, false);
        // avatar base
        AssetsManager.Instance.QueueAssetBundleDownload(AssetBundleKind.AssetBundleProfileData, 0, -1, DownloadProceedMode.finishDownloadAndProceed, false, false, false, null, -1, false, "", false, false);

        // profile cosmetic packs
        if (AssetsManager.Instance.lobbyDataAsset != null)
        {
            // Separate cosmetic packs are queued only when this flag is off and lobby data is
            // loaded; a null lobbyDataAsset skips them.
            if (!AssetsManager.Instance.lobbyDataAsset.fallbackToProfileDataIcons)
            {
                // The bound is inclusive, so a maxAnthologyIndex of 2 queues packs 0, 1 and 2.
                for (int i = 0; i < AssetsManager.Instance.lobbyDataAsset.maxAnthologyIndex + 1; i++)
                {
                    AssetsManager.Instance.QueueAssetBundleDownload(AssetBundleKind.AssetBundleProfilePack, i, -1,
                        DownloadProceedMode.startDownloadAndProceed, false, false, false, null, -1, false, "", false, false);
                }
            }
        }
        // load icons for unified cosmetics
        for (int i = 0; i < AssetsManager.Instance.anthologyAssets.Count; i++)
        {
            // Null anthology slots are skipped, and the bundle index comes from each header rather
            // than from the list position i.
            if (AssetsManager.Instance.anthologyAssets[i] != null)
            {
                if (AssetsManager.Instance.anthologyAssets[i].header.enableIconsPack)
                {
                    AssetsManager.Instance.QueueAssetBundleDownload(AssetBundleKind.AssetBundleIconsPack, AssetsManager.Instance.anthologyAssets[i].header.GetResolvedAssetsIndex(), -1, DownloadProceedMode.startDownloadAndProceed, false, false, false, null, -1, false, "", false, false);
                }
            }
        }

        AssetsManager.Instance.QueueAssetBundleDownload(AssetBundleKind.AssetBundleProfileData2, 0, -1,
            DownloadProceedMode.startDownloadAndProceed, false, false, false, null, -1, false, "", false, false);
        AssetsManager.Instance.QueueAssetBundleDownload(AssetBundleKind.AssetBundleProfileData3, 0, -1,
            DownloadProceedMode.startDownloadAndProceed, false, false, false, null, -1, false, "", false, false);

        // Uses the slow rate preset, where the single-bundle chapter load uses the fast one.
        AssetsManager.Instance.GetLoadingProgressSnapshot().ApplyRatePresetFast(SpeedLevel.Slow);
        AssetsManager.Instance.GetLoadingProgressSnapshot().SetValueRange(0f, 1f);

        AssetsManager.Instance.DownloadQueuedAssetBundles(onLobbyProfileDataCdnSuccess, onLobbyProfileDataCdnFailed, false);
    }

    IEnumerator LobbyStartupSequence()
    {
        // The init calls are wrapped so that a failure is logged and the timed sequence below
        // still runs; C# does not allow yield inside a try that has a catch, so the waits follow
        // the block.
        try
        {
            LobbyTopMatchSelectorManager.InitializeInstance();
            if (LobbyTopMatchSelectorManager.InstanceInitialized())
            {
                LobbyTopMatchSelectorManager.UnlockThemeChange();
                if (!LobbyTopMatchSelectorManager.Instance.IsAvatarPrefsDataInitialized())
                {
                    LobbyTopMatchSelectorManager.Instance.UpdatePlayerPrefsWithAvatarData(false);
                }
            }
        }
        catch (Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }
        // The fixed waits in this routine add up to 3.55 s before the logo backgrounds are hidden.
        yield return new WaitForSeconds(0.2f);

        heartsParticles.Stop();
        yield return new WaitForSeconds(0.1f);

        CommonUserInterface.Instance.HideConnectingAnimation();
        yield return new WaitForSeconds(1f);

        disclaimerImpers.gameObject.SetActive(false);
        PreInitializeThumbnailsPart1();
        yield return new WaitForSeconds(0.25f);

        // The focused preview is reopened once after returning from a finished chapter, and the
        // flag is cleared so it does not reopen on later startups.
        if (returnedFromCompletedStoryChapter)
        {
            OpenFocusItem(focusedPreview);
            returnedFromCompletedStoryChapter = false;
        }
        scrollView2Controller.StartFiltersAnimation();
        // Started as its own coroutine and not awaited; the 2 s wait below does not depend on it.
        StartCoroutine(DownloadMissingLowPreview2Assets());
        yield return new WaitForSeconds(2f);

        logoBackgroundNew.gameObject.SetActive(false);
        logoBackgroundMask.gameObject.SetActive(false);
    }

    IEnumerator FilterHighlightRoutine(Transform centerFilterItem)
    {
        // Waits to the end of the frame before marking the filter active.
        yield return new WaitForEndOfFrame();

        if (centerFilterItem != null)
        {
            centerFilterItem.GetComponent<FilterItem>().SetActiveFilter(true);
        }
    }

    IEnumerator FilterGridRefreshRoutine(StoryFilter filter)
    {
        // Only the top-rated filter shows the setup button and sets isFocusAnimating.
        if (filter == StoryFilter.filterTopRated)
        {
            recommendedSetupButton.SetActive(true);
            isFocusAnimating = true;
        }
        else
        {
            recommendedSetupButton.SetActive(false);
            isFocusAnimating = false;
        }

        // A grid for a filter is built on first use, only while IsOciilSet returns true, and the
        // Exists check keeps each filter to one grid.
        if (GameBalanceConfig.Instance.IsOciilSet() && !gridItems.Exists(item => item.GetComponent<GridController>().filter == filter))
        {
            GameObject gridItem = Instantiate(smallItemParentPrefab, scrollView0Content);
            gridItem.GetComponent<GridController>().filter = filter;
            gridItems.Add(gridItem);
            PopulateFilterItems(filter, gridItem);
            gridItem.GetComponent<GridController>().UpdateGrid();
            // The grid must be filled and updated before its height is read, or the rect would be
            // sized for an empty grid.
            float gridHeight = gridItem.GetComponent<GridController>().GetGridHeight();
            LayoutHelper.AdjustFilterRect(gridItem.GetComponent<RectTransform>(), gridHeight);
        }
        yield return new WaitForEndOfFrame();

        // All grids are hidden first and then the matching one is shown; if none was built for
        // this filter, every grid stays hidden.
        foreach (GameObject item in gridItems)
        {
            if (item.activeSelf)
            {
                item.SetActive(false);
            }
        }
        foreach (GameObject item in gridItems)
        {
            if (item.GetComponent<GridController>().filter == filter)
            {
                item.SetActive(true);
            }
        }
    }

    IEnumerator BackgroundTransitionRoutine(GameObject focusItem, float timeOfTransition, bool updateAlpha, GameObject background)
    {
        float elapsedTime = 0f;
        RectTransform targetRect = focusItem.GetComponent<RectTransform>();
        Vector3 startScale = targetRect.localScale;

        // elapsedTime grows before progress is computed, so the last step can pass 1, and Lerp
        // clamps it. With a 0.5 s transition and 0.2 s frames, progress runs 0.4, 0.8, 1.2
        // (clamped to 1), and the loop stops at 0.6 s.
        while (elapsedTime <= timeOfTransition)
        {
            elapsedTime += Time.deltaTime;
            float progress = elapsedTime / timeOfTransition;
            if (updateAlpha)
            {
                background.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(0f, 1f, progress);
            }
            // The target scale is recomputed every frame from NarrowScreenScaler, so it follows
            // the current screen.
            targetRect.localScale = Vector3.Lerp(startScale, NarrowScreenScaler.CalculateNewScaleUtil(new Vector3(1f, 1f, 1f), 822f, AspectRatioOverride.doNotOverride), progress);
            yield return null;
        }

        logoBackgroundNew.gameObject.SetActive(false);
        logoBackgroundMask.gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs the same scale and alpha steps as BackgroundTransitionRoutine, then resets the profile
    /// item's close button.
    /// </summary>
    IEnumerator FocusItemExitRoutine(GameObject focusItem, float timeOfTransition, bool updateAlpha, GameObject background)
    {
        float elapsedTime = 0f;
        RectTransform targetRect = focusItem.GetComponent<RectTransform>();
        Vector3 startScale = targetRect.localScale;

        while (elapsedTime <= timeOfTransition)
        {
            elapsedTime += Time.deltaTime;
            float progress = elapsedTime / timeOfTransition;
            if (updateAlpha)
            {
                background.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(0f, 1f, progress);
            }
            targetRect.localScale = Vector3.Lerp(startScale, NarrowScreenScaler.CalculateNewScaleUtil(new Vector3(1f, 1f, 1f), 822f, AspectRatioOverride.doNotOverride), progress);
            yield return null;
        }

        logoBackgroundNew.gameObject.SetActive(false);
        logoBackgroundMask.gameObject.SetActive(false);
        // Runs only after the scale has reached its target.
        profileItem2.GetComponent<ProfileItem2>().SetCloseButtonByPageType();
    }

    IEnumerator GridControllerCoroutine(GameObject gridControllerGO)
    {
        yield return new WaitForEndOfFrame();

        // Runs only when the saved filter is favorites; if no key is stored, the default filterNew
        // skips this block.
        if (PlayerPrefs.GetString("lastFilter", StoryFilter.filterNew.ToString()) == StoryFilter.filterFavorites.ToString())
        {
            // Turning the layout group off and on marks it dirty so it rebuilds, and
            // ForceUpdateCanvases then applies the layout at once.
            gridControllerGO.GetComponent<GridLayoutGroup>().enabled = false;
            gridControllerGO.GetComponent<GridLayoutGroup>().enabled = true;
        }
        Canvas.ForceUpdateCanvases();
        yield return null;
    }
}
