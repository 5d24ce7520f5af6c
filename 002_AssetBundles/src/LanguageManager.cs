/*
 * Keeps one persistent component that holds the player's chosen display language, restores it from
 * PlayerPrefs or picks it from the system language, and rewrites language-prefixed file names to
 * match it. Callers reach it through SharedInstance, which finds the scene object on first use and
 * only then loads the saved or system language. ChangeLanguage is the single place that checks the
 * choice against environmentSettings.supportedLanguages, stores it under the "selectedLanguage"
 * key and dispatches onLanguageChange. The two "next" methods step through the enum's integer
 * values below LanguageCount, wrapping to Language.en, and skip unsupported values; the chapter
 * variant also skips values registered as missing for the current chapter.
 */
using System.Collections.Generic;
using UnityEngine;

public class LanguageManager : MonoBehaviour
{
    /// <summary>
    /// Event name passed to EventDispatcher.Instance.Dispatch each time ChangeLanguage runs;
    /// listeners subscribe under this string.
    /// </summary>
    public const string onLanguageChange = "OnLanguageChange";

    /// <summary>
    /// Upper bound, exclusive, on the integer values that the prefix loops and the next-language
    /// methods try; FromString recognises exactly 32 codes, en through e1ct.
    /// </summary>
    private const int LanguageCount = 32;

    /// <summary>
    /// Supplies supportedLanguages, which IsSupported scans on every language change; it must be
    /// assigned before any language is loaded or changed, or the scan throws.
    /// </summary>
    public EnvironmentSettings environmentSettings;

    /// <summary>
    /// Cached result of the scene search in SharedInstance; cleared in OnDestroy so the next access
    /// searches again.
    /// </summary>
    private static LanguageManager instance;

    /// <summary>
    /// Current language; written by LoadLanguage, ChangeLanguage and the stepping loops, and read
    /// by the file-name methods.
    /// </summary>
    private Language selectedLanguage;

    /// <summary>
    /// Languages that NextLanguageForCurrentChapter must skip; filled by
    /// RegisterCurrenChapterMissingLanguages and emptied by ClearCurrentChapterMissingLanguages.
    /// </summary>
    private List<Language> currentChapterMissingLanguages = new List<Language>();

    public string ConfigValue01 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue02 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue03 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue04 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue05 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue06 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue07 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue08 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue09 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue10 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue11 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue12 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue13 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue14 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue15 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue16 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue17 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue18 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue19 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue20 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue21 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue22 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue23 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue24 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue25 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue26 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue27 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue28 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue29 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue30 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue31 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue32 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue33 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue34 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue35 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue36 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue37 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue38 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue39 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue40 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue41 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue42 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue43 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue44 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue45 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue46 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue47 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue48 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue49 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue50 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue51 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue52 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue53 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue54 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue55 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue56 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue57 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue58 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue59 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue60 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue61 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue62 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue63 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue64 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue65 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue66 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue67 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue68 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue69 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue70 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue71 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue72 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue73 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue74 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue75 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue76 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue77 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue78 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue79 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue80 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue81 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue82 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue83 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue84 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue85 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue86 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue87 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue88 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue89 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue90 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue91 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue92 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue93 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue94 = "KEY_FRAGMENT_PLACEHOLDER";
    public string ConfigValue95 = "KEY_FRAGMENT_PLACEHOLDER";

