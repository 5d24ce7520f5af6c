/*
 * A story step with two states, start and done, that advances without ever waiting for input.
 */
using UnityEngine;

public class ProgressStep : StoryStep3
{
	public ProgressStep(string name)
	{
		Kind = StoryStep3.StepKind.useMappingV2;
	}

	public override void Advance(int value = 1)
	{
		if (!IsDone())
		{
			currentState = (ProgressState)((int)currentState + value);
		}
	}

	public override string GetStateName()
	{
		return currentState.ToString();
	}

	public override bool IsDone()
	{
		return currentState == ProgressState.done;
	}

	public override bool WaitsForInput()
	{
		return false;
	}

	public override bool IsAtCheckpoint()
	{
		// Compares the state's integer value (start is 0, done is 1) with the base class's
		// StepIndex.
		return (int)currentState == StepIndex;
	}

	public ProgressStep.ProgressState currentState;

	public enum ProgressState
	{
		start,
		done
	}
}
