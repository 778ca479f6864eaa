/*
 * Declares the shared data of the GameManager MonoBehaviour. It defines integer codes for the
 * steps of its state machine, for map layers, for map event waits, for interrupt kinds and for
 * game modes, then the fields its methods read and write. Public fields are serialized by Unity,
 * so references set on the component in a scene or prefab fill them before Awake. Private fields
 * start from their initializers or from C# defaults: null for references, 0 for numbers and false
 * for flags. Since the class is partial, every member declared here is visible throughout
 * GameManager.
 */
using UnityEngine;
using System.Collections.Generic;


/**
 * GameManager
 * ゲーム管理メインロジック
 */
public partial class GameManager : MonoBehaviour
{
	/** 状態 */

	/** 状態定義 */
    private const int STATE_MAP_INIT = 0;
    /// <summary>
    /// The STATE_ codes run without gaps from 0 to 159, and each value is used once. A new state
    /// needs a value not yet taken, such as 160, because two states sharing a number could not be
    /// told apart by any comparison on state.
    /// </summary>
    private const int STATE_MAP_LOAD = 1;
    private const int STATE_OPTION_WINDOW = 2;
    /// <summary>
    /// Codes 3 and 4 come before the turn-start code 5. The remaining turn-related codes fill 6 to
    /// 12 without a gap.
    /// </summary>
    private const int STATE_SORTIE_PREPARE_WINDOW = 3;			//	出撃できるユニットセットへ移行
    private const int STATE_SORTIE_MAP_SET = 4;				//	出撃ユニットをマップに配置していく
    private const int STATE_MAP_START = 5;					//	ターン始め
    private const int STATE_MAP_REBORN = 6;				//	リポップ予定の部隊をフィールドに投入する
    private const int STATE_TURN_END_1 = 7;
    private const int STATE_TURN_END_2 = 8;
    private const int STATE_MAP_START_2 = 9;
    private const int STATE_NEXT_UNIT = 10;
    private const int STATE_MOVE_MAP = 11;
    private const int STATE_UNIT_HEALING = 12;
    private const int STATE_INPUT_UNIT = 13;				//	ユニットを触ったよ
    private const int STATE_MOVE_UNIT = 14;					//	ユニット移動移動状態
    private const int STATE_MOVE_UNIT_ATTACK = 15;			//	ユニット移動後攻撃できるよ(行動移動確認)ユニットのコマンド
    private const int STATE_COMMAND_ATTACK = 16;			//	攻撃コマンド選択
    private const int STATE_COMMAND_ACTION_ORDER = 17;
    private const int STATE_COMMAND_ORDER_CHANGE = 18;		//	おまかせ行動選択

    /// <summary>
    /// Item handling takes codes 19 to 22, numbered in the order their notes give: list, confirm,
    /// choose the exchange partner, then exchange.
    /// </summary>
    private const int STATE_ITEM_LIST = 19;					//	アイテムリストを出す
    private const int STATE_ITEM_USE_CONFIRM = 20;			//	本当に使う？確認
    private const int STATE_ITEM_CHANGE_SELECT_UNIT = 21;	//	交換できるユニット選択
    private const int STATE_ITEM_CHANGE = 22;				//	交換開始

    /// <summary>
    /// Enemy-turn codes occupy 23 to 28. Code 28 has no note but sits in the same block.
    /// </summary>
    private const int STATE_ENEMY_AI_WAIT = 23;				//	敵ターン	ユニットがもういるので待て
    private const int STATE_ENEMY_AI_MOVE = 24;				//	敵なう、移動を求める
    private const int STATE_ENEMY_AI_MOVE_2 = 25;			//	敵なう、移動後を求める
    private const int STATE_ENEMY_AI_ATTACK = 26;			//	アタック来るよ
    private const int STATE_ENEMY_AI_HEAL = 27;				//	回復来るよ
    private const int STATE_ENEMY_AI_CHEST_OPEN = 28;

    /// <summary>
    /// Codes 29 to 35 form the unit info and weapon, counter and cane selection block. None of them
    /// carries a note.
    /// </summary>
    private const int STATE_UNIT_INFO = 29;
    private const int STATE_UNIT_INFO_BACK = 30;
    private const int STATE_UNIT_INFO_DETAIL = 31;
    private const int STATE_UNIT_EQUIP_WEAPON_INFO = 32;
    private const int STATE_UNIT_WEAPON_SELECT = 33;
    private const int STATE_UNIT_COUNTER_SELECT = 34;
    private const int STATE_UNIT_CANE_SELECT = 35;