    /// <summary>
    /// Lazy accessor: when no instance is cached, it searches the scene with FindObjectOfType,
    /// which only returns active objects, and loads the language once for the found object; later
    /// calls return the cache without reloading.
    /// </summary>
    public static LanguageManager SharedInstance
    {
        get
        {
            if (!instance)
            {
                instance = FindObjectOfType(typeof(LanguageManager)) as LanguageManager;
                if (instance)
                {
                    // The instance is stored before LoadLanguage runs, so a listener of the event
                    // that ChangeLanguage dispatches can read SharedInstance again and get this
                    // object instead of starting another search.
                    instance.LoadLanguage();
                }
                // With no active LanguageManager in the scene the message goes to
                // AppUtilities.DiscardNoticeJ and the getter returns null, so callers that
                // dereference the result will throw.
                if (!instance)
                {
                    AppUtilities.DiscardNoticeJ("There needs to be one active LanguageManager script on a GameObject in your scene.");
                }
            }

            return instance;
        }
    }

    /// <summary>
    /// Case-sensitive: only the exact string "cz" becomes "cs" and every other code comes back
    /// unchanged; a null code throws, because Equals is called on it.
    /// </summary>
    public static string FixLanguageCode(string code)
    {
        if (code.Equals("cz"))
        {
            return "cs";
        }

        return code;
    }

