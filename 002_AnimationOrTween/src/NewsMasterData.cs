/*
 * Builds the list of news items to show today and remembers, per item id, the last day each was
 * picked, so an item appears at most once per calendar day. On first access the saved dates are
 * loaded before the master data, because both Load (reading a comma-separated asset table) and
 * LoadServerData consult them to choose today's items. Both replace the saved record with one
 * holding only the ids in the current source, stamping picked items with today's date. ViewEnd
 * clears the picked list and writes the record to PlayerPrefs, so the dates persist only once it
 * runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// ニュースマスタデータ取得
/// </summary>
public class NewsMasterData
{
    /// <summary>
    /// 表示タイプ
    /// </summary>
    public enum ViewType
    {
        TEXT = 1,    // テキスト文字
        URL = 2,     // URL
    }

    /// <summary>
    /// データ
    /// </summary>
    public class Data
    {
        public int id;                  // ID
        public ViewType viewType;       // 表示タイプ
        public string viewString;       // 表示文字
        public int sortOrder;           // 並び順
    }

    // セーブ用データ
    class SaveData
    {
        public int id;                  // ID
        /// <summary>
        /// The day the item was last picked for display; only the date part is set, from
        /// DateTime.Now.Date.
        /// </summary>
        public DateTime dateTime;       // 日付

        /// <summary>
        /// Used by LoadSaveData, which fills the fields through Load.
        /// </summary>
        public SaveData()
        {
        }

        public SaveData(int id, DateTime dateTime)
        {
            this.id = id;
            this.dateTime = dateTime;
        }

        public void Load(JSONObject s, int index)
        {
            id = Util.getIntJsonData(s, "id_" + index, 0);
            // The date is written with ToString and read with DateTime.Parse, both in the current
            // culture. A missing field makes Parse throw, and nothing in LoadSaveData catches it.
            dateTime = DateTime.Parse(Util.getStringJsonData(s, "dateTime_" + index, string.Empty));
        }

        public void Save(JSONObject s, int index)
        {
            s.AddField("id_" + index, id);
            s.AddField("dateTime_" + index, dateTime.ToString());
        }
    }

    private const string DATA_FILE_NAME = "news";
    private static NewsMasterData instance;

    // セーブ用プレイヤープレファレンスのラベル名
    private const string SAVE_LABEL = "NEWS_MASTER_SAVE_DATA";
    // セーブデータバージョン
    private const string SAVE_VERSION = "1";

    /// <summary>
    /// インスタンス取得
    /// </summary>
    public static NewsMasterData Get
    {
        get
        {
            if (instance == null)
            {
                instance = new NewsMasterData();
                // セーブデータをロード(ロードデータをメモリに格納 ここでは表示回数のロード)
                instance.LoadSaveData();
                // マスターデータのロード
                instance.Load();
            }
            return instance;
        }
    }

    private Dictionary<int, Data> dic;

    /// <summary>
    /// セーブ用データ
    /// </summary>
    Dictionary<int, SaveData> dicSaveData = new Dictionary<int, SaveData>();

    /// <summary>
    /// 初期化
    /// </summary>
    private void Load()
    {
        dic = new Dictionary<int, Data>();

        // アセットバンドルを使用しない場合は読み込まない
        if (GlobalData.Get().developMstDataLoadState == GlobalData.DevelopMstDataLoadState.NO_ASSSET_BUNDLE)
        {
            // In this mode no items are read and the saved record is left as it was.
            return;
        }

        // resources上にマスターデータを作成する
        TextAsset data = AssetBundleManager.instance.LoadResource<TextAsset>("Data", DATA_FILE_NAME);

        if (data == null)
        {
            return;
        }

        // 今日の日付を取得
        DateTime nowDate = DateTime.Now.Date;
        
        // 有効なデータ格納用
        Dictionary<int, SaveData> tempDic = new Dictionary<int, SaveData>();

        StringReader reader = new StringReader(data.text);

        string line;
        while ((line = reader.ReadLine()) != null)
        {
            if (line.Length == 0)
            {
                // 完了
                break;
            }

            string[] values = line.Split(',');

            // CreateData returns null for items outside their date window. Those are skipped, and
            // because they never reach tempDic, their saved dates are dropped.
            Data param = CreateData(values);
            if (param == null)
            {
                // 有効なデータ以外
                continue;
            }

            // 登録チェック
            if (dicSaveData.ContainsKey(param.id))
            {
                // 現在登録されている場合
                if (dicSaveData[param.id].dateTime.DayOfYear < nowDate.DayOfYear)
                {
                    // 前年のデータに格納されている場合
                    if (dicSaveData[param.id].dateTime.Year <= nowDate.Year)
                    {
                        // マスタに格納
                        dic.Add(param.id, param);
                        // Reached when the last pick fell on an earlier day number in the same or
                        // an earlier year. A record dated in a later year is kept below without
                        // showing the item.
                        SaveData saveData = new SaveData(param.id, nowDate);
                        tempDic.Add(param.id, saveData);
                    }
                    else
                    {
                        tempDic.Add(param.id, dicSaveData[param.id]);
                    }
                }
                else if (dicSaveData[param.id].dateTime.Year < nowDate.Year)
                {
                    // マスタに格納
                    dic.Add(param.id, param);
                    // Also shows an item last picked on a later day number of an earlier year. For
                    // example, with a record on day 365 of last year and today being day 1, the
                    // day test fails but this year test passes.
                    SaveData saveData = new SaveData(param.id, nowDate);
                    tempDic.Add(param.id, saveData);
                }
                else
                {
                    // Picked today, or on a later day of this year: the old date is kept and the
                    // item is left out.
                    tempDic.Add(param.id, dicSaveData[param.id]);
                }
            }
            else
            {
                // マスタに格納
                dic.Add(param.id, param);
                SaveData saveData = new SaveData(param.id, nowDate);
                tempDic.Add(param.id, saveData);
            }
        }

        // Replacing the record drops ids that no longer appear. The change stays in memory until
        // ViewEnd saves it.
        dicSaveData = tempDic;

        // 忘れずに
        reader.Close();
    }

    /// <summary>
    /// マスタデータ取得
    /// </summary>
    public void LoadServerData(Dictionary<string, object> values)
    {
        // In LOCAL mode the items from the asset table are kept as they are.
        if(GlobalData.Get().developMstDataLoadState == GlobalData.DevelopMstDataLoadState.LOCAL){
            return;
        }

        if (dic == null)
        {
            dic = new Dictionary<int, Data>();
        }
        else
        {
            dic.Clear();
        }

        // 今日の日付を取得
        DateTime nowDate = DateTime.Now.Date;

        // 有効なデータ格納用
        Dictionary<int, SaveData> tempDic = new Dictionary<int, SaveData>();

        foreach (KeyValuePair<string, object> pair in values)
        {
            Dictionary<string, object> dicIndex = (Dictionary<string, object>)pair.Value;
            
            Data param = new Data();

            param.id = int.Parse((string)dicIndex["id"]);
            // Server rows carry no start or end date, so no window check is made here. Duplicate
            // ids in the input make Add throw.
            param.viewType = (ViewType)(int.Parse((string)dicIndex["view_type"]));
            param.viewString = (string)dicIndex["view_string"];
            param.sortOrder = int.Parse((string)dicIndex["sort_order"]);

            // 登録チェック
            if (dicSaveData.ContainsKey(param.id))
            {
                // 現在登録されている場合
                if (dicSaveData[param.id].dateTime.DayOfYear < nowDate.DayOfYear)
                {
                    // 前年のデータに格納されている場合
                    if (dicSaveData[param.id].dateTime.Year <= nowDate.Year)
                    {
                        // マスタに格納
                        dic.Add(param.id, param);
                        // Same once-per-day rules as Load, applied to the server rows.
                        SaveData saveData = new SaveData(param.id, nowDate);
                        tempDic.Add(param.id, saveData);
                    }
                    else
                    {
                        tempDic.Add(param.id, dicSaveData[param.id]);
                    }
                }
                else if (dicSaveData[param.id].dateTime.Year < nowDate.Year)
                {
                    // マスタに格納
                    dic.Add(param.id, param);
                    SaveData saveData = new SaveData(param.id, nowDate);
                    tempDic.Add(param.id, saveData);
                }
                else
                {
                    tempDic.Add(param.id, dicSaveData[param.id]);
                }
            }
            else
            {
                // マスタに格納
                dic.Add(param.id, param);
                SaveData saveData = new SaveData(param.id, nowDate);
                tempDic.Add(param.id, saveData);
            }
        }

        dicSaveData = tempDic;
    }

    /// <summary>
    /// データセット
    /// </summary>
    private Data CreateData(string[] values)
    {
        Data param = new Data();

        int i = 0;

        // Columns are id, view type, text with '@' for line breaks, start, end, one ignored column
        // and sort order. A missing column or bad value throws.
        param.id = int.Parse(values[i++]);
        param.viewType = (ViewType)(int.Parse(values[i++]));
        string message = values[i++];
        param.viewString = message.Replace("@", "\n");
        DateTime start = DateTime.Parse(values[i++]);
        DateTime end = DateTime.Parse(values[i++]);
        i++;    // 終了タイプ
        param.sortOrder = int.Parse(values[i++]);

        // 今日の日付を取得
        DateTime nowDate = DateTime.Now.Date;

        // 表示対象チェック
        if (start.Ticks > nowDate.Ticks || end.Ticks < nowDate.Ticks)
        {
            // 対象外
            return null;
        }
        // Reached only when start <= midnight today <= end. A start later than midnight today
        // hides the item until the next day, and an end at midnight today still shows it.
        return param;
    }

    /// <summary>
    /// セーブデータをロード(ロードデータをメモリに格納 ここでは表示回数のロード)
    /// </summary>
    private void LoadSaveData()
    {
        // Cleared first so the record mirrors only what is saved. Duplicate ids in the save make
        // Add throw.
        dicSaveData.Clear();

        // セーブ用プレイヤープレファレンスのラベル名
        string dataLabel = SAVE_LABEL + "_" + SAVE_VERSION;

        string data = PlayerPrefs.GetString(dataLabel);
        if (!string.IsNullOrEmpty(data))
        {
            // JSONObjectでラップ
            JSONObject json = new JSONObject(data);

            int num = Util.getIntJsonData(json, "num", 0);
            for (int i = 0; i < num; i++)
            {
                SaveData param = new SaveData();
                param.Load(json, i);

                dicSaveData.Add(param.id, param);
            }
        }
    }

    /// <summary>
    /// セーブデータセーブ
    /// </summary>
    private void SaveSaveData()
    {
        // JSONObjectでラップ
        JSONObject json = new JSONObject();

        // セーブ用プレイヤープレファレンスのラベル名
        string dataLabel = SAVE_LABEL + "_" + SAVE_VERSION;

        // Entries are written with consecutive indexes from 0, matching the "id_i" and
        // "dateTime_i" keys LoadSaveData reads up to "num".
        List<SaveData> dicList = new List<SaveData>(dicSaveData.Values);

        // データ量
        json.AddField("num", dicList.Count);
        for (int i = 0; i < dicList.Count; ++i)
        {
            dicList[i].Save(json, i);
        }

        PlayerPrefs.SetString(dataLabel, json.print());
    }

    /// <summary>
    /// 表示対象のニュースリストを取得
    /// </summary>
    public List<Data> GetViewList()
    {
        // Returns a new list in dictionary order; sortOrder isn't applied here. The list is empty
        // after ViewEnd until items are loaded again.
        List<Data> list = new List<Data>(dic.Values);

        return list;
    }

    /// <summary>
    /// 表示終了 双方向リンクの影響を防ぐためここでメモリ解放しておく
    /// </summary>
    public void ViewEnd()
    {
        // 表示対象のニュースリストをクリア
        dic.Clear();

        // 表示回数を記録しておく。
        SaveSaveData();
    }
}
