/*
 * Keeps the assets loaded from asset bundles, plus some download bookkeeping, on one AssetsManager
 * component in the scene. Static accessors find that component with FindObjectOfType and cache it
 * in cachedInstance, so every caller reaches the same object. Loaded assets live in public lists
 * and single fields. DestroyAssetBundleAssets drops them by bundle kind, and
 * UnloadPersistentAssetBundles passes the recorded bundle names to AssetBundleManager.
 * LastOperationFailStateCounterHit and ReportDownloadSuccess share a pair of operation names and a
 * reported flag. They use these so that each change of operation adds at most one failure to
 * failureCount.
 */
using System.Collections.Generic;
using UnityEngine;
using AssetBundles;
using SimpleJSON;

public partial class AssetsManager : MonoBehaviour
{
    /// <summary>
    /// The state of the current load. LastOperationFailStateCounterHit reads it here, and it counts
    /// Failed or NotInitialized as a failure.
    /// </summary>
    private StoreInitState loadState;
    private ProcessingStatus downloader;
    public static string cdnDepotForAnalytics = "";

    private float retryIntervalSeconds = 2f;
    private string currentAssetName = "";
    private JSONArray assetManifest = new JSONArray();
    /// <summary>
    /// Failure total. LastOperationFailStateCounterHit only ever increases it, and both reporting
    /// methods return it. Nothing here resets it.
    /// </summary>
    private int failureCount;
    /// <summary>
    /// Shared by the five static accessors. It is filled lazily from FindObjectOfType and searched
    /// again whenever it is null or its object has been destroyed.
    /// </summary>
    private static AssetsManager cachedInstance;
    /// <summary>
    /// Starts true and is set to true again by SetDirty. AssetBundleManagerHasBeenReset and IsReset
    /// both return it unchanged.
    /// </summary>
    private bool assetBundleManagerIsReset = true;
    private bool isDirty;
    private bool resetRequested;
    public const string onAssetsManagerDownloadFailed = "OnAssetsManagerDownloadFailed";
    public const string onAssetsManagerDownloadSuccess = "OnAssetsManagerDownloadSuccess";
    private string downloadFailedEvent;
    private string downloadSuccessEvent;
    /// <summary>
    /// Pending avatar operations. IsOperationQueued matches entries with EqualsIdentity, not by
    /// reference. ResetDownloadQueue and CleanupDownloadQueue both empty it.
    /// </summary>
    private List<AvatarState> downloadQueue = new List<AvatarState>();
    private ResourceProducer loadTracker = new ResourceProducer();
    /// <summary>
    /// UnloadPersistentAssetBundles unloads these names with false as the second argument, then
    /// clears the list.
    /// </summary>
    private List<string> persistentBundleNames = new List<string>();
    /// <summary>
    /// UnloadPersistentAssetBundles unloads these names with true as the second argument, after the
    /// persistent names, then clears the list.
    /// </summary>
    private List<string> forcedUnloadBundleNames = new List<string>();
    private bool isDownloading;
    private int pendingFolderIndex;
    /// <summary>
    /// The operation name seen at the last report. Comparing it with currentOperationName tells
    /// whether a new operation has started since then.
    /// </summary>
    private string previousOperationName = "";
    private string currentOperationName = "";
    /// <summary>
    /// Set by ReportDownloadSuccess and cleared by LastOperationFailStateCounterHit, so a reported
    /// success stops the next counter call from counting a failure.
    /// </summary>
    private bool lastOperationReported;
    private int retryCount = 1;
    private bool isLoadingInProgress;
    private AnthologyId assetFolder;
    private bool isStarted;
    [HideInInspector]
    public List<AssetStoryHeader> storyHeaderAssets = new List<AssetStoryHeader>();
    [HideInInspector]
    public AssetTextPack textPackAsset;
    [HideInInspector]
    public PurchasingViewManager purchasingViewManager;
    [HideInInspector]
    public CutsceneViewManager cutsceneViewManager;
    [HideInInspector]
    public List<AssetAvatarPack> avatarPackAssets = new List<AssetAvatarPack>();
    [HideInInspector]
    public List<AssetKeepAlivePack> keepAlivePackAssets = new List<AssetKeepAlivePack>();
    [HideInInspector]
    public AssetHeadersPack headersPackAsset;
    [HideInInspector]
    public AssetHeadersPack2 headersPackAsset2;
    [HideInInspector]
    public AssetLobbyData lobbyDataAsset;
    [HideInInspector]
    public List<AssetIconsPack> iconsPackAssets = new List<AssetIconsPack>();
    [HideInInspector]
    public List<AssetProfilePack> profilePackAssets = new List<AssetProfilePack>();
    [HideInInspector]
    public AssetProfileData profileDataAsset;
    [HideInInspector]
    public AssetProfileData2 profileDataAsset2;
    [HideInInspector]
    public AssetProfileData3 profileDataAsset3;
    [HideInInspector]
    public AssetProfileData4 profileDataAsset4;
    [HideInInspector]
    public AssetProfileDataLocalized profileDataLocalizedAsset;
    [HideInInspector]
    public List<AssetAvatarExtensionPack> avatarExtensionPackAssets = new List<AssetAvatarExtensionPack>();
    [HideInInspector]
    public List<StorySplashManager> storySplashManagers = new List<StorySplashManager>();
    [HideInInspector]
    public List<SceneAvatarManager> sceneAvatarManagers = new List<SceneAvatarManager>();
    [HideInInspector]
    public List<AssetAnthology> anthologyAssets = new List<AssetAnthology>();
    [HideInInspector]
    public List<AssetAnthologyPreview2> anthologyPreview2Assets = new List<AssetAnthologyPreview2>();
    /// <summary>
    /// Holds the same asset type as anthologyPreview2Assets. It is always destroyed together with
    /// that list under AssetBundleAnthologyPreview2.
    /// </summary>
    [HideInInspector]
    public List<AssetAnthologyPreview2> anthologyPreview2AssetsMini = new List<AssetAnthologyPreview2>();
    [HideInInspector]
    public List<AssetLiveEventContent> liveEventContentAssets = new List<AssetLiveEventContent>();
    [HideInInspector]
    public List<AssetCollectableCard> collectableCardAssets = new List<AssetCollectableCard>();
    public GameObject playerCharacterPrefab;
    public GameObject nonPlayerCharacterPrefab;
    public GameObject playerCharacterRenderTexturePrefab;
    public GameObject nonPlayerCharacterRenderTexturePrefab;
    
