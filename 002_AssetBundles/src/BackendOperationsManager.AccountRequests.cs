/*
 * Builds account, purchase and gameplay requests and hands them to App42Manager by request name.
 * Sign-in, story chapter completion and gift card upgrade put their sensitive fields in a small
 * JSON object, encrypt it with an RSA public key and send it Base64-encoded under the key spld; if
 * encryption throws, an empty parameter object is sent instead. Immediate requests chain
 * QueueCustomCode calls before a final RunCustomCode, so the queued names come ahead of the main
 * request in one call, while PostponeCustomCode defers a request with no callbacks. Sign-in,
 * transaction, video layer and gift card requests call PrepareSyncState first, and
 * StringToBackendRequestType maps request names back to enum values.
 */
using UnityEngine;
using System;

using System.Security.Cryptography;
using System.Text;
using System;
using SimpleJSON;

public partial class BackendOperationsManager : MonoBehaviour
{
    /// <summary>
    /// Signs the current device in with the chosen option and login provider, clearing
    /// BackendResponseCache before anything is prepared or sent; onSuccess and onError are callback
    /// names passed through unchanged to RunCustomCode.
    /// </summary>
    public void RequestAccountSignIn(string signOption, LoginProvider loginProvider, string onSuccess, string onError)
    {
        BackendResponseCache.ClearCache();
        PrepareSyncState();

        var additionalParams = new JSONObject();
        var securedParams = new JSONObject();
        // Both values are plain strings inside the encrypted payload; sgm holds the enum member
        // name of loginProvider as produced by ToString.
        securedParams["sgk"] = signOption;
        securedParams["sgm"] = loginProvider.ToString();
        RSACryptoServiceProvider rsaProvider = new RSACryptoServiceProvider();
        try
        {
            // The key XML is assembled from many fragments held by GameConfig2, App42Manager,
            // AppUtilities, PopupSettingsManager and LanguageManager, and the concatenation order
            // is part of the key text, so reordering or editing any fragment yields a different or
            // unparsable key. A parse failure is only logged here and execution continues to the
            // encryption step.
            rsaProvider.FromXmlString(GameConfig2.KeyFragment37 + GameConfig2.KeyFragment38 + App42Manager.Instance.ConfigFragment059 + AppUtilities.RsaKeyPart43 + GameConfig2.KeyFragment39 + LanguageManager.SharedInstance.ConfigValue42 + GameConfig2.KeyFragment40 + GameConfig2.KeyFragment41 + App42Manager.Instance.ConfigFragment060 + GameConfig2.KeyFragment42 + App42Manager.Instance.ConfigFragment061 + AppUtilities.RsaKeyPart44 + PopupSettingsManager.ConfigFragment34 + GameConfig2.KeyFragment43 + LanguageManager.SharedInstance.ConfigValue43 + App42Manager.Instance.ConfigFragment062 + GameConfig2.KeyFragment44 + GameConfig2.KeyFragment45 + AppUtilities.RsaKeyPart45 + LanguageManager.SharedInstance.ConfigValue44 + App42Manager.Instance.ConfigFragment063 + App42Manager.Instance.ConfigFragment064 + LanguageManager.SharedInstance.ConfigValue45 + GameConfig2.KeyFragment46 + PopupSettingsManager.ConfigFragment35 + GameConfig2.KeyFragment47 + PopupSettingsManager.ConfigFragment36 + PopupSettingsManager.ConfigFragment37 + LanguageManager.SharedInstance.ConfigValue46 + AppUtilities.RsaKeyPart46 + PopupSettingsManager.ConfigFragment38 + AppUtilities.RsaKeyPart47 + PopupSettingsManager.ConfigFragment39 + AppUtilities.RsaKeyPart48 + PopupSettingsManager.ConfigFragment40 + AppUtilities.RsaKeyPart49 + AppUtilities.RsaKeyPart50 + GameConfig2.KeyFragment48 + GameConfig2.KeyFragment49 + App42Manager.Instance.ConfigFragment065 + App42Manager.Instance.ConfigFragment066 + PopupSettingsManager.ConfigFragment41 + AppUtilities.RsaKeyPart51 + PopupSettingsManager.ConfigFragment42 + GameConfig2.KeyFragment50 + GameConfig2.KeyFragment51 + AppUtilities.RsaKeyPart52 + App42Manager.Instance.ConfigFragment067 + PopupSettingsManager.ConfigFragment43 + PopupSettingsManager.ConfigFragment44 + App42Manager.Instance.ConfigFragment068 + LanguageManager.SharedInstance.ConfigValue47 + LanguageManager.SharedInstance.ConfigValue48 + GameConfig2.KeyFragment52 + GameConfig2.KeyFragment53 + LanguageManager.SharedInstance.ConfigValue49 + AppUtilities.RsaKeyPart53 + AppUtilities.RsaKeyPart54 + LanguageManager.SharedInstance.ConfigValue50 + GameConfig2.KeyFragment54 + LanguageManager.SharedInstance.ConfigValue51 + LanguageManager.SharedInstance.ConfigValue52 + PopupSettingsManager.ConfigFragment45 + GameConfig2.KeyFragment55 + AppUtilities.RsaKeyPart55 + GameConfig2.KeyFragment56 + GameConfig2.KeyFragment57 + LanguageManager.SharedInstance.ConfigValue53 + LanguageManager.SharedInstance.ConfigValue54 + App42Manager.Instance.ConfigFragment069 + PopupSettingsManager.ConfigFragment46 + GameConfig2.KeyFragment58 + LanguageManager.SharedInstance.ConfigValue55 + AppUtilities.RsaKeyPart56 + GameConfig2.KeyFragment59 + GameConfig2.KeyFragment60 + App42Manager.Instance.ConfigFragment070 + LanguageManager.SharedInstance.ConfigValue56 + PopupSettingsManager.ConfigFragment47 + App42Manager.Instance.ConfigFragment071 + GameConfig2.KeyFragment61 + LanguageManager.SharedInstance.ConfigValue57 + LanguageManager.SharedInstance.ConfigValue58 + AppUtilities.RsaKeyPart57 + PopupSettingsManager.ConfigFragment48 + AppUtilities.RsaKeyPart58 + AppUtilities.RsaKeyPart59 + GameConfig2.KeyFragment62 + AppUtilities.RsaKeyPart60 + GameConfig2.KeyFragment63 + App42Manager.Instance.ConfigFragment072 + AppUtilities.RsaKeyPart61 + App42Manager.Instance.ConfigFragment073 + App42Manager.Instance.ConfigFragment074 + LanguageManager.SharedInstance.ConfigValue59 + LanguageManager.SharedInstance.ConfigValue60 + AppUtilities.RsaKeyPart62 + AppUtilities.RsaKeyPart63 + GameConfig2.KeyFragment64 + AppUtilities.RsaKeyPart64 + PopupSettingsManager.ConfigFragment49 + LanguageManager.SharedInstance.ConfigValue61 + App42Manager.Instance.ConfigFragment075 + AppUtilities.RsaKeyPart65 + AppUtilities.RsaKeyPart66 + PopupSettingsManager.ConfigFragment50 + LanguageManager.SharedInstance.ConfigValue62 + LanguageManager.SharedInstance.ConfigValue63 + LanguageManager.SharedInstance.ConfigValue64 + PopupSettingsManager.ConfigFragment51 + GameConfig2.KeyFragment65 + GameConfig2.KeyFragment66 + App42Manager.Instance.ConfigFragment076 + AppUtilities.RsaKeyPart67 + GameConfig2.KeyFragment67 + LanguageManager.SharedInstance.ConfigValue65 + LanguageManager.SharedInstance.ConfigValue66 + GameConfig2.KeyFragment68 + GameConfig2.KeyFragment69 + AppUtilities.RsaKeyPart68 + LanguageManager.SharedInstance.ConfigValue67 + GameConfig2.KeyFragment70 + GameConfig2.KeyFragment71 + GameConfig2.KeyFragment72 + PopupSettingsManager.ConfigFragment52 + PopupSettingsManager.ConfigFragment53 + LanguageManager.SharedInstance.ConfigValue68 + GameConfig2.KeyFragment73);
        }
        catch (Exception e)
        {
            AppUtilities.DiscardNoticeJ("BackendOperationsManager.RequestAccountSignIn, exception while initializing RSACryptoServiceProvider:" + e.ToString());
        }
        if (rsaProvider != null)
        {
            try
            {
                // The JSON text is turned into bytes with ASCII, so any non-ASCII character
                // becomes '?', and the false argument selects PKCS#1 v1.5 padding rather than
                // OAEP. A payload longer than the key can hold makes Encrypt throw, which ends in
                // the catch below.
                var bytes = rsaProvider.Encrypt(Encoding.ASCII.GetBytes(securedParams.ToString()), false);
                rsaProvider.Dispose();
                // Base64 lets the binary ciphertext travel as an ordinary JSON string value.
                additionalParams["spld"] = Convert.ToBase64String(bytes);
            }
            catch (Exception e)
            {
                // On any encryption error the whole parameter object is replaced with an empty
                // one, so the request is still sent, only without spld.
                additionalParams = new JSONObject();
                AppUtilities.LogExceptionWithPrefix(e);
            }
        }
        // An account with no email, whether null or an empty string, takes the register-capable
        // path; any non-empty email takes a plain signIn.
        if (Account.Current.Email == null || Account.Current.Email.Length == 0)
        {
            // basicSync and getGeneralBalance are queued ahead of signInOrRegister in this order,
            // and the balance request's parameters come from OptimizeForCachedResponse.
            App42Manager.Instance.QueueCustomCode(BackendRequestType.basicSync.ToString(), null).QueueCustomCode(BackendRequestType.getGeneralBalance.ToString(), OptimizeForCachedResponse(BackendRequestType.getGeneralBalance)).RunCustomCode(BackendRequestType.signInOrRegister.ToString(), additionalParams, 3, null, onSuccess, onError);
        }
        else
        {
            // Known accounts send signIn alone, with no sync or balance request queued ahead of
            // it.
            App42Manager.Instance.RunCustomCode(BackendRequestType.signIn.ToString(), additionalParams, 3, null, onSuccess, onError);
        }
    }

