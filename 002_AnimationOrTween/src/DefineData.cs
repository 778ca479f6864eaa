/*
 * Holds game-wide constants: screen and map sizes, UI positions, and integer codes for states,
 * item, weapon and map event kinds, plus name tables that line up with some of those codes by
 * index. Several groups reuse the same numbers, so a code only has meaning together with the field
 * it came from. GetPostUrlWeb is the one method, and it only forwards ServerDefine.URL.
 */
using UnityEngine;

/// <summary>
/// ゲーム全体の定数.
/// </summary>
public class DefineData
{
	// 画面
	public const int SCREEN_WIDTH = 640;
	/// <summary>
	/// Portrait layout: the height of 960 exceeds the width of 640.
	/// </summary>
	public const int SCREEN_HEIGHT = 960;

	// ゲームスピード(高速)
	public const float GAME_SPEED_HIGH = 2.0f;

	// マップ
	public const float MAP_CHIP_SIZE = 64.0f;
	public const float MAP_CHIP_IMAGE_SIZE = 64.0f;
	public const float MAP_FLASH_SIZE = 64.0f;
	public const float MAP_FLASH_IMAGE_SIZE = 64.0f;
	public const int UNIT_SIZE = 64;
	public const int UNIT_IMAGE_SIZE = 64;

	// バトルでの横のずれ
	public const float ADD_X = 20.0f;

	// ボタン位置
	public static readonly Vector3 BACK_BUTTON_POS = new Vector3(-240.0f, -420.0f, 0.0f);
	/// <summary>
	/// The second back button and the right back button share y -410 and mirror each other in x.
	/// </summary>
	public static readonly Vector3 BACK_BUTTON_POS_2 = new Vector3(-250.0f, -410.0f, 0.0f);
	public static readonly Vector3 BACK_RIGHT_BUTTON_POS = new Vector3(250.0f, -410.0f, 0.0f);
	public static readonly Vector3 MENU_BUTTON_BASE_POS = new Vector3(0.0f, 250.0f, 0.0f);
	public static readonly Vector3 MENU_BUTTON_BASE_POS_2 = new Vector3(0.0f, 300.0f, 0.0f);
	/// <summary>
	/// Negative, so adding it steps downward: from a base y of 250, one step gives 140 and two give
	/// 30.
	/// </summary>
	public const float MENU_BUTTON_ADD_POSY = -110.0f;

	// 文字色(赤)
	public static readonly Color FONT_RED = new Color(1.0f, 0.3f, 0.3f);

	public const int NON = 0;
	public const string dummyCode = "dummy";

	// 状態異常 (AbnormalStateIconManager の ABNORMAL_STATE_TYPE_* と同じ値)
	public const int ABNORMAL_STATE_NON = 0;
	/// <summary>
	/// Only poison, dark and stun have text below; sleep has none.
	/// </summary>
	public const int ABNORMAL_STATE_SLEEP = 1;
	public const int ABNORMAL_STATE_POISON = 2;
	public const int ABNORMAL_STATE_DARK = 3;
	public const int ABNORMAL_STATE_STAN = 4;
	public const string ABNORMAL_STATE_TEXT_POISON = "毒";
	public const string ABNORMAL_STATE_TEXT_DARK = "暗闇";
	public const string ABNORMAL_STATE_TEXT_STAN = "スタン";

	// アドベンチャー後のイベント種類
	public const int ADV_TYPE_FELLOW = 0;		// 仲間になる
	public const int ADV_TYPE_RETREAT = 1;		// 立ち去る
	public const int ADV_TYPE_ITEM = 2;			// アイテム

	// マップイベント待ち
	// (GameManager がマップイベントで入れる値と同じ)
	public const int MAP_EVENT_WAIT_STATE_NON = -1;
	public const int MAP_EVENT_WAIT_STATE_DRAW = 0;					// ターン待ち
	public const int MAP_EVENT_WAIT_STATE_WIN_LOSE = 1;
	public const int MAP_EVENT_WAIT_STATE_WIN_LOSE_ADV = 2;			// 会話待ち
	public const int MAP_EVENT_WAIT_STATE_INIT_WIN_LOSE = 3;
	public const int MAP_EVENT_WAIT_STATE_WIN_LOSE_WAIT_TRIGGER = 4;	// トリガーイベント待ち
	public const int MAP_EVENT_WAIT_STATE_WIN = 5;

