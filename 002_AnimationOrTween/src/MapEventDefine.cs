/*
 * Defines the integer command codes of the map event script together with a table, paramNumber,
 * that holds one number per code. Every value from 0 to 193 is used by exactly one constant, with
 * no gaps and no repeats. paramNumber lists its entries in numeric code order, so a code can index
 * the table directly. The constants are grouped by topic, but some codes are declared out of
 * numeric sequence, such as 75, 76, 78 and 118 under the unit commands. Their table entries sit in
 * later blocks of the array, not in the block named after their group.
 */
using UnityEngine;

/// <summary>
/// Holds only constants and one static array that is read by position. A new code therefore has to
/// take the next free value, 194, and append its entry at the end of paramNumber. Reusing or
/// renumbering a value would shift which entry every later code reads.
/// </summary>
public class MapEventDefine 
{
	// ##################################################
	// カメラ制御コマンド
	// ##################################################

	// カメラ設定
	public const int CAMERA_POS_SET = 0;
	// カメラ移動（マップ中心）
	public const int CAMERA_MOVE_MAP = 1;
	// カメラ移動（主人公）
	public const int CAMERA_MOVE_PC = 2;
	// カメラ移動（敵）
	public const int CAMERA_MOVE_NPC = 3;
	// カメラ位置保存
	public const int CAMERA_POS_SAVE = 4;
	// カメラ戻し
	public const int CAMERA_BACK = 5;

	// ##################################################
	// ユニット制御コマンド
	// ##################################################

	// ユニット行動可能範囲設定
	public const int UNIT_MOVE_AREA_SET = 6;
	// ユニット出撃エリア設定
	public const int UNIT_INIT_SET = 7;
	// フェイズ　ユニット選択前半フローを開始
	public const int PHASE_UNIT_SELECT_START = 8;
	// ターン待機
	public const int WAIT_TURN = 9;
	// 時間待機
	public const int WAIT_TIME = 10;
	// イベント待機
	public const int WAIT_ADV_EVENT = 11;
	// 単体演出待機
	public const int WAIT_UNIT_SET_EFFECT = 12;
	// 雑魚がすべて消滅するまで待機
	public const int WAIT_ENEMY_DESTROY = 13;
	// 勝利条件達成するまで待機
	public const int WAIT_WIN_CONDTION_END = 14;
	// 敵のスポーンを設定
	public const int ENEMY_SPAWN_SET = 15;
	// 敵のAIが内部のターゲットを探すエリアを設定
	public const int ENEMY_AI_SEARCH_AREA_SET = 16;
	// 敵のAIが内部のターゲットを探すエリアクリア
	public const int ENEMY_AI_SEARCH_AREA_CLEAR = 17;
	// 敵のAI設定
	public const int ENEMY_AI_SET = 18;
	// ユニットにステージステータスを設定
	public const int UNIT_SET_STAGE_DATA = 19;
	// ユニットにマスターステータスを設定
	public const int UNIT_SET_MASTER_DATA = 20;
	// ユニットにレベルを設定
	public const int UNIT_SET_RANDOM = 21;
	// ユニットワープ
	public const int UNIT_MOVE = 22;
	// ユニットエフェクト
	public const int UNIT_EFFECT = 23;
	// 出現待機
	public const int UNIT_DEAD = 24;
	// ユニットHP設定
	public const int UNIT_SET_HP = 25;
	// ユニット座標設定（自由座標）
	public const int UNIT_FREE_SET_POSITION = 75;
	// ユニット移動（自由座標）
	public const int UNIT_FREE_MOVE = 76;
	// ユニットアイテム設定
	public const int UNIT_ITEM_SET = 78;
	// 出撃条件設定
	public const int UNIT_SORTIE_CONDITION_SET = 118;

	// ##################################################
	// 会話イベント発生コマンド
	// ##################################################

