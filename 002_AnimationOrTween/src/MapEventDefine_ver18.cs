/*
 * Assigns each map event type a fixed integer code, from CAMERA_POS_SET at 0 up to
 * TRIGGER_SET_SOUND_STOP at 124, and pairs each code with an argument count held in paramNumber.
 * The array is positional: the entry at index n belongs to the constant whose value is n, so
 * paramNumber[WAIT_TIME] reads the count for code 10. There are no methods and no state beyond
 * these members. Nothing here checks that a code is in range before it is used as an index.
 */
using UnityEngine;

/*
 * マップイベント定義ファイル
 */
public class MapEventDefine_ver18
{
	// マップイベントタイプ定義
    public const int CAMERA_POS_SET				= 0;
	/// <summary>
	/// Because these are C# const fields, their values are compiled into every caller, so
	/// renumbering one needs callers rebuilt. The camera codes differ in argument count:
	/// paramNumber[1] is 3 for CAMERA_MOVE_MAP, while codes 2 and 3 each take 2.
	/// </summary>
	public const int CAMERA_MOVE_MAP			= 1;
	public const int CAMERA_MOVE_PC				= 2;
	public const int CAMERA_MOVE_NPC			= 3;
	/// <summary>
	/// CAMERA_POS_SAVE reads a count of 0, so it carries no arguments, while CAMERA_BACK at 5 takes
	/// one.
	/// </summary>
	public const int CAMERA_POS_SAVE			= 4;
	public const int CAMERA_BACK				= 5;
	/// <summary>
	/// Codes 6 and 7 each map to four arguments in paramNumber.
	/// </summary>
	public const int UNIT_MOVE_AREA_SET			= 6;
	public const int UNIT_INIT_SET				= 7;
	public const int PHASE_UNIT_SELECT_START	= 8;
	/// <summary>
	/// The WAIT_ codes 9 to 11 each take one argument, and codes 12 to 14 take none.
	/// </summary>
	public const int WAIT_TURN					= 9;
	public const int WAIT_TIME					= 10;
	public const int WAIT_ADV_EVENT				= 11;
	public const int WAIT_UNIT_SET_EFFECT		= 12;
	public const int WAIT_ENEMY_DESTROY			= 13;
	public const int WAIT_WIN_CONDTION_END		= 14;
	/// <summary>
	/// ENEMY_SPAWN_SET takes eight arguments, which ties with UNIT_SET_MASTER_DATA and
	/// MAP_CHEST_SET for the largest count among codes below 86.
	/// </summary>
	public const int ENEMY_SPAWN_SET			= 15;
	/// <summary>
	/// Setting a search area takes five arguments (paramNumber[16] = 5), and clearing one takes a
	/// single argument (paramNumber[17] = 1).
	/// </summary>
	public const int ENEMY_AI_SEARCH_AREA_SET	= 16;
	public const int ENEMY_AI_SEARCH_AREA_CLEAR	= 17;
	public const int ENEMY_AI_SET				= 18;
	/// <summary>
	/// The unit data codes 19, 20 and 21 read counts of 5, 8 and 7.
	/// </summary>
	public const int UNIT_SET_STAGE_DATA		= 19;
	public const int UNIT_SET_MASTER_DATA		= 20;
	public const int UNIT_SET_RANDOM			= 21;
	public const int UNIT_MOVE					= 22;
	public const int UNIT_EFFECT				= 23;
	public const int UNIT_DEAD					= 24;
	public const int UNIT_SET_HP				= 25;
	/// <summary>
	/// ADV_EVENT_START takes one argument, and the ADV_EVENT_ codes that follow up to 36 take
	/// between 2 and 6.
	/// </summary>
	public const int ADV_EVENT_START			= 26;
	public const int ADV_EVENT_TALK				= 27;
	/// <summary>
	/// Code 28 maps to 3 arguments here. MapEventDefine_ver19 and MapEventDefine_ver20 list 4 for
	/// the same code, so a count read from one class does not hold for another.
	/// </summary>
	public const int ADV_EVENT_PERSUASION		= 28;
	public const int ADV_EVENT_CALL_PC			= 29;
	public const int ADV_EVENT_DESTINATION_PC	= 30;
	public const int ADV_EVENT_DESTINATION_NPC	= 31;
	public const int ADV_EVENT_DEAD_NPC			= 32;
	public const int ADV_EVENT_REWARD_ITEM		= 33;
	public const int ADV_EVENT_REWARD_PC		= 34;
	public const int ADV_EVENT_REWARD_NPC		= 35;
	public const int ADV_EVENT_TETTAI_NPC		= 36;
	/// <summary>
	/// A chest takes 8 arguments and a treasure at 38 takes 7.
	/// </summary>
	public const int MAP_CHEST_SET				= 37;
	public const int MAP_TREASURE_SET			= 38;
	public const int MAP_STEPS_SET				= 39;
	public const int MAP_OBJECT_SET				= 40;
	public const int MAP_OBJECT_DELETE			= 41;
	/// <summary>
	/// The TETTAI_ codes 42 and 44 to 47 have a count of 0, and only TETTAI_SET_ID at 43 takes one.
	/// </summary>
	public const int TETTAI_START				= 42;
	public const int TETTAI_SET_ID				= 43;
	public const int TETTAI_SET_ALL_ZIGUN		= 44;
	public const int TETTAI_SET_ALL_YUGUN		= 45;
	public const int TETTAI_SET_ALL_ENEMY		= 46;
	public const int TETTAI_SET_ALL_OTHER		= 47;
	/// <summary>
	/// Codes 48 and 49 take no arguments and the arrive-set codes 51 and 55 take five. Every other
	/// END_CON_ code up to 58 takes one.
	/// </summary>
	public const int END_CON_DRAW				= 48;
	public const int END_CON_CLEAR				= 49;
	public const int END_CON_WIN_TARGET_SET		= 50;
	public const int END_CON_WIN_ARRIVE_SET		= 51;
	public const int END_CON_WIN_STEPS			= 52;
	public const int END_CON_WIN_TURN			= 53;
	public const int END_CON_LOSE_TARGET_SET	= 54;
	public const int END_CON_LOSE_ARRIVE_SET	= 55;
	public const int END_CON_LOSE_TURN			= 56;
	public const int END_CON_WIN_STRING			= 57;
	public const int END_CON_LOSE_STRING		= 58;
	/// <summary>
	/// STAGE_START and RESULT_START read 0, while BATTLE_START at 61 reads 6.
	/// </summary>
	public const int STAGE_START				= 59;
	public const int RESULT_START				= 60;
	public const int BATTLE_START				= 61;
	/// <summary>
	/// The sound codes 62 to 65 take 1, 0, 0 and 2 arguments in that order.
	/// </summary>
	public const int SOUND_SET					= 62;
	public const int SOUND_STOP					= 63;
	public const int SOUND_BATTLE_OFF			= 64;
	public const int SOUND_BATTLE_BGM_SET		= 65;
	public const int ASSIST_MES_SET				= 66;
	/// <summary>
	/// SCRIPT_END has a count of 0.
	/// </summary>
	public const int SCRIPT_END					= 67;
	public const int SCREEN_FADE_IN				= 68;
	public const int SCREEN_FADE_OUT			= 69;
	public const int UNIT_SORTIE_BAN			= 70;
	public const int UNIT_SORTIE_FORCE			= 71;
	/// <summary>
	/// From 72 onward, win condition, unit, sound and stage codes are mixed together rather than
	/// grouped. A new event therefore takes the next free integer, and its count goes at that same
	/// position in paramNumber.
	/// </summary>
	public const int END_CON_WIN_ITEM_GET		= 72;
	public const int UNIT_NAME_SET				= 73;
	public const int UNIT_NAME_CANCEL			= 74;
	public const int UNIT_FREE_SET_POSITION		= 75;
	public const int UNIT_FREE_MOVE				= 76;
	public const int SOUND_SE_PLAY				= 77;
	public const int UNIT_ITEM_SET				= 78;
	public const int ADV_EVENT_EXAMINE			= 79;
	public const int NEXT_STAGE_ID				= 80;
	public const int NEXT_STAGE_EFFECT			= 81;
	public const int MESSAGE_SET				= 82;
	public const int UNIT_HIDE_HP				= 83;
	/// <summary>
	/// This is its own code with its own count of 1, separate from END_CON_LOSE_TARGET_SET at 54.
	/// </summary>
	public const int END_CON_LOSE_TARGET_SET_2	= 84;
	public const int WAIT_ENEMY_DESTROY_TURN	= 85;
	/// <summary>
	/// The TRIGGER_CALL_ block from 86 to 96 reads 1, 6, 6, then 2 for the rest, except the examine
	/// entries at 92 and 93, which read 6 and 3.
	/// </summary>
	public const int TRIGGER_CALL				= 86;
	public const int TRIGGER_CALL_ARRIVAL_POSITION_PC		= 87;
	public const int TRIGGER_CALL_ARRIVAL_POSITION_NPC		= 88;
	public const int TRIGGER_CALL_TARGET_ENEMY_DEAD			= 89;
	public const int TRIGGER_CALL_ADV_AFTER					= 90;
	public const int TRIGGER_CALL_WAIT_TURN					= 91;
	public const int TRIGGER_CALL_EVENT_EXAMINE_MAPCHIP		= 92;
	public const int TRIGGER_CALL_EVENT_EXAMINE_OBJECT		= 93;
	public const int TRIGGER_CALL_CHEST_OPEN				= 94;
	public const int TRIGGER_CALL_BATTLE_AFTER_PC			= 95;
	public const int TRIGGER_CALL_BATTLE_AFTER_NPC			= 96;
	/// <summary>
	/// TRIGGER_SET_ codes start here. Where one shares a name with a plain code, its count is
	/// larger: 7 here against 5 for UNIT_SET_STAGE_DATA, and 6 at 98 against 4 for MAP_OBJECT_SET.
	/// </summary>
	public const int TRIGGER_SET_UNIT_SET_STAGE_DATA		= 97;
	public const int TRIGGER_SET_MAP_OBJECT_SET				= 98;
	public const int TRIGGER_SET_MAP_OBJECT_DELETE			= 99;
	/// <summary>
	/// Code 100 takes ten arguments, two more than MAP_CHEST_SET at 37. The same two-argument gap
	/// holds for the treasure pair (9 against 7) and the enemy spawn pair at 113 (10 against 8).
	/// </summary>
	public const int TRIGGER_SET_MAP_CHEST_SET				= 100;
	public const int TRIGGER_SET_MAP_TREASURE_SET			= 101;
	public const int TRIGGER_SET_ADV						= 102;
	public const int TRIGGER_SET_SET_AI						= 103;
	public const int TRIGGER_SET_REWARD_ITEM				= 104;
	public const int TRIGGER_SET_REWARD_PC					= 105;
	public const int TRIGGER_SET_REWARD_NPC					= 106;
	public const int TRIGGER_SET_TETTAI_UNIT				= 107;
	public const int TRIGGER_SET_UNIT_AIM_CHEST_SET			= 108;
	public const int TRIGGER_SET_UNIT_SET_MOVE_POWER		= 109;
	public const int TRIGGER_SET_CAMERA_MOVE_MAP			= 110;
	public const int TRIGGER_SET_CAMERA_MOVE_NPC			= 111;
	public const int TRIGGER_SET_MESSAGE_SET				= 112;
	public const int TRIGGER_SET_ENEMY_SPAWN_SET			= 113;
	public const int TRIGGER_SET_ENEMY_SPAWN_DELETE			= 114;
	public const int TRIGGER_SET_DOOR_OPEN					= 115;
	public const int TRIGGER_SET_WAIT_TIME					= 116;
	/// <summary>
	/// Codes 117 to 119 sit among the TRIGGER_SET_ codes without the prefix, and each takes one
	/// argument.
	/// </summary>
	public const int WAIT_TRIGGER_SET						= 117;
	public const int UNIT_SORTIE_CONDITION_SET				= 118;
	public const int MAP_CONDITION_INDOOR_SET				= 119;
	/// <summary>
	/// The win and lose triggers each take two arguments.
	/// </summary>
	public const int TRIGGER_SET_WIN						= 120;
	public const int TRIGGER_SET_LOSE						= 121;
	public const int TRIGGER_SET_SOUND_PLAY_BGM				= 122;
	public const int TRIGGER_SET_SOUND_PLAY_SE				= 123;
	/// <summary>
	/// This is the highest code, so paramNumber ends with its count of 2, and any index above 124
	/// falls outside the array.
	/// </summary>
	public const int TRIGGER_SET_SOUND_STOP					= 124;

