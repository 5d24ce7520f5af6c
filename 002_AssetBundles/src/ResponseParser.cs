/*
 * Copies one value out of a SimpleJSON object into the public string ParsedValue, and each Read
 * method looks up one fixed key. The methods share only that field, and every call overwrites it,
 * so a caller must read ParsedValue after one call and before the next. Keys range from short
 * lowercase tokens to long message-like strings with spaces and punctuation, and each is used
 * exactly as written.
 */
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// 컴포넌트별 Json파일 속 데이터를 가지는 클래스
/// </summary>
public class ResponseParser
{
    /// <summary>
    /// Holds only the result of the most recent Read call, and stays null until one of them runs.
    /// </summary>
    public string ParsedValue;
    // 파라미터로 받는 JSONObject는 컴포넌트별 Json 파일 속 데이터

    public void ReadSymbolKeyA(JSONObject json)
    {
        // The JSONNode returned by the indexer becomes a string through SimpleJSON's implicit
        // conversion, and every Read method depends on that same conversion.
        ParsedValue = json["</i>"];
    }

    public void ReadLck(JSONObject json)
    {
        ParsedValue = json["lck"];
    }

    public void ReadOk(JSONObject json)
    {
        ParsedValue = json["ok"];
    }

    public void ReadAssetBundleProfileData(JSONObject json)
    {
        ParsedValue = json["assetbundleprofiledata"];
    }

    public void ReadOkAlt(JSONObject json)
    {
        // Looks up the same "ok" key as ReadOk, so calling either one on the same object leaves
        // the same ParsedValue.
        ParsedValue = json["ok"];
    }

    public void ReadPid(JSONObject json)
    {
        ParsedValue = json["pid"];
    }

    public void ReadEmptyKeyA(JSONObject json)
    {
        ParsedValue = json[""];
    }

    public void ReadLayerVideo(JSONObject json)
    {
        ParsedValue = json["layervideo"];
    }

    public void ReadApp42Error(JSONObject json)
    {
        ParsedValue = json["app42error"];
    }

    public void ReadVol(JSONObject json)
    {
        // The key starts with a capital letter, and the lookup matches the case exactly, so "vol"
        // would not match it.
        ParsedValue = json["Vol"];
    }

    public void ReadEmptyKeyB(JSONObject json)
    {
        ParsedValue = json[""];
    }

    public void ReadCch(JSONObject json)
    {
        ParsedValue = json["cch"];
    }

    public void ReadOnPurchasingViewLeave(JSONObject json)
    {
        ParsedValue = json["OnPurchasingViewLeave"];
    }

    public void ReadOnPopupCardOptionsUnlockWithSpSuccess(JSONObject json)
    {
        ParsedValue = json["OnPopupCardOptionsUnlockWithSpSuccess"];
    }

    public void ReadLoadAssetCriticalError(JSONObject json)
    {
        // The key is the whole sentence, including its trailing colon, and it must match character
        // for character.
        ParsedValue = json["Critical error, type not implemented in ProcessAssetBundleLoadAssetOperationRequest():"];
    }

    public void ReadSecret(JSONObject json)
    {
        ParsedValue = json["secret"];
    }

    public void ReadLoadingHints(JSONObject json)
    {
        ParsedValue = json["loadinghints"];
    }

    public void ReadOnPurchasingViewLeaveAlt(JSONObject json)
    {
        ParsedValue = json["OnPurchasingViewLeave"];
    }

    public void ReadPreloadCriticalError(JSONObject json)
    {
        ParsedValue = json["Critical error, type not implemented in ProcessAssetBundlePreloadOperationRequest():"];
    }

    public void ReadSymbolKeyB(JSONObject json)
    {
        ParsedValue = json["<i>"];
    }

    public void ReadExportVars(JSONObject json)
    {
        ParsedValue = json["$EXPORTVARS"];
    }

    public void ReadXxx(JSONObject json)
    {
        ParsedValue = json["XXX"];
    }

    public void ReadAtKey(JSONObject json)
    {
        ParsedValue = json["@"];
    }

    public void ReadParenKey(JSONObject json)
    {
        // The key is a space followed by an opening parenthesis, and it would not match without
        // the leading space.
        ParsedValue = json[" ("];
    }

    public void ReadOnPopupOfferManagerContinue(JSONObject json)
    {
        ParsedValue = json["OnPopupOfferManagerContinueToPurchasingScreen"];
    }

    public void ReadFgupp(JSONObject json)
    {
        ParsedValue = json["fgupp"];
    }

    public void ReadSd(JSONObject json)
    {
        ParsedValue = json["sd"];
    }

    public void ReadLoadedAssetBundle(JSONObject json)
    {
        // The trailing colon is part of the key.
        ParsedValue = json["Loaded asset bundle:"];
    }

    public void ReadAcomp(JSONObject json)
    {
        ParsedValue = json["acomp"];
    }

    public void ReadPsk(JSONObject json)
    {
        ParsedValue = json["psk"];
    }

    public void ReadOnApplicationFocusBasicSyncSuccess(JSONObject json)
    {
        ParsedValue = json["OnApplicationFocusBasicSyncSuccess"];
    }

    public void ReadYes(JSONObject json)
    {
        ParsedValue = json["yes"];
    }

    public void ReadEmptyKeyC(JSONObject json)
    {
        ParsedValue = json[""];
    }

    public void ReadEmptyKeyD(JSONObject json)
    {
        ParsedValue = json[""];
    }

    public void ReadSlashKey(JSONObject json)
    {
        ParsedValue = json["/"];
    }

    public void ReadErrorTitle(JSONObject json)
    {
        ParsedValue = json["errortitle"];
    }

    public void ReadTdgcds(JSONObject json)
    {
        ParsedValue = json["tdgcds"];
    }

    public void ReadOnSuccessInitializeGamingServices(JSONObject json)
    {
        // The key keeps the dot, the parentheses and the final exclamation mark exactly as
        // written.
        ParsedValue = json["PurchaseManagerUnity.OnSuccessInitializeGamingServices()!"];
    }
}
