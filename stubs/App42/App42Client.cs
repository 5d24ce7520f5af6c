// Stand-in of the App42 client SDK (com.shephertz.app42.paas.sdk.csharp, .customcode): custom code runs against the in-process server stand-in, nothing goes on the network.
using System;
using SimpleJSON;
using UnityEngine;
using com.shephertz.app42.paas.sdk.csharp.customcode;

namespace com.shephertz.app42.paas.sdk.csharp
{
    public interface App42CallBack
    {
        void OnSuccess(object response);
        void OnException(Exception ex);
    }

    public class App42Exception : Exception
    {
        readonly int httpErrorCode;
        readonly int appErrorCode;
        public App42Exception(string message, int httpErrorCode, int appErrorCode) : base(message) { this.httpErrorCode = httpErrorCode; this.appErrorCode = appErrorCode; }
        public int GetHttpErrorCode() => httpErrorCode;
        public int GetAppErrorCode() => appErrorCode;
    }

    public static class App42API
    {
        public static void Initialize(string apiKey, string secretKey) => Debug.Log("App42 stand-in: initialised");
        public static void SetBaseURL(string url) => Debug.Log("App42 stand-in: base URL '" + url + "' is not used");
        public static void SetCustomCodeURL(string url) => Debug.Log("App42 stand-in: custom code URL '" + url + "' is not used");
        public static CustomCodeService BuildCustomCodeService() => new CustomCodeService();
    }
}

namespace com.shephertz.app42.paas.sdk.csharp.customcode
{
    public class CustomCodeService
    {
        public void RunJavaCode(string name, JSONObject jsonBody, App42CallBack callBack)
        {
            JSONObject reply;
            try
            {
                reply = App42ServerStandIn.Answer(jsonBody);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                // Every failure gets the fixed codes 500 and 1500, not a server's own codes.
                StandInMainThread.Post(() => callBack.OnException(new App42Exception(e.Message, 500, 1500)));
                return;
            }
            StandInMainThread.Post(() => callBack.OnSuccess(reply));
        }
    }
}

namespace App42 { internal static class NamedOnly { } }
namespace App42.Common { internal static class NamedOnly { } }
namespace App42.Net { internal static class NamedOnly { } }
namespace App42.Storage { internal static class NamedOnly { } }
namespace App42.Util { internal static class NamedOnly { } }
