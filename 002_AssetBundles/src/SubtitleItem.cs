/// <summary>
/// Shows one localized subtitle as a story step: the constructor reads per-language texts and an
/// optional wait from the step text and sets a reading time. Advance then moves State through show,
/// disappear and destroy to done, and the step never waits for input.
/// </summary>
public class SubtitleItem : StoryStep3
{
    private string[] localizedTexts;

    public SubtitleItem.SubtitleState State;

    public float ReadingTime;

    public float WaitSeconds = -1f;

    public SubtitleItem(string stepText)
    {
        Kind = StoryStep3.StepKind.subtitleShow;
        // GetDisplayText indexes these entries by the selected language's enum value, so their
        // order must follow that enum.
        this.localizedTexts = TextParsingUtils.ParseLocalizedEntries(TextParsingUtils.ExtractTokenText(stepText, "body(", ')', false), false);
        if (stepText.Contains("wait"))
        {
            this.WaitSeconds = TextParsingUtils.ParseFirstFloatField(stepText, "wait(", ')', true);
        }

        // Uses the language selected at construction; a 25-character text gives 1 + 25 × 0.08 = 3
        // seconds.
        this.ReadingTime = 1f + this.GetDisplayText().Length * 0.08f;
    }

    public override void Advance(int steps = 1)
    {
        if (!this.IsDone())
        {
            // Adds to the enum's ordinal, so show plus 5 overshoots and is clamped to done.
            this.State += steps;
            if (this.State > SubtitleItem.SubtitleState.done)
            {
                this.State = SubtitleItem.SubtitleState.done;
            }
        }
    }

    public override bool WaitsForInput()
    {
        return false;
    }

    public override string GetStateName()
    {
        return this.State.ToString();
    }

    public override bool IsAtCheckpoint()
    {
        // StepIndex 1 matches disappear.
        return this.State == (SubtitleItem.SubtitleState)this.StepIndex;
    }

    public override bool IsDone()
    {
        return this.State == SubtitleItem.SubtitleState.done;
    }

    public string GetDisplayText()
    {
        return TextParsingUtils.NormalizeColorTags(TextParsingUtils.NormalizeArabicPunctuation(TextParsingUtils.ResolvePilcrowBlock(this.localizedTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
    }

    public enum SubtitleState
    {
        show,
        disappear,
        destroy,
        done
    }
}
