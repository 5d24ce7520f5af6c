/*
 * Keeps a static in-memory list of backend responses for six request types so that later requests
 * without a payload can reuse a stored one. ProcessBackendCacheResponse is the entry point. A JSON
 * object carrying "p" is stored or refreshed, and one without "p" gets the stored "p" copied into
 * it. StatusCode on each ApiResponse serves as a remaining-use counter: SetTimeToLive sets it per
 * type, and each reuse lowers it by one. ClearCache empties the shared list.
 */
using System.Collections.Generic;
using SimpleJSON;

public class BackendResponseCache
{
    /// <summary>
    /// Holds at most one entry per request type, because ProcessBackendCacheResponse only adds one
    /// when FindCachedResponse finds none.
    /// </summary>
    private static List<ApiResponse> cachedResponses = new List<ApiResponse>();

    public static void ClearCache()
    {
        cachedResponses.Clear();
        AppUtilities.IgnoreMessageA("BackendCacheManager: Cleaning cache.");
    }

    /// <summary>
    /// Looks up without decrementing, so checking does not use up a reuse; e.g. a getGeneralBalance
    /// entry set to 3 and reused three times has StatusCode 0, and this returns false.
    /// </summary>
    public static bool HasEntryWithRetries(BackendRequestType requestType)
    {
        ApiResponse cached = FindCachedResponse(requestType, false);
        if (cached != null && cached.StatusCode > 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Scans linearly and returns the first entry whose Options matches, or null. With decrement
    /// true the counter is lowered before returning, and nothing stops it going below zero.
    /// </summary>
    private static ApiResponse FindCachedResponse(BackendRequestType requestType, bool decrement)
    {
        for (int i = 0; i < cachedResponses.Count; i++)
        {
            if (cachedResponses[i].Options == requestType)
            {
                if (decrement)
                {
                    cachedResponses[i].StatusCode--;
                }

                return cachedResponses[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Request types not listed keep their existing StatusCode.
    /// </summary>
    private static void SetTimeToLive(ApiResponse response)
    {
        switch (response.Options)
        {
            case BackendRequestType.getGeneralBalance:
                response.StatusCode = 3;
                return;
            case BackendRequestType.getLiveEvents:
                response.StatusCode = 5;
                return;
            case BackendRequestType.checkForUpdates:
                response.StatusCode = 10;
                return;
            case BackendRequestType.getPurchasingBalance:
                response.StatusCode = 20;
                return;
            case BackendRequestType.getDefaultBundles:
                response.StatusCode = 20;
                return;
            case BackendRequestType.getStoryRankings:
                response.StatusCode = 30;
                break;
        }
    }

    /// <summary>
    /// Changes the passed JSON object in place when filling it from the cache.
    /// </summary>
    public static void ProcessBackendCacheResponse(JSONObject json)
    {
        if (null == json)
        {
            return;
        }

        if (json["rt"] == null)
        {
            return;
        }

        try
        {
            BackendRequestType requestType = BackendOperationsManager.StringToBackendRequestType(json["rt"]);
            if (requestType == BackendRequestType.getLiveEvents || requestType == BackendRequestType.getDefaultBundles ||
                requestType == BackendRequestType.getGeneralBalance || requestType == BackendRequestType.getPurchasingBalance ||
                requestType == BackendRequestType.checkForUpdates || requestType == BackendRequestType.getStoryRankings)
            {
                if (json["p"] != null)
                {
                    // Nothing is stored while GetZeroKeyValue returns zero or less.
                    if (GameBalanceConfig.Instance.GetZeroKeyValue() <= 0)
                    {
                        return;
                    }

                    // A getLiveEvents payload is not stored while LiveEventsManager holds no
                    // events.
                    if (requestType == BackendRequestType.getLiveEvents &&
                        LiveEventsManager.Instance.GetLiveEvents().Count == 0)
                    {
                        return;
                    }

                    ApiResponse cached = FindCachedResponse(requestType, false);
                    if (cached != null)
                    {
                        // Refreshing replaces the payload and restarts the counter, e.g. a
                        // getLiveEvents entry goes back to 5.
                        cached.Payload = json;
                        SetTimeToLive(cached);

                        AppUtilities.IgnoreMessageA(
                            "BackendCacheManager: Resetting timeToLive and updating backend response payload for " +
                            requestType.ToString() + ":" + cached.Payload.ToString());
                        AppUtilities.IgnoreMessageA("BackendCacheManager: " + cachedResponses.Count.ToString() +
                                                " cached requests.");
                    }
                    else
                    {
                        cached = new ApiResponse();
                        cached.Payload = json;
                        cached.Options = requestType;
                        SetTimeToLive(cached);
                        cachedResponses.Add(cached);

                        AppUtilities.IgnoreMessageA(
                            "BackendCacheManager: Saving new backend response payload for " +
                            requestType.ToString() + ":" + cached.Payload.ToString());
                        AppUtilities.IgnoreMessageA("BackendCacheManager: " + cachedResponses.Count.ToString() +
                                                " cached requests.");
                    }
                }
                else
                {
                    // Each reuse through this path lowers the entry's counter by one.
                    ApiResponse cached = FindCachedResponse(requestType, true);
                    if (cached != null)
                    {
                        // The stored payload is the whole earlier JSON object, so only its "p"
                        // member is copied, then a "ched" key set to 1 is added.
                        json.Add("p", cached.Payload["p"]);
                        json.Add("ched", 1);

                        AppUtilities.IgnoreMessageA(
                            "BackendCacheManager: Using cached backend response payload for " +
                            requestType.ToString() + ":" + cached.Payload.ToString());
                        AppUtilities.IgnoreMessageA("BackendCacheManager: " + cachedResponses.Count.ToString() +
                                                " cached requests.");
                    }
                }
            }
        }
        catch (System.Exception ex)
        {
            // Any exception, including one from converting "rt", goes to LogExceptionWithPrefix,
            // and the JSON stays as it was at that point.
            AppUtilities.LogExceptionWithPrefix(ex);
        }
    }
}
