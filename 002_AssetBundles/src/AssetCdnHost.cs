/*
 * Describes a CDN upload target as an asset created from the editor menu. It checks that the host
 * links to a counterpart of the opposite priority. It also builds a JSON payload of connection
 * details for a requested priority, redirecting through that link when needed.
 */
using UnityEngine;
using SimpleJSON;

[CreateAssetMenu(fileName = "CdnHost", menuName = "ROMANCE/Create assetCdnHost")]
public class AssetCdnHost : ScriptableObject
{
    public CdnProtocol protocol;
    public BuildEnvironment environment;
    public CdnPriority priority;
    public string host;
    public string user;
    public string password;
    public string bucket;
    public AssetCdnHost fallback;

    /// <summary>
    /// Returns false when the fallback link is missing or has the same priority as this host; a
    /// different environment is only logged and still returns true.
    /// </summary>
    public bool CheckFallback25()
    {
        if (fallback == null)
        {
            Debug.LogError(string.Format("Cdn host asset {0} has no {1}", name, (priority == CdnPriority.primary) ? CdnPriority.fallback : CdnPriority.primary));
            return false;
        }
        if (fallback.priority == priority)
        {
            CdnPriority other = (priority == CdnPriority.primary) ? CdnPriority.fallback : CdnPriority.primary;
            Debug.LogError(string.Format("Cdn host asset {0} is a {1} host. It must reference a {2} one.", name, priority, other));
            return false;
        }
        if (fallback.environment != this.environment)
        {
            Debug.LogError(string.Format("Cdn host asset {0} is a {1} host. It must reference a {2} one.", name, environment, this.environment));
        }
        return true;
    }

    public JSONObject BuildPayload01(string localPath, string depot, CdnPriority parenPriority)
    {
        // A primary host asked for the fallback priority hands off to its linked host, so a
        // primary host called with fallback yields the fallback host's payload. Every other
        // combination uses this host's own fields.
        if (priority == CdnPriority.primary && priority != parenPriority)
        {
            return fallback.BuildPayload01(localPath, depot, parenPriority);
        }
        JSONObject data = new JSONObject();
        data.Add("localPath", localPath);
        data.Add("protocol", protocol.ToString());
        data.Add("bucket", bucket);
        data.Add("depot", depot);
        data.Add("host", host);
        data.Add("user", user);
        data.Add("pass", password);
        return data;
    }

    public enum CdnPriority
    {
        primary = 0,
        fallback = 1,
    }

    public enum CdnProtocol
    {
        ftp = 0,
        aws = 1,
    }
}
