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

    // An extended choice of the player's emotion, a branch line for each, then one of her clothes, a branch line for each,
    // then the chapter's end.
    static readonly string ExtendedChoices = StoryChapter.Ink(
        "\"^$DEFAULTLANG lang(en)\",\"\\n\"," +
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
        "\"g-1\":[\"^$CHAPTEND id(1)\",\"\\n\",\"end\",null]}]}");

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
        StoryChapter.Play(ExtendedChoices, () =>
        {
            // Each option is previewed on the player as the panel's next button brings it up; the pick goes on in its branch.
            ChoiceExtendedManager feelings = Panel("How do you feel?");
            feelings.OnButtonNextClick();
            Engine.RunFrames(20);
            Assert.Equal(new[] { "face1smile", "face1sadness" }, Previews(feelings, p => p.faceImageCur));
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
        }, before: _ => StoryChapter.AvatarPack(new[] { "neutral", "smile", "sadness" }, "clothes1", "clothes2"));
    }
}
