/*
 * A story step that reads a list of target ids from its definition text and moves through two
 * states, start then done. Advance only moves the state while it is not done, and IsAtCheckpoint
 * compares the state's number with the inherited StepIndex.
 */
using System.Collections.Generic;

public class StepTracker : StoryStep3
{
    public enum ProgressState
    {
        start,
        done
    }
    public ProgressState State;
    public List<string> TargetIds = new List<string>();
    public StepTracker(string definition)
    {
        Kind = StepKind.npcPropIgnore;
        // The ids come from the text following "id(" up to ')'.
        TargetIds = TextParsingUtils.SplitCommaValues(definition, "id(", ')', true);
    }
    public override bool WaitsForInput()
    {
        return false;
    }
    /// <summary>
    /// The start state is 0 and done is 1, so one call with the default step of 1 takes a new
    /// tracker from start to done.
    /// </summary>
    public override void Advance(int steps = 1)
    {
        // If its not done...
        if (!IsDone())
        {
            // Move it ahead to the next phase index
            State += steps;
        }
    }
    public override bool IsAtCheckpoint()
    {
        return (int)State == StepIndex;
    }
    public override string GetStateName()
    {
        return State.ToString();
    }
    public override bool IsDone()
    {
        return State == ProgressState.done;
    }
}
