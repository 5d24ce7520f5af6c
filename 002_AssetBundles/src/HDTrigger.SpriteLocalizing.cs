/*
 * Replaces sprites on this GameObject and its active children (Image, Toggle, Button and
 * SpriteRenderer components) with sprites loaded from Resources, whose names are built from the
 * current sprite name, a marker and a suffix argument. Both passes follow the same steps for each
 * candidate sprite: a name test, a primary name built from one split piece run through
 * LanguageManager.LocalizeFileName, a load, a fallback load only for Localizable sprites, and an
 * assignment only when a load succeeds. Images may also be resized through setNativeSize and
 * HDTriggerPostProcess. Toggles and buttons copy their SpriteState, change it and write it back,
 * while renderers only get the sprite. Three private methods choose between passes using
 * DisplayQualityManager height checks and return after the first branch taken.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public partial class HDTrigger : MonoBehaviour
{
    /// <summary>
    /// Runs the pass with highDefinitionAssetBundleSuffix appended to every built name. The same
    /// suffix is part of each skip test, so a sprite whose name already holds the marker plus the
    /// suffix is left alone unless LanguageManager reports it Localizable.
    /// </summary>
    public void LocalizeSpritesWithSuffix(string highDefinitionAssetBundleSuffix)
    {
        // The list includes an Image on this GameObject itself and, by default, leaves out
        // inactive children, so objects activated later keep their old sprites until a pass runs
        // again.
        var imageList = gameObject.GetComponentsInChildren<Image>();
        for (int index = 0; index < imageList.Length; index++)
        {
            if (null != imageList[index].sprite)
            {
                // A sprite is picked when its name holds the first marker but not the marker
                // joined to the suffix, or when it is Localizable. With suffix "2", a name holding
                // "stat2long" and "mdst2" is skipped unless Localizable.
                if ((imageList[index].sprite.name.Contains("stat2long") && !imageList[index].sprite.name.Contains("mdst" + highDefinitionAssetBundleSuffix))
                    || LanguageManager.SharedInstance.Localizable(imageList[index].sprite.name))
                {
                    // RemoveEmptyEntries drops empty pieces, so a leading separator does not yield
                    // an empty first piece; [0] throws only when the name is made of nothing but
                    // the separator.
                    String imageFileName = imageList[index].sprite.name.Split('\u000E', StringSplitOptions.RemoveEmptyEntries)[0];
                    // Only this primary name goes through LocalizeFileName; the fallback name
                    // below uses the raw split piece.
                    imageFileName = LanguageManager.SharedInstance.LocalizeFileName(imageFileName);
                    imageFileName = imageFileName + "onAppOpenAttributionFailure" + highDefinitionAssetBundleSuffix;
                    // Resources.Load returns null when no sprite exists at that path in a
                    // Resources folder, which is what sends control to the fallback.
                    Sprite sprite1 = Resources.Load<Sprite>(imageFileName);
                    // The fallback is tried only for Localizable sprites; a sprite picked only by
                    // the marker test gets one load attempt.
                    if (null == sprite1 && LanguageManager.SharedInstance.Localizable(imageList[index].sprite.name))
                    {
                        // Without RemoveEmptyEntries, [1] exists only if the name holds at least
                        // one 'P'. For "iconPshop" the pieces are "icon" and "shop", so the
                        // fallback base is "shop"; a name with no 'P' throws and ends the whole
                        // method, leaving the remaining components untouched.
                        imageFileName = imageList[index].sprite.name.Split('P')[1];
                        imageFileName = imageFileName + "%" + highDefinitionAssetBundleSuffix;
                        sprite1 = Resources.Load<Sprite>(imageFileName);
                    }
                    // Unity's bool conversion treats a destroyed sprite like null, so only a live
                    // loaded sprite is assigned.
                    if (sprite1)
                    {
                        imageList[index].sprite = sprite1;
                        // SetNativeSize runs first; when the HDTriggerPostProcess check below
                        // passes, its size is what remains on the rect.
                        if (setNativeSize)
                            imageList[index].SetNativeSize();
                        var HDTriggerPostProcess = imageList[index].gameObject.GetComponent<HDTriggerPostProcess>();
                        if (null != HDTriggerPostProcess)
                        {
                            // Example: width 300 and height 100 passes through the width test, and
                            // because 300 is below 1242, only the height is rescaled with
                            // ScaleByNinths(100). Width 100 with height 500 fails both tests and
                            // the rect keeps its size.
                            if (HDTriggerPostProcess.rectTransformHeight >= 1187 || HDTriggerPostProcess.rectTransformWidth >= 232)
                            {
                                var rectTransform1 = imageList[index].gameObject.GetComponent<RectTransform>();
                                if (HDTriggerPostProcess.rectTransformWidth >= 1242)
                                {
                                    // Reached only for widths of 1242 or more, which also satisfy
                                    // the outer width test.
                                    LayoutHelper.RectSizeSetter(rectTransform1, DisplayQualityManager.ScaleByFactor309(HDTriggerPostProcess.rectTransformWidth));
                                }
                                else
                                {
                                    // The height branch uses ScaleByNinths, while the width branch
                                    // above uses ScaleByFactor309.
                                    LayoutHelper.SetRectHeight(rectTransform1, DisplayQualityManager.ScaleByNinths(HDTriggerPostProcess.rectTransformHeight));
                                }
                            }
                        }
                    }
                }
            }
        }
        var toggleArray = gameObject.GetComponentsInChildren<Toggle>();
        for (var index = 0; index < toggleArray.Length; index++)
        {
            // SpriteState is a struct, so spriteState1 is a local copy; each successful swap below
            // writes the whole copy back, carrying any earlier swap for the same toggle with it.
            var spriteState1 = toggleArray[index].spriteState;
            if (null != spriteState1.pressedSprite)
            {
                // Same selection rule as for images, applied to the pressed sprite with its own
                // pair of markers.
                if ((spriteState1.pressedSprite.name.Contains("OnBackendInitiateSteamTransactionSuccess") && !spriteState1.pressedSprite.name.Contains("Utils.SetBit(): invalid index value:" + highDefinitionAssetBundleSuffix))
                    || LanguageManager.SharedInstance.Localizable(spriteState1.pressedSprite.name))
                {
                    // Splitting on '*' with RemoveEmptyEntries: "*icon*x" gives "icon" and "x", so
                    // the base is "icon".
                    String str1 = spriteState1.pressedSprite.name.Split('*', StringSplitOptions.RemoveEmptyEntries)[0];
                    str1 = LanguageManager.SharedInstance.LocalizeFileName(str1);
                    str1 = str1 + "OnBackendUpgradeToGiftCardSuccess" + highDefinitionAssetBundleSuffix;
                    Sprite sprite1 = Resources.Load<Sprite>(str1);
                    if (null == sprite1 && LanguageManager.SharedInstance.Localizable(spriteState1.pressedSprite.name))
                    {
                        // Needs at least one '\b' in the name, or indexing [1] throws.
                        str1 = spriteState1.pressedSprite.name.Split('\b')[1];
                        str1 = str1 + "HIDEAVATARCOMPONENT" + highDefinitionAssetBundleSuffix;
                        sprite1 = Resources.Load<Sprite>(str1);
                    }
                    if (sprite1)
                    {
                        spriteState1.pressedSprite = sprite1;
                        // Without this assignment the toggle keeps its old pressed sprite, because
                        // only the copy was changed.
                        toggleArray[index].spriteState = spriteState1;
                    }
                }
            }
            if (null != spriteState1.highlightedSprite)
            {
                if ((spriteState1.highlightedSprite.name.Contains("bottom") && !spriteState1.highlightedSprite.name.Contains("OnAccountForgetException" + highDefinitionAssetBundleSuffix))
                    || LanguageManager.SharedInstance.Localizable(spriteState1.highlightedSprite.name))
                {
                    // Splitting on '}' with RemoveEmptyEntries keeps the text before the first '}'
                    // that is not at the start.
                    string str1 = spriteState1.highlightedSprite.name.Split('}', StringSplitOptions.RemoveEmptyEntries)[0];
                    str1 = LanguageManager.SharedInstance.LocalizeFileName(str1);
                    str1 = str1 + "cv" + highDefinitionAssetBundleSuffix;
                    Sprite sprite1 = Resources.Load<Sprite>(str1);
                    if (null == sprite1 && LanguageManager.SharedInstance.Localizable(spriteState1.highlightedSprite.name))
                    {
                        str1 = spriteState1.highlightedSprite.name.Split('\uFF83', StringSplitOptions.RemoveEmptyEntries)[0];
                        str1 = str1 + "OnBackendRequestSendGiftCardSuccess" + highDefinitionAssetBundleSuffix;
                        sprite1 = Resources.Load<Sprite>(str1);
                    }
                    if (sprite1)
                    {
                        spriteState1.highlightedSprite = sprite1;
                        toggleArray[index].spriteState = spriteState1;
                    }
                }
            }
            if (null != spriteState1.disabledSprite)
            {
                // Contains("") is true for any string, so the test reduces to "the name lacks "i"
                // plus the suffix, or it is Localizable". With suffix "2", every disabled sprite
                // whose name lacks "i2" is processed.
                if ((spriteState1.disabledSprite.name.Contains("") && !spriteState1.disabledSprite.name.Contains("i" + highDefinitionAssetBundleSuffix))
                    || LanguageManager.SharedInstance.Localizable(spriteState1.disabledSprite.name))
                {
                    // [1] needs two non-empty pieces: "a9b" yields "b", but "a99" yields only "a"
                    // and indexing throws.
                    string str1 = spriteState1.disabledSprite.name.Split('9', StringSplitOptions.RemoveEmptyEntries)[1];
                    str1 = LanguageManager.SharedInstance.LocalizeFileName(str1);
                    str1 = str1 + "Trading/Wished cards userPublicProfile.modified = true hit" + highDefinitionAssetBundleSuffix;
                    Sprite sprite1 = Resources.Load<Sprite>(str1);
                    if (null == sprite1 && LanguageManager.SharedInstance.Localizable(spriteState1.disabledSprite.name))
                    {
                        // Without options, [0] is the whole name when it has no 'U'.
                        str1 = spriteState1.disabledSprite.name.Split('U')[0];
                        str1 = str1 + "areyousurerestartratebtn" + highDefinitionAssetBundleSuffix;
                        sprite1 = Resources.Load<Sprite>(str1);
                    }
                    if (sprite1)
                    {
                        spriteState1.disabledSprite = sprite1;
                        toggleArray[index].spriteState = spriteState1;
                    }
                }
            }
        }
        // Buttons repeat the toggle steps with their own markers and separators, again writing the
        // changed SpriteState copy back after each successful load.
        var buttonArray = gameObject.GetComponentsInChildren<Button>();
        for (int index = 0; index < buttonArray.Length; index++)
        {
            var spriteState1 = buttonArray[index].spriteState;
            if (null != spriteState1.pressedSprite)
            {
                if ((spriteState1.pressedSprite.name.Contains("sto") && !spriteState1.pressedSprite.name.Contains("assetbundleprofiledatalocalized" + highDefinitionAssetBundleSuffix))
                    || LanguageManager.SharedInstance.Localizable(spriteState1.pressedSprite.name))
                {
                    // Text before the first '%' that is not at the start of the name becomes the
                    // base.
                    String str1 = spriteState1.pressedSprite.name.Split('%', StringSplitOptions.RemoveEmptyEntries)[0];
                    str1 = LanguageManager.SharedInstance.LocalizeFileName(str1);
                    str1 = str1 + "OnBackendRequestSendGiftCardSuccess" + highDefinitionAssetBundleSuffix;
                    Sprite sprite1 = Resources.Load<Sprite>(str1);
                    if (null == sprite1 && LanguageManager.SharedInstance.Localizable(spriteState1.pressedSprite.name))
                    {
                        // Without RemoveEmptyEntries, a name starting with 'd' gives an empty
                        // first piece, so the fallback name is just the marker plus the suffix.
                        str1 = spriteState1.pressedSprite.name.Split('d')[0];
                        str1 = str1 + "OnBackendGetDefaultBundlesException" + highDefinitionAssetBundleSuffix;
                        sprite1 = Resources.Load<Sprite>(str1);
                    }
                    if (sprite1)
                    {
                        spriteState1.pressedSprite = sprite1;
                        buttonArray[index].spriteState = spriteState1;
                    }
                }
            }
            if (null != spriteState1.highlightedSprite)
            {
                if ((spriteState1.highlightedSprite.name.Contains("importanttitle") && !spriteState1.highlightedSprite.name.Contains("PurchaseManagerUnity.OnInitializeFailed(), error - " + highDefinitionAssetBundleSuffix))
                    || LanguageManager.SharedInstance.Localizable(spriteState1.highlightedSprite.name))
                {
                    // A name starting with 'M' gives an empty first piece, so LocalizeFileName
                    // receives an empty string here.
                    String str1 = spriteState1.highlightedSprite.name.Split('M')[0];
                    str1 = LanguageManager.SharedInstance.LocalizeFileName(str1);
                    str1 = str1 + "OnMissingPreview2CdnSuccess" + highDefinitionAssetBundleSuffix;
                    Sprite sprite1 = Resources.Load<Sprite>(str1);
                    if (null == sprite1 && LanguageManager.SharedInstance.Localizable(spriteState1.highlightedSprite.name))
                    {
                        str1 = spriteState1.highlightedSprite.name.Split('\uFFC6', StringSplitOptions.RemoveEmptyEntries)[0];
                        str1 = str1 + "OnSceneStoryManagerPremiumChoiceAdsProviderAdFailed" + highDefinitionAssetBundleSuffix;
                        sprite1 = Resources.Load<Sprite>(str1);
                    }
                    if (sprite1)
                    {
                        spriteState1.highlightedSprite = sprite1;
                        buttonArray[index].spriteState = spriteState1;
                    }
                }
            }
            if (null != spriteState1.disabledSprite)
            {
                if ((spriteState1.disabledSprite.name.Contains("PurchaseManagerUnity.Initialize(). Trying to initialize PurchaseManagerUnity, but no products are defined.") && !spriteState1.disabledSprite.name.Contains("OnSceneLobbyManagerExitSyncSuccess" + highDefinitionAssetBundleSuffix))
                    || LanguageManager.SharedInstance.Localizable(spriteState1.disabledSprite.name))
                {
                    // The primary name splits on 'd' with RemoveEmptyEntries, while the fallback
                    // below splits on another character, so the two loads can start from different
                    // bases.
                    String str1 = spriteState1.disabledSprite.name.Split('d', StringSplitOptions.RemoveEmptyEntries)[0];
                    str1 = LanguageManager.SharedInstance.LocalizeFileName(str1);
                    str1 = str1 + "OnBackendRequestFriendAcceptSuccess" + highDefinitionAssetBundleSuffix;
                    Sprite sprite1 = Resources.Load<Sprite>(str1);
                    if (null == sprite1 && LanguageManager.SharedInstance.Localizable(spriteState1.disabledSprite.name))
                    {
                        str1 = spriteState1.disabledSprite.name.Split('\uFFC5', StringSplitOptions.RemoveEmptyEntries)[0];
                        str1 = str1 + "congratstitle" + highDefinitionAssetBundleSuffix;
                        sprite1 = Resources.Load<Sprite>(str1);
                    }
                    if (sprite1)
                    {
                        spriteState1.disabledSprite = sprite1;
                        buttonArray[index].spriteState = spriteState1;
                    }
                }
            }
        }
        // Renderers go through the same test and two loads, with no native sizing and no rect
        // change.
        var spriteRendererArray = gameObject.GetComponentsInChildren<SpriteRenderer>();
        for (int index = 0; index < spriteRendererArray.Length; index++)
        {
            if (null != spriteRendererArray[index].sprite)
            {
                if ((spriteRendererArray[index].sprite.name.Contains("ok") && !spriteRendererArray[index].sprite.name.Contains("inu" + highDefinitionAssetBundleSuffix))
                    || LanguageManager.SharedInstance.Localizable(spriteRendererArray[index].sprite.name))
                {
                    String str1 = spriteRendererArray[index].sprite.name.Split('\uFFB6')[1];
                    str1 = LanguageManager.SharedInstance.LocalizeFileName(str1);
                    str1 = str1 + "inu" + highDefinitionAssetBundleSuffix;
                    Sprite sprite1 = Resources.Load<Sprite>(str1);
                    if (null == sprite1 && LanguageManager.SharedInstance.Localizable(spriteRendererArray[index].sprite.name))
                    {
                        str1 = spriteRendererArray[index].sprite.name.Split('\uFFA6')[0];
                        str1 = str1 + "acomp" + highDefinitionAssetBundleSuffix;
                        sprite1 = Resources.Load<Sprite>(str1);
                    }
                    if (sprite1)
                    {
                        spriteRendererArray[index].sprite = sprite1;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Picks one pass by a DisplayQualityManager check; the early return keeps
    /// ReloadLocalizedSprites3 from also running when SetQuality is chosen.
    /// </summary>
    private void UpdateQualityLevel()
    {
        if (DisplayQualityManager.IsHeightAboveMinus185())
        {
            SetQuality("OnBackendGetDropChancesException");
            return;
        }

        // Runs only when IsHeightAboveMinus185 returns false.
        ReloadLocalizedSprites3("abpd3");
    }

    /// <summary>
    /// Same one-branch pattern: ApplyLocalizedSprites2 with an empty size marker when
    /// IsHeightAboveMinus79 returns true, ApplyAlternateSprites otherwise.
    /// </summary>
    private void UpdateLanguageOption()
    {
        if (DisplayQualityManager.IsHeightAboveMinus79())
        {
            ApplyLocalizedSprites2("");
            return;
        }

        ApplyAlternateSprites("");
    }

    /// <summary>
    /// Uses the same check as UpdateLanguageOption but different passes: ApplyLocalizedSprites5
    /// when it returns true, ApplyLocalizedSprites2 with "p" otherwise.
    /// </summary>
    private void UpdateStatusMessage()
    {
        if (DisplayQualityManager.IsHeightAboveMinus79())
        {
            ApplyLocalizedSprites5("Asset bundle assets destroyed:");
            return;
        }

        ApplyLocalizedSprites2("p");
    }

    /// <summary>
    /// The same four-loop pass as LocalizeSpritesWithSuffix, with lowDefinitionAssetBundleSuffix
    /// appended, other markers and separators, and other resize thresholds. ApplyAlternateSetting
    /// calls it with " ".
    /// </summary>
    public void ReloadLocalizedSprites2(string lowDefinitionAssetBundleSuffix)
    {
        var imageList = gameObject.GetComponentsInChildren<Image>();
        for (var index = 0; index < imageList.Length; index++)
        {
            if (null != imageList[index].sprite)
            {
                // Selection: name holds the first marker but not "trinket" plus the suffix, or it
                // is Localizable.
                if ((imageList[index].sprite.name.Contains("Starting non-parallel download:")
                    && !imageList[index].sprite.name.Contains("trinket" + lowDefinitionAssetBundleSuffix)) || LanguageManager.SharedInstance.Localizable(imageList[index].sprite.name))
                {
                    // Needs a '%' in the name: "a%b" gives "b", and "%b" gives an empty first
                    // piece followed by "b", so the base is still "b".
                    String str1 = imageList[index].sprite.name.Split('%')[1];
                    str1 = LanguageManager.SharedInstance.LocalizeFileName(str1);
                    // The empty marker means the primary name is the localized piece followed
                    // directly by the suffix.
                    str1 = str1 + "" + lowDefinitionAssetBundleSuffix;
                    Sprite sprite1 = Resources.Load<Sprite>(str1);
                    if (null == sprite1 && LanguageManager.SharedInstance.Localizable(imageList[index].sprite.name))
                    {
                        // With no options, [0] is the whole name when the separator is absent, so
                        // this fallback split never throws.
                        str1 = imageList[index].sprite.name.Split('\uFF9D')[0];
                        str1 = str1 + "tk" + lowDefinitionAssetBundleSuffix;
                        sprite1 = Resources.Load<Sprite>(str1);
                    }
                    if (sprite1)
                    {
                        imageList[index].sprite = sprite1;
                        if (setNativeSize)
                            imageList[index].SetNativeSize();
                        // The post-process block only runs after a sprite was actually swapped, so
                        // unchanged images keep their rect size.
                        var HDTriggerPostProcess = imageList[index].gameObject.GetComponent<HDTriggerPostProcess>();
                        if (null != HDTriggerPostProcess)
                        {
                            // Resizes when height is at least 822 or width at least 1063.
                            if (HDTriggerPostProcess.rectTransformHeight >= 822 || HDTriggerPostProcess.rectTransformWidth >= 1063)
                            {
                                var rectTransform1 = imageList[index].gameObject.GetComponent<RectTransform>();
                                // Any width that passed the outer test through 1063 also passes
                                // this one, so the height branch runs only for height 822 or more
                                // with width below 377. Example: height 900, width 200 rescales
                                // the height; width 1100 takes the width branch.
                                if (HDTriggerPostProcess.rectTransformWidth >= 377)
                                {
                                    LayoutHelper.RectSizeSetter(rectTransform1, DisplayQualityManager.ScaleByNinths(HDTriggerPostProcess.rectTransformWidth));
                                }
                                else
                                {
                                    LayoutHelper.SetRectHeight(rectTransform1, DisplayQualityManager.ScaleByNinths(HDTriggerPostProcess.rectTransformHeight));
                                }
                            }
                        }
                    }
                }
            }
        }
        var toggleArray = gameObject.GetComponentsInChildren<Toggle>();
        for (var index = 0; index < toggleArray.Length; index++)
        {
            // Local copy of the struct again; each swap below writes it back.
            var spriteState1 = toggleArray[index].spriteState;
            if (null != spriteState1.pressedSprite)
            {
                if ((spriteState1.pressedSprite.name.Contains("%")
                    && !spriteState1.pressedSprite.name.Contains("OnStorySplashManagerAssetsDownloadFailed" + lowDefinitionAssetBundleSuffix)) || LanguageManager.SharedInstance.Localizable(spriteState1.pressedSprite.name))
                {
                    // Text before the first 'R' that is not at the start becomes the base for the
                    // pressed sprite.
                    String str1 = spriteState1.pressedSprite.name.Split('R', StringSplitOptions.RemoveEmptyEntries)[0];
                    str1 = LanguageManager.SharedInstance.LocalizeFileName(str1);
                    str1 = str1 + "Failed downloading bundle {0} from {1}: {2}" + lowDefinitionAssetBundleSuffix;
                    Sprite sprite1 = Resources.Load<Sprite>(str1);
                    if (null == sprite1 && LanguageManager.SharedInstance.Localizable(spriteState1.pressedSprite.name))
                    {
                        str1 = spriteState1.pressedSprite.name.Split('w', StringSplitOptions.RemoveEmptyEntries)[0];
                        str1 = str1 + "lastFilter" + lowDefinitionAssetBundleSuffix;
                        sprite1 = Resources.Load<Sprite>(str1);
                    }
                    if (sprite1)
                    {
                        spriteState1.pressedSprite = sprite1;
                        toggleArray[index].spriteState = spriteState1;
                    }
                }
            }
            if (null != spriteState1.highlightedSprite)
            {
                if ((spriteState1.highlightedSprite.name.Contains("priority")
                    && !spriteState1.highlightedSprite.name.Contains("OnSettingsPopupCloseAndNeedToRestartGame2" + lowDefinitionAssetBundleSuffix))
                    || LanguageManager.SharedInstance.Localizable(spriteState1.highlightedSprite.name))
                {
                    // A name starting with 'F' yields an empty base here.
                    String str1 = spriteState1.highlightedSprite.name.Split('F')[0];
                    str1 = LanguageManager.SharedInstance.LocalizeFileName(str1);
                    str1 = str1 + "\n\n" + lowDefinitionAssetBundleSuffix;
                    Sprite sprite1 = Resources.Load<Sprite>(str1);
                    if (null == sprite1 && LanguageManager.SharedInstance.Localizable(spriteState1.highlightedSprite.name))
                    {
                        str1 = spriteState1.highlightedSprite.name.Split(',', StringSplitOptions.RemoveEmptyEntries)[0];
                        str1 = str1 + "favstostr" + lowDefinitionAssetBundleSuffix;
                        sprite1 = Resources.Load<Sprite>(str1);
                    }
                    if (sprite1)
                    {
                        spriteState1.highlightedSprite = sprite1;
                        toggleArray[index].spriteState = spriteState1;
                    }
                }
            }
            if (null != spriteState1.disabledSprite)
            {
                if ((spriteState1.disabledSprite.name.Contains("ok") && !spriteState1.disabledSprite.name.Contains("saveslotstitle"
                    + lowDefinitionAssetBundleSuffix)) || LanguageManager.SharedInstance.Localizable(spriteState1.disabledSprite.name))
                {
                    // RemoveEmptyEntries with [0] throws only when the name is made entirely of
                    // the separator.
                    String str1 = spriteState1.disabledSprite.name.Split('\uFFE2', StringSplitOptions.RemoveEmptyEntries)[0];
                    str1 = LanguageManager.SharedInstance.LocalizeFileName(str1);
                    str1 = str1 + "" + lowDefinitionAssetBundleSuffix;
                    Sprite sprite1 = Resources.Load<Sprite>(str1);
                    if (null == sprite1 && LanguageManager.SharedInstance.Localizable(spriteState1.disabledSprite.name))
                    {
                        str1 = spriteState1.disabledSprite.name.Split('\uFFFF', StringSplitOptions.RemoveEmptyEntries)[1];
                        str1 = str1 + "ok" + lowDefinitionAssetBundleSuffix;
                        sprite1 = Resources.Load<Sprite>(str1);
                    }
                    if (sprite1)
                    {
                        spriteState1.disabledSprite = sprite1;
                        toggleArray[index].spriteState = spriteState1;
                    }
                }
            }
        }
        var buttonArray = gameObject.GetComponentsInChildren<Button>();
        for (int index = 0; index < buttonArray.Length; index++)
        {
            // Button sprite states are handled like the toggles above, copy first and write back
            // after each successful load.
            var spriteState1 = buttonArray[index].spriteState;
            if (null != spriteState1.pressedSprite)
            {
                if ((spriteState1.pressedSprite.name.Contains("card")
                    && !spriteState1.pressedSprite.name.Contains("open" + lowDefinitionAssetBundleSuffix))
                    || LanguageManager.SharedInstance.Localizable(spriteState1.pressedSprite.name))
                {
                    String str1 = spriteState1.pressedSprite.name.Split('\uFFA7', StringSplitOptions.RemoveEmptyEntries)[1];
                    str1 = LanguageManager.SharedInstance.LocalizeFileName(str1);
                    str1 = str1 + "cz" + lowDefinitionAssetBundleSuffix;
                    Sprite sprite1 = Resources.Load<Sprite>(str1);
                    if (null == sprite1 && LanguageManager.SharedInstance.Localizable(spriteState1.pressedSprite.name))
                    {
                        str1 = spriteState1.pressedSprite.name.Split('\uFFEC')[0];
                        str1 = str1 + "-" + lowDefinitionAssetBundleSuffix;
                        sprite1 = Resources.Load<Sprite>(str1);
                    }
                    if (sprite1)
                    {
                        spriteState1.pressedSprite = sprite1;
                        buttonArray[index].spriteState = spriteState1;
                    }
                }
            }
            if (null != spriteState1.highlightedSprite)
            {
                if ((spriteState1.highlightedSprite.name.Contains("ok")
                    && !spriteState1.highlightedSprite.name.Contains("OnAvatarScreenAssetsDownloadFailed" + lowDefinitionAssetBundleSuffix))
                    || LanguageManager.SharedInstance.Localizable(spriteState1.highlightedSprite.name))
                {
                    String str1 = spriteState1.highlightedSprite.name.Split('\uFFE9')[0];
                    str1 = LanguageManager.SharedInstance.LocalizeFileName(str1);
                    str1 = str1 + "congratstitle" + lowDefinitionAssetBundleSuffix;
                    Sprite sprite1 = Resources.Load<Sprite>(str1);
                    if (null == sprite1 && LanguageManager.SharedInstance.Localizable(spriteState1.highlightedSprite.name))
                    {
                        str1 = spriteState1.highlightedSprite.name.Split('\uFFAC')[0];
                        str1 = str1 + "/" + lowDefinitionAssetBundleSuffix;
                        sprite1 = Resources.Load<Sprite>(str1);
                    }
                    if (sprite1)
                    {
                        spriteState1.highlightedSprite = sprite1;
                        buttonArray[index].spriteState = spriteState1;
                    }
                }
            }
            if (null != spriteState1.disabledSprite)
            {
                // "" + suffix is just the suffix. With the " " passed by ApplyAlternateSetting,
                // any disabled sprite whose name holds a space is skipped unless Localizable.
                if ((spriteState1.disabledSprite.name.Contains(", index:") && !spriteState1.disabledSprite.name.Contains("" + lowDefinitionAssetBundleSuffix))
                    || LanguageManager.SharedInstance.Localizable(spriteState1.disabledSprite.name))
                {
                    // [1] throws when the name has no 'C'; for "iconCshop" the base is "shop".
                    String str1 = spriteState1.disabledSprite.name.Split('C')[1];
                    str1 = LanguageManager.SharedInstance.LocalizeFileName(str1);
                    str1 = str1 + "Trying to load AssetBundleStoryAssetPack, but there is no bundle loaded:" + lowDefinitionAssetBundleSuffix;
                    Sprite sprite1 = Resources.Load<Sprite>(str1);
                    if (null == sprite1 && LanguageManager.SharedInstance.Localizable(spriteState1.disabledSprite.name))
                    {
                        str1 = spriteState1.disabledSprite.name.Split('\uFFC6', StringSplitOptions.RemoveEmptyEntries)[0];
                        str1 = str1 + "alck" + lowDefinitionAssetBundleSuffix;
                        sprite1 = Resources.Load<Sprite>(str1);
                    }
                    if (sprite1)
                    {
                        spriteState1.disabledSprite = sprite1;
                        buttonArray[index].spriteState = spriteState1;
                    }
                }
            }
        }
        var spriteRendererArray = gameObject.GetComponentsInChildren<SpriteRenderer>();
        for (int index = 0; index < spriteRendererArray.Length; index++)
        {
            if (null != spriteRendererArray[index].sprite)
            {
                // Same form as the disabled-sprite test above: with suffix " ", a name holding
                // "vol" and no space is processed, and one holding a space is skipped unless
                // Localizable.
                if ((spriteRendererArray[index].sprite.name.Contains("vol") && !spriteRendererArray[index].sprite.name.Contains("" + lowDefinitionAssetBundleSuffix)) || LanguageManager.SharedInstance.Localizable(spriteRendererArray[index].sprite.name))
                {
                    String str1 = spriteRendererArray[index].sprite.name.Split('\uFFBA')[1];
                    str1 = LanguageManager.SharedInstance.LocalizeFileName(str1);
                    str1 = str1 + "energyhinttitle" + lowDefinitionAssetBundleSuffix;
                    Sprite sprite1 = Resources.Load<Sprite>(str1);
                    if (null == sprite1 && LanguageManager.SharedInstance.Localizable(spriteRendererArray[index].sprite.name))
                    {
                        // [1] after RemoveEmptyEntries needs two non-empty pieces around '8', for
                        // example "a8b" gives "b".
                        str1 = spriteRendererArray[index].sprite.name.Split('8', StringSplitOptions.RemoveEmptyEntries)[1];
                        str1 = str1 + "OnBackendStartPlayChapterException" + lowDefinitionAssetBundleSuffix;
                        sprite1 = Resources.Load<Sprite>(str1);
                    }
                    if (sprite1)
                    {
                        // As in the high-definition pass, renderers get only the new sprite and no
                        // size change.
                        spriteRendererArray[index].sprite = sprite1;
                    }
                }
            }
        }
    }
}
