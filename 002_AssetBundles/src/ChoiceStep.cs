/// <summary>
/// Reads the "id(...)" and "set(...)" tokens of a choice command into a story step that never waits
/// for input. Advance moves the phase from start toward done and does nothing once the phase is
/// done.
/// </summary>
public class ChoiceStep : StoryStep3
{
    public ChoicePhase CurrentPhase;
    public override bool IsDone()
    {
        return CurrentPhase == ChoicePhase.done;
    }
    public override string GetStateName()
    {
        return CurrentPhase.ToString();
    }
    public override bool IsAtCheckpoint()
    {
        return (int)CurrentPhase == StepIndex;
    }
    public string Id9 = "";
    public string SetValue = "";
    public ChoiceStep(string command)
    {
        Kind = StoryStep3.StepKind.choiceExecuted;
        Id9 = TextParsingUtils.ExtractTokenText(command, "id(", ')', true);
        SetValue = TextParsingUtils.ExtractTokenText(command, "set(", ')', true);
    }

    public override bool WaitsForInput()
    {
        return false;
    }

    public override void Advance(int steps = 1)
    {
        if (!IsDone())
        {
            CurrentPhase = (ChoicePhase)((int)CurrentPhase + steps);
        }
    }
    public enum ChoicePhase
    {
        start,
        done
    }
}
