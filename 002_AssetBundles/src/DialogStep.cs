/*
 * A dialog story step built from Ink text, tags and choices. The constructor removes a "bubble"
 * tag and splits the other tags into hint tags and the rest. From the rest it reads two emotions
 * and one more text value. It wraps each Ink choice in a LocalizedTextTable and splits the line's
 * localized text into 32 primary/secondary pairs, one per language slot. Advance moves State
 * through DialogState until done, and WaitsForInput is true only at waitForInput. The many getters
 * all index the primary or secondary array by the selected language. The Remove* methods trim
 * choices from the end of the list.
 */
using System;
using System.Collections.Generic;
using Ink.Runtime;
using UnityEngine;

public class DialogStep : StoryStep3
{
	public enum DialogState
	{
		show = 0,
		waitForEnvmove = 1,
		showCharacter = 2,
		waitForInput = 3,
		executeChoice = 4,
		hide = 5,
		done = 6
	}

	private string[] primaryTexts;

	private string[] secondaryTexts;

	/// <summary>
	/// Stays -1 until OnUpdate records an index; GetStepIndex returns it.
	/// </summary>
	private int updateIndex = -1;

	public StoryStepChoiceMeta LineSettings;

	public string SpeakerEmotion;

	public string PortraitEmotion;

	public DialogState State;

	public List<LocalizedTextTable> Choices;

	public string DialogText;

	public bool BubbleStyle;

	public void RemoveLastChoices(int count)
	{
		// A non-positive count only logs a notice and removes nothing.
		if (count <= 0)
		{
			AppUtilities.DiscardNoticeJ("usyncs");
		}
		else if (Choices.Count > count)
		{
			Choices.RemoveRange(Choices.Count - count, count);
		}
	}

	public void RemoveTrailingChoices(int count)
	{
		if (count <= 0)
		{
			AppUtilities.DiscardNoticeJ("string_not_found");
		}
		else if (Choices.Count > count)
		{
			Choices.RemoveRange(Choices.Count - count, count);
		}
	}

	public override void OnUpdate(int index)
	{
		updateIndex = index;
	}

	public void DropTrailingChoices(int count)
	{
		if (count <= 0)
		{
			AppUtilities.DiscardNoticeJ("XXX");
		}
		else if (Choices.Count > count)
		{
			Choices.RemoveRange(Choices.Count - count, count);
		}
	}

	public string GetSecondaryText()
	{
		// The selected language's integer value is used as the slot and must be below 32, the size
		// the constructor gives both arrays.
		return secondaryTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
	}

	public void RemoveSocialChoices(int count)
	{
		if (count <= 0)
		{
			AppUtilities.DiscardNoticeE("socialcollectedcardopenv2");
		}
		else if (Choices.Count > count)
		{
			Choices.RemoveRange(Choices.Count - count, count);
		}
	}

	public string GetSecondaryTextAlt()
	{
		return secondaryTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
	}

	public override void Advance(int steps = 1)
	{
		if (!IsDone())
		{
			// The sum is not clamped: advancing from hide (5) by 2 gives 7, which IsDone does not
			// treat as done.
			State += steps;
		}
	}

	public string GetSecondaryTextIndexed()
	{
		return secondaryTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
	}

	public string GetPrimaryText()
	{
		return primaryTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
	}

	public string GetPrimaryTextSelected()
	{
		return primaryTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
	}

	public string GetPrimaryTextLanguage()
	{
		return primaryTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
	}

	public string GetPrimaryTextGroup()
	{
		return primaryTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
	}

	public override bool IsDone()
	{
		return State == DialogState.done;
	}

	public string GetSecondaryTextMode()
	{
		return secondaryTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
	}

	public string GetSecondaryTextSelected()
	{
		return secondaryTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
	}

