//Cutscene command
public class CutsceneStep : StoryStep3
{
    /// <summary>
    /// Two-stage life of the step: start is 0 and done is 1, and Advance, IsDone and IsAtCheckpoint
    /// all work on these underlying ints.
    /// </summary>
    public enum CutsceneState
    {
        start,
        done
    }

    /// <summary>
    /// Begins at start, the enum's default value, and only Advance moves it.
    /// </summary>
    public CutsceneState State;
    public int ExecutionOrder;

    //Constructor
    public CutsceneStep(string command)
    {
        // The kind is fixed before any parsing, so it is set even when the command carries no
        // recognised token.
        Kind = StoryStep3.StepKind.saveCutscene;

        // Each token is read only if its keyword appears somewhere in the command. The field
        // initializers run before this body, so a missing token keeps its default, e.g. a command
        // without variant leaves Variant at -1.
        if (command.Contains("id"))
            Id11 = TextParsingUtils.ExtractTokenText(command, "id(", ')', true);

        if (command.Contains("mus"))
            MusicName = TextParsingUtils.ExtractTokenText(command, "mus(", ')', true);

        if (command.Contains("sfx"))
            SfxName = TextParsingUtils.ExtractTokenText(command, "sfx(", ')', true);

        // Read as an integer; the Append methods below decide from it whether to add anything.
        if (command.Contains("variant"))
            Variant = TextParsingUtils.ParseFirstIntToken(command, "variant(", ')', true);

        // Placement text is turned into alignment values through StoryEnvironmentManager; pos and
        // posv set the starting place, moveto and movetov the target.
        if (command.Contains("pos"))
            Position = StoryEnvironmentManager.StringToStoryEnvironmentPosition(TextParsingUtils.ExtractTokenText(command, "pos(", ')', true));

        if (command.Contains("moveto"))
            MoveToPosition = StoryEnvironmentManager.StringToStoryEnvironmentPosition(TextParsingUtils.ExtractTokenText(command, "moveto(", ')', true));

        if (command.Contains("posv"))
            VerticalPosition = StoryEnvironmentManager.StringToStoryEnvironmentPositionVertical(TextParsingUtils.ExtractTokenText(command, "posv(", ')', true));

        if (command.Contains("movetov"))
            MoveToVerticalPosition = StoryEnvironmentManager.StringToStoryEnvironmentPositionVertical(TextParsingUtils.ExtractTokenText(command, "movetov(", ')', true));
    }

    public string Id11 = "";
    public string MusicName = "";
    public string SfxName = "";
    /// <summary>
    /// -1 means no variant: every Append method then returns its input unchanged, since the lowest
    /// threshold any of them uses is 0.
    /// </summary>
    public int Variant = -1;
    /// <summary>
    /// Both axes default to center when the command names no position.
    /// </summary>
    public HorizontalAlignment Position = HorizontalAlignment.center;
    public HorizontalAlignment MoveToPosition = HorizontalAlignment.center;
    public VerticalPosition VerticalPosition = VerticalPosition.center;
    public VerticalPosition MoveToVerticalPosition = VerticalPosition.center;



    /// <summary>
    /// Joins the number straight onto the text, e.g. Variant 3 turns "bg" into "bg3". Variant 0 is
    /// below this method's threshold of 1 and leaves the text as it is.
    /// </summary>
    public string AppendVariant(string text)
    {
        if (Variant >= 1)
            return text + "" + Variant.ToString();

        return text;
    }

    /// <summary>
    /// Accepts 0 as well, e.g. Variant 0 turns "a" into "a+0".
    /// </summary>
    public string AppendVariantPlus(string text)
    {
        if (Variant >= 0)
            return text + "+" + Variant.ToString();

        return text;
    }

    public string AppendSfxMissingWarning(string text)
    {
        if (Variant >= 1)
            return text + "PlaySfx() file not found:" + Variant.ToString();

        return text;
    }

