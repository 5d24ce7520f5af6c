/*
 * Story step that reads one asset pack id from its command text and moves from start to done
 * without waiting for input. Advance stops changing the stage once it is done.
 */
using UnityEngine;

public class UncacheAssetPackTask : StoryStep3
{
    public enum UnloadStage
    {
        start,
        done
    }

    public int AssetPackId = -1;
    public UnloadStage Stage;

    public UncacheAssetPackTask(string command)
    {
        Kind = StepKind.uncacheAssetPack;
        AssetPackId = TextParsingUtils.ParseFirstIntToken(command, "id(", ')', true);
    }

    public override string GetStateName()
    {
        return Stage.ToString();
    }

    public override bool IsAtCheckpoint()
    {
        // Stage ordinal (start 0, done 1) checked against the inherited StepIndex.
        return (int)Stage == StepIndex;
    }

    public override bool IsDone()
    {
        return Stage == UnloadStage.done;
    }

    public override void Advance(int count = 1)
    {
        if (IsDone())
            return;

        // From start (0), one default call yields done (1).
        Stage += count;
    }

    public override bool WaitsForInput()
    {
        return false;
    }
}
