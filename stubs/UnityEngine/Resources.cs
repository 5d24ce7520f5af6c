// Stand-in of the Unity engine: Resources, text assets read from a Resources folder beside the program.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            // Only text assets load in this stub, and a type that cannot hold a TextAsset gives
            // null. Unity also loads prefabs, textures and other assets.
            if (path == null || !type.IsAssignableFrom(typeof(TextAsset))) return null;
            string dir = Path.GetDirectoryName(Path.Combine(Folder, path));
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").Where(f => !f.EndsWith(".meta")).OrderBy(f => f).FirstOrDefault();
            return file == null ? null : TextAsset.FromFile(file);
        }

        /// <summary>
        /// The returned operation is already done and frees nothing here. Unity unloads unused
        /// assets over later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.SetDone();
            return op;
        }
    }
}
