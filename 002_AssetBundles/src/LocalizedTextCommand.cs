/*
 * Builds a story step from one command string: the constructor marks its kind as setVar and pulls
 * out a variable name, an array of per-language values and an optional ignoreprefs number through
 * TextParsingUtils. The many LocalizedText methods all return the value for the language currently
 * chosen in LanguageManager, so the text follows language changes on each call. A two-value state
 * moves from start to done through Advance, and the overrides report that state, compare it with
 * StepIndex and say the step does not wait for input.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class LocalizedTextCommand : StoryStep3
{
    /// <summary>
    /// Stays 0 unless the command text contains "ignoreprefs", in which case it holds the number
    /// ParseFirstIntToken reads at the "ignoreprefs(" marker.
    /// </summary>
    public int IgnorePrefsValue;
    /// <summary>
    /// Indexed by the selected language's enum value, so entry order must match that enum; an array
    /// shorter than that index makes every LocalizedText call throw IndexOutOfRangeException.
    /// </summary>
    private string[] localizedValues;

    public enum CommandState
    {
        start,
        done
    }

    /// <summary>
    /// Defaults to start, the enum's zero value, until Advance moves it.
    /// </summary>
    public CommandState State;

    /// <summary>
    /// Reads the language on each call instead of caching it, so switching language changes the
    /// next result; every LocalizedText method shares this body.
    /// </summary>
    public string LocalizedText1()
    {
        return localizedValues[(int) LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string LocalizedText2()
    {
        return localizedValues[(int) LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string LocalizedText3()
    {
        return localizedValues[(int) LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string LocalizedText4()
    {
        return localizedValues[(int) LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string LocalizedText5()
    {
        return localizedValues[(int) LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    /// <summary>
    /// With the default count of 1 a start step becomes done; once done, further calls are ignored,
    /// so the step never goes back to start.
    /// </summary>
    public override void Advance(int count = 1)
    {
        if (!IsDone())
        {
            State += count;
        }
    }

    public string LocalizedText6()
    {
        return localizedValues[(int) LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string LocalizedText7()
    {
        return localizedValues[(int) LanguageManager.SharedInstance.GetSelectedLanguage()];
    }


    public string VariableName = "";

    public LocalizedTextCommand(string commandText)
    {
        Kind = StepKind.setVar;
        // Overwrites the empty default from the field initializer, which runs before this
        // constructor body.
        VariableName = TextParsingUtils.ExtractTokenText(commandText, "set(", ')', true);
        // ExtractTokenText is given the "value(" marker and ')' and its result goes to
        // ParseLocalizedEntries, whose array becomes localizedValues; nothing here checks its
        // length, so a short array only fails when a LocalizedText method indexes it.
        localizedValues = TextParsingUtils.ParseLocalizedEntries(TextParsingUtils.ExtractTokenText(commandText, "value(", ')', false), false);
        // string.Contains is a case-sensitive ordinal check, so the marker in any other casing is
        // not matched and IgnorePrefsValue stays 0.
        if (commandText.Contains("ignoreprefs"))
        {
            IgnorePrefsValue = TextParsingUtils.ParseFirstIntToken(commandText, "ignoreprefs(", ')', true);
        }
    }

    public string LocalizedText8()
    {
        return localizedValues[(int) LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string LocalizedText9()
    {
        return localizedValues[(int) LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    /// <summary>
    /// Returns the enum member's name, "start" or "done".
    /// </summary>
    public override string GetStateName()
    {
        return State.ToString();
    }

    public string LocalizedText10()
    {
        return localizedValues[(int) LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string LocalizedText11()
    {
        return localizedValues[(int) LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string LocalizedText12()
    {
        return localizedValues[(int) LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string LocalizedText13()
    {
        return localizedValues[(int) LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string LocalizedText14()
    {
        return localizedValues[(int) LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string LocalizedText15()
    {
        return localizedValues[(int) LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string LocalizedText16()
    {
        return localizedValues[(int) LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string LocalizedText17()
    {
        return localizedValues[(int) LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    /// <summary>
    /// StepIndex is cast to the enum, so a StepIndex of 0 matches start and 1 matches done.
    /// </summary>
    public override bool IsAtCheckpoint()
    {
        return State == (CommandState) StepIndex;
    }

    /// <summary>
    /// Advance checks this before changing State, which is what stops it at done.
    /// </summary>
    public override bool IsDone()
    {
        return State == CommandState.done;
    }

    public string LocalizedText18()
    {
        return localizedValues[(int) LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string LocalizedText19()
    {
        return localizedValues[(int) LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string LocalizedText20()
    {
        return localizedValues[(int) LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string LocalizedText21()
    {
        return localizedValues[(int) LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string LocalizedText22()
    {
        return localizedValues[(int) LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string LocalizedText23()
    {
        return localizedValues[(int) LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string LocalizedText24()
    {
        return localizedValues[(int) LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string LocalizedText25()
    {
        return localizedValues[(int) LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string LocalizedText26()
    {
        return localizedValues[(int) LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string LocalizedText27()
    {
        return localizedValues[(int) LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string LocalizedText28()
    {
        return localizedValues[(int) LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string LocalizedText29()
    {
        return localizedValues[(int) LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string LocalizedText30()
    {
        return localizedValues[(int) LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string LocalizedText31()
    {
        return localizedValues[(int) LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string LocalizedText32()
    {
        return localizedValues[(int) LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string LocalizedText33()
    {
        return localizedValues[(int) LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    public string LocalizedText34()
    {
        return localizedValues[(int) LanguageManager.SharedInstance.GetSelectedLanguage()];
    }


    /// <summary>
    /// Always false whatever State holds, so this step never reports itself as waiting for input.
    /// </summary>
    public override bool WaitsForInput()
    {
        return false;
    }

    public string LocalizedText35()
    {
        return localizedValues[(int) LanguageManager.SharedInstance.GetSelectedLanguage()];
    }

    /// <summary>
    /// Same body as LocalizedText1; every accessor gives identical output for the same selected
    /// language.
    /// </summary>
    public string LocalizedText36()
    {
        return localizedValues[(int) LanguageManager.SharedInstance.GetSelectedLanguage()];
    }
}
