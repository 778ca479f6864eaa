/*
 * Defines command codes 0 to 69, each with the same value as the matching MapEventDefine constant,
 * and a 70-entry paramNumber table in code order. Some entries differ from MapEventDefine's table.
 * Codes 20, 21 and 22 hold 8, 7 and 5 instead of 9, 8 and 6. Code 28 holds 2 instead of 5, codes
 * 37 and 38 hold 4 and 3 instead of 8 and 7, code 61 holds 9 instead of 6, and code 66 holds 1
 * instead of 2.
 */
using UnityEngine;

/// <summary>
/// The same code can give a different number here than in MapEventDefine, for example
/// paramNumber[28] is 2 here and 5 there, so the two tables cannot be swapped for each other.
/// </summary>
public class MapEventDefine_ver11 
{
	// CameraManager（カメラ制御）
	public const int CAMERA_POS_SET = 0;			
	public const int CAMERA_MOVE_MAP = 1;			
	public const int CAMERA_MOVE_PC = 2;			
	public const int CAMERA_MOVE_NPC = 3;
	public const int CAMERA_POS_SAVE = 4;
	public const int CAMERA_BACK = 5;
	
	// UnitManager（ユニット制御）
	public const int UNIT_MOVE_AREA_SET = 6;
	public const int UNIT_INIT_SET = 7;
	public const int PHASE_UNIT_SELECT_START = 8;
	public const int WAIT_TURN = 9;
	public const int WAIT_TIME = 10;
	public const int WAIT_ADV_EVENT = 11;
	/// <summary>
	/// Codes 12, 13 and 14 have table entries of 0, the only zeros in the unit block of
	/// paramNumber.
	/// </summary>
	public const int WAIT_UNIT_SET_EFFECT = 12;
	public const int WAIT_ENEMY_DESTROY = 13;
	public const int WAIT_WIN_CONDTION_END = 14;
	public const int ENEMY_SPAWN_SET = 15;
	public const int ENEMY_AI_SEARCH_AREA_SET = 16;
	public const int ENEMY_AI_SEARCH_AREA_CLEAR = 17;
	public const int ENEMY_AI_SET = 18;
	// ステータス・セット
	public const int UNIT_SET_STAGE_DATA = 19;
	public const int UNIT_SET_MASTER_DATA = 20;
	public const int UNIT_SET_RANDOM = 21;
	// ユニット移動
	public const int UNIT_MOVE = 22;
	// エフェクトを設定して演出開始
	public const int UNIT_EFFECT = 23;
	// 出現待機
	public const int UNIT_DEAD = 24;
	// HPを調整するだけ
	public const int UNIT_SET_HP = 25;
	
	// 会話イベント発生
	public const int ADV_EVENT_START = 26;			// 会話イベントを開始する。
	public const int ADV_EVENT_TALK = 27;			// 会話イベントの立ち絵セリフ表示。
	public const int ADV_EVENT_PERSUASION = 28;		// 説得会話を表示。
	public const int ADV_EVENT_CALL_PC = 29;		// PC呼び出し表示。
	public const int ADV_EVENT_DESTINATION_PC = 30;	// PC退避会話。
	public const int ADV_EVENT_DESTINATION_NPC = 31;// 敵退避会話。
	public const int ADV_EVENT_DEAD_NPC = 32;		// 敵死亡会話。
	public const int ADV_EVENT_REWARD_ITEM = 33;	// アイテム入手。
	public const int ADV_EVENT_REWARD_PC = 34;		// PCの入手経験値。
	public const int ADV_EVENT_REWARD_NPC = 35;		// 敵の入手経験値。
	public const int ADV_EVENT_TETTAI_NPC = 36;		// 停滞ユニット会話。
	
	// オブジェクト発生
	public const int MAP_CHEST_SET = 37;					// 宝箱を出現させる。
	public const int MAP_TREASURE_SET = 38;					// 宝が入れ替わる。
	public const int MAP_STEPS_SET = 39;					// 足場が入れ替わる。
	public const int MAP_OBJECT_SET =40;					// マップオブジェクトを生成する。
	public const int MAP_OBJECT_DELETE = 41;				// マップオブジェクトを削除する。
	
