/*
 * A preload story step with a two-value start/done state that never waits for input; the
 * constructor ignores the line it is given.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

public class OneShotStep : StoryStep3
{
	public enum StepState
	{
		start = 0,
		done = 1
	}

	public override string GetStateName()
	{
		return State.ToString();
	}

	public OneShotStep.StepState State;
	public override bool IsAtCheckpoint()
	{
		return (int)State == StepIndex;
	}
	public override void Advance(int steps = 1)
	{
		if (!IsDone())
		{
			// With the default step of 1, start becomes done, and later calls leave the state
			// unchanged.
			State = (OneShotStep.StepState)((int)State + steps);
		}
	}

	public OneShotStep(string line)
	{
		Kind = StoryStep3.StepKind.preloadAsset;
	}

	public override bool WaitsForInput()
	{
		return false;
	}

	public override bool IsDone()
	{
		return this.State == OneShotStep.StepState.done;
	}
}
