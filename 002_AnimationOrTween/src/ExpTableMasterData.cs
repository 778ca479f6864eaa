/*
 * Holds experience-per-level tables keyed by table ID, then level. The first read of Instance
 * builds them from a bundled CSV text asset. LoadStorageData can rebuild them from the master data
 * file that LoadServerData writes, and the getters read whichever build ran last.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 経験値テーブル：テーブルＩＤとレベルから、そのレベルで次に上がるのに要る経験値
/// </summary>
public class ExpTableMasterData
{
	// 回復・治療で得る経験値のテーブルＩＤ
	public const int HEAL_EXP_TABLE_ID = 0;

	private static ExpTableMasterData instance;

	// テーブルＩＤ → レベル → 経験値
	private Dictionary<int, Dictionary<int, int>> dic;

	/// <summary>
	/// Creates and loads the tables on first read; a missing asset leaves them empty rather than
	/// null.
	/// </summary>
	public static ExpTableMasterData Instance
	{
		get {
			if (instance == null) {
				instance = new ExpTableMasterData();
				instance.Load();
			}
			return instance;
		}
	}

	private void Load() {
		dic = new Dictionary<int, Dictionary<int, int>>();
		TextAsset text = AssetBundleManager.instance.LoadResource<TextAsset>( "Data", "expTableData", ".txt", true );
		if (text == null) { return; }

		// tableId,level,exp
		StringReader reader = new StringReader( text.text );
		string line;
		while( (line = reader.ReadLine()) != null ) {
			// Reading stops at the first empty line, so rows after a blank line are not read.
			if (line.Length == 0) { break; }
			string[] values = line.Split(',');
			// Each row needs at least three integer fields, or int.Parse or the array index
			// throws.
			Add(int.Parse(values[0]), int.Parse(values[1]), int.Parse(values[2]));
		}
		reader.Close();
	}

	public bool LoadStorageData() {
		try {
			string str_data = MasterDataFileName.loadMasterDataFile(MasterDataFileName.MASTER_EXP_TABLE);
			if (str_data == null) {
				return false;
			}
			// Each entry's value must be a dictionary holding _exp_tbl_id, _level and _exp as
			// strings. A failed cast, lookup or parse is logged and returns false, leaving the
			// entries added so far in the new table.
			var values = ConvertDictionary.GetDict(str_data);
			dic = new Dictionary<int, Dictionary<int, int>>();
			foreach( var item in values )
			{
				var value = (Dictionary<string, object>)item.Value;
				Add(int.Parse((string)value["_exp_tbl_id"]), int.Parse((string)value["_level"]), int.Parse((string)value["_exp"]));
			}
		} catch (System.Exception ex) {
			Debug.Log("Error:" + this.GetType().FullName + ":" + ex );
			return false;
		}
		return true;
	}

	public void LoadServerData(Dictionary<string, object> values)
	{
		// Only writes the file; the tables in memory change when LoadStorageData is next called.
		MasterDataFileName.saveMasterDataFile(MasterDataFileName.MASTER_EXP_TABLE, ConvertDictionary.GetLine(values));
	}

	private void Add(int tableId, int level, int exp) {
		if (!dic.ContainsKey(tableId)) {
			dic.Add(tableId, new Dictionary<int, int>());
		}
		// A repeated table ID and level overwrites the earlier experience value.
		dic[tableId][level] = exp;
	}

	/// <summary>
	/// 次のレベルまでの経験値
	/// </summary>
	public int getExpTable(int tableId, int level) {
		// Throws KeyNotFoundException when the table or the level is absent.
		return dic[tableId][level];
	}

	/// <summary>
	/// 回復で得る経験値（回復したユニットのレベル）
	/// </summary>
	public int getHealExpTable(int level) {
		return dic[HEAL_EXP_TABLE_ID][level];
	}
}
