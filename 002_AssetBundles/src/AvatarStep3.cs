/// <summary>
/// Parses an avatar-configuration command into seven part strings and runs it as a story step with
/// a two-value phase. The constructor reads each part from its own "name(...)" token. When the
/// shared StoryStep3.NoneIndex is zero or more, it passes every part except Fallback through
/// TrimAtPlusAndAppend with a suffix built from that index. The step never waits for input. Advance
/// adds the step count to the phase until the phase is done, and IsAtCheckpoint compares the
/// phase's integer value with StepIndex.
/// </summary>
public class AvatarStep3 : StoryStep3
{
    public AvatarPhase CurrentPhase;
    public override bool WaitsForInput()
    {
        return false;
    }
    public override void Advance(int steps = 1)
    {
        if (!IsDone())
        {
            CurrentPhase = (AvatarPhase)((int)CurrentPhase + steps);
        }
    }
    public override bool IsAtCheckpoint()
    {
        return (int)CurrentPhase == StepIndex;
    }
    public override string GetStateName()
    {
        return CurrentPhase.ToString();
    }
    public string Clothes = "";
    public string Hair = "";
    public string Body = "";
    public string Face = "";
    public string Trinket = "";
    public string Overlay = "";
    public string Fallback = "";
    public AvatarStep3(string command)
    {
        Kind = StoryStep3.StepKind.avatarConfig;
        Clothes = TextParsingUtils.ExtractTokenText(command, "clothes(", ')', true);
        Hair = TextParsingUtils.ExtractTokenText(command, "hair(", ')', true);
        Face = TextParsingUtils.ExtractTokenText(command, "face(", ')', true);
        Trinket = TextParsingUtils.ExtractTokenText(command, "trinket(", ')', true);
        Body = TextParsingUtils.ExtractTokenText(command, "body(", ')', true);
        Overlay = TextParsingUtils.ExtractTokenText(command, "overlay(", ')', true);
        Fallback = TextParsingUtils.ExtractTokenText(command, "fallback(", ')', true);

        // A NoneIndex of 3 gives the suffix "+3". A NoneIndex of 0 keeps the suffix empty, and a
        // negative index skips the rewrite.
        if (StoryStep3.NoneIndex >= 0)
        {
            string textToAppend = "";
            if (StoryStep3.NoneIndex > 0)
            {
                textToAppend = "+" + StoryStep3.NoneIndex.ToString();
            }
            // Fallback is not in this list, so it keeps its extracted text.
            Clothes = TextParsingUtils.TrimAtPlusAndAppend(Clothes, textToAppend);
            Hair = TextParsingUtils.TrimAtPlusAndAppend(Hair, textToAppend);
            Trinket = TextParsingUtils.TrimAtPlusAndAppend(Trinket, textToAppend);
            Body = TextParsingUtils.TrimAtPlusAndAppend(Body, textToAppend);
            Overlay = TextParsingUtils.TrimAtPlusAndAppend(Overlay, textToAppend);
            Face = TextParsingUtils.TrimAtPlusAndAppend(Face, textToAppend);
        }
    }
    public override bool IsDone()
    {
        return CurrentPhase == AvatarPhase.done;
    }
    public enum AvatarPhase
    {
        start,
        done
    }
}
