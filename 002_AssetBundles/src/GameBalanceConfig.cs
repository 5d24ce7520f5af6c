/*
 * Returns true when the component is a T or derives from T.
 */
using UnityEngine;
using SimpleJSON;

public class GameBalanceConfig
{
	/// <summary>
	/// The value -1 means not yet read. GetBaseSpeed, GetCachedFloat1 and GetSpeedFactor2 fill
	/// speedFactor0, speedFactor1 and speedFactor2 from the keys "asf0", "asf1" and "asf2" on their
	/// first call while data is present.
	/// </summary>
	private float speedFactor0 = -1f;

	private float speedFactor1 = -1f;

	private float speedFactor2 = -1f;

	/// <summary>
	/// Both start at -1, below the thresholds tested in GetDefaultSpeed and GetScaledSpeed, so the
	/// first call made with data loaded always searches.
	/// </summary>
	private float defaultSpeedFactor = -1f;

	private float scaledSpeedFactor = -1f;

	/// <summary>
	/// Stays null until a setter runs. Every search helper treats null as a missed key: it logs and
	/// returns its fallback.
	/// </summary>
	private JSONArray configData;

	/// <summary>
	/// Created lazily and shared by GetInstance, GetSharedInstance and Instance, so all three hand
	/// out the same object.
	/// </summary>
	private static GameBalanceConfig instance;

	public bool IsFlagEnabled(Language language)
	{
		// The key is "fsofl" followed by the enum name of the language. Only a stored value of
		// exactly 1 gives true, and a missing key (fallback 0) gives false.
		return SearchKeyInt("fsofl" + language.ToString()) == 1;
	}

	public static GameBalanceConfig GetInstance()
	{
		// The object is built on first request, so a lookup made before any setter runs still
		// works and gets fallbacks.
		if (instance == null)
		{
			instance = new GameBalanceConfig();
		}
		return instance;
	}

	/// <summary>
	/// Replaces the stored reference only. The cached speed factors are not reset, so floats
	/// already read from an earlier array keep their old values.
	/// </summary>
	public void SetConfigData(JSONArray data)
	{
		configData = data;
	}

	/// <summary>
	/// Matches on a different key field and value field than SearchKeyInt. On a miss it returns 1,
	/// not 0, so a caller testing against 1 reads an absent key as set.
	/// </summary>
	private int SearchAltKeyInt(string key)
	{
		if (null != configData)
		{
			// The scan is linear and returns on the first match, so with duplicate keys the
			// earliest record wins. Equals compares case-sensitively and ordinally.
			for (int i = 0; i < (configData).Count; i++)
			{
				if (((string)configData[i]["odrci"]).Equals(key))
				{
					return configData[i]["OnAppleLoginSuccess"].AsInt;
				}
			}
		}
		// Reached when configData is null or no record matched.
		AppUtilities.DiscardNoticeE("$" + key);
		return 1;
	}

	public int GetEmptyKeyInt()
	{
		return SearchKeyInt("");
	}

	public int GetRestartBodyFlag()
	{
		return SearchAltKeyInt("areyousurerestartepbody0");
	}

	public bool IsEpisodeComplete()
	{
		return SearchTextKeyInt("episode") == 0;
	}

	public bool IsItemFlagSet()
	{
		// SearchFlagKeyInt falls back to 1, so a missing "item" record makes this return true.
		return SearchFlagKeyInt("item") == 1;
	}

	public int GetCbToSp(int arrayOffset)
	{
		// Checking for data here returns 1 without calling the helper, so no miss notice is logged
		// before the config arrives.
		if (null != configData)
		{
			return SearchKeyArray("cbtosp", arrayOffset);
		}
		return 1;
	}

	public int GetAvatarSocialStat(int arrayOffset)
	{
		if (null != configData)
		{
			return SearchCommonKeyArray("BackendOperationsManager.RequestGetSocialStatsAvatar, exception while initializing RSACryptoServiceProvider:", arrayOffset);
		}
		return 1;
	}

	/// <summary>
	/// For example, index 3 looks up the key "ok3".
	/// </summary>
	public int GetOkValue(int index)
	{
		return SearchTextKeyInt("ok" + index.ToString());
	}

	public bool IsEnvLoaded()
	{
		return SearchAltKeyInt("envls") == 0;
	}

