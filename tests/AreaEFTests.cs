// Areas E and F: story-player helpers and the UI animation/audio helpers, driven through the game's own code.
using System;
using TMPro;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class AreaEFTests
{
    // A new process on an empty data folder, and an AppManager, whose Update steps every CooldownTimer.
    static void Fresh()
    {
        HostRun.NewProcess(HostRun.NewDataDir("area-ef"));
        new GameObject("AppManager").AddComponent<AppManager>();
    }

    // A label's animation, added as a scene file holds it (set first), on the active label.
    static T Label<T>(string text, Action<T> set = null) where T : Component
    {
        var go = new GameObject("label");
        go.AddComponent<TextMeshProUGUI>().text = text;
        return LobbyScene.Add(go, set);
    }

    [Fact]
    public void AnimationTextTypeRevealsWordByWordKeepingTagsWholeAndPausesInLetterMode()
    {
        Fresh();
        // startOnEnable: takes the label's text and starts from nothing.
        var words = Label<AnimationTextType>("<font=\"Sans Bold\">hi</font> you");
        var wordText = words.GetComponent<TextMeshProUGUI>();
        Assert.Equal("", wordText.text);
        Assert.False(words.AnimationComplete());
        Assert.True(Engine.RunUntil(() => wordText.text.Length > 0, 10));
        Assert.Equal("<font=\"Sans Bold\">hi</font> ", wordText.text);   // the space inside the tag does not split it
        Assert.True(Engine.RunUntil(() => words.AnimationComplete(), 200));
        // Every word is revealed with its space back, the last one too.
        Assert.Equal("<font=\"Sans Bold\">hi</font> you ", wordText.text);

        var letters = Label<AnimationTextType>("abc", l => l.wordAnimation = false);
        var letterText = letters.GetComponent<TextMeshProUGUI>();
        Assert.True(Engine.RunUntil(() => letterText.text.Length > 0, 10));
        Assert.Equal("a", letterText.text);
        letters.StopPlayback();
        Engine.RunFrames(5);
        Assert.Equal("a", letterText.text);
        Assert.False(letters.AnimationComplete());
        letters.PlayAnimation();
        Assert.True(Engine.RunUntil(() => letters.AnimationComplete(), 20));
        Assert.Equal("abc", letterText.text);
    }

    [Fact]
    public void AnimationTextIncrementCountsUpToItsTargetWithPrefix()
    {
        Fresh();
        var inc = Label<AnimationTextIncrement>("");
        var text = inc.GetComponent<TextMeshProUGUI>();
        inc.Set(100, 0f);                      // no animation time: shown at once
        Assert.Equal("100", text.text);

        inc.SetPrefix("$");
        inc.showSign = true;
        inc.Increment(50, 0.5f, 0.2f);
        Engine.RunFrames(3);                   // still inside the delay
        Assert.Equal("100", text.text);
        Assert.True(Engine.RunUntil(() => text.text != "100" && text.text != "$+100", 30));
        int mid = int.Parse(text.text.Substring(2));
        Assert.InRange(mid, 100, 149);         // counting, not jumped
        Assert.True(Engine.RunUntil(() => text.text == "$+150", 60));
        Engine.RunFrames(5);
        Assert.Equal("$+150", text.text);      // stops at the target

        inc.Increment(-20, 0f);                // the bare number is kept, so it adds on from 150
        Assert.Equal("$+130", text.text);      // shown with the same prefix and sign

        inc.Increment(100, 0.5f);
        Assert.True(Engine.RunUntil(() => text.text != "$+130", 30));
        inc.Set(7, 0f);                        // set at once while counting
        Engine.RunFrames(20);
        Assert.Equal("$+7", text.text);        // the stopped count does not write over it
    }

    [Fact]
    public void ImageFrameAnimationNotLoopedEndsOnItsLastFrameAfterCatchUp()
    {
        Fresh();
        var frames = new Sprite[11];
        for (int i = 0; i < frames.Length; i++)
        {
            frames[i] = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero, 100f);
            frames[i].name = "frame" + i;
        }
        var go = new GameObject("anim");
        var image = go.AddComponent<UnityEngine.UI.Image>();
        // An interval shorter than a frame: each step catches up two frames more (0, 3, 6, 9, then past the end).
        LobbyScene.Add<ImageFrameAnimation>(go, a => { a.framesSD = frames; a.isLooped = false; a.frameChangeInterval = 0.01f; });
        Engine.RunFrames(30);
        Assert.Equal("frame10", image.sprite.name);
    }

    [Fact]
    public void AnimationCanvasGroupAlphaFadesAfterItsStartDelayAndDisablesOnComplete()
    {
        Fresh();
        var go = new GameObject("panel");
        go.SetActive(false);
        var group = go.AddComponent<CanvasGroup>();
        var anim = go.AddComponent<AnimationCanvasGroupAlpha>();
        anim.startAlpha = 0f;
        anim.endAlpha = 1f;
        anim.animationTime = 0.5f;
        anim.delayAtStart = 0.3f;
        anim.disableOnComplete = true;
        go.SetActive(true);
        Assert.Equal(0f, group.alpha);
        Engine.RunFrames(5);                   // 0.17 s: still waiting for the start delay
        Assert.False(anim.IsPlaying());
        Assert.True(Engine.RunUntil(() => anim.IsPlaying(), 10));
        Assert.True(Engine.RunUntil(() => !go.activeSelf, 40));
        Assert.Equal(1f, group.alpha);
    }

    [Fact]
    public void AnimationCanvasGroupAlphaSignalLightStopsBlinkingWhenDisabledAfterARepeat()
    {
        Fresh();
        var go = new GameObject("light");
        var group = go.AddComponent<CanvasGroup>();
        var light = LobbyScene.Add<AnimationCanvasGroupAlphaSignalLight>(go, l =>
        {
            l.signals = 1; l.timeOffsetAtStart = 0.1f; l.lightTimelifeAtEnd = 0.1f; l.timeUpdateInterval = 0.3f;
        });
        Engine.RunFrames(30);                  // one 0.6 s cycle done, the repeat is blinking
        light.enabled = false;
        group.alpha = 0.5f;
        Engine.RunFrames(30);
        Assert.Equal(0.5f, group.alpha);
    }

    [Fact]
    public void TheStoryHeaderEndsAsTheLastOfQuickShowAndHideCallsAsks()
    {
        Fresh();
        // The header as the story scene holds it: its canvas group faded in and out by its alpha animation on call.
        var go = new GameObject("storyInterfaceHeader");
        var group = go.AddComponent<CanvasGroup>();
        LobbyScene.Add<AnimationCanvasGroupAlpha>(go, a => { a.endAlpha = 1f; a.animationTime = 0.3f; a.playOnEnable = false; });
        var header = LobbyScene.Add<StoryInterfaceHeaderManager>(go);
        Engine.RunFrame();
        Assert.Equal(0f, group.alpha);

        header.Show(0f); header.Hide(); header.Show(0f);          // shown, hidden, shown again: it shows
        Engine.RunFrames(30);
        Assert.Equal(1f, group.alpha);
        header.Hide(); header.Show(0f); header.Hide();            // hidden, shown, hidden again: it hides, long before 8 s
        Engine.RunFrames(30);
        Assert.Equal(0f, group.alpha);
    }

    static Ink.Runtime.Story StoryWith(string decl) =>
        new Ink.Runtime.Story("{\"inkVersion\":21,\"root\":[[\"done\",null],\"done\",{\"global decl\":[" + decl + ",\"end\",null]}],\"listDefs\":{}}");

    [Fact]
    public void StoryVariablesFillPercentTokensFromTheInkVariables()
    {
        StoryVariables.SetCurrentStory(StoryWith("\"str\",\"^Ann\",\"/str\",{\"VAR=\":\"name\"},5,{\"VAR=\":\"gold\"}"));
        Assert.Equal("Hi Ann, 5 coins, Ann!", StoryVariables.ResolvePercentTokens("Hi %name%, %gold% coins%missing%, %name%!"));
        // An unclosed token gives back the input untouched, and text without % is not touched.
        Assert.Equal("Hi %name", StoryVariables.ResolvePercentTokens("Hi %name"));
        Assert.Equal("plain", StoryVariables.ResolvePercentTokens("plain"));
    }

    [Fact]
    public void StoryStepListBuildsQueuedStepsFromLinesAndMergesThemInOrder()
    {
        var list = new StoryStepList();
        var none = new System.Collections.Generic.List<string>();
        list.AddLine("$EXPORTVARS name(gold, hero) type(int, string)", none, null, false, false, true, false);
        list.AddLine("$IMPORTVARS name(gold)", none, null, false, false, false, false);
        list.AddLine("", none, null, false, false, true, false);   // an empty line makes no step
        Assert.False(list.IsFinished());                           // queued steps only
        Assert.Equal(0, list.GetStepCount());

        list.MergeAllSteps();                                      // prepended first, then appended
        Assert.Equal(2, list.GetStepCount());
        var import = Assert.IsType<ImportVarsStep>(list.GetStep(0).GetComponentState());
        Assert.Equal(new[] { "gold" }, import.VarNames);
        var export = Assert.IsType<StoryStepExportVars>(list.GetStep(1).GetComponentState());
        Assert.Equal(new[] { "gold", "hero" }, export.VariableNames);
        Assert.Equal(new[] { "int", "string" }, export.VariableTypes);

        export.Advance(2);                                         // start -> done
        Assert.True(export.IsDone());
        Assert.True(list.IsFinished());                            // the last merged step decides

        var chat = new StoryStepList();                            // a chat's metadata line keeps its speed
        chat.AddLine("CHATMETA speed(slow)", none, null, false, false, true, false);
        chat.MergeAllSteps();
        Assert.Equal(AnimationSpeed.slow, Assert.IsType<StoryChatMessage>(chat.GetStep(0).GetComponentState()).Speed);
    }

    [Fact]
    public void TextParsingUtilsReadsTaggedFieldsAndSpeakerLines()
    {
        // A field runs from its key to the delimiter; spaces and empty items are dropped, a bad number reads 0.
        Assert.Equal(new[] { 3, 0, 7 }, TextParsingUtils.ParseIntsFromCommas("$INCSTAT val(3, x,,7) id(2)", "val(", ')'));
        Assert.Equal(2, TextParsingUtils.ParseFirstIntToken("$INCSTAT val(3) id(2)", "id(", ')'));
        Assert.Equal(1.5f, TextParsingUtils.ParseFirstFloatField("t(1.5,2)", "t(", ')'));
        Assert.Empty(TextParsingUtils.SplitCommaValues("val(3", "val(", ')'));   // no closing delimiter
        // "Speaker: line" splits into [line, speaker]; without a colon the whole text is the line.
        Assert.Equal(new[] { "hi there", "Ann" }, TextParsingUtils.SplitColonPair("Ann: hi there"));
        Assert.Equal(new[] { "just text", "" }, TextParsingUtils.SplitColonPair("just text"));
        Assert.Equal("<color=#ff0000>a\nb", TextParsingUtils.NormalizeColorTags("<color=+ff0000>a§b"));
    }

    static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);

    // The boot scene's AudioManager (its mixers and player prefab as the host sets them) with a scene whose
    // AudioContainer holds two clips (clips are content): the start scene holds it, so it stays while `more` runs.
    static void SceneAudio(Action<AudioManager> more) => HostRun.Run(0, log =>
    {
        Engine.RegisterScene("SceneStart", () =>
        {
            var scene = new GameObject("scene audio");
            scene.SetActive(false);
            var container = scene.AddComponent<AudioContainer>();
            container.sfxList = new() { Clip("door", 0.5f) };
            container.musicList = new() { Clip("theme", 30f) };
            container.ambientList = new();
            scene.SetActive(true);   // Awake registers it with the AudioManager
        });
        Engine.RunFrame();
        more(AudioManager.Instance);
    });

    [Fact]
    public void AudioManagerPlaysAndKillsNamedClipsOfItsRegisteredContainer()
    {
        SceneAudio(am =>
        {
            Assert.True(am.PlaySfxNoLoop("door"));
            Assert.True(am.SfxPlaying("door"));
            Assert.False(am.PlaySfxOneInstance("door"));            // one instance only while it plays
            Assert.False(am.PlaySfxNoLoop("creak"));                // no container holds it
            Assert.True(am.masterMixerParent.audioMixer.GetFloat(am.masterMixerParent.name + "Vol", out float master) && master == 0f);   // full sound volume

            Assert.True(am.PlayMusic("theme", true));
            Assert.True(am.AudioSourceTypePlaying(AudioChannel.music));
            am.KillSfx("door");                                     // no fade: stopped at once
            Engine.RunFrames(2);
            Assert.False(am.SfxPlaying("door"));
            Assert.True(am.AudioSourceTypePlaying(AudioChannel.music));

            am.KillMusic("");                                       // fades out over a second, then the player is wasted
            Assert.False(am.AudioSourceTypePlaying(AudioChannel.music));
            int Players() => UnityEngine.Object.FindObjectsOfType<AudioSourcePlayer>().Length;
            int fading = Players();                                 // the prefab and the fading music player
            Engine.RunFrames(15);
            Assert.Equal(fading, Players());
            Assert.True(Engine.RunUntil(() => Players() == fading - 1, 60)); // the AudioManager destroyed the wasted one
        });
    }

    [Fact]
    public void AudioManagerPlaysNoSfxWithTheSfxVolumeOff()
    {
        SceneAudio(am =>
        {
            Account.Current.SetScrollOffset(0f);
            Assert.False(am.PlaySfxNoLoop("door"));
            Assert.False(am.SfxPlaying("door"));
            Assert.True(am.PlayMusic("theme", false));              // music follows the sound volume, not the sfx one
        });
    }
}
