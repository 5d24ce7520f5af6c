// Stand-in of the Unity engine: asset bundles. Bundle content is engine content and is not shipped; a bundle here is
// a JSON file (see README.md, "Stand-ins"):
//   { "assets": [ { "name": "<asset name>", "type": "<full type name>", "fields": { <serialized fields> } } ],
//     "scenes": [ { "name": "<SceneName>", "objects": [ ["ComponentType", "OtherComponentType"], ... ] } ] }
// An asset is built as Unity's loader fills serialized fields (public and [SerializeField] fields, nested [Serializable]
// objects, lists and arrays): a field left out keeps its initial value, a string, list or nested object left out comes
// out empty; a reference to an engine or game asset is another asset of the bundle named by a string, or an object
// written inline; art (a Sprite, Texture, AudioClip, ...) is a blank placeholder unless the file gives null; a
// TextAsset holds its "text". A loaded bundle's scenes can be loaded by name (each object is built by
// Engine.BuildScene) until the bundle is unloaded.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        static readonly List<AssetBundle> loaded = new List<AssetBundle>();

        readonly Dictionary<string, JsonElement> assets = new Dictionary<string, JsonElement>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Object> built = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        private AssetBundle() { }

        // The bundle written in these bytes, or null when they are not one.
        internal static AssetBundle FromBytes(byte[] bytes)
        {
            if (bytes == null) return null;
            try
            {
                JsonElement root = JsonDocument.Parse(bytes).RootElement;
                if (root.ValueKind != JsonValueKind.Object) return null;
                var bundle = new AssetBundle();
                foreach (JsonElement asset in Items(root, "assets"))
                    bundle.assets[asset.GetProperty("name").GetString()] = asset;
                foreach (JsonElement scene in Items(root, "scenes"))
                {
                    string[][] objects = Items(scene, "objects").Select(o => o.EnumerateArray().Select(c => c.GetString()).ToArray()).ToArray();
                    bundle.scenes[scene.GetProperty("name").GetString()] = () => Engine.BuildScene(objects);
                }
                foreach (var scene in bundle.scenes) SceneManager.builders[scene.Key] = scene.Value;
                loaded.Add(bundle);
                return bundle;
            }
            catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is KeyNotFoundException || e is ArgumentException)
            {
                return null;
            }
        }

        internal static IEnumerable<JsonElement> Items(JsonElement owner, string name) =>
            Get(owner, name).ValueKind == JsonValueKind.Array ? Get(owner, name).EnumerateArray() : Enumerable.Empty<JsonElement>();

        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
            foreach (AssetBundle bundle in loaded.ToArray()) bundle.Unload(unloadAllObjects);
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (Object o in built.Values) DestroyImmediate(o);
            foreach (var scene in scenes)
                if (SceneManager.builders.TryGetValue(scene.Key, out Action builder) && builder == scene.Value) SceneManager.builders.Remove(scene.Key);
            loaded.Remove(this);
            DestroyImmediate(this);
        }

        // As in Unity, the request is done on a later frame (the next one here), not within the call.
        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            var request = new AssetBundleRequest();
            Object asset = LoadAsset(name, type);
            Engine.Post(() => { request.asset = asset; request.SetDone(); });
            return request;
        }

        // The asset of this name (or of this file name without its folder and extension) if it is a `type`; one object per asset.
        Object LoadAsset(string name, Type type)
        {
            if (destroyed || name == null) return null;
            string key = assets.ContainsKey(name) ? name : assets.Keys.FirstOrDefault(k => System.IO.Path.GetFileNameWithoutExtension(k).Equals(name, StringComparison.OrdinalIgnoreCase));
            if (key == null) return null;
            if (!built.TryGetValue(key, out Object asset))
            {
                JsonElement entry = assets[key];
                Type declared = Get(entry, "type").ValueKind == JsonValueKind.String ? FindType(Get(entry, "type").GetString()) : type;
                try { asset = declared != null && typeof(Object).IsAssignableFrom(declared) ? Inline(declared, Get(entry, "fields"), 0) : null; }
                catch (Exception e) when (e is InvalidOperationException || e is FormatException || e is ArgumentException || e is OverflowException || e is KeyNotFoundException || e is InvalidCastException)
                {
                    Debug.LogError("AssetBundle: asset " + key + " does not fit its type: " + e.Message);
                }
                built[key] = asset;
                if (asset != null) asset.name = System.IO.Path.GetFileNameWithoutExtension(key);
            }
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        static JsonElement Get(JsonElement owner, string name) =>
            owner.ValueKind == JsonValueKind.Object && owner.TryGetProperty(name, out JsonElement value) ? value : default;

        static Type FindType(string name) => AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);

        static bool IsArt(Type type) => typeof(Object).IsAssignableFrom(type) && type.Assembly == typeof(Object).Assembly
            && !(typeof(TextAsset).IsAssignableFrom(type) || typeof(ScriptableObject).IsAssignableFrom(type) || typeof(GameObject) == type
                 || typeof(Component).IsAssignableFrom(type) || typeof(AssetBundleManifest) == type || typeof(AssetBundle) == type);

        // A value of `type` from its JSON (Undefined when the file leaves it out), as Unity's loader fills it.
        object Build(Type type, JsonElement json, int depth)
        {
            if (type == typeof(string)) return json.ValueKind == JsonValueKind.String ? json.GetString() : "";
            if (json.ValueKind == JsonValueKind.Null) return null;
            if (type.IsEnum) return Enum.ToObject(type, json.GetInt64());
            if (type.IsPrimitive) return type == typeof(bool) ? json.GetBoolean() : Convert.ChangeType(json.GetDouble(), type, System.Globalization.CultureInfo.InvariantCulture);
            if (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type item = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(item));
                if (json.ValueKind == JsonValueKind.Array)
                    foreach (JsonElement e in json.EnumerateArray()) list.Add(Build(item, e, depth + 1));
                if (!type.IsArray) return list;
                Array array = Array.CreateInstance(item, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            if (IsArt(type)) return Placeholder(type, json.ValueKind == JsonValueKind.String ? json.GetString() : "");
            if (typeof(Object).IsAssignableFrom(type))
                return json.ValueKind == JsonValueKind.String ? LoadAsset(json.GetString(), type) : json.ValueKind == JsonValueKind.Object ? Inline(type, json, depth) : null;
            bool serializable = type.IsValueType || type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !type.IsAbstract;
            if (!serializable || depth >= 10 || type.IsClass && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) == null)
                return null;
            object value = Activator.CreateInstance(type, true);
            Fill(value, json, depth);
            return value;
        }

        // An asset written in place: a TextAsset's "text", a manifest's bundles, a ScriptableObject's fields.
        Object Inline(Type type, JsonElement json, int depth)
        {
            Object asset = type == typeof(TextAsset) ? new TextAsset((string)Build(typeof(string), Get(json, "text"), depth))
                : type == typeof(AssetBundleManifest) ? new AssetBundleManifest(json)
                : typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract ? (Object)Activator.CreateInstance(type, true) : null;
            if (!(asset is ScriptableObject)) return asset;
            Fill(asset, json, depth);
            Engine.Call(asset, "Awake");
            Engine.Call(asset, "OnEnable");
            return asset;
        }

        // Serialized fields: given ones are set; left-out ones keep their initial value, or come out empty when that is null.
        void Fill(object target, JsonElement json, int depth)
        {
            for (Type t = target.GetType(); t != null && (t.Assembly != typeof(Object).Assembly || !(target is Object)); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f)) continue;
                    JsonElement value = Get(json, f.Name);
                    if (value.ValueKind == JsonValueKind.Undefined && (f.FieldType.IsValueType || f.GetValue(target) != null)) continue;
                    f.SetValue(target, Build(f.FieldType, value, depth + 1));
                }
        }

        static Object Placeholder(Type type, string name)
        {
            ConstructorInfo c = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).OrderBy(k => k.GetParameters().Length).FirstOrDefault();
            var art = (Object)c?.Invoke(c.GetParameters().Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray());
            if (art != null) art.name = name;
            return art;
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    // The bundles of a folder: "fields": { "bundles": [ { "name": "abhp", "dependencies": ["abcp0"] } ] }; a bundle with a
    // variant is named "<name>.<variant>". A bundle's hash is not kept: a download ignores it, as nothing is cached.
    public class AssetBundleManifest : Object
    {
        readonly Dictionary<string, string[]> bundles = new Dictionary<string, string[]>();

        internal AssetBundleManifest(JsonElement fields)
        {
            foreach (JsonElement b in AssetBundle.Items(fields, "bundles"))
                bundles[b.GetProperty("name").GetString()] = AssetBundle.Items(b, "dependencies").Select(d => d.GetString()).ToArray();
        }

        // Direct and indirect dependencies, as Unity gives them.
        public string[] GetAllDependencies(string assetBundleName)
        {
            var all = new List<string>();
            var open = new Queue<string>(new[] { assetBundleName });
            while (open.Count > 0)
                if (bundles.TryGetValue(open.Dequeue(), out string[] direct))
                    foreach (string d in direct)
                        if (d != assetBundleName && !all.Contains(d)) { all.Add(d); open.Enqueue(d); }
            return all.ToArray();
        }

        public string[] GetAllAssetBundlesWithVariant() => bundles.Keys.Where(n => n.Contains('.')).ToArray();
        public Hash128 GetAssetBundleHash(string assetBundleName) => default(Hash128);
    }

    public static class Caching
    {
        public static bool ClearCache() => true;
    }

    public struct Hash128
    {
        public Hash128(uint u32_0, uint u32_1, uint u32_2, uint u32_3) { }
    }
}
