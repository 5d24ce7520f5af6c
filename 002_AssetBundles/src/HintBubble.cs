/// <summary>
/// A story step that shows a hint in the selected language and needs no input: its text is parsed
/// from a "body(" token at construction, its display time grows with text length, and Advance walks
/// it through HintState until done.
/// </summary>
public class HintBubble : StoryStep3 {

	string[] txts;

	public HintState State;
	public float DisplayTime;

	public HintBubble(string jsonStr) {
		Kind = StoryStep3.StepKind.hintShow;
		txts = TextParsingUtils.ParseLocalizedEntries(TextParsingUtils.ExtractTokenText(jsonStr, "body(", ')', false), false);
		// A 50-character body gives 1 + 50 × 0.08 = 5.
		DisplayTime = 1f + GetBodyForLength().Length * 0.08f;
	}

	public string GetBodyForLength() {
		return TextParsingUtils.NormalizeColorTags(TextParsingUtils.NormalizeArabicPunctuation(TextParsingUtils.ResolvePilcrowBlock(txts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
	}

	public override bool IsDone() {
		return State == HintState.done;
	}

	public override bool WaitsForInput() {
		return false;
	}

	public override bool IsAtCheckpoint() {
		// Compares the state's ordinal with StepIndex.
		return (int)State == StepIndex;
	}

	public override string GetStateName() {
		return State.ToString();
	}

	public override void Advance(int count = 1) {
		if (!IsDone()) {
			// Moves forward by count ordinals; once done, the state no longer changes.
			State = (HintState)((int)State + count);
		}
	}

	public enum HintState {
		show,
		delayBeforeDisappear,
		disappear,
		destroy,
		done,
	}
}
