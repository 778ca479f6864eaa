/*
 * Maps each master table to the name it is stored under, and reads and writes those tables as
 * Base64 text files in the master-data save folder. A checksum of each file is kept in PlayerPrefs
 * under the table name plus "CRC". saveMasterDataFile encodes the data, records the checksum, then
 * writes the file. loadMasterDataFile reads the file, recomputes the checksum and decodes only
 * when it matches the stored one.
 */
using UnityEngine;

/// <summary>
/// マスタデータの文字列
/// </summary>
public class MasterDataFileName
{
    /// <summary>
    /// Each value is both the file name and the prefix of the PlayerPrefs checksum key, so no two
    /// tables may share a value.
    /// </summary>
    public static string MASTER_UNIT = "Data_1";
    public static string MASTER_CLASS = "Data_2";
    public static string MASTER_CLASS_CHANGE = "Data_3";
    public static string MASTER_EVOLUTION = "Data_4";
    public static string MASTER_CHANGE_ITEM = "Data_5";
    public static string MASTER_WEAPON = "Data_6";
    public static string MASTER_WEAPON_MIX = "Data_7";
    public static string MASTER_WEAPON_MIX_RANDOM = "Data_8";
    public static string MASTER_WEAPON_STRENGTH = "Data_9";
    public static string MASTER_ITEM = "Data_10";
    public static string MASTER_SKILL = "Data_11";
    public static string MASTER_SKILL_LEARING = "Data_12";
    public static string MASTER_EXP_TABLE = "Data_13";
    public static string MASTER_CHARA = "Data_14";
    public static string MASTER_QUEST_UNLOCK = "Data_15";
    public static string MASTER_MENU_UNLOCK = "Data_16";
    public static string MASTER_HUNT = "Data_17";
    public static string MASTER_HUNT_UNLOCK = "Data_18";
    public static string MASTER_ITEM_HUNT_LIST = "Data_19";
    public static string MASTER_ITEM_HUNT_UNLOCK = "Data_20";
    public static string MASTER_ITEM_HUNT = "Data_21";
    public static string MASTER_PURCHASE = "Data_22";
    public static string MASTER_LEVELUP_MESSAGE = "Data_23";
    public static string MASTER_PERSUASION_MESSAGE = "Data_24";
    public static string MASTER_QUEST_MAIN_CHAPTER = "Data_100";
    public static string MASTER_QUEST_MAIN_SECTION = "Data_101";

    /// <summary>
    /// マスタデータのロード
    /// </summary>
    /// <param name="_name">データ名</param>
    public static string loadMasterDataFile(string _name)
    {        
        string data = FileManager.loadTextFile(GlobalData.Get().MstDataSavePath, _name);
        if (data == null)
        {
            return null;
        }
        // The checksum is taken over the encoded file text, as saveMasterDataFile does. A file
        // changed outside this class, or one with no stored checksum (which reads as empty), makes
        // the load return null.
        if (!PlayerPrefs.GetString(_name + "CRC", string.Empty).Equals(string.Empty + CRC32.Compute(data))) 
        {
            return null;
        }

        // Decoding happens only after the checksum passes, so callers get either the verified text
        // or null.
        string jsonString = Util.FromBase64(data);
        return jsonString;
    }

    /// <summary>
    /// マスタデータのセーブ
    /// </summary>
    /// <param name="_name">データ名</param>
    /// <param name="_data">Data.</param>
    public static void saveMasterDataFile(string _name,string _data)
    {      
        string saveData = Util.ToBase64(_data);
        // Stored as text because PlayerPrefs keeps strings. loadMasterDataFile compares it by
        // building the same text from the recomputed value.
        PlayerPrefs.SetString(_name + "CRC",string.Empty + CRC32.Compute(saveData));
        FileManager.saveTextFile(GlobalData.Get().MstDataSavePath, _name, saveData);
    }
}
