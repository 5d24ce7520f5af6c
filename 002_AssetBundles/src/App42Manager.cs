/*
 * Sends game requests to App42 custom code as one batched JSON call and turns its callbacks into
 * game events. RunCustomCode stamps account and device fields onto the request, adds the postponed
 * list (kept in a file), then the queued list, then the main operation, and starts a timeout
 * coroutine. While one request is outstanding, a busy flag turns away any other call. The private
 * CustomCodeCallback ends each request: success clears both lists and passes the response to
 * BackendOperationsManager, an exception may schedule a delayed retry from the saved last-request
 * fields, and failure or timeout broadcasts the failure event. lastCallbackObj ties a callback to
 * the request in flight, so late answers are dropped.
 */
using AppEnvironment = BuildEnvironment;
using UnityEngine;
using System.Collections;
using com.shephertz.app42.paas.sdk.csharp.customcode;
using com.shephertz.app42.paas.sdk.csharp;
using SimpleJSON;

public class App42Manager : MonoBehaviour
{
    /// <summary>
    /// Static flag that code reached from ProcessApp42Success can set to suppress the success save
    /// and success event. RunCustomCode, NotifyFailure, OnException and the end of OnSuccess all
    /// reset it to false, so it only affects the response being processed.
    /// </summary>
    public static bool doNotDispatchEvents;

    /// <summary>
    /// Persistent file that holds postponedCustomCode under the key "postponedCustomCode", so
    /// postponed operations survive a restart until a request succeeds.
    /// </summary>
    private const string POSTPONED_CUSTOM_CODE_FILE = "backend.json";

    /// <summary>
    /// Cached singleton filled lazily by the Instance getter and cleared in OnDestroy.
    /// </summary>
    private static App42Manager instance;

    /// <summary>
    /// Guards one-time setup, since both Awake and the Instance getter may try to initialize,
    /// whichever runs first.
    /// </summary>
    private bool initialized;
    /// <summary>
    /// Semaphore for the single in-flight request. RunCustomCode sets it, and success, final
    /// failure, timeout and the retry coroutine clear it; while it is true, new calls fail at once
    /// with redSemaphore.
    /// </summary>
    private bool busy;
    /// <summary>
    /// Result of the latest request, read through GetApp42OperationCode. A blocked call also writes
    /// redSemaphore here, even while another request is still running.
    /// </summary>
    private OperationResult outcome;

    /// <summary>
    /// These last-request fields are saved by RunCustomCode only so RepeatRunCustomCode can replay
    /// the same call after an exception.
    /// </summary>
    private string lastRunCustomCodeReqType = "";
    private JSONObject lastRunCustomCodeParameters;
    private int lastRunCustomCodeRetryCount;
    private string lastRunCustomCodeSuccessEventName = "";
    private string lastRunCustomCodeFailureEventName = "";
    private string lastRunCustomCodeRequestId;

    private CustomCodeService customCodeService;
    /// <summary>
    /// Identity token for the request in flight. Callbacks compare themselves to it and quit when
    /// it differs, which is how answers arriving after a timeout or after a newer request are
    /// ignored.
    /// </summary>
    private CustomCodeCallback lastCallbackObj;

    /// <summary>
    /// Handle of the running timeout coroutine, kept so a callback can stop it once an answer
    /// arrives.
    /// </summary>
    private Coroutine timerMonitorCoroutine;

    /// <summary>
    /// In-memory operations sent ahead of the next main request. They are never saved to disk, and
    /// they are dropped when a request succeeds, times out or fails for good.
    /// </summary>
    private JSONArray queuedCustomCode = new JSONArray();

    /// <summary>
    /// Persisted operations sent before the queued ones on every request. Only a success or
    /// ClearPostponedCustomCode removes them, so a failed request leaves them to be resent.
    /// </summary>
    private JSONArray postponedCustomCode = new JSONArray();

    public string ConfigFragment001 = "<RSAKeyValue";

    public string ConfigFragment002 = "><Exponent>A";

    public string ConfigFragment003 = "t><Modulus>m";

    public string ConfigFragment004 = "U3mcZEZGGJP2";

    public string ConfigFragment005 = "pTf15cBeEk+X";

    public string ConfigFragment006 = "Tx5b8zGS8WW1";

    public string ConfigFragment007 = "ffLenY+/uW2J";

