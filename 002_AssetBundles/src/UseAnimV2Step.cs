/// <summary>
/// A step marked as useAnimV2 that never waits for input and stops advancing once its state is
/// done. GetStateName returns the enum name, so it gives "start" or "done" for the two declared
/// states.
/// </summary>
public class UseAnimV2Step : StoryStep3
{
	public enum StepState
	{
		start,
		done
	}

	public StepState CurrentState;

	public UseAnimV2Step(string stepData)
	{
		Kind = StepKind.useAnimV2;
	}

	public override bool WaitsForInput()
	{
		return false;
	}

	public override bool IsDone()
	{
		return CurrentState == StepState.done;
	}

	public override bool IsAtCheckpoint()
	{
		return (int)CurrentState == StepIndex;
	}

	public override void Advance(int steps = 1)
	{
		if (!IsDone())
		{
			CurrentState = (StepState)((int)CurrentState + steps);
		}
	}

	public override string GetStateName()
	{
		return CurrentState.ToString();
	}
}
