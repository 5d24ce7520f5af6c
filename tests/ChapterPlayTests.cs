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
}