    public string ConfigFragment008 = "Ut+iNx4AMwC6";

    public string ConfigFragment009 = "Pdw/XL0YaWI+";

    public string ConfigFragment010 = "kI4hQAadRn80";

    public string ConfigFragment011 = "QrB8lSUPSNLY";

    public string ConfigFragment012 = "1pO8KaTQGncG";

    public string ConfigFragment013 = "RIbWZ2Fagqi";

    public string ConfigFragment014 = "sTjjfIJlAZ3k";

    public string ConfigFragment015 = "ppuJAhdKt5SF";

    public string ConfigFragment016 = "M06Ms2cfGacb";

    public string ConfigFragment017 = "cizvgYuVIrAy";

    public string ConfigFragment018 = "+M6jdSby+Atl";

    public string ConfigFragment019 = "RWP7CEzyZYPv";

    public string ConfigFragment020 = "y8ipmkiEroSg";

    public string ConfigFragment021 = "UTv3L6Q==</";

    public string ConfigFragment022 = "><Exponent>A";

    public string ConfigFragment023 = "QAB</Exponen";

    public string ConfigFragment024 = "t><Modulus>m";

    public string ConfigFragment025 = "74wEe75x7vqc";

    public string ConfigFragment026 = "M+SlAiyiYCrI";

    public string ConfigFragment027 = "uFoXTSWfvq4A";

    public string ConfigFragment028 = "GHrs0G418lLU";

    public string ConfigFragment029 = "RRiYQvT8lGwv";

    public string ConfigFragment030 = "dpFmlfSjxuuP";

    public string ConfigFragment031 = "pnwiCitiTAf";

    public string ConfigFragment032 = "QAB</Exponen";

    public string ConfigFragment033 = "t><Modulus>m";

    public string ConfigFragment034 = "X+tsGroZOJW1";

    public string ConfigFragment035 = "eo7PWdjGDk6k";

    public string ConfigFragment036 = "GmHRVwh/vUZ0";

    public string ConfigFragment037 = "B+jGh7wjyJRV";

    public string ConfigFragment038 = "Esw530jvi86";

    public string ConfigFragment039 = "QAB</Exponen";

    public string ConfigFragment040 = "/QkNk7kBNDF2";

    public string ConfigFragment041 = "ftZ1Era7uIkR";

    public string ConfigFragment042 = "7Mx7ffWiRoft";

    public string ConfigFragment043 = "F9vcHCRj+6Gv";

    public string ConfigFragment044 = "+lik+ByHaLyY";

    public string ConfigFragment045 = "0W7kz8Oqnxyf";

    public string ConfigFragment046 = "N3z9d0VCunXU";

    public string ConfigFragment047 = "WaT3FNGpSUw5";

    public string ConfigFragment048 = "kPHQecmy5ysl";

    public string ConfigFragment049 = "xpO65pAuQhY1";

    public string ConfigFragment050 = "w6ydPypuRDx";

    public string ConfigFragment051 = "SV1vUpXgq2g";

    public string ConfigFragment052 = "28NjvO1wv/+y";

    public string ConfigFragment053 = "xiL74hpp/jkn";

    public string ConfigFragment054 = "hM0GWBlYTANI";

    public string ConfigFragment055 = "dmW/HUPq4mfK";

    public string ConfigFragment056 = "W3bxzpYZWGAb";

    public string ConfigFragment057 = "1A/sKR6ROuQQ";

    public string ConfigFragment058 = "DbiXrTK1enB8";

    public string ConfigFragment059 = "alue";

    public string ConfigFragment060 = "onen";

    public string ConfigFragment061 = "odul";

    public string ConfigFragment062 = "a77w";

    public string ConfigFragment063 = "BmMo";

    public string ConfigFragment064 = "CiBt";

    public string ConfigFragment065 = "NBs";

    public string ConfigFragment066 = "oXk";

    public string ConfigFragment067 = "eQU";

    public string ConfigFragment068 = "PUE";

    public string ConfigFragment069 = "8qq";

    public string ConfigFragment070 = "uC1";

    public string ConfigFragment071 = "rCz";

    public string ConfigFragment072 = "gj+";

    public string ConfigFragment073 = "F5B";

    public string ConfigFragment074 = "g/Z";

    public string ConfigFragment075 = "yrf";

