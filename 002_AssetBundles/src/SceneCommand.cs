/*
 * Builds two non-blocking story steps, each from one script line. SceneCommand picks optional
 * show/hide target lists, timing, audio names, loop flags and screen shake out of keyword(...)
 * tokens. DelayCommand2 reads only a time value. Each keeps a two-value state that Advance moves
 * from start to done, and IsAtCheckpoint compares that state's number with the inherited
 * StepIndex.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


public class SceneCommand : StoryStep3
{
    public ShowState CurrentState;
    /// <summary>
    /// Delay and ShakeScreen start at -1 when their keyword is absent, while Duration starts at 0.
    /// </summary>
    public float Duration, Delay = -1;
    public bool Persistent, MusicLoop, SfxLoop;
    public List<string> ShowTargets = new List<string>(), HideTargets = new List<string>();
    public string Ambience = "", Music = "", Sfx = "";
    public float ShakeScreen = -1;
    public SceneCommand(string line)
    {
        Kind = StepKind.layerUtil;
        
        if(line.Contains("show(") )
            ShowTargets = TextParsingUtils.SplitCommaValues(line, "show(", ')', true);
        if (line.Contains("hide("))
            HideTargets = TextParsingUtils.SplitCommaValues(line, "hide(", ')', true);
        // Each keyword test is a plain substring match, so any line containing "time" anywhere
        // goes on to parse the "time(" token.
        if (line.Contains("time"))
            Duration = TextParsingUtils.ParseFirstFloatField(line, "time(", ')', true);
        // When a line holds both delay( and wait(, only the delay value is read.
        if (line.Contains("delay"))
            Delay = TextParsingUtils.ParseFirstFloatField(line, "delay(", ')', true);
        else if (line.Contains("wait"))
            Delay = TextParsingUtils.ParseFirstFloatField(line, "wait(", ')', true);
        
        if (line.Contains("amb"))
            Ambience = TextParsingUtils.ExtractTokenText(line, "amb(", ')', true);
        // "mus" is also found inside "musloop", so a line with only musloop(...) still enters this
        // branch.
        if (line.Contains("mus"))
            Music = TextParsingUtils.ExtractTokenText(line, "mus(", ')', true);
        // The flag is true only when the parsed integer is exactly 1, so musloop(2) leaves it
        // false.
        if (line.Contains("musloop"))
            MusicLoop = TextParsingUtils.ParseFirstIntToken(line, "musloop(", ')', true) == 1;

        if (line.Contains("shakescreen"))
            ShakeScreen = TextParsingUtils.ParseFirstFloatField(line, "shakescreen(", ')', true);

        if (line.Contains("persistent"))
            Persistent = TextParsingUtils.ParseFirstIntToken(line, "persistent(", ')', true) == 1;

        if (line.Contains("sfx"))
            Sfx = TextParsingUtils.ExtractTokenText(line, "sfx(", ')', true);
        if (line.Contains("sfxloop"))
            SfxLoop = TextParsingUtils.ParseFirstIntToken(line, "sfxloop(", ')', true) == 1;
    }

    public override bool IsDone()
    {
        return (CurrentState == ShowState.done);
    }

    public override bool IsAtCheckpoint()
    {
        // The state is compared as an integer, so a StepIndex of 1 matches done.
        return ((int)CurrentState == StepIndex);
    }

    public override bool WaitsForInput()
    {
        return false;
    }

    /// <summary>
    /// From start, the default step of 1 reaches done, and later calls change nothing.
    /// </summary>
    public override void Advance(int state = 1)
    {
        if (!IsDone())
            CurrentState += state;
    }

    public override string GetStateName()
    {
        return CurrentState.ToString();
    }

    public enum ShowState
    {
        start,
        done,
    }
}

public class DelayCommand2 : StoryStep3
{
    public DelayState CurrentState;
    public float Duration;

    public DelayCommand2(string line)
    {
        Kind = StepKind.chatDelay;
        // The time( token is read without first checking that it is present.
        Duration = TextParsingUtils.ParseFirstFloatField(line, "time(", ')', true);
    }

    public override bool IsDone()
    {
        return (CurrentState == DelayState.done);
    }

    public override bool IsAtCheckpoint()
    {
        return ((int)CurrentState == StepIndex);
    }

    public override bool WaitsForInput()
    {
        return false;
    }

    public override void Advance(int state = 1)
    {
        if (!IsDone())
            CurrentState += state;
    }

    public override string GetStateName()
    {
        return CurrentState.ToString();
    }

    public enum DelayState
    {
        start,
        done,
    }
}
