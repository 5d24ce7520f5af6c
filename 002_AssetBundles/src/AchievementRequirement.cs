/// <summary>
/// A story step of the achievement-unlocked kind that takes an id and a set name from id(...) and
/// set(...) in its definition text and moves from start to done, never waits for input, and is at
/// its checkpoint when its state number equals StepIndex.
/// </summary>
public class AchievementRequirement : StoryStep3 {

	public enum ProgressState {
		start,
		done
	}
	public ProgressState state;

	public override bool IsDone() {
		return (state == ProgressState.done);
	}

	public override void Advance(int amount = 1) {
		if (!IsDone()) {
			state = (ProgressState)((int)state + amount);
		}
	}

	public override string GetStateName() {
		return (state.ToString());
	}

	public string Id7 = "";
	public string SetName = "";
	public AchievementRequirement(string definition) {

		Kind = StoryStep3.StepKind.achievementIsUnlocked;

		if (definition.Contains("id")) {
			Id7 = TextParsingUtils.ExtractTokenText(definition, "id(", ')', true);
		}
		if (definition.Contains("set")) {
			SetName = TextParsingUtils.ExtractTokenText(definition, "set(", ')', true);
		}
	}

	public override bool IsAtCheckpoint() {
		// start is 0 and done is 1, so StepIndex is matched against those numbers.
		return (((int)state) == StepIndex);
	}

	public override bool WaitsForInput() {
		return false;
	}

}
