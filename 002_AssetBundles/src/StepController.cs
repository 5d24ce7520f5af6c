/*
 * A story step with two phases that never waits for input; Advance moves toward done and stops
 * there, and the step is at a checkpoint when the phase number equals StepIndex.
 */
using DG.Tweening;
using UnityEngine;

public class StepController : StoryStep3
{
	public enum StepPhase
	{
		start,
		done
	}

	public StepPhase CurrentPhase;

	public StepController(string stepId)
	{
		base.Kind = StoryStep3.StepKind.useDynamicMeta;
	}

	public override bool WaitsForInput()
	{
		return false;
	}

	public override void Advance(int steps = 1)
	{
		if (!IsDone())
		{
			// Clamping means Advance(5) from start yields done (1), never an out-of-range phase.
			CurrentPhase = (StepPhase)System.Math.Min((int)CurrentPhase + steps, (int)StepPhase.done);
		}
	}

	public override bool IsAtCheckpoint()
	{
		return (int)CurrentPhase == StepIndex;
	}

	public override string GetStateName()
	{
		return CurrentPhase.ToString();
	}

	public override bool IsDone()
	{
		return CurrentPhase == StepPhase.done;
	}
}
