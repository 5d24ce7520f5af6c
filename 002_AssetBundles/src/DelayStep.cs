/// <summary>
/// A story step that never waits for input and goes from start to done when advanced. If its
/// definition text contains "delay", the number inside "delay(...)" is read into delaySeconds.
/// </summary>
public class DelayStep : StoryStep3
{
    public StepState currentState;
    public float delaySeconds;

    public override bool IsDone()
    {
        return currentState == StepState.done;
    }

    public override void Advance(int steps = 1)
    {
        if (!IsDone())
        {
            // This is enum arithmetic. With the default of 1, start (0) becomes done (1), and once
            // done, later calls change nothing.
            currentState = currentState + steps;
        }
    }

    public override bool WaitsForInput()
    {
        return false;
    }

    public override bool IsAtCheckpoint()
    {
        return (int)currentState == StepIndex;
    }

    public override string GetStateName()
    {
        return currentState.ToString();
    }

    public enum StepState
    {
        start,
        done
    }

    public DelayStep(string definition)
    {
        Kind = StoryStep3.StepKind.npcHideDialog;

        if (definition.Contains("delay"))
        {
            delaySeconds = TextParsingUtils.ParseFirstFloatField(definition, "delay(", ')', true);
        }
    }
}
