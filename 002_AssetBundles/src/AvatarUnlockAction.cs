/// <summary>
/// Story step for an avatar unlock that ignores its script line. Advance adds the step to State,
/// moving it from start to done, and stops once done. It never waits for input, and IsAtCheckpoint
/// compares State's numeric value with StepIndex.
/// </summary>
public class AvatarUnlockAction : StoryStep3
{
    public enum AvatarUnlockState
    {
        start = 0,
        done = 1
    }

    public AvatarUnlockState State;

    public AvatarUnlockAction(string line)
    {
        Kind = StepKind.avatarUnlock;
    }

    public override bool IsDone()
    {
        return State == AvatarUnlockState.done;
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
