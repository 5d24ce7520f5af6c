/*
 * Defines two story steps that are built from a command string and then stepped through a
 * two-value state. Each constructor sets Kind and fills its fields from parenthesised tokens such
 * as "src(...)" or "alpha(...)" using TextParsingUtils. Advance moves State forward until it
 * reaches done. IsAtCheckpoint compares the numeric state with StepIndex, and neither step waits
 * for input.
 */
using System.Collections.Generic;
using UnityEngine;

public class SourceLoadCommand : StoryStep3 // treats 'src' or 'from' as the scenefile name.
{
    public enum ExecutionState
    {
        start = 0,		// Event beginning.

        done = 1,		// set this when the event is done.
    }

    public ExecutionState State;	// state variable set with the ExecutionState enum - controls action states.
    public string SourcePath = "";		// target scene file - required.

    // ----------------------------------------------
    public override void Advance(int amt = 1)
    {
        // With the default amt of 1, start (0) becomes done (1). Once done, further calls change
        // nothing.
        if (IsDone() == false) State += amt;
    }

    // ----------------------------------------------
    public SourceLoadCommand(string cmd)
    {
        Kind = StoryStep3.StepKind.removeMappingInfo;

        SourcePath = TextParsingUtils.ExtractTokenText(cmd, "src(", ')', true);
        // If both tokens are present, "from(" is read second and wins. For example, "src(a)
        // from(b)" leaves SourcePath as "b".
        if(cmd.Contains("from(")) SourcePath = TextParsingUtils.ExtractTokenText(cmd, "from(", ')', true);
    }

    // ----------------------------------------------
    public override bool WaitsForInput()
    {
        return false;
    }

    // ----------------------------------------------
    // True if the current state matches the step index.
    public override bool IsAtCheckpoint() { return (int)State == StepIndex; }

    // ----------------------------------------------
    // Return true if the event is completed.
    public override bool IsDone() { return State == ExecutionState.done; }

    // ----------------------------------------------
    public override string GetStateName() { return State.ToString(); }
}

public class LayerShowCommand : StoryStep3
{
    // This handles layer show  id=string  alpha=float time=float delay=float
    public enum LayerShowState
    {
        start = 0,
        done = 1,
    }

    public LayerShowState State;
    /// <summary>
    /// Without an alpha token, the layer fades from StartAlpha 0 to EndAlpha 1.
    /// </summary>
    public float StartAlpha = 0;
    public float Duration;
    public bool SfxLoop;
    public bool MusicLoop;
    public bool Persistent;

    public List<string> Ids = new List<string>();
    public float EndAlpha = 1f;
    /// <summary>
    /// Delay and ShakeIntensity stay at -1 unless their tokens appear in the command.
    /// </summary>
    public float Delay = -1f;
    public string MusicFile = "";
    public string AmbientFile = "";
    public string SfxFile = "";
    public float ShakeIntensity = -1f;

    public override void Advance(int amt = 1)
    {
        if (IsDone() == false) State += amt;
    }

    public LayerShowCommand(string cmd)
    {
        Kind = StoryStep3.StepKind.layerShow;

        if (cmd.Contains("id("))
        {
            Ids = TextParsingUtils.SplitCommaValues(cmd, "id(", ')', true);
        }

        // The first listed value sets StartAlpha and the second sets EndAlpha. "alpha(0.2,0.8)"
        // gives 0.2 to 0.8, while "alpha(0.5)" gives 0.5 to the default 1. Parsing uses the
        // invariant culture, so a dot is the decimal separator.
        if (cmd.Contains("alpha"))
        {
            List<string> tmp = TextParsingUtils.SplitCommaValues(cmd, "alpha(", ')', true);
            if (tmp.Count > 0) StartAlpha = float.Parse(tmp[0], System.Globalization.CultureInfo.InvariantCulture);
            if (tmp.Count > 1) EndAlpha = float.Parse(tmp[1], System.Globalization.CultureInfo.InvariantCulture);
        }

        if (cmd.Contains("time")) Duration = TextParsingUtils.ParseFirstFloatField(cmd, "time(", ')', true);

        // "delay(" is checked first, and "wait(" is read only when no "delay" text appears.
        if (cmd.Contains("delay")) Delay = TextParsingUtils.ParseFirstFloatField(cmd, "delay(", ')', true);
        else if (cmd.Contains("wait")) Delay = TextParsingUtils.ParseFirstFloatField(cmd, "wait(", ')', true);

        if (cmd.Contains("amb")) AmbientFile = TextParsingUtils.ExtractTokenText(cmd, "amb(", ')', true);
        if (cmd.Contains("mus")) MusicFile = TextParsingUtils.ExtractTokenText(cmd, "mus(", ')', true);
        // The loop flags are true only when the first integer in the token equals 1. For example,
        // "musloop(1)" sets MusicLoop, while "musloop(0)" or any other number leaves it false.
        if (cmd.Contains("musloop")) MusicLoop = (TextParsingUtils.ParseFirstIntToken(cmd, "musloop(", ')', true) == 1);

        if (cmd.Contains("shakescreen")) ShakeIntensity = TextParsingUtils.ParseFirstFloatField(cmd, "shakescreen(", ')', true);

        if (cmd.Contains("persistent")) Persistent = (TextParsingUtils.ParseFirstIntToken(cmd, "persistent(", ')', true) == 1);

        if (cmd.Contains("sfx")) SfxFile = TextParsingUtils.ExtractTokenText(cmd, "sfx(", ')', true);
        if (cmd.Contains("sfxloop")) SfxLoop = (TextParsingUtils.ParseFirstIntToken(cmd, "sfxloop(", ')', true) == 1);
    }

    public override bool WaitsForInput() { return false; }
    /// <summary>
    /// This holds while State's integer value (0 or 1) equals StepIndex.
    /// </summary>
    public override bool IsAtCheckpoint() { return (int)State == StepIndex; }
    public override bool IsDone() { return State == LayerShowState.done; }
    public override string GetStateName() { return State.ToString(); }
}