    // マップイベントタイプ:引数の数（パラメータの数）
    public static int[] paramNumber = new int[]{
		2,				// CAMERA_POS_SET,
		3,				// CAMERA_MOVE_MAP
		2,				// CAMERA_MOVE_PC
		2,				// CAMERA_MOVE_NPC
		0,				// CAMERA_POS_SAVE
		1,				// CAMERA_BACK
		4,				// UNIT_MOVE_AREA_SET
		4,				// UNIT_INIT_SET
		1,				// PHASE_UNIT_SELECT_START
		1,				// WAIT_TURN
		1,				// WAIT_TIME
		1,				// WAIT_ADV_EVENT
		0,				// WAIT_UNIT_SET_EFFECT
		0,				// WAIT_ENEMY_DESTROY
		0,				// WAIT_WIN_CONDTION_END
		8,				// ENEMY_SPAWN_SET
		5,				// ENEMY_AI_SEARCH_AREA_SET
		1,				// ENEMY_AI_SEARCH_AREA_CLEAR
		2,				// ENEMY_AI_SET
		5,				// UNIT_SET_STAGE_DATA
		8,				// UNIT_SET_MASTER_DATA
		7,				// UNIT_SET_RANDOM
		5,				// UNIT_MOVE
		2,				// UNIT_EFFECT
		1,				// UNIT_DEAD
		2,				// UNIT_SET_HP
		1,				// ADV_EVENT_START
		5,				// ADV_EVENT_TALK
		3,				// ADV_EVENT_PERSUASION
		6,				// ADV_EVENT_CALL_PC
		6,				// ADV_EVENT_DESTINATION_PC
		4,				// ADV_EVENT_DESTINATION_NPC
		5,				// ADV_EVENT_DEAD_NPC
		2,				// ADV_EVENT_REWARD_ITEM
		2,				// ADV_EVENT_REWARD_PC
		2,				// ADV_EVENT_REWARD_NPC
		2,				// ADV_EVENT_TETTAI_NPC
		8,				// MAP_CHEST_SET
		7,				// MAP_TREASURE_SET
		3,				// MAP_STEPS_SET
		4,				// MAP_OBJECT_SET
		1,				// MAP_OBJECT_DELETE
		0,				// TETTAI_START
		1, 				// TETTAI_SET_ID
		0,				// TETTAI_SET_ALL_ZIGUN
		0,				// TETTAI_SET_ALL_YUGUN
		0,				// TETTAI_SET_ALL_ENEMY
		0,				// TETTAI_SET_ALL_OTHER
		0,				// END_CON_DRAW
		0,				// END_CON_CLEAR
		1,				// END_CON_WIN_TARGET_SET
		5,				// END_CON_WIN_ARRIVE_SET
		1,				// END_CON_WIN_STEPS
		1,				// END_CON_WIN_TURN
		1,				// END_CON_LOSE_TARGET_SET
		5,				// END_CON_LOSE_ARRIVE_SET
		1,				// END_CON_LOSE_TURN
		1,				// END_CON_WIN_STRING
		1,				// END_CON_LOSE_STRING
		0,				// STAGE_START
		0,				// RESULT_START
		6,				// BATTLE_START
		1,				// SOUND_SET
		0,				// SOUND_STOP
		0,				// SOUND_BATTLE_OFF
		2,				// SOUND_BATTLE_BGM_SET
		2,				// ASSIST_MES_SET
		0,				// SCRIPT_END
		2,				// SCREEN_FADE_IN
		2,				// SCREEN_FADE_OUT
		1,				// UNIT_SORTIE_BAN
		1,				// UNIT_SORTIE_FORCE
		2,				// END_CON_WIN_ITEM_GET
		2,				// UNIT_NAME_SET,
		1,				// UNIT_NAME_CANCEL
		3,				// UNIT_FREE_SET_POSITION
		5,				// UNIT_FREE_MOVE
		1,				// SOUND_SE_PLAY
		3,				// UNIT_ITEM_SET
		5,				// ADV_EVENT_EXAMINE
		1,				// NEXT_STAGE_ID
		0,				// NEXT_STAGE_EFFECT
		2,				// MESSAGE_SET
		1,				// UNIT_HIDE_HP
		1,				// END_CON_LOSE_TARGET_SET_2
		1,				// WAIT_ENEMY_DESTROY_TURN
		1,				// TRIGGER_CALL
		6,				// TRIGGER_CALL_ARRIVAL_POSITION_PC
		6,				// TRIGGER_CALL_ARRIVAL_POSITION_NPC
		2,				// TRIGGER_CALL_TARGET_ENEMY_DEAD
		2,				// TRIGGER_CALL_ADV_AFTER
		2,				// TRIGGER_CALL_WAIT_TURN
		6,				// TRIGGER_CALL_EVENT_EXAMINE_MAPCHIP
		3,				// TRIGGER_CALL_EVENT_EXAMINE_OBJECT
		2,				// TRIGGER_CALL_CHEST_OPEN
		2,				// TRIGGER_CALL_BATTLE_AFTER_PC
		2,				// TRIGGER_CALL_BATTLE_AFTER_NPC
		7,				// TRIGGER_SET_UNIT_SET_STAGE_DATA
		6,				// TRIGGER_SET_MAP_OBJECT_SET
		3,				// TRIGGER_SET_MAP_OBJECT_DELETE
		10,				// TRIGGER_SET_MAP_CHEST_SET
		9,				// TRIGGER_SET_MAP_TREASURE_SET
		3,				// TRIGGER_SET_ADV
		4,				// TRIGGER_SET_SET_AI
		3,				// TRIGGER_SET_REWARD_ITEM
		3,				// TRIGGER_SET_REWARD_PC
		3,				// TRIGGER_SET_REWARD_NPC
		3,				// TRIGGER_SET_TETTAI_UNIT
		5,				// TRIGGER_SET_UNIT_AIM_CHEST_SET
		4,				// TRIGGER_SET_UNIT_SET_MOVE_POWER
		5,				// TRIGGER_SET_CAMERA_MOVE_MAP
		4,				// TRIGGER_SET_CAMERA_MOVE_NPC
		3,				// TRIGGER_SET_MESSAGE_SET
		10,				// TRIGGER_SET_ENEMY_SPAWN_SET
		3,				// TRIGGER_SET_ENEMY_SPAWN_DELETE
		3,				// TRIGGER_SET_DOOR_OPEN
		3,				// TRIGGER_SET_WAIT_TIME
		1,				// WAIT_TRIGGER_SET
		1,				// UNIT_SORTIE_CONDITION_SET
		1,				// MAP_CONDITION_INDOOR_SET
		2,				// TRIGGER_SET_WIN
		2,				// TRIGGER_SET_LOSE
		3,				// TRIGGER_SET_SOUND_PLAY_BGM
		3,				// TRIGGER_SET_SOUND_PLAY_SE
		2,				// TRIGGER_SET_SOUND_STOP
		// end.
    };
}
