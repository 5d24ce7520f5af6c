/// <summary>
/// Story step for an NPC fade-in whose Duration is the number inside "time(...)" in its script
/// line. Advance moves State from start to done and then stops. It never waits for input, and
/// IsAtCheckpoint matches State's numeric value against StepIndex.
/// </summary>
public class FadeInAction : StoryStep3
{
    public enum FadeInState
    {
        start = 0,
        done = 1
    }

    public FadeInState State;

    public float Duration = 1f;

    public FadeInAction(string line)
    {
        Kind = StepKind.npcFadeIn;
        Duration = TextParsingUtils.ParseFirstFloatField(line, "time(", ')', true);
    }

    public override bool IsDone()
    {
        return State == FadeInState.done;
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
