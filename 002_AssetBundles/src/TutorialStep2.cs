/*
 * A tutorial step that tracks progress through a two-value stage enum. Advance moves the stage
 * forward until it reaches done, and the step counts as at a checkpoint when the stage's integer
 * value equals StepIndex.
 */
using UnityEngine;

public class TutorialStep2 : StoryStep3
{
	public enum TutorialStage : int
	{
		start,
		done
	}
	
	public TutorialStep2.TutorialStage currentStage;
	
	public override string GetStateName()
	{
		return currentStage.ToString();
	}
	
	public override bool IsAtCheckpoint()
	{
		return (int)currentStage == StepIndex;
	}

	public override bool IsDone()
	{
		return currentStage == TutorialStep2.TutorialStage.done;
	}

	public override bool WaitsForInput()
	{
		return false;
	}
	
	public TutorialStep2(string stepName)
	{
		Kind = StepKind.showHints;
	}
	
	public override void Advance(int steps = 1)
	{
		if ( IsDone() == false )
		{
			// Adds to the enum's integer value, so going from start (0) with steps 1 gives done
			// (1).
			currentStage = currentStage + steps;
		}
	}
}