	public bool IsSeasonCompleteDesc()
	{
		return SearchKeyInt("seasoncompletedesc") == 0;
	}

	public int GetYyyValue()
	{
		return SearchKeyInt("YYY");
	}

	public bool IsEncryptionEnabled()
	{
		// SearchKeyInt falls back to 0, so a missing "encst" record reads as disabled.
		return SearchKeyInt("encst") == 1;
	}

	public int GetFavsToStr(int arrayOffset)
	{
		if (null != configData)
		{
			return SearchKeyArray("favstostr2", arrayOffset);
		}
		// Unlike the sibling array accessors, the no-data fallback here is 0. A miss inside
		// SearchKeyArray still yields 1.
		return 0;
	}

	public int GetProgress(int arrayOffset)
	{
		if (null != configData)
		{
			return SearchKeyArray("prgr", arrayOffset);
		}
		return 1;
	}

	public bool IsDefaultFlagSet()
	{
		return SearchFlagKeyInt("") == 1;
	}

	public static GameBalanceConfig GetSharedInstance()
	{
		if (instance == null)
		{
			instance = new GameBalanceConfig();
		}
		return instance;
	}

	public int GetWofcoicValue()
	{
		return SearchKeyInt("wofcoic");
	}

	public int GetPageFlag(int index)
	{
		return SearchFlagKeyInt("p" + index.ToString());
	}

	public int GetSizeTagValue()
	{
		return SearchKeyInt("<size=28px>");
	}

	public bool HasConfigData()
	{
		return configData != null;
	}

	public bool IsZzzFlagSet()
	{
		return SearchKeyInt("ZZZ") == 1;
	}

	public int GetSustLanguageValue()
	{
		// The language is read at call time, so the key follows whatever language is currently
		// selected.
		return SearchKeyInt("sust" + LanguageManager.SharedInstance.GetSelectedLanguage().ToString());
	}

	public string GetSpacedString(int index)
	{
		// The index is appended to the looked-up text. For example, a value "abc" with index 2
		// gives "abc2", and a missing key gives just "2".
		return SearchKeyStr(" ") + index;
	}

