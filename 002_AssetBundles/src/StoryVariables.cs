/*
 * Wraps one static Ink story so the rest of the game can read and write its global variables by
 * name, and parses text lines of the form VAR name = value. One of the five story setters must
 * store the story in the shared static field before any read or write. Most accessors then go
 * through story.variablesState, catch any exception, log it through one of three AppUtilities
 * helpers and return a fixed fallback, so same-named variants differ only in fallback value and
 * logger. The line parsers drop text from the first //, find the text after =, and pull out a
 * name, quoted string, boolean word or integer. ResolvePercentTokens combines the readers to
 * replace %name% tokens in text with current variable values.
 */
using Ink.Runtime;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;


/// <summary>
/// Holds no instance state; every member is static and works on the shared story field.
/// </summary>
public class StoryVariables
{
    /// <summary>
    /// Null until a setter such as SetCurrentStory runs; while null, each variablesState access
    /// throws NullReferenceException, which the guarded methods turn into their fallback.
    /// </summary>
    private static Ink.Runtime.Story story;

    /// <summary>
    /// Returns the variable as an int, or 1 both when it is missing (the indexer gives null) and
    /// when the cast fails, since unboxing to int needs an exact boxed int, so a string or float
    /// value also gives 1.
    /// </summary>
    public static int ReadIntOrOne(string variableName)
    {
        try
        {
            if (story.variablesState[variableName] != null)
            {
                return (int)story.variablesState[variableName];
            }
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionViaInternal(e);
            return 1;
        }
        
        return 1;
    }

    /// <summary>
    /// True when the variable is missing or does not hold an int; the cast into checkResult is what
    /// makes a non-int value throw and reach the true path.
    /// </summary>
    public static bool IsIntVariableMissing(string variableName)
    {
        try
        {
            if (story.variablesState[variableName] != null)
            {
                int checkResult = (int)story.variablesState[variableName];
                return false;
            }
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionViaInternal(e);
        }
        
        return true;
    }

    /// <summary>
    /// Assigns through the variablesState indexer; any exception, including one from an unset
    /// story, is logged and swallowed, so callers never see a failure. Each Write*Variable method
    /// follows this pattern and differs only in value type and logging helper.
    /// </summary>
    public static void WriteIntVariable(string variableName, int value)
    {
        try
        {
            story.variablesState[variableName] = value;
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }
    }

    
    public StoryVariables()
    {
    }

    /// <summary>
    /// Splits value on commas and adds each item the list does not yet contain, so repeats are
    /// added once at most. Example: value "a, b,a" gives keys a, b, a; a and b are added, the
    /// second a is skipped. Does nothing when the variable is missing, is not a list, or value is
    /// null or empty; exceptions from adding are logged.
    /// </summary>
    public static void AddItemsToInkListFromZero(string variableName, string value)
    {
        try
        {
            InkList currentInkList = ReadInkList(variableName);
            if (currentInkList != null && value != null && value.Length > 0)
            {
                List<string> localKeys = SplitCommaSeparated(value);
                for (int i = 0; i < localKeys.Count; i++)
                {
                    if (!currentInkList.ContainsItemNamed(localKeys[i]))
                        currentInkList.AddItem(localKeys[i]);
                }
            }
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }
    }

    /// <summary>
    /// Same as WriteIntVariable; only the logging helper differs.
    /// </summary>
    public static void WriteIntVariableNotified(string variableName, int value)
    {
        try
        {
            story.variablesState[variableName] = value;
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionPrefixNo(e);
        }
    }

    /// <summary>
    /// Replaces the story used by every accessor; SetActiveStory, SetStoryContext,
    /// SetStoryReference and SetStoryHandle perform the same assignment.
    /// </summary>
    public static void SetCurrentStory(Story newStory)
    {
        story = newStory;
    }

