/// <summary>
/// A step with states start and done that never waits for input. It is at its checkpoint when the
/// state's number equals StepIndex, and the constructor sets Kind to hideAds without reading
/// stepData.
/// </summary>
public class HideAdsStep : StoryStep3
{
	public enum StepState
	{
		start,
		done
	}

	public StepState CurrentState;

	public override bool WaitsForInput()
	{
		return false;
	}

	public override void Advance(int steps = 1)
	{
		if (!IsDone())
		{
			CurrentState = (StepState)((int)CurrentState + steps);
		}
	}

	public override bool IsAtCheckpoint()
	{
		return (int)CurrentState == StepIndex;
	}

	public override string GetStateName()
	{
		return CurrentState.ToString();
	}

	public override bool IsDone()
	{
		return CurrentState == StepState.done;
	}

	public HideAdsStep(string stepData)
	{
		Kind = StepKind.hideAds;
	}
}
