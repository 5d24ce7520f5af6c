/*
 * Holds one shared table of JSON rows and answers lookups against it. Callers install a SimpleJSON
 * array through one of the row setters, then read integer or string fields of a row by index,
 * count rows, test fields against thresholds, or collect ids from rows whose field matches a
 * filter. Every static accessor returns the same lazily created instance, so rows set through one
 * reference are seen through all of them. Until rows are set, each member that reads rows returns
 * a fixed fallback instead of touching the table. The localized-text methods never read the rows;
 * they pass an index, a column key and the selected language to AssetQueries.GetString.
 */
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// Single-table lookup object reached through its static accessors; its only per-instance state is
/// the rows reference, and nothing is computed or cached beyond it.
/// </summary>
public class ConfigTable
{
    /// <summary>
    /// Null means no table is loaded. Every guard below tests only this reference, so an empty
    /// array counts as loaded and makes count methods return 0 rather than their fallback.
    /// </summary>
    private JSONArray rows;
    /// <summary>
    /// Shared by the six Get*Instance methods and the Shared property. It is created on the first
    /// request and no shown code assigns it again, so all callers keep the same object.
    /// </summary>
    private static ConfigTable instance;
    /// <summary>
    /// On first call it builds the instance with rows unset, then returns that same object; the
    /// other accessors run the same check against the same field, so any of them may be used
    /// interchangeably.
    /// </summary>
    public static ConfigTable GetInstance()
    {
        if (instance == null)
        {
            instance = new ConfigTable();
        }
        return instance;
    }

    public static ConfigTable GetSharedInstance()
    {
        if (instance == null)
        {
            instance = new ConfigTable();
        }
        return instance;
    }
    public static ConfigTable GetStoredInstance()
    {
        if (instance == null)
        {
            instance = new ConfigTable();
        }
        return instance;
    }

    public static ConfigTable GetCachedInstance()
    {
        if (instance == null)
        {
            instance = new ConfigTable();
        }
        return instance;
    }
    public static ConfigTable GetLazyInstance()
    {
        if (instance == null)
        {
            instance = new ConfigTable();
        }
        return instance;
    }

    public static ConfigTable GetDefaultInstance()
    {
        if (instance == null)
        {
            instance = new ConfigTable();
        }
        return instance;
    }
    /// <summary>
    /// Stores the caller's array reference; nothing is copied here, so later edits to that array
    /// are visible to every reader. Passing null returns the table to the unloaded state in which
    /// readers give fallbacks.
    /// </summary>
    public void SetRows(JSONArray data)
    {
        rows = data;
    }

    /// <summary>
    /// Same assignment as SetRows and the three setters after it; whichever setter runs last
    /// decides the table.
    /// </summary>
    public void LoadRows(JSONArray data)
    {
        rows = data;
    }

    public void SetRowData(JSONArray data)
    {
        rows = data;
    }

    public void ReplaceRows(JSONArray data)
    {
        rows = data;
    }


    public void SetRowSource(JSONArray data)
    {
        rows = data;
    }

    /// <summary>
    /// Property form of the same lazy accessor, reading and creating the same static field as
    /// GetInstance.
    /// </summary>
    public static ConfigTable Shared
    {
        get
        {
            if (instance == null)
            {
                instance = new ConfigTable();
            }
            return instance;
        }
    }

