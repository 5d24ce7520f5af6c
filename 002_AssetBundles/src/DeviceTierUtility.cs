/*
 * Answers device, platform and feature questions through static methods with no per-call state:
 * fixed feature flags, graphics-tier lookups, sizes chosen by tier, normalized safe-area insets,
 * and forwarding calls to the sign-in and social managers. The size getters choose a value by
 * comparing results of the tier getters, so changing a tier getter changes every size that reads
 * it. The three screen-gating checks combine a DisplayQualityManager height test with a
 * width/height test on GameConfig2's screen size, and log any exception before returning a fixed
 * fallback. The inset getters scale Screen.safeArea's origin to screen fractions, divide by a
 * per-method constant and clamp to 0–1.
 */
using UnityEngine;

public class DeviceTierUtility
{
    public static bool IsBlockedByPolicy()
    {
        try
        {
            // IsVersionAccepted returns true for any size, so without an exception this is false;
            // when the height test is false, && skips the GameConfig2 size read.
            return DisplayQualityManager.IsHeightAbove1200() && !IsVersionAccepted(GameConfig2.ScreenWidth, GameConfig2.ScreenHeight);
        }
        catch (System.Exception ex)
        {
            // Any exception from the height test or the size read is logged and the method reports
            // true, the opposite of the false fallback used by the other two gating checks.
            AppUtilities.LogExceptionWithPrefix(ex);
            return true;
        }
    }

    /// <summary>
    /// Fixed answer of false on every call, so any caller branching on it takes a single path.
    /// </summary>
    public static bool IsAdsDisabled()
    {
        return false;
    }

    /// <summary>
    /// The Google Play queries reach the manager through several accessors (GetInstanceChecked,
    /// Instance, GetInstanceSafe, GetInstanceOrCreate, GetInstanceLogged, GetInstanceOrLogFailure);
    /// keep each method's accessor when editing, since any difference between them lives in those
    /// accessors.
    /// </summary>
    public static bool IsGooglePlayReady()
    {
        return GooglePlayServicesManager.GetInstanceChecked().IsSignedIn();
    }

    public static bool IsIapDisabled()
    {
        return false;
    }

    public static bool IsPrivacyAccepted()
    {
        return true;
    }

    /// <summary>
    /// GetDefaultDeviceTier and GetActiveDeviceTier both return highEnd, so the first test fails,
    /// the second passes and the result is 1710.
    /// </summary>
    public static float GetHudHeightForTier()
    {
        if (GetDefaultDeviceTier() == GraphicsQualityTier.minimum)
        {
            return 33f;
        }
        if (GetActiveDeviceTier() == GraphicsQualityTier.highEnd)
        {
            return 1710f;
        }
        return 1929f;
    }

    public static bool IsAppleSignInReady()
    {
        return AppleSignInManager.IsAppleAuthAvailable();
    }

    /// <summary>
    /// Forwards to NotificationScheduler.IsMaintenanceMode; IsPlatformSignedIn and
    /// IsPlatformLoggedIn likewise forward to IsBlockedByPolicy and IsDebugBuild there.
    /// </summary>
    public static bool IsPlatformReady()
    {
        return NotificationScheduler.IsMaintenanceMode();
    }

    public static bool IsTutorialComplete()
    {
        return true;
    }

    public static bool IsRatingPromptEnabled()
    {
        return true;
    }

    public static bool IsDebugMode()
    {
        return false;
    }

    public static GraphicsQualityTier GetSecondaryDeviceTier()
    {
        return GraphicsQualityTier.midEnd;
    }

    public static bool IsNetworkAvailable()
    {
        return true;
    }

    public static bool IsOfflineOnly()
    {
        return false;
    }

    /// <summary>
    /// Each Apple query forwards to one AppleSignInManager capability check; IsAppleLinked and
    /// IsAppleSignInLinked share IsSilentLoginSupported.
    /// </summary>
    public static bool IsAppleAccountLinked()
    {
        return AppleSignInManager.IsSignInSupported();
    }

    /// <summary>
    /// Divides the normalized y of the safe area's origin by 342 before clamping, e.g. 0.02 / 342 ≈
    /// 0.00006, so on-screen values stay far below 1.
    /// </summary>
    public static float GetTopInsetFraction()
    {
        return Mathf.Clamp01(GetSafeAreaOriginNormalized().y / 342f);
    }

    /// <summary>
    /// Reads its flag from a ConstantStubs member instead of a literal; IsSessionRefreshed,
    /// IsSessionActive and IsSessionConnected do the same with other members.
    /// </summary>
    public static bool IsSessionValid()
    {
        return ConstantStubs.FlagFalse70();
    }

