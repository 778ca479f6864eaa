/*
 * Holds the hunting-ground master tables in memory and answers draws made against them. A lazily
 * created singleton fills three id-keyed dictionaries, plus a grouping of hunt rows by huntId. The
 * data comes either from bundled comma-separated text or, through LoadStorageData, from JSON files
 * that LoadServerData writes to storage. Unlock rows are checked against quest and player progress
 * to filter hunt rows, unit classes and levels narrow the weapon rows further, and LotsItemHunt
 * makes a weighted draw from what is left. LotsGetMonster keeps its draw counters in
 * GeneralParamData between calls.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public class ItemHuntMasterData
{
	private const string DATA_FILE_NAME_ITEM_HUNT_LIST = "itemHuntList";
	private const string DATA_FILE_NAME_ITEM_HUNT_UNLOCK = "itemHuntUnlock";
	private const string DATA_FILE_NAME_ITEM_HUNT = "itemHunt";
	private const string MST_DATA_FILE_NAME_ITEM_HUNT_LIST = "mstDataItemHuntList";
	private const string MST_DATA_FILE_NAME_ITEM_HUNT_UNLOCK = "mstDataItemHuntUnlock";
	private const string MST_DATA_FILE_NAME_ITEM_HUNT = "mstDataItemHunt";
	/// <summary>
	/// Marks a hunt row that is not tied to any class; LotsItemHunt uses such rows as the fallback
	/// pool when no row matches the requested class.
	/// </summary>
	public const int DEFAULT_CLASS_ID = -1;

	// インスタンス
	static ItemHuntMasterData instance;

	// データリスト
	Dictionary<int, HuntListData> dicHuntList;
	Dictionary<int, HuntUnlockData> dicHuntUnlock;
	Dictionary<int, HuntData> dicHunt;
	/// <summary>
	/// Hunt rows grouped by their huntId, in file or JSON order; the list methods index it
	/// directly, so a huntId with no rows throws KeyNotFoundException.
	/// </summary>
	Dictionary<int, List<HuntData>> dicHuntListIdList;

	static Comparison<int> ll ;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	private ItemHuntMasterData()
	{
		// Loading happens once here, so the first access to Get decides the source; in SERVER mode
		// the tables stay empty until LoadStorageData is called.
		Load();
	}

	/// <summary>
	/// インスタンスを取得
	/// </summary>
	public static ItemHuntMasterData Get
	{
		get
		{
			if( instance == null )
			{
				instance = new ItemHuntMasterData();
			}
			return instance;
		}
	}

	/// <summary>
	/// 読み込み
	/// </summary>
	void Load()
	{
		dicHuntList = new Dictionary<int, HuntListData>();
		dicHuntUnlock = new Dictionary<int, HuntUnlockData>();
		dicHunt = new Dictionary<int, HuntData>();
		dicHuntListIdList = new Dictionary<int, List<HuntData>>();

		// In SERVER mode nothing is read from bundles and all four dictionaries are left empty.
		if( GlobalData.Get().developMstDataLoadState == GlobalData.DevelopMstDataLoadState.SERVER )
		{
			return;
		}

		var data = AssetBundleManager.instance.LoadResource<TextAsset>( "Data", DATA_FILE_NAME_ITEM_HUNT_LIST, ".txt", true );
		// A missing list file stops loading here, so the unlock and hunt tables also stay empty.
		if( data == null )
		{
			return;
		}

		StringReader reader = new StringReader( data.text );
		string str;
		while( ( str = reader.ReadLine() ) != null )
		{
			// A blank line ends reading for this file; any rows after it are not loaded.
			if( str.Length == 0 )
			{
				break;
			}

			string[] values = str.Split( ',' );
			HuntListData setData = CreateHuntListData( values );
			// Dictionary.Add throws on a repeated id and nothing here catches it, so a duplicate
			// row ends the whole load with an exception.
			dicHuntList.Add( setData.id, setData );
		}
		reader.Close();

		data = AssetBundleManager.instance.LoadResource<TextAsset>( "Data", DATA_FILE_NAME_ITEM_HUNT_UNLOCK, ".txt", true );
		if( data == null )
		{
			return;
		}

		reader = new StringReader( data.text );
		while( ( str = reader.ReadLine() ) != null )
		{
			if( str.Length == 0 )
			{
				break;
			}

			string[] values = str.Split( ',' );
			HuntUnlockData setData = CreateHuntUnlockData( values );
			dicHuntUnlock.Add( setData.id, setData );
		}
		reader.Close();

		data = AssetBundleManager.instance.LoadResource<TextAsset>( "Data", DATA_FILE_NAME_ITEM_HUNT, ".txt", true );
		if( data == null )
		{
			return;
		}

		reader = new StringReader( data.text );
		while( ( str = reader.ReadLine() ) != null )
		{
			if( str.Length == 0 )
			{
				break;
			}

			string[] values = str.Split( ',' );
			HuntData setData = CreateHuntData( values );
			dicHunt.Add( setData.id, setData );

			// The first row seen for a huntId creates its list, so one hunting ground's rows can
			// later be fetched without scanning dicHunt.
			if( !dicHuntListIdList.ContainsKey( setData.huntId ) )
			{
				dicHuntListIdList.Add( setData.huntId, new List<HuntData>() );
			}
			dicHuntListIdList[setData.huntId].Add( setData );
		}
		reader.Close();
	}

	/// <summary>
	/// 保存データからデータ取得.
	/// </summary>
	/// <returns><c>true</c>, if set data from json was loaded, <c>false</c> otherwise.</returns>
	public bool LoadStorageData()
	{
		// All three files are read and parsed before any dictionary is cleared, so a missing file
		// returns false with the previous tables still in place.
		try
		{
			// JSONファイルの読み込み
			string jsonStr;

			jsonStr = MasterDataFileName.loadMasterDataFile(MasterDataFileName.MASTER_ITEM_HUNT_LIST);
			if( jsonStr == null ) return false;
			Dictionary<string, object> huntListVales = ConvertDictionary.GetDict( jsonStr );

			jsonStr = MasterDataFileName.loadMasterDataFile(MasterDataFileName.MASTER_ITEM_HUNT_UNLOCK);
			if( jsonStr == null ) return false;
			Dictionary<string, object> huntUnlockVales = ConvertDictionary.GetDict( jsonStr );

			jsonStr = MasterDataFileName.loadMasterDataFile(MasterDataFileName.MASTER_ITEM_HUNT);
			if( jsonStr == null ) return false;
			Dictionary<string, object> huntVales = ConvertDictionary.GetDict( jsonStr );

			// リスト作成
			if( dicHuntList == null )
			{
				dicHuntList = new Dictionary<int, HuntListData>();
			}
			else
			{
				// From here on a parse error or duplicate id lands in the catch with the tables
				// cleared and only partly refilled.
				dicHuntList.Clear();
			}

			if( dicHuntUnlock == null )
			{
				dicHuntUnlock = new Dictionary<int, HuntUnlockData>();
			}
			else
			{
				dicHuntUnlock.Clear();
			}

			if( dicHunt == null )
			{
				dicHunt = new Dictionary<int, HuntData>();
			}
			else
			{
				dicHunt.Clear();
			}

			if( dicHuntListIdList == null )
			{
				dicHuntListIdList = new Dictionary<int, List<HuntData>>();
			}
			else
			{
				dicHuntListIdList.Clear();
			}

			foreach( KeyValuePair<string, object> item in huntListVales )
			{
				// Each JSON entry's value is one row as a string-keyed map; every field arrives as
				// a string, so a missing key, a non-string value or a non-numeric number throws
				// into the catch below.
				Dictionary<string, object> value = (Dictionary<string, object>)item.Value;

				HuntListData setData = new HuntListData();
				setData.id = int.Parse( (string)value["id"] );
				setData.title = (string)value["title"];
				setData.monsterRate = int.Parse( (string)value["monster_rate"] );
				setData.monsterRateMax = int.Parse( (string)value["monster_rate_max"] );
				setData.openDate = (string)value["open_date"];
				setData.closeDate = (string)value["close_date"];

				dicHuntList.Add( setData.id, setData );
			}

			foreach( KeyValuePair<string, object> item in huntUnlockVales )
			{
				Dictionary<string, object> value = (Dictionary<string, object>)item.Value;

				HuntUnlockData setData = new HuntUnlockData();
				setData.id = int.Parse( (string)value["id"] );
				setData.unlockType = int.Parse( (string)value["unlock_type"] );
				setData.unlockConditional = int.Parse( (string)value["unlock_conditional"] );
				setData.unlockMessage = (string)value["unlock_message"];

				dicHuntUnlock.Add( setData.id, setData );
			}

			foreach( KeyValuePair<string, object> item in huntVales )
			{
				Dictionary<string, object> value = (Dictionary<string, object>)item.Value;

				HuntData setData = new HuntData();
				setData.id = int.Parse( (string)value["id"] );
				setData.huntId = int.Parse( (string)value["hunt_id"] );
				setData.classId = int.Parse( (string)value["class_id"] );
				setData.rate = int.Parse( (string)value["rate"] );
				setData.itemType = int.Parse( (string)value["item_type"] );
				setData.itemId = int.Parse( (string)value["item_id"] );
				setData.unlockId = int.Parse( (string)value["unlock_id"] );
				setData.lotsLvMin = int.Parse( (string)value["lots_lv_min"] );
				setData.lotsLvMax = int.Parse( (string)value["lots_lv_max"] );

				dicHunt.Add( setData.id, setData );

				if( !dicHuntListIdList.ContainsKey( setData.huntId ) )
				{
					dicHuntListIdList.Add( setData.huntId, new List<HuntData>() );
				}
				dicHuntListIdList[setData.huntId].Add( setData );
			}
		}
		catch( Exception e )
		{
			Debug.Log( "Error:" + GetType().FullName + ":" + e );
			return false;
		}

		return true;
	}

	/// <summary>
	/// サーバデータをセットする.
	/// </summary>
	/// <param name="huntListValues">Hunt list values.</param>
	/// <param name="huntUnlockValues">Hunt unlock values.</param>
	/// <param name="huntValues">Hunt values.</param>
	public void LoadServerData( Dictionary<string, object> huntListValues, Dictionary<string, object> huntUnlockValues, Dictionary<string, object> huntValues )
	{
		// Only writes the three server tables to storage in the line format ConvertDictionary
		// produces; the in-memory dictionaries change only when LoadStorageData later reads these
		// files back.
		MasterDataFileName.saveMasterDataFile(MasterDataFileName.MASTER_ITEM_HUNT_LIST, ConvertDictionary.GetLine( huntListValues ) );
		MasterDataFileName.saveMasterDataFile(MasterDataFileName.MASTER_ITEM_HUNT_UNLOCK, ConvertDictionary.GetLine( huntUnlockValues ) );
		MasterDataFileName.saveMasterDataFile(MasterDataFileName.MASTER_ITEM_HUNT, ConvertDictionary.GetLine( huntValues ) );
	}

	/// <summary>
	/// 狩場リストデータ作成.
	/// </summary>
	/// <returns>The hunt list data.</returns>
	/// <param name="values">The values.</param>
	HuntListData CreateHuntListData( string[] values )
	{
		HuntListData retVal = new HuntListData();
		// Columns are read strictly in this order: id, title, monsterRate, monsterRateMax,
		// openDate, closeDate; a row with fewer fields throws IndexOutOfRangeException and extra
		// fields are ignored, and since rows are split on commas a title cannot contain one.
		int i = 0;
		retVal.id = int.Parse( values[i++] );
		retVal.title = values[i++];
		retVal.monsterRate = int.Parse( values[i++] );
		retVal.monsterRateMax = int.Parse( values[i++] );
		retVal.openDate = values[i++];
		retVal.closeDate = values[i++];

		return retVal;
	}

	/// <summary>
	/// 狩場アンロックデータ作成.
	/// </summary>
	/// <returns>The hunt unlock data.</returns>
	/// <param name="values">The values.</param>
	HuntUnlockData CreateHuntUnlockData( string[] values )
	{
		HuntUnlockData retVal = new HuntUnlockData();
		// Four columns in order: id, unlockType, unlockConditional, unlockMessage; the message is
		// the last field and cannot contain a comma.
		int i = 0;
		retVal.id = int.Parse( values[i++] );
		retVal.unlockType = int.Parse( values[i++] );
		retVal.unlockConditional = int.Parse( values[i++] );
		retVal.unlockMessage = values[i++];

		return retVal;
	}

	/// <summary>
	/// 狩場データ作成.
	/// </summary>
	/// <returns>The hunt data.</returns>
	/// <param name="values">The values.</param>
	HuntData CreateHuntData( string[] values )
	{
		HuntData retVal = new HuntData();
		// Nine columns in the order assigned below; lotsLvMin and lotsLvMax use -1 for no bound,
		// as the unit filters read them.
		int i = 0;
		retVal.id = int.Parse( values[i++] );
		retVal.huntId = int.Parse( values[i++] );
		retVal.classId = int.Parse( values[i++] );
		retVal.rate = int.Parse( values[i++] );
		retVal.itemType = int.Parse( values[i++] );
		retVal.itemId = int.Parse( values[i++] );
		retVal.unlockId = int.Parse( values[i++] );
		retVal.lotsLvMin = int.Parse( values[i++] );
		retVal.lotsLvMax = int.Parse( values[i++] );

		return retVal;
	}

	/// <summary>
	/// 狩場リストデータ取得.
	/// </summary>
	/// <returns>The item hunt list data.</returns>
	/// <param name="id">Identifier.</param>
	public HuntListData GetItemHuntListData( int id )
	{
		// Throws KeyNotFoundException for an unknown id, unlike GetItemHuntUnlockData, which
		// returns null.
		return dicHuntList[id];
	}

	/// <summary>
	/// 狩場アンロックデータ取得.
	/// </summary>
	/// <returns>The item hunt unlock data.</returns>
	/// <param name="id">Identifier.</param>
	public HuntUnlockData GetItemHuntUnlockData( int id )
	{
		if( dicHuntUnlock.ContainsKey( id ) )
		{
			return dicHuntUnlock[id];
		}
		else
		{
			if( Debug.isDebugBuild )
			{
				Debug.Log( "GetItemHuntUnlockData not found id:" + id );
			}
		}

		return null;
	}

	/// <summary>
	/// モンスター発生抽選.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public bool LotsGetMonster( int id = 1 )
	{
		// The current point and remaining count are read from GeneralParamData, passed by
		// reference to Util.RandamManagementLots with this ground's rate and max, and written back
		// so the next call continues from the updated values.
		HuntListData huntListData = GetItemHuntListData( id );
		int random = GeneralParamData.Get.GetParam( GeneralParamData.ParamKey.HUNT_MONSTER_RANDOM_POINT );
		int left   = GeneralParamData.Get.GetParam( GeneralParamData.ParamKey.HUNT_MONSTER_RANDOM_LEFT );
		bool ret = Util.RandamManagementLots( huntListData.monsterRate, huntListData.monsterRateMax, ref random, ref left );

		GeneralParamData.Get.SetParam( GeneralParamData.ParamKey.HUNT_MONSTER_RANDOM_POINT, random );
		GeneralParamData.Get.SetParam( GeneralParamData.ParamKey.HUNT_MONSTER_RANDOM_LEFT, left );

		return ret;
	}

	/// <summary>
	/// アンロック状態のアイテムハントデータリストを取得.
	/// </summary>
	/// <returns>The unlock item hunt data list.</returns>
	public List<HuntData> GetUnlockItemHuntDataList( int id )
	{
		List<HuntData> list = dicHuntListIdList[id];

		List<HuntData> retList = new List<HuntData>();
		// Unlock state is computed once for the loop; a row whose unlockId has no unlock entry
		// counts as unlocked, otherwise CheckUnlock must have returned true for it.
		Dictionary<int, bool> unlockState = GetUnlockState();
		foreach( HuntData tmpData in list )
		{
			if( !unlockState.ContainsKey( tmpData.unlockId ) || unlockState[tmpData.unlockId] )
			{
				retList.Add( tmpData );
			}
		}
		return retList;
	}

	/// <summary>
	/// アンロック状態のアイテムハントデータリストを取得.
	/// </summary>
	/// <returns>The unlock item hunt data list.</returns>
	public List<HuntData> GetUnlockUnitItemHuntDataList( int id )
	{
		// typeMap holds, per weapon type, the highest level among the units that can equip it.
		Dictionary<int, int> typeMap = GetItemHuntDataTypeMap( id );

		List<HuntData> list = dicHuntListIdList[id];

		List<HuntData> retList = new List<HuntData>();
		Dictionary<int, bool> unlockState = GetUnlockState();
		foreach( HuntData tmpData in list )
		{
			WeaponMasterData.Data tmpWeaponData;

			// Only rows with itemType 1 are looked up as weapons; rows of any other item type are
			// left out of this list.
			if( tmpData.itemType != 1 ) {
				continue;
			}

			tmpWeaponData = WeaponMasterData.Get( tmpData.itemId );
			if( !unlockState.ContainsKey( tmpData.unlockId ) || unlockState[tmpData.unlockId] )
			{
				// A weapon is kept only if some unit can equip its type and that best level lies
				// within lotsLvMin..lotsLvMax, where -1 removes a bound; e.g. level 20 with min 10
				// and max -1 passes, with max 15 it fails.
				if( typeMap.ContainsKey( tmpWeaponData.weaponType ) )
				{
					if( tmpData.lotsLvMin == -1 || typeMap[tmpWeaponData.weaponType] >= tmpData.lotsLvMin )
					{
						if( tmpData.lotsLvMax == -1 || typeMap[tmpWeaponData.weaponType] <= tmpData.lotsLvMax )
						{
							retList.Add( tmpData );
						}
					}
				}
			}
		}

		return retList;
	}

	/// <summary>
	/// アンロック状態のアイテムハントデータリストを取得.
	/// </summary>
	/// <returns>The unlock item hunt data list.</returns>
	public List<HuntData> GetUnlockUnitItemHuntDataListWithEquipLvSort( int id )
	{
		Dictionary<int, int> typeMap = GetItemHuntDataTypeMap( id );

		// Keyed by weapon type, then by the weapon's equipLv, it collects the rows that pass the
		// same filters as GetUnlockUnitItemHuntDataList.
		Dictionary<int, Dictionary<int, List<HuntData>>> lvSortedList = new Dictionary<int, Dictionary<int, List<HuntData>>>();
		List<HuntData> list = dicHuntListIdList[id];

		List<HuntData> retList = new List<HuntData>();
		Dictionary<int, bool> unlockState = GetUnlockState();
		foreach( HuntData tmpData in list )
		{
			WeaponMasterData.Data tmpWeaponData;
			
			if( tmpData.itemType != 1 ) {
				continue;
			}

			tmpWeaponData = WeaponMasterData.Get( tmpData.itemId );
			if( !unlockState.ContainsKey( tmpData.unlockId ) || unlockState[tmpData.unlockId] )
			{
				if( typeMap.ContainsKey( tmpWeaponData.weaponType ) )
				{
					if( tmpData.lotsLvMin == -1 || typeMap[tmpWeaponData.weaponType] >= tmpData.lotsLvMin )
					{
						if( tmpData.lotsLvMax == -1 || typeMap[tmpWeaponData.weaponType] <= tmpData.lotsLvMax )
						{
							if( !lvSortedList.ContainsKey( tmpWeaponData.weaponType ) )
							{
								lvSortedList.Add( tmpWeaponData.weaponType, new Dictionary<int, List<HuntData>>() );
							}
							if( !lvSortedList[tmpWeaponData.weaponType].ContainsKey( tmpWeaponData.equipLv ) )
							{
								lvSortedList[tmpWeaponData.weaponType].Add( tmpWeaponData.equipLv, new List<HuntData>() );
							}

							lvSortedList[tmpWeaponData.weaponType][tmpWeaponData.equipLv].Add( tmpData );
						}
					}
				}
			}
		}

		// Weapon-type groups are appended in the dictionary's enumeration order; within each
		// group, levels are sorted highest first by b - a, e.g. levels 5, 20, 10 give 20, 10, 5,
		// and each level's rows keep their original order.
		foreach( var item in lvSortedList.Values ) {
			List<int> lvList = new List<int>( item.Keys );
			lvList.Sort(delegate(int a, int b) {return b - a;} );
			foreach( var lvItem in lvList ) {
				retList.AddRange( item[lvItem] );
			}
		}

		return retList;
	}

	
	Dictionary<int, int> GetItemHuntDataTypeMap( int id )
	{
		// Units whose unit master has huntingFlg set are left out of the map.
		List<UnitData> unitList = UserLegionData.Get().getUnitList();
		Dictionary<int, int> typeMap = new Dictionary<int, int>();
		
		foreach( UnitData item in unitList ) {
			ClassMasterData.Data tmpClassData;
			
			if( item.GetUnitMasterData().huntingFlg ) {
				continue;
			}

			tmpClassData = item.GetClassMasterData();
			// Each of the class's three equip weapon slots counts when non-zero, keeping the
			// higher level per type; e.g. units at levels 12 and 30 that both equip type 3 leave
			// typeMap[3] at 30.
			if( tmpClassData.equipWeaponType_1 != 0 ) {
				if( typeMap.ContainsKey( tmpClassData.equipWeaponType_1 ) ) {
					typeMap[tmpClassData.equipWeaponType_1] = typeMap[tmpClassData.equipWeaponType_1] > item.level.Value ? typeMap[tmpClassData.equipWeaponType_1] : item.level.Value;
				} else {
					typeMap.Add( tmpClassData.equipWeaponType_1, item.level.Value );
				}
			}

			if( tmpClassData.equipWeaponType_2 != 0 ) {
				if( typeMap.ContainsKey( tmpClassData.equipWeaponType_2 ) ) {
					typeMap[tmpClassData.equipWeaponType_2] = typeMap[tmpClassData.equipWeaponType_2] > item.level.Value ? typeMap[tmpClassData.equipWeaponType_2] : item.level.Value;
				} else {
					typeMap.Add( tmpClassData.equipWeaponType_2, item.level.Value );
				}
			}

			if( tmpClassData.equipWeaponType_3 != 0 ) {
				if( typeMap.ContainsKey( tmpClassData.equipWeaponType_3 ) ) {
					typeMap[tmpClassData.equipWeaponType_3] = typeMap[tmpClassData.equipWeaponType_3] > item.level.Value ? typeMap[tmpClassData.equipWeaponType_3] : item.level.Value;
				} else {
					typeMap.Add( tmpClassData.equipWeaponType_3, item.level.Value );
				}
			}
		}

		return typeMap;
	}

	/// <summary>
	/// アンロック状態を取得.
	/// </summary>
	/// <returns>The unlock state.</returns>
	public Dictionary<int, bool> GetUnlockState()
	{
		Dictionary<int, bool> retState = new Dictionary<int, bool>();
		foreach( HuntUnlockData unlockData in dicHuntUnlock.Values )
		{
			// Each unlock row is checked again on every call, so the result follows current quest
			// and level progress.
			retState.Add( unlockData.id, CheckUnlock( unlockData ) );
		}

		return retState;
	}

	/// <summary>
	/// アンロックチェック
	/// </summary>
	/// <param name="unlockId"></param>
	/// <returns></returns>
	public bool CheckUnlock( int unlockId )
	{
		HuntUnlockData unlockData = GetItemHuntUnlockData( unlockId );
		// An unlock id with no unlock row counts as unlocked.
		if( unlockData == null )
		{
			return true;
		}
		return CheckUnlock( unlockData );
	}

	/// <summary>
	/// アンロックチェック.
	/// </summary>
	/// <param name="unlockData">Unlock data.</param>
	public bool CheckUnlock( HuntUnlockData unlockData )
	{
		bool retFlg = false;
		// Types 1 and 2 look up a main or sub story section by unlockConditional and use its clear
		// flag; type 3 compares player level, e.g. level 15 against 10 unlocks; any other type
		// stays locked.
		switch( unlockData.unlockType )
		{
			case 1: // メインストーリー
				QuestPlayData.QuestMainSectionSaveData mainSection;
				mainSection = QuestPlayData.Get.GetMainSection( unlockData.unlockConditional );
				retFlg = mainSection.clearFlg;
				break;
			case 2: // サブストーリー
				QuestPlayData.QuestSubSectionSaveData subSection;
				subSection = QuestPlayData.Get.GetSubSection( unlockData.unlockConditional );
				retFlg = subSection.clearFlg;
				break;
			case 3: // プレイヤーレベル
				int levelEd = UserLegionData.Get().userLevel;
				retFlg = levelEd >= unlockData.unlockConditional;
				break;
		}
		return retFlg;
	}

	/// <summary>
	/// アイテムを抽選する.
	/// </summary>
	/// <returns>The get.</returns>
	/// <param name="id">Identifier.</param>
	public HuntData LotsItemHunt( int id = 1, int classId = ItemHuntMasterData.DEFAULT_CLASS_ID )
	{
		// Candidates are the unlocked weapon rows that the current units qualify for.
		List<HuntData> huntDataList = GetUnlockUnitItemHuntDataList( id );
		List<HuntData> useList = new List<HuntData>();
		List<HuntData> unUseList = new List<HuntData>();

		int dropRateMax = 0;
		int unUseRateMax = 0;

		foreach( HuntData fIter in huntDataList )
		{
			ItemData prevHuntItem = GlobalData.Get().prevGetHuntItem;
			// The item from the previous hunt, matched by type and id, is left out so it is not
			// drawn twice in a row; rows of any other class are skipped as well.
			if( prevHuntItem != null && prevHuntItem.type == fIter.itemType && prevHuntItem.id == fIter.itemId ) {
				continue;
			} else if( fIter.classId == ItemHuntMasterData.DEFAULT_CLASS_ID ) {
				unUseList.Add (fIter);
				unUseRateMax += fIter.rate;
			} else if( fIter.classId == classId ) {
				useList.Add (fIter);
				dropRateMax += fIter.rate;
			} else {
				continue;
			}
		}

		// Rows for the requested class take priority; only when none match do the DEFAULT_CLASS_ID
		// rows and their rate total become the pool.
		if( useList.Count == 0 ) {
			useList = unUseList;
			dropRateMax = unUseRateMax;
		}

		HuntData getData = null;

		// Weighted pick: with rates 10 and 30 the total is 40, and a roll of 25 goes 25-10=15 then
		// 15-30=-15, choosing the second row; an empty pool gives Range(0, 0) = 0, no row is
		// chosen and null is returned.
		int random = UnityEngine.Random.Range( 0, dropRateMax );
		foreach( HuntData fIter in useList )
		{
			random -= fIter.rate;
			if( random < 0 )
			{
				getData = fIter;
				break;
			}
		}

		return getData;
	}

	/// <summary>
	/// 狩場リストデータ
	/// </summary>
	public class HuntListData
	{
		public int id;
		public string title;
		/// <summary>
		/// monsterRate and monsterRateMax are handed to Util.RandamManagementLots by
		/// LotsGetMonster.
		/// </summary>
		public int monsterRate;
		public int monsterRateMax;
		public string openDate;
		public string closeDate;
	}

	/// <summary>
	/// 狩場アンロックデータ
	/// </summary>
	public class HuntUnlockData
	{
		public int id;
		public int unlockType;
		public int unlockConditional;
		public string unlockMessage;
	}

	/// <summary>
	/// 狩場データ
	/// </summary>
	public class HuntData
	{
		public int id;
		public int huntId;
		public int classId;
		/// <summary>
		/// Weight of this row in LotsItemHunt's draw; rows are picked in proportion to it.
		/// </summary>
		public int rate;
		public int itemType;
		public int itemId;
		/// <summary>
		/// Key into the unlock table; an id with no unlock row is treated as unlocked.
		/// </summary>
		public int unlockId;
		/// <summary>
		/// A bound of -1 means no lower or upper level limit in the unit filters.
		/// </summary>
		public int lotsLvMin;
		public int lotsLvMax;
	}
}