    /// <summary>
    /// Drops references to the loaded assets of one bundle kind. A negative assetIndex, which is
    /// the default, empties every collection of that kind. A non-negative value removes at most the
    /// first matching entry and leaves the list unchanged if nothing matches. Kinds held in a
    /// single field are set to null whatever assetIndex is. View and manager kinds are first
    /// detached with SetParent(null), and their GameObject is passed to Object.Destroy. A kind with
    /// no branch only reaches the final count call.
    /// </summary>
    public void DestroyAssetBundleAssets(AssetBundleKind bundleKind, int assetIndex = -1)
    {
        int index = 0;
        if (bundleKind == AssetBundleKind.AssetBundleAnthologyPreview2)
        {
            for (index = 0; index < anthologyPreview2Assets.Count; index ++)
            {
                // With a negative assetIndex every entry matches and is only reported here; the
                // Clear after the loop does the removal. With a non-negative match, RemoveAt is
                // followed at once by break, so the loop never reads the shifted list. Example:
                // entries with index 3, 7 and 9 and assetIndex 7 leave 3 and 9.
                if ((assetIndex < 0) || ((assetIndex >= 0) && anthologyPreview2Assets[index].index == assetIndex))
                {
                    AppUtilities.IgnoreMessageA("Asset bundle assets destroyed:" + bundleKind.ToString() + ", index:" + anthologyPreview2Assets[index].index.ToString());

                    if (assetIndex >= 0)
                    {
                        anthologyPreview2Assets.RemoveAt(index);
                        break;
                    }
                }
            }
            if (assetIndex < 0)
            {
                anthologyPreview2Assets.Clear();
            }

            // The mini list is processed in the same call with the same rule. One index can
            // therefore remove one entry from each of the two lists.
            for (index = 0; index < anthologyPreview2AssetsMini.Count; index ++)
            {
                if ((assetIndex < 0) || ((assetIndex >= 0) && anthologyPreview2AssetsMini[index].index == assetIndex))
                {
                    AppUtilities.IgnoreMessageA("Asset bundle assets destroyed:" + bundleKind.ToString() + ", index:" + anthologyPreview2AssetsMini[index].index.ToString());

                    if (assetIndex >= 0)
                    {
                        anthologyPreview2AssetsMini.RemoveAt(index);
                        break;
                    }
                }
            }
            if (assetIndex < 0)
            {
                anthologyPreview2AssetsMini.Clear();
            }
        }
        else if (bundleKind == AssetBundleKind.AssetBundleIconsPack)
        {
            for (index = 0; index < iconsPackAssets.Count; index ++)
            {
                if ((assetIndex < 0) || ((assetIndex >= 0) && iconsPackAssets[index].index == assetIndex))
                {
                    AppUtilities.IgnoreMessageA("Asset bundle assets destroyed:" + bundleKind.ToString() + ", index:" + iconsPackAssets[index].index.ToString());

                    if (assetIndex >= 0)
                    {
                        iconsPackAssets.RemoveAt(index);
                        break;
                    }
                }
            }
            if (assetIndex < 0)
            {
                iconsPackAssets.Clear();
            }
        }
        else if (bundleKind == AssetBundleKind.AssetBundleProfilePack)
        {
            for (index = 0; index < profilePackAssets.Count; index ++)
            {
                if ((assetIndex < 0) || ((assetIndex >= 0) && profilePackAssets[index].index == assetIndex))
                {
                    AppUtilities.IgnoreMessageA("Asset bundle assets destroyed:" + bundleKind.ToString() + ", index:" + profilePackAssets[index].index.ToString());

                    if (assetIndex >= 0)
                    {
                        profilePackAssets.RemoveAt(index);
                        break;
                    }
                }
            }
            if (assetIndex < 0)
            {
                profilePackAssets.Clear();
            }
        }
        else if (bundleKind == AssetBundleKind.AssetBundleLiveEventContent)
        {
            for (index = 0; index < liveEventContentAssets.Count; index ++)
            {
                if ((assetIndex < 0) || ((assetIndex >= 0) && liveEventContentAssets[index].index == assetIndex))
                {
                    AppUtilities.IgnoreMessageA("Asset bundle assets destroyed:" + bundleKind.ToString() + ", index:" + liveEventContentAssets[index].index.ToString());

                    if (assetIndex >= 0)
                    {
                        liveEventContentAssets.RemoveAt(index);
                        break;
                    }
                }
            }
            if (assetIndex < 0)
            {
                liveEventContentAssets.Clear();
            }
        }
        else if (bundleKind == AssetBundleKind.AssetBundleCollectableCard)
        {
            for (index = 0; index < collectableCardAssets.Count; index ++)
            {
                if ((assetIndex < 0) || ((assetIndex >= 0) && collectableCardAssets[index].index == assetIndex))
                {
                    AppUtilities.IgnoreMessageA("Asset bundle assets destroyed:" + bundleKind.ToString() + ", index:" + collectableCardAssets[index].index.ToString());

                    if (assetIndex >= 0)
                    {
                        collectableCardAssets.RemoveAt(index);
                        break;
                    }
                }
            }
            if (assetIndex < 0)
            {
                collectableCardAssets.Clear();
            }
        }
        else if (bundleKind == AssetBundleKind.AssetBundleLobbyData)
        {
            // Single-asset kinds ignore assetIndex. The field is nulled even if it was already
            // null, and the message is still sent.
            AppUtilities.IgnoreMessageA("Asset bundle assets destroyed:" + bundleKind.ToString());
            lobbyDataAsset = null;
        }
        else if (bundleKind == AssetBundleKind.AssetBundleProfileData3)
        {
            AppUtilities.IgnoreMessageA("Asset bundle assets destroyed:" + bundleKind.ToString());
            profileDataAsset3 = null;
        }
        else if (bundleKind == AssetBundleKind.AssetBundleProfileData4)
        {
            AppUtilities.IgnoreMessageA("Asset bundle assets destroyed:" + bundleKind.ToString());
            profileDataAsset4 = null;
        }
        else if (bundleKind == AssetBundleKind.AssetBundleProfileData2)
        {
            AppUtilities.IgnoreMessageA("Asset bundle assets destroyed:" + bundleKind.ToString());
            profileDataAsset2 = null;
        }
        else if (bundleKind == AssetBundleKind.AssetBundleProfileData)
        {
            AppUtilities.IgnoreMessageA("Asset bundle assets destroyed:" + bundleKind.ToString());
            profileDataAsset = null;
        }
        else if (bundleKind == AssetBundleKind.AssetBundleProfileDataLocalized)
        {
            AppUtilities.IgnoreMessageA("Asset bundle assets destroyed:" + bundleKind.ToString());
            profileDataLocalizedAsset = null;
        }
        else if (bundleKind == AssetBundleKind.AssetBundleHeadersPack)
        {
            AppUtilities.IgnoreMessageA("Asset bundle assets destroyed:" + bundleKind.ToString());
            // Either headers pack kind empties the shared storyHeaderAssets and anthologyAssets
            // lists as well as its own field. The other pack's field is left as it is.
            storyHeaderAssets.Clear();
            anthologyAssets.Clear();
            headersPackAsset = null;
        }
        else if (bundleKind == AssetBundleKind.AssetBundleHeadersPack2)
        {
            AppUtilities.IgnoreMessageA("Asset bundle assets destroyed:" + bundleKind.ToString());
            storyHeaderAssets.Clear();
            anthologyAssets.Clear();
            headersPackAsset2 = null;
        }
        else if (bundleKind == AssetBundleKind.AssetBundleAvatarPack)
        {
            for (index = 0; index < avatarPackAssets.Count; index ++)
            {
                // Avatar packs, and avatar extension packs below, are matched on header.index
                // rather than on index.
                if ((assetIndex < 0) || ((assetIndex >= 0) && avatarPackAssets[index].header.index == assetIndex))
                {
                    AppUtilities.IgnoreMessageA("Asset bundle assets destroyed:" + bundleKind.ToString() + ", index:" + avatarPackAssets[index].header.index.ToString());

                    if (assetIndex >= 0)
                    {
                        avatarPackAssets.RemoveAt(index);
                        break;
                    }
                }
            }
            if (assetIndex < 0)
            {
                avatarPackAssets.Clear();
            }
        }
        else if (bundleKind == AssetBundleKind.AssetBundleKeepAlivePack)
        {
            for (index = 0; index < keepAlivePackAssets.Count; index ++)
            {
                if ((assetIndex < 0) || ((assetIndex >= 0) && keepAlivePackAssets[index].index == assetIndex))
                {
                    AppUtilities.IgnoreMessageA("Asset bundle assets destroyed:" + bundleKind.ToString() + ", index:" + keepAlivePackAssets[index].index.ToString());

                    if (assetIndex >= 0)
                    {
                        keepAlivePackAssets.RemoveAt(index);
                        break;
                    }
                }
            }
            if (assetIndex < 0)
            {
                keepAlivePackAssets.Clear();
            }
        }
        else if (bundleKind == AssetBundleKind.AssetBundleAvatarExtensionPack)
        {
            for (index = 0; index < avatarExtensionPackAssets.Count; index ++)
            {
                if ((assetIndex < 0) || ((assetIndex >= 0) && avatarExtensionPackAssets[index].header.index == assetIndex))
                {
                    AppUtilities.IgnoreMessageA("Asset bundle assets destroyed:" + bundleKind.ToString() + ", index:" + avatarExtensionPackAssets[index].header.index.ToString());

                    if (assetIndex >= 0)
                    {
                        avatarExtensionPackAssets.RemoveAt(index);
                        break;
                    }
                }
            }
            if (assetIndex < 0)
            {
                avatarExtensionPackAssets.Clear();
            }
        }
        else if (bundleKind == AssetBundleKind.AssetBundleTextPack)
        {
            AppUtilities.IgnoreMessageA("Asset bundle assets destroyed:" + bundleKind.ToString());
            textPackAsset = null;
        }
        else if (bundleKind == AssetBundleKind.AssetBundlePurchasingView)
        {
            // The null check makes a repeated call do nothing. Unity's overloaded comparison also
            // treats an already destroyed manager as null here.
            if (null != purchasingViewManager)
            {
                purchasingViewManager.SetParent(null);
                UnityEngine.Object.Destroy(purchasingViewManager.gameObject);
                AppUtilities.IgnoreMessageA("Asset bundle assets destroyed:" + bundleKind.ToString());
                purchasingViewManager = null;
            }
        }
        else if (bundleKind == AssetBundleKind.AssetBundleCutsceneView)
        {
            if (null != cutsceneViewManager)
            {
                cutsceneViewManager.SetParent(null);
                UnityEngine.Object.Destroy(cutsceneViewManager.gameObject);
                AppUtilities.IgnoreMessageA("Asset bundle assets destroyed:" + bundleKind.ToString());
                cutsceneViewManager = null;
            }
        }
        else if (bundleKind == AssetBundleKind.AssetBundleStorySplash)
        {
            for (index = 0; index < storySplashManagers.Count; index ++)
            {
                // These entries are selected by being non-null, not by comparing assetIndex. A
                // non-negative assetIndex destroys and removes the first non-null manager. A
                // negative one destroys every non-null manager and then clears the list, null
                // slots included. The reported index is the list position.
                if (null != storySplashManagers[index])
                {
                    storySplashManagers[index].SetParent(null);
                    UnityEngine.Object.Destroy(storySplashManagers[index].gameObject);
                    AppUtilities.IgnoreMessageA("Asset bundle assets destroyed:" + bundleKind.ToString() + ", index:" + index.ToString());

                    if (assetIndex >= 0)
                    {
                        storySplashManagers.RemoveAt(index);
                        break;
                    }
                }
            }
            if (assetIndex < 0)
            {
                storySplashManagers.Clear();
            }
        }
        else if (bundleKind == AssetBundleKind.AssetBundleAnthologyAvatar)
        {
            // Same selection rule as storySplashManagers: the first non-null entry for a
            // non-negative assetIndex, otherwise every non-null entry followed by Clear.
            for (index = 0; index < sceneAvatarManagers.Count; index ++)
            {
                if (null != sceneAvatarManagers[index])
                {
                    sceneAvatarManagers[index].SetParent(null);
                    UnityEngine.Object.Destroy(sceneAvatarManagers[index].gameObject);
                    AppUtilities.IgnoreMessageA("Asset bundle assets destroyed:" + bundleKind.ToString() + ", index:" + index.ToString());

                    if (assetIndex >= 0)
                    {
                        sceneAvatarManagers.RemoveAt(index);
                        break;
                    }
                }
            }
            if (assetIndex < 0)
            {
                sceneAvatarManagers.Clear();
            }
        }

        // Runs for every kind, including kinds that matched no branch above.
        AssetBundleManager.LogLoadedAssetBundlesCount();
    }

