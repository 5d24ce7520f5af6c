/*
 * Turns a text definition into a two-state fade step. The definition can set a duration, a sound
 * effect with an optional loop flag, music and a color, each read from a keyword( ... ) field. The
 * step never waits for input, and one advance moves it from fadeOut to done.
 */
using UnityEngine;

public class FadeStep : StoryStep3
{
    public enum FadeState
    {
        fadeOut,
        done
    }

    public FadeState State;
    public bool Paused2;
    public bool SfxLoop;

    public override bool WaitsForInput()
    {
        return false;
    }

    public override string GetStateName()
    {
        return State.ToString();
    }

    public override bool IsAtCheckpoint()
    {
        // The state's ordinal is compared with StepIndex: fadeOut is 0 and done is 1.
        return (int)State == StepIndex;
    }

    public override bool IsDone()
    {
        return State == FadeState.done;
    }

    public float Duration = 1f;

    /// <summary>
    /// This stays "black" unless a fade( or color( field supplies a first value.
    /// </summary>
    public string FadeColor = "black";

    public string Music = "";

    public string Sfx = "";

    public FadeStep(string definition)
    {
        Kind = StepKind.environmentFadeDst;

        if (definition.Contains("time"))
        {
            Duration = TextParsingUtils.ParseFirstFloatField(definition, "time(", ')', true);
        }

        if (definition.Contains("sfx"))
        {
            Sfx = TextParsingUtils.ExtractTokenText(definition, "sfx(", ')', true);
        }

        if (definition.Contains("sfxloop"))
        {
            // Only the integer 1 turns looping on; any other value leaves it off.
            SfxLoop = TextParsingUtils.ParseFirstIntToken(definition, "sfxloop(", ')', true) == 1;
        }

        if (definition.Contains("mus"))
        {
            Music = TextParsingUtils.ExtractTokenText(definition, "mus(", ')', true);
        }

        // fade( takes precedence over color( when both appear, and only the first comma-separated
        // value is kept as the color.
        if (definition.Contains("fade"))
        {
            var a = TextParsingUtils.SplitCommaValues(definition, "fade(", ')', true);

            if (a.Count > 0)
            {
                FadeColor = a[0];
            }
        }
        else if (definition.Contains("color"))
        {
            var a = TextParsingUtils.SplitCommaValues(definition, "color(", ')', true);

            if (a.Count > 0)
            {
                FadeColor = a[0];
            }
        }
        else
        {
            FadeColor = "black";
        }
    }

    public override void Advance(int steps = 1)
    {
        if (IsDone())
        {
            return;
        }

        // Steps add to the ordinal, so Advance() from fadeOut (0) gives done (1).
        State = (FadeState) ((int) State + steps);
    }
}