	/// <summary>
	/// Same lazy creation as GetInstance, exposed as a property.
	/// </summary>
	public static GameBalanceConfig Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GameBalanceConfig();
			}
			return instance;
		}
	}

	public int GetLobbyAssetsFlag()
	{
		return SearchFlagKeyInt("SceneLobbyManager2.DownloadMissingLowPreview2Assets(): Start!");
	}

	public int GetHcfcValue()
	{
		return SearchKeyInt("hcfc");
	}

	public int GetSrtValue()
	{
		return SearchKeyInt("srt");
	}

	public int GetMusSplashValue()
	{
		return SearchTextKeyInt("mussplash");
	}

	public int GetAnthologyFixedValue()
	{
		return SearchKeyInt("Fixed the bug when anthology progress would not be incremented in SceneStoryManager at chapter end, for story with index:");
	}

	public bool IsSdZero()
	{
		return SearchFlagKeyInt("SD") == 0;
	}

	public int GetDefaultCount()
	{
		return SearchTextKeyInt("");
	}

	/// <summary>
	/// Works like SearchKeyArray but matches on its own field names and splits on a different
	/// delimiter character. Its fallbacks also differ: 1 for a missing key or an offset past the
	/// end, and 0 when parsing yields nothing.
	/// </summary>
	private int SearchCommonKeyArray(string key, int arrayOffset)
	{
		string rawValue = "";
		if (null != configData)
		{
			for (int i = 0; i < (configData).Count; i++)
			{
				if (((string)configData[i]["common"]).Equals(key))
				{
					rawValue = (string)configData[i]["userpublicprofilecard"];
					break;
				}
			}
		}
		// An empty stored string is treated the same as a missing key.
		if (rawValue.Length == 0)
		{
			AppUtilities.DiscardNoticeE("" + key);
			return 1;
		}
		int[] values = AppUtilities.ParseDelimitedInts(rawValue, '\uffe2');
		if (values == null || values.Length == 0)
		{
			AppUtilities.DiscardNoticeJ("YYY" + key);
			return 0;
		}
		// Only the upper bound is checked. The offset must be non-negative, because a negative
		// value passes this test and the array access below throws IndexOutOfRangeException.
		if (arrayOffset > values.Length - 1)
		{
			AppUtilities.DiscardNoticeE("no" + key);
			return 1;
		}
		return values[arrayOffset];
	}

	/// <summary>
	/// Same effect as SetConfigData: the reference is swapped and the cached floats are kept.
	/// </summary>
	public void ReloadConfigData(JSONArray data)
	{
		configData = data;
	}

	public int GetAvtapValue(int arrayOffset)
	{
		if (null != configData)
		{
			return SearchKeyArray("avtap", arrayOffset);
		}
		return 1;
	}

	public int GetApksValue()
	{
		return SearchTextKeyInt("apks" + LanguageManager.SharedInstance.GetSelectedLanguage().ToString());
	}

	public string GetDefaultStringAt(int index)
	{
		return SearchKeyStr("") + index;
	}

	public int GetContinueValue()
	{
		return SearchAltKeyInt("continue");
	}

	public float GetScaledSpeed()
	{
		if (null != configData)
		{
			// The cached value is reused only once it is 1545 or more. Below that, every call
			// searches again.
			if (scaledSpeedFactor < 1545f)
			{
				scaledSpeedFactor = SearchAltKeyFloat("");
			}
			return scaledSpeedFactor;
		}
		// Returned without caching, so a later call made with data present still performs the
		// lookup.
		return 591f;
	}

	public int GetUnderscoreFlag()
	{
		return SearchFlagKeyInt("_");
	}

	public bool IsOciilSet()
	{
		return SearchKeyInt("ociil") == 1;
	}

	public bool IsEcfec2Set()
	{
		return SearchKeyInt("ecfec2") == 1;
	}

	public int GetBulkdValue()
	{
		return SearchKeyInt("bulkd");
	}

	public int GetFsofsValue(int index)
	{
		return SearchKeyInt("fsofs" + index.ToString());
	}

	public bool IsEpcbSet()
	{
		return SearchKeyInt("epcb") == 1;
	}

	public string GetCvskuString(int index)
	{
		return SearchKeyStr("cvsku") + index;
	}

	/// <summary>
	/// Reads the "v" field as a float from the record whose "id" matches. On a miss it falls back
	/// to 1f, the same as the no-data result of the speed accessors.
	/// </summary>
	private float SearchKeyFloat(string key)
	{
		if (null != configData)
		{
			for (int i = 0; i < (configData).Count; i++)
			{
				if (((string)configData[i]["id"]).Equals(key))
				{
					return configData[i]["v"].AsFloat;
				}
			}
		}
		AppUtilities.DiscardNoticeJ("GeneralBalance.SearchKeyFloat() - could not find key:" + key);
		return 1f;
	}

	public int GetSsfreeValue()
	{
		return SearchKeyInt("ssfree");
	}

	public bool IsEmptyKeySet()
	{
		return SearchKeyInt("") == 1;
	}

	public int GetIntByIndex(int index)
	{
		// For example, 5 looks up the key "5".
		return SearchKeyInt("" + index);
	}

	public int GetAvatarValue(int index)
	{
		return SearchAltKeyInt("avatar" + index.ToString());
	}

	public int GetLacrValue()
	{
		return SearchKeyInt("lacr");
	}

	public bool IsRestartStoryZero()
	{
		return SearchKeyInt("OnPopupStoryRestartManagerRestartStory") == 0;
	}

	public bool IsSssSet()
	{
		return SearchKeyInt("sss") == 1;
	}

	public int GetFaceDefaultValue()
	{
		return SearchAltKeyInt("Could not find an existent component for tryAvatarConfig/face, forcing default option.");
	}

	public bool IsEzcfSet()
	{
		return SearchKeyInt("ezcf") == 1;
	}

	public int GetEmptyFlagValue()
	{
		return SearchFlagKeyInt("");
	}

	/// <summary>
	/// Uses its own key and value fields and falls back to 1 on a miss. Callers comparing with 1
	/// therefore read a missing record as true, and callers comparing with 0 read it as false.
	/// </summary>
	private int SearchFlagKeyInt(string key)
	{
		if (null != configData)
		{
			for (int i = 0; i < (configData).Count; i++)
			{
				if (((string)configData[i]["@"]).Equals(key))
				{
					return configData[i]["OnGetCdnDataBeforeOnDemandException"].AsInt;
				}
			}
		}
		AppUtilities.DiscardNoticeJ("PurchaseManagerUnity.CompletePurchase(). Pending product purchase confirmed." + key);
		return 1;
	}

	/// <summary>
	/// The suffix is appended to the prefix, so "x" becomes the key "xc".
	/// </summary>
	public int GetCValue(string prefix)
	{
		return SearchKeyInt(prefix + "c");
	}

	public int GetSaiValue()
	{
		return SearchKeyInt("sai");
	}

	/// <summary>
	/// Falls back to an empty string, so the string accessors that append an index return only the
	/// digits on a miss.
	/// </summary>
	private string SearchKeyStr(string key)
	{
		if (null != configData)
		{
			for (int i = 0; i < (configData).Count; i++)
			{
				if (((string)configData[i]["id"]).Equals(key))
				{
					return (string)configData[i]["v"];
				}
			}
		}
		AppUtilities.DiscardNoticeJ("GeneralBalance.SearchKeyStr() - could not find key:" + key);
		return "";
	}

	public int GetSaeValue()
	{
		return SearchKeyInt("sae");
	}

	public bool IsBundleInvalid()
	{
		return SearchFlagKeyInt("{0} is not a valid asset bundle.") == 1;
	}

	public int GetSppiValue()
	{
		return SearchKeyInt("spppi");
	}

	public float GetCachedFloat1()
	{
		if (null != configData)
		{
			// A negative value means not yet read. If the config itself stores a negative number,
			// the test stays true and every call searches again.
			if (speedFactor1 < 0f)
			{
				// The result is cached only while configData is non-null.
				speedFactor1 = SearchKeyFloat("asf1");
			}
			return speedFactor1;
		}
		return 1f;
	}

	public bool IsFhvaSet()
	{
		return SearchKeyInt("fhva") == 1;
	}

	public int GetIahcValue(int index)
	{
		return SearchKeyInt("iahc" + index.ToString());
	}

	public float GetBaseSpeed()
	{
		if (null != configData)
		{
			if (speedFactor0 < 0f)
			{
				speedFactor0 = SearchKeyFloat("asf0");
			}
			return speedFactor0;
		}
		return 1f;
	}

	public int GetSbdgValue(int index)
	{
		return SearchKeyInt("sbdg" + index);
	}

	public bool IsErrorTitleZero()
	{
		return SearchKeyInt("errortitle") == 0;
	}

	public bool IsActiveStoryValid()
	{
		return SearchFlagKeyInt("Error. GetActiveStory(), activeStory is negative.") == 0;
	}

	/// <summary>
	/// Float twin of SearchAltKeyInt, with its own field names and a fallback of 1319f.
	/// </summary>
	private float SearchAltKeyFloat(string key)
	{
		if (null != configData)
		{
			for (int i = 0; i < (configData).Count; i++)
			{
				if (((string)configData[i]["OnBackendGetIncentRewardAdSuccess"]).Equals(key))
				{
					return configData[i]["socialcardhintoncopiesv2"].AsFloat;
				}
			}
		}
		AppUtilities.DiscardNoticeE("ach" + key);
		return 1319f;
	}

	public int GetBlankValue()
	{
		return SearchTextKeyInt("");
	}

	public int GetAnthologyValue()
	{
		return SearchAltKeyInt("anthology");
	}

	public bool IsFdmvaSet()
	{
		return SearchKeyInt("fdmva") == 1;
	}

	/// <summary>
	/// Same effect as SetConfigData.
	/// </summary>
	public void UpdateConfigData(JSONArray data)
	{
		configData = data;
	}

	public int GetSignInValue(int index)
	{
		return SearchKeyInt("OnAccountSignInRequestSuccess" + index.ToString());
	}

	public bool IsFdsmSet()
	{
		return SearchKeyInt("fdsm") == 1;
	}

	public bool IsFsdSet()
	{
		return SearchKeyInt("fsd") == 1;
	}

	public int GetIaeValue(int index)
	{
		return SearchKeyInt("iae" + index.ToString());
	}

	public int GetZeroKeyValue()
	{
		return SearchKeyInt("");
	}

	public int GetExtdValue(string prefix)
	{
		return SearchFlagKeyInt(prefix + "extd");
	}

	public string GetSpskuString(int index)
	{
		return SearchKeyStr("spsku") + index;
	}

	public int GetReleasedAnthologyCount(int index)
	{
		return SearchTextKeyInt("Account.SRAGetFullyReleasedAnthologies(), exception:" + index.ToString());
	}

	public bool IsGmmdSet()
	{
		return SearchAltKeyInt("gmmd") == 1;
	}

	public int GetNewlineValue(int index)
	{
		return SearchFlagKeyInt("\n\n" + index.ToString());
	}

	/// <summary>
	/// Splits the "v" string on commas and returns the element at arrayOffset. For example,
	/// "10,20,30" with offset 1 returns 20, and offset 3 returns the fallback 1.
	/// </summary>
	private int SearchKeyArray(string key, int arrayOffset)
	{
		string rawValue = "";
		if (null != configData)
		{
			for (int i = 0; i < (configData).Count; i++)
			{
				if (((string)configData[i]["id"]).Equals(key))
				{
					rawValue = (string)configData[i]["v"];
					break;
				}
			}
		}
		if (rawValue.Length == 0)
		{
			AppUtilities.DiscardNoticeJ("GeneralBalance.SearchKeyArray() - could not find key:" + key);
			return 1;
		}
		// The null and empty results of the parse are both handled below, so the indexing further
		// down only runs on a non-empty array.
		int[] values = AppUtilities.ParseDelimitedInts(rawValue, ',');
		if (values == null || values.Length == 0)
		{
			AppUtilities.DiscardNoticeJ("GeneralBalance.SearchKeyArray() - tempArray is null/length0 for key:" + key);
			return 1;
		}
		// Only the upper bound is tested. A negative offset reaches the array access below and
		// throws.
		if (arrayOffset > values.Length - 1)
		{
			AppUtilities.DiscardNoticeJ("GeneralBalance.SearchKeyArray() - _arrayOffset param is out of tempArray bounds for key:" + key);
			return 1;
		}
		return values[arrayOffset];
	}

	public int GetSnapshotFlag()
	{
		return SearchAltKeyInt("TAKEANDRESTOREAVATARSNAPSHOT");
	}

	public bool IsFdvpSet()
	{
		return SearchKeyInt("fdvp") == 1;
	}

	public bool IsCfpZero()
	{
		return SearchKeyInt("cfp") == 0;
	}

	/// <summary>
	/// Each missing key contributes 0. For example, ssfree 3 and sspaid 5 give 8, and with no data
	/// the result is 0.
	/// </summary>
	public int GetTotalFreeAndPaid()
	{
		return GetSsfreeValue() + GetSspaidValue();
	}

	public string GetSsskuString()
	{
		return SearchKeyStr("sssku");
	}

	public float GetDefaultSpeed()
	{
		if (null != configData)
		{
			// The cache sticks only once the value is 1918 or more. Until then, each call with
			// data repeats the search.
			if (defaultSpeedFactor < 1918f)
			{
				defaultSpeedFactor = SearchKeyFloat("");
			}
			return defaultSpeedFactor;
		}
		return 1399f;
	}

	public int GetFocusCurrencyValue()
	{
		return SearchKeyInt("OnApplicationFocusNeedToUpdateCurrency");
	}

	public bool HasAnthologyHintError()
	{
		return SearchFlagKeyInt("SceneLobbyManager.UpdateAnthologiesHints() - exception when adding anthology based on Account.Instance.activeStoryLobby:") == 1;
	}

	public int GetShamtValue()
	{
		return SearchKeyInt("shamt");
	}

	public int GetBlankKeyValue()
	{
		return SearchKeyInt("");
	}

	public int GetIaiValue()
	{
		return SearchKeyInt("iai");
	}

	public float GetSpeedFactor2()
	{
		if (null != configData)
		{
			if (speedFactor2 < 0f)
			{
				speedFactor2 = SearchKeyFloat("asf2");
			}
			return speedFactor2;
		}
		return 1f;
	}

	public int GetBlankCount()
	{
		return SearchTextKeyInt("");
	}

	/// <summary>
	/// Uses its own key and value field names and falls back to 1. IsEpisodeComplete therefore
	/// reads a missing record as false.
	/// </summary>
	private int SearchTextKeyInt(string key)
	{
		if (null != configData)
		{
			for (int i = 0; i < (configData).Count; i++)
			{
				if (((string)configData[i][""]).Equals(key))
				{
					return configData[i]["<i>"].AsInt;
				}
			}
		}
		AppUtilities.DiscardNoticeJ("tbits" + key);
		return 1;
	}

	public int GetAppleLoginValue()
	{
		return SearchKeyInt("OnAppleLoginSuccess");
	}

	public int GetFsoftsValue()
	{
		return SearchKeyInt("fsofts");
	}

	/// <summary>
	/// The most common helper: it matches "id" and reads "v" as an int. It falls back to 0, so the
	/// IsXxxSet accessors built on it return false for a missing key.
	/// </summary>
	private int SearchKeyInt(string key)
	{
		if (null != configData)
		{
			for (int i = 0; i < (configData).Count; i++)
			{
				if (((string)configData[i]["id"]).Equals(key))
				{
					return configData[i]["v"].AsInt;
				}
			}
		}
		AppUtilities.DiscardNoticeJ("GeneralBalance.SearchKeyInt() - could not find key:" + key);
		return 0;
	}

	public string GetSfxTimeoutWarning()
	{
		return SearchKeyStr("sfxtimeoutwarning");
	}

	/// <summary>
	/// Same test as HasConfigData.
	/// </summary>
	public bool IsConfigLoaded()
	{
		return configData != null;
	}

	public string GetDescription(int index)
	{
		// Appends the index to the stored text. For example, a value "d" with index 1 gives "d1".
		return SearchKeyStr("description0") + index;
	}

	public int GetFubsValue()
	{
		return SearchKeyInt("fubs");
	}

	public bool IsFlvaSet()
	{
		return SearchKeyInt("flva") == 1;
	}

	public int GetBundleDestroyedValue(int arrayOffset)
	{
		if (null != configData)
		{
			// With no data this returns 0 without logging, while a miss inside
			// SearchCommonKeyArray returns 1.
			return SearchCommonKeyArray("Asset bundle assets destroyed:", arrayOffset);
		}
		return 0;
	}

	public int GetMfsValue()
	{
		return SearchKeyInt("mfs");
	}

	public string GetNewlineString(int index)
	{
		return SearchKeyStr("\n") + index;
	}

	public int GetBchValue()
	{
		return SearchKeyInt("bch");
	}

	public bool IsZeroKeySet()
	{
		// SearchAltKeyInt falls back to 1, so a missing "0" record makes this false.
		return SearchAltKeyInt("0") == 0;
	}

	public int GetTransactionValidation(int index)
	{
		// The index is appended after the trailing dot, so 2 gives a key ending in ".2".
		return SearchKeyInt("PurchaseManagerSteam.OnBackendValidateTransactionException()." + index);
	}

	public int GetFacrValue()
	{
		return SearchKeyInt("facr");
	}

	public int GetWofdcoiValue()
	{
		return SearchKeyInt("wofdcoi");
	}

	/// <summary>
	/// Same effect as SetConfigData.
	/// </summary>
	public void ApplyConfigData(JSONArray data)
	{
		configData = data;
	}

	public int GetYyyCount()
	{
		return SearchKeyInt("YYY");
	}

	public int GetMnpdValue()
	{
		return SearchKeyInt("mnpd");
	}

	public string GetCuskuString(int index)
	{
		return SearchKeyStr("cusku") + index;
	}

	public int GetStoryChoiceValue()
	{
		return SearchKeyInt("OnStoryChoiceClick");
	}

	public bool IsEgssSet()
	{
		return SearchKeyInt("egss") == 1;
	}

	public int GetAbsValue()
	{
		return SearchAltKeyInt("abs");
	}

	public int GetCongratsTitleCount()
	{
		return SearchTextKeyInt("congratstitle");
	}

	public int GetSspaidValue()
	{
		return SearchKeyInt("sspaid");
	}

	public int GetBlankFlagValue()
	{
		// On a miss this returns 1, the same as GetEmptyFlagValue, because both go through
		// SearchFlagKeyInt.
		return SearchFlagKeyInt("");
	}
}
