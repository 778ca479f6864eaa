/*
 * Keeps evolution records in two indexes, one by source unit id and one by target unit id, filled
 * from a comma-separated text asset the first time Instance is read. LoadServerData only saves a
 * server dictionary as a master data file; LoadStorageData reads that file back and rebuilds both
 * indexes. Lookups return the stored list, or a new empty one for an unknown id.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 進化マスタ：ユニットＩＤごとの進化先（ClassChangeMasterData のユニット版）
/// </summary>
public class EvolutionMasterData
{
	private static EvolutionMasterData instance;

	// 進化元ユニットＩＤ → 進化先一覧
	private Dictionary<int, List<Data>> highDic;

	// 進化先ユニットＩＤ → 進化元一覧
	private Dictionary<int, List<Data>> lowDic;

	public struct Data
	{
		public int id;
		public int unitId;
		public string info;
		public int evolUnitId;
		public int itemType;
		public int itemId;
		public int price;
		public int needLevel;
	}

	public static EvolutionMasterData Instance
	{
		get {
			if (instance == null) {
				instance = new EvolutionMasterData();
				// If the text asset is missing, Load leaves both indexes empty but not null, so
				// lookups still work.
				instance.Load();
			}
			return instance;
		}
	}

	private void Load() {
		highDic = new Dictionary<int, List<Data>>();
		lowDic = new Dictionary<int, List<Data>>();

		TextAsset text = AssetBundleManager.instance.LoadResource<TextAsset>( "Data", "evolutionData", ".txt", true );
		if (text == null) { return; }

		StringReader reader = new StringReader( text.text );
		string line;
		while( (line = reader.ReadLine()) != null ) {
			// An empty line stops reading, and any rows after it are ignored.
			if (line.Length == 0) { break; }
			Add(CreateData(line.Split(',')));
		}
		reader.Close();
	}

	public bool LoadStorageData() {
		try {
			string str_data = MasterDataFileName.loadMasterDataFile(MasterDataFileName.MASTER_EVOLUTION);
			if (str_data == null) {
				return false;
			}

			var values = ConvertDictionary.GetDict(str_data);
			// The indexes are replaced before the records are parsed, so a failure partway leaves
			// them partly filled while the method returns false.
			highDic = new Dictionary<int, List<Data>>();
			lowDic = new Dictionary<int, List<Data>>();

			foreach( var item in values )
			{
				// The casts to string hold because GetDict, by default, turns every number into a
				// string.
				var value = (Dictionary<string, object>)item.Value;
				Data d = new Data();
				d.id = int.Parse((string)value["id"]);
				d.unitId = int.Parse((string)value["_unit_id"]);
				d.info = (string)value["_info"];
				d.evolUnitId = int.Parse((string)value["_evol_unit_id"]);
				d.itemType = int.Parse((string)value["_item_type"]);
				d.itemId = int.Parse((string)value["_item_id"]);
				d.price = int.Parse((string)value["_price"]);
				d.needLevel = int.Parse((string)value["_need_level"]);
				Add(d);
			}
		} catch (System.Exception ex) {
			Debug.Log("Error:" + this.GetType().FullName + ":" + ex );
			return false;
		}
		return true;
	}

	public void LoadServerData(Dictionary<string, object> values)
	{
		MasterDataFileName.saveMasterDataFile(MasterDataFileName.MASTER_EVOLUTION, ConvertDictionary.GetLine(values));
	}

	private void Add(Data d) {
		if (!highDic.ContainsKey(d.unitId)) {
			highDic.Add(d.unitId, new List<Data>());
		}
		// Example: a row with unitId 10 and evolUnitId 20 goes into highDic[10] and lowDic[20];
		// duplicate rows are all kept.
		highDic[d.unitId].Add(d);
		if (!lowDic.ContainsKey(d.evolUnitId)) {
			lowDic.Add(d.evolUnitId, new List<Data>());
		}
		lowDic[d.evolUnitId].Add(d);
	}

	// id,unitId,info,evolUnitId,itemType,itemId,price,needLevel
	private Data CreateData(string[] values) {
		int		ix	= 0;
		Data	data	= new Data();
		data.id			= int.Parse(values[ix++]);
		data.unitId		= int.Parse(values[ix++]);
		data.info		= values[ix++];
		data.evolUnitId	= int.Parse(values[ix++]);
		data.itemType	= int.Parse(values[ix++]);
		data.itemId		= int.Parse(values[ix++]);
		data.price		= int.Parse(values[ix++]);
		data.needLevel	= int.Parse(values[ix++]);
		return data;
	}

	/// <summary>
	/// 進化先一覧
	/// </summary>
	public List<Data> GetEvolutionUnitList(int unitId) {
		if (highDic.ContainsKey(unitId)) {
			// Returns the stored list itself, so a caller's changes alter the index.
			return highDic[unitId];
		}
		return new List<Data>();
	}

	/// <summary>
	/// 進化元一覧
	/// </summary>
	public List<Data> GetEvolutionUnitListLow(int unitId) {
		if (lowDic.ContainsKey(unitId)) {
			return lowDic[unitId];
		}
		return new List<Data>();
	}

	/// <summary>
	/// 進化可能かどうか（レベル、所持金、素材）
	/// </summary>
	public static bool IsAvailableClassChange(Data data, UnitData _selectUnitData)
	{
		if (_selectUnitData.level.Value < data.needLevel) {
			return false;
		}
		if (UserLegionData.Get().getMoneyHand() < data.price) {
			return false;
		}
		// Item type 0 means no material is needed, so only level and money count.
		if (data.itemType == 0) {
			return true;
		}
		return CheckHasItemStorage(data.itemType, data.itemId);
	}

	/// <summary>
	/// ストレージにアイテムがあるかどうか
	/// </summary>
	public static bool CheckHasItemStorage(int type, int id)
	{
		return ClassChangeMasterData.CheckHasItemStorage(type, id);
	}
}
