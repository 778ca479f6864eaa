/*
 * Holds the menu unlock rules as lists of rows grouped by menu type, and answers whether a menu is
 * open and which message to show. The single instance is built on first access from a
 * comma-separated table in the asset bundle. LoadServerData only writes server rows to the saved
 * master file; LoadStorageData later replaces the in-memory rows with that file's content. The
 * check methods consult QuestPlayData for each row, and a menu passes only when all its rows pass.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// メニュー解放マスタデータ取得
/// </summary>
public class MenuUnlockMasterData
{
    // メニュー識別用ID
    // UIScenePauseMenu UISceneResultも変更すること
    public enum MenuType
    {
        /// <summary>
        /// Values are grouped in tens per facility, with sub-screens numbered after the facility's
        /// base value. Rows cast any stored integer to this type, so a number with no member here
        /// still forms its own key.
        /// </summary>
        NOEN = 0,               // 未使用
        CAMP = 10,              // キャンプトップ画面
        CAMP_UNIT_EDIT = 11,    // キャンプ編成画面
        CAMP_EQUIP_EDIT = 12,   // キャンプ装備画面
        CAMP_MEDICAL = 13,      // キャンプ回復施設
        CLASS_CHANGE = 20,      // クラスチェンジ施設
        CLASS_CHANGE_HIGHT_CLASS = 21,  // クラスチェンジ施設 上級クラス選択
        CLASS_CHANGE_EVOLUTION = 22,    // クラスチェンジ施設 進化条件チェック
        SHOP = 30,              // 商店
        SHOP_BUY = 31,          // 商店 購入
        SHOP_SELL = 32,         // 商店 売却
        WEAPON = 40,            // 武器工房
        WEAPON_REPAIR = 41,     // 武器工房 修復
        WEAPON_CLAFT = 42,      // 武器工房 作製
        WEAPON_BREAK = 43,      // 武器工房 分解
        BAR = 50,               // 酒場
        BAR_QUEST = 51,         // 酒場 クエスト受注
        BAR_LEGION = 52,        // 酒場 傭兵一覧
        BAR_SEARCH = 53,        // 酒場 探索
        BAR_QUEST_DELIVERY = 54,
        MONSTER = 60,           // モンスター協会
        MONSTER_GACHA = 61,     // モンスター協会 進化合成ガチャ
        MONSTER_CHANGE_ITEM = 62,       // モンスター協会 出現変更アイテム
        MONSTER_LIVE_INFO = 63,         // モンスター協会 生息地情報
        JEM_SHOP = 70,                  // 宝石商
        JEM_SHOP_ITEM_BUY = 71,         // 宝石商 交換
        JEM_SHOP_BUY = 72,              // 宝石商 購入
        JEM_SHOP_CHECK = 73,            // 宝石商 残高確認
        OTHER = 80,         // その他

        SUB_QUEST = 200,    // 討伐クエストメニュー
        EVENT_QUEST = 300,  // イベントクエストメニュー
    }

    /// <summary>
    /// データ
    /// </summary>
    public class Data
    {
        /// <summary>
        /// One row of the table. A menu type may have several rows, and each row is a condition
        /// that has to hold for the menu to be open.
        /// </summary>
        public int id;              // ID
        public int menuType;        // メニュータイプ
        public int unlockType;      // 解放タイプ(-1:解放順なし,それ以外:0基準メインストーリー)
        public int unlockSectionId; // 解放型が0の場合は解放順、解放型が-1以上の場合は理由となったセクション(エリア)
        public string lockMessage;  // ロック時メッセージ
        public string unlockMessage;// アンロック時メッセージ
    }

    private const string DATA_FILE_NAME = "menuUnlock";
    private static MenuUnlockMasterData instance;

    /// <summary>
    /// インスタンス取得
    /// </summary>
    public static MenuUnlockMasterData Get
    {
        get
        {
            if (instance == null)
            {
                instance = new MenuUnlockMasterData();
                instance.Load();
            }
            return instance;
        }
    }

    /// <summary>
    /// Maps a menu type to its rows in file order. The check methods depend on that order for which
    /// message they return.
    /// </summary>
    private Dictionary<MenuType, List<Data>> dic;

    /// <summary>
    /// 初期化
    /// </summary>
    private void Load()
    {
        dic = new Dictionary<MenuType, List<Data>>();

        // アセットバンドルを使用しない場合は読み込まない
        if (GlobalData.Get().developMstDataLoadState == GlobalData.DevelopMstDataLoadState.NO_ASSSET_BUNDLE)
        {
            // In this mode the dictionary stays empty, so every menu counts as unlocked and every
            // message is empty.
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
            // The first blank line ends the read, so any rows after it are ignored.
            if (line.Length == 0)
            {
                // 完了
                break;
            }

            string[] values = line.Split(',');

            // A row with a non-numeric field or fewer than six columns throws here, and nothing in
            // Load catches it.
            Data param = CreateData(values);
            if (param == null)
            {
                continue;
            }

            // データを格納
            if (!dic.ContainsKey((MenuType)param.menuType))
            {
                dic.Add((MenuType)param.menuType, new List<Data>());
            }
            dic[(MenuType)param.menuType].Add(param);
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
            string data = MasterDataFileName.loadMasterDataFile(MasterDataFileName.MASTER_MENU_UNLOCK);
            if (data == null)
            {
                return false;
            }

            // The root maps its own keys to one dictionary per row; only the values are used.
            Dictionary<string, object> dicRoot = ConvertDictionary.GetDict(data, false);

            if (dic == null)
            {
                dic = new Dictionary<MenuType, List<Data>>();
            }
            else
            {
                // Rows are cleared before parsing. If a later row fails, the dictionary keeps only
                // the rows parsed before the failure and the method returns false.
                dic.Clear();
            }

            foreach (KeyValuePair<string, object> index in dicRoot)
            {
                Dictionary<string, object> dicIndex = (Dictionary<string, object>)index.Value;

                Data param = new Data();

                // Every field arrives as a string and is parsed here. A missing key, a non-string
                // value or a bad number throws and is caught below.
                param.id = int.Parse((string)dicIndex["id"]);
                param.menuType = int.Parse((string)dicIndex["menu_type"]);
                param.unlockType = int.Parse((string)dicIndex["unlock_type"]);
                param.unlockSectionId = int.Parse((string)dicIndex["unlock_section_id"]);
                param.lockMessage = (string)dicIndex["lock_message"];
                param.unlockMessage = (string)dicIndex["unlock_message"];

                // データを格納
                if (!dic.ContainsKey((MenuType)param.menuType))
                {
                    dic.Add((MenuType)param.menuType, new List<Data>());
                }
                dic[(MenuType)param.menuType].Add(param);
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
    /// マスタデータ取得
    /// </summary>
    /// <param name="values">サーバーデータ</param>
    public void LoadServerData(Dictionary<string, object> values)
    {

        //セーブ
        MasterDataFileName.saveMasterDataFile(MasterDataFileName.MASTER_MENU_UNLOCK,ConvertDictionary.GetLine(values));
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

        // Columns are read in a fixed order: id, menu type, unlock type, section id, lock message,
        // unlock message. Messages can't contain commas because the line is split on them, and '@'
        // stands for a line break.
        param.id = int.Parse(values[i++]);
        param.menuType = int.Parse(values[i++]);
        param.unlockType = int.Parse(values[i++]);
        param.unlockSectionId = int.Parse(values[i++]);
        param.lockMessage = values[i++].Replace('@', '\n');
        param.unlockMessage = values[i++].Replace('@', '\n');

        return param;

    }

    /// <summary>
    /// メニューのロック確認
    /// </summary>
    public bool CheckUnlock(MenuType menuType)
    {
        // A menu with no rows is treated as open.
        if (!dic.ContainsKey(menuType))
        {
            // 登録なし
            return true;
        }

        foreach (Data data in dic[menuType])
        {
            // Unlock type -1 keeps the menu locked regardless of progress. Other values go with
            // the section id to QuestPlayData.CheckSectionClear; for example, a row with unlock
            // type 0 and section 3 keeps the menu locked until that call reports true.
            if (data.unlockType == -1)
            {
                // 未開放
                return false;    
            }
            else
            {
                if (!QuestPlayData.Get.CheckSectionClear(data.unlockType, data.unlockSectionId))
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// ロック中のメッセージを取得
    /// </summary>
    public string GetLockMessage(MenuType menuType)
    {
        if (!dic.ContainsKey(menuType))
        {
            // 登録なし
            return string.Empty;
        }

        // Returns the lock message of the first row, in file order, that keeps the menu locked, or
        // empty when every row passes.
        foreach (Data data in dic[menuType])
        {
            if (data.unlockType == -1)
            {
                // 未開放
                return data.lockMessage;
            }
            else
            {
                if (!QuestPlayData.Get.CheckSectionClear(data.unlockType, data.unlockSectionId))
                {
                    return data.lockMessage;
                }
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// アンロック時のメッセージを取得
    /// </summary>
    public string GetUnlockMessage(MenuType menuType)
    {
        if (!dic.ContainsKey(menuType))
        {
            // 登録なし
            return string.Empty;
        }

        // Returns the unlock message of the first row that either has unlock type -1 or whose
        // section is cleared, so with several rows it can answer before checking the rest.
        foreach (Data data in dic[menuType])
        {
            if (data.unlockType == -1)
            {
                // 未開放
                return data.unlockMessage;
            }
            else
            {
                if (QuestPlayData.Get.CheckSectionClear(data.unlockType, data.unlockSectionId))
                {
                    return data.unlockMessage;
                }
            }
        }
        return string.Empty;
    }
}
