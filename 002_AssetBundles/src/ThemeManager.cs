/*
 * Reskins the UI element it is attached to for the account's current theme variant. On enable it
 * subscribes to "onThemeChange" and applies the theme at once. OnThemeChange reads the variant and
 * calls SetTheme, which swaps the Image sprite and the Button transition sprites for resources
 * named with a variant prefix. SetTheme also sets Image and text colors from the matching theme
 * entry and resets the locked sprites of every achievement grid item in the scene. The listener is
 * removed on disable unless the app is quitting, a flag set in OnApplicationQuit.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ThemeManager : MonoBehaviour
{
    /// <summary>
    /// Only the first entry whose themeType matches is used; if none matches, colors stay as they
    /// are.
    /// </summary>
    public List<CustomThemeProperties> theme;

	[System.Serializable]
	public class CustomThemeProperties
	{
		public ThemeVariant themeType;
		public Color32 themeColorText = new Color32(255, 255, 255, 255);
		public Color32 themeColorSprite = new Color32(255, 255, 255, 255);
	}

    private void OnEnable()
    {
        EventDispatcher.Instance.RegisterListener("onThemeChange", OnThemeChange);
        OnThemeChange();
    }

    private void OnApplicationQuit()
    {
        // Lets OnDisable skip unregistering during shutdown.
        AppManager.isQuitting = true;
    }

    public void SetTheme(ThemeVariant CurrentTheme)
    {
        string prefix;

        // Bright sprites carry no prefix, and other variants are prefixed with their enum name.
        if (CurrentTheme == ThemeVariant.bright)
        {
            prefix = "";
        }
        else
        {
            prefix = CurrentTheme.ToString();
        }

        if (GetComponent<Image>() != null)
        {
            if (GetComponent<Image>().sprite != null)
            {
                string spriteName = GetComponent<Image>().sprite.name;

                // Strips every variant name anywhere in the sprite name, mid-word too, so the name
                // can be rebuilt for the new variant. For example, under bright, "darkPanel"
                // becomes "Panel"; under dark it becomes "darkPanel" again.
                for (ThemeVariant i = ThemeVariant.bright; i <= ThemeVariant.dark; i += 1)
                {
                    spriteName = spriteName.Replace(i.ToString(), "");
                }

                spriteName = prefix + spriteName;

                // Resources.Load returns null when no sprite exists at that path, and the current
                // sprite is then kept.
                Sprite tempSprite = Resources.Load<Sprite>(spriteName);

                if (null != tempSprite)
                {
                    GetComponent<Image>().sprite = tempSprite;
                }
            }

            foreach (CustomThemeProperties thisTheme in theme)
            {
                if (thisTheme.themeType == CurrentTheme)
                {
                    GetComponent<Image>().color = thisTheme.themeColorSprite;
                    break;
                }
            }
        }

        if (GetComponent<Button>() != null)
        {
            // SpriteState is a struct, so this copy is edited and must be assigned back to the
            // button at the end, or the changes are lost.
            SpriteState tempButtonState = GetComponent<Button>().spriteState;

            if (tempButtonState.highlightedSprite != null)
            {
                // Prepending the prefix here has no lasting effect, because the loop below strips
                // every variant name again.
                string spriteName = prefix + tempButtonState.highlightedSprite.name;

                for (ThemeVariant i = ThemeVariant.bright; i <= ThemeVariant.dark; i += 1)
                {
                    spriteName = spriteName.Replace(i.ToString(), "");
                }

                spriteName = prefix + spriteName;

                Sprite tempSprite = Resources.Load<Sprite>(spriteName);

                if (null != tempSprite)
                {
                    tempButtonState.highlightedSprite = tempSprite;
                }
            }

            if (tempButtonState.pressedSprite != null)
            {
                string spriteName = prefix + tempButtonState.pressedSprite.name;

                for (ThemeVariant i = ThemeVariant.bright; i <= ThemeVariant.dark; i += 1)
                {
                    spriteName = spriteName.Replace(i.ToString(), "");
                }

                spriteName = prefix + spriteName;

                Sprite tempSprite = Resources.Load<Sprite>(spriteName);

                if (null != tempSprite)
                {
                    tempButtonState.pressedSprite = tempSprite;
                }
            }

            if (tempButtonState.selectedSprite != null)
            {
                string spriteName = prefix + tempButtonState.selectedSprite.name;

                for (ThemeVariant i = ThemeVariant.bright; i <= ThemeVariant.dark; i += 1)
                {
                    spriteName = spriteName.Replace(i.ToString(), "");
                }

                spriteName = prefix + spriteName;

                Sprite tempSprite = Resources.Load<Sprite>(spriteName);

                if (null != tempSprite)
                {
                    tempButtonState.selectedSprite = tempSprite;
                }
            }

            GetComponent<Button>().spriteState = tempButtonState;
        }

        if (GetComponent<TextMeshProUGUI>() != null)
        {
            foreach (CustomThemeProperties thisTheme in theme)
            {
                if (thisTheme.themeType == CurrentTheme)
                {
                    GetComponent<TextMeshProUGUI>().color = thisTheme.themeColorText;
                    break;
                }
            }
        }
        // Every ThemeManager repeats this scene-wide search on each SetTheme call. Items whose
        // sprite name passes EndsWithTutorSuffix keep their sprite. All others get locked sprite 0
        // for bright or 1 for dark, chosen from the account's variant rather than the CurrentTheme
        // argument.
        ContentAnthologyAchievementGridItem[] achievements = FindObjectsOfType<ContentAnthologyAchievementGridItem>();

        if (achievements.Length > 0)
        {
            foreach (var tempAchievement in achievements)
            {
                if (tempAchievement.profile.EndsWithTutorSuffix(tempAchievement.spriteName)) continue;

                switch (Account.Current.GetInventory())
                {
                    case ThemeVariant.bright:
                        tempAchievement.imageThumb.sprite = AssetsManager.Instance.lobbyDataAsset.achievementLockedSprites[0];
                        break;
                    case ThemeVariant.dark:
                        tempAchievement.imageThumb.sprite = AssetsManager.Instance.lobbyDataAsset.achievementLockedSprites[1];
                        break;
                }
            }
        }
    }

    private void OnDisable()
    {
        // During shutdown the handler is left registered.
        if (AppManager.isQuitting) return;

        EventDispatcher.Instance.UnregisterHandler("onThemeChange", OnThemeChange);
    }

    private void Start()
    {

    }

    public void OnThemeChange()
    {
        // Variants other than bright and dark leave the element unchanged.
        switch (Account.Current.GetInventory())
        {
            case ThemeVariant.bright:
                SetTheme(ThemeVariant.bright);
                break;
            case ThemeVariant.dark:
                SetTheme(ThemeVariant.dark);
                break;
        }
    }
}
