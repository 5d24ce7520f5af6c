/*
 * Swaps sprites under this GameObject for language-specific ones loaded with Resources.Load. It
 * covers Image sprites, the pressed, highlighted and disabled sprites of Toggles and Buttons, and
 * SpriteRenderer sprites. Each sprite passes a name filter, then a primary candidate (first name
 * segment, mapped by LanguageManager.LocalizeFileName, plus an infix and the language code) is
 * loaded, with a raw-name fallback tried only when LanguageManager.Localizable accepts the name.
 * Replaced Images may be resized through the setNativeSize field and an HDTriggerPostProcess
 * component. The three private handlers pick a routine from DisplayQualityManager height checks.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using TMPro;
using System;
using GalriNixSDK;

public partial class HDTrigger : MonoBehaviour
{
    /// <summary>
    /// Runs four independent passes in a fixed order: Images, Toggles, Buttons, SpriteRenderers. A
    /// sprite is replaced only when a load succeeds, so a missing resource leaves the current
    /// sprite in place. languageCode goes at the end of every candidate resource path and into each
    /// filter's exclusion text.
    /// </summary>
    public void ReloadLocalizedSprites3(string languageCode)
    {
        // Without the includeInactive flag, GetComponentsInChildren returns components on this
        // GameObject and its active descendants, so children that are inactive at call time are
        // not localized.
        Image[] images = this.gameObject.GetComponentsInChildren<Image>();
        for (int i = 0; i < images.Length; i++)
        {
            // A component with no sprite has no name to build a resource path from, so it is
            // skipped.
            if (null != images[i].sprite)
            {
                // && binds tighter than ||, so this reads (marker present AND marker-plus-code
                // absent) OR Localizable(name). With languageCode "fr", a name holding the first
                // marker passes unless it also holds the second marker followed by "fr". Any name
                // Localizable accepts passes whatever the markers say.
                if (images[i].sprite.name.Contains("OnPopupProfileSaveCutsceneInputCancel") && !images[i].sprite.name.Contains("OnMusicEnded" + languageCode) || LanguageManager.SharedInstance.Localizable(images[i].sprite.name))
                {
                    // Keeps only the text before the first separator. With RemoveEmptyEntries, a
                    // leading separator does not produce an empty first segment: the first
                    // non-empty piece is used instead. A name with no separator is kept whole.
                    var localizeFileName = images[i].sprite.name.Split('\uffad', StringSplitOptions.RemoveEmptyEntries)[0];
                    localizeFileName = LanguageManager.SharedInstance.LocalizeFileName(localizeFileName);
                    // Resource path = localized base + fixed infix + code. For a base "Title" and
                    // code "fr", the lookup is "Title" + infix + "fr" under a Resources folder.
                    // Resources.Load returns null when nothing exists at that path.
                    localizeFileName = localizeFileName + "varCondition" + languageCode;
                    Sprite load_does_img = Resources.Load<Sprite>(localizeFileName);
                    // The fallback runs only if the primary load failed and Localizable accepts
                    // the name. It splits the raw sprite name on a different separator and skips
                    // LocalizeFileName, so it can reach a resource whose base differs from the
                    // mapped one.
                    if (null == load_does_img && LanguageManager.SharedInstance.Localizable(images[i].sprite.name))
                    {
                        localizeFileName = images[i].sprite.name.Split('j')[0];
                        localizeFileName = localizeFileName + "sc" + languageCode;
                        load_does_img = Resources.Load<Sprite>(localizeFileName);
                    }

                    // Uses UnityEngine.Object's implicit bool conversion, which is false for null
                    // or destroyed objects, so only a real loaded sprite replaces the old one.
                    if (load_does_img)
                    {
                        images[i].sprite = load_does_img;
                        // SetNativeSize resizes the RectTransform to the new sprite's pixel size.
                        // Any HDTriggerPostProcess sizing below runs afterwards, so its size is
                        // the one left in place.
                        if (this.setNativeSize)
                        {
                            images[i].SetNativeSize();
                        }

                        // Resizing happens only on objects carrying HDTriggerPostProcess, whose
                        // stored width and height are the inputs. Example: width 900 and height
                        // 100 pass the outer test through width ≥ 835, and width ≥ 549 selects the
                        // full-size setter. Width 300 and height 400 pass through height ≥ 349 and
                        // fall to the height-only setter.
                        var rect = images[i].gameObject.GetComponent<HDTriggerPostProcess>();
                        if (null != rect)
                        {
                            if (rect.rectTransformHeight >= 349f || rect.rectTransformWidth >= 835f)
                            {
                                var rectt = images[i].gameObject.GetComponent<RectTransform>();
                                // Width decides the branch even when the outer test passed on
                                // height alone. Width 600 with height 400 therefore still takes
                                // the full-size path, with the scaled width as its value.
                                if (rect.rectTransformWidth >= 549f)
                                {
                                    LayoutHelper.RectSizeSetter(rectt, DisplayQualityManager.ScaleByFactor309(rect.rectTransformWidth));
                                }
                                else
                                {
                                    LayoutHelper.RectHeightSetter(rectt, DisplayQualityManager.ScaleByFactor309(rect.rectTransformHeight));
                                }
                            }
                        }

                    }
                }
            }
        }

        // spriteState is a struct, so tospritestate is a copy. Edits to it take effect only when
        // the copy is assigned back to the Toggle.
        Toggle[] toggles = this.gameObject.GetComponentsInChildren<Toggle>();
        for (int i = 0; i < toggles.Length; i++)
        {
            var tospritestate = toggles[i].spriteState;
            if (null != tospritestate.pressedSprite)
            {
                if (tospritestate.pressedSprite.name.Contains("EmotionLoopManager.RegisterEmotionLoop(): Input data is invalid.") && !tospritestate.pressedSprite.name.Contains("//*" + languageCode) || LanguageManager.SharedInstance.Localizable(tospritestate.pressedSprite.name))
                {
                    var localizeFileName = tospritestate.pressedSprite.name.Split('`')[0];
                    localizeFileName = LanguageManager.SharedInstance.LocalizeFileName(localizeFileName);
                    localizeFileName = localizeFileName + "XXX" + languageCode;
                    Sprite load_does_img = Resources.Load<Sprite>(localizeFileName);
                    if (null == load_does_img && LanguageManager.SharedInstance.Localizable(tospritestate.pressedSprite.name))
                    {
                        localizeFileName = tospritestate.pressedSprite.name.Split('\u003b', StringSplitOptions.RemoveEmptyEntries)[0];
                        localizeFileName = localizeFileName + "OnRewardFirstEpisodeClick" + languageCode;
                        load_does_img = Resources.Load<Sprite>(localizeFileName);
                    }

                    if (load_does_img)
                    {
                        tospritestate.pressedSprite = load_does_img;
                        // The copy is written back right after each replacement. The later
                        // highlighted and disabled steps edit the same copy, so their write-back
                        // keeps this pressed change as well.
                        toggles[i].spriteState = tospritestate;
                    }
                }
            }

            // Each of the three sprite slots is checked and replaced on its own. A failed load for
            // one slot does not stop the others.
            if (null != tospritestate.highlightedSprite)
            {
                if (tospritestate.highlightedSprite.name.Contains("OnRewardFirstEpisodeClick") && !tospritestate.highlightedSprite.name.Contains("OnSaveSlotsItemClose" + languageCode)
                    || LanguageManager.SharedInstance.Localizable(tospritestate.highlightedSprite.name))
                {
                    var localizeFileName = tospritestate.highlightedSprite.name.Split('>')[0];
                    localizeFileName = LanguageManager.SharedInstance.LocalizeFileName(localizeFileName);
                    localizeFileName = localizeFileName + "chapter" + languageCode;
                    Sprite load_does_img = Resources.Load<Sprite>(localizeFileName);
                    if (null == load_does_img && LanguageManager.SharedInstance.Localizable(tospritestate.highlightedSprite.name))
                    {
                        // Without RemoveEmptyEntries, a name starting with the separator yields an
                        // empty first segment, so the fallback path becomes just the infix plus
                        // the code. A name without the separator is used whole.
                        localizeFileName = tospritestate.highlightedSprite.name.Split('\uffde')[0];
                        localizeFileName = localizeFileName + "vwht" + languageCode; 
                        load_does_img = Resources.Load<Sprite>(localizeFileName);
                    }

                    if (load_does_img)
                    {
                        tospritestate.highlightedSprite = load_does_img;
                        toggles[i].spriteState = tospritestate;
                    }
                }

            }

            if (null != tospritestate.disabledSprite)
            {
                if (tospritestate.disabledSprite.name.Contains("<align=\"center\"><i><alpha=#88>") && !tospritestate.disabledSprite.name.Contains("errortitle" + languageCode) || LanguageManager.SharedInstance.Localizable(tospritestate.disabledSprite.name))
                {
                    // The disabled slot follows the same two-step lookup as pressed and
                    // highlighted, with its own filter markers, separators and infixes.
                    var localizeFileName = tospritestate.disabledSprite.name.Split('\uffc1', StringSplitOptions.RemoveEmptyEntries)[0];
                    localizeFileName = LanguageManager.SharedInstance.LocalizeFileName(localizeFileName);
                    localizeFileName = localizeFileName + "PremiumChoicePurchased(1) - Could not parse choice data:" + languageCode;
                    Sprite load_does_img = Resources.Load<Sprite>(localizeFileName);
                    if (null == load_does_img && LanguageManager.SharedInstance.Localizable(tospritestate.disabledSprite.name))
                    {
                        localizeFileName = tospritestate.disabledSprite.name.Split('>')[0];
                        localizeFileName = localizeFileName + "mist" + languageCode;
                        load_does_img = Resources.Load<Sprite>(localizeFileName);
                    }

                    if (load_does_img)
                    {
                        tospritestate.disabledSprite = load_does_img;
                        toggles[i].spriteState = tospritestate;
                    }
                }
            }
        }

        // Buttons go through the same slot-by-slot process as Toggles. The normal sprite of a
        // Button is its Image's sprite, which the Image pass above already handles.
        Button[] buttons = this.gameObject.GetComponentsInChildren<Button>();
        for (int i = 0; i < buttons.Length; i++)
        {
            var tospritestate = buttons[i].spriteState;
            if (null != tospritestate.pressedSprite)
            {
                if (tospritestate.pressedSprite.name.Contains("id") && !tospritestate.pressedSprite.name.Contains("changeOwner" + languageCode) || LanguageManager.SharedInstance.Localizable(tospritestate.pressedSprite.name))
                {
                    // Example of RemoveEmptyEntries with separator 'E': a name "EXIT" splits into
                    // "" and "XIT", the empty piece is dropped, and "XIT" goes to
                    // LocalizeFileName.
                    var localizeFileName = tospritestate.pressedSprite.name.Split('E', StringSplitOptions.RemoveEmptyEntries)[0];
                    localizeFileName = LanguageManager.SharedInstance.LocalizeFileName(localizeFileName);
                    localizeFileName = localizeFileName + "apks" + languageCode;
                    Sprite load_does_img = Resources.Load<Sprite>(localizeFileName);
                    if (null == load_does_img && LanguageManager.SharedInstance.Localizable(tospritestate.pressedSprite.name))
                    {
                        localizeFileName = tospritestate.pressedSprite.name.Split('\u0014', StringSplitOptions.RemoveEmptyEntries)[0];
                        localizeFileName = localizeFileName + "onwishcardclickbodyplayer" + languageCode;
                        load_does_img = Resources.Load<Sprite>(localizeFileName);
                    }

                    if (load_does_img)
                    {
                        tospritestate.pressedSprite = load_does_img;
                        // Assigning the modified struct back is what actually changes the Button.
                        // Without it the loaded sprite would be discarded.
                        buttons[i].spriteState = tospritestate;

                    }
                }
            }

            if (null != tospritestate.highlightedSprite)
            {
                if (tospritestate.highlightedSprite.name.Contains("p") && !tospritestate.highlightedSprite.name.Contains("\\*" + languageCode) || LanguageManager.SharedInstance.Localizable(tospritestate.highlightedSprite.name))
                {
                    var localizeFileName = tospritestate.highlightedSprite.name.Split('w', StringSplitOptions.RemoveEmptyEntries)[0];
                    localizeFileName = LanguageManager.SharedInstance.LocalizeFileName(localizeFileName);
                    localizeFileName = localizeFileName + "spns" + languageCode;
                    Sprite load_does_img = Resources.Load<Sprite>(localizeFileName);
                    if (null == load_does_img && LanguageManager.SharedInstance.Localizable(tospritestate.highlightedSprite.name))
                    {
                        localizeFileName = tospritestate.highlightedSprite.name.Split('\uff84', StringSplitOptions.RemoveEmptyEntries)[0];
                        localizeFileName = localizeFileName + "Account.ResolveSaveSlots(): out sto:" + languageCode;
                        load_does_img = Resources.Load<Sprite>(localizeFileName);
                    }

                    if (load_does_img)
                    {
                        tospritestate.highlightedSprite = load_does_img;
                        buttons[i].spriteState = tospritestate;
                    }
                }

            }

            if (null != tospritestate.disabledSprite)
            {
                if (tospritestate.disabledSprite.name.Contains("OnRestorePurchasesFailedUnknown") && !tospritestate.disabledSprite.name.Contains("OnLobbyWheelDataCdnSuccess" + languageCode) || LanguageManager.SharedInstance.Localizable(tospritestate.disabledSprite.name))
                {
                    // No RemoveEmptyEntries here: when the name begins with the separator, [0] is
                    // the empty string and LocalizeFileName receives "".
                    var localizeFileName = tospritestate.disabledSprite.name.Split('\uffb1')[0];
                    localizeFileName = LanguageManager.SharedInstance.LocalizeFileName(localizeFileName);
                    localizeFileName = localizeFileName + "wofrewardmsgcard1" + languageCode;
                    Sprite load_does_img = Resources.Load<Sprite>(localizeFileName);
                    if (null == load_does_img && LanguageManager.SharedInstance.Localizable(tospritestate.disabledSprite.name))
                    {
                        localizeFileName = tospritestate.disabledSprite.name.Split('\uffdb')[0];
                        localizeFileName = localizeFileName + "socialgiftsendtotitle" + languageCode;
                        load_does_img = Resources.Load<Sprite>(localizeFileName);
                    }

                    if (load_does_img)
                    {
                        tospritestate.disabledSprite = load_does_img;
                        buttons[i].spriteState = tospritestate;
                    }
                }
            }
        }

        // SpriteRenderers are not UI elements, so this pass only swaps the sprite. It does no
        // native sizing and no RectTransform adjustment.
        SpriteRenderer[] sprites = this.gameObject.GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < sprites.Length; i++)
        {
            if (null != sprites[i].sprite)
            {
                if (sprites[i].sprite.name.Contains(")") && !sprites[i].sprite.name.Contains("ltwt" + languageCode) || LanguageManager.SharedInstance.Localizable(sprites[i].sprite.name))
                {
                    // The name is cut at the first '.' segment, then localized and suffixed the
                    // same way as in the Image pass.
                    var localizeFileName = sprites[i].sprite.name.Split('.', StringSplitOptions.RemoveEmptyEntries)[0];
                    localizeFileName = LanguageManager.SharedInstance.LocalizeFileName(localizeFileName);
                    localizeFileName = localizeFileName + "lck" + languageCode;
                    Sprite load_does_img = Resources.Load<Sprite>(localizeFileName);
                    if (null == load_does_img && LanguageManager.SharedInstance.Localizable(sprites[i].sprite.name))
                    {
                        localizeFileName = sprites[i].sprite.name.Split('\uffb5', StringSplitOptions.RemoveEmptyEntries)[0];
                        localizeFileName = localizeFileName + "stat4" + languageCode;
                        load_does_img = Resources.Load<Sprite>(localizeFileName);
                    }

                    if (load_does_img)
                    {
                        sprites[i].sprite = load_does_img;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Chooses between two sprite routines based on DisplayQualityManager.IsHeightAboveMinus79,
    /// passing each routine a different fixed string as its argument.
    /// </summary>
    private void HandleSpinWheelResult()
    {
        if (DisplayQualityManager.IsHeightAboveMinus79())
        {
            LocalizeSpritesWithSuffix("OnBackendRequestSpinWheelSuccess");
        }
        else
        {
            ApplyAlternateSprites("ok");
        }
    }

    /// <summary>
    /// When IsHeightAbove40 is true, ReloadLocalizedSprites3 receives "app42error" as its
    /// languageCode. Every candidate path then ends in that text, and it is also what the exclusion
    /// checks look for.
    /// </summary>
    private void HandleApp42Check()
    {
        if (DisplayQualityManager.IsHeightAbove40())
        {
            ReloadLocalizedSprites3("app42error");
        }
        else
        {
            ApplyLocalizedSprites2("misc");
        }
    }

    /// <summary>
    /// Uses the same height check as HandleSpinWheelResult, but the true branch calls
    /// ApplyLocalizedSprites2 with an empty string. The false branch calls ReloadLocalizedSprites3
    /// with "XXX", which then serves as the language suffix.
    /// </summary>
    private void HandleInvertedStatus()
    {
        if (DisplayQualityManager.IsHeightAboveMinus79())
        {
            // With an empty argument, any suffix that ApplyLocalizedSprites2 builds from it adds
            // nothing after the infix.
            ApplyLocalizedSprites2("");
        }
        else
        {
            ReloadLocalizedSprites3("XXX");
        }
    }

    /// <summary>
    /// Same scheme as ReloadLocalizedSprites3 but with other filter markers, separators, infixes
    /// and resize thresholds. The Image, Button and SpriteRenderer loops start at index 1, so the
    /// first component returned in each is never localized. If this GameObject has that component
    /// itself, the skipped one is usually its own.
    /// </summary>
    public void ReloadLocalizedSpritesSkipFirst(string languageCode)
    {
        Image[] images = this.gameObject.GetComponentsInChildren<Image>();
        // Starting at 1 skips index 0. An array of length 0 or 1 leaves the loop body unrun.
        for (int i = 1; i < images.Length; i++)
        {
            if (null != images[i].sprite)
            {
                if (images[i].sprite.name.Contains("00") && !images[i].sprite.name.Contains("Npc id has been destroyed according to on demand data:" + languageCode) || LanguageManager.SharedInstance.Localizable(images[i].sprite.name))
                {
                    var localizeFileName = images[i].sprite.name.Split('\uffb5', StringSplitOptions.RemoveEmptyEntries)[0];
                    localizeFileName = LanguageManager.SharedInstance.LocalizeFileName(localizeFileName);
                    localizeFileName = localizeFileName + "XXX" + languageCode;
                    Sprite load_does_img = Resources.Load<Sprite>(localizeFileName);
                    if (null == load_does_img && LanguageManager.SharedInstance.Localizable(images[i].sprite.name))
                    {
                        localizeFileName = images[i].sprite.name.Split('\uffe5')[0];
                        localizeFileName = localizeFileName + "CLIENT.POSTEFFECTS.DESATURATE" + languageCode;
                        load_does_img = Resources.Load<Sprite>(localizeFileName);
                    }

                    if (load_does_img)
                    {
                        images[i].sprite = load_does_img;

                        if (this.setNativeSize)
                        {
                            images[i].SetNativeSize();
                        }

                        var rect = images[i].gameObject.GetComponent<HDTriggerPostProcess>();
                        if (null != rect)
                        {
                            // The thresholds here are height ≥ 1064 or width ≥ 360, with the
                            // full-size branch at width ≥ 1897. Example: width 500, height 200
                            // passes the outer test but takes the height branch, scaled by
                            // ScaleByNinths rather than ScaleByFactor309.
                            if (rect.rectTransformHeight >= 1064f || rect.rectTransformWidth >= 360f)
                            {
                                var rectt = images[i].gameObject.GetComponent<RectTransform>();
                                if (rect.rectTransformWidth >= 1897f)
                                {
                                    LayoutHelper.RectSizeSetter(rectt, DisplayQualityManager.ScaleByFactor309(rect.rectTransformWidth));
                                }
                                else
                                {
                                    LayoutHelper.RectHeightSetter(rectt, DisplayQualityManager.ScaleByNinths(rect.rectTransformHeight));
                                }
                            }
                        }

                    }
                }
            }
        }

        Toggle[] toggles = this.gameObject.GetComponentsInChildren<Toggle>();
        // Unlike the other three passes of this method, the Toggle loop starts at 0, so every
        // Toggle found is considered.
        for (int i = 0; i < toggles.Length; i++)
        {
            var tospritestate = toggles[i].spriteState;
            if (null != tospritestate.pressedSprite)
            {
                if (tospritestate.pressedSprite.name.Contains("") && !tospritestate.pressedSprite.name.Contains("BackendCacheManager: " + languageCode) || LanguageManager.SharedInstance.Localizable(tospritestate.pressedSprite.name))
                {
                    var localizeFileName = tospritestate.pressedSprite.name.Split('\u0017')[0];
                    localizeFileName = LanguageManager.SharedInstance.LocalizeFileName(localizeFileName);
                    localizeFileName = localizeFileName + "socialsendpremcardmissuidornick" + languageCode;
                    Sprite load_does_img = Resources.Load<Sprite>(localizeFileName);
                    if (null == load_does_img && LanguageManager.SharedInstance.Localizable(tospritestate.pressedSprite.name))
                    {
                        localizeFileName = tospritestate.pressedSprite.name.Split('\uffab')[0];
                        localizeFileName = localizeFileName + "OnRewardFreeDiamondsClick" + languageCode;
                        load_does_img = Resources.Load<Sprite>(localizeFileName);
                    }

                    if (load_does_img)
                    {
                        tospritestate.pressedSprite = load_does_img;
                        toggles[i].spriteState = tospritestate;
                    }
                }
            }

            if (null != tospritestate.highlightedSprite)
            {
                if (tospritestate.highlightedSprite.name.Contains("profileoption") && !tospritestate.highlightedSprite.name.Contains("AssetsManager.GetMaxNumberOfRunningLoadOperations() adjust by connection signal (" + languageCode) || LanguageManager.SharedInstance.Localizable(tospritestate.highlightedSprite.name))
                {
                    var localizeFileName = tospritestate.highlightedSprite.name.Split('\ufff0')[0];
                    localizeFileName = LanguageManager.SharedInstance.LocalizeFileName(localizeFileName);
                    // The infix is empty, so the candidate path is the localized base directly
                    // followed by the code. Example: base "Tab" with code "fr" gives "Tabfr".
                    localizeFileName = localizeFileName + "" + languageCode;
                    Sprite load_does_img = Resources.Load<Sprite>(localizeFileName);
                    if (null == load_does_img && LanguageManager.SharedInstance.Localizable(tospritestate.highlightedSprite.name))
                    {
                        // The fallback still uses the raw highlighted-sprite name, cut at its own
                        // separator, rather than the LocalizeFileName result.
                        localizeFileName = tospritestate.highlightedSprite.name.Split('!')[0];
                        localizeFileName = localizeFileName + "OnApplicationFocusBasicSyncSuccess" + languageCode;
                        load_does_img = Resources.Load<Sprite>(localizeFileName);
                    }

                    if (load_does_img)
                    {
                        tospritestate.highlightedSprite = load_does_img;
                        toggles[i].spriteState = tospritestate;
                    }
                }

            }

            if (null != tospritestate.disabledSprite)
            {
                if (tospritestate.disabledSprite.name.Contains("'") && !tospritestate.disabledSprite.name.Contains("chtssp" + languageCode) || LanguageManager.SharedInstance.Localizable(tospritestate.disabledSprite.name))
                {
                    var localizeFileName = tospritestate.disabledSprite.name.Split('\u0038')[0];
                    localizeFileName = LanguageManager.SharedInstance.LocalizeFileName(localizeFileName);
                    localizeFileName = localizeFileName + "" + languageCode;
                    Sprite load_does_img = Resources.Load<Sprite>(localizeFileName);
                    if (null == load_does_img && LanguageManager.SharedInstance.Localizable(tospritestate.disabledSprite.name))
                    {
                        localizeFileName = tospritestate.disabledSprite.name.Split('\uffbc')[0];
                        localizeFileName = localizeFileName + "lck" + languageCode;
                        load_does_img = Resources.Load<Sprite>(localizeFileName);
                    }

                    if (load_does_img)
                    {
                        // Same write-back rule as the other slots: the disabled change, plus any
                        // earlier pressed or highlighted change on this copy, reaches the Toggle
                        // only through this assignment.
                        tospritestate.disabledSprite = load_does_img;
                        toggles[i].spriteState = tospritestate;
                    }
                }
            }
        }

        Button[] buttons = this.gameObject.GetComponentsInChildren<Button>();
        // Starts at 1, so the first Button returned is left with its current pressed, highlighted
        // and disabled sprites.
        for (int i = 1; i < buttons.Length; i++)
        {
            var tospritestate = buttons[i].spriteState;
            if (null != tospritestate.pressedSprite)
            {
                if (tospritestate.pressedSprite.name.Contains("OnPopupProfileUIDInputEndEdit") && !tospritestate.pressedSprite.name.Contains("apks" + languageCode) || LanguageManager.SharedInstance.Localizable(tospritestate.pressedSprite.name))
                {
                    var localizeFileName = tospritestate.pressedSprite.name.Split('\uffae')[0];
                    localizeFileName = LanguageManager.SharedInstance.LocalizeFileName(localizeFileName);
                    localizeFileName = localizeFileName + "ok" + languageCode;
                    Sprite load_does_img = Resources.Load<Sprite>(localizeFileName);
                    if (null == load_does_img && LanguageManager.SharedInstance.Localizable(tospritestate.pressedSprite.name))
                    {
                        localizeFileName = tospritestate.pressedSprite.name.Split('\uff9c')[0];
                        localizeFileName = localizeFileName + "retry" + languageCode;
                        load_does_img = Resources.Load<Sprite>(localizeFileName);
                    }

                    if (load_does_img)
                    {
                        tospritestate.pressedSprite = load_does_img;
                        buttons[i].spriteState = tospritestate;

                    }
                }
            }

            if (null != tospritestate.highlightedSprite)
            {
                if (tospritestate.highlightedSprite.name.Contains("PremiumChoicePurchased(2) - Could not parse choice data:") && !tospritestate.highlightedSprite.name.Contains("abs" + languageCode) || LanguageManager.SharedInstance.Localizable(tospritestate.highlightedSprite.name))
                {
                    var localizeFileName = tospritestate.highlightedSprite.name.Split('\uff9f')[0];
                    localizeFileName = LanguageManager.SharedInstance.LocalizeFileName(localizeFileName);
                    localizeFileName = localizeFileName + "" + languageCode;
                    Sprite load_does_img = Resources.Load<Sprite>(localizeFileName);
                    if (null == load_does_img && LanguageManager.SharedInstance.Localizable(tospritestate.highlightedSprite.name))
                    {
                        localizeFileName = tospritestate.highlightedSprite.name.Split('\u0035')[0];
                        localizeFileName = localizeFileName + "OnSystemBackButton" + languageCode;
                        load_does_img = Resources.Load<Sprite>(localizeFileName);
                    }

                    if (load_does_img)
                    {
                        tospritestate.highlightedSprite = load_does_img;
                        buttons[i].spriteState = tospritestate;
                    }
                }
            }

            if (null != tospritestate.disabledSprite)
            {
                if (tospritestate.disabledSprite.name.Contains("flame") && !tospritestate.disabledSprite.name.Contains("OnBackendGetPublicProfileHallOfFameException" + languageCode) || LanguageManager.SharedInstance.Localizable(tospritestate.disabledSprite.name))
                {
                    // Plain Split on '_' keeps everything before the first underscore. Example:
                    // "play_btn_off" becomes "play", which LocalizeFileName then maps.
                    var localizeFileName = tospritestate.disabledSprite.name.Split('_')[0];
                    localizeFileName = LanguageManager.SharedInstance.LocalizeFileName(localizeFileName);
                    localizeFileName = localizeFileName + "OnPopupStoryRestartManagerRestartStory4" + languageCode;
                    Sprite load_does_img = Resources.Load<Sprite>(localizeFileName);
                    if (null == load_does_img && LanguageManager.SharedInstance.Localizable(tospritestate.disabledSprite.name))
                    {
                        localizeFileName = tospritestate.disabledSprite.name.Split('\"')[0];
                        localizeFileName = localizeFileName + " bundle" + languageCode;
                        load_does_img = Resources.Load<Sprite>(localizeFileName);
                    }

                    if (load_does_img)
                    {
                        tospritestate.disabledSprite = load_does_img;
                        buttons[i].spriteState = tospritestate;
                    }
                }
            }
        }

        SpriteRenderer[] sprites = this.gameObject.GetComponentsInChildren<SpriteRenderer>();
        // Starts at 1, so the first SpriteRenderer returned keeps its sprite. Later renderers
        // follow the same filter, primary path and fallback as in ReloadLocalizedSprites3.
        for (int i = 1; i < sprites.Length; i++)
        {
            if (null != sprites[i].sprite)
            {
                if (sprites[i].sprite.name.Contains("collect") && !sprites[i].sprite.name.Contains("AssetBundleManifest" + languageCode) || LanguageManager.SharedInstance.Localizable(sprites[i].sprite.name))
                {
                    var localizeFileName = sprites[i].sprite.name.Split('\u0013', StringSplitOptions.RemoveEmptyEntries)[0];
                    localizeFileName = LanguageManager.SharedInstance.LocalizeFileName(localizeFileName);
                    localizeFileName = localizeFileName + "" + languageCode;
                    Sprite load_does_img = Resources.Load<Sprite>(localizeFileName);
                    if (null == load_does_img && LanguageManager.SharedInstance.Localizable(sprites[i].sprite.name))
                    {
                        localizeFileName = sprites[i].sprite.name.Split('\uff98', StringSplitOptions.RemoveEmptyEntries)[0];
                        // The fallback inserts a single "+" between the raw base and the code.
                        // Example: a base "Coin" with code "fr" gives "Coin+fr".
                        localizeFileName = localizeFileName + "+" + languageCode;
                        load_does_img = Resources.Load<Sprite>(localizeFileName);
                    }

                    if (load_does_img)
                    {
                        sprites[i].sprite = load_does_img;
                    }
                }
            }
        }
    }
}
