using System.Collections.Generic;

/// <summary>
/// Parses an environment-fade command into a fade time, colour, music, sound effect and loop flag,
/// and steps through the fadeIn, fadeOut and done phases. A field is read only when its keyword
/// occurs in the command, so missing keywords leave the defaults in place. Each Advance call adds
/// its step count to the phase until the phase is done.
/// </summary>
public class EnvironmentFade : StoryStep3
{
    public FadePhase CurrentPhase;
    public bool IsReady;
    public bool LoopSfx;
    public override bool IsAtCheckpoint()
    {
        return (int)CurrentPhase == StepIndex;
    }

    /// <summary>
    /// Kept when the command has no "time" text.
    /// </summary>
    public float FadeTime = 1f;
    public string FadeColor = "black";
    public string Music = "";
    public string SoundEffect = "";
    public EnvironmentFade(string command)
    {
        Kind = StoryStep3.StepKind.environmentFade;
        if (command.Contains("time"))
        {
            FadeTime = TextParsingUtils.ParseFirstFloatField(command, "time(", ')', true);
        }
        // This is a plain substring test, so "sfxloop" also passes it. The helper still searches
        // for the exact "sfx(" token.
        if (command.Contains("sfx"))
        {
            SoundEffect = TextParsingUtils.ExtractTokenText(command, "sfx(", ')', true);
        }
        if (command.Contains("sfxloop"))
        {
            // Looping is on only when the parsed integer equals 1.
            LoopSfx = TextParsingUtils.ParseFirstIntToken(command, "sfxloop(", ')', true) == 1;
        }
        if (command.Contains("mus"))
        {
            Music = TextParsingUtils.ExtractTokenText(command, "mus(", ')', true);
        }
        // When "fade" is present it wins over "color", and only the first comma-separated value
        // becomes the colour. An empty list leaves "black".
        if (command.Contains("fade"))
        {
            List<string> colorList = TextParsingUtils.SplitCommaValues(command, "fade(", ')', true);
            if (colorList.Count > 0)
            {
                FadeColor = colorList[0];
            }
        }
        else if (command.Contains("color"))
        {
            List<string> colorList = TextParsingUtils.SplitCommaValues(command, "color(", ')', true);
            if (colorList.Count > 0)
            {
                FadeColor = colorList[0];
            }
        }
        else
        {
            FadeColor = "black"; // Default if neither fade nor color found
        }
    }

    public override bool WaitsForInput()
    {
        return false;
    }

    public override bool IsDone()
    {
        return CurrentPhase == FadePhase.done;
    }

    public override void Advance(int steps = 1)
    {
        if (!IsDone())
        {
            CurrentPhase = (FadePhase)((int)CurrentPhase + steps);
        }
    }

    public override string GetStateName()
    {
        return CurrentPhase.ToString();
    }
    public enum FadePhase
    {
        fadeIn,
        fadeOut,
        done
    }
}
