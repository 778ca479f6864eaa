/*
 * Holds class-change rows in a lazily created singleton, indexing each row twice: by its source
 * class id and by its target high class id. The first access reads a comma-separated text asset.
 * LoadServerData only writes server rows to a storage file, which LoadStorageData parses to
 * rebuild both indexes. Static helpers decide whether a unit can take a given change by checking
 * its level, the player's money and, when needed, an item in storage. GetLowClassId and
 * GetClassPrefab map class ids through fixed tables.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// CSVエディタ 2015/08/05　作成
/// </summary>
public class ClassChangeMasterData
{
	//-------------------------------------------------------------
	// 変数宣言
	//-------------------------------------------------------------
	private static ClassChangeMasterData instance;


	/// <summary>
	/// highDic maps a source class id to the rows for classes it can change into; lowDic, built
	/// alongside it, maps a target high class id to the rows that lead to it.
	/// </summary>
	private	Dictionary<int, List<Data>>	highDic;

	/// <summary>
	/// 転職先一覧取得用
	/// </summary>
	private Dictionary<int, List<Data>> lowDic;

	//-------------------------------------------------------------
	// CSVから読み込んだデータ
	//-------------------------------------------------------------
	/// <summary>
	/// データ
	/// </summary>
	public struct Data
	{
		/// <summary>
		/// Data is a struct, so each index list holds its own copy of a row.
		/// </summary>
		public int id;
		public int classId;
		public string info;
		public int highClassId;
		public int itemType;
		public int itemId;
		public int price;
		public int needLevel;
	}

	//-------------------------------------------------------------
	// インスタンスの取得
	//-------------------------------------------------------------
	public static ClassChangeMasterData Instance
	{
		get {
			if (instance == null) {
				instance = new ClassChangeMasterData();
				instance.Load();
			}
			return instance;
		}
	}

	/// <summary>
	/// データ読込
	/// </summary>
	private void Load() {
		highDic = new Dictionary<int, List<Data>>();
		lowDic = new Dictionary<int, List<Data>>();
		// When the state equals NO both indexes stay empty.
		if (GlobalData.Get().developMstDataLoadState.CompareTo(GlobalData.DevelopMstDataLoadState.NO) == 0)
		{
			return;
		}

		var mgr = AssetBundleManager.instance;
		TextAsset text = mgr.LoadResource<TextAsset>( "Data", "classChangeData", ".txt", true );	// アセットバンドルにあるか
		if (text == null) { return; }

		// 読み込み
		StringReader reader = new StringReader( text.text );
		string line;
		while( (line = reader.ReadLine()) != null ) {
			// Reading stops at the first empty line.
			if (line.Length == 0) { break; }
			string[] values = line.Split(',');
	
			// データ作成
			Data d = CreateData(values);

			// Lists accept repeated rows without error, so duplicate lines appear twice.
			if(highDic.ContainsKey(d.classId)) {
				highDic[d.classId].Add(d);
			} else { 
				highDic.Add(d.classId, new List<Data>());
				highDic[d.classId].Add(d);
			}

			if(lowDic.ContainsKey(d.highClassId)) {
				lowDic[d.highClassId].Add(d);
			} else { 
				lowDic.Add(d.highClassId, new List<Data>());
				lowDic[d.highClassId].Add(d);
			}
		}

		reader.Close();
	}

	/// <summary>
	/// データ読込
	/// </summary>
	public bool LoadStorageData() {
		
		try {
			string str_data = MasterDataFileName.loadMasterDataFile(MasterDataFileName.MASTER_CLASS_CHANGE);
			if (str_data == null) {
				return false;
			}
			
			var values = ConvertDictionary.GetDict(str_data);

			// Both indexes are cleared before parsing; a failure partway leaves them partly
			// rebuilt and returns false.
			if(highDic == null) {
				highDic = new Dictionary<int, List<Data>>();
			} else { 
				highDic.Clear();
			}
			if(lowDic == null) {
				lowDic = new Dictionary<int, List<Data>>();
			} else { 
				lowDic.Clear();
			}

			foreach( var item in values )
			{
				var value = (Dictionary<string, object>)item.Value;
				Data d = new Data();
				d.id = int.Parse((string)value["id"]);
				d.classId = int.Parse((string)value["_class_id"]);
				d.info = (string) value["_info"];
				d.highClassId = int.Parse((string)value["_high_class_id"]);
				d.itemType = int.Parse((string)value["_item_type"]);
				d.itemId = int.Parse((string)value["_item_id"]);
				d.price = int.Parse((string)value["_price"]);
				d.needLevel = int.Parse((string)value["_need_level"]);

				if(highDic.ContainsKey(d.classId)) {
					highDic[d.classId].Add(d);
				} else { 
					highDic.Add(d.classId, new List<Data>());
					highDic[d.classId].Add(d);
				}

				if(lowDic.ContainsKey(d.highClassId)) {
					lowDic[d.highClassId].Add(d);
				} else { 
					lowDic.Add(d.highClassId, new List<Data>());
					lowDic[d.highClassId].Add(d);
				}
			}
		} catch (System.Exception ex) {
			Debug.Log("Error:" + this.GetType().FullName + ":" + ex );
			return false;
		}

		return true;	
	}
	//通信
	public void LoadServerData(Dictionary<string, object> values)
	{
		// Only persists; LoadStorageData must run before the new rows are visible.
		MasterDataFileName.saveMasterDataFile(MasterDataFileName.MASTER_CLASS_CHANGE, ConvertDictionary.GetLine(values));
	}

	/// <summary>
	/// マスターデータを作成
	/// </summary>
	/// <param name="values"> マスターデータの配列 </param>
	/// <returns> マスターデータ </returns>
	private Data CreateData(string[] values) {
		// Expects eight columns: id, class, info text, high class, item type, item id, price, need
		// level.
		int		ix	= 0;
		Data	data	= new Data();
		data.id				= int.Parse(values[ix++]);
		data.classId		= int.Parse(values[ix++]);
		data.info			= values[ix++];
		data.highClassId	= int.Parse(values[ix++]);
		data.itemType		= int.Parse(values[ix++]);
		data.itemId			= int.Parse(values[ix++]);
		data.price			= int.Parse(values[ix++]);
		data.needLevel		= int.Parse(values[ix++]);

		return data;
	}

	/// <summary>
	/// 上位ジョブリストで出す候補の取得
	/// </summary>
	public List<Data> GetHighClassList(int classId) {
		if (highDic.ContainsKey(classId))
		{
			// Returns the stored list itself, so changes made by a caller alter the index; an
			// unknown id gets a fresh empty list.
			return highDic[classId];
		}
		return new List<Data>();
	}

	/// <summary>
	/// idから下位ジョブのIDを抜き出す
	/// </summary>
	public int GetLowClassId(int classId)
	{
		int ret = classId;

		// Within the listed groups, ids ending in 1 or 2 map to the id ending in 0, so 2042 gives
		// 2040; any other id, such as 2040 itself or 1091, comes back unchanged.
		if      (classId == 1001 || classId == 1002) { ret = 1000; }
		else if (classId == 1011 || classId == 1012) { ret = 1010; }
		else if (classId == 1021 || classId == 1022) { ret = 1020; }
		else if (classId == 1031 || classId == 1032) { ret = 1030; }
		else if (classId == 1041 || classId == 1042) { ret = 1040; }
		else if (classId == 1051 || classId == 1052) { ret = 1050; }
		else if (classId == 1061 || classId == 1062) { ret = 1060; }
		else if (classId == 1071 || classId == 1072) { ret = 1070; }
		else if (classId == 1081 || classId == 1082) { ret = 1080; }
		else if (classId == 2001 || classId == 2002) { ret = 2000; }
		else if (classId == 2021 || classId == 2022) { ret = 2020; }
		else if (classId == 2041 || classId == 2042) { ret = 2040; }
		else if (classId == 2061 || classId == 2062) { ret = 2060; }
		else if (classId == 2081 || classId == 2082) { ret = 2080; }
		else if (classId == 2101 || classId == 2102) { ret = 2100; }
		else if (classId == 2121 || classId == 2122) { ret = 2120; }
		else if (classId == 2141 || classId == 2142) { ret = 2140; }

		return ret;
	}

	/// <summary>
	/// 現在のクラスIDから使うべきPrefabのクラスIDを取得
	/// </summary>
	public int GetClassPrefab(int _classId)
	{
		int retId = 0;
		// The four ids checked here are returned as they are; every other id goes through
		// GetLowClassId, so 1021 gives 1020 while 1022 stays 1022.
		if(_classId == 1022) { 
			retId = _classId;
		} else if(_classId == 1032) { 
			retId = _classId;
		} else if( _classId == 2141 ) {
			// ウィザード（闇属性）
			retId = _classId;
		} else if( _classId == 2142 ) {
			// ウィザード（水属性）
			retId = _classId;
		} else {
			// Goes through Instance, which creates and loads the singleton if it does not yet
			// exist.
			retId = Instance.GetLowClassId(_classId);
		}
		return retId;
	}

	/// <summary>
	/// 転職可能かどうか
	/// </summary>
	public static bool IsAvailableClassChange(ClassChangeMasterData.Data data, UnitData _selectUnitData)
	{
		// Checks run in order: level, then money, then item. With needLevel 30, a level-25 unit
		// returns false before money is read.
		if (_selectUnitData.level.Value < data.needLevel)
		{
			return false;
		}
		if (UserLegionData.Get().getMoneyHand() < data.price)
		{
			return false;
		}
		if(data.itemType == 0) {
			// 必要アイテムなし
			return true;
		} else {
			// Any nonzero item type requires a matching item in storage.
			return CheckHasItemStorage(data.itemType, data.itemId);
		}
	}

	/// <summary>
	/// ストレージにアイテムがあるかどうか
	/// </summary>
	/// <param name="type">アイテムタイプ</param>
	/// <param name="id">アイテムID</param>
	public static bool CheckHasItemStorage(int type, int id)
	{
		List<ItemData> list = UserLegionData.Get().getStorageItemList();
		// Linear scan; true on the first item whose type and id both match, false for an empty
		// list.
		foreach (ItemData itemData in list)
		{
			if (itemData.type == type && itemData.id == id)
			{
				return true;
			}
		}
		return false;
	}
}
