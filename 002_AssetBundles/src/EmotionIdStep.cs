/*
 * Story step marking the end of an emotion loop, optionally holding an id parsed from an "id(...)"
 * token. It never waits for input; one Advance from End reaches done.
 */
using System.Linq;

public class EmotionIdStep : StoryStep3 {

	public enum ProgressState {
	    End,
	    done
	}
	public ProgressState progress;

	public override bool IsDone () {
		return (progress == ProgressState.done);
	}

	public string ObjectId = "";

	public EmotionIdStep(string line) {
		Kind = StoryStep3.StepKind.emotionLoopEnd;
		// Without "id" in the line, ObjectId stays empty.
		if (line.Contains("id")) {
			ObjectId = TextParsingUtils.ExtractTokenText (line, "id(", ')', true);
		}
	}
	
	public override bool IsAtCheckpoint () {
		// This compares the enum's ordinal (End 0, done 1) with StepIndex.
		return ((int)progress == StepIndex);
	}

	public override string GetStateName () {
		return progress.ToString();
	}

	public override bool WaitsForInput () {
		return false;
	}

	public override void Advance (int steps = 1) {
		if (!IsDone ())
			progress += steps;
	}
}
