/// <summary>
/// Parses a comma-separated record of four integers, and defines a story step that reads its id,
/// story number and keep-alive count from a definition string. The step then moves through two
/// states, start then done. The parser writes its fields only when all four parts parse.
/// </summary>
public class RecordParser2
{
    public int FirstValue = -1; public int SecondValue;
    public int ThirdValue = -1; public int FourthValue = -1;
    public bool ParseFourFieldsByComma(string line)
    {
        string[] parts = AppUtilities.SplitKeepEmptyB(line, ',');
        // Any part count other than four returns false and leaves the values unchanged.
        if (parts != null && parts.Length == 4)
        {
            // An empty or non-numeric field returns false and leaves all four values as they were.
            int first, second, third, fourth;
            if (!int.TryParse(parts[0], out first) || !int.TryParse(parts[1], out second) ||
                !int.TryParse(parts[2], out third) || !int.TryParse(parts[3], out fourth))
            {
                return false;
            }
            FirstValue = first;
            SecondValue = second;
            ThirdValue = third;
            FourthValue = fourth;
            return true;
        }
        return false;
    }
    public RecordParser2()
    {
    }
}
public class StoryStep : StoryStep3
{
    public StepState CurrentState;
    public StoryStep(string definition)
    {
        Kind = StepKind.cacheAssetPack;
        Id5 = TextParsingUtils.ParseFirstIntToken(definition, "id(", ')', true);
        StoryNumber = TextParsingUtils.ParseFirstIntToken(definition, "story(", ')', true);
        KeepAliveCount = TextParsingUtils.ParseFirstIntToken(definition, "keepalive(", ')', true);
    }
    public override string GetStateName()
    {
        return CurrentState.ToString();
    }
    public override bool IsDone()
    {
        return CurrentState == StepState.done;
    }
    public override void Advance(int steps = 1)
    {
        if (!IsDone())
        {
            // From start (0), the default of one step reaches done (1); once the step is done,
            // further calls change nothing.
            CurrentState = (StepState)((int)CurrentState + steps);
        }
    }
    public override bool IsAtCheckpoint()
    {
        // Compares the state's ordinal with the inherited StepIndex, so start matches 0 and done
        // matches 1.
        return (int)CurrentState == StepIndex;
    }
    public override bool WaitsForInput()
    {
        return false;
    }
    public enum StepState
    {
        start,
        done
    }
    public int Id5;
    public int StoryNumber;
    public int KeepAliveCount;
}