    /// <summary>
    /// Defers a chapter completion report instead of sending it now, with story index, chapter
    /// index and account email encrypted together under a key separate from the sign-in key; no
    /// callbacks are attached.
    /// </summary>
    public void PostponeRequestStoryChapterComplete(int storyIndex, int chapterIndex)
    {
        var transferParams = new JSONObject();
        var securedParams = new JSONObject();
        // Indices are sent as decimal strings, for example story 2 and chapter 5 give sind "2" and
        // cind "5".
        securedParams["cind"] = chapterIndex.ToString();
        securedParams["sind"] = storyIndex.ToString();
        securedParams["uid"] = Account.Current.Email;
        RSACryptoServiceProvider rsaProvider = new RSACryptoServiceProvider();
        try
        {
            // The key is the standard RSAKeyValue XML form, with exponent and modulus as Base64
            // text.
            rsaProvider.FromXmlString("<RSAKeyValue><Exponent>AQAB</Exponent><Modulus>tPoPWXpX4Hr9FOWe6JzLx38GvwAY88KewBlvYzS2JlMS0dUtzUGhH0NYec0mGwZd2zxQ5+SlbyxuWnqm31X1FNWtgK18Pjao0cvh13GG2E5e3vuuONLZLB0gJNg2NHjl+WFsUYAhGDRti2xKKvlFR5A175RXLa17Iqq2oVw8JcyFV4bmeUHyTRSSN7rAuw2tuMb9AWkJayOArPz31FDtz8/QHi7iKd+DRgZJ1uY0Ku+pNjyFwYBQhTpqGONCM3C9N+Lh7zNASyqV8ZjKDlNZmcKpk2Hg85/0Vxs8qEqdliE9tzeD/9A/Iio+QsQMdUNlGlJ7H14/YdkPX9VwuGYnGw==</Modulus></RSAKeyValue>");
        }
        catch (Exception e)
        {
            AppUtilities.DiscardNoticeJ("BackendOperationsManager.RequestGetSocialStatsAvatar, exception while initializing RSACryptoServiceProvider:" + e.ToString());
        }
        if (rsaProvider != null)
        {
            try
            {
                var bytes = rsaProvider.Encrypt(Encoding.ASCII.GetBytes(securedParams.ToString()), false);
                rsaProvider.Dispose();
                transferParams["spld"] = Convert.ToBase64String(bytes);
            }
            catch (Exception e)
            {
                transferParams = new JSONObject();
                AppUtilities.LogExceptionWithPrefix(e);
            }
        }
        // Only the encrypted spld field, or an empty object after a failure, is deferred under the
        // storyChapterComplete name.
        App42Manager.Instance.PostponeCustomCode(BackendRequestType.storyChapterComplete.ToString(), transferParams);
    }