    public static bool IsLegacyMode()
    {
        return false;
    }

    /// <summary>
    /// Scale falls as tier rises: lowEnd 2, midEnd 1.5, anything else 1. GetPrimaryDeviceTier
    /// returns highEnd, so this yields 1.
    /// </summary>
    public static float GetTierScaleFactor()
    {
        if (GetPrimaryDeviceTier() == GraphicsQualityTier.lowEnd)
        {
            return 2f;
        }
        if (GetPrimaryDeviceTier() == GraphicsQualityTier.midEnd)
        {
            return 1.5f;
        }
        return 1f;
    }

    /// <summary>
    /// Shared static that any code can reassign; it starts at BuildVariant.full.
    /// </summary>
    public static BuildVariant QualityLevel = BuildVariant.full;

    public static bool IsLocalizationLoaded()
    {
        return true;
    }

    /// <summary>
    /// Every Steam query in this class, whatever its name, returns
    /// SteamSignInManager.FeatureAvailable(), so they all agree at any moment.
    /// </summary>
    public static bool IsSteamFeatureAvailable()
    {
        return SteamSignInManager.FeatureAvailable();
    }

    public static bool IsGooglePlayFeatureAvailable()
    {
        return GooglePlayServicesManager.Instance.FeatureAvailable();
    }

    public static bool IsPremiumLocked()
    {
        return false;
    }

    /// <summary>
    /// Rect.position is the safe area's minimum corner, and Unity screen y grows upward from the
    /// bottom; dividing by the screen size turns pixels into fractions, e.g. y 48 on a
    /// 2400-pixel-high screen gives 0.02.
    /// </summary>
    static Vector2 GetSafeAreaMinNormalized()
    {
        Rect safeArea = GetSafeArea();
        Vector2 safeAreaTopLeft = safeArea.position;
        safeAreaTopLeft.x /= Screen.width;
        safeAreaTopLeft.y /= Screen.height;
        return safeAreaTopLeft;
    }

    public static bool IsSafeAreaSupported()
    {
        return true;
    }

    public static bool IsNotchDevice()
    {
        return false;
    }

    public static bool IsPlatformSignedIn()
    {
        return NotificationScheduler.IsBlockedByPolicy();
    }

    public static bool IsTutorialSkipped()
    {
        return false;
    }

    public static bool IsSteamFeatureEnabled()
    {
        return SteamSignInManager.FeatureAvailable();
    }

    public static bool IsGooglePlayFeatureEnabled()
    {
        return GooglePlayServicesManager.GetInstanceSafe().FeatureAvailable();
    }

    public static bool IsFacebookFeatureAvailable()
    {
        return FacebookManager.Instance.FeatureAvailable();
    }

    /// <summary>
    /// GetCurrent, GetAlternate, GetDefault and GetPrimary also return highEnd; GetSecondary,
    /// GetTertiary and GetFallback return midEnd, and no tier getter here returns lowEnd or
    /// minimum.
    /// </summary>
    public static GraphicsQualityTier GetActiveDeviceTier()
    {
        return GraphicsQualityTier.highEnd;
    }

    public static bool IsAudioEnabled()
    {
        return true;
    }

    public static GraphicsQualityTier GetCurrentDeviceTier()
    {
        return GraphicsQualityTier.highEnd;
    }

    /// <summary>
    /// Every Userpass query here returns UserpassSignInManager.FeatureAvailable(), so they always
    /// agree.
    /// </summary>
    public static bool IsUserpassAvailable()
    {
        return UserpassSignInManager.FeatureAvailable();
    }

    public static bool IsHapticsEnabled()
    {
        return true;
    }

    public static bool IsSessionRefreshed()
    {
        return ConstantStubs.FlagTrue31();
    }

    public static bool IsCloudSaveEnabled()
    {
        return true;
    }

    public static bool IsGooglePlayAccountLinked()
    {
        return GooglePlayServicesManager.GetInstanceOrLogFailure().IsAccountLinked();
    }

    public static bool IsAnalyticsEnabled()
    {
        return true;
    }

    public static bool IsCrashReportingEnabled()
    {
        return true;
    }

    static Rect GetSafeArea()
    {
        return Screen.safeArea;
    }

    /// <summary>
    /// Width and height are not read; the result is false for any input.
    /// </summary>
    public static bool IsVersionBlocked(int width, int height)
    {
        return false;
    }

    public static bool IsSteamOverlayAvailable()
    {
        return SteamSignInManager.FeatureAvailable();
    }

