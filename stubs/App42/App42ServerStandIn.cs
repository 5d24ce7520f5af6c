// Stand-in of the game's App42 custom-code server: each request of a batch gets one reply entry built from the request,
// the ledger of accounts and the tables of the data file (ServerLedger.cs). It holds no key, decrypts nothing ("spld" is
// never read, so what the client seals in it stays unknown here) and signs nothing (no "sig").
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Purchasing;

namespace com.shephertz.app42.paas.sdk.csharp.customcode
{
    public static class App42ServerStandIn
    {
        // The server's storage while a batch is answered.
        static ServerLedger L;

        static JSONObject A(string uid) => L.Open(uid);

        // One reply shape per request type: (top-level request, the request's "p", uid of the batch) -> the reply's "p".
        static readonly Dictionary<string, Func<JSONObject, JSONObject, string, JSONObject>> Replies = new Dictionary<string, Func<JSONObject, JSONObject, string, JSONObject>>
        {
            ["registerUser"] = (req, p, uid) => O("uid", uid, "psk", string.IsNullOrEmpty(req["psk"]) ? NewId() : (string)req["psk"]),
            ["getPurchasingBalance"] = (req, p, uid) => O("purchasingBalance", L.Table("products")),
            ["getGeneralBalance"] = (req, p, uid) => O("generalBalance", L.Table("generalBalance")),
            ["getCardsBalance"] = (req, p, uid) => O("cardsBalance", L.Table("cards")),
            ["getCardVolumesBalance"] = (req, p, uid) => O("cardVolumesBalance", L.Table("cardVolumes")),
            ["getDropChancesBalance"] = (req, p, uid) => O("dropChancesBalance", L.Table("dropChances")),
            ["getDepot"] = (req, p, uid) => O("cdndu", Environment.GetEnvironmentVariable("GAME_CDN_URL") ?? "", "cdnsd", new JSONArray()),
            ["getLiveEvents"] = (req, p, uid) => O("le", LiveEvents()),
            ["checkForUpdates"] = (req, p, uid) => O("minr", 0, "maxr", 0, "maxrf", 0),
            ["getStartedChapters"] = (req, p, uid) => O("sc", new JSONArray()),
            ["getStoryRankings"] = (req, p, uid) => O("votes", L.Table("rankings")),
            ["getHallOfFame"] = (req, p, uid) => O("hof", Profiles(L.All.Where(a => a["prof"] is JSONObject).OrderBy(a => a["frds"].Count).Select(a => (string)a["uid"]))),
            ["updateUserPublicProfileFriends"] = (req, p, uid) => O("frds", Profiles(Uids(A(uid)["frds"]))),
            ["getUserPublicProfile"] = PublicProfile,
            ["emailSubscribe"] = (req, p, uid) => { A(uid)["eml"] = (string)p["eml"] ?? ""; return O(); },
            ["emailUnsubscribe"] = (req, p, uid) => { A(uid)["eml"] = ""; return O(); },
            ["processTransaction"] = Transaction,
            // The client reads a reply's "uid" only beside a "sig", which this server never gives.
            ["startPlayChapter"] = (req, p, uid) => O("rsl", 0),
            ["premiumChoice"] = (req, p, uid) => O("rsl", 0),
            ["consumeEnergy"] = (req, p, uid) => O("rsl", ConsumeEnergy(A(uid))),
            ["startFreePass"] = (req, p, uid) => { ServerLedger.Put(A(uid), "cfp", p["fpi"]); return O(); },
            ["getIncentAdReward"] = (req, p, uid) => O("rwt", p["rwt"].AsInt, "amt", Credit(A(uid), "h", L.Row("adRewards", "rwt", p["rwt"])["amt"].AsInt)),
            ["spinWheel"] = Spin,
            // The card and volume ids travel only in "spld", which the server cannot open: these fail.
            ["breakCard"] = (req, p, uid) => O("rsl", 0),
            ["unlockCardsVolume"] = (req, p, uid) => O("rsl", 0),
            ["upgradeToGiftCard"] = (req, p, uid) => O("rsl", 0),
            ["consumePromoCode"] = Promo,
            ["forgetAccount"] = (req, p, uid) => { L.Forget(uid); return O("rsl", 1); },
            ["saveSync"] = (req, p, uid) => { Keep(A(uid), p["sd"] as JSONArray); return O(); },
            // The sign-in name is sealed in "spld"; the one the server reads is the device's id ("dvcid"). A signIn links it
            // to the account, unless another account holds it: then that account's saves are answered.
            ["signIn"] = (req, p, uid) =>
            {
                JSONObject holder = L.Holder(req["dvcid"]);
                if (holder != null && holder["uid"] != uid) return O("sd", SaveOf(holder));
                if (!string.IsNullOrEmpty(req["dvcid"])) ServerLedger.Put(A(uid), "names", req["dvcid"]);
                return O();
            },
            ["signInOrRegister"] = (req, p, uid) => L.Holder(req["dvcid"]) is JSONObject holder ? O("sd", SaveOf(holder)) : O(),
        };

