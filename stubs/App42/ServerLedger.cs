// Stand-in of the game's App42 custom-code server, its storage: the ledger of accounts, kept in a file under GAME_DATA_DIR
// (so a second start meets the same server), and its tables, read from the JSON data file that GAME_SERVER_DATA names
// (unset: every table is empty).
using System;
using System.Collections.Generic;
using System.IO;
using SimpleJSON;
using UnityEngine;

namespace com.shephertz.app42.paas.sdk.csharp.customcode
{
    internal sealed class ServerLedger
    {
        readonly string path = Path.Combine(Application.persistentDataPath, "server-ledger.json");
        readonly JSONArray accounts;
        readonly JSONObject tables;

        internal static long Now => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        internal ServerLedger()
        {
            accounts = File.Exists(path) ? JSON.Parse(File.ReadAllText(path)).AsArray : new JSONArray();
            string data = Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
            tables = string.IsNullOrEmpty(data) ? new JSONObject() : JSON.Parse(File.ReadAllText(data)).AsObject;
        }

        internal void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, accounts.ToString());
        }

        // A table of the data file; one that the file leaves out is empty.
        internal JSONArray Table(string key) => tables[key] as JSONArray ?? new JSONArray();

        // The data file's "start": a new account's balances, the energy refill and the daily reward's period.
        JSONObject Start => tables["start"] as JSONObject ?? new JSONObject();

        // The first row whose field equals the value (letter case aside), or an empty row.
        internal JSONObject Row(string table, string field, string value)
        {
            JSONArray rows = Table(table);
            for (int i = 0; i < rows.Count; i++)
                if (string.Equals(rows[i][field], value, StringComparison.OrdinalIgnoreCase)) return rows[i].AsObject;
            return new JSONObject();
        }

        internal IEnumerable<JSONObject> All
        {
            get { for (int i = 0; i < accounts.Count; i++) yield return accounts[i].AsObject; }
        }

        internal JSONObject Find(string uid)
        {
            foreach (JSONObject a in All) if (!string.IsNullOrEmpty(uid) && a["uid"] == uid) return a;
            return null;
        }

        // An account that the server does not know yet opens with the starting balances of the data file.
        internal JSONObject Open(string uid)
        {
            JSONObject a = Find(uid);
            if (a != null) return a;
            JSONObject start = Start;
            a = new JSONObject();
            a["uid"] = uid;
            a["acd"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss");
            foreach (string key in new[] { "h", "e", "spns", "sp0", "sp1", "sp2" }) a[key] = start[key].AsInt;
            a["colcds"] = start["colcds"] as JSONArray ?? new JSONArray();
            a["gftcds"] = start["gftcds"] as JSONArray ?? new JSONArray();
            accounts.Add(a);
            return a;
        }

        // The account that a sign-in name is linked to.
        internal JSONObject Holder(string name)
        {
            foreach (JSONObject a in All) if (Has(a["names"], name)) return a;
            return null;
        }

        internal void Forget(string uid)
        {
            for (int i = accounts.Count - 1; i >= 0; i--) if (accounts[i]["uid"] == uid) accounts.Remove(i);
            foreach (JSONObject a in All) { Drop(a["freq"], uid); Drop(a["frds"], uid); }
        }

        // Energy comes back one unit each "esec" seconds of the data file's "start", up to its "emax"; "eat" is the
        // server time of the next unit (0 when full).
        internal void Refill(JSONObject a)
        {
            int max = Start["emax"].AsInt;
            long step = Start["esec"].AsLong, now = Now, at = a["eat"].AsLong;
            if (step <= 0) return;
            if (at == 0) at = now + step;
            for (; a["e"].AsInt < max && at <= now; at += step) a["e"] = a["e"].AsInt + 1;
            a["eat"] = a["e"].AsInt < max ? at : 0;
        }

        // A daily reward every "dsec" seconds of "start", the first one period after the account's first sync: the row
        // of the "daily" table for the account's next day ("day"), due at server time "dat". Null when none is due.
        internal JSONObject Daily(JSONObject a)
        {
            long step = Start["dsec"].AsLong, now = Now;
            JSONArray rows = Table("daily");
            if (step <= 0 || rows.Count == 0) return null;
            if (a["dat"].AsLong == 0) a["dat"] = now + step;
            if (a["dat"].AsLong > now) return null;
            JSONObject row = rows[a["day"].AsInt % rows.Count].AsObject;
            a["day"] = a["day"].AsInt + 1;
            a["dat"] = now + step;
            return row;
        }

        // The reward for coming back: the data file's "returnReward" (its energy "e" and diamonds "h") when at least its "days"
        // have passed since the account's last sync, whose day ("sday") is kept. Null when it is not due.
        internal JSONObject ReturnReward(JSONObject a)
        {
            JSONObject reward = tables["returnReward"] as JSONObject;
            long today = Now / 86400, last = a["sday"].AsLong;
            a["sday"] = today;
            return reward != null && last > 0 && today - last >= reward["days"].AsLong ? reward : null;
        }

        internal static bool Has(JSONNode list, string value)
        {
            for (int i = 0; i < list.Count; i++) if (list[i] == value) return true;
            return false;
        }

        internal static void Put(JSONObject a, string list, string value)
        {
            if (!Has(a[list], value)) a[list].Add(value);
        }

        internal static void Drop(JSONNode list, string value)
        {
            for (int i = list.Count - 1; i >= 0; i--) if (list[i] == value) list.Remove(i);
        }
    }
}
