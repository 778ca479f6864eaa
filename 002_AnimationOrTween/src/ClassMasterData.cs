/*
 * Holds the class master table as a lazily created singleton keyed by class id, and ranks each
 * class's nine growth rates against all loaded classes. The first access through Instance or Get()
 * builds the object and runs Load, which reads comma-separated rows from a text asset.
 * LoadStorageData instead rebuilds the table from the stored master file that LoadServerData
 * writes. Both loaders finish with createGrowRank, which scans every row to record per-parameter
 * bounds. getClassGrowRank then maps one class's rate to a rank from 0 to 4 using those bounds.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class ClassMasterData
{
    
	public const int CLASS_ID_COMMANDER = 1000;
	public const int CLASS_ID_FENCER = 1010;
	public const int CLASS_ID_WORRIOR = 1020;
	public const int CLASS_ID_PUNISHER = 1022;
	public const int CLASS_ID_GUNNER = 1030;
	public const int CLASS_ID_GUNSLINGER = 1032;
	public const int CLASS_ID_WIZARD = 1040;
	public const int CLASS_ID_ARCHMAGE = 1041;
	public const int CLASS_ID_DRUID = 1042;
	public const int CLASS_ID_HEALER = 1050;
	public const int CLASS_ID_RIZAREKUTAR = 1051;
	public const int CLASS_ID_WITCHMEDIC = 1052;
	public const int CLASS_ID_ROGUE = 1060;
	public const int CLASS_ID_STRIKER = 1070;
	public const int CLASS_ID_HEAVY_ARMOR = 1080;
	public const int CLASS_ID_SENTINEL = 1081;
	public const int CLASS_ID_DESTROYER = 1082;

    public const int CLASS_ID_ORC              = 2000;
    public const int CLASS_ID_HARPY            = 2020;
	public const int CLASS_ID_WOLF             = 2040;
	public const int CLASS_ID_REISS            = 2060;
	public const int CLASS_ID_CARBUNCLE        = 2080;
	public const int CLASS_ID_TROLL            = 2100;
	public const int CLASS_ID_ZILANT           = 2120;
	public const int CLASS_ID_ARMORED_SOLDIER  = 2140;
	public const int CLASS_ID_ARMORED_SOLDIER_2  = 2141;
	public const int CLASS_ID_ARMORED_SOLDIER_3  = 2142;
	public const int CLASS_ID_DORAGON          = 2160;

	/// <summary>
	/// CLASS_ID_OBJECT and CLASS_ID_OBJECT_HOUSE share the value 3000, so a class id alone cannot
	/// tell them apart, and both cannot be case labels in one switch.
	/// </summary>
	public const int CLASS_ID_OBJECT 		   = 3000;
	public const int CLASS_ID_OBJECT_HOUSE 	   = 3000;
	public const int CLASS_ID_OBJECT_TREASURE_CHEST = 3004;
    /// <summary>
    /// The single shared object, created on first use by either Instance or Get().
    /// </summary>
    private static ClassMasterData instance;

    /// <summary>
    /// Class rows keyed by Data.id. It stays empty when Load returns early, and LoadStorageData
    /// clears and refills it in place.
    /// </summary>
    private Dictionary<int, Data> dic;

    /// <summary>
    /// The last row that Get(int) found. It is handed back again when a later lookup misses, and it
    /// is the default Data (id 0) if no lookup has succeeded yet.
    /// </summary>
    private Data beforData;

    //--ジョブ潜在成長力ランクの為--//
    public static int DEFINE_GROW_PARAM_HP = 0; public static int DEFINE_GROW_PARAM_POWER = 1;
    public static int DEFINE_GROW_PARAM_MAGIC = 2; public static int DEFINE_GROW_PARAM_TECHNIQUE = 3;
    public static int DEFINE_GROW_PARAM_SPEED = 4; public static int DEFINE_GROW_PARAM_LUCK = 5;
    public static int DEFINE_GROW_PARAM_CHARM = 6; public static int DEFINE_GROW_PARAM_DEFNSE = 7;
    public static int DEFINE_GROW_PARAM_MAGIC_DEFENSE = 8;
    //--ジョブ潜在成長率 計算式の為--//
    private Dictionary<int, List<float>> growRank;


    /// <summary>
    /// One row of the class table. As a struct it is copied on every read from dic, but the copy
    /// still points to the same unitAttribute list, so editing that list changes the stored row.
    /// </summary>
    public struct Data
    {
        public int id;
        public string name;
        public string info;
		public int skillId_1;// NULL = 0;
		public int learningLevelSkill_1;
		public int skillId_2;// NULL = 0;
		public int learningLevelSkill_2;
        public int maxLevel;
        public int growTableId;
        public int movePower;
        public int moveType;
		public int equipWeaponType_1;/*WeaponMasterData.WEAPON_TYPE*/// NULL = 0;
		public int equipWeaponType_2;/*WeaponMasterData.WEAPON_TYPE*/// NULL = 0;
		public int equipWeaponType_3;/*WeaponMasterData.WEAPON_TYPE*/// NULL = 0;
        /// <summary>
        /// Holds three to five entries from stored data, where the fourth and fifth are optional,
        /// and always five from the text asset.
        /// </summary>
        public List<int> unitAttribute;
        public int unitSize;
        public int initParamHpMax;
        public int initParamPower;
        public int initParamMagic;
        public int initParamTechnique;
        public int initParamSpeed;
        public int initParamLuck;
        public int initParamCharm;
        public int initParamDefense;
        public int initParamMagicDefense;
        public float growParamHpMax;
        public float growParamPower;
        public float growParamMagic;
        public float growParamTechnique;
        public float growParamSpeed;
        public float growParamLuck;
        public float growParamCharm;
        public float growParamDefense;
        public float growParamMagicDefense;
        /// <summary>
        /// Read from _skill_slot in stored data; rows from the text asset always get 3.
        /// </summary>
        public int skillSlot;
    }

    /// <summary>
    /// Creates the singleton and loads the text asset on first access. instance is assigned before
    /// Load runs, so createGrowRank, which reads through Instance, gets this same object instead of
    /// starting a second load.
    /// </summary>
    public static ClassMasterData Instance
    {
        get
        {
			if( instance == null ){
				instance = new ClassMasterData();
				instance.Load();
			}
            return instance;
        }
    }

    private void Load()
    {
        // A fresh empty table is made before any early return, so lookups after an aborted load
        // find nothing rather than hitting a null dictionary.
        dic = new Dictionary<int, Data>();
        
        // In NONE mode the table stays empty and growRank is never built, so getClassGrowRank
        // cannot work until LoadStorageData succeeds.
        if( GlobalData.Get().developMstDataLoadState == GlobalData.DevelopMstDataLoadState.NONE ){
			return;
		}

        TextAsset file = AssetBundleManager.instance.LoadResource<TextAsset>("Data", "classData", ".txt", true);

        if(file == null) { return;}

		StringReader reader = new StringReader(file.text);
		string  line;
        while ((line = reader.ReadLine()) != null)
        {
            // Reading stops at the first blank line, and any rows after it are ignored.
            if(line.Length == 0){
                break;
            }

            // This is a plain comma split with no quoting. A comma inside a name or description
            // shifts every later column, so CreateData parses the wrong fields or runs past the
            // end of the array.
            string[] values = line.Split(',');
            Data commandar = CreateData(values);
            // Add throws on a repeated id. The exception leaves Load and the Instance getter with
            // instance already set, dic holding the rows read so far, and no growRank.
            dic.Add(commandar.id, commandar);
        }
        reader.Close();
        // This has to run after every row is in dic, because the bounds come from all rows.
        createGrowRank();
    }

    /// <summary>
    /// Rebuilds the table from the stored master file that LoadServerData writes. It returns false
    /// when the stored data is null or when anything in the loop throws, such as a missing required
    /// key, a non-numeric value or a duplicate id. After an exception, dic keeps the rows added
    /// before the failure and growRank keeps its previous contents.
    /// </summary>
    public bool LoadStorageData()
    {
        try
        {
            string data = MasterDataFileName.loadMasterDataFile(MasterDataFileName.MASTER_CLASS);
            if (data == null) { return false; }
    

            Dictionary<string, object> values = ConvertDictionary.GetDict(data, false);
            if (dic == null)
            {
                dic = new Dictionary<int, Data>();
            }
            else
            {
                dic.Clear();
            }
            foreach (KeyValuePair<string, object> pair in values)
            {
                Dictionary<string, object> value = (Dictionary<string, object>)pair.Value;
                Data commandar = new Data();
                commandar.id = int.Parse((string)value["id"]);           // ClassId
                commandar.name = (string)value["_name"];     // ClassName
                commandar.info = (string)value["_info"];     // ClassDescription

                // _max_lv is optional; without it, maxLevel stays 0.
                if (value.ContainsKey("_max_lv"))
                {
                    commandar.maxLevel = int.Parse((string)value["_max_lv"]);      // ClassLevel
                }

                commandar.growTableId = int.Parse((string)value["_exp_tbl_id"]); // GrowTableId
                commandar.movePower = int.Parse((string)value["_move_power"]);   // 移動力
                commandar.moveType = int.Parse((string)value["_move_type"]);     // 地形タイプ
                commandar.equipWeaponType_1 = int.Parse((string)value["_weapon_type_1"]);   // 武器タイプ
				commandar.equipWeaponType_2 = int.Parse((string)value["_weapon_type_2"]);   // 武器タイプ
				commandar.equipWeaponType_3 = int.Parse((string)value["_weapon_type_3"]);   // 武器タイプ
                commandar.unitAttribute = new List<int>();
                commandar.unitAttribute.Add(int.Parse((string)value["_unitAttribute1"]));   // ユニットの属性
                commandar.unitAttribute.Add(int.Parse((string)value["_unitAttribute2"]));   // ユニットの属性
                commandar.unitAttribute.Add(int.Parse((string)value["_unitAttribute3"]));   // ユニットの属性
				if(value.ContainsKey("_unitAttribute4"))
				{
					commandar.unitAttribute.Add(int.Parse((string)value["_unitAttribute4"]));   // ユニットの属性
				}
				if(value.ContainsKey("_unitAttribute5"))
				{
					commandar.unitAttribute.Add(int.Parse((string)value["_unitAttribute5"]));   // ユニットの属性
				}
                commandar.unitSize = int.Parse((string)value["_size"]);                         // 攻撃する相手の大きさ
                commandar.initParamHpMax = int.Parse((string)value["_hp"]);                     // 初期HP
                commandar.initParamPower = int.Parse((string)value["_power"]);                     // 初期POW
                commandar.initParamMagic = int.Parse((string)value["_magic"]);                     // 初期MAG
                commandar.initParamTechnique = int.Parse((string)value["_technique"]);             // 初期TEC
                commandar.initParamSpeed = int.Parse((string)value["_speed"]);                     // 初期SPD
                commandar.initParamLuck = int.Parse((string)value["_luck"]);                       // 初期LUC
                commandar.initParamCharm = int.Parse((string)value["_charm"]);                     // 初期CHA
                commandar.initParamDefense = int.Parse((string)value["_def"]);                     // 初期DEF
                commandar.initParamMagicDefense = int.Parse((string)value["_magic_def"]);          // 初期RES
                commandar.growParamHpMax = float.Parse((string)value["_grow_hp"]);              // 成長HP
                commandar.growParamPower = float.Parse((string)value["_grow_power"]);              // 成長POW
                commandar.growParamMagic = float.Parse((string)value["_grow_magic"]);              // 成長MAG
                commandar.growParamTechnique = float.Parse((string)value["_grow_technique"]);      // 成長TEC
                commandar.growParamSpeed = float.Parse((string)value["_grow_speed"]);              // 成長SPD
                commandar.growParamLuck = float.Parse((string)value["_grow_luck"]);                // 成長LUC
                commandar.growParamCharm = float.Parse((string)value["_grow_charm"]);              // 成長CHA
                commandar.growParamDefense = float.Parse((string)value["_grow_def"]);              // 成長DEF
                commandar.growParamMagicDefense = float.Parse((string)value["_grow_magic_def"]);   // 成長RES
                commandar.skillSlot = int.Parse((string)value["_skill_slot"]);
                dic.Add(commandar.id, commandar);
            }

            // The bounds are recomputed only after every row has parsed.
            createGrowRank();
        }
        catch (System.Exception e)
        {
            Debug.Log("Error:" + GetType().FullName + ":" + e);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Only writes the server rows to storage in line form. dic does not change until
    /// LoadStorageData reads that file back.
    /// </summary>
    public void LoadServerData(Dictionary<string, object> values)
    {
        MasterDataFileName.saveMasterDataFile(MasterDataFileName.MASTER_CLASS, ConvertDictionary.GetLine(values));
    }
    /** 名前区切りテキスト生成時用 */
	private Data CreateData( string[] values ) {
		// Reads 34 columns in a fixed order with a running index: id, name, info, maxLevel,
		// growTableId, movePower, moveType, three weapon types, five attributes, unitSize, nine
		// initial stats and nine growth rates. A row with fewer columns throws
		// IndexOutOfRangeException, a non-numeric column throws FormatException, and extra columns
		// are ignored.
		int i = 0;
        Data commandar = new Data();
        commandar.id = int.Parse(values[i++]);          // ClassId
        commandar.name = values[i++];                   // ClassName
        commandar.info = values[i++];                   // ClassDescription
        commandar.maxLevel = int.Parse(values[i++]);    // ClassLevel
        commandar.growTableId = int.Parse(values[i++]); // GrowTableId
        commandar.movePower = int.Parse(values[i++]);   // 移動力
        commandar.moveType = int.Parse(values[i++]);    // 地形タイプ
		commandar.equipWeaponType_1 = int.Parse(values[i++]);   // 武器タイプ
		commandar.equipWeaponType_2 = int.Parse(values[i++]);   // 武器タイプ
		commandar.equipWeaponType_3 = int.Parse(values[i++]);   // 武器タイプ
        commandar.unitAttribute = new List<int>();
        commandar.unitAttribute.Add(int.Parse(values[i++]));   // ユニットの属性
        commandar.unitAttribute.Add(int.Parse(values[i++]));   // ユニットの属性
        commandar.unitAttribute.Add(int.Parse(values[i++]));   // ユニットの属性
		commandar.unitAttribute.Add(int.Parse(values[i++]));   // ユニットの属性
		commandar.unitAttribute.Add(int.Parse(values[i++]));   // ユニットの属性
        commandar.unitSize = int.Parse(values[i++]);                    // 攻撃する相手の大きさ
        commandar.initParamHpMax = int.Parse(values[i++]);              // 初期HP
        commandar.initParamPower = int.Parse(values[i++]);              // 初期POW
        commandar.initParamMagic = int.Parse(values[i++]);              // 初期MAG
        commandar.initParamTechnique = int.Parse(values[i++]);          // 初期TEC
        commandar.initParamSpeed = int.Parse(values[i++]);              // 初期SPD
        commandar.initParamLuck = int.Parse(values[i++]);               // 初期LUC
        commandar.initParamCharm = int.Parse(values[i++]);              // 初期CHA
        commandar.initParamDefense = int.Parse(values[i++]);            // 初期DEF
        commandar.initParamMagicDefense = int.Parse(values[i++]);       // 初期RES
        // float.Parse uses the current culture, so a decimal separator other than '.' changes how
        // these growth columns are read.
        commandar.growParamHpMax = float.Parse(values[i++]);            // 成長HP
        commandar.growParamPower = float.Parse(values[i++]);            // 成長POW
        commandar.growParamMagic = float.Parse(values[i++]);            // 成長MAG
        commandar.growParamTechnique = float.Parse(values[i++]);        // 成長TEC
        commandar.growParamSpeed = float.Parse(values[i++]);            // 成長SPD
        commandar.growParamLuck = float.Parse(values[i++]);             // 成長LUC
        commandar.growParamCharm = float.Parse(values[i++]);            // 成長CHA
        commandar.growParamDefense = float.Parse(values[i++]);          // 成長DEF
        commandar.growParamMagicDefense = float.Parse(values[i++]);     // 成長RES
        // skillSlot is not a column in the text asset, so every row read from it gets three slots.
        commandar.skillSlot = 3;
        return commandar;
    }
    

	/// <summary>
	/// Performs the same lazy creation and load as the Instance getter.
	/// </summary>
	public static ClassMasterData Get() {
		if(instance == null){
			instance = new ClassMasterData();
			instance.Load();
		}
		return instance;
	}

    /// <summary>
    /// Looks up a row by id. On a miss it logs and returns beforData, the last row found, so the
    /// caller gets another class's data rather than an error. Example: if 1010 exists, Get(1010)
    /// and then Get(9999) both return the 1010 row.
    /// </summary>
    public static Data Get(int id)
    {
        if (Instance.dic.ContainsKey(id))
        {
            Instance.beforData = Instance.dic[id];
        }
        else
        {
            Debug.Log("ClassMasterData Error:id=" + id + "がみつかりませんでした");
        }
        return Instance.beforData;
    }

    /// <summary>
    /// Copies every row into a new list in dictionary enumeration order. The rows are struct copies
    /// but share their unitAttribute lists with the table.
    /// </summary>
    public static List<Data> GetDataList()
    {
        List<Data> returnData = new List<Data>();
        Dictionary<int, Data>.KeyCollection keys = Instance.dic.Keys;
        foreach (int key in keys)
        {
            returnData.Add(Instance.dic[key]);
        }

        return returnData;
    }

    /// <summary>
    /// The row count; the first read triggers the lazy load.
    /// </summary>
    public static int Length
    {
        get
        {
            return Instance.dic.Count;
        }
    }

    // ClassIdと成長ランクが必要な為取得ができます(0=none)
    public int getClassGrowRank(int _classId, int _growType)
    {
        // Picks the growth rate of class _classId for the parameter chosen by _growType and ranks
        // it. An unknown class id throws KeyNotFoundException from dic. A selector not in the list
        // leaves param at 0 and then throws from growRank inside getParamGrowRank.
        float param = 0.0f;
        {
            if (_growType == DEFINE_GROW_PARAM_HP) { param = dic[_classId].growParamHpMax; }
            else if (_growType == DEFINE_GROW_PARAM_POWER) { param = dic[_classId].growParamPower; }
            else if (_growType == DEFINE_GROW_PARAM_MAGIC) { param = dic[_classId].growParamMagic; }
            else if (_growType == DEFINE_GROW_PARAM_TECHNIQUE) { param = dic[_classId].growParamTechnique; }
            else if (_growType == DEFINE_GROW_PARAM_SPEED) { param = dic[_classId].growParamSpeed; }
            else if (_growType == DEFINE_GROW_PARAM_LUCK) { param = dic[_classId].growParamLuck; }
            else if (_growType == DEFINE_GROW_PARAM_CHARM) { param = dic[_classId].growParamCharm; }
            else if (_growType == DEFINE_GROW_PARAM_DEFNSE) { param = dic[_classId].growParamDefense; }
            else if (_growType == DEFINE_GROW_PARAM_MAGIC_DEFENSE) { param = dic[_classId].growParamMagicDefense; }
        }

		return getParamGrowRank( param , _growType );
    }

	/// <summary>
	/// Maps a rate to 0..4 against the bounds for its parameter. A rate equal to the highest gives
	/// 0, and a rate equal to bound [2] gives 4. Any other rate is placed by splitting the span
	/// from the highest rate down to bound [1] into thirds. The comparisons are exact float
	/// equality, which matches because the bounds are copies of the same parsed rates.
	/// </summary>
	private int getParamGrowRank( float _param , int _growType ) {
		//成長力からランクを取得します

		//最初のランクを取得します
		List<float> rank = growRank[_growType];
		// rank[0] is tested before rank[2], so when every class shares one rate, that rate ranks 0
		// rather than 4.
		int growTypeRank = 0;
		
		//トップがどうか
		if( rank[0] == _param ){growTypeRank = 0;}
		else if( rank[2] == _param ){growTypeRank = 4;}
		else 
		{
			// Example: bounds [9, 3, 0] give diff 6, one 7 and two 5. So 8 ranks 1, 6 ranks 2, and
			// 4 or 3 rank 3, while 9 ranks 0 and 0 ranks 4.
			float diff = rank[0] - rank[1];
			//トップを除いた値を3分で分けます
			float one = rank[0] - (diff / 3.0f);
			float two = rank[0] - ((diff * 2.0f) / 3.0f);
			
			if( one <= _param ){growTypeRank = 1;}
			else if( two <= _param ){growTypeRank = 2;}
			else {growTypeRank = 3;}
		}
		
		return growTypeRank;
	}

	/// <summary>
	/// Builds growRank from every row. Each bounds list starts as [0, 0, -1], where the negative
	/// last entry marks it as empty so that the first rate seen fills all three slots.
	/// </summary>
	private void createGrowRank()
	{
		// none「0.0f」「-1.0f」
		//top「0」Max
		//mini「1」
		//を用意
		List<float> param0,param1,param2,param3,param4,param5,param6,param7,param8 = new List<float>();
		param0 = new List<float>();
		param0.Add(0f );param0.Add(0f);param0.Add(-1f);
		param1 = new List<float>();
		param1.Add(0f );param1.Add(0f);param1.Add(-1f);
		param2 = new List<float>();
		param2.Add(0f );param2.Add(0f);param2.Add(-1f);
		param3 = new List<float>();
		param3.Add(0f );param3.Add(0f);param3.Add(-1f);
		param4 = new List<float>();
		param4.Add(0f );param4.Add(0f);param4.Add(-1f);
		param5 = new List<float>();
		param5.Add(0f );param5.Add(0f);param5.Add(-1f);
		param6 = new List<float>();
		param6.Add(0f );param6.Add(0f);param6.Add(-1f);
		param7 = new List<float>();
		param7.Add(0f );param7.Add(0f);param7.Add(-1f);
		param8 = new List<float>();
		param8.Add(0f );param8.Add(0f);param8.Add(-1f);
		
		// Reads Instance.dic, not this.dic. For the singleton they are the same dictionary, and
		// during the first Load instance is already assigned, so no second load starts.
		Dictionary<int, Data>.KeyCollection keys = Instance.dic.Keys;
        foreach (int key in keys){
			setGrowRankData( param0 , Instance.dic[key].growParamHpMax );
            setGrowRankData(param1, Instance.dic[key].growParamPower);
			setGrowRankData( param2 , Instance.dic[key].growParamMagic );
			setGrowRankData( param3 , Instance.dic[key].growParamTechnique );
			setGrowRankData( param4 , Instance.dic[key].growParamSpeed );
			setGrowRankData( param5 , Instance.dic[key].growParamLuck );
			setGrowRankData( param6 , Instance.dic[key].growParamCharm );
			setGrowRankData( param7 , Instance.dic[key].growParamDefense );
			setGrowRankData( param8 , Instance.dic[key].growParamMagicDefense );
        }
		
		// A new dictionary is made on each call, so a rebuild after LoadStorageData replaces all
		// the old bounds.
		growRank = new Dictionary<int, List<float>>();
		growRank.Add( DEFINE_GROW_PARAM_HP , param0 );
		growRank.Add( DEFINE_GROW_PARAM_POWER , param1 );
		growRank.Add( DEFINE_GROW_PARAM_MAGIC , param2 );
		growRank.Add( DEFINE_GROW_PARAM_TECHNIQUE , param3 );
		growRank.Add( DEFINE_GROW_PARAM_SPEED , param4 );
		growRank.Add( DEFINE_GROW_PARAM_LUCK , param5 );
		growRank.Add( DEFINE_GROW_PARAM_CHARM , param6 );
		growRank.Add( DEFINE_GROW_PARAM_DEFNSE , param7 );
		growRank.Add( DEFINE_GROW_PARAM_MAGIC_DEFENSE , param8 );
	}

	/// <summary>
	/// Updates one bounds list with one rate. The first rate fills all three slots, and a larger
	/// rate replaces only [0]. The first zero copies [2] into [1] and sets [2] to 0. A smaller
	/// nonzero rate lowers [1], and lowers [2] too while no zero has been seen. Example: rates 5,
	/// 3, 0, 2 give [5,5,5], [5,3,3], [5,3,0], [5,2,0]. If the first rate is 0, the list becomes
	/// [0,0,0], and later rates can only raise [0], so [1] stays 0.
	/// </summary>
	private void setGrowRankData( List<float> _r , float _p )
	{
		//数値がなければそのまま入れる
		if( _r[2] < 0 )
		{
			_r[0] = _p;
			_r[1] = _p;
			_r[2] = _p;
			return;
		}
		//Maxの方が大きかったらいれかえる
		else if( _r[0] < _p)
		{
			_r[0] = _p;
			return;
		}
		//0は入れない
		else if( _p == 0 )
		{
			if( 0 < _r[2] )
			{
				_r[1] = _r[2];
				_r[2] = _p;
			}
		}
		else if (_p < _r[1] )
		{
			_r[1] = _p;
			if( 0 < _r[2] )
			{
				_r[2] = _p;
			}
		}
	}

}