    /// <summary>
    /// Sends a store receipt for server-side processing together with the product id, after a
    /// queued basicSync.
    /// </summary>
    public void RequestProcessTransaction(string receiptJson, string productId, string onSuccess, string onValidationFailed, string onError)
    {
        PrepareSyncState();
        // The success and validation-failed callback names are kept in fields instead of being
        // passed along, because RunCustomCode below receives an empty success name; only onError
        // travels with the call.
        onBackendValidateTransactionSuccess = onSuccess;
        onBackendValidateTransactionFailed = onValidationFailed;
        // receiptJson must parse to a JSON object for this cast to succeed, and the receipt itself
        // becomes the request body.
        JSONObject transactionParams = (JSONObject)(JSON.Parse(receiptJson));
        // productId is written into the parsed receipt, replacing any productId key the receipt
        // already had.
        transactionParams["productId"] = productId;
        App42Manager.Instance.QueueCustomCode(BackendRequestType.basicSync.ToString(), null).RunCustomCode(BackendRequestType.processTransaction.ToString(), transactionParams, 3, null, "", onError);
    }

    /// <summary>
    /// Reports that playback of a video layer is about to end, after a queued videoLayerSync.
    /// </summary>
    public void RequestVideoLayerEndNotice(string videoLayerId, string onSuccess, string onError)
    {
        PrepareSyncState();
        var additionalParams = new JSONObject();
        // The layer id travels unencrypted under the key OnVideoLayerPlaybackEndsSoon.
        additionalParams["OnVideoLayerPlaybackEndsSoon"] = videoLayerId;
        // Unlike the other immediate requests this call passes 1 instead of 3 or 2, and adds the
        // extra arguments false and "%".
        App42Manager.Instance.QueueCustomCode(BackendRequestType.videoLayerSync.ToString(), null).RunCustomCode(BackendRequestType.videoLayerEndNotice.ToString(), additionalParams, 1, null, onSuccess, onError, false, "%");
    }

