/*
 * Keeps AssetsManager's bundle download queue and its lists of loaded asset packs in order.
 * Callers add AvatarState records through the two Queue methods, which drop duplicates and refuse
 * while loadState is Progress. DownloadQueuedAssetBundles then stores the success and failure
 * event names and hands the run to CleanupCoroutine. GetMaxNumberOfRunningLoadOperations turns
 * retryCount, device tier and the SceneLoadOperation state into a limit on parallel loads, and
 * ForceSingleLoadOperation can pin that limit to 1. IsAssetBundleLoaded answers from the per-kind
 * lists and single-asset fields, the two pruning methods strip null entries from those lists, and
 * SetDepot records the depot while raising the reset and dirty flags that CacheCleanScheduled and
 * ResetCacheCleanState read.
 */
using UnityEngine;
using System.Linq;
using SimpleJSON;

public partial class AssetsManager : MonoBehaviour 
{

    /// <summary>
    /// Builds an AvatarState from the arguments and appends it to downloadQueue unless
    /// IsOperationQueued reports a match; nothing is fetched until DownloadQueuedAssetBundles runs.
    /// Audio bundles can be dropped early by three checks, taken in order, while non-audio bundles
    /// pass through those checks to the in-progress guard. Here forceStreamingAssets is stored in
    /// IsLoaded and IsEnabled is fixed to false; QueueAssetBundleDownloadNoSkip stores it the other
    /// way round, so code reading those two flags sees different values depending on which method
    /// queued the entry.
    /// </summary>
    public void QueueAssetBundleDownload(
        AssetBundleKind type,
        int index,
        int downLevel,
        DownloadProceedMode layeringMask,
        bool isAudioBundle,
        bool isProfileDownloadBundle,
        bool isHighPriorityBundle,
        GameObject gameObjectToSendMessageOnCompleteTo,
        int priorityIndex,
        bool forceSkipDownload,
        string downloadTag,
        bool runInSerialWithNextBundle = false,
        bool forceStreamingAssets = false)
    {
        // When DisplayQualityManager reports not enabled by default, an audio bundle is skipped
        // and the sound option is hidden in settings; a non-audio bundle ignores this block
        // entirely.
        if (!DisplayQualityManager.IsEnabledByDefaultA())
        {
            if (isAudioBundle)
            {
                PopupSettingsManager.forceHideSoundOption = true;
                AppUtilities.DiscardNoticeB("Audio asset bundle loading skipped due to low end device specs:" + index.ToString() + "_" + downLevel.ToString());
                return;
            }
        }

        // forceSkipDownload only matters for audio bundles; with any other bundle the flag has no
        // effect and queueing carries on.
        if (forceSkipDownload)
        {
            if (isAudioBundle)
            {
                PopupSettingsManager.forceHideSoundOption = true;
                AppUtilities.DiscardNoticeB("Audio asset bundle loading skipped due forced option:" + index.ToString() + "_" + downLevel.ToString());
                return;
            }
        }

        // When the account's IsFogCleared returns true the audio bundle is skipped as well, but
        // unlike the two checks above forceHideSoundOption is left as it was.
        if (Account.Current.IsFogCleared())
        {
            if (isAudioBundle)
            {
                AppUtilities.DiscardNoticeB("Audio Asset bundle loading skipped due to in-game settings (sound is off):" + index.ToString() + "_" + downLevel.ToString());
                return;
            }
        }

        // While a run is in Progress the queue must not change; the request is logged and thrown
        // away, not deferred, so the caller has to queue it again after the run.
        if (loadState == StoreInitState.Progress)
        {
            AppUtilities.DiscardNoticeJ("Error - can not queue asset bundles when download in progress.");

            return;
        }

        {
            // IsActive starts false; IsVisible carries isAudioBundle, IsLocked the high-priority
            // flag, Level the priority index, Label the tag and IsReady the serial-with-next flag.
            AvatarState queuedAssetBundle = new AvatarState();

            queuedAssetBundle.Avatar = gameObjectToSendMessageOnCompleteTo;
            queuedAssetBundle.Index = index;
            queuedAssetBundle.Revision = downLevel;
            queuedAssetBundle.Handle = layeringMask;
            queuedAssetBundle.Mode = type;
            queuedAssetBundle.IsActive = false;
            queuedAssetBundle.IsVisible = isAudioBundle;
            queuedAssetBundle.IsLocked = isHighPriorityBundle;
            queuedAssetBundle.Level = priorityIndex;
            queuedAssetBundle.Label = downloadTag;
            queuedAssetBundle.IsReady = runInSerialWithNextBundle;
            queuedAssetBundle.IsLoaded = forceStreamingAssets;
            queuedAssetBundle.IsEnabled = false;

            // When IsOperationQueued finds a match the new record is discarded, along with its
            // callback GameObject and tag; what counts as a match is decided by that method.
            if (!IsOperationQueued(queuedAssetBundle))
            {
                downloadQueue.Add(queuedAssetBundle);
            }
        }
    }

