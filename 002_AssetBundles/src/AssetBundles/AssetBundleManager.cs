/*
 * Loads asset bundles with reference counts and tells waiting operations when they are ready. A
 * folder's Initialize must finish before LoadAssetAsync, LoadLevelAsync or PreloadAssetBundle use
 * it, because LoadAssetBundle needs that manifest for variants, dependencies and hashes.
 * RequestBundle adds a reference to a loaded bundle or a pending count to a downloading one, or
 * else queues a web request; Update polls the queue and FinishDownload files the result in
 * loadedBundles or downloadingErrors. Unloads return references and unload a bundle once none
 * remain and it is not cached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace AssetBundles
{
	// Keeps the loaded bundles, their download state and one manifest per bundle folder. A bundle of folder F
	// with index i is fetched from <depot>/<sub-depot i>/F/<platform>/<bundle>; the folder's manifest is the
	// bundle named F, versioned by the hash text that LoadManifestHashOperation stores in PlayerPrefs. The
	// component that Initialize creates ticks every operation in progress once a frame.
	public class AssetBundleManager : MonoBehaviour
	{
		/// <summary>
		/// Variant suffixes tried in order before FallbackVariants; both start empty, which leaves
		/// a bundle with variants on the first one the manifest lists.
		/// </summary>
		public static string[] ActiveVariants = new string[0];
		public static string[] FallbackVariants = new string[0];

		private static string depotUrl = "";
		private static List<string> subDepots = new List<string>();
		private static AssetBundleManager instance;
		private static ManifestOperation manifestOperation;

		private static readonly Dictionary<int, AssetBundleManifest> manifests = new Dictionary<int, AssetBundleManifest>();
		/// <summary>
		/// Keyed by the resolved variant name; a holder's RefCount counts the loads not yet
		/// unloaded.
		/// </summary>
		private static readonly Dictionary<string, AssetBundleHolder> loadedBundles = new Dictionary<string, AssetBundleHolder>();
		private static readonly Dictionary<string, string> downloadingErrors = new Dictionary<string, string>();
		/// <summary>
		/// Counts the requests made for a bundle while it downloads; FinishDownload turns that
		/// count into the holder's RefCount.
		/// </summary>
		private static readonly Dictionary<string, int> downloadingBundles = new Dictionary<string, int>();
		/// <summary>
		/// Resolved dependency names of each resolved bundle, written by its last LoadAssetBundle
		/// and removed by its unload.
		/// </summary>
		private static readonly Dictionary<string, string[]> dependencies = new Dictionary<string, string[]>();
		/// <summary>
		/// Maps a requested name to the variant LoadAssetBundle chose, so later calls by the
		/// requested name reach that bundle.
		/// </summary>
		private static readonly Dictionary<string, string> variantNames = new Dictionary<string, string>();
		private static readonly Dictionary<string, bool> preloadUnloadFlags = new Dictionary<string, bool>();
		private static readonly HashSet<string> cachedBundles = new HashSet<string>();
		private static readonly List<SceneLoadOperation> inProgressOperations = new List<SceneLoadOperation>();

		/// <summary>
		/// With depot "cdn", depotUrl becomes "cdn/"; a null depot gives an empty base and a null
		/// list gives no sub-depots.
		/// </summary>
		public static void SetSourceAssetBundleURL(string depot, List<string> cdnSubDepots)
		{
			depotUrl = depot ?? "";
			if (depotUrl.Length > 0 && !depotUrl.EndsWith("/")) depotUrl += "/";
			subDepots = cdnSubDepots ?? new List<string>();
		}

		// Each load is given its folder index, so the hint is not kept.
		public static void SetFolderIndexHint(int folderIndex)
		{
		}

		public static string GetAssetBundleManifestPrefsKey(int folderIndex)
		{
			return string.Format("AssetBundleManager.AssetBundleManifestHash.{0}", folderIndex);
		}

		public static bool ManifestInitialized(int folderIndex)
		{
			return manifests.ContainsKey(folderIndex);
		}

		internal static void SetManifest(int folderIndex, AssetBundleManifest manifest)
		{
			manifests[folderIndex] = manifest;
		}

		public static ManifestOperation GetAssetBundleLoadManifestOperation()
		{
			return manifestOperation;
		}

		public static void ResetAssetBundleLoadManifestOperation()
		{
			manifestOperation = null;
		}

		// Fetches the folder's manifest hash, then the manifest itself; the result is read through
		// GetAssetBundleLoadManifestOperation once the routine ends.
		public static IEnumerator Initialize(string folder, int folderIndex)
		{
			// The component must exist for Update to tick the operations the routine waits on; the
			// routine body runs only when the caller iterates it.
			EnsureInstance();
			return InitializeRoutine(folder, folderIndex);
		}

		private static void EnsureInstance()
		{
			if (instance) return;
			GameObject go = new GameObject("AssetBundleManager");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<AssetBundleManager>();
		}

		private static IEnumerator InitializeRoutine(string folder, int folderIndex)
		{
			BundleManifestEntry hash = ManifestHashConfig.HashSettings;
			// A failure left from an earlier attempt would make the new operation fail at once, so
			// it is cleared first.
			downloadingErrors.Remove(hash.BundleName);
			StartDownload(hash.BundleName, FolderUrl(folder, folderIndex) + hash.BundleUrl, false, default(Hash128));
			LoadManifestHashOperation hashOperation = new LoadManifestHashOperation(folderIndex, hash.BundleName, hash.BundleHash, typeof(TextAsset));
			inProgressOperations.Add(hashOperation);
			yield return hashOperation;
			// The hash bundle was counted once by StartDownload, so when it loaded, this drops its
			// RefCount from 1 to 0 and unloads it with its objects.
			UnloadAssetBundle(hash.BundleName, true);
			downloadingErrors.Remove(hash.BundleName);

			downloadingErrors.Remove(folder);
			string hashText = PlayerPrefs.GetString(GetAssetBundleManifestPrefsKey(folderIndex), "");
			// Only 32 hex characters, 16 bytes, make a Hash128; an empty or other-length text
			// fetches the manifest unversioned.
			bool versioned = hashText.Length == 32;
			StartDownload(folder, FolderUrl(folder, folderIndex) + folder, versioned,
				versioned ? AssetBundleUtility.BytesToHash128Sequential(AssetBundleUtility.HexStringToBytes(hashText)) : default(Hash128));
			ManifestOperation operation = new ManifestOperation(folderIndex, folder, "AssetBundleManifest", typeof(AssetBundleManifest));
			manifestOperation = operation;
			inProgressOperations.Add(operation);
			yield return operation;
		}

		public static AssetLoader LoadAssetAsync(string assetBundleName, string folder, int folderIndex, string assetName, Type type)
		{
			string bundleName = LoadAssetBundle(assetBundleName, folder, folderIndex);
			AssetBundleLoadAssetOperationFull operation = new AssetBundleLoadAssetOperationFull(folderIndex, bundleName, assetName, type);
			inProgressOperations.Add(operation);
			return operation;
		}

		public static SceneLoadOperation LoadLevelAsync(string assetBundleName, string folder, int folderIndex, string levelName, bool isAdditive, bool activateOnLoad)
		{
			string bundleName = LoadAssetBundle(assetBundleName, folder, folderIndex);
			AssetBundleSceneOperation operation = new AssetBundleSceneOperation(bundleName, levelName, isAdditive, activateOnLoad);
			inProgressOperations.Add(operation);
			return operation;
		}

		// Loads the bundle alone; the flag is the one its later unload uses for the loaded objects.
		public static SceneLoadOperation PreloadAssetBundle(string assetBundleName, string folder, int folderIndex, bool unloadAllLoadedObjects)
		{
			string bundleName = LoadAssetBundle(assetBundleName, folder, folderIndex);
			preloadUnloadFlags[bundleName] = unloadAllLoadedObjects;
			AssetBundleLoadOperation operation = new AssetBundleLoadOperation(bundleName);
			inProgressOperations.Add(operation);
			return operation;
		}

		// Requests the bundle and its dependencies and returns its name with the chosen variant.
		private static string LoadAssetBundle(string assetBundleName, string folder, int folderIndex)
		{
			EnsureInstance();
			// Without the folder's manifest nothing is downloaded: the error is filed under the
			// requested name, so the caller's operation fails instead of waiting.
			if (!manifests.TryGetValue(folderIndex, out AssetBundleManifest manifest))
			{
				downloadingErrors[assetBundleName] = string.Format("The manifest of folder {0} ({1}) is not loaded.", folder, folderIndex);
				return assetBundleName;
			}
			string bundleName = RemapVariantName(manifest, assetBundleName);
			variantNames[assetBundleName] = bundleName;
			RequestBundle(manifest, bundleName, folder, folderIndex);
			// GetAllDependencies lists direct and indirect dependencies; each is resolved to its
			// variant in place and requested like the bundle.
			string[] deps = manifest.GetAllDependencies(bundleName);
			for (int i = 0; i < deps.Length; i++)
			{
				deps[i] = RemapVariantName(manifest, deps[i]);
				RequestBundle(manifest, deps[i], folder, folderIndex);
			}
			dependencies[bundleName] = deps;
			return bundleName;
		}

		/// <summary>
		/// Example: two requests while the bundle downloads leave a count of 2, which becomes
		/// RefCount 2 once it loads.
		/// </summary>
		private static void RequestBundle(AssetBundleManifest manifest, string bundleName, string folder, int folderIndex)
		{
			if (loadedBundles.TryGetValue(bundleName, out AssetBundleHolder holder))
			{
				holder.RefCount++;
				return;
			}
			if (downloadingBundles.ContainsKey(bundleName))
			{
				downloadingBundles[bundleName]++;
				return;
			}
			// An old failure is forgotten so a retry is not reported failed before it starts.
			downloadingErrors.Remove(bundleName);
			StartDownload(bundleName, FolderUrl(folder, folderIndex) + bundleName, true, manifest.GetAssetBundleHash(bundleName));
		}

		private static void StartDownload(string bundleName, string url, bool versioned, Hash128 hash)
		{
			UnityWebRequest request = versioned ? UnityWebRequestAssetBundle.GetAssetBundle(url, hash, 0) : UnityWebRequestAssetBundle.GetAssetBundle(url);
			// The count starts at 1 for the request that began this download, replacing any
			// earlier count.
			downloadingBundles[bundleName] = 1;
			inProgressOperations.Add(new WebRequestBundleOperation(bundleName, request));
		}

		private static string FolderUrl(string folder, int folderIndex)
		{
			// With depotUrl "cdn/", subDepots ["", "b/"], folder "ep" and index 1 the result is
			// "cdn/b/ep/<platform>/"; index 0 skips the sub-depot and gives "cdn/ep/<platform>/".
			string sub = folderIndex >= 0 && folderIndex < subDepots.Count && !string.IsNullOrEmpty(subDepots[folderIndex]) ? subDepots[folderIndex].TrimEnd('/') + "/" : "";
			return depotUrl + sub + folder + "/" + AssetBundleUtility.GetCurrentPlatformName() + "/";
		}

		// A bundle with variants resolves to the first active variant present, then the first fallback one,
		// then any variant; a bundle without variants keeps its name.
		private static string RemapVariantName(AssetBundleManifest manifest, string assetBundleName)
		{
			// The base is the text before the first dot, so "ui.hd" and "ui.sd" share "ui".
			string baseName = assetBundleName.Split('.')[0];
			List<string> candidates = new List<string>();
			foreach (string name in manifest.GetAllAssetBundlesWithVariant())
			{
				if (name.Split('.')[0] == baseName) candidates.Add(name);
			}
			if (candidates.Count == 0) return assetBundleName;
			// Example: candidates "ui.sd" and "ui.ld", ActiveVariants ["hd"] and FallbackVariants
			// ["sd"] find no active match, so "ui.sd" is returned.
			foreach (string[] variants in new[] { ActiveVariants, FallbackVariants })
			{
				foreach (string variant in variants)
				{
					string name = baseName + "." + variant;
					if (candidates.Contains(name)) return name;
				}
			}
			return candidates[0];
		}

		private static string ActualName(string assetBundleName)
		{
			// A name LoadAssetBundle never mapped, or one cleared by UnloadAllAssetBundles, is
			// used as given.
			return variantNames.TryGetValue(assetBundleName, out string name) ? name : assetBundleName;
		}

		/// <summary>
		/// Expects the resolved name. Returns null with a null error while the bundle or a recorded
		/// dependency is pending, null with the message once one has failed, and the holder only
		/// when all are loaded.
		/// </summary>
		public static AssetBundleHolder GetLoadedAssetBundle(string assetBundleName, out string error)
		{
			if (downloadingErrors.TryGetValue(assetBundleName, out error)) return null;
			if (!loadedBundles.TryGetValue(assetBundleName, out AssetBundleHolder holder)) return null;
			if (dependencies.TryGetValue(assetBundleName, out string[] deps))
			{
				foreach (string dep in deps)
				{
					if (downloadingErrors.TryGetValue(dep, out error)) return null;
					if (!loadedBundles.ContainsKey(dep)) return null;
				}
			}
			return holder;
		}

		public static bool IsAssetBundleLoaded(string assetBundleName)
		{
			return loadedBundles.ContainsKey(ActualName(assetBundleName));
		}

		// True when the bundle or one of its dependencies is neither loaded, nor downloading, nor failed,
		// so that waiting for it can never end.
		public static bool AssetBundleDependencyDeadLock(string assetBundleName)
		{
			if (Stalled(assetBundleName)) return true;
			if (dependencies.TryGetValue(assetBundleName, out string[] deps))
			{
				foreach (string dep in deps)
				{
					if (Stalled(dep)) return true;
				}
			}
			return false;
		}

		private static bool Stalled(string bundleName)
		{
			// Example: after CleanFailedAssetBundleCache drops a failed bundle's error, that
			// bundle is in none of the three maps and counts as stalled.
			return !loadedBundles.ContainsKey(bundleName) && !downloadingBundles.ContainsKey(bundleName) && !downloadingErrors.ContainsKey(bundleName);
		}

		public static bool DependenciesLoadedExceptOwnVariant(string assetBundleName)
		{
			return DependenciesLoadedExceptOwnVariant(assetBundleName, 0);
		}

		public static bool DependenciesLoadedExceptOwnVariant(string assetBundleName, int folderIndex)
		{
			// Reads dependencies from the manifest rather than from the stored list, and is false
			// while the folder's manifest is not loaded.
			if (!manifests.TryGetValue(folderIndex, out AssetBundleManifest manifest)) return false;
			string bundleName = RemapVariantName(manifest, assetBundleName);
			string baseName = bundleName.Split('.')[0];
			foreach (string dep in manifest.GetAllDependencies(bundleName))
			{
				// A dependency sharing the bundle's base name, another variant of it, is not
				// required.
				if (dep.Split('.')[0] == baseName) continue;
				if (!loadedBundles.ContainsKey(RemapVariantName(manifest, dep))) return false;
			}
			return true;
		}

		public static void UnloadAssetBundle(string assetBundleName, bool unloadAllLoadedObjects)
		{
			// Each call takes one reference from the bundle and from every dependency recorded by
			// its last load, then forgets that list.
			string bundleName = ActualName(assetBundleName);
			UnloadBundleInternal(bundleName, unloadAllLoadedObjects);
			if (dependencies.TryGetValue(bundleName, out string[] deps))
			{
				foreach (string dep in deps) UnloadBundleInternal(dep, unloadAllLoadedObjects);
				dependencies.Remove(bundleName);
			}
		}

		public static void UnloadBundle(string assetBundleName, bool unloadAllLoadedObjects)
		{
			UnloadAssetBundle(assetBundleName, unloadAllLoadedObjects);
		}

		private static void UnloadBundleInternal(string bundleName, bool unloadAllLoadedObjects)
		{
			if (!loadedBundles.TryGetValue(bundleName, out AssetBundleHolder holder)) return;
			// RefCount 2 drops to 1 and the bundle stays; 1 drops to 0 and it unloads unless
			// cached.
			if (--holder.RefCount > 0 || cachedBundles.Contains(bundleName)) return;
			// A true preload flag unloads the objects even when the caller passed false; the flag
			// is used once.
			bool unloadAllFromPreload = preloadUnloadFlags.TryGetValue(bundleName, out bool preloadFlag) && preloadFlag;
			preloadUnloadFlags.Remove(bundleName);
			if (unloadAllLoadedObjects || unloadAllFromPreload) holder.UnloadAllObjects();
			else holder.UnloadKeepObjects();
			loadedBundles.Remove(bundleName);
		}

		// A cached bundle stays loaded when its last user unloads it, until it is uncached.
		public static void CacheAssetBundle(string assetBundleName)
		{
			cachedBundles.Add(ActualName(assetBundleName));
		}

		public static void UncacheAssetBundle(string assetBundleName)
		{
			string bundleName = ActualName(assetBundleName);
			if (!cachedBundles.Remove(bundleName)) return;
			// Unloads only when no user holds it, keeping its loaded objects.
			if (loadedBundles.TryGetValue(bundleName, out AssetBundleHolder holder) && holder.RefCount <= 0)
			{
				holder.UnloadKeepObjects();
				loadedBundles.Remove(bundleName);
			}
		}

		public static void UnloadAllAssetBundles()
		{
			// Ignores reference counts and the cache, keeps loaded objects and drops the
			// manifests, so every folder needs Initialize again; downloads in progress still
			// register when they finish.
			foreach (AssetBundleHolder holder in loadedBundles.Values) holder.UnloadKeepObjects();
			loadedBundles.Clear();
			dependencies.Clear();
			variantNames.Clear();
			preloadUnloadFlags.Clear();
			cachedBundles.Clear();
			manifests.Clear();
		}

		public static void ResetAll()
		{
			UnloadAllAssetBundles();
			inProgressOperations.Clear();
			downloadingBundles.Clear();
			downloadingErrors.Clear();
			manifestOperation = null;
		}

		// Drops the bundle's downloads in progress; whatever waits for it then fails.
		public static void CancelAllDownloadTasks(string assetBundleName)
		{
			string bundleName = ActualName(assetBundleName);
			// Only the wait operations for this bundle are removed; other operations stay queued.
			inProgressOperations.RemoveAll(op => op is AssetBundleWaitOperation w && w.BundleName == bundleName);
			// The error is filed only when a download was counted for the bundle.
			if (downloadingBundles.Remove(bundleName))
			{
				downloadingErrors[bundleName] = string.Format("The download of {0} was cancelled.", bundleName);
			}
		}

		public static void CleanFailedAssetBundleCache()
		{
			downloadingErrors.Clear();
		}

		public static void ActivatePendingRequests()
		{
			SceneLoadOperation.ActivatePendingScenes();
		}

		public static void CleanPendingRequests()
		{
			SceneLoadOperation.ClearPendingOperations();
		}

		public static bool IsBusy()
		{
			return inProgressOperations.Count > 0;
		}

		public static void LogLoadedAssetBundlesCount()
		{
			Debug.Log("AssetBundleManager: " + loadedBundles.Count + " asset bundles loaded.");
		}

		// An operation is polled until HasError returns false; a finished download then records its bundle
		// or its error.
		private void Update()
		{
			// The index moves on only when an operation stays, because RemoveAt shifts the next
			// one into slot i.
			for (int i = 0; i < inProgressOperations.Count;)
			{
				SceneLoadOperation operation = inProgressOperations[i];
				if (operation.HasError())
				{
					i++;
					continue;
				}
				inProgressOperations.RemoveAt(i);
				if (operation is AssetBundleWaitOperation download) FinishDownload(download);
			}
		}

		private static void FinishDownload(AssetBundleWaitOperation download)
		{
			if (!downloadingBundles.TryGetValue(download.BundleName, out int refCount)) return;
			downloadingBundles.Remove(download.BundleName);
			// Success needs a bundle and an empty ResultText; anything else files an error.
			if (download.LoadedBundle != null && string.IsNullOrEmpty(download.ResultText))
			{
				// Every request made during the download becomes a reference on the loaded bundle.
				download.LoadedBundle.RefCount = refCount;
				loadedBundles[download.BundleName] = download.LoadedBundle;
			}
			else
			{
				downloadingErrors[download.BundleName] = string.Format("Failed downloading bundle {0} from {1}: {2}", download.BundleName, download.GetOperationName(), download.ResultText);
			}
		}
	}
}
