/*
 * Story step that hides one or more layers. Its constructor turns a single argument string into
 * fade, timing, audio, shake and persistence settings. Each option is applied only when its
 * keyword appears somewhere in the string, so absent options keep the field defaults. Like the
 * other steps, it has just start and done states and finishes after one default Advance.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class LayerHideCommand : StoryStep3
{
    public LayerHideCommand.LayerHideState State;
    /// <summary>
    /// Stays an empty list when the arguments contain no id( marker.
    /// </summary>
    public List<string> Ids = new List<string>();
    /// <summary>
    /// With no alpha( values, the fade runs from 1 to EndAlpha's default of 0.
    /// </summary>
    public float StartAlpha = 1f;
    public float EndAlpha;
    /// <summary>
    /// Delay and ShakeScreen default to -1 and keep it only when their keywords are absent, unlike
    /// Time, which defaults to 0.
    /// </summary>
    public float Delay = -1f;
    public float Time;
    public string Music = "";
    public string Ambience = "";
    public string Sfx = "";
    public bool SfxLoop;
    public bool MusicLoop;
    public bool IsPersistent;
    public float ShakeScreen = -1f;
    public override string GetStateName()
    {
        return State.ToString();
    }
    public override bool WaitsForInput()
    {
        return false;
    }
    public override bool IsDone()
    {
        return State == LayerHideCommand.LayerHideState.done;
    }
    public override void Advance(int steps = 1)
    {
        if (!IsDone())
        {
            State = (LayerHideCommand.LayerHideState)((int)State + steps);
        }
    }
    public override bool IsAtCheckpoint()
    {
        return (int)State == StepIndex;
    }
    public LayerHideCommand(string arguments)
    {
        Kind = StoryStep3.StepKind.layerHide;
        if (arguments.Contains("id("))
        {
            Ids = TextParsingUtils.SplitCommaValues(arguments, "id(", ')', true);
        }
        if (arguments.Contains("alpha"))
        {
            // alpha(a,b) gives the start and end values, while alpha(0.5) changes only StartAlpha.
            // float.Parse uses the invariant culture and throws on malformed text.
            List<string> alphas = TextParsingUtils.SplitCommaValues(arguments, "alpha(", ')', true);
            if (alphas.Count > 0)
            {
                StartAlpha = float.Parse(alphas[0], CultureInfo.InvariantCulture);
            }
            if (alphas.Count > 1)
            {
                EndAlpha = float.Parse(alphas[1], CultureInfo.InvariantCulture);
            }
        }
        if (arguments.Contains("time"))
        {
            Time = TextParsingUtils.ParseFirstFloatField(arguments, "time(", ')', true);
        }
        // delay( is checked first, and wait( is read only when the string has no delay substring,
        // so delay wins if both appear.
        if (arguments.Contains("delay"))
        {
            Delay = TextParsingUtils.ParseFirstFloatField(arguments, "delay(", ')', true);
        }
        else if (arguments.Contains("wait"))
        {
            Delay = TextParsingUtils.ParseFirstFloatField(arguments, "wait(", ')', true);
        }
        if (arguments.Contains("amb"))
        {
            Ambience = TextParsingUtils.ExtractTokenText(arguments, "amb(", ')', true);
        }
        if (arguments.Contains("mus"))
        {
            Music = TextParsingUtils.ExtractTokenText(arguments, "mus(", ')', true);
        }
        // Flags such as musloop, persistent and sfxloop become true only when the parsed integer
        // is exactly 1; musloop(2) leaves MusicLoop false.
        if (arguments.Contains("musloop"))
        {
            MusicLoop = TextParsingUtils.ParseFirstIntToken(arguments, "musloop(", ')', true) == 1;
        }
        if (arguments.Contains("shakescreen"))
        {
            ShakeScreen = TextParsingUtils.ParseFirstFloatField(arguments, "shakescreen(", ')', true);
        }
        if (arguments.Contains("persistent"))
        {
            IsPersistent = TextParsingUtils.ParseFirstIntToken(arguments, "persistent(", ')', true) == 1;
        }
        if (arguments.Contains("sfx"))
        {
            Sfx = TextParsingUtils.ExtractTokenText(arguments, "sfx(", ')', true);
        }
        if (arguments.Contains("sfxloop"))
        {
            SfxLoop = TextParsingUtils.ParseFirstIntToken(arguments, "sfxloop(", ')', true) == 1;
        }
    }
    public enum LayerHideState
    {
        start = 0,
        done = 1
    }
}
