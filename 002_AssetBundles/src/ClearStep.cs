/*
 * Models a story step that needs no player input and goes from start to done as Advance is called.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class ClearStep : StoryStep3
{
	public ClearStep.State CurrentState;

	public override bool WaitsForInput()
	{
		return false;
	}

	public ClearStep(string name)
	{
		this.Kind = StoryStep3.StepKind.npcPropIgnoreClear;
	}

	public override bool IsAtCheckpoint()
	{
		// Compares the state's ordinal with StepIndex: start is 0 and done is 1, so StepIndex 1
		// matches only when done.
		return (int)this.CurrentState == this.StepIndex;
	}

	public override void Advance(int steps = 1)
	{
		if (!this.IsDone())
		{
			this.CurrentState += steps;
		}
	}

	public override string GetStateName()
	{
		return this.CurrentState.ToString();
	}

	public override bool IsDone()
	{
		return this.CurrentState == ClearStep.State.done;
	}

	public enum State
	{
		start,
		done
	}
}
