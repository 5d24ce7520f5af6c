// Test helper: a chapter of the test's own ink opened in the story scene. The story's header and anthology are
// added as its bundles would hold them, the story scene's manager gets the views and prefabs that its scene file
// would set, the shared asset pack scene holds the chapter encrypted as the game's chapters are, with the chapter's
// environments, sounds and the story's item, and the key that the server's signed reply would give is set by the test.
// Then the splash's download success starts the chapter.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class StoryChapter
{
    public const int Story = 7;
    const string Key = "chapter-key-of-the-test";

    // Compiled ink (format 21) of a chapter whose main flow is `content`, items of the root's first container; `globals`
    // declares more variables than gold (each a value, then its {"VAR=": name}, and a comma).
    public static string Ink(string content, string globals = "") =>
        "{\"inkVersion\":21,\"root\":[[" + content + "],\"done\",{\"global decl\":[\"ev\",0,{\"VAR=\":\"gold\"}," + globals + "\"/ev\",\"end\",null],\"#f\":1}],\"listDefs\":{}}";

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
    public static string Play(string inkJson, Action more, Action<StringWriter> before = null, string dataDir = null)
    {
        try { return HostRun.Run(3, log => { before?.Invoke(log); Open(inkJson, more, log); }, dataDir); }
        finally { SceneStoryManager.chapterSecurityKey = ""; }
    }

    static void Open(string inkJson, Action more, StringWriter log)
    {
        var header = ScriptableObject.CreateInstance<AssetStoryHeader>();
        header.index = Story;
        // Its one chapter, with no packs of its own.
        header.chapterAssetPacks = new List<StoryChapterAssetPacksDesc> { new StoryChapterAssetPacksDesc { inkRevisions = new(), avatarPacks = new(), avatarExtensionPacks = new(), assetPacks = new() } };
        var anthology = ScriptableObject.CreateInstance<AssetAnthology>();
        anthology.header = ScriptableObject.CreateInstance<AssetAnthologyHeader>();
        anthology.header.availableStories = new List<int> { Story };
        anthology.header.inkStatVariables = new List<string>();
        anthology.header.inkStatVariablesDefaultValues = new List<int>();
        // The avatar editor shows the parts of avatar pack 1; the anthology has no default avatar packs.
        anthology.header.avatarScreenAvatarPacks = new List<int> { 1 };
        anthology.header.avatarScreenAvatarExtensionPacks = new List<int>();
        anthology.header.defaultAvatarPacks = new List<int>();
        AssetsManager.Instance.storyHeaderAssets.Add(header);
        AssetsManager.Instance.anthologyAssets.Add(anthology);
        // The shop view, from its own bundle scene, is kept loaded and inactive.
        var shop = new GameObject("purchasingView");
        shop.SetActive(false);
        Object.DontDestroyOnLoad(shop);
        AssetsManager.Instance.purchasingViewManager = shop.AddComponent<PurchasingViewManager>();
        Engine.RegisterScene("SceneStory" + Story, () => BuildStoryScene());
        Engine.RegisterScene("SceneStoryAssetPackSharedClient", () =>
        {
            var pack = Environments(new GameObject("pack").AddComponent<SceneStoryAssetPackManager>());
            pack.chapterInk = new TextAsset(Encrypt(inkJson, Key));
            Sounds();
            // The story's item, a key, with its picture.
            var key = ScriptableObject.CreateInstance<AssetStoryItem>();
            key.id = "key";
            key.sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero, 1f);
            pack.storyItemsAssets.Add(key);
        });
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

    // The chapter pack's environments, hidden until the chapter sets one: the street, with its lamp layer, and the harbour.
    static SceneStoryAssetPackManager Environments(SceneStoryAssetPackManager pack)
    {
        foreach (string name in new[] { "street", "harbour" })
        {
            var environment = Child<StoryEnvironmentManager>(pack.gameObject, name);
            environment.mappings = new List<string>();
            environment.gameObject.SetActive(false);
            pack.environmentsBackList.Add(environment);
        }
        var lamp = Child<StoryEnvironmentLayerManager>(pack.environmentsBackList[0].gameObject, "streetlayerlamp");
        lamp.gameObject.SetActive(false);
        pack.environmentsLayersList.Add(lamp);
        return pack;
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

    // The chapter's sounds, as the audio container of its pack scene holds them: a music, an ambience, an effect (whose name
    // holds "sfx", as a line's sound tag does).
    public const string Music = "s7harbour", Ambience = "s7rain", Sfx = "s7sfxdoor";

    static void Sounds()
    {
        var holder = new GameObject("sounds");
        holder.SetActive(false);
        AudioContainer sounds = holder.AddComponent<AudioContainer>();
        sounds.musicList = new List<AudioClip> { AudioClip.Create(Music, 120000, 1, 1000, false) };
        sounds.ambientList = new List<AudioClip> { AudioClip.Create(Ambience, 120000, 1, 1000, false) };
        sounds.sfxList = new List<AudioClip> { AudioClip.Create(Sfx, 5000, 1, 1000, false) };
        holder.SetActive(true);   // Awake registers it with the AudioManager
    }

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
        // The pre-warm fader's image, which a chat fades out.
        m.preWarmFader = Child<Image>(root, "preWarmFader").gameObject.AddComponent<FaderManager>();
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
        // The narrator dialog's timer fades out when its time runs out.
        m.dialogNarratorPrefab.GetComponent<DialogNarratorManager>().timerParent.AddComponent<AnimationCanvasGroupAlpha>();
        m.dialogNonPlayerCharacterPrefab = Dialog<DialogNonPlayerCharacterManager>("dialogNonPlayerCharacter");
        m.dialogPlayerCharacterPrefab = Dialog<DialogPlayerCharacterManager>("dialogPlayerCharacter");
        // The characters: the assets manager's prefabs, shown in their pivots.
        m.nonPlayerCharacterPivot = Child<RectTransform>(root, "nonPlayerCharacters").gameObject;
        m.playerCharacterPivot = Child<RectTransform>(root, "playerCharacters").gameObject;
        AssetsManager.Instance.nonPlayerCharacterPrefab = Fill(Prefab<NonPlayerCharacterManager>(prefabs, "nonPlayerCharacter")).gameObject;
        AssetsManager.Instance.playerCharacterPrefab = Fill(Prefab<PlayerCharacterManager>(prefabs, "playerCharacter")).gameObject;
        m.readInputPivot = Child<RectTransform>(root, "readInput").gameObject;
        m.dialogReadInputPrefab = Fill(Prefab<DialogReadInputManager>(prefabs, "dialogReadInput")).gameObject;
        // The colour layers that cover an environment change, and the subtitles.
        m.fadeLayers.Add(Child<Image>(root, "black").gameObject.AddComponent<FaderManager>());
        m.subtitlesPivot = Child<RectTransform>(root, "subtitles").gameObject;
        m.subtitleStoryPrefab = Fill(Prefab<StorySubtitleManager>(prefabs, "subtitle")).gameObject;
        // The item-found dialog and the first stat's rising label.
        m.itemFoundDialogPivot = Child<RectTransform>(root, "itemFoundDialog").gameObject;
        m.dialogItemFoundPrefab = Fill(Prefab<DialogItemFoundManager>(prefabs, "dialogItemFound")).gameObject;
        m.statsPivot = Child<RectTransform>(root, "stats").gameObject;
        m.stat0Prefab = Fill(Prefab<StatPointManager>(prefabs, "stat0")).gameObject;
        // The notes, which rise and fade in their pivot.
        m.notesPivot = Child<RectTransform>(root, "notes").gameObject;
        m.noteStoryPrefab = Fill(Prefab<StoryNoteManager>(prefabs, "note")).gameObject;
        // The save-cutscene button (its click is the manager's OnSaveCutsceneClick) and the hint text, hidden until used.
        m.saveCutsceneButton = Child<SaveCutsceneButtonManager>(root, "saveCutscene");
        m.saveCutsceneButton.gameObject.AddComponent<Button>().onClick.AddListener(m.OnSaveCutsceneClick);
        m.saveCutsceneButton.gameObject.SetActive(false);
        m.hintText = Child<TextMeshProUGUI>(root, "hint");
        m.hintText.gameObject.SetActive(false);
        // The chat opens in the item dialogs' pivot.
        m.storyChatPrefab = Fill(Prefab<StoryChatManager>(prefabs, "storyChat")).gameObject;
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
        // The one-to-many choice panel, built as the extended one, which fades itself in and out.
        m.extendedChoiceOneToManyPivot = Child<RectTransform>(root, "extendedChoicesOneToMany").gameObject;
        ChoiceExtendedOneToManyManager oneToMany = Prefab<ChoiceExtendedOneToManyManager>(prefabs, "choiceExtendedOneToMany");
        (oneToMany.choiceStandardPrefab, oneToMany.choicePremiumPrefab, oneToMany.premiumInfoPrefab) = (standard, premium, premiumInfo);
        Fill(oneToMany).gameObject.AddComponent<AnimationCanvasGroupAlpha>();
        oneToMany.storyItemPivot.AddComponent<AnimationTranslation>();
        oneToMany.standardParticles.gameObject.AddComponent<AnimationScale>();
        oneToMany.premiumParticles.gameObject.AddComponent<AnimationScale>();
        m.extendedChoiceOneToManyPrefab = oneToMany.gameObject;
        root.SetActive(true);
        return m;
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
            Component own = t == typeof(GameObject) || t == typeof(Image) ? null : c.gameObject.GetComponent(t);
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
