/*
 * Looks up the device's public IP location from a JSON web service and keeps the parsed reply in a
 * static field, so static getters can answer country and IP questions from anywhere. A coroutine
 * started in Start polls until a reply parses; until then the getters return defaults.
 */
using SimpleJSON;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class GeoLocationManager : MonoBehaviour
{
    private const string GeoLookupUrl = "https://pro.ip-api.com/json?key=YOUR_IP_API_KEY";

    /// <summary>
    /// Stays null until a reply parses, and the polling loop runs while it is null.
    /// </summary>
    private static JSONObject jsonDict;

    private void Awake()
    {
        // Keeps the object alive across scene loads so the polling coroutine is not stopped.
        DontDestroyOnLoad(this.gameObject);
    }

    private void Start()
    {
        try
        {
            StartCoroutine(FetchGeoLocation());
        }
        catch (Exception e)
        {
            GeoLocationManager.jsonDict = null;
            AppUtilities.LogExceptionWithPrefix(e);
        }
    }

    public static bool ConfirmGeo(string countryCode)
    {
        // The stored code is lowercased, so an uppercase argument such as "RU" never matches;
        // before a reply it is "xx".
        return GetCountryCode().Equals(countryCode);
    }

    public static bool IsRussia()
    {
        try
        {
            return GetCountryCode().Equals("ru");
        }
        catch (Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
            return false;
        }
    }

    public static string GetCountryCode()
    {
        if (null != GeoLocationManager.jsonDict && GeoLocationManager.jsonDict["countryCode"] != null)
        {
            return ((string)GeoLocationManager.jsonDict["countryCode"]).ToLower();
        }
        return "xx";
    }

    public static string GetIpAddress()
    {
        if (null != GeoLocationManager.jsonDict && GeoLocationManager.jsonDict["query"] != null)
        {
            return (string)GeoLocationManager.jsonDict["query"];
        }
        return "";
    }

    private IEnumerator FetchGeoLocation()
    {
        // With the half-second wait per attempt, 10000 attempts span at least 5000 seconds before
        // giving up.
        int retriesLeft = 10000;
        while (null == GeoLocationManager.jsonDict)
        {
            UnityWebRequest request = UnityWebRequest.Get(GeoLookupUrl);
            if (null == request)
            {
                yield break;
            }
            yield return request.SendWebRequest();

            // A parse failure is logged and leaves the field null, so the loop tries again.
            if (string.IsNullOrEmpty(request.error))
            {
                try
                {
                    GeoLocationManager.jsonDict = (JSONObject)JSON.Parse(request.downloadHandler.text);
                }
                catch (Exception e)
                {
                    AppUtilities.LogExceptionWithPrefix(e);
                }
            }
            request.Dispose();

            retriesLeft--;
            if (retriesLeft <= 0)
            {
                AppUtilities.IgnoreMessageA("(Done) GeoLocationManager.GetCountryCode():" + GeoLocationManager.GetCountryCode());
                yield break;
            }
            AppUtilities.IgnoreMessageA("(Retry) GeoLocationManager.GetCountryCode():" + GeoLocationManager.GetCountryCode());
            yield return new WaitForSeconds(0.5f);
        }
    }
}
