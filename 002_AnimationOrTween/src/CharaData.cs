/*
 * Provides character names and sex values by id through one lazily created singleton, reached by
 * Instance or Get(). The first access fills the dictionary from a comma-separated text asset.
 * LoadServerData writes server rows to a storage file, and LoadStorageData rebuilds the dictionary
 * from that file. The static helpers all read the same singleton.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// CSVエディタ 2015/08/05　作成
/// </summary>
public class CharaData
{
	
	private const string MST_DATA_NAME = "MstDataCharaData";

	//-------------------------------------------------------------
	// 変数宣言
	//-------------------------------------------------------------
	private static CharaData instance;


	/// <summary>
	/// Keyed by character id; Add throws on a repeated id.
	/// </summary>
	private	Dictionary<int, Data>	dic;

	/// <summary>
	/// データ
	/// </summary>
	public class Data
	{
		public	int		id;
		public	string	name;
		public int sex;
	}

	//-------------------------------------------------------------
	// インスタンスの取得
	//-------------------------------------------------------------
	public static	CharaData	Instance{
		get{
			if( instance == null ){
				instance	= new CharaData();
				instance.Load();
			}
			return instance;
		}
	}

	/// <summary>
	/// データ読込
	/// </summary>
	private	void	Load(){
		dic = new Dictionary<int, Data>();
		if (GlobalData.Get().developMstDataLoadState.CompareTo(GlobalData.DevelopMstDataLoadState.NO) == 0)
		{
			return;
		}

		TextAsset	text	= AssetBundleManager.instance.LoadResource<TextAsset>( "Data", "charaData", ".txt", true );
		if( text == null ){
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
			
			dic.Add( data.id, data );
		}
		reader.Close();
	}

	/// <summary>
	/// データ読込
	/// </summary>
	public bool LoadStorageData() {
		
		try {
			string str_data = MasterDataFileName.loadMasterDataFile(MasterDataFileName.MASTER_CHARA);
			if (str_data == null) {
				// No stored file returns false and leaves the current dictionary as it is.
				return false;
			}
			var values = ConvertDictionary.GetDict(str_data);

			if(dic == null) {
				dic = new Dictionary<int, Data>();
			} else { 
				// Cleared before parsing, so a failure partway leaves a partial dictionary and
				// returns false.
				dic.Clear();
			}

			foreach( var item in values )
			{
				var data = (Dictionary<string, object>)item.Value;
				Data	d = new CharaData.Data();
				d.id = int.Parse((string)data["id"]);

				d.name			= (string)data["_name"];
				// Rows without "_sex" get 0.
				if (data.ContainsKey("_sex"))
				{
					d.sex = int.Parse((string)data["_sex"]);
				}else {
					d.sex = 0;
				}
				
				dic.Add(d.id, d);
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
		MasterDataFileName.saveMasterDataFile(MasterDataFileName.MASTER_CHARA, ConvertDictionary.GetLine(values));
	}

	/// <summary>
	/// マスターデータを作成
	/// </summary>
	/// <param name="values"> マスターデータの配列 </param>
	/// <returns> マスターデータ </returns>
	private Data CreateData( string[] values ){
		int		ix	= 0;
		Data	data	= new Data();
		data.id				= int.Parse(values[ix++]);
		data.name			= values[ix++];
		// The sex column is optional; a two-field row leaves sex at 0. Names cannot contain commas
		// because the line is split on them.
		if(ix < values.Length) {
			data.sex		= int.Parse(values[ix++]);
		}

		return data;
	}

	/// <summary>
	/// 取得
	/// </summary>
	public static CharaData Get()
	{
		// Same lazy creation as Instance, sharing the one instance field.
		if( instance == null ){
			instance	= new CharaData();
			instance.Load();
		}
		return instance;
	}

	/// <summary>
	/// データをリストにして返す
	/// </summary>
	public static List<Data> GetDataList()
	{
		List<Data> list = new List<Data>();
		// Builds a new list on each call but holds the shared Data objects, in dictionary key
		// order.
		Dictionary<int, Data>.KeyCollection keyCol = CharaData.Instance.dic.Keys;
		foreach(int key in keyCol) {
			list.Add(CharaData.Instance.dic[key]);
		}
		return list;
	}

	/// <summary>
	/// 長さ
	/// </summary>
	public static int Length
	{
		get{
			return CharaData.Instance.dic.Count;
		}
	}

	/// <summary>
	/// アビリティ背景で出す顔をスプライトのリストにして取得 
	/// </summary>
	public static Sprite getCharaSprite(int _charaId)
	{
		Sprite retSprite = null;
		retSprite = AssetBundleManager.instance.LoadAdvCharaResource( _charaId);

		return retSprite;
	}

	// idから取得
	public Data GetData(int _id){
		// Throws KeyNotFoundException for an unknown id, unlike the name lookup.
		return dic[_id];
	}

	public Data GetData(string name)
	{
		Data retData = null;
		// Scans every entry without stopping, so with repeated names the last one enumerated wins;
		// null when none match.
		foreach(var d in dic.Values) {
			if(d.name.Equals(name)) {
				retData = d;
			}
		}
		return retData;
	}

}
