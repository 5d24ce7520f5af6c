/*
 * Story step that carries chat display settings. The constructor parses speed, icons, name and
 * timestamp visibility, automatic mode, session assets and a localized title list from one
 * argument string. Each Get...Text method reads the title entry for the currently selected
 * language, passes it through one TextParsingUtils resolve call and then two normalize calls, and
 * falls back to a fixed string when that entry is unusable. The step has only start and done
 * states and never waits for input.
 */
using System;
using System.Collections.Generic;

public class StoryChatMessage : StoryStep3
{
    /// <summary>
    /// The language is looked up on every call, so the text follows a language change made after
    /// construction. The enum value cast to int is the array index, so localizedTitles needs an
    /// entry at that position or the indexing throws IndexOutOfRangeException. Calls run inside
    /// out: the resolve step first, then NormalizePostText, then NormalizeBitsText.
    /// </summary>
    public string GetTitleText()
    {
        // This getter needs at least two characters: a one-character entry such as "a" fails
        // Length > 1, and the fallback is returned.
        if (localizedTitles != null && localizedTitles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()] != null && localizedTitles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()].Length > 1)
        {
            return TextParsingUtils.NormalizeBitsText(TextParsingUtils.NormalizePostText(TextParsingUtils.ResolveMarkerBlock(localizedTitles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
        }
        return "newtutorialcollectablecards";
    }
    /// <summary>
    /// Starts at start (0) and reaches done through Advance.
    /// </summary>
    public StoryChatMessage.MessageState State;
    public bool ShowTimestamps;
    public bool ShowNames;
    /// <summary>
    /// Stays null unless the arguments contain title, in which case every getter below returns its
    /// fallback.
    /// </summary>
    private string[] localizedTitles;
    public override bool IsDone()
    {
        return State == StoryChatMessage.MessageState.done;
    }
    /// <summary>
    /// Same guard as GetTitleText, with NormalizeNewlineTokens and then NormalizeColorTags applied
    /// after the marker resolve.
    /// </summary>
    public string GetLeavesText()
    {
        if (localizedTitles != null && localizedTitles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()] != null && localizedTitles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()].Length > 1)
        {
            return TextParsingUtils.NormalizeColorTags(TextParsingUtils.NormalizeNewlineTokens(TextParsingUtils.ResolveMarkerBlock(localizedTitles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
        }
        return "leaves";
    }
    /// <summary>
    /// Compares the numeric state (0 for start, 1 for done) with StepIndex inherited from
    /// StoryStep3.
    /// </summary>
    public override bool IsAtCheckpoint()
    {
        return (int)State == StepIndex;
    }
    public string GetSeparatorText()
    {
        // For an entry of "ab" the guard passes and the text goes through ResolveMarkerBlock,
        // NormalizeUidText and NormalizeLegacyKey in that order; for "a" the result is ",".
        if (localizedTitles != null && localizedTitles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()] != null && localizedTitles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()].Length > 1)
        {
            return TextParsingUtils.NormalizeLegacyKey(TextParsingUtils.NormalizeUidText(TextParsingUtils.ResolveMarkerBlock(localizedTitles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
        }
        return ",";
    }
    public override bool WaitsForInput()
    {
        return false;
    }
    public override string GetStateName()
    {
        return State.ToString();
    }
    /// <summary>
    /// Unlike the getters above, this one starts from ResolvePilcrowBlock rather than
    /// ResolveMarkerBlock, as do GetProgressText and GetLeftViewText.
    /// </summary>
    public string GetColonText()
    {
        if (localizedTitles != null && localizedTitles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()] != null && localizedTitles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()].Length > 1)
        {
            return TextParsingUtils.NormalizeBitsText(TextParsingUtils.NormalizeQuoteTokens(TextParsingUtils.ResolvePilcrowBlock(localizedTitles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
        }
        return ":";
    }
    public string GetProgressText()
    {
        if (localizedTitles != null && localizedTitles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()] != null && localizedTitles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()].Length > 1)
        {
            return TextParsingUtils.NormalizeStoryLoadError(TextParsingUtils.NormalizePostText(TextParsingUtils.ResolvePilcrowBlock(localizedTitles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
        }
        return "prgr";
    }
    public string GetLeftViewText()
    {
        if (localizedTitles != null && localizedTitles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()] != null && localizedTitles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()].Length > 1)
        {
            return TextParsingUtils.NormalizeStoryLoadError(TextParsingUtils.NormalizeUidText(TextParsingUtils.ResolvePilcrowBlock(localizedTitles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
        }
        return "OnCutsceneViewLeft";
    }
    /// <summary>
    /// From here on most getters accept a one-character entry (Length &gt; 0). For a title of "x",
    /// this returns the processed text while GetTitleText returns its fallback; an empty entry
    /// fails both guards.
    /// </summary>
    public string GetFallbackText()
    {
        if (localizedTitles != null && localizedTitles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()] != null && localizedTitles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()].Length > 0)
        {
            return TextParsingUtils.NormalizeColorTags(TextParsingUtils.NormalizeArabicPunctuation(TextParsingUtils.ResolvePilcrowBlock(localizedTitles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
        }
        return "string_not_found";
    }
    public string GetSpaceText()
    {
        if (localizedTitles != null && localizedTitles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()] != null && localizedTitles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()].Length > 0)
        {
            return TextParsingUtils.NormalizeStoryLoadError(TextParsingUtils.NormalizeArabicPunctuation(TextParsingUtils.ResolveMarkerBlock(localizedTitles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
        }
        return " ";
    }
    /// <summary>
    /// Uses ResolveSlotBlock, the third resolve variant, which is shared only with GetFreeText.
    /// </summary>
    public string GetFruitText()
    {
        if (localizedTitles != null && localizedTitles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()] != null && localizedTitles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()].Length > 0)
        {
            return TextParsingUtils.NormalizeLegacyKey(TextParsingUtils.NormalizeCardText(TextParsingUtils.ResolveSlotBlock(localizedTitles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
        }
        return "fruidres2";
    }
    /// <summary>
    /// Adds steps to the numeric state unless the step is already done; with the default of 1,
    /// start (0) becomes done (1).
    /// </summary>
    public override void Advance(int steps = 1)
    {
        if (!IsDone())
        {
            State = (StoryChatMessage.MessageState)((int)State + steps);
        }
    }
    public AnimationSpeed Speed = AnimationSpeed.normal;
    public string PlayerIcon = "";
    public string SystemIcon = "";
    public bool IsAutomatic = true;
    public System.Collections.Generic.List<string> SessionAssets = new System.Collections.Generic.List<string>();
    public string RawArguments = "";
    /// <summary>
    /// Each option is read only when its keyword appears as a substring of arguments. Missing
    /// options keep the field initializers, so Speed stays normal, IsAutomatic stays true and
    /// SessionAssets stays an empty list.
    /// </summary>
    public StoryChatMessage(string arguments)
    {
        Kind = StoryStep3.StepKind.chatMeta;
        RawArguments = arguments;
        if (arguments.Contains("title"))
        {
            // The title text is extracted with the final flag false, unlike the other options, and
            // ParseLocalizedEntries turns it into the array that the getters index by language.
            localizedTitles = TextParsingUtils.ParseLocalizedEntries(TextParsingUtils.ExtractTokenText(arguments, "title(", ')', false), false);
        }
        if (arguments.Contains("speed"))
        {
            Speed = StoryChatManager.StringToChatMessageInputSpeed(TextParsingUtils.ExtractTokenText(arguments, "speed(", ')', true));
        }
        if (arguments.Contains("showtimestamps"))
        {
            // Flags like showtimestamps and shownames are true only for a parsed value of exactly
            // 1.
            ShowTimestamps = TextParsingUtils.ParseFirstIntToken(arguments, "showtimestamps(", ')', true) == 1;
        }
        if (arguments.Contains("playericon"))
        {
            PlayerIcon = TextParsingUtils.ExtractTokenText(arguments, "playericon(", ')', true);
        }
        if (arguments.Contains("systemicon"))
        {
            SystemIcon = TextParsingUtils.ExtractTokenText(arguments, "systemicon(", ')', true);
        }
        if (arguments.Contains("shownames"))
        {
            ShowNames = TextParsingUtils.ParseFirstIntToken(arguments, "shownames(", ')', true) == 1;
        }
        // IsAutomatic defaults to true, so isautomatic(0), or any value other than 1, is the only
        // way to turn it off.
        if (arguments.Contains("isautomatic"))
        {
            IsAutomatic = TextParsingUtils.ParseFirstIntToken(arguments, "isautomatic(", ')', true) == 1;
        }
        if (arguments.Contains("sessionassets"))
        {
            // Replaces the default empty list with the comma-separated values of
            // sessionassets(...).
            SessionAssets = TextParsingUtils.SplitCommaValues(arguments, "sessionassets(", ')', true);
        }
    }
    public string GetPlusText()
    {
        if (localizedTitles != null && localizedTitles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()] != null && localizedTitles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()].Length > 0)
        {
            return TextParsingUtils.NormalizeLegacyKey(TextParsingUtils.NormalizeCardText(TextParsingUtils.ResolvePilcrowBlock(localizedTitles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
        }
        return "+";
    }
    /// <summary>
    /// Together with GetGiftCardText, one of the two later getters that still require two
    /// characters.
    /// </summary>
    public string GetSaveDoneText()
    {
        if (localizedTitles != null && localizedTitles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()] != null && localizedTitles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()].Length > 1)
        {
            return TextParsingUtils.NormalizeLegacyKey(TextParsingUtils.NormalizeNewlineTokens(TextParsingUtils.ResolveMarkerBlock(localizedTitles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
        }
        return "savecutscenedone";
    }
    public string GetPlaceholderText()
    {
        if (localizedTitles != null && localizedTitles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()] != null && localizedTitles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()].Length > 0)
        {
            return TextParsingUtils.NormalizeLegacyKey(TextParsingUtils.NormalizeArabicPunctuation(TextParsingUtils.ResolvePilcrowBlock(localizedTitles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
        }
        return "XXX";
    }
    public string GetStoppingText()
    {
        if (localizedTitles != null && localizedTitles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()] != null && localizedTitles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()].Length > 0)
        {
            return TextParsingUtils.NormalizeLegacyKey(TextParsingUtils.NormalizeErrorTitle(TextParsingUtils.ResolveMarkerBlock(localizedTitles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
        }
        return " stopping!";
    }
    public string GetComponentErrorText()
    {
        if (localizedTitles != null && localizedTitles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()] != null && localizedTitles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()].Length > 0)
        {
            return TextParsingUtils.NormalizeStoryLoadError(TextParsingUtils.NormalizeQuoteTokens(TextParsingUtils.ResolveMarkerBlock(localizedTitles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
        }
        return "Could not find an existent component for tryAvatarConfig/overlay, forcing default option.";
    }
    /// <summary>
    /// Same structure: marker resolve, then NormalizeQuoteTokens, then NormalizeColorTags, guarded
    /// by Length &gt; 1.
    /// </summary>
    public string GetGiftCardText()
    {
        if (localizedTitles != null && localizedTitles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()] != null && localizedTitles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()].Length > 1)
        {
            return TextParsingUtils.NormalizeColorTags(TextParsingUtils.NormalizeQuoteTokens(TextParsingUtils.ResolveMarkerBlock(localizedTitles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
        }
        return "socialmakegiftcard";
    }
    /// <summary>
    /// Accepts one-character entries; an empty or missing entry yields the fallback.
    /// </summary>
    public string GetFreeText()
    {
        if (localizedTitles != null && localizedTitles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()] != null && localizedTitles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()].Length > 0)
        {
            return TextParsingUtils.NormalizeColorTags(TextParsingUtils.NormalizeQuoteTokens(TextParsingUtils.ResolveSlotBlock(localizedTitles[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
        }
        return "ssfree";
    }
    public enum MessageState
    {
        start = 0,
        done = 1
    }
}
