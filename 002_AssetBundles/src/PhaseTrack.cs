/// <summary>
/// Moves through a start and done phase until done, never waits for input, and counts as a
/// checkpoint when the phase's number equals StepIndex.
/// </summary>
public class PhaseTrack : StoryStep3
{
	public PhaseTrack.Phase CurrentPhase;

	public override void Advance(int count = 1)
	{
		if (!IsDone())
		{
			CurrentPhase += count;
		}
	}

	public override bool IsDone()
	{
		return CurrentPhase == PhaseTrack.Phase.done;
	}

	public override string GetStateName()
	{
		return CurrentPhase.ToString();
	}

	public override bool WaitsForInput()
	{
		return false;
	}

	public override bool IsAtCheckpoint()
	{
		// With StepIndex 0 the checkpoint is start; with 1 it is done.
		return (int)CurrentPhase == StepIndex;
	}

	public PhaseTrack(string name)
	{
		Kind = StoryStep3.StepKind.useFadersV2;
	}

	public enum Phase
	{
		start,
		done
	}
}