    private bool IsDirty()
    {
        return isDirty;
    }

    /// <summary>
    /// The check uses Unity's bool conversion, so a cached object that has been destroyed counts as
    /// missing and starts a new FindObjectOfType search. When no component is found, DiscardNoticeJ
    /// receives the message and the getter returns null instead of throwing.
    /// </summary>
    public static AssetsManager Instance
    {
        get
        {
            if (!cachedInstance)
            {
                cachedInstance = UnityEngine.Object.FindObjectOfType(typeof(AssetsManager)) as AssetsManager;
                if (!cachedInstance)
                {
                    AppUtilities.DiscardNoticeJ("There needs to be one active AssetsManager script on a GameObject in your scene.");
                }
            }
            return cachedInstance;
        }
    }

    public void ClearLoadingFlag()
    {
        isLoadingInProgress = false;
    }

    public void ResetDownloadQueue()
    {
        downloadQueue.Clear();
    }

    public bool AssetBundleManagerHasBeenReset()
    {
        return assetBundleManagerIsReset;
    }

    /// <summary>
    /// The same lookup as Instance but without the message. Calling it caches a found component, so
    /// a later Instance call skips the search.
    /// </summary>
    public static bool HasInstance()
    {
        if (null == cachedInstance)
        {
            cachedInstance = UnityEngine.Object.FindObjectOfType(typeof(AssetsManager)) as AssetsManager;
        }
        return cachedInstance != null;
    }

