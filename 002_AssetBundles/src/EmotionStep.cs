/// <summary>
/// A two-state step, start then done, that never waits for input. Advance moves the ordinal forward
/// until done, and the checkpoint test matches that ordinal against StepIndex.
/// </summary>
public class EmotionStep : StoryStep3
{
	public enum EmotionStepState
	{
		start,
		done
	}

	public EmotionStepState currentState;

	public override bool WaitsForInput()
	{
		return false;
	}

	public override string GetStateName()
	{
		return currentState.ToString();
	}

	public override void Advance(int steps = 1)
	{
		if (!IsDone())
		{
			currentState = (EmotionStepState)((int)currentState + steps);
		}
	}

	public override bool IsDone()
	{
		return currentState == EmotionStepState.done;
	}

	public override bool IsAtCheckpoint()
	{
		return (int)currentState == StepIndex;
	}

	/// <summary>
	/// The line text is not read; only the kind is set.
	/// </summary>
	public EmotionStep(string line)
	{
		Kind = StoryStep3.StepKind.useEmotionsV2;
	}
}
