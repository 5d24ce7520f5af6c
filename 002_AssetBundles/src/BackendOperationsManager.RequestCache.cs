/*
 * Keeps a list of request ids, adding each id at most once through RegisterCachedRequest and
 * recording its outcome through FinishRequest. An exception outcome also clears
 * BackendResponseCache. OptimizeForCachedResponse adds a "ched" flag when the cache holds a
 * retried entry, and the object survives scene loads.
 */
using System;
using SimpleJSON;
using UnityEngine;

public partial class BackendOperationsManager : MonoBehaviour
{
    public void FinishRequest(bool updateCached, string requestId, CallResult result)
    {
        // Even when updateCached is false, an exception result still clears the cache below.
        if (updateCached)
        {
            for (int i = 0; i < cachedRequests.Count; i++)
            {
                if (cachedRequests[i].FirstText.Equals(requestId))
                {
                    cachedRequests[i].Processor = result;
                    AppUtilities.IgnoreMessageA("FinishRequest():" + requestId + ", " + result.ToString());
                    // Only the first entry with a matching id is updated.
                    break;
                }
            }
        }

        if (result == CallResult.exception)
        {
            BackendResponseCache.ClearCache();
        }
    }

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public JSONObject OptimizeForCachedResponse(BackendRequestType requestType)
    {
        JSONObject jSONObject = new JSONObject();
        if (BackendResponseCache.HasEntryWithRetries(requestType))
        {
            // Without a retried entry, an empty object is returned.
            jSONObject["ched"] = 1;
        }

        return jSONObject;
    }

    public void RegisterCachedRequest(string requestId)
    {
        // A null id would throw here, not return.
        if (requestId.Length == 0)
        {
            return;
        }

        for (int i = 0; i < cachedRequests.Count; i++)
        {
            if (cachedRequests[i].FirstText.Equals(requestId))
            {
                // A duplicate id is not added again.
                return;
            }
        }

        RequestData2 request = new RequestData2();
        // Processor keeps its default value until FinishRequest sets it.
        request.FirstText = requestId;
        cachedRequests.Add(request);
        AppUtilities.IgnoreMessageA("RegisterCachedRequest():" + requestId);
    }
}
