/*
 * Keeps one lobby theme object active out of a list and passes saved data to the themes. On wake
 * it can first gather avatar identifiers from save data. It then picks the theme stored under the
 * "ltwt" preference, unless theme changes are locked and a theme was already picked, in which case
 * the earlier theme is kept. The current theme, the lock flag and the cached instance are static,
 * so they outlive any one component. Each update method gives the same data to every theme in the
 * list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;
using TMPro;

public class LobbyTopMatchSelectorManager: MonoBehaviour
{
    public List<LobbyTopMatchManager> themes = new List<LobbyTopMatchManager>();
    /// <summary>
    /// When set, Awake rebuilds avatar data from save slots before choosing a theme, reading story
    /// saves first rather than forcing slot avatars.
    /// </summary>
    public static bool updatePlayerPrefsWithAvatarDataOnAwake = false;
    /// <summary>
    /// Set by UpdateThemes only when a theme matches, and stays none until then.
    /// </summary>
    private static ChapterTheme currentTheme = ChapterTheme.none;
    /// <summary>
    /// While set, UpdateThemes reuses currentTheme instead of the preference, but only once
    /// currentTheme is no longer none.
    /// </summary>
    private static bool themeChangeLocked = false;

    void Awake()
    {
        if (updatePlayerPrefsWithAvatarDataOnAwake)
        {
            UpdatePlayerPrefsWithAvatarData(false);
        }
        // Runs after the avatar update, so the active theme initializes after the avatar list has
        // been passed to it.
        UpdateThemes();
    }

    void Start()
    {
    }

    private static LobbyTopMatchSelectorManager instance = null;
    /// <summary>
    /// Searches the scene whenever nothing is cached, and can still return null if no component is
    /// found.
    /// </summary>
    public static LobbyTopMatchSelectorManager Instance { get { InitializeInstance(); return instance; } }
    public static bool InstanceInitialized() { return instance != null; }
    void OnDestroy()
    {
        // Clears the cache so the next access searches again rather than returning a destroyed
        // object.
        instance = null;
    }

    public static void InitializeInstance()
    {
        // Unity's object truth test treats a destroyed component as missing.
        if (!instance)
        {
            instance = FindObjectOfType(typeof(LobbyTopMatchSelectorManager)) as LobbyTopMatchSelectorManager;
            if (!instance)
            {
                AppUtilities.DiscardNoticeJ("There needs to be one active LobbyTopMatchSelectorManager script on a GameObject in your scene.");
            }
        }
    }

    public static void LockThemeChange()
    {
        themeChangeLocked = true;
    }

    public static void UnlockThemeChange()
    {
        themeChangeLocked = false;
    }

    public void UpdatePlayerPrefsWithTopMatchData(List<TextPair> topMatches, List<string> titles)
    {
        for (int i = 0; i < themes.Count; i++)
        {
            themes[i].UpdatePlayerPrefsWithTopMatchData(topMatches, titles);
        }
    }

    /// <summary>
    /// An empty theme list gives true.
    /// </summary>
    public bool IsAvatarPrefsDataInitialized()
    {
        for (int i = 0; i < themes.Count; i++)
        {
            if (!themes[i].IsAvatarPrefsDataInitialized())
            {
                return false;
            }
        }
        return true;
    }

    public void UpdatePlayerPrefsWithAvatarData(bool useSlotAvatar)
    {
        // Distinct non-negative anthology indices. Themes with a negative index take no part.
        List<int> anthologyIndices = new List<int>();
        for (int i = 0; i < themes.Count; i++)
        {
            if (themes[i].applicableAvatarAnthology >= 0 && !anthologyIndices.Contains(themes[i].applicableAvatarAnthology))
            {
                anthologyIndices.Add(themes[i].applicableAvatarAnthology);
            }
        }

        List<string> avatars = new List<string>();
        for (int i = 0; i < AssetsManager.Instance.anthologyAssets.Count; i++)
        {
            if (null != AssetsManager.Instance.anthologyAssets[i] && anthologyIndices.Contains(AssetsManager.Instance.anthologyAssets[i].header.index))
            {
                SaveSlotData slot = Account.Current.FindAnthologyState(AssetsManager.Instance.anthologyAssets[i].header.index);
                if (slot != null)
                {
                    // Tries the avatar from the story save at the slot's progress first. Each
                    // failure falls back to the slot's own avatar.
                    if (!useSlotAvatar)
                    {
                        if (slot.ReadProgress(-1) >= 0)
                        {
                            int storyIndex = slot.ReadProgress(-1);
                            // Clamps progress to the last available story. For example, progress 5
                            // with 3 stories gives index 2.
                            if (storyIndex > AssetsManager.Instance.anthologyAssets[i].header.availableStories.Count - 1)
                            {
                                storyIndex = AssetsManager.Instance.anthologyAssets[i].header.availableStories.Count - 1;
                            }

                            SaveStateSync storySave = Account.Current.GetStorySave(AssetsManager.Instance.anthologyAssets[i].header.availableStories[storyIndex], -1);
                            // Steps back one story at most. Index 2 with no save tries 1, and
                            // index 0 is not stepped back.
                            if (storySave == null && storyIndex > 0)
                            {
                                storyIndex--;
                                storySave = Account.Current.GetStorySave(AssetsManager.Instance.anthologyAssets[i].header.availableStories[storyIndex], -1);
                            }
                            if (storySave != null)
                            {
                                if (storySave.Data.GetCurrentAvatar().Components[0].Length > 0)
                                {
                                    if (!avatars.Contains(storySave.Data.GetCurrentAvatar().Components[0]))
                                    {
                                        avatars.Add(storySave.Data.GetCurrentAvatar().Components[0]);
                                    }
                                }
                                else
                                {
                                    // Because the parameter itself changes, every later anthology
                                    // in the loop also takes its slot avatar and skips the story
                                    // lookup.
                                    useSlotAvatar = true;
                                }
                            }
                            else
                            {
                                useSlotAvatar = true;
                            }
                        }
                        else
                        {
                            useSlotAvatar = true;
                        }
                    }

                    // An empty first component counts as no avatar. Duplicates are skipped.
                    if (useSlotAvatar && slot.GetCurrentAvatar().Components[0].Length > 0 && !avatars.Contains(slot.GetCurrentAvatar().Components[0]))
                    {
                        avatars.Add(slot.GetCurrentAvatar().Components[0]);
                    }
                }
            }
        }

        for (int i = 0; i < themes.Count; i++)
        {
            themes[i].UpdatePlayerPrefsWithAvatarData(avatars);
        }
    }

    public void UpdateThemes()
    {
        // Used when no preference is stored.
        ChapterTheme selectedTheme = ChapterTheme.vacation;
        if (PlayerPrefs.HasKey("ltwt"))
        {
            // The stored integer is cast straight to the enum without a range check.
            selectedTheme = (ChapterTheme)PlayerPrefs.GetInt("ltwt");
        }

        if (themeChangeLocked && currentTheme != ChapterTheme.none)
        {
            selectedTheme = currentTheme;
        }

        // Every non-matching theme is deactivated. If none match, all end up inactive and
        // currentTheme keeps its old value.
        for (int i = 0; i < themes.Count; i++)
        {
            if (themes[i].themeType == selectedTheme)
            {
                themes[i].gameObject.SetActive(true);
                themes[i].InitializeFromPlayerPrefs();
                currentTheme = themes[i].themeType;
            }
            else
            {
                themes[i].gameObject.SetActive(false);
            }
        }
    }
}
