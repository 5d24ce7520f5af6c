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

    // The street set with its lamp layer shown, a delay, the lamp hidden, a subtitle, then the harbour set.
    static readonly string Staging = StoryChapter.Ink(
        "\"^$DEFAULTLANG lang(en)\",\"\\n\",\"^$ENVSET id(street), time(0.5)\",\"\\n\",\"^$LAYERSHOW id(streetlayerlamp), time(0.5)\",\"\\n\"," +
        "\"^Narrator: A lamp lights the street. \",\"#\",\"^narrator\",\"/#\",\"\\n\",\"^$DELAY time(2)\",\"\\n\"," +
        "\"^Narrator: Two hours pass. \",\"#\",\"^narrator\",\"/#\",\"\\n\",\"^$LAYERHIDE id(streetlayerlamp), time(0.5)\",\"\\n\"," +
        "\"^$SUBTITLE body(The next morning)\",\"\\n\",\"^$ENVSET id(harbour), time(0.5)\",\"\\n\"," +
        "\"^Narrator: The harbour wakes. \",\"#\",\"^narrator\",\"/#\",\"\\n\",\"end\"");

    [Fact]
    public void EnvironmentsLayersADelayAndASubtitleStageTheChapterAndItsEnvironmentComesBackFromTheSave()
    {
        StoryChapter.Play(Staging, () =>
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
}