	// 停滞イベント（7-1）
	public const int TETTAI_START = 42;							// 停滞イベント開始
	public const int TETTAI_SET_ID = 43;						// 停滞イベント番号設定
	public const int TETTAI_SET_ALL_ZIGUN = 44;					// ちぐさ全員が同じ座標になると進行
	public const int TETTAI_SET_ALL_YUGUN = 45;					// 遊軍ユニット全部が同じ座標になると進行
	public const int TETTAI_SET_ALL_ENEMY = 46;					// 敵ユニット全部が同じ座標になると進行
	public const int TETTAI_SET_ALL_OTHER = 47;					// 味方と敵ユニット全部が同じ座標になると進行
	
	// 勝利／敗北条件
	public const int END_CON_DRAW = 48;							// 引き分け
	public const int END_CON_CLEAR = 49;						// クリアー条件
	public const int END_CON_WIN_TARGET_SET = 50; 				// 勝利条件NPC指定(討伐)
	public const int END_CON_WIN_ARRIVE_SET = 51;				// 勝利条件NPC指定(退避)
	public const int END_CON_WIN_STEPS = 52;					// 勝利条件歩数指定
	public const int END_CON_WIN_TURN = 53;						// 勝利条件ターン経過
	
	public const int END_CON_LOSE_TARGET_SET = 54;				// 敗北条件NPC指定(討伐)
	public const int END_CON_LOSE_ARRIVE_SET = 55;				// 敗北条件NPC指定(退避)
	public const int END_CON_LOSE_TURN = 56;					// 敗北条件ターン経過

	public const int END_CON_WIN_STRING = 57;					// 勝利着地点
	public const int END_CON_LOSE_STRING = 58;					// 敗北着地点

	// フェイズ制御
	public const int STAGE_START = 59;							// ステージ開始
	public const int RESULT_START = 60;							// 結果画面へ
	/// <summary>
	/// Its entry, paramNumber[61], is 9, the largest number in this table.
	/// </summary>
	public const int BATTLE_START = 61;							// 自動部戦闘前演出
	
	// サウンド
	public const int SOUND_SET = 62;							// サウンド
	public const int SOUND_STOP = 63;							// サウンド停止
	public const int SOUND_BATTLE_OFF = 64;						// 戦闘演出オフ
	public const int SOUND_BATTLE_BGM_SET = 65;					// 戦闘演出ＢＧＭ変更
	
	// その他
	public const int ASSIST_MES_SET = 66;						// 補助メッセージ
	public const int SCRIPT_END = 67;							// 終了設定

	public const int SCREEN_FADE_IN = 68;						// フェードＩＮ
	/// <summary>
	/// This is the highest code, 69, and the table ends with its entry, 2, so the array length is
	/// one more than this value.
	/// </summary>
	public const int SCREEN_FADE_OUT = 69;						// フェードＯＵＴ

	/// <summary>
	/// An entry's position equals its code: the blocks hold 6, 20, 11, 5, 6, 11, 3, 4, 2 and 2
	/// numbers, which reach index 69.
	/// </summary>
	public static int [] paramNumber = new int []{	// パラメータの数

		// カメラ制御コマンド
		2	,3	,2	,2	,0	,1	,
		// ユニット制御コマンド
		4	,4	,1	,1	,1	,1	,0	,0	,0	,8	,5	,1	,2	,5	,8	,7	,5	,2	,1	,2	,
		// 会話イベント発生
		1	,5	,2	,6	,6	,4	,5	,2	,2	,2	,2	,
		// マップオブジェクト制御（６－１）
		4	,3	,3	,4	,1	,
		// 停滞イベント
		0	,1	,0	,0	,0	,0	,
		// ゲーム勝敗条件
		0	,0	,1	,5	,1	,1	,1	,5	,1	,1	,1	,
		// フェイズ制御
		0	,0	,9	,
		// サウンド制御
		1	,0	,0	,2	,
		// その他
		1	,0	,
		// フェード
		2	,2
		};

}
