// Test helper: a CDN folder in temp that the server stand-in hands out as the depot (GAME_CDN_URL), with asset bundles
// written as JSON from plain C# objects and anonymous types (the format: stubs/UnityEngine/AssetBundle.cs, README.md).
//
//   using var cdn = new Cdn();       // makes the folder and sets GAME_CDN_URL; Dispose resets it and deletes the folder
//   cdn.Bundle("abhp", Cdn.Asset<AssetHeadersPack>("assetHeadersPack", new { anthologiesList = new[] { new { minRevision = 0 } } }));
//   cdn.Bundle("abtp", Cdn.Asset<AssetTextPack>("assetTextPack", new { textAssetsCollection = new[] { new { textAssets = new[] { "t1" } } } }),
//              Cdn.Asset<TextAsset>("t1", new { text = "..." }));    // a string in a reference field names an asset of the bundle
//   cdn.Bundle("abpv", Cdn.Scene("ScenePurchasingView", new[] { "PurchasingViewManager" }));   // one object per list of components
//   File.Delete(cdn.PathOf("abld"));   // a bundle's file, to take away or change
//
// A bundle goes to <folder>/<Folder>/Windows/<name> (Folder is "Common" unless the test sets another, e.g. "3" for an
// anthology's folder). Each Bundle call rewrites that folder's manifest (the bundle named after the folder, listing every
// bundle written there) and the manifest's hash bundle "AssetBundleManifestHash".
// Values are written by System.Text.Json: names as written, enums as numbers, public fields included.
// Bundle and asset names are the client's (AssetBundleNameFormatter): abhp/assetHeadersPack (whose
// recommendatioAlgorithmBalance text the lobby reads), abhp2/assetHeadersPack2, abtp/assetTextPack, abld/assetLobbyData,
// aby<N>prw2/assetAnthology<N>Preview2, abpv/scene ScenePurchasingView (a PurchasingViewManager); see tests/LobbyScene.cs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;

public sealed class Cdn : IDisposable
{
    public sealed record AssetItem(string name, string type, object fields);
    public sealed record SceneItem(string name, string[][] objects);

    static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };

    public readonly string Root = Path.Combine(Path.GetTempPath(), "cdn-" + Guid.NewGuid().ToString("N"));
    public string Folder = "Common";
    readonly Dictionary<string, SortedSet<string>> listedBundles = new Dictionary<string, SortedSet<string>>();

    public Cdn()
    {
        Directory.CreateDirectory(Root);
        Environment.SetEnvironmentVariable("GAME_CDN_URL", new Uri(Root).AbsoluteUri);
    }

    public static AssetItem Asset<T>(string name, object fields = null) => new AssetItem(name, typeof(T).FullName, fields ?? new { });
    public static SceneItem Scene(string name, params string[][] objects) => new SceneItem(name, objects);

    public string PathOf(string bundle) => Path.Combine(Root, Folder, "Windows", bundle);

    public string Bundle(string name, params object[] content)
    {
        string path = Write(name, new { assets = content.OfType<AssetItem>(), scenes = content.OfType<SceneItem>() });
        if (!listedBundles.TryGetValue(Folder, out var listed)) listedBundles[Folder] = listed = new SortedSet<string>();
        listed.Add(name);
        string manifest = Write(Folder, new { assets = new[] { Asset<UnityEngine.AssetBundleManifest>("AssetBundleManifest",
            new { bundles = listed.Select(b => new { name = b, dependencies = new string[0] }) }) } });
        Write("AssetBundleManifestHash", new { assets = new[] { Asset<UnityEngine.TextAsset>("Assets/AssetBundleManifestHash.txt",
            new { text = Hash(File.ReadAllBytes(manifest)) }) } });
        return path;
    }

    string Write(string bundle, object json)
    {
        string path = PathOf(bundle);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, JsonSerializer.Serialize(json, Options));
        return path;
    }

    static string Hash(byte[] bytes) => Convert.ToHexString(MD5.HashData(bytes)).ToLowerInvariant();

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("GAME_CDN_URL", null);
        try { Directory.Delete(Root, true); } catch (IOException) { }
    }
}
