// Stand-in of the Unity engine: UnityEngine.SceneManagement, scenes built by the builders registered with the Engine.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal int handle;
        internal Scene(int handle) => this.handle = handle;
        public string name => SceneManager.names.TryGetValue(handle, out string n) ? n : null;
        public bool isLoaded => SceneManager.loaded.Contains(handle);
        /// <summary>
        /// Objects are returned here even when the scene is not loaded. Unity throws an
        /// ArgumentException for a scene that is not loaded.
        /// </summary>
        public GameObject[] GetRootGameObjects() { int h = handle; return Engine.LiveObjects().Where(g => g.transform.parent == null && g.scene.handle == h).ToArray(); }
        public override bool Equals(object other) => other is Scene s && s.handle == handle;
        public override int GetHashCode() => handle;
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
    }

    public static class SceneManager
    {
        /// <summary>
        /// Scenes come from code here: loading a name runs the Action registered for it in this
        /// dictionary. Unity reads scene assets listed in the build settings.
        /// </summary>
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        internal static readonly List<int> loaded = new List<int>();
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> pending = new List<(string, LoadSceneMode, AsyncOperation)>();
        static int nextHandle, active, building;

        internal static Scene DontDestroyScene => new Scene(-1);
        internal static Scene SceneForNewObjects => new Scene(building != 0 ? building : active);

        static SceneManager() => Reset();

        internal static void Reset()
        {
            builders.Clear();
            names.Clear();
            loaded.Clear();
            pending.Clear();
            sceneLoaded = null;
            sceneUnloaded = null;
            names[-1] = "DontDestroyOnLoad";
            active = NewScene("Boot");
            building = 0;
        }

        static int NewScene(string name)
        {
            int handle = ++nextHandle;
            names[handle] = name;
            loaded.Add(handle);
            return handle;
        }

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;

        public static Scene GetActiveScene() => new Scene(active);
        public static Scene GetSceneByName(string name) => new Scene(loaded.LastOrDefault(h => names[h] == name));

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (Known(sceneName)) pending.Add((sceneName, mode, null));
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!Known(sceneName)) return null;
            var op = new AsyncOperation();
            pending.Add((sceneName, mode, op));
            return op;
        }

        static bool Known(string sceneName)
        {
            if (sceneName != null && builders.ContainsKey(sceneName)) return true;
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.\nTo add a scene to the build settings use the menu File->Build Settings...");
            return false;
        }

        public static void MergeScenes(Scene sourceScene, Scene destinationScene)
        {
            if (!sourceScene.isLoaded || !destinationScene.isLoaded || sourceScene == destinationScene) return;
            foreach (GameObject go in sourceScene.GetRootGameObjects()) go.SetScene(destinationScene);
            Unload(sourceScene.handle);
        }

        static void Unload(int handle)
        {
            loaded.Remove(handle);
            if (active == handle) active = loaded.FirstOrDefault();
            try { sceneUnloaded?.Invoke(new Scene(handle)); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void ProcessLoads()
        {
            foreach (var load in pending.ToArray())
            {
                if (load.op != null && !load.op.allowSceneActivation) { load.op.progress = 0.9f; continue; }
                pending.Remove(load);
                if (load.mode == LoadSceneMode.Single)
                {
                    foreach (GameObject go in Engine.LiveObjects())
                        if (!go.destroyed && go.transform.parent == null && go.scene.handle != -1) go.DestroyNow();
                    foreach (int handle in loaded.ToArray()) Unload(handle);
                }
                int scene = NewScene(load.name);
                if (load.mode == LoadSceneMode.Single) active = scene;
                building = scene;
                try { builders[load.name]?.Invoke(); }
                catch (Exception e) { Debug.LogException(e); }
                finally { building = 0; }
                try { sceneLoaded?.Invoke(new Scene(scene), load.mode); }
                catch (Exception e) { Debug.LogException(e); }
                load.op?.SetDone();
            }
        }
    }
}
