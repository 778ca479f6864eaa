//------------------------------------------------------------------------------
// ユーザーシステムデータ
//------------------------------------------------------------------------------
using UnityEngine;
using System;

/// <summary>
/// Settings are kept as integers in PlayerPrefs. Each field is read and written under the Label
/// entry at the position given by its Index value.
/// </summary>
public class UserSystemData
{
    //---------------------------------------------------------------------------
    enum Index
    {
        /// <summary>
        /// Each Index value is the position of its key string in Label. A new setting therefore
        /// needs entries at the same position in both.
        /// </summary>
        SOUND_FLAG = 0,
        VIBRATION_FLAG = 1,
        SOUND_BGM_FLAG = 2,
        SOUND_SE_FLAG = 3,
        CHILD_LOCK_FLAG = 4,
        QUEST_LIST_FILTER_TYPE = 5,
        QUEST_LIST_SORT_TYPE = 6,
        BATTLE_ANIME_SKIP_FLAG = 7,
        GAME_SPEED = 8,
    }

    private static UserSystemData instance;
    //---------------------------------------------------------------------------
    // サウンド
    public int soundFlag = 0;
    //---------------------------------------------------------------------------
    // バイブレーション
    public int vibrationFlag = 0;
    //---------------------------------------------------------------------------
    // BGM
    public int soundBgmFlg;
    //---------------------------------------------------------------------------
    // SE
    public int soundSeFlg;
    //---------------------------------------------------------------------------
    // 年齢制限
    public int childLockFlg = 0;
    //---------------------------------------------------------------------------
    // ｸｴｽﾄリストフィルタ
    public int questListFilterType;
    //---------------------------------------------------------------------------
    // ｸｴｽﾄリストソートタイプ
    public int questListSortType;
    //---------------------------------------------------------------------------
    // バトルアニメスキップ
    public int battleAnimeSkipFlag = 0;
    //---------------------------------------------------------------------------
    // ゲーム速度
    public int gameSpeed = 0;

    /// <summary>
    /// These strings are the PlayerPrefs keys. Renaming one makes the value saved under the old key
    /// unreachable, and Load then falls back to its default.
    /// </summary>
    static string[] Label ={"SOUND_FLAG",
                            "VIBRATION_FLAG",
                            "SOUND_BGM_FLAG",
                            "SOUND_SE_FLAG",
                            "CHILD_LOCK_FLAG",
                            "QUEST_LIST_FILTER_TYPE",
                            "QUEST_LIST_SORT_TYPE",
                            "BATTLE_ANIME_SKIP_FLAG",
                            "GAME_SPEED",};
    //---------------------------------------------------------------------------
    public UserSystemData()
    {

    }
    //---------------------------------------------------------------------------
    // シングルトン生成
    public static UserSystemData Get()
    {
        if(instance==null)
        {
            instance = new UserSystemData();
            // Load runs only when the instance is first created. PlayerPrefs changes made
            // elsewhere are not seen until Load is called again.
            instance.Load();
        }
        return instance;
    }
    //------------------------------------------------------------------------------
    public void Load()
    {
        // The second argument is used when the key was never saved: a fresh install gets sound and
        // vibration 1, BGM and SE 5, quest filter 4, sort 1, and 0 for the rest. These replace the
        // field initializers once Load runs.
        this.soundFlag = PlayerPrefs.GetInt(Label[(int)Index.SOUND_FLAG], 1);
        this.vibrationFlag = PlayerPrefs.GetInt(Label[(int)Index.VIBRATION_FLAG], 1);
        this.soundBgmFlg = PlayerPrefs.GetInt(Label[(int)Index.SOUND_BGM_FLAG], 5);
        this.soundSeFlg = PlayerPrefs.GetInt(Label[(int)Index.SOUND_SE_FLAG], 5);
        this.childLockFlg = PlayerPrefs.GetInt(Label[(int)Index.CHILD_LOCK_FLAG], 0);
        this.questListFilterType = PlayerPrefs.GetInt(Label[(int)Index.QUEST_LIST_FILTER_TYPE], 4);
        this.questListSortType = PlayerPrefs.GetInt(Label[(int)Index.QUEST_LIST_SORT_TYPE], 1);
        this.battleAnimeSkipFlag = PlayerPrefs.GetInt(Label[(int)Index.BATTLE_ANIME_SKIP_FLAG], 0);
        this.gameSpeed = PlayerPrefs.GetInt(Label[(int)Index.GAME_SPEED], 0);
    }
    //------------------------------------------------------------------------------
    public void Save()
    {
        // All nine values are written in one pass. Unlike deleteInterruptStageData, this method
        // does not call PlayerPrefs.Save itself.
        PlayerPrefs.SetInt(Label[(int)Index.SOUND_FLAG], this.soundFlag);
        PlayerPrefs.SetInt(Label[(int)Index.VIBRATION_FLAG], this.vibrationFlag);
        PlayerPrefs.SetInt(Label[(int)Index.SOUND_BGM_FLAG], this.soundBgmFlg);
        PlayerPrefs.SetInt(Label[(int)Index.SOUND_SE_FLAG], this.soundSeFlg);
        PlayerPrefs.SetInt(Label[(int)Index.CHILD_LOCK_FLAG], this.childLockFlg);
        PlayerPrefs.SetInt(Label[(int)Index.QUEST_LIST_FILTER_TYPE], this.questListFilterType);
        PlayerPrefs.SetInt(Label[(int)Index.QUEST_LIST_SORT_TYPE], this.questListSortType);
        PlayerPrefs.SetInt(Label[(int)Index.BATTLE_ANIME_SKIP_FLAG], this.battleAnimeSkipFlag);
        PlayerPrefs.SetInt(Label[(int)Index.GAME_SPEED], this.gameSpeed);
    }
    // 中断ステージの情報があるか
    public bool checkInterruptStageData()
    {
        bool flag = false;

        // Only the exact string "TRUE" passes. A missing key reads as empty and fails the
        // comparison. On a match, the stored stage id is copied into GlobalData as a side effect,
        // so this check also selects that stage.
        if(PlayerPrefs.GetString("StageInterruptFlag", string.Empty).CompareTo("TRUE") == 0)
        {
            // GetString with no default gives an empty string when the id key is missing, and that
            // empty string is stored.
            GlobalData.Get().selectStageDataId = PlayerPrefs.GetString("StageInterruptDataId");
            flag = true;
            Debug.Log("inter = " + GlobalData.Get().selectStageDataId);
        }


        return flag;
    }

    // 中断ステージデータの初期化
    public void deleteInterruptStageData()
    {
        // Only the flag key is removed, and the stored stage id stays. The id is then ignored,
        // because checkInterruptStageData tests the flag before reading it. PlayerPrefs.Save
        // writes the deletion out at once.
        PlayerPrefs.DeleteKey("StageInterruptFlag");
        PlayerPrefs.Save();
    }
    //------------------------------------------------------------------------------
}