        // A batch ("r": a list of {rt, p}) gets {"res": a list of {rt, p}} in the same order; a request without a uid is registered
        // first (as the account that holds the device's name when the batch signs in). A request marked "ched" gets its entry
        // without "p", which the client fills from its cache. A type with no shape gets an empty "p". basicSync entries report
        // the ledger as the whole batch leaves it.
        internal static JSONObject Answer(JSONObject request)
        {
            L = new ServerLedger();
            var res = new JSONArray();
            var types = new List<string>();
            var syncs = new List<JSONObject>();
            JSONArray operations = request["r"].AsArray ?? new JSONArray();
            string uid = request["uid"];
            if (string.IsNullOrEmpty(uid))
            {
                bool signsIn = Enumerable.Range(0, operations.Count).Any(i => operations[i]["rt"] == "signInOrRegister");
                uid = (signsIn ? (string)L.Holder(request["dvcid"])?["uid"] : null) ?? NewId();
                types.Add("registerUser");
                res.Add(Entry("registerUser", request, new JSONObject(), uid));
            }
            for (int i = 0; i < operations.Count; i++)
            {
                string rt = operations[i]["rt"];
                JSONObject p = operations[i]["p"].AsObject ?? new JSONObject();
                JSONObject entry = p["ched"] != null || rt == "basicSync" ? O("rt", rt) : Entry(rt, request, p, uid);
                if (p["ched"] == null && rt == "basicSync") syncs.Add(entry);
                res.Add(entry);
                types.Add(rt);
            }
            foreach (JSONObject entry in syncs) entry["p"] = BasicSync(request, uid);
            L.Save();
            Debug.Log("App42 server stand-in: answered " + string.Join(", ", types));
            return O("res", res);
        }

        // A sign-in that finds the account of its name is answered as signIn, the reply that carries the saves.
        static JSONObject Entry(string rt, JSONObject request, JSONObject p, string uid)
        {
            JSONObject reply = Replies.TryGetValue(rt, out var shape) ? shape(request, p, uid) : new JSONObject();
            return O("rt", reply["sd"] != null ? "signIn" : rt, "p", reply);
        }

        static JSONObject BasicSync(JSONObject req, string uid)
        {
            JSONObject a = A(uid);
            L.Refill(a);
            JSONObject daily = L.Daily(a);
            if (daily != null) { Credit(a, "h", daily["h"].AsInt); Credit(a, "e", daily["e"].AsInt); }
            JSONObject back = L.ReturnReward(a);
            if (back != null) { Credit(a, "h", back["h"].AsInt); Credit(a, "e", back["e"].AsInt); }
            long next = a["eat"].AsLong;
            JSONObject reply = O("h", a["h"].AsInt, "e", a["e"].AsInt, "eft", next > 0 ? (int)(next - ServerLedger.Now) : 0, "spns", a["spns"].AsInt,
                "sp0", a["sp0"].AsInt, "sp1", a["sp1"].AsInt, "sp2", a["sp2"].AsInt, "colcds", a["colcds"].AsArray,
                "gftcds", a["gftcds"].AsArray, "cfp", a["cfp"].AsArray, "eml", (string)a["eml"] ?? "", "ahash", (string)req["ahash"] ?? "",
                "off", L.Table("offers"));
            // The daily reward: the seconds to the next one, and the one this sync granted (its day, energy, diamonds).
            if (a["dat"].AsLong > 0) reply["drft"] = (int)(a["dat"].AsLong - ServerLedger.Now);
            if (daily != null) reply["dr"] = O("drs", a["day"].AsInt - 1, "e", daily["e"].AsInt, "h", daily["h"].AsInt);
            // The reward for coming back after a while away (its energy, diamonds).
            if (back != null) reply["rr"] = O("e", back["e"].AsInt, "h", back["h"].AsInt);
            return reply;
        }