	// ゲームオーバーの種類
	public const int GAME_OVER_UNIT_DEAD = 1;
	public const int GAME_OVER_TURN = 2;
	public const int GAME_OVER_PLARER_ELIMINATION = 3;

	// 中断データの種類 (interruptTypeFlag)
	public const int INTERRUPT_FLAG_CONIRM = 1;
	public const int INTERRUPT_FLAG_ALWAYS = 2;

	// ワープの向き
	public const int WARP_TYPE_ALL = 0;
	public const int WARP_TYPE_AB = 1;
	public const int WARP_TYPE_BA = 2;

	/// <summary>
	/// Uses -1 for none, like MAP_EVENT_WAIT_STATE_NON, not the 0 of NON.
	/// </summary>
	public const int TREASURE_ID_NON = -1;
	public const int SORTIE_TYPE_ADD = 3;		// 途中で仲間になった

	// 移動タイプ (マップチップの moveCost の列)
	public const int MOVE_TYPE_NORMAL = 0;
	public const int MOVE_TYPE_WEIGHT = 1;
	public const int MOVE_TYPE_FLOAT = 2;
	public const int MOVE_TYPE_FLIGHT = 3;
	public const int MOVE_TYPE_LIGHT = 4;

	// 性別
	public const int SEX_TYPE_BOTH = 0;
	public const int SEX_TYPE_MAN = 1;
	public const int SEX_TYPE_WOMAN = 2;

	// アイテムの種類
	public const int ITEM_TYPE_NONE = 0;
	public const int ITEM_TYPE_WEAPON = 1;
	public const int ITEM_TYPE_ITEM = 2;
	/// <summary>
	/// Shares the value 2 with ITEM_TYPE_ITEM, so the two cannot be told apart by value.
	/// </summary>
	public const int ITEM_TYPE_RESULT = 2;
	public const int ITEM_TYPE_COIN = 3;	// 銀貨
	public const int ITEM_TYPE_GOLD = 4;	// 金塊

	// 所持アイテムの種類
	public const int HAND_ITEM_TYPE_NONE = 0;
	public const int HAND_ITEM_TYPE_WEAPON = 1;
	public const int HAND_ITEM_TYPE_ITEM = 2;
	/// <summary>
	/// The equip and strength kinds reuse the 1 and 2 of the hand item kinds.
	/// </summary>
	public const int EQUIP_TYPE_WEAPON = 1;
	public const int EQUIP_TYPE_ITEM = 2;
	public const int STRENGTH_TYPE_NONE = 0;
	public const int STRENGTH_TYPE_WEAPON = 1;
	public const int STRENGTH_TYPE_ITEM = 2;
	public const int ITEM_MAX_HAVE = 5;

	public class HaveItemData
	{
		public class HAVE_ITEM_TYPE
		{
			/// <summary>
			/// Resolves to ITEM_TYPE_ITEM, that is 2.
			/// </summary>
			public const int AUTO_TICKET = ITEM_TYPE_ITEM;
		}
	}

	// 所持アイテムの移動先
	public const int HAND_ITEM_MOVE_AREA_UNIT_1 = 0;
	public const int HAND_ITEM_MOVE_AREA_UNIT_2 = 1;
	/// <summary>
	/// STORAGE, TRASH and SEND all share 1 with UNIT_2, so a comparison against any of them matches
	/// the same number.
	/// </summary>
	public const int HAND_ITEM_MOVE_AREA_STORAGE = 1;
	public const int HAND_ITEM_MOVE_AREA_TRASH = 1;
	public const int HAND_ITEM_MOVE_AREA_SEND = 1;

	// アイテムの効果 (ItemData の resultType)
	public const int ITEM_RESULT_NON = 0;
	public const int ITEM_RESULT_USE_HEAL_1 = 1;
	public const int ITEM_RESULT_USE_HEAL_2 = 2;
	public const int ITEM_RESULT_USE_REPAIR = 3;
	public const int ITEM_RESULT_EXP_LEARNING = 4;
	public const int ITEM_RESULT_FOREST_TICKET = 5;
	public const int ITEM_RESULT_EVENT = 6;
	public const int ITEM_RESULT_MATERIAL = 7;
	/// <summary>
	/// These two continue the ITEM_RESULT_* numbering at 8 and 9 despite the ITEM_TYPE_ prefix.
	/// </summary>
	public const int ITEM_TYPE_AP_RECOVERY = 8;
	public const int ITEM_TYPE_RANKING_POINT = 9;
	/// <summary>
	/// Ten names, one per result value 0 to 9, so the entry at index v describes value v; a new
	/// result value needs a new entry here.
	/// </summary>
	public static readonly string[] ITEM_TYPE_NAMES = {
		"なし", "回復", "回復", "修理", "経験", "探索", "イベント", "素材", "AP回復", "ランキング",
	};