    /// <summary>
    /// Removes only the first entry that is the same reference as tsa and stops there; a manager
    /// present twice would keep one copy, though RegisterStoryAssets2 refuses duplicates.
    /// </summary>
    public void UnregisterStoryAssets(SceneStoryManager tsa)
    {
        for (int i = 0; i < storyAssets.Count; i++)
        {
            if (storyAssets[i] == tsa)
            {
                storyAssets.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// Walks downloadQueue and, for every entry of the _deprecated0 kind, unloads the story-splash
    /// bundle whose name is built from that entry's Index and Revision, passing IsEnabled as
    /// UnloadBundle's second argument. The queue itself is not changed.
    /// </summary>
    private void LoadQueuedStorySplashBundles()
    {
        for (int i = 0; i < downloadQueue.Count; i++)
        {
            AvatarState qab = downloadQueue[i];

            if (qab.Mode == AssetBundleKind._deprecated0) // depricated pack type
            {
                AssetBundles.AssetBundleManager.UnloadBundle(AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.AssetBundleStorySplash, qab.Index, qab.Revision, -1), qab.IsEnabled);
            }
        }
    }

    /// <summary>
    /// Queues the same way as QueueAssetBundleDownload but without the three audio skip checks, so
    /// an audio bundle is queued even on low-end devices or with sound off; only the in-progress
    /// guard and the duplicate check remain. Here forceStreamingAssets goes into IsEnabled and
    /// IsLoaded is always false.
    /// </summary>
    public void QueueAssetBundleDownloadNoSkip(
        AssetBundleKind type,
        int index,
        int downLevel,
        DownloadProceedMode layeringMask,
        bool isAudioBundle,
        bool isProfileDownloadBundle,
        bool isHighPriorityBundle,
        GameObject gameObjectToSendMessageOnCompleteTo,
        int priorityIndex,
        string downloadTag,
        bool runInSerialWithNextBundle = false,
        bool forceStreamingAssets = false)
    {

        if (loadState == StoreInitState.Progress)
        {
            AppUtilities.DiscardNoticeJ("Error - can not queue asset bundles when download in progress.");

            return;
        }

        {
            AvatarState queuedAssetBundle = new AvatarState();

            queuedAssetBundle.Avatar = gameObjectToSendMessageOnCompleteTo;
            queuedAssetBundle.Index = index;
            queuedAssetBundle.Revision = downLevel;
            queuedAssetBundle.Handle = layeringMask;
            queuedAssetBundle.Mode = type;
            queuedAssetBundle.IsActive = false;
            queuedAssetBundle.IsVisible = isAudioBundle;
            queuedAssetBundle.IsLocked = isHighPriorityBundle;
            queuedAssetBundle.Level = priorityIndex;
            queuedAssetBundle.Label = downloadTag;
            queuedAssetBundle.IsReady = runInSerialWithNextBundle;
            queuedAssetBundle.IsLoaded = false;
            queuedAssetBundle.IsEnabled = forceStreamingAssets;

            if (!IsOperationQueued(queuedAssetBundle))
            {
                downloadQueue.Add(queuedAssetBundle);
            }
        }
    }

    /// <summary>
    /// Raises the reset flag that SetDepot and ResetCacheCleanState also raise;
    /// CleanAssetBundleManagerHasBeenResetFlag lowers it again.
    /// </summary>
    public void SetAssetBundleManagerHasBeenReset()
    {
        assetBundleManagerIsReset = true;
    }

    /// <summary>
    /// Returns the depot name last given to SetDepot; GetCdnDepot returns the same field.
    /// </summary>
    public string GetDepot()
    {
        return currentAssetName;
    }

    /// <summary>
    /// retryCount is the base value that GetMaxNumberOfRunningLoadOperations divides by device tier
    /// and connection state, so this sets the ceiling on parallel loads.
    /// </summary>
    public void SetBaseLoadOperationCount(int newmax)
    {
        retryCount = newmax;
    }

    /// <summary>
    /// True only when isDirty is false and resetRequested is true; ResetCacheCleanState clears
    /// isDirty but leaves resetRequested untouched.
    /// </summary>
    public bool CacheCleanScheduled()
    {
        return (isDirty == false && resetRequested == true);
    }

    public StoreInitState GetOperationState()
    {
        return loadState;
    }

    public void ActivatePendingScenes()
    {
        AssetBundles.AssetBundleManager.ActivatePendingRequests();
    }

    /// <summary>
    /// Clears the flag set by ForceSingleLoadOperation, so GetMaxNumberOfRunningLoadOperations goes
    /// back to its tier-based value; EnableParallelLoadOperations has the same effect.
    /// </summary>
    public void ResetForceNoParallelLoadOperations()
    {
        isLoadingInProgress = false;
    }

    /// <summary>
    /// Adds a story header only when it is non-null, AppManager supports its minRevision, and no
    /// registered header shares its index. The first header registered for an index wins and later
    /// ones are ignored. Null slots already in the list are skipped during the comparison instead
    /// of being dereferenced.
    /// </summary>
    private void RegisterStoryHeader(AssetStoryHeader ___storyHeaderAsset)
    {
        if (null == ___storyHeaderAsset)
        {
            return;
        }

        if (AppManager.Instance.UnsupportedRevision(___storyHeaderAsset.minRevision))
        {
            return;
        }

        for (int i = 0; i < storyHeaderAssets.Count; i++)
        {
            if (null != storyHeaderAssets[i] && storyHeaderAssets[i].index == ___storyHeaderAsset.index)
            {
                return;
            }
        }

        storyHeaderAssets.Add(___storyHeaderAsset);
    }

    /// <summary>
    /// Clears the cached singleton only when it refers to this component, so a second AssetsManager
    /// going away does not wipe the reference held for the live one.
    /// </summary>
    private void ClearSingletonReference()
    {
        if (cachedInstance == this)
        {
            cachedInstance = null;
        }
    }

    /// <summary>
    /// Puts downloader back to Idle; DownloadQueuedAssetBundles sets it to Busy when a run starts.
    /// </summary>
    private void SetOperationStateIdle()
    {
        downloader = ProcessingStatus.Idle;
    }

    public void CleanAssetBundleManagerHasBeenResetFlag()
    {
        assetBundleManagerIsReset = false;
    }

    /// <summary>
    /// Application.Quit does nothing inside the Unity editor; the same holds for ExitApplication,
    /// ShutDownApplication and CloseApplication, which make the same call.
    /// </summary>
    void QuitApplication()
    {
        Application.Quit();
    }

    /// <summary>
    /// Records the CDN depot and its sub-depot list. A change in either, judged by comparing the
    /// depot string and the JSON text, raises the reset flag and, unless no depot was set before,
    /// marks the manager dirty. The new name is then stored in every case, and two derived forms
    /// are built: a compact name for analytics and a trimmed last-segment form in
    /// PopupSettingsManager.cdnDepot.
    /// </summary>
    public void SetDepot(string newDepot, JSONArray cdnSubDepots)
    {
        if (!currentAssetName.Equals(newDepot) || !assetManifest.ToString().Equals(cdnSubDepots.ToString()))
        {
            assetBundleManagerIsReset = true;
            // The length is read before currentAssetName is overwritten, so the first call, with
            // the name still empty, only raises the reset flag and does not mark the manager
            // dirty.
            if (currentAssetName.Length > 0)
            {
                SetDirty();
            }

            AppUtilities.IgnoreMessageA("SetDepot(), cdnDepot:" + newDepot);
            AppUtilities.IgnoreMessageA("SubDepots(), cdnSubDepots:" + cdnSubDepots.ToString());
        }
        currentAssetName = newDepot;

        // Figure out depot for analytics use
        try
        {
            // Example: "ab/cd-e.f" loses everything from the last "." to become "ab/cd-e", then
            // dropping "/" and "-" leaves "abcde". A name without any "." is kept exactly as
            // given.
            cdnDepotForAnalytics = currentAssetName;
            if (cdnDepotForAnalytics.Length > 0 && cdnDepotForAnalytics.Contains("."))
            {
                cdnDepotForAnalytics = cdnDepotForAnalytics.Substring(0, cdnDepotForAnalytics.LastIndexOf("."));
                // Replace removes every "www" in the string, not only a leading one, and each
                // following removal likewise strips every occurrence of its character.
                cdnDepotForAnalytics = cdnDepotForAnalytics.Replace("www", "");
                cdnDepotForAnalytics = cdnDepotForAnalytics.Replace("/", "");
                cdnDepotForAnalytics = cdnDepotForAnalytics.Replace(".", "");

                cdnDepotForAnalytics = cdnDepotForAnalytics.Replace("-", "");
                cdnDepotForAnalytics = cdnDepotForAnalytics.Replace("_", "");
                cdnDepotForAnalytics = cdnDepotForAnalytics.Replace(":", "");
            }
        }
        catch (System.Exception err)
        {
            // Catching here means a failure while deriving the analytics name is only logged; the
            // sub-depots and the popup depot below are still stored.
            AppUtilities.LogExceptionWithPrefix(err);
        }

        // Store subdepost
        assetManifest = cdnSubDepots;
        // Other depot
        PopupSettingsManager.cdnDepot = newDepot; // used for analytics
        // Trimming happens only when the depot ends with "/": "ab/cd/" becomes "ab/cd" and then
        // "cd", the part after the last slash. A depot such as "ab/cd" without a trailing slash is
        // kept whole.
        if (PopupSettingsManager.cdnDepot.EndsWith("/"))
        {
            PopupSettingsManager.cdnDepot = PopupSettingsManager.cdnDepot.Substring(0, PopupSettingsManager.cdnDepot.Length - 1);
            if (PopupSettingsManager.cdnDepot.Contains("/"))
            {
                PopupSettingsManager.cdnDepot = PopupSettingsManager.cdnDepot.Substring(PopupSettingsManager.cdnDepot.LastIndexOf("/") + 1);
            }
        }
    }

    public void ResetAssetBundleManager()
    {
        AssetBundles.AssetBundleManager.ResetAll();
    }

    /// <summary>
    /// Resets the bundle manager, then frees the assets nothing holds any more; the returned
    /// operation is done once they are freed.
    /// </summary>
    public AsyncOperation AssetBundleManagerReset()
    {
        ResetAssetBundleManager();
        return Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Same walk as LoadQueuedStorySplashBundles but for _deprecated1 entries, unloading the story
    /// bundle named from each entry's Index and Revision; downloadQueue is left unchanged.
    /// </summary>
    private void LoadQueuedStoryBundles()
    {
        for (int i = 0; i < downloadQueue.Count; i++)
        {
            AvatarState qab = downloadQueue[i];

            if (qab.Mode == AssetBundleKind._deprecated1) // depricated pack type
            {
                AssetBundles.AssetBundleManager.UnloadBundle(AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.AssetBundleStory, qab.Index, qab.Revision, -1), qab.IsEnabled);
            }
        }
    }

    void ExitApplication()
    {
        Application.Quit();
    }

    /// <summary>
    /// Adds tsa only when the same reference is not already present, keeping storyAssets free of
    /// duplicates so a single removal in UnregisterStoryAssets or RemoveStoryAsset is enough.
    /// </summary>
    public void RegisterStoryAssets2(SceneStoryManager tsa)
    {
        for (int i = 0; i < storyAssets.Count; i++)
        {
            if (storyAssets[i] == tsa)
            {
                return;
            }
        }

        storyAssets.Add(tsa);
    }

    /// <summary>
    /// Returns null for an index at or past the end instead of throwing; a slot can also hold null
    /// until one of the pruning methods removes it. GetStorySplashManager behaves identically.
    /// </summary>
    public StorySplashManager GetStorySplashManagerByIndex(int index)
    {
        if(storySplashManagers.Count > index)
        {
            return storySplashManagers[index];
        }

        return null;
    }

    /// <summary>
    /// Same bounds check as the splash getter, applied to sceneAvatarManagers.
    /// </summary>
    public SceneAvatarManager GetSceneAvatarManager(int index)
    {
        if (sceneAvatarManagers.Count > index)
        {
            return sceneAvatarManagers[index];
        }

        return null;
    }

    /// <summary>
    /// For list-backed kinds the result is whether any entry carries the given index, read from
    /// header.index for the avatar, avatar-extension, story-splash and scene-avatar lists and from
    /// index for the others. For kinds held in a single field (lobby data, the profile data
    /// variants, header packs, text pack, purchasing and cutscene views) the index is ignored and
    /// only a non-null field counts. Any kind not tested here returns false.
    /// </summary>
    private bool IsAssetBundleLoaded(AssetBundleKind type, int index, bool alternateAnthologySceneChecks = false)
    {
        if (type == AssetBundleKind.AssetBundleAvatarPack)
        {
            for(int i = 0; i < avatarPackAssets.Count; i++)
            {
                if (avatarPackAssets[i].header.index == index)
                {
                    return true;
                }
            }
        }
        else if (type == AssetBundleKind.AssetBundleKeepAlivePack)
        {
            for (int i = 0; i < keepAlivePackAssets.Count; i++)
            {
                if (keepAlivePackAssets[i].index == index)
                {
                    return true;
                }
            }
        }
        else if (type == AssetBundleKind.AssetBundleIconsPack)
        {
            for (int i = 0; i < iconsPackAssets.Count; i++)
            {
                if (iconsPackAssets[i].index == index)
                {
                    return true;
                }
            }
        }
        else if (type == AssetBundleKind.AssetBundleProfilePack)
        {
            for (int i = 0; i < profilePackAssets.Count; i++)
            {
                if (profilePackAssets[i].index == index)
                {
                    return true;
                }
            }
        }
        else if (type == AssetBundleKind.AssetBundleAvatarExtensionPack)
        {
            for (int i = 0; i < avatarExtensionPackAssets.Count; i++)
            {
                if (avatarExtensionPackAssets[i].header.index == index)
                {
                    return true;
                }
            }
        }
        else if (type == AssetBundleKind.AssetBundleAnthologyPreview2)
        {
            // For AnthologyPreview2 the flag chooses the one list searched: the full list by
            // default, the mini list when true; the other list is never consulted.
            if(!alternateAnthologySceneChecks)
            {
                for (int i = 0; i < anthologyPreview2Assets.Count; i++)
                {
                    if (anthologyPreview2Assets[i].index == index)
                    {
                        return true;
                    }
                }
            }
            else
            {
                for (int i = 0; i < anthologyPreview2AssetsMini.Count; i++)
                {
                    if (anthologyPreview2AssetsMini[i].index == index)
                    {
                        return true;
                    }
                }
            }
        }
        else if (type == AssetBundleKind.AssetBundleLiveEventContent)
        {
            for (int i = 0; i < liveEventContentAssets.Count; i++)
            {
                if (liveEventContentAssets[i].index == index)
                {
                    return true;
                }
            }
        }
        else if (type == AssetBundleKind.AssetBundleCollectableCard)
        {
            for (int i = 0; i < collectableCardAssets.Count; i++)
            {
                if (collectableCardAssets[i].index == index)
                {
                    return true;
                }
            }
        }
        else if (type == AssetBundleKind.AssetBundleStorySplash)
        {
            for (int i = 0; i < storySplashManagers.Count; i++)
            {
                if (storySplashManagers[i].header.index == index)
                {
                    return true;
                }
            }
        }
        else if (type == AssetBundleKind.AssetBundleAnthologyAvatar)
        {
            for (int i = 0; i < sceneAvatarManagers.Count; i++)
            {
                if (sceneAvatarManagers[i].header.index == index)
                {
                    return true;
                }
            }
        }
        else if (type == AssetBundleKind.AssetBundleLobbyData)
        {
            // From here on the index argument plays no part; for example LobbyData with index 7
            // returns true whenever lobbyDataAsset is set, whatever it holds.
            if(null != lobbyDataAsset)
            {
                return true;
            }
        }
        else if (type == AssetBundleKind.AssetBundleProfileData)
        {
            if (null != profileDataAsset)
            {
                return true;
            }
        }
        else if (type == AssetBundleKind.AssetBundleProfileData2)
        {
            if (null != profileDataAsset2)
            {
                return true;
            }
        }
        else if (type == AssetBundleKind.AssetBundleProfileData3)
        {
            if (null != profileDataAsset3)
            {
                return true;
            }
        }
        else if (type == AssetBundleKind.AssetBundleProfileData4)
        {
            if (null != profileDataAsset4)
            {
                return true;
            }
        }
        else if (type == AssetBundleKind.AssetBundleProfileDataLocalized)
        {
            if (null != profileDataLocalizedAsset)
            {
                return true;
            }
        }
        else if (type == AssetBundleKind.AssetBundleHeadersPack)
        {
            if (null != headersPackAsset)
            {
                return true;
            }
        }
        else if (type == AssetBundleKind.AssetBundleHeadersPack2)
        {
            if (null != headersPackAsset2)
            {
                return true;
            }
        }
        else if (type == AssetBundleKind.AssetBundleTextPack)
        {
            if (null != textPackAsset)
            {
                return true;
            }
        }
        else if (type == AssetBundleKind.AssetBundlePurchasingView)
        {
            if(null != purchasingViewManager)
            {
                return true;
            }
        }
        else if (type == AssetBundleKind.AssetBundleCutsceneView)
        {
            if (null != cutsceneViewManager)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Makes the same call Update makes every frame, so calling it as well gives the tracker an
    /// extra tick in that frame.
    /// </summary>
    private void TickAssetBundleManager()
    {
        loadTracker.TickAndProduceReset();
    }

    public CutsceneViewManager GetCutsceneViewManager()
    {
        return cutsceneViewManager;
    }

    /// <summary>
    /// Unity calls Update once per frame while the component is enabled, which advances loadTracker
    /// without a coroutine.
    /// </summary>
    void Update () 
	{
        loadTracker.TickAndProduceReset();
    }

    /// <summary>
    /// Computes how many bundle loads may run at once. Example: retryCount 8 on a midEnd device
    /// gives 4; when SceneLoadOperation.State is not ultra, 4 is divided by that state's integer
    /// value, say 2, giving 2. A result that drops to 0 is raised to 1, so the limit is never below
    /// 1. With the single-load flag set, 1 is returned before any of this.
    /// </summary>
    private int GetMaxNumberOfRunningLoadOperations()
    {
        if (isLoadingInProgress)
        {
            AppUtilities.DiscardNoticeB("AssetsManager.GetMaxNumberOfRunningLoadOperations(): forcing to 1");

            return 1;
        }

        int newValue = 1;

        // Lower tiers get the larger share: lowEnd uses all of retryCount, midEnd half and every
        // other tier a quarter, all with integer division, so retryCount 3 on a high tier gives 0
        // before the clamp.
        if (DeviceTierUtility.GetPrimaryDeviceTier() == GraphicsQualityTier.lowEnd)
        {
            newValue = retryCount;
        }
        else if (DeviceTierUtility.GetPrimaryDeviceTier() == GraphicsQualityTier.midEnd)
        {
            newValue = retryCount / 2;
        }
        else
        {
            newValue = retryCount / 4;
        }

        // At ultra the tier value is kept as is; any other state divides it by the enum's integer
        // value.
        if(AssetBundles.SceneLoadOperation.State != AssetBundles.DeviceTier.ultra)
        {
            newValue /= (int)AssetBundles.SceneLoadOperation.State;
        }

        // Integer division can round down to 0, and this clamp keeps at least one load able to
        // run.
        if(newValue < 1)
        {
            newValue = 1;
        }

        if (AssetBundles.SceneLoadOperation.State != AssetBundles.DeviceTier.ultra)
        {
            AppUtilities.DiscardNoticeB("AssetsManager.GetMaxNumberOfRunningLoadOperations() adjust by connection signal (" + AssetBundles.SceneLoadOperation.State.ToString() + "):" + newValue.ToString());
        }
        else
        {
            AppUtilities.DiscardNoticeB("AssetsManager.GetMaxNumberOfRunningLoadOperations():" + newValue.ToString());
        }

        return newValue;
    }

    /// <summary>
    /// Static, so it can be used without an instance; it forwards the bundle name to the bundle
    /// manager's uncache call.
    /// </summary>
    public static void UncacheAssetBundle(string assetBundleName)
    {
        AssetBundles.AssetBundleManager.UncacheAssetBundle(assetBundleName);
    }

    /// <summary>
    /// Starts a run over everything queued. It refuses while a run is in Progress; otherwise it
    /// stores the event names to report on success or failure, unpauses SceneLoadOperation, clears
    /// lastOperationReported, keeps _forceSkipCacheClean in isStarted and puts a fresh random token
    /// in currentOperationName. CleanupCoroutine carries the run on from there.
    /// </summary>
    public void DownloadQueuedAssetBundles(string successEvent = null, string failEvent = null, bool _forceSkipCacheClean = false)
    {
        if (loadState == StoreInitState.Progress)
        {
            AppUtilities.DiscardNoticeJ("Error - can not queue asset bundles when download in progress.");

            return;
        }

        downloader = ProcessingStatus.Busy;
        downloadSuccessEvent = successEvent;
        downloadFailedEvent = failEvent;
        AssetBundles.SceneLoadOperation.IsPaused = false;
        lastOperationReported = false;
        isStarted = _forceSkipCacheClean;
        currentOperationName = AppUtilities.RandomTokenFourBytes();

        // StartCoroutine runs the coroutine up to its first yield right away and continues it on
        // later frames, so this method returns before any download finishes.
        StartCoroutine(CleanupCoroutine());
    }
    public string GetCdnDepot()
    {
        return currentAssetName;
    }

    /// <summary>
    /// Looks the instance up with FindObjectOfType on first use and caches it, avoiding a repeat
    /// scene search; returns false when no active AssetsManager is found, and the next call
    /// searches again.
    /// </summary>
    public static bool HasInstance2()
    {
        if (null == cachedInstance)
        {
            cachedInstance = FindObjectOfType(typeof(AssetsManager)) as AssetsManager;
        }

        return cachedInstance != null;
    }

    /// <summary>
    /// Passes 0 to the tracker's SetBatchSizeClear.
    /// </summary>
    private void ResetDownloadTracker()
    {
        loadTracker.SetBatchSizeClear(0);
    }

    public void EnableParallelLoadOperations()
    {
        isLoadingInProgress = false;
    }

    public StorySplashManager GetStorySplashManager(int index)
    {
        if (storySplashManagers.Count > index)
        {
            return storySplashManagers[index];
        }

        return null;
    }

    /// <summary>
    /// Makes GetMaxNumberOfRunningLoadOperations return 1 until EnableParallelLoadOperations or
    /// ResetForceNoParallelLoadOperations clears the flag.
    /// </summary>
    public void ForceSingleLoadOperation()
    {
        isLoadingInProgress = true;
    }

    /// <summary>
    /// Strips null entries from each asset list in turn. After each removal the loop breaks out and
    /// rescans that list from the start, so RemoveAt never shifts an unchecked element behind the
    /// index; a list is finished once a whole pass finds no null. Example: [a, null, null] takes
    /// three passes, the first two each removing index 1 and the third finding nothing. storyAssets
    /// and downloadQueue are not touched.
    /// </summary>
    public void RemoveNullAssetEntries()
    {
        bool pass = false;

        while (!pass)
        {
            pass = true;

            for (int i = 0; i < anthologyPreview2Assets.Count; i++)
            {
                if (anthologyPreview2Assets[i] == null)
                {
                    anthologyPreview2Assets.RemoveAt(i);

                    pass = false;

                    break;
                }
            }
        }

        // pass goes back to false before each list so that list's while loop runs at least once.
        pass = false;

        while (!pass)
        {
            pass = true;

            for (int i = 0; i < anthologyPreview2AssetsMini.Count; i++)
            {
                if (anthologyPreview2AssetsMini[i] == null)
                {
                    anthologyPreview2AssetsMini.RemoveAt(i);

                    pass = false;

                    break;
                }
            }
        }

        pass = false;

        while (!pass)
        {
            pass = true;

            for (int i = 0; i < iconsPackAssets.Count; i++)
            {
                if (iconsPackAssets[i] == null)
                {
                    iconsPackAssets.RemoveAt(i);

                    pass = false;

                    break;
                }
            }
        }

        pass = false;

        while (!pass)
        {
            pass = true;

            for (int i = 0; i < profilePackAssets.Count; i++)
            {
                if (profilePackAssets[i] == null)
                {
                    profilePackAssets.RemoveAt(i);

                    pass = false;

                    break;
                }
            }
        }

        pass = false;

        while (!pass)
        {
            pass = true;

            for (int i = 0; i < liveEventContentAssets.Count; i++)
            {
                if (liveEventContentAssets[i] == null)
                {
                    liveEventContentAssets.RemoveAt(i);

                    pass = false;

                    break;
                }
            }
        }

        pass = false;
        while (!pass)
        {
            pass = true;
            for (int i = 0; i < collectableCardAssets.Count; i++)
            {
                if (collectableCardAssets[i] == null)
                {
                    collectableCardAssets.RemoveAt(i);

                    pass = false;

                    break;
                }
            }
        }

        pass = false;
        while (!pass)
        {
            pass = true;
            // RegisterStoryHeader already skips null slots when comparing indices, but pruning
            // here keeps those slots from piling up.
            for (int i = 0; i < storyHeaderAssets.Count; i++)
            {
                if (storyHeaderAssets[i] == null)
                {
                    storyHeaderAssets.RemoveAt(i);

                    pass = false;

                    break;
                }
            }
        }

        pass = false;

        while (!pass)
        {
            pass = true;

            for (int i = 0; i < anthologyAssets.Count; i++)
            {
                if (anthologyAssets[i] == null)
                {
                    anthologyAssets.RemoveAt(i);

                    pass = false;

                    break;
                }
            }
        }

        pass = false;

        while (!pass)
        {
            pass = true;

            for (int i = 0; i < keepAlivePackAssets.Count; i++)
            {
                if (keepAlivePackAssets[i] == null)
                {
                    keepAlivePackAssets.RemoveAt(i);

                    pass = false;

                    break;
                }
            }
        }

        pass = false;

        while (!pass)
        {
            pass = true;

            for (int i = 0; i < avatarPackAssets.Count; i++)
            {
                if (avatarPackAssets[i] == null)
                {
                    avatarPackAssets.RemoveAt(i);

                    pass = false;

                    break;
                }
            }
        }

        pass = false;

        while (!pass)
        {
            pass = true;

            for (int i = 0; i < avatarExtensionPackAssets.Count; i++)
            {
                if (avatarExtensionPackAssets[i] == null)
                {
                    avatarExtensionPackAssets.RemoveAt(i);

                    pass = false;

                    break;
                }
            }
        }

        pass = false;

        while (!pass)
        {
            pass = true;

            for (int i = 0; i < storySplashManagers.Count; i++)
            {
                if (storySplashManagers[i] == null)
                {
                    storySplashManagers.RemoveAt(i);

                    pass = false;

                    break;
                }
            }
        }

        // The manager lists are pruned last; afterwards their getters return a non-null manager
        // for every in-range index.
        pass = false;

        while (!pass)
        {
            pass = true;

            for (int i = 0; i < sceneAvatarManagers.Count; i++)
            {
                if (sceneAvatarManagers[i] == null)
                {
                    sceneAvatarManagers.RemoveAt(i);

                    pass = false;

                    break;
                }
            }
        }
    }

    /// <summary>
    /// Removes the first entry that is the same reference as tsa and returns; in effect the same as
    /// UnregisterStoryAssets.
    /// </summary>
    public void RemoveStoryAsset(SceneStoryManager tsa)
    {
        for (int i = 0; i < storyAssets.Count; i++)
        {
            if (storyAssets[i] == tsa)
            {
                storyAssets.RemoveAt(i);
                return;
            }
        }
    }

    void ShutDownApplication()
    {
        Application.Quit();
    }

    void CloseApplication()
    {
        Application.Quit();
    }

    /// <summary>
    /// Runs the same null pruning over the same thirteen lists, in the same order, as
    /// RemoveNullAssetEntries, restarting each list's scan after every removal until a full pass
    /// finds no null. storyAssets and downloadQueue are left alone.
    /// </summary>
    public void CleanseAssetBundleAssets()
    {
        bool pass = false;

        while (!pass)
        {
            pass = true;

            for (int i = 0; i < anthologyPreview2Assets.Count; i++)
            {
                if (anthologyPreview2Assets[i] == null)
                {
                    anthologyPreview2Assets.RemoveAt(i);

                    pass = false;

                    break;
                }
            }
        }

        pass = false;

        while (!pass)
        {
            pass = true;

            for (int i = 0; i < anthologyPreview2AssetsMini.Count; i++)
            {
                if (anthologyPreview2AssetsMini[i] == null)
                {
                    anthologyPreview2AssetsMini.RemoveAt(i);

                    pass = false;

                    break;
                }
            }
        }

        pass = false;

        while (!pass)
        {
            pass = true;

            for (int i = 0; i < iconsPackAssets.Count; i++)
            {
                if (iconsPackAssets[i] == null)
                {
                    iconsPackAssets.RemoveAt(i);

                    pass = false;

                    break;
                }
            }
        }

        pass = false;

        while (!pass)
        {
            pass = true;

            for (int i = 0; i < profilePackAssets.Count; i++)
            {
                if (profilePackAssets[i] == null)
                {
                    profilePackAssets.RemoveAt(i);

                    pass = false;

                    break;
                }
            }
        }

        pass = false;

        while (!pass)
        {
            pass = true;

            for (int i = 0; i < liveEventContentAssets.Count; i++)
            {
                if (liveEventContentAssets[i] == null)
                {
                    liveEventContentAssets.RemoveAt(i);

                    pass = false;

                    break;
                }
            }
        }

        pass = false;

        while (!pass)
        {
            pass = true;

            for (int i = 0; i < collectableCardAssets.Count; i++)
            {
                if (collectableCardAssets[i] == null)
                {
                    collectableCardAssets.RemoveAt(i);

                    pass = false;

                    break;
                }
            }
        }

        pass = false;

        while (!pass)
        {
            pass = true;

            for (int i = 0; i < storyHeaderAssets.Count; i++)
            {
                if (storyHeaderAssets[i] == null)
                {
                    storyHeaderAssets.RemoveAt(i);

                    pass = false;

                    break;
                }
            }
        }

        pass = false;

        while (!pass)
        {
            pass = true;

            for (int i = 0; i < anthologyAssets.Count; i++)
            {
                if (anthologyAssets[i] == null)
                {
                    anthologyAssets.RemoveAt(i);

                    pass = false;

                    break;
                }
            }
        }

        pass = false;

        while (!pass)
        {
            pass = true;

            for (int i = 0; i < keepAlivePackAssets.Count; i++)
            {
                if (keepAlivePackAssets[i] == null)
                {
                    keepAlivePackAssets.RemoveAt(i);

                    pass = false;

                    break;
                }
            }
        }

        pass = false;

        while (!pass)
        {
            pass = true;

            for (int i = 0; i < avatarPackAssets.Count; i++)
            {
                if (avatarPackAssets[i] == null)
                {
                    avatarPackAssets.RemoveAt(i);

                    pass = false;

                    break;
                }
            }
        }

        pass = false;

        while (!pass)
        {
            pass = true;

            for (int i = 0; i < avatarExtensionPackAssets.Count; i++)
            {
                if (avatarExtensionPackAssets[i] == null)
                {
                    avatarExtensionPackAssets.RemoveAt(i);

                    pass = false;

                    break;
                }
            }
        }

        // After these last two lists are pruned, GetStorySplashManager and GetSceneAvatarManager
        // return non-null for every in-range index.
        pass = false;

        while (!pass)
        {
            pass = true;

            for (int i = 0; i < storySplashManagers.Count; i++)
            {
                if (storySplashManagers[i] == null)
                {
                    storySplashManagers.RemoveAt(i);

                    pass = false;

                    break;
                }
            }
        }

        pass = false;

        while (!pass)
        {
            pass = true;

            for (int i = 0; i < sceneAvatarManagers.Count; i++)
            {
                if (sceneAvatarManagers[i] == null)
                {
                    sceneAvatarManagers.RemoveAt(i);

                    pass = false;

                    break;
                }
            }
        }
    }

    /// <summary>
    /// Clears the dirty mark and raises the reset flag together; afterwards CacheCleanScheduled
    /// depends only on resetRequested, which this method does not change.
    /// </summary>
    public void ResetCacheCleanState()
    {
        isDirty = false;
        assetBundleManagerIsReset = true;
    }
}