	// 会話イベント開始
	public const int ADV_EVENT_START = 26;
	// 会話イベント会話
	public const int ADV_EVENT_TALK = 27;
	// 説得会話表示
	public const int ADV_EVENT_PERSUASION = 28;
	// PC呼び出し間引き会話開始
	public const int ADV_EVENT_CALL_PC = 29;
	// 主人公退避会話
	public const int ADV_EVENT_DESTINATION_PC = 30;
	// NPC退避会話
	public const int ADV_EVENT_DESTINATION_NPC = 31;
	// NPC死亡会話
	public const int ADV_EVENT_DEAD_NPC = 32;
	// アイテム入手会話
	public const int ADV_EVENT_REWARD_ITEM = 33;
	// PCレベルアップ発生
	public const int ADV_EVENT_REWARD_PC = 34;
	// NPC合流発生
	public const int ADV_EVENT_REWARD_NPC = 35;
	// NPC停滞会話
	public const int ADV_EVENT_TETTAI_NPC = 36;

	// ##################################################
	// マップ内のオブジェクトを操作するコマンド（6-1）
	// ##################################################

	// 宝箱出現設定
	public const int MAP_CHEST_SET = 37;
	// 宝箱変わり設定
	public const int MAP_TREASURE_SET = 38;
	// 足場変化設定
	public const int MAP_STEPS_SET = 39;
	// マップオブジェクトの出現設定
	public const int MAP_OBJECT_SET =40;
	// マップオブジェクトの削除設定
	public const int MAP_OBJECT_DELETE = 41;

	// ##################################################
	// 停滞イベント（7-1）
	// ##################################################

	// 停滞イベント開始
	public const int TETTAI_START = 42;
	// 停滞イベント番号設定
	public const int TETTAI_SET_ID = 43;
	// 味方ユニットすべてが同じ座標になるまで待機
	public const int TETTAI_SET_ALL_ZIGUN = 44;
	// NPCすべてが同じ座標になるまで待機
	public const int TETTAI_SET_ALL_YUGUN = 45;
	// 敵ユニットすべてが同じ座標になるまで待機
	public const int TETTAI_SET_ALL_ENEMY = 46;
	// 味方と敵ユニットすべてが同じ座標になるまで待機
	public const int TETTAI_SET_ALL_OTHER = 47;

	// ##################################################
	// ゲーム勝敗条件
	// ##################################################

	// 勝利引き分け条件
	public const int END_CON_DRAW = 48;
	// クリアー条件
	public const int END_CON_CLEAR = 49;
	// 勝利条件（NPC指定）
	public const int END_CON_WIN_TARGET_SET = 50;
	// 勝利条件（NPC退避）
	public const int END_CON_WIN_ARRIVE_SET = 51;
	// 勝利条件（歩数）
	public const int END_CON_WIN_STEPS = 52;
	// 勝利条件（ターン経過）
	public const int END_CON_WIN_TURN = 53;
	// 敗北条件（NPC指定）
	public const int END_CON_LOSE_TARGET_SET = 54;
	// 敗北条件（NPC退避）
	public const int END_CON_LOSE_ARRIVE_SET = 55;
	// 敗北条件（ターン経過）
	public const int END_CON_LOSE_TURN = 56;
	// 勝利着地点コメント
	public const int END_CON_WIN_STRING = 57;
	// 敗北着地点コメント
	public const int END_CON_LOSE_STRING = 58;

	// ##################################################
	// フェイズ制御
	// ##################################################

	// ステージ開始
	public const int STAGE_START = 59;
	// 結果画面へ
	public const int RESULT_START = 60;
	// 自動部戦闘前演出
	public const int BATTLE_START = 61;

	// ##################################################
	// サウンド制御
	// ##################################################

	// サウンド再生
	public const int SOUND_SET = 62;
	// サウンド停止
	public const int SOUND_STOP = 63;
	// 戦闘演出オフ
	public const int SOUND_BATTLE_OFF = 64;
	// 戦闘演出ＢＧＭ変更
	public const int SOUND_BATTLE_BGM_SET = 65;

	// ##################################################
	// その他
	// ##################################################

	// 補助メッセージ
	public const int ASSIST_MES_SET = 66;
	// 終了設定
	public const int SCRIPT_END = 67;

	// ##################################################
	// 新規システム
	// ##################################################

	// フェードＩＮ
	public const int SCREEN_FADE_IN = 68;
	// フェードＯＵＴ
	public const int SCREEN_FADE_OUT = 69;

