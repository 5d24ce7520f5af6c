using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lazily created singleton. Both lists stay empty until LoadNewlineWordLists runs, so IsOffensive
/// returns false for everything before that.
/// </summary>
public class ProfanityFilter
{
    public static ProfanityFilter Instance
    {
        get
        {
            if (instance == null)
                instance = new ProfanityFilter();
            return instance;
        }
    }

    static ProfanityFilter instance;

    public List<string> WordList = new List<string>();
    public List<string> SecondaryWordList = new List<string>();

    Language currentLanguage;

    public void LoadNewlineWordLists(Language language)
    {
        try
        {
            string bad_words_string;

            // For none, the primary list is emptied and currentLanguage is kept, so only the
            // English list applies. The language already loaded keeps its list.
            if (language == Language.none)
                WordList = new();
            else if (language != currentLanguage || WordList.Count == 0)
            {
                bad_words_string = AssetsManager.Instance.profileDataAsset.FindOffensiveWordsByType(language).text;
                WordList = AppUtilities.SplitLinesTrimmed(bad_words_string, '\n');
                currentLanguage = language;
            }

            // The English list is loaded only once and is then shared by every language.
            if (SecondaryWordList.Count == 0)
            {
                bad_words_string = AssetsManager.Instance.profileDataAsset.FindOffensiveWordsByType(Language.en).text;
                SecondaryWordList = AppUtilities.SplitLinesTrimmed(bad_words_string, '\n');
            }
        }
        catch (Exception ex)
        {
            // A failure is logged and swallowed, leaving the lists as they were when it was
            // thrown.
            AppUtilities.LogExceptionWithPrefix(ex);
        }
    }

    public bool IsOffensive(string input, Language language)
    {
        if (string.IsNullOrEmpty(input))
            return false;

        string clean_words_string = input;

        // We don't need special characters
        string special_characters = "……()¿¡.,-+?!¿¡_)(*&^@\"'|:;[]{}\\`~1234567890—–«»’”“„‟″";
		// Each listed character, digits included, becomes a space so punctuation acts as a word
		// boundary: "bad!word" becomes "bad word", "abc123" becomes "abc   ".
		for (int i = 0; i < special_characters.Length; i++)
		{
			clean_words_string = clean_words_string.Replace(special_characters[i].ToString() ?? "", " ");
		}
        
        // Only whole space-bounded words match, so "xbadx" does not match "bad". Only the input is
        // lowercased, so list entries must already be lowercase.
        for (int i = 0; i < WordList.Count; i++)
        {
            if (clean_words_string.ToLowerInvariant().Equals(WordList[i])) // Whole expression match
            {
                AppUtilities.DiscardNoticeB("OffensiveWordsManager.IsOffensive() true for word " + WordList[i] + " and input " + clean_words_string);
                return true;
            }
            if (clean_words_string.ToLowerInvariant().Contains(" " + WordList[i] + " ")) // The expression has that word as a substring in the middle
            {
                AppUtilities.DiscardNoticeB("OffensiveWordsManager.IsOffensive() true for word " + WordList[i] + " and input " + clean_words_string);
                return true;
            }
            if (clean_words_string.ToLowerInvariant().StartsWith(WordList[i] + " ")) // The expression has that word as a start of a substing
            {
                AppUtilities.DiscardNoticeB("OffensiveWordsManager.IsOffensive() true for word " + WordList[i] + " and input " + clean_words_string);
                return true;
            }
            if (clean_words_string.ToLowerInvariant().EndsWith(" " + WordList[i])) // The expression has that word as an end of a substing
            {
                AppUtilities.DiscardNoticeB("OffensiveWordsManager.IsOffensive() true for word " + WordList[i] + " and input " + clean_words_string);
                return true;
            }
        }

        // The English list is checked after the language list and only if that list had no match.
        for (int i = 0; i < SecondaryWordList.Count; i++)
        {
            if (clean_words_string.ToLowerInvariant().Equals(SecondaryWordList[i])) // Whole expression match
            {
                AppUtilities.DiscardNoticeB("OffensiveWordsManager.IsOffensive() true for word " + SecondaryWordList[i] + " and input " + clean_words_string);
                return true;
            }
            if (clean_words_string.ToLowerInvariant().Contains(" " + SecondaryWordList[i] + " ")) // The expression has that word as a substring in the middle
            {
                AppUtilities.DiscardNoticeB("OffensiveWordsManager.IsOffensive() true for word " + SecondaryWordList[i] + " and input " + clean_words_string);
                return true;
            }
            if (clean_words_string.ToLowerInvariant().StartsWith(SecondaryWordList[i] + " ")) // The expression has that word as a start of a substing
            {
                AppUtilities.DiscardNoticeB("OffensiveWordsManager.IsOffensive() true for word " + SecondaryWordList[i] + " and input " + clean_words_string);
                return true;
            }
            if (clean_words_string.ToLowerInvariant().EndsWith(" " + SecondaryWordList[i])) // The expression has that word as an end of a substing
            {
                AppUtilities.DiscardNoticeB("OffensiveWordsManager.IsOffensive() true for word " + SecondaryWordList[i] + " and input " + clean_words_string);
                return true;
            }
        }

        return false;
    }
}
