/*
 * Tracks two versions for each data category in ID_PATTERN: the latest announced one in dic, with
 * its access URL and timing, and the one already applied in dicNowVersion. The singleton starts
 * from a local text asset whose rows all get version 1. LoadServerData then overwrites the
 * announced versions, CheckVersionUp compares the two maps, and SetVersionUp records an update as
 * applied. getInterruptData and setInterruptData flatten both maps into a JSON object and rebuild
 * them from it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

public class DataVersionUpdateMasterData
{
    private const string DATA_FILE_NAME = "dataVersionUpdate";
    private static DataVersionUpdateMasterData instance;
    /// <summary>
    /// Announced version, URL and timing per category. Data is a class, so LoadServerData updates
    /// the stored objects in place.
    /// </summary>
    private Dictionary<ID_PATTERN, Data> dic = new Dictionary<ID_PATTERN, Data>();
    /// <summary>
    /// The version already applied per category. It is seeded only when an id first appears, and
    /// after that only SetVersionUp or setInterruptData change it.
    /// </summary>
    private Dictionary<ID_PATTERN, int> dicNowVersion = new Dictionary<ID_PATTERN, int>();

    public enum ID_PATTERN
    {
        MASTER_DATA_ID = 1,
        ASSETBUNDLE_DATA_ID = 2,
        SAVE_DATA_ID = 3,
        AGREEMENT_ID = 4,
        STAGE_DATA_ID = 5,
    }

    public class Data
    {
        public int id;
        public int version;
        public string name;
        public string url;
        public int timing;
    }

    public static DataVersionUpdateMasterData Get
    {
        get
        {
            if (instance == null)
            {
                instance = new DataVersionUpdateMasterData();
                instance.Load();
            }
            return instance;
        }
    }

    private void Load()
    {
        if (GlobalData.Get().developMstDataLoadState == GlobalData.DevelopMstDataLoadState.NONE)
        {
            return;
        }

        TextAsset file = AssetBundleManager.instance.LoadResource<TextAsset>("Data", DATA_FILE_NAME, ".txt", true);

        if (file == null) { return; }

        StringReader reader = new StringReader(file.text);
        string line;
        while ((line = reader.ReadLine()) != null)
        {
            if (line.Length == 0)
            {
                break;
            }

            string[] values = line.Split(new char[] { ',' });
            Data data = CreateData(values);
            if (data == null) { continue; }
            // Add throws on a repeated id in the text asset, which leaves Load with the rows read
            // so far. Seeding dicNowVersion with the same version 1 means a fresh local load
            // reports no update for any category.
            dic.Add((ID_PATTERN)data.id, data);
            if (!dicNowVersion.ContainsKey((ID_PATTERN)data.id))
            {
                dicNowVersion.Add((ID_PATTERN)data.id, data.version);
            }
        }

        reader.Close();
    }

    /// <summary>
    /// Only the first two columns, id and name, are read. Version is fixed at 1, with no URL and
    /// timing 0, so only server data can raise it.
    /// </summary>
    private Data CreateData(string[] values)
    {
        Data data = new Data();
        int i = 0;
        data.id = int.Parse(values[i++]);                   // id
        data.version = 1;
        data.name = values[i++];
        data.url = string.Empty;
        data.timing = 0;
        return data;
    }

    public void LoadServerData(Dictionary<string, object> values)
    {
        // In LOCAL mode server versions are ignored and the text asset values stay in force.
        if (GlobalData.Get().developMstDataLoadState == GlobalData.DevelopMstDataLoadState.LOCAL)
        {
            return;
        }

        if (dic == null)
        {
            dic = new Dictionary<ID_PATTERN, Data>();
        }

        foreach (KeyValuePair<string, object> pair in values)
        {
            Dictionary<string, object> value = (Dictionary<string, object>)pair.Value;
            int id = int.Parse((string)value["id"]);
            int version = int.Parse((string)value["version"]);
            string accessUrl = string.Empty;
            if (value.ContainsKey("access_url"))
            {
                accessUrl = (string)value["access_url"];
            }
            // A URL of "0" counts as none and is stored as an empty string.
            if ("0".Equals(accessUrl)) { accessUrl = string.Empty; }
            int tmg = 0;
            if (value.ContainsKey("timing"))
            {
                tmg = int.Parse((string)value["timing"]);
            }

            Data data = null;
            // An existing entry keeps its name and has its version, URL and timing replaced; an
            // unknown id gets a new entry with no name.
            if (dic.ContainsKey((ID_PATTERN)id))
            {
                data = dic[(ID_PATTERN)id];
            }
            else
            {
                data = new Data();
                dic.Add((ID_PATTERN)id, data);
            }
            data.id = id;                   // id
            data.version = version;
            data.url = accessUrl;
            data.timing = tmg;
            // Example: the text asset seeds category 1 at version 1, and the server then sends
            // version 3. dic now holds 3 while dicNowVersion keeps 1, so CheckVersionUp returns
            // true. An id first seen here is seeded at the server's version and reports no update.
            if (!dicNowVersion.ContainsKey((ID_PATTERN)data.id))
            {
                dicNowVersion.Add((ID_PATTERN)data.id, data.version);
            }
        }
    }

    /// <summary>
    /// True when the announced version is strictly greater than the applied one, or when a known
    /// category has no applied version. False for a category absent from dic.
    /// </summary>
    public bool CheckVersionUp(ID_PATTERN idPattern)
    {
        if (!dic.ContainsKey(idPattern)) { return false; }
        if (!dicNowVersion.ContainsKey(idPattern)) { return true; }
        return dic[idPattern].version > dicNowVersion[idPattern];
    }

    /// <summary>
    /// Compares against a version supplied by the caller instead of dicNowVersion.
    /// </summary>
    public bool CheckVersionUp(ID_PATTERN idPattern, int version)
    {
        if (!dic.ContainsKey(idPattern)) { return false; }
        return dic[idPattern].version > version;
    }

    public int GetVersionValue(ID_PATTERN idPattern)
    {
        if (dic.ContainsKey(idPattern))
        {
            return dic[idPattern].version;
        }
        return 0;
    }

    public string GetAccessUrl(ID_PATTERN idPattern)
    {
        if (dic.ContainsKey(idPattern))
        {
            return dic[idPattern].url;
        }
        return string.Empty;
    }

    public int GetTiming(ID_PATTERN idPattern)
    {
        if (dic.ContainsKey(idPattern))
        {
            return dic[idPattern].timing;
        }
        return 0;
    }

    /// <summary>
    /// Marks the announced version as applied, so CheckVersionUp(idPattern) returns false until a
    /// later server load raises the announced version.
    /// </summary>
    public void SetVersionUp(ID_PATTERN idPattern)
    {
        if (dic.ContainsKey(idPattern))
        {
            SetVersionUp(idPattern, dic[idPattern].version);
        }
    }

    public void SetVersionUp(ID_PATTERN idPattern, int val)
    {
        // Ignored for categories not in dic. Otherwise it inserts or overwrites, and the value may
        // be lower than the current one.
        if (!dic.ContainsKey(idPattern)) { return; }
        if (dicNowVersion.ContainsKey(idPattern))
        {
            dicNowVersion[idPattern] = val;
        }
        else
        {
            dicNowVersion.Add(idPattern, val);
        }
    }

    /// <summary>
    /// Writes both maps as numbered fields: key0, d_ver0, d_url0, d_tim0 and so on, with the count
    /// in dicCounter, then keyN0, dN_ver0 and so on, with the count in dicNowCounter. Names are not
    /// written.
    /// </summary>
    public JSONObject getInterruptData()
    {
        JSONObject jo = new JSONObject();
        int sz = 0;
        foreach (ID_PATTERN l_key in dic.Keys)
        {
            jo.AddField("key" + sz, (int)l_key);
            jo.AddField("d_ver" + sz, dic[l_key].version);
            jo.AddField("d_url" + sz, dic[l_key].url);
            jo.AddField("d_tim" + sz, dic[l_key].timing);
            ++sz;
        }
        jo.AddField("dicCounter", sz);
        sz = 0;
        foreach (ID_PATTERN l_key in dicNowVersion.Keys)
        {
            jo.AddField("keyN" + sz, (int)l_key);
            jo.AddField("dN_ver" + sz, dicNowVersion[l_key]);
            ++sz;
        }
        jo.AddField("dicNowCounter", sz);
        return jo;
    }

    public void setInterruptData(JSONObject s)
    {
        if (s == null)
        {
            return;
        }
        int dicCounter = Util.getIntJsonData(s, "dicCounter", 0);
        int dicNowCounter = Util.getIntJsonData(s, "dicNowCounter", 0);
        // When both counters are 0 or absent, the current maps are kept unchanged.
        if (dicCounter == 0 && dicNowCounter == 0)
        {
            return;
        }

        if (dic == null)
        {
            dic = new Dictionary<ID_PATTERN, Data>();
        }
        else
        {
            dic.Clear();
        }
        for (int index = 0; index < dicCounter; ++index)
        {
            int l_key = Util.getIntJsonData(s, "key" + index, 0);
            // Restored entries have id 0 and no name, since neither is saved. Lookups go by the
            // dictionary key, so version, URL and timing still work.
            Data data = new Data();
            data.version = Util.getIntJsonData(s, "d_ver" + index, 0);
            data.url = Util.getStringJsonData(s, "d_url" + index, string.Empty);
            data.timing = Util.getIntJsonData(s, "d_tim" + index, 0);
            // A missing key field reads as 0, and Add throws if two indices give the same key.
            dic.Add((ID_PATTERN)l_key, data);
        }
        if (dicNowVersion == null)
        {
            dicNowVersion = new Dictionary<ID_PATTERN, int>();
        }
        else
        {
            dicNowVersion.Clear();
        }
        for (int index = 0; index < dicNowCounter; ++index)
        {
            int l_key = Util.getIntJsonData(s, "keyN" + index, 0);
            int ver = Util.getIntJsonData(s, "dN_ver" + index, 0);
            dicNowVersion.Add((ID_PATTERN)l_key, ver);
        }
    }
}
