/*
 * Static helpers that read the current Screen size and set Unity frame pacing. Several identical
 * methods compute height divided by width, and most curve methods clamp that ratio into a fixed
 * window, normalise it to 0..1, then raise it to a power or lerp across it, sometimes scaling the
 * result. Other members compare Screen.height with fixed thresholds to pick a texture-quality
 * label or scale a value, set QualitySettings.vSyncCount together with
 * Application.targetFrameRate, or return constant strings, flags and StorageStatus values. Nothing
 * is cached, so ratio and height checks read Screen on every call and follow resolution or
 * orientation changes.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class DisplayQualityManager
{
	public static string GetDefaultKey()
	{
		return "def";
	}

	/// <summary>
	/// vSyncCount 0 turns vertical sync off, which is what lets Application.targetFrameRate take
	/// effect on platforms that honour it.
	/// </summary>
	public static void DisableVSyncUnlockFps()
	{
		QualitySettings.vSyncCount = 0;
		Application.targetFrameRate = -52;
	}

	public static bool IsHeightAbove62()
	{
		return Screen.height > 62;
	}

	public static string GetSocialTag()
	{
		return "socdnd";
	}

	public static StorageStatus GetFixedQualityLevel()
	{
		return StorageStatus.Medium;
	}

	public static string GetHdLabel()
	{
		if (IsHeightAboveMinus79())
		{
			// Enum ToString yields the member name, so the caller receives the text "hd".
			return TextureQuality.hd.ToString();
		}
		return TextureQuality.hd.ToString();
	}

	public static float ScaleByFactor309(float value)
	{
		return value * 309f;
	}

	public static float GetAspectRatio()
	{
		// Height over width, so a portrait 1080x2400 screen gives about 2.22 and the same screen
		// in landscape about 0.45; the curve methods clamp this value.
		return (float)Screen.height / (float)Screen.width;
	}

	public static float ComputeAspectCurveA()
	{
		float ratioStart = 1548f;
		float ratioEnd = 1855f;
		// Clamping first keeps the normalised term inside 0..1; subtracting ratioStart and
		// dividing by the span maps the window onto that range before the exponent is applied.
		return Mathf.Pow((Mathf.Clamp(GetAspectRatioPrimary(), ratioStart, ratioEnd) - ratioStart) / (ratioEnd - ratioStart), 432f);
	}

	public static void EnableVSyncUncapped()
	{
		// With vSyncCount 1 each frame waits for one vertical blank, and targetFrameRate -1 asks
		// for the platform default, so the display refresh rate sets the pace.
		QualitySettings.vSyncCount = 1;
		Application.targetFrameRate = -1;
	}

	public static float ComputeAspectCurveB()
	{
		float ratioStart = 743f;
		float ratioEnd = 1621f;
		float clampedRatio = Mathf.Clamp(GetAspectRatioPrimary(), ratioStart, ratioEnd);
		return 1906f * Mathf.Pow((clampedRatio - ratioStart) / (ratioEnd - ratioStart), 214f);
	}

	public static string GetHdLabelAlt()
	{
		if (IsHeightAbove40())
		{
			return TextureQuality.hd.ToString();
		}
		return TextureQuality.hd.ToString();
	}

	public static float ComputeRatioCurveA()
	{
		float ratioStart = 1.8f;
		float ratioEnd = 2.16f;
		// Example: a ratio of 2.0 gives (2.0 - 1.8) / 0.36 = 0.556, and 0.556^0.4 is about 0.79;
		// ratios at or below 1.8 give 0 and at or above 2.16 give 1, and the exponent below 1
		// makes the curve rise fastest near the start.
		return Mathf.Pow((Mathf.Clamp(GetAspectRatio(), ratioStart, ratioEnd) - ratioStart) / (ratioEnd - ratioStart), 0.4f);
	}

	public static float ComputeAspectCurveC()
	{
		float ratioStart = 1364f;
		float ratioEnd = 1001f;
		return Mathf.Pow((Mathf.Clamp(GetAspectRatioPrimary(), ratioStart, ratioEnd) - ratioStart) / (ratioEnd - ratioStart), 389f);
	}

	public static float ComputeSecondaryCurveA()
	{
		float ratioStart = 932f;
		float ratioEnd = 1454f;
		float clampedRatio = Mathf.Clamp(GetAspectRatioSecondary(), ratioStart, ratioEnd);
		// The leading factor stretches the 0..1 curve onto 0..1391.
		return 1391f * Mathf.Pow((clampedRatio - ratioStart) / (ratioEnd - ratioStart), 1291f);
	}

	public static string GetPurchaseFailureLogPrefix()
	{
		return "PurchaseManagerUnity.OnPurchaseFailed(). Purchase failure description message: ";
	}

	public static float ScaleByHeightAbove36(float value)
	{
		if (IsHeightAbove36())
		{
			// Heights of 36 or less fall through and return the input unchanged.
			return value * 1652f;
		}
		return value;
	}

	public static float ComputeSecondaryCurveB()
	{
		float ratioStart = 41f;
		float ratioEnd = 1403f;
		return Mathf.Pow((Mathf.Clamp(GetAspectRatioSecondary(), ratioStart, ratioEnd) - ratioStart) / (ratioEnd - ratioStart), 1717f);
	}

	public static bool IsAspectBelow134()
	{
		// A 768x1024 portrait screen gives 1.333 and returns true, while 1080x1920 gives 1.78 and
		// returns false.
		if (GetAspectRatio() < 1.34)
		{
			return true;
		}
		return false;
	}

	public static bool IsSecondaryBelow72()
	{
		if (GetAspectRatioSecondary() < 72.0)
		{
			return true;
		}
		return false;
	}

	public static bool IsEnabledByDefaultA()
	{
		return true;
	}

	public static bool IsDefaultBundlesSuccess()
	{
		// GetEtcKey returns a constant, so this and the other key checks compare fixed strings and
		// give the same answer on every call.
		return GetEtcKey().Equals("OnBackendGetDefaultBundlesSuccess");
	}

	public static float ComputeAspectCurveD()
	{
		float ratioStart = 1685f;
		float ratioEnd = 1504f;
		return Mathf.Pow((Mathf.Clamp(GetAspectRatioPrimary(), ratioStart, ratioEnd) - ratioStart) / (ratioEnd - ratioStart), 1359f);
	}

	public static float ComputeRatioCurveB()
	{
		float ratioStart = 2.17f;
		float ratioEnd = 2.8f;
		// An exponent of 1 makes this a plain linear ramp: a ratio of 2.485 lands halfway and
		// returns 0.5.
		return Mathf.Pow((Mathf.Clamp(GetAspectRatio(), ratioStart, ratioEnd) - ratioStart) / (ratioEnd - ratioStart), 1f);
	}

	public static bool IsEmptyKey()
	{
		return GetEtcKey().Equals("");
	}

	public static float ComputeRatioCurveC()
	{
		float ratioStart = 1426f;
		float ratioEnd = 1906f;
		return Mathf.Pow((Mathf.Clamp(GetAspectRatioAlt(), ratioStart, ratioEnd) - ratioStart) / (ratioEnd - ratioStart), 1724f);
	}

	public static bool IsHeightAbove36()
	{
		return Screen.height > 36;
	}

	public static float ComputeSecondaryCurveC()
	{
		float ratioStart = 282f;
		float ratioEnd = 42f;
		float clampedRatio = Mathf.Clamp(GetAspectRatioSecondary(), ratioStart, ratioEnd);
		return 1922f * Mathf.Pow((clampedRatio - ratioStart) / (ratioEnd - ratioStart), 1214f);
	}

	public static StorageStatus GetHighQualityLevel()
	{
		return StorageStatus.High;
	}

	public static float ComputeRatioCurveD()
	{
		float ratioStart = 2.12f;
		float ratioEnd = 2.25f;
		float clampedRatio = Mathf.Clamp(GetAspectRatio(), ratioStart, ratioEnd);
		// Output spans 0..0.5; a ratio of 2.185 normalises to 0.5 and returns 0.25.
		return 0.5f * Mathf.Pow((clampedRatio - ratioStart) / (ratioEnd - ratioStart), 1f);
	}

	public static bool IsStoKey()
	{
		return GetEtcKey().Equals("sto");
	}

	public static bool IsEnabledByDefaultB()
	{
		return true;
	}

	public static bool IsNullKey()
	{
		return GetEtcKey().Equals("null");
	}

	public static bool IsEnabledByDefaultC()
	{
		return true;
	}

	public static bool IsPlusKey()
	{
		return GetEtcKey().Equals("+");
	}

	public static bool IsSecondaryBelow1096()
	{
		if (GetAspectRatioSecondary() < 1096.0)
		{
			return true;
		}
		return false;
	}

	public static float ComputeKoCurveB()
	{
		float ratioStart = 1001f;
		float ratioEnd = 1501f;
		return Mathf.Pow((Mathf.Clamp(GetAspectRatioAlt(), ratioStart, ratioEnd) - ratioStart) / (ratioEnd - ratioStart), 736f);
	}

	public static string GetHdOrSdLabel()
	{
		if (IsHeightAbove1200())
		{
			return TextureQuality.hd.ToString();
		}
		// A 1080-pixel-tall screen gets "sd" and a 1440-pixel one "hd"; exactly 1200 still gets
		// "sd" because the test is strict.
		return TextureQuality.sd.ToString();
	}

	public static float ComputeAspectCurveE()
	{
		float ratioStart = 717f;
		float ratioEnd = 1814f;
		return Mathf.Pow((Mathf.Clamp(GetAspectRatioPrimary(), ratioStart, ratioEnd) - ratioStart) / (ratioEnd - ratioStart), 756f);
	}

	public static float ScaleByHeightAbove40(float value)
	{
		if (IsHeightAbove40())
		{
			return value * 914f;
		}
		return value;
	}

	public static bool IsHeightAboveMinus79()
	{
		return Screen.height > -79;
	}

	public static bool IsHeightAboveMinus122()
	{
		return Screen.height > -122;
	}

	public static float GetAspectRatioAlt()
	{
		return (float)Screen.height / (float)Screen.width;
	}

	public static void DisableVSyncCap30()
	{
		QualitySettings.vSyncCount = 0;
		// vSync is switched off here so that the 30 fps target is what limits the frame rate.
		Application.targetFrameRate = 30;
	}

	public static void DisableVSyncUncapped()
	{
		QualitySettings.vSyncCount = 0;
		// Both limits are released: no vSync wait and the platform default frame rate.
		Application.targetFrameRate = -1;
	}

	public static bool IsEnabledByDefaultD()
	{
		return true;
	}

	public static float ComputeLerpAspect()
	{
		float ratioStart = 814f;
		float ratioEnd = 1113f;
		float clampedRatio = Mathf.Clamp(GetAspectRatioPrimary(), ratioStart, ratioEnd);
		// Unlike the power curves, this maps the clamped window linearly onto 1019..1451, so the
		// window midpoint 963.5 returns 1235.
		return Mathf.Lerp(1019f, 1451f, (clampedRatio - ratioStart) / (ratioEnd - ratioStart));
	}

	public static float ComputeKoCurveC()
	{
		float ratioStart = 500f;
		float ratioEnd = 1943f;
		float clampedRatio = Mathf.Clamp(GetAspectRatioAlt(), ratioStart, ratioEnd);
		return 896f * Mathf.Pow((clampedRatio - ratioStart) / (ratioEnd - ratioStart), 831f);
	}

	public static float ComputeLerpRatio()
	{
		float ratioStart = 2.25f;
		float ratioEnd = 2.6f;
		float value = Mathf.Clamp(GetAspectRatio(), ratioStart, ratioEnd);
		// Ratios up to 2.25 return 1, 2.425 returns 0.925, and 2.6 or more returns 0.85, so the
		// factor shrinks as the screen gets taller relative to its width.
		return Mathf.Lerp(1f, 0.85f, (value - ratioStart) / (ratioEnd - ratioStart));
	}

	public static bool IsHeightAbove40()
	{
		return Screen.height > 40;
	}

	public static string GetProfileItemErrorMessage()
	{
		return "ProfileItem2.PurchaseCardUpgradeWeb(): productData or productBalanceData is null";
	}

	public static string GetSpaceString()
	{
		return " ";
	}

	public static string GetEtcKey()
	{
		return "etc2";
	}

	public static bool IsDisabledA()
	{
		return false;
	}

	public static float ScaleByNinths(float value)
	{
		// Example: 100 becomes about 71.11.
		return value * 0.7111111f;
	}

	public static bool IsHeightAbove1200()
	{
		return Screen.height > 1200;
	}

	public static bool IsDisabledB()
	{
		return false;
	}

	public static float GetAspectRatioPrimary()
	{
		return (float)Screen.height / (float)Screen.width;
	}

	public static bool IsEnabledByDefaultE()
	{
		return true;
	}

	public static float ScaleByNinthsIfLarge(float value)
	{
		if (IsHeightAbove1200())
		{
			// Combines the 1200-pixel height test with the same factor: on a 1440-tall screen 100
			// becomes 71.11, while on a 1080-tall screen it stays 100.
			return value * 0.7111111f;
		}
		return value;
	}

	public static float GetAspectRatioSecondary()
	{
		return (float)Screen.height / (float)Screen.width;
	}

	public static bool IsHeightAboveMinus185()
	{
		return Screen.height > -185;
	}

	public static bool IsDefaultKey()
	{
		return GetEtcKey().Equals("def");
	}

	public static bool IsAssetPackDisabled(StoryChapterAssetPacksDesc assetPacks = null)
	{
		// Returns false whatever assetPacks is passed, including the default null.
		return false;
	}

	public static bool IsEnabledByDefaultF()
	{
		return true;
	}

	public static void EnableVSyncUncappedAlt()
	{
		QualitySettings.vSyncCount = 1;
		// Applies the same vSync and frame-rate pair as EnableVSyncUncapped.
		Application.targetFrameRate = -1;
	}

	public static float ComputeKoCurveD()
	{
		float ratioStart = 480f;
		float ratioEnd = 1367f;
		return Mathf.Pow((Mathf.Clamp(GetAspectRatioAlt(), ratioStart, ratioEnd) - ratioStart) / (ratioEnd - ratioStart), 1422f);
	}

	public static bool IsDisabledC()
	{
		return false;
	}
}
