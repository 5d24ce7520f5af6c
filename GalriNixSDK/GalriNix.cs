using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace GalriNixSDK
{
    // The GalriNix analytics entry point. With no analytics server here, the events it is given are written to the log.
    public static class GalriNix
    {
        private static bool isDebug;
        private static bool started;

        public static void setIsDebug(bool shouldEnable)
        {
            isDebug = shouldEnable;
        }

        public static void startSDK()
        {
            started = true;
            Debug.Log("GalriNix: session started" + (isDebug ? " (debug)" : ""));
        }

        public static void sendEvent(string eventName, Dictionary<string, string> eventValues)
        {
            string values = eventValues == null ? "" : string.Join(", ", eventValues.Select(kv => kv.Key + "=" + kv.Value));
            Debug.Log("GalriNix: event " + eventName + " {" + values + "}" + (started ? "" : " (before startSDK)"));
        }

        public static void AFLog(string methodName, string str)
        {
            Debug.Log("GalriNix: " + methodName + ": " + str);
        }

        // Reads a JSON object callback string into a dictionary; a string that is not a JSON object gives an empty one.
        public static Dictionary<string, object> CallbackStringToDictionary(string str)
        {
            var result = new Dictionary<string, object>();
            try
            {
                using (JsonDocument document = JsonDocument.Parse(str))
                {
                    if (document.RootElement.ValueKind != JsonValueKind.Object)
                    {
                        return result;
                    }
                    foreach (JsonProperty property in document.RootElement.EnumerateObject())
                    {
                        result[property.Name] = property.Value.ValueKind == JsonValueKind.String ? property.Value.GetString() : property.Value.GetRawText();
                    }
                }
            }
            catch (System.Exception e)
            {
                AFLog("CallbackStringToDictionary", e.Message);
            }
            return result;
        }
    }
}
