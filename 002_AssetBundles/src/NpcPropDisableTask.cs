/*
 * Story step that takes a list of ids from its command text and moves through a two-stage
 * start/done progression. It never waits for input, and once done it ignores further Advance
 * calls.
 */
using System.Collections.Generic;
using UnityEngine;

public class NpcPropDisableTask : StoryStep3
{
    public enum DisableStage
    {
        start,
        done
    }

    public DisableStage Stage;

    public List<string> Ids = new List<string>();

    public NpcPropDisableTask(string command)
    {
        Kind = StepKind.npcPropDisable;
        Ids = TextParsingUtils.SplitCommaValues(command, "id(", ')', true);
    }

    public override string GetStateName()
    {
        return Stage.ToString();
    }

    public override bool IsAtCheckpoint()
    {
        // Compares the stage's ordinal (start 0, done 1) with the inherited StepIndex.
        return (int)Stage == StepIndex;
    }

    public override bool IsDone()
    {
        return Stage == DisableStage.done;
    }

    public override void Advance(int count = 1)
    {
        if (IsDone())
            return;

        // Enum arithmetic: from start (0), the default count of 1 reaches done (1).
        Stage += count;
    }

    public override bool WaitsForInput()
    {
        return false;
    }
}