    /// <summary>
    /// Same computation as GetSafeAreaMinNormalized, but it reads the rect through
    /// GetScreenSafeArea; both read Screen.safeArea, so within a frame they give equal results.
    /// </summary>
    static Vector2 GetSafeAreaOriginNormalized()
    {
        Rect safeArea = GetScreenSafeArea();
        Vector2 safeAreaTopLeft = safeArea.position;
        safeAreaTopLeft.x /= Screen.width;
        safeAreaTopLeft.y /= Screen.height;
        return safeAreaTopLeft;
    }

    public static bool IsSteamAchievementsReady()
    {
        return SteamSignInManager.FeatureAvailable();
    }

    public static GraphicsQualityTier GetAlternateDeviceTier()
    {
        return GraphicsQualityTier.highEnd;
    }

    public static bool IsGooglePlayLeaderboardAvailable()
    {
        return GooglePlayServicesManager.GetInstanceOrCreate().FeatureAvailable();
    }

    public static bool IsGooglePlayAchievementAvailable()
    {
        return GooglePlayServicesManager.GetInstanceSafe().FeatureAvailable();
    }

    public static bool IsSessionActive()
    {
        return ConstantStubs.FlagFalse72();
    }

    public static bool IsAppleSignInFeatureAvailable()
    {
        return AppleSignInManager.FeatureAvailable();
    }

    public static bool IsSteamLoggedIn()
    {
        return SteamSignInManager.FeatureAvailable();
    }

    public static bool IsGooglePlayCloudSaveReady()
    {
        return GooglePlayServicesManager.GetInstanceOrCreate().IsConnected();
    }

    public static bool IsGooglePlayPurchaseReady()
    {
        return GooglePlayServicesManager.GetInstanceLogged().IsAccountLinked();
    }

    /// <summary>
    /// The secondary tier is midEnd, so the first test fails; the default tier is highEnd, so the
    /// result is 513.
    /// </summary>
    public static float GetPromptHeightForTier()
    {
        if (GetSecondaryDeviceTier() == GraphicsQualityTier.highEnd)
        {
            return 675f;
        }
        if (GetDefaultDeviceTier() == GraphicsQualityTier.highEnd)
        {
            return 513f;
        }
        return 188f;
    }

    public static bool IsSteamOnline()
    {
        return SteamSignInManager.FeatureAvailable();
    }

    public static GraphicsQualityTier GetDefaultDeviceTier()
    {
        return GraphicsQualityTier.highEnd;
    }

    public static bool IsSteamReady()
    {
        return SteamSignInManager.FeatureAvailable();
    }

    public static bool IsRewardedAdDisabled()
    {
        return false;
    }

    /// <summary>
    /// IsVersionGated compares this to true, so returning false leaves that gate decided by the
    /// height test alone.
    /// </summary>
    public static bool IsVersionExcluded(int width, int height)
    {
        return false;
    }

    public static GraphicsQualityTier GetPrimaryDeviceTier()
    {
        return GraphicsQualityTier.highEnd;
    }

    public static bool IsUserpassSessionValid()
    {
        return UserpassSignInManager.FeatureAvailable();
    }

    static Rect GetScreenSafeArea()
    {
        return Screen.safeArea;
    }

    public static bool IsUserpassLoggedIn()
    {
        return UserpassSignInManager.FeatureAvailable();
    }

    public static bool IsUserpassLinked()
    {
        return UserpassSignInManager.FeatureAvailable();
    }

    public static bool IsWebViewDisabled()
    {
        return false;
    }

    public static bool IsSteamLinked()
    {
        return SteamSignInManager.FeatureAvailable();
    }

    public static bool IsAppleLinked()
    {
        return AppleSignInManager.IsSilentLoginSupported();
    }

    /// <summary>
    /// IsVersionSupportedChecked compares this to true; since it is true for any size, that check
    /// reduces to its height test.
    /// </summary>
    public static bool IsVersionSupported(int width, int height)
    {
        return true;
    }

    public static bool IsServerSyncDisabled()
    {
        return false;
    }

    public static bool IsUserpassFeatureAvailable()
    {
        return UserpassSignInManager.FeatureAvailable();
    }

    /// <summary>
    /// The same normalized y divided by 0.041 saturates quickly: 0.02 gives about 0.49, and an
    /// inset of 0.041 of the screen height or more clamps to 1.
    /// </summary>
    public static float GetBottomInsetFraction()
    {
        return Mathf.Clamp01(GetSafeAreaMinNormalized().y / 0.041f);
    }

    public static float GetBottomInsetFractionLarge()
    {
        // Dividing by 1143 keeps the result below about 0.0009 for on-screen fractions from 0 to
        // 1.
        return Mathf.Clamp01(GetSafeAreaMinNormalized().y / 1143f);
    }