    public string AppendEnvLsRwTag(string text)
    {
        if (Variant >= 1)
            return text + "envlsrw" + Variant.ToString();

        return text;
    }

    public string AppendEnvLhRwTag(string text)
    {
        if (Variant >= 1)
            return text + "envlhrw" + Variant.ToString();

        return text;
    }

    public string AppendLobbyAttackAlert(string text)
    {
        if (Variant >= 0)
            return text + "OnLobbyManInTheMiddleAttackDetected" + Variant.ToString();

        return text;
    }

    public string AppendOkTag(string text)
    {
        if (Variant >= 1)
            return text + "ok" + Variant.ToString();

        return text;
    }

    
    //Iterator
    public override void Advance(int steps = 1)
    {
        // Adds steps to the enum's int while the step is not done. From start, the default of 1
        // gives done, after which further calls leave State alone.
        if (IsDone() == false)
            State = (CutsceneState)((int)State + steps);
    }



    public string AppendEmailHeader(string text)
    {
        if (Variant >= 0)
            return text + "emailcollecheader" + Variant.ToString();

        return text;
    }




    public override bool IsAtCheckpoint()
    {
        // Compares State's int with the inherited StepIndex, e.g. StepIndex 1 matches only once
        // State is done.
        return ((int)State == StepIndex);
    }





    public string AppendNameTag(string text)
    {
        if (Variant >= 0)
            return text + "nam" + Variant.ToString();

        return text;
    }



    public override bool WaitsForInput()
    {
        // Always false, so this step never holds the story waiting for player input.
        return false;
    }



    public string AppendTrinketInputWarning(string text)
    {
        if (Variant >= 0)
            return text + "PlayerCharacterManager.SetTrinketComponent() - input is null." + Variant.ToString();

        return text;
    }

    public string AppendAssetDownloadFailure(string text)
    {
        if (Variant >= 1)
            return text + "OnCutsceneViewAssetsDownloadFailed" + Variant.ToString();

        return text;
    }

    public string AppendSleepTag(string text)
    {
        if (Variant >= 0)
            return text + "ZZZ" + Variant.ToString();

        return text;
    }



    public string AppendArrowSuffix(string text)
    {
        if (Variant >= 0)
            return text + ">" + Variant.ToString();

        return text;
    }

    public string AppendPostponedCodeNote(string text)
    {
        if (Variant >= 0)
            return text + "PostponeCustomCode() here's postponedCustomCode contents:" + Variant.ToString();

        return text;
    }

    public override string GetStateName()
    {
        // Gives the enum member's name, such as "start" or "done".
        return State.ToString();
    }



    public string AppendTmdpTag(string text)
    {
        if (Variant >= 0)
            return text + "tmdp" + Variant.ToString();

        return text;
    }

    public string AppendSfxTimeoutWarning(string text)
    {
        if (Variant >= 1)
            return text + "sfxtimeoutwarning" + Variant.ToString();

        return text;
    }



    public string AppendImportantTitle(string text)
    {
        if (Variant >= 0)
            return text + "importanttitle" + Variant.ToString();

        return text;
    }

    public string AppendRetryTag(string text)
    {
        if (Variant >= 1)
            return text + "retry" + Variant.ToString();

        return text;
    }



    public override bool IsDone()
    {
        // True only for done; Advance relies on it to stop moving State.
        return (State == CutsceneState.done);
    }


    public string AppendSocialDoNotDisturb(string text)
    {
        if (Variant >= 1)
            return text + "socialdonotdisturb1" + Variant.ToString();

        return text;
    }



    public string AppendSaveSlotBoundsError(string text)
    {
        // Threshold 0, like AppendVariantPlus, so a step left at Variant -1 returns the text
        // untouched.
        if (Variant >= 0)
            return text + "Account.StoriesAvailableAtSaveSlot(), _slotIndex out of bounds." + Variant.ToString();

        return text;
    }
}
