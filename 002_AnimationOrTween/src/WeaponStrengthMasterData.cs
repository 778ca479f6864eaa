/*
 * Keeps the weapon upgrade recipes and the weighted random sets as a lazily loaded singleton. Each
 * table is indexed both by id and as lists grouped by base weapon or set id. Recipes come from
 * local CSV resources unless the load state is SERVER, or from the saved master file through
 * LoadStorageData. Random sets come from CSV, or LoadServerRandomData fills them straight from
 * server values. Callers list recipes for a weapon, roll success, pick a weighted entry, test
 * material stock and call GetCanStrengthCount, which compares achievable recipes with its previous
 * call through prevNum, nowNum and prevMuchFlg.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class WeaponStrengthMasterData 
{

    const string DATA_FILE_NAME_STRENGTH = "weaponStrengthData";
    const string DATA_FILE_NAME_RANDOM = "weaponStrengthRandomData";
    const string MST_DATA_FILE_NAME_STRENGTH = "mstDataWeaponStrengthData";

    /// <summary>
    /// One upgrade recipe from baseWeaponId to strengthWeaponId, with up to four material slots of
    /// type, id and required count.
    /// </summary>
    public class StrengthData
    {
        public int id;
        public int baseWeaponId;
        public int strengthWeaponId;
        public int price;
        public int successRate;
        public int randomId;
        public int matType1;
        public int matId1;
        public int matNum1;
        public int matType2;
        public int matId2;
        public int matNum2;
        public int matType3;
        public int matId3;
        public int matNum3;
        public int matType4;
        public int matId4;
        public int matNum4;
        public StrengthData()
        {
        }

		/// <summary>
		/// Rate for display: 100 or more shows 100, above 50 shows ten less, above 10 shows five
		/// less, otherwise unchanged. For example 80 shows 70, 51 shows 41, 30 shows 25 and 10
		/// shows 10. CheckStrengthSuccess rolls against the raw successRate instead.
		/// </summary>
		public int getDrawSuccessRate(){
			if(100 <= successRate){
				return 100;
			}
			else if(50 < successRate){
				return successRate - 10;
			}
			else if(10 < successRate){
				return successRate - 5;
			}
			return successRate;
		}
    }

    /// <summary>
    /// One weighted entry of set randSetId; rate is its weight in GetLotsRandSet.
    /// </summary>
    public class RandomData
    {
        public int id;
        public int randSetId;
        public int weaponId;
        public int rate;
        public int result;
        public RandomData()
        {
        }
    }


    static WeaponStrengthMasterData instance;

    /// <summary>
    /// Recipes achievable at the previous GetCanStrengthCount call, keyed by recipe id; replaced at
    /// the end of every call.
    /// </summary>
    Dictionary<int, StrengthData> dicPrevStrength = new Dictionary<int, StrengthData>();
    Dictionary<int, StrengthData> dicStrength = new Dictionary<int, StrengthData>();
    /// <summary>
    /// Recipes grouped by baseWeaponId in load order; dicStrength holds the same objects by id.
    /// </summary>
    Dictionary<int, List<StrengthData>> dicStrengthList = new Dictionary<int, List<StrengthData>>();

    Dictionary<int, RandomData> dicRandom = new Dictionary<int, RandomData>();
    Dictionary<int, List<RandomData>> dicRandomList = new Dictionary<int, List<RandomData>>();

    /// <summary>
    /// Both values are passed by ref to Util.RandamManagementLots on every roll, so their state
    /// carries across rolls for the life of the singleton.
    /// </summary>
    int lotsPoint = -1;
    int lotsLeftValuie;

	/// <summary>
	/// Set by GetCanStrengthCount: true only when no recipe became achievable since the previous
	/// call and the number of distinct achievable recipes is unchanged.
	/// </summary>
	public bool prevMuchFlg;

    public static WeaponStrengthMasterData Get
    {
        get
        {
            if (instance == null)
            {
                instance = new WeaponStrengthMasterData();
                instance.Load();
                instance.prevMuchFlg = false;
                instance.prevNum = 0;
                instance.nowNum = 0;
            }
            return instance;
        }
    }

    /// <summary>
    /// prevNum and nowNum hold the last two totals returned by GetCanStrengthCount.
    /// </summary>
    public int prevNum{
        get;
        protected set;
    }

    public int nowNum{
        get;
        protected set;
    }

    void Load()
    {
        if (GlobalData.Get().developMstDataLoadState == GlobalData.DevelopMstDataLoadState.SERVER)
        {
            return;
        }

        TextAsset csv = AssetBundleManager.instance.LoadResource<TextAsset>("Data", DATA_FILE_NAME_STRENGTH, ".txt", true);
        if (csv == null)
            return;
        System.IO.StringReader sr = new System.IO.StringReader(csv.text);
        string line;
        while ((line = sr.ReadLine()) != null)
        {
            if (line.Length == 0)
                break;

            string[] values = line.Split(',');

            StrengthData temp = CreateStrengthData(values);
            // Duplicate recipe ids make Add throw and stop the load; a blank line ends reading
            // here and in the random file.
            dicStrength.Add(temp.id, temp);

            if( !dicStrengthList.ContainsKey(temp.baseWeaponId) )
            {
                dicStrengthList.Add(temp.baseWeaponId, new List<StrengthData>());
            }

            dicStrengthList[temp.baseWeaponId].Add(temp);
        }
        sr.Close();

        csv = null;
        sr = null;

        // Reached only when the recipe file was found; a missing recipe resource returns earlier
        // and leaves the random tables empty too.
        csv = AssetBundleManager.instance.LoadResource<TextAsset>("Data", DATA_FILE_NAME_RANDOM, ".txt", true);
        if (csv == null)
            return;
        sr = new System.IO.StringReader(csv.text);

        while ((line = sr.ReadLine()) != null)
        {
            if (line.Length == 0)
                break;

            string[] values = line.Split(',');

            RandomData temp = CreateRandomData(values);
            dicRandom.Add(temp.id, temp);

            if (!dicRandomList.ContainsKey(temp.randSetId))
            {
                dicRandomList.Add(temp.randSetId, new List<RandomData>());
            }

            dicRandomList[temp.randSetId].Add(temp);
        }
    }

	/// <summary>
	/// Replaces only the recipe tables from the saved file and leaves the random tables untouched.
	/// Returns false when no file exists or any cast, parse or duplicate id throws; then the tables
	/// were already cleared and keep only the rows added before the failure.
	/// </summary>
	public bool LoadStorageData(){		
		try{
			//保存してあるデータを読み込む
			string str = MasterDataFileName.loadMasterDataFile( MasterDataFileName.MASTER_WEAPON_STRENGTH );
			if( str == null ){
				//保存されたデータがない
				return false;
			}
			
			Dictionary<string,object> values = ConvertDictionary.GetDict(str);

			if( dicStrength != null ){
				dicStrength.Clear();
			} else {
				dicStrength = new Dictionary<int, StrengthData>();
			}
			if( dicStrengthList != null ){
				dicStrengthList.Clear();
			} else {
				dicStrengthList = new Dictionary<int, List<StrengthData>>();
			}
			
			foreach( KeyValuePair<string,object> kvs in values ){
				Dictionary<string,object> value = (Dictionary<string,object>)kvs.Value;
				
				StrengthData data = new StrengthData();
                data.id = int.Parse(((string)(value["id"])));
                data.baseWeaponId = int.Parse(((string)(value["_base_weapon_id"])));
                data.strengthWeaponId = int.Parse(((string)(value["_strength_weapon_id"])));
                data.price = int.Parse(((string)(value["_price"])));
                data.successRate = int.Parse(((string)(value["_success_rate"])));
                data.randomId = int.Parse(((string)(value["_random_id"])));
				data.matType1 = int.Parse(((string)(value["_mat_1_type"])));
				data.matId1 = int.Parse(((string)(value["_mat_1_id"])));
				data.matNum1 = int.Parse(((string)(value["_mat_1_num"])));
				data.matType2 = int.Parse(((string)(value["_mat_2_type"])));
				data.matId2 = int.Parse(((string)(value["_mat_2_id"])));
				data.matNum2 = int.Parse(((string)(value["_mat_2_num"])));
				data.matType3 = int.Parse(((string)(value["_mat_3_type"])));
				data.matId3 = int.Parse(((string)(value["_mat_3_id"])));
				data.matNum3 = int.Parse(((string)(value["_mat_3_num"])));
				data.matType4 = int.Parse(((string)(value["_mat_4_type"])));
				data.matId4 = int.Parse(((string)(value["_mat_4_id"])));
				data.matNum4 = int.Parse(((string)(value["_mat_4_num"])));
				
				dicStrength.Add(data.id, data);
				
				if( !dicStrengthList.ContainsKey(data.baseWeaponId) )
				{
					dicStrengthList.Add(data.baseWeaponId, new List<StrengthData>());
				}
				
				dicStrengthList[data.baseWeaponId].Add(data);
			}
		} catch( Exception e ){
			Debug.Log ("Error:"+GetType().FullName+":"+e);
			return false;
		}
		return true;		
	}
	
	/// <summary>
	/// Only saves the server rows; LoadStorageData must run afterwards to use them.
	/// </summary>
	public void LoadServerStrengthData(Dictionary<string, object> values){	
		//サーバーからのデータをファイルに保存
		MasterDataFileName.saveMasterDataFile( MasterDataFileName.MASTER_WEAPON_STRENGTH, ConvertDictionary.GetLine(values) );
	}
	
	/// <summary>
	/// Ignored in the LOCAL state; otherwise fills the random tables from the server values in
	/// memory without saving them. Nothing catches exceptions here, so a bad or duplicate row
	/// throws with the tables partly refilled.
	/// </summary>
	public void LoadServerRandomData(Dictionary<string, object> values){	
		if (GlobalData.Get().developMstDataLoadState == GlobalData.DevelopMstDataLoadState.LOCAL) {
			return;
		}
		if( dicRandom != null ){
			dicRandom.Clear();
		} else {
			dicRandom = new Dictionary<int, RandomData>();
		}
		if( dicRandomList != null ){
			dicRandomList.Clear();
		} else {
			dicRandomList = new Dictionary<int, List<RandomData>>();
		}

		foreach( KeyValuePair<string,object> kvs in values ){
			Dictionary<string,object> value = (Dictionary<string,object>)kvs.Value;
			
			RandomData data = new RandomData();
            data.id = int.Parse(((string)(value["id"])));
            data.randSetId = int.Parse(((string)(value["_rand_set_id"])));
            data.weaponId = int.Parse(((string)(value["_weapon_id"])));
            data.rate = int.Parse(((string)(value["_rate"])));
            data.result = int.Parse(((string)(value["_result"])));
			
			dicRandom.Add(data.id, data);
			
			if( !dicRandomList.ContainsKey(data.randSetId) )
			{
				dicRandomList.Add(data.randSetId, new List<RandomData>());
			}
			
			dicRandomList[data.randSetId].Add(data);
		}
	}
	

    StrengthData CreateStrengthData(string[] values)
    {
        int cnt = 0;

        // Object initializer assignments run in written order, so cnt walks the 18 columns from id
        // to matNum4 in sequence.
        return new StrengthData()
        {
            id = int.Parse(values[cnt++]),
            baseWeaponId = int.Parse(values[cnt++]),
            strengthWeaponId = int.Parse(values[cnt++]),
            price = int.Parse(values[cnt++]),
            successRate = int.Parse(values[cnt++]),
            randomId = int.Parse(values[cnt++]),
            matType1 = int.Parse(values[cnt++]),
            matId1 = int.Parse(values[cnt++]),
            matNum1 = int.Parse(values[cnt++]),
            matType2 = int.Parse(values[cnt++]),
            matId2 = int.Parse(values[cnt++]),
            matNum2 = int.Parse(values[cnt++]),
            matType3 = int.Parse(values[cnt++]),
            matId3 = int.Parse(values[cnt++]),
            matNum3 = int.Parse(values[cnt++]),
            matType4 = int.Parse(values[cnt++]),
            matId4 = int.Parse(values[cnt++]),
            matNum4 = int.Parse(values[cnt++]),
        };
    }

    RandomData CreateRandomData(string[] values)
    {
        int cnt = 0;

        return new RandomData()
        {
            id = int.Parse(values[cnt++]),
            randSetId = int.Parse(values[cnt++]),
            weaponId = int.Parse(values[cnt++]),
            rate = int.Parse(values[cnt++]),
            result = int.Parse(values[cnt++]),
        };
    }

    /// <summary>
    /// Returns the stored list itself when present, so caller edits change the table; an unknown
    /// weapon gets a new empty list.
    /// </summary>
    public List<StrengthData> GetStrengthDataList( int baseWeaponId )
    {
        if( dicStrengthList.ContainsKey(baseWeaponId) ){
            return dicStrengthList[baseWeaponId];
        }
        return new List<StrengthData>();
    }

    public int GetStrengthDataNum( int baseWeaponId )
    {
        if( dicStrengthList.ContainsKey( baseWeaponId ) ){
            return dicStrengthList[baseWeaponId].Count;
        }
        return 0;
    }

    public bool CheckStrengthSuccess( int id )
    {
        // An unknown id throws KeyNotFoundException from the indexer.
        return CheckStrengthSuccess( dicStrength[id] );
    }

    public bool CheckStrengthSuccess(StrengthData strengthData)
    {
        return Util.RandamManagementLots( strengthData.successRate, 100, ref lotsPoint, ref lotsLeftValuie );
    }

    /// <summary>
    /// Weighted pick: Random.Range with ints excludes its upper bound, so lots falls in 0 to
    /// rateSum minus 1, and each entry's rate is subtracted until the value goes negative. With
    /// rates 10, 30 and 60 and a draw of 25, the first step leaves 15 and the second leaves -15, so
    /// the second entry is returned. Unknown sets and a zero total return null.
    /// </summary>
    public RandomData GetLotsRandSet(int randSetId)
    {
        if (!dicRandomList.ContainsKey(randSetId))
        {
            return null;
        }

        List<RandomData> randList = dicRandomList[randSetId];

        int rateSum = 0;
        foreach (RandomData temp in randList)
        {
            rateSum += temp.rate;
        }

        if (rateSum == 0)
        {
            return null;
        }

        int lots = UnityEngine.Random.Range(0, rateSum);

        RandomData returnData = null;
        foreach (RandomData temp in randList)
        {
            lots -= temp.rate;
            if (lots < 0)
            {
                returnData = temp;
                break;
            }
        }

        return returnData;
    }
    
    /// <summary>
    /// STRENGTH_TYPE_NONE always passes. Otherwise each storage entry with the same type and id
    /// counts as one, and needNum is compared with that count; equipped items are not counted.
    /// </summary>
    public bool CheckMat( int type, int id, int needNum )
    {
        bool result = false;
        if( type == DefineData.STRENGTH_TYPE_NONE ){
            result = true;
        }
        else
        {
            List<ItemData> itemList = UserLegionData.Get().getStorageItemList();
            int haveNum = 0;
            foreach( ItemData data in itemList )
            {
                if( data.type == type && data.id == id )
                {
                    haveNum ++;
                }
            }
            result = (needNum <= haveNum);
        }
        
        return result;

    }


    public int GetCanStrengthCount()
    {

		//「できる」のカウント
		int count = 0;

		//キーが，DefineData.STRENGTH_TYPE_WEAPON / DefineData.STRENGTH_TYPE_ITEM
		Dictionary< int, Dictionary<int,int> > storageList = new Dictionary<int, Dictionary<int, int>>(); 
		// Only item and weapon materials get buckets; a slot of any other type is skipped in the
		// check below, so it never blocks a recipe.
		storageList.Add(DefineData.STRENGTH_TYPE_ITEM, new Dictionary<int, int>() );
		storageList.Add(DefineData.STRENGTH_TYPE_WEAPON, new Dictionary<int, int>() );

		//できる武器たち入れる
		List<StrengthData> checkList = new List<StrengthData>();

		//所持しているアイテム数をカウント
		List<ItemData> itemList = UserLegionData.Get().getStorageItemList();
		foreach( ItemData data in itemList )
		{
			// Weapons in storage both contribute their own recipes and count as materials for
			// other recipes.
			if( data.type == DefineData.STRENGTH_TYPE_WEAPON )
			{
				//ここからできる強化を確認
				List<StrengthData> strengthDataList = Get.GetStrengthDataList( data.id );
				foreach( StrengthData strData in strengthDataList )
				{
					checkList.Add(strData);
				}
				

				if( storageList[DefineData.STRENGTH_TYPE_WEAPON].ContainsKey( data.id ) )
				{
					storageList[DefineData.STRENGTH_TYPE_WEAPON][data.id]++;
				} else
				{
					storageList[DefineData.STRENGTH_TYPE_WEAPON].Add( data.id, 1 );
				}
			} else if( data.type == DefineData.STRENGTH_TYPE_ITEM )
			{
				if( storageList[DefineData.STRENGTH_TYPE_ITEM].ContainsKey( data.id ) )
				{
					storageList[DefineData.STRENGTH_TYPE_ITEM][data.id]++;
				} else
				{
					storageList[DefineData.STRENGTH_TYPE_ITEM].Add( data.id, 1 );
				}
			}
		}

		//装備してる分もカウント
		List<UnitData> unitList = UserLegionData.Get().getUnitList();
		// Equipped weapons only contribute recipes; they are not added to the material buckets.
		foreach(UnitData data in unitList )
		{
			foreach( ItemData itemData in data.equipItem )
			{
				if(itemData.type == DefineData.STRENGTH_TYPE_WEAPON)
				{
					//ここからできる強化を確認
					List<StrengthData> strengthDataList = Get.GetStrengthDataList( itemData.id );
					foreach( StrengthData strData in strengthDataList )
					{
						checkList.Add(strData);
					}
				}
			}
		}
		prevMuchFlg = true;

		//強化データをチェックしていく
		Dictionary<int, WeaponStrengthMasterData.StrengthData> nowStrengthDic = new Dictionary<int, WeaponStrengthMasterData.StrengthData>();
		// checkList can hold a recipe once per held copy of its base weapon, and count rises for
		// each occurrence while nowStrengthDic keeps each id once. With two copies of a weapon
		// that has one achievable recipe, count is 2 and nowStrengthDic has 1 entry.
		foreach(WeaponStrengthMasterData.StrengthData strData in checkList )
		{
			bool isCanStr = true;
			if(storageList.ContainsKey(strData.matType1))
			{
				// A slot passes only when its id is present in the bucket with at least matNum
				// copies; an absent id fails even when matNum is 0.
				isCanStr = isCanStr && (storageList[strData.matType1].ContainsKey(strData.matId1) && !(storageList[strData.matType1][strData.matId1] < strData.matNum1) );
			}
			if(storageList.ContainsKey(strData.matType2))
			{
				isCanStr = isCanStr && (storageList[strData.matType2].ContainsKey(strData.matId2) && !(storageList[strData.matType2][strData.matId2] < strData.matNum2 ) );
			}
			if(storageList.ContainsKey(strData.matType3))
			{
				isCanStr = isCanStr && (storageList[strData.matType3].ContainsKey(strData.matId3) && !(storageList[strData.matType3][strData.matId3] < strData.matNum3) );
			}
			if(storageList.ContainsKey(strData.matType4))
			{
				isCanStr = isCanStr && (storageList[strData.matType4].ContainsKey(strData.matId4) && !(storageList[strData.matType4][strData.matId4] < strData.matNum4) );
			}

			if(isCanStr)
			{
				// A recipe not achievable at the previous call sets the field-map state and clears
				// prevMuchFlg; the state is set again for each such occurrence.
				if(!dicPrevStrength.ContainsKey(strData.id))
				{
                    SceneTransition.SetFieldMapMoveClearState("STATE_NEW_STRENGTH_ADV",-1);
					prevMuchFlg = false;
				}
				if(!nowStrengthDic.ContainsKey(strData.id))
				{
					nowStrengthDic.Add(strData.id,strData);
				}
				count ++;
			}
			
		}
		// Also false when a recipe dropped out and none was added, since the distinct counts then
		// differ.
		prevMuchFlg = prevMuchFlg && (dicPrevStrength.Count == nowStrengthDic.Count);

		dicPrevStrength = nowStrengthDic;
		
		// nowNum counts occurrences, not distinct recipes, so it can exceed the number of entries
		// in dicPrevStrength.
		prevNum = nowNum;
        nowNum = count;

        return count;
    }

}
