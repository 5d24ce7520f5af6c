// Area B: assets, content, configuration and localization, driven through the game's own code.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit runs the tests of one collection one at a time. These tests need that because they share
/// static state: EventDispatcher.Instance, PlayerPrefs, LanguageManager.SharedInstance and the
/// lookups behind AssetQueries.
/// </summary>
[Collection("Engine")]
public class AreaBTests
{
    /// <summary>
    /// The manager's settings list exactly the given languages in the given order, and NextLanguage
    /// steps through them in that order (en to ru to fr, then back to en). The tests then reach the
    /// manager through LanguageManager.SharedInstance.
    /// </summary>
    static LanguageManager NewLanguageManager(params Language[] supported)
    {
        var settings = ScriptableObject.CreateInstance<EnvironmentSettings>();
        settings.supportedLanguages = new List<Language>(supported);
        var manager = new GameObject("LanguageManager").AddComponent<LanguageManager>();
        manager.environmentSettings = settings;
        return manager;
    }

    /// <summary>
    /// The anthology's header holds its index and its story indices in order. The first one listed
    /// is what GetFirstAnthologyStoryIndex answers, so index 5 with story 50 gives 50.
    /// </summary>
    static AssetAnthology NewAnthology(int index, params int[] stories)
    {
        var anthology = ScriptableObject.CreateInstance<AssetAnthology>();
        anthology.header = ScriptableObject.CreateInstance<AssetAnthologyHeader>();
        anthology.header.index = index;
        anthology.header.availableStories = new List<int>(stories);
        return anthology;
    }

    [Fact]
    public void LanguageIsPickedOnFirstRunSteppedAndRestoredOnTheNextRun()
    {
        string dataDir = HostRun.NewDataDir("area-b");
        // The same data directory is passed again for the second run, so the choice saved to
        // PlayerPrefs here is read back there.
        HostRun.NewProcess(dataDir);
        int changes = 0;
        // The listener is registered before the manager exists, so the announcement of the
        // first-run choice is counted.
        EventDispatcher.Instance.RegisterListener(LanguageManager.onLanguageChange, () => changes++);
        NewLanguageManager(Language.en, Language.ru, Language.fr);

        // First run: the system language (English here) is chosen, saved and announced.
        LanguageManager manager = LanguageManager.SharedInstance;
        Assert.Equal(Language.en, manager.GetSelectedLanguage());
        // The language is saved as its enum value under "selectedLanguage". The default of -1
        // would show that nothing was saved.
        Assert.Equal((int)Language.en, PlayerPrefs.GetInt("selectedLanguage", -1));
        Assert.Equal(1, changes);

        manager.NextLanguage();
        Assert.Equal(Language.ru, manager.GetSelectedLanguage());
        Assert.Equal((int)Language.ru, PlayerPrefs.GetInt("selectedLanguage"));
        Assert.Equal(2, changes);
        // With ru selected, the leading en code of the name is swapped for ru. Only the
        // en-prefixed name counts as localizable.
        Assert.Equal("ru_intro", manager.LocalizeFileName("en_intro"));
        Assert.True(manager.Localizable("en_intro"));
        Assert.False(manager.Localizable("ru_intro"));

        // Next run: the saved choice comes back without a new announcement.
        HostRun.NewProcess(dataDir);
        // Registered again for the new process. The count staying at 2 shows that restoring the
        // saved choice raised no onLanguageChange.
        EventDispatcher.Instance.RegisterListener(LanguageManager.onLanguageChange, () => changes++);
        NewLanguageManager(Language.en, Language.ru, Language.fr);
        Assert.Equal(Language.ru, LanguageManager.SharedInstance.GetSelectedLanguage());
        Assert.Equal(2, changes);
    }

