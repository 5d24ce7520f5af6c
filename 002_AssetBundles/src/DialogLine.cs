/*
 * A story dialog step that holds one line of text and one voice entry for each of 32 language
 * slots. It also holds face and body expression names, a sound tag, a flags entry and a bubble
 * marker taken from the line's tags. The constructor runs each localized entry through the
 * TextParsingUtils resolve and normalize calls, then splits it on a colon into text and voice.
 * After that, it fills missing voice entries from other languages. Each getter returns the entry
 * at the integer value of the language currently selected in LanguageManager.SharedInstance.
 * Advance moves CurrentPhase through show, waitForEnvmove, showCharacter, waitForInput, hide and
 * done.
 */
using System.Collections.Generic;

public class DialogLine : StoryStep3
{
    /// <summary>
    /// Holds an EmotionType name. The constructor sets it to neutral and then replaces it with the
    /// first emotion taken from the tag copy.
    /// </summary>
    public string FaceExpression;

    public string BodyExpression;

    /// <summary>
    /// Set from FindStoryCharEntry on the tag copy. It is a string, not a set of bit flags.
    /// </summary>
    public string Flags;

    public string Tag;

    /// <summary>
    /// Always 32 entries after construction, indexed by the selected language's integer value. Text
    /// and voice slots line up index for index.
    /// </summary>
    private string[] textLines;

    private string[] voiceLines;

    /// <summary>
    /// Starts at show (0) because it is an enum field. It advances by integer addition, and done
    /// (5) is the end state.
    /// </summary>
    public DialogPhase CurrentPhase;

    /// <summary>
    /// Set only when the tag list contains "bubble".
    /// </summary>
    public bool IsBubble;

