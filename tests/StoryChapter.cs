// Test helper: a chapter of the test's own ink opened in the story scene. The story's header and anthology are
// added as its bundles would hold them, the story scene's manager gets the views and prefabs that its scene file
// would set, the shared asset pack scene holds the chapter encrypted as the game's chapters are, and the key that
// the server's signed reply would give is set by the test. Then the splash's download success starts the chapter.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class StoryChapter
{
    public const int Story = 7;
    const string Key = "chapter-key-of-the-test";

    // Compiled ink (format 21) of a chapter whose main flow is `content`, items of the root's first container.
    public static string Ink(string content) =>
        "{\"inkVersion\":21,\"root\":[[" + content + "],\"done\",{\"global decl\":[\"ev\",0,{\"VAR=\":\"gold\"},\"/ev\",\"end\",null],\"#f\":1}],\"listDefs\":{}}";

    // As AppUtilities.DecryptAesBase64 reads a chapter: UTF-16 text, AES with key and IV derived from the password.
    static string Encrypt(string plain, string password)
    {
        using (Aes aes = Aes.Create())
        {
            var derive = new Rfc2898DeriveBytes(password, Encoding.ASCII.GetBytes("SALT_PLACEHOLDER"));
            aes.Key = derive.GetBytes(32);
            aes.IV = derive.GetBytes(16);
            byte[] plainBytes = Encoding.Unicode.GetBytes(plain);
            return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(plainBytes, 0, plainBytes.Length));
        }
    }

    // Boots the game through the host (then `before`, say to the lobby), opens the story scene, starts the chapter and
    // runs `more` once its ink is loaded; gives back the log.
    public static string Play(string inkJson, Action more, Action<StringWriter> before = null)
    {
        try { return HostRun.Run(3, log => { before?.Invoke(log); Open(inkJson, more, log); }); }
        finally { SceneStoryManager.chapterSecurityKey = ""; }
    }

    static void Open(string inkJson, Action more, StringWriter log)
    {
        var header = ScriptableObject.CreateInstance<AssetStoryHeader>();
        header.index = Story;
        header.chapterAssetPacks = new List<StoryChapterAssetPacksDesc>();
        var anthology = ScriptableObject.CreateInstance<AssetAnthology>();
        anthology.header = ScriptableObject.CreateInstance<AssetAnthologyHeader>();
        anthology.header.availableStories = new List<int> { Story };
        anthology.header.inkStatVariables = new List<string>();
        anthology.header.inkStatVariablesDefaultValues = new List<int>();
        AssetsManager.Instance.storyHeaderAssets.Add(header);
        AssetsManager.Instance.anthologyAssets.Add(anthology);
        // The shop view, from its own bundle scene, is kept loaded and inactive.
        var shop = new GameObject("purchasingView");
        shop.SetActive(false);
        Object.DontDestroyOnLoad(shop);
        AssetsManager.Instance.purchasingViewManager = shop.AddComponent<PurchasingViewManager>();
        Engine.RegisterScene("SceneStory" + Story, () => BuildStoryScene());
        Engine.RegisterScene("SceneStoryAssetPackSharedClient", () =>
            new GameObject("pack").AddComponent<SceneStoryAssetPackManager>().chapterInk = new TextAsset(Encrypt(inkJson, Key)));
        try { Start(); more(); }
        catch (Exception e) { throw new Exception(e.Message + "\n" + log, e); }
    }

    // The chapter starts in the story scene, with the key that the server's signed start would give, and runs until its
    // ink is loaded.
    public static void Start()
    {
        Account.Current.ActiveSlot = Story;
        SceneStoryManager.chapterSecurityKey = Key;
        SceneStoryManager.anyChapterCompleted = false;
        SceneManager.LoadScene("SceneStory" + Story);
        Engine.RunFrame();
        EventDispatcher.Instance.Dispatch("OnStorySplashManagerAssetsDownloadSuccess", 0f);
        SceneStoryManager story = Object.FindObjectOfType<SceneStoryManager>();
        if (!Engine.RunUntil(() => Loaded(story), 120)) throw new Exception("the chapter did not load");
    }

    // Whether the story scene shows one object of the type (a dialog, the tap prompt), run until it does or the frames pass.
    public static bool One<T>(int frames) where T : Object => Engine.RunUntil(() => Object.FindObjectsOfType<T>().Length == 1, frames);

    // The rate popup that stands between the chapter's end and the reward scene, once it shows.
    public static GenericPopupManager RatePopup()
    {
        GenericPopupManager rate = CommonUserInterface.Instance.genericPopupTwoButtonsGreen;
        if (!Engine.RunUntil(() => rate.gameObject.activeInHierarchy, 90)) throw new Exception("no rate popup");
        return rate;
    }

    public static bool Loaded(SceneStoryManager story) =>
        (bool)typeof(SceneStoryManager).GetField("isStoryLoaded", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(story);

    // The story scene's manager, with the objects and prefabs that its scene file sets.
    static SceneStoryManager BuildStoryScene()
    {
        var root = new GameObject("SceneStoryManager", typeof(RectTransform));
        root.SetActive(false);
        var prefabs = new GameObject("prefabs");
        prefabs.SetActive(false);
        SceneStoryManager m = root.AddComponent<SceneStoryManager>();
        m.playerCharacterOffscreenRenderCamera = Child<Camera>(root, "renderCamera");
        m.playerCharacterRenderTextureRawImage = Child<RawImage>(root, "renderImage");
        m.playerCharacterRenderTextureCanvas = Child<Canvas>(root, "renderCanvas");
        m.environmentsBackPivot = Child<RectTransform>(root, "environmentsBack").gameObject;
        m.environmentsFrontPivot = Child<RectTransform>(root, "environmentsFront").gameObject;
        m.narratorDialogPivot = Child<RectTransform>(root, "narratorDialogs").gameObject;
        m.tapToContinuePivot = Child<RectTransform>(root, "tapToContinue").gameObject;
        m.avatarButton = Child<Button>(root, "avatar");
        m.preWarmFader = Child<FaderManager>(root, "preWarmFader");
        m.tapToContinuePrefab = Prefab<TapToContinueManager>(prefabs, "tapToContinue").gameObject;
        GameObject standard = Fill(Prefab<ChoiceStandardManager>(prefabs, "choiceStandard", typeof(Button))).gameObject;
        GameObject premium = Fill(Prefab<ChoicePremiumManager>(prefabs, "choicePremium", typeof(Button))).gameObject;
        GameObject premiumInfo = Fill(Prefab<StoryCurrencyInfoManager>(prefabs, "premiumInfo")).gameObject;
        // A dialog prefab: its choice buttons and currency info are the prefabs above, its body text types itself.
        GameObject Dialog<T>(string name) where T : Component
        {
            T dialog = Prefab<T>(prefabs, name);
            typeof(T).GetField("choiceStandardPrefab")?.SetValue(dialog, standard);
            typeof(T).GetField("choicePremiumPrefab")?.SetValue(dialog, premium);
            typeof(T).GetField("premiumInfoPrefab")?.SetValue(dialog, premiumInfo);
            ((Component)typeof(T).GetField("textBodyTypeAnimation").GetValue(Fill(dialog))).gameObject.AddComponent<AnimationTextType>();
            return dialog.gameObject;
        }
        m.dialogNarratorPrefab = Dialog<DialogNarratorManager>("dialogNarrator");
        m.dialogNonPlayerCharacterPrefab = Dialog<DialogNonPlayerCharacterManager>("dialogNonPlayerCharacter");
        m.dialogPlayerCharacterPrefab = Dialog<DialogPlayerCharacterManager>("dialogPlayerCharacter");
        // The characters: the assets manager's prefabs, shown in their pivots.
        m.nonPlayerCharacterPivot = Child<RectTransform>(root, "nonPlayerCharacters").gameObject;
        m.playerCharacterPivot = Child<RectTransform>(root, "playerCharacters").gameObject;
        AssetsManager.Instance.nonPlayerCharacterPrefab = Fill(Prefab<NonPlayerCharacterManager>(prefabs, "nonPlayerCharacter")).gameObject;
        AssetsManager.Instance.playerCharacterPrefab = Fill(Prefab<PlayerCharacterManager>(prefabs, "playerCharacter")).gameObject;
        m.readInputPivot = Child<RectTransform>(root, "readInput").gameObject;
        m.dialogReadInputPrefab = Fill(Prefab<DialogReadInputManager>(prefabs, "dialogReadInput")).gameObject;
        // The extended choice panel: its choice buttons and currency info are the prefabs above, its particles scale as they
        // play and its preview pivot slides out after a pick.
        m.extendedChoicePivot = Child<RectTransform>(root, "extendedChoices").gameObject;
        ChoiceExtendedManager extended = Prefab<ChoiceExtendedManager>(prefabs, "choiceExtended");
        (extended.choiceStandardPrefab, extended.choicePremiumPrefab, extended.premiumInfoPrefab) = (standard, premium, premiumInfo);
        Fill(extended);
        extended.storyItemPivot.AddComponent<AnimationTranslation>();
        extended.standardParticles.gameObject.AddComponent<AnimationScale>();
        extended.premiumParticles.gameObject.AddComponent<AnimationScale>();
        m.extendedChoicePrefab = extended.gameObject;
        root.SetActive(true);
        return m;
    }

    // The player's parts as the anthology's avatar pack holds them (each shown by its sprite of the same name): a body, a
    // face with its emotions, and the clothes.
    public static void AvatarPack(string[] emotions, params string[] clothes)
    {
        Sprite Art(string name) { Sprite art = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero, 1f); art.name = name; return art; }
        AssetAvatarComponent Part(string id, AvatarPart type)
        {
            var part = ScriptableObject.CreateInstance<AssetAvatarComponent>();
            (part.id, part.type, part.exposition, part.sprite) = (id, type, AvatarVisibility.unlocked, Art(id));
            // Its lists, left out, come out empty, as the bundle loader fills them.
            foreach (FieldInfo list in typeof(AssetAvatarComponent).GetFields())
                if (list.FieldType.IsGenericType && list.GetValue(part) == null) list.SetValue(part, Activator.CreateInstance(list.FieldType));
            return part;
        }
        var pack = ScriptableObject.CreateInstance<AssetAvatarPack>();
        pack.header = ScriptableObject.CreateInstance<AssetAvatarPackHeader>();
        pack.components = new List<AssetAvatarComponent> { Part("body1", AvatarPart.body), Part("face1", AvatarPart.face) };
        foreach (string emotion in emotions)
            pack.components[1].emotions.Add(new AssetAvatarComponentEmotionDesc { type = AssetAvatarComponent.ParseEnumValue13(emotion), sprite = Art("face1" + emotion) });
        foreach (string id in clothes) pack.components.Add(Part(id, AvatarPart.clothes));
        AssetsManager.Instance.avatarPackAssets.Add(pack);
    }

    static T Child<T>(GameObject parent, string name) where T : Component
    {
        var go = new GameObject(name, typeof(RectTransform), typeof(CanvasGroup));
        go.transform.SetParent(parent.transform, false);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    // A prefab: an object kept under an inactive holder, as an asset that only its copies bring to life.
    static T Prefab<T>(GameObject holder, string name, params Type[] more) where T : Component
    {
        var go = new GameObject(name, typeof(RectTransform), typeof(CanvasGroup), typeof(Image));
        foreach (Type t in more) go.AddComponent(t);
        go.transform.SetParent(holder.transform, false);
        return go.AddComponent<T>();
    }

    // The references that a prefab sets: a component of the object itself, or a child that holds one.
    static T Fill<T>(T c) where T : Component
    {
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            Type t = f.FieldType;
            if (f.GetValue(c) as UnityEngine.Object || !(t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)) || t.IsAbstract) continue;
            Component own = t == typeof(GameObject) ? null : c.gameObject.GetComponent(t);
            if (own == null)
            {
                var go = new GameObject(f.Name, typeof(RectTransform), typeof(CanvasGroup));
                go.transform.SetParent(c.transform, false);
                own = t == typeof(GameObject) ? go.transform : go.GetComponent(t) ?? go.AddComponent(t);
            }
            f.SetValue(c, t == typeof(GameObject) ? own.gameObject : own);
        }
        return c;
    }
}
