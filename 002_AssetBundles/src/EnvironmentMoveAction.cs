/// <summary>
/// A story step built from one script line that moves the environment to a position. Optional
/// tokens set the move speed, the next speaker, a sound effect and whether it loops, the music and
/// a wait. The step never waits for input and has two states: one advance takes it from startMove
/// to done.
/// </summary>
public class EnvironmentMoveAction : StoryStep3 {
	public enum EnvironmentMoveStatus {
		startMove,
		done
	}

	public EnvironmentMoveStatus Status;

	public HorizontalAlignment Position;

	public SpeakerKind NextSpeaker;

	public bool SfxLoop;

	public bool IsSkippable;

	public TextSpeed MoveSpeed = TextSpeed.normal;

	/// <summary>
	/// Stays at -1 when the line has no wait token.
	/// </summary>
	public float WaitSeconds = -1f;

	public string MusicName = "";

	public string SfxName = "";

	public EnvironmentMoveAction(string line) {
		Kind = StepKind.environmentMove;
		// The pos token is always read, while every later token is read only when its keyword
		// appears in the line.
		Position = StoryEnvironmentManager.StringToStoryEnvironmentPosition(TextParsingUtils.ExtractTokenText(line, "pos(", ')', true));
		if (line.Contains("speed")) {
			MoveSpeed = StoryEnvironmentManager.StringToStoryEnvironmentMoveSpeed(TextParsingUtils.ExtractTokenText(line, "speed(", ')', true));
		}
		if (line.Contains("next")) {
			string nextSpeaker = TextParsingUtils.ExtractTokenText(line, "next(", ')', true);
			// Only an exact match of the player or npc enum name sets the speaker, and any other
			// text leaves the default.
			if (nextSpeaker.Equals(SpeakerKind.player.ToString())) {
				NextSpeaker = SpeakerKind.player;
			}
			else if (nextSpeaker.Equals(SpeakerKind.npc.ToString())) {
				NextSpeaker = SpeakerKind.npc;
			}
		}
		if (line.Contains("sfx")) {
			SfxName = TextParsingUtils.ExtractTokenText(line, "sfx(", ')', true);
		}
		if (line.Contains("sfxloop")) {
			// Only a value of 1 turns looping on.
			SfxLoop = (TextParsingUtils.ParseFirstIntToken(line, "sfxloop(", ')', true) == 1);
		}
		if (line.Contains("mus")) {
			MusicName = TextParsingUtils.ExtractTokenText(line, "mus(", ')', true);
		}
		if (line.Contains("wait")) {
			WaitSeconds = TextParsingUtils.ParseFirstFloatField(line, "wait(", ')', true);
		}
	}

	public override void Advance(int steps = 1) {
		if (!IsDone()) {
			// Adds steps to the state's integer value, so from startMove one step reaches done.
			// Once the step is done it does not change again.
			Status = (EnvironmentMoveStatus)((int)Status + steps);
		}
	}

	public override string GetStateName() {
		return Status.ToString();
	}

	public override bool WaitsForInput() {
		return false;
	}

	public override bool IsDone() {
		return Status == EnvironmentMoveStatus.done;
	}

	public override bool IsAtCheckpoint() {
		// Compares the state's integer with StepIndex, so index 0 matches startMove and 1 matches
		// done.
		return Status == (EnvironmentMoveStatus)StepIndex;
	}
}
