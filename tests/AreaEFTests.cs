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
}
