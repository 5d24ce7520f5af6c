/// <summary>
/// A story step of kind restoreEnvSnapshot with two states. It ignores its constructor text, never
/// waits for input, and is done once Advance moves it from start to done.
/// </summary>
public class RestoreStep : StoryStep3
{
	public enum RestoreState
	{
		start,
		done
	}

	public RestoreState State;

	public override bool IsDone()
	{
		return State == RestoreState.done;
	}

	public RestoreStep(string text)
	{
		Kind = StepKind.restoreEnvSnapshot;
	}

	public override void Advance(int steps = 1)
	{
		if (!IsDone())
		{
			State += steps;
		}
	}

	public override string GetStateName()
	{
		return State.ToString();
	}

	public override bool WaitsForInput()
	{
		return false;
	}

	public override bool IsAtCheckpoint()
	{
		return (int)State == StepIndex;
	}
}
