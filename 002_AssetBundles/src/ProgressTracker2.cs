/*
 * A two-stage story step that needs no input, finishes on reaching done, and counts as at its
 * checkpoint when the stage number equals StepIndex.
 */
using DG.Tweening;
using UnityEngine;

public class ProgressTracker2 : StoryStep3
{
    public enum ProgressStage
    {
        start,
        done
    }
    public ProgressStage Stage;
    
    public ProgressTracker2(string id)
    {
        Kind = StepKind.useEnvmoveV2;
    }
    
    public override bool IsDone() => Stage == ProgressStage.done;
    public override string GetStateName() => Stage.ToString();

    public override void Advance(int steps = 1)
    {
        // Once done, further calls do nothing; the default single step moves start (0) to done
        // (1).
        if(!IsDone())
            Stage += steps;
    }

    public override bool WaitsForInput()
    {
        return false;
    }
    public override bool IsAtCheckpoint()
    {
        // Compares the stage's underlying number with StepIndex.
        return (int)Stage == StepIndex;
    }
}
