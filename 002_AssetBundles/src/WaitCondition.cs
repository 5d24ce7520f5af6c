/*
 * A story step of kind stopSfx that can read an id(...) target and a time(...) value in seconds
 * from its definition, and moves from start to done. The time defaults to 2.
 */
using UnityEngine;

public class WaitCondition : StoryStep3
{
    public WaitState CurrentState;

    public string TargetId = "";

    public float TimeoutSeconds = 2f;

    public override bool IsDone()
    {
        return this.CurrentState == WaitState.done;
    }

    public WaitCondition(string definition)
    {
        base.Kind = StepKind.stopSfx;
        // Contains is a plain substring test. Any occurrence of "id" anywhere in the definition
        // leads to ExtractTokenText being called for "id(".
        if (definition.Contains("id"))
        {
            this.TargetId = TextParsingUtils.ExtractTokenText(definition, "id(", ')', true);
        }
        if (definition.Contains("time"))
        {
            // TimeoutSeconds keeps its default of 2 unless "time" appears in the definition.
            this.TimeoutSeconds = TextParsingUtils.ParseFirstFloatField(definition, "time(", ')', true);
        }
    }

    public override void Advance(int steps = 1)
    {
        if (!this.IsDone())
        {
            this.CurrentState = (WaitState)((int)this.CurrentState + steps);
        }
    }

    public override string GetStateName()
    {
        return this.CurrentState.ToString();
    }

    public override bool WaitsForInput()
    {
        return false;
    }

    public override bool IsAtCheckpoint()
    {
        // Compares start (0) or done (1) with StepIndex.
        return (int)this.CurrentState == base.StepIndex;
    }

    public enum WaitState
    {
        start,
        done
    }
}
