// Test setup for the social profile: the content its jobs load (JSON bundles in a CDN folder; avatar pack 1 also serves
// other tests), accounts (one that has finished a chapter, one named in its profile, two friends on devices of one
// server), what the lobby's scene file holds for the profile (the profileItem2 object with its ProfileItem2, the prefabs
// that it instantiates, the components that its handlers look up, the social popups) and the avatar editor's scene, built
// on the host's blank placeholders as a scene file would have set them.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class ProfileScene
{
    const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    // ---- content ----

    static string[] Names(string prefix, int count) => Enumerable.Range(0, count).Select(i => prefix + i).ToArray();

    // The lobby's default bundles (one anthology with one story, the shop view) and the profile's: profile data 1-4 and
    // the localized one, the profile pack of anthology 0, lobby data with what the profile reads.
    public static Cdn Content()
    {
        var cdn = new Cdn();
        cdn.Bundle("abhp", Cdn.Asset<AssetHeadersPack>("assetHeadersPack", new
        {
            anthologiesList = new[] { new { header = new { index = 1, availableStories = new[] { 10 }, defaultAvatarPacks = new[] { 1 }, enableIconsPack = true } } },
            storyHeadersList = new[] { new { index = 10, totalChaptersCount = 3, availableChaptersCount = 3 } },
            recommendatioAlgorithmBalance = "balance",
        }), Cdn.Asset<TextAsset>("balance", new { text = "{\"recommendationAlgorithmBalanceEn\": [{\"aind\": 1, \"prir\": 1}]}" }));
        cdn.Bundle("abhp2", Cdn.Asset<AssetHeadersPack2>("assetHeadersPack2"));
        // The text tables read on the way: anthology titles and descriptions, achievement titles and descriptions.
        string[] tables = { "anthologiestitle", "anthologiesdesc", "achievtitle", "achievdesc" };
        cdn.Bundle("abtp", new object[] { Cdn.Asset<AssetTextPack>("assetTextPack", new { textAssetsCollection = new[] { new { textAssets = tables } } }) }
            .Concat(tables.Select(t => Cdn.Asset<TextAsset>(t, new { text = "{\"" + t + "\": [{\"id\": \"anthology1\", \"en\": \"First " + t + "\"}, {\"id\": \"a1id1\", \"en\": \"Reader " + t + "\"}]}" }))).ToArray());
        cdn.Bundle("abpv", Cdn.Scene("ScenePurchasingView", new[] { "PurchasingViewManager" }));
        cdn.Bundle("aby1prw2", Cdn.Asset<AssetAnthologyPreview2>("assetAnthology1Preview2", new { index = 1, thumbnailLargeFrames = new[] { "large1" } }));
        cdn.Bundle("abld", Cdn.Asset<AssetLobbyData>("assetLobbyData", new
        {
            maxAnthologyIndex = 0,
            socialStatsLevelSprites = Names("level", 12), socialStatsRankSprites = Names("rank", 12),
            collectableCardRaritiesSprites = Names("rarity", 4), achievementLockedSprites = Names("achievlocked", 3),
            specialCurrenciesSprites = Names("sp", 3), completedAnthologiesForBadgesEn = "1",
            // Badge 1 has a logo for each year an account can be created in, from 2018 on.
            socialStatsBadges = Enumerable.Range(0, 11).Select(i => new
            {
                sprites = i == 1 ? Enumerable.Range(2018, 32).Select(year => "socialbadge1" + year).ToArray() : new[] { "socialbadge" + i },
                spritesLocked = new[] { "socialbadgelocked" + i },
            }),
        }));
        cdn.Bundle("abpd", Cdn.Asset<AssetProfileData>("assetProfileData", new
        {
            publicProfileThemes = new[] { "theme0" }, publicProfileChars = new[] { "char0" }, publicProfileCutscenes = new[] { "cut0" },
            offensiveWords = new[] { "en", "ru" }, topMatchBalance = "topMatchBalance", availableAchievementsBalance = "achievements",
        }), Cdn.Asset<TextAsset>("en", new { text = "rude\nnasty" }), Cdn.Asset<TextAsset>("ru", new { text = "grubo" }),
            Cdn.Asset<TextAsset>("topMatchBalance", new { text = "{\"topMatchBalance\": []}" }),
            Cdn.Asset<TextAsset>("achievements", new { text = "{\"availableAchievementsBalance\": [{\"a\": \"a1id1\"}]}" }));
        cdn.Bundle("abpd2", Cdn.Asset<AssetProfileData2>("assetProfileData2", new { publicProfileCards = Names("userpublicprofilecard", 2) }));
        cdn.Bundle("abpd3", Cdn.Asset<AssetProfileData3>("assetProfileData3", new { smallGiftSprites = Names("giftsmall", 2), largeGiftSprites = Names("giftlarge", 2), tradeMatchSprites = Names("trade", 2) }));
        cdn.Bundle("abpd4", Cdn.Asset<AssetProfileData4>("assetProfileData4", new { wheelStarsSprites = Names("star", 2) }));
        cdn.Bundle("abpdl0", Cdn.Asset<AssetProfileDataLocalized>("assetProfileDataLocalized0", new { publicProfileStories = new[] { "fsv10" } }));
        cdn.Bundle("abip1", Cdn.Asset<AssetIconsPack>("assetIconsPack1", new { index = 1, achievements = new[] { "achieva1id1" } }));
        // Two collectable cards' frames.
        foreach (int card in new[] { 0, 1 })
            cdn.Bundle("abcc" + card, Cdn.Asset<AssetCollectableCard>("assetCollectableCard" + card, new { index = card, frames = new[] { "card" + card } }));
        cdn.Bundle("abpp0", Cdn.Asset<AssetProfilePack>("assetProfilePack0", new
        {
            index = 0, publicProfileThemes = new[] { "theme0", "portrait0" }, publicProfileChars = new[] { "char0" }, publicProfileCutscenes = new[] { "cut0" },
        }));
        // The avatar editor of anthology 1: its scene and keep-alive pack, and (in the anthology's folder, "2") avatar pack 1.
        cdn.Bundle("abkap1", Cdn.Asset<AssetKeepAlivePack>("assetKeepAlivePack1", new { index = 1 }));
        cdn.Bundle("aby1avt", Cdn.Scene("SceneAnthology1Avatar", new[] { "SceneAvatarManager" }));
        // The cutscene view, and the story asset pack that a cutscene of story 10 is played from.
        cdn.Bundle("abcv", Cdn.Scene("SceneCutsceneView", new[] { "CutsceneViewManager" }));
        cdn.Folder = "2";
        cdn.Bundle("abs10asp1", Cdn.Scene("SceneStory10AssetPack1", new[] { "StoryEnvironmentLayerManager" }));
        AvatarPack(cdn);
        cdn.Folder = "Common";
        return cdn;
    }

    // Avatar pack 1, in the CDN's current folder: one body, one face with three emotions, two of each other part, and a
    // third dress that only a story gives.
    public static void AvatarPack(Cdn cdn)
    {
        object Part(string id, AvatarPart type, AvatarVisibility exposition = AvatarVisibility.unlocked, params EmotionType[] emotions) =>
            new { id, type, exposition, sprite = id, emotions = emotions.Select(e => new { type = e, sprite = id + e }) };
        cdn.Bundle("abap1", Cdn.Asset<AssetAvatarPack>("assetAvatarPack1", new
        {
            header = new { index = 1 },
            components = new[] { Part("body1", AvatarPart.body), Part("face1", AvatarPart.face, AvatarVisibility.unlocked, EmotionType.neutral, EmotionType.smile, EmotionType.sadness),
                Part("hair1", AvatarPart.hair), Part("hair2", AvatarPart.hair), Part("clothes1", AvatarPart.clothes), Part("clothes2", AvatarPart.clothes),
                Part("clothes3", AvatarPart.clothes, AvatarVisibility.exposable), Part("trinket1", AvatarPart.trinket), Part("trinket2", AvatarPart.trinket),
                Part("overlay1", AvatarPart.overlay), Part("overlay2", AvatarPart.overlay) },
        }));
    }

    // An account that has finished the first chapter of story 10 (its progress flag set) and has a genre, so the lobby
    // opens for it; written to the data folder as the game writes it.
    public static string AccountWithAFinishedChapter(string dir = null)
    {
        dir ??= HostRun.NewDataDir("profile");
        HostRun.SavedAccount(dir, account =>
        {
            account.AddUnlockedId((int)StoryFilter.newFilterSupernatural);
            account.GetStorySave2(10, 0).State.Flags = 1;
        });
        return dir;
    }

    // ---- runs ----

    // A start of the game on the data folder, the lobby and the avatar editor filled as their scene files hold them, run
    // until the lobby has loaded its content; then `more` drives it.
    public static string Lobby(string dataDir, Action<StringWriter, SceneLobbyManager2> more) => LobbyScene.Run(dataDir, log =>
    {
        FillAvatarSceneOnLoad();
        LobbyScene.LobbyLoaded(log);
        more(log, LobbyScene.Lobby);
    });

    // The profile opened from the lobby's profile button (its first use explains it in a popup, whose button goes on),
    // run until it shows the session's profile; the notice that its second use shows when no announcement waits is closed.
    public static ProfileItem2 OpenProfile(SceneLobbyManager2 lobby)
    {
        ProfileItem2 item = lobby.profileItem2.GetComponent<ProfileItem2>() ?? Build(lobby);
        item.GetType().GetField("profileData", All).SetValue(item, null);
        lobby.OnPublicProfileClick();
        Engine.RunFrames(2);
        if (CommonUserInterface.Instance.genericPopup.gameObject.activeInHierarchy) CommonUserInterface.Instance.genericPopup.buttonPositive.onClick.Invoke();
        Engine.RunUntil(() => Get<LobbyData>(item, "profileData") != null, 600);
        if (Engine.RunUntil(() => CommonUserInterface.Instance.genericPopup.gameObject.activeInHierarchy, 30)) CommonUserInterface.Instance.genericPopup.buttonPositive.onClick.Invoke();
        return item;
    }

    // A start on the data folder whose player edits their profile, opened from the lobby (the edit is uploaded as the
    // profile closes); the player's uid is given back.
    public static string EditProfile(string dataDir, Action<ProfileItem2> edit)
    {
        string uid = null;
        Lobby(dataDir, (log, lobby) =>
        {
            ProfileItem2 profile = OpenProfile(lobby);
            edit(profile);
            profile.CloseFocus();
            Engine.RunFrames(30);
            uid = Account.Current.Email;
        });
        return uid;
    }

    // A start on the data folder whose player names itself in its profile; its uid is given back.
    public static string NamedAccount(string dataDir, string nickname) => EditProfile(dataDir, profile => TypeNickname(profile, nickname));

    // Bob, named in his profile, and Ann, who then asks him for friendship by uid, each on a device of the same server; Bob
    // answers with his own request, and `bob` goes on from his friends page. The folder then holds Ann's device.
    public static void BobAndAnnFriends(string dataDir, Action<StringWriter> bob)
    {
        string bobsUid = NamedAccount(dataDir, "Bob"), ann = null;
        var bobsDevice = HostRun.DeviceFiles(dataDir);
        HostRun.SwitchDevice(dataDir);
        AccountWithAFinishedChapter(dataDir);
        Lobby(dataDir, (log, lobby) =>
        {
            ann = Account.Current.Email;
            RequestFriendByUid(OpenProfile(lobby), bobsUid);
        });
        var annsDevice = HostRun.DeviceFiles(dataDir);
        HostRun.SwitchDevice(dataDir, bobsDevice);
        Lobby(dataDir, (log, lobby) =>
        {
            ProfileItem2 profile = OpenProfile(lobby);
            RequestFriendByUid(profile, ann);
            OpenFriendsPage(profile);
            bob(log);
        });
        HostRun.SwitchDevice(dataDir, annsDevice);
    }

    // The profile's friends page (its first opening explains it in a popup, whose button goes on).
    public static ContentFriendsPage OpenFriendsPage(ProfileItem2 item)
    {
        ContentFriendsPage page = Get<ContentFriendsPage>(item, "contentFriendsPage");
        item.FadeIn(page.gameObject);
        Engine.RunFrames(5);
        Popup()?.buttonPositive.onClick.Invoke();
        return page;
    }

    // The saved cutscenes that the profile's cutscene page lists.
    public static ContentCusceneSmallItem[] OpenCutscenesPage(ProfileItem2 item)
    {
        item.FadeIn(Get<GameObject>(item, "contentCutscenesPage"));
        Engine.RunFrames(5);
        return UnityEngine.Object.FindObjectsOfType<ContentCusceneSmallItem>();
    }

    // The nickname typed into the nickname popup that the profile's header opens.
    public static void TypeNickname(ProfileItem2 item, string nickname)
    {
        item.ShowNickNameInput();
        Engine.RunFrames(20);
        PopupProfileNicknameInput popup = CommonUserInterface.Instance.popupProfileNicknameInput;
        popup.textInput.text = nickname;
        popup.OnEndEdit();
    }

    // The profile that the server keeps for an account of the data folder's ledger.
    public static SimpleJSON.JSONNode ServerProfile(string dataDir, string uid)
    {
        SimpleJSON.JSONArray ledger = SimpleJSON.JSON.Parse(File.ReadAllText(Path.Combine(dataDir, "server-ledger.json"))).AsArray;
        for (int i = 0; i < ledger.Count; i++) if (ledger[i]["uid"] == uid) return ledger[i]["prof"];
        return null;
    }

    // The popup that the game shows last, among the generic ones.
    public static GenericPopupManager Popup() =>
        UnityEngine.Object.FindObjectsOfType<GenericPopupManager>().LastOrDefault(p => p.gameObject.activeInHierarchy);

    // A friend request by uid, as the profile's add-friend button leads to it: the first use explains friends, the next
    // popup offers the ways to add one, of which the second asks for a uid; the uid is typed, and the popup that
    // answers is given back.
    public static string RequestFriendByUid(ProfileItem2 item, string uid)
    {
        item.OnAddFriendByUID();
        Engine.RunFrames(10);
        if (!Popup().buttonNegative.gameObject.activeInHierarchy) { Popup().buttonPositive.onClick.Invoke(); Engine.RunFrames(10); }
        Popup().buttonNegative.onClick.Invoke();
        Engine.RunFrames(10);
        PopupProfileUIDInput input = CommonUserInterface.Instance.popupProfileUIDInput;
        input.textInput.text = uid;
        input.OnEndEdit();
        Engine.RunFrames(60);
        string answer = Popup().textBody.text;
        Popup().buttonPositive.onClick.Invoke();
        Engine.RunFrames(10);
        return answer;
    }

    // ---- scene content ----

    public static T Get<T>(object owner, string field) => (T)owner.GetType().GetField(field, All).GetValue(owner);

    static T Give<T>(GameObject go) where T : Component => LobbyScene.Add<T>(go);

    static GameObject prefabs;

    // A prefab that the owner instantiates: kept under an inactive holder (a prefab is no live scene object), with its
    // component.
    static T Prefab<T>(object owner, string field) where T : Component
    {
        GameObject go = Get<GameObject>(owner, field);
        go.transform.SetParent(prefabs.transform, false);
        return Give<T>(go);
    }

    // A pressable button: a Button with the press animation.
    static void Pressable(GameObject go) { Give<Button>(go); Give<AnimationPress>(go); }

    // A name label that keeps its width: the flexible text with its layout group and size fitter.
    static void FlexibleName(TMPro.TextMeshProUGUI label)
    {
        Give<ContentFlexibleText>(label.gameObject);
        Give<HorizontalLayoutGroup>(label.gameObject);
        Give<ContentSizeFitter>(label.gameObject);
    }

    // The avatar editor's scene (from its bundle) as its scene file holds it: the four part filters (face, hair, clothes,
    // trinkets) with their on and off images, the apply sparkles' scale animation. Filled as the scene loads.
    public static void FillAvatarSceneOnLoad() =>
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (!scene.name.EndsWith("Avatar")) return;
            // The boot scene's character prefab, which the editor instantiates, holds its character component.
            GameObject character = AssetsManager.Instance.playerCharacterPrefab;
            if (prefabs == null) { prefabs = new GameObject("prefabs"); prefabs.SetActive(false); }
            character.transform.SetParent(prefabs.transform, false);
            Give<PlayerCharacterManager>(character);
            SceneAvatarManager avatar = scene.GetRootGameObjects()[0].GetComponent<SceneAvatarManager>();
            Give<AnimationScale>(avatar.applyParticles.gameObject);
            for (int i = 0; i < 4; i++)
            {
                var filter = new GameObject("filter" + i, typeof(RectTransform));
                filter.transform.SetParent(avatar.transform, false);
                avatar.filters.Add(filter.AddComponent<Image>());
                avatar.filtersOnSD.Add(Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero, 1f));
                avatar.filtersOffSD.Add(Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero, 1f));
            }
        };

    // A section's slots, each a button with its item.
    static void Slots<T>(GameObject section, int count) where T : Component
    {
        for (int i = 0; i < count; i++)
        {
            var slot = new GameObject(section.name + i, typeof(RectTransform));
            slot.transform.SetParent(section.transform, false);
            Give<Button>(slot);
            Give<T>(slot);
        }
    }

    // The lobby's profileItem2 with its ProfileItem2, and the lobby scene's social popups (LobbyUserInterface).
    public static ProfileItem2 Build(SceneLobbyManager2 lobby)
    {
        HostProgram.Build(new[] { "LobbyUserInterface" }).SetActive(true);
        // The boot scene's notification popup slides out with its own animation.
        PopupGenericNotification notification = CommonUserInterface.Instance.popupGenericNotification;
        notification.animatedPopupManager = Give<AnimatedPopupManager>(notification.gameObject);

        prefabs = new GameObject("prefabs");
        prefabs.SetActive(false);
        GameObject go = lobby.profileItem2;
        go.SetActive(false);
        // The profile sits on its fade background, which the lobby shows and the profile's close hides.
        go.transform.SetParent(lobby.profileFade2.transform, false);
        var item = Give<ProfileItem2>(go);
        // A grid tile's selection border starts hidden.
        Get<GameObject>(Prefab<ContentGridItem>(item, "gridItem"), "selectedBorder").SetActive(false);
        Prefab<ContentAnthologyAchievementGridItem>(item, "anthologyAchievementGridItem");
        // A cutscene group: its fold arrow's two images and the prefab of the cutscenes it unfolds.
        ContentCutsceneItem cutscenes = Prefab<ContentCutsceneItem>(item, "cutsceneItem");
        cutscenes.GetType().GetField("dropSprites", All).SetValue(cutscenes, new Sprite[2]);
        Get<ContentCusceneSmallItem>(cutscenes, "cutsceneSmallItemPrefab").transform.SetParent(prefabs.transform, false);
        Prefab<ContentCusceneSmallItem>(item, "cutsceneItemSmall");
        Prefab<ContentTopMatchItem>(item, "topMatchItem");
        Prefab<ContentAnthologyAchievementsItem>(item, "anthologyAchievementItem");
        FlexibleName(Get<TMPro.TextMeshProUGUI>(Prefab<ContentHallOfFameItem>(item, "hallOfFameItem"), "nameText"));
        // A card's press button has its press animation.
        Give<AnimationPress>(Prefab<ContentCardItem>(item, "cardItem").onCardPressButton.gameObject);
        Pressable(Get<Button>(item, "cardsExpandButton").gameObject);
        Pressable(Get<Button>(item, "anthologyAchievementsExpandButton").gameObject);
        Pressable(item.avatarHeader.avatarButton);
        Pressable(item.avatarHeader.suspendedModeButton);
        Give<GridLayoutGroup>(Get<GameObject>(item, "topMatchItemsParent"));
        Give<GridLayoutGroup>(Get<GameObject>(item, "topMatchOngoingItemsParent"));
        ContentFriendsPage friends = Get<ContentFriendsPage>(item, "contentFriendsPage");
        FlexibleName(Get<TMPro.TextMeshProUGUI>(Prefab<ContentFriendItem>(friends, "friendItem"), "nameText"));
        Prefab<ContentCardItem>(friends, "cardItem");
        Pressable(Get<Button>(friends, "cardsExpandButton").gameObject);
        Give<ImageFrameAnimation>(Get<Image>(friends, "incommingGiftsThumbAnimation").gameObject);
        // The fixed slots of the main page: badges, achievements and the favourite cutscenes, characters and stories.
        Slots<ContentBadgeItem>(Get<GameObject>(item, "badges"), 12);
        Slots<ContentAchievementItem>(Get<GameObject>(item, "achievements"), 6);
        foreach (string favourites in new[] { "favoriteCutscenes", "favoriteChars", "favoriteStories" })
            Slots<ContentFavoriteItem>(Get<GameObject>(item, favourites), 6);
        // Each scroll view has its viewport.
        foreach (ScrollRect scroll in go.GetComponentsInChildren<ScrollRect>(true))
            if (scroll.viewport == null)
            {
                var viewport = new GameObject("Viewport", typeof(RectTransform));
                viewport.transform.SetParent(scroll.transform, false);
                scroll.viewport = (RectTransform)viewport.transform;
            }
        go.SetActive(true);
        return item;
    }
}
