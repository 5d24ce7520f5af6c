using System.Collections.Generic;

/// <summary>
/// A story step that holds the NPC ids read from a script line's id list. It never waits for input
/// and finishes after one advance.
/// </summary>
public class NpcPropEnableAction : StoryStep3 {
	public enum NpcPropStatus {
		start,
		done
	}

	public NpcPropStatus Status;

	public List<string> NpcIds = new List<string>();

	public NpcPropEnableAction(string line) {
		Kind = StepKind.npcPropEnable;
		// Replaces the initial empty list with the comma-separated values inside id(.
		NpcIds = TextParsingUtils.SplitCommaValues(line, "id(", ')', true);
	}

	public override bool IsAtCheckpoint() {
		return Status == (NpcPropStatus)StepIndex;
	}

	public override string GetStateName() {
		return Status.ToString();
	}

	public override void Advance(int steps = 1) {
		if (!IsDone()) {
			// One step moves start to done, and a done step does not change.
			Status = (NpcPropStatus)((int)Status + steps);
		}
	}

	public override bool WaitsForInput() {
		return false;
	}

	public override bool IsDone() {
		return Status == NpcPropStatus.done;
	}
}
