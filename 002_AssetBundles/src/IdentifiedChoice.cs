/// <summary>
/// A story step that never waits for input and moves through two states, start then done, with
/// Advance adding the step count to the state until it is done. Its constructor marks the step as
/// an ignored choice and stores the number parsed from an "id(...)" token in the static
/// ChoiceIdIndex, which each new instance overwrites.
/// </summary>
public class IdentifiedChoice : StoryStep3
{
    public enum ChoiceProgress
    {
        start, done
    }

    static public int ChoiceIdIndex = -1;
    public ChoiceProgress CurrentState = ChoiceProgress.start;

    override public bool WaitsForInput()
    {
        return false;
    }

    public override bool IsDone()
    {
        return CurrentState == ChoiceProgress.done;
    }

    public override string GetStateName()
    {
        return CurrentState.ToString();
    }

    public IdentifiedChoice(string text)
    {
        Kind = StoryStep3.StepKind.ignoreChoice;

        ChoiceIdIndex = TextParsingUtils.ParseFirstIntToken(text, "id(", ')', true);
    }

    public override bool IsAtCheckpoint()
    {
        return (int)CurrentState == StepIndex;
    }

    public override void Advance(int steps = 1)
    {
        if (!IsDone())
            CurrentState += steps;
    }
}