    private const int STATE_UNIT_ATTACK_SELECT = 36;		//	ウィンドウ開いて、攻撃対象選択
    private const int STATE_UNIT_HEAL_SELECT = 37;			//	ウィンドウ開いて、回復

    private const int STATE_NPC_BATTLE_WAIT = 38;

    /// <summary>
    /// Battle flow takes codes 39 to 49. The two injury codes, 48 and 49, close the block and share
    /// the same note.
    /// </summary>
    private const int STATE_BATTLE_LOADING = 39;			//	バトルロード
    private const int STATE_BATTLE_START_WINDOW = 40;       //  バトル開始

    private const int STATE_BATTLE_START = 41;				//	バトル開始前のカメラ遷移
    private const int STATE_BATTLE = 42;					//	バトル中
    private const int STATE_BATTLE_RESULT = 43;				//	バトルしゅーりょー
    private const int STATE_BATTLE_RESULT_EXP_LEARNING = 44;	//	経験値獲得表示中
    private const int STATE_BATTLE_DEAD = 45;				//	バトルしゅーりょー　死人がでた
    private const int STATE_BATTLE_RESULT_2 = 46;			//	バトル終了ウィンドウ閉じる
    private const int STATE_BATTLE_END = 47;				//	バトルおしまい片付け中
    private const int STATE_BATTLE_KEGA = 48;				//	バトルによるダメージで怪我
    private const int STATE_BATTLE_KEGA_2 = 49;				//	バトルによるダメージで怪我

    /// <summary>
    /// Codes 50 to 62 cover the end of a unit's action, death handling, map item use, chests, drops
    /// and item hand-over.
    /// </summary>
    private const int STATE_UNIT_END = 50;					//	ユニット行動完了
    private const int STATE_UNIT_END_CHECK = 51;
    private const int STATE_UNIT_DEAD = 52;					//	ユニットしにます
    private const int STATE_UNIT_DEAD_EVENT = 53;
    private const int STATE_UNIT_GET_UP = 54;
    private const int STATE_UNIT_ITEM_EFFECT = 55;			//	マップアイテム使用

    private const int STATE_UNIT_OPEN_CHEST = 56;			//	宝箱オープン
    private const int STATE_UNIT_ITEM_DROP_CHECK = 57;		//	アイテムドロップ判定
    private const int STATE_UNIT_ITEM_DROP = 58;			//	アイテムドロップ
    private const int STATE_UNIT_ITEM_HAND_OVER_MESSAGE = 59;		//	アイテム受け渡し通信
    private const int STATE_UNIT_ITEM_HAND_OVER_MESSAGE_2 = 60;		//	アイテム受け渡し通知表示
    private const int STATE_UNIT_ITEM_HAND_OVER_WINDOW = 61;		//	アイテム受け渡し受け取ったアイテム使用するかウィンドウ
    private const int STATE_UNIT_ITEM_SEND_STORAGE = 62;			//	アイテム自動送り

    /// <summary>
    /// Door handling has three codes, 63 to 65. Codes 64 and 65 carry the same note.
    /// </summary>
    private const int STATE_DOOR_OPEN = 63;					//	扉オープン
    private const int STATE_DOOR_GO_MOVE = 64;				//	扉通過して移動
    private const int STATE_DOOR_BACK_MOVE = 65;			//	扉通過して移動

    private const int STATE_UI_ACTIVE_ICON_WAIT = 66;		//	UI行動終了待ち

    private const int STATE_STAGE_START = 67;

    /// <summary>
    /// Stage clear uses 68 to 73, user rank up uses 74 and 75, and game over uses 76 to 78.
    /// </summary>
    private const int STATE_STAGE_CLEAR = 68;
    private const int STATE_STAGE_CLEAR_REWARD_GET = 69;
    private const int STATE_STAGE_CLEAR_CHECK = 70;
    private const int STATE_STAGE_CLEAR_REWARD_CONNECT = 71;
    private const int STATE_STAGE_CLEAR_REWARD_LOAD = 72;
    private const int STATE_STAGE_CLEAR_REWARD_WINDOW = 73;

    private const int STATE_USER_RANK_UP = 74;
    private const int STATE_USER_RANK_UP_2 = 75;

    private const int STATE_GAMEOVER = 76;
    private const int STATE_GAMEOVER_2 = 77;
    private const int STATE_GAMEOVER_WINDOW = 78;

