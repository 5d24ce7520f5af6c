/*
 * A story step that shows a note whose localized title and body are parsed from a definition
 * string, then moves through the NoteState phases as Advance is called. The text arrays are
 * indexed by the integer value of the selected language, and each getter applies its own chain of
 * normalizers to the chosen entry.
 */
using System;

public class NoteDialog : StoryStep3
{
	public override string GetStateName()
	{
		return this.State.ToString();
	}

	public string GetLocalizedTitleText()
	{
		return TextParsingUtils.NormalizeLegacyKey(TextParsingUtils.NormalizeArabicPunctuation(TextParsingUtils.ResolveSlotBlock(this.titleTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
	}

	public override bool IsDone()
	{
		return this.State == NoteDialog.NoteState.done;
	}

	public override void Advance(int steps = 1)
	{
		if (!this.IsDone())
		{
			// This adds to the enum's integer value, so steps skips phases in declaration order
			// (show=0 through done=4). Once the state is done, further calls do nothing.
			this.State += steps;
		}
	}

	public string IconName = "";

	private string[] bodyTexts;

	private string[] titleTexts;

	public NoteDialog.NoteState State;

	public float TextLengthScale;

	public float DelaySeconds;

	public NoteDialog(string definition)
	{
		this.Kind = StoryStep3.StepKind.noteShow;
		this.bodyTexts = TextParsingUtils.ParseLocalizedEntries(TextParsingUtils.ExtractTokenText(definition, "body(", ')', false), false);
		this.titleTexts = TextParsingUtils.ParseLocalizedEntries(TextParsingUtils.ExtractTokenText(definition, "title(", ')', false), false);
		// The scale depends on the length of the body in the language selected at construction.
		// For example, a 25-character body gives 1 + 25 × 0.08 = 3.
		this.TextLengthScale = 1f + (float)this.GetLocalizedBodyText().Length * 0.08f;
		// Contains is a plain substring check, and ExtractTokenText then looks for the icon( token
		// itself.
		if (definition.Contains("icon"))
		{
			this.IconName = TextParsingUtils.ExtractTokenText(definition, "icon(", ')', true);
		}
		if (definition.Contains("delay"))
		{
			this.DelaySeconds = TextParsingUtils.ParseFirstFloatField(definition, "delay(", ')', true);
		}
	}

	public string GetLocalizedBodyTextFromIndex()
	{
		return TextParsingUtils.NormalizeBitsText(TextParsingUtils.NormalizeErrorTitle(TextParsingUtils.ResolveMarkerBlock(this.bodyTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
	}

	public override bool IsAtCheckpoint()
	{
		// This compares the phase's integer value with StepIndex. For example,
		// delayBeforeDisappear matches a StepIndex of 1.
		return (int)this.State == this.StepIndex;
	}

	public override bool WaitsForInput()
	{
		return false;
	}

	public string GetLocalizedBodyText()
	{
		return TextParsingUtils.NormalizeColorTags(TextParsingUtils.NormalizeArabicPunctuation(TextParsingUtils.ResolvePilcrowBlock(this.bodyTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
	}

	public enum NoteState
	{
		show,
		delayBeforeDisappear,
		disappear,
		destroy,
		done
	}
}
