/// <summary>
/// Story step that only records a point-of-view character id, parsed from an id(...) token in its
/// parameter string. It has two states, start and done, that Advance moves between, and it never
/// waits for input.
/// </summary>
public class SetPovStep : StoryStep3
{
    public enum SetPovStepState { start, done }
    public SetPovStepState state;
    public override void Advance(int steps = 1)
    {
        if (!IsDone()) state += steps;
    }
    public override string GetStateName()
    {
        return state.ToString();
    }

    public override bool IsDone()
    {
        return state == SetPovStepState.done;
    }

    public override bool IsAtCheckpoint()
    {
        return (int)state == StepIndex;
    }
    public string characterId = "";
    public SetPovStep(string parameters)
    {
        Kind = StepKind.setPov;
        characterId = TextParsingUtils.ExtractTokenText(parameters, "id(", ')', true);
    }

    public override bool WaitsForInput()
    {
        return false;
    }

}
