/// <summary>
/// A step with two states, start then done, that never waits for input. Advance moves the state
/// forward by the given count until done, and the constructor only sets Kind, leaving stepData
/// unused.
/// </summary>
public class DummyStep : StoryStep3
{
	public enum StepState
	{
		start,
		done
	}

	public StepState CurrentState;

	public override bool IsDone()
	{
		return CurrentState == StepState.done;
	}

	public override bool IsAtCheckpoint()
	{
		return (int)CurrentState == StepIndex;
	}

	public override bool WaitsForInput()
	{
		return false;
	}

	public DummyStep(string stepData)
	{
		Kind = StepKind.dummy;
	}

	public override string GetStateName()
	{
		return CurrentState.ToString();
	}

	public override void Advance(int steps = 1)
	{
		if (!IsDone())
		{
			CurrentState = (StepState)((int)CurrentState + steps);
		}
	}
}
