// A chapter of the test's own ink plays in the story scene, from its load to the reward scene.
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
            Assert.Empty(Object.FindObjectsOfType<NonPlayerCharacterManager>());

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
            ProfileItem2 profile = ProfileScene.OpenProfile(lobby);
            profile.FadeIn(ProfileScene.Get<GameObject>(profile, "contentCutscenesPage"));
            Engine.RunFrames(5);
            ContentCusceneSmallItem saved = Assert.Single(Object.FindObjectsOfType<ContentCusceneSmallItem>());
            Assert.Equal("\"Night harbour\"", ProfileScene.Get<TMPro.TextMeshProUGUI>(saved, "anthologyTitleText").text);
        });
    }
}
