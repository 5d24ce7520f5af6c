/// <summary>
/// Story step for an NPC fade-out. Advance walks it through four states in order, start,
/// fadeOutDone, delayBeforeDone and done, and stops once done. Duration comes from "time(...)" in
/// the script line. Delay is read from "delay(...)" only when the line contains "delay"; otherwise
/// it stays 0. It never waits for input, and IsAtCheckpoint compares State's numeric value with
/// StepIndex.
/// </summary>
public class FadeOutAction : StoryStep3
{
    public enum FadeOutState
    {
        start = 0,
        fadeOutDone = 1,
        delayBeforeDone = 2,
        done = 3
    }

    public FadeOutState State;

    public float Duration = 1f;

    public float Delay;

    public FadeOutAction(string line)
    {
        Kind = StepKind.npcFadeOut;
        Duration = TextParsingUtils.ParseFirstFloatField(line, "time(", ')', true);
        if (line.Contains("delay"))
        {
            Delay = TextParsingUtils.ParseFirstFloatField(line, "delay(", ')', true);
        }
    }

    public override bool IsDone()
    {
        return State == FadeOutState.done;
    }

    public override void Advance(int step = 1)
    {
        if (!IsDone())
        {
            State += step;
        }
    }

    public override string GetStateName()
    {
        return State.ToString();
    }

    public override bool WaitsForInput()
    {
        return false;
    }

    public override bool IsAtCheckpoint()
    {
        return (int)State == StepIndex;
    }
}
