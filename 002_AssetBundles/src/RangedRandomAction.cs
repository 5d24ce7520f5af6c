/*
 * Story step whose bounds and set expression come from its definition text, and whose state runs
 * from start to done. It never waits for input.
 */
using UnityEngine;
using UnityEngine.UI;

public class RangedRandomAction : StoryStep3
{
	public int MinValue;

	public int MaxValue;

	public RangedRandomAction.StepState State;

	public override void Advance(int steps = 1)
	{
		if (!IsDone())
		{
			// The step count is added to the enum's integer value, so one step moves start (0) to
			// done (1).
			State = (RangedRandomAction.StepState)((int)State + steps);
			return;
		}
	}

	public override bool IsAtCheckpoint()
	{
		// The state's integer value is compared with the inherited StepIndex.
		return (int)State == StepIndex;
	}

	public override bool IsDone()
	{
		return State == RangedRandomAction.StepState.done;
	}

	public override bool WaitsForInput()
	{
		return false;
	}

	public RangedRandomAction(string definition)
	{
		Kind = StoryStep3.StepKind.getRandomInt;
		// Each value is read from the text after its prefix, such as min( or max(, up to the
		// closing parenthesis.
		MinValue = TextParsingUtils.ParseFirstIntToken(definition, "min(", ')', true);
		MaxValue = TextParsingUtils.ParseFirstIntToken(definition, "max(", ')', true);
		SetExpression = TextParsingUtils.ExtractTokenText(definition, "set(", ')', true);
	}

	public override string GetStateName()
	{
		return State.ToString();
	}

	public string SetExpression = "";

	public enum StepState
	{
		start,
		done
	}
}
