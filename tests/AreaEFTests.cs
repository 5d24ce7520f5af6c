// Areas E and F: story-player helpers and the UI animation/audio helpers, driven through the game's own code.
using System;
using System.IO;
using TMPro;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class AreaEFTests
{
    // A fresh engine, an empty data folder and an AppManager, whose Update steps every CooldownTimer.
    static void Fresh()
    {
        Engine.Reset();
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "area-ef-" + Guid.NewGuid().ToString("N")));
        new GameObject("AppManager").AddComponent<AppManager>();
    }

    static T Label<T>(string text) where T : Component
    {
        var go = new GameObject("label");
        go.SetActive(false);
        go.AddComponent<TextMeshProUGUI>().text = text;
        T c = go.AddComponent<T>();
        return c;
    }

    [Fact]
    public void AnimationTextTypeRevealsWordByWordAndReportsCompletion()
    {
        Fresh();
        var type = Label<AnimationTextType>("one two three");
        var text = type.GetComponent<TextMeshProUGUI>();
        type.gameObject.SetActive(true);   // startOnEnable: takes the label's text and starts from nothing
        Assert.Equal("", text.text);
        Assert.False(type.AnimationComplete());

        Assert.True(Engine.RunUntil(() => type.AnimationComplete(), 200));
        // Every word is revealed with its space back, the last one too.
        Assert.Equal("one two three ", text.text);
    }

    [Fact]
    public void AnimationTextIncrementCountsUpToItsTargetWithPrefix()
    {
        Fresh();
        var inc = Label<AnimationTextIncrement>("");
        var text = inc.GetComponent<TextMeshProUGUI>();
        inc.gameObject.SetActive(true);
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
        Assert.Equal("130", text.text);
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
}
