/*
 * Keeps big-news entries in a lazily created singleton and tracks which news ids the player has
 * read. On first access it restores the read ids from PlayerPrefs, then fills an id-keyed
 * dictionary from a comma-separated text asset, keeping only rows open at that moment.
 * LoadServerData can later replace the dictionary with server rows. GetOpenBigNewsList filters by
 * date again each time it is called. Marking an item read appends its id and rewrites the whole
 * list to PlayerPrefs at once.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// CSVエディタ 2016/12/09　作成
/// </summary>
public class BigNewsMasterData {
	//-------------------------------------------------------------
	// 変数宣言
	//-------------------------------------------------------------
	// CSVファイル
	private	const	string	DATA_FILE_NAME	= "bigNews";
	/// <summary>
	/// 既読保存用セーブデータのキー
	/// </summary>
	private const string SAVE_LABEL = "BIG_NEWS_MASTER_SAVE_DATA";
	/// <summary>
	/// 既読データ保存用のセーブデータのバージョン
	/// </summary>
	private const string SAVE_VERSION = "1";
	/// <summary>
	/// Shared singleton, created and filled only through Get.
	/// </summary>
	private static BigNewsMasterData	instance;

	/// <summary>
	/// Keyed by news id; Add throws on a repeated id, so ids must be unique in both the text asset
	/// and the server data.
	/// </summary>
	private	Dictionary<int, Data>	dic;
	/// <summary>
	/// 既読ニュース
	/// </summary>
	private List<int> saveIdList = new List<int>();

	//-------------------------------------------------------------
	//　CSVから読み込んだデータ
	//-------------------------------------------------------------
	public class Data
	{
		public	int		id;
		/// <summary>
		/// リンク先
		/// </summary>
		public	string	viewUrl;
		/// <summary>
		/// 開始日時
		/// </summary>
		public	DateTime	opneDate;
		/// <summary>
		/// 終了日時
		/// </summary>
		public	DateTime	closeDate;
		/// <summary>
		/// 表示順
		/// </summary>
		public	int		sortOrder;
	}

	//-------------------------------------------------------------
	// インスタンスの取得
	//-------------------------------------------------------------
	public static BigNewsMasterData	Get{
		get{
			if( instance == null ){
				instance	= new BigNewsMasterData();
				// Read ids are restored before the master rows; the two loads fill separate
				// fields.
				instance.LoadSaveData();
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

		// CompareTo returning 0 means the state equals NO; the dictionary then stays empty and no
		// asset is read.
		if (GlobalData.Get().developMstDataLoadState.CompareTo(GlobalData.DevelopMstDataLoadState.NO) == 0)
		{
			return;
		}

		// アセットバンドル有無
		TextAsset	text	= AssetBundleManager.instance.LoadResource<TextAsset>("Data", DATA_FILE_NAME, ".txt", true);
		if( text == null ){ return; }

		// 現在時刻
		DateTime now = DateTime.Now;

		// 読み込み
		StringReader	reader	= new StringReader( text.text );

		string	line;

		while( (line = reader.ReadLine()) != null ){
			// Reading stops at the first empty line, so any rows after it are ignored.
			if( line.Length == 0 ){ break; }
			string[]	values	= line.Split(',');
	
			// データ作成
			Data	data	= CreateData( values );
			// Rows whose open/close window excludes the load time are skipped next and dropped for
			// good, so an entry that opens later in the session stays absent until the data is
			// loaded again.
			if( data == null ){ continue; }

			// 現在時刻と照らし合わせ開始と終了の間に含まれているか
			if(data.opneDate > now || data.closeDate < now) { continue; }

			// 登録
			this.dic.Add( data.id, data );
		}

		reader.Close();
	}//Load()

	
	//通信
	public void LoadServerData(Dictionary<string, object> values)
	{
		// In LOCAL state server data is ignored and the asset rows stay.
		if (GlobalData.Get().developMstDataLoadState.CompareTo(GlobalData.DevelopMstDataLoadState.LOCAL) == 0)
		{
			return;
		}

		if(dic == null) {
			dic = new Dictionary<int, Data>();
		} else { 
			// Server rows fully replace what Load kept; no date filter is applied here, so
			// GetOpenBigNewsList does the filtering at query time.
			dic.Clear();
		}

		foreach (var item in values)
		{
			var data = (Dictionary<string, object>)item.Value;

			Data d = new BigNewsMasterData.Data();

			// Each value must be a string; a bad cast or parse throws and leaves the dictionary
			// partly filled.
			d.id = int.Parse((string)data["id"]);
			d.viewUrl = (string)data["view_url"];
			d.opneDate = DateTime.Parse((string)data["open_date"]);
			d.closeDate = DateTime.Parse((string)data["close_date"]);
			d.sortOrder = int.Parse((string)data["sort_order"]);

			dic.Add(d.id, d);
		}

	}

	/// <summary>
	/// マスターデータを作成
	/// </summary>
	/// <param name="values"> マスターデータの配列 </param>
	/// <returns> マスターデータ </returns>
	private Data CreateData( string[] values ){
		Data	data	= new Data();
		// Columns are 0 id, 1 url, 2 open date, 3 close date, 4 skipped, 5 sort order; a row with
		// fewer than six fields throws, and the url cannot contain a comma.
		int ix = 0;

		data.id				= int.Parse(values[ix++]);
		data.viewUrl		= values[ix++];
		data.opneDate		= DateTime.Parse(values[ix++]);
		data.closeDate		= DateTime.Parse(values[ix++]);
		// 注釈
		ix++;
		data.sortOrder		= int.Parse(values[ix++]);

		return data;
	}

	/// <summary>
	/// 既読フラグ取得
	/// </summary>
	public bool CheckReadFlg(int id) {
		return saveIdList.Contains(id);
	}

	/// <summary>
	/// 既読フラグ保存
	/// </summary>
	public void SaveReadFlg(int id) {
		// Saving only for a new id avoids rewriting PlayerPrefs on repeat reads.
		if(!saveIdList.Contains(id)) { 
			saveIdList.Add(id);
			SaveSaveData();
		}
	}

	/// <summary>
	/// デバッグ初期化
	/// </summary>
	public void DebugInit() {
		// Writing the empty list makes every item read as unread again.
		saveIdList.Clear();
		SaveSaveData();
	}

	/// <summary>
	/// セーブデータ読み込み
	/// </summary>
	private void LoadSaveData()
	{
		saveIdList.Clear();

		// The key joins label and version, giving "BIG_NEWS_MASTER_SAVE_DATA_1"; a different
		// SAVE_VERSION would read and write a separate key.
		var keyName = SAVE_LABEL + "_" + SAVE_VERSION;
		var json_str = PlayerPrefs.GetString(keyName);

		if (!string.IsNullOrEmpty(json_str))
		{
			JSONObject jsonobj = new JSONObject(json_str);

			// num says how many id_N fields to read, with 0 passed as the fallback; repeated ids
			// are added once.
			int num = Util.getIntJsonData(jsonobj, "num", 0);
			for (int i = 0; i < num; i++)
			{
				int id = Util.getIntJsonData(jsonobj, "id_" + i, 0);
				if(!saveIdList.Contains(id)) { 
					saveIdList.Add(id);
				}
			}
		}
	}
	/// <summary>
	/// セーブデータ保存
	/// </summary>
	private void SaveSaveData() {
		JSONObject jsonobj = new JSONObject();

		var keyName = SAVE_LABEL + "_" + SAVE_VERSION;

		// Read ids [5, 9] are stored as num 2, id_0 5, id_1 9, the layout LoadSaveData reads back.
		jsonobj.AddField("num", saveIdList.Count);
		for (int i = 0; i < saveIdList.Count; i++) {
			jsonobj.AddField("id_" + i, saveIdList[i]);
		}

		// セーブに使用するKey
		PlayerPrefs.SetString(keyName, jsonobj.print());
	}

	/// <summary>
	/// ビッグニュースリスト取得
	/// </summary>
	public List<Data> GetOpenBigNewsList() {
		List<Data> retList = new List<Data>();

		// 現在時刻
		DateTime now = DateTime.Now;
		// Both bounds are inclusive; results follow dictionary enumeration order, not sortOrder.
		foreach (var d in dic.Values)
		{
			if(d.opneDate <= now && now <= d.closeDate) { 
				retList.Add(d);
			}
		}

		return retList;
	}
}
