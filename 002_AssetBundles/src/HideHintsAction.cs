/// <summary>
/// A parameterless story step of kind hideHints. The definition string is ignored and WaitsForInput
/// is false. One Advance(1) moves it from start straight to done, and after that Advance changes
/// nothing.
/// </summary>
public class HideHintsAction : StoryStep3
{
	public HideHintsAction(string definition)
	{
		this.Kind = StoryStep3.StepKind.hideHints;
	}

	public override bool WaitsForInput()
	{
		return false;
	}

	public override bool IsAtCheckpoint()
	{
		return (int)this.State == StepIndex;
	}

	public override void Advance(int steps = 1)
	{
		if (!this.IsDone())
		{
			this.State = (HideHintsAction.HintState)((int)this.State + steps);
		}
	}

	public override string GetStateName()
	{
		return this.State.ToString();
	}

	public override bool IsDone()
	{
		return this.State == HideHintsAction.HintState.done;
	}

	public HideHintsAction.HintState State;

	public enum HintState
	{
		start,
		done
	}
}