    /// <summary>
    /// ADV codes take 79 to 84 and map event codes take 85 to 94. The map event waits are separate
    /// codes, one for each kind of effect being waited on.
    /// </summary>
    private const int STATE_EVENT_ADV_LOAD = 79;            //  ADV開始前ローディングイベント用
    private const int STATE_EVENT_ADV_START = 80;			//	ADV開始
    private const int STATE_EVENT_ADV = 81;					//	ADV中
    private const int STATE_EVENT_ADV_END = 82;				//	ADV終了
    private const int STATE_EVENT_ADV_END_2 = 83;
    private const int STATE_EVENT_ADV_AFTER_EVENT = 84;		// ADV終了時にイベントがあったら

    private const int STATE_EVENT_MAP = 85;					//	マップ演出中
    private const int STATE_EVENT_MAP_MOVE_CAMERA = 86;
    private const int STATE_EVENT_MAP_STAGE_START = 87;		//	マップ演出中
    private const int STATE_EVENT_MAP_WAIT_UNIT_SET_EFFECT = 88;		//	マップ演出待ち用
    private const int STATE_EVENT_MAP_WAIT_UNIT_MOVE = 89;          //  ユニット移動演出終了待ち用
    private const int STATE_EVENT_MAP_WAIT_UNIT_EFFECT = 90;			//	ユニット演出終了待ち用
    private const int STATE_EVENT_MAP_WAIT_UNIT_RETREAT = 91;
    private const int STATE_EVENT_MAP_WAIT_SCREEN_FADE_IN = 92;		//	画面フェード
    private const int STATE_EVENT_MAP_WAIT_SCREEN_FADE_OUT = 93;		//	画面フェード
    private const int STATE_EVENT_MAP_WAIT_TUTORIAL_MESSAGE = 94;    //  チュートリアルメッセージ表示用

    private const int STATE_EVENT_BATTLE_LOADING = 95;				//	ユニットペア演出でバトル時ローディング表示したい

    private const int STATE_EVENT_UNIT_POP_MOVE = 96;				//	ポップユニット移動
    private const int STATE_EVENT_UNIT_POP_WAIT = 97;				//	ポップユニット終了待ち

    /// <summary>
    /// The persuasion flow uses eight consecutive codes, 98 to 105. Failure is split into three
    /// codes, 101 to 103.
    /// </summary>
    private const int STATE_EVENT_PERSUASION_WINDOW = 98;			// 説得イベント　常駐選択ウィンドウ
    private const int STATE_EVENT_PERSUASION_START = 99;			// 説得イベント　始まったよ
    private const int STATE_EVENT_PERSUASION_SUCCESS = 100;			// 説得イベント　説得成功
    private const int STATE_EVENT_PERSUASION_FAIL_1 = 101;			// 説得イベント　説得失敗	説得失敗　退場会話
    private const int STATE_EVENT_PERSUASION_FAIL_2 = 102;			// 説得イベント　説得失敗	説得失敗　退場
    private const int STATE_EVENT_PERSUASION_FAIL_3 = 103;			// 説得イベント　説得失敗	説得失敗　退場後
    private const int STATE_EVENT_PERSUASION_LEAVE = 104;			// 説得イベント　説得拒否	説得拒否　退場
    private const int STATE_EVENT_PERSUASION_SELECT_TARGET = 105;	// 説得イベント　説得ターゲット選択

    private const int STATE_EVENT_DIALOG_STAGE_CONTINUE_1 = 106;	//	ステージコンティニュー　ダイアログ表示
    private const int STATE_EVENT_DIALOG_STAGE_CONTINUE_2 = 107;	//	ステージコンティニュー　ダイアログ待ち

    private const int STATE_STAGE_CLEAR_CONDITION = 108;
    private const int STATE_CONTIUNE_DIALOG_1 = 109;
    private const int STATE_CONTIUNE_DIALOG_2 = 110;
    private const int STATE_CONTIUNE_EFFECT = 111;

    private const int STATE_GAMEOVER_CONTINUE_DIALOG = 112;
    private const int STATE_GAMEOVER_GIVEUP_DIALOG = 113;

    /// <summary>
    /// Server communication codes take 114 to 120. Only 114 to 117 carry notes.
    /// </summary>
    private const int STATE_CONNECT_STAGE_CLEAR = 114;				//	サバーに送信して処理待つぜ
    private const int STATE_CONNECT_STAGE_CLEAR_2 = 115;			//	サバー送信終了
    private const int STATE_CONNECT_CONTINUE = 116;					//	サバーに送る待つぜ　十字石用
    private const int STATE_CONNECT_PERSUATION_GOLD_USE = 117;		//	説得行動予約送る待つぜ　コイン用
    private const int STATE_CONNECT_ACT_PAY = 118;
    private const int STATE_CONNECT_ACT_RECOVERY = 119;
    private const int STATE_CONNECT_ACT_PAY_SCENE_END = 120;

