// Stand-in of the Unity engine: LayerMask, QualitySettings, SystemInfo and JsonUtility.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        // Unity's built-in layers keep their numbers. The project's own layer names live in its
        // settings, which are not here: each such name takes the next free user layer (8-31) when
        // first asked for, and -1 once all are taken, as an undefined name gives in Unity.
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            int i = layers.IndexOf(layerName);
            if (i >= 0) return i;
            while (layers.Count < 8) layers.Add("");
            if (layers.Count > 31) return -1;
            layers.Add(layerName);
            return layers.Count - 1;
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class SystemInfo
    {
        public const string unsupportedIdentifier = "n/a";

        // Stable per machine and data folder: a SHA-1 of both, in hex, as Unity gives on desktop.
        public static string deviceUniqueIdentifier
        {
            get
            {
                string seed = Environment.MachineName + "|" + Path.GetFullPath(Application.persistentDataPath);
                return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(seed))).ToLowerInvariant();
            }
        }
    }

    // Public fields of [Serializable] classes, as Unity's JsonUtility writes and reads them.
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) => obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }
}
