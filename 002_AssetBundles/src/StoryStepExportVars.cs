/*
 * Builds an export step from a definition that holds parallel name( and type( comma lists. The
 * step then moves through start, export and done without waiting for input.
 */
using System.Collections.Generic;

public class StoryStepExportVars : StoryStep3
{
    public enum ExportState
    {
        start,
        export,
        done
    }

    public ExportState State;

    public override bool IsDone()
    {
        return State == ExportState.done;
    }

    public List<string> VariableNames = new();

    public List<string> VariableTypes = new();

    public StoryStepExportVars(string definition)
    {
        Kind = StepKind.exportVars;

        VariableNames = TextParsingUtils.SplitCommaValues(definition, "name(", ')', true);
        VariableTypes = TextParsingUtils.SplitCommaValues(definition, "type(", ')', true);

        // Names and types pair up by index. A count mismatch is only passed to
        // AppUtilities.DiscardNoticeJ, and both lists are kept as parsed.
        if (VariableNames.Count != VariableTypes.Count)
        {
            AppUtilities.DiscardNoticeJ("StoryStepExportVars - variable name and type count is different.");
        }
    }

    public override bool WaitsForInput()
    {
        return false;
    }

    public override void Advance(int steps = 1)
    {
        if (IsDone())
        {
            return;
        }

        // Clamped at done: from start, Advance(5) gives min(0 + 5, 2) = 2, which is done.
        State = (ExportState) System.Math.Min((int) State + steps, (int) ExportState.done);
    }

    public override bool IsAtCheckpoint()
    {
        // start is 0, export is 1 and done is 2 when compared with StepIndex.
        return (int)State == StepIndex;
    }

    public override string GetStateName()
    {
        return State.ToString();
    }
}
