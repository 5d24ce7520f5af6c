/// <summary>
/// Tracks a two-state story step: Advance adds the step count to State unless it is already done,
/// IsAtCheckpoint compares State's ordinal with the inherited StepIndex, and the step never waits
/// for input.
/// </summary>
public class AvatarConfigStep : StoryStep3
{
	public enum StepState
	{
		start,
		done
	}

	public StepState State;

	public override bool IsDone()
	{
		return State == StepState.done;
	}

	public AvatarConfigStep(string name)
	{
		base.Kind = StepKind.useAvatarConfigV2;
	}

	public override bool IsAtCheckpoint()
	{
		return (int)State == base.StepIndex;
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
}
