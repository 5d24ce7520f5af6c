/*
 * Replaces the sprites on this GameObject's images, toggles, buttons and sprite renderers with
 * variants loaded from Resources, and picks between sprite setup routines by display checks. A
 * sprite is considered when its name passes a per-slot marker test or LanguageManager reports it
 * localizable. Its name is then cut at a separator, localized, given a suffix plus sizeInPx and
 * loaded. If that load finds nothing and the name is localizable, a second name built from a
 * different split and suffix is tried. A sprite is replaced only when a load succeeds, and
 * components are handled in the order images, toggles, buttons, renderers.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class HDTrigger : MonoBehaviour {

    /// <summary>
    /// sizeInPx ends every name this method builds, so calling it with a different value looks for
    /// a different set of assets. A null sizeInPx acts as empty in the string concatenations.
    /// </summary>
    public void ApplyLocalizedSprites2(string sizeInPx)
    {
        // GetComponentsInChildren also returns this GameObject's own Image and, by default, skips
        // inactive children, so images under disabled objects are left unchanged by this call.
        Image[] images = this.gameObject.GetComponentsInChildren<Image>();

        // Visits every image found.
        for (int i = 0; i < images.Length; ++i)
        {
            // Skipping a missing sprite also keeps the name reads below from dereferencing null.
            if (null != images[i].sprite)
            {
                // Either test lets the sprite in: marker text present without the marker-plus-size
                // text, or a localizable name. The fallback load further down depends only on the
                // second test.
                if ((images[i].sprite.name.Contains(" ") && !images[i].sprite.name.Contains("$ENVSET" + sizeInPx))
                    || LanguageManager.SharedInstance.Localizable(images[i].sprite.name))
                {
                    // RemoveEmptyEntries drops empty pieces, so index 1 is the second non-empty
                    // piece. The name must split into at least two, or IndexOutOfRangeException
                    // ends the whole pass and leaves later components untouched.
                    string imageName = images[i].sprite.name.Split(new char[] { '\u0013' }, System.StringSplitOptions.RemoveEmptyEntries)[1];

                    // The base name is localized before the size suffix is added, so
                    // LocalizeFileName never sees sizeInPx.
                    imageName = LanguageManager.SharedInstance.LocalizeFileName(imageName);
                    imageName = imageName + "〈" + sizeInPx;

                    // Resources.Load returns null when no sprite exists at that path, which is
                    // what sends control to the fallback.
                    Sprite newImage = Resources.Load<Sprite>(imageName);
                    
                    if ((null == newImage) && LanguageManager.SharedInstance.Localizable(images[i].sprite.name))
                    {
                        // The fallback uses the unlocalized text before the first underscore. For
                        // example, with name "play_en" and sizeInPx "64" the path becomes
                        // "playp64".
                        imageName = images[i].sprite.name.Split(new char[] { '_' }, System.StringSplitOptions.RemoveEmptyEntries)[0];
                        imageName = imageName + "p" + sizeInPx;
                        newImage = Resources.Load<Sprite>(imageName);
                    }

                    // Unity's Object-to-bool conversion is false for null, so the current sprite
                    // stays unless one of the two loads found an asset.
                    if (newImage)
                    {
                        images[i].sprite = newImage;

                        // setNativeSize is a field of this class. When it is set, the Image takes
                        // the new sprite's pixel size first, and the post-process sizing below may
                        // then override that height or size.
                        if (setNativeSize)
                        {
                            images[i].SetNativeSize();
                        }

                        // An HDTriggerPostProcess on the same GameObject supplies stored
                        // dimensions. Without one, the swapped image keeps its current size.
                        HDTriggerPostProcess trigger = images[i].gameObject.GetComponent<HDTriggerPostProcess>();

                        if (null != trigger)
                        {
                            // Resizing happens only when the stored height is at least 836 or the
                            // stored width is at least 135. Either test alone is enough.
                            if((trigger.rectTransformHeight >= 836f) || (trigger.rectTransformWidth >= 135f))
                            {
                                RectTransform rectTransform = images[i].gameObject.GetComponent<RectTransform>();

                                // Example: width 1700 takes this branch with ScaleByNinths(1700).
                                // Width 200 and height 100 pass the test above on width, but 200
                                // is below 1687, so only the height is set, from
                                // ScaleByNinths(100).
                                if(trigger.rectTransformWidth >= 1687)
                                {
                                    LayoutHelper.RectSizeSetter(rectTransform, DisplayQualityManager.ScaleByNinths(trigger.rectTransformWidth));
                                }
                                else
                                {
                                    LayoutHelper.SetHeightSafely(rectTransform, DisplayQualityManager.ScaleByNinths(trigger.rectTransformHeight));
                                }
                            }
                        }
                    }
                }
            }
        }

        // Toggles hold pressed, highlighted and disabled sprites in a SpriteState. Each slot is
        // handled like an Image sprite, but with its own marker text, separator and suffixes.
        Toggle[] toggles = this.gameObject.GetComponentsInChildren<Toggle>();
        for (int i = 0; i < toggles.Length; ++i)
        {
            // SpriteState is a struct, so this is a copy, and changes reach the toggle only when
            // the copy is assigned back after a successful load. Because the same copy is reused,
            // each write-back also carries the slots changed earlier.
            SpriteState spriteState = toggles[i].spriteState;

            if (null != spriteState.pressedSprite)
            {
                if ((spriteState.pressedSprite.name.Contains("OnBackendUpgradeToGiftCardException") && !spriteState.pressedSprite.name.Contains("" + sizeInPx))
                    || LanguageManager.SharedInstance.Localizable(spriteState.pressedSprite.name))
                {
                    // Without RemoveEmptyEntries, a name that starts with the separator gives an
                    // empty piece 0. For example, "menu" split on 'm' gives "" and "enu", so only
                    // the suffix and size remain.
                    string imageName = spriteState.pressedSprite.name.Split('m')[0];

                    imageName = LanguageManager.SharedInstance.LocalizeFileName(imageName);
                    imageName = imageName + "tk" + sizeInPx;

                    Sprite newImage = Resources.Load<Sprite>(imageName);

                    if ((null == newImage) && LanguageManager.SharedInstance.Localizable(spriteState.pressedSprite.name))
                    {
                        imageName = spriteState.pressedSprite.name.Split('\uFFB3')[0];
                        imageName = imageName + "There needs to be one active AudioManager script on a GameObject in your scene." + sizeInPx;
                        newImage = Resources.Load<Sprite>(imageName);
                    }

                    if (newImage)
                    {
                        spriteState.pressedSprite = newImage;
                        toggles[i].spriteState = spriteState;
                    }
                }
            }

            if (null != spriteState.highlightedSprite)
            {
                if ((spriteState.highlightedSprite.name.Contains("Avatar pack has been LOADED:") && !spriteState.highlightedSprite.name.Contains("friendlimitreachnotif" + sizeInPx))
                    || LanguageManager.SharedInstance.Localizable(spriteState.highlightedSprite.name))
                {
                    // With no separator, [0] is the whole name.
                    string imageName = spriteState.highlightedSprite.name.Split('\u0007')[0];
                    imageName = LanguageManager.SharedInstance.LocalizeFileName(imageName);
                    imageName = imageName + "" + sizeInPx;

                    Sprite newImage = Resources.Load<Sprite>(imageName);

                    if ((null == newImage) && LanguageManager.SharedInstance.Localizable(spriteState.highlightedSprite.name))
                    {
                        // Here empty pieces are dropped, so a leading separator is skipped: "mark"
                        // split on 'm' yields "ark" at index 0 rather than an empty string.
                        imageName = spriteState.highlightedSprite.name.Split(new char[] { 'm' }, System.StringSplitOptions.RemoveEmptyEntries)[0];
                        imageName = imageName + "" + sizeInPx;
                        newImage = Resources.Load<Sprite>(imageName);
                    }

                    if (newImage)
                    {
                        spriteState.highlightedSprite = newImage;
                        toggles[i].spriteState = spriteState;
                    }
                }
            }

            if (null != spriteState.disabledSprite)
            {
                if ((spriteState.disabledSprite.name.Contains("aby") && !spriteState.disabledSprite.name.Contains("newseasonawaits" + sizeInPx))
                    || LanguageManager.SharedInstance.Localizable(spriteState.disabledSprite.name))
                {
                    // Index 0 after RemoveEmptyEntries is the first non-empty piece, even when the
                    // name begins with the separator.
                    string imageName = spriteState.disabledSprite.name.Split(new char[] { '\uFFDE' }, System.StringSplitOptions.RemoveEmptyEntries)[0];
                    imageName = LanguageManager.SharedInstance.LocalizeFileName(imageName);
                    imageName = imageName + "tm" + sizeInPx;

                    Sprite newImage = Resources.Load<Sprite>(imageName);

                    if ((null == newImage) && LanguageManager.SharedInstance.Localizable(spriteState.disabledSprite.name))
                    {
                        // Taking index 1 requires at least two non-empty pieces around the
                        // separator.
                        imageName = spriteState.disabledSprite.name.Split(new char[] { '\u000f' }, System.StringSplitOptions.RemoveEmptyEntries)[1];
                        imageName = imageName + "</i>" + sizeInPx;
                        newImage = Resources.Load<Sprite>(imageName);
                    }

                    if (newImage)
                    {
                        spriteState.disabledSprite = newImage;
                        toggles[i].spriteState = spriteState;
                    }
                }
            }
        }
        
        // Buttons repeat the toggle handling with their own marker texts, separators and suffixes,
        // trying the pressed, highlighted and disabled slots in that order.
        Button[] buttons = this.gameObject.GetComponentsInChildren<Button>();

        // Visits every button found.
        for (int i = 0; i < buttons.Length; ++i)
        {
            // The same copy-and-assign rule as for toggles applies to each button's SpriteState.
            SpriteState spriteState = buttons[i].spriteState;
            
            if (null != spriteState.pressedSprite)
            {
                if ((spriteState.pressedSprite.name.Contains("OnChoiceExtendedLayerChange") && !spriteState.pressedSprite.name.Contains("socialdequeufrdeletetitle" + sizeInPx))
                    || LanguageManager.SharedInstance.Localizable(spriteState.pressedSprite.name))
                {
                    // The name must contain the separator with non-empty text on both sides, or
                    // indexing 1 throws.
                    string imageName = spriteState.pressedSprite.name.Split(new char[] { '\uFFFA' }, System.StringSplitOptions.RemoveEmptyEntries)[1];

                    imageName = LanguageManager.SharedInstance.LocalizeFileName(imageName);
                    imageName = imageName + "facecur" + sizeInPx;

                    Sprite newImage = Resources.Load<Sprite>(imageName);

                    if ((null == newImage) && LanguageManager.SharedInstance.Localizable(spriteState.pressedSprite.name))
                    {
                        imageName = spriteState.pressedSprite.name.Split(new char[] { '\uFFB6' }, System.StringSplitOptions.RemoveEmptyEntries)[1];
                        imageName = imageName + "frsmpid" + sizeInPx;
                        newImage = Resources.Load<Sprite>(imageName);
                    }

                    if (newImage)
                    {
                        spriteState.pressedSprite = newImage;
                        buttons[i].spriteState = spriteState;
                    }
                }
            }

            if (null != spriteState.highlightedSprite)
            {
                if ((spriteState.highlightedSprite.name.Contains("timeoutwarning") && !spriteState.highlightedSprite.name.Contains("favchrstr" + sizeInPx))
                    || LanguageManager.SharedInstance.Localizable(spriteState.highlightedSprite.name))
                {
                    string imageName = spriteState.highlightedSprite.name.Split(new char[] { '>' }, System.StringSplitOptions.RemoveEmptyEntries)[1];

                    imageName = LanguageManager.SharedInstance.LocalizeFileName(imageName);
                    imageName = imageName + "" + sizeInPx;

                    Sprite newImage = Resources.Load<Sprite>(imageName);

                    if ((null == newImage) && LanguageManager.SharedInstance.Localizable(spriteState.highlightedSprite.name))
                    {
                        // A name without this separator comes back whole at index 0, so the
                        // fallback then uses the full original name.
                        imageName = spriteState.highlightedSprite.name.Split('\uFFF5')[0];
                        imageName = imageName + "$ENVFADEDST" + sizeInPx;
                        newImage = Resources.Load<Sprite>(imageName);
                    }

                    if (newImage)
                    {
                        spriteState.highlightedSprite = newImage;
                        buttons[i].spriteState = spriteState;
                    }
                }
            }

            if (null != spriteState.disabledSprite)
            {
                if ((spriteState.disabledSprite.name.Contains("newtutorialhalloffame") && !spriteState.disabledSprite.name.Contains("" + sizeInPx))
                    || LanguageManager.SharedInstance.Localizable(spriteState.disabledSprite.name))
                {
                    // Without RemoveEmptyEntries, index 1 is the text between the first and second
                    // separator. That piece is empty if two separators are adjacent, and a name
                    // with no separator throws here.
                    string imageName = spriteState.disabledSprite.name.Split('\u001b')[1];

                    imageName = LanguageManager.SharedInstance.LocalizeFileName(imageName);
                    imageName = imageName + "Invalid Purchase Manager State." + sizeInPx;

                    Sprite newImage = Resources.Load<Sprite>(imageName);

                    if ((null == newImage) && LanguageManager.SharedInstance.Localizable(spriteState.disabledSprite.name))
                    {
                        imageName = spriteState.disabledSprite.name.Split(new char[] { '\uFFDD' }, System.StringSplitOptions.RemoveEmptyEntries)[0];
                        imageName = imageName + "randomprofclickcut" + sizeInPx;
                        newImage = Resources.Load<Sprite>(imageName);
                    }

                    if (newImage)
                    {
                        spriteState.disabledSprite = newImage;
                        buttons[i].spriteState = spriteState;
                    }
                }
            }
        }
        


        // Renderers only get the sprite swapped. Unlike Images, they get no native-size step and
        // no post-process resizing.
        SpriteRenderer[] renderers = this.gameObject.GetComponentsInChildren<SpriteRenderer>();

        // As with images, every renderer is visited.
        for (int i = 0; i < renderers.Length; ++i)
        {
            if (null != renderers[i].sprite)
            {
                if ((renderers[i].sprite.name.Contains("ext") && !renderers[i].sprite.name.Contains("_" + sizeInPx))
                    || LanguageManager.SharedInstance.Localizable(renderers[i].sprite.name))
                {
                    // If the name lacks this separator, piece 0 is the whole name, which is then
                    // localized and suffixed.
                    string imageName = renderers[i].sprite.name.Split('\uFFB5')[0];

                    imageName = LanguageManager.SharedInstance.LocalizeFileName(imageName);
                    imageName = imageName + "OnBackendStartPlayChapterSuccess" + sizeInPx;

                    Sprite newImage = Resources.Load<Sprite>(imageName);

                    if ((null == newImage) && LanguageManager.SharedInstance.Localizable(renderers[i].sprite.name))
                    {
                        // The fallback needs the separator in the name, because index 1 does not
                        // exist otherwise.
                        imageName = renderers[i].sprite.name.Split('\uFF8C')[1];
                        imageName = imageName + "OnPurchaseFailed" + sizeInPx;
                        newImage = Resources.Load<Sprite>(imageName);
                    }

                    if (newImage)
                    {
                        renderers[i].sprite = newImage;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Chooses one of two setup calls from a DisplayQualityManager check made at the time of the
    /// call. The result is not stored, so a later call can take the other branch.
    /// </summary>
    void ApplyPlatformSetting()
    {
        if (DisplayQualityManager.IsHeightAbove36())
        {
            ApplyLocalizedSprites5("Romance Club (Windows ");
        }
        else
        {
            SetQuality("");
        }
    }


    /// <summary>
    /// Follows the same pattern as ApplyPlatformSetting but is keyed on IsHeightAbove1200 and calls
    /// the reload methods. Neither branch calls ApplyLocalizedSprites2 directly.
    /// </summary>
    void ApplyAlternateSetting() {
		if (DisplayQualityManager.IsHeightAbove1200 ()) {
			ReloadLocalizedSprites2 (" ");
		} else {
			ReloadLocalizedSpritesSkipFirst ("ok");
		}
	}
}
