/// <summary>
/// A story step that records a source-to-destination mapping read from a script line, with an
/// optional ifmissing flag. It never waits for input and reaches done after one advance.
/// </summary>
public class MappingAction : StoryStep3 {
	public enum ActionStatus {
		start,
		done
	}

	public bool IfMissing;

	public ActionStatus Status;

	public string Source = "";

	public string Destination = "";

	public MappingAction(string line) {
		Kind = StepKind.addMappingInfo;
		Source = TextParsingUtils.ExtractTokenText(line, "src(", ')', true);
		Destination = TextParsingUtils.ExtractTokenText(line, "dst(", ')', true);
		// from( and to( are read after src( and dst(, so they override them when both forms are
		// present.
		if (line.Contains("from(")) {
			Source = TextParsingUtils.ExtractTokenText(line, "from(", ')', true);
		}
		if (line.Contains("to(")) {
			Destination = TextParsingUtils.ExtractTokenText(line, "to(", ')', true);
		}
		if (line.Contains("ifmissing")) {
			// Only a value of 1 sets IfMissing.
			IfMissing = (TextParsingUtils.ParseFirstIntToken(line, "ifmissing(", ')', true) == 1);
		}
	}

	public override bool WaitsForInput() {
		return false;
	}

	public override bool IsAtCheckpoint() {
		// StepIndex 0 matches start and 1 matches done.
		return Status == (ActionStatus)StepIndex;
	}

	public override void Advance(int steps = 1) {
		if (!IsDone()) {
			// From start, one step reaches done, and a done step does not change.
			Status = (ActionStatus)((int)Status + steps);
		}
	}

	public override string GetStateName() {
		return Status.ToString();
	}

	public override bool IsDone() {
		return Status == ActionStatus.done;
	}
}