    private const int STATE_ACT_NOT_ENOUGH = 121;					//	AP足りていない時の処理
    private const int STATE_ACT_NOT_ENOUGH_DIALOG_1 = 122;
    private const int STATE_ACT_NOT_ENOUGH_DIALOG_2 = 123;
    private const int STATE_ACT_NOT_ENOUGH_USE_GOLD_DIALOG = 124;

    private const int STATE_DIALOG_INTERRUPT = 125;					//	中断ダイアログ
    private const int STATE_MESSAGE_INTERRUPT = 126;				//	中断ダイアログ
    private const int STATE_JEM_BUY = 127;							//	石購入

    private const int STATE_WAIT_MAP_OBJECT_INFO_WINDOW = 128;		//	UI待ち

    private const int STATE_WAIT_MESSAGE = 129;						//	メッセージウィンドウ終わるまで待ち

    private const int STATE_RESUME_CONNECT_START = 130;				//	Resumeフラグ立ってるからとりに電話
    private const int STATE_RESUME_CONNECT_RETRY = 131;				//	ダメだったから再度接続

    private const int STATE_MAP_SHAKE = 132;

    private const int STATE_UNIT_MAP_WARP_START = 133;				//	ワープ
    private const int STATE_UNIT_MAP_WARP_END = 134;				//	ワープ

    private const int STATE_UNIT_DEAD_CONTINUE = 135;

    private const int STATE_UNIT_TRAP_ON = 136;						//	罠発動

    private const int STATE_DRAW_BATTLE_SKIP = 137;					//	戦闘スキップ

    private const int STATE_DIALOG_TURN_END = 138;					//	ターン終了ダイアログ
    private const int STATE_WAIT_TURN_END = 139;					//	ターン終了ダイアログ終了

    private const int STATE_TRIGGER_EVENT = 140;					//	ENEMY_PHASE_EVENTなどのtriggerEvent発生

    /// <summary>
    /// STATE_BACK_STATE is a state code, 141. It is a separate thing from the backState list field
    /// declared further down.
    /// </summary>
    private const int STATE_BACK_STATE = 141;						//	STATE退避用

    //  些細な時間待ち用
    private const int STATE_WAIT_TIME = 142;
    /// <summary>
    /// STATE_WAIT_TIME and STATE_WAIT_TIME_2 are 142 and 143, declared next to each other under the
    /// shared note on short waits.
    /// </summary>
    private const int STATE_WAIT_TIME_2 = 143;

    private const int STATE_WAIT_LOAD_CONTINUE = 144;				//	続きから遊ぶ、ローディング待ち

    private const int STATE_WAIT_LOAD_ALLY_BATTLE_UNIT = 145;		//	ユニット配置待ち

    private const int STATE_WAIT_SCENE_OUT = 146;					//	シーン切り替え待ち

    //  協定対戦
    private const int STATE_VS_PLAYER_WAIT_1 = 147;					//	他プレイヤー情報取得待ち
    /// <summary>
    /// The versus codes run from 147 to 154, and the ranking display code is 155.
    /// </summary>
    private const int STATE_VS_PLAYER_WAIT_2 = 148;					//	他プレイヤー情報取得待ち
    private const int STATE_VS_PLAYER_DRAW = 149;					//	配置プレイヤー情報を表示するよ
    private const int STATE_VS_SORTIE_WAIT = 150;					//	ユニットの出撃設定を送信した状態
    private const int STATE_VS_WAIT_LOAD_BATTLE_UNIT = 151;			//	相手側の配置部隊を表示したよ
    private const int STATE_VS_ACTION_WAIT = 152;					//	戦闘終了行動終了待ち
    private const int STATE_VS_WIN = 153;							//	先に目標スコアに到達した勝者
    private const int STATE_VS_BACK_SCENE = 154;					//	バトル終了して、バトル前のマップに戻るときに使用

    private const int STATE_RANKING_DRAW = 155;						//	ランキングの状況を表示

    private const int STATE_CONNECT_ERROR = 156;					//	コネクトエラー

    /// <summary>
    /// The quest-status failure codes 157 to 159 end the STATE_ range, so 159 is the highest state
    /// value.
    /// </summary>
    private const int STATE_QUEST_STATUS_NG = 157;					//	クエスト状態失敗
    private const int STATE_QUEST_STATUS_NG_RESET = 158;			//	クエスト状態失敗	リセット実行
    private const int STATE_QUEST_STATUS_NG_SAVE = 159;				//	クエスト状態失敗	リセット実行したのでセーブ

