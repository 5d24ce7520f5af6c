// A chapter of the test's own ink plays in the story scene (tests/StoryChapter.cs), from its load to the reward scene: its
// lines, choices and typed answers, its staging, sounds, items, stats and variables, the player's avatar and the avatar
// editor over the story, kept in its save and resumed from it; where a job goes through the lobby or the profile, the
// chapter is played after the lobby, or the profile opened after the chapter.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("Engine")]
public class ChapterPlayTests
{
    // A narrator line, a line with two choices, a branch line for each, then the chapter's end.
    static readonly string Chapter = StoryChapter.Ink(
        "\"^$DEFAULTLANG lang(en)\",\"\\n\"," +
        "\"^Narrator: Night falls on the harbour. \",\"#\",\"^narrator\",\"/#\",\"\\n\"," +
        "\"^Narrator: Which road? \",\"#\",\"^narrator\",\"/#\",\"\\n\"," +
        "\"ev\",\"str\",\"^Left\",\"/str\",\"/ev\",{\"*\":\".^.c-0\",\"flg\":20}," +
        "\"ev\",\"str\",\"^Right\",\"/str\",\"/ev\",{\"*\":\".^.c-1\",\"flg\":20}," +
        "{\"c-0\":[\"^Narrator: The left road. \",\"#\",\"^narrator\",\"/#\",\"\\n\",{\"->\":\"0.g-0\"},{\"#f\":5}]," +
        "\"c-1\":[\"^Narrator: The right road. \",\"#\",\"^narrator\",\"/#\",\"\\n\",{\"->\":\"0.g-0\"},{\"#f\":5}]," +
        "\"g-0\":[\"^$CHAPTEND id(1)\",\"\\n\",\"end\",null]}");

    // A character's line, then the player's line with two choices, a branch line for each, then the chapter's end.
    static readonly string Characters = StoryChapter.Ink(
        "\"^$DEFAULTLANG lang(en)\",\"\\n\"," +
        "\"^Anna: Good evening. \",\"#\",\"^story7char1\",\"/#\",\"\\n\"," +
        "\"^Me: Where to? \",\"\\n\"," +
        "\"ev\",\"str\",\"^Left\",\"/str\",\"/ev\",{\"*\":\".^.c-0\",\"flg\":20}," +
        "\"ev\",\"str\",\"^Right\",\"/str\",\"/ev\",{\"*\":\".^.c-1\",\"flg\":20}," +
        "{\"c-0\":[\"^Narrator: The left road. \",\"#\",\"^narrator\",\"/#\",\"\\n\",{\"->\":\"0.g-0\"},{\"#f\":5}]," +
        "\"c-1\":[\"^Narrator: The right road. \",\"#\",\"^narrator\",\"/#\",\"\\n\",{\"->\":\"0.g-0\"},{\"#f\":5}]," +
        "\"g-0\":[\"^$CHAPTEND id(1)\",\"\\n\",\"end\",null]}");

    // An answer read into the chapter's variable, a line that shows it, then the chapter's end.
    static readonly string ReadInput = StoryChapter.Ink(
        "\"^$DEFAULTLANG lang(en)\",\"\\n\"," +
        "\"^$READINPUT var(gold), contenttype(integer), title(How much gold?), placeholder(10)\",\"\\n\"," +
        "\"^Narrator: You have \",\"ev\",{\"VAR?\":\"gold\"},\"out\",\"/ev\",\"^ coins. \",\"#\",\"^narrator\",\"/#\",\"\\n\"," +
        "\"^$CHAPTEND id(1)\",\"\\n\",\"end\"");

    // A choice meta that prices the second choice of the line after it ("mid" diamonds), then that line.
    static readonly string PaidChoice = StoryChapter.Ink(
        "\"^$DEFAULTLANG lang(en)\",\"\\n\"," +
        "\"^$CHOICEMETA type(text), id(s7id1,s7id2), cost(free,mid)\",\"\\n\"," +
        "\"^Narrator: Which door? \",\"#\",\"^narrator\",\"/#\",\"\\n\"," +
        "\"ev\",\"str\",\"^Plain\",\"/str\",\"/ev\",{\"*\":\".^.c-0\",\"flg\":20}," +
        "\"ev\",\"str\",\"^Golden\",\"/str\",\"/ev\",{\"*\":\".^.c-1\",\"flg\":20}," +
        "{\"c-0\":[\"^Narrator: A plain room. \",\"\\n\",\"end\",{\"#f\":5}],\"c-1\":[\"^Narrator: A golden room. \",\"\\n\",\"end\",{\"#f\":5}]}");

    // The newest narrator dialog's text (an ink line ends in its newline).
    static string Shown() => Object.FindObjectsOfType<DialogNarratorManager>().LastOrDefault()?.textBody.text.TrimEnd();

    static Button[] ChoiceButtons() =>
        Object.FindObjectsOfType<DialogNarratorManager>().Last().choicesPivot.GetComponentsInChildren<Button>();

    // Choice buttons fade in one after another once their line shows; a player clicks them when they are there.
    static bool ChoicesShown(int count, Button[] buttons) => buttons.Length == count && buttons.All(b => b.GetComponent<CanvasGroup>().alpha >= 1f);

    [Fact]
    public void AChapterPlaysFromItsLoadThroughATapAndAChoiceToTheRewardScene()
    {
        StoryChapter.Play(Chapter, () =>
        {
            Assert.True(Engine.RunUntil(() => Shown() == "Night falls on the harbour.", 30));
            Assert.True(StoryChapter.One<TapToContinueManager>(5));
            Engine.RunFrames(5);
            Assert.Equal("Night falls on the harbour.", Shown());

            Input.Tap();
            Assert.True(Engine.RunUntil(() => Shown() == "Which road?", 30));
            Assert.True(Engine.RunUntil(() => ChoicesShown(2, ChoiceButtons()), 60));
            Assert.Empty(Object.FindObjectsOfType<TapToContinueManager>());

            ChoiceButtons()[1].onClick.Invoke();
            Assert.True(Engine.RunUntil(() => Shown() == "The right road.", 30));
            Assert.True(StoryChapter.One<TapToContinueManager>(5));
            Input.Tap();
            // The chapter's end asks whether it was fun; its continue goes on to the reward scene.
            GenericPopupManager rate = StoryChapter.RatePopup();
            Assert.False(SceneStoryManager.anyChapterCompleted);
            rate.buttonNegative.onClick.Invoke();
            Assert.True(Engine.RunUntil(() => SceneStoryManager.anyChapterCompleted, 30));
            Assert.Equal(StoryChapter.Story, SceneRewardManager.storyHeader.index);
            // Saved from the chosen branch on.
            Assert.Contains("\"0.c-1\":1", Account.Current.GetStorySave2(StoryChapter.Story).Data.InkName);
            // The speed that times a narrator line's appearance is found in the balance's first row too.
            GameBalanceConfig.Instance.SetConfigData((SimpleJSON.JSONArray)SimpleJSON.JSON.Parse("[{\"OnBackendGetIncentRewardAdSuccess\": \"\", \"socialcardhintoncopiesv2\": 0.5}]"));
            Assert.Equal(0.5f, GameBalanceConfig.Instance.GetScaledSpeed());
        });
    }