	// 出撃禁止追加
	public const int UNIT_SORTIE_BAN = 70;
	// 強制出撃追加
	public const int UNIT_SORTIE_FORCE = 71;
	// 	お宝箱獲得
	public const int END_CON_WIN_ITEM_GET = 72;
	// ユニット名前設定追加
	public const int UNIT_NAME_SET = 73;
	// ユニット名前設定取り消し
	public const int UNIT_NAME_CANCEL = 74;
	// 個別ＳＥ
	public const int SOUND_SE_PLAY = 77;
	// 調べられるイベント
	public const int ADV_EVENT_EXAMINE = 79;
	// ネクストステージ設定
	public const int NEXT_STAGE_ID = 80;
	// 次の面依頼演出
	public const int NEXT_STAGE_EFFECT = 81;
	//	メッセージ設定
	public const int MESSAGE_SET = 82;
	// 体力ゲージ表示（締切）
	public const int UNIT_HIDE_HP = 83;
	/// <summary>
	/// Code 84 lies in the 68 to 85 range, whose entries form the table block headed 新規システムパラメータ.
	/// Its entry, paramNumber[84], is 1, the same as END_CON_LOSE_TARGET_SET's paramNumber[54].
	/// </summary>
	public const int END_CON_LOSE_TARGET_SET_2 = 84;
	// 狩りタイプ強制ターン設定
	public const int WAIT_ENEMY_DESTROY_TURN = 85;
	// 高機能トリガー
	public const int TRIGGER_CALL = 86;

	// ##################################################
	// トリガーコール
	// ##################################################
	// プレイヤーキャラが指定の座標に到達するまで待機
	public const int TRIGGER_CALL_ARRIVAL_POSITION_PC	 =	87;
	// ＮＰＣが指定の座標に到達するまで待機
	public const int TRIGGER_CALL_ARRIVAL_POSITION_NPC	 =	88;
	// 特定のエネミー生存チェック
	public const int TRIGGER_CALL_TARGET_ENEMY_DEAD	 =	89;
	// 後会話の完了
	public const int TRIGGER_CALL_ADV_AFTER	 =	90;
	// 回数カウントに入る時点
	public const int TRIGGER_CALL_WAIT_TURN	 =	91;
	// マップの特定のチップを調べる
	public const int TRIGGER_CALL_EVENT_EXAMINE_MAPCHIP	 =	92;
	// 特定のオブジェクトを調べる
	public const int TRIGGER_CALL_EVENT_EXAMINE_OBJECT	 =	93;
	// 自由ボックス開封直前
	public const int TRIGGER_CALL_CHEST_OPEN	 =	94;
	// 戦闘後（味方ユニット）
	public const int TRIGGER_CALL_BATTLE_AFTER_PC	 =	95;
	// 戦闘後（敵ユニット）
	public const int TRIGGER_CALL_BATTLE_AFTER_NPC	 =	96;

	// ##################################################
	// トリガー効果
	// ##################################################

