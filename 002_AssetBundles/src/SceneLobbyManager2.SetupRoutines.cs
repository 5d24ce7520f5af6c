/*
 * Coroutines that sequence the lobby's asset bundle work: unloading bundles, setting up the avatar
 * bundle folder, queueing downloads and leaving for the transition scene. Several of them first
 * wait for AssetsManager to go idle by polling IsBusy every 0.05 seconds. Downloads are queued one
 * by one and then started together by DownloadQueuedAssetBundles, which reports back through this
 * class's success and failure callbacks. ConnectLobbyState stops running operations and then
 * starts InitializeFolderRoutine. The routines share the lobby's currentAnthology, currentStory,
 * currentStoryHeader and flag fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.Video;
using System;


public partial class SceneLobbyManager2 : MonoBehaviour
{
    #region C#
    /// <summary>
    /// Waits one second, then shows a generic popup built from three localized keys and resumes the
    /// UX.
    /// </summary>
    IEnumerator EmptyIterator()
    {
        yield return new WaitForSeconds(1f);
        CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("saveslotsdeletepos"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint, 0f, 28);
        CommonUserInterface.Instance.ResumeUX();
    }

    IEnumerator CleanupAssetsRoutine()
    {
        // Three end-of-frame yields let the current frame and the next two finish before any
        // bundle is destroyed.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleKeepAlivePack, -1);
        AssetQueries.UnloadAvatarPacks();
        AssetQueries.UnloadAvatarExtensionPacks();
        // The anthology avatar bundle is only destroyed when a scene avatar manager exists at
        // index 0.
        if (AssetsManager.Instance.GetSceneAvatarManager(0) != null)
        {
            AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleAnthologyAvatar, -1);
        }
        // Collecting managed garbage first drops lingering references, so UnloadUnusedAssets can
        // free more of the unloaded bundles' assets.
        GC.Collect();
        Resources.UnloadUnusedAssets();
    }

    IEnumerator ConnectLobbyState()
    {
        // This flag is set before anything else and is not cleared in this coroutine.
        isAwaitingBackend = true;
        AssetsManager.Instance.ForceStopAllOperations();
        yield return new WaitForEndOfFrame();
        // If AssetsManager never stops being busy, this loop keeps polling and the folder setup
        // never starts.
        while (AssetsManager.Instance.IsBusy())
        {
            AppUtilities.IgnoreMessageA("SceneLobbyManager2.PreInitializeAssetBundleFolder(): AssetsManager.Instance.IsBusy()");
            yield return new WaitForSeconds(0.05f);
        }
        // Folder setup runs as its own coroutine, so this one ends right after starting it.
        StartCoroutine(InitializeFolderRoutine());
    }

    IEnumerator InitializeFolderRoutine()
    {
        // The anthology id is the resolved assets index plus one; a resolved index of 0 gives an
        // AnthologyId value of 1.
        AssetsManager.Instance.InitializeAssetBundleFolder((AnthologyId)(currentAnthology.header.GetResolvedAssetsIndex() + 1), AvatarBundleFolderInitializeSuccessEvent, AvatarAssetsDownloadFailedEvent);
        yield return null;
    }

    IEnumerator QueueDownloadsRoutine()
    {
        // Resets the batch size on the progress snapshot and shows a progress animation before
        // anything is queued.
        AssetsManager.Instance.GetLoadingProgressSnapshot().SetBatchSizeClear(0);
        CommonUserInterface.Instance.ShowConnectingAnimationWithProgress(96);
        yield return new WaitForSeconds(0.2f);
        // The anthology's keep-alive pack is queued first and is the only entry here whose fifth
        // argument is true.
        AssetsManager.Instance.QueueAssetBundleDownload(AssetBundleKind.AssetBundleKeepAlivePack, currentAnthology.header.GetResolvedAssetsIndex(), -1, DownloadProceedMode.startDownloadAndProceed, true, false, false, null, -1, false, "", false, false);
        // Avatar packs are queued from four lists in order: default, the account's preferred
        // anthology, avatar screen packs, then avatar screen extension packs. No ids are filtered
        // here, so an id found in two lists is queued twice.
        for (int i = 0; i < currentAnthology.header.defaultAvatarPacks.Count; i++)
        {
            AssetsManager.Instance.QueueAssetBundleDownload(AssetBundleKind.AssetBundleAvatarPack, currentAnthology.header.defaultAvatarPacks[i], -1, DownloadProceedMode.startDownloadAndProceed, false, false, false, null, -1, false, "", false, false);
        }
        for (int i = 0; i < Account.Current.GetPreferredAnthology().AvatarPackIds.Count; i++)
        {
            AssetsManager.Instance.QueueAssetBundleDownload(AssetBundleKind.AssetBundleAvatarPack, Account.Current.GetPreferredAnthology().AvatarPackIds[i], -1, DownloadProceedMode.startDownloadAndProceed, false, false, false, null, -1, false, "", false, false);
        }
        for (int i = 0; i < currentAnthology.header.avatarScreenAvatarPacks.Count; i++)
        {
            AssetsManager.Instance.QueueAssetBundleDownload(AssetBundleKind.AssetBundleAvatarPack, currentAnthology.header.avatarScreenAvatarPacks[i], -1, DownloadProceedMode.startDownloadAndProceed, false, false, false, null, -1, false, "", false, false);
        }
        for (int i = 0; i < currentAnthology.header.avatarScreenAvatarExtensionPacks.Count; i++)
        {
            AssetsManager.Instance.QueueAssetBundleDownload(AssetBundleKind.AssetBundleAvatarExtensionPack, currentAnthology.header.avatarScreenAvatarExtensionPacks[i], -1, DownloadProceedMode.startDownloadAndProceed, false, false, false, null, -1, false, "", false, false);
        }
        // The anthology avatar bundle is queued last and is the only one here using
        // finishDownloadAndProceed.
        AssetsManager.Instance.QueueAssetBundleDownload(AssetBundleKind.AssetBundleAnthologyAvatar, currentAnthology.header.GetResolvedAssetsIndex(), -1, DownloadProceedMode.finishDownloadAndProceed, false, true, false, null, -1, false, "", false, false);
        AssetsManager.Instance.GetLoadingProgressSnapshot().ApplyRatePresetFast(SpeedLevel.Fast);
        AssetsManager.Instance.GetLoadingProgressSnapshot().SetValueRange(0f, 1f);
        // The download rate and a 0 to 1 value range are set on the progress snapshot before the
        // queued downloads start.
        AssetsManager.Instance.DownloadQueuedAssetBundles(AvatarAssetsDownloadSuccessEvent, AvatarAssetsDownloadFailedEvent, false);
        yield return null;
    }

    IEnumerator ShowStorySplashRoutine()
    {
        // Phase is set to 1 before the busy wait and stays 1 if the routine exits early below.
        currentStory.State.Phase = 1;
        CommonUserInterface.Instance.ShowConnectingAnimation(96);
        yield return new WaitForEndOfFrame();
        while (AssetsManager.Instance.IsBusy())
        {
            AppUtilities.IgnoreMessageA("SceneLobbyManager2.ShowStorySplash(): AssetsManager.Instance.IsBusy()");
            yield return new WaitForSeconds(0.05f);
        }

        // A negative body index hides the animation, logs a notice and ends the routine without
        // queueing anything.
        if (currentStory.Data.Index < 0)
        {
            CommonUserInterface.Instance.HideConnectingAnimation();
            AppUtilities.DiscardNoticeJ("SceneLobbyManager.ShowStorySplash() - Body index is negative.");
            yield break;
        }

        // The icons pack is dropped only when the rating prompt is disabled; otherwise it stays
        // loaded.
        if (!DeviceTierUtility.IsRatingPromptEnabled())
        {
            AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleIconsPack, -1);
        }
        // Profile caches are reset before the profile pack is destroyed.
        if (AssetsManager.Instance.profileDataAsset != null)
        {
            AssetsManager.Instance.profileDataAsset.ResetProfileCaches();
        }
        AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleProfilePack, -1);
        AssetsManager.Instance.UnloadPersistentAssetBundles();

        // The anthology slot is only updated when a lookup by the new story slot finds an
        // anthology, so otherwise the previous value remains.
        Account.Current.ActiveSlot = currentStoryHeader.index;
        if (AssetQueries.GetAnthologyByStoryUnsafe(Account.Current.ActiveSlot, false) != null)
        {
            Account.Current.ActiveAnthologySlot = AssetQueries.GetAnthologyByStoryUnsafe(Account.Current.ActiveSlot, false).header.index;
        }

        Account.Current.RecordRecentStory(currentStoryHeader.index);
        FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.cdnActiv.ToString(), DiagnosticEvent.dldStart.ToString(), AnalyticsEvent.cdnLbyToSpl.ToString(), false, false);
        // The day-one event is logged only when less than a day has passed since start and
        // IntroNumber is exactly 1.
        if (Account.Current.GetDaysSinceStart() < 1 && 1 == Account.Current.IntroNumber)
        {
            FirebaseAnalyticsManager.Instance.LogEvent(true, FeatureEvent.d1Ret.ToString(), DiagnosticEvent.d1Board.ToString(), AnalyticsEvent.d1SplashCdnSt.ToString(), true, false);
        }

        if (currentAnthology != null && currentAnthology.header.enableSplashScreenAudio)
        {
            // The bounds check keeps the chapter pack lookup from running past the list; with 3
            // chapter packs, a next index of 3 skips the keep-alive queueing.
            int nextChapterIndex = Account.Current.GetActiveStory2(-1).State.ComputeNextIndexE();
            if (nextChapterIndex < currentStoryHeader.chapterAssetPacks.Count)
            {
                // The skip flag is true when the next chapter's pack asks to skip keep-alive
                // bundles under the default display quality key, or on low-end devices while the
                // primary tier is lowEnd.
                AssetsManager.Instance.QueueAssetBundleDownload(AssetBundleKind.AssetBundleKeepAlivePack, currentAnthology.header.GetResolvedAssetsIndex(), -1, DownloadProceedMode.finishDownloadAndProceed, true, false, false, null, -1, (currentStoryHeader.chapterAssetPacks[nextChapterIndex].skipLoadKeepAliveBundlesForDefaultCompression && DisplayQualityManager.IsDefaultKey()) || (currentStoryHeader.chapterAssetPacks[nextChapterIndex].skipLoadKeepAliveBundlesForLowEndDevices && DeviceTierUtility.GetPrimaryDeviceTier() == GraphicsQualityTier.lowEnd), "", false, false);
            }
        }
        if (currentAnthology != null && currentAnthology.header.enableIconsPack)
        {
            AssetsManager.Instance.QueueAssetBundleDownload(AssetBundleKind.AssetBundleIconsPack, currentAnthology.header.GetResolvedAssetsIndex(), -1, DownloadProceedMode.startDownloadAndProceed, false, false, false, null, -1, false, "", false, false);
        }
        // The story splash is queued last, and CanShowAnthologySplash decides its second-to-last
        // argument.
        AssetsManager.Instance.QueueAssetBundleDownload(AssetBundleKind.AssetBundleStorySplash, currentStoryHeader.index, -1, DownloadProceedMode.finishDownloadAndProceed, false, false, true, null, -1, false, "", CanShowAnthologySplash(currentAnthology), false);

        AssetsManager.Instance.GetLoadingProgressSnapshot().ApplyRatePresetFast(SpeedLevel.Fast);
        // Results arrive through the splash success and failure callbacks, after this coroutine
        // has already returned.
        AssetsManager.Instance.DownloadQueuedAssetBundles(LobbyStoryManagerDownloadSplashScreenSuccess, LobbyStoryManagerDownloadSplashScreenFailed, false);

        // The check only logs a notice; no preview assets are reloaded here.
        if (AssetAnthologyPreview2.isLowVersion && NeedToReloadPreview2Assets())
        {
            AppUtilities.DiscardNoticeB("High/low version preview2 assets scheme will be re-loaded: need to update featured section assets from low to high.");
        }
    }

    /// <summary>
    /// Waits a quarter second and then for the end of the frame before retrying the play click.
    /// </summary>
    IEnumerator ContinueAfterDelayRoutine()
    {
        yield return new WaitForSeconds(0.25f);
        yield return new WaitForEndOfFrame();
        RetryPlayClick();
        yield break;
    }

    /// <summary>
    /// A short delay before finishing the delayed load.
    /// </summary>
    IEnumerator DelayedFinishRoutine()
    {
        yield return new WaitForSeconds(0.05f);
        FinishDelayedLoad();
        yield break;
    }

    /// <summary>
    /// Plays the fireworks particles for two seconds, then stops them.
    /// </summary>
    IEnumerator FilterScrollRoutine2()
    {
        fireworksParticles.Play();
        yield return new WaitForSeconds(2f);
        fireworksParticles.Stop();
        yield break;
    }

    /// <summary>
    /// Waits a quarter second plus the end of the frame before the refresh.
    /// </summary>
    IEnumerator DeferredLobbyRoutine()
    {
        yield return new WaitForSeconds(0.25f);
        yield return new WaitForEndOfFrame();
        OnRefreshRequested();
    }

    IEnumerator ExitToTransitionRoutine()
    {
        // The lobby is marked inactive before any bundle is unloaded.
        lobbyIsActive = false;
        AssetQueries.UnloadAvatarPacks();
        AssetQueries.UnloadAvatarExtensionPacks();
        AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleAnthologyAvatar, -1);
        AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleCutsceneView, -1);

        // The keep-alive pack is kept when splash screen audio is enabled, which matches
        // ShowStorySplashRoutine queueing it in that case. When currentAnthology is null the pack
        // is also kept.
        if (currentAnthology != null && !currentAnthology.header.enableSplashScreenAudio)
        {
            AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleKeepAlivePack, -1);
        }
        // Profile, preview, live event and collectable card bundles are destroyed only when the
        // rating prompt is disabled.
        if (!DeviceTierUtility.IsRatingPromptEnabled())
        {
            AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleProfileData, -1);
            AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleProfileData2, -1);
            AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleProfileData3, -1);
            AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleProfileData4, -1);
            AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleProfileDataLocalized, -1);
            AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleAnthologyPreview2, -1);
            AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleLiveEventContent, -1);
            AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleCollectableCard, -1);
        }

        // After a short delay, cached backend request data is cleared and the transition scene is
        // loaded.
        yield return new WaitForSeconds(0.05f);
        BackendOperationsManager.Instance.CleanCachedRequestsData();
        SceneManager.LoadScene("SceneTransitionFromLobby");
        yield break;
    }

    IEnumerator InitializeFacebookRoutine()
    {
        CommonUserInterface.Instance.ShowConnectingAnimation(96);
        // Waits half a second before initializing the Facebook manager.
        yield return new WaitForSeconds(0.5f);
        FacebookManager.Instance.InitializeFacebookManager();
        // The loop always runs six times but only waits while the manager is not initialized, so
        // at most three extra seconds pass. The settings view opens whether or not initialization
        // succeeded.
        for (int i = 0; i < 6; i++)
        {
            if (!FacebookManager.Instance.IsFacebookManagerInitialized())
            {
                yield return new WaitForSeconds(0.5f);
            }
        }
        CommonUserInterface.Instance.HideConnectingAnimation();
        CommonUserInterface.Instance.ShowSettings(true, false, false);
    }
    #endregion
}
