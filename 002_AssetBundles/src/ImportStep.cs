/*
 * Models an input-free story step with the importSettings kind that moves from start to done when
 * advanced.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class ImportStep : StoryStep3
{
	public ImportStep.State CurrentState;

	public override bool WaitsForInput()
	{
		return false;
	}

	public override void Advance(int steps = 1)
	{
		// Once done, further calls leave the state unchanged; from start, one step reaches done.
		if (!this.IsDone())
		{
			this.CurrentState += steps;
		}
	}

	public override bool IsAtCheckpoint()
	{
		return (int)this.CurrentState == this.StepIndex;
	}

	public override bool IsDone()
	{
		return this.CurrentState == ImportStep.State.done;
	}

	public override string GetStateName()
	{
		return this.CurrentState.ToString();
	}

	public ImportStep(string name)
	{
		this.Kind = StoryStep3.StepKind.importSettings;
	}

	public enum State
	{
		start,
		done
	}
}