    public static bool IsInterstitialEnabled()
    {
        return true;
    }

    public static bool IsOnboardingEnabled()
    {
        return true;
    }

    public static bool IsPlatformLoggedIn()
    {
        return NotificationScheduler.IsDebugBuild();
    }

    public static bool IsLeaderboardEnabled()
    {
        return true;
    }

    public static bool IsShareEnabled()
    {
        return true;
    }

    public static bool IsUserpassOnline()
    {
        return UserpassSignInManager.FeatureAvailable();
    }

    public static bool IsSteamConnected()
    {
        return SteamSignInManager.FeatureAvailable();
    }

    public static bool IsRemoteConfigLoaded()
    {
        return true;
    }

    public static bool IsTelemetryEnabled()
    {
        return true;
    }

    public static bool IsVersionSupportedChecked()
    {
        // The size check's result is compared against expected, and a mismatch makes the whole
        // check false.
        bool expected = true;
        try
        {
            // With IsVersionSupported returning true, the result equals IsHeightAboveMinus122(),
            // and GameConfig2's size is read only when that test passes.
            return DisplayQualityManager.IsHeightAboveMinus122() && IsVersionSupported(GameConfig2.ScreenWidth, GameConfig2.ScreenHeight) == expected;
        }
        catch (System.Exception ex)
        {
            // Any exception is logged through the internal logger and the check reports false.
            AppUtilities.LogExceptionViaInternal(ex);
            return false;
        }
    }

    public static bool IsPushEnabled()
    {
        return true;
    }

    public static bool IsFacebookLoggedIn()
    {
        return FacebookManager.Instance.IsLoggedIn();
    }

    public static bool IsGooglePlayLinked()
    {
        return GooglePlayServicesManager.GetInstanceChecked().IsConnected();
    }

    public static bool IsAppleAccountReady()
    {
        return AppleSignInManager.IsCredentialStateSupported();
    }

    public static bool IsVersionAccepted(int width, int height)
    {
        return true;
    }

    public static bool IsGooglePlayPurchaseEnabled()
    {
        return GooglePlayServicesManager.GetInstanceLogged().IsAccountLinked();
    }

    public static bool IsSessionConnected()
    {
        return ConstantStubs.FlagFalse61();
    }

    public static bool IsFacebookReady()
    {
        return FacebookManager.Instance.IsFacebookManagerInitialized();
    }

    public static GraphicsQualityTier GetTertiaryDeviceTier()
    {
        return GraphicsQualityTier.midEnd;
    }

    /// <summary>
    /// The primary tier is highEnd (not lowEnd) and the secondary tier is midEnd (not highEnd), so
    /// both tests fail and the result is 667.
    /// </summary>
    public static float GetDialogHeightForTier()
    {
        if (GetPrimaryDeviceTier() == GraphicsQualityTier.lowEnd)
        {
            return 852f;
        }
        if (GetSecondaryDeviceTier() == GraphicsQualityTier.highEnd)
        {
            return 1380f;
        }
        return 667f;
    }

    /// <summary>
    /// The primary tier is highEnd, so this returns 1796 and the secondary tier is never queried.
    /// </summary>
    public static float GetPanelHeightForTier()
    {
        if (GetPrimaryDeviceTier() == GraphicsQualityTier.highEnd)
        {
            return 1796f;
        }
        if (GetSecondaryDeviceTier() == GraphicsQualityTier.highEnd)
        {
            return 174f;
        }
        return 980f;
    }

    public static GraphicsQualityTier GetFallbackDeviceTier()
    {
        return GraphicsQualityTier.midEnd;
    }

    public static bool IsMonetizationDisabled()
    {
        return false;
    }

    public static bool IsVersionGated()
    {
        bool expected = true;
        try
        {
            // When the height is not above 1200, || returns true without running the size test;
            // otherwise IsVersionExcluded is false, so the result is the negation of the height
            // test.
            return !DisplayQualityManager.IsHeightAbove1200() || IsVersionExcluded(GameConfig2.ScreenWidth, GameConfig2.ScreenHeight) == expected;
        }
        catch (System.Exception ex)
        {
            // Exceptions go through the prefix logger and yield false.
            AppUtilities.LogExceptionWithPrefix(ex);
            return false;
        }
    }

    public static bool IsSteamInventoryReady()
    {
        return SteamSignInManager.FeatureAvailable();
    }

    public static bool IsAppleSignInLinked()
    {
        return AppleSignInManager.IsSilentLoginSupported();
    }

    public static bool IsAnalyticsOptedIn()
    {
        return true;
    }
}
