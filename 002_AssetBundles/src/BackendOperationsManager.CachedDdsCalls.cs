/*
 * Coroutine that sends one batched backend call (several queued custom-code requests ending with
 * getDefaultBundles), with a cache keyed by the getDefaultBundles name. When _cacheRequest is true
 * it registers that key and sends the batch, or quits if the key is already registered. Otherwise,
 * if a cached entry exists, it polls it once per frame and stops if it yields success. Any other
 * outcome falls through to a live request.
 */
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class BackendOperationsManager : MonoBehaviour
{
    IEnumerator SendDDSCallsWithCacheIterator(bool _cacheRequest, string _onSuccessEvent, string _onExceptionEvent)
    {
        string cacheName = BackendRequestType.getDefaultBundles.ToString();

        if (_cacheRequest)
        {
            if (RequestIsCached(cacheName))
            {
                // The key is already registered, so no second batch is sent.
                yield break;
            }
            else
            {
                RegisterCachedRequest(cacheName);
            }
        }

        else
        if (RequestIsCached(cacheName))
        {
            CallResult cachedStatus = CallResult.none;

            // Polling continues while the result is none and the entry stays cached.
            while (RequestIsCached(cacheName))
            {
                cachedStatus = ExecuteCachedRequestResponse(cacheName, true);
                if (cachedStatus != CallResult.none)
                {
                    break;
                }
                yield return new WaitForEndOfFrame();
            }

            // A failed result, or a loop that ended with none, falls through to a fresh request.
            if (cachedStatus == CallResult.success)
            {
                yield break;
            }
        }

        yield return new WaitForEndOfFrame();

        PrepareSyncState();
        SimpleJSON.JSONObject _objJSONObject = new SimpleJSON.JSONObject();
        _objJSONObject["amfc"] = AssetsManager.Instance.LastOperationFailStateCounterHit();
        // RunCustomCode sends everything queued before it, passing _cacheRequest and cacheName
        // along with the two event names.
        App42Manager.Instance.QueueCustomCode(BackendRequestType.getPurchasingBalance.ToString(), OptimizeForCachedResponse(BackendRequestType.getPurchasingBalance)).QueueCustomCode(BackendRequestType.getDepot.ToString(), _objJSONObject).QueueCustomCode(BackendRequestType.checkForUpdates.ToString(), OptimizeForCachedResponse(BackendRequestType.checkForUpdates)).QueueCustomCode(BackendRequestType.getGeneralBalance.ToString(), OptimizeForCachedResponse(BackendRequestType.getGeneralBalance)).QueueCustomCode(BackendRequestType.getLiveEvents.ToString(), OptimizeForCachedResponse(BackendRequestType.getLiveEvents)).QueueCustomCode(BackendRequestType.getStoryRankings.ToString(), OptimizeForCachedResponse(BackendRequestType.getStoryRankings)).QueueCustomCode(BackendRequestType.basicSync.ToString(), BuildSyncOptions(true)).QueueCustomCode(BackendRequestType.getStartedChapters.ToString(), null).RunCustomCode(BackendRequestType.getDefaultBundles.ToString(), OptimizeForCachedResponse(BackendRequestType.getDefaultBundles), 3, null, _onSuccessEvent, _onExceptionEvent, _cacheRequest, cacheName);
    }
}