        // A transaction that the store stand-in paid credits its product once; a repeat of it is confirmed without credit.
        static JSONObject Transaction(JSONObject req, JSONObject p, string uid)
        {
            string transaction = p["TransactionID"] ?? "";
            if (!StoreStandIn.PaidTransactions.Contains(transaction)) return O("rsl", 0);
            JSONObject a = A(uid);
            if (!ServerLedger.Has(a["tx"], transaction))
            {
                ServerLedger.Put(a, "tx", transaction);
                JSONObject product = L.Row("products", "pid", p["productId"]);
                Credit(a, "h", product["h"].AsInt);
                Credit(a, "e", product["e"].AsInt);
                Credit(a, "spns", product["w"].AsInt);
            }
            return O("rsl", 1);
        }

        // One unit of energy, answering what is left, or -1 when none is.
        static int ConsumeEnergy(JSONObject a)
        {
            L.Refill(a);
            int left = a["e"].AsInt - 1;
            if (left < 0) return -1;
            a["e"] = left;
            L.Refill(a);
            return left;
        }

        // A prize drawn from the wheel table by its weights "w" (1 when absent) and credited: "it" 0 diamonds, 1 energy,
        // 2-4 the special currencies sp0-sp2, 5 and up the card "cid".
        static JSONObject Spin(JSONObject req, JSONObject p, string uid)
        {
            JSONObject a = A(uid);
            JSONArray prizes = L.Table("wheel");
            if (a["spns"].AsInt <= 0 || prizes.Count == 0) return O("rsl", 0);
            int Weight(int i) => prizes[i]["w"] == null ? 1 : prizes[i]["w"].AsInt;
            int draw = new System.Random().Next(Enumerable.Range(0, prizes.Count).Sum(Weight)), n = 0;
            while (n < prizes.Count - 1 && (draw -= Weight(n)) >= 0) n++;
            JSONNode prize = prizes[n];
            int it = prize["it"].AsInt, amount = prize["a"].AsInt;
            a["spns"] = a["spns"].AsInt - 1;
            if (it >= 5) ServerLedger.Put(a, "colcds", prize["cid"].AsInt.ToString());
            else Credit(a, it == 0 ? "h" : it == 1 ? "e" : "sp" + (it - 2), amount);
            JSONObject reply = O("rsl", 1, "it", it, "a", amount);
            if (it >= 5) reply["cid"] = prize["cid"].AsInt;
            return reply;
        }

        // A code of the table that this account has not used before credits its "h" and "e".
        static JSONObject Promo(JSONObject req, JSONObject p, string uid)
        {
            JSONObject a = A(uid);
            string code = ((string)p["cid"] ?? "").ToUpperInvariant();
            JSONObject row = L.Row("promoCodes", "code", code);
            if (row.Count == 0 || ServerLedger.Has(a["promo"], code)) return O("rsl", 0);
            ServerLedger.Put(a, "promo", code);
            Credit(a, "h", row["h"].AsInt);
            Credit(a, "e", row["e"].AsInt);
            return O("rsl", 1);
        }

        static int Credit(JSONObject a, string key, int amount)
        {
            a[key] = a[key].AsInt + amount;
            return amount;
        }

        // The save that saveSync sent: its first element is the account, each next one a group of stories under its "ind".
        static void Keep(JSONObject a, JSONArray sd)
        {
            if (sd == null || sd.Count == 0) return;
            a["sd"] = sd[0];
            JSONObject groups = a["sto"].AsObject;
            for (int i = 1; i < sd.Count; i++) groups[(string)sd[i]["ind"]] = sd[i]["sto"];
        }

        // The save as the client loads it: the account with all its stories under "sto".
        static JSONObject SaveOf(JSONObject a)
        {
            JSONObject sd = Copy(a["sd"]);
            sd["uid"] = a["uid"];
            var stories = new JSONArray();
            if (a["sto"] is JSONObject groups)
                for (int i = 0; i < groups.Count; i++)
                    for (int j = 0; j < groups[i].Count; j++) stories.Add(groups[i][j]);
            if (stories.Count > 0) sd["sto"] = stories;
            return sd;
        }

