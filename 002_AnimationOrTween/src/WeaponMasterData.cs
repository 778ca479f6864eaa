/*
 * Holds the weapon master table as a lazily built singleton of records keyed by id. The table is
 * filled from a comma-separated resource when the instance is first touched, unless the
 * development load state is SERVER. LoadStorageData can later replace it from the saved master
 * file, and LoadServerData only writes that file. Static helpers read through Instance, return
 * copies of the struct records, and build icon, background and frame sprites from record fields
 * and resource paths.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class WeaponMasterData
{

    static WeaponMasterData instance;

    // 武器種別（weaponType）
    public enum WeaponTypeId
    {
        Gun = 4,
        Wand = 6,
    }
    /// <summary>
    /// Never null once Instance returns, because Load assigns it before any early exit; it stays
    /// empty when the SERVER state or a missing resource stops Load.
    /// </summary>
    Dictionary<int,Data> dic = null;
    /// <summary>
    /// Last record returned by Get for a known id; an unknown id returns the empty-weapon record
    /// instead.
    /// </summary>
    Data beforData;

    /// <summary>
    /// Being a struct, every record handed out by Get or GetList is a copy, so editing it leaves
    /// the table unchanged.
    /// </summary>
    public struct Data
    {
        public int id;		
        public string name;	
        public string info;	
        public int rare;
        public string imageId;
        public int effectId;
        public int maxUseCounter;
        public int price;
        public int repair;
        public int weaponType;
        public int weaponEffectType;
        public int weaponEquipLimitType_1;
        public int weaponEquipLimitId_1;
        public int weaponEquipLimitType_2;
        public int weaponEquipLimitId_2;
        public int skillId_1;
        public int skillId_2;
        public int skillId_3;
        public int skillId_4;
        public int attack;
        public int hitAttack;
        public int spHit;
        public int spEffectId;
        public int rangeMin;
        public int rangeMax;
        public bool passFlag;
        public int equipLv;

        public int breakItemId;
    }


    public static WeaponMasterData Instance
    {
        get
        {
            if (instance == null)
            {
                // The field is assigned before Load runs, so if Load throws, later accesses get
                // this instance with whatever rows were added before the failure.
                instance = new WeaponMasterData();
                instance.Load();

            }
            return instance;
        }
    }

    void Load()
    {
        dic = new Dictionary<int,Data>();
        
        if(GlobalData.Get().developMstDataLoadState == GlobalData.DevelopMstDataLoadState.SERVER){
            return;
        }
        TextAsset csv = AssetBundleManager.instance.LoadResource<TextAsset>("Data", "weaponData", ".txt" , true);
        if (csv == null)
            return;
        System.IO.StringReader sr = new System.IO.StringReader(csv.text);
        string line;
        while ((line = sr.ReadLine()) != null)
        {
            // A blank line ends reading; rows after it are never loaded.
            if (line.Length == 0)
                break;

            // The line is split on every comma with no quoting, so no field may contain a comma.
            string[] values = line.Split(',');

            Data temp = CreateData(values);//一括変換を使う
            // A duplicate id makes Add throw and stops the load.
            dic.Add(temp.id, temp);
        }
        sr.Close();
}
	
	/// <summary>
	/// Rebuilds the table from the saved master file, where each top-level value is a dictionary of
	/// string fields named by column. Returns false when no file exists or when any cast, parse or
	/// duplicate id throws; in the throwing case the table was already cleared and keeps only the
	/// rows added before the failure.
	/// </summary>
	public bool LoadStorageData(){		
		try{
			//保存してあるデータを読み込む
			string str = MasterDataFileName.loadMasterDataFile( MasterDataFileName.MASTER_WEAPON );
			if( str == null ){
				//保存されたデータがない
				return false;
			}
			
			Dictionary<string,object> values = ConvertDictionary.GetDict(str);

			if( dic != null ){
				dic.Clear();
			} else {
				dic = new Dictionary<int,Data>();	
			}

			foreach( KeyValuePair<string,object> kvs in values ){
				Dictionary<string,object> value = (Dictionary<string,object>)kvs.Value;
				
				Data data;
				data = new Data();

				data.id = int.Parse(((string)(value["id"])));
				data.name = (string)(value["_name"]);
				// An '@' in the info text becomes a line break, on this path and in CreateData.
				data.info = ((string)(value["_info"])).Replace("@", "\n");
				data.rare = int.Parse(((string)(value["_rare"])));	
				data.imageId = (string)(value["_graphic"]);	
				data.effectId = int.Parse(((string)(value["_effectId"])));
				data.maxUseCounter = int.Parse(((string)(value["_maxUseCount"])));
				data.price = int.Parse(((string)(value["_price"])));	
				data.repair = int.Parse(((string)(value["_repair"])));
				data.weaponType = int.Parse(((string)(value["_type"])));
				data.weaponEffectType = int.Parse(((string)(value["_type2"])));
				data.weaponEquipLimitType_1 = int.Parse(((string)(value["_equipLimitType_1"])));
				data.weaponEquipLimitId_1 = int.Parse(((string)(value["_equipLimitId_1"])));
				data.weaponEquipLimitType_2 = int.Parse(((string)(value["_equipLimitType_2"])));
				data.weaponEquipLimitId_2 = int.Parse(((string)(value["_equipLimitId_2"])));
				data.skillId_1 = int.Parse(((string)(value["_skill_id_1"])));
				data.skillId_2 = int.Parse(((string)(value["_skill_id_2"])));	
				data.skillId_3 = int.Parse(((string)(value["_skill_id_3"])));
				data.skillId_4 = int.Parse(((string)(value["_skill_id_4"])));
				data.attack = int.Parse(((string)(value["_attack"])));
				data.hitAttack = int.Parse(((string)(value["_hit"])));
				data.spHit = int.Parse(((string)(value["_critical"])));
				data.rangeMin = int.Parse(((string)(value["_range_min"])));
				data.rangeMax = int.Parse(((string)(value["_range_max"])));

				// passFlag is true only when the stored value equals DefineData.FLAG_POSSIBLE.
				int flag = int.Parse(((string)(value["_pass_flag"])));
				if(flag == DefineData.FLAG_POSSIBLE ){
					data.passFlag = true;
				} else {
					data.passFlag = false;
				}
				data.equipLv = int.Parse(((string)(value["_equip_lv"])));

				data.breakItemId = int.Parse(((string)(value["_break_item_id"])));

				dic.Add(data.id, data);
			}
		} catch( Exception e ){
			Debug.Log ("Error:"+GetType().FullName+":"+e);
			return false;
		}
		return true;		
	}
	
	/// <summary>
	/// Only saves the server rows; the in-memory table shows them after a later LoadStorageData
	/// call.
	/// </summary>
	public void LoadServerData(Dictionary<string, object> values){	
		//サーバーからのデータをファイルに保存
		MasterDataFileName.saveMasterDataFile( MasterDataFileName.MASTER_WEAPON, ConvertDictionary.GetLine(values) );
	}
	
	/// <summary>
	/// Reads 27 columns by position in field order, from id through breakItemId; a shorter row
	/// throws IndexOutOfRangeException and extra columns are ignored.
	/// </summary>
	Data CreateData(string[] values)
    {
        int cnt = 0;
        
        Data tempData = new Data();
        tempData.id = int.Parse(values[cnt++]);
        tempData.name = values[cnt++];
        tempData.info = values[cnt++].Replace("@", "\n");
        tempData.rare = int.Parse(values[cnt++]);
        tempData.imageId = values[cnt++];
        tempData.effectId = int.Parse(values[cnt++]);
        tempData.maxUseCounter = int.Parse(values[cnt++]);
        tempData.price = int.Parse(values[cnt++]);
        tempData.repair = int.Parse(values[cnt++]);
        tempData.weaponType = int.Parse(values[cnt++]);
        tempData.weaponEffectType = int.Parse(values[cnt++]);
        tempData.weaponEquipLimitType_1 = int.Parse(values[cnt++]);
        tempData.weaponEquipLimitId_1 = int.Parse(values[cnt++]);
        tempData.weaponEquipLimitType_2 = int.Parse(values[cnt++]);
        tempData.weaponEquipLimitId_2 = int.Parse(values[cnt++]);
        tempData.skillId_1 = int.Parse(values[cnt++]);
        tempData.skillId_2 = int.Parse(values[cnt++]);
        tempData.skillId_3 = int.Parse(values[cnt++]);
        tempData.skillId_4 = int.Parse(values[cnt++]);
        tempData.attack = int.Parse(values[cnt++]);
        tempData.hitAttack = int.Parse(values[cnt++]);
        tempData.spHit = int.Parse(values[cnt++]);
        tempData.rangeMin = int.Parse(values[cnt++]);
        tempData.rangeMax = int.Parse(values[cnt++]);

        int flag = int.Parse(values[cnt++]);
        if(flag == DefineData.FLAG_POSSIBLE ){
            tempData.passFlag = true;
        } else {
            tempData.passFlag = false;
        }

        tempData.equipLv = int.Parse(values[cnt++]);
        tempData.breakItemId = int.Parse(values[cnt++]);

        return tempData;
    }

    //武器”なし”用の情報を取得
    public static Data getNonWeaponData()
    {
        // Fields not set here, such as repair, equipLv and breakItemId, keep the struct default of
        // zero; passFlag is true and imageId names a fixed image.
        Data tempData = new Data();
        tempData.id = 0;
        tempData.name = "";
        tempData.info = "";
        tempData.rare = 0;
        tempData.imageId = "01_0000";
        tempData.effectId = 0;
        tempData.maxUseCounter = 0;
        tempData.price = 0;
        tempData.weaponType = 0;
        tempData.weaponEffectType = 0;
        tempData.weaponEquipLimitType_1 = 0;
        tempData.weaponEquipLimitId_1 = 0;
        tempData.weaponEquipLimitType_2 = 0;
        tempData.weaponEquipLimitId_2 = 0;
        tempData.skillId_1 = 0;
        tempData.skillId_2 = 0;
        tempData.skillId_3 = 0;
        tempData.skillId_4 = 0;
        tempData.attack = 0;
        tempData.hitAttack = 0;
        tempData.spHit = 0;
        tempData.rangeMin = 0;
        tempData.rangeMax = 0;
        tempData.passFlag = true;

        return tempData;
    }

    public static List<Data> GetList()
    {
        // Builds a new list on each call, in the dictionary's enumeration order.
        return new List<Data>(Instance.dic.Values);
    }
    public static Data Get(int id)
    {
        if (Instance.dic.ContainsKey(id) == true)
        {
            Instance.beforData = Instance.dic[id];
        }
        else
        {
            // A missing id is logged and answered with the empty-weapon record, so callers get a
            // value with id 0 rather than an exception.
            Debug.Log("WeaponMasterData Error:id=" + id + "がみつかりませんでした");
            return getNonWeaponData();
        }
        return Instance.beforData;
    }

    public static int Length
    {
        get
        {
            return Instance.dic.Count;
        }
    }

    /// <summary>
    /// The no-weapon type always maps to one fixed icon whatever spriteId holds; other types build
    /// the file name from spriteId.
    /// </summary>
    public static Sprite GetIconSprite(int weaponType, string spriteId)
    {
        if( weaponType == DefineData.WEAPON_TYPE_NON )
        {
            Sprite noneSp = AssetBundleManager.instance.LoadResourceFromFileName<Sprite>("Sprites/WeaponIcon/", "weaponIconSprite_08_0000", ".png");
            return noneSp;
        }
        Sprite icon = AssetBundleManager.instance.LoadResourceFromFileName<Sprite>("Sprites/WeaponIcon/", "weaponIconSprite_" + spriteId, ".png");
        return icon;
    }

    /// <summary>
    /// Chooses the background in priority order. A record with the non-effect id gets the skill
    /// background when its master entry has any skill, else the normal background for the no-weapon
    /// type, else the list entry for the non-effect id. Any other effectId indexes the name list
    /// directly and must lie inside it. The skill test looks the id up again through Get, so it
    /// reads the master record, not the passed copy.
    /// </summary>
    public static Sprite GetIconBgSprite(WeaponMasterData.Data data)
    {
        Sprite sp = null;
        if( data.effectId == DefineData.WEAPON_EFFECT_TYPE_NON )
        {
            if( CheckSkillHolder( data.id ) )
            {
                sp = Resources.Load<Sprite>("Sprites/IconBg/IconBgSkill");
            }
            else if( data.weaponType == DefineData.WEAPON_TYPE_NON )
            {
                sp = Resources.Load<Sprite>("Sprites/IconBg/IconBgNormal");
            }
            else
            {
                sp = Resources.Load<Sprite>("Sprites/IconBg/" + DefineData.WEAPON_EFFECT_TYPE_BG_NAME_LIST[DefineData.WEAPON_EFFECT_TYPE_NON] );
            }
        }
        else
        {
            sp = Resources.Load<Sprite>("Sprites/IconBg/" + DefineData.WEAPON_EFFECT_TYPE_BG_NAME_LIST[data.effectId] );
        }
        return sp;
    }

    public static Sprite GetIconFrameSprite(int rare)
    {
        // Loads every sprite under the rarity path and returns the first, or null when the path
        // holds none.
        string path = "Sprites/IconFrame/rare_"+rare;
        UnityEngine.Object[] objList = Resources.LoadAll<Sprite>(path);
        if( objList.Length > 0 ){
            return (Sprite)objList[0];
        }
        return null;
    }

    public static bool CheckSkillHolder(int weaponId )
    {
        // An unknown id yields the empty-weapon record from Get, which holds no skills.
        Data weaponData = Get(weaponId);

        bool isSkillHolder = false;

        isSkillHolder = (weaponData.skillId_1 > 0 || weaponData.skillId_2 > 0 || weaponData.skillId_3 > 0 || weaponData.skillId_4 > 0);

        return isSkillHolder;
    }

    /// <summary>
    /// Returns the live dictionary, so changes made by the caller affect every lookup.
    /// </summary>
    public Dictionary<int, Data> getWeaponData()
    {
        return dic;
    }

    public static string getWeaponLevel(int _level)
    {
        return "武器Lv "+_level;
    }
}
