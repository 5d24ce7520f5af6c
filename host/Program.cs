// The start: does the engine's part and no more. Unity would load the boot scene and the scenes that the game
// names from scene files; those are engine content and are not written. Here each scene is the list of its
// objects and their components, built by type name; the references that a scene file would set are filled with
// blank placeholder objects of their types, and serialized lists and strings start empty, as Unity's loader
// leaves them. Then SceneStart is loaded and the frame loop runs until the game quits or the frame count given
// on the command line passes.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class HostProgram
{
    // The boot scene: one object per long-lived manager (a second name is a component on the same object).
    private static readonly string[][] BootScene =
    {
        new[] { "AppManager" }, new[] { "App42Manager" }, new[] { "BackendOperationsManager" },
        new[] { "AccountSignInManager" }, new[] { "AccountForgetManager" }, new[] { "AppleSignInManager" },
        new[] { "SteamSignInManager" }, new[] { "UserpassSignInManager" }, new[] { "FacebookManager" },
        new[] { "ApplicationFocusManager" }, new[] { "AppTrackingTransparency" }, new[] { "AdsManager" },
        new[] { "AudioManager" }, new[] { "CommonUserInterface" }, new[] { "AssetsManager" }, new[] { "LanguageManager" },
        new[] { "LiveEventsManager" }, new[] { "GeoLocationManager" }, new[] { "IPAddressManager" },
        new[] { "SceneManagerUtils" }, new[] { "PurchaseManagerBridge" }, new[] { "FirebaseAnalyticsManager" },
        new[] { "GalriNixManagerBridge" }, new[] { "NotificationsManager" }, new[] { "PromoCodesManager" },
        new[] { "VideoManager" }, new[] { "DeviceResolutionAndOrientationChangeListener" },
        new[] { "GooglePlayServicesManager" },
    };

    // The scenes that the code loads by name, each with the manager that it holds.
    private static readonly string[][] Scenes =
    {
        new[] { "SceneStart", "SceneStartManager" },
        new[] { "SceneRestart", "SceneRestartManager" },
        new[] { "SceneLobby2", "SceneLobbyManager2" },
        new[] { "SceneOnboarding", "SceneOnboardingManager" },
        new[] { "SceneTransitionFromLobby", "SceneTransitionFromLobbyManager" },
        new[] { "SceneTransitionToLobby", "SceneTransitionToLobbyManager" },
    };

    private static readonly Assembly Game = Assembly.Load("Program");
    private static readonly Assembly Stubs = typeof(GameObject).Assembly;

    public static int Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : 3000;
        Engine.BuildScene = objects => Build(objects);
        foreach (string[] scene in Scenes)
            Engine.RegisterScene(scene[0], () => Build(new[] { scene.Skip(1).ToArray(), new[] { "UnityEngine.EventSystems.EventSystem" } }));
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => Debug.Log($"host: scene {scene.name} loaded ({mode})");
        Build(BootScene, BootSettings);
        UnityEngine.SceneManagement.SceneManager.LoadScene("SceneStart");
        Engine.RunFrames(frames);
        Debug.Log($"host: stopped after {Time.frameCount} frames{(Engine.QuitRequested ? ", the game quit" : "")}");
        return 0;
    }

    // A scene (a list of objects, each a list of component type names), as Unity loads one: every object is built
    // inactive with its components and references, the settings that its scene file holds are set, and only then
    // are they all activated, so that each Awake sees the whole scene.
    public static GameObject[] Build(string[][] objects, Action<GameObject[]> settings = null)
    {
        GameObject[] built = objects.Select(components => Build(components)).ToArray();
        settings?.Invoke(built);
        Engine.ActivateScene(built);
        return built;
    }

    // One scene object, left inactive: its components added and their references filled.
    public static GameObject Build(string[] components)
    {
        var go = new GameObject(components[0], typeof(RectTransform));
        go.SetActive(false);
        foreach (string name in components)
        {
            Type type = Game.GetType(name) ?? Stubs.GetType(name);
            if (type == null) { Debug.LogError($"host: no component {name} in the game"); continue; }
            Fill(go.GetComponent(type) ?? go.AddComponent(type), 0);
        }
        return go;
    }

    // What the boot scene file sets that the jobs need: one environment settings asset, read by AppManager and
    // LanguageManager, listing the languages that the game's text tables have columns for (en to e1ct, as
    // JsonColumnStore reads them); the AudioManager's music, ambient and effects mixer groups; and its audio source
    // prefab, an AudioSource played by the game's AudioSourcePlayer. Clips are content and stay out.
    private static void BootSettings(GameObject[] boot)
    {
        AppManager app = Find<AppManager>(boot);
        app.environmentSettings.supportedLanguages = Enum.GetValues<Language>().Where(l => l >= Language.en && l <= Language.e1ct).ToList();
        Find<LanguageManager>(boot).environmentSettings = app.environmentSettings;
        AudioManager audio = Find<AudioManager>(boot);
        audio.musicMixers.Add(new UnityEngine.Audio.AudioMixerGroup { name = "Music1", audioMixer = audio.musicMixerParent.audioMixer });
        audio.ambientMixers.Add(new UnityEngine.Audio.AudioMixerGroup { name = "Ambient1", audioMixer = audio.ambientMixerParent.audioMixer });
        audio.sfxMixers.Add(new UnityEngine.Audio.AudioMixerGroup { name = "Sfx1", audioMixer = audio.sfxMixerParent.audioMixer });
        audio.audioSourcePlayerPrefab.AddComponent<AudioSource>();
        audio.audioSourcePlayerPrefab.AddComponent<AudioSourcePlayer>();
    }

    private static T Find<T>(GameObject[] scene) where T : Component => scene.Select(go => go.GetComponent<T>()).First(c => c != null);

    private static void Fill(object target, int depth)
    {
        // An asset of the engine's (a mixer group, say) gets its own references too.
        if (target.GetType().Assembly == Stubs && !(target is Component))
            foreach (PropertyInfo p in target.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
                if (p.CanWrite && p.CanRead && typeof(UnityEngine.Object).IsAssignableFrom(p.PropertyType) && p.GetValue(target) == null)
                    p.SetValue(target, Placeholder(p.PropertyType, p.Name, null, depth + 1));
        for (Type t = target.GetType(); t != null && t.Assembly == Game; t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField));
                if (!serialized || f.IsInitOnly || f.GetValue(target) != null) continue;
                object value = Placeholder(f.FieldType, f.Name, target as Component, depth);
                if (value != null) f.SetValue(target, value);
            }
    }

    private static object Placeholder(Type type, string name, Component owner, int depth)
    {
        if (type == typeof(string)) return "";
        if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
        if (typeof(IList).IsAssignableFrom(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
            return Activator.CreateInstance(type);
        if (depth > 1 || type.IsAbstract || type.IsInterface) return null;
        if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
        {
            // A scene object of the UI: a rect with a canvas group, and an image unless it is itself a graphic.
            var go = new GameObject(name, typeof(RectTransform), typeof(CanvasGroup));
            go.SetActive(false);
            if (!typeof(UnityEngine.UI.Graphic).IsAssignableFrom(type)) go.AddComponent<UnityEngine.UI.Image>();
            if ((name + type.Name).IndexOf("scroll", StringComparison.OrdinalIgnoreCase) >= 0) go.AddComponent<UnityEngine.UI.ScrollRect>();
            // Each in its own container below its owner, as in a scene file, so that a script walking one level up
            // stays below the owner.
            if (owner != null)
            {
                var container = new GameObject(name + " container", typeof(RectTransform));
                container.transform.SetParent(owner.transform, false);
                go.transform.SetParent(container.transform, false);
            }
            Component c = type == typeof(GameObject) || typeof(Transform).IsAssignableFrom(type) ? go.transform : go.AddComponent(type);
            if (c != null && c.GetType().Assembly == Game) Fill(c, depth + 1);
            go.SetActive(true);
            return type == typeof(GameObject) ? go : c;
        }
        if (!(typeof(UnityEngine.Object).IsAssignableFrom(type) || type.IsDefined(typeof(SerializableAttribute)) && type.IsClass)
            || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) == null) return null;
        object asset = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : Activator.CreateInstance(type, true);
        Fill(asset, depth);
        return asset;
    }
}