    /// <summary>
    /// Reads voiceLines at the selected language's integer index. The arrays have 32 slots, so a
    /// language value of 32 or more throws IndexOutOfRangeException.
    /// </summary>
    public string GetVoiceLine01()
    {
        return this.voiceLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetVoiceLine02()
    {
        return this.voiceLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetVoiceLine03()
    {
        return this.voiceLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public override void Advance(int steps = 1)
    {
        if (!this.IsDone())
        {
            // Moves by integer value. For example, from show (0) one step gives waitForEnvmove
            // (1), and three steps give waitForInput (3). Once the phase is done, calls are
            // ignored.
            this.CurrentPhase = (DialogPhase)((int)this.CurrentPhase + steps);
        }
    }

    public string GetVoiceLine04()
    {
        return this.voiceLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    /// <summary>
    /// Returns the quote-unescaped display text for the selected language. The string may be empty
    /// if that language had no text.
    /// </summary>
    public string GetTextLine05()
    {
        return this.textLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetTextLine06()
    {
        return this.textLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetTextLine07()
    {
        return this.textLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetVoiceLine08()
    {
        return this.voiceLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetVoiceLine09()
    {
        return this.voiceLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetTextLine10()
    {
        return this.textLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetVoiceLine11()
    {
        return this.voiceLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetVoiceLine12()
    {
        return this.voiceLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetTextLine13()
    {
        return this.textLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetTextLine14()
    {
        return this.textLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetVoiceLine15()
    {
        return this.voiceLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetTextLine16()
    {
        return this.textLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetTextLine17()
    {
        return this.textLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetTextLine18()
    {
        return this.textLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetVoiceLine19()
    {
        return this.voiceLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetVoiceLine20()
    {
        return this.voiceLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    /// <summary>
    /// Gives the phase's enum name, such as "waitForInput".
    /// </summary>
    public override string GetStateName()
    {
        return this.CurrentPhase.ToString();
    }

    public string GetTextLine21()
    {
        return this.textLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetVoiceLine22()
    {
        return this.voiceLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetTextLine23()
    {
        return this.textLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetTextLine24()
    {
        return this.textLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetVoiceLine25()
    {
        return this.voiceLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetVoiceLine26()
    {
        return this.voiceLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetVoiceLine27()
    {
        return this.voiceLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetTextLine28()
    {
        return this.textLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetTextLine29()
    {
        return this.textLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetVoiceLine30()
    {
        return this.voiceLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetTextLine31()
    {
        return this.textLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetTextLine32()
    {
        return this.textLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    /// <summary>
    /// Only the done phase ends the step. The hide phase still counts as running.
    /// </summary>
    public override bool IsDone()
    {
        return this.CurrentPhase == DialogPhase.done;
    }

    public string GetVoiceLine33()
    {
        return this.voiceLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetTextLine34()
    {
        return this.textLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetTextLine35()
    {
        return this.textLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetTextLine36()
    {
        return this.textLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetVoiceLine37()
    {
        return this.voiceLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetTextLine38()
    {
        return this.textLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetTextLine39()
    {
        return this.textLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetVoiceLine40()
    {
        return this.voiceLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetVoiceLine41()
    {
        return this.voiceLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetTextLine42()
    {
        return this.textLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetTextLine43()
    {
        return this.textLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetTextLine44()
    {
        return this.textLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetVoiceLine45()
    {
        return this.voiceLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetVoiceLine46()
    {
        return this.voiceLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetVoiceLine47()
    {
        return this.voiceLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetTextLine48()
    {
        return this.textLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    /// <summary>
    /// Compares the phase's integer position (show 0 through done 5) with StepIndex. For example,
    /// StepIndex 3 matches the waitForInput phase.
    /// </summary>
    public override bool IsAtCheckpoint()
    {
        return (int)this.CurrentPhase == base.StepIndex;
    }

    /// <summary>
    /// Expects a definition holding at least 32 localized entries, and a tag list that may contain
    /// the marker "bubble", emotion entries, a sound entry and a story character entry.
    /// </summary>
    public DialogLine(string definition, List<string> tags)
    {
        // The neutral values are set first, but both are overwritten later in this constructor by
        // TakeEnumEntryPair.
        this.FaceExpression = EmotionType.neutral.ToString();
        this.BodyExpression = EmotionType.neutral.ToString();
        this.Tag = "";
        if (tags.Contains("bubble"))
        {
            this.IsBubble = true;
            // This removes "bubble" from the caller's own list, not from a copy. The caller sees
            // that entry disappear after construction.
            tags.Remove("bubble");
        }
        // The parsing helpers below read from this copy, so nothing they do to their list reaches
        // the caller's list.
        List<string> tagsCopy = new List<string>();
        for (int i = 0; i < tags.Count; i++)
        {
            tagsCopy.Add(tags[i]);
        }
        base.Kind = StepKind.dialogNonPlayerCharacter;
        // The order of these calls matters: the first emotion taken becomes the face expression,
        // and the second becomes the body expression.
        EmotionType emotion = TextParsingUtils.TakeEnumEntryPair(tagsCopy);
        this.FaceExpression = emotion.ToString();
        emotion = TextParsingUtils.TakeEnumEntryPair(tagsCopy);
        this.BodyExpression = emotion.ToString();
        this.Tag = TextParsingUtils.TakeSfxEntry(tagsCopy);
        this.Flags = TextParsingUtils.FindStoryCharEntry(tagsCopy);
        // Only indexes 0 through 31 are read below, so fewer than 32 entries would throw.
        string[] localizedEntries = TextParsingUtils.ParseLocalizedEntries(definition, true);
        this.textLines = new string[32];
        this.voiceLines = new string[32];
        for (int j = 0; j < 32; j++)
        {
            // Each entry goes through ResolvePilcrowBlock, then NormalizeArabicPunctuation, then
            // NormalizeColorTags. SplitColonPair then gives element 0 as display text and element
            // 1 as voice. The split result must have at least two elements, or reading index 1
            // throws.
            string[] textAndVoice = TextParsingUtils.SplitColonPair(TextParsingUtils.NormalizeColorTags(TextParsingUtils.NormalizeArabicPunctuation(TextParsingUtils.ResolvePilcrowBlock(localizedEntries[j]))));
            this.voiceLines[j] = textAndVoice[1];
            // Turns escaped quotes into plain quotes in the display text. For example, a backslash
            // followed by a quote becomes a single quote character.
            if (textAndVoice[0].Contains("\\\""))
            {
                this.textLines[j] = textAndVoice[0].Replace("\\\"", "\"");
            }
            else
            {
                this.textLines[j] = textAndVoice[0];
            }
        }
        // A language slot that has text but no voice gets the voice entry from the lowest-indexed
        // slot with a non-empty voice. For example, if slots 0 and 2 both have text but only slot
        // 2 has voice "v2", slot 0 also gets "v2".
        for (int k = 0; k < 32; k++)
        {
            // Slots with no text are left alone, even when their voice is empty. If no slot has
            // any voice, every voice slot stays empty.
            if (this.voiceLines[k].Length == 0 && this.textLines[k].Length != 0)
            {
                for (int l = 0; l < 32; l++)
                {
                    if (this.voiceLines[l].Length != 0)
                    {
                        this.voiceLines[k] = this.voiceLines[l];
                        break;
                    }
                }
            }
        }
    }
        
    /// <summary>
    /// Same lookup as the other text getters: the selected language index into the 32-slot text
    /// array.
    /// </summary>
    public string GetTextLine49()
    {
        return this.textLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetTextLine50()
    {
        return this.textLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    /// <summary>
    /// Returns the voice entry for the selected language. The constructor may have copied it from
    /// another language's slot.
    /// </summary>
    public string GetVoiceLine51()
    {
        return this.voiceLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetTextLine52()
    {
        return this.textLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetVoiceLine53()
    {
        return this.voiceLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetTextLine54()
    {
        return this.textLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetVoiceLine55()
    {
        return this.voiceLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetVoiceLine56()
    {
        return this.voiceLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetTextLine57()
    {
        return this.textLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetTextLine58()
    {
        return this.textLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetVoiceLine59()
    {
        return this.voiceLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetVoiceLine60()
    {
        return this.voiceLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetVoiceLine61()
    {
        return this.voiceLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetTextLine62()
    {
        return this.textLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetTextLine63()
    {
        return this.textLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetTextLine64()
    {
        return this.textLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string GetVoiceLine65()
    {
        return this.voiceLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    /// <summary>
    /// The only phase that reports waiting for input is waitForInput (3). Every other phase returns
    /// false.
    /// </summary>
    public override bool WaitsForInput()
    {
        return this.CurrentPhase == DialogPhase.waitForInput;
    }

    public string GetTextLine66()
    {
        return this.textLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    /// <summary>
    /// Behaves exactly like the other text getters and has the same bound of 32 language slots.
    /// </summary>
    public string GetTextLine67()
    {
        return this.textLines[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    /// <summary>
    /// The declaration order sets the integer values that Advance adds to and IsAtCheckpoint
    /// compares with StepIndex. Reordering them changes both.
    /// </summary>
    public enum DialogPhase
    {
        show,
        waitForEnvmove,
        showCharacter,
        waitForInput,
        hide,
        done
    }
}
