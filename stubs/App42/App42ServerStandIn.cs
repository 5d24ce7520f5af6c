// Stand-in of the game's App42 custom-code server: each request of a batch gets one reply entry of a fixed shape, built from the request.
// It holds no key, decrypts nothing ("spld" is never read) and signs nothing (no "sig"), keeps no balances and grants nothing.
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Purchasing;

namespace com.shephertz.app42.paas.sdk.csharp.customcode
{
    public static class App42ServerStandIn
    {
        // What the server was last given: the public profile and the subscribed e-mail.
        static JSONNode profile;
        static string email = "";

        // One reply shape per request type: (top-level request, the request's "p", uid of the batch) -> the reply's "p".
        public static readonly Dictionary<string, Func<JSONObject, JSONObject, string, JSONObject>> Replies = new Dictionary<string, Func<JSONObject, JSONObject, string, JSONObject>>
        {
            ["registerUser"] = (req, p, uid) => O("uid", uid, "psk", string.IsNullOrEmpty(req["psk"]) ? NewId() : (string)req["psk"]),
            ["getPurchasingBalance"] = (req, p, uid) => O("purchasingBalance", new JSONArray()),
            ["getGeneralBalance"] = (req, p, uid) => O("generalBalance", new JSONArray()),
            ["getCardsBalance"] = (req, p, uid) => O("cardsBalance", new JSONArray()),
            ["getCardVolumesBalance"] = (req, p, uid) => O("cardVolumesBalance", new JSONArray()),
            ["getDropChancesBalance"] = (req, p, uid) => O("dropChancesBalance", new JSONArray()),
            ["getDepot"] = (req, p, uid) => O("cdndu", Environment.GetEnvironmentVariable("GAME_CDN_URL") ?? "", "cdnsd", new JSONArray()),
            ["getLiveEvents"] = (req, p, uid) => O("le", new JSONArray()),
            ["checkForUpdates"] = (req, p, uid) => O("minr", 0, "maxr", 0, "maxrf", 0),
            ["getStartedChapters"] = (req, p, uid) => O("sc", new JSONArray()),
            ["getStoryRankings"] = (req, p, uid) => O("votes", new JSONArray()),
            ["getHallOfFame"] = (req, p, uid) => O("hof", new JSONArray()),
            ["updateUserPublicProfileFriends"] = (req, p, uid) => O("frds", new JSONArray()),
            ["getUserPublicProfile"] = (req, p, uid) => O("prof", profile = p["prof"].AsObject ?? profile ?? new JSONObject()),
            ["basicSync"] = (req, p, uid) => O("h", 0, "isp", 0, "drs2", 0, "e", 0, "eft", 0, "spns", 0, "dospns", 0, "sft", 0,
                "iat0", 0, "iat1", 0, "iat2", 0, "iat3", 0, "eml", email, "ahash", (string)req["ahash"] ?? ""),
            ["emailSubscribe"] = (req, p, uid) => { email = (string)p["eml"] ?? ""; return O(); },
            ["emailUnsubscribe"] = (req, p, uid) => { email = ""; return O(); },
            ["processTransaction"] = (req, p, uid) => O("rsl", StoreStandIn.PaidTransactions.Contains((string)p["TransactionID"] ?? "") ? 1 : 0),
            ["startPlayChapter"] = (req, p, uid) => O("rsl", 0, "uid", uid),
            ["premiumChoice"] = (req, p, uid) => O("rsl", 0, "uid", uid),
            ["consumeEnergy"] = (req, p, uid) => O("rsl", 0),
            ["getIncentAdReward"] = (req, p, uid) => O("rwt", p["rwt"].AsInt, "amt", 0),
            ["spinWheel"] = (req, p, uid) => O("rsl", 0),
            ["breakCard"] = (req, p, uid) => O("rsl", 0),
            ["unlockCardsVolume"] = (req, p, uid) => O("rsl", 0),
            ["upgradeToGiftCard"] = (req, p, uid) => O("rsl", 0),
            ["consumePromoCode"] = (req, p, uid) => O("rsl", 0),
            ["forgetAccount"] = (req, p, uid) => O("rsl", 1),
        };

        // A batch ("r": a list of {rt, p}) gets {"res": a list of {rt, p}} in the same order; a request without a uid is registered first.
        // A request marked "ched" gets its entry without "p", which the client fills from its cache. A type with no shape gets an empty "p".
        internal static JSONObject Answer(JSONObject request)
        {
            var res = new JSONArray();
            var types = new List<string>();
            string uid = request["uid"];
            if (string.IsNullOrEmpty(uid))
            {
                uid = NewId();
                types.Add("registerUser");
                res.Add(Entry("registerUser", request, new JSONObject(), uid));
            }
            JSONArray operations = request["r"].AsArray ?? new JSONArray();
            for (int i = 0; i < operations.Count; i++)
            {
                JSONObject p = operations[i]["p"].AsObject ?? new JSONObject();
                res.Add(p["ched"] != null ? O("rt", operations[i]["rt"]) : Entry(operations[i]["rt"], request, p, uid));
                types.Add(operations[i]["rt"]);
            }
            Debug.Log("App42 server stand-in: answered " + string.Join(", ", types));
            return O("res", res);
        }

        static JSONObject Entry(string rt, JSONObject request, JSONObject p, string uid) =>
            O("rt", rt, "p", Replies.TryGetValue(rt, out var reply) ? reply(request, p, uid) : new JSONObject());

        static string NewId() => Guid.NewGuid().ToString("N");

        static JSONObject O(params object[] pairs)
        {
            var o = new JSONObject();
            for (int i = 0; i < pairs.Length; i += 2)
            {
                object v = pairs[i + 1];
                o[(string)pairs[i]] = v is int n ? (JSONNode)n : v is string s ? (JSONNode)s : (JSONNode)v;
            }
            return o;
        }
    }
}