    public void RequestReset()
    {
        resetRequested = true;
    }

    /// <summary>
    /// Counts a failure only when four things hold: the last operation was not reported, the
    /// operation name has changed since the last call, an asset name is set, and loadState is
    /// Failed or NotInitialized. Example: previous "A", current "B", unreported, asset "x", Failed
    /// takes failureCount from 0 to 1. An immediate second call sees "B" equal to "B" and adds
    /// nothing, because the previous name has been advanced.
    /// </summary>
    public int LastOperationFailStateCounterHit()
    {
        if (!lastOperationReported && !previousOperationName.Equals(currentOperationName) && currentAssetName.Length > 0)
        {
            if (loadState == StoreInitState.Failed || loadState == StoreInitState.NotInitialized)
            {
                failureCount++;
            }
        }
        previousOperationName = currentOperationName;
        lastOperationReported = false;
        AppUtilities.IgnoreMessageA("LastOperationFailStateCounterHit():" + failureCount.ToString());
        return failureCount;
    }

    public void CleanupDownloadQueue()
    {
        downloadQueue.Clear();
    }

    public PurchasingViewManager GetPurchasingViewManager()
    {
        return purchasingViewManager;
    }

    /// <summary>
    /// Sets isDirty to false and marks the manager as reset. Afterwards IsDirty returns false, and
    /// both IsReset and AssetBundleManagerHasBeenReset return true.
    /// </summary>
    public void SetDirty()
    {
        isDirty = false;
        assetBundleManagerIsReset = true;
    }

