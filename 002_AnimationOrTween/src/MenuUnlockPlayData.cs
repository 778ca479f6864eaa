/*
 * Keeps a lock or unlock state per menu type in memory and persists it as JSON in PlayerPrefs. The
 * single instance reads the saved JSON on first access. SetUnlockState changes only memory, so
 * Save must be called to keep the change; ClearUnlockState empties the record and saves at once.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// メニューロックプレイデータ
/// </summary>
public class MenuUnlockPlayData
{
    /// <summary>
    /// ロック状態
    /// </summary>
    public enum UnlockState
    {
        LOCK,
        UNLOCK
    }

    // セーブ用プレイヤープレファレンスのラベル名
    private const string SAVE_LABEL_MENU_UNLOCK_PLAY_DATA = "SAVE_LABEL_MENU_UNLOCK_PLAY_DATA";
    // セーブデータバージョン
    private const string SAVE_VERSION_MENU_UNLOCK_PLAY_DATA = "1";
    // 解放データ
    private Dictionary<MenuUnlockMasterData.MenuType, UnlockState> dicData = new Dictionary<MenuUnlockMasterData.MenuType, UnlockState>();

    private MenuUnlockPlayData()
    {
    }

    private static MenuUnlockPlayData instance = null;

    /// <summary>
    /// インスタンスを取得
    /// </summary>
    public static MenuUnlockPlayData Get
    {
        get
        {
            if (instance == null)
            {
                instance = new MenuUnlockPlayData();
                instance.Load();
            }
            return instance;
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private void Load()
    {
        // データチェック
        string dataLabel = SAVE_LABEL_MENU_UNLOCK_PLAY_DATA + "_" + SAVE_VERSION_MENU_UNLOCK_PLAY_DATA;
        // The key includes the save version, so changing that constant starts from an empty record
        // instead of reading older saves.
        string data = PlayerPrefs.GetString(dataLabel);
        if (!string.IsNullOrEmpty(data))
        {
            // JSONObjectでラップ
            JSONObject json = new JSONObject(data);

            // JSONを解析してセーブ情報を更新
            dicData.Clear();

            // 数
            int num = Util.getIntJsonData(json, "num", 0);
            // Entries are stored flat as "num" plus "type_i" and "state_i" for i from 0 to num -
            // 1. A missing field reads as 0, which is NOEN or LOCK.
            for (int i = 0; i < num; i++)
            {
                MenuUnlockMasterData.MenuType type = (MenuUnlockMasterData.MenuType)Util.getIntJsonData(json, ("type_" + i), 0);
                UnlockState state = (UnlockState)Util.getIntJsonData(json, ("state_" + i), 0);

                // Add throws if the same type appears twice. Save never writes a type twice
                // because its entries come from dictionary keys.
                dicData.Add(type, state);
            }
        }
    }

    /// <summary>
    /// セーブ処理
    /// </summary>
    public void Save()
    {
        // JSONObjectでラップ
        JSONObject json = new JSONObject();

        // セーブ用キー
        string dataLabel = SAVE_LABEL_MENU_UNLOCK_PLAY_DATA + "_" + SAVE_VERSION_MENU_UNLOCK_PLAY_DATA;

        // データ量
        int num = dicData.Count;
        json.AddField("num", num);
        // The index counts up from 0 in step with the entries, so Load can read them back by
        // position.
        int index = 0;
        foreach (KeyValuePair<MenuUnlockMasterData.MenuType, UnlockState> kvp in dicData)
        {  
            json.AddField("type_" + index, (int)kvp.Key);
            json.AddField("state_" + index, (int)kvp.Value);

            index++;
        }

        PlayerPrefs.SetString(dataLabel, json.print());
    }

    /// <summary>
    /// ロック状態を取得
    /// </summary>
    /// <param name="type">メニュータイプ</param>
    /// <returns>ロック状態(ロックされていない場合はロック扱い)</returns>
    public UnlockState GetUnlockState(MenuUnlockMasterData.MenuType type)
    {
        if (dicData.ContainsKey(type))
        {
            return dicData[type];
        }
        
        // A menu never recorded counts as locked.
        return UnlockState.LOCK;
    }

    /// <summary>
    /// ロック状態をセット
    /// </summary>
    /// <param name="type">メニュータイプ</param>
    /// <param name="state">ロック状態</param>
    public void SetUnlockState(MenuUnlockMasterData.MenuType type, UnlockState state = UnlockState.UNLOCK)
    {
        if (dicData.ContainsKey(type))
        {
            // An existing entry is overwritten, so the last state set for a type wins.
            dicData[type] = state;
        }
        else
        {
            dicData.Add(type, state);
        }
    }

    /// <summary>
    /// 記録クリア
    /// </summary>
    public void ClearUnlockState()
    {
        dicData.Clear();
        Save();
    }
}
