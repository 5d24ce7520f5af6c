// Test helper: what the lobby scene file holds beyond the host's blank placeholders. The lobby asks its referenced
// objects for components (animations on the logo mask and the currency texts, a layout group on the grid content, the
// play button's group and flash) and instantiates its prefabs (carousel card, live-event card, page indicator, filter tab,
// grid, small card), whose own references and sprite lists a prefab file would set; the carousel controller points at the lobby's
// own parents, the filter strip's controller at the lobby's grid content and tabs, and the scene has a main camera. Filled each time the lobby scene loads.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class LobbyScene
{
    // Fills each lobby scene (and story splash scene) that loads from now on (the engine's scene events are cleared by Engine.Reset).
    public static void FillOnLoad() =>
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (scene.name == "SceneLobby2") Fill(UnityEngine.Object.FindObjectOfType<SceneLobbyManager2>());
            // A story's splash scene shows its loading tips.
            if (scene.name.StartsWith("SceneStory") && scene.name.EndsWith("Splash")) UnityEngine.Object.FindObjectOfType<StorySplashManager>(true).forceHideTips = false;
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