    /// <summary>
    /// Rejects null headers and headers whose minRevision AppManager.Instance reports as
    /// unsupported. It also rejects a header whose index is already in the list, so the first
    /// header with a given index wins. Null slots already in the list are skipped during the
    /// comparison.
    /// </summary>
    private void AddStoryHeader(AssetStoryHeader header)
    {
        if (null == header)
        {
            return;
        }
        if (AppManager.Instance.UnsupportedRevision(header.minRevision))
        {
            return;
        }
        for (int index = 0; index < storyHeaderAssets.Count; index += 1)
        {
            if (null != storyHeaderAssets[index] && storyHeaderAssets[index].index == header.index)
            {
                return;
            }
        }
        storyHeaderAssets.Add(header);
    }

    /// <summary>
    /// Depends only on the anthology preview list. Destroying AssetBundleAnthologyPreview2 with a
    /// negative index makes this return false.
    /// </summary>
    public bool LobbyAssetsLoaded()
    {
        return anthologyPreview2Assets.Count > 0;
    }

    /// <summary>
    /// Both name lists are cleared after their loops. A second call therefore makes no unload calls
    /// and only repeats the final count call.
    /// </summary>
    public void UnloadPersistentAssetBundles()
    {
        for (int i = 0; i < persistentBundleNames.Count; i++)
        {
            AssetBundleManager.UnloadAssetBundle(persistentBundleNames[i], false);
        }
        persistentBundleNames.Clear();
        for (int i = 0; i < forcedUnloadBundleNames.Count; i++)
        {
            AssetBundleManager.UnloadAssetBundle(forcedUnloadBundleNames[i], true);
        }
        forcedUnloadBundleNames.Clear();
        AssetBundleManager.LogLoadedAssetBundlesCount();
    }


