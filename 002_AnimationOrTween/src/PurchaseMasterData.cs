/*
 * Holds the purchasable products by id and offers lookups by id and by store product id. The
 * single instance is filled on first access from a comma-separated asset table. LoadServerData
 * only stores server rows as the saved master file; LoadStorageData then replaces the in-memory
 * rows with that file's content.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// 商品マスタデータ取得
/// </summary>
public class PurchaseMasterData
{
    /// <summary>
    /// データ
    /// </summary>
    public class Data
    {
        public int id;                  // id
        public int shopId;              // 商品ID
        public int shopType;            // 販売アイテムタイプ
        public int itemId;              // 販売アイテムID
        public int targetType;          // 購入数タイプ
        public int targetId;            // 購入数アイテムID
        public int targetCount;         // 取得数
        public string targetName;       // 表示名称
        public string productId;        // プロダクトID
        public int priceReal;           // リアルマネーでの価格
        public int idx;                 // 表示順
        public int open;                // 開放フラグ
    }

    private const string DATA_FILE_NAME = "PurchaseData";
    private const string MST_DATA_NAME = "MstDataPurchaseData";
    private static PurchaseMasterData instance;

    /// <summary>
    /// インスタンス取得
    /// </summary>
    public static PurchaseMasterData Get
    {
        get
        {
            if (instance == null)
            {
                instance = new PurchaseMasterData();
                instance.Load();
            }
            return instance;
        }
    }

    /// <summary>
    /// Keyed by master id. Every load path uses Add, so a repeated id throws.
    /// </summary>
    private Dictionary<int, Data> dic;

    /// <summary>
    /// 初期化
    /// </summary>
    private void Load()
    {
        dic = new Dictionary<int, Data>();

        // アセットバンドルを使用しない場合は読み込まない
        if (GlobalData.Get().developMstDataLoadState == GlobalData.DevelopMstDataLoadState.NO_ASSSET_BUNDLE)
        {
            // In this mode the table stays empty, so GetList and GetProductIdArray return empty
            // results.
            return;
        }

        // resources上にマスターデータを作成する
        TextAsset data = AssetBundleManager.instance.LoadResource<TextAsset>("Data", DATA_FILE_NAME);

        if (data == null)
        {
            return;
        }

        StringReader reader = new StringReader(data.text);

        string line;
        while ((line = reader.ReadLine()) != null) 
        {
            // The first blank line ends reading, and later rows are ignored.
            if(line.Length == 0)
            {
                // 完了
                break;
            }

            string[] values = line.Split(',');

            // Too few columns or a non-numeric field throws here, and Load doesn't catch it.
            Data param = CreateData(values);
            if (param == null)
            {
                continue;
            }

            // データを格納
            dic.Add(param.id, param);
        }

        // 忘れずに
        reader.Close();
    }

    /// <summary>
    /// マスタデータ取得
    /// </summary>
    public bool LoadStorageData()
    {
        try
        {
            // Returns false when the file is missing or its checksum fails, leaving the current
            // rows untouched.
            string data = MasterDataFileName.loadMasterDataFile(MasterDataFileName.MASTER_PURCHASE);
            if (data == null)
            {
                return false;
            }

            Dictionary<string, object> dicRoot = ConvertDictionary.GetDict(data, false);

            if (dic == null)
            {
                dic = new Dictionary<int, Data>();
            }
            else
            {
                // Rows are cleared before parsing, so a failure midway leaves only the rows parsed
                // so far while the method returns false.
                dic.Clear();
            }

            foreach (KeyValuePair<string, object> index in dicRoot)
            {
                Dictionary<string, object> dicIndex = (Dictionary<string, object>)index.Value;

                Data param = new Data();

                // Every value must be a string. A missing key, another type, a bad number or a
                // repeated id at the Add throws and is caught below.
                param.id = int.Parse((string)dicIndex["id"]);
                param.shopId = int.Parse((string)dicIndex["shop_id"]);
                param.shopType = int.Parse((string)dicIndex["shop_type"]);
                param.itemId = int.Parse((string)dicIndex["item_id"]);
                param.targetType = int.Parse((string)dicIndex["target_type"]);
                param.targetId = int.Parse((string)dicIndex["target_id"]);
                param.targetCount = int.Parse((string)dicIndex["target_count"]);
                param.targetName = (string)dicIndex["target_name"];
                param.productId = (string)dicIndex["product_id"];
                param.priceReal = int.Parse((string)dicIndex["price_real"]);
                param.idx = int.Parse((string)dicIndex["idx"]);
                param.open = int.Parse((string)dicIndex["open"]);

                // データを格納
                dic.Add(param.id, param);
            }
        }
        catch (System.Exception e)
        {
            Debug.Log("Error:" + this.GetType().FullName + ":" + e);
            return false;
        }
        return true;
    }

    /// <summary>
    /// マスタデータもろもろ
    /// </summary>
    /// <param name="values">サーバーデータ</param>
    public void LoadServerData(Dictionary<string, object> values)
    {
        // Only persists the rows; call LoadStorageData to apply them.
        MasterDataFileName.saveMasterDataFile(MasterDataFileName.MASTER_PURCHASE,ConvertDictionary.GetLine(values));
    }

    /// <summary>
    /// マスタデータ設定
    /// </summary>
    /// <param name="values">行の文字列を分解したもの</param>
    /// <returns>データ</returns>
    private Data CreateData(string[] values)
    {
        Data param = new Data();

        int i = 0;

        // Twelve columns in fixed order, from id to the open flag. Unlike the menu table, text
        // fields keep '@' as is, and they can't contain commas.
        param.id = int.Parse(values[i++]);
        param.shopId = int.Parse(values[i++]);
        param.shopType = int.Parse(values[i++]);
        param.itemId = int.Parse(values[i++]);
        param.targetType = int.Parse(values[i++]);
        param.targetId = int.Parse(values[i++]);
        param.targetCount = int.Parse(values[i++]);
        param.targetName = values[i++];
        param.productId = values[i++];
        param.priceReal = int.Parse(values[i++]);
        param.idx = int.Parse(values[i++]);
        param.open = int.Parse(values[i++]);

        return param;

    }

    /// <summary>
    /// マスターデータ返却
    /// </summary>
    public Dictionary<int, Data> GetDictionary()
    {
        // Returns the dictionary the instance itself uses, not a copy, so a caller that changes it
        // changes every later lookup.
        return dic;
    }

    /// <summary>
    /// マスターデータ返却
    /// </summary>
    public List<Data> GetList()
    {
        List<Data> list = new List<Data>(dic.Values);

        return list;
    }

    /// <summary>
    /// 全プロダクトIDを返却
    /// </summary>
    /// <returns>プロダクトID配列</returns>
    public string[] GetProductIdArray()
    {
        // One entry per row, in dictionary order; duplicate product ids are all kept.
        string[] productIds = new string[dic.Count];
        int index = 0;
        foreach (Data param in dic.Values)
        {
            productIds[index++] = param.productId;
        }
        return productIds;
    }

    /// <summary>
    /// データを取得
    /// </summary>
    /// <param name="id">取得対象id</param>
    /// <returns>取得データ</returns>
    public Data GetData(int id)
    {
        // An unknown id throws KeyNotFoundException, unlike GetDataFromProductId, which returns
        // null.
        return dic[id];
    }

    /// <summary>
    /// プロダクトIDからデータを探す
    /// </summary>
    /// <param name="productId">検索対象プロダクトID</param>
    /// <returns>見つかったデータ 無ければnull</returns>
    public Data GetDataFromProductId(string productId)
    {
        foreach (Data param in dic.Values)
        {
            // Returns the first row, in dictionary order, whose product id matches.
            if (param.productId.Equals(productId))
            {
                return param;
            }
        }
        return null;
    }
}