    /// <summary>
    /// The MAP_LAYER_ codes are public, so code outside GameManager can name them. The numbered
    /// layers are one-based in name but zero-based in value: MAP_LAYER_1 is 0 and MAP_LAYER_6 is 5.
    /// The effect, unit, touch and water layers follow at 6 to 9.
    /// </summary>
    public const int MAP_LAYER_1 = 0;
    public const int MAP_LAYER_2 = 1;
    public const int MAP_LAYER_3 = 2;
    public const int MAP_LAYER_4 = 3;
    public const int MAP_LAYER_5 = 4;
    public const int MAP_LAYER_6 = 5;
    public const int MAP_LAYER_EFFECT = 6;
    public const int MAP_LAYER_UNIT = 7;
    public const int MAP_LAYER_TOUCH = 8;
    public const int MAP_LAYER_WATER = 9;

    /// <summary>
    /// The map event codes run from 0 to 5. The last one, MAP_EVENT_WIN, drops the WAIT_ part of
    /// the name but continues the same numbering. The int field mapEventWaitState starts at 0, the
    /// same number as MAP_EVENT_WAIT_STATE_TURN.
    /// </summary>
    private const int MAP_EVENT_WAIT_STATE_TURN = 0;
    private const int MAP_EVENT_WAIT_ENEMY_DESTROY = 1;
    private const int MAP_EVENT_WAIT_ADV = 2;
    private const int MAP_EVENT_WAIT_WIN_CONDTION_END = 3;
    private const int MAP_EVENT_WAIT_TRIGGER_EVENT = 4;
    private const int MAP_EVENT_WIN = 5;

    /// <summary>
    /// The interrupt kinds are 0 to 2. The int field interruptFlag starts at 0, the value of
    /// INTERRUPT_TYPE_NORMAL.
    /// </summary>
    private const int INTERRUPT_TYPE_NORMAL = 0;
    private const int INTERRUPT_TYPE_BATTLE = 1;
    private const int INTERRUPT_TYPE_PERSUASION = 2;

    // ゲームモード　GlobalData.gameModeType と同じ番号（0 通常　1 対人戦）
    private const int GAME_MODE_TYPE_ADV = 0;
    private const int GAME_MODE_TYPE_VSPLAYER = 1;