	// 自動部敵ユニットの配置変更
	public const int TRIGGER_SET_UNIT_SET_STAGE_DATA	 =	97;
	// マップ上にオブジェクトを発生
	public const int TRIGGER_SET_MAP_OBJECT_SET	 	=	98;
	// マップ上から指定オブジェクトを削除
	public const int TRIGGER_SET_MAP_OBJECT_DELETE 	=	99;
	// 指定ボックスに新規宝箱を設定
	public const int TRIGGER_SET_MAP_CHEST_SET	 		=	100;
	// 自由ボックスの中身入れ替え
	public const int TRIGGER_SET_MAP_TREASURE_SET	 	=	101;
	// 個別会話リスト の呼び出し
	public const int TRIGGER_SET_ADV	 				=	102;
	// 敵AIタイプの変更
	public const int TRIGGER_SET_SET_AI	 				=	103;
	// 報酬アイテム取得変更
	public const int TRIGGER_SET_REWARD_ITEM	 		=	104;
	// 報酬PC経験値取得変更
	public const int TRIGGER_SET_REWARD_PC	 			=	105;
	// 報酬NPC経験値取得変更
	public const int TRIGGER_SET_REWARD_NPC	 			=	106;
	// 停滞ユニットの設定（複数可）
	public const int TRIGGER_SET_TETTAI_UNIT	 		=	107;
	// ボックスターゲット指定
	public const int TRIGGER_SET_UNIT_AIM_CHEST_SET 	=	108;
	// 移動力の自由操作
	public const int TRIGGER_SET_UNIT_SET_MOVE_POWER 	=	109;
	// マップ中心切り替え
	public const int TRIGGER_SET_CAMERA_MOVE_MAP 		=	110;
	// NPC呼び出し操作
	public const int TRIGGER_SET_CAMERA_MOVE_NPC 		=	111;
	// メッセージ設定
	public const int TRIGGER_SET_MESSAGE_SET 			=	112;
	// 敵スポーンの復活
	public const int TRIGGER_SET_ENEMY_SPAWN_SET 		=	113;
	// 敵スポーンを消す
	public const int TRIGGER_SET_ENEMY_SPAWN_DELETE 	=	114;
	// 特定マスの封印ブロックを開く
	public const int TRIGGER_SET_DOOR_OPEN 				=	115;
	//	ターン指定の待機
	public const int TRIGGER_SET_WAIT_TIME 				=	116;
	// 効果発生待機
	public const int WAIT_TRIGGER_SET 					=	117;
	// 屋内マップ設定
	public const int MAP_CONDITION_INDOOR_SET 			=	119;
	// 勝利
	public const int TRIGGER_SET_WIN 					=	120;
	// 敗北
	public const int TRIGGER_SET_LOSE 					=	121;
	// ＢＧＭ再生
	public const int TRIGGER_SET_SOUND_PLAY_BGM 		=	122;
	// ＳＥ再生
	public const int TRIGGER_SET_SOUND_PLAY_SE 			=	123;
	// サウンド停止
	public const int TRIGGER_SET_SOUND_STOP 			=	124;
	// 宝箱開封（味方ユニット）
	public const int TRIGGER_CALL_CHEST_OPEN_PC 		=	125;
	// NPCのHP
	public const int TRIGGER_CALL_HP_NPC 				=	126;
	// マップチップ呼び出し
	public const int TRIGGER_CALL_EVENT_CALL_MAPCHIP 	=	127;
	// オブジェクト呼び出し
	public const int TRIGGER_CALL_EVENT_CALL_OBJECT 	=	128;
	// ユニット名前設定
	public const int TRIGGER_SET_UNIT_NAME_SET 			=	129;
	// ユニット名前設定取り消し
	public const int TRIGGER_SET_UNIT_NAME_CANCEL 		=	130;
	// ユニット座標設定（自由座標）
	public const int TRIGGER_SET_UNIT_FREE_SET_POSITION =	131;
	// ユニット移動
	public const int TRIGGER_SET_UNIT_MOVE 				=	132;
	// ユニット移動（自由座標）
	public const int TRIGGER_SET_UNIT_FREE_MOVE 		=	133;
	// 呼び出しイベント削除
	public const int TRIGGER_SET_EVENT_CALL_DELETE 		=	134;
	// 調べられるイベント削除
	public const int TRIGGER_SET_EVENT_EXAMINE_DELETE 	=	135;
	// 特殊勝利条件台詞
	public const int END_CON_WIN_TALK 					=	136;
	// 敵全滅待機
	public const int END_CON_WIN_ENEMY_ALL_DEAD 		=	137;
	// 画面揺らぎ
	public const int TRIGGER_SET_MAP_SHAKE 				=	138;
	// ジャンプイベント開始
	public const int TRIGGER_SET_JUMP 					=	139;
	// ここまで待機（ターン指定）
	public const int TRIGGER_SET_WAIT_TURN 				=	140;
	// チップの雲落下
	public const int MAP_CLOUD_SET 						=	141;
	// ジャンプイベント試験開始フラグ
	public const int TIRGGER_SET_JUMP_CHECK_CLEAR 		=	142;
	// 説得会話リスト
	public const int TIRGGER_SET_EVENT_PERSUASION 		=	143;
	// タイトル文字列設定
	public const int TITLE_MESSAGE_SET 					=	144;
	// 失敗時文字列設定
	public const int END_LOSE_MESSAGE_SET 				=	145;
	// 発生済みのトリガー情報を破棄する
	public const int TRIGGER_SET_DELETE_TRIGGER 		=	146;
	// 復帰演出
	public const int TRIGGER_SET_UNIT_EFFECT_GET_UP 				=	147;
	// 驚き演出
	public const int TRIGGER_SET_UNIT_EFFECT_EXCLAMATION 			=	148;
	// 敵部隊演出 驚き演出
	public const int TRIGGER_SET_UNIT_EEFECT_SET_EXCLAMATION 		=	149;
	// 敵部隊のランダム再設定
	public const int TRIGGER_SET_UNIT_SET_RANDOM					=	150;
	// 主人公ユニット演出 知性溢れる男
	public const int TRIGGER_SET_UNIT_SET_MARK 						=	151;
	// 主人公ユニット演出 熱血漢
	public const int TRIGGER_SET_UNIT_SET_MARK_2					=	152;
	// 注目箇所表示
	public const int TRIGGER_SET_ASSIST_MES_SET 		=	153;
	// 毒沼マップチップの設定
	public const int MAP_CHIP_SET_DAMAGE 				=	154;
	// マップワープ設定
	public const int MAP_WARP_SET 						=	155;
	// マップワープ削除
	public const int MAP_WARP_DELETE 					=	156;
	// 呼び出し待ちタイマー
	public const int TRIGGER_CALL_WARP_COUNTER 			=	157;
	// 毒沼マップチップの設定（呼び出し）
	public const int TRIGGER_SET_MAP_CHIP_SET_DAMAGE 	=	158;
	// 消えるマップワープ設定（呼び出し）
	public const int TRIGGER_SET_MAP_WARP_SET 			=	159;
	// 消えるマップワープ削除（呼び出し）
	public const int TRIGGER_SET_MAP_WARP_DELETE 		=	160;
	// ワープ地点再起動（呼び出し）
	public const int TRIGGER_SET_CALL_WARP_COUNTER		=	161;
	// 自由歩数での勝利条件指定２
	public const int END_CON_WIN_STEPS_2 				=	162;
	// 移動不可エリアの設定
	public const int MAP_CHIP_SET_DAMAGE_AREA			=	163;
	// 移動不可エリアの設定
	public const int TRIGGER_SET_MAP_CHIP_SET_DAMAGE_AREA	=	164;


