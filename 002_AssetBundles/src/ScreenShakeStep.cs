/*
 * Turns a screen-shake story command into a duration and an optional sound effect. Step progress
 * is a two-value state that Advance moves from start to done.
 */
using UnityEngine;

public class ScreenShakeStep : StoryStep3
{
    public enum StepState { start, done }
    public ScreenShakeStep.StepState State;
    public bool LoopSfx;
    public override bool IsDone()
    {
        return State == ScreenShakeStep.StepState.done;
    }
    public override bool IsAtCheckpoint()
    {
        // Compares the state's integer value (start 0, done 1) with the base class's StepIndex.
        return (int)State == StepIndex;
    }

    public override void Advance(int count = 1)
    {
        // Once the step is done, later calls leave State unchanged.
        if(!IsDone())State = (ScreenShakeStep.StepState)((int)State + count);
    }
    public float Duration = 1f;
    public string SfxName = "";

    public ScreenShakeStep(string command)
    {
        Kind = StoryStep3.StepKind.shakeScreen;
        Duration = TextParsingUtils.ParseFirstFloatField(command, "time(", ')', true);
        if (command.Contains("sfx")) SfxName = TextParsingUtils.ExtractTokenText(command, "sfx(", ')', true);
        // LoopSfx becomes true only when the sfxloop(...) value parses to 1.
        if (command.Contains("sfxloop")) LoopSfx = TextParsingUtils.ParseFirstIntToken(command, "sfxloop(", ')', true) == 1;
    }
    public override string GetStateName()
    {
        return State.ToString();
    }

    public override bool WaitsForInput()
    {
        return false;
    }
}
