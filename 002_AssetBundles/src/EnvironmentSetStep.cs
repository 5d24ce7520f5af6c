/*
 * Parses one environment-change story step from a parameter string of name(value) tokens into
 * public fields. These cover the target id, horizontal and vertical position, the fade or colour
 * pair, zoom, fade-in and fade-out times, music, ambience and sfx with loop flags, shown and
 * hidden layers, flags, refresh and flip. The constructor does all the parsing. Afterwards a state
 * enum tracks progress: Advance moves it forward by integer steps until it reaches done, and the
 * step never waits for input.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnvironmentSetStep : StoryStep3
{
    /// <summary>
    /// Advance adds to the enum's integer value, so member order fixes the sequence of states, and
    /// IsAtCheckpoint compares that integer with StepIndex; reordering the members changes both.
    /// </summary>
    public enum EnvironmentSetStepState { start, changeEnvironment, changeEnvironmentVideoPrepared, attemptToShowAd, showingAd, showRemoveAdsOffer, waitingForRemoveAdsOfferResponse, done };
    public EnvironmentSetStepState state;
    public override string GetStateName()
    {
        return state.ToString();
    }
    public override bool IsDone()
    {
        return state == EnvironmentSetStepState.done;
    }
    public string id2 = "";
    public HorizontalAlignment position;
    public VerticalPosition positionVertical;
    /// <summary>
    /// Key and Value pair for the fade; both are "black" when the string contains neither fade nor
    /// color.
    /// </summary>
    public TextPair2 fade2;
    /// <summary>
    /// Stays null unless the string contains "zoom(".
    /// </summary>
    public ScaleSettings2 zoom2;
    public bool sfxLoop;
    public bool musicLoop;
    public float timeIn = 1.5f;
    public float timeOut = 1.5f;

    public string music = "";
    public string ambience = "";
    public string sfx2 = "";
    public List<string> layersShown = new List<string>();
    public List<string> layersHidden = new List<string>();
    public List<string> flags2 = new List<string>();
    public bool refresh2;
    public float flip2 = 0f;

    public EnvironmentSetStep(string parameters)
    {
        Kind = StepKind.environmentSet;

        id2 = TextParsingUtils.ExtractTokenText(parameters, "id(", ')', true);
        position = StoryEnvironmentManager.StringToStoryEnvironmentPosition(TextParsingUtils.ExtractTokenText(parameters, "pos(", ')', true));
        positionVertical = StoryEnvironmentManager.StringToStoryEnvironmentPositionVertical(TextParsingUtils.ExtractTokenText(parameters, "posv(", ')', true));

        fade2 = new TextPair2();

        // fade is checked before color, so when both appear only fade is used. One value sets both
        // sides: fade(white) gives white and white, and fade(white,red) gives white and red. Zero
        // values, or more than two, log a notice, and only a first value, if present, is kept as
        // Key.
        if (parameters.Contains("fade"))
        {
            List<string> paramss = TextParsingUtils.SplitCommaValues(parameters, "fade(", ')', true);
            if (paramss.Count != 0)
            {
                fade2.Key = paramss[0];
            }
            if (paramss.Count == 1)
            {
                fade2.Value = fade2.Key;
            }
            else if (paramss.Count == 2)
            {
                fade2.Value = paramss[1];
            }
            else
            {
                AppUtilities.DiscardNoticeJ("StoryStepEnvironmentSet - invalid number of fade params.");
            }
        }
        else if (parameters.Contains("color"))
        {
            List<string> paramss = TextParsingUtils.SplitCommaValues(parameters, "color(", ')', true);
            if (paramss.Count != 0)
            {
                fade2.Key = paramss[0];
            }
            if (paramss.Count == 1)
            {
                fade2.Value = fade2.Key;
            }
            else if (paramss.Count == 2)
            {
                fade2.Value = paramss[1];
            }
            else
            {
                AppUtilities.DiscardNoticeJ("StoryStepEnvironmentSet - invalid number of color params.");
            }
        }
        else
        {
            fade2.Key = "black";
            fade2.Value = "black";
        }

        // Flags and layer lists keep their empty defaults when their token is absent.
        if (parameters.Contains("flags("))
        {
            this.flags2 = TextParsingUtils.SplitCommaValues(parameters, "flags(", ')', true);
        }

        // The three show-layer tokens are checked in order and each match overwrites layersShown,
        // so layershow( beats layer(, which beats layers(.
        if (parameters.Contains("layers("))
        {
            this.layersShown = TextParsingUtils.SplitCommaValues(parameters, "layers(", ')', true);
        }
        if (parameters.Contains("layer("))
        {
            this.layersShown = TextParsingUtils.SplitCommaValues(parameters, "layer(", ')', true);
        }
        if (parameters.Contains("layershow"))
        {
            this.layersShown = TextParsingUtils.SplitCommaValues(parameters, "layershow(", ')', true);
        }
        if (parameters.Contains("layerhide"))
        {
            this.layersHidden = TextParsingUtils.SplitCommaValues(parameters, "layerhide(", ')', true);
        }
        if (parameters.Contains("zoom("))
        {
            this.zoom2 = new ScaleSettings2();

            // Uses the same count rule as fade: zoom(2) sets ScaleX and ScaleY to 2, and zoom(2,3)
            // gives 2 and 3.
            List<float> paramss = TextParsingUtils.ParseFloatsFromCommas(parameters, "zoom(", ')', true);
            if (paramss.Count != 0)
            {
                this.zoom2.ScaleX = paramss[0];
            }
            if (paramss.Count == 1)
            {
                this.zoom2.ScaleY = this.zoom2.ScaleX;
            }
            else if (paramss.Count == 2)
            {
                this.zoom2.ScaleY = paramss[1];
            }
            else
            {
                AppUtilities.DiscardNoticeJ("StoryStepEnvironmentSet - invalid number of zoom params.");
            }
        }
        // time(2) makes timeIn and timeOut both 2, and time(1,3) gives 1 and 3. With no time
        // token, both are reset to 1.5.
        if (parameters.Contains("time"))
        {
            List<float> paramss = TextParsingUtils.ParseFloatsFromCommas(parameters, "time(", ')', true);
            if (paramss.Count != 0)
            {
                timeIn = paramss[0];
            }
            if (paramss.Count == 1)
            {
                timeOut = timeIn;
            }
            else if (paramss.Count == 2)
            {
                timeOut = paramss[1];
            }
            else
            {
                AppUtilities.DiscardNoticeJ("StoryStepEnvironmentSet - invalid number of time params.");
            }
        }
        else
        {
            timeIn = timeOut = 1.5f;
        }

        if (parameters.Contains("sfx"))
        {
            this.sfx2 = TextParsingUtils.ExtractTokenText(parameters, "sfx(", ')', true);
        }
        if (parameters.Contains("sfxloop"))
        {
            // Loop flags, like refresh, are true only when the parsed integer is exactly 1;
            // sfxloop(0) or any other number leaves them false.
            this.sfxLoop = TextParsingUtils.ParseFirstIntToken(parameters, "sfxloop(", ')', true) == 1;
        }
        if (parameters.Contains("amb"))
        {
            this.ambience = TextParsingUtils.ExtractTokenText(parameters, "amb(", ')', true);
        }

        if (parameters.Contains("mus"))
        {
            this.music = TextParsingUtils.ExtractTokenText(parameters, "mus(", ')', true);
        }
        if (parameters.Contains("musloop"))
        {
            this.musicLoop = TextParsingUtils.ParseFirstIntToken(parameters, "musloop(", ')', true) == 1;
        }

        if (parameters.Contains("refresh"))
        {
            this.refresh2 = TextParsingUtils.ParseFirstIntToken(parameters, "refresh(", ')', true) == 1;
        }

        if (parameters.Contains("flip"))
        {
            // Parsed as a float; flip2 stays 0 when the token is absent.
            this.flip2 = TextParsingUtils.ParseFirstFloatField(parameters, "flip(", ')', true);
        }
    }

    public override bool WaitsForInput()
    {
        return false;
    }

    /// <summary>
    /// True while the state's integer position equals StepIndex from the base step.
    /// </summary>
    public override bool IsAtCheckpoint()
    {
        return (int)state == StepIndex;
    }

    public override void Advance(int steps = 1)
    {
        // Does nothing once done; otherwise moves state forward by the given number of positions.
        if (!IsDone()) state += steps;
    }
}