        // The profile: an uploaded one is kept (its favourites when it marks them changed); the operations on friends are
        // applied; the reply holds the account's profile with its friends data, and another's profile when one is asked for.
        static JSONObject PublicProfile(JSONObject req, JSONObject p, string uid)
        {
            JSONObject a = A(uid);
            if (p["prof"] is JSONObject prof)
            {
                a["prof"] = prof;
                if (prof["ffavmod"].AsInt == 1) a["ffav"] = prof["ffav"];
            }
            JSONObject ops = p["ops"] as JSONObject ?? new JSONObject(), result = new JSONObject();
            if (ops["fruid"] != null) result["fruidres"] = RequestFriend(a, L.Find(ops["fruid"]));
            JSONObject other = L.Find(ops["fraccpid"]);
            if (other != null && ServerLedger.Has(a["freq"], other["uid"])) Befriend(a, other);
            if (ops["frrjctpid"] != null) ServerLedger.Drop(a["freq"], ops["frrjctpid"]);
            if (L.Find(ops["frdelpid"]) is JSONObject gone) { ServerLedger.Drop(a["frds"], gone["uid"]); ServerLedger.Drop(gone["frds"], a["uid"]); }
            // Letters and gifts (diamonds, a card) to a friend wait in the friend's inbox until read (frcmpid) or collected (frcgft).
            if (Friend(a, ops["frsmpid"]) is JSONObject reader) Post(reader, "msgs", a, "msg64", ops["frsmmsg64"]);
            if (ops["frsendh"] != null) result["frsendhres"] = GiveDiamonds(a, Friend(a, ops["frsendh"]));
            if (ops["frsgccid"] != null)
            {
                JSONObject friend = Friend(a, ops["frsgcpid"] != null ? ops["frsgcpid"] : ops["frsgcuid"]);
                if (GiveCard(a, friend, ops["frsgccid"].AsInt, ops["frsgcmsg64"])) result["frsendhres"] = 2;
                else result["frsendhres2"] = 10;
            }
            Take(a, "msgs", ops["frcmpid"], ops["frcmpidsuid"]);
            if (Take(a, "gfts", ops["frcgft"], ops["frcgftsuid"]) is JSONObject gift)
            {
                Credit(a, "h", gift["gft"]["h"].AsInt);
                if (gift["gft"]["c"] != null) ServerLedger.Put(a, "colcds", gift["gft"]["c"].AsInt.ToString());
            }
            // The run of days in a row on which the account asked for its profile, less one.
            long day = ServerLedger.Now / 86400;
            if (a["pday"].AsLong != day) { a["drs"] = a["pday"].AsLong == day - 1 ? a["drs"].AsInt + 1 : 0; a["pday"] = day; }
            JSONObject own = Public(a);
            own["fdata"] = O("bdid", O("freq", Profiles(Uids(a["freq"])), "msgs", Inbox(a["msgs"], "msg64"), "gfts", Inbox(a["gfts"], "gft")), "fdiood", 1,
                "fdid", O("frds", Profiles(Uids(a["frds"])), "ffav", a["ffav"] as JSONArray ?? new JSONArray()));
            JSONObject reply = O("prof", own);
            // An uploaded profile holds the device's saved cutscenes: the device may drop its own list.
            if (p["prof"]["cut"] != null) reply["syn"] = 1;
            if (result.Count > 0) reply["ops"] = result;
            if (L.Find(ops["cuspid"]) is JSONObject shown) { reply["profRand"] = Public(shown); reply["profRand"]["rand"] = 1; }
            return reply;
        }

        // 1 when the request stands (or, answering the other's request, makes them friends), 0 for an unknown uid or one's own.
        static int RequestFriend(JSONObject a, JSONObject target)
        {
            if (target == null || target == a) return 0;
            if (ServerLedger.Has(a["freq"], target["uid"])) Befriend(a, target);
            else if (!ServerLedger.Has(a["frds"], target["uid"])) ServerLedger.Put(target, "freq", a["uid"]);
            return 1;
        }

        static JSONObject Friend(JSONObject a, string uid) => ServerLedger.Has(a["frds"], uid) ? L.Find(uid) : null;

        // A gift of the general balance's "shamt" diamonds, paid by the giver: 1 when it is sent; 10 (which the client shows
        // as not sent) when the giver has fewer or the other is no friend.
        static int GiveDiamonds(JSONObject a, JSONObject friend)
        {
            int amount = L.Row("generalBalance", "id", "shamt")["v"].AsInt;
            if (friend == null || amount <= 0 || a["h"].AsInt < amount) return 10;
            Credit(a, "h", -amount);
            Post(friend, "gfts", a, "gft", O("type", 0, "h", amount));
            return 1;
        }

