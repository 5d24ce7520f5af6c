/*
 * Builds one ink story step that offers the player choices. The constructor separates hint tags
 * from the other tags and builds a localized entry for each ink choice. It also splits the step's
 * own JSON text into a body string and a meta string for each language. The log-entry builders
 * read those arrays and the choice list by the selected language, and rank the speaker against a
 * chat message's icons. A DialogState field, moved forward by Advance, drives IsDone,
 * WaitsForInput and IsAtCheckpoint.
 */
using Ink.Runtime;
using System;
using System.Collections.Generic;

public class StoryChoiceNode : StoryStep3
{
    /// <summary>
    /// Advance moves through these stages in declaration order, so their numeric values matter;
    /// IsAtCheckpoint also compares them to StepIndex.
    /// </summary>
    public enum DialogState
    {
        show = 0,
        waitForInput = 1,
        executeChoice = 2,
        hide = 3,
        done = 4,
    }

    /// <summary>
    /// Stays -1 until OnUpdate stores a value; GetStepIndex returns it.
    /// </summary>
    private int currentStepIndex = -1;
    /// <summary>
    /// Both arrays hold one entry per language index and are read with the selected language cast
    /// to int.
    /// </summary>
    private string[] texts;
    private string[] metaTexts;
    public StoryStepChoiceMeta Style;
    public StoryChoiceNode.DialogState State;
    public List<LocalizedTextTable> choices = new List<LocalizedTextTable>();
    public string Title = "";
    public string Speaker = "";
    public string Caption = "";