    /// <summary>
    /// Returns whatever App42Manager reports as its operation code; nothing is computed here.
    /// </summary>
    public OperationResult GetLastOperationCode()
    {
        return App42Manager.Instance.GetApp42OperationCode();
    }

    /// <summary>
    /// Defers a spin wheel request for the given lobby, sent as a decimal string such as "3", with
    /// no encryption and no callbacks.
    /// </summary>
    public void RequestSpinWheel2(int lobbyNumber)
    {
        var additionalParams = new JSONObject();
        additionalParams["lobby"] = lobbyNumber.ToString();
        App42Manager.Instance.PostponeCustomCode(BackendRequestType.spinWheel.ToString(), additionalParams);
    }

    /// <summary>
    /// Requests upgrading card cardId to a gift card, encrypting the account email and card id,
    /// after a queued basicSync.
    /// </summary>
    public void RequestUpgradeToGiftCard(string onSuccess, string onError, int cardId)
    {
        PrepareSyncState();

        var additionalParams = new JSONObject();
        var securedParams = new JSONObject();
        securedParams["uid"] = Account.Current.Email;
        // The card id is sent as a decimal string, so card 17 becomes cid "17".
        securedParams["cid"] = cardId.ToString();

        RSACryptoServiceProvider rsaProvider = new RSACryptoServiceProvider();
        try
        {
            // Yet another literal public key in RSAKeyValue XML form, distinct from the two used
            // above.
            rsaProvider.FromXmlString("<RSAKeyValue><Exponent>AQAB</Exponent><Modulus>lfPRgm0DmiKKSIXra7iaGOTiR1Vea6G04cTzuPDEOFxE08/OSxFv6NCldbNh3afPIQK55X2YRQLY47opRHvUL5ykbrDr6Igp9iG9MBiG+VB1npJnKJN8st9RVTVqe0sSkHo4BlfXfasDbad19XcCoiay7lzZowXOGQ9KZsmEYLwScYFBFDqldoeiUifpazbm2trUwy5OCFZVl6Nf8r4Zk3t1dN0Z1D5PGrlp/rpASTFrL+sFUBXWRQdDiP+F72gJ6JlTR+ll5ebkyxBrN3vg5qbBjod4QUclnpXzjcEF3VrsY/BkpusUXUWJK2Ht0BIb/p/NkV4pyxsqgmY0RkLL/w==</Modulus></RSAKeyValue>");
        }
        catch (Exception e)
        {
            AppUtilities.DiscardNoticeJ("BackendOperationsManager.RequestUpgradeToGiftCard, exception while initializing RSACryptoServiceProvider:" + e.ToString());
        }
        if (rsaProvider != null)
        {
            try
            {
                var bytes = rsaProvider.Encrypt(Encoding.ASCII.GetBytes(securedParams.ToString()), false);
                rsaProvider.Dispose();
                additionalParams["spld"] = Convert.ToBase64String(bytes);
            }
            catch (Exception e)
            {
                // As in the other encrypted requests, a failed encryption leaves an empty
                // parameter object and the request is still sent.
                additionalParams = new JSONObject();
                AppUtilities.LogExceptionWithPrefix(e);
            }
        }

        // This request passes 2 where sign-in and transaction pass 3.
        App42Manager.Instance.QueueCustomCode(BackendRequestType.basicSync.ToString(), null).RunCustomCode(BackendRequestType.upgradeToGiftCard.ToString(), additionalParams, 2, null, onSuccess, onError);
    }