    /// <summary>
    /// This holds one of the STATE_ constants. As an unset int field it starts at 0, which is
    /// STATE_MAP_INIT.
    /// </summary>
    private int state;
    /// <summary>
    /// As a public field, soundManager is serialized by Unity and shows in the Inspector. The
    /// private fields after it are not serialized, because none carries [SerializeField].
    /// </summary>
    public SoundManager soundManager;
    private ConnectObject connectObject;
    /// <summary>
    /// This starts at 0, the same number as GAME_MODE_TYPE_ADV, until code assigns it.
    /// </summary>
    private int gameModeType;
    private string continueStageNextStageId;
    private int continueStageCounter;
    private string continueStageFirstStageId;
    private int battleBgmId;
    private bool battleBgmSkipFlag;
    private bool battleBgmSkipOrder;
    private int turn;
    private int activeIndex;
    private UnitObject actionUnit;
    private UnitObject attackTargetUnit;
    private UnitObject deadUnit;
    private UnitObject deadMessageUnit;
    private UnitObject treasureUnit;
    private bool treasureEnemyDropFlag;
    private MapChipObject chestOnMapChipObect;
    private MapChipObject doorOnMapChipObect;
    /// <summary>
    /// The attack and defense sides each get their own damage, All-named damage, drain and
    /// shortDraw ints. All of them start at 0.
    /// </summary>
    private int searchAiDamage;
    private int damageAttack;
    private int damageDefense;
    private int damageAttackAll;
    private int damageDefenseAll;
    private int drainAttack;
    private int drainDefense;
    private int shortDrawAttack;
    private int shortDrawDefense;
    private bool firstAttackFlag;
    /// <summary>
    /// None of the list or dictionary fields has an initializer, so each one is null until it is
    /// assigned. Calling Add, Count or an indexer on one before then throws NullReferenceException.
    /// </summary>
    private List<UnitObject> unitList;
    private List<UnitObject> deadUnitList;
    /// <summary>
    /// The keys are strings. Dictionary.Add throws ArgumentException on a repeated key, while
    /// assigning through the indexer replaces the unit already stored under that key.
    /// </summary>
    private Dictionary<string, UnitObject> loadUnitList;
    private List<MapObject> mapObjectList;
    private List<TrapObject> trapObjectList;
    private WaitTimeObject waitTime;
    private UnitObject targetAttackEnemy;
    private UnitObject targetHealEnemy;
    private UnitObject targetMedicalEnemy;
    private MapObject targetChest;
    private UnitObject selectUnit;
    private UnitObject expLearningUnit;
    private int expLearningValue;
    private TreasureManager treasureManager;
    private int dropItemTreasureId;
    private int dropItemItemType;
    private int dropItemItemId;
    private List<ItemData> sendItemList;
    private UnitObject orderUnitNext;
    private UnitObject orderUnitLast;
    private MapObject waitAnimationObject;
    private int waitAnimationBackX;
    private int waitAnimationBackY;
    private UnitObject popUnitObject;
    private int unitGroupSetFlag;
    public GameObject panelMap;
    /// <summary>
    /// This is a two-level list: each map[i] is a list of its own. The inner lists can differ in
    /// length, and each one must be created before it is indexed.
    /// </summary>
    private List<List<MapChipObject>> map;
    private List<MapChipWaterObject> mapWater;
    /// <summary>
    /// This is a public serialized array, so its length comes from the component's saved data
    /// unless code replaces the array.
    /// </summary>
    public GameObject[] mapLayerPanel;
    private bool mapMoveFlag;
    private MapChipObject selectMapObject;
    /// <summary>
    /// There are four separate fields, numbered 1 to 4, rather than an array. Code that handles all
    /// four must name each one.
    /// </summary>
    private MapChipAreaOutSprite mapChipAreaOutSprite_1;
    private MapChipAreaOutSprite mapChipAreaOutSprite_2;
    private MapChipAreaOutSprite mapChipAreaOutSprite_3;
    private MapChipAreaOutSprite mapChipAreaOutSprite_4;
    public MapFilterObject mapFilterObject;
    public MapCloudManager mapCloudManager;
    private int cloudSpeed;
    private int cloudKakudo;
    private int cloudNumber;
    private int cloudSize;
    public BattleAnimeSkipEffect battleAnimeSkipEffect;
    public FadeObject fade;
    private Loading textLoading;
    public DragAreaMap dragArea;
    public List<UnitObject> attackTargetList;
    public List<UnitObject> healTargetList;
    public List<UnitObject> medicalTargetList;
    public int moveRangeMax;
    private MessageWindow messageWindow;
    private SelectWindow selectWindow;
    private SelectPayJemWindow selectPayJemWindow;
    private JemBuyListWindow jemBuyListWindow;
    public UiTitleWindow titleWindow;
    private NGUITitleWindow nguiTitleWindow;
    private UiSelectNextStageWindow uiSelectNextStageWindow;
    public UiTerrainWindow uiTerrainWindow;
    public UiActWindow uiActWindow;
    private UiUnitCommandButton cancelButton;
    private MapObjectDetailWindow mapObjectDetailWindow;
    private int mapEventTokenIndex;
    private bool sortieOverFlag;
    private bool mapEventSkipFlag;
    /// <summary>
    /// This maps one int to one int. Setting a key through the indexer replaces any earlier value,
    /// and reading a missing key through the indexer throws KeyNotFoundException.
    /// </summary>
    private Dictionary<int, int> subRoutineExecBackIndexList;
    public AdvManager advManager;
    private StageData stageData;
    private int advId;
    private List<List<int>> persuasionAdvData;
    private List<string> persuasionAdvString;
    private List<int> finishAdvIdList;
    private int mapEventWaitState;
    private List<MapChipObject> eventMapChipList;
    private int mapEventWaitTurnNumber;
    private bool mapEventOneFlag;
    private bool mapEventNewUnit;
    private int stageClearState;
    private bool stageClearFlag;
    private int leavingQuestStatus;
    private int unitFrameNumber;
    private int apMaxNumber;
    private float cameraSavePositionX;
    private float cameraSavePositionY;
    private int sortieNumberMax;
    private bool payActBackgroundFlag;
    private bool payActFlag;
    private int payActTemp;
    private int payActPost;
    private int payActConnectCounter;
    private int gameOverType;
    private int weaponZeroFlag;
    private int nextStageLoadState;
    private bool assetbundleLoadFlg;
    private bool searchUnitRouteFlg;
    private bool duringFadeFlag;
    private List<int> unitSortieConditionList;
    private TutorialWindow tutorialWindow;
    private List<TutorialReservData> tutorialList;
    public int tutorialButtonState;
    public int tutorialButtonId;
    private List<AdvEventData> advEventDataList;
    private List<TriggerEventWaitTurn> triggerEventWaitTurnList;
    private List<TriggerEventExamineData> triggerEventExamineDataList;
    private List<TriggerEventExamineData> triggerEventCallDataList;
    private UnitObject persuasionUnit;
    private List<UnitObject> persuasionUnitList;
    private bool persuasionSuccessFlag;
    private List<AllyUnitInitPos> allyUnitInitPosList;
    private List<RebornEnemyData> rebornEnemyList;
    private List<ActionBeforEffect> actionBeforEffectList;
    public UiUnitCommandWindow uiUnitCommandWindow;
    public GameObject uiFade;
    public BattleWindow battleWindow;
    private NGUILabel battleAllyUnitName;
    private NGUILabel battleAllyUnitLevel;
    private NGUILabel battleEnemyUnitName;
    private NGUILabel battleEnemyUnitLevel;
    private bool section_reward_flag;
    private bool chapter_reward_flag;
    public UiSortiePrepareWindow uiSortiePrepareWindow;
    public UiBattleResultWindow uiBattleResultWindow;
    public UiBattleDeadWindow uiBattleDeadWindow;
    public UiActiveBattleWindow uiActiveBattleWindow;
    public StageClearWindow stageClearWindow;
    /// <summary>
    /// [System.NonSerialized] stops Unity from serializing this public field. It therefore does not
    /// appear in the Inspector and is null on each load until code assigns it.
    /// </summary>
    [System.NonSerialized] public UiUnitInfoWindow uiUnitInfoWindow;
    public UiUnitDetailInfoWindow uiUnitDetailInfoWindow;
    public UiUnitHandItemWindow uiUnitHandItemWindow;
    public UiWeaponChangeWindow uiWeaponChangeWindow;
    public UiCaneChangeWindow uiCaneChangeWindow;
    public UiPersuasionWindow uiPersuasionWindow;
    public UiSortieUnitSelect uiSortieUnitSelect;
    private UiVictoryCondition uiVictoryCondition;
    private UiRankingDataWindow uiRankingDataWindow;
    public UiOptionWindow uiOptionWindow;
    private UiGameoverWindow uiGameoverWindow;
    private UiStageClearRewardWindow uiStageClearRewardWindow;
    private WeaponDetailWindow weaponDetailWindow;
    private ItemDetailWindow itemDetailWindow;
    private ItemGetWindow itemGetWindow;
    private RankingItemGetWindow rankingItemGetWindow;
    public GameObject layerUi;
    public UIPanel uiPanel;
    private List<AiWaitReleaseAreaData> aiWaitReleaseAreaData;
    public CameraBattle cameraBattle;
    public CameraMap cameraOther;
    public CameraBattle cameraBattleEffect3D;
    /// <summary>
    /// cameraYNow and the two cameraSavePosition floats are plain floats starting at 0f. They are
    /// not tied to any camera until code writes them.
    /// </summary>
    private float cameraYNow;
    public BattleManager battleManager;
    /// <summary>
    /// battleWindowOpenHeight starts at 0f. It is a different field from BATTLE_WINDOW_OPEN_HEIGHT
    /// below, which starts at 400f.
    /// </summary>
    private float battleWindowOpenHeight;
    private bool battleHealFlag;
    private bool eventBattleFlag;
    private int eventBattleAllyUnitId;
    private int eventBattleAllyDamage;
    private int eventBattleAllyAttackType;
    private int eventBattleEnemyUnitId;
    private int eventBattleEnemyDamage;
    private int eventBattleEnemyAttackType;
    private UnitObject useItemUnit;
    private int useItemIndex;
    private List<UnitObject> changeItemTargetList;
    private UnitObject changeItemTarget;
    private List<int> backState;
    private UnitObject itemResultTargetUnit;
    private int itemResultType;
    private int itemResultValue;
    private List<int> winConditionsTarget;
    private List<int> loseConditionsTarget;
    private List<int> loseConditionsTarget_2;
    private List<ConditionsArriveData> winConditionsArrive;
    private List<ConditionsArriveData> loseConditionsArrive;
    private bool winConditionStep;
    private bool winStepFlag;
    private int winStepType;
    private int winStepTargetUnitMapId;
    private List<int> winConditionText;
    private List<int> loseConditionText;
    private List<int> winConditionItemId;
    private List<int> winConditionItemCounter;
    private List<int> winConditionItemMax;
    private int winConditionTalkTargetMapUnitId;
    private int winConditionTalkUnitId;
    private bool winConditionTalkFlag;
    private bool winConditionEnemyAllDeadFlag;
    private bool loseConditionOneDeadFlag;
    private bool systemResurrectionFlag;
    private bool debugWinFlag;
    private EntangledInt apRecoveryItemCounter;
    private int gameOverSayId;
    private int uniqueTitleMessageSetId;
    private int uniqueLoseMessageSetId;
    private UnitObject mapEventTargetUnitObject;
    private Loading loadingObject;
    private WaitTimeObject unitTouchProtectTime;
    private EnvironSoundObject environSoundObject;
    private List<mapChipDamageData> mapChipDamageDataList;
    private List<mapWarpArea> mapWarpAreaList;
    private int mapWarpIndex;
    private int mapWarpType;
    private List<MapChipAddHistoryData> mapChipAddHistoryDataList;
    private int unitHpParcentTriggerEventUnitId;
    private int unitHpParcentTriggerEventHpParcent;
    /// <summary>
    /// Each key maps to its own List&lt;int&gt;, which is null until created. Adding a number for a
    /// new key therefore needs a new list stored under that key first.
    /// </summary>
    private Dictionary<int, List<int>> triggerEventList;
    /// <summary>
    /// These are int-to-int pairs. Each key holds a single value, so storing again under a key
    /// replaces the earlier one.
    /// </summary>
    private Dictionary<int, int> triggerEventDropItemList;
    private List<triggerUnitEventData> deadTriggerEventList;
    private List<triggerUnitEventData> battleTriggerEventList;
    private List<triggerUnitEventData> openChestTriggerEventList;
    private List<mapWarpCounterTriggerData> mapWarpCounterTriggerDataList;
    private string nextSceneName;
    private int interruptFlag;
    private bool interruptSaveFlag;
    private bool saveInterruptDataForcingFlag;
    private int waitTimeNextState;
    private int optionType;
    private int pauseFlag;
    private bool turnEndSelectFlag;
    private List<string> vsOpponentList;
    private int vsOpponentIndex;
    private NGUIVsEnemyTurn nguiVsEnemyTurn;
    private List<VsActionData> vsActionData;
    private int vsWinPoint;
    private int vsWinPoint1P;
    private int vsWinPoint2P;
    private int vsDamageAttackAll;
    private int vsDamageDefenseAll;
    private int vsTurnLimit;
    private int vsLevelCap;
    private bool vsOffLineModeFlag;
    private List<int> vsSortieConditionList;
    private Dictionary<int, int> rankingStageGroupUnitId;
    private int rankingClearStageCounter;
    private int rankingAllTurn;
    private int rankingEnemyKillCounter;
    private int rankingDamageScore;
    private int rankingPoint;
    private float debugTime;
    private bool testStateFlag;
    /// <summary>
    /// From here to the end, fields carry initializers. Since they are private and unserialized,
    /// each new GameManager starts with exactly these values and no Inspector edit can change them.
    /// </summary>
    private float mapChipMagn = 1f;
    /// <summary>
    /// Several ints from here on start at -1 instead of C#'s default 0. A test against 0 does not
    /// match them at start, and a test against -1 does.
    /// </summary>
    private int subRoutineFinishState = -1;
    private int mapEventWaitAdvId = -1;
    private int mapEventWaitTriggerEventId = -1;
    private int mapEventFinishState = -1;
    /// <summary>
    /// usedCoinCounter starts at 1, not 0.
    /// </summary>
    private int usedCoinCounter = 1;
    private int talkAdvId = -1;
    /// <summary>
    /// These five are named like constants but are mutable private float fields, so any method of
    /// the class can change them. Each instance begins with the values written here.
    /// </summary>
    private float BATTLE_WINDOW_OPEN_SPEED = 6000f;
    private float BATTLE_WINDOW_OPEN_TIME = 0.6f;
    private float ADV_WINDOW_OPEN_SPEED = 16f;
    private float ADV_WINDOW_OPEN_TIME = 0.6f;
    private float BATTLE_WINDOW_OPEN_HEIGHT = 400f;
    /// <summary>
    /// Both item drop values start at -1.
    /// </summary>
    private int itemDropAmountHitPoint = -1;
    private int itemDropAmount = -1;
    /// <summary>
    /// The win and lose turn limits both start at -1, not 0.
    /// </summary>
    private int winConditionsTurn = -1;
    private int loseConditionsTurn = -1;
    /// <summary>
    /// All six trigger event id fields, from triggerEventId to unitHpParcentTriggerEventId, start
    /// at -1.
    /// </summary>
    private int triggerEventId = -1;
    private int unitDeadTriggerEventId = -1;
    private int battleTriggerEventId = -1;
    private int callTriggerEventId = -1;
    private int examineTriggerEventId = -1;
    private int unitHpParcentTriggerEventId = -1;
    /// <summary>
    /// rankingStageUnitLevel starts at 9, while the two ranking fields after it start at -1.
    /// </summary>
    private int rankingStageUnitLevel = 9;
    private int rankingLotUp = -1;
    private int rankingPointItemId = -1;
}
