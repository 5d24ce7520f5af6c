/// <summary>
/// Tracks a two-phase story step (start, done) that never waits for input; Advance moves the phase
/// forward but stops at done, and the checkpoint test compares the phase's number with StepIndex.
/// </summary>
public class CompletableStep : StoryStep3
{
	public StepPhase phase;

	public CompletableStep(string stepName)
	{
		Kind = StoryStep3.StepKind.avatarLock;
	}

	public override bool WaitsForInput()
	{
		return false;
	}

	public override void Advance(int steps = 1)
	{
		if (!IsDone())
		{
			phase = (StepPhase)System.Math.Min((int)phase + steps, (int)StepPhase.done);
		}
	}

	public override bool IsDone()
	{
		return phase == StepPhase.done;
	}

	public override bool IsAtCheckpoint()
	{
		return (int)phase == StepIndex;
	}

	public override string GetStateName()
	{
		return phase.ToString();
	}

	public enum StepPhase
	{
		start,
		done
	}
}
