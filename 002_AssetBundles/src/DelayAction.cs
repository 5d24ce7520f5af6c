/*
 * A two-state step, start then done, that never waits for input and uses its definition string
 * only to fix its kind.
 */
using UnityEngine;
public class DelayAction : StoryStep3
{
    public DelayAction.DelayState State;
    public override bool WaitsForInput()
    {
        return false;
    }
    public override bool IsDone()
    {
        return this.State == DelayAction.DelayState.done;
    }
    public DelayAction(string definition)
    {
        this.Kind = StoryStep3.StepKind.useDelayV2;
    }
    public override void Advance(int steps = 1)
    {
        if (!this.IsDone())
        {
            // From start, one step reaches done; once done, further calls leave the state
            // unchanged.
            this.State = (DelayAction.DelayState)((int)this.State + steps);
        }
    }
    public override bool IsAtCheckpoint()
    {
        return (int)this.State == this.StepIndex;
    }
    public override string GetStateName()
    {
        return this.State.ToString();
    }

    public enum DelayState
    {
        start,
        done
    }
}
