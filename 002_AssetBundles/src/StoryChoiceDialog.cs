/*
 * Builds one dialog step from story text, its choices and tags, keeping a 32-slot text and
 * speaking-avatar table that is read back by the selected language's index. The constructor parses
 * everything up front, pairing hint tags with choices by position. After that, the base step
 * interface only moves CurrentState forward through DialogState, and callers can trim choices from
 * the end of the list.
 */
using System;
using System.Collections.Generic;
using Ink.Runtime;

public class StoryChoiceDialog : StoryStep3
{
    /// <summary>
    /// The order of these members matters, because Advance adds to the state numerically and
    /// IsAtCheckpoint compares its integer value, from show = 0 to done = 5.
    /// </summary>
    public enum DialogState
    {
        show,
        showDialog,
        waitForInput,
        executeChoice,
        hide,
        done
    }

    /// <summary>
    /// Stays -1 until OnUpdate sets it.
    /// </summary>
    private int stepIndex = -1;
    private string[] texts;
    private string[] speakingAvatars;

    public List<LocalizedTextTable> Choices = new List<LocalizedTextTable>();
    public DialogState CurrentState;
    public string HintText = "";

    public StoryStepChoiceMeta Presenter;
    
    public bool UseBubble;
    
    public StoryChoiceDialog(string text, List<Choice> choices, List<string> tags)
    {            
        Kind = StepKind.dialogNarrator;

        // The "bubble" tag is removed from the caller's own list, not from a copy.
        if (tags.Contains("bubble"))
        {
            UseBubble = true;
            tags.Remove("bubble");
        }

        List<string> otherTags = new List<string>();
        List<string> hintTags = new List<string>();
        
        // Tags starting with "hint" are kept in order so that the i-th hint tag lines up with the
        // i-th choice further down.
        for (int i = 0; i < tags.Count; ++i)
        {
            if (!tags[i].StartsWith("hint"))
            {
                otherTags.Add(tags[i]);
                continue;
            }
                
            hintTags.Add(tags[i]);
        }
        
        HintText = TextParsingUtils.TakeSfxEntry(otherTags);
        
        string[] localizedTexts = TextParsingUtils.ParseLocalizedEntries(text, true);
        
        // Both arrays hold one slot per language index, so localizedTexts must have at least 32
        // entries and each split must yield at least two parts.
        texts = new string[32];
        speakingAvatars = new string[32];
        
        for (int i = 0; i < 32; ++i)
        {
            string[] split = TextParsingUtils.SplitColonPair(
                TextParsingUtils.NormalizeColorTags
                (
                    TextParsingUtils.NormalizeArabicPunctuation
                    (
                        TextParsingUtils.ResolvePilcrowBlock(localizedTexts[i])
                    )
                )
            );
            
            speakingAvatars[i] = split[1];

            if (split[0].Contains("\\\""))
                texts[i] = split[0].Replace("\\\"", "\"");
            else
                texts[i] = split[0];
        }

        for (int i = 0; i < 32; ++i)
        {
            //There are instance where "speaking_avatar" is missing for a nonempty dialog - if dialog text isn't empty and chars is, use the default:
            if (speakingAvatars[i].Length == 0 && texts[i].Length != 0)
                for (int j = 0; j < 32; ++j)
                    if (speakingAvatars[j].Length != 0)
                    {
                        speakingAvatars[i] = speakingAvatars[j];
                        break;
                    }
        }

        Choices = new List<LocalizedTextTable>();
        for (int i = 0; i < choices.Count; i++)
        {
            LocalizedTextTable entry = new LocalizedTextTable();
            
            entry.CurrentChoice = choices[i];
            entry.Entries = TextParsingUtils.ParseLocalizedEntries(choices[i].text, false);

            entry.TrimBeforeColon();

            try
            {
                // Hints apply only when ResetCount is 1, and a failed mapping is logged while the
                // choice is still added.
                if (ResetCount == 1 && i < hintTags.Count)
                    entry.LastIndex = TextParsingUtils.MapHintKeyToIndex(hintTags[i]);
            }
            catch (Exception ex)
            {
                AppUtilities.LogExceptionWithPrefix(ex);
            }

            Choices.Add(entry);
        }
    }

    public override int GetStepIndex()
    {
        return stepIndex;
    }
    
    public override void OnUpdate(int index)
    {
        stepIndex = index;
    }

    public override void Advance(int steps = 1)
    {
        // Once the state is done, it no longer moves.
        if (IsDone())
            return;

        CurrentState += steps;
    }

    public override bool WaitsForInput()
    {
        return CurrentState == DialogState.waitForInput;
    }

    public override bool IsAtCheckpoint()
    {
        return (int)CurrentState == StepIndex;
    }

    public override bool IsDone()
    {
        return CurrentState == DialogState.done;
    }

    public override string GetStateName()
    {
        return CurrentState.ToString();
    }

    public void RemoveChoicesAtEnd(int count)
    {
        if (count > 0)
        {
            // Choices are removed only if more than count remain, so the list is never emptied:
            // with 4 choices and a count of 2, the first 2 stay, but with 2 choices nothing is
            // removed.
            if (Choices.Count > count)
                Choices.RemoveRange(Choices.Count - count, count);
        }
        else
        {
            AppUtilities.DiscardNoticeE("");
        }
    }

    public void RemoveChoicesAtEndStrict(int count)
    {
        // Same as RemoveChoicesAtEnd, except that a count of 1 also goes to the notice branch.
        if (count > 1)
        {
            if (Choices.Count > count)
                Choices.RemoveRange(Choices.Count - count, count);
        }
        else
        {
            AppUtilities.DiscardNoticeE("");
        }
    }

    public string GetText()
    {
        // The selected language's numeric value is the slot index, so it must fall between 0 and
        // 31.
        return texts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetSpeakingAvatar()
    {
        return speakingAvatars[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }
}