    public StoryChoiceNode(string json, List<string> tags, List<Choice> inkChoices)
    {
        // Tags starting with "hint" go to their own list in order, so the n-th hint tag pairs with
        // the n-th choice below.
        List<string> tagsWithoutHints = new List<string>();
        List<string> hintTags = new List<string>();
        string[] strings;
        for (int tagIndex = 0; tagIndex < tags.Count; tagIndex++)
        {
            if (!tags[tagIndex].StartsWith("hint"))
            {
                tagsWithoutHints.Add(tags[tagIndex]);
            }
            else
            {
                hintTags.Add(tags[tagIndex]);
            }
        }

        Kind = StoryStep3.StepKind.chatMessage;
        Title = TextParsingUtils.TakeSfxEntry(tagsWithoutHints);
        Speaker = TextParsingUtils.FindStoryItemEntry(tagsWithoutHints);
        Caption = TextParsingUtils.FindStoryItemImageEntry(tagsWithoutHints);
        choices = new List<LocalizedTextTable>();

        for (int choiceIndex = 0; choiceIndex < inkChoices.Count; choiceIndex++)
        {
            LocalizedTextTable choice = new LocalizedTextTable();
            // A static index shared across nodes marks which choice is ready; it is reset to -1
            // after the loop, so the mark is used up by this node.
            if (choiceIndex == IdentifiedChoice.ChoiceIdIndex)
            {
                choice.IsReady = true;
            }
            choice.CurrentChoice = inkChoices[choiceIndex];
            choice.Entries = TextParsingUtils.ParseLocalizedEntries(inkChoices[choiceIndex].text, false);
            choice.TrimBeforeColon();
            // If mapping a hint throws, the exception is logged and the choice is still added,
            // without LastIndex set here.
            try
            {
                // Hints apply only when ResetCount is exactly 1 and a hint tag exists at this
                // position; choices beyond the hint count get none.
                if (1 == StoryStep3.ResetCount && choiceIndex < hintTags.Count)
                {
                    choice.LastIndex = TextParsingUtils.MapHintKeyToIndex(hintTags[choiceIndex]);
                }
            }
            catch (Exception ex)
            {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            choices.Add(choice);
        }

        IdentifiedChoice.ChoiceIdIndex = -1;
        strings = TextParsingUtils.ParseLocalizedEntries(json, true);
        texts = new string[32];
        metaTexts = new string[32];
        for (int languageIndex = 0; languageIndex < 32; languageIndex++)
        {
            // Each language string goes through pilcrow, Arabic punctuation and color-tag
            // normalization, then is split at a colon into body text (index 0) and meta text
            // (index 1); escaped quotes in the body become plain quotes.
            string[] textAndMeta = TextParsingUtils.SplitColonPair(TextParsingUtils.NormalizeColorTags(TextParsingUtils.NormalizeArabicPunctuation(TextParsingUtils.ResolvePilcrowBlock(strings[languageIndex]))));
            metaTexts[languageIndex] = textAndMeta[1];
            if (textAndMeta[0].Contains("\\\""))
            {
                texts[languageIndex] = textAndMeta[0].Replace("\\\"", "\"");
            }
            else
            {
                texts[languageIndex] = textAndMeta[0];
            }
        }

        // A language with body text but no meta borrows the meta of the first language that has
        // one; for example, if language 0 has meta and language 5 has only text, language 5 gets
        // language 0's meta. Languages with neither stay empty.
        for (int languageIndex = 0; languageIndex < 32; languageIndex++)
        {
            if (metaTexts[languageIndex].Length == 0 && texts[languageIndex].Length != 0)
            {
                for (int innerIndex = 0; innerIndex < 32; innerIndex++)
                {
                    if (metaTexts[innerIndex].Length != 0)
                    {
                        metaTexts[languageIndex] = metaTexts[innerIndex];
                        break;
                    }
                }
            }
        }
    }

    public override void OnUpdate(int value) { currentStepIndex = value; }

    public RewardSheetLoader BuildOptionLogEntry(StoryChatMessage message, int choiceIndex)
    {
        RewardSheetLoader entry = new RewardSheetLoader();
        // An index inside the list uses that choice's localized string and marks the entry active;
        // otherwise the step's own body text is logged as inactive.
        if (choices.Count > choiceIndex)
        {
            entry.FirstText = choices[choiceIndex].GetLocalizedStringQuinary();
            entry.IsActive = true;
        }
        else
        {
            entry.FirstText = GetPrimaryDefault();
            entry.IsActive = false;
        }
        entry.SecondText = GetSecondaryDefault();
        entry.ThirdText = Speaker;
        entry.FourthText = Caption;
        entry.FifthText = System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
        entry.Rank = 2;
        // Level is 0 for the player's icon, 2 for the system icon and 1 for anyone else; it is
        // left unset when no message is given.
        if (message != null)
        {
            if (message.PlayerIcon.Equals(Speaker))
            {
                entry.Level = 0;
            }
            else if (message.SystemIcon.Equals(Speaker))
            {
                entry.Level = 2;
            }
            else
            {
                entry.Level = 1;
            }
        }
        return entry;
    }

    public override int GetStepIndex() { return currentStepIndex; }

    /// <summary>
    /// True when State's numeric value equals StepIndex; for example, StepIndex 1 matches
    /// waitForInput.
    /// </summary>
    public override bool IsAtCheckpoint() { return (int) State == StepIndex; }

    public void RemoveChoicesAtEnd(int choicesToRemove)
    {
        if (choicesToRemove > 0)
        {
            // Requires strictly more choices than requested, so at least one remains; with 3
            // choices, removing 2 leaves 1, while removing 3 does nothing.
            if (choices.Count > choicesToRemove)
            {
                choices.RemoveRange(choices.Count - choicesToRemove, choicesToRemove);
            }
        }
        else
        {
            AppUtilities.DiscardNoticeJ("StoryStepDialogPlayerCharacter.RemoveChoiceAtEnd - _choicesToRemove is <= 0.");
        }
    }

    public string GetPrimaryDefault()
    {
        return texts[(int) LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetSecondaryDefault()
    {
        return metaTexts[(int) LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    /// <summary>
    /// Returns the body text, the same value as GetPrimaryDefault, not the meta text.
    /// </summary>
    public string GetSecondaryFallback()
    {
        return texts[(int) LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    /// <summary>
    /// Fills the same fields as BuildOptionLogEntry but always uses the step's own text and leaves
    /// IsActive untouched.
    /// </summary>
    public RewardSheetLoader BuildTimedLogEntry(StoryChatMessage message)
    {
        RewardSheetLoader entry = new RewardSheetLoader();
        entry.FirstText = GetPrimaryDefault();
        entry.SecondText = GetSecondaryDefault();
        entry.ThirdText = Speaker;
        entry.FourthText = Caption;
        entry.FifthText = System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
        entry.Rank = 2;
        if (message != null)
        {
            if (message.PlayerIcon.Equals(Speaker))
            {
                entry.Level = 0;
            }
            else if (message.SystemIcon.Equals(Speaker))
            {
                entry.Level = 2;
            }
            else
            {
                entry.Level = 1;
            }
        }
        return entry;
    }

    public override bool IsDone() { return State == DialogState.done; }

    public override bool WaitsForInput() { return State == DialogState.waitForInput; }

    public override string GetStateName() { return State.ToString(); }

    /// <summary>
    /// Adds steps to State's numeric value, so Advance() from show gives waitForInput and
    /// Advance(2) from waitForInput gives hide; once State is done, calls change nothing.
    /// </summary>
    public override void Advance(int steps = 1)
    {
        if (!IsDone())
        {
            State += steps;
        }
    }
}