    /// <summary>
    /// Returns the text between the first pair of double quotes after the first '=', or an empty
    /// string when no such pair exists or it encloses nothing. Example: VAR name = "hello" // note
    /// is cut to VAR name = "hello", '=' is at 9, the quotes at 11 and 17, so startQuote is 12 and
    /// the result is hello.
    /// </summary>
    public static string ExtractAssignedValue(string line)
    {
        // Everything from the first // is dropped, including a // that sits inside the quoted
        // value.
        if (line.Contains("//"))
        {
            int index = line.IndexOf("//");
            line = line.Substring(0, index);
        }

        if (line.Contains("//*"))
        {
            int index = line.IndexOf("//*");
            line = line.Substring(0, index);
        }
        
        // IndexOf gives -1 when there is no '=', which makes startIndex 0, so the quote scan then
        // starts at the beginning of the line.
        int startIndex = line.IndexOf("=") + 1;
        if (startIndex < 0)
            return "";

        int startQuote = -1;
        int endQuote = -1;
        for (int i = startIndex; i < line.Length; i++)
        {
            // startQuote points one past the opening quote so the substring leaves it out; the
            // next quote closes the value and ends the scan.
            if (line[i] == '"' && startQuote < 0)
                startQuote = i + 1;
            else if (line[i] == '"' && endQuote < 0 && startQuote >= 0)
            {
                endQuote = i;
                break;
            }
        }

        // An empty literal "" gives startQuote equal to endQuote and falls through to the empty
        // result.
        if (startQuote >= 0 && endQuote >= 0 && startQuote != endQuote && endQuote >= startQuote)
            return line.Substring(startQuote, endQuote - startQuote);
        else
            return "";
    }

    /// <summary>
    /// Same as WriteIntVariable; only the logging helper differs.
    /// </summary>
    public static void WriteIntVariableLogged(string variableName, int value)
    {
        try
        {
            story.variablesState[variableName] = value;
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionViaInternal(e);
        }
    }

    /// <summary>
    /// Same as WriteIntVariable.
    /// </summary>
    public static void WriteIntVariableQuiet(string variableName, int value)
    {
        try
        {
            story.variablesState[variableName] = value;
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }
    }

    /// <summary>
    /// Returns the int value, or 0 when the variable is missing or not an int.
    /// </summary>
    public static int ReadIntOrZero(string variableName)
    {
        try
        {
            if (story.variablesState[variableName] != null)
            {
                return (int)story.variablesState[variableName];
            }
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionPrefixNo(e);
            return 0;
        }
        return 0;
    }

