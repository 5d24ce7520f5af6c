/// <summary>
/// Story step for a pause. The constructor reads Time from the time( value with no presence check.
/// The step has only start and done states, so one Advance with the default step count finishes it,
/// and it never reports waiting for input.
/// </summary>
public class DelayCommand : StoryStep3
{
    public DelayCommand.DelayState State;
    public float Time;
    public override bool IsDone()
    {
        return State == DelayCommand.DelayState.done;
    }
    public DelayCommand(string arguments)
    {
        Kind = StoryStep3.StepKind.delay;
        Time = TextParsingUtils.ParseFirstFloatField(arguments, "time(", ')', true);
    }
    public override bool IsAtCheckpoint()
    {
        return (int)State == StepIndex;
    }
    public override bool WaitsForInput()
    {
        return false;
    }
    public override void Advance(int steps = 1)
    {
        if (!IsDone())
        {
            State = (DelayCommand.DelayState)((int)State + steps);
        }
    }
    public override string GetStateName()
    {
        return State.ToString();
    }
    public enum DelayState
    {
        start = 0,
        done = 1
    }
}