    [Fact]
    public void UnsupportedLanguagesFallBackToEnglishAndMissingChapterLanguagesAreSkipped()
    {
        HostRun.NewProcess(HostRun.NewDataDir("area-b"));
        LanguageManager manager = NewLanguageManager(Language.en, Language.ru, Language.fr);

        // de is not in the supported list, so the choice falls back to en.
        manager.ChangeLanguage(Language.de);
        Assert.Equal(Language.en, manager.GetSelectedLanguage());

        // ru is marked missing for the current chapter, so the chapter step from en skips ru and
        // lands on fr.
        manager.RegisterCurrenChapterMissingLanguages(Language.ru);
        manager.NextLanguageForCurrentChapter();
        Assert.Equal(Language.fr, manager.GetSelectedLanguage());
        // From the last supported language the step wraps round to en.
        manager.NextLanguage();
        Assert.Equal(Language.en, manager.GetSelectedLanguage());

        // The name is matched regardless of case, and an unknown name gives en. FixLanguageCode
        // maps cz to cs and returns other codes unchanged.
        Assert.Equal(Language.ru, LanguageManager.FromString("RU"));
        Assert.Equal(Language.en, LanguageManager.FromString("xx"));
        Assert.Equal("cs", LanguageManager.FixLanguageCode("cz"));
        Assert.Equal("fr", LanguageManager.FixLanguageCode("fr"));
    }

    [Fact]
    public void AnthologiesAreFoundByStoryAndIndexWithTheSafeFallback()
    {
        HostRun.NewProcess(HostRun.NewDataDir("area-b"));
        var assets = new GameObject("AssetsManager").AddComponent<AssetsManager>();
        AssetAnthology first = NewAnthology(3, 30, 31);
        AssetAnthology second = NewAnthology(5, 50);
        // AssetQueries searches this manager's anthologyAssets list, in the order the anthologies
        // were added.
        assets.anthologyAssets.Add(first);
        assets.anthologyAssets.Add(second);

        Assert.Same(second, AssetQueries.GetAnthologyByStorySafe(50));
        Assert.Same(second, AssetQueries.GetAnthologyByIndex(5));
        // An unknown story gives the first anthology on the safe path and null on the unsafe one.
        Assert.Same(first, AssetQueries.GetAnthologyByStorySafe(99));
        Assert.Null(AssetQueries.GetAnthologyByStoryUnsafe(99));
        // Story 31 is listed by anthology 3, while story 50 belongs to anthology 5.
        Assert.True(AssetQueries.IsStoryAvailableForAnthology(31, 3));
        Assert.False(AssetQueries.IsStoryAvailableForAnthology(50, 3));

        Assert.Equal(50, AssetQueries.GetFirstAnthologyStoryIndex(5));
        // A negative index gives -1.
        Assert.Equal(-1, AssetQueries.GetFirstAnthologyStoryIndex(-2));
        // Once the cache exists it answers every index in range, even one never registered.
        AssetQueries.SetFirstAnthologyStoryIndex(first);
        // Before the cache, index 5 gave 50. Once the cache is built from anthology 3 alone, index
        // 5 gives -1 even though anthology 5 is still registered.
        Assert.Equal(30, AssetQueries.GetFirstAnthologyStoryIndex(3));
        Assert.Equal(-1, AssetQueries.GetFirstAnthologyStoryIndex(5));
    }

    [Fact]
    public void ContentTextsAreLookedUpByTableAndLanguage()
    {
        HostRun.NewProcess(HostRun.NewDataDir("area-b"));
        // The table's rows each hold an id and one column per language code. The asset's name is
        // what GetString matches as the table name.
        var table = new TextAsset("{\"areabchar\":[{\"id\":\"anthology3stat0long\",\"en\":\"Strength\",\"ru\":\"Sila\"}]}") { name = "areabchar" };
        // Registering the table under the common category is what lets the lookup with no table
        // named find it.
        AssetQueries.AddScriptEntry(LoadingHintCategory.common, table);

        Assert.Equal("Sila", AssetQueries.GetString("anthology3stat0long", "areabchar", Language.ru));
        // The key is tried lowercased first.
        Assert.Equal("Strength", AssetQueries.GetString("Anthology3Stat0Long", "areabchar", Language.en));
        // With no table named, the common tables are searched in turn.
        Assert.Equal("Strength", AssetQueries.GetString("anthology3stat0long", "", Language.en));
        // An unknown table gives the literal string_not_found rather than null or an exception.
        Assert.Equal("string_not_found", AssetQueries.GetString("anthology3stat0long", "nosuchtable", Language.en));
    }
}
