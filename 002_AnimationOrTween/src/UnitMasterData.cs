/*
 * Unit master table: each unit's names, stats, limits, growth rates and equipment live in a Data
 * struct keyed by id. The Instance property creates the single object on first use and runs Load,
 * which reads the bundled unitData text through AssetBundleManager and turns each comma-separated
 * row into Data via CreateData. LoadStorageData rebuilds the table from the downloaded master file
 * using named fields, and LoadServerData only writes that file. The static Get, GetDataList and
 * Length all go through Instance, so whichever runs first triggers loading. Two helpers build
 * character icon sprite names from a chara id.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class UnitMasterData
{
	private const string PathCharaIconSprites = "Sprites/activeIcon/";
	private const string FileNameCharaIcon = "activeIcon_";

	/// <summary>
	/// A struct, so callers get copies of the scalar fields, but equipItemType and equipItemId are
	/// list references shared with the entry stored in dic.
	/// </summary>
	public struct Data
	{
		public int id;				// ユニットデータテーブルＩＤ
		public string name;			// 名前
		public string shortName;	// 愛称
		public string info;			// 説明
		public int rare;			// レアリティ
		public int sex;				// 性別
		public int charaId;			// キャラＩＤ
		public int classId;			// 初期クラスＩＤ
		public int skillId_1;		// 初期習得スキル1
		public int skillId_2;		// 初期習得スキル2
		public int maxLevel;		// 最大レベル
		public int expTable;		// 経験値テーブルＩＤ
		public int growTable;		// 成長率テーブルＩＤ
		public int initParamLevel;		// 初期パラメータレベル
		public int initParamHpMax;		// 初期パラメータＨＰ最大値
		public int initParamPower;		// 初期パラメータ力
		public int initParamMagic;		// 初期パラメータ魔力
		public int initParamTechnique;	// 初期パラメータ技
		public int initParamSpeed;		// 初期パラメータ速
		public int initParamLuck;		// 初期パラメータ運
		public int initParamCharm;		// 初期パラメータ魅力
		public int initParamDefense;	// 初期パラメータ守備力
		public int initParamMagicDefense;	// 初期パラメータ抗魔力
		public int limitParamHpMax;		// 限界能力値ＨＰ最大値
		public int limitParamPower;		// 限界能力値力
		public int limitParamMagic;		// 限界能力値魔力
		public int limitParamTechnique;	// 限界能力値技
		public int limitParamSpeed;		// 限界能力値速
		public int limitParamLuck;		// 限界能力値運
		public int limitParamCharm;		// 限界能力値魅力
		public int limitParamDefense;	// 限界能力値守備力
		public int limitParamMagicDefense;	// 限界能力値抗魔力
		public float growParamHpMax;		// 成長率ＨＰ最大値
		public float growParamPower;		// 成長率力
		public float growParamMagic;		// 成長率魔力
		public float growParamTechnique;	// 成長率技
		public float growParamSpeed;		// 成長率速
		public float growParamLuck;		// 成長率運
		public float growParamCharm;		// 成長率魅力
		public float growParamDefense;	// 成長率守備力
		public float growParamMagicDefense;	// 成長率抗魔力
		/// <summary>
		/// equipItemType and equipItemId run in parallel: index k of each describes equipment slot
		/// k+1, and both loaders add exactly five entries.
		/// </summary>
		public List<int>equipItemType;
		public List<int>equipItemId;
		public int levelupMessageId;
		public bool changeItemFlg;
		public bool huntingFlg;
		public int persuationMeesageId;
	}

	// インスタンス
	private static UnitMasterData instance;

	/// <summary>
	/// Null until Load or LoadStorageData runs; stays null when Load returns on NORESOURCES, so Get
	/// and Length then throw.
	/// </summary>
	private Dictionary<int, Data> dic;
	//ない時前の情報
	private Data beforData;
	
	//=========================================.
	// コンストラクタ
	//=========================================.
	public UnitMasterData()
	{
		
	}
	//=========================================.
	// インスタンス取得
	//=========================================.
	public static UnitMasterData Instance
	{
		get {
			if( instance == null )
			{
				instance = new UnitMasterData();
				instance.Load();
			}
			return instance;
		}
	}
	//=========================================.
	// マスターデータ読み込み
	//=========================================.
	public void Load()
	{
		if( GlobalData.Get().developMstDataLoadState == GlobalData.DevelopMstDataLoadState.NORESOURCES ) {
			return;
		}
		dic = new Dictionary<int, Data>();
		// If the asset is missing, Load logs and returns with dic created but empty, so lookups
		// find nothing rather than throwing.
		TextAsset textAsset = AssetBundleManager.instance.LoadResource<TextAsset>( "Data", "unitData", ".txt", true );
		if (textAsset == null)
		{
			Debug.Log("UnitMasterData textAsset null");
			return;
		}
		
		StringReader sr = new StringReader( textAsset.text );
		string lineStr;
		
		// A blank line ends the table; rows after it are skipped.
		while ((lineStr=sr.ReadLine()) != null)
		{
			//空の行が来たらループを抜ける
			if( lineStr.Length == 0 )
			{
				break;
			}
			
			//値ごとに分割する
			string[] values = lineStr.Split (',');
			// CreateData throws on short or non-numeric rows and Add throws on a duplicate id;
			// Load has no catch, so the exception reaches the caller.
			Data data = CreateData( values );
			dic.Add( data.id, data );
		}
		
		sr.Close();
	}

	// ダウンロード後データの読み込み
	public bool LoadStorageData() {
		try
		{
			string line = MasterDataFileName.loadMasterDataFile( MasterDataFileName.MASTER_UNIT );
			if( line == null ) {
				return false;
			}

			// Each value must be a dictionary whose fields are strings; a missing key, cast
			// failure or parse failure jumps to the catch.
			Dictionary<string, object> values = ConvertDictionary.GetDict( line, true );
			if( dic == null ) {
				dic = new Dictionary<int, Data>();
			}
			else {
				// Clearing means a failure partway leaves only the units parsed before the bad
				// entry.
				dic.Clear();
			}
			
			foreach( KeyValuePair<string, object> jsonData in values )
			{
				Dictionary<string,object> hash = (Dictionary<string,object>)jsonData.Value;
				
				Data data = new Data();
				data.id = int.Parse((string)hash["id"]);
				data.name = (string)hash["_name"];
				data.shortName = (string)hash["_name_short"];
				data.info = (string)hash["_info"];
				data.rare = int.Parse((string)hash["_rare"]);
				data.sex = int.Parse((string)hash["_sex"]);
				data.charaId = int.Parse((string)hash["_chara"]);
				data.classId = int.Parse((string)hash["_class"]);
				data.skillId_1 = int.Parse((string)hash["_skill_id_1"]);
				data.skillId_2 = int.Parse((string)hash["_skill_id_2"]);
				data.maxLevel = int.Parse((string)hash["_max_lv"]);
				data.expTable = int.Parse((string)hash["_exp_tbl_id"]);
				data.growTable = int.Parse((string)hash["_grow_tbl_id"]);
				data.initParamLevel = int.Parse((string)hash["_level"]);
				data.initParamHpMax = int.Parse((string)hash["_hp"]);
				data.initParamPower = int.Parse((string)hash["_power"]);
				data.initParamMagic = int.Parse((string)hash["_magic"]);
				data.initParamTechnique = int.Parse((string)hash["_technique"]);
				data.initParamSpeed = int.Parse((string)hash["_speed"]);
				data.initParamLuck = int.Parse((string)hash["_luck"]);
				data.initParamCharm = int.Parse((string)hash["_charm"]);
				data.initParamDefense = int.Parse((string)hash["_def"]);
				data.initParamMagicDefense = int.Parse((string)hash["_magic_def"]);
				data.limitParamHpMax = int.Parse((string)hash["_limit_hp"]);
				data.limitParamPower = int.Parse((string)hash["_limit_power"]);
				data.limitParamMagic = int.Parse((string)hash["_limit_magic"]);
				data.limitParamTechnique = int.Parse((string)hash["_limit_technique"]);
				data.limitParamSpeed = int.Parse((string)hash["_limit_speed"]);
				data.limitParamLuck = int.Parse((string)hash["_limit_luck"]);
				data.limitParamCharm = int.Parse((string)hash["_limit_charm"]);
				data.limitParamDefense = int.Parse((string)hash["_limit_def"]);
				data.limitParamMagicDefense = int.Parse((string)hash["_limit_magic_def"]);
				data.growParamHpMax = float.Parse((string)hash["_grow_hp"]);
				data.growParamPower = float.Parse((string)hash["_grow_power"]);
				data.growParamMagic = float.Parse((string)hash["_grow_magic"]);
				data.growParamTechnique = float.Parse((string)hash["_grow_technique"]);
				data.growParamSpeed = float.Parse((string)hash["_grow_speed"]);
				data.growParamLuck = float.Parse((string)hash["_grow_luck"]);
				data.growParamCharm = float.Parse((string)hash["_grow_charm"]);
				data.growParamDefense = float.Parse((string)hash["_grow_def"]);
				data.growParamMagicDefense = float.Parse((string)hash["_grow_magic_def"]);
				data.equipItemType = new List<int>();
				data.equipItemId = new List<int>();
				// Type and id are added in pairs so that both lists keep the same slot order as
				// CreateData.
				data.equipItemType.Add(int.Parse((string)hash["_itemType_1"]));
				data.equipItemId.Add(int.Parse((string)hash["_itemTypeId_1"]));
				data.equipItemType.Add(int.Parse((string)hash["_itemType_2"]));
				data.equipItemId.Add(int.Parse((string)hash["_itemTypeId_2"]));
				data.equipItemType.Add(int.Parse((string)hash["_itemType_3"]));
				data.equipItemId.Add(int.Parse((string)hash["_itemTypeId_3"]));
				data.equipItemType.Add(int.Parse((string)hash["_itemType_4"]));
				data.equipItemId.Add(int.Parse((string)hash["_itemTypeId_4"]));
				data.equipItemType.Add(int.Parse((string)hash["_itemType_5"]));
				data.equipItemId.Add(int.Parse((string)hash["_itemTypeId_5"]));
				// A flag is true only when the field parses to exactly 1; 0, 2 or -1 all give
				// false.
				data.changeItemFlg = (int.Parse((string)hash["_canChangeItem"]) == 1);
				data.huntingFlg = (int.Parse((string)hash["_canHunting"]) == 1);
				data.levelupMessageId = int.Parse((string)hash["_levelupMessage_id"]);
				data.persuationMeesageId = int.Parse((string)hash["_persuationMessage_id"]);
				
				dic.Add( data.id, data );
			}		
		
		}
		catch( System.Exception e)
		{
			Debug.Log("Error:" + this.GetType().FullName + ":" + e);
			return false;
		}

		return true;
	}

	// サーバー通信直後のデータ読み込み
	public void LoadServerData( Dictionary<string, object> values ) {
		MasterDataFileName.saveMasterDataFile( MasterDataFileName.MASTER_UNIT, ConvertDictionary.GetLine(values) );
	}

	//=========================================.
	// unitDataの行から生成
	//=========================================.
	private Data CreateData( string[] values )
	{
		// i walks a fixed column order: 0 id, 1–3 name, short name and info, 4–12 rare through
		// growTable, 13–22 initial parameters, 23–31 limits, 32–40 float growth rates, 41–50 five
		// equipment pairs, then 51 change-item flag, 52 hunting flag, 53 level-up message id and
		// 54 persuasion message id. A row needs at least 55 columns; extra columns are ignored.
		// Text fields cannot hold commas, because the row is split on ','.
		int i = 0;
		Data data = new Data();
		data.id 					= int.Parse(values[i++]);
		data.name					= values[i++];
		data.shortName				= values[i++];
		data.info					= values[i++];
		data.rare					= int.Parse(values[i++]);
		data.sex					= int.Parse(values[i++]);
		data.charaId				= int.Parse(values[i++]);
		data.classId				= int.Parse(values[i++]);
		data.skillId_1				= int.Parse(values[i++]);
		data.skillId_2				= int.Parse(values[i++]);
		data.maxLevel				= int.Parse(values[i++]);
		data.expTable				= int.Parse(values[i++]);
		data.growTable				= int.Parse(values[i++]);
		data.initParamLevel			= int.Parse(values[i++]);
		data.initParamHpMax			= int.Parse(values[i++]);
		data.initParamPower			= int.Parse(values[i++]);
		data.initParamMagic			= int.Parse(values[i++]);
		data.initParamTechnique		= int.Parse(values[i++]);
		data.initParamSpeed			= int.Parse(values[i++]);
		data.initParamLuck			= int.Parse(values[i++]);
		data.initParamCharm			= int.Parse(values[i++]);
		data.initParamDefense		= int.Parse(values[i++]);
		data.initParamMagicDefense	= int.Parse(values[i++]);
		data.limitParamHpMax		= int.Parse(values[i++]);
		data.limitParamPower		= int.Parse(values[i++]);
		data.limitParamMagic		= int.Parse(values[i++]);
		data.limitParamTechnique	= int.Parse(values[i++]);
		data.limitParamSpeed		= int.Parse(values[i++]);
		data.limitParamLuck			= int.Parse(values[i++]);
		data.limitParamCharm		= int.Parse(values[i++]);
		data.limitParamDefense		= int.Parse(values[i++]);
		data.limitParamMagicDefense	= int.Parse(values[i++]);
		data.growParamHpMax			= float.Parse(values[i++]);
		data.growParamPower			= float.Parse(values[i++]);
		data.growParamMagic			= float.Parse(values[i++]);
		data.growParamTechnique		= float.Parse(values[i++]);
		data.growParamSpeed			= float.Parse(values[i++]);
		data.growParamLuck			= float.Parse(values[i++]);
		data.growParamCharm			= float.Parse(values[i++]);
		data.growParamDefense		= float.Parse(values[i++]);
		data.growParamMagicDefense	= float.Parse(values[i++]);
		
		
		data.equipItemType = new List<int>();
		data.equipItemId = new List<int>();
		// Each slot reads its type column and then its id column, e.g. columns 41 and 42 fill slot
		// 1, and columns 49 and 50 fill slot 5.
		for( int j=0; j<5; j++ )
		{
			data.equipItemType.Add(int.Parse(values[i++]));
			data.equipItemId.Add(int.Parse(values[i++]));
		}
		// Same rule as the storage path: only 1 counts as true.
		data.changeItemFlg = (int.Parse(values[i++]) == 1);
		data.huntingFlg = (int.Parse(values[i++]) == 1);
		data.levelupMessageId = int.Parse(values[i++]);
		data.persuationMeesageId = int.Parse(values[i++]);
		return data;
	}
	
	//=========================================.
	// 指定IDのユニット情報を取得
	//=========================================.
	public static Data Get( int id )
	{
		// A found unit is stored in beforData before being returned, so it becomes the fallback
		// for later misses.
		if (Instance.dic.ContainsKey(id))
		{
			Instance.beforData = Instance.dic[id];
		}
		else
		{
			Debug.Log("UnitMasterData Error:id="+id+"がみつかりませんでした");
		}

		// For an unknown id this returns the last unit found by any earlier Get, or a default Data
		// (id 0, null strings and lists) if none was found yet.
		return Instance.beforData;
	}
	
	public static List<Data> GetDataList()
	{
		// Builds a new list of struct copies in dictionary enumeration order; adding to or
		// removing from it leaves dic unchanged.
		List<Data> dataList = new List<Data>();
		
		Dictionary<int, Data>.KeyCollection keyCol = Instance.dic.Keys;
		foreach( int key in keyCol )
		{
			dataList.Add( Instance.dic[key] );
		}
		return dataList;
	}
	
	public static int Length
	{
		get { return Instance.dic.Count; }
	}
	
	public static Sprite GetCharaIconSprite(int _charaId)
	{
		// An id of -1 selects "activeIcon_storage"; other ids are zero-padded to at least four
		// digits, so 7 gives "activeIcon_0007" and 12345 gives "activeIcon_12345".
		string spriteName = FileNameCharaIcon + ((_charaId == -1) ? "storage" : string.Format( "{0:D4}", _charaId ));
		Sprite tex = AssetBundleManager.instance.LoadResourceFromFileName<Sprite>( PathCharaIconSprites, spriteName, ".png" );
		return tex;
	}
	public static string GetCharaIconAssetBundleFileName(int _charaId)
	{
		// Same naming as GetCharaIconSprite with the folder and extension added, so 7 gives
		// "Sprites/activeIcon/activeIcon_0007.png".
		string spriteName = PathCharaIconSprites + FileNameCharaIcon + ((_charaId == -1) ? "storage" : string.Format( "{0:D4}", _charaId )) + ".png";
		return spriteName;
	}
}
