/*
 * Holds weighted weapon outcomes for composition, indexed both by row id and by random set id.
 * Rows come from a comma-separated text asset on the first Get, or from the saved file through
 * LoadStorageData. Both loaders fill the two dictionaries in the same loop so they stay
 * consistent. GetLotsRandSet draws one row of a set with probability proportional to its rate.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public class WeaponCompRandomMasterData {

    public class Data{
		public int id;
		public int randSetId;
		public int weaponId;
		public int rate;
		public int result;
    }

    private const string DATA_FILE_NAME = "weaponMixRandomData";
    private const string MST_DATA_NAME = "MstDataWeaponMixRandom";
    private static WeaponCompRandomMasterData instance;
    private Dictionary<int, Data> dicId; // IDで管理する
    /// <summary>
    /// Each list keeps rows in load order, and that order decides which row a given random value
    /// lands on.
    /// </summary>
    private Dictionary<int, List<Data>> dicSetIdList; // setId単位で管理する



    public WeaponCompRandomMasterData()
	{
    }

    public static WeaponCompRandomMasterData Get{
        get {
            if(instance == null){
                instance = new WeaponCompRandomMasterData();
                instance.Load();
            }

            return instance;
        }
    }

	private void Load()
	{
		dicId = new Dictionary<int, Data>();
		dicSetIdList = new Dictionary<int, List<Data>>();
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
			// Reading stops at the first empty line. Every line before it must have five integer
			// columns, since CreateData reads result as well.
			if (value.Length == 0) {break;}
		    string[] values = value.Split(new char[] { ',' });
		    Data data = CreateData(values);
			dicId.Add(data.id, data);
			if(!dicSetIdList.ContainsKey(data.randSetId)){
				dicSetIdList.Add(data.randSetId, new List<Data>());
			}
			dicSetIdList[data.randSetId].Add(data);
		}
		reader.Close();
	}

    // ファイル保存してあるデータを読み込む
    public bool LoadStorageData()
    {

        try
        {
            string data = MasterDataFileName.loadMasterDataFile(MasterDataFileName.MASTER_WEAPON_MIX_RANDOM);

            if (data == null)
            {
                return false;
            }

            Dictionary<string, object> values = ConvertDictionary.GetDict(data, false);

            // データの初期化
            if (dicId == null)
            {
                dicId = new Dictionary<int, Data>();
            }
            else
            {
                dicId.Clear();
            }
            if (dicSetIdList == null)
            {
                dicSetIdList = new Dictionary<int, List<Data>>();
            }
            else
            {
                dicSetIdList.Clear();
            }
            
            foreach (var param in values)
            {

                Dictionary<string, object> paramDict = (Dictionary<string, object>)param.Value;

                Data newData = new Data() ;

                newData.id = int.Parse((string)paramDict["id"]);
                newData.randSetId = int.Parse((string)paramDict["_rand_set_id"]);
                newData.weaponId = int.Parse((string)paramDict["_weapon_id"]);
                newData.rate = int.Parse((string)paramDict["_rate"]);
                // In saved data, _result is optional, and when it is absent the field keeps its
                // default of 0.
                if (paramDict.ContainsKey("_result"))
                {
                    newData.result = int.Parse((string)paramDict["_result"]);
                }

                dicId.Add(newData.id, newData);
                if(!dicSetIdList.ContainsKey(newData.randSetId)){
                    dicSetIdList.Add(newData.randSetId, new List<Data>());
                }
                dicSetIdList[newData.randSetId].Add(newData);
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
        // Only writes the file. The dictionaries stay as they are until LoadStorageData runs.
        MasterDataFileName.saveMasterDataFile(MasterDataFileName.MASTER_WEAPON_MIX_RANDOM, ConvertDictionary.GetLine(values));
    }

    private Data CreateData(string[] values)
	{
        int i = 0;
        Data data = new Data(){
			id = int.Parse(values[i++]),
			randSetId = int.Parse(values[i++]),
			weaponId = int.Parse(values[i++]),
			rate = int.Parse(values[i++]),
			result = int.Parse(values[i++])
		};
		return data;
	}


    // 確率に基づいて抽選を行い、武器データを返す
   public Data GetLotsRandSet(int randSetId){
		// An unknown set id returns null, as does a set whose rates sum to 0 below, so callers
		// must handle null.
		if(!dicSetIdList.ContainsKey(randSetId)){
			return null;
		}
		
		List<Data> lists = dicSetIdList[randSetId];

		int totalRate = 0;
		foreach(Data data in lists){
			totalRate += data.rate;
		}
		if(totalRate == 0){
			return null;
			
		}

		// Integer Random.Range excludes its upper bound, so result falls in [0, totalRate). Each
		// rate is then subtracted in order until the value drops below zero. For example, with
		// rates 30 and 70 and a draw of 45: 45-30=15, then 15-70<0, so the second row is picked,
		// with chance 70 in 100.
		int result = UnityEngine.Random.Range(0, totalRate);
        Data resultData = null;
        foreach (Data data in lists)
        {
			result -= data.rate;
			if(result < 0){
            	resultData = data;
				break;
			}
		}
		return resultData;
	}
}