    /// <summary>
    /// Returns the int value, 0 when the variable is missing, and 1 when reading or casting throws,
    /// for example when it holds a string.
    /// </summary>
    public static int ReadIntOrZeroElseOne(string variableName)
    {
        try
        {
            if (story.variablesState[variableName] != null)
            {
                return (int)story.variablesState[variableName];
            }
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// True only when the variable holds exactly the int 1; missing variables, other numbers and
    /// non-int values give false.
    /// </summary>
    public static bool IsIntVariableOne(string variableName)
    {
        try
        {
            if (story.variablesState[variableName] != null)
            {
                return (int)story.variablesState[variableName] == 1 ? true : false;
            }
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
            return false;
        }
        return false;
    }

    /// <summary>
    /// Same as WriteIntVariable; only the logging helper differs.
    /// </summary>
    public static void WriteIntVariableAudited(string variableName, int value)
    {
        try
        {
            story.variablesState[variableName] = value;
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionViaInternal(e);
        }
    }

    /// <summary>
    /// Splits on commas, drops every space, including spaces inside an item, and skips empty items.
    /// Example: " a, b c,,d " gives a, bc, d. Only ' ' is removed, so tabs stay. A null input
    /// throws, as Length is read directly.
    /// </summary>
    public static List<string> SplitCommaSeparated(string input)
    {
        List<string> list = new List<string>();

        var sb = new StringBuilder();
        for (int i = 0; i < input.Length; i++)
        {
            if (input[i] == ',')//comma
            {
                if (sb.Length > 0)
                    list.Add(sb.ToString());
                // Setting Length to 0 clears the builder for the next item without allocating a
                // new one.
                sb.Length = 0;
            }
            else if (input[i] != ' ')//space
                sb.Append(input[i]);
        }
        if (sb.Length > 0)
            list.Add(sb.ToString());

        return list;
    }

    /// <summary>
    /// Returns the variable as an InkList, or null when it is missing or holds another type, since
    /// the failing cast is caught here.
    /// </summary>
    public static InkList ReadInkList(string variableName)
    {
        try
        {
            if (story.variablesState[variableName] != null)
            {
                return (InkList)story.variablesState[variableName];
            }
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
            return null;
        }
        return null;
    }

    /// <summary>
    /// Returns the text between VAR and the first '=' with spaces trimmed from both ends, or an
    /// empty string when there is no '=' or the slice is all spaces. Example: VAR  foo = 5 has VAR
    /// at 0, startIndex 3 and '=' at 9, giving the slice "  foo ", which trims to foo.
    /// </summary>
    public static string ExtractVariableName(string line)
    {
        // Adding 3 skips the keyword; with no VAR, IndexOf gives -1 and startIndex becomes 2, so
        // the check below returns early only for a missing '='.
        int startIndex = line.IndexOf("VAR") + 3;
        int endIndex = line.IndexOf("=");
        if (startIndex < 0 || endIndex < 0)
            return "";

        string varName = line.Substring(startIndex, endIndex - startIndex);
        // Both indices are reused for the trim, where -1 means no non-space character was found.
        startIndex = endIndex = -1;
        for (int i = 0; i < varName.Length; i++)
        {
            if (varName[i] != ' ')
            {
                startIndex = i;
                break;
            }
        }
        
        for (int i = varName.Length - 1; i >= 0; i--)
        {
            if (varName[i] != ' ')
            {
                endIndex = i + 1;
                break;
            }
        }
        
        if (startIndex < 0 || endIndex < 0)
            return "";
        else
            return varName.Substring(startIndex, endIndex - startIndex);
    }

    /// <summary>
    /// Reads the first space-delimited word after '=' and returns false only when that word is
    /// "false" in any letter case or when there is no word; any other word, such as 0 or no,
    /// returns true. Example: VAR on = FALSE // x gives the word FALSE and returns false.
    /// </summary>
    public static bool ParseBoolAssignment(string line)
    {
        if (line.Contains("//"))
        {
            int index = line.IndexOf("//");
            line = line.Substring(0, index);
        }

        if (line.Contains("//*"))
        {
            int index = line.IndexOf("//*");
            line = line.Substring(0, index);
        }
        
        int startIndex = line.IndexOf("=") + 1;
        if (startIndex < 0)
            return false;

        int startQuote = -1;
        // endQuote starts at the line length so a word that runs to the end of the line is still
        // taken whole.
        int endQuote = line.Length;
        for (int i = startIndex; i < line.Length; i++)
        {
            if (line[i] != ' ' && startQuote < 0)
                startQuote = i;
            else if (line[i] == ' ' && startQuote >= 0)
            {
                endQuote = i;
                break;
            }
        }

        if (startQuote < 0 || startQuote == endQuote || endQuote < startQuote)
            return false;
        else if (line.Substring(startQuote, endQuote - startQuote).ToLower().Equals("false"))
            return false;
        else
            return true;
    }

    /// <summary>
    /// Like IsIntVariableOne, but a failed lookup or cast returns true instead of false; a missing
    /// variable still returns false.
    /// </summary>
    public static bool IsIntVariableOneOrError(string variableName)
    {
        try
        {
            if (story.variablesState[variableName] != null)
            {
                return (int)story.variablesState[variableName] == 1 ? true : false;
            }
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionViaInternal(e);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same assignment as SetCurrentStory.
    /// </summary>
    public static void SetActiveStory(Story newStory)
    {
        story = newStory;
    }

    /// <summary>
    /// Parses the first space-delimited word after '=' with int.Parse, returning 0 when there is no
    /// word. Example: VAR count = 42 // max is cut to VAR count = 42, the word is 42 and the result
    /// is 42. Nothing is caught here, so a non-numeric word throws FormatException and one beyond
    /// int range throws OverflowException to the caller.
    /// </summary>
    public static int ParseIntAssignment(string line)
    {
        if (line.Contains("//"))
        {
            int index = line.IndexOf("//");
            line = line.Substring(0, index);
        }

        if (line.Contains("//*"))
        {
            int index = line.IndexOf("//*");
            line = line.Substring(0, index);
        }
        
        int startIndex = line.IndexOf("=") + 1;
        if (startIndex < 0)
            return 0;

        int startNumber = -1;
        int endNumber = line.Length;
        for (int i = startIndex; i < line.Length; i++)
        {
            if (line[i] != ' ' && startNumber < 0)
                startNumber = i;
            else if (line[i] == ' ' && startNumber >= 0)
            {
                endNumber = i;
                break;
            }
        }

        if (startNumber < 0 || startNumber == endNumber || endNumber < startNumber)
            return 0;
        else
            return int.Parse(line.Substring(startNumber, endNumber - startNumber));
    }

    /// <summary>
    /// Same pattern as WriteIntVariable, for string values.
    /// </summary>
    public static void WriteStringVariable(string variableName, string value)
    {
        try
        {
            story.variablesState[variableName] = value;
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }
    }

    /// <summary>
    /// Returns the variable as a string; gives "eng" when reading or casting throws and "default"
    /// when the variable is missing, so the two fallbacks tell those cases apart.
    /// </summary>
    public static string ReadLanguageVariable(string variableName)
    {
        try
        {
            if (story.variablesState[variableName] != null)
            {
                return (string)story.variablesState[variableName];
            }
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionViaInternal(e);
            return "eng";
        }
        return "default";
    }

    /// <summary>
    /// Same as WriteStringVariable; only the logging helper differs.
    /// </summary>
    public static void WriteStringVariableNotified(string variableName, string value)
    {
        try
        {
            story.variablesState[variableName] = value;
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionPrefixNo(e);
        }
    }

    /// <summary>
    /// Bool version of the write pattern.
    /// </summary>
    public static void WriteBoolVariableNotified(string variableName, bool value)
    {
        try
        {
            story.variablesState[variableName] = value;
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionPrefixNo(e);
        }
    }

    /// <summary>
    /// Same as WriteStringVariable; only the logging helper differs.
    /// </summary>
    public static void WriteStringVariableLogged(string variableName, string value)
    {
        try
        {
            story.variablesState[variableName] = value;
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionViaInternal(e);
        }
    }

    /// <summary>
    /// Presence test with no try block, so unlike the guarded accessors it lets a
    /// NullReferenceException escape when no story is set; HasVariableValue is identical.
    /// </summary>
    public static bool HasVariable(string variableName)
    {
        if (story.variablesState[variableName] != null)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Same results as IsIntVariableOne; only the logging helper differs.
    /// </summary>
    public static bool IsIntVariableOneStrict(string variableName)
    {
        try
        {
            if (story.variablesState[variableName] != null)
            {
                return (int)story.variablesState[variableName] == 1 ? true : false;
            }
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionViaInternal(e);
            return false;
        }
        return false;
    }

    /// <summary>
    /// True when the variable exists and holds a string; the cast into checkResult makes a
    /// non-string value throw and reach the false path.
    /// </summary>
    public static bool HasStringVariable(string variableName)
    {
        try
        {
            if (story.variablesState[variableName] != null)
            {
                string checkResult = (string)story.variablesState[variableName];
                return true;
            }
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }
        
        return false;
    }

    /// <summary>
    /// Same assignment as SetCurrentStory.
    /// </summary>
    public static void SetStoryContext(Story newStory)
    {
        story = newStory;
    }

    /// <summary>
    /// Splits the string variable into per-language entries with
    /// TextParsingUtils.ParseLocalizedEntries, takes the entry for the selected language and turns
    /// every + into #. Nothing is caught, and the variable must exist and hold a string, as result
    /// stays null otherwise.
    /// </summary>
    public static string ReadLocalizedValue(string variableName)
    {
        string[] result = null;
        if (story.variablesState[variableName] != null)
        {
            result = TextParsingUtils.ParseLocalizedEntries((string)story.variablesState[variableName], false);
        }
        
        // The selected language is cast to int and used as the array index, so the parsed array
        // needs an entry at that index.
        return result[(int)LanguageManager.SharedInstance.GetSelectedLanguage()].Replace("+", "#");
    }

    /// <summary>
    /// Negation of HasStringVariable: true when the variable is missing or not a string.
    /// </summary>
    public static bool IsStringVariableBlocked(string variableName)
    {
        try
        {
            if (story.variablesState[variableName] != null)
            {
                string checkResult = (string)story.variablesState[variableName];
                return false;
            }
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionPrefixNo(e);
        }
        
        return true;
    }

    /// <summary>
    /// True when the variable is missing or not an int; matches IsIntVariableMissing apart from the
    /// logger.
    /// </summary>
    public static bool IsIntVariableBlocked(string variableName)
    {
        try
        {
            if (story.variablesState[variableName] != null)
            {
                int checkResult = (int)story.variablesState[variableName];
                return false;
            }
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionViaInternal(e);
        }
        
        return true;
    }

    /// <summary>
    /// True when the variable is missing, when reading it throws, or when it holds 1; false only
    /// for an int other than 1.
    /// </summary>
    public static bool IsIntVariableOneOrMissing(string variableName)
    {
        try
        {
            if (story.variablesState[variableName] != null)
            {
                return (int)story.variablesState[variableName] == 1 ? true : false;
            }
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
            return true;
        }
        return true;
    }

    /// <summary>
    /// True when the variable holds an int; false when missing or of another type.
    /// </summary>
    public static bool HasIntVariable(string variableName)
    {
        try
        {
            if (story.variablesState[variableName] != null)
            {
                int checkResult = (int)story.variablesState[variableName];
                return true;
            }
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionPrefixNo(e);
        }
        
        return false;
    }

    /// <summary>
    /// Same as ReadIntOrZero.
    /// </summary>
    public static int ReadIntOrZeroLogged(string variableName)
    {
        try
        {
            if (story.variablesState[variableName] != null)
            {
                return (int)story.variablesState[variableName];
            }
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionPrefixNo(e);
            return 0;
        }
        return 0;
    }

    /// <summary>
    /// Bool version of the write pattern.
    /// </summary>
    public static void WriteBoolVariableLogged(string variableName, bool value)
    {
        try
        {
            story.variablesState[variableName] = value;
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }
    }

    /// <summary>
    /// Same assignment as SetCurrentStory.
    /// </summary>
    public static void SetStoryReference(Story newStory)
    {
        story = newStory;
    }

    /// <summary>
    /// Same as WriteStringVariable; only the logging helper differs.
    /// </summary>
    public static void WriteStringVariableQuiet(string variableName, string value)
    {
        try
        {
            story.variablesState[variableName] = value;
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionViaInternal(e);
        }
    }

    /// <summary>
    /// Replaces each %name% token with the current value of that variable. Example: with name =
    /// "Ann" and n = 3, Hi %name%, you have %n% coins becomes Hi Ann, you have 3 coins after two
    /// passes. String variables are inserted as they are, any other existing variable through
    /// ReadIntOrZeroQuiet, so a non-int one becomes 0, and a missing variable as an empty string. A
    /// null input or one without % is returned unchanged.
    /// </summary>
    public static string ResolvePercentTokens(string input)
    {
        if (input != null)
        {
            if (input.Contains("%"))
            {
                string strResult = input;
                int loopCounter = 0;
                // Each pass resolves the first token, and Replace removes every occurrence of it,
                // so the loop ends once no % remains.
                while (strResult.Contains("%"))
                {
                    loopCounter++;
                    // Caps the work at 100 passes, which stops the loop when inserted values keep
                    // bringing back % signs; the original input, not the partly resolved text, is
                    // returned.
                    if (loopCounter > 100)
                    {
                        AppUtilities.DiscardNoticeJ("InkUtils.ResolveCustomVariables(), breaking from infinite while loop, input is:" + input);
                        return input;
                    }
                    
                    int startIndex = strResult.IndexOf("%") + 1;
                    int endIndex = -1;

                    for (int i = startIndex; i < strResult.Length; i++)
                    {
                        if (strResult[i] == '%')
                        {
                            endIndex = i;
                            break;
                        }
                    }

                    // A lone % with no closing partner also drops all substitutions done so far
                    // and returns the original input.
                    if (endIndex < 0)
                        return input;
                    
                    string varName = strResult.Substring(startIndex, endIndex - startIndex);
                    int intTemp;
                    string strTemp;
                    // HasVariableValue has no try block, so with no story set this throws to the
                    // caller.
                    if (HasVariableValue(varName))
                    {
                        if (HasStringVariableStrict(varName))
                        {
                            strTemp = ReadStringVariableOrEmpty(varName);
                            if (strTemp != null)
                                strResult = strResult.Replace("%" + varName + "%", strTemp);
                            else
                                strResult = strResult.Replace("%" + varName + "%", "");
                        }
                        else
                        {
                            intTemp = ReadIntOrZeroQuiet(varName);
                            strResult = strResult.Replace("%" + varName + "%", intTemp.ToString());
                        }
                    }
                    else
                    {
                        strResult = strResult.Replace("%" + varName + "%", "");
                    }
                }
                return strResult;
            }
        }
        return input;
    }

    /// <summary>
    /// Same results as ReadInkList; only the logging helper differs.
    /// </summary>
    public static InkList ReadInkListOrNull(string variableName)
    {
        try
        {
            if (story.variablesState[variableName] != null)
            {
                return (InkList)story.variablesState[variableName];
            }
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionPrefixNo(e);
            return null;
        }
        return null;
    }

    /// <summary>
    /// True when the variable holds an int; same as HasIntVariable apart from the logger.
    /// </summary>
    public static bool HasIntVariableStrict(string variableName)
    {
        try
        {
            if (story.variablesState[variableName] != null)
            {
                int checkResult = (int)story.variablesState[variableName];
                return true;
            }
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }
        
        return false;
    }

    /// <summary>
    /// Returns the string value, or an empty string when the variable is missing or not a string;
    /// ResolvePercentTokens uses it for string variables.
    /// </summary>
    public static string ReadStringVariableOrEmpty(string variableName)
    {
        try
        {
            if (story.variablesState[variableName] != null)
            {
                return (string)story.variablesState[variableName];
            }
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
            return "";
        }
        return "";
    }

    /// <summary>
    /// Negation of HasIntVariableStrict: true when the variable is missing or not an int.
    /// </summary>
    public static bool IsIntVariableUnset(string variableName)
    {
        try
        {
            if (story.variablesState[variableName] != null)
            {
                int checkResult = (int)story.variablesState[variableName];
                return false;
            }
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }
        
        return true;
    }

    /// <summary>
    /// Bool version of the write pattern.
    /// </summary>
    public static void WriteBoolVariableAudited(string variableName, bool value)
    {
        try
        {
            story.variablesState[variableName] = value;
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionPrefixNo(e);
        }
    }

    /// <summary>
    /// Guesses the value type of a VAR line after dropping everything from //: 1 for a boolean, 2
    /// for a quoted string, 0 otherwise. The boolean test runs first and searches the whole line,
    /// so VAR s = "true" and a name such as VAR istrue = 3 both give 1.
    /// </summary>
    public static int ClassifyValueKind(string line)
    {
        if (line.Contains("//"))
        {
            int index = line.IndexOf("//");
            line = line.Substring(0, index);
        }

        if (line.Contains("//*"))
        {
            int index = line.IndexOf("//*");
            line = line.Substring(0, index);
        }

        if (line.Contains("false") || line.Contains("true"))//on off
            return 1;
        else if (line.Contains("\""))
            return 2;//string
        else
            return 0;//number
    }

    /// <summary>
    /// Bool version of the write pattern.
    /// </summary>
    public static void WriteBoolVariableSafe(string variableName, bool value)
    {
        try
        {
            story.variablesState[variableName] = value;
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }
    }

    /// <summary>
    /// Bool version of the write pattern; only the logging helper differs.
    /// </summary>
    public static void WriteBoolVariableSilently(string variableName, bool value)
    {
        try
        {
            story.variablesState[variableName] = value;
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionViaInternal(e);
        }
    }

    /// <summary>
    /// Negation of HasStringVariableStrict: true when the variable is missing or not a string.
    /// </summary>
    public static bool IsStringVariableUnset(string variableName)
    {
        try
        {
            if (story.variablesState[variableName] != null)
            {
                string checkResult = (string)story.variablesState[variableName];
                return false;
            }
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionPrefixNo(e);
        }
        
        return true;
    }

    /// <summary>
    /// Same results as HasIntVariable.
    /// </summary>
    public static bool HasIntVariableSafe(string variableName)
    {
        try
        {
            if (story.variablesState[variableName] != null)
            {
                int checkResult = (int)story.variablesState[variableName];
                return true;
            }
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionPrefixNo(e);
        }
        
        return false;
    }

    /// <summary>
    /// Presence test used by ResolvePercentTokens; it has no exception handling.
    /// </summary>
    public static bool HasVariableValue(string variableName)
    {
        if (story.variablesState[variableName] != null)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Negation of HasVariableValue, also without exception handling.
    /// </summary>
    public static bool IsVariableMissing(string variableName)
    {
        if (story.variablesState[variableName] != null)
            return false;
        else
            return true;
    }

    /// <summary>
    /// Bool version of the write pattern.
    /// </summary>
    public static void WriteBoolVariableQuietly(string variableName, bool value)
    {
        try
        {
            story.variablesState[variableName] = value;
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }
    }

    /// <summary>
    /// Bool version of the write pattern.
    /// </summary>
    public static void WriteBoolVariable(string variableName, bool value)
    {
        try
        {
            story.variablesState[variableName] = value;
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }
    }

    /// <summary>
    /// Same as ReadIntOrZero.
    /// </summary>
    public static int ReadIntOrZeroNotified(string variableName)
    {
        try
        {
            if (story.variablesState[variableName] != null)
            {
                return (int)story.variablesState[variableName];
            }
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionPrefixNo(e);
            return 0;
        }
        return 0;
    }

    /// <summary>
    /// Returns the int value, but 0 when reading or casting throws and 1 when the variable is
    /// missing.
    /// </summary>
    public static int ReadIntOrOneOnError(string variableName)
    {
        try
        {
            if (story.variablesState[variableName] != null)
            {
                return (int)story.variablesState[variableName];
            }
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionViaInternal(e);
            return 0;
        }
        return 1;
    }

    /// <summary>
    /// Same as WriteIntVariable; only the logging helper differs.
    /// </summary>
    public static void WriteIntVariableAlert(string variableName, int value)
    {
        try
        {
            story.variablesState[variableName] = value;
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionPrefixNo(e);
        }
    }

    /// <summary>
    /// Bool version of the write pattern.
    /// </summary>
    public static void WriteBoolVariableAlerted(string variableName, bool value)
    {
        try
        {
            story.variablesState[variableName] = value;
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }
    }

    /// <summary>
    /// Bool version of the write pattern.
    /// </summary>
    public static void WriteBoolVariableLoud(string variableName, bool value)
    {
        try
        {
            story.variablesState[variableName] = value;
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }
    }

    /// <summary>
    /// Same as WriteIntVariable.
    /// </summary>
    public static void WriteIntVariableSilently(string variableName, int value)
    {
        try
        {
            story.variablesState[variableName] = value;
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }
    }

    /// <summary>
    /// Same results as HasIntVariable.
    /// </summary>
    public static bool HasIntVariableLenient(string variableName)
    {
        try
        {
            if (story.variablesState[variableName] != null)
            {
                int checkResult = (int)story.variablesState[variableName];
                return true;
            }
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionPrefixNo(e);
        }
        
        return false;
    }

    /// <summary>
    /// Returns the int value or 0; ResolvePercentTokens uses it for every existing variable that is
    /// not a string.
    /// </summary>
    public static int ReadIntOrZeroQuiet(string variableName)
    {
        try
        {
            if (story.variablesState[variableName] != null)
            {
                return (int)story.variablesState[variableName];
            }
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
            return 0;
        }
        return 0;
    }

    /// <summary>
    /// Same assignment as SetCurrentStory.
    /// </summary>
    public static void SetStoryHandle(Story newStory)
    {
        story = newStory;
    }

    /// <summary>
    /// Same as WriteIntVariable; only the logging helper differs.
    /// </summary>
    public static void WriteIntVariableTraced(string variableName, int value)
    {
        try
        {
            story.variablesState[variableName] = value;
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionViaInternal(e);
        }
    }

    /// <summary>
    /// Same as WriteIntVariable; only the logging helper differs.
    /// </summary>
    public static void WriteIntVariableChecked(string variableName, int value)
    {
        try
        {
            story.variablesState[variableName] = value;
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionViaInternal(e);
        }
    }

    /// <summary>
    /// Same as WriteStringVariable; only the logging helper differs.
    /// </summary>
    public static void WriteStringVariableAudited(string variableName, string value)
    {
        try
        {
            story.variablesState[variableName] = value;
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionViaInternal(e);
        }
    }

    /// <summary>
    /// Same results as IsIntVariableMissing.
    /// </summary>
    public static bool IsIntVariableUnsetSafe(string variableName)
    {
        try
        {
            if (story.variablesState[variableName] != null)
            {
                int checkResult = (int)story.variablesState[variableName];
                return false;
            }
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionViaInternal(e);
        }
        
        return true;
    }

    /// <summary>
    /// Same results as IsIntVariableMissing; only the logging helper differs.
    /// </summary>
    public static bool IsIntVariableUnsetLogged(string variableName)
    {
        try
        {
            if (story.variablesState[variableName] != null)
            {
                int checkResult = (int)story.variablesState[variableName];
                return false;
            }
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionPrefixNo(e);
        }
        
        return true;
    }

    /// <summary>
    /// Same results as ReadInkList; only the logging helper differs.
    /// </summary>
    public static InkList ReadInkListSafe(string variableName)
    {
        try
        {
            if (story.variablesState[variableName] != null)
            {
                return (InkList)story.variablesState[variableName];
            }
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionViaInternal(e);
            return null;
        }
        return null;
    }

    /// <summary>
    /// True when the variable exists and holds a string; ResolvePercentTokens uses it to choose
    /// between string and int substitution.
    /// </summary>
    public static bool HasStringVariableStrict(string variableName)
    {
        try
        {
            if (story.variablesState[variableName] != null)
            {
                string checkResult = (string)story.variablesState[variableName];
                return true;
            }
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }
        
        return false;
    }
}
