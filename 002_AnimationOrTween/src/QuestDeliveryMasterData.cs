/*
 * Loads delivery request master records and indexes them two ways: by id, and grouped into lists
 * by setIndex. Records come either from a comma-separated text asset, read once when Get is first
 * used, or from server dictionaries passed to LoadServerData, which replaces whatever was loaded
 * before. The query methods read only these two maps, plus the player's storage and money from
 * UserLegionData. They count requests not yet delivered and check whether each request's up to
 * three delivery items are held in the required amounts.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// クエスト:配達依頼マスターデータ
/// </summary>
public class QuestDeliveryMasterData
{
	/// <summary>
	/// Data ファイル名
	/// </summary>
	private const string		DATA_FILE_NAME						= "questDelivery";
	
	/// <summary>
	/// Resources キャッシュ： キー
	/// </summary>
	private const string		MST_DATA_NAME					    = "Mst" + "DataQuestDelivery";

    /// <summary>
    /// 唯一のインスタンス.
    /// </summary>
    private static QuestDeliveryMasterData instance			= null;
	/// <summary>
	/// 唯一のインスタンスプロパティ.
	/// </summary>
	/// <value>
	/// The instance.
	/// </value>
	public static QuestDeliveryMasterData				Get{
		// The first access creates the instance and runs Load once. Later accesses reuse it even
		// if Load left the maps empty, so refreshing the contents goes through LoadServerData.
		get{
			if(instance==null){
				instance = new QuestDeliveryMasterData();
				instance.Load();
			}
			return instance;
		}
	}

	/// <summary>
	/// index、data内容Mapを作成
	/// </summary>
	private Dictionary<int, Data>					dic = new Dictionary<int, Data>();
	/// <summary>
	/// dicSetIndexList、キャッシュデータ
	/// </summary>
	private Dictionary<int, List<Data>>				dicSetIndexList = new Dictionary<int, List<Data>>();


	/// <summary>
	/// コンストラクタ
	/// </summary>
	public QuestDeliveryMasterData(){
	}

	/// <summary>
	/// QuestDeliveryの情報を呼び出し
	/// </summary>
	private void Load()
	{
		// In the LOCAL develop state no asset is read, and both maps stay empty until
		// LoadServerData fills them.
		if(GlobalData.Get().developMstDataLoadState==GlobalData.DevelopMstDataLoadState.LOCAL){
			return;
		}

		dic.Clear();
		dicSetIndexList.Clear();

        // A missing asset leaves both maps empty instead of throwing, so lookups by id then fail.
        TextAsset textDt = AssetBundleManager.instance.LoadResource<TextAsset>("Data", DATA_FILE_NAME, ".txt");
        if (textDt == null)
		{
			return;
		}
		StringReader sr = new StringReader(textDt.text);

		// ファイルの終端まで繰り返す
		while (sr.Peek () > -1)
		{
			// Reading stops at the first empty line, so any rows after a blank line are ignored
			// even if more text follows.
			string line = sr.ReadLine ();
			// 空行の場合はここで終了
			if (line.Length == 0) { break; }

			// This is a plain comma split with no quoting, so a comma inside a title or detail
			// shifts every later column. The column order must match CreateData.
			string[] values = line.Split (',');
			
			Data data = this.CreateData(values);

			if( data == null) { continue; }
			
			// Dictionary.Add throws on a repeated id, which ends the load partway through with the
			// earlier rows kept.
			dic.Add(data.id, data);

			// The group list is created the first time a setIndex is seen, and rows keep their
			// file order within each group.
			if (!dicSetIndexList.ContainsKey (data.setIndex)) {
				dicSetIndexList.Add (data.setIndex, new List<Data>());
			}
			dicSetIndexList[data.setIndex].Add (data);
		}
		
		// ストリームを閉じる
		sr.Close ();
	}


	/// <summary>
	/// QuestDeliveryの情報を呼び出し.
	/// </summary>
	/// <param name="values">Values.</param>
	public void LoadServerData(Dictionary<string,object> values )
	{
		// Both indexes are cleared so the server set fully replaces the file set. The outer keys
		// of values are not used. Each value must be a string-to-object dictionary whose fields
		// are all strings.
		dic.Clear();
		dicSetIndexList.Clear();

		// サーバーデータを全件繰り返す
		foreach( KeyValuePair<string, object> item in values )
		{
			Dictionary<string, object> tt = (Dictionary<string, object>)item.Value;
			Data data = new Data();

			// A missing key throws KeyNotFoundException and a non-string value throws
			// InvalidCastException. Unlike CreateData, title and detail keep any '@' as it is, and
			// userDeliveryCount comes from the server.
			data.id = int.Parse( (string)tt["id"] );
			data.setIndex =  int.Parse( (string)tt["set_index"] );
			data.title = (string)tt["title"];
			data.detail = (string)tt["detail"];
			data.rewardItemType = int.Parse( (string)tt["reward_item_type"] );
			data.rewardItemId = int.Parse( (string)tt["reward_item_id"] );
			data.rewardItemNum = int.Parse( (string)tt["reward_item_num"] );
			data.deliveryItem1Type = int.Parse( (string)tt["delivery_item_1_type"] );
			data.deliveryItem1Id = int.Parse( (string)tt["delivery_item_1_id"] );
			data.deliveryItem1Num = int.Parse( (string)tt["delivery_item_1_num"] );
			data.deliveryItem2Type = int.Parse( (string)tt["delivery_item_2_type"] );
			data.deliveryItem2Id = int.Parse( (string)tt["delivery_item_2_id"] );
			data.deliveryItem2Num = int.Parse( (string)tt["delivery_item_2_num"] );
			data.deliveryItem3Type = int.Parse( (string)tt["delivery_item_3_type"] );
			data.deliveryItem3Id = int.Parse( (string)tt["delivery_item_3_id"] );
			data.deliveryItem3Num = int.Parse( (string)tt["delivery_item_3_num"] );
			data.userDeliveryCount = int.Parse( (string)tt["user_delivery_count"] );

			dic.Add(data.id, data);

			if (!dicSetIndexList.ContainsKey (data.setIndex)) {
				dicSetIndexList.Add (data.setIndex, new List<Data>());
			}
			dicSetIndexList[data.setIndex].Add (data);
		}
	}


	/// <summary>
	/// 配列情報をデータクラスに変換
	/// </summary>
	/// <returns>The data.</returns>
	/// <param name="values">Values.</param>
	private Data CreateData(string[] values)
	{
		// wk walks 16 columns in fixed order: id, setIndex, title, detail, reward type/id/num,
		// then three delivery type/id/num triples. A short row throws IndexOutOfRangeException,
		// and extra columns are ignored.
		int wk = 0;
		Data data = new Data ();
		
		data.id = int.Parse (values [wk++]);
		data.setIndex = int.Parse (values [wk++]);
		// An '@' in the file becomes a line break, so "Line1@Line2" is shown on two lines.
		data.title = values [wk++].Replace ('@', '\n');
		data.detail = values [wk++].Replace ('@', '\n');
		data.rewardItemType = int.Parse (values [wk++]);
		data.rewardItemId = int.Parse (values [wk++]);
		data.rewardItemNum = int.Parse (values [wk++]);
		data.deliveryItem1Type = int.Parse (values [wk++]);
		data.deliveryItem1Id = int.Parse (values [wk++]);
		data.deliveryItem1Num = int.Parse (values [wk++]);
		data.deliveryItem2Type = int.Parse (values [wk++]);
		data.deliveryItem2Id = int.Parse (values [wk++]);
		data.deliveryItem2Num = int.Parse (values [wk++]);
		data.deliveryItem3Type = int.Parse (values [wk++]);
		data.deliveryItem3Id = int.Parse (values [wk++]);
		data.deliveryItem3Num = int.Parse (values [wk++]);
		// File rows carry no per-user count, so every request read here starts at 0 and is counted
		// by GetNoneClearNum.
		data.userDeliveryCount = 0;
		
		return data;
	}

	/// <summary>
	/// 指定のIDのデータを返す.
	/// </summary>
	/// <returns>The data.</returns>
	/// <param name="id">Identifier.</param>
	public Data GetData(int id) {
		// The indexer throws KeyNotFoundException for an unknown id. CheckCanDelivery(int) checks
		// the key first instead.
		return dic[id];
	}

	/// <summary>
	/// 対象の配達依頼リストを返す.
	/// </summary>
	/// <returns>配達依頼リスト.</returns>
	/// <param name="setIndex">Set index.</param>
	public List<Data> GetSetIndexList( int setIndex ){
		// The stored list itself is returned, so changes a caller makes show up in later calls. An
		// unknown setIndex gets a new empty list that is not stored.
		if (dicSetIndexList.ContainsKey (setIndex)) {
			return dicSetIndexList [setIndex];
		}
		return new List<Data> ();
	}

	/// <summary>
	/// 配達依頼リストを返す.
	/// </summary>
	/// <returns>配達依頼リスト.</returns>
	public List<Data> GetSetIndexList( ){
		// All groups are flattened into a new list, in the dictionary's enumeration order and then
		// row order within each group.
		List<Data> ret = new List<Data> ();

		foreach (List<Data> l in dicSetIndexList.Values) {
			ret.AddRange (l);
		}

		return ret;
	}

	/// <summary>
	/// 未納品の配達依頼数を返す.
	/// </summary>
	/// <returns>未納品の配達依頼数.</returns>
	public int GetNoneClearNum( ){
		// Counts every request across all groups whose userDeliveryCount is 0.
		int ret = 0;

		List<Data> list = GetSetIndexList ();

		foreach (Data d in list) {
			if (d.userDeliveryCount == 0) {
				ret++;
			}
		}

		return ret;
	}

	/// <summary>
	/// 対象の依頼に対して現在所持しているアイテム数を返す
	/// </summary>
	/// <param name="id">配達依頼ID</param>
	/// <returns>納品アイテムごとの所持数</returns>
	public List<int> GetHasDeliveryNum(int id){
		// Slots 0 to 2 match delivery items 1 to 3. An unknown id throws through GetData.
		Data delivery = GetData (id);

		List<int> ret = new List<int> ();
		ret.Add (0);
		ret.Add (0);
		ret.Add (0);

		List<ItemData> itemList = UserLegionData.Get().getStorageItemList();
		
		// Each matching storage entry adds one, not the entry's quantity. For example, two entries
		// matching item 1 give ret[0] = 2.
		foreach(ItemData item in itemList){
			if (delivery.deliveryItem1Type == item.type && delivery.deliveryItem1Id == item.id) {
				ret [0]++;
			}
			if (delivery.deliveryItem2Type == item.type && delivery.deliveryItem2Id == item.id) {
				ret [1]++;
			}
			if (delivery.deliveryItem3Type == item.type && delivery.deliveryItem3Id == item.id) {
				ret [2]++;
			}
		}

		// For type 3 or 4 the slot count is replaced by getMoneyHand or getChargeMoneyHand
		// respectively, overwriting any storage match counted above.
		if (delivery.deliveryItem1Type == 3) {
			ret [0] = UserLegionData.Get().getMoneyHand ();
		}
		if (delivery.deliveryItem2Type == 3) {
			ret [1] = UserLegionData.Get().getMoneyHand ();
		}
		if (delivery.deliveryItem3Type == 3) {
			ret [2] = UserLegionData.Get().getMoneyHand ();
		}
		if (delivery.deliveryItem1Type == 4) {
			ret [0] = UserLegionData.Get().getChargeMoneyHand ();
		}
		if (delivery.deliveryItem2Type == 4) {
			ret [1] = UserLegionData.Get().getChargeMoneyHand ();
		}
		if (delivery.deliveryItem3Type == 4) {
			ret [2] = UserLegionData.Get().getChargeMoneyHand ();
		}

		return ret;
	}

	/// <summary>
	/// 対象の依頼に対して納品可能か確認を行う
	/// </summary>
	/// <param name="id">配達依頼ID</param>
	/// <param name="hasMap">アイテム数Map</param>
	/// <returns>納品可能ならtrue.</returns>
	public bool CheckCanDelivery(int id, Dictionary<int, Dictionary<int, int>> hasMap=null){
		// An unknown id returns false instead of throwing.
		if (!dic.ContainsKey (id)) {
			return false;
		}

		Data delivery = dic [id];
	
		return CheckCanDelivery (delivery, hasMap);
	}

	/// <summary>
	/// 対象の依頼に対して納品可能か確認を行う
	/// </summary>
	/// <param name="delivery">配達依頼マスターデータ</param>
	/// <param name="hasMap">アイテム数Map</param>
	/// <returns>納品可能ならtrue.</returns>
	public bool CheckCanDelivery(QuestDeliveryMasterData.Data delivery, Dictionary<int, Dictionary<int, int>> hasMap=null){
		
		// With no map supplied, a fresh one is built from storage on every call. GetCanDeliveryNum
		// builds one and passes it in to reuse it.
		if (hasMap == null) {
			hasMap = UserLegionData.Get ().getStorageHasNumMap();
		}

		bool check = true;

		// A slot with type 0 counts as unused and passes. Otherwise hasMap[type][id] must exist
		// and be at least the required number. For example, needing 3 of type 2 id 10 while the
		// map holds 2 gives false. The && chain stops before indexing a missing key.
		if (delivery.deliveryItem1Type != 0) {
			check = check && hasMap.ContainsKey (delivery.deliveryItem1Type) 
				&& hasMap [delivery.deliveryItem1Type].ContainsKey (delivery.deliveryItem1Id) 
				&& hasMap [delivery.deliveryItem1Type] [delivery.deliveryItem1Id] >= delivery.deliveryItem1Num;
		}
		if (delivery.deliveryItem2Type != 0) {
			check = check && hasMap.ContainsKey (delivery.deliveryItem2Type) 
				&& hasMap [delivery.deliveryItem2Type].ContainsKey (delivery.deliveryItem2Id) 
				&& hasMap [delivery.deliveryItem2Type] [delivery.deliveryItem2Id] >= delivery.deliveryItem2Num;
		}
		if (delivery.deliveryItem3Type != 0) {
			check = check && hasMap.ContainsKey (delivery.deliveryItem3Type) 
				&& hasMap [delivery.deliveryItem3Type].ContainsKey (delivery.deliveryItem3Id) 
				&& hasMap [delivery.deliveryItem3Type] [delivery.deliveryItem3Id] >= delivery.deliveryItem3Num;
		}

		return check;
	}

	/// <summary>
	/// 配達可能な依頼数を返す.
	/// </summary>
	/// <returns>配達可能な依頼数.</returns>
	public int GetCanDeliveryNum(){
		int ret = 0;

		List<Data> list = GetSetIndexList();

		// 便宜上 納品処理は１件ごとだが はじめにアイテムList取得してMap化して全件チェックを行う
		Dictionary<int, Dictionary<int, int>> hasMap = UserLegionData.Get().getStorageHasNumMap();

		foreach (Data d in list) {
            if (CheckCanDelivery(d, hasMap))
            {
                ret++;
            }
		}

		return ret;
	}


	/// <summary>
	/// 配達依頼のマスターデータ
	/// </summary>
	public class Data
	{
		/// <summary>
		/// 配達依頼ID
		/// </summary>
		public int id;
		/// <summary>
		/// まとめてID
		/// </summary>
		public int setIndex;
		/// <summary>
		/// タイトル
		/// </summary>
		public string title;
		/// <summary>
		/// 詳細
		/// </summary>
		public string detail;
		/// <summary>
		/// 報酬アイテム種別
		/// </summary>
		public int rewardItemType;
		/// <summary>
		/// 報酬アイテムID
		/// </summary>
		public int rewardItemId;
		/// <summary>
		/// 報酬アイテム個数
		/// </summary>
		public int rewardItemNum;
		/// <summary>
		/// 納品アイテム1種別
		/// </summary>
		public int deliveryItem1Type;
		/// <summary>
		/// 納品アイテム1のID
		/// </summary>
		public int deliveryItem1Id;
		/// <summary>
		/// 納品アイテム1の個数
		/// </summary>
		public int deliveryItem1Num;
		/// <summary>
		/// 納品アイテム2種別
		/// </summary>
		public int deliveryItem2Type;
		/// <summary>
		/// 納品アイテム2のID
		/// </summary>
		public int deliveryItem2Id;
		/// <summary>
		/// 納品アイテム2の個数
		/// </summary>
		public int deliveryItem2Num;
		/// <summary>
		/// 納品アイテム3種別
		/// </summary>
		public int deliveryItem3Type;
		/// <summary>
		/// 納品アイテム3のID
		/// </summary>
		public int deliveryItem3Id;
		/// <summary>
		/// 納品アイテム3の個数
		/// </summary>
		public int deliveryItem3Num;
		/// <summary>
		/// ユーザー納品回数
		/// </summary>
		public int userDeliveryCount;
	}
}