	// ##################################################
	// イベント拡張パック
	// ##################################################
	public const int TRIGGER_SET_CALL_SUB_ROUTINE		=	165;

	// SubRoutine開始判定
	public const int SUB_ROUTINE_START					=	166;
	// SubRoutine終了判定
	public const int SUB_ROUTINE_END					=	167;

	// ##################################################
	// トラップ
	// ##################################################
	// 爆発
	public const int TRAP_SET_EXPLOSION					=	168;
	// 毒
	public const int TRAP_SET_POISON					=	169;
	// 暗闇
	public const int TRAP_SET_DARK						=	170;
	// スタン
	public const int TRAP_SET_STAN						=	171;
	// トラップ削除
	public const int TRIGGER_SET_TRAP_DELETE			=	172;
	// トラップ発動
	public const int TRIGGER_CALL_TRAP					=	173;

	/// <summary>
	/// Code 174 starts the last table block, headed システム・VSモード・ランキング, and its entry
	/// paramNumber[174] is 0. That block runs through RANKING_POINT_ITEM_SET at 193, whose entry is
	/// 1.
	/// </summary>
	public const int END_CON_LOSE_ONE_DEAD				=	174;

	// 倒れたユニットの復活
	public const int SYSTEM_SET_RESURRECTION			=	175;

	// 水場のマップチップＩＤ設定
	public const int MAP_SET_WATER_ID					=	176;

	// 照明のマップチップＩＤ設定
	public const int MAP_SET_LIGHT_ID					=	177;

	// マップチップの追加生成
	public const int MAP_CHIP_ADD						=	178;

	// マップチップの削除
	public const int MAP_CHIP_DELETE					=	179;