        // A gift of one of the giver's gift cards ("gftcds") to a friend, with the giver's message if any: true when it is sent
        // (answered as "frsendhres" 2, the client's card-sent text), false (answered as "frsendhres2" 10, which the client shows
        // as refused) when the other is no friend or the giver holds no such card.
        static bool GiveCard(JSONObject a, JSONObject friend, int card, JSONNode message)
        {
            JSONNode cards = a["gftcds"];
            int held = Enumerable.Range(0, cards.Count).FirstOrDefault(i => cards[i].AsInt == card, -1);
            if (friend == null || held < 0) return false;
            cards.Remove(held);
            JSONObject gift = O("type", 1, "c", card);
            if (message != null) gift["msg64"] = message;
            Post(friend, "gfts", a, "gft", gift);
            return true;
        }

        // An inbox entry: its sender's uid, its own id ("csuid", which the client names when it reads or collects it), its content.
        static void Post(JSONObject to, string inbox, JSONObject from, string field, JSONNode content) =>
            to[inbox].Add(O("from", (string)from["uid"], "csuid", NewId(), field, content));

        static JSONObject Take(JSONObject a, string inbox, string from, string id)
        {
            JSONNode list = a[inbox];
            for (int i = 0; i < list.Count; i++) if (list[i]["from"] == from && list[i]["csuid"] == id) return list.Remove(i).AsObject;
            return null;
        }

        // The inbox as the client reads it: each entry is its sender's profile with the entry's id and content.
        static JSONArray Inbox(JSONNode list, string field)
        {
            var shown = new JSONArray();
            for (int i = 0; i < list.Count; i++)
                if (L.Find(list[i]["from"]) is JSONObject sender)
                {
                    JSONObject entry = Public(sender);
                    entry["csuid"] = list[i]["csuid"];
                    entry[field] = list[i][field];
                    shown.Add(entry);
                }
            return shown;
        }

        static void Befriend(JSONObject a, JSONObject b)
        {
            ServerLedger.Drop(a["freq"], b["uid"]);
            ServerLedger.Drop(b["freq"], a["uid"]);
            ServerLedger.Put(a, "frds", b["uid"]);
            ServerLedger.Put(b, "frds", a["uid"]);
        }

        // Another's view of an account: its uploaded profile with its uid as social and profile id, its day run, creation date
        // and collected cards.
        static JSONObject Public(JSONObject a)
        {
            JSONObject prof = Copy(a["prof"]);
            prof["suid"] = a["uid"];
            prof["pid"] = a["uid"];
            prof["drs"] = a["drs"].AsInt;
            prof["acd"] = a["acd"];
            prof["colcds"] = a["colcds"];
            return prof;
        }

        static JSONArray Profiles(IEnumerable<string> uids)
        {
            var list = new JSONArray();
            foreach (string uid in uids) if (L.Find(uid) is JSONObject a) list.Add(Public(a));
            return list;
        }

        static IEnumerable<string> Uids(JSONNode list) => Enumerable.Range(0, list.Count).Select(i => (string)list[i]).ToList();

        // Live events of the table; "startsAt" and "endsAt" (server time, seconds) become the seconds the client counts down,
        // and an event that has ended is left out.
        static JSONArray LiveEvents()
        {
            var events = new JSONArray();
            JSONArray table = L.Table("liveEvents");
            for (int i = 0; i < table.Count; i++)
            {
                JSONObject e = Copy(table[i]);
                JSONNode starts = e.Remove("startsAt"), ends = e.Remove("endsAt");
                if (ends != null && ends.AsLong <= ServerLedger.Now) continue;
                if (starts != null) e["startsInSeconds"] = (int)Math.Max(0, starts.AsLong - ServerLedger.Now);
                if (ends != null) e["endsInSeconds"] = (int)(ends.AsLong - ServerLedger.Now);
                events.Add(e);
            }
            return events;
        }

        static JSONObject Copy(JSONNode o) => o is JSONObject ? JSON.Parse(o.ToString()).AsObject : new JSONObject();

        // 24 characters, as the client takes a typed uid.
        static string NewId() => Guid.NewGuid().ToString("N").Substring(0, 24);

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
