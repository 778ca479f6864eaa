/*
 * Keeps integer title-screen parameters in a singleton that is created on first access and stored
 * as one JSON string in PlayerPrefs. The constructor first fills every ParamKey with DEFAULT_PARAM
 * and then lays the saved values over those defaults.
 */
using UnityEngine;
using System.Collections.Generic;

public class TitleLocalSaveData
{
	#region 定数
	public const int	DEFAULT_PARAM = -1;

	//オプション保存ラベル
	private const string SAVE_LABEL = "TitleLocalSaveData";
	#endregion

	//パラメータ格納
	private Dictionary<ParamKey, int> dicParam = new Dictionary<ParamKey, int>();

	//データの定義
	public enum ParamKey
	{
		//プロローグ再生回数
		PROLOG_CNT = 0,
	}

	private static TitleLocalSaveData instance = null;
	public static TitleLocalSaveData Get {
		get {
			if (instance == null) 
				instance = new TitleLocalSaveData();
			return instance;
		}
	}

	private TitleLocalSaveData() {
		//各パラメーター初期化
		InitParam ();

		//ロード
		Load ();
	}

	/// ロード
	public void Load () {
		string savedString = PlayerPrefs.GetString (SAVE_LABEL);

		if (!string.IsNullOrEmpty (savedString)){
			//データを復元する.
			JSONObject	resultJson = new JSONObject (savedString);
			// Saved data holds a count, then fields "key_i" and "value_i" for each entry; missing
			// fields read as 0.
			int num = Util.getIntJsonData (resultJson, "num", 0);
			for (int i = 0 ; i < num ; i++){
				//キー
				ParamKey key = (ParamKey)Util.getIntJsonData (resultJson, "key_" + i, 0);
				int value = Util.getIntJsonData (resultJson, "value_" + i, 0);

				//格納
				dicParam[key] = value;
			}
		}
	}

	//セーブ
	public void Save(){
		//セーブするパラメーター数を取得する.
		JSONObject jsonSavedata = new JSONObject ();
		int num = dicParam.Count;
		jsonSavedata.AddField("num", num);

		int count = 0;
		foreach (var Kvp in dicParam) {
			jsonSavedata.AddField ("key_" + count, (int)Kvp.Key);
			jsonSavedata.AddField ("value_" + count, Kvp.Value);
		}

		//保存
		PlayerPrefs.SetString (SAVE_LABEL, jsonSavedata.print ());
	}

	public int GetParam(ParamKey paramKey){
		// Enum keys always exist after InitParam; only a key that is not an enum value would throw
		// here.
		return dicParam[paramKey];
	}

	public void SetParam( ParamKey paramKey, int param){
		dicParam [paramKey] = param;
	}

	public void AddValueParam( ParamKey paramKey, int addValue = 1, int maxCap = int.MaxValue ){
		//データ初期化
		if (dicParam[paramKey] == DEFAULT_PARAM){
			dicParam[paramKey] = addValue;
			return;
		}

		// The sum is clamped to maxCap, for example 8 + 1 with a cap of 9 gives 9.
		if (dicParam[paramKey] + addValue < maxCap) {
			dicParam[paramKey] += addValue;
		} else {
			dicParam[paramKey] = maxCap;
		}
	}

	//起動時のインスタンスはデフォルトセーブデータでないといけないため
	//このメソッドによる初期化が必要になる
	public void InitParam(){
		// Cleared first so that repeated calls reset to defaults instead of failing on duplicate
		// keys.
		dicParam.Clear();

		foreach (ParamKey type in System.Enum.GetValues(typeof(ParamKey))) {
			dicParam.Add (type, DEFAULT_PARAM);
		}
	}

}