    public string ConfigFragment076 = "9tI";

    public string ConfigFragment077 = "alue";

    public string ConfigFragment078 = "nt>A";

    public string ConfigFragment079 = "/Exp";

    public string ConfigFragment080 = "odul";

    public string ConfigFragment081 = "tvAa";

    public string ConfigFragment082 = "2yAS";

    public string ConfigFragment083 = "dHtI";

    public string ConfigFragment084 = "jnW+";

    public string ConfigFragment085 = "LFjo";

    public string ConfigFragment086 = "yrT";

    public string ConfigFragment087 = "bX1";

    public string ConfigFragment088 = "B7e";

    public string ConfigFragment089 = "SmG";

    public string ConfigFragment090 = "zA2";

    public string ConfigFragment091 = "HnJ";

    public string ConfigFragment092 = "QyB";

    public string ConfigFragment093 = "dMo";

    public string ConfigFragment094 = "Cob";

    public string ConfigFragment095 = "LgC";

    public string ConfigFragment096 = "FPJ";

    public string ConfigFragment097 = "6lq";

    public string ConfigFragment098 = "5OD";

    public string ConfigFragment099 = "JsJ";

    public string ConfigFragment100 = "EIK";

    public string ConfigFragment101 = "Zco";

    public string ConfigFragment102 = "RSA";

    void Awake()
    {
        // The Instance getter may have run setup before this component's Awake, so setup is
        // skipped if already done.
        if (initialized == false)
        {
            LoadPostponedCustomCodeFromFile();
            InitializeApp42();
        }
        // Keeps the manager alive across scene loads, so the pending request, timeout coroutine
        // and lists are not lost mid-call.
        DontDestroyOnLoad(gameObject);
    }

    private void InitializeApp42()
    {
        // Set first, so neither entry point runs SDK setup a second time.
        initialized = true;

        // Initialize the App42 API with the API credentials
        App42API.Initialize("<APP42_API_KEY>", "<APP42_SECRET_KEY>");
        App42API.SetBaseURL("                                    ");
        App42API.SetCustomCodeURL("https://s1.backend.example/customcode");

        // Create the services
        customCodeService = App42API.BuildCustomCodeService();
    }

    void Start()
    {

    }

