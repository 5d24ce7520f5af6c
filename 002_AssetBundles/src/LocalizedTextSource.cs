/// <summary>
/// Provides a set of text getters, each of which returns one string for the language selected in
/// LanguageManager.SharedInstance. Each getter uses either the PrimaryTexts array or the
/// FallbackTexts array. When that array is null, the getter returns its own fixed literal, which is
/// sometimes an empty string. Otherwise it takes the element at the selected language's integer
/// index and passes it through one resolve step and then two normalize steps, innermost call first.
/// Getters differ only in the array, the literal and the chain of TextParsingUtils calls they use.
/// </summary>
public class LocalizedTextSource
{
    public string CurrentLocale;

    /// <summary>
    /// Indexed by the selected language's integer value. The null check covers only the array, so
    /// it must be long enough for that index.
    /// </summary>
    public string[] PrimaryTexts;

    /// <summary>
    /// Read by the getters that do not use PrimaryTexts. Either array being set has no effect on
    /// the other's getters.
    /// </summary>
    public string[] FallbackTexts;

    public string GetParallelDownloadText()
    {
        if (PrimaryTexts == null)
        {
            return "Starting parallel download:";
        }

        // The chain is ResolveMarkerBlock, then NormalizeErrorTitle, then NormalizeStoryLoadError.
        // The outer calls see the output of the inner ones.
        return TextParsingUtils.NormalizeStoryLoadError(TextParsingUtils.NormalizeErrorTitle(TextParsingUtils.ResolveMarkerBlock(PrimaryTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
    }

    public string GetFeatureCountText()
    {
        if (FallbackTexts == null)
        {
            return "featureCount";
        }

        // Uses ResolveSlotBlock rather than the marker block, followed by NormalizeQuoteTokens and
        // NormalizeStoryLoadError.
        return TextParsingUtils.NormalizeStoryLoadError(TextParsingUtils.NormalizeQuoteTokens(TextParsingUtils.ResolveSlotBlock(FallbackTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
    }

    public string GetAdServiceText()
    {
        if (FallbackTexts == null)
        {
            return "adsvc";
        }

        return TextParsingUtils.NormalizeLegacyKey(TextParsingUtils.NormalizeErrorTitle(TextParsingUtils.ResolveMarkerBlock(FallbackTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
    }

    public string DefaultText = "";

    public string GetEmptyFallbackText()
    {
        if (FallbackTexts == null)
        {
            // With no fallback array this returns an empty string, not a placeholder word.
            return "";
        }

        return TextParsingUtils.NormalizeBitsText(TextParsingUtils.NormalizeQuoteTokens(TextParsingUtils.ResolveMarkerBlock(FallbackTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
    }

    public string GetGeoCodeText()
    {
        if (PrimaryTexts == null)
        {
            return "geoc";
        }

        // Reads the primary array. The chain is the marker block resolve, then NormalizeUidText,
        // then NormalizeLegacyKey.
        return TextParsingUtils.NormalizeLegacyKey(TextParsingUtils.NormalizeUidText(TextParsingUtils.ResolveMarkerBlock(PrimaryTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
    }

    public string GetLobbyWheelCdnText()
    {
        if (FallbackTexts == null)
        {
            return "OnLobbyWheelDataCdnSuccess";
        }

        // Uses the same pilcrow, Arabic punctuation and story load error chain as
        // GetSignInNotImplementedText and GetUnderscoreText. Only the null literal differs between
        // them.
        return TextParsingUtils.NormalizeStoryLoadError(TextParsingUtils.NormalizeArabicPunctuation(TextParsingUtils.ResolvePilcrowBlock(FallbackTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
    }

    public string GetPurchaseInitErrorText()
    {
        if (FallbackTexts == null)
        {
            return "PurchaseManagerSteam.OnInitializeFailed(), error - ";
        }

        // The chain runs ResolvePilcrowBlock, then NormalizeCardText, then
        // NormalizeStoryLoadError.
        return TextParsingUtils.NormalizeStoryLoadError(TextParsingUtils.NormalizeCardText(TextParsingUtils.ResolvePilcrowBlock(FallbackTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
    }
        
    public string GetSignInNotImplementedText()
    {
        if (FallbackTexts == null)
        {
            return "AccountSignInManager.StartSignInLogic() - sign in method not implemented.";
        }

        return TextParsingUtils.NormalizeStoryLoadError(TextParsingUtils.NormalizeArabicPunctuation(TextParsingUtils.ResolvePilcrowBlock(FallbackTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
    }

    public string GetLiveEventBundleText()
    {
        if (FallbackTexts == null)
        {
            return "assetbundleliveeventcontent";
        }

        // The chain is slot block resolve, then card text normalization, then bits text
        // normalization.
        return TextParsingUtils.NormalizeBitsText(TextParsingUtils.NormalizeCardText(TextParsingUtils.ResolveSlotBlock(FallbackTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
    }

    public string GetImportantTitleText()
    {
        if (PrimaryTexts == null)
        {
            return "importanttitle";
        }

        return TextParsingUtils.NormalizeColorTags(TextParsingUtils.NormalizeQuoteTokens(TextParsingUtils.ResolveMarkerBlock(PrimaryTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
    }
    
    public string GetAtSignText()
    {
        if (PrimaryTexts == null)
        {
            return "@";
        }

        // Primary text resolved by pilcrow block, then normalized by error title and bits text.
        return TextParsingUtils.NormalizeBitsText(TextParsingUtils.NormalizeErrorTitle(TextParsingUtils.ResolvePilcrowBlock(PrimaryTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
    }

    public string GetScrollViewText()
    {
        if (PrimaryTexts == null)
        {
            return "ScrollView0";
        }

        return TextParsingUtils.NormalizeColorTags(TextParsingUtils.NormalizeCardText(TextParsingUtils.ResolveMarkerBlock(PrimaryTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
    }

    public string GetSfxTimeoutWarningText()
    {
        if (FallbackTexts == null)
        {
            return "sfxtimeoutwarning";
        }

        return TextParsingUtils.NormalizeColorTags(TextParsingUtils.NormalizeArabicPunctuation(TextParsingUtils.ResolveMarkerBlock(FallbackTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
    }

    public string GetEmptyPrimaryText()
    {
        if (PrimaryTexts == null)
        {
            return "";
        }

        // Returns an empty string when PrimaryTexts is null. Otherwise it uses the same pilcrow,
        // Arabic punctuation and color tag chain as GetEmptyLanguageText, which reads the fallback
        // array.
        return TextParsingUtils.NormalizeColorTags(TextParsingUtils.NormalizeArabicPunctuation(TextParsingUtils.ResolvePilcrowBlock(PrimaryTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
    }

    public string GetStorySplashFailedText()
    {
        if (FallbackTexts == null)
        {
            return "OnStorySplashManagerAssetsDownloadFailed";
        }

        // The chain is ResolvePilcrowBlock, then NormalizeNewlineTokens, then NormalizeBitsText.
        return TextParsingUtils.NormalizeBitsText(TextParsingUtils.NormalizeNewlineTokens(TextParsingUtils.ResolvePilcrowBlock(FallbackTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
    }

    public string GetFirebaseText()
    {
        if (PrimaryTexts == null)
        {
            return "FIREBASE";
        }

        return TextParsingUtils.NormalizeLegacyKey(TextParsingUtils.NormalizeQuoteTokens(TextParsingUtils.ResolveMarkerBlock(PrimaryTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
    }

    public string GetEmptyAltText()
    {
        if (FallbackTexts == null)
        {
            return "";
        }

        return TextParsingUtils.NormalizeColorTags(TextParsingUtils.NormalizeUidText(TextParsingUtils.ResolvePilcrowBlock(FallbackTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
    }

    public string GetAssetsDestroyedText()
    {
        if (PrimaryTexts == null)
        {
            return "Asset bundle assets destroyed:";
        }

        // Primary text resolved by pilcrow block, then passed through NormalizePostText and
        // NormalizeStoryLoadError.
        return TextParsingUtils.NormalizeStoryLoadError(TextParsingUtils.NormalizePostText(TextParsingUtils.ResolvePilcrowBlock(PrimaryTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
    }

    public string GetUnderscoreText()
    {
        if (FallbackTexts == null)
        {
            return "_";
        }

        return TextParsingUtils.NormalizeStoryLoadError(TextParsingUtils.NormalizeArabicPunctuation(TextParsingUtils.ResolvePilcrowBlock(FallbackTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
    }

    public string GetLessThanText()
    {
        if (PrimaryTexts == null)
        {
            return "<";
        }

        // The chain is ResolveSlotBlock, then NormalizeNewlineTokens, then NormalizeLegacyKey, on
        // the primary array.
        return TextParsingUtils.NormalizeLegacyKey(TextParsingUtils.NormalizeNewlineTokens(TextParsingUtils.ResolveSlotBlock(PrimaryTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
    }

    public string GetAspText()
    {
        if (PrimaryTexts == null)
        {
            return "asp";
        }

        return TextParsingUtils.NormalizeColorTags(TextParsingUtils.NormalizeQuoteTokens(TextParsingUtils.ResolveSlotBlock(PrimaryTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
    }

    public string GetEmptyLanguageText()
    {
        if (FallbackTexts == null)
        {
            return "";
        }

        return TextParsingUtils.NormalizeColorTags(TextParsingUtils.NormalizeArabicPunctuation(TextParsingUtils.ResolvePilcrowBlock(FallbackTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
    }

    public string GetPText()
    {
        if (FallbackTexts == null)
        {
            return "p";
        }

        // The final getter uses the pilcrow block resolve, then Arabic punctuation, then legacy
        // key normalization on the fallback array.
        return TextParsingUtils.NormalizeLegacyKey(TextParsingUtils.NormalizeArabicPunctuation(TextParsingUtils.ResolvePilcrowBlock(FallbackTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
    }
}
