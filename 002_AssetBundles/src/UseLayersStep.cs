/// <summary>
/// Sets the use-layers step kind and reads nothing from the line. It holds no data of its own and
/// moves from start to done on Advance without waiting for input.
/// </summary>
public class UseLayersStep : StoryStep3
{
	public enum ProgressState
	{
		start,
		done
	}

	public ProgressState CurrentState;

	public override bool IsAtCheckpoint()
	{
		return (int)CurrentState == StepIndex;
	}

	public override void Advance(int steps = 1)
	{
		if (!IsDone())
		{
			CurrentState += steps;
		}
	}

	public override bool WaitsForInput()
	{
		return false;
	}

	public override bool IsDone()
	{
		return CurrentState == ProgressState.done;
	}

	public override string GetStateName()
	{
		return CurrentState.ToString();
	}

	public UseLayersStep(string line)
	{
		Kind = StoryStep3.StepKind.useLayersV2;
	}
}
