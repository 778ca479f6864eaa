/*
 * Holds weapon composition recipes keyed by id. Each recipe has a target weapon, a price and price
 * type, five material slots, a random set id and a success rate. Recipes come from a
 * comma-separated text asset, read when Get first creates the instance, or from a saved file
 * through LoadStorageData, which replaces the table. LoadServerData only writes that file, so
 * LoadStorageData must run afterwards to use the new data. The query methods filter recipes by
 * class, roll for success, and check the player's money and stored items against a recipe.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public class WeaponCompMasterData {

    public class Data{
        public int 	id;
        public int 	weaponId;
        public int 	priceType;
        public int 	price;
        public int 	mat1Type;
        public int 	mat1Id;
        public int 	mat1Num;
        public int 	mat2Type;
        public int 	mat2Id;
        public int 	mat2Num;
        public int 	mat3Type;
        public int 	mat3Id;
        public int 	mat3Num;
        public int 	mat4Type;
        public int 	mat4Id;
        public int 	mat4Num;
        public int 	mat5Type;
        public int 	mat5Id;
        public int 	mat5Num;
        public int 	randSetId;
        public int 	successRate;
    }

    private const string DATA_FILE_NAME = "weaponMixData";
    private const string MST_DATA_NAME = "MstDataWeaponComp";
    private const int TUTORIAL_COMP_DATA_ID = 1; // チュートリアル時の作成データID
    private static WeaponCompMasterData instance;
    /// <summary>
    /// Keyed by recipe id. A duplicate id makes Dictionary.Add throw: in Load the exception
    /// propagates, while in LoadStorageData it is caught and false is returned.
    /// </summary>
    private Dictionary<int, Data> dic;

    // 抽選用
    private int lotsLeftValuie;
    /// <summary>
    /// lotsPoint and lotsLeftValuie are passed by ref to Util.RandamManagementLots on every success
    /// check, so that call's state carries over between checks for the life of the instance.
    /// </summary>
    private int lotsPoint = -1;

    public WeaponCompMasterData(){
    }
    
    public static WeaponCompMasterData Get{
        get {
            if(instance == null){
                instance = new WeaponCompMasterData();
                instance.Load();
            }

            return instance;
        }
    }

    private void Load()
    {
        // The dictionary is created before the early returns, so when nothing is loaded the
        // queries see an empty table rather than null.
        dic = new Dictionary<int, Data>();
		// 開発要求時にマスターデータの読み込みを行わない
		if(GlobalData.Get().developMstDataLoadState == GlobalData.DevelopMstDataLoadState.NONE)
		{
			return;
		}

        TextAsset textAsset = AssetBundleManager.instance.LoadResource<TextAsset>("Data", DATA_FILE_NAME, ".txt", true);
        if (textAsset == null)
        {
            return;
        }

        StringReader reader = new StringReader(textAsset.text);
        string value;
        while ((value = reader.ReadLine()) != default(string))
        {
			// Reading stops at the first empty line, and any rows after it are ignored.
			if (value.Length == 0) {break;}
            // Each line needs at least 21 integer fields in the order CreateData reads them. Fewer
            // fields, or a non-numeric one, makes CreateData throw.
            string[] values = value.Split(new char[] { ',' });
            Data data = CreateData(values);
            dic.Add(data.id, data);
        }
        reader.Close();
    }


    // ファイル保存してあるデータを読み込む
    public bool LoadStorageData()
    {
        try
        {
            string data = MasterDataFileName.loadMasterDataFile(MasterDataFileName.MASTER_WEAPON_MIX);

            if (data == null)
            {
                return false;
            }

            // Each value must be a row dictionary with string fields. A failed cast or parse is
            // caught below and gives false.
            Dictionary<string, object> values = ConvertDictionary.GetDict(data, false);

            // データの初期化
            if (dic == null)
            {
                dic = new Dictionary<int, Data>();
            }
            else
            {
                // The table is cleared before parsing, so a failure partway leaves only the rows
                // read before the error.
                dic.Clear();
            }
            
            foreach (var param in values)
            {

                Dictionary<string, object> paramDict = (Dictionary<string, object>)param.Value;

                Data newData = new Data() ;

                newData.id = int.Parse((string)paramDict["id"]);
                newData.weaponId = int.Parse((string)paramDict["_weapon_id"]);
                newData.priceType = int.Parse((string)paramDict["_price_type"]);
                newData.price = int.Parse((string)paramDict["_price"]);
                newData.mat1Type = int.Parse((string)paramDict["_mat_1_type"]);
                newData.mat1Id = int.Parse((string)paramDict["_mat_1_id"]);
                newData.mat1Num = int.Parse((string)paramDict["_mat_1_num"]);
                newData.mat2Type = int.Parse((string)paramDict["_mat_2_type"]);
                newData.mat2Id = int.Parse((string)paramDict["_mat_2_id"]);
                newData.mat2Num = int.Parse((string)paramDict["_mat_2_num"]);
                newData.mat3Type = int.Parse((string)paramDict["_mat_3_type"]);
                newData.mat3Id = int.Parse((string)paramDict["_mat_3_id"]);
                newData.mat3Num = int.Parse((string)paramDict["_mat_3_num"]);
                newData.mat4Type = int.Parse((string)paramDict["_mat_4_type"]);
                newData.mat4Id = int.Parse((string)paramDict["_mat_4_id"]);
                newData.mat4Num = int.Parse((string)paramDict["_mat_4_num"]);
                newData.mat5Type = int.Parse((string)paramDict["_mat_5_type"]);
                newData.mat5Id = int.Parse((string)paramDict["_mat_5_id"]);
                newData.mat5Num = int.Parse((string)paramDict["_mat_5_num"]);
                newData.randSetId = int.Parse((string)paramDict["_rand_set_id"]);
                newData.successRate = int.Parse((string)paramDict["_success_rate"]);

                dic.Add(newData.id, newData); 
            }
        }
        catch (Exception e)
        {
            Debug.Log ("Error:" + this.GetType().FullName + ":" + e);
            return false;
        }

        return true;
    }

    /// <summary>
    /// サーバーから取得したデータを元にファイル保存する
    /// </summary>
    public void LoadServerData(Dictionary<string,object> values)
    {
        // Only writes the server values to the file. The in-memory table is unchanged until
        // LoadStorageData reads it.
        MasterDataFileName.saveMasterDataFile(MasterDataFileName.MASTER_WEAPON_MIX, ConvertDictionary.GetLine(values));
    }

    private Data CreateData(string[] values)
	{
        // i steps through the columns in this order: id, weaponId, priceType, price, then type, id
        // and count for materials 1 to 5, then randSetId and successRate. Columns past the 21st
        // are ignored.
        int i = 0;
        Data data = new Data(){
			id = int.Parse(values[i++]),
			weaponId = int.Parse(values[i++]),
			priceType = int.Parse(values[i++]),
			price = int.Parse(values[i++]),
			mat1Type = int.Parse(values[i++]),
			mat1Id = int.Parse(values[i++]),
			mat1Num = int.Parse(values[i++]),
			mat2Type = int.Parse(values[i++]),
			mat2Id = int.Parse(values[i++]),
			mat2Num = int.Parse(values[i++]),
			mat3Type = int.Parse(values[i++]),
			mat3Id = int.Parse(values[i++]),
			mat3Num = int.Parse(values[i++]),
			mat4Type = int.Parse(values[i++]),
			mat4Id = int.Parse(values[i++]),
			mat4Num = int.Parse(values[i++]),
			mat5Type = int.Parse(values[i++]),
			mat5Id = int.Parse(values[i++]),
			mat5Num = int.Parse(values[i++]),
			randSetId = int.Parse(values[i++]),
			successRate = int.Parse(values[i++])
		};
		return data;
	}

    // 武器作成データリスト取得
    public List<Data> GetList(int classId = -1) {

        List<Data> result;

        // Any negative classId returns every recipe. Otherwise a recipe is kept when its weapon's
        // type equals either of the class's two equip types. For example, a class with types 3 and
        // 5 gets recipes whose weapons are of type 3 or 5.
        if (classId < 0)
        {
            result = new List<Data>(dic.Values);
            return result;
        }

        ClassMasterData.Data classData = ClassMasterData.Get(classId);

        result = new List<Data>();
        foreach (var value in dic)
        {
            WeaponMasterData.Data weaponData = WeaponMasterData.Get(value.Value.weaponId);

            if (classData.equipWeaponType_1 == weaponData.weaponType || classData.equipWeaponType_2 == weaponData.weaponType )
            {
                result.Add(value.Value);
            }
        }

        return result;
    }

    public bool CheckCompositonSuccess(int id) {
        // dic[id] throws KeyNotFoundException for an unknown id.
        return CheckCompositonSuccess(dic[id]);
    }
    public bool CheckCompositonSuccess(Data data) {
        // The draw is delegated to Util.RandamManagementLots with successRate and 100, along with
        // the shared lots fields.
        return Util.RandamManagementLots(data.successRate, 100, ref lotsPoint, ref lotsLeftValuie);
    }

    public int GetTutorialState() {

        int currentState = GeneralParamData.Get.GetParam(GeneralParamData.ParamKey.FIRST_WEAPON_COMP_STATE);

        // Any stored state other than -1 or 1 is returned unchanged. Only -1 and 1 are rechecked
        // against current money and storage.
        if (currentState != -1 && currentState != 1)
        {
            return currentState;
        }

        int state = currentState;

        // 作成データがない場合は処理をスルー
        if (!dic.ContainsKey(TUTORIAL_COMP_DATA_ID))
        {
            Debug.Log("TUTORIAL_COMP_DATA_ID NONE");
            return 0;
        }

        // 作成条件を満たしているか確認
        Data data = dic[TUTORIAL_COMP_DATA_ID];

        // Money here is always taken from getMoneyHand, whatever the recipe's priceType is.
        if (UserLegionData.Get().getMoneyHand() >= data.price)
        {
            List<ItemData> listStorage = UserLegionData.Get().getStorageItemList();
            int num1, num2, num3, num4, num5;
            num1 = num2 = num3 = num4 = num5 = 0;
            // One pass over storage counts matches for all five slots. Each storage entry whose
            // type and id match a slot adds one to that slot's count.
            foreach (ItemData itemData in listStorage)
            {
                if (data.mat1Type == itemData.type && data.mat1Id == itemData.id)
                {
                    num1++;
                }
                if (data.mat2Type == itemData.type && data.mat2Id == itemData.id)
                {
                    num2++;
                }
                if (data.mat3Type == itemData.type && data.mat3Id == itemData.id)
                {
                    num3++;
                }
                if (data.mat4Type == itemData.type && data.mat4Id == itemData.id)
                {
                    num4++;
                }
                if (data.mat5Type == itemData.type && data.mat5Id == itemData.id)
                {
                    num5++;
                }
            }

            // The state is 1 when money and all five counts suffice, and 0 otherwise. For example,
            // needing 2 of a material with 1 matching entry in storage gives 0.
            if (num1 >= data.mat1Num && num2 >= data.mat2Num && num3 >= data.mat3Num && num4 >= data.mat4Num && num5 >= data.mat5Num)
            {
                state = 1;
            }
            else
            {
                state = 0;
            }
        }
        else
        {
            state = 0;
        }

        return state;
    }


    public bool CheckCanComposition(int id)
	{
		Data data = dic[id];
		// priceType 1 checks getMoneyHand, and any other value checks getChargeMoneyHand.
		int money = (data.priceType == 1)? UserLegionData.Get().getMoneyHand() : UserLegionData.Get().getChargeMoneyHand();
		bool priceFlag = money >= data.price;
		// && short-circuits, so storage is not scanned when money is short, and checking stops at
		// the first slot that fails.
		bool matFlag = priceFlag && 
						CheckMat(data.mat1Type, data.mat1Id, data.mat1Num) &&
						CheckMat(data.mat2Type, data.mat2Id, data.mat2Num) &&
						CheckMat(data.mat3Type, data.mat3Id, data.mat3Num) &&
						CheckMat(data.mat4Type, data.mat4Id, data.mat4Num) &&
						CheckMat(data.mat5Type, data.mat5Id, data.mat5Num);

        return matFlag;
	}

	public bool CheckMat(int type, int id, int needNum)
	{
		bool flag = false;
		// A slot of type 0 means no material and always passes, whatever its id and needNum are.
		if(type == 0) // 素材ナシ
		{
			flag = true;
		}
		else
		{
			List<ItemData> listStorage = UserLegionData.Get().getStorageItemList();
			int hasNum = 0;
            // Each matching storage entry adds one, so needNum is compared with the number of
            // matching entries.
            foreach (ItemData itemData in listStorage)
            {
                if (type == itemData.type && id == itemData.id)
                {
                    hasNum++;
                }
            }
			flag = hasNum >= needNum;
		}
		return flag;
	}
}
