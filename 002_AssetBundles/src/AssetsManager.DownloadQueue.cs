/*
 * Loads every entry of downloadQueue inside a single Unity coroutine, and keeps the shared
 * loadState and the loadTracker progress count up to date as it goes. It first makes sure the
 * manager is initialized. It then clears earlier assets and sets the variant lists that
 * AssetBundleManager works with. Next it walks the queue in order, building a bundle name and an
 * asset or scene name for each entry from its kind, Index and flags. Each load is either started
 * as a parallel coroutine or run inline after every running load has finished. Story entries also
 * merge loaded story asset pack scenes into a target scene, and the run ends as Success only if
 * nothing set loadState to Failed.
 */
using AssetBundleLoadAssetOperation = AssetBundles.AssetLoader;
using AssetBundleLoadLevelOperation = AssetBundles.SceneLoadOperation;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AssetBundles;
using UnityEngine.SceneManagement;

public partial class AssetsManager : MonoBehaviour
{
    /// <summary>
    /// Must be started with StartCoroutine. It reads downloadQueue by index many times across
    /// yields, including in nested scans from the story branches, and never changes the queue
    /// itself, so the queue should stay as it is until the routine ends. The routine returns no
    /// value: its outcome is left in loadState (Progress, NotInitialized, Failed or Success) and
    /// its progress in loadTracker.
    /// </summary>
    IEnumerator ProcessDownloadQueueRoutine()
    {
        // Set before anything else, so any code that reads loadState sees Progress for the whole
        // run, including the wait for manifest initialization below.
        loadState = StoreInitState.Progress;

        // Each AssetBundleStoryAssetPack entry reserves four more steps on top of its own one. The
        // Story and StoryAssetPackActivate branches advance loadTracker again for every pack they
        // merge, and pack activation also counts a step of its own.
        int extraSteps = 0;
        // Worked example: a queue of six entries, two of which are story asset packs, gives
        // extraSteps of 8, so the batch size set below is 6 + 8 = 14. An empty queue gives a batch
        // size of zero.
        for(int countIndex = 0; countIndex < downloadQueue.Count; countIndex++)
        {
            if (downloadQueue[countIndex].Mode == AssetBundleKind.AssetBundleStoryAssetPack)
                extraSteps += 4;
        }
        // The expected total is fixed here, before any load runs. Branches that find their bundle
        // already loaded call AddCyclesTimerZero(1), so the count still advances for every entry
        // that is skipped.
        loadTracker.SetBatchSizeClear(downloadQueue.Count + extraSteps);
        loadState = StoreInitState.Progress;
        // When IsDirty() reports false, the manager first tries to get ready. If no download is in
        // progress, it runs ManifestInitRoutine to completion. Otherwise it only waits
        // retryIntervalSeconds once, without starting a second initialization.
        if (!IsDirty())
        {
            if (!isDownloading)
                yield return StartCoroutine(ManifestInitRoutine());
            else
                yield return new WaitForSeconds(retryIntervalSeconds);
        }
        // IsDirty() is checked again after that attempt. If it still reports false, the run ends
        // with loadState NotInitialized and no entry is touched, not even by the cleanup that
        // follows.
        if (!IsDirty())
        {
            AppUtilities.DiscardNoticeJ("Critical error, AssetsManager not initialized.");
            loadState = StoreInitState.NotInitialized;
            yield break;
        }
        // Cleanup comes before any load. Each entry with IsLocked set has DestroyAssetBundleAssets
        // called for its kind. A kind that appears in several locked entries is destroyed once per
        // entry.
        CleanseAssetBundleAssets();
        for (int index = 0; index < downloadQueue.Count; index++)
        {
            if (downloadQueue[index].IsLocked)
                DestroyAssetBundleAssets(downloadQueue[index].Mode);
        }

        // Four variant strings, each made of a quality label, a language and a texture key joined
        // by hyphens. The order is: selected language with the ETC key, selected language with the
        // default key, then English with each key. Example with label Q, selected language L, ETC
        // key E and default key D: Q-L-E, Q-L-D, Q-en-E, Q-en-D. If the selected language is
        // English, the second pair repeats the first. Both lists are assigned before the loop, so
        // they are already in place when any load below is created.
        AssetBundleManager.ActiveVariants = new string[]
        {
            DisplayQualityManager.GetHdOrSdLabel()
            + "-"
            + LanguageManager.SharedInstance.GetSelectedLanguage().ToString()
            + "-"
            + DisplayQualityManager.GetEtcKey(),

            DisplayQualityManager.GetHdOrSdLabel()
            + "-"
            + LanguageManager.SharedInstance.GetSelectedLanguage().ToString()
            + "-"
            + DisplayQualityManager.GetDefaultKey(),

            DisplayQualityManager.GetHdOrSdLabel()
            + "-"
            + Language.en.ToString()
            + "-"
            + DisplayQualityManager.GetEtcKey(),

            DisplayQualityManager.GetHdOrSdLabel()
            + "-"
            + Language.en.ToString()
            + "-"
            + DisplayQualityManager.GetDefaultKey()
        };

        // Same layout as the active list, but TextureQuality.sd stands in for the current quality
        // label. With the example values above the list reads sd-L-E, sd-L-D, sd-en-E, sd-en-D.
        // When GetHdOrSdLabel() returns the same text as TextureQuality.sd, both lists hold the
        // same strings.
        AssetBundleManager.FallbackVariants = new string[]
        {
            TextureQuality.sd.ToString()
            + "-"
            + LanguageManager.SharedInstance.GetSelectedLanguage().ToString()
            + "-"
            + DisplayQualityManager.GetEtcKey(),

            TextureQuality.sd.ToString()
            + "-"
            + LanguageManager.SharedInstance.GetSelectedLanguage().ToString()
            + "-"
            + DisplayQualityManager.GetDefaultKey(),

            TextureQuality.sd.ToString()
            + "-"
            + Language.en.ToString()
            + "-"
            + DisplayQualityManager.GetEtcKey(),

            TextureQuality.sd.ToString()
            + "-"
            + Language.en.ToString()
            + "-"
            + DisplayQualityManager.GetDefaultKey()
        };

        // Entries are handled strictly in queue order. An entry may start a parallel load and let
        // the loop move on at once, or it may make the loop wait for all running loads and then
        // run inline. An entry whose Mode matches none of the branches below is passed over
        // without touching loadTracker.
        for (int index = 0; index < downloadQueue.Count; index++)
        {
            // Checked at the start of each pass, because the routine yields between passes and
            // loadState is shared. Once it is Failed, no further entry is started. Loads already
            // started in parallel are not awaited on this exit.
            if (loadState == StoreInitState.Failed)
            {
                AppUtilities.DiscardNoticeJ("Breaking from download operation loop, current operation state is AssetBundleLoadingOperationState.Failed.");
                yield break;
            }
            // For preview entries, the IsLoaded flag is also passed to the loaded check, because
            // that flag changes which bundle name is built below.
            if (downloadQueue[index].Mode == AssetBundleKind.AssetBundleAnthologyPreview2)
            {
                // If the bundle is already loaded, nothing is requested and the else branch
                // advances loadTracker by one, keeping the count in step with the total set before
                // the loop.
                if (!IsAssetBundleLoaded(AssetBundleKind.AssetBundleAnthologyPreview2, downloadQueue[index].Index, downloadQueue[index].IsLoaded))
                {
                    // The base name comes from the kind and Index, with the two other slots set to
                    // -1. IsLoaded and IsReady then pick a suffix, and IsLoaded wins when both are
                    // set.
                    string bundleName = AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.AssetBundleAnthologyPreview2, downloadQueue[index].Index, -1, -1);
                    if (downloadQueue[index].IsLoaded)
                    {
                        // If the base name ends with the Variant text, the MiniVersion text goes
                        // just before it; otherwise it is appended. Example with base N, Variant
                        // text V and MiniVersion text M: NV becomes NMV and N becomes NM. Replace
                        // swaps every occurrence of V in the name, not only the trailing one.
                        if(!bundleName.EndsWith(AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.Variant, -1, -1, -1).ToString()))
                            bundleName += AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.MiniVersion, -1, -1, -1);
                        else
                            bundleName = bundleName.Replace(AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.Variant, -1, -1, -1).ToString(), AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.MiniVersion, -1, -1, -1) + AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.Variant, -1, -1, -1).ToString());
                    }
                    else if (downloadQueue[index].IsReady)
                    {
                        // The same placement rule applies with the LowEndVersion text W: NV
                        // becomes NWV and N becomes NW. With neither flag set, the base name is
                        // used unchanged.
                        if (!bundleName.EndsWith(AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.Variant, -1, -1, -1).ToString()))
                            bundleName += AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.LowEndVersion, -1, -1, -1);
                        else
                            bundleName = bundleName.Replace(AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.Variant, -1, -1, -1).ToString(), AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.LowEndVersion, -1, -1, -1) + AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.Variant, -1, -1, -1).ToString());
                    }

                    // The asset name is built only from kind and Index, so the suffixes added to
                    // the bundle name never change which asset is requested inside it.
                    string assetName = AssetBundleNameFormatter.BuildAssetNameWithPlaceholders(LoadableAsset.AssetAnthologyPreview2, downloadQueue[index].Index, -1, -1);
                    // Uses the Common anthology folder with folder index 0 and asks for an
                    // AssetAnthologyPreview2. The operation is created before the
                    // parallel-or-inline choice below, so on the inline path it already exists
                    // while the loop waits for running loads.
                    AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync(bundleName, AnthologyId.Common.ToString(), 0, assetName, typeof(AssetAnthologyPreview2));

                    // The load runs in parallel only when the entry asks for
                    // startDownloadAndProceed and pendingFolderIndex is below
                    // GetMaxNumberOfRunningLoadOperations(). This kind has no dependency check.
                    // Example: with a maximum of 3 and pendingFolderIndex at 3, the entry takes
                    // the inline path.
                    if (downloadQueue[index].Handle == DownloadProceedMode.startDownloadAndProceed
                        && pendingFolderIndex < GetMaxNumberOfRunningLoadOperations())
                    {
                        AppUtilities.IgnoreMessageA("Starting parallel download:" + bundleName);
                        // StartCoroutine without a yield lets the loop go on to the next entry at
                        // once. DownloadAssetBundleRoutine receives the queue entry, the operation
                        // and the final bundle name with its suffix.
                        StartCoroutine(DownloadAssetBundleRoutine(downloadQueue[index], operation, bundleName));
                    }
                    else
                    {
                        AppUtilities.IgnoreMessageA("Starting non-parallel download:" + bundleName);
                        // The inline path first waits, one frame at a time, until
                        // pendingFolderIndex is zero, so no parallel load is still running when
                        // this entry starts. This wait has no timeout.
                        while (pendingFolderIndex > 0)
                            yield return null;
                        // loadState is read again after the wait, because it may have changed
                        // while the routine was suspended. A Failed state stops the run before
                        // this entry's load begins.
                        if (loadState == StoreInitState.Failed)
                        {
                            AppUtilities.DiscardNoticeJ("Asset bundle load operation failed during parallel mode.");
                            yield break;
                        }
                        else
                        {
                            // Here the load is awaited. The check after it ends the run if
                            // loadState is Failed once this entry's load has finished.
                            yield return StartCoroutine(DownloadAssetBundleRoutine(downloadQueue[index], operation, bundleName));
                            if (loadState == StoreInitState.Failed)
                                yield break;
                        }
                    }
                }
                else
                    loadTracker.AddCyclesTimerZero(1);
            }
            else if (downloadQueue[index].Mode == AssetBundleKind.AssetBundleCollectableCard)
            {
                // Collectable cards use the plain loaded check with kind and Index. The bundle
                // name is used as built, with no version or label suffix.
                if (!IsAssetBundleLoaded(AssetBundleKind.AssetBundleCollectableCard, downloadQueue[index].Index))
                {
                    string bundleName = AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.AssetBundleCollectableCard, downloadQueue[index].Index, -1, -1);
                    string assetName = AssetBundleNameFormatter.BuildAssetNameWithPlaceholders(LoadableAsset.AssetCollectableCard, downloadQueue[index].Index, -1, -1);
                    // Loaded from the Common folder with index 0 as an AssetCollectableCard. The
                    // same Index drives both the bundle name and the asset name.
                    AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync(bundleName, AnthologyId.Common.ToString(), 0, assetName, typeof(AssetCollectableCard));

                    // Same gate as the preview branch: only the request mode and the running-load
                    // limit decide, with no dependency check.
                    if (downloadQueue[index].Handle == DownloadProceedMode.startDownloadAndProceed
                        && pendingFolderIndex < GetMaxNumberOfRunningLoadOperations())
                    {
                        AppUtilities.IgnoreMessageA("Starting parallel download:" + bundleName);
                        StartCoroutine(DownloadAssetBundleRoutine(downloadQueue[index], operation, bundleName));
                    }
                    else
                    {
                        AppUtilities.IgnoreMessageA("Starting non-parallel download:" + bundleName);
                        // Even an entry that asked for parallel loading ends up here when the
                        // limit is reached, and it then waits for every running load, not just for
                        // one free slot.
                        while (pendingFolderIndex > 0)
                            yield return null;
                        if (loadState == StoreInitState.Failed)
                        {
                            AppUtilities.DiscardNoticeJ("Asset bundle load operation failed during parallel mode.");
                            yield break;
                        }
                        else
                        {
                            yield return StartCoroutine(DownloadAssetBundleRoutine(downloadQueue[index], operation, bundleName));
                            if (loadState == StoreInitState.Failed)
                                yield break;
                        }
                    }
                }
                else
                    loadTracker.AddCyclesTimerZero(1);
            }
            else if (downloadQueue[index].Mode == AssetBundleKind.AssetBundleLiveEventContent)
            {
                // The loaded check uses only kind and Index, although the bundle name built below
                // can also depend on Label and IsReady.
                if (!IsAssetBundleLoaded(AssetBundleKind.AssetBundleLiveEventContent, downloadQueue[index].Index))
                {
                    // Live event names take an optional Label and the IsReady flag into account. A
                    // null or empty Label is treated as no label.
                    string bundleName = AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.AssetBundleLiveEventContent, downloadQueue[index].Index, -1, -1);
                    if (downloadQueue[index].Label != null && downloadQueue[index].Label.Length > 0)
                    {
                        // With a label, the label goes before a trailing Variant text, or is
                        // appended when there is none. IsReady adds the LowEndVersion text right
                        // after the label. Example with base N, label X, Variant V, LowEndVersion
                        // W and IsReady set: NV becomes NXWV and N becomes NXW. Without IsReady,
                        // NV becomes NXV and N becomes NX.
                        if (!bundleName.EndsWith(AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.Variant, -1, -1, -1).ToString()))
                        {
                            if (downloadQueue[index].IsReady)
                                bundleName += downloadQueue[index].Label + AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.LowEndVersion, -1, -1, -1);
                            else
                                bundleName += downloadQueue[index].Label;
                        }
                        else
                        {
                            if (downloadQueue[index].IsReady)
                                bundleName = bundleName.Replace(AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.Variant, -1, -1, -1).ToString(), downloadQueue[index].Label + AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.LowEndVersion, -1, -1, -1) + AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.Variant, -1, -1, -1));
                            else
                                bundleName = bundleName.Replace(AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.Variant, -1, -1, -1).ToString(), downloadQueue[index].Label + AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.Variant, -1, -1, -1));
                        }
                    }
                    else
                    {
                        // Without a label, only IsReady changes the name: NV becomes NWV and N
                        // becomes NW. With IsReady clear, the base name is used unchanged.
                        if (!bundleName.EndsWith(AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.Variant, -1, -1, -1).ToString()))
                        {
                            if (downloadQueue[index].IsReady)
                                bundleName += AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.LowEndVersion, -1, -1, -1);
                        }
                        else
                        {
                            if (downloadQueue[index].IsReady)
                                bundleName = bundleName.Replace(AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.Variant, -1, -1, -1).ToString(), AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.LowEndVersion, -1, -1, -1) + AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.Variant, -1, -1, -1).ToString());
                        }
                    }

                    // Neither the asset name nor the load call depends on Label or IsReady.
                    // Entries that differ only in those fields therefore request the same asset
                    // from differently named bundles.
                    string assetName = AssetBundleNameFormatter.BuildAssetNameWithPlaceholders(LoadableAsset.AssetLiveEventContent, downloadQueue[index].Index, -1, -1);
                    AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync(bundleName, AnthologyId.Common.ToString(), 0, assetName, typeof(AssetLiveEventContent));

                    // Same two-part gate as the card branch. The label suffix does not affect
                    // whether the load may run in parallel.
                    if (downloadQueue[index].Handle == DownloadProceedMode.startDownloadAndProceed
                        && pendingFolderIndex < GetMaxNumberOfRunningLoadOperations())
                    {
                        AppUtilities.IgnoreMessageA("Starting parallel download:" + bundleName);
                        StartCoroutine(DownloadAssetBundleRoutine(downloadQueue[index], operation, bundleName));
                    }
                    else
                    {
                        AppUtilities.IgnoreMessageA("Starting non-parallel download:" + bundleName);
                        while (pendingFolderIndex > 0)
                            yield return null;
                        if (loadState == StoreInitState.Failed)
                        {
                            AppUtilities.DiscardNoticeJ("Asset bundle load operation failed during parallel mode.");
                            yield break;
                        }
                        else
                        {
                            yield return StartCoroutine(DownloadAssetBundleRoutine(downloadQueue[index], operation, bundleName));
                            if (loadState == StoreInitState.Failed)
                                yield break;
                        }
                    }
                }
                else
                    loadTracker.AddCyclesTimerZero(1);
            }
            else if (downloadQueue[index].Mode == AssetBundleKind.AssetBundleLobbyData)
            {
                // Lobby data is the first kind here whose parallel path has a third gate, the
                // dependency check below.
                if (!IsAssetBundleLoaded(AssetBundleKind.AssetBundleLobbyData, downloadQueue[index].Index))
                {
                    string bundleName = AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.AssetBundleLobbyData, downloadQueue[index].Index, -1, -1);
                    string assetName = AssetBundleNameFormatter.BuildAssetNameWithPlaceholders(LoadableAsset.AssetLobbyData, downloadQueue[index].Index, -1, -1);
                    AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync(bundleName, AnthologyId.Common.ToString(), 0, assetName, typeof(AssetLobbyData));

                    // Besides the request mode and the running-load limit,
                    // DependenciesLoadedExceptOwnVariant(bundleName) must return true. An entry
                    // whose dependencies are not yet loaded therefore runs only after every
                    // running load has finished.
                    if (downloadQueue[index].Handle == DownloadProceedMode.startDownloadAndProceed
                        && pendingFolderIndex < GetMaxNumberOfRunningLoadOperations()
                        && AssetBundleManager.DependenciesLoadedExceptOwnVariant(bundleName))
                    {
                        AppUtilities.IgnoreMessageA("Starting parallel download:" + bundleName);
                        StartCoroutine(DownloadAssetBundleRoutine(downloadQueue[index], operation, bundleName));
                    }
                    else
                    {
                        AppUtilities.IgnoreMessageA("Starting non-parallel download:" + bundleName);
                        while (pendingFolderIndex > 0)
                            yield return null;
                        if (loadState == StoreInitState.Failed)
                        {
                            AppUtilities.DiscardNoticeJ("Asset bundle load operation failed during parallel mode.");
                            yield break;
                        }
                        else
                        {
                            // The inline load is awaited before the loop moves on, so the next
                            // entry cannot start until this bundle's routine has finished.
                            yield return StartCoroutine(DownloadAssetBundleRoutine(downloadQueue[index], operation, bundleName));
                            if (loadState == StoreInitState.Failed)
                                yield break;
                        }
                    }
                }
                else
                    loadTracker.AddCyclesTimerZero(1);
            }
            else if (downloadQueue[index].Mode == AssetBundleKind.AssetBundleProfileData)
            {
                // Profile data entries follow the lobby data pattern: name built from kind and
                // Index alone, asset of type AssetProfileData from the Common folder.
                if (!IsAssetBundleLoaded(AssetBundleKind.AssetBundleProfileData, downloadQueue[index].Index))
                {
                    string bundleName = AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.AssetBundleProfileData, downloadQueue[index].Index, -1, -1);
                    string assetName = AssetBundleNameFormatter.BuildAssetNameWithPlaceholders(LoadableAsset.AssetProfileData, downloadQueue[index].Index, -1, -1);
                    AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync(bundleName, AnthologyId.Common.ToString(), 0, assetName, typeof(AssetProfileData));

                    // Same three-part gate as the lobby data branch, with the dependency check run
                    // against the Common folder.
                    if (downloadQueue[index].Handle == DownloadProceedMode.startDownloadAndProceed
                        && pendingFolderIndex < GetMaxNumberOfRunningLoadOperations()
                        && AssetBundleManager.DependenciesLoadedExceptOwnVariant(bundleName))
                    {
                        AppUtilities.IgnoreMessageA("Starting parallel download:" + bundleName);
                        StartCoroutine(DownloadAssetBundleRoutine(downloadQueue[index], operation, bundleName));
                    }
                    else
                    {
                        AppUtilities.IgnoreMessageA("Starting non-parallel download:" + bundleName);
                        while (pendingFolderIndex > 0)
                            yield return null;
                        if (loadState == StoreInitState.Failed)
                        {
                            AppUtilities.DiscardNoticeJ("Asset bundle load operation failed during parallel mode.");
                            yield break;
                        }
                        else
                        {
                            yield return StartCoroutine(DownloadAssetBundleRoutine(downloadQueue[index], operation, bundleName));
                            if (loadState == StoreInitState.Failed)
                                yield break;
                        }
                    }
                }
                else
                    loadTracker.AddCyclesTimerZero(1);
            }
            else if (downloadQueue[index].Mode == AssetBundleKind.AssetBundleProfileData2)
            {
                // The second profile data kind differs from the first only in its kind, asset name
                // and requested type AssetProfileData2.
                if (!IsAssetBundleLoaded(AssetBundleKind.AssetBundleProfileData2, downloadQueue[index].Index))
                {
                    string bundleName = AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.AssetBundleProfileData2, downloadQueue[index].Index, -1, -1);
                    string assetName = AssetBundleNameFormatter.BuildAssetNameWithPlaceholders(LoadableAsset.AssetProfileData2, downloadQueue[index].Index, -1, -1);
                    AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync(bundleName, AnthologyId.Common.ToString(), 0, assetName, typeof(AssetProfileData2));

                    // Parallel only when the request mode, the running-load limit and the
                    // dependency check all allow it.
                    if (downloadQueue[index].Handle == DownloadProceedMode.startDownloadAndProceed
                        && pendingFolderIndex < GetMaxNumberOfRunningLoadOperations()
                        && AssetBundleManager.DependenciesLoadedExceptOwnVariant(bundleName))
                    {
                        AppUtilities.IgnoreMessageA("Starting parallel download:" + bundleName);
                        StartCoroutine(DownloadAssetBundleRoutine(downloadQueue[index], operation, bundleName));
                    }
                    else
                    {
                        AppUtilities.IgnoreMessageA("Starting non-parallel download:" + bundleName);
                        while (pendingFolderIndex > 0)
                            yield return null;
                        if (loadState == StoreInitState.Failed)
                        {
                            AppUtilities.DiscardNoticeJ("Asset bundle load operation failed during parallel mode.");
                            yield break;
                        }
                        else
                        {
                            yield return StartCoroutine(DownloadAssetBundleRoutine(downloadQueue[index], operation, bundleName));
                            if (loadState == StoreInitState.Failed)
                                yield break;
                        }
                    }
                }
                else
                    loadTracker.AddCyclesTimerZero(1);
            }
            else if (downloadQueue[index].Mode == AssetBundleKind.AssetBundleProfileData3)
            {
                // The third profile data kind repeats the same steps with its own kind and the
                // requested type AssetProfileData3.
                if (!IsAssetBundleLoaded(AssetBundleKind.AssetBundleProfileData3, downloadQueue[index].Index))
                {
                    string bundleName = AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.AssetBundleProfileData3, downloadQueue[index].Index, -1, -1);
                    string assetName = AssetBundleNameFormatter.BuildAssetNameWithPlaceholders(LoadableAsset.AssetProfileData3, downloadQueue[index].Index, -1, -1);
                    AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync(bundleName, AnthologyId.Common.ToString(), 0, assetName, typeof(AssetProfileData3));

                    if (downloadQueue[index].Handle == DownloadProceedMode.startDownloadAndProceed
                        && pendingFolderIndex < GetMaxNumberOfRunningLoadOperations()
                        && AssetBundleManager.DependenciesLoadedExceptOwnVariant(bundleName))
                    {
                        AppUtilities.IgnoreMessageA("Starting parallel download:" + bundleName);
                        StartCoroutine(DownloadAssetBundleRoutine(downloadQueue[index], operation, bundleName));
                    }
                    else
                    {
                        AppUtilities.IgnoreMessageA("Starting non-parallel download:" + bundleName);
                        while (pendingFolderIndex > 0)
                            yield return null;
                        if (loadState == StoreInitState.Failed)
                        {
                            AppUtilities.DiscardNoticeJ("Asset bundle load operation failed during parallel mode.");
                            yield break;
                        }
                        else
                        {
                            yield return StartCoroutine(DownloadAssetBundleRoutine(downloadQueue[index], operation, bundleName));
                            if (loadState == StoreInitState.Failed)
                                yield break;
                        }
                    }
                }
                else
                    loadTracker.AddCyclesTimerZero(1);
            }
            else if (downloadQueue[index].Mode == AssetBundleKind.AssetBundleProfileData4)
            {
                // The fourth profile data kind repeats the same steps with its own kind and the
                // requested type AssetProfileData4.
                if (!IsAssetBundleLoaded(AssetBundleKind.AssetBundleProfileData4, downloadQueue[index].Index))
                {
                    string bundleName = AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.AssetBundleProfileData4, downloadQueue[index].Index, -1, -1);
                    string assetName = AssetBundleNameFormatter.BuildAssetNameWithPlaceholders(LoadableAsset.AssetProfileData4, downloadQueue[index].Index, -1, -1);
                    AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync(bundleName, AnthologyId.Common.ToString(), 0, assetName, typeof(AssetProfileData4));

                    if (downloadQueue[index].Handle == DownloadProceedMode.startDownloadAndProceed
                        && pendingFolderIndex < GetMaxNumberOfRunningLoadOperations()
                        && AssetBundleManager.DependenciesLoadedExceptOwnVariant(bundleName))
                    {
                        AppUtilities.IgnoreMessageA("Starting parallel download:" + bundleName);
                        StartCoroutine(DownloadAssetBundleRoutine(downloadQueue[index], operation, bundleName));
                    }
                    else
                    {
                        AppUtilities.IgnoreMessageA("Starting non-parallel download:" + bundleName);
                        while (pendingFolderIndex > 0)
                            yield return null;
                        if (loadState == StoreInitState.Failed)
                        {
                            AppUtilities.DiscardNoticeJ("Asset bundle load operation failed during parallel mode.");
                            yield break;
                        }
                        else
                        {
                            yield return StartCoroutine(DownloadAssetBundleRoutine(downloadQueue[index], operation, bundleName));
                            if (loadState == StoreInitState.Failed)
                                yield break;
                        }
                    }
                }
                else
                    loadTracker.AddCyclesTimerZero(1);
            }
            else if (downloadQueue[index].Mode == AssetBundleKind.AssetBundleProfileDataLocalized)
            {
                // The localized profile data bundle gets no language text in this branch. Its name
                // is built from kind and Index only, like the other profile kinds.
                if (!IsAssetBundleLoaded(AssetBundleKind.AssetBundleProfileDataLocalized, downloadQueue[index].Index))
                {
                    string bundleName = AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.AssetBundleProfileDataLocalized, downloadQueue[index].Index, -1, -1);
                    string assetName = AssetBundleNameFormatter.BuildAssetNameWithPlaceholders(LoadableAsset.AssetProfileDataLocalized, downloadQueue[index].Index, -1, -1);
                    AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync(bundleName, AnthologyId.Common.ToString(), 0, assetName, typeof(AssetProfileDataLocalized));

                    if (downloadQueue[index].Handle == DownloadProceedMode.startDownloadAndProceed
                        && pendingFolderIndex < GetMaxNumberOfRunningLoadOperations()
                        && AssetBundleManager.DependenciesLoadedExceptOwnVariant(bundleName))
                    {
                        AppUtilities.IgnoreMessageA("Starting parallel download:" + bundleName);
                        StartCoroutine(DownloadAssetBundleRoutine(downloadQueue[index], operation, bundleName));
                    }
                    else
                    {
                        AppUtilities.IgnoreMessageA("Starting non-parallel download:" + bundleName);
                        while (pendingFolderIndex > 0)
                            yield return null;
                        if (loadState == StoreInitState.Failed)
                        {
                            AppUtilities.DiscardNoticeJ("Asset bundle load operation failed during parallel mode.");
                            yield break;
                        }
                        else
                        {
                            yield return StartCoroutine(DownloadAssetBundleRoutine(downloadQueue[index], operation, bundleName));
                            if (loadState == StoreInitState.Failed)
                                yield break;
                        }
                    }
                }
                else
                    loadTracker.AddCyclesTimerZero(1);
            }
            else if (downloadQueue[index].Mode == AssetBundleKind.AssetBundleHeadersPack)
            {
                // Header packs follow the same load-or-skip pattern: a loaded bundle only advances
                // the tracker, and a missing one is requested as an AssetHeadersPack.
                if (!IsAssetBundleLoaded(AssetBundleKind.AssetBundleHeadersPack, downloadQueue[index].Index))
                {
                    string bundleName = AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.AssetBundleHeadersPack, downloadQueue[index].Index, -1, -1);
                    string assetName = AssetBundleNameFormatter.BuildAssetNameWithPlaceholders(LoadableAsset.AssetHeadersPack, downloadQueue[index].Index, -1, -1);
                    AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync(bundleName, AnthologyId.Common.ToString(), 0, assetName, typeof(AssetHeadersPack));

                    // The three-part gate applies here too, so a header pack with unloaded
                    // dependencies waits for all running loads before it starts.
                    if (downloadQueue[index].Handle == DownloadProceedMode.startDownloadAndProceed
                        && pendingFolderIndex < GetMaxNumberOfRunningLoadOperations()
                        && AssetBundleManager.DependenciesLoadedExceptOwnVariant(bundleName))
                    {
                        AppUtilities.IgnoreMessageA("Starting parallel download:" + bundleName);
                        StartCoroutine(DownloadAssetBundleRoutine(downloadQueue[index], operation, bundleName));
                    }
                    else
                    {
                        AppUtilities.IgnoreMessageA("Starting non-parallel download:" + bundleName);
                        while (pendingFolderIndex > 0)
                            yield return null;
                        if (loadState == StoreInitState.Failed)
                        {
                            AppUtilities.DiscardNoticeJ("Asset bundle load operation failed during parallel mode.");
                            yield break;
                        }
                        else
                        {
                            yield return StartCoroutine(DownloadAssetBundleRoutine(downloadQueue[index], operation, bundleName));
                            if (loadState == StoreInitState.Failed)
                                yield break;
                        }
                    }
                }
                else
                    loadTracker.AddCyclesTimerZero(1);
            }
            else if (downloadQueue[index].Mode == AssetBundleKind.AssetBundleHeadersPack2)
            {
                // The second header pack kind repeats the first with its own kind and the
                // requested type AssetHeadersPack2.
                if (!IsAssetBundleLoaded(AssetBundleKind.AssetBundleHeadersPack2, downloadQueue[index].Index))
                {
                    string bundleName = AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.AssetBundleHeadersPack2, downloadQueue[index].Index, -1, -1);
                    string assetName = AssetBundleNameFormatter.BuildAssetNameWithPlaceholders(LoadableAsset.AssetHeadersPack2, downloadQueue[index].Index, -1, -1);
                    AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync(bundleName, AnthologyId.Common.ToString(), 0, assetName, typeof(AssetHeadersPack2));

                    if (downloadQueue[index].Handle == DownloadProceedMode.startDownloadAndProceed
                        && pendingFolderIndex < GetMaxNumberOfRunningLoadOperations()
                        && AssetBundleManager.DependenciesLoadedExceptOwnVariant(bundleName))
                    {
                        AppUtilities.IgnoreMessageA("Starting parallel download:" + bundleName);
                        StartCoroutine(DownloadAssetBundleRoutine(downloadQueue[index], operation, bundleName));
                    }
                    else
                    {
                        AppUtilities.IgnoreMessageA("Starting non-parallel download:" + bundleName);
                        while (pendingFolderIndex > 0)
                            yield return null;
                        if (loadState == StoreInitState.Failed)
                        {
                            AppUtilities.DiscardNoticeJ("Asset bundle load operation failed during parallel mode.");
                            yield break;
                        }
                        else
                        {
                            yield return StartCoroutine(DownloadAssetBundleRoutine(downloadQueue[index], operation, bundleName));
                            if (loadState == StoreInitState.Failed)
                                yield break;
                        }
                    }
                }
                else
                    loadTracker.AddCyclesTimerZero(1);
            }
            else if (downloadQueue[index].Mode == AssetBundleKind.AssetBundleAvatarPack)
            {
                // Avatar packs use the same loaded check, but they load from assetFolder instead
                // of the Common folder.
                if (!IsAssetBundleLoaded(AssetBundleKind.AssetBundleAvatarPack, downloadQueue[index].Index))
                {
                    string bundleName = AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.AssetBundleAvatarPack, downloadQueue[index].Index, -1, -1);
                    string assetName = AssetBundleNameFormatter.BuildAssetNameWithPlaceholders(LoadableAsset.AssetAvatarPack, downloadQueue[index].Index, -1, -1);
                    // The text of assetFolder names the folder and its integer value is passed as
                    // the folder index, where Common-folder kinds pass the text of
                    // AnthologyId.Common and 0.
                    AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync(bundleName, assetFolder.ToString(), (int)assetFolder, assetName, typeof(AssetAvatarPack));

                    // The dependency check is given the same assetFolder index as the load, so
                    // both look at the same folder.
                    if (downloadQueue[index].Handle == DownloadProceedMode.startDownloadAndProceed
                        && pendingFolderIndex < GetMaxNumberOfRunningLoadOperations()
                        && AssetBundleManager.DependenciesLoadedExceptOwnVariant(bundleName, (int)assetFolder))
                    {
                        AppUtilities.IgnoreMessageA("Starting parallel download:" + bundleName);
                        StartCoroutine(DownloadAssetBundleRoutine(downloadQueue[index], operation, bundleName));
                    }
                    else
                    {
                        AppUtilities.IgnoreMessageA("Starting non-parallel download:" + bundleName);
                        while (pendingFolderIndex > 0)
                            yield return null;
                        if (loadState == StoreInitState.Failed)
                        {
                            AppUtilities.DiscardNoticeJ("Asset bundle load operation failed during parallel mode.");
                            yield break;
                        }
                        else
                        {
                            yield return StartCoroutine(DownloadAssetBundleRoutine(downloadQueue[index], operation, bundleName));
                            if (loadState == StoreInitState.Failed)
                                yield break;
                        }
                    }
                }
                else
                    loadTracker.AddCyclesTimerZero(1);
            }
            else if (downloadQueue[index].Mode == AssetBundleKind.AssetBundleKeepAlivePack)
            {
                // Keep-alive packs use the Common folder and the three-part gate, like the header
                // packs.
                if (!IsAssetBundleLoaded(AssetBundleKind.AssetBundleKeepAlivePack, downloadQueue[index].Index))
                {
                    string bundleName = AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.AssetBundleKeepAlivePack, downloadQueue[index].Index, -1, -1);
                    string assetName = AssetBundleNameFormatter.BuildAssetNameWithPlaceholders(LoadableAsset.AssetKeepAlivePack, downloadQueue[index].Index, -1, -1);
                    AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync(bundleName, AnthologyId.Common.ToString(), 0, assetName, typeof(AssetKeepAlivePack));

                    if (downloadQueue[index].Handle == DownloadProceedMode.startDownloadAndProceed
                        && pendingFolderIndex < GetMaxNumberOfRunningLoadOperations()
                        && AssetBundleManager.DependenciesLoadedExceptOwnVariant(bundleName))
                    {
                        AppUtilities.IgnoreMessageA("Starting parallel download:" + bundleName);
                        StartCoroutine(DownloadAssetBundleRoutine(downloadQueue[index], operation, bundleName));
                    }
                    else
                    {
                        AppUtilities.IgnoreMessageA("Starting non-parallel download:" + bundleName);
                        while (pendingFolderIndex > 0)
                            yield return null;
                        if (loadState == StoreInitState.Failed)
                        {
                            AppUtilities.DiscardNoticeJ("Asset bundle load operation failed during parallel mode.");
                            yield break;
                        }
                        else
                        {
                            yield return StartCoroutine(DownloadAssetBundleRoutine(downloadQueue[index], operation, bundleName));
                            if (loadState == StoreInitState.Failed)
                                yield break;
                        }
                    }
                }
                else
                    loadTracker.AddCyclesTimerZero(1);
            }
            else if (downloadQueue[index].Mode == AssetBundleKind.AssetBundleIconsPack)
            {
                // Icons packs skip the dependency check, like the preview, card and live event
                // kinds.
                if (!IsAssetBundleLoaded(AssetBundleKind.AssetBundleIconsPack, downloadQueue[index].Index))
                {
                    string bundleName = AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.AssetBundleIconsPack, downloadQueue[index].Index, -1, -1);
                    string assetName = AssetBundleNameFormatter.BuildAssetNameWithPlaceholders(LoadableAsset.AssetIconsPack, downloadQueue[index].Index, -1, -1);
                    AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync(bundleName, AnthologyId.Common.ToString(), 0, assetName, typeof(AssetIconsPack));

                    // Only the request mode and the running-load limit decide for icons packs.
                    if (downloadQueue[index].Handle == DownloadProceedMode.startDownloadAndProceed
                        && pendingFolderIndex < GetMaxNumberOfRunningLoadOperations())
                    {
                        AppUtilities.IgnoreMessageA("Starting parallel download:" + bundleName);
                        StartCoroutine(DownloadAssetBundleRoutine(downloadQueue[index], operation, bundleName));
                    }
                    else
                    {
                        AppUtilities.IgnoreMessageA("Starting non-parallel download:" + bundleName);
                        while (pendingFolderIndex > 0)
                            yield return null;
                        if (loadState == StoreInitState.Failed)
                        {
                            AppUtilities.DiscardNoticeJ("Asset bundle load operation failed during parallel mode.");
                            yield break;
                        }
                        else
                        {
                            yield return StartCoroutine(DownloadAssetBundleRoutine(downloadQueue[index], operation, bundleName));
                            if (loadState == StoreInitState.Failed)
                                yield break;
                        }
                    }
                }
                else
                    loadTracker.AddCyclesTimerZero(1);
            }
            else if (downloadQueue[index].Mode == AssetBundleKind.AssetBundleProfilePack)
            {
                // Profile packs also skip the dependency check, unlike the profile data kinds
                // above.
                if (!IsAssetBundleLoaded(AssetBundleKind.AssetBundleProfilePack, downloadQueue[index].Index))
                {
                    string bundleName = AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.AssetBundleProfilePack, downloadQueue[index].Index, -1, -1);
                    string assetName = AssetBundleNameFormatter.BuildAssetNameWithPlaceholders(LoadableAsset.AssetProfilePack, downloadQueue[index].Index, -1, -1);
                    AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync(bundleName, AnthologyId.Common.ToString(), 0, assetName, typeof(AssetProfilePack));

                    // Two-part gate: an entry asking to proceed goes parallel whenever the limit
                    // has room.
                    if (downloadQueue[index].Handle == DownloadProceedMode.startDownloadAndProceed
                        && pendingFolderIndex < GetMaxNumberOfRunningLoadOperations())
                    {
                        AppUtilities.IgnoreMessageA("Starting parallel download:" + bundleName);
                        StartCoroutine(DownloadAssetBundleRoutine(downloadQueue[index], operation, bundleName));
                    }
                    else
                    {
                        AppUtilities.IgnoreMessageA("Starting non-parallel download:" + bundleName);
                        while (pendingFolderIndex > 0)
                            yield return null;
                        if (loadState == StoreInitState.Failed)
                        {
                            AppUtilities.DiscardNoticeJ("Asset bundle load operation failed during parallel mode.");
                            yield break;
                        }
                        else
                        {
                            yield return StartCoroutine(DownloadAssetBundleRoutine(downloadQueue[index], operation, bundleName));
                            if (loadState == StoreInitState.Failed)
                                yield break;
                        }
                    }
                }
                else
                    loadTracker.AddCyclesTimerZero(1);
            }
            else if (downloadQueue[index].Mode == AssetBundleKind.AssetBundleAvatarExtensionPack)
            {
                // Avatar extension packs load from assetFolder, like avatar packs, and ask for
                // type AssetAvatarExtensionPack.
                if (!IsAssetBundleLoaded(AssetBundleKind.AssetBundleAvatarExtensionPack, downloadQueue[index].Index))
                {
                    string bundleName = AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.AssetBundleAvatarExtensionPack, downloadQueue[index].Index, -1, -1);
                    string assetName = AssetBundleNameFormatter.BuildAssetNameWithPlaceholders(LoadableAsset.AssetAvatarExtensionPack, downloadQueue[index].Index, -1, -1);
                    AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync(bundleName, assetFolder.ToString(), (int)assetFolder, assetName, typeof(AssetAvatarExtensionPack));

                    // The dependency check uses the assetFolder index here as well, matching the
                    // folder passed to the load.
                    if (downloadQueue[index].Handle == DownloadProceedMode.startDownloadAndProceed
                        && pendingFolderIndex < GetMaxNumberOfRunningLoadOperations()
                        && AssetBundleManager.DependenciesLoadedExceptOwnVariant(bundleName, (int)assetFolder))
                    {
                        AppUtilities.IgnoreMessageA("Starting parallel download:" + bundleName);
                        StartCoroutine(DownloadAssetBundleRoutine(downloadQueue[index], operation, bundleName));
                    }
                    else
                    {
                        AppUtilities.IgnoreMessageA("Starting non-parallel download:" + bundleName);
                        while (pendingFolderIndex > 0)
                            yield return null;
                        if (loadState == StoreInitState.Failed)
                        {
                            AppUtilities.DiscardNoticeJ("Asset bundle load operation failed during parallel mode.");
                            yield break;
                        }
                        else
                        {
                            yield return StartCoroutine(DownloadAssetBundleRoutine(downloadQueue[index], operation, bundleName));
                            if (loadState == StoreInitState.Failed)
                                yield break;
                        }
                    }
                }
                else
                    loadTracker.AddCyclesTimerZero(1);
            }
            else if (downloadQueue[index].Mode == AssetBundleKind.AssetBundleTextPack)
            {
                // Text packs use the Common folder, the three-part gate and the requested type
                // AssetTextPack.
                if (!IsAssetBundleLoaded(AssetBundleKind.AssetBundleTextPack, downloadQueue[index].Index))
                {
                    string bundleName = AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.AssetBundleTextPack, downloadQueue[index].Index, -1, -1);
                    string assetName = AssetBundleNameFormatter.BuildAssetNameWithPlaceholders(LoadableAsset.AssetTextPack, downloadQueue[index].Index, -1, -1);
                    AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync(bundleName, AnthologyId.Common.ToString(), 0, assetName, typeof(AssetTextPack));

                    if (downloadQueue[index].Handle == DownloadProceedMode.startDownloadAndProceed
                        && pendingFolderIndex < GetMaxNumberOfRunningLoadOperations()
                        && AssetBundleManager.DependenciesLoadedExceptOwnVariant(bundleName))
                    {
                        AppUtilities.IgnoreMessageA("Starting parallel download:" + bundleName);
                        StartCoroutine(DownloadAssetBundleRoutine(downloadQueue[index], operation, bundleName));
                    }
                    else
                    {
                        AppUtilities.IgnoreMessageA("Starting non-parallel download:" + bundleName);
                        while (pendingFolderIndex > 0)
                            yield return null;
                        if (loadState == StoreInitState.Failed)
                        {
                            AppUtilities.DiscardNoticeJ("Asset bundle load operation failed during parallel mode.");
                            yield break;
                        }
                        else
                        {
                            yield return StartCoroutine(DownloadAssetBundleRoutine(downloadQueue[index], operation, bundleName));
                            if (loadState == StoreInitState.Failed)
                                yield break;
                        }
                    }
                }
                else
                    loadTracker.AddCyclesTimerZero(1);
            }
            else if (downloadQueue[index].Mode == AssetBundleKind.AssetBundlePurchasingView)
            {
                // Scene kinds start here: they build a scene name instead of an asset name and
                // create the load with LoadLevelAsync.
                if (!IsAssetBundleLoaded(AssetBundleKind.AssetBundlePurchasingView, downloadQueue[index].Index))
                {
                    string bundleName = AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.AssetBundlePurchasingView, downloadQueue[index].Index, -1, -1);
                    string sceneName = AssetBundleNameFormatter.BuildAssetNameWithPlaceholders(LoadableAsset.ScenePurchasingView, downloadQueue[index].Index, -1, -1);
                    // Both flags passed to LoadLevelAsync are true for this view scene. The reward
                    // and story scenes below pass other values.
                    AssetBundleLoadLevelOperation operation = AssetBundleManager.LoadLevelAsync(bundleName, AnthologyId.Common.ToString(), 0, sceneName, true, true);

                    if (downloadQueue[index].Handle == DownloadProceedMode.startDownloadAndProceed
                        && pendingFolderIndex < GetMaxNumberOfRunningLoadOperations()
                        && AssetBundleManager.DependenciesLoadedExceptOwnVariant(bundleName))
                    {
                        AppUtilities.IgnoreMessageA("Starting parallel download:" + bundleName);
                        // Scene loads go to LoadSceneBundleRoutine, which also receives the scene
                        // name, rather than to DownloadAssetBundleRoutine.
                        StartCoroutine(LoadSceneBundleRoutine(downloadQueue[index], operation, bundleName, sceneName));
                    }
                    else
                    {
                        AppUtilities.IgnoreMessageA("Starting non-parallel download:" + bundleName);
                        while (pendingFolderIndex > 0)
                            yield return null;
                        if (loadState == StoreInitState.Failed)
                        {
                            AppUtilities.DiscardNoticeJ("Asset bundle load operation failed during parallel mode.");
                            yield break;
                        }
                        else
                        {
                            yield return StartCoroutine(LoadSceneBundleRoutine(downloadQueue[index], operation, bundleName, sceneName));
                            if (loadState == StoreInitState.Failed)
                                yield break;
                        }
                    }
                }
                else
                    loadTracker.AddCyclesTimerZero(1);
            }
            else if (downloadQueue[index].Mode == AssetBundleKind.AssetBundleCutsceneView)
            {
                // Cutscene views repeat the purchasing view steps with their own kind and scene
                // name.
                if (!IsAssetBundleLoaded(AssetBundleKind.AssetBundleCutsceneView, downloadQueue[index].Index))
                {
                    string bundleName = AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.AssetBundleCutsceneView, downloadQueue[index].Index, -1, -1);
                    string sceneName = AssetBundleNameFormatter.BuildAssetNameWithPlaceholders(LoadableAsset.SceneCutsceneView, downloadQueue[index].Index, -1, -1);
                    AssetBundleLoadLevelOperation operation = AssetBundleManager.LoadLevelAsync(bundleName, AnthologyId.Common.ToString(), 0, sceneName, true, true);

                    if (downloadQueue[index].Handle == DownloadProceedMode.startDownloadAndProceed
                        && pendingFolderIndex < GetMaxNumberOfRunningLoadOperations()
                        && AssetBundleManager.DependenciesLoadedExceptOwnVariant(bundleName))
                    {
                        AppUtilities.IgnoreMessageA("Starting parallel download:" + bundleName);
                        StartCoroutine(LoadSceneBundleRoutine(downloadQueue[index], operation, bundleName, sceneName));
                    }
                    else
                    {
                        AppUtilities.IgnoreMessageA("Starting non-parallel download:" + bundleName);
                        while (pendingFolderIndex > 0)
                            yield return null;
                        if (loadState == StoreInitState.Failed)
                        {
                            AppUtilities.DiscardNoticeJ("Asset bundle load operation failed during parallel mode.");
                            yield break;
                        }
                        else
                        {
                            yield return StartCoroutine(LoadSceneBundleRoutine(downloadQueue[index], operation, bundleName, sceneName));
                            if (loadState == StoreInitState.Failed)
                                yield break;
                        }
                    }
                }
                else
                    loadTracker.AddCyclesTimerZero(1);
            }
            else if (downloadQueue[index].Mode == AssetBundleKind.AssetBundleAnthologyReward)
            {
                // Reward scenes have no loaded check, so a reward entry is requested each time it
                // appears in the queue. They use the entry's Revision as the second name slot for
                // both the bundle and the scene name.
                string bundleName = AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.AssetBundleAnthologyReward, downloadQueue[index].Index, downloadQueue[index].Revision, -1);
                string sceneName = AssetBundleNameFormatter.BuildAssetNameWithPlaceholders(LoadableAsset.SceneAnthologyReward, downloadQueue[index].Index, downloadQueue[index].Revision, -1);
                // Both flags are false here, unlike the view scenes above. There is no skip
                // branch, so loadTracker is not advanced directly for this entry.
                AssetBundleLoadLevelOperation operation = AssetBundleManager.LoadLevelAsync(bundleName, AnthologyId.Common.ToString(), 0, sceneName, false, false);
                // Same three-part gate as the view scenes.
                if (downloadQueue[index].Handle == DownloadProceedMode.startDownloadAndProceed
                        && pendingFolderIndex < GetMaxNumberOfRunningLoadOperations()
                        && AssetBundleManager.DependenciesLoadedExceptOwnVariant(bundleName))
                {
                    AppUtilities.IgnoreMessageA("Starting parallel download:" + bundleName);
                    StartCoroutine(LoadSceneBundleRoutine(downloadQueue[index], operation, bundleName, sceneName));
                }
                else
                {
                    AppUtilities.IgnoreMessageA("Starting non-parallel download:" + bundleName);
                    while (pendingFolderIndex > 0)
                        yield return null;
                    if (loadState == StoreInitState.Failed)
                    {
                        AppUtilities.DiscardNoticeJ("Asset bundle load operation failed during parallel mode.");
                        yield break;
                    }
                    else
                    {
                        yield return StartCoroutine(LoadSceneBundleRoutine(downloadQueue[index], operation, bundleName, sceneName));
                        if (loadState == StoreInitState.Failed)
                            yield break;
                    }
                }
            }
            else if (downloadQueue[index].Mode == AssetBundleKind.AssetBundleStory)
            {
                // The story scene always runs inline. It waits for every running load before its
                // operation is even created, whereas the other kinds create their operation first.
                string bundleName = AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.AssetBundleStory, downloadQueue[index].Index, -1, -1);
                string sceneName = AssetBundleNameFormatter.BuildAssetNameWithPlaceholders(LoadableAsset.SceneStory, downloadQueue[index].Index, -1, -1);
                while (pendingFolderIndex > 0)
                    yield return null;
                // A failure seen after the wait stops the run before the story scene is requested.
                if (loadState == StoreInitState.Failed)
                {
                    AppUtilities.DiscardNoticeJ("Asset bundle load operation failed during parallel mode.");
                    yield break;
                }
                // Loaded from assetFolder, with the first flag false and the second true.
                AssetBundleLoadLevelOperation operation = AssetBundleManager.LoadLevelAsync(bundleName, assetFolder.ToString(), (int)assetFolder, sceneName, false, true);
                // The operation itself is run as a coroutine here instead of being handed to a
                // loading routine.
                if (operation != null)
                    yield return StartCoroutine(operation);
                // An operation that is null, or one whose IsReady() returns true after running, is
                // treated as a critical failure: loadState becomes Failed and the run ends at
                // once.
                if ((operation == null) || (operation.IsReady()))
                {
                    AppUtilities.DiscardNoticeJ("Critical error, could not load asset bundle:" + bundleName);
                    loadState = StoreInitState.Failed;
                    yield break;
                }

                // Counts the story scene as one step. The bundle is then unloaded with false as
                // the second argument before the scene wait below.
                loadTracker.AddCyclesTimerZero(1);
                AppUtilities.IgnoreMessageA("Loaded asset bundle:" + bundleName);
                AssetBundleManager.UnloadAssetBundle(bundleName, false);

                // The merges below need the story scene as their target, so the loop waits frame
                // by frame until SceneManagerUtils reports it as loaded. This wait has no timeout.
                while (!SceneManagerUtils.Instance.SceneLoaded(sceneName))
                    yield return null;
                
                // The whole queue is scanned, not only the entries after this one. A pack bundle
                // is preloaded by its own branch when the loop reaches that entry. So only packs
                // queued before this Story entry, or loaded some other way, pass the check below.
                for(int packIndex = 0; packIndex < downloadQueue.Count; packIndex++)
                {
                    if(downloadQueue[packIndex].Mode == AssetBundleKind.AssetBundleStoryAssetPack)
                    {
                        // Pack names use the pack entry's Index and Revision, the same way the
                        // pack branch builds them, so the loaded check finds the bundle that
                        // branch preloaded.
                        string packBundleName = AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.AssetBundleStoryAssetPack, downloadQueue[packIndex].Index, downloadQueue[packIndex].Revision, -1);
                        string packSceneName = AssetBundleNameFormatter.BuildAssetNameWithPlaceholders(LoadableAsset.SceneStoryAssetPack, downloadQueue[packIndex].Index, downloadQueue[packIndex].Revision, -1);

                        if (AssetBundleManager.IsAssetBundleLoaded(packBundleName))
                        {
                            // The pack scene is opened additively. The returned operation is not
                            // kept; completion is detected by polling SceneManagerUtils.
                            SceneManager.LoadSceneAsync(packSceneName, LoadSceneMode.Additive);
                            while (!SceneManagerUtils.Instance.SceneLoaded(packSceneName))
                                yield return null;
                            
                            // Components are tagged while they are still in the pack scene. The
                            // filter compares each object's scene name with packSceneName, and
                            // after MergeScenes those objects belong to the story scene, so this
                            // step must come first. Each matching manager gets the pack entry's
                            // Level as its checkpoint index, plus the pack bundle name and folder
                            // index.
                            SceneStoryAssetPackManager[] packManagers = FindObjectsOfType(typeof(SceneStoryAssetPackManager)) as SceneStoryAssetPackManager[];
                            for (int managerIndex = 0; managerIndex < packManagers.Length; managerIndex++)
                            {
                                if (packManagers[managerIndex].gameObject.scene.name.Equals(packSceneName))
                                {
                                    packManagers[managerIndex].SetOnDemandResourcesCheckpointIndex(downloadQueue[packIndex].Level);
                                    packManagers[managerIndex].SaveSceneAndAssetBundleName(packBundleName, (int)assetFolder);
                                }
                            }
                            // Audio and video containers in the pack scene get the same bundle
                            // name and folder index. Objects of these types in other scenes are
                            // left alone.
                            AudioContainer[] audioContainers = FindObjectsOfType(typeof(AudioContainer)) as AudioContainer[];
                            for (int audioIndex = 0; audioIndex < audioContainers.Length; audioIndex++)
                            {
                                if (audioContainers[audioIndex].gameObject.scene.name.Equals(packSceneName))
                                {
                                    audioContainers[audioIndex].SaveSceneAndAssetBundleName(packBundleName, (int)assetFolder);
                                }
                            }
                            VideoContainer[] videoContainers = FindObjectsOfType(typeof(VideoContainer)) as VideoContainer[];
                            for (int videoIndex = 0; videoIndex < videoContainers.Length; videoIndex++)
                            {
                                if (videoContainers[videoIndex].gameObject.scene.name.Equals(packSceneName))
                                {
                                    videoContainers[videoIndex].SaveSceneAndAssetBundleName(packBundleName, (int)assetFolder);
                                }
                            }
                            // Moves every object of the pack scene into the story scene. Unity
                            // removes the source scene afterwards, so packSceneName can no longer
                            // be found by name.
                            SceneManager.MergeScenes(SceneManager.GetSceneByName(packSceneName), SceneManager.GetSceneByName(sceneName));
                            
                            // One tracker step for each merged pack; these are part of the extra
                            // steps reserved per pack before the loop.
                            loadTracker.AddCyclesTimerZero(1);

                            // A pack without IsVisible is unloaded right away, with IsActive as
                            // the second argument. A visible pack stays loaded, and its name goes
                            // into forcedUnloadBundleNames when IsActive is set, otherwise into
                            // persistentBundleNames.
                            if(!downloadQueue[packIndex].IsVisible)
                                AssetBundleManager.UnloadAssetBundle(packBundleName, downloadQueue[packIndex].IsActive);
                            else
                            {
                                if (downloadQueue[packIndex].IsActive)
                                    forcedUnloadBundleNames.Add(packBundleName);
                                else
                                    persistentBundleNames.Add(packBundleName);
                            }    
                        }
                        else
                        {
                            // A pack whose bundle is not loaded is only reported. The scan goes on
                            // with the next pack, and loadState is left as it is.
                            AppUtilities.DiscardNoticeJ("Trying to load AssetBundleStoryAssetPack, but there is no bundle loaded:" + packBundleName);
                        }
                    }
                }
            }
            else if (downloadQueue[index].Mode == AssetBundleKind.AssetBundleStoryAssetPackActivate)
            {
                // Pack activation loads no bundle of its own. It waits for every running load, so
                // that pack bundles preloaded in parallel have finished before the loaded check.
                // It then counts one step and merges packs in the same way as the Story branch.
                while (pendingFolderIndex > 0)
                    yield return null;
                if (loadState == StoreInitState.Failed)
                {
                    AppUtilities.DiscardNoticeJ("Asset bundle load operation failed during parallel mode.");
                    yield break;
                }
                loadTracker.AddCyclesTimerZero(1);
                // The message names the kind rather than a bundle, since this entry has no bundle
                // name.
                AppUtilities.IgnoreMessageA("Loaded asset bundle:" + AssetBundleKind.AssetBundleStoryAssetPackActivate.ToString());

                // Every StoryAssetPack entry in the queue is considered, whatever its position.
                // Unlike the Story branch, this one needs no story scene to be loaded first.
                for (int packIndex = 0; packIndex < downloadQueue.Count; packIndex++)
                {
                    if (downloadQueue[packIndex].Mode == AssetBundleKind.AssetBundleStoryAssetPack)
                    {
                        string packBundleName = AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.AssetBundleStoryAssetPack, downloadQueue[packIndex].Index, downloadQueue[packIndex].Revision, -1);
                        string packSceneName = AssetBundleNameFormatter.BuildAssetNameWithPlaceholders(LoadableAsset.SceneStoryAssetPack, downloadQueue[packIndex].Index, downloadQueue[packIndex].Revision, -1);

                        if (AssetBundleManager.IsAssetBundleLoaded(packBundleName))
                        {
                            // Opens the pack scene additively and polls until it is loaded,
                            // exactly as in the Story branch.
                            SceneManager.LoadSceneAsync(packSceneName, LoadSceneMode.Additive);
                            while (!SceneManagerUtils.Instance.SceneLoaded(packSceneName))
                                yield return null;

                            // Tagging again comes before the merge, while the objects still report
                            // packSceneName as their scene name.
                            SceneStoryAssetPackManager[] packManagers = FindObjectsOfType(typeof(SceneStoryAssetPackManager)) as SceneStoryAssetPackManager[];
                            for (int managerIndex = 0; managerIndex < packManagers.Length; managerIndex++)
                            {
                                if (packManagers[managerIndex].gameObject.scene.name.Equals(packSceneName))
                                {
                                    packManagers[managerIndex].SetOnDemandResourcesCheckpointIndex(downloadQueue[packIndex].Level);
                                    packManagers[managerIndex].SaveSceneAndAssetBundleName(packBundleName, (int)assetFolder);
                                }
                            }
                            AudioContainer[] audioContainers = FindObjectsOfType(typeof(AudioContainer)) as AudioContainer[];
                            for (int audioIndex = 0; audioIndex < audioContainers.Length; audioIndex++)
                            {
                                if (audioContainers[audioIndex].gameObject.scene.name.Equals(packSceneName))
                                {
                                    audioContainers[audioIndex].SaveSceneAndAssetBundleName(packBundleName, (int)assetFolder);
                                }
                            }
                            VideoContainer[] videoContainers = FindObjectsOfType(typeof(VideoContainer)) as VideoContainer[];
                            for (int videoIndex = 0; videoIndex < videoContainers.Length; videoIndex++)
                            {
                                if (videoContainers[videoIndex].gameObject.scene.name.Equals(packSceneName))
                                {
                                    videoContainers[videoIndex].SaveSceneAndAssetBundleName(packBundleName, (int)assetFolder);
                                }
                            }
                            // Here the pack scene is merged into whatever scene is active at that
                            // moment, not into a named story scene.
                            SceneManager.MergeScenes(SceneManager.GetSceneByName(packSceneName), SceneManager.GetActiveScene());

                            loadTracker.AddCyclesTimerZero(1);

                            // Same unload rule as in the Story branch: without IsVisible the pack
                            // is unloaded now, and with it the pack's name is kept in one of the
                            // two lists, chosen by IsActive.
                            if (!downloadQueue[packIndex].IsVisible)
                                AssetBundleManager.UnloadAssetBundle(packBundleName, downloadQueue[packIndex].IsActive);
                            else
                            {
                                if (downloadQueue[packIndex].IsActive)
                                    forcedUnloadBundleNames.Add(packBundleName);
                                else
                                    persistentBundleNames.Add(packBundleName);
                            }
                        }
                        else
                        {
                            AppUtilities.DiscardNoticeJ("Trying to load AssetBundleStoryAssetPack, but there is no bundle loaded:" + packBundleName);
                        }
                    }
                }
            }
            else if (downloadQueue[index].Mode == AssetBundleKind.AssetBundleStoryAssetPack)
            {
                // Pack bundles are only preloaded here, and no scene is opened. Their scenes are
                // opened by a later Story or StoryAssetPackActivate entry. There is no loaded
                // check, so every pack entry issues a preload.
                string bundleName = AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.AssetBundleStoryAssetPack, downloadQueue[index].Index, downloadQueue[index].Revision, -1);
                // IsActive is passed to the preload. The same flag later picks the unload argument
                // or the list that keeps the pack's name.
                AssetBundleLoadLevelOperation operation = AssetBundleManager.PreloadAssetBundle(bundleName, assetFolder.ToString(), (int)assetFolder, downloadQueue[index].IsActive);

                // The dependency check uses the assetFolder index, matching the preload.
                if (downloadQueue[index].Handle == DownloadProceedMode.startDownloadAndProceed
                        && pendingFolderIndex < GetMaxNumberOfRunningLoadOperations()
                        && AssetBundleManager.DependenciesLoadedExceptOwnVariant(bundleName, (int)assetFolder))
                {
                    AppUtilities.IgnoreMessageA("Starting parallel download:" + bundleName);
                    // Preloads go to LoadAssetBundleCoroutine, not to the asset or scene routines
                    // used by the other kinds.
                    StartCoroutine(LoadAssetBundleCoroutine(downloadQueue[index], operation, bundleName));
                }
                else
                {
                    AppUtilities.IgnoreMessageA("Starting non-parallel download:" + bundleName);
                    while (pendingFolderIndex > 0)
                        yield return null;
                    if (loadState == StoreInitState.Failed)
                    {
                        AppUtilities.DiscardNoticeJ("Asset bundle load operation failed during parallel mode.");
                        yield break;
                    }
                    else
                    {
                        yield return StartCoroutine(LoadAssetBundleCoroutine(downloadQueue[index], operation, bundleName));
                        if (loadState == StoreInitState.Failed)
                            yield break;
                    }
                }
            }
            else if (downloadQueue[index].Mode == AssetBundleKind.AssetBundleStorySplash)
            {
                // Splash scenes react only to IsReady when building the name.
                if (!IsAssetBundleLoaded(AssetBundleKind.AssetBundleStorySplash, downloadQueue[index].Index))
                {
                    string bundleName = AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.AssetBundleStorySplash, downloadQueue[index].Index, -1, -1);
                    if (downloadQueue[index].IsReady)
                    {
                        // The LowEndVersion text goes before a trailing Variant text, or is
                        // appended when there is none. With IsReady clear, the base name is used
                        // unchanged.
                        if (!bundleName.EndsWith(AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.Variant, -1, -1, -1).ToString()))
                            bundleName += AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.LowEndVersion, -1, -1, -1);
                        else
                            bundleName = bundleName.Replace(AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.Variant, -1, -1, -1).ToString(), AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.LowEndVersion, -1, -1, -1) + AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.Variant, -1, -1, -1).ToString());
                    }
                    // The scene name ignores the LowEndVersion suffix, so both bundle versions are
                    // asked for the same scene.
                    string sceneName = AssetBundleNameFormatter.BuildAssetNameWithPlaceholders(LoadableAsset.SceneStorySplash, downloadQueue[index].Index, -1, -1);
                    AssetBundleLoadLevelOperation operation = AssetBundleManager.LoadLevelAsync(bundleName, AnthologyId.Common.ToString(), 0, sceneName, true, true);

                    if (downloadQueue[index].Handle == DownloadProceedMode.startDownloadAndProceed
                        && pendingFolderIndex < GetMaxNumberOfRunningLoadOperations()
                        && AssetBundleManager.DependenciesLoadedExceptOwnVariant(bundleName))
                    {
                        AppUtilities.IgnoreMessageA("Starting parallel download:" + bundleName);
                        StartCoroutine(LoadSceneBundleRoutine(downloadQueue[index], operation, bundleName, sceneName));
                    }
                    else
                    {
                        AppUtilities.IgnoreMessageA("Starting non-parallel download:" + bundleName);
                        while (pendingFolderIndex > 0)
                            yield return null;
                        if (loadState == StoreInitState.Failed)
                        {
                            AppUtilities.DiscardNoticeJ("Asset bundle load operation failed during parallel mode.");
                            yield break;
                        }
                        else
                        {
                            yield return StartCoroutine(LoadSceneBundleRoutine(downloadQueue[index], operation, bundleName, sceneName));
                            if (loadState == StoreInitState.Failed)
                                yield break;
                        }
                    }
                }
                else
                    loadTracker.AddCyclesTimerZero(1);
            }
            else if (downloadQueue[index].Mode == AssetBundleKind.AssetBundleAnthologyAvatar)
            {
                // Avatar scenes load from the Common folder with index 0, unlike the asset-based
                // avatar packs above, which use assetFolder.
                if (!IsAssetBundleLoaded(AssetBundleKind.AssetBundleAnthologyAvatar, downloadQueue[index].Index))
                {
                    string bundleName = AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.AssetBundleAnthologyAvatar, downloadQueue[index].Index, -1, -1);
                    string sceneName = AssetBundleNameFormatter.BuildAssetNameWithPlaceholders(LoadableAsset.SceneAnthologyAvatar, downloadQueue[index].Index, -1, -1);
                    AssetBundleLoadLevelOperation operation = AssetBundleManager.LoadLevelAsync(bundleName, AnthologyId.Common.ToString(), 0, sceneName, true, true);

                    // Three-part gate as for the other view scenes, with the dependency check
                    // against the Common folder.
                    if (downloadQueue[index].Handle == DownloadProceedMode.startDownloadAndProceed
                        && pendingFolderIndex < GetMaxNumberOfRunningLoadOperations()
                        && AssetBundleManager.DependenciesLoadedExceptOwnVariant(bundleName))
                    {
                        AppUtilities.IgnoreMessageA("Starting parallel download:" + bundleName);
                        StartCoroutine(LoadSceneBundleRoutine(downloadQueue[index], operation, bundleName, sceneName));
                    }
                    else
                    {
                        AppUtilities.IgnoreMessageA("Starting non-parallel download:" + bundleName);
                        while (pendingFolderIndex > 0)
                            yield return null;
                        if (loadState == StoreInitState.Failed)
                        {
                            AppUtilities.DiscardNoticeJ("Asset bundle load operation failed during parallel mode.");
                            yield break;
                        }
                        else
                        {
                            yield return StartCoroutine(LoadSceneBundleRoutine(downloadQueue[index], operation, bundleName, sceneName));
                            if (loadState == StoreInitState.Failed)
                                yield break;
                        }
                    }
                }
                else
                    loadTracker.AddCyclesTimerZero(1);
            }
        }
        // Every inline path returns as soon as it sees Failed. Reaching this point with Failed
        // therefore means the state changed after the last check inside the loop. The message is
        // shown, and the routine still waits below.
        if (loadState == StoreInitState.Failed)
        {
            AppUtilities.DiscardNoticeJ("Asset bundle load operation failed during parallel mode.");
        }

        // Success is set only after pendingFolderIndex reaches zero, so loads started in
        // parallel for the last entries have finished before the routine reports its result.
        while (pendingFolderIndex > 0)
            yield return null;
        // A failure set during the final wait is kept. Otherwise the run ends as Success, which
        // also covers an initialized manager with an empty queue or with only skipped entries.
        if(loadState != StoreInitState.Failed)
            loadState = StoreInitState.Success;
    }
}
