/// <summary>
/// A two-state story step whose constructor sets only its kind and does not read the line. It never
/// waits for input.
/// </summary>
public class VideoV2Action : StoryStep3 {
	public enum VideoActionStatus {
		start,
		done
	}

	public VideoActionStatus Status;

	public override void Advance(int steps = 1) {
		if (!IsDone()) {
			Status = (VideoActionStatus)((int)Status + steps);
		}
	}

	public override string GetStateName() {
		return Status.ToString();
	}

	public VideoV2Action(string line) {
		Kind = StepKind.useVideoV2;
	}

	public override bool IsDone() {
		return Status == VideoActionStatus.done;
	}

	public override bool WaitsForInput() {
		return false;
	}

	public override bool IsAtCheckpoint() {
		// StepIndex 0 matches start and 1 matches done.
		return Status == (VideoActionStatus)StepIndex;
	}
}
