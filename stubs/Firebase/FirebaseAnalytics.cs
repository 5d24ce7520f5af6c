// Stand-in of Firebase Analytics (Firebase.Analytics): events and settings are written to the log, nothing is sent.
using System.Linq;

namespace Firebase.Analytics
{
    public class Parameter
    {
        readonly string text;
        public Parameter(string name, string value) { text = name + "=" + value; }
        public Parameter(string name, long value) { text = name + "=" + value; }
        public override string ToString() => text;
    }

    public static class FirebaseAnalytics
    {
        public const string ParameterCurrency = "currency";
        public const string ParameterPrice = "price";
        public const string ParameterQuantity = "quantity";
        public const string ParameterValue = "value";

        /// <summary>
        /// Events still log after off; Firebase stops collecting them.
        /// </summary>
        public static void SetAnalyticsCollectionEnabled(bool enabled) => UnityEngine.Debug.Log("Firebase stand-in: analytics collection " + (enabled ? "on" : "off"));
        public static void LogEvent(string name) => UnityEngine.Debug.Log("Firebase stand-in: event " + name);
        public static void LogEvent(string name, params Parameter[] parameters) => UnityEngine.Debug.Log("Firebase stand-in: event " + name + " " + string.Join(", ", parameters.Select(p => p.ToString())));
    }
}