    void OnDestroy()
    {
        // The static is cleared only when it points at this object, so the getter searches the
        // scene again on its next use.
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// Returns true when a retry has been scheduled. Each call spends one retry. For example, with
    /// retries = 2 the first failure schedules a retry with 1 left, the second with 0 left, and the
    /// third failure returns false, so three attempts in total.
    /// </summary>
    private bool IsTryRunCustomCode()
    {
        if (lastRunCustomCodeRetryCount <= 0)
        {
            return false;
        }
        lastRunCustomCodeRetryCount--;
        // The retry coroutine runs on Instance with busy still true, so calls made during the
        // delay are rejected by the semaphore.
        Instance.StartCoroutine("RepeatRunCustomCode");
        return true;
    }
    private System.Collections.IEnumerator RepeatRunCustomCode()
    {
        yield return new WaitForSeconds(GameConfig2.ShortDelaySeconds);
        AppUtilities.IgnoreMessageA("RunCustomCode() repeat:" + lastRunCustomCodeReqType.ToString());
        // busy must be cleared here, or RunCustomCode would reject its own retry as a blocked
        // call.
        busy = false;
        // Passes the decremented retry count back in, which RunCustomCode stores again. The saved
        // request id keeps "rid" the same across attempts, while dispatchEvents is false and
        // requestId is "" for the rebuilt callback.
        RunCustomCode(lastRunCustomCodeReqType,
                lastRunCustomCodeParameters,
                lastRunCustomCodeRetryCount,
                lastRunCustomCodeRequestId,
                lastRunCustomCodeSuccessEventName,
                lastRunCustomCodeFailureEventName,
                false,
                "");
    }

    public bool IsBusy()
    {
        return (busy);
    }

    /// <summary>
    /// Runs for the length of one request. If no callback cancels it within MaxTimeoutSeconds, it
    /// fails the request itself.
    /// </summary>
    private System.Collections.IEnumerator MonitorAndKillInfiniteRequest()
    {
        yield return new WaitForSeconds(GameConfig2.MaxTimeoutSeconds);

        // Enter if processes further only if we did not receive a valid callback from App42 portal. 
        AppUtilities.IgnoreMessageA("MonitorAndKillInfiniteRequest() time to kill request.");
        outcome = OperationResult.infiniteOperation;
        busy = false;
        lastRunCustomCodeReqType = "";
        // Queued operations are dropped on timeout, but postponed ones stay on disk for the next
        // request.
        queuedCustomCode = new JSONArray();
        if (null != lastCallbackObj)
        {
            // NotifyFailure(false) also stops this coroutine's handle and clears lastCallbackObj,
            // then broadcasts the failure event and finishes the request as an exception.
            lastCallbackObj.NotifyFailure(false);
        }
        else
        {
            AppUtilities.DiscardNoticeB("MonitorAndKillInfiniteRequest() - lastCallbackObj is null!");
        }
        // With the token cleared, an answer that arrives later fails the identity check in
        // OnSuccess or OnException and is discarded.
        lastCallbackObj = null;
        yield break;
    }

    void CancelRequestTimeoutMonitor()
    {
        if (timerMonitorCoroutine != null)
        {
            StopCoroutine(timerMonitorCoroutine);
            timerMonitorCoroutine = null;
        }
    }

    /// <summary>
    /// Produces the same shape FromJSONObject reads, so saving and loading the file is a round
    /// trip.
    /// </summary>
    public JSONObject ToJSONObject()
    {
        JSONObject primaryInfoObjectJsonized = new JSONObject();
        primaryInfoObjectJsonized["postponedCustomCode"] = postponedCustomCode;
        return primaryInfoObjectJsonized;
    }

    /// <summary>
    /// Goes through the Instance getter, so the first check can also find and initialize the
    /// manager.
    /// </summary>
    public static bool IsAvailable()
    {
        // Return true if instance is available
        if (null == Instance)
        {
            return false;
        }
        return true;
    }

    public static App42Manager Instance
    {
        get
        {
            // Uses Unity's object truth test, so a destroyed manager counts as missing and the
            // scene is searched again.
            if (!instance)
            {
                instance = FindObjectOfType(typeof(App42Manager)) as App42Manager;
                if (!instance)
                {
                    AppUtilities.DiscardNoticeJ("There needs to be one active App42Manager script on a GameObject in your scene.");
                }
                else if (instance.initialized == false)
                {
                    instance.LoadPostponedCustomCodeFromFile();
                    instance.InitializeApp42();
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// Only one request may be outstanding. customRequestId becomes the "rid" field, and requestId
    /// and dispatchEvents are only handed to the callback for BackendOperationsManager.
    /// </summary>
    public void RunCustomCode(string requestType, JSONObject parameters, int retries, string customRequestId
            , string successEventName, string failureEventName, bool dispatchEvents = false, string requestId = "")
    {
        doNotDispatchEvents = false;
        if (busy == true)
        {
            AppUtilities.IgnoreMessageA("RunCustomCode() blocked by semaphore:" + requestType.ToString());
            // Callback with a Semaphore error
            outcome = OperationResult.redSemaphore;
            // A fresh callback is used instead of lastCallbackObj, so the running request's token
            // and timeout stay untouched.
            CustomCodeCallback blockedCallback = new CustomCodeCallback(requestType, successEventName, failureEventName, dispatchEvents, requestId);
            // Passing true skips cancelling the timeout and clearing the token, which belong to
            // the request still in flight.
            blockedCallback.NotifyFailure(true);
            return;
        }

        if (customRequestId == null)
        {
            // A missing id is replaced by a random token, so every request sends some "rid".
            customRequestId = AppUtilities.RandomTokenFourBytes();
        }

        if (dispatchEvents)
        {
            // Requests that dispatch events never retry.
            retries = 0;
        }

        lastRunCustomCodeReqType = requestType;
        lastRunCustomCodeParameters = parameters;
        lastRunCustomCodeRequestId = customRequestId;
        lastRunCustomCodeRetryCount = retries;
        lastRunCustomCodeSuccessEventName = successEventName;
        lastRunCustomCodeFailureEventName = failureEventName;

        busy = true;

        // start constructing the content of the request that will be sent to 
        // the server module with the help of JSON
        JSONObject requestContent = new JSONObject();
        requestContent["ver"] = AppManager.Instance.environmentSettings.appVersion;
        requestContent["uid"] = Account.Current.Email;
        requestContent["psk"] = Account.Current.CurrentLocale;
        requestContent["oid"] = Account.Current.GetCachedIdentifier();
        requestContent["os"] = GetOsName().ToString();
        requestContent["bsec"] = GameConfig2.TokenSeedA;
        requestContent["lang"] = LanguageManager.SharedInstance.GetSelectedLanguage().ToString();
        requestContent["geoc"] = GeoLocationManager.GetCountryCode();
        requestContent["plya"] = SceneLobbyManager2.currentlyPlayingAnthology;
        requestContent["ahash"] = Account.Current.ProfileImage;

        // IP address and device id are optional. If either lookup throws, the exception is logged
        // and the request goes out without the remaining fields of this block.
        try
        {
            requestContent["ip"] = GeoLocationManager.GetIpAddress();
            requestContent["dvcid"] = AppUtilities.DeviceIdOrGeneratedA();
        }
        catch (System.Exception e) { AppUtilities.LogExceptionWithPrefix(e); }

        // Only development builds add the dev flag and developer secret. The same check picks the
        // "dev" suffix on the custom code name below.
        if (AppManager.Instance.environmentSettings.appEnvironment == AppEnvironment.Development)
        {
            requestContent["dev"] = "1"; //developer mode
            requestContent["dsec"] = AppManager.Instance.environmentSettings.developerSecret;
        }
        requestContent["rid"] = customRequestId;

        JSONObject mainRequestObj = new JSONObject();
        mainRequestObj["rt"] = requestType.ToString();
        if (null != parameters) mainRequestObj["p"] = parameters;

        JSONArray operationArray = new JSONArray();
        // Order is postponed operations, then queued ones, then the main request last. Neither
        // list is cleared here; the callback decides whether they are dropped.
        for (int i = 0; i < postponedCustomCode.Count; i++)
        {
            operationArray.Add(postponedCustomCode[i].AsObject);
        }
        for (int i2 = 0; i2 < queuedCustomCode.Count; i2++)
        {
            operationArray.Add(queuedCustomCode[i2].AsObject);
        }
        operationArray.Add(mainRequestObj);

        requestContent["r"] = operationArray;

        // Becomes the identity token before the call starts, so a callback from this request
        // matches it.
        lastCallbackObj = new CustomCodeCallback(requestType, successEventName, failureEventName, dispatchEvents, requestId);
        if (AppManager.Instance.environmentSettings.appEnvironment == AppEnvironment.Development)
        {
            // The custom code name is TokenSeedB, then "rev", then the configured revision, with
            // "dev" appended in development builds.
            customCodeService.RunJavaCode(
                    GameConfig2.TokenSeedB + "rev" + AppManager.Instance.environmentSettings.app42CustomCodeRevision + "dev",
                    requestContent, lastCallbackObj);
        }
        else
        {
            customCodeService.RunJavaCode(
                    GameConfig2.TokenSeedB + "rev" + AppManager.Instance.environmentSettings.app42CustomCodeRevision, requestContent, lastCallbackObj);
        }

        //debug
        AppUtilities.IgnoreMessageA("Run custom code: " + operationArray.ToString());

        // Any earlier monitor is stopped first, so only one timeout is ever pending and it is
        // timed from this send.
        CancelRequestTimeoutMonitor();
        timerMonitorCoroutine = StartCoroutine("MonitorAndKillInfiniteRequest");
    }

    /// <summary>
    /// Adds an operation to ride along with the next RunCustomCode and returns Instance so calls
    /// can be chained. Duplicates are found by comparing serialized JSON. For example, queuing "a"
    /// with null parameters twice stores {"rt":"a"} once and logs the second call.
    /// </summary>
    public App42Manager QueueCustomCode(string requestType, JSONObject parameters)
    {
        JSONObject dataObj = new JSONObject();
        dataObj["rt"] = requestType;
        if (null != parameters)
        {
            dataObj["p"] = parameters;
        }

        bool found = false;
        // An exception while comparing is logged, and the entry is then added as if no duplicate
        // had been found.
        try
        {
            for (int i = 0; i < queuedCustomCode.Count; i++)
            {
                if (queuedCustomCode[i].AsObject.ToString().Equals(dataObj.ToString()))
                {
                    found = true;
                    break;
                }
            }
        }
        catch (System.Exception e) { AppUtilities.LogExceptionWithPrefix(e); }

        if (found == false)
        {
            queuedCustomCode.Add(dataObj);
        }
        else
        {
            AppUtilities.DiscardNoticeB("QueueCustomCode() already contains this request:" + dataObj.ToString());
            AppUtilities.DiscardNoticeB("QueueCustomCode() here's queuedCustomCode contents:" + queuedCustomCode.ToString());
        }

        return Instance;
    }

    /// <summary>
    /// Same duplicate check as QueueCustomCode, but the list is persisted and kept until a request
    /// succeeds, so the operation is resent with every request until then.
    /// </summary>
    public void PostponeCustomCode(string requestType, JSONObject parameters)
    {
        JSONObject dataObj = new JSONObject();
        dataObj["rt"] = requestType;
        if (null != parameters)
        {
            dataObj["p"] = parameters;
        }

        bool found = false;
        try
        {
            for (int i = 0; i < postponedCustomCode.Count; i++)
            {
                if (postponedCustomCode[i].AsObject.ToString().Equals(dataObj.ToString()))
                {
                    found = true;
                    break;
                }
            }
        }
        catch (System.Exception e) { AppUtilities.LogExceptionWithPrefix(e); }

        if (found == false)
        {
            postponedCustomCode.Add(dataObj);
        }
        else
        {
            AppUtilities.DiscardNoticeB("PostponeCustomCode() already contains this request:" + dataObj.ToString());
            AppUtilities.DiscardNoticeB("PostponeCustomCode() here's postponedCustomCode contents:" + postponedCustomCode.ToString());
        }

        // The file is rewritten even when the entry was a duplicate.
        SavePostponedCustomCodeToFile();
    }

    private void LoadPostponedCustomCodeFromFile()
    {
        if (TextFileHelper.PersistentSlashFileExists(POSTPONED_CUSTOM_CODE_FILE))
        {
            string fileContents = TextFileHelper.ReadPersistentFileText2(POSTPONED_CUSTOM_CODE_FILE);
            // The whole postponed list is replaced by the file's contents. This runs only during
            // initialization, before any operation is postponed in this session.
            FromJSONObject((JSONObject)JSON.Parse(fileContents));
        }
    }

    private void SavePostponedCustomCodeToFile()
    {
        TextFileHelper.WritePersistentTextFile(ToJSONObject().ToString(), POSTPONED_CUSTOM_CODE_FILE);
    }

    private void FromJSONObject(JSONObject dataObj)
    {
        if (null != dataObj)
        {
            postponedCustomCode = dataObj["postponedCustomCode"].AsArray;
        }
    }

    /// <summary>
    /// Also empties the file, so cleared operations do not come back after a restart.
    /// </summary>
    public void ClearPostponedCustomCode()
    {
        postponedCustomCode = new JSONArray();
        SavePostponedCustomCodeToFile();
    }

    /// <summary>
    /// In-memory only; nothing on disk refers to the queue.
    /// </summary>
    public void ClearQueuedCustomCode()
    {
        queuedCustomCode = new JSONArray();
    }

    public OperationResult GetApp42OperationCode()
    {
        return outcome;
    }

    public static OperatingSystem GetOsName()
    {
        return OperatingSystem.osWin;
    }

    private class CustomCodeCallback : App42CallBack
    {
        private string requestType;
        private bool dispatchEvents;
        private string successEventName = "";
        private string failureEventName = "";
        private string requestId = "";

        public CustomCodeCallback(string requestType, string successEventName, string failureEventName, bool dispatchEvents, string requestId)
        {
            this.requestType = requestType;
            this.dispatchEvents = dispatchEvents;
            this.successEventName = successEventName;
            this.failureEventName = failureEventName;
            this.requestId = requestId;
        }

        /// <summary>
        /// Common failure end for blocked, timed-out and finally failed requests. Progress is saved
        /// first, then the failure event (if named) is broadcast, and BackendOperationsManager
        /// always gets FinishRequest with an exception result.
        /// </summary>
        public void NotifyFailure(bool blockedBySemaphore)
        {
            App42Manager.doNotDispatchEvents = false;
            Account.Current.SaveProgress();
            // A blocked call must not cancel the timeout or clear the token of the request that is
            // actually running.
            if (!blockedBySemaphore)
            {
                App42Manager.Instance.CancelRequestTimeoutMonitor();
                App42Manager.Instance.lastCallbackObj = null;
            }
            if (failureEventName.Length > 0)
            {
                BackendOperationsManager.Instance.BroadcastEvent(failureEventName, dispatchEvents, requestId);
            }
            BackendOperationsManager.Instance.FinishRequest(dispatchEvents, requestId, CallResult.exception);
        }

        public void OnSuccess(object response)
        {
            // Rejects answers from requests that timed out or were replaced. They still get
            // FinishRequest, so BackendOperationsManager can close that request id.
            if (this != App42Manager.Instance.lastCallbackObj)
            {
                AppUtilities.DiscardNoticeB("CustomCodeCallback - lastCallbackObj not confirmed. Killing response execution.");
                BackendOperationsManager.Instance.FinishRequest(dispatchEvents, requestId, CallResult.exception);
                return;
            }
            App42Manager.Instance.CancelRequestTimeoutMonitor();
            App42Manager.Instance.lastCallbackObj = null;
            App42Manager.Instance.lastRunCustomCodeReqType = "";
            // A success consumes everything that was sent, so the queued list is dropped and the
            // postponed list is cleared on disk as well.
            App42Manager.Instance.queuedCustomCode = new JSONArray();
            App42Manager.Instance.ClearPostponedCustomCode();
            App42Manager.Instance.outcome = OperationResult.success;
            // busy is cleared before ProcessApp42Success, so code run from it is not turned away
            // by the busy check.
            App42Manager.Instance.busy = false;
            BackendOperationsManager.Instance.ProcessApp42Success((JSONObject)response, dispatchEvents, requestId);
            // Read after processing because ProcessApp42Success may set the static flag to skip
            // the save and the success event.
            if (!App42Manager.doNotDispatchEvents)
            {
                Account.Current.SaveProgress();
                if (successEventName.Length > 0)
                {
                    BackendOperationsManager.Instance.BroadcastEvent(successEventName, dispatchEvents, requestId);
                }
            }
            App42Manager.doNotDispatchEvents = false;
            BackendOperationsManager.Instance.FinishRequest(dispatchEvents, requestId, CallResult.success);
        }

        public void OnException(System.Exception ex)
        {
            App42Manager.doNotDispatchEvents = false;
            // Same stale-callback check as OnSuccess, after the dispatch flag is reset.
            if (this != App42Manager.Instance.lastCallbackObj)
            {
                AppUtilities.DiscardNoticeB("CustomCodeCallback - lastCallbackObj not confirmed. Killing response execution.");
                BackendOperationsManager.Instance.FinishRequest(dispatchEvents, requestId, CallResult.exception);
                return;
            }
            App42Manager.Instance.CancelRequestTimeoutMonitor();
            App42Manager.Instance.lastCallbackObj = null;
            App42Exception app42Ex = (App42Exception)ex;
            AppUtilities.DiscardNoticeB("Exception custom code: " + ex.ToString());
            // If no retry is left, the request fails for good: queued operations are dropped,
            // postponed ones are kept, and the failure path runs. Otherwise busy stays true and
            // the queue is kept for the delayed retry, which sends the same batch again.
            if (!App42Manager.Instance.IsTryRunCustomCode())
            {
                App42Manager.Instance.outcome = OperationResult.app2Exception;
                App42Manager.Instance.busy = false;
                App42Manager.Instance.lastRunCustomCodeReqType = "";
                App42Manager.Instance.queuedCustomCode = new JSONArray();
                NotifyFailure(false);
                AppUtilities.DiscardNoticeB(DiagnosticEvent.reqExc.ToString() + "_" + requestType.ToString() + "_" + app42Ex.GetAppErrorCode().ToString() + "_" + app42Ex.GetHttpErrorCode().ToString());
                return;
            }
            // Reached only when a retry was scheduled; logs the repeat and waits for
            // RepeatRunCustomCode.
            AppUtilities.DiscardNoticeB(DiagnosticEvent.reqExcRpt.ToString() + "_" + requestType.ToString() + "_" + app42Ex.GetAppErrorCode().ToString() + "_" + app42Ex.GetHttpErrorCode().ToString());
        }
    }

}
