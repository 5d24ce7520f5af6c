/*
 * Tracks a checkpoint load as a sequence of stages from start to done, with the checkpoint index
 * parsed from the constructor's text. Advance moves forward until done, and the step never waits
 * for input.
 */
using UnityEngine;

public class CheckpointLoader : StoryStep3
{
    public enum LoadStage
    {
        start,
        destroyAssets,
        cleanMemory,    
        downloadAssets,
        saveCheckpoint,
        done
    };

    public int checkpointIndex;

    public LoadStage currentStage;

    public override void Advance(int step =1)
    {
        if (!IsDone())
        {
            // Stages advance by their ordinal value, so Advance(2) from start lands on
            // cleanMemory.
            this.currentStage = this.currentStage + step;
        }
    }
    
    public CheckpointLoader(string checkpoint)
    {
        Kind = StoryStep3.StepKind.onDemandResoucesCheckpointHit;
        checkpointIndex = TextParsingUtils.ParseFirstIntToken(checkpoint, "index(", ')', true);
    }

    public override string GetStateName()
    {
        return currentStage.ToString();
    }

    public override bool IsDone()
    {
        return currentStage == LoadStage.done;
    }

    public override bool IsAtCheckpoint()
    {
        return (int)this.currentStage == StepIndex;
    }

    public override bool WaitsForInput()
    {
        return false;
    }
}
