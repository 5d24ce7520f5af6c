/*
 * Reskins the UI element this component sits on (its Image, Button sprite states and
 * TextMeshProUGUI text color) from an inspector-filled list of rows, each keyed by a ThemeVariant.
 * OnEnable subscribes OnThemeChange to the "onThemeChange" event and applies the current variant
 * at once, and OnDisable removes that subscription unless the shared AppManager.isQuitting flag is
 * set. The variant comes from Account.Current.GetInventory(). The routing methods read it and
 * forward a fixed variant to one of the apply routines. All the apply routines, SetTheme included,
 * share one body: find the first row matching the requested variant, then update each of the three
 * components that is present, independently of the others. No state is kept between calls apart
 * from the theme list and the components themselves.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Works only on components returned by GetComponent on this same GameObject, never on children.
/// Each themed element therefore needs its own instance with its own theme list.
/// </summary>
public class ThemeManagerBundles : MonoBehaviour
{
    /// <summary>
    /// One inspector row pairing a variant with the sprite and colors used for it.
    /// System.Serializable lets Unity store these rows inside the theme list of a scene or prefab.
    /// </summary>
    [System.Serializable]
    public class CustomThemePropertiesBundles
    {
        /// <summary>
        /// Lookup key. Each apply routine walks theme in order and stops at the first row whose
        /// themeType equals the requested variant. A second row with the same variant is never
        /// read.
        /// </summary>
        public ThemeVariant themeType;
        /// <summary>
        /// Replacement sprite for the Image and for the Button's highlighted, pressed and selected
        /// states. When it is null, the matching row leaves the Image and the Button untouched, but
        /// its text color is still applied.
        /// </summary>
        public Sprite themeImageSprite;
        /// <summary>
        /// Opaque white by default. It is applied to a TextMeshProUGUI whenever the row matches,
        /// whether or not the row has a sprite.
        /// </summary>
        public Color32 themeColorText = new Color32(255, 255, 255, 255);
        /// <summary>
        /// Tint written to Image.color, only in the same step that swaps in themeImageSprite, so a
        /// row without a sprite never applies it. Unity multiplies sprite pixels by this color:
        /// (255,255,255,255) leaves the sprite as drawn, while (128,128,128,255) roughly halves
        /// each RGB channel.
        /// </summary>
        public Color32 themeColorSprite = new Color32(255, 255, 255, 255);
    }

    /// <summary>
    /// Rows searched by every apply routine. It is iterated with no null check, so it must hold a
    /// list. An empty list matches nothing and leaves all components as they are.
    /// </summary>
    public List<CustomThemePropertiesBundles> theme;

    /// <summary>
    /// Unity calls this each time the component becomes enabled, so the subscription is made again
    /// after every disable. OnDisable removes the same handler, which pairs each enable with one
    /// removal outside of quitting.
    /// </summary>
    private void OnEnable()
    {
        // Subscribes before applying, so a change raised from this point on reaches this instance.
        EventDispatcher.Instance.RegisterListener("onThemeChange", OnThemeChange);
        // Applies the current variant straight away. Without this call, an element enabled after
        // the last "onThemeChange" would keep whatever look it had until the next event.
        OnThemeChange();
    }

    /// <summary>
    /// Handler for "onThemeChange", also run once from OnEnable. It reads the variant from the
    /// account and passes that same variant to SetTheme.
    /// </summary>
    public void OnThemeChange()
    {
        // Only bright and dark are handled. Any other value falls through the switch and changes
        // nothing.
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

    /// <summary>
    /// Unity calls OnApplicationQuit before it disables objects on exit. The flag is therefore
    /// already true when teardown reaches this method, and the handler is left registered at that
    /// point.
    /// </summary>
    private void OnDisable()
    {
        // Early return on quit. Outside of quitting, every disable removes the handler that
        // OnEnable added.
        if (AppManager.isQuitting) { return; }

        // Removes exactly the event name and method that OnEnable registered. Both strings must
        // stay identical for the pairing to hold.
        EventDispatcher.Instance.UnregisterHandler("onThemeChange", OnThemeChange);
    }

    /// <summary>
    /// Sets a static flag that every component reading AppManager.isQuitting shares. One instance's
    /// quit callback is enough to make all later OnDisable calls skip unregistering.
    /// </summary>
    private void OnApplicationQuit()
    {
        AppManager.isQuitting = true;
    }

    /// <summary>
    /// Applies the first row matching themeType. Example: rows [dark: spriteD, text black] and
    /// [bright: no sprite, text grey]. SetTheme(bright) finds the bright row, leaves the Image and
    /// the Button unchanged because that row has no sprite, and turns the text grey.
    /// </summary>
    public void SetTheme(ThemeVariant themeType)
    {
        // Only an Image that already shows a sprite is themed. An Image with an empty sprite keeps
        // both its color and its empty sprite, even when the matching row has a sprite.
        if (GetComponent<Image>() != null && GetComponent<Image>().sprite != null)
        {
            // Linear scan in list order. The first row whose variant matches wins.
            foreach (CustomThemePropertiesBundles c in theme)
            {
                if (c.themeType == themeType)
                {
                    // A matching row without a sprite skips both assignments, so themeColorSprite
                    // is never applied on its own.
                    if (c.themeImageSprite != null)
                    {
                        // Tint and sprite are written together, so the Image always pairs a row's
                        // sprite with that same row's tint.
                        GetComponent<Image>().color = c.themeColorSprite;
                        GetComponent<Image>().sprite = c.themeImageSprite;
                    }
                    // The break sits outside the sprite check. The search ends at the first
                    // matching row even when that row has no sprite, so a later row of the same
                    // variant that does have one is ignored.
                    break;
                }
            }
        }

        // Runs independently of the Image branch, so a Button whose Image has no sprite can still
        // receive new state sprites.
        if (GetComponent<Button>() != null)
        {
            // SpriteState is a struct, so this is a copy. Edits to it reach the Button only
            // through the assignment after the three checks.
            SpriteState tempSpriteButton = GetComponent<Button>().spriteState;

            // A state is replaced only when it already has a sprite. A Button set up with just a
            // pressed sprite gets only that state changed, and highlighted and selected stay
            // empty.
            if (tempSpriteButton.highlightedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.highlightedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            // The same scan is repeated for the pressed state. All three states receive the same
            // themeImageSprite, so the themed Button shows one sprite for highlighted, pressed and
            // selected.
            if (tempSpriteButton.pressedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.pressedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            // Selected state, handled the same way. disabledSprite is never touched, so a disabled
            // Button keeps its original look under every variant.
            if (tempSpriteButton.selectedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.selectedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            // Writes the edited copy back. Without this line the Button's states would remain as
            // they were.
            GetComponent<Button>().spriteState = tempSpriteButton;
        }

        // Text is recolored whenever a row matches, with no sprite condition.
        if (GetComponent<TextMeshProUGUI>() != null)
        {
            foreach (CustomThemePropertiesBundles c in theme)
            {
                if (c.themeType == themeType)
                {
                    // Color32 converts to Color by mapping each 0–255 channel to 0–1. For example,
                    // 128 becomes about 0.50 and 255 becomes 1.
                    GetComponent<TextMeshProUGUI>().color = c.themeColorText;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Reads the reported variant once. Bright goes to ApplyThemeToControls with dark, and dark
    /// goes to ApplyThemeToGraphics with dark, so both branches resolve the dark rows. Any other
    /// value calls nothing.
    /// </summary>
    public void HandlePerTheme()
    {
        // A single read, so both branch tests use the same value even if the account changes
        // during the call.
        ThemeVariant currentAppTheme = Account.Current.GetInventory();

        if (currentAppTheme == ThemeVariant.bright)
        {
            ApplyThemeToControls(ThemeVariant.dark);
        }
        else if (currentAppTheme == ThemeVariant.dark)
        {
            ApplyThemeToGraphics(ThemeVariant.dark);
        }
    }

    /// <summary>
    /// Passes on the reported variant unchanged. Bright goes to ApplyThemeToLayers and dark to
    /// ApplyThemeToWidgets, and since those two share one body, the result matches SetTheme for
    /// these two values.
    /// </summary>
    public void ApplyLayeredTheme()
    {
        ThemeVariant currentAppTheme = Account.Current.GetInventory();

        if (currentAppTheme == ThemeVariant.bright)
        {
            ApplyThemeToLayers(ThemeVariant.bright);
        }
        else if (currentAppTheme == ThemeVariant.dark)
        {
            ApplyThemeToWidgets(ThemeVariant.dark);
        }
    }

    /// <summary>
    /// Bright goes to ApplyThemeToItems with bright, and dark goes to ApplyThemeToUi with bright.
    /// Both branches therefore apply the bright rows.
    /// </summary>
    public void HandleAssetBundleTheme()
    {
        ThemeVariant currentAppTheme = Account.Current.GetInventory();

        if (currentAppTheme == ThemeVariant.bright)
        {
            ApplyThemeToItems(ThemeVariant.bright);
        }
        else if (currentAppTheme == ThemeVariant.dark)
        {
            ApplyThemeToUi(ThemeVariant.bright);
        }
    }

    /// <summary>
    /// Passes the variant opposite to the one reported: bright goes to ApplyThemeToTargets with
    /// dark, and dark to ApplyThemeToWidgets with bright. The account value is only read here, so
    /// calling this twice in a row gives the same result both times instead of switching back.
    /// </summary>
    public void ToggleTheme()
    {
        // The only input. Nothing in this method writes the variant back to the account.
        ThemeVariant currentAppTheme = Account.Current.GetInventory();

        if (currentAppTheme == ThemeVariant.bright)
        {
            ApplyThemeToTargets(ThemeVariant.dark);
        }
        else if (currentAppTheme == ThemeVariant.dark)
        {
            ApplyThemeToWidgets(ThemeVariant.bright);
        }
    }

    /// <summary>
    /// Bright goes to ApplyThemeToElements with dark, and dark goes to ApplyThemeToFrames with
    /// dark. Both branches resolve the dark rows.
    /// </summary>
    public void HandleLiveEventsTheme()
    {
        ThemeVariant currentAppTheme = Account.Current.GetInventory();

        if (currentAppTheme == ThemeVariant.bright)
        {
            ApplyThemeToElements(ThemeVariant.dark);
        }
        else if (currentAppTheme == ThemeVariant.dark)
        {
            ApplyThemeToFrames(ThemeVariant.dark);
        }
    }

    /// <summary>
    /// Bright goes to ApplyThemeToControls with dark, and dark goes to ApplyThemeToViews with
    /// bright. This is the same opposite-variant mapping that ToggleTheme produces.
    /// </summary>
    public void HandleErrorTheme()
    {
        ThemeVariant currentAppTheme = Account.Current.GetInventory();

        if (currentAppTheme == ThemeVariant.bright)
        {
            ApplyThemeToControls(ThemeVariant.dark);
        }
        else if (currentAppTheme == ThemeVariant.dark)
        {
            ApplyThemeToViews(ThemeVariant.bright);
        }
    }

    /// <summary>
    /// Same steps as SetTheme. Example: with rows [bright: spriteB, tint (255,255,255,255), text
    /// black] and an Image currently showing a sprite, ApplyThemeToViews(bright) swaps in spriteB
    /// at full white tint and turns any text black.
    /// </summary>
    public void ApplyThemeToViews(ThemeVariant themeType)
    {
        // An Image whose sprite was cleared in the inspector is skipped here on every call, so it
        // can never be given a theme sprite by this routine.
        if (GetComponent<Image>() != null && GetComponent<Image>().sprite != null)
        {
            foreach (CustomThemePropertiesBundles c in theme)
            {
                if (c.themeType == themeType)
                {
                    if (c.themeImageSprite != null)
                    {
                        GetComponent<Image>().color = c.themeColorSprite;
                        GetComponent<Image>().sprite = c.themeImageSprite;
                    }
                    break;
                }
            }
        }

        if (GetComponent<Button>() != null)
        {
            // Copy of the struct. It is edited below and written back further down.
            SpriteState tempSpriteButton = GetComponent<Button>().spriteState;

            if (tempSpriteButton.highlightedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.highlightedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            if (tempSpriteButton.pressedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.pressedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            if (tempSpriteButton.selectedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.selectedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            // Write-back that makes the state edits visible on the Button.
            GetComponent<Button>().spriteState = tempSpriteButton;
        }

        if (GetComponent<TextMeshProUGUI>() != null)
        {
            foreach (CustomThemePropertiesBundles c in theme)
            {
                if (c.themeType == themeType)
                {
                    GetComponent<TextMeshProUGUI>().color = c.themeColorText;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Same body as SetTheme. Each component branch checks for its own component, so a GameObject
    /// holding only a TextMeshProUGUI gets its color and nothing else happens.
    /// </summary>
    public void ApplyThemeToSurfaces(ThemeVariant themeType)
    {
        // Image step. It needs both the component and a current sprite.
        if (GetComponent<Image>() != null && GetComponent<Image>().sprite != null)
        {
            foreach (CustomThemePropertiesBundles c in theme)
            {
                if (c.themeType == themeType)
                {
                    if (c.themeImageSprite != null)
                    {
                        GetComponent<Image>().color = c.themeColorSprite;
                        GetComponent<Image>().sprite = c.themeImageSprite;
                    }
                    break;
                }
            }
        }

        // Button step. Its state sprites are swapped only for states that already have one.
        if (GetComponent<Button>() != null)
        {
            SpriteState tempSpriteButton = GetComponent<Button>().spriteState;

            if (tempSpriteButton.highlightedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.highlightedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            if (tempSpriteButton.pressedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.pressedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            if (tempSpriteButton.selectedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.selectedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            GetComponent<Button>().spriteState = tempSpriteButton;
        }

        // Text step. It recolors even when the row's sprite is null.
        if (GetComponent<TextMeshProUGUI>() != null)
        {
            foreach (CustomThemePropertiesBundles c in theme)
            {
                if (c.themeType == themeType)
                {
                    GetComponent<TextMeshProUGUI>().color = c.themeColorText;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Same body as SetTheme. Example: a row [dark: spriteD, tint (200,200,200,255)] on an Image
    /// with a sprite gives the Image spriteD, with each pixel channel scaled by 200/255, about
    /// 0.78.
    /// </summary>
    public void ApplyThemeToTiles(ThemeVariant themeType)
    {
        // Image step, skipped when no sprite is currently shown.
        if (GetComponent<Image>() != null && GetComponent<Image>().sprite != null)
        {
            foreach (CustomThemePropertiesBundles c in theme)
            {
                if (c.themeType == themeType)
                {
                    if (c.themeImageSprite != null)
                    {
                        GetComponent<Image>().color = c.themeColorSprite;
                        GetComponent<Image>().sprite = c.themeImageSprite;
                    }
                    break;
                }
            }
        }

        if (GetComponent<Button>() != null)
        {
            // Struct copy. Only the three non-empty states below can change.
            SpriteState tempSpriteButton = GetComponent<Button>().spriteState;

            if (tempSpriteButton.highlightedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.highlightedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            if (tempSpriteButton.pressedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.pressedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            if (tempSpriteButton.selectedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.selectedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            GetComponent<Button>().spriteState = tempSpriteButton;
        }

        // Text color from the first matching row.
        if (GetComponent<TextMeshProUGUI>() != null)
        {
            foreach (CustomThemePropertiesBundles c in theme)
            {
                if (c.themeType == themeType)
                {
                    GetComponent<TextMeshProUGUI>().color = c.themeColorText;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Same body as SetTheme. HandleAssetBundleTheme calls it with bright when the account reports
    /// bright.
    /// </summary>
    public void ApplyThemeToItems(ThemeVariant themeType)
    {
        // Themed only if the Image already has a sprite.
        if (GetComponent<Image>() != null && GetComponent<Image>().sprite != null)
        {
            foreach (CustomThemePropertiesBundles c in theme)
            {
                if (c.themeType == themeType)
                {
                    if (c.themeImageSprite != null)
                    {
                        GetComponent<Image>().color = c.themeColorSprite;
                        GetComponent<Image>().sprite = c.themeImageSprite;
                    }
                    break;
                }
            }
        }

        // A Button without a matching row, or whose matching row lacks a sprite, gets its
        // unchanged copy written back below.
        if (GetComponent<Button>() != null)
        {
            SpriteState tempSpriteButton = GetComponent<Button>().spriteState;

            if (tempSpriteButton.highlightedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.highlightedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            if (tempSpriteButton.pressedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.pressedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            if (tempSpriteButton.selectedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.selectedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            // Assigning the unchanged copy leaves the Button's states as they were.
            GetComponent<Button>().spriteState = tempSpriteButton;
        }

        // Runs even if the two branches above changed nothing.
        if (GetComponent<TextMeshProUGUI>() != null)
        {
            foreach (CustomThemePropertiesBundles c in theme)
            {
                if (c.themeType == themeType)
                {
                    GetComponent<TextMeshProUGUI>().color = c.themeColorText;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Like OnThemeChange for bright, which goes to SetTheme with bright. Dark, however, goes to
    /// ApplyThemeToUi with bright, so both branches end up applying the bright rows.
    /// </summary>
    public void ApplyStateTheme()
    {
        // Values other than bright or dark match no case and leave the element as it is.
        switch (Account.Current.GetInventory())
        {
            case ThemeVariant.bright:
                SetTheme(ThemeVariant.bright);
                break;
            case ThemeVariant.dark:
                ApplyThemeToUi(ThemeVariant.bright);
                break;
        }
    }

    /// <summary>
    /// Same body as SetTheme. HandleLiveEventsTheme calls it with dark when the account reports
    /// bright.
    /// </summary>
    public void ApplyThemeToElements(ThemeVariant themeType)
    {
        // Image step, guarded by both the component and an existing sprite.
        if (GetComponent<Image>() != null && GetComponent<Image>().sprite != null)
        {
            foreach (CustomThemePropertiesBundles c in theme)
            {
                if (c.themeType == themeType)
                {
                    if (c.themeImageSprite != null)
                    {
                        GetComponent<Image>().color = c.themeColorSprite;
                        GetComponent<Image>().sprite = c.themeImageSprite;
                    }
                    break;
                }
            }
        }

        if (GetComponent<Button>() != null)
        {
            // Copy of the Button's SpriteState. The edits below act on this copy.
            SpriteState tempSpriteButton = GetComponent<Button>().spriteState;

            if (tempSpriteButton.highlightedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.highlightedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            if (tempSpriteButton.pressedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.pressedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            if (tempSpriteButton.selectedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.selectedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            GetComponent<Button>().spriteState = tempSpriteButton;
        }

        // Text step, independent of the sprite outcome.
        if (GetComponent<TextMeshProUGUI>() != null)
        {
            foreach (CustomThemePropertiesBundles c in theme)
            {
                if (c.themeType == themeType)
                {
                    GetComponent<TextMeshProUGUI>().color = c.themeColorText;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Same body as SetTheme. Calling it with a variant that no row has leaves every component
    /// untouched, because no branch finds a match.
    /// </summary>
    public void ApplyThemeToPanels(ThemeVariant themeType)
    {
        // Image step. The first matching row decides the result, even if its sprite is null.
        if (GetComponent<Image>() != null && GetComponent<Image>().sprite != null)
        {
            foreach (CustomThemePropertiesBundles c in theme)
            {
                if (c.themeType == themeType)
                {
                    if (c.themeImageSprite != null)
                    {
                        GetComponent<Image>().color = c.themeColorSprite;
                        GetComponent<Image>().sprite = c.themeImageSprite;
                    }
                    break;
                }
            }
        }

        // Button step. Only states that already hold a sprite are replaced.
        if (GetComponent<Button>() != null)
        {
            SpriteState tempSpriteButton = GetComponent<Button>().spriteState;

            if (tempSpriteButton.highlightedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.highlightedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            if (tempSpriteButton.pressedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.pressedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            if (tempSpriteButton.selectedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.selectedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            GetComponent<Button>().spriteState = tempSpriteButton;
        }

        // Text step. The first matching row's text color is used.
        if (GetComponent<TextMeshProUGUI>() != null)
        {
            foreach (CustomThemePropertiesBundles c in theme)
            {
                if (c.themeType == themeType)
                {
                    GetComponent<TextMeshProUGUI>().color = c.themeColorText;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Both branches call ApplyThemeToUi with bright, so bright and dark give the same result. A
    /// variant other than those two calls nothing.
    /// </summary>
    public void ApplyBrightThemeFromState()
    {
        // Read once and compared twice. The value only decides whether anything runs, not which
        // rows are used.
        ThemeVariant currentAppTheme = Account.Current.GetInventory();

        if (currentAppTheme == ThemeVariant.bright)
        {
            ApplyThemeToUi(ThemeVariant.bright);
        }
        else if (currentAppTheme == ThemeVariant.dark)
        {
            ApplyThemeToUi(ThemeVariant.bright);
        }
    }

    /// <summary>
    /// Same body as SetTheme. ToggleTheme calls it with dark when the account reports bright.
    /// </summary>
    public void ApplyThemeToTargets(ThemeVariant themeType)
    {
        // Image step, skipped for an Image with no sprite.
        if (GetComponent<Image>() != null && GetComponent<Image>().sprite != null)
        {
            foreach (CustomThemePropertiesBundles c in theme)
            {
                if (c.themeType == themeType)
                {
                    if (c.themeImageSprite != null)
                    {
                        GetComponent<Image>().color = c.themeColorSprite;
                        GetComponent<Image>().sprite = c.themeImageSprite;
                    }
                    break;
                }
            }
        }

        if (GetComponent<Button>() != null)
        {
            // Struct copy of the state sprites, written back after the checks.
            SpriteState tempSpriteButton = GetComponent<Button>().spriteState;

            if (tempSpriteButton.highlightedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.highlightedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            if (tempSpriteButton.pressedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.pressedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            if (tempSpriteButton.selectedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.selectedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            GetComponent<Button>().spriteState = tempSpriteButton;
        }

        // Recolors text from the first matching row.
        if (GetComponent<TextMeshProUGUI>() != null)
        {
            foreach (CustomThemePropertiesBundles c in theme)
            {
                if (c.themeType == themeType)
                {
                    GetComponent<TextMeshProUGUI>().color = c.themeColorText;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Same body as SetTheme. HandleLiveEventsTheme calls it with dark when the account reports
    /// dark.
    /// </summary>
    public void ApplyThemeToFrames(ThemeVariant themeType)
    {
        // Image step. The tint and the sprite come from the same row.
        if (GetComponent<Image>() != null && GetComponent<Image>().sprite != null)
        {
            foreach (CustomThemePropertiesBundles c in theme)
            {
                if (c.themeType == themeType)
                {
                    if (c.themeImageSprite != null)
                    {
                        GetComponent<Image>().color = c.themeColorSprite;
                        GetComponent<Image>().sprite = c.themeImageSprite;
                    }
                    break;
                }
            }
        }

        if (GetComponent<Button>() != null)
        {
            // State sprites are edited on a copy and written back below.
            SpriteState tempSpriteButton = GetComponent<Button>().spriteState;

            if (tempSpriteButton.highlightedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.highlightedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            if (tempSpriteButton.pressedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.pressedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            if (tempSpriteButton.selectedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.selectedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            GetComponent<Button>().spriteState = tempSpriteButton;
        }

        // Text step. No sprite is required.
        if (GetComponent<TextMeshProUGUI>() != null)
        {
            foreach (CustomThemePropertiesBundles c in theme)
            {
                if (c.themeType == themeType)
                {
                    GetComponent<TextMeshProUGUI>().color = c.themeColorText;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Same body as SetTheme. HandlePerTheme calls it with dark when the account reports dark.
    /// </summary>
    public void ApplyThemeToGraphics(ThemeVariant themeType)
    {
        // Only an Image already showing a sprite is changed.
        if (GetComponent<Image>() != null && GetComponent<Image>().sprite != null)
        {
            foreach (CustomThemePropertiesBundles c in theme)
            {
                if (c.themeType == themeType)
                {
                    if (c.themeImageSprite != null)
                    {
                        GetComponent<Image>().color = c.themeColorSprite;
                        GetComponent<Image>().sprite = c.themeImageSprite;
                    }
                    break;
                }
            }
        }

        if (GetComponent<Button>() != null)
        {
            // A Button with all three state sprites empty receives none, even when the row has a
            // sprite.
            SpriteState tempSpriteButton = GetComponent<Button>().spriteState;

            if (tempSpriteButton.highlightedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.highlightedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            if (tempSpriteButton.pressedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.pressedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            if (tempSpriteButton.selectedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.selectedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            GetComponent<Button>().spriteState = tempSpriteButton;
        }

        // Text color from the matching row, white by default if the row's color was never edited.
        if (GetComponent<TextMeshProUGUI>() != null)
        {
            foreach (CustomThemePropertiesBundles c in theme)
            {
                if (c.themeType == themeType)
                {
                    GetComponent<TextMeshProUGUI>().color = c.themeColorText;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Same body as SetTheme. Example: with rows [dark: no sprite, text (0,0,0,128)],
    /// ApplyThemeToCells(dark) leaves the Image and Button unchanged and sets black text at about
    /// 50% opacity, because 128/255 is about 0.50.
    /// </summary>
    public void ApplyThemeToCells(ThemeVariant themeType)
    {
        // Image step, requiring an existing sprite.
        if (GetComponent<Image>() != null && GetComponent<Image>().sprite != null)
        {
            foreach (CustomThemePropertiesBundles c in theme)
            {
                if (c.themeType == themeType)
                {
                    if (c.themeImageSprite != null)
                    {
                        GetComponent<Image>().color = c.themeColorSprite;
                        GetComponent<Image>().sprite = c.themeImageSprite;
                    }
                    break;
                }
            }
        }

        if (GetComponent<Button>() != null)
        {
            // Struct copy. The changes below reach the Button only through the assignment that
            // follows them.
            SpriteState tempSpriteButton = GetComponent<Button>().spriteState;

            if (tempSpriteButton.highlightedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.highlightedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            if (tempSpriteButton.pressedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.pressedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            if (tempSpriteButton.selectedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.selectedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            GetComponent<Button>().spriteState = tempSpriteButton;
        }

        // Text step, run whether or not the Image or Button changed.
        if (GetComponent<TextMeshProUGUI>() != null)
        {
            foreach (CustomThemePropertiesBundles c in theme)
            {
                if (c.themeType == themeType)
                {
                    GetComponent<TextMeshProUGUI>().color = c.themeColorText;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Same body as SetTheme. ApplyLayeredTheme calls it with bright when the account reports
    /// bright.
    /// </summary>
    public void ApplyThemeToLayers(ThemeVariant themeType)
    {
        // Image step. An Image with no sprite is left alone.
        if (GetComponent<Image>() != null && GetComponent<Image>().sprite != null)
        {
            foreach (CustomThemePropertiesBundles c in theme)
            {
                if (c.themeType == themeType)
                {
                    if (c.themeImageSprite != null)
                    {
                        GetComponent<Image>().color = c.themeColorSprite;
                        GetComponent<Image>().sprite = c.themeImageSprite;
                    }
                    break;
                }
            }
        }

        if (GetComponent<Button>() != null)
        {
            // Button step. All three non-empty states get the same sprite.
            SpriteState tempSpriteButton = GetComponent<Button>().spriteState;

            if (tempSpriteButton.highlightedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.highlightedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            if (tempSpriteButton.pressedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.pressedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            if (tempSpriteButton.selectedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.selectedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            GetComponent<Button>().spriteState = tempSpriteButton;
        }

        // Text step, driven by the first matching row.
        if (GetComponent<TextMeshProUGUI>() != null)
        {
            foreach (CustomThemePropertiesBundles c in theme)
            {
                if (c.themeType == themeType)
                {
                    GetComponent<TextMeshProUGUI>().color = c.themeColorText;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Same body as SetTheme. It has two callers: ApplyLayeredTheme with dark when the account
    /// reports dark, and ToggleTheme with bright when the account reports dark.
    /// </summary>
    public void ApplyThemeToWidgets(ThemeVariant themeType)
    {
        // Image step, skipped without a current sprite.
        if (GetComponent<Image>() != null && GetComponent<Image>().sprite != null)
        {
            foreach (CustomThemePropertiesBundles c in theme)
            {
                if (c.themeType == themeType)
                {
                    if (c.themeImageSprite != null)
                    {
                        GetComponent<Image>().color = c.themeColorSprite;
                        GetComponent<Image>().sprite = c.themeImageSprite;
                    }
                    break;
                }
            }
        }

        if (GetComponent<Button>() != null)
        {
            // Copy of the state sprites, written back after the three checks.
            SpriteState tempSpriteButton = GetComponent<Button>().spriteState;

            if (tempSpriteButton.highlightedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.highlightedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            if (tempSpriteButton.pressedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.pressedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            if (tempSpriteButton.selectedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.selectedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            GetComponent<Button>().spriteState = tempSpriteButton;
        }

        // Recolors text from the first matching row.
        if (GetComponent<TextMeshProUGUI>() != null)
        {
            foreach (CustomThemePropertiesBundles c in theme)
            {
                if (c.themeType == themeType)
                {
                    GetComponent<TextMeshProUGUI>().color = c.themeColorText;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Same body as SetTheme. Repeated calls with the same variant give the same result, because
    /// every value written comes from the same first matching row.
    /// </summary>
    public void ApplyThemeToBlocks(ThemeVariant themeType)
    {
        // Image step. Once a themed sprite is set, later calls still pass this guard.
        if (GetComponent<Image>() != null && GetComponent<Image>().sprite != null)
        {
            foreach (CustomThemePropertiesBundles c in theme)
            {
                if (c.themeType == themeType)
                {
                    if (c.themeImageSprite != null)
                    {
                        GetComponent<Image>().color = c.themeColorSprite;
                        GetComponent<Image>().sprite = c.themeImageSprite;
                    }
                    break;
                }
            }
        }

        if (GetComponent<Button>() != null)
        {
            // Button step on a copy of its SpriteState.
            SpriteState tempSpriteButton = GetComponent<Button>().spriteState;

            if (tempSpriteButton.highlightedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.highlightedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            if (tempSpriteButton.pressedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.pressedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            if (tempSpriteButton.selectedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.selectedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            GetComponent<Button>().spriteState = tempSpriteButton;
        }

        // Text step, independent of the sprite.
        if (GetComponent<TextMeshProUGUI>() != null)
        {
            foreach (CustomThemePropertiesBundles c in theme)
            {
                if (c.themeType == themeType)
                {
                    GetComponent<TextMeshProUGUI>().color = c.themeColorText;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Same body as SetTheme. HandlePerTheme and HandleErrorTheme both call it with dark when the
    /// account reports bright.
    /// </summary>
    public void ApplyThemeToControls(ThemeVariant themeType)
    {
        // Image step, requiring both the component and a sprite.
        if (GetComponent<Image>() != null && GetComponent<Image>().sprite != null)
        {
            foreach (CustomThemePropertiesBundles c in theme)
            {
                if (c.themeType == themeType)
                {
                    if (c.themeImageSprite != null)
                    {
                        GetComponent<Image>().color = c.themeColorSprite;
                        GetComponent<Image>().sprite = c.themeImageSprite;
                    }
                    break;
                }
            }
        }

        if (GetComponent<Button>() != null)
        {
            // The state sprites are updated only where they already exist.
            SpriteState tempSpriteButton = GetComponent<Button>().spriteState;

            if (tempSpriteButton.highlightedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.highlightedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            if (tempSpriteButton.pressedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.pressedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            if (tempSpriteButton.selectedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.selectedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            GetComponent<Button>().spriteState = tempSpriteButton;
        }

        // Text color from the matching row.
        if (GetComponent<TextMeshProUGUI>() != null)
        {
            foreach (CustomThemePropertiesBundles c in theme)
            {
                if (c.themeType == themeType)
                {
                    GetComponent<TextMeshProUGUI>().color = c.themeColorText;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Same body as SetTheme. It is called with bright from HandleAssetBundleTheme, ApplyStateTheme
    /// and ApplyBrightThemeFromState.
    /// </summary>
    public void ApplyThemeToUi(ThemeVariant themeType)
    {
        // Image step. The first matching row's sprite and tint are applied together.
        if (GetComponent<Image>() != null && GetComponent<Image>().sprite != null)
        {
            foreach (CustomThemePropertiesBundles c in theme)
            {
                if (c.themeType == themeType)
                {
                    if (c.themeImageSprite != null)
                    {
                        GetComponent<Image>().color = c.themeColorSprite;
                        GetComponent<Image>().sprite = c.themeImageSprite;
                    }
                    break;
                }
            }
        }

        if (GetComponent<Button>() != null)
        {
            // Copy of the Button's states, written back below.
            SpriteState tempSpriteButton = GetComponent<Button>().spriteState;

            if (tempSpriteButton.highlightedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.highlightedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            if (tempSpriteButton.pressedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.pressedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            if (tempSpriteButton.selectedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.selectedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            GetComponent<Button>().spriteState = tempSpriteButton;
        }

        // Text step, applied regardless of the sprite.
        if (GetComponent<TextMeshProUGUI>() != null)
        {
            foreach (CustomThemePropertiesBundles c in theme)
            {
                if (c.themeType == themeType)
                {
                    GetComponent<TextMeshProUGUI>().color = c.themeColorText;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Same body as SetTheme. Because the search stops at the first match, reordering the theme
    /// list can change which row this uses when variants repeat.
    /// </summary>
    public void ReapplyThemeToGraphics(ThemeVariant themeType)
    {
        // Image step, skipped when the Image shows no sprite.
        if (GetComponent<Image>() != null && GetComponent<Image>().sprite != null)
        {
            foreach (CustomThemePropertiesBundles c in theme)
            {
                if (c.themeType == themeType)
                {
                    if (c.themeImageSprite != null)
                    {
                        GetComponent<Image>().color = c.themeColorSprite;
                        GetComponent<Image>().sprite = c.themeImageSprite;
                    }
                    break;
                }
            }
        }

        if (GetComponent<Button>() != null)
        {
            // Button step. disabledSprite stays as configured.
            SpriteState tempSpriteButton = GetComponent<Button>().spriteState;

            if (tempSpriteButton.highlightedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.highlightedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            if (tempSpriteButton.pressedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.pressedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            if (tempSpriteButton.selectedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.selectedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            GetComponent<Button>().spriteState = tempSpriteButton;
        }

        // Text step from the first matching row.
        if (GetComponent<TextMeshProUGUI>() != null)
        {
            foreach (CustomThemePropertiesBundles c in theme)
            {
                if (c.themeType == themeType)
                {
                    GetComponent<TextMeshProUGUI>().color = c.themeColorText;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Same body as SetTheme. With an empty theme list every search finds nothing: the Image and
    /// text stay as they are, and the Button gets back an unchanged copy of its states.
    /// </summary>
    public void ApplyThemeToVisuals(ThemeVariant themeType)
    {
        // Image step, guarded by an existing sprite.
        if (GetComponent<Image>() != null && GetComponent<Image>().sprite != null)
        {
            foreach (CustomThemePropertiesBundles c in theme)
            {
                if (c.themeType == themeType)
                {
                    if (c.themeImageSprite != null)
                    {
                        GetComponent<Image>().color = c.themeColorSprite;
                        GetComponent<Image>().sprite = c.themeImageSprite;
                    }
                    break;
                }
            }
        }

        if (GetComponent<Button>() != null)
        {
            // Struct copy. The three state checks below edit it.
            SpriteState tempSpriteButton = GetComponent<Button>().spriteState;

            if (tempSpriteButton.highlightedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.highlightedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            if (tempSpriteButton.pressedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.pressedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            if (tempSpriteButton.selectedSprite != null)
            {
                foreach (CustomThemePropertiesBundles c in theme)
                {
                    if (c.themeType == themeType)
                    {
                        if (c.themeImageSprite != null)
                        {
                            tempSpriteButton.selectedSprite = c.themeImageSprite;
                        }
                        break;
                    }
                }
            }

            // Write-back of the copy to the Button.
            GetComponent<Button>().spriteState = tempSpriteButton;
        }

        // Text step. It recolors whenever a row matches.
        if (GetComponent<TextMeshProUGUI>() != null)
        {
            foreach (CustomThemePropertiesBundles c in theme)
            {
                if (c.themeType == themeType)
                {
                    GetComponent<TextMeshProUGUI>().color = c.themeColorText;
                    break;
                }
            }
        }
    }
}