    /// <summary>
    /// Same body as HasInstance: it searches when nothing is cached, stores the result, and returns
    /// whether a component was found.
    /// </summary>
    public static bool IsInitialized()
    {
        if (null == cachedInstance)
        {
            cachedInstance = UnityEngine.Object.FindObjectOfType(typeof(AssetsManager)) as AssetsManager;
        }
        return cachedInstance != null;
    }

    /// <summary>
    /// Returns null when index is at or past the end. A negative index passes the count check, and
    /// the List indexer then throws ArgumentOutOfRangeException.
    /// </summary>
    public StorySplashManager GetStorySplashManager2(int index)
    {
        if (storySplashManagers.Count > index)
        {
            return storySplashManagers[index];
        }
        return null;
    }

    public static void CacheAssetBundle(string assetBundleName)
    {
        AssetBundleManager.CacheAssetBundle(assetBundleName);
    }

    public bool IsReset()
    {
        return assetBundleManagerIsReset;
    }

    /// <summary>
    /// A linear scan of downloadQueue that stops at the first entry EqualsIdentity accepts. An
    /// empty queue returns false.
    /// </summary>
    private bool IsOperationQueued(AvatarState operation)
    {
        for (int i = 0; i < downloadQueue.Count; i++)
        {
            if (downloadQueue[i].EqualsIdentity(operation))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The folder hint goes to AssetBundleManager before the coroutine starts, so the routine runs
    /// with the hint already set. The failure event is passed before the success event, the reverse
    /// of this method's parameter order. The coroutine runs on this MonoBehaviour, so it stops if
    /// the component's GameObject is deactivated or destroyed.
    /// </summary>
    public void InitializeAssetBundleFolder(AnthologyId folder, string successEvent, string failedEvent)
    {
        assetFolder = folder;
        AssetBundleManager.SetFolderIndexHint((int)assetFolder);
        StartCoroutine(DownloadEventRoutine2(failedEvent, successEvent));
    }

    /// <summary>
    /// The same lazy lookup as Instance. Only the text given to DiscardNoticeJ on failure differs,
    /// and null is returned in that case.
    /// </summary>
    public static AssetsManager GetInstance()
    {
        if (!cachedInstance)
        {
            cachedInstance = UnityEngine.Object.FindObjectOfType(typeof(AssetsManager)) as AssetsManager;
            if (!cachedInstance)
            {
                AppUtilities.DiscardNoticeJ("0");
            }
        }
        return cachedInstance;
    }

    /// <summary>
    /// The same lookup again. When no component exists, it returns null after DiscardNoticeJ rather
    /// than throwing.
    /// </summary>
    public static AssetsManager GetInstanceOrFail()
    {
        if (!cachedInstance)
        {
            cachedInstance = UnityEngine.Object.FindObjectOfType(typeof(AssetsManager)) as AssetsManager;
            if (!cachedInstance)
            {
                AppUtilities.DiscardNoticeJ(", ");
            }
        }
        return cachedInstance;
    }

    public void ActivatePendingRequests()
    {
        AssetBundleManager.ActivatePendingRequests();
    }

    /// <summary>
    /// Marks the current operation as reported and advances the previous name. The next
    /// LastOperationFailStateCounterHit call then adds no failure for it. failureCount is returned
    /// unchanged.
    /// </summary>
    public int ReportDownloadSuccess()
    {
        previousOperationName = currentOperationName;
        lastOperationReported = true;
        AppUtilities.DiscardNoticeF("OnStorySplashManagerAssetsDownloadSuccess" + failureCount.ToString());
        return failureCount;
    }

    /// <summary>
    /// Adds the story only if the same object is not already listed, compared with ==. Repeated
    /// registration leaves a single entry.
    /// </summary>
    public void RegisterStory(SceneStoryManager story)
    {
        for (int i = 0; i < storyAssets.Count; i++)
        {
            if (storyAssets[i] == story)
            {
                return;
            }
        }
        storyAssets.Add(story);
    }

    /// <summary>
    /// Filled by RegisterStory, which keeps each story manager in it at most once.
    /// </summary>
    [HideInInspector]
    public List<SceneStoryManager> storyAssets = new List<SceneStoryManager>();
}
