/*
 * Builds a non-waiting story step from a text definition, pulling a stat type, a value and an
 * optional id out of its parenthesised tokens. After construction the step moves through the
 * StepPhase values in declaration order as Advance is called, ending at done.
 */
using System;

using UnityEngine;
using UnityEngine.SceneManagement;
public class ElementStep : StoryStep3
{
    public StatKind Type;
    public int NumericValue;

    public string Value;
    public StepPhase Phase;

    public override bool WaitsForInput()
    {
        return false;
    }

    public override string GetStateName()
    {
        return Phase.ToString();
    }

    public override bool IsDone()
    {
        return Phase == StepPhase.done;
    }

    public override bool IsAtCheckpoint()
    {
        // Compares the phase's position in the enum with StepIndex, so a StepIndex of 2 matches
        // instantiate.
        return ((int)Phase == StepIndex);
    }


    public enum StepPhase
    {
        show,
        instantiateDelay,
        instantiate,
        delayBeforeHide,
        hide,
        done
    }

    public string Id4 = "";

    // Use this for initialization
    public ElementStep(string definition)
    {
        this.Kind = StepKind.incStat;
        this.Type = TextParsingUtils.ParseStatName(TextParsingUtils.ExtractTokenText(definition, "type(", ')', true));
        this.Value = TextParsingUtils.ExtractTokenText(definition, "value(", ')', true);
        this.NumericValue = 0;

        if (this.Value != null && this.Value.Length > 0)
        {
            // A numeric value such as value(5) sets NumericValue to 5 and clears Value, so the
            // value is kept as text or as a number, not both.
            if (AppUtilities.IsNumericString(this.Value))
            {
                this.NumericValue = TextParsingUtils.ParseFirstIntToken(definition, "value(", ')', true);
                this.Value = "";
            }
        }
        else
        {
            this.Value = "";
        }

        if (definition.Contains("id"))
        {
            this.Id4 = TextParsingUtils.ExtractTokenText(definition, "id(", ')', true);
        }

    }


    public override void Advance(int steps = 1)
    {
        if (!this.IsDone())
        {
            this.Phase += steps;
        }
    }

}
