// Stand-in of the Unity engine: asset bundles. Bundle content is engine content and is not here:
// no bundle ever loads (see DownloadHandlerAssetBundle), so these members act on nothing.
using System;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private AssetBundle() { }

        public static void UnloadAllAssetBundles(bool unloadAllObjects) { }

        public void Unload(bool unloadAllLoadedObjects) => DestroyImmediate(this);

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            AssetBundleRequest request = new AssetBundleRequest();
            request.SetDone();
            return request;
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public class AssetBundleManifest : Object
    {
        private AssetBundleManifest() { }

        public string[] GetAllDependencies(string assetBundleName) => new string[0];
        public string[] GetAllAssetBundlesWithVariant() => new string[0];
        public Hash128 GetAssetBundleHash(string assetBundleName) => default(Hash128);
    }

    public static class Caching
    {
        public static bool ClearCache() => true;
    }

    public struct Hash128
    {
        readonly uint u0, u1, u2, u3;

        public Hash128(uint u32_0, uint u32_1, uint u32_2, uint u32_3) { u0 = u32_0; u1 = u32_1; u2 = u32_2; u3 = u32_3; }
    }
}
