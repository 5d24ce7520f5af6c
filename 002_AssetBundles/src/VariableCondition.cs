/*
 * A story step of the getVar kind that takes the names in its definition's get( and set( tokens,
 * plus optional story and anthology numbers. Its state goes from start to done through Advance,
 * and IsAtCheckpoint matches the state's number against the inherited StepIndex.
 */
using System;
using System.Linq;

public class VariableCondition : StoryStep3
{
    public enum VariableState
    {
        start,
        done
    }
    public VariableState State;
    public override string GetStateName()
    {
        return State.ToString();
    }
    public override void Advance(int steps = 1)
    {
        // If its not done...
        if (!IsDone())
        {
            // Move it ahead to the next phase index
            State += steps;
        }
    }

    public string ReadVariableName = "";
    public string WriteVariableName = "";
    /// <summary>
    /// Stays -1 when the definition has no "story(" token.
    /// </summary>
    public int StoryId = -1;
    /// <summary>
    /// Stays -1 when the definition has no "anthology(" token.
    /// </summary>
    public int AnthologyId = -1;
    public VariableCondition(string definition)
    {
        Kind = StepKind.getVar;
        ReadVariableName = TextParsingUtils.ExtractTokenText(definition, "get(", ')', true);
        WriteVariableName = TextParsingUtils.ExtractTokenText(definition, "set(", ')', true);
        // The Contains check means the number is parsed only when the token is present; otherwise
        // the field keeps its default of -1.
        if (definition.Contains("story("))
        {
            StoryId = TextParsingUtils.ParseFirstIntToken(definition, "story(", ')', true);
        }
        if (definition.Contains("anthology("))
        {
            AnthologyId = TextParsingUtils.ParseFirstIntToken(definition, "anthology(", ')', true);
        }
    }
    public override bool WaitsForInput()
    {
        return false;
    }
    /// <summary>
    /// With start as 0 and done as 1, a StepIndex of 1 matches only after the step has advanced to
    /// done.
    /// </summary>
    public override bool IsAtCheckpoint()
    {
        return (int)State == StepIndex;
    }
    public override bool IsDone()
    {
        return State == VariableState.done;
    }
}
