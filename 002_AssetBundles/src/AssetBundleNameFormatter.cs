/*
 * Converts between long and short asset bundle names and builds bundle and asset names from
 * templates held in two static tables, which the static constructor fills before first use.
 * BuildBundleNameWithSlots looks up a bundle-name template, fills its XXX/YYY/ZZZ placeholders
 * with numbers or blanks, then passes the result through ShortenAssetBundleNames.
 * ExpandAssetBundleShortNames does the reverse substitution, from short codes back to full words.
 * BuildAssetNameWithPlaceholders fills templates from the asset table the same way but returns
 * them with their original casing and without shortening.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AssetBundleNameFormatter
{
	/// <summary>
	/// Asset-name templates keyed by asset; names keep mixed case and may contain XXX/YYY
	/// placeholders.
	/// </summary>
	private static Dictionary<LoadableAsset, string> assetNames;

	/// <summary>
	/// Lowercase bundle-name templates keyed by bundle kind; these are the long forms that
	/// ShortenAssetBundleNames compresses.
	/// </summary>
	private static Dictionary<AssetBundleKind, string> bundleNames;

	/// <summary>
	/// Lowercases the input, then replaces short codes with full words in order, so each
	/// replacement sees the output of the earlier ones. The longer codes abpdl, abpd4, abpd3 and
	/// abpd2 are replaced before abpd, so they are not partly expanded as abpd. Example: "abs3asp7"
	/// becomes "assetbundlestory3asp7" and then "assetbundlestory3assetpack7".
	/// </summary>
	public static string ExpandAssetBundleShortNames(string name)
	{
		name = name.ToLower();
		name = name.Replace("abcp", "assetbundlecommonpack");
		name = name.Replace("abs", "assetbundlestory");
		name = name.Replace("abap", "assetbundleavatarpack");
		name = name.Replace("abkap", "assetbundlekeepalivepack");
		name = name.Replace("abip", "assetbundleiconspack");
		name = name.Replace("abpp", "assetbundleprofilepack");
		name = name.Replace("abhp", "assetbundleheaderspack");
		name = name.Replace("abaep", "assetbundleavatarextensionpack");
		name = name.Replace("abtp", "assetbundletextpack");
		name = name.Replace("abpv", "assetbundlepurchasingview");
		name = name.Replace("abcv", "assetbundlecutsceneview");
		name = name.Replace("aby", "assetbundleanthology");
		name = name.Replace("abld", "assetbundlelobbydata");
		name = name.Replace("abpdl", "assetbundleprofiledatalocalized");
		name = name.Replace("abpd4", "assetbundleprofiledata4");
		name = name.Replace("abpd3", "assetbundleprofiledata3");
		name = name.Replace("abpd2", "assetbundleprofiledata2");
		name = name.Replace("abpd", "assetbundleprofiledata");
		name = name.Replace("ablec", "assetbundleliveeventcontent");
		name = name.Replace("abcc", "assetbundlecollectablecard");
		// Generic word codes come after all bundle codes, so they apply to whatever text the
		// bundle expansions leave.
		name = name.Replace("asp", "assetpack");
		name = name.Replace("hdr", "header");
		name = name.Replace("rwd", "reward");
		name = name.Replace("avt", "avatar");
		name = name.Replace("prw", "preview");
		name = name.Replace("sph", "splash");
		name = name.Replace("vrt", "variant");
		name = name.Replace("low", "lowendversion");
		name = name.Replace("mini", "miniversion");
		return name;
	}

	/// <summary>
	/// Throws KeyNotFoundException when kind is absent from bundleNames. A negative slot value,
	/// including the default of -1, removes its placeholder rather than inserting a number.
	/// Example: AssetBundleStoryAssetPack with 3 and 7 gives "assetbundlestory3assetpack7", which
	/// shortens to "abs3asp7". AssetBundleAvatarPack with no numbers gives "abap".
	/// </summary>
	public static string BuildBundleNameWithSlots(AssetBundleKind kind, int first = -1, int second = -1, int third = -1)
	{
		string text = bundleNames[kind];
		if (first >= 0)
		{
			text = text.Replace("XXX", first.ToString());
		}
		else
		{
			text = text.Replace("XXX", "");
		}
		if (second >= 0)
		{
			text = text.Replace("YYY", second.ToString());
		}
		else
		{
			text = text.Replace("YYY", "");
		}
		// The ZZZ slot is filled with third or blanked, depending on this test.
		if (first >= 0)
		{
			text = text.Replace("ZZZ", third.ToString());
		}
		else
		{
			text = text.Replace("ZZZ", "");
		}
		// The returned name is always in short form, because the filled template goes through
		// ShortenAssetBundleNames.
		return ShortenAssetBundleNames(text);
	}

	/// <summary>
	/// Same filling rules as BuildBundleNameWithSlots, but it reads assetNames and returns the text
	/// without lowercasing or shortening. Example: SceneAnthologyReward with 2 and 5 gives
	/// "SceneAnthology2Reward5". With the defaults it gives "SceneAnthologyReward". An asset
	/// missing from the table throws KeyNotFoundException.
	/// </summary>
	public static string BuildAssetNameWithPlaceholders(LoadableAsset asset, int first = -1, int second = -1, int third = -1)
	{
		string text = assetNames[asset];
		if (first >= 0)
		{
			text = text.Replace("XXX", first.ToString());
		}
		else
		{
			text = text.Replace("XXX", "");
		}
		if (second >= 0)
		{
			text = text.Replace("YYY", second.ToString());
		}
		else
		{
			text = text.Replace("YYY", "");
		}
		if (first >= 0)
		{
			text = text.Replace("ZZZ", third.ToString());
		}
		else
		{
			text = text.Replace("ZZZ", "");
		}
		return text;
	}

	/// <summary>
	/// Lowercases, then replaces full words with short codes in order. The whole bundle prefixes
	/// come first, so a word such as avatar inside "assetbundleavatarpack" becomes part of "abap"
	/// instead of turning into "assetbundleavtpack". Longer profile-data names come before
	/// "assetbundleprofiledata", so, for example, "assetbundleprofiledata3" becomes "abpd3" and not
	/// "abpd" followed by "3".
	/// </summary>
	public static string ShortenAssetBundleNames(string name)
	{
		name = name.ToLower();
		name = name.Replace("assetbundlecommonpack", "abcp");
		name = name.Replace("assetbundlestory", "abs");
		name = name.Replace("assetbundleavatarpack", "abap");
		name = name.Replace("assetbundlekeepalivepack", "abkap");
		name = name.Replace("assetbundleiconspack", "abip");
		name = name.Replace("assetbundleprofilepack", "abpp");
		name = name.Replace("assetbundleheaderspack", "abhp");
		name = name.Replace("assetbundleavatarextensionpack", "abaep");
		name = name.Replace("assetbundletextpack", "abtp");
		name = name.Replace("assetbundlepurchasingview", "abpv");
		name = name.Replace("assetbundlecutsceneview", "abcv");
		name = name.Replace("assetbundleanthology", "aby");
		name = name.Replace("assetbundlelobbydata", "abld");
		name = name.Replace("assetbundleprofiledatalocalized", "abpdl");
		name = name.Replace("assetbundleprofiledata4", "abpd4");
		name = name.Replace("assetbundleprofiledata3", "abpd3");
		name = name.Replace("assetbundleprofiledata2", "abpd2");
		name = name.Replace("assetbundleprofiledata", "abpd");
		name = name.Replace("assetbundleliveeventcontent", "ablec");
		name = name.Replace("assetbundlecollectablecard", "abcc");
		// Generic word shortenings run last, on whatever the bundle prefixes left. For example,
		// "assetbundleanthology5avatar" becomes "aby5avatar" and then "aby5avt".
		name = name.Replace("assetpack", "asp");
		name = name.Replace("header", "hdr");
		name = name.Replace("reward", "rwd");
		name = name.Replace("avatar", "avt");
		name = name.Replace("preview", "prw");
		name = name.Replace("splash", "sph");
		name = name.Replace("variant", "vrt");
		name = name.Replace("lowendversion", "low");
		name = name.Replace("miniversion", "mini");
		return name;
	}

	/// <summary>
	/// Runs once before either table is first read, and fills both tables. Dictionary.Add throws if
	/// a key is added twice, so each key may appear only once in each table.
	/// </summary>
	static AssetBundleNameFormatter()
	{
		Dictionary<LoadableAsset, string> dictionary = new Dictionary<LoadableAsset, string>();
		dictionary.Add(LoadableAsset.AssetAvatarPack, "assetAvatarPackXXX");
		dictionary.Add(LoadableAsset.AssetKeepAlivePack, "assetKeepAlivePackXXX");
		dictionary.Add(LoadableAsset.AssetHeadersPack2, "assetHeadersPack2");
		dictionary.Add(LoadableAsset.AssetHeadersPack, "assetHeadersPack");
		dictionary.Add(LoadableAsset.AssetAvatarExtensionPack, "assetAvatarExtensionPackXXX");
		dictionary.Add(LoadableAsset.AssetTextPack, "assetTextPack");
		dictionary.Add(LoadableAsset.SceneStory, "SceneStoryXXX");
		dictionary.Add(LoadableAsset.SceneStorySplash, "SceneStoryXXXSplash");
		dictionary.Add(LoadableAsset.ScenePurchasingView, "ScenePurchasingView");
		dictionary.Add(LoadableAsset.SceneCutsceneView, "SceneCutsceneView");
		dictionary.Add(LoadableAsset.SceneStoryAssetPack, "SceneStoryXXXAssetPackYYY");
		dictionary.Add(LoadableAsset.SceneStoryAssetPackSharedClient, "SceneStoryAssetPackSharedClient");
		dictionary.Add(LoadableAsset.SceneAnthologyAvatar, "SceneAnthologyXXXAvatar");
		dictionary.Add(LoadableAsset.SceneAnthologyReward, "SceneAnthologyXXXRewardYYY");
		dictionary.Add(LoadableAsset.AssetAnthologyPreview2, "assetAnthologyXXXPreview2");
		dictionary.Add(LoadableAsset.AssetLobbyData, "assetLobbyData");
		dictionary.Add(LoadableAsset.AssetLiveEventContent, "assetLiveEventContentXXX");
		dictionary.Add(LoadableAsset.AssetCollectableCard, "assetCollectableCardXXX");
		dictionary.Add(LoadableAsset.AssetProfileData, "assetProfileData");
		dictionary.Add(LoadableAsset.AssetProfileData2, "assetProfileData2");
		dictionary.Add(LoadableAsset.AssetProfileData3, "assetProfileData3");
		dictionary.Add(LoadableAsset.AssetProfileData4, "assetProfileData4");
		dictionary.Add(LoadableAsset.AssetProfileDataLocalized, "assetProfileDataLocalizedXXX");
		dictionary.Add(LoadableAsset.AssetIconsPack, "assetIconsPackXXX");
		dictionary.Add(LoadableAsset.AssetProfilePack, "assetProfilePackXXX");
		assetNames = dictionary;
		// Every bundle template is lowercase except its placeholders. The placeholders are
		// replaced before ShortenAssetBundleNames lowercases the text, so their uppercase letters
		// do not affect matching.
		Dictionary<AssetBundleKind, string> dictionary2 = new Dictionary<AssetBundleKind, string>();
		dictionary2.Add(AssetBundleKind.AssetBundleStory, "assetbundlestoryXXX");
		dictionary2.Add(AssetBundleKind.AssetBundleStorySplash, "assetbundlestoryXXXsplash");
		dictionary2.Add(AssetBundleKind.AssetBundleAvatarPack, "assetbundleavatarpackXXX");
		dictionary2.Add(AssetBundleKind.AssetBundleKeepAlivePack, "assetbundlekeepalivepackXXX");
		dictionary2.Add(AssetBundleKind.AssetBundleHeadersPack2, "assetbundleheaderspack2");
		dictionary2.Add(AssetBundleKind.AssetBundleHeadersPack, "assetbundleheaderspack");
		dictionary2.Add(AssetBundleKind.AssetBundleAvatarExtensionPack, "assetbundleavatarextensionpackXXX");
		dictionary2.Add(AssetBundleKind.AssetBundleTextPack, "assetbundletextpack");
		dictionary2.Add(AssetBundleKind.AssetBundlePurchasingView, "assetbundlepurchasingview");
		dictionary2.Add(AssetBundleKind.AssetBundleCutsceneView, "assetbundlecutsceneview");
		dictionary2.Add(AssetBundleKind.AssetBundleStoryAssetPack, "assetbundlestoryXXXassetpackYYY");
		dictionary2.Add(AssetBundleKind.AssetBundleAnthologyReward, "assetbundleanthologyXXXrewardYYY");
		dictionary2.Add(AssetBundleKind.AssetBundleAnthologyAvatar, "assetbundleanthologyXXXavatar");
		dictionary2.Add(AssetBundleKind.AssetBundleAnthologyPreview2, "assetbundleanthologyXXXpreview2");
		dictionary2.Add(AssetBundleKind.AssetBundleLobbyData, "assetbundlelobbydata");
		dictionary2.Add(AssetBundleKind.AssetBundleProfileData, "assetbundleprofiledata");
		dictionary2.Add(AssetBundleKind.AssetBundleProfileData2, "assetbundleprofiledata2");
		dictionary2.Add(AssetBundleKind.AssetBundleProfileData3, "assetbundleprofiledata3");
		dictionary2.Add(AssetBundleKind.AssetBundleProfileData4, "assetbundleprofiledata4");
		dictionary2.Add(AssetBundleKind.AssetBundleProfileDataLocalized, "assetbundleprofiledatalocalizedXXX");
		dictionary2.Add(AssetBundleKind.AssetBundleLiveEventContent, "assetbundleliveeventcontentXXX");
		dictionary2.Add(AssetBundleKind.AssetBundleCollectableCard, "assetbundlecollectablecardXXX");
		dictionary2.Add(AssetBundleKind.AssetBundleCommonPack, "assetbundlecommonpackXXX");
		dictionary2.Add(AssetBundleKind.AssetBundleIconsPack, "assetbundleiconspackXXX");
		dictionary2.Add(AssetBundleKind.AssetBundleProfilePack, "assetbundleprofilepackXXX");
		// These three entries hold the plain words that ShortenAssetBundleNames compresses to vrt,
		// low and mini, so the formatted names for these kinds come out as those short codes.
		dictionary2.Add(AssetBundleKind.Variant, "variant");
		dictionary2.Add(AssetBundleKind.LowEndVersion, "lowendversion");
		dictionary2.Add(AssetBundleKind.MiniVersion, "miniversion");
		bundleNames = dictionary2;
	}
}