	// VSモード出撃設定
	public const int VS_UNIT_INIT_SET					=	180;

	// VSモード引き分け条件
	public const int VS_PLAYER_DRAW						=	181;

	// VSモードポイント設定
	public const int VS_POINT_SET						=	182;

	// VSモードターン設定
	public const int VS_TURN_SET						=	183;

	// VSモードレベルキャップ
	public const int VS_LEVEL_CAP						=	184;

	//ネクストステージ設定（スコア用）
	public const int	RANKING_NEXT_STAGE_ID			=	185;

	//ジャンプ試験開始フラグ判定マルチステージID
	public const int	TRIGGER_SET_JUMP_CHECK_STAGE_MULTI	=	186;

	//ジャンプ試験開始フラグ判定ステージナンバー
	public const int	TRIGGER_SET_JUMP_CHECK_STAGE_NUMBER	=	187;

	//ジャンプ試験開始フラグ判定アキュムレーション
	public const int	TRIGGER_SET_JUMP_CHECK_ACCUMULATION	=	188;

	//ランキング現在の途中記録表示
	public const int	RANKING_DRAW_NOW_RESULT			=	189;

	//ユニットグループ識別フラグ
	public const int	UNIT_SET_GROUP_FLAG				=	190;

	//ステージのレベル補正
	public const int	LEVEL_CAP_SET					=	191;

	//ステージ途中からのレベルアップ
	public const int	STAGE_UNIT_LEVEL_CHANGE			=	192;

	// スコア計算　アイテム設定
	public const int	RANKING_POINT_ITEM_SET			=	193;

	/// <summary>
	/// The blocks hold 6, 20, 11, 5, 6, 11, 3, 4, 2, 18, 11, 21, 18, 29, 3, 6 and 20 numbers, 194
	/// in all, one for each code from 0 to 193. For example, UNIT_FREE_SET_POSITION is 75, and the
	/// 新規システム block starts at 68, so its entry is that block's eighth number, 3. Likewise,
	/// UNIT_SORTIE_CONDITION_SET is 118, which reads the first number of the second トリガー効果 row, 1.
	/// </summary>
	public static int [] paramNumber = new int []{
		// カメラ制御コマンド
		2	,3	,2	,2	,0	,1	,
		// ユニット制御コマンド
		4	,4	,1	,1	,1	,1	,0	,0	,0	,8	,5	,1	,2	,5	,9	,8	,6	,2	,1	,2	,
		// 会話イベント発生
		1	,5	,5	,6	,6	,4	,5	,2	,2	,2	,2	,
		// マップオブジェクト制御（６－１）
		8	,7	,3	,4	,1	,
		// 停滞イベント
		0	,1	,0	,0	,0	,0	,
		// ゲーム勝敗条件
		0	,0	,1	,5	,1	,1	,1	,5	,1	,1	,1	,
		// フェイズ制御
		0	,0	,6	,
		// サウンド制御
		1	,0	,0	,2	,
		// その他
		2	,0	,
		// 新規システムパラメータ
		2	,2	,1	,1	,2	,2	,1	,3	,5	,1	,3	,5	,1	,0	,2	,1	,1	,1	,
		// トリガーコール
		1	,6	,6	,2	,2	,2	,7	,4	,2	,2	,2	,
		// トリガー効果
		7	,8	,3	,10	,9	,3	,4	,3	,3	,3	,4	,5	,4	,5	,4	,3	,10	,3	,4	,3	,1	,
		1	,1	,2	,2	,3	,3	,2	,3	,3	,7	,4	,4	,3	,5	,7	,7	,3	,3	,
		2	,0	,5	,4	,3	,4	,3	,7	,1	,1	,3	,3	,3	,3	,7	,4	,4	,4	,3	,6	,1	,3	,5	,8	,3	,5	,2	,4	,6	,
		// イベント拡張パック
		3	,1	,1	,
		// トラップパラメータ
		7	,8	,8	,7	,3	,2	,
		// システム・VSモード・ランキング
		0	,1	,1	,1	,4	,3	,5	,0	,1	,1	,1	,4	,4	,4	,5	,0	,1	,1	,1	,1
		};
}
