/*
 * Serializable payload that groups device details, app version, identifiers, ad-tracking
 * preference and an event name with its parameters.
 */
using System.Collections.Generic;

[System.Serializable]
internal class RequestData {
    public string timestamp;
    public string device_os_version;
    public string device_model;
    public string app_version;
    public DeviceIDs[] device_ids;
    public string request_id;
    public bool limit_ad_tracking;
    public string event_name;
    public string customer_user_id;
    public Dictionary<string, object> event_parameters;
}
