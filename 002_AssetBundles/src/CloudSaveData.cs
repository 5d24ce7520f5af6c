/*
 * Moves a list of string labels and a list of integer ids to and from a SimpleJSON object under
 * the keys "acomp" and "apks". Loading replaces both lists, and building writes them back in a
 * form that loading accepts.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;

public class CloudSaveData {
    public List<string> Labels = new List<string>();
    public List<int> Ids = new List<int>();

    public CloudSaveData() {}

    public void LoadSaveVariant09(JSONObject data) {
        try {
            // Each list is cleared before its key is checked, so a missing key leaves it empty,
            // not stale.
            this.Labels.Clear();
            if (data["acomp"] != null) {
                JSONArray asArray = data["acomp"].AsArray;
                for (int i = 0; i < asArray.Count; i++) {
                    this.Labels.Add(asArray[i]);
                }
            }

            this.Ids.Clear();
            if (data["apks"] != null) {
                JSONArray asArray2 = data["apks"].AsArray;
                for (int j = 0; j < asArray2.Count; j++) {
                    this.Ids.Add(asArray2[j].AsInt);
                }
            }
        } catch (Exception exception) {
            // The exception is only logged, so the lists may stay partly filled.
            AppUtilities.LogExceptionWithPrefix(exception);
        }
    }

    public JSONObject BuildSaveVariant07() {
        JSONObject jsonobject = new JSONObject();

        // An empty list writes no key, which loading turns back into an empty list.
        if (this.Labels.Count > 0) {
            JSONArray jsonarray = new JSONArray();
            for (int i = 0; i < this.Labels.Count; i++) {
                jsonarray.Add(this.Labels[i]);
            }
            jsonobject["acomp"] = jsonarray;
        }

        if (this.Ids.Count > 0) {
            JSONArray jsonarray2 = new JSONArray();
            for (int j = 0; j < this.Ids.Count; j++) {
                // Ids are stored as strings, for example 42 as "42", and AsInt reads them back.
                jsonarray2.Add(this.Ids[j].ToString());
            }
            jsonobject["apks"] = jsonarray2;
        }
        return jsonobject;
    }
}