    /// <summary>
    /// Keeps the object across scene loads so the selected language and the chapter's
    /// missing-language list survive scene changes.
    /// </summary>
    private void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
    }

    /// <summary>
    /// Clears the static cache only when it points at this object, so destroying a second copy does
    /// not drop the live instance.
    /// </summary>
    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// A saved choice wins over the system language; with no saved key, the system language is
    /// mapped to an enum value and passed through ChangeLanguage, which validates it, saves it and
    /// raises the change event.
    /// </summary>
    private void LoadLanguage()
    {
        if (PlayerPrefs.HasKey("selectedLanguage"))
        {
            // The stored integer is cast straight back to Language without the IsSupported check,
            // without writing PlayerPrefs again and without dispatching onLanguageChange.
            selectedLanguage = (Language)(PlayerPrefs.GetInt("selectedLanguage"));
        }
        else
        {
            // Each mapped system language becomes its enum value, for example
            // SystemLanguage.ChineseSimplified becomes Language.cs and SystemLanguage.Czech
            // becomes Language.cz; ChangeLanguage still turns any unsupported result into
            // Language.en.
            switch (Application.systemLanguage)
            {
                case SystemLanguage.English:
                    ChangeLanguage(Language.en);
                    break;
                case SystemLanguage.Russian:
                    ChangeLanguage(Language.ru);
                    break;
                case SystemLanguage.French:
                    ChangeLanguage(Language.fr);
                    break;
                case SystemLanguage.Spanish:
                    ChangeLanguage(Language.es);
                    break;
                case SystemLanguage.Portuguese:
                    ChangeLanguage(Language.pt);
                    break;
                case SystemLanguage.German:
                    ChangeLanguage(Language.de);
                    break;
                case SystemLanguage.Italian:
                    ChangeLanguage(Language.it);
                    break;
                case SystemLanguage.Polish:
                    ChangeLanguage(Language.pl);
                    break;
                case SystemLanguage.Turkish:
                    ChangeLanguage(Language.tr);
                    break;
                case SystemLanguage.Japanese:
                    ChangeLanguage(Language.jp);
                    break;
                case SystemLanguage.Indonesian:
                    ChangeLanguage(Language.io);
                    break;
                case SystemLanguage.Dutch:
                    ChangeLanguage(Language.nl);
                    break;
                case SystemLanguage.Romanian:
                    ChangeLanguage(Language.ro);
                    break;
                case SystemLanguage.Czech:
                    ChangeLanguage(Language.cz);
                    break;
                case SystemLanguage.ChineseSimplified:
                    ChangeLanguage(Language.cs);
                    break;
                case SystemLanguage.ChineseTraditional:
                    ChangeLanguage(Language.ct);
                    break;
                // Any system language without a case, and SystemLanguage.Unknown, falls back to
                // Language.en.
                default:
                    ChangeLanguage(Language.en);
                    break;
            }
        }
    }

    /// <summary>
    /// Linear scan of environmentSettings.supportedLanguages; duplicates in that list do not change
    /// the result.
    /// </summary>
    bool IsSupported(Language language)
    {
        for (int i = 0; i < environmentSettings.supportedLanguages.Count; i++)
        {
            if (language == environmentSettings.supportedLanguages[i])
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Linear membership test on the chapter list; a language registered twice still returns true
    /// once, so duplicates do no harm.
    /// </summary>
    bool IsMissingInCurrentChapter(Language language)
    {
        for (int i = 0; i < currentChapterMissingLanguages.Count; i++)
        {
            if (language == currentChapterMissingLanguages[i])
            {
                return true;
            }
        }

        return false;
    }

    public Language GetSelectedLanguage()
    {
        return selectedLanguage;
    }

    /// <summary>
    /// True only when the name starts with some language code plus "_" and that code differs from
    /// the selected one; a name with no such prefix, or already in the selected language, gives
    /// false. Example: selected de, "en_intro" gives true, "de_intro" and "intro" give false.
    /// </summary>
    public bool Localizable(string fileName)
    {
        // Tries each integer value from Language.en up to LanguageCount - 1 in order and stops at
        // the first prefix that matches, using the enum name as the prefix text.
        for (Language language = Language.en; (int)language < LanguageCount; language += 1)
        {
            if (fileName.StartsWith(language.ToString() + "_"))
            {
                if (selectedLanguage != language)
                {
                    return true;
                }

                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Same prefix search as Localizable, but returns the rewritten name; when no prefix matches,
    /// or the prefix already equals the selected language, the input comes back unchanged.
    /// </summary>
    public string LocalizeFileName(string fileName)
    {
        for (Language language = Language.en; (int)language < LanguageCount; language += 1)
        {
            if (fileName.StartsWith(language.ToString() + "_"))
            {
                if (selectedLanguage != language)
                {
                    // String.Replace swaps every occurrence of the prefix, not only the leading
                    // one: with selected de, "en_menu_en_title" becomes "de_menu_de_title".
                    return fileName.Replace(language.ToString() + "_", selectedLanguage.ToString() + "_");
                }

                return fileName;
            }
        }
        return fileName;
    }

    /// <summary>
    /// Appends without checking for duplicates; the list only grows until
    /// ClearCurrentChapterMissingLanguages is called.
    /// </summary>
    public void RegisterCurrenChapterMissingLanguages(Language language)
    {
        currentChapterMissingLanguages.Add(language);
    }

    /// <summary>
    /// Call this between chapters, otherwise languages registered for an earlier chapter keep being
    /// skipped.
    /// </summary>
    public void ClearCurrentChapterMissingLanguages()
    {
        currentChapterMissingLanguages.Clear();
    }

    /// <summary>
    /// Unsupported requests fall back to Language.en, which is then used even if en itself is
    /// absent from supportedLanguages; the event fires even when the language does not change.
    /// </summary>
    public void ChangeLanguage(Language language)
    {
        if (!IsSupported(language))
        {
            language = Language.en;
        }

        selectedLanguage = language;
        // Stored as the enum's integer under "selectedLanguage", the same key and form that
        // LoadLanguage reads back; Save writes it to disk right away.
        PlayerPrefs.SetInt("selectedLanguage", (int)selectedLanguage);
        PlayerPrefs.Save();
        // Notifies listeners under the onLanguageChange name with 0f as the payload.
        EventDispatcher.Instance.Dispatch(onLanguageChange, 0f);
    }

    /// <summary>
    /// Moves to the next supported value after the current one and wraps past LanguageCount - 1 to
    /// Language.en; if the current language is the only supported one, the loop goes all the way
    /// round and lands on it again.
    /// </summary>
    public void NextLanguage()
    {
        // The loop ends only when a supported value turns up, so supportedLanguages must hold at
        // least one value in the range Language.en to LanguageCount - 1.
        do
        {
            selectedLanguage += 1;
            if ((int)selectedLanguage >= LanguageCount)
            {
                selectedLanguage = Language.en;
            }
        } while (!IsSupported(selectedLanguage));

        ChangeLanguage(selectedLanguage);
    }

    /// <summary>
    /// Same wrap-around step as NextLanguage, but it also skips any language registered as missing
    /// for the current chapter.
    /// </summary>
    public void NextLanguageForCurrentChapter()
    {
        // Ends only when some value is both supported and not registered as missing; a chapter
        // that lists every supported language as missing would keep the loop running.
        do
        {
            selectedLanguage += 1;
            if ((int)selectedLanguage >= LanguageCount)
            {
                selectedLanguage = Language.en;
            }
        } while (!IsSupported(selectedLanguage) || IsMissingInCurrentChapter(selectedLanguage));

        ChangeLanguage(selectedLanguage);
    }

    /// <summary>
    /// Compares the lowercased input with each of the 32 codes in turn, so "EN" and "en" both give
    /// Language.en; a null string throws on ToLower.
    /// </summary>
    public static Language FromString(string languageString)
    {
        if (languageString.ToLower().Equals("en"))
        {
            return Language.en;
        }
        else if (languageString.ToLower().Equals("ru"))
        {
            return Language.ru;
        }
        else if (languageString.ToLower().Equals("fr"))
        {
            return Language.fr;
        }
        else if (languageString.ToLower().Equals("es"))
        {
            return Language.es;
        }
        else if (languageString.ToLower().Equals("pt"))
        {
            return Language.pt;
        }
        else if (languageString.ToLower().Equals("de"))
        {
            return Language.de;
        }
        else if (languageString.ToLower().Equals("it"))
        {
            return Language.it;
        }
        else if (languageString.ToLower().Equals("pl"))
        {
            return Language.pl;
        }
        else if (languageString.ToLower().Equals("tr"))
        {
            return Language.tr;
        }
        else if (languageString.ToLower().Equals("jp"))
        {
            return Language.jp;
        }
        else if (languageString.ToLower().Equals("io"))
        {
            return Language.io;
        }
        else if (languageString.ToLower().Equals("nl"))
        {
            return Language.nl;
        }
        else if (languageString.ToLower().Equals("ro"))
        {
            return Language.ro;
        }
        else if (languageString.ToLower().Equals("cz"))
        {
            return Language.cz;
        }
        else if (languageString.ToLower().Equals("cs"))
        {
            return Language.cs;
        }
        else if (languageString.ToLower().Equals("ct"))
        {
            return Language.ct;
        }
        else if (languageString.ToLower().Equals("e1en"))
        {
            return Language.e1en;
        }
        else if (languageString.ToLower().Equals("e1ru"))
        {
            return Language.e1ru;
        }
        else if (languageString.ToLower().Equals("e1fr"))
        {
            return Language.e1fr;
        }
        else if (languageString.ToLower().Equals("e1es"))
        {
            return Language.e1es;
        }
        else if (languageString.ToLower().Equals("e1pt"))
        {
            return Language.e1pt;
        }
        else if (languageString.ToLower().Equals("e1de"))
        {
            return Language.e1de;
        }
        else if (languageString.ToLower().Equals("e1it"))
        {
            return Language.e1it;
        }
        else if (languageString.ToLower().Equals("e1pl"))
        {
            return Language.e1pl;
        }
        else if (languageString.ToLower().Equals("e1tr"))
        {
            return Language.e1tr;
        }
        else if (languageString.ToLower().Equals("e1jp"))
        {
            return Language.e1jp;
        }
        else if (languageString.ToLower().Equals("e1io"))
        {
            return Language.e1io;
        }
        else if (languageString.ToLower().Equals("e1nl"))
        {
            return Language.e1nl;
        }
        else if (languageString.ToLower().Equals("e1ro"))
        {
            return Language.e1ro;
        }
        else if (languageString.ToLower().Equals("e1cz"))
        {
            return Language.e1cz;
        }
        else if (languageString.ToLower().Equals("e1cs"))
        {
            return Language.e1cs;
        }
        else if (languageString.ToLower().Equals("e1ct"))
        {
            return Language.e1ct;
        }

        // Unrecognised codes, including the empty string, become Language.en instead of raising an
        // error.
        return Language.en;
    }

    /// <summary>
    /// Does no work; the language is loaded on the first SharedInstance access instead.
    /// </summary>
    private void Start()
    {
    }
}