    /// <summary>
    /// Starts the bundle download coroutine and returns at once; callbacks fire from the coroutine,
    /// and Unity can start it only while this component's GameObject is active.
    /// </summary>
    public void RequestLoadDefaultBundles(string onSuccess, string onError, bool missingBundlesOnly)
    {
        // missingBundlesOnly is handed straight to the iterator, which decides whether bundles
        // already present are skipped.
        StartCoroutine(SendDDSCallsWithCacheIterator(missingBundlesOnly, onSuccess, onError));
    }

    /// <summary>
    /// Maps a request name back to its BackendRequestType by comparing it with each listed member's
    /// ToString text in turn, so a new request type must be added to this chain to be recognized.
    /// CompareTo is a culture-aware comparison, and a null requestName throws when CompareTo is
    /// called on it.
    /// </summary>
    public static BackendRequestType StringToBackendRequestType(string requestName)
    {
        // Names match only when CompareTo returns 0; the first equal entry wins, so the order of
        // the chain does not affect results while the names stay distinct.
        if (requestName.CompareTo(BackendRequestType.registerUser.ToString()) == 0)
            return BackendRequestType.registerUser;
        else if (requestName.CompareTo(BackendRequestType.processTransaction.ToString()) == 0)
            return BackendRequestType.processTransaction;
        else if (requestName.CompareTo(BackendRequestType.changeOwner.ToString()) == 0)
            return BackendRequestType.changeOwner;
        else if (requestName.CompareTo(BackendRequestType.signIn.ToString()) == 0)
            return BackendRequestType.signIn;
        else if (requestName.CompareTo(BackendRequestType.signInOrRegister.ToString()) == 0)
            return BackendRequestType.signInOrRegister;
        else if (requestName.CompareTo(BackendRequestType.getPurchasingBalance.ToString()) == 0)
            return BackendRequestType.getPurchasingBalance;
        else if (requestName.CompareTo(BackendRequestType.getDefaultBundles.ToString()) == 0)
            return BackendRequestType.getDefaultBundles;
        else if (requestName.CompareTo(BackendRequestType.storyChapterComplete.ToString()) == 0)
            return BackendRequestType.storyChapterComplete;
        else if (requestName.CompareTo(BackendRequestType.basicSync.ToString()) == 0)
            return BackendRequestType.basicSync;
        else if (requestName.CompareTo(BackendRequestType.saveSync.ToString()) == 0)
            return BackendRequestType.saveSync;
        else if (requestName.CompareTo(BackendRequestType.startPlayChapter.ToString()) == 0)
            return BackendRequestType.startPlayChapter;
        else if (requestName.CompareTo(BackendRequestType.restartChapterOrStory.ToString()) == 0)
            return BackendRequestType.restartChapterOrStory;
        else if (requestName.CompareTo(BackendRequestType.getDepot.ToString()) == 0)
            return BackendRequestType.getDepot;
        else if (requestName.CompareTo(BackendRequestType.checkForUpdates.ToString()) == 0)
            return BackendRequestType.checkForUpdates;
        else if (requestName.CompareTo(BackendRequestType.accountSuspended.ToString()) == 0)
            return BackendRequestType.accountSuspended;
        else if (requestName.CompareTo(BackendRequestType.getIncentAdReward.ToString()) == 0)
            return BackendRequestType.getIncentAdReward;
        else if (requestName.CompareTo(BackendRequestType.premiumChoice.ToString()) == 0)
            return BackendRequestType.premiumChoice;
        else if (requestName.CompareTo(BackendRequestType.getGeneralBalance.ToString()) == 0)
            return BackendRequestType.getGeneralBalance;
        else if (requestName.CompareTo(BackendRequestType.getStartedChapters.ToString()) == 0)
            return BackendRequestType.getStartedChapters;
        else if (requestName.CompareTo(BackendRequestType.getLiveEvents.ToString()) == 0)
            return BackendRequestType.getLiveEvents;
        else if (requestName.CompareTo(BackendRequestType.getStoryRankings.ToString()) == 0)
            return BackendRequestType.getStoryRankings;
        else if (requestName.CompareTo(BackendRequestType.rateChapter.ToString()) == 0)
            return BackendRequestType.rateChapter;
        else if (requestName.CompareTo(BackendRequestType.forgetAccount.ToString()) == 0)
            return BackendRequestType.forgetAccount;
        else if (requestName.CompareTo(BackendRequestType.consumePromoCode.ToString()) == 0)
            return BackendRequestType.consumePromoCode;
        else if (requestName.CompareTo(BackendRequestType.getSocialStatsAvatar.ToString()) == 0)
            return BackendRequestType.getSocialStatsAvatar;
        else if (requestName.CompareTo(BackendRequestType.getUserPublicProfile.ToString()) == 0)
            return BackendRequestType.getUserPublicProfile;
        else if (requestName.CompareTo(BackendRequestType.achievementsSync.ToString()) == 0)
            return BackendRequestType.achievementsSync;
        else if (requestName.CompareTo(BackendRequestType.emailSubscribe.ToString()) == 0)
            return BackendRequestType.emailSubscribe;
        else if (requestName.CompareTo(BackendRequestType.emailUnsubscribe.ToString()) == 0)
            return BackendRequestType.emailUnsubscribe;
        else if (requestName.CompareTo(BackendRequestType.startFreePass.ToString()) == 0)
            return BackendRequestType.startFreePass;
        else if (requestName.CompareTo(BackendRequestType.consumeEnergy.ToString()) == 0)
            return BackendRequestType.consumeEnergy;
        else if (requestName.CompareTo(BackendRequestType.getHallOfFame.ToString()) == 0)
            return BackendRequestType.getHallOfFame;
        else if (requestName.CompareTo(BackendRequestType.getCardsBalance.ToString()) == 0)
            return BackendRequestType.getCardsBalance;
        else if (requestName.CompareTo(BackendRequestType.getCardVolumesBalance.ToString()) == 0)
            return BackendRequestType.getCardVolumesBalance;
        else if (requestName.CompareTo(BackendRequestType.getDropChancesBalance.ToString()) == 0)
            return BackendRequestType.getDropChancesBalance;
        else if (requestName.CompareTo(BackendRequestType.breakCard.ToString()) == 0)
            return BackendRequestType.breakCard;
        else if (requestName.CompareTo(BackendRequestType.spinWheel.ToString()) == 0)
            return BackendRequestType.spinWheel;
        else if (requestName.CompareTo(BackendRequestType.unlockCardsVolume.ToString()) == 0)
            return BackendRequestType.unlockCardsVolume;
        else if (requestName.CompareTo(BackendRequestType.upgradeToGiftCard.ToString()) == 0)
            return BackendRequestType.upgradeToGiftCard;
        else if (requestName.CompareTo(BackendRequestType.updateUserPublicProfileFriends.ToString()) == 0)
            return BackendRequestType.updateUserPublicProfileFriends;
        else
            AppUtilities.DiscardNoticeJ("StringToBackendRequestType() unknown value.");
        // Any name not listed above is logged and mapped to BackendRequestType.none instead of
        // throwing, so callers should check for none.
        return BackendRequestType.none;
    }
}
