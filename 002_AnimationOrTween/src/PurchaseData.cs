/*
 * Keeps purchase records in a static dictionary keyed by transaction id and persists them as JSON
 * in PlayerPrefs. Init loads the saved records. Callers then add, look up and remove records in
 * memory, and call Save to write them and flush PlayerPrefs. Lookups distinguish records that
 * carry a receipt from those that don't, and the product id lookup returns only records without
 * one.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 購入データ
/// </summary>
public class PurchaseData
{
    /// <summary>
    /// 処理実行完了時レコードから削除
    /// 処理未着手の場合はレコードを作成しserialize
    /// </summary>
    public class Record
    {
        /// <summary>
        /// マスターID
        /// </summary>
        public int id;

        /// <summary>
        /// トランジションID
        /// </summary>
        public string transactionId = string.Empty;

        /// <summary>
        /// レシート
        /// </summary>
        public string receipt = string.Empty;

        /// <summary>
        /// プロダクトID
        /// </summary>
        public string productId = string.Empty;

        /// <summary>
        /// イニシャライズ
        /// </summary>
        public Record()
        {
        }

        /// <param name="id">マスターID</param>
        /// <param name="transactionId">トランジションID</param>
        /// <param name="receipt">レシート</param>
        /// <param name="productId">プロダクトID</param>
        public Record(int id, string transactionId, string receipt, string productId)
        {
            this.id = id;
            this.transactionId = transactionId;
            this.receipt = receipt;
            this.productId = productId;
        }

        /// <summary>
        /// ロード
        /// </summary>
        /// <param name="s">ロードデータ</param>
        /// <param name="index">インデックス</param>
        public void Load(JSONObject s, int index)
        {
            id = Util.getIntJsonData(s, "id_" + index, 0);
            // The transaction id is stored under the "transitionId_" key. Save uses the same
            // spelling, and both must stay in step or loaded records lose the id they are keyed
            // by.
            transactionId = Util.getStringJsonData(s, "transitionId_" + index, string.Empty);
            receipt = Util.getStringJsonData(s, "receipt_" + index, string.Empty);
            productId = Util.getStringJsonData(s, "productId_" + index, string.Empty);
        }

        /// <summary>
        /// セーブ
        /// </summary>
        /// <param name="s">セーブデータ</param>
        /// <param name="index">インデックス</param>
        public void Save(JSONObject s, int index)
        {
            s.AddField("id_" + index, id);
            s.AddField("transitionId_" + index, transactionId);
            s.AddField("receipt_" + index, receipt);
            s.AddField("productId_" + index, productId);
        }
    }

    /// <summary>
    /// セーブ用プレイヤープレファレンスのラベル名
    /// </summary>
    private const string SAVE_LABEL = "PURCHASE_RECORD_DATA";
    /// <summary>
    /// セーブデータバージョン
    /// </summary>
    private const string SAVE_VERSION = "1";

    /// <summary>
    /// イニシャライズ
    /// </summary>
    public PurchaseData()
    {
    }

    /// <summary>
    /// 未消費のアイテム
    /// Add処理はローカルとサーバーどちらのレスポンスでも使用
    /// API.receipt.CheckReceiptのレスポンス記録は直接編集する
    /// </summary>
    private static Dictionary<string, Record> recordList = new Dictionary<string, Record>();

    /// <summary>
    /// 初期化
    /// </summary>
    public static void Init()
    {
        Load();
    }

    /// <summary>
    /// レシートの格納されているデータを1件返却
    /// </summary>
    /// <returns>レシートのあるデータ</returns>
    public static Record GetPurchaseRecord()
    {
        // データが空
        if (recordList.Count == 0)
        {
            return null;
        }

        // レシートを含むレコードを探す
        foreach (Record record in recordList.Values)
        {
            // Returns the first record with a receipt in dictionary order, so when several have
            // one, no rule here decides which comes back.
            if (!string.IsNullOrEmpty(record.receipt))
            {
                return record;
            }
        }
        return null;
    }

    /// <summary>
    /// プロダクトidからデータを返却 レシートのないデータのみ返却
    /// </summary>
    /// <param name="productId">検索対象プロダクトid</param>
    /// <returns>検索対象対象データ</returns>
    public static Record GetPurchaseRecordFromProductId(string productId)
    {
        // データが空
        if (recordList.Count == 0)
        {
            return null;
        }

        foreach (Record record in recordList.Values)
        {
            // productId must not be null, since Equals is called on it. Records that already have
            // a receipt are passed over.
            if (productId.Equals(record.productId) && string.IsNullOrEmpty(record.receipt))
            {
                return record;
            }
        }
        return null;
    }

    /// <summary>
    /// トランジションidからデータを返却
    /// </summary>
    /// <param name="transitionId">検索対象トランジションid</param>
    /// <returns>検索対象</returns>
    public static Record GetPurchaseRecordFromTransitionId(string transitionId)
    {
        // A null id throws from ContainsKey; an unknown id gives null.
        if (recordList.ContainsKey(transitionId))
        {
            return recordList[transitionId];
        }
        return null;
    }

    /// <summary>
    /// 登録さてれいる場合は上書きする
    /// </summary>
    /// <param name="record">格納対象データ</param>
    public static void AddPurchaseRecord(Record record)
    {
        // 不正データのとき格納しない ※起きてはいけない判定ですが念のため
        if (record.id < 0 || string.IsNullOrEmpty(record.transactionId))
        {
            // Records with a negative id or an empty transaction id are dropped without notice. A
            // valid record replaces any earlier one with the same transaction id.
            return;
        }

        if (recordList.ContainsKey(record.transactionId))
        {
            recordList[record.transactionId] = record;
        }
        else
        {
            recordList.Add(record.transactionId, record);
        }
    }

    /// <summary>
    /// レコードを削除
    /// </summary>
    /// <param name="transitionId">削除対象トランジションID</param>
    public static void RemovePurchaseRecord(string transitionId)
    {
        if (recordList.ContainsKey(transitionId))
        {
            // Unknown ids are ignored. The removal lives only in memory until Save is called.
            recordList.Remove(transitionId);
        }
    }

    /// <summary>
    /// ロード
    /// </summary>
    public static void Load()
    {
        // Clearing first means a repeated Init reloads the records instead of adding to them, and
        // any changes not yet saved are discarded.
        recordList.Clear();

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
                Record record = new Record();
                record.Load(json, i);
                // Add throws if two saved entries carry the same transaction id.
                recordList.Add(record.transactionId, record);
            }
        }
        else
        {
            if (Debug.isDebugBuild)
            {
                Debug.Log("PurchaseData Load None Data");
            }
        }
    }

    /// <summary>
    /// セーブ
    /// </summary>
    public static void Save()
    {
        // JSONObjectでラップ
        JSONObject json = new JSONObject();

        // セーブ用プレイヤープレファレンスのラベル名
        string dataLabel = SAVE_LABEL + "_" + SAVE_VERSION;

        // データ量
        json.AddField("num", recordList.Count);
        // Indexes run from 0 to Count - 1, so they match the "num" that Load loops over.
        int index = 0;
        foreach (Record record in recordList.Values)
        {
            record.Save(json, index);
            index++;
        }

        PlayerPrefs.SetString(dataLabel, json.print());
        // Writes the preferences to disk right away, which the other save routines shown here
        // don't do after setting their key.
        PlayerPrefs.Save();
    }
}
