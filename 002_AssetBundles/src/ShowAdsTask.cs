/// <summary>
/// A story step for showing ads that never waits for input and counts as done once State reaches
/// done; Advance adds steps to State until then.
/// </summary>
public class ShowAdsTask : StoryStep3
{
    public enum ProgressState
    {
        start = 0,
        done = 1,
    }

    public ProgressState State;


    public ShowAdsTask(string data) : base()
    {
        Kind = StepKind.showAds;
    }

    public override bool WaitsForInput()
    {
        return false;
    }

    public override bool IsDone()
    {
        return State == ProgressState.done;
    }

    public override string GetStateName()
    {
        return State.ToString();
    }

    public override bool IsAtCheckpoint()
    {
        // It is at a checkpoint when State's number equals StepIndex.
        return (int) State == StepIndex;
    }

    public override void Advance(int steps = 1)
    {
        if (!IsDone())
        {
            State = State + steps;
        }
    }
}
