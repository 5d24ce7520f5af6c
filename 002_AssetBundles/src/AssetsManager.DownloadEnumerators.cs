/*
 * Loads downloaded asset bundles and reports how a download ended, using hand-written coroutine
 * state machines nested in AssetsManager. LoadAssetBundleEnumerator runs a bundle request as a
 * nested coroutine. It then reads the typed asset for the operation's Mode into a list or single
 * field on the manager, counts one cycle in loadTracker, and unloads the bundle; keep-alive packs
 * are not unloaded, and their names are recorded instead. pendingFolderIndex goes up once on entry
 * and down once on every exit, so it counts loads still in flight. The success and failure
 * enumerators each wait for one end of frame, reset the manager, then dispatch either a one-shot
 * custom event name or the default event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Random = UnityEngine.Random;
using AssetBundles;

public partial class AssetsManager : MonoBehaviour {

    private sealed partial class LoadAssetBundleEnumerator : IEnumerator<object>, IEnumerator, IDisposable
    {
        /// <summary>
        /// Works in two resumptions. State 0 raises the in-flight counter; if a request exists, it
        /// yields the coroutine that runs it and moves to state 1. State 1, or state 0 with no
        /// request, falls through to the per-kind handling below. Any other state returns false at
        /// once. Every path through the handling also returns false, so the enumerator ends at the
        /// latest on its second call.
        /// </summary>
        bool IEnumerator.MoveNext()
        {
            // Cached once; every change to shared loading state below goes through this manager.
            AssetsManager manager = Manager;
            switch (state)
            {
                case 0:
                    // Leaves the enumerator finished (-1) unless the yield path just below sets
                    // state to 1.
                    state = -1;
                    // Each branch below lowers this counter exactly once, including the failure
                    // and unknown-kind paths, so it stays balanced. For example, two loads started
                    // gives 2, and one of them finishing gives 1.
                    manager.pendingFolderIndex = manager.pendingFolderIndex + 1;
                    AppUtilities.IgnoreMessageA("assetBundleLoadOperationActiveCoroutines:" + manager.pendingFolderIndex.ToString());
                    if (_request != null)
                    {
                        // Yielding the Coroutine that StartCoroutine returns makes the enclosing
                        // Unity coroutine wait until the request's own iteration ends before
                        // MoveNext is called again. The cast requires the request type to
                        // implement IEnumerator.
                        current = manager.StartCoroutine((IEnumerator) _request);
                        state = 1;
                        return true;
                    }
                    break;
                case 1:
                    // Resumed after the nested request coroutine has run to its end; control falls
                    // to the per-kind handling.
                    state = -1;
                    break;
                default:
                    // Any state other than 0 and 1 means the work is already done.
                    return false;
            }

            // Every kind branch below has the same shape: check the request, load the typed asset,
            // store it on the manager, add one cycle to loadTracker, log, unload the bundle and
            // lower the in-flight counter. Only the storage step and the unload step differ
            // between kinds.
            if (_operation.Mode == AssetBundleKind.AssetBundleAvatarPack)
            {
                // The load is treated as failed when the request is null or IsReady() returns
                // true. In that case an error is logged, loadState becomes Failed, and the counter
                // is lowered before returning, so the count stays correct even when a load fails.
                if (_request == null || _request.IsReady())
                {
                    AppUtilities.DiscardNoticeJ("Critical error, could not load asset bundle:" + _assetBundleName);
                    manager.loadState = StoreInitState.Failed;
                    manager.pendingFolderIndex = manager.pendingFolderIndex - 1;
                    return false;
                }
                manager.avatarPackAssets.Add(_request.LoadAsset<AssetAvatarPack>());
                manager.loadTracker.AddCyclesTimerZero(1);
                AppUtilities.IgnoreMessageA("Loaded asset bundle:" + _assetBundleName);
                // Releases the bundle by name once its asset has been taken out and stored on the
                // manager.
                AssetBundleManager.UnloadAssetBundle(_assetBundleName, false);
                manager.pendingFolderIndex = manager.pendingFolderIndex - 1;
            }
            else if (_operation.Mode == AssetBundleKind.AssetBundleKeepAlivePack)
            {
                if (_request == null || _request.IsReady())
                {
                    AppUtilities.DiscardNoticeJ("Critical error, could not load asset bundle:" + _assetBundleName);
                    manager.loadState = StoreInitState.Failed;
                    manager.pendingFolderIndex = manager.pendingFolderIndex - 1;
                    return false;
                }
                // Stored like the other list kinds, but this bundle stays loaded: its name goes
                // into persistentBundleNames instead of being passed to UnloadAssetBundle.
                manager.keepAlivePackAssets.Add(_request.LoadAsset<AssetKeepAlivePack>());
                manager.loadTracker.AddCyclesTimerZero(1);
                AppUtilities.IgnoreMessageA("Loaded asset bundle:" + _assetBundleName);
                manager.persistentBundleNames.Add(_assetBundleName);
                manager.pendingFolderIndex = manager.pendingFolderIndex - 1;
            }
            else if (_operation.Mode == AssetBundleKind.AssetBundleAnthologyPreview2)
            {
                if (_request == null || _request.IsReady())
                {
                    AppUtilities.DiscardNoticeJ("Critical error, could not load asset bundle:" + _assetBundleName);
                    manager.loadState = StoreInitState.Failed;
                    manager.pendingFolderIndex = manager.pendingFolderIndex - 1;
                    return false;
                }
                // IsLoaded picks the destination list. When it is true, the asset is prepared and
                // added to the mini list. Otherwise it goes unchanged into the full
                // anthologyPreview2Assets list.
                if (_operation.IsLoaded)
                {
                    AssetAnthologyPreview2 assetAssetAnthologyPreview2 = _request.LoadAsset<AssetAnthologyPreview2>();
                    // Runs before the Add, so the mini list only ever receives assets that have
                    // already been rebuilt.
                    assetAssetAnthologyPreview2.RebuildGaussianBlurFirstFrameRadius2Offset32();
                    manager.anthologyPreview2AssetsMini.Add(assetAssetAnthologyPreview2);
                }
                else
                {
                    manager.anthologyPreview2Assets.Add(_request.LoadAsset<AssetAnthologyPreview2>());
                }
                
                manager.loadTracker.AddCyclesTimerZero(1);
                AppUtilities.IgnoreMessageA("Loaded asset bundle:" + _assetBundleName);
                AssetBundleManager.UnloadAssetBundle(_assetBundleName, false);
                manager.pendingFolderIndex = manager.pendingFolderIndex - 1;
            }
            else if (_operation.Mode == AssetBundleKind.AssetBundleIconsPack)
            {
                if (_request == null || _request.IsReady())
                {
                    AppUtilities.DiscardNoticeJ("Critical error, could not load asset bundle:" + _assetBundleName);
                    manager.loadState = StoreInitState.Failed;
                    manager.pendingFolderIndex = manager.pendingFolderIndex - 1;
                    return false;
                }
                manager.iconsPackAssets.Add(_request.LoadAsset<AssetIconsPack>());
                manager.loadTracker.AddCyclesTimerZero(1);
                AppUtilities.IgnoreMessageA("Loaded asset bundle:" + _assetBundleName);
                AssetBundleManager.UnloadAssetBundle(_assetBundleName, false);
                manager.pendingFolderIndex = manager.pendingFolderIndex - 1;
            }
            else if (_operation.Mode == AssetBundleKind.AssetBundleProfilePack)
            {
                if (_request == null || _request.IsReady())
                {
                    AppUtilities.DiscardNoticeJ("Critical error, could not load asset bundle:" + _assetBundleName);
                    manager.loadState = StoreInitState.Failed;
                    manager.pendingFolderIndex = manager.pendingFolderIndex - 1;
                    return false;
                }
                
                // Kept in a local variable because the same instance is both listed and, when
                // possible, registered with the profile data.
                AssetProfilePack profilePack = _request.LoadAsset<AssetProfilePack>();
                manager.profilePackAssets.Add(profilePack);
                
                // Registration needs both the profile data and the lobby data, which supplies
                // maxAnthologyIndex. A profile pack loaded before either of those is only added to
                // profilePackAssets and is not registered here. This makes the load order of these
                // bundles matter.
                if (null != manager.profileDataAsset && null != manager.lobbyDataAsset)
                    manager.profileDataAsset.RegisterProfilePackStrict(profilePack, manager.lobbyDataAsset.maxAnthologyIndex);
                
                manager.loadTracker.AddCyclesTimerZero(1);
                AppUtilities.IgnoreMessageA("Loaded asset bundle:" + _assetBundleName);
                AssetBundleManager.UnloadAssetBundle(_assetBundleName, false);
                manager.pendingFolderIndex = manager.pendingFolderIndex - 1;
            }
            else if (_operation.Mode == AssetBundleKind.AssetBundleLiveEventContent)
            {
                if (_request == null || _request.IsReady())
                {
                    AppUtilities.DiscardNoticeJ("Critical error, could not load asset bundle:" + _assetBundleName);
                    manager.loadState = StoreInitState.Failed;
                    manager.pendingFolderIndex = manager.pendingFolderIndex - 1;
                    return false;
                }
                manager.liveEventContentAssets.Add(_request.LoadAsset<AssetLiveEventContent>());
                manager.loadTracker.AddCyclesTimerZero(1);
                AppUtilities.IgnoreMessageA("Loaded asset bundle:" + _assetBundleName);
                AssetBundleManager.UnloadAssetBundle(_assetBundleName, false);
                manager.pendingFolderIndex = manager.pendingFolderIndex - 1;
            }
            else if (_operation.Mode == AssetBundleKind.AssetBundleCollectableCard)
            {
                if (_request == null || _request.IsReady())
                {
                    AppUtilities.DiscardNoticeJ("Critical error, could not load asset bundle:" + _assetBundleName);
                    manager.loadState = StoreInitState.Failed;
                    manager.pendingFolderIndex = manager.pendingFolderIndex - 1;
                    return false;
                }
                manager.collectableCardAssets.Add(_request.LoadAsset<AssetCollectableCard>());
                manager.loadTracker.AddCyclesTimerZero(1);
                AppUtilities.IgnoreMessageA("Loaded asset bundle:" + _assetBundleName);
                AssetBundleManager.UnloadAssetBundle(_assetBundleName, false);
                manager.pendingFolderIndex = manager.pendingFolderIndex - 1;
            }
            else if (_operation.Mode == AssetBundleKind.AssetBundleLobbyData)
            {
                if (_request == null || _request.IsReady())
                {
                    AppUtilities.DiscardNoticeJ("Critical error, could not load asset bundle:" + _assetBundleName);
                    manager.loadState = StoreInitState.Failed;
                    manager.pendingFolderIndex = manager.pendingFolderIndex - 1;
                    return false;
                }
                // A single field rather than a list, so a later lobby-data load replaces the
                // earlier asset. The profile-pack branch reads this field.
                manager.lobbyDataAsset = _request.LoadAsset<AssetLobbyData>();
                manager.loadTracker.AddCyclesTimerZero(1);
                AppUtilities.IgnoreMessageA("Loaded asset bundle:" + _assetBundleName);
                AssetBundleManager.UnloadAssetBundle(_assetBundleName, false);
                manager.pendingFolderIndex = manager.pendingFolderIndex - 1;
            }
            else if (_operation.Mode == AssetBundleKind.AssetBundleProfileData)
            {
                if (_request == null || _request.IsReady())
                {
                    AppUtilities.DiscardNoticeJ("Critical error, could not load asset bundle:" + _assetBundleName);
                    manager.loadState = StoreInitState.Failed;
                    manager.pendingFolderIndex = manager.pendingFolderIndex - 1;
                    return false;
                }
                // A single field, replaced on each load; the profile-pack branch checks it before
                // registering packs.
                manager.profileDataAsset = _request.LoadAsset<AssetProfileData>();
                manager.loadTracker.AddCyclesTimerZero(1);
                AppUtilities.IgnoreMessageA("Loaded asset bundle:" + _assetBundleName);
                AssetBundleManager.UnloadAssetBundle(_assetBundleName, false);
                manager.pendingFolderIndex = manager.pendingFolderIndex - 1;
            }
            else if (_operation.Mode == AssetBundleKind.AssetBundleProfileData2)
            {
                if (_request == null || _request.IsReady())
                {
                    AppUtilities.DiscardNoticeJ("Critical error, could not load asset bundle:" + _assetBundleName);
                    manager.loadState = StoreInitState.Failed;
                    manager.pendingFolderIndex = manager.pendingFolderIndex - 1;
                    return false;
                }
                manager.profileDataAsset2 = _request.LoadAsset<AssetProfileData2>();
                manager.loadTracker.AddCyclesTimerZero(1);
                AppUtilities.IgnoreMessageA("Loaded asset bundle:" + _assetBundleName);
                AssetBundleManager.UnloadAssetBundle(_assetBundleName, false);
                manager.pendingFolderIndex = manager.pendingFolderIndex - 1;
            }
            else if (_operation.Mode == AssetBundleKind.AssetBundleProfileData3)
            {
                if (_request == null || _request.IsReady())
                {
                    AppUtilities.DiscardNoticeJ("Critical error, could not load asset bundle:" + _assetBundleName);
                    manager.loadState = StoreInitState.Failed;
                    manager.pendingFolderIndex = manager.pendingFolderIndex - 1;
                    return false;
                }
                manager.profileDataAsset3 = _request.LoadAsset<AssetProfileData3>();
                manager.loadTracker.AddCyclesTimerZero(1);
                AppUtilities.IgnoreMessageA("Loaded asset bundle:" + _assetBundleName);
                AssetBundleManager.UnloadAssetBundle(_assetBundleName, false);
                manager.pendingFolderIndex = manager.pendingFolderIndex - 1;
            }
            else if (_operation.Mode == AssetBundleKind.AssetBundleProfileData4)
            {
                if (_request == null || _request.IsReady())
                {
                    AppUtilities.DiscardNoticeJ("Critical error, could not load asset bundle:" + _assetBundleName);
                    manager.loadState = StoreInitState.Failed;
                    manager.pendingFolderIndex = manager.pendingFolderIndex - 1;
                    return false;
                }
                manager.profileDataAsset4 = _request.LoadAsset<AssetProfileData4>();
                manager.loadTracker.AddCyclesTimerZero(1);
                AppUtilities.IgnoreMessageA("Loaded asset bundle:" + _assetBundleName);
                AssetBundleManager.UnloadAssetBundle(_assetBundleName, false);
                manager.pendingFolderIndex = manager.pendingFolderIndex - 1;
            }
            else if (_operation.Mode == AssetBundleKind.AssetBundleProfileDataLocalized)
            {
                if (_request == null || _request.IsReady())
                {
                    AppUtilities.DiscardNoticeJ("Critical error, could not load asset bundle:" + _assetBundleName);
                    manager.loadState = StoreInitState.Failed;
                    manager.pendingFolderIndex = manager.pendingFolderIndex - 1;
                    return false;
                }
                manager.profileDataLocalizedAsset = _request.LoadAsset<AssetProfileDataLocalized>();
                manager.loadTracker.AddCyclesTimerZero(1);
                AppUtilities.IgnoreMessageA("Loaded asset bundle:" + _assetBundleName);
                AssetBundleManager.UnloadAssetBundle(_assetBundleName, false);
                manager.pendingFolderIndex = manager.pendingFolderIndex - 1;
            }
            else if (_operation.Mode == AssetBundleKind.AssetBundleHeadersPack)
            {
                if (_request == null || _request.IsReady())
                {
                    AppUtilities.DiscardNoticeJ("Critical error, could not load asset bundle:" + _assetBundleName);
                    manager.loadState = StoreInitState.Failed;
                    manager.pendingFolderIndex = manager.pendingFolderIndex - 1;
                    return false;
                }
                // Replaces any earlier headers pack, then walks both of its lists to register
                // their contents with the manager.
                manager.headersPackAsset = _request.LoadAsset<AssetHeadersPack>();
                // Null anthology entries are skipped. Each remaining anthology gets its first
                // story index set before the language check, so anthologies that are not
                // registered are still updated.
                for (int i = 0; i < manager.headersPackAsset.anthologiesList.Count; i++)
                {
                    if (null != manager.headersPackAsset.anthologiesList[i])
                    {
                        AssetAnthology anthology = manager.headersPackAsset.anthologiesList[i];
                        AssetQueries.SetFirstAnthologyStoryIndex(anthology);
                        
                        // An anthology is registered only when its check against the selected
                        // language, passed as the enum's string name, returns true.
                        if (anthology.CheckLanguageEnv1GeoConfirmStart0Above0InnerFalseOuterTrue(LanguageManager.SharedInstance.GetSelectedLanguage().ToString()))
                            manager.RegisterAnthologyAsset(anthology);
                    }
                }
                // Story headers are registered for every non-null entry, with no language filter.
                for (int i = 0; i < manager.headersPackAsset.storyHeadersList.Count; i++)
                {
                    if (null != manager.headersPackAsset.storyHeadersList[i])
                        manager.RegisterStoryHeader(manager.headersPackAsset.storyHeadersList[i]);
                }
                AppUtilities.IgnoreMessageA("Loaded asset bundle:" + _assetBundleName);
                manager.loadTracker.AddCyclesTimerZero(1);
                AssetBundleManager.UnloadAssetBundle(_assetBundleName, false);
                manager.pendingFolderIndex = manager.pendingFolderIndex - 1;
            }
            else if (_operation.Mode == AssetBundleKind.AssetBundleHeadersPack2)
            {
                if (_request == null || _request.IsReady())
                {
                    AppUtilities.DiscardNoticeJ("Critical error, could not load asset bundle:" + _assetBundleName);
                    manager.loadState = StoreInitState.Failed;
                    manager.pendingFolderIndex = manager.pendingFolderIndex - 1;
                    return false;
                }
                // Handled the same way as the first headers pack, but stored in the separate
                // headersPackAsset2 field.
                manager.headersPackAsset2 = _request.LoadAsset<AssetHeadersPack2>();
                for (int i = 0; i < manager.headersPackAsset2.anthologiesList.Count; i++)
                {
                    if (null != manager.headersPackAsset2.anthologiesList[i])
                    {
                        AssetAnthology anthology = manager.headersPackAsset2.anthologiesList[i];
                        AssetQueries.SetFirstAnthologyStoryIndex(anthology);
                        
                        // Uses the same language gate as the first headers pack: the first story
                        // index is always set, and registration happens only when the check
                        // passes.
                        if (anthology.CheckLanguageEnv1GeoConfirmStart0Above0InnerFalseOuterTrue(LanguageManager.SharedInstance.GetSelectedLanguage().ToString()))
                            manager.RegisterAnthologyAsset(anthology);
                    }
                }
                // Every non-null story header in this pack is registered, without a language
                // check.
                for (int i = 0; i < manager.headersPackAsset2.storyHeadersList.Count; i++)
                {
                    if (null != manager.headersPackAsset2.storyHeadersList[i])
                        manager.RegisterStoryHeader(manager.headersPackAsset2.storyHeadersList[i]);
                }
                AppUtilities.IgnoreMessageA("Loaded asset bundle:" + _assetBundleName);
                manager.loadTracker.AddCyclesTimerZero(1);
                AssetBundleManager.UnloadAssetBundle(_assetBundleName, false);
                manager.pendingFolderIndex = manager.pendingFolderIndex - 1;
            }
            else if (_operation.Mode == AssetBundleKind.AssetBundleAvatarExtensionPack)
            {
                if (_request == null || _request.IsReady())
                {
                    AppUtilities.DiscardNoticeJ("Critical error, could not load asset bundle:" + _assetBundleName);
                    manager.loadState = StoreInitState.Failed;
                    manager.pendingFolderIndex = manager.pendingFolderIndex - 1;
                    return false;
                }
                manager.avatarExtensionPackAssets.Add(_request.LoadAsset<AssetAvatarExtensionPack>());
                manager.loadTracker.AddCyclesTimerZero(1);
                AppUtilities.IgnoreMessageA("Loaded asset bundle:" + _assetBundleName);
                AssetBundleManager.UnloadAssetBundle(_assetBundleName, false);
                manager.pendingFolderIndex = manager.pendingFolderIndex - 1;
            }
            else if (_operation.Mode == AssetBundleKind.AssetBundleTextPack)
            {
                if (_request == null || _request.IsReady())
                {
                    AppUtilities.DiscardNoticeJ("Critical error, could not load asset bundle:" + _assetBundleName);
                    manager.loadState = StoreInitState.Failed;
                    manager.pendingFolderIndex = manager.pendingFolderIndex - 1;
                    return false;
                }
                // Replaces any earlier text pack, then flattens its collections into script
                // entries.
                manager.textPackAsset = _request.LoadAsset<AssetTextPack>();
                // Each text asset in each collection entry is registered under that entry's
                // nameHint. For example, entries with hints A (3 assets) and B (1 asset) give four
                // AddScriptEntry calls, three of them under A.
                for (int i = 0; i < manager.textPackAsset.textAssetsCollection.Count; i++)
                {
                    for (int j = 0; j < manager.textPackAsset.textAssetsCollection[i].textAssets.Count; j++)
                        AssetQueries.AddScriptEntry(manager.textPackAsset.textAssetsCollection[i].nameHint, manager.textPackAsset.textAssetsCollection[i].textAssets[j]);
                }
                manager.loadTracker.AddCyclesTimerZero(1);
                AppUtilities.IgnoreMessageA("Loaded asset bundle:" + _assetBundleName);
                AssetBundleManager.UnloadAssetBundle(_assetBundleName, false);
                manager.pendingFolderIndex = manager.pendingFolderIndex - 1;
            }
            else
            {
                // For an unrecognised Mode, only the error log and the counter decrement happen.
                // loadState is not set to Failed, no asset is stored, and the bundle is not
                // unloaded.
                AppUtilities.DiscardNoticeJ("Critical error, type not implemented in ProcessAssetBundleLoadAssetOperationRequest():" + _operation.Mode.ToString());
                manager.pendingFolderIndex = manager.pendingFolderIndex - 1;
            }
            // Reached after a successful branch or an unknown kind; the enumerator finishes here
            // either way.
            return false;
        }

        /// <summary>
        /// Returns the last value yielded: the request's Coroutine after state 0, otherwise
        /// whatever current already held.
        /// </summary>
        object IEnumerator<object>.Current
        {
            get { return current; }
        }

        void IEnumerator.Reset()
        {
            // Not restartable; a new enumerator instance is needed to run another load.
            throw new NotSupportedException();
        }

        object IEnumerator.Current
        {
            get { return current; }
        }
    }

    /// <summary>
    /// Coroutine that closes a successful download. It waits one end of frame, resets the manager,
    /// and sends the success notification.
    /// </summary>
    private sealed class DownloadSuccessEnumerator : IEnumerator<object>, IEnumerator, IDisposable
    {
        /// <summary>
        /// 0 before the first step, 1 after the frame wait has been yielded, -1 when finished.
        /// </summary>
        private int state;
        private object current;
        /// <summary>
        /// Must be assigned before the second MoveNext, because state 1 dereferences it.
        /// </summary>
        public AssetsManager Owner;

        /// <summary>
        /// Callers pass 0 to run from the beginning; any other value skips straight to completion.
        /// </summary>
        public DownloadSuccessEnumerator(int state)
        {
            this.state = state;
        }

        /// <summary>
        /// Holds no resources, so there is nothing to release.
        /// </summary>
        void IDisposable.Dispose()
        {
        }

        bool IEnumerator.MoveNext()
        {
            AssetsManager manager = Owner;
            switch (state)
            {
                case 0:
                    state = -1;
                    // Postpones the reset and the notification until the end of the current frame.
                    current = new WaitForEndOfFrame();
                    state = 1;
                    return true;
                case 1:
                    state = -1;
                    // Reset happens before the dispatch, so listeners see the manager already
                    // reset.
                    manager.ResetState();
                    
                    // downloadSuccessEvent is a one-shot override. When it is set, that name is
                    // dispatched and the field is cleared first, so the next download falls back
                    // to the default event.
                    if (null == manager.downloadSuccessEvent)
                    {
                        // Default success event, dispatched with a 0f argument like the override
                        // path.
                        EventDispatcher.Instance.Dispatch(onAssetsManagerDownloadSuccess, 0f);
                    }
                    else
                    {
                        string eventName = manager.downloadSuccessEvent;
                        manager.downloadSuccessEvent = null;
                        EventDispatcher.Instance.Dispatch(eventName, 0f);
                    }
                    
                    // Logs how many bundles remain loaded once the download has finished.
                    AssetBundleManager.LogLoadedAssetBundlesCount();
                    return false;
            }
            // States other than 0 and 1 end the enumerator without doing anything.
            return false;
        }

        object IEnumerator<object>.Current
        {
            get { return current; }
        }

        void IEnumerator.Reset()
        {
            throw new NotSupportedException();
        }

        object IEnumerator.Current
        {
            get { return current; }
        }
    }

    /// <summary>
    /// Coroutine that closes a failed download. It waits one end of frame, records and clears a
    /// paused scene load when needed, resets the manager, and sends the failure notification.
    /// </summary>
    private sealed class DownloadFailureEnumerator : IEnumerator<object>, IEnumerator, IDisposable
    {
        private int state;
        private object current;
        /// <summary>
        /// Must be assigned before the second MoveNext, because state 1 reads and changes its
        /// fields.
        /// </summary>
        public AssetsManager Owner;

        /// <summary>
        /// Callers pass 0 to run from the beginning; any other value finishes without doing
        /// anything.
        /// </summary>
        public DownloadFailureEnumerator(int state)
        {
            this.state = state;
        }

        void IDisposable.Dispose()
        {
        }

        bool IEnumerator.MoveNext()
        {
            AssetsManager manager = Owner;
            switch (state)
            {
                case 0:
                    state = -1;
                    // Postpones the failure handling until the end of the current frame.
                    current = new WaitForEndOfFrame();
                    state = 1;
                    return true;
                case 1:
                    state = -1;
                    
                    // Runs when the manager had started or a scene load is paused. It marks the
                    // last operation as reported, and only in the paused case logs an analytics
                    // event and then clears the pause flag. All of this happens before ResetState.
                    if (manager.isStarted || AssetBundles.SceneLoadOperation.IsPaused)
                    {
                        manager.lastOperationReported = true;
                        if (AssetBundles.SceneLoadOperation.IsPaused)
                        {
                            FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.bugRep.ToString(), DiagnosticEvent.handBfix.ToString(), AnalyticsEvent.bugCdnDdlck.ToString(), false, false);
                            AssetBundles.SceneLoadOperation.IsPaused = false;
                        }
                    }
                    
                    // Reset happens before the dispatch, so listeners see the manager already
                    // reset.
                    manager.ResetState();
                    
                    // downloadFailedEvent is a one-shot override. When it is set, it is cleared
                    // before dispatching, so later failures use onAssetsManagerDownloadFailed.
                    if (null == manager.downloadFailedEvent)
                    {
                        EventDispatcher.Instance.Dispatch(onAssetsManagerDownloadFailed, 0f);
                    }
                    else
                    {
                        string eventName = manager.downloadFailedEvent;
                        manager.downloadFailedEvent = null;
                        EventDispatcher.Instance.Dispatch(eventName, 0f);
                    }
                    
                    // Logs how many bundles remain loaded, as the success path does.
                    AssetBundleManager.LogLoadedAssetBundlesCount();
                    return false;
            }
            return false;
        }

        object IEnumerator<object>.Current
        {
            get { return current; }
        }

        /// <summary>
        /// Not restartable; create a new instance to report another failure.
        /// </summary>
        void IEnumerator.Reset()
        {
            throw new NotSupportedException();
        }

        object IEnumerator.Current
        {
            get { return current; }
        }
    }
}