	// 武器の種類
	public const int WEAPON_TYPE_NON = 0;
	public const int WEAPON_TYPE_AXE = 3;
	/// <summary>
	/// Eleven names indexed by weapon type; index 3 is the axe, matching WEAPON_TYPE_AXE.
	/// </summary>
	public static readonly string[] WEAPN_TYPE_NAMES = {
		"なし", "剣", "槍", "斧", "銃", "弓", "杖", "書", "短剣", "爪", "盾",
	};

	// 武器の攻撃の種類 (weaponEffectType)
	public const int WEAPON_EFFECT_TYPE_POWER = 0;
	/// <summary>
	/// POWER, MAGIC and HEAL share the WEAPON_EFFECT_TYPE_ prefix and the values 0 to 2 with the
	/// element codes below; keep them apart by the field that holds them.
	/// </summary>
	public const int WEAPON_EFFECT_TYPE_MAGIC = 1;
	public const int WEAPON_EFFECT_TYPE_HEAL = 2;

	// 武器の属性 (effectId)
	public const int WEAPON_EFFECT_TYPE_NON = 0;
	public const int WEAPON_EFFECT_TYPE_FIRE = 1;
	public const int WEAPON_EFFECT_TYPE_ICE = 2;
	public const int WEAPON_EFFECT_TYPE_THUNDER = 3;
	public const int WEAPON_EFFECT_TYPE_LIGHT = 4;
	public const int WEAPON_EFFECT_TYPE_DARK = 5;
	public const int WEAPON_EFFECT_TYPE_POISON = 6;
	public const int WEAPON_EFFECT_TYPE_LONG_RANGE = 7;
	/// <summary>
	/// Eight background names, one per element code 0 to 7; index 0 is the plain weapon background.
	/// </summary>
	public static readonly string[] WEAPON_EFFECT_TYPE_BG_NAME_LIST = {
		"IconBgWeapon", "IconBgFire", "IconBgIce", "IconBgThunder",
		"IconBgLight", "IconBgDark", "IconBgPoison", "IconBgLongRange",
	};

	// 装備制限
	public const int WEAPON_EQUIP_LIMIT_TYPE_CHARA = 1;
	public const int WEAPON_EQUIP_LIMIT_TYPE_CLASS = 2;
	public const int WEAPON_EQUIP_LIMIT_TYPE_ATTRIBUTE = 3;

	public const int FLAG_POSSIBLE = 1;
	public const int FLAG_OPEN_NEXT_CODE = 0;
	public const int PRICE_TYPE_ZENY = 1;		// 銀貨払い
	public const int COMPOSITION_SUCCESSFUL = 1;

	// 出納帳 (logAddGetItem / logAddDeleteItem の種類)
	public const int LOG_ITEM_INDEX_UNIT = 10;
	/// <summary>
	/// UNIT and CONTINUE both equal 10.
	/// </summary>
	public const int LOG_ITEM_INDEX_CONTINUE = 10;
	public const int STORAGE_ITEM_WEAPON_SALE = 7;
	public const int JOB_ID_DUMMY_UNIT = 6;
	public const int JOB_ID_DUMMY_SYSTEM = 0;

	// 上限
	public const int MAX_USER_LEVEL = 99;
	public const int MAXNUM_COIN = 9999;
	public const int MINNUM_NICKNAME = 1;
	public const int MAXNUM_NICKNAME = 12;
	public const int BASENUM_BOX_UNIT = 5;
	public const int MAXNUM_BOX_UNIT = 200;
	public const int BASENUM_BOX_ITEM = 10;
	public const int MAXNUM_BOX_ITEM = 300;
	public const int USENUM_HUNT = 1;			// 魔物探索に使う金塊

	public const string SUPPORT_MAIL_BODY = "お問い合わせ内容をご記入ください。\n\n";

	/// <summary>
	/// Web ページの置き場所
	/// </summary>
	public static string GetPostUrlWeb()
	{
		// Returns ServerDefine.URL directly; DebugDefine.postUrlFlag is not read here.
		return ServerDefine.URL;
	}
}
