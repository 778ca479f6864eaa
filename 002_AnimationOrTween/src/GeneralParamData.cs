/*
 * Keeps one int per ParamKey in a singleton, with every key starting at DEFAULT_PARAM.
 * LoadServerData replaces the whole set. GetSendData returns only keys whose values differ from
 * the default, so setting a key back to DEFAULT_PARAM drops it from the next send.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// サーバーが保持する汎用パラメーター。未設定は DEFAULT_PARAM。
/// 状態取得（getGeneralParamFlg）で受け取り、通信のたびにサーバーへ送る。
/// </summary>
public class GeneralParamData
{
	/// <summary>
	/// Value of every unset key; FIRST_STAGE_EXECUTING equals it, so that state is never included
	/// by GetSendData.
	/// </summary>
	public const int DEFAULT_PARAM = -1;
	// 最初のステージ（チュートリアル）実行中
	public const int FIRST_STAGE_EXECUTING = DEFAULT_PARAM;

	private Dictionary<ParamKey, int> dicParam = new Dictionary<ParamKey, int>();

	public enum ParamKey
	{
		AGREE_RULE_CHECK_VER = 0,
		FIRST_STAGE_STATE,
		FIRST_WEAPON_COMP_STATE,
		FIRST_WEAPON_COME,
		ITEM_GET_INDEX,
		ITEM_DELETE_INDEX,
		HUNT_EXEC_COUNT,
		HUNT_GET_MONSTER_CNT,
		HUNT_MONSTER_RANDOM_POINT,
		HUNT_MONSTER_RANDOM_LEFT,
		MENU_UNLOCK_CAMP,
		MENU_UNLOCK_BAR,
		MENU_UNLOCK_BAR_DELIVERY_ADV,
		MENU_UNLOCK_SHOP,
		MENU_UNLOCK_WEAPON,
		MENU_UNLOCK_MONSTER,
		MENU_UNLOCK_CLASS_CHANGE,
		MENU_UNLOCK_JEM_SHOP,
		MENU_UNLOCK_EVENT_QUEST,
		MENU_ALART_SHOP,
		MENU_ALART_WEAPON,
		MENU_ALART_MONSTER,
		MENU_ALART_CLASSCHANGE,
		MENU_ALART_AREA,
		MENU_ALART_CLOUD,
		UNLOCK_CAMP,
		UNLOCK_BAR,
		UNLOCK_SHOP,
		UNLOCK_WEAPON,
		UNLOCK_MONSTER,
		UNLOCK_CLASS_CHANGE,
		UNLOCK_JEM_SHOP,
		OLD_DATA_FLG,
	}

	private static GeneralParamData instance = null;
	public static GeneralParamData Get {
		get {
			if(instance == null) {
				instance = new GeneralParamData();
			}
			return instance;
		}
	}

	private GeneralParamData() {
		InitParam();
	}

	public void InitParam() {
		dicParam.Clear();
		// Adds every enum member, so GetParam finds each key after construction or reset.
		foreach(ParamKey key in System.Enum.GetValues(typeof(ParamKey))) {
			dicParam.Add(key, DEFAULT_PARAM);
		}
	}

	public int GetParam(ParamKey paramKey) {
		return dicParam[paramKey];
	}

	public void SetParam(ParamKey paramKey, int param) {
		dicParam[paramKey] = param;
	}

	// サーバーから受け取った値を反映（キーはParamKeyの番号）
	public void LoadServerData(Dictionary<string, object> values) {
		// Keys missing from the server data go back to DEFAULT_PARAM. Each key must be the decimal
		// enum number and each value an integer string, so "1" sets FIRST_STAGE_STATE.
		InitParam();
		foreach(KeyValuePair<string, object> pair in values) {
			dicParam[(ParamKey)int.Parse(pair.Key)] = int.Parse(pair.Value.ToString());
		}
	}

	// サーバーへ送る値
	public Dictionary<string, object> GetSendData() {
		Dictionary<string, object> values = new Dictionary<string, object>();
		foreach(KeyValuePair<ParamKey, int> pair in dicParam) {
			if(pair.Value != DEFAULT_PARAM) {
				// Both the key number and the value are sent as strings.
				values.Add(((int)pair.Key).ToString(), pair.Value.ToString());
			}
		}
		return values;
	}
}