    /// <summary>
    /// Scans rows in array order and adds the prof value of each row where
    /// AppManager.Instance.UpdateAvailable returns false for the row's wshcds value and the
    /// compared field equals filter. The list keeps row order and repeats an id that appears in
    /// several rows. Example: rows {prof 4, field 2} and {prof 7, field 3}, filter 2, no row
    /// flagged, gives [4]. Unloaded rows give an empty list, never null.
    /// </summary>
    public List<int> GetProfileIdsByCategory(int filter)
    {
        List<int> result = new List<int>();
        if (HasRowsActive())
        {
            for (int i = 0; i < rows.Count; i++)
            {
                JSONObject row = rows[i].AsObject;
                // Because && short-circuits, AppManager is asked about every row, but the filter
                // comparison runs only for rows it does not flag.
                if (!AppManager.Instance.UpdateAvailable(row["wshcds"].AsInt)
                 && row["OnRestorePurchasesZeroResult"].AsInt == filter)
                {
                    result.Add(row["prof"].AsInt);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Same scan and result rules as GetProfileIdsByCategory, reading different fields for the
    /// AppManager check, the filter comparison and the collected id.
    /// </summary>
    public List<int> GetFilteredIdsByCode(int filter)
    {
        List<int> result = new List<int>();
        if (HasRowsLoaded())
        {
            for (int i = 0; i < rows.Count; i++)
            {
                JSONObject row = rows[i].AsObject;
                if (!AppManager.Instance.UpdateAvailable(row["Critical error, type not implemented in ProcessAssetBundleLoadAssetOperationRequest():"].AsInt)
                 && row[""].AsInt == filter)
                {
                    result.Add(row[" has been unloaded successfully"].AsInt);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Same pattern again with its own three fields; an unloaded table gives an empty list.
    /// </summary>
    public List<int> GetThemeChangeIds(int filter)
    {
        List<int> result = new List<int>();
        if (IsRowSourceSet())
        {
            for (int i = 0; i < rows.Count; i++)
            {
                JSONObject row = rows[i].AsObject;
                if (!AppManager.Instance.UpdateAvailable(row["onThemeChange"].AsInt)
                 && row[""].AsInt == filter)
                {
                    result.Add(row["OnPromoCodeConsumeSuccess"].AsInt);
                }
            }
        }
        return result;
    }


    /// <summary>
    /// Keeps a row when AppManager.Instance.UnsupportedRevision returns false for its rev and its
    /// rar equals filter, and adds its id. Example: rows {id 10, rar 1} and {id 11, rar 1}, filter
    /// 1, neither rev unsupported, gives [10, 11].
    /// </summary>
    public List<int> GetIdsByRarity(int filter)
    {
        List<int> result = new List<int>();
        if (HasRowsActive())
        {
            for (int i = 0; i < rows.Count; i++)
            {
                JSONObject row = rows[i].AsObject;
                if (!AppManager.Instance.UnsupportedRevision(row["rev"].AsInt)
                 && row["rar"].AsInt == filter)
                {
                    result.Add(row["id"].AsInt);
                }
            }
        }
        return result;
    }
    /// <summary>
    /// Same revision-gated scan as GetIdsByRarity with its own fields for the check, the filter and
    /// the id.
    /// </summary>
    public List<int> GetTradingCardPlayerIds(int filter)
    {
        List<int> result = new List<int>();
        if (HasData())
        {
            for (int i = 0; i < rows.Count; i++)
            {
                JSONObject row = rows[i].AsObject;
                if (!AppManager.Instance.UnsupportedRevision(row["ontradingcardclickbodyplayer"].AsInt) 
                 && row[""].AsInt == filter)
                {
                    result.Add(row["checkForUpdates"].AsInt);
                }
            }
        }
        return result;
    }
    /// <summary>
    /// Third revision-gated scan; it follows the same empty-list rule when unloaded.
    /// </summary>
    public List<int> GetUnsupportedEmberIds(int filter)
    {
        List<int> result = new List<int>();
        if (HasRowsActive())
        {
            for (int i = 0; i < rows.Count; i++)
            {
                JSONObject row = rows[i].AsObject;
                if (!AppManager.Instance.UnsupportedRevision(row["ember"].AsInt) 
                 && row["<i>"].AsInt == filter)
                {
                    result.Add(row[""].AsInt);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Returns rows.Count, or 0 when unloaded, so a loop bounded by it runs zero times before rows
    /// are set.
    /// </summary>
    public int GetRowCount()
    {
        if (HasRowsLoaded())
        {
            return rows.Count;
        }
        return 0;
    }

    /// <summary>
    /// Falls back to 1, so an unloaded table and a one-row table report the same count, while a
    /// loaded empty array still returns 0. Example: null gives 1, [] gives 0, three rows give 3.
    /// </summary>
    public int GetRowCountOrDefault()
    {
        if (HasRowsLoaded())
        {
            return rows.Count;
        }
        return 1;
    }

    /// <summary>
    /// Same 1 fallback as GetRowCountOrDefault; the count variants differ only in their fallback, 0
    /// or 1.
    /// </summary>
    public int GetRowCountFallback()
    {
        if (HasRowData())
        {
            return rows.Count;
        }
        return 1;
    }
    /// <summary>
    /// Zero-fallback count, behaving like GetRowCount.
    /// </summary>
    public int GetRowCountWhenPresent()
    {
        if (HasRows())
        {
            return rows.Count;
        }
        return 0;
    }

    /// <summary>
    /// Reads one field of row index as an integer via AsInt, or returns 1 when unloaded. The index
    /// goes straight into the array, so callers keep it between 0 and the row count minus one; the
    /// getters below share this precondition.
    /// </summary>
    public int GetSdAtValue(int index)
    {
        if (HasData())
        {
            return rows[index].AsObject["@SD"].AsInt;
        }
        return 1;
    }
    /// <summary>
    /// Zero fallback; a caller cannot tell an unloaded table from a row whose field reads 0.
    /// </summary>
    public int GetStoryHeaderAvatarClick(int index)
    {
        if (HasRowData())
        {
            return rows[index].AsObject["OnStoryInterfaceHeaderAvatarClick"].AsInt;
        }
        return 0;
    }



    /// <summary>
    /// Same single-field read with a 0 fallback.
    /// </summary>
    public int GetStoryLayerChangeValue(int index)
    {
        if (IsRowSourceSet())
        {
            return rows[index].AsObject["OnStoryScreenChoiceExtendedManagerLayerChangeComplete"].AsInt;
        }
        return 0;
    }
    /// <summary>
    /// Reads eps for the row; 0 when unloaded.
    /// </summary>
    public int GetEpsValue(int index)
    {
        if (HasRowsActive())
        {
            return rows[index].AsObject["eps"].AsInt;
        }
        return 0;
    }
    /// <summary>
    /// Count variant with fallback 1.
    /// </summary>
    public int GetRowCountElse()
    {
        if (HasRowsActive())
        {
            return rows.Count;
        }
        return 1;
    }
    /// <summary>
    /// Reads hrd; 0 when unloaded.
    /// </summary>
    public int GetHrdValue(int index)
    {
        if (HasRowsActive())
        {
            return rows[index].AsObject["hrd"].AsInt;
        }
        return 0;
    }
    /// <summary>
    /// Reads abkap; 0 when unloaded.
    /// </summary>
    public int GetAbkapValue(int index)
    {
        if (HasRowsReady())
        {
            return rows[index].AsObject["abkap"].AsInt;
        }
        return 0;
    }
    public int GetLayerVideoValue(int index)
    {
        if (HasRowsActive())
        {
            return rows[index].AsObject["layervideo"].AsInt;
        }
        return 0;
    }
    public int GetEngValue(int index)
    {
        if (HasRowsActive())
        {
            return rows[index].AsObject["eng"].AsInt;
        }
        return 0;
    }
    /// <summary>
    /// Reads the same rar field that GetIdsByRarity compares against its filter.
    /// </summary>
    public int GetRarValue(int index)
    {
        if (HasRowsActive())
        {
            return rows[index].AsObject["rar"].AsInt;
        }
        return 0;
    }
    /// <summary>
    /// Fallback is 1 here, unlike most neighbouring getters, so an unloaded table reads as 1.
    /// </summary>
    public int GetHint2Flag(int index)
    {
        if (HasRowsActive())
        {
            return rows[index].AsObject["hint2"].AsInt;
        }
        return 1;
    }
    public int GetAntValue(int index)
    {
        if (HasRowsActive())
        {
            return rows[index].AsObject["ant"].AsInt;
        }
        return 0;
    }
    /// <summary>
    /// Reads the " US$" key including its leading space; GetUsDollarValue reads the same key but
    /// falls back to 0, so the two differ only when unloaded.
    /// </summary>
    public int GetUsDollarFlag(int index)
    {
        if (HasRowData())
        {
            return rows[index].AsObject[" US$"].AsInt;
        }
        return 1;
    }
    public int GetDollarValue(int index)
    {
        if (HasData())
        {
            return rows[index].AsObject["$"].AsInt;
        }
        return 0;
    }
    public int GetEpiValue(int index)
    {
        if (HasRowsActive())
        {
            return rows[index].AsObject["epi"].AsInt;
        }
        return 0;
    }
    /// <summary>
    /// Reads vol; GetBdhPlusOneText builds its text from this value.
    /// </summary>
    public int GetVolValue(int index)
    {
        if (HasRowsActive())
        {
            return rows[index].AsObject["vol"].AsInt;
        }
        return 0;
    }
    public int GetApplicationRestartValue(int index)
    {
        if (HasRowsActive())
        {
            return rows[index].AsObject["OnApplicationRestart"].AsInt;
        }
        return 0;
    }
    public int GetMpsValue(int index)
    {
        if (HasRowsActive())
        {
            return rows[index].AsObject["mps"].AsInt;
        }
        return 0;
    }


    /// <summary>
    /// Same integer read with a 0 fallback.
    /// </summary>
    public int GetCustomCodeServerValue(int index)
    {
        if (HasRowsLoaded())
        {
            return rows[index].AsObject["https://ysi-customcode.shephertz.com/"].AsInt;
        }
        return 0;
    }
    /// <summary>
    /// Fallback 1 when unloaded.
    /// </summary>
    public int GetBuildAvatarFailedFlag(int index)
    {
        if (HasData())
        {
            return rows[index].AsObject["BuildAvatar() failed - one of components is null. Aborting."].AsInt;
        }
        return 1;
    }
    /// <summary>
    /// Zero-fallback count variant.
    /// </summary>
    public int GetRowCountChecked()
    {
        if (HasRowsActive())
        {
            return rows.Count;
        }
        return 0;
    }
    public int GetSdValue(int index)
    {
        if (IsRowSourceSet())
        {
            return rows[index].AsObject["SD"].AsInt;
        }
        return 0;
    }
    /// <summary>
    /// Reads errortitle with a 0 fallback; GetErrorTitleCode reads the same key with a 1 fallback.
    /// </summary>
    public int GetErrorTitleValue(int index)
    {
        if (IsRowSourceSet())
        {
            return rows[index].AsObject["errortitle"].AsInt;
        }
        return 0;
    }
    public int GetErrorTitleCode(int index)
    {
        if (HasRowsReady())
        {
            return rows[index].AsObject["errortitle"].AsInt;
        }
        return 1;
    }
    /// <summary>
    /// Reads OnAccountSignInRequestSuccess; GetSignInSuccessFlag reads the same key, and both fall
    /// back to 1.
    /// </summary>
    public int GetSignInSuccessValue(int index)
    {
        if (HasData())
        {
            return rows[index].AsObject["OnAccountSignInRequestSuccess"].AsInt;
        }
        return 1;
    }
    public int GetSignInRequestException(int index)
    {
        if (HasRowData())
        {
            return rows[index].AsObject["OnAccountSignInRequestException"].AsInt;
        }
        return 1;
    }
    public int GetTradeWishCardOption2(int index)
    {
        if (IsRowSourceSet())
        {
            return rows[index].AsObject["tradewishcardoption2"].AsInt;
        }
        return 0;
    }
    /// <summary>
    /// Count variant with fallback 1, like GetRowCountOrDefault.
    /// </summary>
    public int GetRowCountOrOne()
    {
        if (HasRowData())
        {
            return rows.Count;
        }
        return 1;
    }
    public int GetComSc2Value(int index)
    {
        if (HasRowsLoaded())
        {
            return rows[index].AsObject["comsc2"].AsInt;
        }
        return 0;
    }


    public int GetPlainValue(int index)
    {
        if (HasData())
        {
            return rows[index].AsObject[""].AsInt;
        }
        return 0;
    }
    public int GetFaceValue(int index)
    {
        if (IsRowSourceSet())
        {
            return rows[index].AsObject["face"].AsInt;
        }
        return 0;
    }
    /// <summary>
    /// Zero-fallback count variant.
    /// </summary>
    public int GetRowCountB()
    {
        if (IsRowSourceSet())
        {
            return rows.Count;
        }
        return 0;
    }
    public int GetRowCountIfHas()
    {
        if (HasData())
        {
            return rows.Count;
        }
        return 0;
    }
    /// <summary>
    /// Reads ok with a 0 fallback, the same result as GetOkFlag.
    /// </summary>
    public int GetOkCode(int index)
    {
        if (IsRowSourceSet())
        {
            return rows[index].AsObject["ok"].AsInt;
        }
        return 0;
    }
    public int GetOtherPlainValue(int index)
    {
        if (HasData())
        {
            return rows[index].AsObject[""].AsInt;
        }
        return 0;
    }
    public int GetSocialBtnGiftSimple(int index)
    {
        if (HasRowsReady())
        {
            return rows[index].AsObject["socialbtngiftsimple"].AsInt;
        }
        return 0;
    }
    public int GetOkFlag(int index)
    {
        if (HasRowsActive())
        {
            return rows[index].AsObject["ok"].AsInt;
        }
        return 0;
    }
    public int GetFavsToStr(int index)
    {
        if (HasRows())
        {
            return rows[index].AsObject["favstostr"].AsInt;
        }
        return 0;
    }
    public int GetMpiValue(int index)
    {
        if (HasRowsActive())
        {
            return rows[index].AsObject["mpi"].AsInt;
        }
        return 0;
    }
    public int GetAppleRestoreSuccessFlag(int index)
    {
        if (HasRowsLoaded())
        {
            return rows[index].AsObject["PurchaseManagerUnity.OnAppleTransactionRestore() success."].AsInt;
        }
        return 0;
    }
    /// <summary>
    /// Reads per with a 1 fallback.
    /// </summary>
    public int GetPerValue(int index)
    {
        if (HasRowData())
        {
            return rows[index].AsObject["per"].AsInt;
        }
        return 1;
    }
    public int GetSignInSuccessFlag(int index)
    {
        if (HasRowsReady())
        {
            return rows[index].AsObject["OnAccountSignInRequestSuccess"].AsInt;
        }
        return 1;
    }
    public int GetAddFriendSuccessFlag(int index)
    {
        if (HasRowData())
        {
            return rows[index].AsObject["OnBackendAddFriendByUIDSuccess"].AsInt;
        }
        return 0;
    }

    /// <summary>
    /// Reads the $ENVFLIP key with a 1 fallback.
    /// </summary>
    public int GetEnvFlipFlag(int index)
    {
        if (HasRowData())
        {
            return rows[index].AsObject["$ENVFLIP"].AsInt;
        }
        return 1;
    }

    /// <summary>
    /// Reads the "&lt;" key; GetLessThanCode gives the same result, both falling back to 0.
    /// </summary>
    public int GetLessThanValue(int index)
    {
        if (IsRowSourceSet())
        {
            return rows[index].AsObject["<"].AsInt;
        }
        return 0;
    }
    public int GetSocialPrivateNoFriendsUse(int index)
    {
        if (HasData())
        {
            return rows[index].AsObject["socialprivatenofriendsuse"].AsInt;
        }
        return 0;
    }
    public int GetLessThanCode(int index)
    {
        if (HasData())
        {
            return rows[index].AsObject["<"].AsInt;
        }
        return 0;
    }
    public int GetRsaErrorFlag(int index)
    {
        if (HasRowData())
        {
            return rows[index].AsObject["BackendOperationsManager.RequestGetSocialStatsAvatar, exception while initializing RSACryptoServiceProvider:"].AsInt;
        }
        return 1;
    }
    /// <summary>
    /// Zero-fallback twin of GetUsDollarFlag.
    /// </summary>
    public int GetUsDollarValue(int index)
    {
        if (HasData())
        {
            return rows[index].AsObject[" US$"].AsInt;
        }
        return 0;
    }
    public int GetPlainFlag(int index)
    {
        if (HasRows())
        {
            return rows[index].AsObject[""].AsInt;
        }
        return 1;
    }
    public int GetBlankKeyValueB(int index)
    {
        if (IsRowSourceSet())
        {
            return rows[index].AsObject[""].AsInt;
        }
        return 1;
    }
    public int GetBlankKeyValue(int index)
    {
        if (IsRowSourceSet())
        {
            return rows[index].AsObject[""].AsInt;
        }
        return 0;
    }
    /// <summary>
    /// Reads bestvalue with a 0 fallback.
    /// </summary>
    public int GetBestValue(int index)
    {
        if (HasRowData())
        {
            return rows[index].AsObject["bestvalue"].AsInt;
        }
        return 0;
    }
    /// <summary>
    /// Reads the "&lt;i&gt;" key with a 1 fallback; GetDeleteValueText formats this result.
    /// </summary>
    public int GetIValue(int index)
    {
        if (IsRowSourceSet())
        {
            return rows[index].AsObject["<i>"].AsInt;
        }

        return 1;
    }

    public int GetBlankValue(int index)
    {
        if (HasRows())
        {
            return rows[index].AsObject[""].AsInt;
        }
        return 0;
    }
    public int GetImportantTitleFlag(int index)
    {
        if (HasData())
        {
            return rows[index].AsObject["importanttitle"].AsInt;
        }
        return 1;
    }
    public int GetGiftCardUpgradeSuccessFlag(int index)
    {
        if (IsRowSourceSet())
        {
            return rows[index].AsObject["OnBackendUpgradeToGiftCardSuccess"].AsInt;
        }
        return 1;
    }
    /// <summary>
    /// Reads dynamic with a 0 fallback.
    /// </summary>
    public int GetDynamicFlag(int index)
    {
        if (HasData())
        {
            return rows[index].AsObject["dynamic"].AsInt;
        }
        return 0;
    }
    public int GetEnvironmentLayerErrorFlag(int index)
    {
        if (HasRowsLoaded())
        {
            return rows[index].AsObject["Error. ShowHideEnvironmentLayer(), environmentLayer "].AsInt;
        }
        return 1;
    }
    /// <summary>
    /// Reads cdnerror as an integer; GetCardErrorText reads the same key as a string.
    /// </summary>
    public int GetCdnErrorCode(int index)
    {
        if (HasData())
        {
            return rows[index].AsObject["cdnerror"].AsInt;
        }
        return 0;
    }
    /// <summary>
    /// Reads p with a 1 fallback.
    /// </summary>
    public int GetPValue(int index)
    {
        if (HasRowsActive())
        {
            return rows[index].AsObject["p"].AsInt;
        }
        return 1;
    }
    /// <summary>
    /// Reads OnBackendGetIncentRewardAdException with a 0 fallback; GetValueAsText and GetPrimeText
    /// format this value.
    /// </summary>
    public int GetBackendIncentAdException(int index)
    {
        if (HasRowsReady())
        {
            return rows[index].AsObject["OnBackendGetIncentRewardAdException"].AsInt;
        }
        return 0;
    }
    /// <summary>
    /// Reads the single-space key with a 1 fallback; GetVideoLabel reads the same key as text.
    /// </summary>
    public int GetSpaceValue(int index)
    {
        if (HasRowsReady())
        {
            return rows[index].AsObject[" "].AsInt;
        }
        return 1;
    }
    /// <summary>
    /// Never checks rows: it forwards index, the column key and the language read from
    /// LanguageManager on this call, so the language is not cached here. The localized getters
    /// below follow this pattern with their own keys.
    /// </summary>
    public string GetLocalizedSrtText(int index)
    {
        return AssetQueries.GetString(index, "srt", LanguageManager.SharedInstance.GetSelectedLanguage());
    }

    public string GetLocalizedCardsTitle(int index)
    {
        return AssetQueries.GetString(index, "cardstitle", LanguageManager.SharedInstance.GetSelectedLanguage());
    }
    public string GetLocalizedCardsDesc(int index)
    {
        return AssetQueries.GetString(index, "cardsdesc", LanguageManager.SharedInstance.GetSelectedLanguage());
    }
    public string GetLocalizedAdServiceText(int index)
    {
        return AssetQueries.GetString(index, "adsvc", LanguageManager.SharedInstance.GetSelectedLanguage());
    }
    public string GetLocalizedBlankText(int index)
    {
        return AssetQueries.GetString(index, "djysi", LanguageManager.SharedInstance.GetSelectedLanguage());
    }
    public string GetLocalizedOkText(int index)
    {
        return AssetQueries.GetString(index, "ok", LanguageManager.SharedInstance.GetSelectedLanguage());
    }
    public string GetLocalizedEmptyText(int index)
    {
        return AssetQueries.GetString(index, "", LanguageManager.SharedInstance.GetSelectedLanguage());
    }
    /// <summary>
    /// Casts the node with SimpleJSON's string conversion when loaded; when unloaded it returns the
    /// literal instead.
    /// </summary>
    public string GetAssetBundleProfileText(int index)
    {
        if (HasData())
        {
            return (string)rows[index].AsObject["assetbundleprofiledatalocalized"];
        }
        return "giftcardsstockempty";
    }
    /// <summary>
    /// String read of the yes field, with a literal fallback when unloaded.
    /// </summary>
    public string GetYesText(int index)
    {
        if (HasRowsReady())
        {
            return (string)rows[index].AsObject["yes"];
        }
        return "ontradingcardclickbodyplayer";
    }

    public string GetQuotationErrorText(int index)
    {
        return AssetQueries.GetString(index, "JSON Parse: Quotation marks seems to be messed up.", LanguageManager.SharedInstance.GetSelectedLanguage());
    }

    /// <summary>
    /// String read with "$" as the unloaded fallback.
    /// </summary>
    public string GetOverlayText(int index)
    {
        if (IsRowSourceSet())
        {
            return (string)rows[index].AsObject["AVATAR.CLIENT.OVERLAY"];
        }
        return "$";
    }
    /// <summary>
    /// Reads cdnerror as text; when unloaded it returns the fixed message.
    /// </summary>
    public string GetCardErrorText(int index)
    {
        if (HasRowsReady())
        {
            return (string)rows[index].AsObject["cdnerror"];
        }
        return "WheelItem.IssueRewards() - cardDesc is null.";
    }
    /// <summary>
    /// Reads the single-space key as text, or "Video:" when unloaded.
    /// </summary>
    public string GetVideoLabel(int index)
    {
        if (HasRowData())
        {
            return (string)rows[index].AsObject[" "];
        }
        return "Video:";
    }
    /// <summary>
    /// Formats the integer from GetBackendIncentAdException as a decimal string; adding 0 leaves
    /// the value unchanged. Example: field 12 gives "12", and an unloaded table gives "0".
    /// </summary>
    public string GetValueAsText(int index)
    {
        return (GetBackendIncentAdException(index) + 0).ToString() ?? "SocialStatsUserPublicProfile.modified = false, OnFriendsPopupManagerRejectClick()";
    }
    public string GetDeleteValueText(int index)
    {
        // Formats GetIValue; because that getter falls back to 1, an unloaded table gives "1".
        return (GetIValue(index) + 0).ToString() ?? "Delete Value For {0}";
    }
    public string GetBdhPlusOneText(int index)
    {
        // Adds one to GetVolValue before formatting. Example: vol 4 gives "5"; an unloaded table
        // gives "1", since the getter's 0 fallback is incremented too.
        return (GetVolValue(index) + 1).ToString() ?? "";
    }
    public string GetLocalizedPlaybackSoonText(int index)
    {
        return AssetQueries.GetString(index, "OnVideoLayerPlaybackEndsSoon", LanguageManager.SharedInstance.GetSelectedLanguage());
    }

    public string GetLocalizedSelectedLanguageText(int index)
    {
        return AssetQueries.GetString(index, "cutscenetapagain", LanguageManager.SharedInstance.GetSelectedLanguage());
    }
    public string GetLocalizedAlignedText(int index)
    {
        return AssetQueries.GetString(index, "<align=\"center\"><alpha=#88>", LanguageManager.SharedInstance.GetSelectedLanguage());
    }

    /// <summary>
    /// Same key as GetLocalizedWishedText, so both return the same string for the same index and
    /// language.
    /// </summary>
    public string GetLocalizedWishedCardsText(int index)
    {
        return AssetQueries.GetString(index, "Trading/Wished cards userPublicProfile.modified = true hit", LanguageManager.SharedInstance.GetSelectedLanguage());
    }
    public string GetLocalizedWishedText(int index)
    {
        return AssetQueries.GetString(index, "Trading/Wished cards userPublicProfile.modified = true hit", LanguageManager.SharedInstance.GetSelectedLanguage());
    }
    public string GetLocalizedSaveCutsceneText(int index)
    {
        return AssetQueries.GetString(index, "OnPopupProfileSaveCutsceneInputCancel", LanguageManager.SharedInstance.GetSelectedLanguage());
    }

    public string GetLocalizedUidInputText(int index)
    {
        return AssetQueries.GetString(index, "OnPopupProfileUIDInputEndEdit", LanguageManager.SharedInstance.GetSelectedLanguage());
    }

    public string GetLocalizedFriendsOutOfDate(int index)
    {
        return AssetQueries.GetString(index, "friendsoutofdatesuccess", LanguageManager.SharedInstance.GetSelectedLanguage());
    }

    public string GetLocalizedDefaultText(int index)
    {
        return AssetQueries.GetString(index, "showpopupnewnamesequenceerror", LanguageManager.SharedInstance.GetSelectedLanguage());
    }
    public string GetLocalizedCharacterText(int index)
    {
        return AssetQueries.GetString(index, "Character ", LanguageManager.SharedInstance.GetSelectedLanguage());
    }
    public string GetLocalizedCollectableDownloadText(int index)
    {
        return AssetQueries.GetString(index, "OnAllCollectableCardsDownloadFailed", LanguageManager.SharedInstance.GetSelectedLanguage());
    }
    public string GetLocalizedAchievementText(int index)
    {
        return AssetQueries.GetString(index, "OnAchievementSyncSuccess", LanguageManager.SharedInstance.GetSelectedLanguage());
    }
    public string GetLocalizedCardsDefaultText(int index)
    {
        return AssetQueries.GetString(index, "onloadingmanagerasyncoperationprogresschange", LanguageManager.SharedInstance.GetSelectedLanguage());
    }

    /// <summary>
    /// String read of the row field, or "abouttitle" when unloaded.
    /// </summary>
    public string GetAboutTitleText(int index)
    {
        if (HasRowsActive())
        {
            return (string)rows[index].AsObject["SceneStoryManager.StoryStep.StoryStepType.setAvatar, using SETAVATAR is not allowed once autosuffix() had been enabled, use TAKE/RESTORE avatar snapshot"];
        }
        return "abouttitle";
    }
    /// <summary>
    /// Returns an empty string when unloaded rather than null.
    /// </summary>
    public string GetMidText(int index)
    {
        if (HasRowsActive())
        {
            return (string)rows[index].AsObject["mid"];
        }
        return "";
    }
    public string GetLobbySplashText(int index)
    {
        if (HasRows())
        {
            return (string)rows[index].AsObject[""];
        }
        return "OnLobbyStoryManagerDownloadSplashScreenSuccess";
    }
    /// <summary>
    /// Same computation as GetValueAsText, reading the same getter.
    /// </summary>
    public string GetPrimeText(int index)
    {
        return (GetBackendIncentAdException(index) + 0).ToString() ?? "″";
    }
    /// <summary>
    /// Reads "%" as text; when unloaded it returns "ok".
    /// </summary>
    public string GetPercentText(int index)
    {
        if (HasRowData())
        {
            return (string)rows[index].AsObject["%"];
        }
        return "ok";
    }

    public string GetEnvText(int index)
    {
        if (HasRowsActive())
        {
            return (string)rows[index].AsObject["env"];
        }
        return "";
    }

    /// <summary>
    /// Reads XXX as text; when unloaded it returns "YYY".
    /// </summary>
    public string GetXxxText(int index)
    {
        if (HasRowsLoaded())
        {
            return (string)rows[index].AsObject["XXX"];
        }
        return "YYY";
    }

    public string GetAssetBundleAvatarPack(int index)
    {
        if (HasData())
        {
            return (string)rows[index].AsObject["assetbundleavatarpack"];
        }
        return "";
    }
    /// <summary>
    /// String read of ok; GetOkCode and GetOkFlag read the same key as integers.
    /// </summary>
    public string GetOkText(int index)
    {
        if (HasRowData())
        {
            return (string)rows[index].AsObject["ok"];
        }
        return "OnBackendGetPublicProfileProfileItemSuccess";
    }
    public string GetLocalizedCharText(int index)
    {
        return AssetQueries.GetString(index, "char", LanguageManager.SharedInstance.GetSelectedLanguage());
    }
    /// <summary>
    /// All seven guards from here down run the same null test, so which one a member calls does not
    /// change its result.
    /// </summary>
    public bool HasRows()
    {
        return rows != null;
    }
    public bool HasData()
    {
        return rows != null;
    }
    public bool HasRowData()
    {
        return rows != null;
    }
    public bool HasRowsActive()
    {
        return rows != null;
    }
    public bool IsRowSourceSet()
    {
        return rows != null;
    }
    public bool HasRowsReady()
    {
        return rows != null;
    }
    public bool HasRowsLoaded()
    {
        return rows != null;
    }
    /// <summary>
    /// True when the field is at most value, since !(x &gt; value) equals x &lt;= value for ints.
    /// Example: field 3 with value 3 gives true, and field 4 gives false. An unloaded table gives
    /// false.
    /// </summary>
    public bool IsStoryHeaderVisibleUpTo(int index, int value)
    {
        if (HasRowsReady())
        {
            return !(rows[index].AsObject["ShowStoryHeaderInterface"].AsInt > value);
        }
        return false;
    }
    /// <summary>
    /// Same at-most test on rev; rev 5 passes for value 5 and fails for value 4. An unloaded table
    /// gives false.
    /// </summary>
    public bool IsRevNotAbove(int index, int value)
    {
        if (HasRowsActive())
        {
            return !(rows[index].AsObject["rev"].AsInt > value);
        }
        return false;
    }
    /// <summary>
    /// When unloaded it returns true, so missing data reads as if the field were zero.
    /// </summary>
    public bool IsWishCardClickBodyZero(int index)
    {
        if (HasRowsActive())
        {
            return rows[index].AsObject["onwishcardclickbody"].AsInt == 0;
        }
        return true;
    }
    /// <summary>
    /// Also true when unloaded, matching IsWishCardClickBodyZero.
    /// </summary>
    public bool IsSponsorBodyZero(int index)
    {
        if (HasRowsActive())
        {
            return rows[index].AsObject["sponsorbody1"].AsInt == 0;
        }
        return true;
    }
    /// <summary>
    /// Unlike the two zero tests above, an unloaded table gives false.
    /// </summary>
    public bool IsProfileMutexClear(int index)
    {
        if (HasData())
        {
            return rows[index].AsObject["AddNewMyProfileTopMatchEntryMutex() updating "].AsInt == 0;
        }
        return false;
    }
    /// <summary>
    /// At-most test that gives true when unloaded, the reverse of IsRevNotAbove's fallback.
    /// </summary>
    public bool IsCccNotAbove(int index, int value)
    {
        if (HasRows())
        {
            return !(rows[index].AsObject["ccc"].AsInt > value);
        }
        return true;
    }
    /// <summary>
    /// Strict greater-than: field 5 with value 5 gives false, field 6 gives true. An unloaded table
    /// gives true.
    /// </summary>
    public bool IsChassAbove(int index, int value)
    {
        if (!IsRowSourceSet())
        {
            return true;
        }
        return (rows[index].AsObject["chass"].AsInt > value) ? true : false;
    }
    /// <summary>
    /// Only exactly 1 counts; a field of 2 gives false, and so does an unloaded table.
    /// </summary>
    public bool IsIsvEnabled(int index)
    {
        if (HasRowsActive())
        {
            return rows[index].AsObject["isv"].AsInt == 1;
        }
        return false;
    }
    /// <summary>
    /// Same exact-1 test on vid, false when unloaded.
    /// </summary>
    public bool IsVidOne(int index)
    {
        if (HasRowData())
        {
            return rows[index].AsObject["vid"].AsInt == 1;
        }
        return false;
    }
    /// <summary>
    /// Strict greater-than like IsChassAbove, but false when unloaded.
    /// </summary>
    public bool IsPlusAbove(int index, int value)
    {
        if (!HasRowData())
        {
            return false;
        }
        return (rows[index].AsObject["+"].AsInt > value) ? true : false;
    }
    /// <summary>
    /// True for rev 0 and also true when unloaded.
    /// </summary>
    public bool IsRevZero(int index)
    {
        if (HasRowData())
        {
            return rows[index].AsObject["rev"].AsInt == 0;
        }
        return true;
    }
    /// <summary>
    /// At-most test on no, false when unloaded.
    /// </summary>
    public bool IsNoNotAbove(int index, int value)
    {
        if (!HasRowsLoaded())
        {
            return false;
        }
        return !(rows[index].AsObject["no"].AsInt > value);
    }
    /// <summary>
    /// At-most test that gives true when unloaded; field 2 with value 1 gives false.
    /// </summary>
    public bool IsSignInErrorNotAbove(int index, int value)
    {
        if (HasRows())
        {
            return !(rows[index].AsObject["signinerror001"].AsInt > value);
        }
        return true;
    }
}