	public DialogStep(string text, List<string> tags, List<Choice> choices)
	{
		EmotionType emotion = EmotionType.neutral;
		SpeakerEmotion = emotion.ToString();
		emotion = EmotionType.neutral;
		PortraitEmotion = emotion.ToString();
		Choices = new List<LocalizedTextTable>();
		DialogText = "";
		// The tag is removed from the caller's own list; List.Remove drops only its first
		// occurrence.
		if (tags.Contains("bubble"))
		{
			BubbleStyle = true;
			tags.Remove("bubble");
		}
		List<string> otherTags = new List<string>();
		List<string> hintTags = new List<string>();
		// Tags starting with "hint" go to hintTags, one per choice in order. The rest are parsed
		// below.
		for (int i = 0; i < tags.Count; i++)
		{
			if (!tags[i].StartsWith("hint"))
			{
				otherTags.Add(tags[i]);
			}
			else
			{
				hintTags.Add(tags[i]);
			}
		}
		Kind = StepKind.dialogPlayerCharacter;
		// Called twice on the same list in this order: the first result becomes SpeakerEmotion and
		// the second PortraitEmotion.
		emotion = TextParsingUtils.TakeEnumEntryPair(otherTags);
		SpeakerEmotion = emotion.ToString();
		emotion = TextParsingUtils.TakeEnumEntryPair(otherTags);
		PortraitEmotion = emotion.ToString();
		DialogText = TextParsingUtils.TakeSfxEntry(otherTags);
		// Replaces the list created above, so choices always start empty here.
		Choices = new List<LocalizedTextTable>();
		for (int j = 0; j < choices.Count; j++)
		{
			LocalizedTextTable choiceTable = new LocalizedTextTable();
			// The choice at the static IdentifiedChoice.ChoiceIdIndex is flagged ready. The index
			// is reset to -1 after the loop, so the mark applies to this step only.
			if (j == IdentifiedChoice.ChoiceIdIndex)
			{
				choiceTable.IsReady = true;
			}
			choiceTable.CurrentChoice = choices[j];
			choiceTable.Entries = TextParsingUtils.ParseLocalizedEntries(choices[j].text, false);
			choiceTable.TrimBeforeColon();
			try
			{
				// Hints pair with choices by position, the j-th hint with the j-th choice, and
				// only when ResetCount is 1. A failure is logged and the choice is still added.
				if (1 == ResetCount && j < hintTags.Count)
				{
					choiceTable.LastIndex = TextParsingUtils.MapHintKeyToIndex(hintTags[j]);
				}
			}
			catch (Exception ex)
			{
				AppUtilities.LogExceptionWithPrefix(ex);
			}
			Choices.Add(choiceTable);
		}
		IdentifiedChoice.ChoiceIdIndex = -1;
		// The result is indexed 0 to 31 below, so it must hold at least 32 entries.
		string[] localizedEntries = TextParsingUtils.ParseLocalizedEntries(text, true);
		primaryTexts = new string[32];
		secondaryTexts = new string[32];
		for (int k = 0; k < 32; k++)
		{
			// Each entry is resolved, punctuation- and color-normalized, then split at a colon:
			// part 0 becomes the primary text and part 1 the secondary.
			string[] textPair = TextParsingUtils.SplitColonPair(TextParsingUtils.NormalizeColorTags(TextParsingUtils.NormalizeArabicPunctuation(TextParsingUtils.ResolvePilcrowBlock(localizedEntries[k]))));
			secondaryTexts[k] = textPair[1];
			// Escaped quotes are unescaped only in the primary text.
			if (textPair[0].Contains("\\\""))
			{
				primaryTexts[k] = textPair[0].Replace("\\\"", "\"");
			}
			else
			{
				primaryTexts[k] = textPair[0];
			}
		}
		// A language with primary text but empty secondary text borrows the secondary text of the
		// first language that has one. For example, if slot 0 holds "Anna" and slot 5 has a line
		// but no secondary text, slot 5 gets "Anna". Slots with empty primary text keep their
		// empty secondary text.
		for (int l = 0; l < 32; l++)
		{
			if (secondaryTexts[l].Length != 0 || primaryTexts[l].Length == 0)
			{
				continue;
			}
			for (int m = 0; m < 32; m++)
			{
				if (secondaryTexts[m].Length != 0)
				{
					secondaryTexts[l] = secondaryTexts[m];
					break;
				}
			}
		}
	}

	public string GetSecondaryTextCaen()
	{
		return secondaryTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
	}

	public override string GetStateName()
	{
		return State.ToString();
	}

	public void RemoveExcessChoices(int count)
	{
		// The threshold here is 1, not 0, so count 1 also only logs a notice.
		if (count <= 1)
		{
			AppUtilities.DiscardNoticeE("OnRequestCheckForUpdatesException");
		}
		else if (Choices.Count > count)
		{
			Choices.RemoveRange(Choices.Count - count, count);
		}
	}

	public override bool WaitsForInput()
	{
		return State == DialogState.waitForInput;
	}

	public string GetSecondaryTextHumanized()
	{
		return secondaryTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
	}

	public string GetSecondaryTextTitle()
	{
		return secondaryTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
	}

	public void RemoveChoiceAtEnd(int count)
	{
		if (count <= 0)
		{
			AppUtilities.DiscardNoticeJ("StoryStepDialogPlayerCharacter.RemoveChoiceAtEnd - _choicesToRemove is <= 0.");
		}
		else if (Choices.Count > count)
		{
			Choices.RemoveRange(Choices.Count - count, count);
		}
	}

	public override int GetStepIndex()
	{
		return updateIndex;
	}

	public override bool IsAtCheckpoint()
	{
		// Compares the state's integer value with the inherited StepIndex.
		return (int)State == StepIndex;
	}

	public string GetSecondaryTextPhase()
	{
		return secondaryTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
	}

	public void RemoveExcessChoicesOnline(int count)
	{
		// As in RemoveExcessChoices, count 1 only logs a notice.
		if (count <= 1)
		{
			AppUtilities.DiscardNoticeE("onlineresourcesbody");
		}
		else if (Choices.Count > count)
		{
			Choices.RemoveRange(Choices.Count - count, count);
		}
	}

	public string GetSecondaryTextBhdb()
	{
		return secondaryTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
	}

	public string GetSecondaryTextLabel()
	{
		return secondaryTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()];
	}
}
