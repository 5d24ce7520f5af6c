// Test helper: the lobby of the host's start on content that the test writes (a CDN folder of JSON bundles, the server's
// tables), and what the lobby scene file holds beyond the host's blank placeholders. The lobby asks its referenced
// objects for components (animations on the logo mask and the currency texts, a layout group on the grid content, the
// play button's group and flash) and instantiates its prefabs (carousel card, live-event card, page indicator, filter tab,
// grid, small card), whose own references and sprite lists a prefab file would set; the carousel controller points at the lobby's
// own parents, the filter strip's controller at the lobby's grid content and tabs, and the scene has a main camera. Filled each time the lobby scene loads.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class LobbyScene
{
    // ---- content ----

    // Three anthologies of one story each (10, 20, 30) with three chapters; the third is offered in Russian only. The
    // balance gives their genres and ranks them in index order for a new player; the text pack holds their titles and
    // descriptions in English and Russian, and the first story's loading tips; the first story has its splash scene.
    // `filters` gives each anthology's filter texts (lf0, lf1, ...) in the balance instead of its one genre.
    public static Cdn Content(string[][] filters = null)
    {
        var cdn = new Cdn();
        object Anthology(int index, string languages) => new { header = new { index, availableStories = new[] { index * 10 }, maxStories = 1 }, supportedLanguages = languages };
        object Chapter() => new { assetPacks = new[] { new { index = 0 } }, inkRevisions = new[] { new { revision = 1, supportedLanguages = new[] { Language.en, Language.ru } } } };
        object Story(int index) => new { index, prequelIndex = -1, totalChaptersCount = 3, availableChaptersCount = 3, chapterAssetPacks = new[] { Chapter(), Chapter(), Chapter() } };
        string Genre(int index, string[] texts) => $"{{\"aind\": {index}, " + string.Concat(texts.Select((text, i) => $"\"lf{i}\": \"{text}\", ")) + $"\"car\": -1, \"prir\": {index - 1}}}";
        filters ??= new[] { new[] { "supernatural" }, new[] { "drama" }, new[] { "fantasy" } };
        string balance = string.Join(", ", filters.Select((texts, i) => Genre(i + 1, texts)));
        cdn.Bundle("abhp", Cdn.Asset<AssetHeadersPack>("assetHeadersPack", new
        {
            anthologiesList = new[] { Anthology(1, ""), Anthology(2, "en,ru"), Anthology(3, "ru") },
            storyHeadersList = new[] { Story(10), Story(20), Story(30) },
            recommendatioAlgorithmBalance = "balance",
        }), Cdn.Asset<TextAsset>("balance", new { text = $"{{\"recommendationAlgorithmBalanceEn\": [{balance}], \"recommendationAlgorithmBalanceRu\": [{balance}]}}" }));
        cdn.Bundle("abhp2", Cdn.Asset<AssetHeadersPack2>("assetHeadersPack2"));
        string Rows(string table, params (string id, string en, string ru)[] rows) =>
            $"{{\"{table}\": [" + string.Join(", ", rows.Select(r => $"{{\"id\": \"{r.id}\", \"en\": \"{r.en}\", \"ru\": \"{r.ru}\"}}")) + "]}";
        cdn.Bundle("abtp", Cdn.Asset<AssetTextPack>("assetTextPack", new { textAssetsCollection = new[] { new { textAssets = new[] { "anthologiestitle", "anthologiesdesc", "loadinghints1" } } } }),
            Cdn.Asset<TextAsset>("anthologiestitle", new { text = Rows("anthologiestitle", ("anthology1", "Moonlit", "Лунный свет"), ("anthology2", "Harbour", "Гавань"), ("anthology3", "Forest", "Лес")) }),
            Cdn.Asset<TextAsset>("anthologiesdesc", new { text = Rows("anthologiesdesc", ("anthology1", "A night of ghosts", "Ночь призраков"), ("anthology2", "A family by the sea", "Семья у моря"), ("anthology3", "A walk in the woods", "Прогулка в лесу")) }),
            Cdn.Asset<TextAsset>("loadinghints1", new { text = Rows("loadinghints1", ("story10hint0", "Choices you make today shape the ending of the night.", "Сегодняшний выбор определит конец этой ночи."), ("story10hint1", "Some doors open only for the patient and the brave ones.", "Некоторые двери открываются только терпеливым.")) }));
        cdn.Bundle("abpv", Cdn.Scene("ScenePurchasingView", new[] { "PurchasingViewManager" }));
        cdn.Bundle("abld", Cdn.Asset<AssetLobbyData>("assetLobbyData", new { maxAnthologyIndex = 3 }));
        foreach (int index in new[] { 1, 2, 3 })
            cdn.Bundle($"aby{index}prw2", Cdn.Asset<AssetAnthologyPreview2>($"assetAnthology{index}Preview2", new { index, thumbnailLargeFrames = new[] { "frame" } }));
        cdn.Bundle("abs10sph", Cdn.Scene("SceneStory10Splash", new[] { "StorySplashManager" }));
        return cdn;
    }

    // A new account's balances on the server (the data file's `start`).
    public const string NewAccount = "{\"h\": 5, \"e\": 3}";

    // The server's tables: a new account's balances (`start`), the story ranking, the balance switch that shows the promo
    // code button, three free save slots of a story and their product, a chapter's first reward (15 diamonds), a choice's
    // low price (4 diamonds), one promo code, the daily rewards.
    public static string ServerTables(string start = NewAccount) =>
        "{\"start\": " + start + ", \"rankings\": [{\"aind\": 2, \"cnt\": 7}], \"daily\": [{\"e\": 1, \"h\": 2}],"
        + " \"generalBalance\": [{\"id\": \"epcb\", \"v\": 1}, {\"id\": \"ssfree\", \"v\": 3}, {\"id\": \"sssku\", \"v\": \"slots\"}, {\"id\": \"hcfc\", \"v\": 15}, {\"id\": \"lowc\", \"v\": 4}],"
        + " \"products\": [{\"pid\": \"slots\", \"t\": 0, \"dp\": \"2,99\", \"u\": \"Save slots\"}], \"promoCodes\": [{\"code\": \"GIFT10\", \"h\": 10, \"e\": 1}]}";

    // ---- runs ----

    // A start of the game on a data folder; the lobby scene is filled each time it loads.
    public static string Run(string dataDir, Action<StringWriter> more) => HostRun.Run(0, log => { FillOnLoad(); more(log); }, dataDir);

    // A new player whose onboarding picked supernatural stories (as onboarding's end does: the genre, then a restart)
    // reaches the loaded lobby, on the server's tables with the given start, and closes the first visit's tip; `more`
    // goes on from there.
    public static string StartInLobby(Action<StringWriter> more, string start = NewAccount, string dataDir = null)
    {
        dataDir ??= HostRun.NewDataDir("lobby");
        using var server = new ServerData(dataDir, ServerTables(start));
        return Run(dataDir, log => { ToLobby(log); more(log); });
    }

    // A new player is sent to onboarding; its end (a genre picked, then a restart) sends the player to the lobby.
    public static void LeaveOnboarding(StringWriter log)
    {
        if (!Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<SceneOnboardingManager>() != null, 600)) throw new InvalidOperationException("no onboarding: " + log);
        Account.Current.AddUnlockedId((int)StoryFilter.newFilterSupernatural);
        AppManager.Instance.RestartApp(false, false);
    }

    public static void ToLobby(StringWriter log)
    {
        LeaveOnboarding(log);
        LobbyLoaded(log);
        if (CommonUserInterface.Instance.genericPopup.textBody.text != HostRun.Text("tutorgamebody")) throw new InvalidOperationException("no first visit's tip: " + log);
        CommonUserInterface.Instance.genericPopup.buttonPositive.onClick.Invoke();
        if (!Engine.RunUntil(() => !CommonUserInterface.Instance.AnyGenericPopupIsActive(), 120)) throw new InvalidOperationException("the tip stays: " + log);
    }

    public static void LobbyLoaded(StringWriter log)
    {
        if (!Engine.RunUntil(() => SceneLobbyManager2.lobbyIsActive, 900)) throw new InvalidOperationException("no lobby: " + log);
        Engine.RunFrames(120);
    }

    // The app restarts (as the game's own restarts do) and the lobby loads again.
    public static void Restart(StringWriter log)
    {
        AppManager.Instance.RestartApp(true, false);
        if (!Engine.RunUntil(() => !SceneLobbyManager2.lobbyIsActive, 300)) throw new InvalidOperationException("no restart: " + log);
        LobbyLoaded(log);
    }

    // The saves that a finished first chapter of an anthology's first story leaves, in an earlier session.
    public static void FirstChapterPlayed(int anthology)
    {
        Account.Current.GetOrAddStory(anthology);
        SaveStateSync save = Account.Current.GetStorySave2(anthology * 10, -1);
        save.State.Progress = new[] { 0, 0 };
        save.State.Checkpoint = 1;
        Account.Current.SaveProgress();
    }

    public static SceneLobbyManager2 Lobby => UnityEngine.Object.FindObjectOfType<SceneLobbyManager2>();

    // ---- scene content ----

    // Fills each lobby scene (and story splash scene) that loads from now on (the engine's scene events are cleared by Engine.Reset).
    public static void FillOnLoad() =>
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (scene.name == "SceneLobby2") Fill(UnityEngine.Object.FindObjectOfType<SceneLobbyManager2>());
            // A story's splash scene shows its loading tips.
            if (scene.name.StartsWith("SceneStory") && scene.name.EndsWith("Splash")) scene.GetRootGameObjects()[0].GetComponent<StorySplashManager>().forceHideTips = false;
        };

    public static void Fill(SceneLobbyManager2 lobby)
    {
        Add<AnimationTranslation>(lobby.logoBackgroundMask.gameObject);
        Add<AnimationCanvasGroupAlpha>(lobby.logoBackgroundMask.gameObject);
        Add<AnimationTranslation>(lobby.logoBackgroundNew.gameObject);
        Add<AnimationTranslation>(lobby.currencyTeaFallingImage.gameObject);
        Add<AnimationCanvasGroupAlpha>(lobby.currencyTeaFallingImage.gameObject);
        Add<AnimationTextIncrement>(lobby.teaText.gameObject);
        Add<AnimationTextIncrement>(lobby.diamondsText.gameObject);
        Add<VerticalLayoutGroup>(lobby.scrollView0Content.gameObject);
        Add<HorizontalLayoutGroup>(lobby.playButton.gameObject);
        Add<AnimationButtonFlash>(lobby.playButton.gameObject);
        // The grids' content and the filter tabs sit inside their scroll views, where the favourites handler looks for them.
        lobby.scrollView0Content.SetParent(lobby.scrollView0Controller.transform, false);
        lobby.filterItemsParent.SetParent(lobby.scrollView2Controller.transform, false);
        lobby.scrollView2Controller.scrollView0Content = lobby.scrollView0Content;
        lobby.scrollView2Controller.scrollView0 = lobby.scrollView0Controller.GetComponent<ScrollRect>();
        lobby.scrollView2Controller.filterItemsParent = lobby.filterItemsParent;
        lobby.scrollView1Controller.largeItemsParent = lobby.largeItemsParent;
        lobby.scrollView1Controller.pageIndicatorsParent = lobby.pageIndicatorsParent;

        // Prefabs are templates, not live objects: they wait, filled, under an inactive holder.
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        foreach (GameObject prefab in new[] { lobby.largeItemPrefab, lobby.smallItemPrefab, lobby.pageIndicatorPrefab, lobby.filterItemPrefab, lobby.smallItemParentPrefab, lobby.cardItemPrefab })
            prefab.transform.SetParent(prefabs.transform, false);
        Card(lobby.largeItemPrefab, true);
        Card(lobby.smallItemPrefab, false);
        Add<CardItem>(lobby.cardItemPrefab);
        new GameObject("dot", typeof(RectTransform)).transform.SetParent(lobby.pageIndicatorPrefab.transform, false);
        // A tab's toggle is its own, and starts off; the lobby switches the chosen one on.
        Add<Toggle>(lobby.filterItemPrefab).isOn = false;
        Add<FilterItem>(lobby.filterItemPrefab, f => { f.toggle = f.GetComponent<Toggle>(); f.sprites = FilterSprites(); });
        Add<ThemeManager>(Child(lobby.filterItemPrefab, "theme"));
        Add<HDTrigger>(Child(lobby.filterItemPrefab, "hd"));
        Add<GridController>(lobby.smallItemParentPrefab, g => g.filteredItemsPanel = g.GetComponent<RectTransform>());
        Add<GridLayoutGroup>(lobby.smallItemParentPrefab);
        // The focus card sits in its fade, which the lobby shows and the card's close hides.
        lobby.focusItem.transform.SetParent(lobby.focusFade.transform, false);
        FocusItem focus = Add<FocusItem>(lobby.focusItem, f => f.filterSprites = FilterSprites());
        // Its save-slot panel sits hidden in its own fade until the card's save-slot button opens it.
        focus.saveSlotsItem.transform.SetParent(focus.saveSlotsFade.transform, false);
        focus.saveSlotsFade.SetActive(false);
        for (int i = 0; i < 7; i++) { focus.statIcons.Add(Add<Image>(Child(lobby.focusItem, "stat" + i))); focus.textIcons.Add(Add<TMPro.TextMeshProUGUI>(Child(lobby.focusItem, "text" + i))); }

        // The rewards panel's daily login entry.
        Add<RewardOption>(Child(lobby.rewardItem, "dailyLogin"), o => o.rewardType = RewardSource.rewardDailyLogin);

        var camera = new GameObject("Main Camera").AddComponent<Camera>();
        camera.gameObject.tag = "MainCamera";
    }

    static void Card(GameObject prefab, bool large)
    {
        Add<ThumbnailItem>(prefab, card => { card.isLarge = large; card.filterSprites = FilterSprites(); });
    }

    // One icon per filter, indexed by the filter's value.
    static Sprite[] FilterSprites() => new Sprite[(int)Enum.GetValues(typeof(StoryFilter)).Cast<StoryFilter>().Max() + 1];

    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    // A component as a scene or prefab file holds it: its references filled as the host fills a scene object's.
    public static T Add<T>(GameObject go, Action<T> set = null) where T : Component
    {
        bool active = go.activeSelf;
        go.SetActive(false);
        T c = go.GetComponent<T>() ?? go.AddComponent<T>();
        set?.Invoke(c);
        if (c is MonoBehaviour && c.GetType().Assembly != typeof(GameObject).Assembly)
            typeof(HostProgram).GetMethod("Fill", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { c, 0 });
        go.SetActive(active);
        return c;
    }
}
