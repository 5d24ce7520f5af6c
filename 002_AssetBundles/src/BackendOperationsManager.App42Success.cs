/*
 * Applies a successful App42 custom-code reply to client state. A cached reply is stored against
 * its key and nothing else happens. A live reply carries a "res" array whose elements each name a
 * request type in "rt" and a payload in "p". Each element goes to BackendResponseCache first, then
 * a switch on its type writes to Account.Current, static fields of scene managers, catalogs and
 * events. Elements are handled in array order, so a later element sees state written by an earlier
 * one. Loading a full own profile sets a flag, and the entry and badge reloads run once after the
 * whole array.
 */
using SimpleJSON;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public partial class BackendOperationsManager : MonoBehaviour
{
    /// <summary>
    /// Entry point for a successful backend reply. When cached is true, key must equal the
    /// FirstText of an entry in cachedRequests. That entry receives the whole response as its
    /// JsonBody, and no fields change and no events fire. If no entry matches, the cached response
    /// is dropped without a log. When cached is false, key is not read.
    /// </summary>
    public void ProcessApp42Success(JSONObject app42Response, bool cached, string key)
    {
        // Both locals are assigned only on the live path. flag1 records whether any element
        // delivered a full own profile, and it gates the reload block after the loop.
        JSONArray jsonArray;
        bool flag1;
        if (cached)
        {
            // Linear search that stops at the first equal key, so any later entry with the same
            // key keeps its old body.
            for (int index = 0; index < cachedRequests.Count; ++index)
            {
                if (cachedRequests[index].FirstText.Equals(key))
                {
                    cachedRequests[index].JsonBody = app42Response;
                    AppUtilities.IgnoreMessageA("Cached, app42 reponse received, not dispatched:" + app42Response.ToString());
                    break;
                }
            }
        }
        else
        {
            // The live reply must hold its results under "res" as an array. Each element is a
            // separate typed result from one batched call.
            jsonArray = app42Response["res"].AsArray;
            AppUtilities.IgnoreMessageA("Response custom code: " + jsonArray.ToString());
            flag1 = false;
            // An empty array leaves flag1 false, so the reload after the loop is skipped and no
            // state changes.
            if (jsonArray.Count == 0)
            {
                AppUtilities.DiscardNoticeB("Custom code returned an empty response array! This is not possible.");
            }
            else
            {
                for (int index1 = 0; index1 < jsonArray.Count; ++index1)
                {
                    JSONObject jsonObject = jsonArray[index1].AsObject;
                    // Every element passes through the response cache before its type-specific
                    // handling. This includes elements whose type matches no case below.
                    BackendResponseCache.ProcessBackendCacheResponse(jsonObject);
                    // The "rt" string picks the case, and a type with no case is ignored after the
                    // cache step. In SimpleJSON a missing key reads as a node that compares equal
                    // to null, which is why the checks below use != null to test whether a field
                    // is present.
                    BackendRequestType requestTypeFromString = StringToBackendRequestType((string)jsonObject["rt"]);
                    switch (requestTypeFromString)
                    {
                        case BackendRequestType.getSocialStatsAvatar:
                            try
                            {
                                // A difference is reported only when the stored and new values
                                // both lie in 1..100 and the stored value was recorded for the
                                // share slot that is active now. Example: stored 40 for slot 2,
                                // new value 25, active slot still 2, gives a difference of 15. If
                                // the slot changed, or either value is 0, the difference is 0.
                                if (jsonObject["p"]["top"] != (JSONNode)null)
                                {
                                    int asInt = jsonObject["p"]["top"].AsInt;
                                    if (SceneAvatarManager.topPercent > 0 && SceneAvatarManager.topPercent <= 100 && (asInt > 0 && asInt <= 100) && (SceneAvatarManager.topPercentActiveStory >= 0 && SceneAvatarManager.topPercentActiveStory == Account.Current.ActiveShareSlot))
                                        SceneAvatarManager.topPercentDifference = SceneAvatarManager.topPercent - asInt;
                                    else
                                        SceneAvatarManager.topPercentDifference = 0;
                                    // The new value and its slot are stored together, so the next
                                    // reply is compared against the same slot.
                                    SceneAvatarManager.topPercent = asInt;
                                    SceneAvatarManager.topPercentActiveStory = Account.Current.ActiveShareSlot;
                                }
                                break;
                            }
                            catch (Exception ex)
                            {
                                // A parsing error here is logged, and the loop goes on with the
                                // next element.
                                AppUtilities.LogExceptionWithPrefix(ex);
                                break;
                            }
                        case BackendRequestType.getUserPublicProfile:
                            try
                            {
                                // A notgenuine marker drops both sessions and cancels any user
                                // switch before the lobby and story detection events fire. The
                                // break then skips every other field in this payload.
                                if (jsonObject["p"]["notgenuine"] != (JSONNode)null)
                                {
                                    Account.Current.IsSwitchingUser = false;
                                    Account.Current.CurrentSession = null;
                                    Account.Current.PendingSession = null;
                                    EventDispatcher.Instance.Dispatch("OnLobbyManInTheMiddleAttackDetected", 0.0f);
                                    EventDispatcher.Instance.Dispatch("OnStoryManInTheMiddleAttackDetected", 0.0f);
                                    break;
                                }
                                // Local messages are cleared only when the server confirms with
                                // "syn" and a session exists. Without a session, pending messages
                                // are kept.
                                if (Account.Current.CurrentSession != null && Account.Current.Messages.Count > 0 && jsonObject["p"]["syn"] != (JSONNode)null)
                                {
                                    AppUtilities.IgnoreMessageA("BackendOperationsManager.ProcessApp42Success(): getUserPublicProfile: client cutscenes (" + Account.Current.Messages.Count.ToString() + ") synced, clearing data.");
                                    Account.Current.Messages.Clear();
                                }
                                // ServerConfig is reset before "ops" is read, so a reply without
                                // it leaves an empty object rather than the previous config.
                                Account.Current.ServerConfig = new JSONObject();
                                if (jsonObject["p"]["ops"] != (JSONNode)null)
                                {
                                    Account.Current.ServerConfig = jsonObject["p"]["ops"].AsObject;
                                }
                                if (jsonObject["p"]["gsec"] != (JSONNode)null)
                                {
                                    // The counter is only dispatched as an int event here. Unlike
                                    // basicSync, it does not touch IsSwitchingUser.
                                    EventDispatcher.Instance.DispatchIntValue("OnUpdateSocialEventsCounter", jsonObject["p"]["gsec"].AsInt);
                                }
                                // "profRand" fills PendingSession and can arrive together with
                                // "prof", so both sessions can end up set from one reply.
                                if (jsonObject["p"]["profRand"] != (JSONNode)null)
                                {
                                    Account.Current.PendingSession = new LobbyData();
                                    Account.Current.PendingSession.ParseProfile(jsonObject["p"]["profRand"].AsObject);
                                }
                                // A full own profile replaces CurrentSession, ends any user switch
                                // and merges cutscene data from "cuta" into the new session. It
                                // also sets flag1 so the reload block after the loop runs. The
                                // break means "modelse" is not read when "prof" is present.
                                if (jsonObject["p"]["prof"] != (JSONNode)null)
                                {
                                    Account.Current.IsSwitchingUser = false;
                                    Account.Current.CurrentSession = new LobbyData();
                                    Account.Current.CurrentSession.ParseProfile(jsonObject["p"]["prof"].AsObject);
                                    if (jsonObject["p"]["cuta"] != (JSONNode)null)
                                    {
                                        Account.Current.CurrentSession.MergeCutsceneData(jsonObject["p"]["cuta"].AsArray);
                                    }
                                    flag1 = true;
                                    break;
                                }
                                // Reached only without "prof". The switch flag is written only
                                // while it is false, so once true it stays true on this path. Any
                                // value other than 1 leaves it false.
                                if (jsonObject["p"]["modelse"] != (JSONNode)null && !Account.Current.IsSwitchingUser)
                                {
                                    Account.Current.IsSwitchingUser = jsonObject["p"]["modelse"].AsInt == 1;
                                    break;
                                }
                                break;
                            }
                            catch (Exception ex)
                            {
                                // The exception is logged and the loop continues, so session
                                // fields set before the failure stay in place.
                                AppUtilities.LogExceptionWithPrefix(ex);
                                break;
                            }
                        case BackendRequestType.getHallOfFame:
                            // Profiles is replaced with an empty list before the checks, so a
                            // notgenuine reply or one without "hof" leaves no stale entries.
                            Account.Current.Profiles = new List<LobbyData>();
                            if (jsonObject["p"]["notgenuine"] != (JSONNode)null)
                            {
                                EventDispatcher.Instance.Dispatch("OnLobbyManInTheMiddleAttackDetected", 0.0f);
                                EventDispatcher.Instance.Dispatch("OnStoryManInTheMiddleAttackDetected", 0.0f);
                                break;
                            }
                            if (jsonObject["p"]["hof"] != (JSONNode)null)
                            {
                                Account.Current.LoadStoryEntries(jsonObject["p"]["hof"].AsArray);
                                break;
                            }
                            break;
                        case BackendRequestType.updateUserPublicProfileFriends:
                            if (jsonObject["p"]["notgenuine"] != (JSONNode)null)
                            {
                                EventDispatcher.Instance.Dispatch("OnLobbyManInTheMiddleAttackDetected", 0.0f);
                                EventDispatcher.Instance.Dispatch("OnStoryManInTheMiddleAttackDetected", 0.0f);
                                break;
                            }
                            // Friends data is parked on the current session's DropChanceTable.
                            // Without a session, the array is discarded.
                            if (jsonObject["p"]["frds"] != (JSONNode)null && Account.Current.CurrentSession != null)
                            {
                                Account.Current.CurrentSession.DropChanceTable.PendingFriendsJson = jsonObject["p"]["frds"].AsArray;
                                break;
                            }
                            break;
                        case BackendRequestType.achievementsSync:
                            // Nickname and Region are cleared on every achievements reply, whether
                            // or not "ach" or "h" are present.
                            Account.Current.Nickname = "";
                            Account.Current.Region = "";
                            if (jsonObject["p"]["ach"] != (JSONNode)null)
                                SceneStoryManager.achievements = jsonObject["p"]["ach"].AsArray;
                            // The reward from "h" is written only when present. Otherwise the
                            // previous achievementSyncReward stays.
                            if (jsonObject["p"]["h"] != (JSONNode)null)
                            {
                                SceneStoryManager.achievementSyncReward = jsonObject["p"]["h"].AsInt;
                                break;
                            }
                            break;
                        case BackendRequestType.getStoryRankings:
                            try
                            {
                                // The entry list is reset first, so a reply without "votes" leaves
                                // it empty. An exception from either call is logged and does not
                                // stop later elements.
                                AssetEntryFilter.ResetEntryList();
                                if (jsonObject["p"]["votes"] != (JSONNode)null)
                                {
                                    AssetEntryFilter.LoadAindEntries(jsonObject["p"]["votes"].AsArray);
                                    break;
                                }
                                break;
                            }
                            catch (Exception ex)
                            {
                                AppUtilities.LogExceptionWithPrefix(ex);
                                break;
                            }
                        case BackendRequestType.registerUser:
                            // "uid" becomes Account.Current.Email. The startPlayChapter and
                            // premiumChoice cases later compare their payload uid against this
                            // value, so a registerUser element earlier in the same array affects
                            // them.
                            Account.Current.Email = (string)jsonObject["p"]["uid"];
                            if (jsonObject["p"]["psk"] != (JSONNode)null)
                            {
                                // CurrentLocale is overwritten only when "psk" is present.
                                Account.Current.CurrentLocale = (string)jsonObject["p"]["psk"];
                                break;
                            }
                            break;
                        case BackendRequestType.storyChapterComplete:
                            // Unlike registerUser, this case checks that "p" itself exists before
                            // reading "psk".
                            if (jsonObject["p"] != (JSONNode)null && jsonObject["p"]["psk"] != (JSONNode)null)
                            {
                                Account.Current.CurrentLocale = (string)jsonObject["p"]["psk"];
                                break;
                            }
                            break;
                        case BackendRequestType.processTransaction:
                            // Only rsl 1 counts as success, and the whole element is passed to the
                            // success event. Any other value, including a missing field read as 0,
                            // fires the failure event.
                            if (jsonObject["p"]["rsl"].AsInt == 1)
                            {
                                EventDispatcher.Instance.DispatchWithObject(this.onBackendValidateTransactionSuccess, jsonObject);
                                break;
                            }
                            EventDispatcher.Instance.Dispatch(this.onBackendValidateTransactionFailed, 0.0f);
                            break;
                        case BackendRequestType.changeOwner:
                            try
                            {
                                // The account-collision analytics call has its own try, so a
                                // failure there cannot prevent the owner change below.
                                if (jsonObject["p"]["acoll"] != (JSONNode)null)
                                    FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.issueRep.ToString(), DiagnosticEvent.accCollision.ToString(), App42Manager.GetOsName().ToString(), false, false);
                            }
                            catch (Exception ex)
                            {
                                AppUtilities.LogExceptionWithPrefix(ex);
                            }
                            // doNotDispatchEvents is set before SetProfileData and RestartApp run,
                            // so both calls see it set. Keep this order.
                            App42Manager.doNotDispatchEvents = true;
                            Account.Current.SetProfileData(jsonObject["p"]["sd"].AsObject);
                            AppManager.Instance.RestartApp(true, false);
                            break;
                        case BackendRequestType.getPurchasingBalance:
                            // The catalog is loaded and sorted before the purchase manager is
                            // initialized, so initialization sees the new products.
                            ItemCatalog.Instance.LoadAndSortAscending(jsonObject["p"]["purchasingBalance"].AsArray);
                            PurchaseManagerBridge.Instance.GetPurchaseManager().Initialize();
                            break;
                        case BackendRequestType.getGeneralBalance:
                            // The parallel-download limit is read from the config set on the line
                            // before, so these two calls must stay in this order.
                            GameBalanceConfig.Instance.SetConfigData(jsonObject["p"]["generalBalance"].AsArray);
                            AssetsManager.Instance.SetMaxNumberOfParallelDownloads(GameBalanceConfig.Instance.GetMnpdValue());
                            break;
                        case BackendRequestType.getCardsBalance:
                            // Each of these three tables replaces its rows from a named array in
                            // the payload, with no presence check.
                            ConfigTable.Shared.SetRowSource(jsonObject["p"]["cardsBalance"].AsArray);
                            break;
                        case BackendRequestType.getCardVolumesBalance:
                            RecordCatalog.Instance.CommitRecords(jsonObject["p"]["cardVolumesBalance"].AsArray);
                            break;
                        case BackendRequestType.getDropChancesBalance:
                            StatTable.Instance.SetRows(jsonObject["p"]["dropChancesBalance"].AsArray);
                            break;
                        case BackendRequestType.breakCard:
                            // The break result is always written. The special-currency reward list
                            // is parsed only for a positive result; otherwise the previous list
                            // stays.
                            ProfileItem2.breakCardsResult = jsonObject["p"]["rsl"].AsInt;
                            if (ProfileItem2.breakCardsResult > 0 && jsonObject["p"]["brsl"] != (JSONNode)null)
                            {
                                // ParseIntsAll turns every element of "brsl" into an int.
                                ProfileItem2.breakCardSpecialCurrenciesReward = AppUtilities.ParseIntsAll(jsonObject["p"]["brsl"].AsArray);
                                break;
                            }
                            break;
                        case BackendRequestType.spinWheel:
                            // Reward, amount and card index are each updated only when the result
                            // is positive and the field is present. Otherwise they keep the values
                            // from an earlier spin.
                            WheelItem.spinWheelResult = jsonObject["p"]["rsl"].AsInt;
                            if (WheelItem.spinWheelResult > 0)
                            {
                                if (jsonObject["p"]["it"] != (JSONNode)null)
                                    WheelItem.spinWheelReward = jsonObject["p"]["it"].AsInt;
                                if (jsonObject["p"]["a"] != (JSONNode)null)
                                    WheelItem.spinWheelAmount = jsonObject["p"]["a"].AsInt;
                                if (jsonObject["p"]["cid"] != (JSONNode)null)
                                {
                                    WheelItem.spinWheelCardIndex = jsonObject["p"]["cid"].AsInt;
                                    break;
                                }
                                break;
                            }
                            break;
                        case BackendRequestType.unlockCardsVolume:
                            ProfileItem2.unlockCardWithSpecialCurrencyResult = jsonObject["p"]["rsl"].AsInt;
                            break;
                        case BackendRequestType.upgradeToGiftCard:
                            ProfileItem2.upgradeToGiftCardResult = jsonObject["p"]["rsl"].AsInt;
                            break;
                        case BackendRequestType.signIn:
                            // Profile data from "sd" is applied before the swap, so the swapped
                            // profile reflects the signed-in data. Without "sd", nothing changes.
                            if (jsonObject["p"]["sd"] != (JSONNode)null)
                            {
                                Account.Current.SetProfileData(jsonObject["p"]["sd"].AsObject);
                                Account.Current.SwapOutUserProfile();
                                break;
                            }
                            break;
                        case BackendRequestType.getDepot:
                            // The depot string from "cdndu" and the list from "cdnsd" are passed
                            // together to the asset manager.
                            AssetsManager.Instance.SetDepot((string)jsonObject["p"]["cdndu"], jsonObject["p"]["cdnsd"].AsArray);
                            break;
                        case BackendRequestType.getLiveEvents:
                            // Live events are initialized only when "le" is present and the
                            // element has no top-level "ched" field.
                            if (jsonObject["p"]["le"] != (JSONNode)null && jsonObject["ched"] == (JSONNode)null)
                            {
                                LiveEventsManager.Instance.Initialize(jsonObject["p"]["le"].AsArray);
                                break;
                            }
                            break;
                        case BackendRequestType.checkForUpdates:
                            // Three bounds from the payload are stored as they are, and a missing
                            // field reads as 0.
                            Account.Current.LastCardId = jsonObject["p"]["minr"].AsInt;
                            Account.Current.LastDeckId = jsonObject["p"]["maxr"].AsInt;
                            Account.Current.LastEventId = jsonObject["p"]["maxrf"].AsInt;
                            break;
                        case BackendRequestType.getStartedChapters:
                            // Started chapters are loaded from "sc" without a presence check.
                            Account.Current.LoadStartedChapters(jsonObject["p"]["sc"].AsArray);
                            break;
                        case BackendRequestType.getIncentAdReward:
                            Account.Current.SwapOutUserProfile();
                            // The profile swap runs before the reward values are stored. The
                            // amount is copied to both the reward and lobby scenes, so each reads
                            // the same number.
                            SceneLobbyManager2.incentAdResultRewardType = jsonObject["p"]["rwt"].AsInt;
                            SceneRewardManager.incentAdResultAmount = jsonObject["p"]["amt"].AsInt;
                            SceneLobbyManager2.incentAdResultAmount = SceneRewardManager.incentAdResultAmount;
                            break;
                        case BackendRequestType.accountSuspended:
                            // QueueCount keeps its previous value when "ec" is absent. The branch
                            // chosen below depends on the value left after this step.
                            if (jsonObject["p"]["ec"] != (JSONNode)null)
                                Account.Current.QueueCount = jsonObject["p"]["ec"].AsInt;
                            // A count of 0 marks the account as syncing and stores "time" as
                            // PlaySeconds, defaulting to 0. It then restarts, but the restart is
                            // skipped while the lobby is loading.
                            if (Account.Current.QueueCount == 0)
                            {
                                Account.Current.IsSyncing = true;
                                Account.Current.PlaySeconds = 0;
                                if (jsonObject["p"]["time"] != (JSONNode)null)
                                    Account.Current.PlaySeconds = jsonObject["p"]["time"].AsInt;
                                if (!SceneLobbyManager2.lobbyIsLoading)
                                {
                                    AppManager.Instance.RestartApp(true, false);
                                    break;
                                }
                                break;
                            }
                            // Any nonzero count logs the failure, resets the count and hides the
                            // connecting animation. It then signs out of the Apple, Facebook,
                            // Google Play and Steam providers and deletes all account data.
                            // Finally it marks the profile for clearing, sets the full quality
                            // level and restarts, and deletion happens before the restart is
                            // requested.
                            FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.coVerif.ToString(), DiagnosticEvent.coVerfailed.ToString(), "", false, false);
                            Account.Current.QueueCount = 0;
                            CommonUserInterface.Instance.HideConnectingAnimation();
                            AppleSignInManager.Instance.LogOut();
                            FacebookManager.Instance.LogOut();
                            GooglePlayServicesManager.Instance.LogOut();
                            SteamSignInManager.Instance.LogOut();
                            Account.Current.DeleteAllData();
                            SceneRestartManager.clearProfile = true;
                            DeviceTierUtility.QualityLevel = BuildVariant.full;
                            AppManager.Instance.RestartApp(true, false);
                            break;
                        case BackendRequestType.forgetAccount:
                            // HasPendingSave is true only for rsl 1, and the profile is swapped in
                            // either case.
                            Account.Current.HasPendingSave = jsonObject["p"]["rsl"].AsInt == 1;
                            Account.Current.SwapOutUserProfile();
                            break;
                        case BackendRequestType.consumePromoCode:
                            PromoCodesManager.backendOperationResult = jsonObject["p"]["rsl"].AsInt;
                            break;
                        case BackendRequestType.getDefaultBundles:
                            // Four bundles are queued in this order with the same options, except
                            // the purchasing view, which passes true as its seventh argument.
                            AssetsManager.Instance.QueueAssetBundleDownload(AssetBundleKind.AssetBundleHeadersPack, -1, -1, DownloadProceedMode.startDownloadAndProceed, false, true, false, null, -1, false, "", false, false);
                            AssetsManager.Instance.QueueAssetBundleDownload(AssetBundleKind.AssetBundleHeadersPack2, -1, -1, DownloadProceedMode.startDownloadAndProceed, false, true, false, null, -1, false, "", false, false);
                            AssetsManager.Instance.QueueAssetBundleDownload(AssetBundleKind.AssetBundleTextPack, -1, -1, DownloadProceedMode.startDownloadAndProceed, false, true, false, null, -1, false, "", false, false);
                            AssetsManager.Instance.QueueAssetBundleDownload(AssetBundleKind.AssetBundlePurchasingView, -1, -1, DownloadProceedMode.startDownloadAndProceed, false, true, true, null, -1, false, "", false, false);
                            break;
                        case BackendRequestType.saveSync:
                            // No payload fields are read for this type; it only unlocks all
                            // stories.
                            Account.Current.UnlockAllStories();
                            break;
                        case BackendRequestType.basicSync:
                            try
                            {
                                // Each of the first three blocks has its own try and fallback, so
                                // a bad value in one field does not stop the others. The fields
                                // read after them are not guarded, so an exception there leaves
                                // ProcessApp42Success entirely, skipping later elements and the
                                // reload block.
                                if (jsonObject["p"]["cfp"] != (JSONNode)null)
                                    Account.Current.Aliases = AppUtilities.ListStringsFromJsonC(jsonObject["p"]["cfp"].AsArray);
                                else
                                    Account.Current.Aliases = new List<string>();
                            }
                            catch (Exception ex)
                            {
                                AppUtilities.DiscardNoticeJ("BackendRequestType.basicSync, exception, failing safe:" + ex.ToString());
                                Account.Current.Aliases = new List<string>();
                            }
                            try
                            {
                                if (jsonObject["p"]["gsec"] != (JSONNode)null)
                                {
                                    // A positive counter also turns on user switching unless the
                                    // profile window is open. A zero counter leaves
                                    // IsSwitchingUser unchanged.
                                    int asInt = jsonObject["p"]["gsec"].AsInt;
                                    EventDispatcher.Instance.DispatchIntValue("OnUpdateSocialEventsCounter", jsonObject["p"]["gsec"].AsInt);
                                    if (asInt > 0 && !ProfileItem2.profileWindowActive)
                                    {
                                        Account.Current.IsSwitchingUser = true;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                AppUtilities.DiscardNoticeJ("BackendRequestType.basicSync, exception, failing safe:" + ex.ToString());
                            }
                            try
                            {
                                // A missing or unreadable "drft" falls back to 86400.
                                if (jsonObject["p"]["drft"] != (JSONNode)null)
                                    SceneLobbyManager2.dailyRewardFireTime = jsonObject["p"]["drft"].AsInt;
                                else
                                    SceneLobbyManager2.dailyRewardFireTime = 86400;
                            }
                            catch (Exception ex)
                            {
                                AppUtilities.DiscardNoticeJ("BackendRequestType.basicSync, exception, failing safe:" + ex.ToString());
                                SceneLobbyManager2.dailyRewardFireTime = 86400;
                            }
                            // Bio is cleared when "eml" is absent, rather than keeping the old
                            // value. "psk" below overwrites only when present.
                            if (jsonObject["p"]["eml"] != (JSONNode)null)
                                Account.Current.Bio = (string)jsonObject["p"]["eml"];
                            else
                                Account.Current.Bio = "";
                            if (jsonObject["p"]["psk"] != (JSONNode)null)
                                Account.Current.CurrentLocale = (string)jsonObject["p"]["psk"];
                            if (jsonObject["p"]["off"] != (JSONNode)null)
                                Account.Current.LoadPurchaseRecords(jsonObject["p"]["off"].AsArray);
                            if (jsonObject["p"]["dr"] != (JSONNode)null)
                                Account.Current.LoadDiscountState(jsonObject["p"]["dr"].AsObject);
                            if (jsonObject["p"]["rr"] != (JSONNode)null)
                                Account.Current.LoadEpisodeHeader(jsonObject["p"]["rr"].AsObject);
                            if (jsonObject["p"]["iaps"] != (JSONNode)null)
                                Account.Current.Notes = AppUtilities.ListStringsFromJsonC(jsonObject["p"]["iaps"].AsArray);
                            if (jsonObject["p"]["colcds"] != (JSONNode)null)
                                Account.Current.LoadExcludedStoryIds(jsonObject["p"]["colcds"].AsArray);
                            if (jsonObject["p"]["gftcds"] != (JSONNode)null)
                                Account.Current.ImportAccountData(jsonObject["p"]["gftcds"].AsArray);
                            if (jsonObject["p"]["upgcds"] != (JSONNode)null)
                                Account.Current.LoadSavedSlots(jsonObject["p"]["upgcds"].AsArray);
                            // Counts are recomputed after the three card lists above are loaded,
                            // so this call must stay after them.
                            EntryNavigator.Instance.RecountAll();
                            // These fields are read without presence checks, and a missing one
                            // becomes 0 through AsInt. The counters are wrapped in KeyedInt when
                            // stored.
                            Account.Current.FirstTypeGained = new KeyedInt(jsonObject["p"]["h"].AsInt);
                            Account.Current.SyncVersion = jsonObject["p"]["isp"].AsInt;
                            Account.Current.LastTrophyId = jsonObject["p"]["drs2"].AsInt;
                            Account.Current.FirstTypeSpent = new KeyedInt(jsonObject["p"]["e"].AsInt);
                            SceneLobbyManager2.energyFireTime = jsonObject["p"]["eft"].AsInt;
                            Account.Current.Tokens = new KeyedInt(jsonObject["p"]["spns"].AsInt);
                            Account.Current.Hearts2 = new KeyedInt(jsonObject["p"]["dospns"].AsInt);
                            WheelItem.spinsFireTime = jsonObject["p"]["sft"].AsInt;
                            Account.Current.Level = jsonObject["p"]["iat0"].AsInt;
                            Account.Current.Experience = jsonObject["p"]["iat1"].AsInt;
                            Account.Current.GemCount = jsonObject["p"]["iat2"].AsInt;
                            Account.Current.DefaultSlotIndex = jsonObject["p"]["iat3"].AsInt;
                            // TotalSpent and the three currency balances change only when their
                            // field is present.
                            if (jsonObject["p"]["adsvc"] != (JSONNode)null)
                                Account.Current.TotalSpent = jsonObject["p"]["adsvc"].AsInt;
                            if (jsonObject["p"]["sp0"] != (JSONNode)null)
                                Account.Current.Gold = new KeyedInt(jsonObject["p"]["sp0"].AsInt);
                            if (jsonObject["p"]["sp1"] != (JSONNode)null)
                                Account.Current.Gems = new KeyedInt(jsonObject["p"]["sp1"].AsInt);
                            if (jsonObject["p"]["sp2"] != (JSONNode)null)
                                Account.Current.Tickets = new KeyedInt(jsonObject["p"]["sp2"].AsInt);
                            // The presence of "nfcss", whatever its value, refreshes story locks
                            // and marks a first launch.
                            if (jsonObject["p"]["nfcss"] != (JSONNode)null)
                            {
                                Account.Current.RefreshStoryLocks();
                                Account.Current.IsFirstLaunch = true;
                            }
                            // ProfileImage is taken from "ahash" without a presence check.
                            Account.Current.ProfileImage = (string)jsonObject["p"]["ahash"];
                            try
                            {
                                // Each entry of "wph" is a product id looked up in the item
                                // catalog, and ids with no record are skipped. For a match, commas
                                // in the price hint become dots, so "4,99" becomes "4.99". It is
                                // then sent as a purchase event and as a transaction log, both in
                                // USD with quantity 1.
                                if (jsonObject["p"]["wph"] != (JSONNode)null)
                                {
                                    JSONArray jsonArray1 = jsonObject["p"]["wph"].AsArray;
                                    for (int index2 = 0; index2 < jsonArray1.Count; ++index2)
                                    {
                                        Dictionary<string, object> dictionary = new Dictionary<string, object>();
                                        string key1 = (string)jsonArray1[index2];
                                        ProductRecord offerByProductId = ItemCatalog.Instance.FindFirstByName(key1);
                                        if (offerByProductId != null)
                                        {
                                            dictionary.Add("af_revenue", (object)offerByProductId.Hint.Replace(",", "."));
                                            dictionary.Add("af_currency", (object)"USD");
                                            dictionary.Add("af_quantity", (object)"1");
                                            dictionary.Add("af_content_id", (object)offerByProductId.Title);
                                            GalriNixManagerBridge.Instance.SendEvent("af_purchase", dictionary);
                                            // The queued action is removed under the product title
                                            // and again with "_web" removed. A title "gems_web"
                                            // therefore clears both "gems_web" and "gems".
                                            Account.Current.RemoveQueuedAction(offerByProductId.Title);
                                            Account.Current.RemoveQueuedAction(offerByProductId.Title.Replace("_web", ""));
                                            FirebaseAnalyticsManager.Instance.LogTransaction(offerByProductId.Title, offerByProductId.Hint.Replace(",", "."), "USD", 1);
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // An exception stops the remaining history entries, but every
                                // basicSync field set above stays applied.
                                AppUtilities.DiscardNoticeJ("BackendOperationsManager.ProcessApp42Success() - exception when processing the web purchases history:" + ex.ToString());
                            }
                            break;
                        case BackendRequestType.consumeEnergy:
                            SceneStoryManager.consumeEnergyBackendOperationResult = jsonObject["p"]["rsl"].AsInt;
                            break;
                        case BackendRequestType.startPlayChapter:
                            // The result is stored before any check. It is written again from the
                            // same field once the signature passes.
                            SceneLobbyManager2.startPlayChapterBackendOperationResult = jsonObject["p"]["rsl"].AsInt;
                            // Checks run in this order: a top-level "sig" must exist, "p" must
                            // carry a "uid" equal to Account.Current.Email, and the signature must
                            // verify over "p". Each failing step replaces chapterSecurityKey with
                            // a random four-byte token, fires the lobby and story detection
                            // events, and logs which step failed.
                            if (jsonObject["sig"] != (JSONNode)null)
                            {
                                JSONObject asObject = jsonObject["p"].AsObject;
                                if (asObject["uid"] != (JSONNode)null)
                                {
                                    if (((string)asObject["uid"]).Equals(Account.Current.Email))
                                    {
                                        // The signed bytes are the UTF-8 text of "p" as this JSON
                                        // library serializes it. Verification passes only if the
                                        // server signed exactly that text.
                                        string str = (string)jsonObject["sig"];
                                        string asString = asObject.ToString();
                                        RSACryptoServiceProvider cryptoServiceProvider = new RSACryptoServiceProvider();
                                        try
                                        {
                                            // The key XML is the concatenation of these members in
                                            // this fixed order, and changing any term or its
                                            // position changes the key. If parsing throws, the
                                            // error is logged and verification continues with
                                            // whatever key the provider holds.
                                            cryptoServiceProvider.FromXmlString(App42Manager.Instance.ConfigFragment001 + App42Manager.Instance.ConfigFragment002 + LanguageManager.SharedInstance.ConfigValue01 + App42Manager.Instance.ConfigFragment003 + GameConfig2.KeyFragment01 + App42Manager.Instance.ConfigFragment004 + GameConfig2.KeyFragment02 + App42Manager.Instance.ConfigFragment005 + App42Manager.Instance.ConfigFragment006 + PopupSettingsManager.ConfigFragment01 + PopupSettingsManager.ConfigFragment02 + App42Manager.Instance.ConfigFragment007 + PopupSettingsManager.ConfigFragment03 + App42Manager.Instance.ConfigFragment008 + LanguageManager.SharedInstance.ConfigValue02 + AppUtilities.RsaKeyPart01 + PopupSettingsManager.ConfigFragment04 + LanguageManager.SharedInstance.ConfigValue03 + GameConfig2.KeyFragment03 + AppUtilities.RsaKeyPart02 + AppUtilities.RsaKeyPart03 + AppUtilities.RsaKeyPart04 + App42Manager.Instance.ConfigFragment009 + AppUtilities.RsaKeyPart05 + LanguageManager.SharedInstance.ConfigValue04 + AppUtilities.RsaKeyPart06 + App42Manager.Instance.ConfigFragment010 + AppUtilities.RsaKeyPart07 + App42Manager.Instance.ConfigFragment011 + App42Manager.Instance.ConfigFragment012 + LanguageManager.SharedInstance.ConfigValue05 + App42Manager.Instance.ConfigFragment013 + GameConfig2.KeyFragment04 + AppUtilities.RsaKeyPart08 + LanguageManager.SharedInstance.ConfigValue06);
                                        }
                                        catch (Exception ex)
                                        {
                                            AppUtilities.DiscardNoticeJ("BackendRequestType.startPlayChapter, exception while initializing RSACryptoServiceProvider:" + ex.ToString());
                                        }
                                        bool flag2;
                                        // VerifyData hashes the UTF-8 bytes with SHA-256 and
                                        // checks them against the Base64-decoded "sig". flag2
                                        // keeps the outcome for the success block below.
                                        if (!(flag2 = cryptoServiceProvider != null && cryptoServiceProvider.VerifyData(Encoding.UTF8.GetBytes(asString), (object)CryptoConfig.MapNameToOID("SHA256"), Convert.FromBase64String(str))))
                                        {
                                            SceneStoryManager.chapterSecurityKey = AppUtilities.RandomTokenFourBytes();
                                            EventDispatcher.Instance.Dispatch("OnLobbyManInTheMiddleAttackDetected", 0.0f);
                                            EventDispatcher.Instance.Dispatch("OnStoryManInTheMiddleAttackDetected", 0.0f);
                                            if (cryptoServiceProvider == null)
                                            {
                                                AppUtilities.DiscardNoticeJ("BackendRequestType.startPlayChapter, rsa is null.");
                                            }
                                            else
                                            {
                                                AppUtilities.DiscardNoticeJ("BackendRequestType.startPlayChapter, signature is invalid.");
                                            }
                                        }
                                        if (flag2)
                                        {
                                            // A verified reply supplies the chapter key in "sk".
                                            // Without it, a random four-byte token is used.
                                            if (jsonObject["p"]["sk"] != (JSONNode)null)
                                            {
                                                SceneStoryManager.chapterSecurityKey = (string)jsonObject["p"]["sk"];
                                            }
                                            else
                                            {
                                                SceneStoryManager.chapterSecurityKey = AppUtilities.RandomTokenFourBytes();
                                            }
                                            SceneLobbyManager2.startPlayChapterBackendOperationResult = jsonObject["p"]["rsl"].AsInt;
                                            JSONArray asArray1 = jsonObject["p"]["chsf"].AsArray;
                                            // Both choice lists are cleared before filling, so an
                                            // absent array leaves them empty rather than stale.
                                            // "chsf" entries are kept as strings and "chs" entries
                                            // as ints.
                                            SceneStoryManager.freePremiumChoicesFallback.Clear();
                                            if ((JSONNode)null != (JSONNode)asArray1)
                                            {
                                                for (int index2 = 0; index2 < asArray1.Count; ++index2)
                                                {
                                                    SceneStoryManager.freePremiumChoicesFallback.Add((string)asArray1[index2]);
                                                }
                                            }
                                            JSONArray asArray2 = jsonObject["p"]["chs"].AsArray;
                                            SceneStoryManager.freePremiumChoices.Clear();
                                            if ((JSONNode)null != (JSONNode)asArray2)
                                            {
                                                for (int index2 = 0; index2 < asArray2.Count; ++index2)
                                                {
                                                    SceneStoryManager.freePremiumChoices.Add(asArray2[index2].AsInt);
                                                }
                                            }
                                            // Quality limits and achievements are applied only
                                            // from a verified payload.
                                            if (jsonObject["p"]["cv"] != (JSONNode)null)
                                                TextParsingUtils.ApplyQualityLimits(jsonObject["p"]["cv"].AsArray);
                                            if (jsonObject["p"]["ach"] != (JSONNode)null)
                                                SceneStoryManager.achievements = jsonObject["p"]["ach"].AsArray;
                                            AppUtilities.IgnoreMessageA("BackendRequestType.startPlayChapter, signature verification succesful!");
                                        }
                                        // The provider is disposed after both the success and
                                        // failure handling.
                                        if (cryptoServiceProvider != null)
                                        {
                                            cryptoServiceProvider.Dispose();
                                        }
                                    }
                                    else
                                    {
                                        // A uid that differs from the stored Email gets the same
                                        // treatment as a bad signature.
                                        SceneStoryManager.chapterSecurityKey = AppUtilities.RandomTokenFourBytes();
                                        EventDispatcher.Instance.Dispatch("OnLobbyManInTheMiddleAttackDetected", 0.0f);
                                        EventDispatcher.Instance.Dispatch("OnStoryManInTheMiddleAttackDetected", 0.0f);
                                        AppUtilities.DiscardNoticeJ("BackendRequestType.startPlayChapter, uid not confirmed.");
                                    }
                                }
                                else
                                {
                                    SceneStoryManager.chapterSecurityKey = AppUtilities.RandomTokenFourBytes();
                                    EventDispatcher.Instance.Dispatch("OnLobbyManInTheMiddleAttackDetected", 0.0f);
                                    EventDispatcher.Instance.Dispatch("OnStoryManInTheMiddleAttackDetected", 0.0f);
                                    AppUtilities.DiscardNoticeJ("BackendRequestType.startPlayChapter, uid not found.");
                                }
                            }
                            else
                            {
                                SceneStoryManager.chapterSecurityKey = AppUtilities.RandomTokenFourBytes();
                                EventDispatcher.Instance.Dispatch("OnLobbyManInTheMiddleAttackDetected", 0.0f);
                                EventDispatcher.Instance.Dispatch("OnStoryManInTheMiddleAttackDetected", 0.0f);
                                AppUtilities.DiscardNoticeJ("BackendRequestType.startPlayChapter, signature not found.");
                            }
                            break;
                        case BackendRequestType.premiumChoice:
                            // Same checks as startPlayChapter, with a different key. Here the key
                            // material is a list: on any failure, choiceSecurityKeyList gets one
                            // random token per entry of choiceSecurityIdList, so three ids give
                            // three tokens.
                            SceneStoryManager.premiumChoiceBackendOperationResult = jsonObject["p"]["rsl"].AsInt;
                            if (jsonObject["sig"] != (JSONNode)null)
                            {
                                JSONObject asObject = jsonObject["p"].AsObject;
                                if (asObject["uid"] != (JSONNode)null)
                                {
                                    if (((string)asObject["uid"]).Equals(Account.Current.Email))
                                    {
                                        string str = (string)jsonObject["sig"];
                                        string asString = asObject.ToString();
                                        RSACryptoServiceProvider cryptoServiceProvider = new RSACryptoServiceProvider();
                                        try
                                        {
                                            cryptoServiceProvider.FromXmlString(GameConfig2.KeyFragment05 + GameConfig2.KeyFragment06 + GameConfig2.KeyFragment07 + PopupSettingsManager.ConfigFragment05 + AppUtilities.RsaKeyPart09 + App42Manager.Instance.ConfigFragment014 + App42Manager.Instance.ConfigFragment015 + GameConfig2.KeyFragment08 + GameConfig2.KeyFragment09 + App42Manager.Instance.ConfigFragment016 + AppUtilities.RsaKeyPart10 + PopupSettingsManager.ConfigFragment06 + AppUtilities.RsaKeyPart11 + LanguageManager.SharedInstance.ConfigValue07 + PopupSettingsManager.ConfigFragment07 + GameConfig2.KeyFragment10 + App42Manager.Instance.ConfigFragment017 + LanguageManager.SharedInstance.ConfigValue08 + LanguageManager.SharedInstance.ConfigValue09 + LanguageManager.SharedInstance.ConfigValue10 + GameConfig2.KeyFragment11 + App42Manager.Instance.ConfigFragment018 + AppUtilities.RsaKeyPart12 + AppUtilities.RsaKeyPart13 + AppUtilities.RsaKeyPart14 + AppUtilities.RsaKeyPart15 + App42Manager.Instance.ConfigFragment019 + LanguageManager.SharedInstance.ConfigValue11 + App42Manager.Instance.ConfigFragment020 + LanguageManager.SharedInstance.ConfigValue12 + LanguageManager.SharedInstance.ConfigValue13 + LanguageManager.SharedInstance.ConfigValue14 + App42Manager.Instance.ConfigFragment021 + LanguageManager.SharedInstance.ConfigValue15 + PopupSettingsManager.ConfigFragment08);
                                        }
                                        catch (Exception ex)
                                        {
                                            AppUtilities.DiscardNoticeJ("BackendRequestType.premiumChoice, exception while initializing RSACryptoServiceProvider:" + ex.ToString());
                                        }
                                        bool flag2;
                                        if (!(flag2 = cryptoServiceProvider != null && cryptoServiceProvider.VerifyData(Encoding.UTF8.GetBytes(asString), (object)CryptoConfig.MapNameToOID("SHA256"), Convert.FromBase64String(str))))
                                        {
                                            SceneStoryManager.choiceSecurityKeyList = AppUtilities.GenerateRandomTokensB(SceneStoryManager.choiceSecurityIdList.Count);
                                            EventDispatcher.Instance.Dispatch("OnLobbyManInTheMiddleAttackDetected", 0.0f);
                                            EventDispatcher.Instance.Dispatch("OnStoryManInTheMiddleAttackDetected", 0.0f);
                                            if (cryptoServiceProvider == null)
                                            {
                                                AppUtilities.DiscardNoticeJ("BackendRequestType.premiumChoice, rsa is null.");
                                            }
                                            else
                                            {
                                                AppUtilities.DiscardNoticeJ("BackendRequestType.premiumChoice, signature is invalid.");
                                            }
                                        }
                                        if (flag2)
                                        {
                                            SceneStoryManager.premiumChoiceBackendOperationResult = jsonObject["p"]["rsl"].AsInt;
                                            if (jsonObject["p"]["sk"] != (JSONNode)null)
                                            {
                                                // The verified "sk" array becomes the key list, and
                                                // nothing here ties its length to
                                                // choiceSecurityIdList.
                                                SceneStoryManager.choiceSecurityKeyList = AppUtilities.ListStringsFromJsonC(jsonObject["p"]["sk"].AsArray);
                                            }
                                            else
                                            {
                                                SceneStoryManager.choiceSecurityKeyList = AppUtilities.GenerateRandomTokensB(SceneStoryManager.choiceSecurityIdList.Count);
                                            }
                                            AppUtilities.IgnoreMessageA("BackendRequestType.premiumChoice, signature verification succesful!");
                                        }
                                        if (cryptoServiceProvider != null)
                                        {
                                            cryptoServiceProvider.Dispose();
                                        }
                                    }
                                    else
                                    {
                                        SceneStoryManager.choiceSecurityKeyList = AppUtilities.GenerateRandomTokensB(SceneStoryManager.choiceSecurityIdList.Count);
                                        EventDispatcher.Instance.Dispatch("OnLobbyManInTheMiddleAttackDetected", 0.0f);
                                        EventDispatcher.Instance.Dispatch("OnStoryManInTheMiddleAttackDetected", 0.0f);
                                        AppUtilities.DiscardNoticeJ("BackendRequestType.premiumChoice, uid not confirmed.");
                                    }
                                }
                                else
                                {
                                    SceneStoryManager.choiceSecurityKeyList = AppUtilities.GenerateRandomTokensB(SceneStoryManager.choiceSecurityIdList.Count);
                                    EventDispatcher.Instance.Dispatch("OnLobbyManInTheMiddleAttackDetected", 0.0f);
                                    EventDispatcher.Instance.Dispatch("OnStoryManInTheMiddleAttackDetected", 0.0f);
                                    AppUtilities.DiscardNoticeJ("BackendRequestType.premiumChoice, uid not found.");
                                }
                            }
                            else
                            {
                                SceneStoryManager.choiceSecurityKeyList = AppUtilities.GenerateRandomTokensB(SceneStoryManager.choiceSecurityIdList.Count);
                                EventDispatcher.Instance.Dispatch("OnLobbyManInTheMiddleAttackDetected", 0.0f);
                                EventDispatcher.Instance.Dispatch("OnStoryManInTheMiddleAttackDetected", 0.0f);
                                AppUtilities.DiscardNoticeJ("BackendRequestType.premiumChoice, signature not found.");
                            }
                            break;
                    }
                }
            }
            // Runs once after all elements, and only if a full own profile was loaded. Entries are
            // reloaded with no filter and the busy state is cleared. Any exception is logged.
            if (flag1)
            {
                try
                {
                    EntryNavigator.Instance.ReloadEntries(CardsFilter.cardsFilterNone, -1);
                    BadgeProgressTracker.Instance.ClearBusy();
                    // When profileDataAsset is loaded, the badge data is loaded, and the session's
                    // top-match data is initialized and then cleansed for false and then true.
                    // Without the asset, only the entry reload and busy clear run.
                    if (AssetsManager.Instance.profileDataAsset != null)
                    {
                        BadgeProgressTracker.Instance.LoadBadgeDataByLanguage();
                        Account.Current.CurrentSession.InitTopMatchData();
                        Account.Current.CurrentSession.CleanseHiddenTopMatches(false);
                        Account.Current.CurrentSession.CleanseHiddenTopMatches(true);
                    }
                }
                catch (Exception ex)
                {
                    AppUtilities.LogExceptionWithPrefix(ex);
                }
            }
        }
    }
}
