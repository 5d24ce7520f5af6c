/*
 * Builds and sends backend requests for avatar choice, save upload, card progress, favorites,
 * sound state and chapter start, and maps server strings back to request types. Several senders
 * first call PrepareSyncState, fill an outer JSONObject, then RSA-encrypt a small inner JSON
 * payload (account email plus request indexes) and store the Base64 ciphertext in the outer
 * object. Requests either join the App42Manager.Instance queue through QueueCustomCode or go out
 * through RunCustomCode, which also receives the success and exception event names, a caching flag
 * and a cache key. StartPlayChapterEnumerator is a coroutine that consults the request cache frame
 * by frame before it builds and sends its request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using System.Security.Cryptography;
using System.Text;
using System;

public partial class BackendOperationsManager : MonoBehaviour
{
    /// <summary>
    /// Sends the chosen avatar for a social profile. The profile index, the avatar collection index
    /// and the email travel only inside the encrypted payload, so the outer parameters hold nothing
    /// but spld.
    /// </summary>
    public void RequestGetSocialStatsAvatar(int _socialProfileIndex, int _socialAvatarCollectionIndex, string _onSuccessEvent, string _onExceptionEvent)
    {
        PrepareSyncState();
        JSONObject avatarParams = new JSONObject();
        JSONObject param2 = new JSONObject();
        param2["aind"] = _socialProfileIndex.ToString();
        param2["aec"] = _socialAvatarCollectionIndex.ToString();
        param2["uid"] = Account.Current.Email;
        RSACryptoServiceProvider _6 = new RSACryptoServiceProvider();
        // The key XML is joined in a fixed order from pieces on several managers. FromXmlString
        // needs one complete RSAKeyValue document, so reordering or dropping any piece makes it
        // throw.
        string _rpcCode = string.Concat(PopupSettingsManager.ConfigFragment09, App42Manager.Instance.ConfigFragment022, App42Manager.Instance.ConfigFragment023, App42Manager.Instance.ConfigFragment024, AppUtilities.RsaKeyPart16, LanguageManager.SharedInstance.ConfigValue16, GameConfig2.KeyFragment12, LanguageManager.SharedInstance.ConfigValue17, GameConfig2.KeyFragment13, App42Manager.Instance.ConfigFragment025, App42Manager.Instance.ConfigFragment026, PopupSettingsManager.ConfigFragment10, LanguageManager.SharedInstance.ConfigValue18, GameConfig2.KeyFragment14, LanguageManager.SharedInstance.ConfigValue19, LanguageManager.SharedInstance.ConfigValue20, App42Manager.Instance.ConfigFragment027, PopupSettingsManager.ConfigFragment11, App42Manager.Instance.ConfigFragment028, GameConfig2.KeyFragment15, LanguageManager.SharedInstance.ConfigValue21, GameConfig2.KeyFragment16, LanguageManager.SharedInstance.ConfigValue22, App42Manager.Instance.ConfigFragment029, AppUtilities.RsaKeyPart17, App42Manager.Instance.ConfigFragment030, LanguageManager.SharedInstance.ConfigValue23, PopupSettingsManager.ConfigFragment12, AppUtilities.RsaKeyPart18, PopupSettingsManager.ConfigFragment13, GameConfig2.KeyFragment17, App42Manager.Instance.ConfigFragment031, GameConfig2.KeyFragment18, AppUtilities.RsaKeyPart19, LanguageManager.SharedInstance.ConfigValue24);
        try
        {
            // A parse failure is only logged. Execution goes on to the encryption step with
            // whatever key the provider then holds.
            _6.FromXmlString(_rpcCode);
        }
        catch (Exception ex)
        {
            AppUtilities.DiscardNoticeJ(string.Concat("BackendOperationsManager.RequestGetSocialStatsAvatar, exception while initializing RSACryptoServiceProvider:", ex.ToString()));
        }
        if (_6 != null)
        {
            try
            {
                // Passing false selects PKCS#1 v1.5 padding, which limits the plaintext to the
                // modulus size minus 11 bytes. A longer payload throws and lands in the catch
                // below. ASCII encoding turns any non-ASCII character in the email into '?' before
                // it is encrypted.
                byte[] _8 = _6.Encrypt(Encoding.ASCII.GetBytes(param2.ToString()), false);
            
                string _9 = Convert.ToBase64String(_8);
                _6.Dispose();
                avatarParams["spld"] = _9;
            }
            catch (Exception ex)
            {
                // On any encryption failure the parameters become an empty object, so the request
                // is still sent, just without spld.
                avatarParams = new JSONObject();
                AppUtilities.LogExceptionWithPrefix(ex);
            }
        }
        // The local story record takes the new avatar index before the request runs, so it keeps
        // that index even if the backend call later fails.
        Account.Current.GetOrAddStory(_socialProfileIndex).AvatarIndex = _socialAvatarCollectionIndex;
        // Runs at once instead of queueing, with the caching flag off and no cache key.
        App42Manager.Instance.RunCustomCode(BackendRequestType.getSocialStatsAvatar.ToString(), avatarParams, 0, null, _onSuccessEvent, _onExceptionEvent, false, "");
    }
    /// <summary>
    /// Uploads the whole account under sd next to an encrypted payload holding only the email. Both
    /// event names default to empty strings.
    /// </summary>
    public void RequestSaveSync(string _onSuccessEvent = "", string _onExceptionEvent = "")
    {
        PrepareSyncState();
        JSONObject saveParams = new JSONObject();
        saveParams["sd"] = Account.Current.ToJsonArray();
        JSONObject param2 = new JSONObject();
        param2["uid"] = Account.Current.Email;
        RSACryptoServiceProvider _6 = new RSACryptoServiceProvider();
        // Same pattern as the avatar request with a longer piece list. The joined result must
        // still form one complete key document.
        string _rpcCode = string.Concat(AppUtilities.RsaKeyPart69, LanguageManager.SharedInstance.ConfigValue69, App42Manager.Instance.ConfigFragment077, AppUtilities.RsaKeyPart70, PopupSettingsManager.ConfigFragment54, App42Manager.Instance.ConfigFragment078, GameConfig2.KeyFragment74, App42Manager.Instance.ConfigFragment079, PopupSettingsManager.ConfigFragment55, PopupSettingsManager.ConfigFragment56, App42Manager.Instance.ConfigFragment080, LanguageManager.SharedInstance.ConfigValue70, PopupSettingsManager.ConfigFragment57, GameConfig2.KeyFragment75, GameConfig2.KeyFragment76, LanguageManager.SharedInstance.ConfigValue71, App42Manager.Instance.ConfigFragment081, LanguageManager.SharedInstance.ConfigValue72, AppUtilities.RsaKeyPart71, App42Manager.Instance.ConfigFragment082, App42Manager.Instance.ConfigFragment083, LanguageManager.SharedInstance.ConfigValue73, AppUtilities.RsaKeyPart72, GameConfig2.KeyFragment77, GameConfig2.KeyFragment78, AppUtilities.RsaKeyPart73, LanguageManager.SharedInstance.ConfigValue74, App42Manager.Instance.ConfigFragment084, App42Manager.Instance.ConfigFragment085, PopupSettingsManager.ConfigFragment58, PopupSettingsManager.ConfigFragment59, App42Manager.Instance.ConfigFragment086, LanguageManager.SharedInstance.ConfigValue75, GameConfig2.KeyFragment79, AppUtilities.RsaKeyPart74, PopupSettingsManager.ConfigFragment60, GameConfig2.KeyFragment80, PopupSettingsManager.ConfigFragment61, LanguageManager.SharedInstance.ConfigValue76, GameConfig2.KeyFragment81, PopupSettingsManager.ConfigFragment62, App42Manager.Instance.ConfigFragment087, LanguageManager.SharedInstance.ConfigValue77, AppUtilities.RsaKeyPart75, PopupSettingsManager.ConfigFragment63, GameConfig2.KeyFragment82, LanguageManager.SharedInstance.ConfigValue78, AppUtilities.RsaKeyPart76, PopupSettingsManager.ConfigFragment64, App42Manager.Instance.ConfigFragment088, GameConfig2.KeyFragment83, LanguageManager.SharedInstance.ConfigValue79, App42Manager.Instance.ConfigFragment089, PopupSettingsManager.ConfigFragment65, PopupSettingsManager.ConfigFragment66, AppUtilities.RsaKeyPart77, PopupSettingsManager.ConfigFragment67, LanguageManager.SharedInstance.ConfigValue80, App42Manager.Instance.ConfigFragment090, PopupSettingsManager.ConfigFragment68, LanguageManager.SharedInstance.ConfigValue81, App42Manager.Instance.ConfigFragment091, LanguageManager.SharedInstance.ConfigValue82, GameConfig2.KeyFragment84, PopupSettingsManager.ConfigFragment69, GameConfig2.KeyFragment85, GameConfig2.KeyFragment86, LanguageManager.SharedInstance.ConfigValue83, App42Manager.Instance.ConfigFragment092, GameConfig2.KeyFragment87, App42Manager.Instance.ConfigFragment093, AppUtilities.RsaKeyPart78, LanguageManager.SharedInstance.ConfigValue84, LanguageManager.SharedInstance.ConfigValue85, App42Manager.Instance.ConfigFragment094, GameConfig2.KeyFragment88, LanguageManager.SharedInstance.ConfigValue86, AppUtilities.RsaKeyPart79, PopupSettingsManager.ConfigFragment70, GameConfig2.KeyFragment89, AppUtilities.RsaKeyPart80, AppUtilities.RsaKeyPart81, GameConfig2.KeyFragment90, PopupSettingsManager.ConfigFragment71, AppUtilities.RsaKeyPart82, App42Manager.Instance.ConfigFragment095, AppUtilities.RsaKeyPart83, LanguageManager.SharedInstance.ConfigValue87, GameConfig2.KeyFragment91, GameConfig2.KeyFragment92, GameConfig2.KeyFragment93, App42Manager.Instance.ConfigFragment096, PopupSettingsManager.ConfigFragment72, LanguageManager.SharedInstance.ConfigValue88, App42Manager.Instance.ConfigFragment097, LanguageManager.SharedInstance.ConfigValue89, App42Manager.Instance.ConfigFragment098, AppUtilities.RsaKeyPart84, LanguageManager.SharedInstance.ConfigValue90, GameConfig2.KeyFragment94, AppUtilities.RsaKeyPart85, GameConfig2.KeyFragment95, App42Manager.Instance.ConfigFragment099, AppUtilities.RsaKeyPart86, GameConfig2.KeyFragment96, LanguageManager.SharedInstance.ConfigValue91, PopupSettingsManager.ConfigFragment73, PopupSettingsManager.ConfigFragment74, GameConfig2.KeyFragment97, AppUtilities.RsaKeyPart87, PopupSettingsManager.ConfigFragment75, LanguageManager.SharedInstance.ConfigValue92, App42Manager.Instance.ConfigFragment100, PopupSettingsManager.ConfigFragment76, App42Manager.Instance.ConfigFragment101, AppUtilities.RsaKeyPart88, GameConfig2.KeyFragment98, GameConfig2.KeyFragment99, AppUtilities.RsaKeyPart89, PopupSettingsManager.ConfigFragment77, GameConfig2.KeyFragment100, LanguageManager.SharedInstance.ConfigValue93, LanguageManager.SharedInstance.ConfigValue94, AppUtilities.RsaKeyPart90, App42Manager.Instance.ConfigFragment102, GameConfig2.KeyFragment101, LanguageManager.SharedInstance.ConfigValue95, PopupSettingsManager.ConfigFragment78);
        try
        {
            _6.FromXmlString(_rpcCode);
        }
        catch (Exception ex)
        {
            AppUtilities.DiscardNoticeJ(string.Concat("BackendOperationsManager.RequestSaveSync, exception while initializing RSACryptoServiceProvider:", ex.ToString()));
        }
        if (_6 != null)
        {
            try
            {
                // The encrypted payload is only the email, so its length, not the size of the
                // account data, decides whether the padding limit is reached.
                byte[] _19 = _6.Encrypt(Encoding.ASCII.GetBytes(param2.ToString()), false);
            
                string _20 = Convert.ToBase64String(_19);
                _6.Dispose();
                saveParams["spld"] = _20;
            }
            catch (Exception ex)
            {
                // Resetting saveParams also drops sd, so a failed encryption sends a saveSync
                // request carrying no account data at all.
                saveParams = new JSONObject();
                AppUtilities.LogExceptionWithPrefix(ex);
            }
        }
        App42Manager.Instance.RunCustomCode(BackendRequestType.saveSync.ToString(), saveParams, 2, null, _onSuccessEvent, _onExceptionEvent, false, "");
    }
    /// <summary>
    /// Adds a getCharacter entry with the nickname under card and the region under p. Nothing is
    /// encrypted, and no run call is made here, so the entry only joins the queue.
    /// </summary>
    public void RequestCardProgressSync()
    {
        PrepareSyncState();
        JSONObject _getCharacterData = new JSONObject();
        _getCharacterData["card"] = Account.Current.Nickname;
        _getCharacterData["p"] = Account.Current.Region;
        App42Manager.Instance.QueueCustomCode(BackendRequestType.getCharacter.ToString(), _getCharacterData);
    }
    /// <summary>
    /// Adds a basicSync entry with null parameters to the queue without sending it.
    /// </summary>
    public void QueueBasicSync()
    {
        App42Manager.Instance.QueueCustomCode(BackendRequestType.basicSync.ToString(), null);
    }
    /// <summary>
    /// Queues seven entries in a fixed order, each chained on the value QueueCustomCode returns,
    /// then hands the chapter start to RequestStartPlayChapter with true as its last argument. Most
    /// entries take their parameters from OptimizeForCachedResponse for a related request type. The
    /// none entry carries the download report.
    /// </summary>
    public void SignInAndStartChapter(int _chapterCode, int _storyChapterCode, int _storyIndex, string _onSuccessEvent, string _onExceptionEvent)
    {
        JSONObject _assetBundleGetParams = new JSONObject();
        // ReportDownloadSuccess is called once here, before any queue entry is added.
        _assetBundleGetParams["no"] = AssetsManager.GetInstance().ReportDownloadSuccess();
        App42Manager.Instance.QueueCustomCode(BackendRequestType.signInOrRegister.ToString(), OptimizeForCachedResponse(BackendRequestType.getDefaultBundles)).QueueCustomCode(BackendRequestType.none.ToString(), _assetBundleGetParams).QueueCustomCode(BackendRequestType.getPurchasingData.ToString(), OptimizeForCachedResponse(BackendRequestType.getPurchasingOffers)).QueueCustomCode(BackendRequestType.getDropChancesBalance.ToString(), OptimizeForCachedResponse(BackendRequestType.getDropChances)).QueueCustomCode(BackendRequestType.getPurchasingBalance.ToString(), OptimizeForCachedResponse(BackendRequestType.getPurchasingProducts)).QueueCustomCode(BackendRequestType.getCharacterBalance.ToString(), OptimizeForCachedResponse(BackendRequestType.getCharacterData)).QueueCustomCode(BackendRequestType.getPurchasingBalance.ToString(), OptimizeForCachedResponse(BackendRequestType.none));
        RequestStartPlayChapter(_onSuccessEvent, _onExceptionEvent, _chapterCode, _storyChapterCode, _storyIndex, true);
    }
    /// <summary>
    /// Coroutine behind a chapter start. It builds a cache key from the request type, story index
    /// and chapter index, for example getStartedChapters_3_7 for story 3, chapter 7. From the cache
    /// it decides whether to send at all, and only then builds an encrypted payload with the story
    /// index, chapter index and email.
    /// </summary>
    private IEnumerator StartPlayChapterEnumerator(int _storyIndex, int _chapterIndex, bool _cacheRequest, string _onSuccessEvent, string _onExceptionEvent, int _anthologyIndex)
    {
        // This static counter on SceneLobbyManager2 is reset on every start, before any early exit
        // below.
        SceneLobbyManager2.startChapterManInTheMiddleAttack = 0;
        string _4 = string.Concat(BackendRequestType.getStartedChapters.ToString(), "_", _storyIndex.ToString(), "_", _chapterIndex.ToString());
        CallResult requestCachingStatus = CallResult.none;
        // With caching requested, a key that is already registered ends the coroutine with no
        // request. Otherwise the key is registered before anything is sent, so a second call for
        // the same story and chapter made in the meantime exits here.
        if (_cacheRequest)
        {
            if (RequestIsCached(_4))
            {
                yield break;
            }
            else
            {
                RegisterCachedRequest(_4);
            }
        }
        else
        {
            // Without caching, a registered key is handled through ExecuteCachedRequestResponse.
            // The call is repeated once per frame while it reports requestProcessingUnderway, and
            // any other status leaves the loop.
            while (RequestIsCached(_4))
            {
                requestCachingStatus = ExecuteCachedRequestResponse(_4, true);
                if (requestCachingStatus != CallResult.requestProcessingUnderway)
                {
                    break;
                }
                yield return new WaitForEndOfFrame();
            }
            // Only success ends the coroutine here. The initial none, when the key was never
            // cached, and every other status fall through to a fresh request.
            if (requestCachingStatus == CallResult.success)
            {
                yield break;
            }
        }
        yield return new WaitForEndOfFrame();
        // PrepareSyncState runs only after the cache checks, so an early exit leaves sync state
        // untouched.
        PrepareSyncState();
        JSONObject _startPlayChapterParams = new JSONObject();
        _startPlayChapterParams["cst"] = Account.Current.GetRecentStoriesJson();
        // cst and clst stay outside the encryption. clst depends on _anthologyIndex, which is not
        // part of the cache key, so two calls that differ only in anthology share one key.
        _startPlayChapterParams["clst"] = Account.Current.GetCleanStoryKeys(_anthologyIndex);
        JSONObject jsonObject = new JSONObject();
        jsonObject["sind"] = _storyIndex.ToString();
        jsonObject["cind"] = _chapterIndex.ToString();
        jsonObject["uid"] = Account.Current.Email;

        RSACryptoServiceProvider _7 = new RSACryptoServiceProvider();
        string _rpcCode = string.Concat(LanguageManager.SharedInstance.ConfigValue30, LanguageManager.SharedInstance.ConfigValue31, App42Manager.Instance.ConfigFragment039, PopupSettingsManager.ConfigFragment24, App42Manager.Instance.ConfigFragment040, AppUtilities.RsaKeyPart27, AppUtilities.RsaKeyPart28, AppUtilities.RsaKeyPart29, AppUtilities.RsaKeyPart30, AppUtilities.RsaKeyPart31, AppUtilities.RsaKeyPart32, App42Manager.Instance.ConfigFragment041, GameConfig2.KeyFragment25, App42Manager.Instance.ConfigFragment042, App42Manager.Instance.ConfigFragment043, AppUtilities.RsaKeyPart33, GameConfig2.KeyFragment26, PopupSettingsManager.ConfigFragment25, GameConfig2.KeyFragment27, App42Manager.Instance.ConfigFragment044, LanguageManager.SharedInstance.ConfigValue32, AppUtilities.RsaKeyPart34, App42Manager.Instance.ConfigFragment045, GameConfig2.KeyFragment28, PopupSettingsManager.ConfigFragment26, App42Manager.Instance.ConfigFragment046, App42Manager.Instance.ConfigFragment047, LanguageManager.SharedInstance.ConfigValue33, App42Manager.Instance.ConfigFragment048, App42Manager.Instance.ConfigFragment049, App42Manager.Instance.ConfigFragment050, App42Manager.Instance.ConfigFragment051, PopupSettingsManager.ConfigFragment27, AppUtilities.RsaKeyPart35, PopupSettingsManager.ConfigFragment28);

        try
        {
            _7.FromXmlString(_rpcCode);
        }
        catch (Exception ex)
        {
            AppUtilities.DiscardNoticeJ(string.Concat("BackendOperationsManager.RequestStartPlayChapter, exception while initializing RSACryptoServiceProvider:", ex.ToString()));
        }
        if (_7 != null)
        {
            try
            {
                // Same PKCS#1 v1.5 path as the other senders. On failure the catch below replaces
                // the whole object, dropping cst and clst along with spld.
                byte[] _9 = _7.Encrypt(Encoding.ASCII.GetBytes(jsonObject.ToString()), false);
            
                string _10 = Convert.ToBase64String(_9);
                _7.Dispose();
                _startPlayChapterParams["spld"] = _10;
            }
            catch (Exception ex)
            {
                _startPlayChapterParams = new JSONObject();
                AppUtilities.LogExceptionWithPrefix(ex);
            }
        }
        // basicSync and startPlayChapter are queued ahead of the run call for getStartedChapters.
        // Only that run call receives the event names, the caching flag and the key built above.
        App42Manager.Instance.QueueCustomCode(BackendRequestType.basicSync.ToString(), null).QueueCustomCode(BackendRequestType.startPlayChapter.ToString(), _startPlayChapterParams).RunCustomCode(BackendRequestType.getStartedChapters.ToString(), null, 2, null, _onSuccessEvent, _onExceptionEvent, _cacheRequest, _4);
    }
    /// <summary>
    /// Sends the favorites list and the interactable flag inside the encrypted payload. Unlike the
    /// other senders here, it reads its key from a single literal string, encrypts with OAEP
    /// padding, and logs through DiscardNoticeE and LogExceptionViaInternal.
    /// </summary>
    public void SyncFavorites(JSONArray _storyStringFavoriteList, bool _interactable, string _onSuccessEvent, string _onExceptionEvent)
    {
        PrepareSyncState();
        JSONObject _balanceParams = new JSONObject();
        JSONObject param2 = new JSONObject();
        param2["favstostr2"] = _storyStringFavoriteList;
        param2[""] = Account.Current.Email;
        // The flag is written under one of two different keys, 1 under one when interactable and 0
        // under the other otherwise, so exactly one of them is present in the payload.
        if (_interactable)
            param2["\n"] = 1;
        else
            param2["errortitle"] = 0;
        RSACryptoServiceProvider _6 = new RSACryptoServiceProvider();
        string _rpcCode = "OnFacebookLoginFailed";
        try
        {
            _6.FromXmlString(_rpcCode);
        }
        catch (Exception ex)
        {
            AppUtilities.DiscardNoticeE(string.Concat("JSONNode", ex.ToString()));
        }
        if (_6 != null)
        {
            try
            {
                // Passing true selects OAEP padding, whose overhead is larger than PKCS#1 v1.5 (42
                // bytes with SHA-1). A long favorites list therefore reaches the key's size limit
                // sooner and falls into the catch, which sends an empty object.
                byte[] _8 = _6.Encrypt(Encoding.ASCII.GetBytes(param2.ToString()), true);
            
                string _9 = Convert.ToBase64String(_8);
                _6.Dispose();
                _balanceParams["OnBackendValidateTransactionSuccess"] = _9;
            }
            catch (Exception ex)
            {
                _balanceParams = new JSONObject();
                AppUtilities.LogExceptionViaInternal(ex);
            }
        }
        // Runs at once with the caching flag off and a fixed key string.
        App42Manager.Instance.RunCustomCode(BackendRequestType.editFavoriteStories.ToString(), _balanceParams, 1, null, _onSuccessEvent, _onExceptionEvent, false, "contentIndex");
    }
    /// <summary>
    /// Unlike the other senders, this calls ApplySyncState rather than PrepareSyncState and builds
    /// its parameters with BuildSyncOptions from the volume flag. It sends with the caching flag on
    /// and a fixed key, so every toggle uses the same key.
    /// </summary>
    public void SendSfxOnOffState(string _onSuccessEvent, string _onExceptionEvent, bool _volumeOn)
    {
        ApplySyncState();
        App42Manager.Instance.RunCustomCode(BackendRequestType.updateSfxState.ToString(), BuildSyncOptions(_volumeOn), 0, null, _onSuccessEvent, _onExceptionEvent, true, "UpdateSfxOnOffState");
    }
    /// <summary>
    /// Maps a server string to a BackendRequestType by testing equality in a fixed order, and the
    /// first equal string decides the result. Moving a check can therefore change which type a
    /// string maps to. For example, hdr returns signInOrRegister. A null argument throws
    /// NullReferenceException at the first CompareTo call. string.CompareTo compares by the current
    /// culture, not ordinally.
    /// </summary>
    public static BackendRequestType ParseRequestType2(string _responseFromServer)
    {
        if (_responseFromServer.CompareTo("") == 0)
            return BackendRequestType.none;
        if (_responseFromServer.CompareTo(" ") == 0)
            return BackendRequestType.getPurchasingBalance;
        if (_responseFromServer.CompareTo("hdr") == 0)
            return BackendRequestType.signInOrRegister;
        if (_responseFromServer.CompareTo("per") == 0)
            return BackendRequestType.changeOwner;
        if (_responseFromServer.CompareTo("OnBackendInitiateSteamTransactionFailed") == 0)
            return BackendRequestType.signIn;
        if (_responseFromServer.CompareTo("NEWSAVE: Using new save system.") == 0)
            return BackendRequestType.processTransaction;
        if (_responseFromServer.CompareTo("retry") == 0)
            return BackendRequestType.signInOrRegister;
        if (_responseFromServer.CompareTo("fps60") == 0)
            return BackendRequestType.getStoryProgress;
        if (_responseFromServer.CompareTo(" <i>") == 0)
            return BackendRequestType.getFriends;
        if (_responseFromServer.CompareTo("ok") == 0)
            return BackendRequestType.getInbox;
        if (_responseFromServer.CompareTo("id") == 0)
            return BackendRequestType.processTransaction;
        if (_responseFromServer.CompareTo("-") == 0)
            return BackendRequestType.getLeaderboard;
        if (_responseFromServer.CompareTo("_f9c802dbe2d3d2858c033d03ed6a321826ed56307d856b364fad4959028dc15a") == 0)
            return BackendRequestType.getDepot;
        if (_responseFromServer.CompareTo("errortitle") == 0)
            return BackendRequestType.storyChapterComplete;
        if (_responseFromServer.CompareTo("socialprofilesuspcantuse") == 0)
            return BackendRequestType.cr;
        if (_responseFromServer.CompareTo("title") == 0)
            return BackendRequestType.getRewards;
        if (_responseFromServer.CompareTo("$ENVMOVE") == 0)
            return BackendRequestType.getEnvironments;
        if (_responseFromServer.CompareTo("...") == 0)
            return BackendRequestType.getWardrobe;
        if (_responseFromServer.CompareTo(" entries from the user hidden list (ongoing) as obsolete.") == 0)
            return BackendRequestType.closeLevelPopup;
        if (_responseFromServer.CompareTo("ahash") == 0)
            return BackendRequestType.getAchievements;
        if (_responseFromServer.CompareTo("  ") == 0)
            return BackendRequestType.getNotifications;
        if (_responseFromServer.CompareTo("„") == 0)
            return BackendRequestType.restartChapterOrStory;
        if (_responseFromServer.CompareTo("sparkles") == 0)
            return BackendRequestType.getSpecialEffects;
        if (_responseFromServer.CompareTo("OnFriendsPopupDeleteClick") == 0)
            return BackendRequestType.storyChapterComplete;
        if (_responseFromServer.CompareTo("black") == 0)
            return BackendRequestType.getThemes;
        if (_responseFromServer.CompareTo("storyloaderr5") == 0)
            return BackendRequestType.getStoryLoad;
        if (_responseFromServer.CompareTo("„") == 0)
            return BackendRequestType.getPurchasingOffers;
        if (_responseFromServer.CompareTo("ok") == 0)
            return BackendRequestType.getOffers;
        if (_responseFromServer.CompareTo("OnRewardScreenAssetsDownloadSuccess") == 0)
            return BackendRequestType.getRewardScreenAssets;
        if (_responseFromServer.CompareTo("„") == 0)
            return BackendRequestType.getBundles;
        if (_responseFromServer.CompareTo("de") == 0)
            return BackendRequestType.getLocalization;
        if (_responseFromServer.CompareTo("„") == 0)
            return BackendRequestType.getEnvironmentsFront;
        if (_responseFromServer.CompareTo("OnStoryChoiceClickConfimed") == 0)
            return BackendRequestType.getLiveEvents;
        if (_responseFromServer.CompareTo("secondsshort") == 0)
            return BackendRequestType.getTimers;
        if (_responseFromServer.CompareTo("importanttitle") == 0)
            return BackendRequestType.getImportantMessages;
        if (_responseFromServer.CompareTo("OnBackendRequestSpinWheelSuccess") == 0)
            return BackendRequestType.spinWheel;
        if (_responseFromServer.CompareTo("errortitle") == 0)
            return BackendRequestType.getDropChances;
        if (_responseFromServer.CompareTo("storyAssetPackManager[i].environmentsFrontList[j] is null!") == 0)
            return BackendRequestType.getEnvironmentsFront;
        if (_responseFromServer.CompareTo("0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz") == 0)
            return BackendRequestType.generateCode;
        if (_responseFromServer.CompareTo("HD") == 0)
            return BackendRequestType.getHdAssets;
        // Any string with no match is reported through DiscardNoticeE and falls back to none.
        AppUtilities.DiscardNoticeE("");
        return BackendRequestType.none;
    }
}
