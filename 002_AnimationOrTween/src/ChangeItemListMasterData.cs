/*
 * Holds item-requirement rows for each unit, indexed first by unit id and then by rare value,
 * behind a lazily created singleton. The first access reads a comma-separated text asset.
 * LoadServerData only writes server rows to a storage file, and LoadStorageData must then run to
 * rebuild the index from that file. GetData returns the row for an exact rare or, failing that,
 * the nearest lower rare of the same unit.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// CSVエディタ 2015/10/23　作成
/// </summary>
public class ChangeItemListMasterData {
	//-------------------------------------------------------------
	// 変数宣言
	//-------------------------------------------------------------
	// CSVファイル
	private	const	string	DATA_FILE_NAME	= "changeItemList";
	private	static	ChangeItemListMasterData	instance;

	/// <summary>
	/// Outer key unitId, inner key rare; a repeated (unitId, rare) pair makes Add throw.
	/// </summary>
	private	Dictionary<int, Dictionary<int, Data>>	dic;

	//-------------------------------------------------------------
	//　CSVから読み込んだデータ
	//-------------------------------------------------------------
	public class Data
	{
		public	int		id;
		public	int		unitId;
		public	int		rare;
		public	int		itemType1;
		public	int		itemId1;
		public	int		needLevel1;
		public	int		itemType2;
		public	int		itemId2;
		public	int		needLevel2;
		public	int		itemType3;
		public	int		itemId3;
		public	int		needLevel3;
	}

	//-------------------------------------------------------------
	// インスタンスの取得
	//-------------------------------------------------------------
	public static ChangeItemListMasterData	Get{
		get{
			if( instance == null ){
				instance	= new ChangeItemListMasterData();
				instance.Load();
			}
			return instance;
		}
	}

	/// <summary>
	/// データ読込
	/// </summary>
	private	void	Load(){
		dic = new Dictionary<int, Dictionary<int, Data>>();
		// When the state equals NO the index stays empty.
		if (GlobalData.Get().developMstDataLoadState.CompareTo(GlobalData.DevelopMstDataLoadState.NO) == 0)
		{
			return;
		}

		// アセットバンドルにあるか
		TextAsset	text	= AssetBundleManager.instance.LoadResource<TextAsset>( "Data", DATA_FILE_NAME, ".txt", true );
		if( text == null )
		{
			return;
		}

		// 読み込み
		StringReader	reader	= new StringReader( text.text );
		string	line;
		while( (line = reader.ReadLine()) != null ){
			// Reading stops at the first empty line.
			if( line.Length == 0 ){ break; }
			string[]	values	= line.Split(',');
	
			// データ作成
			Data	data	= CreateData( values );

			// The inner dictionary is created on a unit's first row.
			if(dic.ContainsKey(data.unitId)) {
				dic[data.unitId].Add(data.rare, data);
			} else {
				dic.Add(data.unitId, new Dictionary<int,Data>());
				dic[data.unitId].Add(data.rare, data);
			}
		}
		reader.Close();
	}

	/// <summary>
	/// データ読込
	/// </summary>
	public bool LoadStorageData() {

		try {
			string str_data = MasterDataFileName.loadMasterDataFile(MasterDataFileName.MASTER_CHANGE_ITEM);
			// A null result means no stored file; false is returned before the current index is
			// touched.
			if (str_data == null) {
				return false;
			}

			var values = ConvertDictionary.GetDict(str_data);

			// Clearing happens before parsing, so a failure partway leaves only the rows parsed so
			// far.
			if(dic == null) {
				dic = new Dictionary<int, Dictionary<int, Data>>();
			} else { 
				dic.Clear();
			}

			foreach( var item in values )
			{
				var data = (Dictionary<string, object>)item.Value;
				Data	d = new ChangeItemListMasterData.Data();
				d.id = int.Parse((string)data["id"]);
				d.unitId = int.Parse((string)data["unit_id"]);
				d.rare = int.Parse((string)data["rare"]);
				d.itemType1 = int.Parse((string)data["item_type_1"]);
				d.itemId1 = int.Parse((string)data["item_id_1"]);
				d.needLevel1 = int.Parse((string)data["need_level_1"]);
				d.itemType2 = int.Parse((string)data["item_type_2"]);
				d.itemId2 = int.Parse((string)data["item_id_2"]);
				d.needLevel2 = int.Parse((string)data["need_level_2"]);
				d.itemType3 = int.Parse((string)data["item_type_3"]);
				d.itemId3 = int.Parse((string)data["item_id_3"]);
				d.needLevel3 = int.Parse((string)data["need_level_3"]);

				if (dic.ContainsKey(d.unitId))
				{
					dic[d.unitId].Add(d.rare, d);
				}
				else
				{
					dic.Add(d.unitId, new Dictionary<int, Data>());
					dic[d.unitId].Add(d.rare, d);
				}

			}

		} catch (System.Exception ex) {
			// Any cast, parse, missing-key or duplicate error is logged and reported as false.
			Debug.Log("Error:" + this.GetType().FullName + ":" + ex );
			return false;
		}

		return true;	
	}

	//通信
	public void LoadServerData(Dictionary<string, object> values)
	{
		// Only persists the server values; the in-memory index is unchanged until LoadStorageData
		// runs.
		MasterDataFileName.saveMasterDataFile(MasterDataFileName.MASTER_CHANGE_ITEM, ConvertDictionary.GetLine(values));
	}


	/// <summary>
	/// マスターデータを作成
	/// </summary>
	/// <param name="values"> マスターデータの配列 </param>
	/// <returns> マスターデータ </returns>
	private Data CreateData( string[] values ){
		Data	data	= new Data();

		// Expects twelve integer columns in the order of the Data fields; fewer fields throw.
		int		ix	= 0;
		data.id				= int.Parse(values[ix++]);
		data.unitId			= int.Parse(values[ix++]);
		data.rare			= int.Parse(values[ix++]);
		data.itemType1		= int.Parse(values[ix++]);
		data.itemId1		= int.Parse(values[ix++]);
		data.needLevel1		= int.Parse(values[ix++]);
		data.itemType2		= int.Parse(values[ix++]);
		data.itemId2		= int.Parse(values[ix++]);
		data.needLevel2		= int.Parse(values[ix++]);
		data.itemType3		= int.Parse(values[ix++]);
		data.itemId3		= int.Parse(values[ix++]);
		data.needLevel3		= int.Parse(values[ix++]);

		return data;
	}

	public Data GetData(int unitId, int rare) {
		if (dic.ContainsKey(unitId))
		{
			if (dic[unitId].ContainsKey(rare))
			{
				return dic[unitId][rare];
			}
			else
			{
				// Falls back to the highest rare below the requested one: stored rares 1, 3, 5
				// with a request of 4 give 3, and a request of 0 gives null. Starting at -1 means
				// only keys of 0 or more can be chosen.
				int lastRare = -1;
				foreach (var id in dic[unitId].Keys)
				{
					if (id < rare)
					{
						if(lastRare < id) { 
							lastRare = id;
						}
					}
				}
				if(lastRare == -1) {
					return null;
				}
				return dic[unitId][lastRare];
			}
		}
		// An unknown unit id gives null; a request above every stored rare gets the highest one.
		return null;
	}



}
