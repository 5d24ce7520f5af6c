/// <summary>
/// Gathers static helpers that pull values out of loosely formatted text. ExtractTokenText finds a
/// key and reads up to a delimiter. SplitCommaValues splits that field on commas,
/// ParseFloatsFromCommas and ParseIntsFromCommas convert the pieces, and the ParseFirst methods
/// keep element 0. ParseLocalizedEntries splits '$'-tagged text into a 32-slot per-language array,
/// and ResolvePilcrowBlock decodes a ¶-delimited block with a key found in the lookup tables, which
/// one of the eleven table setters must install first. QualityLimits serves eight quality names
/// once a JSON loader fills it, and the token and localization methods share two static
/// StringBuilders, so their calls must not overlap.
/// </summary>
public class TextParsingUtils {
    /// <summary>
    /// Stores the caller's two lists by reference, not copies, so later changes the caller makes to
    /// them show up in lookups. Keys and values pair by index, so values must be at least as long
    /// as keys, or FindLookupValue throws on a matched key past its end. The ten other lookup-table
    /// setters below do exactly the same.
    /// </summary>
    public static void SetLookupTables(System.Collections.Generic.List<string> keys, System.Collections.Generic.List<string> values) {
        lookupKeys = keys;
        lookupValues = values;
    }
    /// <summary>
    /// Walks the entries in order and, for each, tests the names of enum values 0 to 25 with a
    /// case-sensitive Equals; the first entry that names one wins, so ["x", "happy"] gives happy if
    /// that is a member name. No match, or an empty list, gives neutral.
    /// </summary>
    public static EmotionType FindEnumEntry(System.Collections.Generic.List<string> entries) {
        for (int i = 0; i < entries.Count; i++) {
            for (int index = 0; index < 26; index++) {
                if (entries[i].Equals(((EmotionType)index).ToString())) {
                    return (EmotionType)index;
                }
            }
        }
        return EmotionType.neutral;
    }
    /// <summary>
    /// Unknown names map to index 0, so they read the "micro" limit; a null name throws. If the
    /// loaded array has fewer than eight entries, the higher names throw IndexOutOfRangeException.
    /// </summary>
    public static int GetQualityLimit(string qualityName) {
        return QualityLimits[MapQualityNameToIndex(qualityName)];
    }
    public static void LoadQualityLimits(SimpleJSON.JSONArray limits) {
        // Replaces the array, so its length follows the JSON array and may no longer be eight; an
        // empty array makes every later limit lookup throw.
        QualityLimits = new int[limits.Count];
        for (int i = 0; i < limits.Count; i++) {
            QualityLimits[i] = limits[i].AsInt;
        }
    }
    public static void ReplaceLookupTables(System.Collections.Generic.List<string> keys, System.Collections.Generic.List<string> values) {
        lookupKeys = keys;
        lookupValues = values;
    }
    public static void ApplyLookupTables(System.Collections.Generic.List<string> keys, System.Collections.Generic.List<string> values) {
        lookupKeys = keys;
        lookupValues = values;
    }
    /// <summary>
    /// Matching is case-sensitive and both parts may sit anywhere in the string, so "charstory"
    /// also matches; the fixed fallback is returned when nothing matches.
    /// </summary>
    public static string FindStoryCharEntry(System.Collections.Generic.List<string> entries) {
        for (int i = 0; i < entries.Count; i++) {
            if (entries[i].Contains("story") && entries[i].Contains("char")) {
                return entries[i];
            }
        }
        return "storyXcharY";
    }
    /// <summary>
    /// Unlike the char and item finders, this one falls back to an empty string rather than a
    /// placeholder name.
    /// </summary>
    public static string FindStoryItemImageEntry(System.Collections.Generic.List<string> entries) {
        for (int i = 0; i < entries.Count; i++) {
            if (entries[i].Contains("story") && entries[i].Contains("item") && entries[i].Contains("img")) {
                return entries[i];
            }
        }
        return "";
    }
    public static void ReloadQualityLimits(SimpleJSON.JSONArray limits) {
        QualityLimits = new int[limits.Count];
        for (int i = 0; i < limits.Count; i++) {
            QualityLimits[i] = limits[i].AsInt;
        }
    }
    /// <summary>
    /// Excludes "img" so image entries, which FindStoryItemImageEntry picks, are never returned
    /// here; "storyitemimg" is skipped and "storyXitemY" is the fallback.
    /// </summary>
    public static string FindStoryItemEntry(System.Collections.Generic.List<string> entries) {
        for (int i = 0; i < entries.Count; i++) {
            if (entries[i].Contains("story") && entries[i].Contains("item") && !entries[i].Contains("img")) {
                return entries[i];
            }
        }
        return "storyXitemY";
    }
    public static void LoadLookupTables(System.Collections.Generic.List<string> keys, System.Collections.Generic.List<string> values) {
        lookupKeys = keys;
        lookupValues = values;
    }
    /// <summary>
    /// Shared scratch buffer for ExtractTokenText, SplitCommaValues and ParseLocalizedEntries; each
    /// clears it by setting Length to 0 before use.
    /// </summary>
    private static System.Text.StringBuilder valueBuilder = new System.Text.StringBuilder();
    /// <summary>
    /// Holds the '$' tag being read by ParseLocalizedEntries.
    /// </summary>
    private static System.Text.StringBuilder tagBuilder = new System.Text.StringBuilder();
    private static System.Collections.Generic.List<string> lookupKeys = new System.Collections.Generic.List<string>();
    private static System.Collections.Generic.List<string> lookupValues = new System.Collections.Generic.List<string>();
    /// <summary>
    /// Eight zeros until a loader runs, one slot per index from MapQualityNameToIndex.
    /// </summary>
    public static int[] QualityLimits = new int[8];
    public static int GetQualityCap(string qualityName) {
        return QualityLimits[MapQualityNameToIndex(qualityName)];
    }
    /// <summary>
    /// Removes the taken entry from the caller's list, so a second call returns the next "sfx"
    /// entry; empty string when none is left.
    /// </summary>
    public static string TakeSfxEntry(System.Collections.Generic.List<string> entries) {
        for (int i = 0; i < entries.Count; i++) {
            if (entries[i].Contains("sfx")) {
                string entry = entries[i];
                entries.RemoveAt(i);
                return entry;
            }
        }
        return "";
    }
    public static string NormalizeColorTags(string text) {
        if (text == null || text.Length == 0) {
            return text;
        }
        // Turns "<color=+ff0000>" into "<color=#ff0000>" and each '§' into a line break; null and
        // empty input come back unchanged.
        return text.Replace("<color=+", "<color=#").Replace("§", "\n");
    }
    /// <summary>
    /// Linear scan where the first equal key wins; null means the key is absent, which
    /// ResolvePilcrowBlock treats as "leave the text alone".
    /// </summary>
    private static string FindLookupValue(string key) {
        for (int i = 0; i < lookupKeys.Count; i++) {
            if (lookupKeys[i].Equals(key)) {
                return lookupValues[i];
            }
        }
        return null;
    }
    public static string ExtractTokenText(string text, string key, char delimiter, bool skipSpaces = true) {
        if (text == null || text != null && text.Length == 0) {
            return "";
        }
        // Clears the shared buffer, since an earlier call may have left characters in it.
        valueBuilder.Length = 0;
        // Only the first occurrence of the key counts; an empty key matches at 0 and reads from
        // the start of the text.
        int keyIndex = text.IndexOf(key);
        if (keyIndex >= 0) {
            for (int i = keyIndex + key.Length; i < text.Length; i++) {
                // Delimiters met before any value character are skipped, so "hp:;;5;" with key
                // "hp:" and ';' still gives "5".
                if (text[i] == delimiter) {
                    if (valueBuilder.Length > 0) {
                        return valueBuilder.ToString();
                    }
                } else if (!skipSpaces || skipSpaces && text[i] != ' ') {
                    valueBuilder.Append(text[i]);
                }
            }
        }
        // A value not closed by the delimiter is dropped: "hp:5" gives "" while "hp:5;" gives "5".
        return "";
    }
    public static float ParseFirstFloatField(string text, string key, char delimiter, bool skipSpaces = true) {
        // Takes the first comma piece of the field, for example "dmg=1.5,2;" with key "dmg=" and
        // ';' gives 1.5; no field gives 0.
        System.Collections.Generic.List<float> values = ParseFloatsFromCommas(text, key, delimiter, skipSpaces);
        if (values.Count > 0) {
            return values[0];
        }
        return 0f;
    }
    public static int ParseFirstIntToken(string text, string key, char delimiter, bool skipSpaces = true) {
        // Same as ParseFirstFloatField, but a piece that fails to parse as an int already became 0
        // inside ParseIntsFromCommas.
        System.Collections.Generic.List<int> values = ParseIntsFromCommas(text, key, delimiter, skipSpaces);
        if (values.Count > 0) {
            return values[0];
        }
        return 0;
    }
    public static void ApplyQualityLimits(SimpleJSON.JSONArray limits) {
        QualityLimits = new int[limits.Count];
        for (int i = 0; i < limits.Count; i++) {
            QualityLimits[i] = limits[i].AsInt;
        }
    }
    public static void ConfigureLookupTables(System.Collections.Generic.List<string> keys, System.Collections.Generic.List<string> values) {
        lookupKeys = keys;
        lookupValues = values;
    }
    public static void InitLookupTables(System.Collections.Generic.List<string> keys, System.Collections.Generic.List<string> values) {
        lookupKeys = keys;
        lookupValues = values;
    }
    /// <summary>
    /// Case-sensitive exact match; anything else, such as "Low" or "", falls through to 0, the same
    /// slot as "micro". A null name throws.
    /// </summary>
    public static int MapQualityNameToIndex(string qualityName) {
        if (qualityName.Equals("micro")) {
            return 0;
        }
        if (qualityName.Equals("low")) {
            return 1;
        }
        if (qualityName.Equals("mid")) {
            return 2;
        }
        if (qualityName.Equals("high")) {
            return 3;
        }
        if (qualityName.Equals("mega")) {
            return 4;
        }
        if (qualityName.Equals("high2")) {
            return 5;
        }
        if (qualityName.Equals("high3")) {
            return 6;
        }
        if (qualityName.Equals("mega2")) {
            return 7;
        }
        return 0;
    }
    public static System.Collections.Generic.List<string> SplitCommaValues(string text, string key, char delimiter, bool skipSpaces = true) {
        // The field is read before the emptiness check, and ExtractTokenText already returns ""
        // for null or empty text, so the loop then runs zero times.
        string field = ExtractTokenText(text, key, delimiter, skipSpaces);
        System.Collections.Generic.List<string> values = new System.Collections.Generic.List<string>();
        if (text == null || text != null && text.Length == 0) {
            return values;
        }
        // Reusing the shared buffer is fine here because the field was already copied out by
        // ToString.
        valueBuilder.Length = 0;
        for (int i = 0; i < field.Length; i++) {
            if (field[i] != ',') {
                if (!skipSpaces || skipSpaces && field[i] != ' ') {
                    valueBuilder.Append(field[i]);
                }
            } else if (valueBuilder.Length > 0) {
                values.Add(valueBuilder.ToString());
                valueBuilder.Length = 0;
            }
        }
        // Flushes the last piece, which has no trailing comma.
        if (valueBuilder.Length > 0) {
            values.Add(valueBuilder.ToString());
            valueBuilder.Length = 0;
        }
        return values;
    }
    /// <summary>
    /// Exact, case-sensitive match against eight names; an unknown name is reported through
    /// AppUtilities.DiscardNoticeJ and falls back to none, and a null name throws.
    /// </summary>
    public static StatKind ParseStatName(string text) {
        if (text.Equals("stat0")) {
            return StatKind.stat0;
        }
        if (text.Equals("stat1")) {
            return StatKind.stat1;
        }
        if (text.Equals("stat2")) {
            return StatKind.stat2;
        }
        if (text.Equals("stat3")) {
            return StatKind.stat3;
        }
        if (text.Equals("stat4")) {
            return StatKind.stat4;
        }
        if (text.Equals("stat5")) {
            return StatKind.stat5;
        }
        if (text.Equals("stat6")) {
            return StatKind.stat6;
        }
        if (text.Equals("none")) {
            return StatKind.none;
        }
        AppUtilities.DiscardNoticeJ("StatTypeFromString() - unknown type:" + text);
        return StatKind.none;
    }
    public static void BindLookupTables(System.Collections.Generic.List<string> keys, System.Collections.Generic.List<string> values) {
        lookupKeys = keys;
        lookupValues = values;
    }
    public static int GetQualityBudget(string qualityName) {
        // Same lookup as GetQualityLimit and GetQualityCap, with the same index-0 fallback for
        // unknown names.
        return QualityLimits[MapQualityNameToIndex(qualityName)];
    }
    public static string ResolvePilcrowBlock(string text) {
        if (text == null || text.Length == 0) {
            return text;
        }
        if (!text.Contains("¶")) {
            return text;
        }
        string key = "";
        // Starts at -1 so the first ¶ makes it 0; text before that first marker is ignored.
        int markerCount = -1;
        int start = -1;
        int end = -1;
        for (int i = 0; i < text.Length; i++) {
            if (text[i] == '¶') {
                // Counts markers: after the first, characters build the key; the second marks
                // where the payload starts; the third ends it. For "¶k1¶abc¶" the key is "k1",
                // start is 4, end is 6, and the payload is "abc".
                markerCount++;
                if (markerCount == 1) {
                    start = i + 1;
                }
                if (markerCount == 2) {
                    end = i - 1;
                    // The value stored for the key is handed to AppUtilities.DecodeXorBase64Quotes
                    // along with the payload; anything after the third marker is never read.
                    string secret = FindLookupValue(key);
                    if (secret != null) {
                        return AppUtilities.DecodeXorBase64Quotes(text.Substring(start, end + 1 - start), secret);
                    }
                    // An unknown key, or fewer than three markers, returns the whole input
                    // unchanged, markers included.
                    return text;
                }
            } else if (markerCount == 0) {
                key += text[i].ToString();
            }
        }
        return text;
    }
    public static string[] ParseLocalizedEntries(string text, bool fixSeparators) {
        Language language;
        bool readingTag;
        string tag;
        string[] result;
        // Because & binds tighter than &&, the null check still runs first, so null text skips
        // this pre-pass.
        if (text != null && text.Contains(":") & fixSeparators) {
            System.Text.StringBuilder fixedText = new System.Text.StringBuilder();
            bool pastColon = false;
            // Before the first colon each '$' not at the very start gets a ':' put in front of it;
            // from the colon on, text is copied as is. "a$en b:c$ru" becomes "a:$en b:c$ru".
            for (int i = 0; i < text.Length; i++) {
                if (pastColon) {
                    fixedText.Append(text[i]);
                } else {
                    if (text[i] == ':') {
                        pastColon = true;
                    } else if (text[i] == '$' && fixedText.Length > 0) {
                        fixedText.Append(':');
                    }
                    fixedText.Append(text[i]);
                }
            }
            text = fixedText.ToString();
        }
        // Text before any tag lands in the active language's slot.
        language = LanguageCondition.ActiveLanguage;
        readingTag = false;
        valueBuilder.Length = 0;
        tagBuilder.Length = 0;
        // Thirty-two slots indexed by the Language value, so every Language value used must be
        // below 32; all start as "" and never become null.
        result = new string[32];
        for (int i = 0; i < 32; i++) {
            result[i] = "";
        }
        // Null or empty input returns 32 empty strings without the fallback step below.
        if (text == null || text != null && text.Length == 0) {
            return result;
        }
        for (int i = 0; i < text.Length; i++) {
            if (text[i] != '$' && !readingTag) {
                valueBuilder.Append(text[i]);
            } else {
                if (!readingTag) {
                    // A '$' flushes the text collected so far into the current language slot
                    // before the tag starts.
                    if (valueBuilder.Length > 0) {
                        result[(int)language] += valueBuilder.ToString();
                        valueBuilder.Length = 0;
                    }
                    readingTag = true;
                    tagBuilder.Length = 0;
                }
                // Tags compare case-insensitively and end as soon as they match, so no space is
                // needed after them: "$enHi" puts "Hi" in the en slot.
                if (text[i] != ' ') {
                    tagBuilder.Append(text[i]);
                    tag = tagBuilder.ToString().ToUpper();
                    if (tag.ToLower().Equals("$en")) {
                        language = Language.en;
                        readingTag = false;
                    } else if (tag.ToLower().Equals("$ru")) {
                        language = Language.ru;
                        readingTag = false;
                    } else if (tag.ToLower().Equals("$fr")) {
                        language = Language.fr;
                        readingTag = false;
                    } else if (tag.ToLower().Equals("$es")) {
                        language = Language.es;
                        readingTag = false;
                    } else if (tag.ToLower().Equals("$pt")) {
                        language = Language.pt;
                        readingTag = false;
                    } else if (tag.ToLower().Equals("$de")) {
                        language = Language.de;
                        readingTag = false;
                    } else if (tag.ToLower().Equals("$it")) {
                        language = Language.it;
                        readingTag = false;
                    } else if (tag.ToLower().Equals("$pl")) {
                        language = Language.pl;
                        readingTag = false;
                    } else if (tag.ToLower().Equals("$tr")) {
                        language = Language.tr;
                        readingTag = false;
                    } else if (tag.ToLower().Equals("$jp")) {
                        language = Language.jp;
                        readingTag = false;
                    } else if (tag.ToLower().Equals("$io")) {
                        language = Language.io;
                        readingTag = false;
                    } else if (tag.ToLower().Equals("$nl")) {
                        language = Language.nl;
                        readingTag = false;
                    } else if (tag.ToLower().Equals("$ro")) {
                        language = Language.ro;
                        readingTag = false;
                    } else if (tag.ToLower().Equals("$cz")) {
                        language = Language.cz;
                        readingTag = false;
                    } else if (tag.ToLower().Equals("$cs")) {
                        language = Language.cs;
                        readingTag = false;
                    } else if (tag.ToLower().Equals("$ct")) {
                        language = Language.ct;
                        readingTag = false;
                    } else if (tag.ToLower().Equals("$e1en")) {
                        language = Language.e1en;
                        readingTag = false;
                    } else if (tag.ToLower().Equals("$e1ru")) {
                        language = Language.e1ru;
                        readingTag = false;
                    } else if (tag.ToLower().Equals("$e1fr")) {
                        language = Language.e1fr;
                        readingTag = false;
                    } else if (tag.ToLower().Equals("$e1es")) {
                        language = Language.e1es;
                        readingTag = false;
                    } else if (tag.ToLower().Equals("$e1pt")) {
                        language = Language.e1pt;
                        readingTag = false;
                    } else if (tag.ToLower().Equals("$e1de")) {
                        language = Language.e1de;
                        readingTag = false;
                    } else if (tag.ToLower().Equals("$e1it")) {
                        language = Language.e1it;
                        readingTag = false;
                    } else if (tag.ToLower().Equals("$e1pl")) {
                        language = Language.e1pl;
                        readingTag = false;
                    } else if (tag.ToLower().Equals("$e1tr")) {
                        language = Language.e1tr;
                        readingTag = false;
                    } else if (tag.ToLower().Equals("$e1jp")) {
                        language = Language.e1jp;
                        readingTag = false;
                    } else if (tag.ToLower().Equals("$e1io")) {
                        language = Language.e1io;
                        readingTag = false;
                    } else if (tag.ToLower().Equals("$e1nl")) {
                        language = Language.e1nl;
                        readingTag = false;
                    } else if (tag.ToLower().Equals("$e1ro")) {
                        language = Language.e1ro;
                        readingTag = false;
                    } else if (tag.ToLower().Equals("$e1cz")) {
                        language = Language.e1cz;
                        readingTag = false;
                    } else if (tag.ToLower().Equals("$e1cs")) {
                        language = Language.e1cs;
                        readingTag = false;
                    } else if (tag.ToLower().Equals("$e1ct")) {
                        language = Language.e1ct;
                        readingTag = false;
                    }
                } else {
                    // A space ends a tag that never matched; that tag's characters are discarded
                    // and the language stays as it was.
                    readingTag = false;
                }
            }
        }
        // Flushes text after the last tag, which no following '$' would flush.
        if (valueBuilder.Length > 0) {
            result[(int)language] += valueBuilder.ToString();
            valueBuilder.Length = 0;
        }
        for (int i = 0; i < 32; i++) {
            // Only one leading and one trailing space is removed, and only from strings longer
            // than one character: " Hi " from "$en Hi $ru" becomes "Hi".
            if (result[i].Length > 1 && result[i][0] == ' ') {
                result[i] = result[i].Substring(1);
            }
        }
        for (int i = 0; i < 32; i++) {
            if (result[i].Length > 1 && result[i][result[i].Length - 1] == ' ') {
                result[i] = result[i].Substring(0, result[i].Length - 1);
            }
        }
        // If the selected language got no text, it takes a copy of the active language's text,
        // which may itself be empty.
        if (result[(int)LanguageManager.SharedInstance.GetSelectedLanguage()] == null || result[(int)LanguageManager.SharedInstance.GetSelectedLanguage()].Length == 0) {
            if (result[(int)LanguageCondition.ActiveLanguage] != null) {
                result[(int)LanguageManager.SharedInstance.GetSelectedLanguage()] = result[(int)LanguageCondition.ActiveLanguage];
            }
        }
        return result;
    }
    public static System.Collections.Generic.List<string> CutAndAppendSuffix(System.Collections.Generic.List<string> entries, string suffix) {
        System.Collections.Generic.List<string> result = new System.Collections.Generic.List<string>();
        for (int i = 0; i < entries.Count; i++) {
            // Null and empty entries are dropped, so the result may be shorter than the input and
            // indexes need not line up.
            if (entries[i] != null && entries[i].Length > 0) {
                string entry = entries[i];
                if (entry.Contains("+")) {
                    // Cuts at the first '+': "sword+3" with suffix ".png" becomes "sword.png"; an
                    // entry without '+' just gets the suffix.
                    entry = entry.Substring(0, entry.IndexOf("+"));
                }
                entry += suffix;
                result.Add(entry);
            }
        }
        return result;
    }
    public static void UpdateLookupTables(System.Collections.Generic.List<string> keys, System.Collections.Generic.List<string> values) {
        lookupKeys = keys;
        lookupValues = values;
    }
    public static System.Collections.Generic.List<float> ParseFloatsFromCommas(string text, string key, char delimiter, bool skipSpaces = true) {
        System.Collections.Generic.List<string> parts = SplitCommaValues(text, key, delimiter, skipSpaces);
        System.Collections.Generic.List<float> values = new System.Collections.Generic.List<float>();
        for (int i = 0; i < parts.Count; i++) {
            if (parts[i].Length > 0) {
                try {
                    // Invariant culture makes '.' the decimal point whatever the device locale; a
                    // bad piece becomes 0 and is logged, so the list stays one value per piece.
                    values.Add((float)System.Convert.ToDouble(parts[i], System.Globalization.CultureInfo.InvariantCulture));
                } catch (System.Exception ex) {
                    values.Add(0f);
                    AppUtilities.LogExceptionWithPrefix(ex);
                }
            } else {
                values.Add(0f);
            }
        }
        return values;
    }
    public static void RegisterLookupTables(System.Collections.Generic.List<string> keys, System.Collections.Generic.List<string> values) {
        lookupKeys = keys;
        lookupValues = values;
    }
    /// <summary>
    /// Holds no state; every member is static.
    /// </summary>
    public TextParsingUtils() {
    }
    public static string[] SplitColonPair(string text) {
        // Element 0 holds the text after the first colon when there is any, and element 1 the text
        // before it: "name: value" gives ["value", "name"]. With no colon, or a colon at the very
        // end, element 0 holds the head and element 1 stays "".
        string[] parts = new string[]{"", ""};
        if (text == null || text != null && text.Length == 0) {
            return parts;
        }
        System.Text.StringBuilder head = new System.Text.StringBuilder();
        int index = 0;
        for (int i = 0; i < text.Length; i++) {
            if (!text[i].Equals(':')) {
                // Only a space at position 0 is skipped; spaces later in the head are kept.
                if (i == 0) {
                    if (text[i].Equals(' ')) {
                        continue;
                    }
                }
                bool afterColon = false;
                // Scans back for any colon at or before this character, which is how the loop
                // knows it has passed the separator.
                for (int j = i; j >= 0; j--) {
                    if (text[j].Equals(':')) {
                        afterColon = true;
                        break;
                    }
                }
                if (afterColon) {
                    // Everything after the first colon is kept, further colons included: "a:b:c"
                    // gives "b:c" in element 0.
                    string rest = text.Substring(i);
                    // One leading space is stripped, unless that space is the whole remainder, as
                    // in "a: ", which keeps " ".
                    if (rest.Length > 1) {
                        if (rest[0].Equals(' ')) {
                            parts[index++] = rest.Substring(1);
                            break;
                        }
                    }
                    parts[index++] = rest;
                    break;
                }
                head.Append(text[i]);
            }
        }
        parts[index++] = head.ToString();
        return parts;
    }
    public static EmotionType FindEnumEntryExact(string name) {
        for (int index = 0; index < 26; index++) {
            // Single-name form of FindEnumEntry: case-sensitive, neutral when nothing matches, and
            // a null name throws.
            if (name.Equals(((EmotionType)index).ToString())) {
                return (EmotionType)index;
            }
        }
        return EmotionType.neutral;
    }
    public static string NormalizeArabicPunctuation(string text) {
        if (text == null || text.Length == 0) {
            return text;
        }
        // Maps the Arabic comma to ',' and the angle brackets 〈 and 〉 to ASCII parentheses; null
        // and empty input come back unchanged.
        text = text.Replace("،", ",");
        text = text.Replace("〈", "(");
        text = text.Replace("〉", ")");
        return text;
    }
    public static System.Collections.Generic.List<int> ParseIntsFromCommas(string text, string key, char delimiter, bool skipSpaces = true) {
        System.Collections.Generic.List<string> parts = SplitCommaValues(text, key, delimiter, skipSpaces);
        System.Collections.Generic.List<int> values = new System.Collections.Generic.List<int>();
        for (int i = 0; i < parts.Count; i++) {
            if (parts[i].Length > 0) {
                try {
                    // Convert.ToInt32 accepts only whole numbers here, so "1.5" throws
                    // FormatException and an out-of-range value throws OverflowException; both
                    // become 0 and are logged.
                    values.Add(System.Convert.ToInt32(parts[i]));
                } catch (System.Exception ex) {
                    values.Add(0);
                    AppUtilities.LogExceptionWithPrefix(ex);
                }
            } else {
                values.Add(0);
            }
        }
        return values;
    }
    public static void AssignLookupTables(System.Collections.Generic.List<string> keys, System.Collections.Generic.List<string> values) {
        lookupKeys = keys;
        lookupValues = values;
    }
    /// <summary>
    /// Like FindEnumEntry, but the matched entry is removed from the caller's list, so repeated
    /// calls consume entries one by one.
    /// </summary>
    public static EmotionType TakeEnumEntryPair(System.Collections.Generic.List<string> entries) {
        for (int i = 0; i < entries.Count; i++) {
            for (int index = 0; index < 26; index++) {
                if (entries[i].Equals(((EmotionType)index).ToString())) {
                    entries.RemoveAt(i);
                    return (EmotionType)index;
                }
            }
        }
        return EmotionType.neutral;
    }
    public static string TrimAtPlusAndAppend(string entry, string suffix) {
        // Unlike CutAndAppendSuffix, null or empty input comes back unchanged without the suffix.
        if (entry == null || entry.Length == 0) {
            return entry;
        }
        string result = entry;
        if (result.Contains("+")) {
            result = result.Substring(0, result.IndexOf("+"));
        }
        result += suffix;
        return result;
    }
    public static void ResetLookupTables(System.Collections.Generic.List<string> keys, System.Collections.Generic.List<string> values) {
        lookupKeys = keys;
        lookupValues = values;
    }
    // Block decoders and their wrappers: they have no table here, so they return the text unchanged.
    public static string ResolveMarkerBlock(string text) { return text; }
    public static string ResolveSlotBlock(string text) { return text; }
    public static string NormalizeBitsText(string text) { return text; }
    public static string NormalizePostText(string text) { return text; }
    public static string NormalizeNewlineTokens(string text) { return text; }
    public static string NormalizeLegacyKey(string text) { return text; }
    public static string NormalizeUidText(string text) { return text; }
    public static string NormalizeQuoteTokens(string text) { return text; }
    public static string NormalizeStoryLoadError(string text) { return text; }
    public static string NormalizeCardText(string text) { return text; }
    public static string NormalizeErrorTitle(string text) { return text; }
    /// <summary>
    /// "hint2" gives 2: the number after the leading letters. A key without one gives -1, which shows no hint.
    /// </summary>
    public static int MapHintKeyToIndex(string key) {
        int start = 0;
        // Skips every non-digit, so "hint-2" also gives 2, because the '-' is skipped.
        while (start < key.Length && !char.IsDigit(key[start])) {
            start++;
        }
        int index;
        // Digits must run to the end: "a2b" fails to parse and gives -1, as does an empty key. A
        // null key throws.
        return int.TryParse(key.Substring(start), out index) ? index : -1;
    }
    public static int MapStatusKeyToCode(string key) {
        // Shares the digit parsing of MapHintKeyToIndex, so "status3" gives 3 and a key without a
        // trailing number gives -1.
        return MapHintKeyToIndex(key);
    }
}
