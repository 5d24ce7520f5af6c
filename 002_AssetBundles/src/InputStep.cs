/*
 * A step that moves through start, waitForInput and done, one state per Advance, reporting
 * WaitsForInput only in the middle state and staying put once done.
 */
using UnityEngine;

public class InputStep : StoryStep3
{
	public enum InputState
	{
		start = 0,
		waitForInput = 1,
		done = 2
	}

	public InputState State;

	public override string GetStateName()
	{
		return State.ToString();
	}

	public override bool IsDone()
	{
		return State == InputState.done;
	}

	public override bool WaitsForInput()
	{
		return State == InputState.waitForInput;
	}

	public InputStep(string source)
	{
		Kind = StepKind.emptyStep;
	}

	public override void Advance(int steps = 1)
	{
		if (!IsDone())
		{
			State += steps;
		}
	}

	public override bool IsAtCheckpoint()
	{
		return (int)State == StepIndex;
	}
}
