// Stand-in of the Unity engine: WWW, of which the game calls only the URL escaping.
using System.Net;

namespace UnityEngine
{
    public class WWW
    {
        // UTF-8 percent-encoding with a space as '+', as Unity's WWW.EscapeURL gives.
        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
    }
}