    static Button[] PlayerChoiceButtons() =>
        Object.FindObjectsOfType<DialogPlayerCharacterManager>().LastOrDefault()?.choicesPivot.GetComponentsInChildren<Button>() ?? new Button[0];

    [Fact]
    public void ACharacterSpeaksAndThePlayerAnswersWithAChoiceButton()
    {
        StoryChapter.Play(Characters, () =>
        {
            Assert.True(StoryChapter.One<DialogNonPlayerCharacterManager>(30));
            DialogNonPlayerCharacterManager line = Object.FindObjectOfType<DialogNonPlayerCharacterManager>();
            Assert.Equal("Anna", line.textTitle.text);
            Assert.Equal("Good evening.", line.textBody.text.TrimEnd());
            Assert.Single(Object.FindObjectsOfType<NonPlayerCharacterManager>());
            Assert.True(StoryChapter.One<TapToContinueManager>(5));

            Input.Tap();
            Assert.True(Engine.RunUntil(() => ChoicesShown(2, PlayerChoiceButtons()), 60));
            Assert.Equal("Where to?", Object.FindObjectOfType<DialogPlayerCharacterManager>().textBody.text.TrimEnd());
            Assert.Single(Object.FindObjectsOfType<NonPlayerCharacterManager>());

            PlayerChoiceButtons()[1].onClick.Invoke();
            Assert.True(Engine.RunUntil(() => Shown() == "The right road.", 30));
            Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<PlayerCharacterManager>().Length == 0, 30));
            Assert.True(StoryChapter.One<TapToContinueManager>(5));
            Input.Tap();
            StoryChapter.RatePopup();
            Assert.Contains("\"0.c-1\":1", Account.Current.GetStorySave2(StoryChapter.Story).Data.InkName);
        });
    }

    [Fact]
    public void AnAnswerTypedIntoTheReadInputDialogGoesIntoTheChapter()
    {
        StoryChapter.Play(ReadInput, () =>
        {
            Assert.True(StoryChapter.One<DialogReadInputManager>(30));
            DialogReadInputManager input = Object.FindObjectOfType<DialogReadInputManager>();
            Assert.Equal("How much gold?", input.textTitle.text);
            Engine.RunFrames(10);
            Assert.Null(Shown());

            input.textInput.text = "125";
            input.OnEndEdit();
            Assert.True(Engine.RunUntil(() => Shown() == "You have 125 coins.", 30));
            Assert.Empty(Object.FindObjectsOfType<DialogReadInputManager>());
            Assert.True(StoryChapter.One<TapToContinueManager>(5));
            Input.Tap();
            StoryChapter.RatePopup();
        });
    }

    [Fact]
    public void APaidChoiceAsksTheServerAndItsUnsignedReplyTakesTheNotGenuinePath()
    {
        string text = StoryChapter.Play(PaidChoice, () =>
        {
            Assert.True(Engine.RunUntil(() => Shown() == "Which door?" && ChoicesShown(2, ChoiceButtons()), 60));
            Object.FindObjectOfType<ChoicePremiumManager>().GetComponent<Button>().onClick.Invoke();
            // The reply carries no signature, so ShowNotGenuinePopup marks the choice as tampered with.
            Assert.True(Engine.RunUntil(() => SceneStoryManager.premiumChoiceManInTheMiddleAttack == 1, 60));
            Engine.RunFrames(10);
            Assert.Equal("Which door?", Shown());
        }, before: _ => GameBalanceConfig.Instance.SetConfigData((SimpleJSON.JSONArray)SimpleJSON.JSON.Parse("[{\"id\":\"midc\",\"v\":\"25\"}]")));
        Assert.Contains("premiumChoice", text);
    }

    // A choice meta that times the line after it (4 seconds), that line with two choices, a branch line each, a last
    // line, then the chapter's end.
    static readonly string TimedChoice = StoryChapter.Ink(
        "\"^$DEFAULTLANG lang(en)\",\"\\n\"," +
        "\"^$CHOICEMETA timer(4)\",\"\\n\"," +
        "\"^Narrator: The ferry horn sounds. \",\"#\",\"^narrator\",\"/#\",\"\\n\"," +
        "\"ev\",\"str\",\"^Run for it\",\"/str\",\"/ev\",{\"*\":\".^.c-0\",\"flg\":20}," +
        "\"ev\",\"str\",\"^Let it go\",\"/str\",\"/ev\",{\"*\":\".^.c-1\",\"flg\":20}," +
        "{\"c-0\":[\"^Narrator: You run for the ferry. \",\"#\",\"^narrator\",\"/#\",\"\\n\",{\"->\":\"0.g-0\"},{\"#f\":5}]," +
        "\"c-1\":[\"^Narrator: You stay on the pier. \",\"#\",\"^narrator\",\"/#\",\"\\n\",{\"->\":\"0.g-0\"},{\"#f\":5}]," +
        "\"g-0\":[\"^Narrator: The ferry leaves. \",\"#\",\"^narrator\",\"/#\",\"\\n\",\"^$CHAPTEND id(1)\",\"\\n\",\"end\",null]}");

    [Fact]
    public void ANarratorLinesTimedChoiceLeftAloneTakesTheFirstChoiceOnceItsTimeRunsOutAndATapThenGoesOn()
    {
        StoryChapter.Play(TimedChoice, () =>
        {
            Assert.True(Engine.RunUntil(() => Shown() == "The ferry horn sounds." && ChoicesShown(2, ChoiceButtons()), 60));
            // Its 4 seconds and the first choice's half-second flash, at 30 frames a second.
            Assert.True(Engine.RunUntil(() => Shown() == "You run for the ferry.", 150));
            Assert.True(StoryChapter.One<TapToContinueManager>(5));
            Input.Tap();
            Assert.True(Engine.RunUntil(() => Shown() == "The ferry leaves.", 30));
        });
    }

    // The chapter's language (French, English beside it), its music, ambience and an effect, then a line with a choice;
    // the branch's first line in both languages, the music stops, and a last line.
    static readonly string Sounds = StoryChapter.Ink(
        "\"^$DEFAULTLANG lang(fr)\",\"\\n\"," +
        "\"^$PLAYMUS id(" + StoryChapter.Music + ") loop(1)\",\"\\n\",\"^$PLAYAMB id(" + StoryChapter.Ambience + ")\",\"\\n\"," +
        "\"^$PLAYSFX id(" + StoryChapter.Sfx + ")\",\"\\n\"," +
        "\"^Narrator: Rain on the harbour. \",\"#\",\"^narrator\",\"/#\",\"\\n\"," +
        "\"ev\",\"str\",\"^Walk on\",\"/str\",\"/ev\",{\"*\":\".^.c-0\",\"flg\":20}," +
        "{\"c-0\":[\"^Narrator: La route. $en Narrator: The road. \",\"#\",\"^narrator\",\"/#\",\"\\n\"," +
        "\"^$STOPMUS\",\"\\n\",\"^Narrator: Quiet. \",\"#\",\"^narrator\",\"/#\",\"\\n\",\"end\",{\"#f\":5}]}");

    // Whether the audio manager plays a clip of this name (on any channel).
    static bool Playing(string clip) => AudioManager.Instance.SfxPlaying(clip);

    [Fact]
    public void MusicAmbienceAndTheChapterLanguageAreKeptInTheSaveAndComeBackWhenTheChapterResumes()
    {
        StoryChapter.Play(Sounds, () =>
        {
            Assert.True(Engine.RunUntil(() => Shown() == "Rain on the harbour." && ChoicesShown(1, ChoiceButtons()), 60));
            Assert.True(Playing(StoryChapter.Music) && Playing(StoryChapter.Ambience) && Playing(StoryChapter.Sfx));
            PlayerProfile save = Account.Current.GetStorySave2(StoryChapter.Story).Data;
            Assert.Equal(new[] { StoryChapter.Music, StoryChapter.Ambience, "fr" }, new[] { save.Music, save.Ambience, save.Language });
            ChoiceButtons()[0].onClick.Invoke();
            Assert.True(Engine.RunUntil(() => Shown() == "The road.", 30));

            // Put aside, which saves, and opened again (its first chapter in play), the chapter comes back on that line: the
            // music and ambience of the save play again, and the line's untagged text is read as French again, so its English
            // text shows.
            Engine.SendApplicationPause(true);
            Account.Current.GetStorySave2(StoryChapter.Story).State.Progress = new[] { 0, -1 };
            StoryChapter.Start();
            Assert.True(Engine.RunUntil(() => Shown() == "The road.", 60));
            Assert.True(Playing(StoryChapter.Music) && Playing(StoryChapter.Ambience));
            Assert.True(StoryChapter.One<TapToContinueManager>(5));
            Input.Tap();
            Assert.True(Engine.RunUntil(() => Shown() == "Quiet.", 30));
            Assert.False(AudioManager.Instance.AudioSourceTypePlaying(AudioChannel.music));
            Assert.True(Playing(StoryChapter.Ambience));
            Assert.Equal("", save.Music);
        });
    }

    // A chapter played after the lobby (the lobby's and the avatar editor's scenes filled as they load) on the lobby's content
    // and server tables, with the chapter's anthology (0): its preview, which the lobby shows on the way back from the
    // chapter, its avatar editor, and the avatar pack that the editor shows. `inLobby` goes on in the lobby first.
    static void PlayAfterLobby(string ink, System.Action more, System.Action inLobby = null)
    {
        using Cdn cdn = LobbyScene.Content();
        cdn.Bundle("aby0prw2", Cdn.Asset<AssetAnthologyPreview2>("assetAnthology0Preview2", new { index = 0, thumbnailLargeFrames = new[] { "frame" } }));
        cdn.Bundle("aby0avt", Cdn.Scene("SceneAnthology0Avatar", new[] { "SceneAvatarManager" }));
        ProfileScene.AvatarPack(cdn);
        using var server = new ServerData(HostRun.NewDataDir("chapter"), LobbyScene.ServerTables());
        StoryChapter.Play(ink, more, log => { LobbyScene.FillOnLoad(); ProfileScene.FillAvatarSceneOnLoad(); LobbyScene.ToLobby(log); inLobby?.Invoke(); });
    }

    // The story's back button, run until the lobby shows again.
    static void BackToLobby()
    {
        Object.FindObjectOfType<SceneStoryManager>().OnBackClick();
        Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<SceneLobbyManager2>() != null && SceneLobbyManager2.lobbyIsActive, 900));
    }

    // Avatar pack 1 loaded, as the story's splash loads the story's packs on the way in.
    static void LoadAvatarPack()
    {
        AssetsManager.Instance.QueueAssetBundleDownload(AssetBundleKind.AssetBundleAvatarPack, 1, -1, DownloadProceedMode.startDownloadAndProceed, false, false, false, null, -1, false, "");
        AssetsManager.Instance.DownloadQueuedAssetBundles("", "", false);
        Assert.True(Engine.RunUntil(() => AssetsManager.Instance.avatarPackAssets.Count == 1, 60));
    }

    // The avatar editor of the chapter's anthology, once it shows.
    static SceneAvatarManager Editor()
    {
        Assert.True(Engine.RunUntil(() => AssetsManager.Instance.GetSceneAvatarManager(0)?.gameObject.activeInHierarchy == true, 600));
        return AssetsManager.Instance.GetSceneAvatarManager(0);
    }

    // The editor, once it shows, gives the player the next hair (hair2) and applies it.
    static SceneAvatarManager ApplyTheNextHair()
    {
        SceneAvatarManager editor = Editor();
        Assert.True(Engine.RunUntil(() => Hair(editor) == "hair1", 30));
        editor.OnFilterHairClick();
        editor.NextAssetOfComponentType();
        editor.ApplyChanges();
        return editor;
    }

    // A narrator line, a choice meta that prices the first choice of the line after it at 4 diamonds ("low", the server's
    // table) and leaves the second free, that line, then a branch line for each.
    static readonly string Ford = StoryChapter.Ink(
        "\"^$DEFAULTLANG lang(en)\",\"\\n\"," +
        "\"^Narrator: Night falls on the ford. \",\"#\",\"^narrator\",\"/#\",\"\\n\"," +
        "\"^$CHOICEMETA type(text), id(s7id1,s7id2), cost(low,free)\",\"\\n\"," +
        "\"^Narrator: The river runs high. \",\"#\",\"^narrator\",\"/#\",\"\\n\"," +
        "\"ev\",\"str\",\"^Pay the keeper\",\"/str\",\"/ev\",{\"*\":\".^.c-0\",\"flg\":20}," +
        "\"ev\",\"str\",\"^Wade the shallows\",\"/str\",\"/ev\",{\"*\":\".^.c-1\",\"flg\":20}," +
        "{\"c-0\":[\"^Narrator: The keeper rows you over. \",\"#\",\"^narrator\",\"/#\",\"\\n\",\"end\",{\"#f\":5}]," +
        "\"c-1\":[\"^Narrator: Cold water to the knees. \",\"#\",\"^narrator\",\"/#\",\"\\n\",\"end\",{\"#f\":5}]}");

    [Fact]
    public void AChapterLeftByTheBackButtonWhileItsChoicesShowComesBackWithThemAndGoesOn()
    {
        PlayAfterLobby(Ford, () =>
        {
            // Begun, as the server's start of a chapter marks it (a save of a chapter not begun is dropped as corrupt).
            Account.Current.GetStorySave2(StoryChapter.Story).State.Progress = new[] { 0, -1 };
            Assert.True(Engine.RunUntil(() => Shown() == "Night falls on the ford.", 60));
            Assert.True(StoryChapter.One<TapToContinueManager>(60));
            Input.Tap();
            Assert.True(Engine.RunUntil(() => Shown() == "The river runs high." && ChoicesShown(2, ChoiceButtons()), 90));
            BackToLobby();

            // Left at the priced choice, it comes back with the line and both options, the first still priced.
            StoryChapter.Start();
            Assert.True(Engine.RunUntil(() => Shown() == "The river runs high." && ChoicesShown(2, ChoiceButtons()), 90));
            Assert.NotNull(ChoiceButtons()[0].GetComponent<ChoicePremiumManager>());
            ChoiceButtons()[1].onClick.Invoke();
            Assert.True(Engine.RunUntil(() => Shown() == "Cold water to the knees.", 30));
        });
    }

    // The hair that the player character under the object wears.
    static string Hair(Component owner) => owner.GetComponentInChildren<PlayerCharacterManager>()?.hairImage.sprite?.name;

    [Fact]
    public void TheAvatarButtonOpensTheEditorOverTheStoryAndTheLookItAppliesStaysAfterTheLobby()
    {
        PlayAfterLobby(Characters, () =>
        {
            // The story's one chapter, begun as the server's start marks it.
            Account.Current.GetStorySave2(StoryChapter.Story).State.Progress = new[] { 0, -1 };
            Assert.True(StoryChapter.One<TapToContinueManager>(60));
            Input.Tap();
            Assert.True(Engine.RunUntil(() => ChoicesShown(2, PlayerChoiceButtons()), 60));

            // The header's avatar button opens the editor; the next hair, applied, is the story player's and the save's.
            SceneStoryManager story = Object.FindObjectOfType<SceneStoryManager>();
            story.OnAvatarClick();
            // Opened from the story, the editor registers its avatar pack (1) in the story's save.
            Editor();
            Assert.Contains(1, Account.Current.GetStorySave2(StoryChapter.Story).Data.AppKeyHidden);
            SceneAvatarManager editor = ApplyTheNextHair();
            Assert.True(Engine.RunUntil(() => !editor.gameObject.activeInHierarchy, 300));
            Assert.True(Engine.RunUntil(() => Hair(story.playerCharacterPivot.transform) == "hair2", 30));
            Assert.Equal("hair2", Account.Current.GetStorySave2(StoryChapter.Story).Data.GetCurrentAvatar().Components[(int)AvatarPart.hair]);

            // Back to the lobby, which frees the avatar packs; the story's splash loads the story's packs again on the way in.
            BackToLobby();
            LoadAvatarPack();
            StoryChapter.Start();
            story = Object.FindObjectOfType<SceneStoryManager>();
            Assert.True(Engine.RunUntil(() => ChoicesShown(2, PlayerChoiceButtons()) && Hair(story.playerCharacterPivot.transform) == "hair2", 60));
            story.OnAvatarClick();
            Assert.True(Engine.RunUntil(() => Hair(Editor()) == "hair2", 30));
        });
    }

    // A character fades in at the time set before its line and fades out after it; the player's avatar wears a part that
    // the story gives, the avatar editor opens and its closing goes on with the chapter, which then takes the part back.
    static readonly string Staging = StoryChapter.Ink(
        "\"^$DEFAULTLANG lang(en)\",\"\\n\"," +
        "\"^$NPCFADEIN time(2)\",\"\\n\"," +
        "\"^Anna: Good evening. \",\"#\",\"^story7char1\",\"/#\",\"\\n\"," +
        "\"^$NPCFADEOUT time(1) delay(1)\",\"\\n\"," +
        "\"^$AVATARSETUP\",\"\\n\"," +
        "\"^ADDAVATARCOMPONENT clothes(clothes3)\",\"\\n\"," +
        "\"^Me: A new dress. \",\"\\n\"," +
        "\"^REMOVEAVATARCOMPONENT clothes(clothes3)\",\"\\n\"," +
        "\"^Me: Given back. \",\"\\n\"," +
        "\"^$CHAPTEND id(1)\",\"\\n\",\"end\"");

    // The clothes of the player drawn with the line of this text, once it shows.
    static string ClothesOnLine(string text) => Object.FindObjectsOfType<PlayerCharacterManager>()
        .LastOrDefault(p => p.dialogPivot.GetComponentInChildren<DialogPlayerCharacterManager>()?.textBody.text.TrimEnd() == text)?.clothesImage.sprite?.name;

    [Fact]
    public void ACharacterFadesInAndOutAndTheAvatarEditorDressesThePlayer()
    {
        PlayAfterLobby(Staging, () =>
        {
            Assert.True(StoryChapter.One<NonPlayerCharacterManager>(30));
            CanvasGroup anna = Object.FindObjectOfType<NonPlayerCharacterManager>().GetComponent<CanvasGroup>();
            Engine.RunFrames(15);
            Assert.InRange(anna.alpha, 0.1f, 0.6f);
            Assert.True(Engine.RunUntil(() => anna.alpha >= 1f, 60));
            Assert.True(StoryChapter.One<TapToContinueManager>(5));
            Input.Tap();
            Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<NonPlayerCharacterManager>().Length == 0, 45));
            // The fade-out's time and delay pass before the chapter goes on to open the avatar editor.
            Engine.RunFrames(15);
            Assert.Null(AssetsManager.Instance.GetSceneAvatarManager(0));
            SceneAvatarManager editor = Editor();
            Engine.RunFrames(30);
            Assert.Null(Shown());

            // Its closing goes on with the chapter: the dress the story gives is the player's, in the save, and she wears it
            // on her next line; given back, it is off her on the line after.
            editor.ApplyChanges();
            Assert.True(Engine.RunUntil(() => ClothesOnLine("A new dress.") == "clothes3", 120));
            PlayerProfile save = Account.Current.GetActiveStory2().Data;
            Assert.Contains("clothes3", save.AccessoryComponents);
            Assert.True(StoryChapter.One<TapToContinueManager>(5));
            Input.Tap();
            Assert.True(Engine.RunUntil(() => ClothesOnLine("Given back.") == "clothes1", 60));
            Assert.DoesNotContain("clothes3", save.AccessoryComponents);
        });
    }

    // The street set with its lamp layer shown, a delay, the lamp hidden, a subtitle, then the harbour set.
    static readonly string Sets = StoryChapter.Ink(
        "\"^$DEFAULTLANG lang(en)\",\"\\n\",\"^$ENVSET id(street), time(0.5)\",\"\\n\",\"^$LAYERSHOW id(streetlayerlamp), time(0.5)\",\"\\n\"," +
        "\"^Narrator: A lamp lights the street. \",\"#\",\"^narrator\",\"/#\",\"\\n\",\"^$DELAY time(2)\",\"\\n\"," +
        "\"^Narrator: Two hours pass. \",\"#\",\"^narrator\",\"/#\",\"\\n\",\"^$LAYERHIDE id(streetlayerlamp), time(0.5)\",\"\\n\"," +
        "\"^$SUBTITLE body(The next morning)\",\"\\n\",\"^$ENVSET id(harbour), time(0.5)\",\"\\n\"," +
        "\"^Narrator: The harbour wakes. \",\"#\",\"^narrator\",\"/#\",\"\\n\",\"end\"");

    [Fact]
    public void EnvironmentsLayersADelayAndASubtitleStageTheChapterAndItsEnvironmentComesBackFromTheSave()
    {
        StoryChapter.Play(Sets, () =>
        {
            PlayerProfile save = Account.Current.GetActiveStory2(-1).Data;
            Transform pivot = Object.FindObjectOfType<SceneStoryManager>().environmentsBackPivot.transform;
            GameObject lamp = pivot.Find("street/streetlayerlamp").gameObject;
            Assert.True(Engine.RunUntil(() => Shown() == "A lamp lights the street.", 120));
            Assert.True(pivot.Find("street").gameObject.activeSelf && !pivot.Find("harbour").gameObject.activeSelf && lamp.activeSelf);
            Assert.Equal("street", save.Environment);
            Assert.Contains("streetlayerlamp", save.EnvironmentLayers);
            Assert.True(StoryChapter.One<TapToContinueManager>(5));
            Input.Tap();
            float tapped = Time.time;
            Assert.True(Engine.RunUntil(() => Shown() == "Two hours pass.", 120));
            Assert.True(Time.time - tapped >= 2f);

            Assert.True(StoryChapter.One<TapToContinueManager>(5));
            Input.Tap();
            Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<StorySubtitleManager>()?.bodyText.text == "The next morning", 60));
            Assert.True(Engine.RunUntil(() => !lamp.activeSelf, 30));
            Assert.DoesNotContain("streetlayerlamp", save.EnvironmentLayers);
            Assert.True(Engine.RunUntil(() => Shown() == "The harbour wakes.", 180));
            Assert.Null(Object.FindObjectOfType<StorySubtitleManager>());
            Assert.True(pivot.Find("harbour").gameObject.activeSelf && !pivot.Find("street").gameObject.activeSelf);
            Assert.Equal("harbour", save.Environment);

            // Opened again, the chapter shows the environment of its save.
            StoryChapter.Start();
            pivot = Object.FindObjectOfType<SceneStoryManager>().environmentsBackPivot.transform;
            Assert.True(pivot.Find("harbour").gameObject.activeSelf && !pivot.Find("street").gameObject.activeSelf);
        });
    }

    // A variable set by $SETVAR, then a branch on it; a value exported by an earlier chapter read into gold and shown; the
    // story's key given; the first stat (courage) raised by two and shown; then the chapter's end.
    static readonly string ItemsAndVariables = StoryChapter.Ink(
        "\"^$DEFAULTLANG lang(en)\",\"\\n\",\"^$SETVAR set(mood), value(brave)\",\"\\n\"," +
        "\"ev\",{\"VAR?\":\"mood\"},\"str\",\"^brave\",\"/str\",\"==\",\"/ev\",{\"->\":\"0.brave\",\"c\":true}," +
        "\"^Narrator: You hide. \",\"#\",\"^narrator\",\"/#\",\"\\n\",{\"->\":\"0.g-0\"}," +
        "{\"brave\":[\"^Narrator: You stand tall. \",\"#\",\"^narrator\",\"/#\",\"\\n\",{\"->\":\"0.g-0\"},null]," +
        "\"g-0\":[\"^$GETVAR get(coins), set(gold)\",\"\\n\"," +
        "\"^Narrator: You have \",\"ev\",{\"VAR?\":\"gold\"},\"out\",\"/ev\",\"^ coins. \",\"#\",\"^narrator\",\"/#\",\"\\n\"," +
        "\"^$GIVEITEM id(key)\",\"\\n\",\"^$INCSTAT type(stat0), value(2)\",\"\\n\"," +
        "\"^Narrator: Courage \",\"ev\",{\"VAR?\":\"courage\"},\"out\",\"/ev\",\"^. \",\"#\",\"^narrator\",\"/#\",\"\\n\"," +
        "\"^$CHAPTEND id(1)\",\"\\n\",\"end\",null]}",
        "\"str\",\"/str\",{\"VAR=\":\"mood\"},1,{\"VAR=\":\"courage\"},");

    [Fact]
    public void ItemsStatsAndVariablesReachTheChapterAndItsSave()
    {
        PlayerProfile save = null;
        StoryChapter.Play(ItemsAndVariables, () =>
        {
            // The anthology's first stat is the chapter's courage; the text pack names it and the story's items.
            AssetAnthologyHeader anthology = AssetQueries.GetAnthologyByStorySafe(StoryChapter.Story).header;
            anthology.inkStatVariables.Add("courage");
            anthology.inkStatVariablesDefaultValues.Add(1);
            AssetQueries.AddScriptEntry(LoadingHintCategory.common, new TextAsset("{\"common\": [{\"id\": \"anthology0stat0short\", \"en\": \"Courage\"}]}") { name = "common" });
            AssetQueries.AddScriptEntry(LoadingHintCategory.common, new TextAsset("{\"itemstitle0\": [{\"id\": \"key\", \"en\": \"Old key\"}]}") { name = "itemstitle0" });

            Assert.True(Engine.RunUntil(() => Shown() == "You stand tall.", 60));
            Assert.Contains("\"mood\":\"^brave\"", save.InkName);
            Assert.True(StoryChapter.One<TapToContinueManager>(5));
            Input.Tap();
            Assert.True(Engine.RunUntil(() => Shown() == "You have 12 coins.", 30));
            Assert.True(StoryChapter.One<TapToContinueManager>(5));
            Engine.RunFrames(5);
            Input.Tap();

            Assert.True(StoryChapter.One<DialogItemFoundManager>(30));
            DialogItemFoundManager found = Object.FindObjectOfType<DialogItemFoundManager>();
            Assert.Equal("Old key", found.textItem.text);
            Assert.Same(AssetQueries.LoadStoryItem("key").sprite, found.imageItem.sprite);
            Engine.RunFrames(10);
            Assert.Empty(Object.FindObjectsOfType<StatPointManager>());
            // A tap on the dialog (its button) closes it and the chapter goes on.
            found.OnButtonClick();
            Assert.True(StoryChapter.One<StatPointManager>(30));
            Assert.Empty(Object.FindObjectsOfType<DialogItemFoundManager>());
            Assert.Equal("+2 Courage", Object.FindObjectOfType<StatPointManager>().text.text);
            Assert.Equal(2, save.GetStat(StatKind.stat0));
            Assert.True(Engine.RunUntil(() => Shown() == "Courage 3.", 150));
            Assert.Empty(Object.FindObjectsOfType<StatPointManager>());
            Assert.Contains("\"courage\":3", save.InkName);
            Assert.True(StoryChapter.One<TapToContinueManager>(5));
            Input.Tap();
            StoryChapter.RatePopup();
        }, before: _ =>
        {
            // An earlier chapter exported the coins (an int, type 0) to the story's save.
            save = Account.Current.GetStorySave2(StoryChapter.Story).Data;
            save.SetEventValue("coins0", "12");
        });
    }

    // A character with faces speaks twice, sad with a sound, then smiling; then she fades out, and the narrator goes on.
    static readonly string Emotions = StoryChapter.Ink(
        "\"^$DEFAULTLANG lang(en)\",\"\\n\"," +
        "\"^Anna: The boat has gone. \",\"#\",\"^story7char1\",\"/#\",\"#\",\"^sadness\",\"/#\",\"#\",\"^" + StoryChapter.Sfx + "\",\"/#\",\"\\n\"," +
        "\"^Anna: Another comes. \",\"#\",\"^story7char1\",\"/#\",\"#\",\"^smile\",\"/#\",\"\\n\"," +
        "\"^$NPCFADEOUT time(2) delay(1)\",\"\\n\",\"^Narrator: Quiet. \",\"#\",\"^narrator\",\"/#\",\"\\n\",\"end\"");

    // The character's face, once it shows in full.
    static string Face(NonPlayerCharacterManager npc) => npc.faceImageCur.color.a >= 1f ? npc.faceImageCur.sprite?.name : null;

    [Fact]
    public void ACharacterStaysThroughHerLinesShowingEachLinesEmotionAndSoundAndFadesOutOverTheStepsTime()
    {
        StoryChapter.Play(Emotions, () =>
        {
            // Anna, as her pack holds her: a body and a neutral, a smiling and a sad face.
            var anna = ScriptableObject.CreateInstance<AssetStoryNpc>();
            (anna.id, anna.bodySprite) = ("story7char1", new Sprite { name = "anna" });
            anna.emotions = new[] { EmotionType.neutral, EmotionType.smile, EmotionType.sadness }.Select(e => new AssetStoryNpcEmotionDesc { type = e, sprite = new Sprite { name = "anna" + e } }).ToList();
            Object.FindObjectOfType<SceneStoryManager>().GetStoryNpcAssets().Add(anna);

            Assert.True(StoryChapter.One<NonPlayerCharacterManager>(30));
            NonPlayerCharacterManager npc = Object.FindObjectOfType<NonPlayerCharacterManager>();
            Assert.True(Engine.RunUntil(() => Face(npc) == "annasadness", 60));
            Assert.True(Playing(StoryChapter.Sfx));
            Assert.True(StoryChapter.One<TapToContinueManager>(5));
            Input.Tap();
            Assert.True(Engine.RunUntil(() => Face(npc) == "annasmile", 60));
            Assert.Same(npc, Assert.Single(Object.FindObjectsOfType<NonPlayerCharacterManager>()));

            // The fade-out's two seconds: half way she is still there, fading; then she is removed.
            Assert.True(StoryChapter.One<TapToContinueManager>(5));
            Input.Tap();
            Engine.RunFrames(30);
            Assert.InRange(npc.GetComponent<CanvasGroup>().alpha, 0.1f, 0.6f);
            Assert.True(Engine.RunUntil(() => npc == null, 60));
            Assert.True(Engine.RunUntil(() => Shown() == "Quiet.", 60));
        });
    }

    // A layers version switch, a hint, the save-cutscene command, a narrator line, a chat that opens and closes, then a
    // line tagged as a chat item, which is the player's line once the chat is closed.
    static readonly string SavedScene = StoryChapter.Ink(
        "\"^$DEFAULTLANG lang(en)\",\"\\n\",\"^$USELAYERSV2\",\"\\n\"," +
        "\"^$HINTSHOW body(Keep the scene with its button.)\",\"\\n\",\"^$SAVECUTSCENE id(harbour)\",\"\\n\"," +
        "\"^Narrator: The harbour at night. \",\"#\",\"^narrator\",\"/#\",\"\\n\"," +
        "\"^CHATMETA title(Anna)\",\"\\n\",\"^CHATOPEN session(anna)\",\"\\n\",\"^CHATCLOSE\",\"\\n\"," +
        "\"^Me: Off we go. \",\"#\",\"^storyitem\",\"/#\",\"\\n\"," +
        "\"^$CHAPTEND id(1)\",\"\\n\",\"end\"");

    [Fact]
    public void AVersionSwitchAndAHintPlayTheSceneIsSavedAsACutsceneAndAfterAChatAnItemTaggedLineGoesOn()
    {
        string dir = ProfileScene.AccountWithAFinishedChapter();
        StoryChapter.Play(SavedScene, () =>
        {
            SceneStoryManager story = Object.FindObjectOfType<SceneStoryManager>();
            Assert.True(Engine.RunUntil(() => story.hintText.gameObject.activeInHierarchy, 30));
            Assert.Equal("Keep the scene with its button.", story.hintText.text);
            // The layers version is in the save, and the layers read it.
            Assert.Equal(2, Account.Current.GetActiveStory2(-1).Data.GetLoadVersion());
            Assert.Equal(2, StoryEnvironmentLayerManager.layersSystemVersion);

            // Once the hint has gone, the save-cutscene button shows; its first use explains it, then asks for a title.
            Assert.True(Engine.RunUntil(() => Shown() == "The harbour at night.", 300));
            Assert.False(story.hintText.gameObject.activeInHierarchy);
            Assert.True(story.saveCutsceneButton.gameObject.activeInHierarchy);
            story.saveCutsceneButton.GetComponent<Button>().onClick.Invoke();
            Assert.True(Engine.RunUntil(() => ProfileScene.Popup()?.textBody.text == HostRun.Text("savecutsceneinfo"), 30));
            ProfileScene.Popup().buttonPositive.onClick.Invoke();
            PopupProfileSaveCutsceneInput input = CommonUserInterface.Instance.popupProfileSaveCutsceneInput;
            Assert.True(Engine.RunUntil(() => input.gameObject.activeInHierarchy, 30));
            input.textInput.text = "Night harbour";
            input.OnEndEdit();
            Assert.True(Engine.RunUntil(() => !story.saveCutsceneButton.gameObject.activeInHierarchy, 30));
            Assert.Single(Account.Current.Messages);
            // The "saved" note shows beside the line and goes by itself.
            Assert.True(StoryChapter.One<StoryNoteManager>(30));
            Assert.Equal(HostRun.Text("savecutscenedone"), Object.FindObjectOfType<StoryNoteManager>().bodyText.text);
            Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<StoryNoteManager>().Length == 0, 300));
            Assert.Equal("The harbour at night.", Shown());

            // The chat opens and closes at a tap; the item-tagged line after it is the player's.
            Input.Tap();
            Assert.True(StoryChapter.One<StoryChatManager>(60));
            Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<StoryChatManager>().GetComponent<CanvasGroup>().alpha >= 1f, 30));
            Assert.True(StoryChapter.One<TapToContinueManager>(30));
            Input.Tap();
            Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<DialogPlayerCharacterManager>().LastOrDefault()?.textBody.text.TrimEnd() == "Off we go.", 90));
            Assert.Empty(Object.FindObjectsOfType<StoryChatManager>());
            Assert.Equal(0, Account.Current.GetActiveStory2(-1).Data.ChatAttempt);
            // The player puts the game aside, and it saves.
            Engine.SendApplicationPause(true);
        }, dataDir: dir);

        // The profile's cutscene page lists the saved cutscene by its title.
        using Cdn cdn = ProfileScene.Content();
        ProfileScene.Lobby(dir, (log, lobby) =>
        {
            ContentCusceneSmallItem saved = Assert.Single(ProfileScene.OpenCutscenesPage(ProfileScene.OpenProfile(lobby)));
            Assert.Equal("\"Night harbour\"", ProfileScene.Get<TMPro.TextMeshProUGUI>(saved, "anthologyTitleText").text);
        });
    }

    // The avatar editor, then the player's nickname read into the chapter's variable with the player shown, then an extended
    // choice of her emotion, a branch line for each, then one of her clothes, a branch line for each, then the chapter's end.
    static readonly string ExtendedChoices = StoryChapter.Ink(
        "\"^$DEFAULTLANG lang(en)\",\"\\n\",\"^$AVATARSETUP\",\"\\n\"," +
        "\"^$READINPUT var(nick), title(What do sailors call you?), placeholder(Wren), show(player)\",\"\\n\"," +
        "\"^$CHOICEMETA type(emotion), asset(smile,sadness), title(How do you feel?)\",\"\\n\"," +
        "\"ev\",\"str\",\"^Glad\",\"/str\",\"/ev\",{\"*\":\".^.c-0\",\"flg\":20}," +
        "\"ev\",\"str\",\"^Sad\",\"/str\",\"/ev\",{\"*\":\".^.c-1\",\"flg\":20}," +
        "{\"c-0\":[\"^Narrator: You smile. \",\"#\",\"^narrator\",\"/#\",\"\\n\",{\"->\":\"0.g-0\"},{\"#f\":5}]," +
        "\"c-1\":[\"^Narrator: You sigh. \",\"#\",\"^narrator\",\"/#\",\"\\n\",{\"->\":\"0.g-0\"},{\"#f\":5}]," +
        "\"g-0\":[\"^$CHOICEMETA type(clothes), asset(clothes1,clothes2), title(What do you wear?)\",\"\\n\"," +
        "\"ev\",\"str\",\"^Coat\",\"/str\",\"/ev\",{\"*\":\".^.c-2\",\"flg\":20}," +
        "\"ev\",\"str\",\"^Dress\",\"/str\",\"/ev\",{\"*\":\".^.c-3\",\"flg\":20}," +
        "{\"c-2\":[\"^Narrator: The coat. \",\"#\",\"^narrator\",\"/#\",\"\\n\",{\"->\":\"0.g-0.g-1\"},{\"#f\":5}]," +
        "\"c-3\":[\"^Narrator: The dress. \",\"#\",\"^narrator\",\"/#\",\"\\n\",{\"->\":\"0.g-0.g-1\"},{\"#f\":5}]," +
        "\"g-1\":[\"^$CHAPTEND id(1)\",\"\\n\",\"end\",null]}]}", "\"str\",\"^\",\"/str\",{\"VAR=\":\"nick\"},");

    // The open extended choice panel, once it shows its first option.
    static ChoiceExtendedManager Panel(string title)
    {
        Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<ChoiceExtendedManager>().Any(p => p.choiceTitle.text == title), 60));
        return Object.FindObjectsOfType<ChoiceExtendedManager>().Single(p => p.choiceTitle.text == title);
    }

    // The player's previews that the panel has shown so far, one per option looked at, each by a part's sprite.
    static string[] Previews(ChoiceExtendedManager panel, System.Func<PlayerCharacterManager, Image> part) =>
        panel.characterPivot.GetComponentsInChildren<PlayerCharacterManager>(true).Select(p => part(p).sprite?.name).ToArray();

    [Fact]
    public void AnExtendedChoiceOfThePlayersEmotionOrClothesPreviewsEachOptionOnThePlayerAndGoesOnWithThePick()
    {
        // The player's avatar pack, whose face has emotions, is loaded in the lobby before the chapter.
        PlayAfterLobby(ExtendedChoices, () =>
        {
            // The editor gives the player the next hair.
            ApplyTheNextHair();

            // The read-input dialog shows the player in the editor's look; the answer lets the chapter go on.
            Assert.True(StoryChapter.One<DialogReadInputManager>(60));
            DialogReadInputManager input = Object.FindObjectOfType<DialogReadInputManager>();
            Assert.Equal("What do sailors call you?", input.textTitle.text);
            Assert.Equal("hair2", Hair(input));
            input.textInput.text = "Gull";
            input.OnEndEdit();

            // Each option is previewed on the player, in the editor's look, as the panel's next button brings it up; the pick
            // goes on in its branch.
            ChoiceExtendedManager feelings = Panel("How do you feel?");
            feelings.OnButtonNextClick();
            Engine.RunFrames(20);
            Assert.Equal(new[] { "face1smile", "face1sadness" }, Previews(feelings, p => p.faceImageCur));
            Assert.Equal(new[] { "hair2", "hair2" }, Previews(feelings, p => p.hairImage));
            Assert.Single(feelings.choicePivot.GetComponentsInChildren<Button>()).onClick.Invoke();
            Assert.True(Engine.RunUntil(() => Shown() == "You sigh.", 60));
            Assert.True(StoryChapter.One<TapToContinueManager>(5));
            Input.Tap();

            ChoiceExtendedManager clothes = Panel("What do you wear?");
            clothes.OnButtonNextClick();
            Engine.RunFrames(20);
            Assert.Equal(new[] { "clothes1", "clothes2" }, Previews(clothes, p => p.clothesImage));
            clothes.OnButtonNextClick();
            Engine.RunFrames(20);
            Assert.Single(clothes.choicePivot.GetComponentsInChildren<Button>()).onClick.Invoke();
            Assert.True(Engine.RunUntil(() => Shown() == "The coat.", 60));
            Assert.True(StoryChapter.One<TapToContinueManager>(5));
            Input.Tap();
            StoryChapter.RatePopup();
            Assert.Contains("\"0.c-1\":1", Account.Current.GetStorySave2(StoryChapter.Story).Data.InkName);
        }, LoadAvatarPack);
    }

    // The avatar editor, then a one-to-many choice of the player before two choices, a branch line for each, then the
    // chapter's end.
    static readonly string OneToMany = StoryChapter.Ink(
        "\"^$DEFAULTLANG lang(en)\",\"\\n\",\"^$AVATARSETUP\",\"\\n\"," +
        "\"^$CHOICEMETAONETOMANY type(player), title(Where to now?), id(stay,leave)\",\"\\n\"," +
        "\"ev\",\"str\",\"^Stay\",\"/str\",\"/ev\",{\"*\":\".^.c-0\",\"flg\":20}," +
        "\"ev\",\"str\",\"^Leave\",\"/str\",\"/ev\",{\"*\":\".^.c-1\",\"flg\":20}," +
        "{\"c-0\":[\"^Narrator: You stay. \",\"#\",\"^narrator\",\"/#\",\"\\n\",{\"->\":\"0.g-0\"},{\"#f\":5}]," +
        "\"c-1\":[\"^Narrator: You leave. \",\"#\",\"^narrator\",\"/#\",\"\\n\",{\"->\":\"0.g-0\"},{\"#f\":5}]," +
        "\"g-0\":[\"^$CHAPTEND id(1)\",\"\\n\",\"end\",null]}");

    [Fact]
    public void AOneToManyChoiceOfThePlayerShowsHerInTheEditorsLookWithBothChoicesAndGoesOnWithThePick()
    {
        PlayAfterLobby(OneToMany, () =>
        {
            // The editor gives the player the next hair.
            ApplyTheNextHair();

            // The panel shows its title, the player in the editor's look and both choices; the second goes on in its branch.
            Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<ChoiceExtendedOneToManyManager>()?.choiceTitle.text == "Where to now?", 60));
            ChoiceExtendedOneToManyManager panel = Object.FindObjectOfType<ChoiceExtendedOneToManyManager>();
            Assert.Equal("hair2", Hair(panel.characterPivot.transform));
            Assert.True(Engine.RunUntil(() => ChoicesShown(2, panel.choicePivot.GetComponentsInChildren<Button>()), 60));
            panel.choicePivot.GetComponentsInChildren<Button>()[1].onClick.Invoke();
            Assert.True(Engine.RunUntil(() => Shown() == "You leave.", 60));
            Assert.True(StoryChapter.One<TapToContinueManager>(5));
            Input.Tap();
            StoryChapter.RatePopup();
        }, LoadAvatarPack);
    }

    // Compiled by the ink compiler (inkjs 2.4.0): the bag, a list of a lamp and a rope that holds nothing at first; a pier
    // line that shuffles gulls and waves and shows the pier's count, whose tagged choice waits (back to the pier) and
    // whose other choice walks on; the town's line that a function names and glue finishes; then, when the bag holds the
    // lamp, a conditional divert to the choice of lighting it and its line, else a dark line and the end.
    static readonly string CommonInk = """
        {"inkVersion":21,"root":[["^$DEFAULTLANG lang(en)","\n",{"->":"pier"},["done",{"#n":"g-0"}],null],"done",
        {"pier":[["^Narrator: ",["ev","visit",2,"seq","/ev","ev","du",0,"==","/ev",{"->":".^.s0","c":true},"ev",
        "du",1,"==","/ev",{"->":".^.s1","c":true},"nop",{"s0":["pop","^Gulls",{"->":".^.^.17"},null],"s1":["pop",
        "^Waves",{"->":".^.^.17"},null],"#f":5}],"^ at the pier, visit ","ev",{"CNT?":"pier"},"out","/ev","^. ",
        "#","^narrator","/#","\n","ev","str","^Wait ","#","^slow","/#","/str","/ev",{"*":".^.c-0","flg":4},"ev",
        "str","^Walk on","/str","/ev",{"*":".^.c-1","flg":4},{"c-0":["^ ",{"->":"pier"},"\n",null],"c-1":["^ ",
        {"->":"town"},"\n",null]}],{"#f":1}],"town":["^Narrator: ","ev",{"f()":"sign"},"out","/ev","^ is ","<>",
        "\n","^closed. ","#","^narrator","/#","\n","ev",{"VAR?":"bag"},{"VAR?":"lamp"},"?","/ev",[{"->":".^.b",
        "c":true},{"b":["^ ",{"->":"town.lit"},{"->":"town.19"},null]}],"nop","\n","^Narrator: Too dark to go on. ",
        "#","^narrator","/#","\n","end",{"lit":[["ev","str","^Light the lamp","/str","/ev",{"*":".^.c-0","flg":20},
        {"c-0":["^ Narrator: The lamp shows the way. ","#","^narrator","/#","\n","end",{"#f":5}]}],null]}],"sign":["^The Old Anchor",
        "\n",null],"global decl":["ev",{"list":{},"origins":["bag"]},{"VAR=":"bag"},"/ev","end",null]}],"listDefs":{"bag":{"lamp":1,
        "rope":2}}}
        """;

    [Fact]
    public void GlueAConditionalDivertATaggedChoiceAPrintingFunctionAListTheGameFillsALoopsCountAndAShufflePlayAsInkPlaysThem()
    {
        StoryChapter.Play(CommonInk, () =>
        {
            // The shuffle shows one of its words; a choice's tag is not in its text.
            string[] pier = { "Gulls at the pier, visit 1.", "Waves at the pier, visit 1." };
            Assert.True(Engine.RunUntil(() => pier.Contains(Shown()) && ChoicesShown(2, ChoiceButtons()), 60));
            Assert.Equal(new[] { "Wait", "Walk on" }, ChoiceButtons().Select(b => b.GetComponent<ChoiceStandardManager>().choiceText.text));
            // A knot that diverts to itself is not entered anew, so its count stays at one.
            ChoiceButtons()[0].onClick.Invoke();
            Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<DialogNarratorManager>().Length == 2, 30));
            Assert.True(Engine.RunUntil(() => pier.Contains(Shown()) && ChoicesShown(2, ChoiceButtons()), 60));

            // The game puts the lamp in the bag; the town's line is one line, and the divert brings the lamp's choice to it.
            StoryVariables.AddItemsToInkListFromZero("bag", "lamp");
            ChoiceButtons()[1].onClick.Invoke();
            Assert.True(Engine.RunUntil(() => Shown() == "The Old Anchor is closed." && ChoicesShown(1, ChoiceButtons()), 60));
            ChoiceButtons()[0].onClick.Invoke();
            Assert.True(Engine.RunUntil(() => Shown() == "The lamp shows the way.", 30));
        });
    }
}
