/*
 * Plays the game's music, sound effects and jingles through one persistent SoundManager, built
 * from a prefab on the first Get call, which loads clips by file name through AssetBundleManager.
 * Music runs on two sources, bgm and bgmField, and switching between or within them goes through a
 * small state machine: the play methods set a fade state and queue the next track id, and Update
 * steps a per-source fade factor each frame and starts the queued track once that factor reaches
 * zero. Music volume is mostly written as a base volume times that fade factor times the user
 * setting divided by five. Sound effects alternate between two sources, are cached by id after
 * their first load, and can have their stereo pan swept by a coroutine. A jingle can silence the
 * music and effects, and Update then holds every fade until the jingle ends and fades the active
 * music back in.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Needs the prefab's AudioSource fields wired before Init runs, and relies on UserSystemData and
/// AssetBundleManager.instance being usable at that point.
/// </summary>
public class SoundManager : MonoBehaviour
{

    public const int BGM_MAX = 5;
    public const int SE_MAX = 5;

    /// <summary>
    /// The single shared instance; Get creates it on first use, and Init keeps it alive across
    /// scene loads with DontDestroyOnLoad.
    /// </summary>
    private static SoundManager instance;

    /// <summary>
    /// Values of state, which records the channel in charge: the title on bgm, other music on bgm,
    /// or field music on bgmField. playBgm and playBgmField branch on it to choose between a fade
    /// and an immediate switch.
    /// </summary>
    private const int STATE_NON = 0;
    private const int STATE_STOP = 1;
    private const int STATE_PLAY_TITLE = 2;
    private const int STATE_PLAY_BGM = 3;
    private const int STATE_PLAY_FIELD = 4;

    /// <summary>
    /// Values of stateBgm: VOL_DOWN fades out and then applies any queued switch, VOL_UP fades in,
    /// and VOL_DOWN_STOP fades out and then calls stopBgm. Update acts on them each frame.
    /// </summary>
    private const int STATE_BGM_STOP = 0;
    private const int STATE_BGM_PLAY = 1;
    private const int STATE_BGM_VOL_DOWN = 2;
    private const int STATE_BGM_VOL_UP = 3;
    private const int STATE_BGM_VOL_DOWN_STOP = 4;

    /// <summary>
    /// The same fade states for the bgmField source, held in stateField and stepped by the second
    /// half of Update.
    /// </summary>
    private const int STATE_FIELD_STOP = 0;
    private const int STATE_FIELD_PLAY = 1;
    private const int STATE_FIELD_VOL_DOWN = 2;
    private const int STATE_FIELD_VOL_UP = 3;
    private const int STATE_FIELD_VOL_DOWN_STOP = 4;

    private int state = STATE_NON;

    /// <summary>
    /// Id of the track now on bgm, or -1 when there is none. playBgm_2 ignores a request for this
    /// id, so callers reset it to -1 when the track must restart.
    /// </summary>
    private int playBgmId = -1;
    /// <summary>
    /// Track queued to start once the current fade-out reaches zero, or -1 when nothing is queued.
    /// Update checks it before nextBgmFieldId, so when both are set the bgm switch runs and the
    /// field id stays queued.
    /// </summary>
    private int nextBgmId = -1;
    /// <summary>
    /// Field counterparts of playBgmId and nextBgmId, for the bgmField source.
    /// </summary>
    private int playBgmFieldId = -1;
    private int nextBgmFieldId = -1;
    private int stateBgm = STATE_BGM_STOP;
    private int stateField = STATE_FIELD_STOP;

    /// <summary>
    /// Music source used by playBgm and the title track; playBgm_2 turns its loop on and
    /// playTitleBgm turns it off again.
    /// </summary>
    public AudioSource bgm;
    /// <summary>
    /// Second music source, driven by playBgmField; keeping it apart from bgm lets one source fade
    /// while the other starts.
    /// </summary>
    public AudioSource bgmField;
    /// <summary>
    /// playSe alternates between se and se_2 so two effects can overlap; se_loop serves playSe_loop
    /// and jingle serves playJingle.
    /// </summary>
    public AudioSource se;
    public AudioSource se_2;
    public AudioSource se_loop;
    public AudioSource jingle;

    /// <summary>
    /// Per-id clip caches filled lazily by GetSeData and GetJingleData. Load sizes them from the
    /// file-name tables, so they are null until Init has run.
    /// </summary>
    private AudioClip[] bgmClip;
    private AudioClip[] seClip;
    private AudioClip[] jingleClip;

    /// <summary>
    /// Base music volumes; the music volume writes multiply them by a fade factor and by
    /// volumeBgmFlag.
    /// </summary>
    private float volumeBgm = 1.0f;
    private float volumeBgmField = 1.0f;
    /// <summary>
    /// Base effect volume; effect and jingle sources get volumeSe * volumeSeFlag each time they
    /// start.
    /// </summary>
    private float volumeSe = 1.0f;
    private float volumeSeFlag = 1.0f;
    /// <summary>
    /// Fade factor of bgmField, kept in 0 to 1, stepped by Update during field fades and zeroed by
    /// a muting jingle.
    /// </summary>
    private float pauseVolumeBgmField = 1.0f;

    /// <summary>
    /// Seconds for a full fade. Each frame a factor moves by deltaTime / 0.5, so at 60 frames per
    /// second that is about 0.033 per frame, or 30 frames to go from 1 to 0.
    /// </summary>
    private float pauseVolumeTime = 0.5f;
    /// <summary>
    /// Fade factor of bgm, with the same range and use as pauseVolumeBgmField.
    /// </summary>
    private float pauseVolumeBgm = 1.0f;

    private bool muteFlag = false;

    /// <summary>
    /// Set once the title track has been started, so later playTitleBgm calls go to the map music
    /// until clearTitleBgm resets it.
    /// </summary>
    private bool titleBgmFlag = false;

    /// <summary>
    /// Which effect source the next playSe uses: 0 picks se and 1 picks se_2. It flips on every
    /// call, and because it starts at 1 the first effect goes to se_2.
    /// </summary>
    private int sePlayTrack = 1;

    private int lastSe = -1;

    //BGMファイル一覧
    public static int BGM_FIELD = 0;
    public static int BGM_FIELD_BOSS = 1;
    public static int BGM_BATTLE = 2;
    public static int BGM_BATTLE_BOSS = 3;
    public static int BGM_FIELD_NIGHT = 4;
    public static int BGM_BATTLE_HEAL = 5;
    public static int BGM_QUEST_MAP = 6;
	public static int BGM_TITLE = 7;
    public static int BGM_VILLAGE = 8;
    public static int BGM_VILLAGE_PIANO = 9;
    public static int BGM_COMPATRIOT = 10;
    public static int BGM_PUB = 11;
    public static int BGM_ITEMSHOP = 12;
    public static int BGM_TEMPLE = 13;
    public static int BGM_SMITH = 14;
    public static int BGM_GOLD = 15;
    public static int BGM_FOREST_SEARCH = 16;
    public static int BGM_CEDRIC_THEATER = 17;
    public static int BGM_DALTON_THEATER = 18;
    public static int BGM_DALTON_THEATER_2 = 19;
    public static int BGM_FOREST_SEARCH_2 = 20;
    public static int BGM_PERSUATION = 21;
    public static int BGM_SAD = 22;
    public static int BGM_SAD_PIANO = 23;
    public static int BGM_DESERT = 24;
    /// <summary>
    /// Indexed by the BGM_ ids above, so an entry's position must match its id; LoadBgm looks names
    /// up by index with no range check.
    /// </summary>
    public static readonly string[] BGM_FILE_NAMES = {
        "bgm_field_minor",  // BGM_FIELD
        "bgm_field_boss",  // BGM_FIELD_BOSS
        "bgm_battle_type2",  // BGM_BATTLE
        "bgm_lastboss_type4",  // BGM_BATTLE_BOSS
        "bgm_field_night",  // BGM_FIELD_NIGHT
        "bgm_heal03",  // BGM_BATTLE_HEAL
        "bgm_map",  // BGM_QUEST_MAP
		"bgm_title",  // BGM_TITLE
        "bgm_village",  // BGM_VILLAGE
        "bgm_village_piano",  // BGM_VILLAGE_PIANO
        "bgm_compatriot",  // BGM_COMPATRIOT
        "bgm_pub",  // BGM_PUB
        "bgm_itemshop",  // BGM_ITEMSHOP
        "bgm_sanctuary2",  // BGM_TEMPLE
        "bgm_smith",  // BGM_SMITH
        "bgm_gold",  // BGM_GOLD
        "bgm_search",  // BGM_FOREST_SEARCH
        "bgm_cedric_theater",  // BGM_CEDRIC_THEATER
        "bgm_dalton_theater",  // BGM_DALTON_THEATER
        "bgm_dalton_theater2",  // BGM_DALTON_THEATER_2
        "bgm_forest_search",  // BGM_FOREST_SEARCH_2
		"bgm_persuasion",  // BGM_PERSUATION
        "bgm_sad_oke",  // BGM_SAD
        "bgm_sad_piano",  // BGM_SAD_PIANO
        "bgm_desert",  // BGM_DESERT
	};


    //SEファイル一覧
    public static int SE_DECISION = 0;
    public static int SE_DECISION_SHORT = 1;
    public static int SE_CANCEL = 2;
    public static int SE_SELECT = 3;
    public static int SE_NG = 4;
    public static int SE_LEVELUP_ON = 5;
    public static int SE_MONEY = 6;
    public static int SE_TAP = 7;
    public static int SE_TAP_2 = 8;
    public static int SE_BATTLE_MISS = 9;
    public static int SE_COMMANDER_ATTACK = 10;
    public static int SE_COMMANDER_CRITICAL = 11;
    public static int SE_METER = 12;
    public static int SE_WALK = 13;
    public static int SE_STEP = 14;
    public static int SE_DISAPPEAR = 15;
    public static int SE_GUARD = 16;
    public static int SE_HEAL01 = 17;
    public static int SE_HEAL02_01 = 18;
    public static int SE_HEAL02_02 = 19;
    public static int SE_HEAL02_03 = 20;
    public static int SE_MAGIC00 = 21;
    public static int SE_MAGIC01 = 22;
    public static int SE_SYUWA = 23;
    public static int SE_SYUWA_2 = 24;
    public static int SE_MAGIC04 = 25;
    public static int SE_PIKAN = 26;
    public static int SE_WEREWOLF_CRY = 27;
    public static int SE_TREASURE_CHEST_OPEN = 28;
    public static int SE_ATTACK_HATCHET = 29;
    public static int SE_ATTACK_HATCHET_CRITICAL = 30;
    public static int SE_ATTACK_GUN = 31;
    public static int SE_ATTACK_RIFLE_CHARGE = 32;
    public static int SE_ATTACK_RIFLE_CHARGE_2 = 33;
    public static int SE_ATTACK_RIFLE = 34;
    public static int SE_GRASS = 35;
    public static int SE_FORGING_HAMMER = 36;
    public static int SE_FORGING_HAMMER_2 = 37;
    public static int SE_FORGING_THROW = 38;
    public static int SE_ATTACK_PUNCH = 39;
    public static int SE_ATTACK_PUNCH_S = 40;
    public static int SE_FLY_WING = 41;
    public static int SE_HARPY_FLY = 42;
    public static int SE_HARPY_KICK = 43;
    public static int SE_HARPY_KICK_CRITICAL = 44;
    public static int SE_HARPY_WING = 45;
    public static int SE_HEAVYARMOR_FIELDWALK = 46;
    public static int SE_HEAVYARMOR_FIELDWALK_2 = 47;
    public static int SE_HEAVYARMOR_FIELDWALK_3 = 48;
    public static int SE_HEAVYARMOR_BATTLEWALK = 49;
    public static int SE_HEAVYARMOR_PUNCH = 50;
    public static int SE_HEAVYARMOR_PUNCH_CRITICAL = 51;
    public static int SE_ZILANT_FLY = 52;
    public static int SE_DRAGONFIRE = 53;
    public static int SE_DECISION_3 = 54;
    public static int SE_FAST_RUN = 55;
    public static int SE_HEAVYARMOR_LIGHT = 56;
    public static int SE_SCENECHANGE = 57;
    public static int SE_COMMANDER_BATTLEWALK = 58;
    public static int SE_IMPACT = 59;
    public static int SE_ZILANT_ATK = 60;
    public static int SE_OPEN_DOOR = 61;
    public static int SE_CLOSE_DOOR = 62;
    public static int SE_LEVER = 63;
    public static int SE_BOARD = 64;
    public static int SE_REGISTER = 65;
    public static int SE_LIGHT_GATHERING_POWER = 66;
    public static int SE_FIELDWING = 67;
    public static int SE_THUNDER = 68;
    public static int SE_THUNDER_BEAM = 69;
    public static int SE_THUNDER_BEAM_2 = 70;
    public static int SE_THUNDER_BRIBRI_MIX = 71;
    public static int SE_BATTLE_WALK_HEAVYWEIGHT = 72;
    public static int SE_SCROLL = 73;
    public static int SE_EQUIP = 74;
    public static int SE_EQUIP_2 = 75;
    public static int SE_BATTLE_WINDOW = 76;
    public static int SE_SWAMP = 77;
    public static int SE_DRAGON_ATTACK = 78;
    public static int SE_WALK_WATER = 79;
    public static int SE_WALK_WATER_2 = 80;
    public static int SE_WING_4 = 81;
    public static int SE_BLIZZARD = 82;
    public static int SE_ICE_FINISH = 83;
    public static int SE_ICE = 84;
    public static int SE_FIRE_PACHI_0 = 85;
    public static int SE_FIRE_PACHI_1 = 86;
    public static int SE_FIRE_PACHI_2 = 87;
    public static int SE_FIRE_PACHI_3 = 88;
    public static int SE_FIRE_PACHI_4 = 89;
    public static int SE_DARKSIDE = 90;
    public static int SE_LIGHT_FLASH = 91;
    public static int SE_LIGHT_SHOWER = 92;
    public static int SE_POISON_CRITICAL = 93;
    public static int SE_POISON_ECO = 94;
    public static int SE_DARK_SKELETON = 95;
    public static int SE_POISON_WORSEN = 96;
    public static int SE_DARK_ATK = 97;
    public static int SE_DRAGON_SWING = 98;
    public static int SE_DRAGON_CRY4 = 99;
    public static int SE_DRAGONRAM = 100;
    public static int SE_IMPACT_NORMAL = 101;
    public static int SE_IMPACT_CRITICAL = 102;
    public static int SE_DRAGON_SWING_CONNECT = 103;
    public static int SE_EXCLAMATION_MARK = 104;
    public static int SE_DRAGON_VOICE = 105;

	/// <summary>
	/// Bit flags saying where an effect's clip is placed. A row may combine several with |, and
	/// every bit except SE_USED_NONE gets its own list in GetSeUsedFlgFileNameList.
	/// </summary>
	public enum SE_USED_FLG {
		SE_USED_NONE = (1 << 0),							// 使われていない usedFlg == 1
		SE_USED_APP_IN = (1 << 1),							// パッケージに一括置き　usedFlg & 2 > 0
		SE_USED_GLOBAL = (1 << 2),							// GLOBALシーンで置いている usedFlg & 4 > 0
		SE_USED_BATTLE_FIELD = (1 << 3),					// バトル場所に置いている usedFlg & 8 > 0
		SE_USED_FIELD = (1 << 4),							// フィールド（町）に置いている usedFlg & 16 > 0
		SE_USED_OTHER = (1 << 5),							// その他（フィールドの町以外の場所等）に置いている usedFlg & 32 > 0
		SE_USED_BATTLE_USE = (1 << 6)						// バトル使用で置いている usedFlg & 64 > 0
	};
	/// <summary>
	/// One row of SE_FILE_NAMES: the clip name passed to LoadSoundResource and its SE_USED_FLG bits
	/// stored as an int.
	/// </summary>
	public class SeUsedData {
		public SeUsedData(string fileName, int usedFlg) {
			this.fileName = fileName;
			this.usedFlg = usedFlg;
		}
		public string fileName { get; protected set; }
		public int usedFlg { get; protected set; }
	}
	/// <summary>
	/// Indexed by the SE_ ids above: GetSeData reads SE_FILE_NAMES[id] and Load sizes seClip from
	/// Count, so inserting a row shifts every later id. Rows flagged only SE_USED_NONE land in none
	/// of the GetSeUsedFlgFileNameList lists.
	/// </summary>
	public static readonly List<SeUsedData> SE_FILE_NAMES = new List<SeUsedData> {
        new SeUsedData("se_24", (int)SE_USED_FLG.SE_USED_APP_IN), // SE_DECISION
        new SeUsedData("se_decide2", (int)(SE_USED_FLG.SE_USED_APP_IN)), // SE_DECISION_SHORT
        new SeUsedData("se_25", (int)(SE_USED_FLG.SE_USED_APP_IN)), // SE_CANCEL
        new SeUsedData("se_26", (int)(SE_USED_FLG.SE_USED_FIELD)), // SE_SELECT
        new SeUsedData("se_27", (int)(SE_USED_FLG.SE_USED_FIELD)), // SE_NG
        new SeUsedData("se_28", (int)(SE_USED_FLG.SE_USED_FIELD)), // SE_LEVELUP_ON
        new SeUsedData("", (int)SE_USED_FLG.SE_USED_NONE), // SE_MONEY
        new SeUsedData("se_35", (int)(SE_USED_FLG.SE_USED_GLOBAL)), // SE_TAP
        new SeUsedData("", (int)SE_USED_FLG.SE_USED_NONE), // SE_TAP_2
        new SeUsedData("se_37", (int)SE_USED_FLG.SE_USED_BATTLE_FIELD), // SE_BATTLE_MISS
        new SeUsedData("se_38_type2", (int)SE_USED_FLG.SE_USED_BATTLE_USE), // SE_COMMANDER_ATTACK
        new SeUsedData("se_39_type2", (int)SE_USED_FLG.SE_USED_BATTLE_USE), // SE_COMMANDER_CRITICAL
        new SeUsedData("se_meter", (int)(SE_USED_FLG.SE_USED_BATTLE_FIELD | SE_USED_FLG.SE_USED_FIELD)), // SE_METER
        new SeUsedData("se_walk", (int)(SE_USED_FLG.SE_USED_FIELD | SE_USED_FLG.SE_USED_OTHER)), // SE_WALK
        new SeUsedData("", (int)SE_USED_FLG.SE_USED_NONE), // SE_STEP
        new SeUsedData("se_disappear", (int)(SE_USED_FLG.SE_USED_FIELD)), // SE_DISAPPEAR
        new SeUsedData("se_guard", (int)(SE_USED_FLG.SE_USED_BATTLE_FIELD | SE_USED_FLG.SE_USED_OTHER)), // SE_GUARD
        new SeUsedData("se_heal01", (int)(SE_USED_FLG.SE_USED_BATTLE_FIELD | SE_USED_FLG.SE_USED_OTHER)), // SE_HEAL01
        new SeUsedData("", (int)SE_USED_FLG.SE_USED_NONE), // SE_HEAL02_01
        new SeUsedData("", (int)SE_USED_FLG.SE_USED_NONE), // SE_HEAL02_02
        new SeUsedData("se_heal02_03", (int)(SE_USED_FLG.SE_USED_BATTLE_FIELD | SE_USED_FLG.SE_USED_FIELD | SE_USED_FLG.SE_USED_OTHER)), // SE_HEAL02_03
        new SeUsedData("se_magic00", (int)(SE_USED_FLG.SE_USED_BATTLE_USE)), // SE_MAGIC00
        new SeUsedData("se_magic01", (int)(SE_USED_FLG.SE_USED_BATTLE_USE)), // SE_MAGIC01
        new SeUsedData("", (int)SE_USED_FLG.SE_USED_NONE), // SE_SYUWA
        new SeUsedData("se_syuwa02", (int)(SE_USED_FLG.SE_USED_OTHER | SE_USED_FLG.SE_USED_BATTLE_USE)), // SE_SYUWA_2
        new SeUsedData("se_magic04", (int)(SE_USED_FLG.SE_USED_BATTLE_USE)), // SE_MAGIC04
        new SeUsedData("se_pikan02", (int)(SE_USED_FLG.SE_USED_BATTLE_USE)), // SE_PIKAN
        new SeUsedData("se_wolf01", (int)(SE_USED_FLG.SE_USED_BATTLE_USE)), // SE_WEREWOLF_CRY
        new SeUsedData("se_treasure", (int)(SE_USED_FLG.SE_USED_FIELD | SE_USED_FLG.SE_USED_OTHER)), // SE_TREASURE_CHEST_OPEN
        new SeUsedData("se_hatchet_hummer_type2", (int)(SE_USED_FLG.SE_USED_BATTLE_USE)), // SE_ATTACK_HATCHET
        new SeUsedData("se_hatchet_hummer_critical_type2", (int)(SE_USED_FLG.SE_USED_BATTLE_USE)), // SE_ATTACK_HATCHET_CRITICAL
        new SeUsedData("", (int)SE_USED_FLG.SE_USED_NONE), // SE_ATTACK_GUN
        new SeUsedData("se_powercharge", (int)(SE_USED_FLG.SE_USED_BATTLE_USE)), // SE_ATTACK_RIFLE_CHARGE
        new SeUsedData("se_powercharge_critical2", (int)(SE_USED_FLG.SE_USED_BATTLE_USE)), // SE_ATTACK_RIFLE_CHARGE_2
        new SeUsedData("se_rifle", (int)(SE_USED_FLG.SE_USED_BATTLE_USE)), // SE_ATTACK_RIFLE
        new SeUsedData("se_grass", (int)(SE_USED_FLG.SE_USED_FIELD)), // SE_GRASS
        new SeUsedData("se_forging", (int)(SE_USED_FLG.SE_USED_OTHER)), // SE_FORGING_HAMMER
        new SeUsedData("se_forging2", (int)(SE_USED_FLG.SE_USED_OTHER)), // SE_FORGING_HAMMER_2
        new SeUsedData("se_throw", (int)(SE_USED_FLG.SE_USED_OTHER)), // SE_FORGING_THROW
        new SeUsedData("se_punch", (int)(SE_USED_FLG.SE_USED_FIELD)), // SE_ATTACK_PUNCH
        new SeUsedData("se_punch_critical", (int)(SE_USED_FLG.SE_USED_BATTLE_USE)), // SE_ATTACK_PUNCH_S
        new SeUsedData("se_wing", (int)(SE_USED_FLG.SE_USED_FIELD)), // SE_FLY_WING
        new SeUsedData("se_harpyfly", (int)(SE_USED_FLG.SE_USED_BATTLE_USE)), // SE_HARPY_FLY
        new SeUsedData("", (int)SE_USED_FLG.SE_USED_NONE), // SE_HARPY_KICK
        new SeUsedData("se_harpykick_critical", (int)(SE_USED_FLG.SE_USED_BATTLE_USE)), // SE_HARPY_KICK_CRITICAL
        new SeUsedData("", (int)SE_USED_FLG.SE_USED_NONE), // SE_HARPY_WING
        new SeUsedData("", (int)SE_USED_FLG.SE_USED_NONE), // SE_HEAVYARMOR_FIELDWALK
        new SeUsedData("se_HeavyAmor_fieldwalk2", (int)(SE_USED_FLG.SE_USED_FIELD | SE_USED_FLG.SE_USED_OTHER)), // SE_HEAVYARMOR_FIELDWALK_2
        new SeUsedData("", (int)(SE_USED_FLG.SE_USED_APP_IN)), // SE_HEAVYARMOR_FIELDWALK_3
        new SeUsedData("se_HeavyArmor_battlewalk_mono", (int)(SE_USED_FLG.SE_USED_BATTLE_USE)), // SE_HEAVYARMOR_BATTLEWALK
        new SeUsedData("se_HeavyArmor_punch", (int)(SE_USED_FLG.SE_USED_BATTLE_USE)), // SE_HEAVYARMOR_PUNCH
        new SeUsedData("se_HeavyArmor_punch_critical", (int)(SE_USED_FLG.SE_USED_BATTLE_USE)), // SE_HEAVYARMOR_PUNCH_CRITICAL
        new SeUsedData("se_Zilantfly", (int)(SE_USED_FLG.SE_USED_BATTLE_USE)), // SE_ZILANT_FLY
        new SeUsedData("se_dragonfire", (int)(SE_USED_FLG.SE_USED_BATTLE_USE)), // SE_DRAGONFIRE
        new SeUsedData("se_decide3", (int)(SE_USED_FLG.SE_USED_FIELD)), // SE_DECISION_3
        new SeUsedData("se_run", (int)(SE_USED_FLG.SE_USED_BATTLE_USE)), // SE_FAST_RUN
        new SeUsedData("se_HeavyAmor_light", (int)(SE_USED_FLG.SE_USED_BATTLE_FIELD)), // SE_HEAVYARMOR_LIGHT
        new SeUsedData("se_screenchange_mono", (int)(SE_USED_FLG.SE_USED_BATTLE_FIELD)), // SE_SCENECHANGE
        new SeUsedData("se_battle_walk", (int)(SE_USED_FLG.SE_USED_BATTLE_USE)), // SE_COMMANDER_BATTLEWALK
        new SeUsedData("se_impact03", (int)(SE_USED_FLG.SE_USED_BATTLE_USE)), // SE_IMPACT
        new SeUsedData("se_ZilantAttack", (int)(SE_USED_FLG.SE_USED_BATTLE_USE)), // SE_ZILANT_ATK
        new SeUsedData("se_open_door", (int)(SE_USED_FLG.SE_USED_FIELD)), // SE_OPEN_DOOR
        new SeUsedData("se_close_door", (int)(SE_USED_FLG.SE_USED_FIELD)), // SE_CLOSE_DOOR
        new SeUsedData("se_lever", (int)(SE_USED_FLG.SE_USED_FIELD)), // SE_LEVER
        new SeUsedData("se_board", (int)(SE_USED_FLG.SE_USED_OTHER)), // SE_BOARD
        new SeUsedData("se_register", (int)(SE_USED_FLG.SE_USED_FIELD | SE_USED_FLG.SE_USED_OTHER)), // SE_REGISTER
        new SeUsedData("se_Light_gathering_power", (int)(SE_USED_FLG.SE_USED_BATTLE_USE)), // SE_LIGHT_GATHERING_POWER
        new SeUsedData("se_fieldwing", (int)(SE_USED_FLG.SE_USED_FIELD | SE_USED_FLG.SE_USED_OTHER)), // SE_FIELDWING
        new SeUsedData("se_thunder", (int)(SE_USED_FLG.SE_USED_BATTLE_USE)), // SE_THUNDER
        new SeUsedData("", (int)SE_USED_FLG.SE_USED_NONE), // SE_THUNDER_BEAM
        new SeUsedData("se_thunder_beam2", (int)(SE_USED_FLG.SE_USED_BATTLE_USE)), // SE_THUNDER_BEAM_2
        new SeUsedData("se_thunder_biribiriMix", (int)(SE_USED_FLG.SE_USED_BATTLE_USE)), // SE_THUNDER_BRIBRI_MIX
        new SeUsedData("se_battle_walk_heavyweight", (int)(SE_USED_FLG.SE_USED_BATTLE_USE)), // SE_BATTLE_WALK_HEAVYWEIGHT
        new SeUsedData("se_scroll", (int)(SE_USED_FLG.SE_USED_OTHER)), // SE_SCROLL
        new SeUsedData("se_equip", (int)(SE_USED_FLG.SE_USED_GLOBAL)), // SE_EQUIP
        new SeUsedData("", (int)SE_USED_FLG.SE_USED_NONE), // SE_EQUIP_2
        new SeUsedData("se_battle_window", (int)(SE_USED_FLG.SE_USED_FIELD)), // SE_BATTLE_WINDOW
        new SeUsedData("se_swamp", (int)(SE_USED_FLG.SE_USED_FIELD)), // SE_SWAMP
        new SeUsedData("se_doragon_attack", (int)(SE_USED_FLG.SE_USED_BATTLE_USE)), // SE_DRAGON_ATTACK
        new SeUsedData("", (int)(SE_USED_FLG.SE_USED_NONE)), // SE_WALK_WATER
        new SeUsedData("se_walkthewater2", (int)(SE_USED_FLG.SE_USED_FIELD)), // SE_WALK_WATER_2
        new SeUsedData("se_wing4", (int)(SE_USED_FLG.SE_USED_FIELD | SE_USED_FLG.SE_USED_OTHER)), // SE_WING_4
        new SeUsedData("se_blizzard", (int)(SE_USED_FLG.SE_USED_BATTLE_USE)), // SE_BLIZZARD
        new SeUsedData("se_ice_finish", (int)(SE_USED_FLG.SE_USED_BATTLE_USE)), // SE_ICE_FINISH
        new SeUsedData("se_ice", (int)(SE_USED_FLG.SE_USED_BATTLE_USE)), // SE_ICE
        new SeUsedData("se_pachipachi", (int)(SE_USED_FLG.SE_USED_APP_IN)), // SE_FIRE_PACHI_0
        new SeUsedData("", (int)SE_USED_FLG.SE_USED_NONE), // SE_FIRE_PACHI_1
        new SeUsedData("", (int)SE_USED_FLG.SE_USED_NONE), // SE_FIRE_PACHI_2
        new SeUsedData("", (int)SE_USED_FLG.SE_USED_NONE), // SE_FIRE_PACHI_3
        new SeUsedData("", (int)SE_USED_FLG.SE_USED_NONE), // SE_FIRE_PACHI_4
        new SeUsedData("se_darkside", (int)(SE_USED_FLG.SE_USED_BATTLE_USE)), // SE_DARKSIDE
        new SeUsedData("se_light_flash", (int)(SE_USED_FLG.SE_USED_BATTLE_USE)), // SE_LIGHT_FLASH
        new SeUsedData("se_light_shower", (int)(SE_USED_FLG.SE_USED_BATTLE_USE)), // SE_LIGHT_SHOWER
        new SeUsedData("se_poison_critical", (int)(SE_USED_FLG.SE_USED_BATTLE_USE)), // SE_POISON_CRITICAL
        new SeUsedData("se_poison_eco", (int)(SE_USED_FLG.SE_USED_BATTLE_FIELD | SE_USED_FLG.SE_USED_FIELD | SE_USED_FLG.SE_USED_OTHER)), // SE_POISON_ECO
        new SeUsedData("se_skeleton", (int)(SE_USED_FLG.SE_USED_BATTLE_USE)), // SE_DARK_SKELETON
        new SeUsedData("se_worsen", (int)(SE_USED_FLG.SE_USED_BATTLE_USE)), // SE_POISON_WORSEN
        new SeUsedData("se_dark_landing", (int)(SE_USED_FLG.SE_USED_BATTLE_USE)), // SE_DARK_ATK
        new SeUsedData("", (int)SE_USED_FLG.SE_USED_NONE), // SE_DRAGON_SWING
        new SeUsedData("se_dragon_cry4", (int)(SE_USED_FLG.SE_USED_BATTLE_USE)), // SE_DRAGON_CRY4
        new SeUsedData("se_dragoram", (int)(SE_USED_FLG.SE_USED_BATTLE_USE)), // SE_DRAGONRAM
        new SeUsedData("se_impact_normal", (int)(SE_USED_FLG.SE_USED_BATTLE_USE)), // SE_IMPACT_NORMAL
        new SeUsedData("se_impact_critical", (int)(SE_USED_FLG.SE_USED_BATTLE_USE)), // SE_IMPACT_CRITICAL
        new SeUsedData("se_swing_connect", (int)(SE_USED_FLG.SE_USED_BATTLE_USE)), // SE_DRAGON_SWING_CONNECT
        new SeUsedData("se_exclamationmark2", (int)(SE_USED_FLG.SE_USED_FIELD | SE_USED_FLG.SE_USED_OTHER)), // SE_EXCLAMATION_MARK
        new SeUsedData("se_dragoram_voice2", (int)(SE_USED_FLG.SE_USED_BATTLE_USE)), // SE_DRAGON_VOICE
	};
	/// <summary>
	/// Lazily built map from each single placement flag to the file names that carry that bit; it
	/// stays null until the first GetSeUsedFlgFileNameList call.
	/// </summary>
	private static Dictionary<SE_USED_FLG, List<string>> dicSeUsedFlgList = null;

	/// <summary>
	/// Builds the map on the first call by testing each row's bits against the six placement flags,
	/// so a row with several bits joins several lists: SE_METER, flagged 8 | 16 = 24, goes into
	/// both BATTLE_FIELD and FIELD. Later calls reuse the map and return the same List objects, so
	/// a caller that changes a returned list changes it for every later caller. SE_USED_NONE, or a
	/// combined value such as APP_IN | FIELD, is not a key and yields a new empty list.
	/// </summary>
	public static List<string> GetSeUsedFlgFileNameList(SE_USED_FLG usedFlg) {
		if(dicSeUsedFlgList == null) {
			dicSeUsedFlgList = new Dictionary<SE_USED_FLG, List<string>>();
			dicSeUsedFlgList.Add(SE_USED_FLG.SE_USED_APP_IN, new List<string>());
			dicSeUsedFlgList.Add(SE_USED_FLG.SE_USED_GLOBAL, new List<string>());
			dicSeUsedFlgList.Add(SE_USED_FLG.SE_USED_BATTLE_FIELD, new List<string>());
			dicSeUsedFlgList.Add(SE_USED_FLG.SE_USED_FIELD, new List<string>());
			dicSeUsedFlgList.Add(SE_USED_FLG.SE_USED_OTHER, new List<string>());
			dicSeUsedFlgList.Add(SE_USED_FLG.SE_USED_BATTLE_USE, new List<string>());
			foreach(var data in SE_FILE_NAMES) {
				if((data.usedFlg & (int)SE_USED_FLG.SE_USED_APP_IN) > 0) {
					dicSeUsedFlgList[SE_USED_FLG.SE_USED_APP_IN].Add(data.fileName);
				}
				if((data.usedFlg & (int)SE_USED_FLG.SE_USED_GLOBAL) > 0) {
					dicSeUsedFlgList[SE_USED_FLG.SE_USED_GLOBAL].Add(data.fileName);
				}
				if((data.usedFlg & (int)SE_USED_FLG.SE_USED_BATTLE_FIELD) > 0) {
					dicSeUsedFlgList[SE_USED_FLG.SE_USED_BATTLE_FIELD].Add(data.fileName);
				}
				if((data.usedFlg & (int)SE_USED_FLG.SE_USED_FIELD) > 0) {
					dicSeUsedFlgList[SE_USED_FLG.SE_USED_FIELD].Add(data.fileName);
				}
				if((data.usedFlg & (int)SE_USED_FLG.SE_USED_OTHER) > 0) {
					dicSeUsedFlgList[SE_USED_FLG.SE_USED_OTHER].Add(data.fileName);
				}
				if((data.usedFlg & (int)SE_USED_FLG.SE_USED_BATTLE_USE) > 0) {
					dicSeUsedFlgList[SE_USED_FLG.SE_USED_BATTLE_USE].Add(data.fileName);
				}
			}
		}

		if(dicSeUsedFlgList.ContainsKey(usedFlg)) {
			return dicSeUsedFlgList[usedFlg];
		}

		return new List<string>();
	}

	/// <summary>
	/// Sweep modes for playSe's playtype argument, passed as their int values; _panSE shows how
	/// each one moves the pan.
	/// </summary>
	public enum PAN_PLAYTYPE {
		ONCE,
		LOOP,
		LOOP_BACK
	};

    //ジングルファイル一覧
    public static int JINGLE_GET = 0;
    public static int JINGLE_LEVELUP = 1;
    public static int JINGLE_OVER = 2;
    public static int JINGLE_PARTY = 3;
    public static int JINGLE_STAGECLEAR = 4;
    public static int JINGLE_ITEM_GET = 5;
    public static int JINGLE_START = 6;
    public static int JINGLE_CHIME = 7;
    /// <summary>
    /// Indexed by the JINGLE_ ids above; Load sizes jingleClip from Length, and playJingle's range
    /// check compares against that size.
    /// </summary>
    public static readonly string[] JINGLE_FILE_NAMES =
    {
        "jingle_get", //JINGLE_GET
        "jingle_levelup3", //JINGLE_LEVELUP
        "jingle_over", //JINGLE_OVER
        "jingle_party", //JINGLE_PARTY
        "jingle_stageclear", //JINGLE_STAGECLEAR
        "jingle_itemget", //JINGLE_ITEM_GET
        "jingle_start" //JINGLE_START
        , "jingle_chime" //JINGLE_CHIME
    };

    /// <summary>
    /// User music setting scaled by setVolumeBgm as setting / 5, so a setting of 5 gives 1.0; it
    /// multiplies every music volume.
    /// </summary>
    private float volumeBgmFlag;
    /// <summary>
    /// True while a jingle started with _otherSoundStop holds the music silent. Update skips all
    /// fades while it is set and clears it after fading the music back in.
    /// </summary>
    private bool jinglePlayFlag = false;

    private static readonly int[] ses = { SE_FIRE_PACHI_0 };
    private static readonly int[] se_rates = { 100, 40, 30, 30, 5 };

    /// <summary>
    /// Lazy singleton accessor: the first call instantiates the prefab and runs Init before
    /// returning, so callers always get a manager whose caches are set up.
    /// </summary>
    public static SoundManager Get()
    {
        if (instance == null) {
            instance = CreateObject();
            instance.Init();
        }
        return instance;
    }

    /// <summary>
    /// Order matters here. The volume setters write to the AudioSources, which exist only once the
    /// prefab is instantiated, and Load must run before any play call indexes the caches.
    /// </summary>
    void Init()
    {
        DontDestroyOnLoad(this);

        setVolumeBgm(UserSystemData.Get().soundBgmFlg);
        setVolumeSe(UserSystemData.Get().soundSeFlg);

        Load();
    }

    /// <summary>
    /// Allocates empty clip caches sized to the tables. Music has no cache, so LoadBgm asks
    /// AssetBundleManager again each time a track starts.
    /// </summary>
    void Load()
    {
        seClip = new AudioClip[SE_FILE_NAMES.Count];
        jingleClip = new AudioClip[JINGLE_FILE_NAMES.Length];
    }

    /// <summary>
    /// Loads the clip on first use and stores it. If the load gives null, the slot stays null and
    /// the next call tries again. The id is not range checked here, unlike in playSe.
    /// </summary>
    AudioClip GetSeData(int id)
    {
        if (seClip[id] == null) {
            seClip[id] = AssetBundleManager.instance.LoadSoundResource(SE_FILE_NAMES[id].fileName);
        }
        return seClip[id];
    }

    /// <summary>
    /// Same lazy caching as GetSeData, applied to jingles.
    /// </summary>
    AudioClip GetJingleData(int id)
    {
        if (jingleClip[id] == null) {
            jingleClip[id] = AssetBundleManager.instance.LoadSoundResource(JINGLE_FILE_NAMES[id]);
        }
        return jingleClip[id];
    }

    AudioClip LoadBgm(int _bgmId)
    {
        return AssetBundleManager.instance.LoadSoundResource(BGM_FILE_NAMES[_bgmId]);
    }

    void Update()
    {
        // While a jingle that muted the music is still sounding, all fade handling is skipped, so
        // any fade or queued switch waits until the jingle ends. When it ends, the track named by
        // state fades back up over about 0.5 seconds, starting from the zero factor set in
        // playJingle; a track that was fading out finishes its fade and queued switch instead.
        if (jinglePlayFlag) {
            if (jingle.isPlaying) {
                return;
            }
            if (state == STATE_PLAY_BGM && stateBgm != STATE_BGM_VOL_DOWN) {
                bgmFadeUp(0.3f);
            } else if (state == STATE_PLAY_FIELD && stateField != STATE_FIELD_VOL_DOWN) {
                resumeBgmField(0.3f);
            }
            // Cleared only after the fade-in has been requested, so this branch runs once per
            // jingle, and the next frame starts stepping the fade.
            jinglePlayFlag = false;
        } else {
            // Runs once the non-looping title track has ended. state is set first so that playBgm
            // takes its general branch, which fades the now silent bgm down for 0.5 seconds and
            // then starts the map track.
            if (state == STATE_PLAY_TITLE && bgm != null && !bgm.isPlaying) {
                state = STATE_PLAY_BGM;
                playBgm(BGM_QUEST_MAP);
            }

            // Fade-out step: with pauseVolumeTime at 0.5, a factor of 1.0 reaches 0 after half a
            // second of frames. The volume uses the same product as playBgm_2, so the user setting
            // stays applied during the fade.
            if (stateBgm == STATE_BGM_VOL_DOWN) {
                pauseVolumeBgm -= Time.deltaTime / pauseVolumeTime;
                if (pauseVolumeBgm <= 0) {
                    pauseVolumeBgm = 0;
                    stateBgm = STATE_BGM_STOP;
                    // At zero, a queued bgm track wins over a queued field track. The current id
                    // is reset to -1 first so playBgm_2's same-id guard cannot skip the start, and
                    // the fade factor goes back to 1 so the new track starts at full volume.
                    if (0 <= nextBgmId) {
                        playBgmId = -1;
                        pauseVolumeBgm = 1.0f;
                        playBgm_2(nextBgmId);
                        nextBgmId = -1;
                    } else if (0 <= nextBgmFieldId) {
                        playBgmFieldId = -1;
                        pauseVolumeBgmField = 1.0f;
                        playBgmField_2(nextBgmFieldId);
                        nextBgmFieldId = -1;
                        // The faded source is not stopped here; it keeps playing at volume zero
                        // while the other source takes over.
                        bgm.volume = 0;
                    } else {
                        bgm.volume = 0;
                    }
                } else {
                    bgm.volume = volumeBgm * pauseVolumeBgm * volumeBgmFlag;
                }
            }
            else if (stateBgm == STATE_BGM_VOL_UP) {
                // Fade-in step, clamped at 1.0, where the channel returns to normal playing.
                pauseVolumeBgm += Time.deltaTime / pauseVolumeTime;
                if (1.0f <= pauseVolumeBgm) {
                    pauseVolumeBgm = 1.0f;
                    stateBgm = STATE_BGM_PLAY;
                }
                bgm.volume = volumeBgm * pauseVolumeBgm * volumeBgmFlag;
            }
            else if (stateBgm == STATE_BGM_VOL_DOWN_STOP) {
                // Like VOL_DOWN, but it ends in stopBgm, which also drops any queued bgm track
                // instead of starting it.
                pauseVolumeBgm -= Time.deltaTime / pauseVolumeTime;
                if (pauseVolumeBgm <= 0) {
                    pauseVolumeBgm = 0;
                    stateBgm = STATE_BGM_STOP;
                    stopBgm();
                } else {
                    bgm.volume = volumeBgm * pauseVolumeBgm * volumeBgmFlag;
                }
            }

            // The field source runs the same three fade states on its own. Both halves run every
            // frame, so the two sources can fade at the same time.
            if (stateField == STATE_FIELD_VOL_DOWN) {
                pauseVolumeBgmField -= Time.deltaTime / pauseVolumeTime;
                if (pauseVolumeBgmField <= 0) {
                    pauseVolumeBgmField = 0;
                    stateField = STATE_FIELD_STOP;
                    // From a field fade-out, a queued bgm track starts on bgm and the field source
                    // is left playing at volume zero; a queued field track restarts bgmField
                    // itself.
                    if (0 <= nextBgmId) {
                        playBgmId = -1;
                        pauseVolumeBgm = 1.0f;
                        playBgm_2(nextBgmId);
                        nextBgmId = -1;
                        bgmField.volume = 0;
                    } else if (0 <= nextBgmFieldId) {
                        playBgmFieldId = -1;
                        pauseVolumeBgmField = 1.0f;
                        playBgmField_2(nextBgmFieldId);
                        nextBgmFieldId = -1;
                    } else {
                        bgmField.volume = 0;
                    }
                } else {
                    bgmField.volume = volumeBgmField * pauseVolumeBgmField * volumeBgmFlag;
                }
            }
            else if (stateField == STATE_FIELD_VOL_UP) {
                pauseVolumeBgmField += Time.deltaTime / pauseVolumeTime;
                if (1.0f <= pauseVolumeBgmField) {
                    pauseVolumeBgmField = 1.0f;
                    stateField = STATE_FIELD_PLAY;
                }
                bgmField.volume = volumeBgmField * pauseVolumeBgmField * volumeBgmFlag;
            }
            else if (stateField == STATE_FIELD_VOL_DOWN_STOP) {
                // Field counterpart of VOL_DOWN_STOP, ending in stopBgmField.
                pauseVolumeBgmField -= Time.deltaTime / pauseVolumeTime;
                if (pauseVolumeBgmField <= 0) {
                    pauseVolumeBgmField = 0;
                    stateField = STATE_FIELD_STOP;
                    stopBgmField();
                } else {
                    bgmField.volume = volumeBgmField * pauseVolumeBgmField * volumeBgmFlag;
                }
            }
        }
    }


    /// <summary>
    /// Instantiates the prefab from Resources and returns its SoundManager component. Callers
    /// should go through Get, which also runs Init on the result.
    /// </summary>
    public static SoundManager CreateObject()
    {
        GameObject origin = (GameObject)Instantiate(Resources.Load("Prefabs/Common/SoundManager"));
        SoundManager buf = (SoundManager)origin.GetComponent("SoundManager");
        return buf;
    }

    /// <summary>
    /// Starts a non-field track on bgm. During a muting jingle it swaps at once but silently,
    /// because pauseVolumeBgm is 0, and the jingle-end fade-in brings it up. From the title it
    /// fades the title out and queues the new id. From field music it either cuts the field source
    /// to zero at once (_fastFlag) or fades it out first. Otherwise it fades out a different
    /// playing track before switching, ignores a repeat of the current one, and starts at once when
    /// nothing is playing.
    /// </summary>
    public void playBgm(int _id, bool _fastFlag = false)
    {
        //ジングル再生中
        if (jinglePlayFlag) {
            playBgm_2(_id);
            return;
        }

        //タイトル
        if(state == STATE_PLAY_TITLE) {
            // state goes to STOP so Update's title-ended check cannot also fire and queue the map
            // track over this request.
            state = STATE_STOP;
            pauseVolumeBgm = 1.0f;
            bgmFadeDown(0.5f);
            nextBgmId = _id;
        }
        //フィールド
        else if (state == STATE_PLAY_FIELD) {
            if (_fastFlag) {
                // Fast path: the field source is silenced but not stopped, and a queued field id
                // is recorded as the current field id, so a later playBgmField with that id
                // returns at once.
                pauseVolumeBgmField = 0;
                bgmField.volume = 0;
                stateField = STATE_FIELD_STOP;
                if (0 <= nextBgmFieldId) {
                    playBgmFieldId = nextBgmFieldId;
                }
                nextBgmFieldId = -1;
                //bgm
                pauseVolumeBgm = 1.0f;
                // Cleared so that playBgm_2 starts _id even if bgm last held that id.
                playBgmId = -1;
                playBgm_2(_id);
            } else {
                // Slow path: the field source fades from full over 0.5 s, and Update starts _id on
                // bgm when the fade reaches zero. Any queued field track is dropped.
                pauseVolumeBgmField = 1.0f;
                pauseBgmField(0.5f);
                nextBgmFieldId = -1;
                nextBgmId = _id;
            }
        }
        else {
            if (stateBgm == STATE_BGM_PLAY) {
                if (playBgmId == _id) {
                    return;
                }
                pauseVolumeBgm = 1.0f;
                bgmFadeDown(0.5f);
                nextBgmId = _id;
            } else {
                // Any other stateBgm, including a fade in progress, starts _id at once at full
                // fade factor, and playBgm_2 sets the channel back to PLAY.
                pauseVolumeBgm = 1.0f;
                playBgm_2(_id);
            }
        }
    }

    /// <summary>
    /// Swaps the bgm clip and plays it looping, then marks bgm as the active channel even if
    /// bgmField is still sounding. The same-id guard makes repeats do nothing, so callers that need
    /// a restart first set playBgmId to -1. Volume uses the current pauseVolumeBgm, so a caller
    /// that left it at 0 starts the track silent.
    /// </summary>
    private void playBgm_2(int _id)
    {
        if (playBgmId == _id) {
            return;
        }
        playBgmId = _id;
        if (bgm.isPlaying) {
            bgm.Stop();
        }
        bgm.clip = LoadBgm(_id);

        bgm.volume = volumeBgm * pauseVolumeBgm * volumeBgmFlag;
        bgm.Play();
        // loop is set after Play, and playTitleBgm turns it off again right after this returns.
        bgm.loop = true;
        stateBgm = STATE_BGM_PLAY;
        state = STATE_PLAY_BGM;
    }

    /// <summary>
    /// Plays one effect if sound is on and the id is in range: it loads the clip, picks the next of
    /// se and se_2, starts a pan coroutine and then plays. effect scales the sweep length and delay
    /// is a fraction of the clip length. With all defaults the pan is set to 0 and nothing sweeps.
    /// </summary>
    public void playSe(int _id, float panstart = 0f, float panend = 0f, float effect = 1f, float delay = 0f, int playtype = (int)PAN_PLAYTYPE.ONCE)
    {
        if (UserSystemData.Get().soundFlag == 0) {
            return;
        }

        if (seClip.Length <= _id) {
            return;
        }

        AudioSource src = null;
        AudioClip seData = GetSeData(_id);

        if(seData == null) {
            return;
        }

        // Alternation lets two effects overlap, and a third call reuses the first one's source and
        // cuts it off. Calls A, B and C go to se_2, se and se_2, so C stops A.
        if (sePlayTrack == 0) {
            src = se;
            sePlayTrack = 1;
        } else {
            src = se_2;
            sePlayTrack = 0;
        }
        
        // Started before Play; the coroutine sets the starting pan before its first yield, so the
        // effect begins at panstart.
        StartCoroutine(_panSE(src, seData.length, panstart, panend, effect, delay, playtype));

        if (src.isPlaying) {
            src.Stop();
        }
        src.clip = seData;
        // Volume is set from volumeSe * volumeSeFlag on every play, replacing what setVolumeSe
        // wrote to the source.
        src.volume = volumeSe * volumeSeFlag;
        src.Play();

    }

    /// <summary>
    /// Sweeps sound.pan while the effect plays. ONCE eases from panstart to panend once over
    /// soundLength * effect seconds and ends exactly on panend. LOOP and LOOP_BACK run for the full
    /// soundLength in cycles of soundLength * effect seconds: LOOP restarts the start-to-end sweep
    /// each cycle, and LOOP_BACK reverses direction on every odd cycle.
    /// </summary>
    IEnumerator _panSE(AudioSource sound, float soundLength, float panstart, float panend, float effect, float delay, int playtype)
    {
        sound.pan = panstart;

        if (panstart == panend || effect == 0f) {
            yield break;
        }

        float panTime = Time.time;
        float panLength = soundLength;
        float loopTime = panTime;
        int loopCount = 0;

        if (playtype == (int)PAN_PLAYTYPE.ONCE) {
            // For example, a 2 s clip with effect 0.5 sweeps once in 1 s.
            panLength = soundLength * effect;
        }

        // delay is a fraction of the clip length, so 0.25 on a 2 s clip waits 0.5 s. panTime was
        // taken before the wait, so the waited time counts toward panLength; with the 1 s ONCE
        // sweep above, the sweep starts at progress 0.5.
        if (0 < delay) {
            yield return new WaitForSeconds(soundLength * delay);
        }


        while (Time.time - panTime < panLength) {
            if (playtype == (int)PAN_PLAYTYPE.ONCE) {
                float progress = (Time.time - panTime) / panLength;
                sound.pan = MyTween.EaseExpoIn(panstart, panend, progress);
            } else if (playtype == (int)PAN_PLAYTYPE.LOOP) {
                // Advances loopTime by whole cycles so progress stays within 0 to 1 even after a
                // long frame. With a 2 s clip, effect 0.5 and 1.3 s elapsed, it steps once, giving
                // loopCount 1 and progress 0.3. The effect == 0 exit above keeps this loop from
                // spinning on a zero-length cycle.
                while (panLength * effect < (Time.time - loopTime)) {
                    loopCount++;
                    loopTime += (panLength * effect);
                }
                float progress = (Time.time - loopTime) / (panLength * effect);
                sound.pan = MyTween.EaseExpoIn(panstart, panend, progress);
            } else if (playtype == (int)PAN_PLAYTYPE.LOOP_BACK) {
                while (panLength * effect < (Time.time - loopTime)) {
                    loopCount++;
                    loopTime += (panLength * effect);
                }
                float progress = (Time.time - loopTime) / (panLength * effect);
                // Even cycles ease from start to end and odd cycles ease back, so the pan swings
                // to and fro; with the numbers above, 1.3 s falls in cycle 1 and moves back toward
                // panstart.
                if (loopCount % 2 == 0) {
                    sound.pan = MyTween.EaseCubicInOut(panstart, panend, progress);
                } else {
                    sound.pan = MyTween.EaseCubicInOut(panend, panstart, progress);
                }
            }
            yield return null;
        }
        // Only ONCE snaps to the end value; the loop modes leave the pan wherever the last frame
        // put it.
        if (playtype == (int)PAN_PLAYTYPE.ONCE) {
            sound.pan = panend;
        }
    }

    /// <summary>
    /// Stops both one-shot sources and the loop source. StopAllCoroutines then ends every coroutine
    /// on this component, including pan sweeps, which leaves their pan where it was.
    /// </summary>
    public void stopSe()
    {
        if (se.isPlaying) {
            se.Stop();
        }

        if (se_2.isPlaying) {
            se_2.Stop();
        }

        se_loop.Stop();
        StopAllCoroutines();
    }

    /// <summary>
    /// Loads the clip if needed in order to read its length in seconds; the id is not range
    /// checked.
    /// </summary>
    public float getSeLength(int id)
    {
        return GetSeData(id).length;
    }

    /// <summary>
    /// Plays a jingle on its own source at effect volume. With _otherSoundStop true, it also zeroes
    /// both music volumes and fade factors, stops all effects, and sets jinglePlayFlag so Update
    /// holds fades until the jingle ends. With false, the music keeps playing under it.
    /// </summary>
    public void playJingle(int _id, bool _otherSoundStop = true)
    {
        if (UserSystemData.Get().soundFlag == 0) {
            return;
        }

        if (jingleClip.Length <= _id) {
            return;
        }

        AudioClip jingleData = GetJingleData(_id);

        //ジングルを鳴らす
        jingle.Stop();
        jingle.clip = jingleData;
        jingle.volume = volumeSe * volumeSeFlag;
        jingle.Play();

        // A non-muting jingle started while a muting one is in flight replaces its sound but keeps
        // jinglePlayFlag set, so the music stays down until the new jingle ends.
        if(!_otherSoundStop && jinglePlayFlag) {
            return;
        }
        jinglePlayFlag = _otherSoundStop;

        if (jinglePlayFlag) {
            bgm.volume = 0;
            bgmField.volume = 0;
            // Zeroing the factors, not just the volumes, is what makes Update's post-jingle
            // fade-in start from silence.
            pauseVolumeBgm = 0;
            pauseVolumeBgmField = 0;
            se.Stop();
            se_2.Stop();
            se_loop.Stop();
        }
    }

    /// <summary>
    /// Stops the jingle and effects but leaves jinglePlayFlag set, so the next Update sees the
    /// jingle stopped and fades the music back in.
    /// </summary>
    public void stopJingle()
    {
        jingle.Stop();
        se.Stop();
        se_2.Stop();
        se_loop.Stop();
    }

    /// <summary>
    /// Replaces whatever se_loop holds with the clip for _id, at effect volume. It checks the
    /// sound-off setting but runs no pan sweep.
    /// </summary>
    public void playSe_loop(int _id)
    {
        if (UserSystemData.Get().soundFlag == 0) {
            return;
        }

        AudioClip seData = GetSeData(_id);

        se_loop.Stop();
        se_loop.clip = seData;
        se_loop.volume = volumeSe * volumeSeFlag;
        se_loop.Play();
    }

    public void stopSe_loop()
    {
        se_loop.Stop();
    }

    /// <summary>
    /// Stops bgm at once and clears both the current and queued bgm ids. state drops to STOP only
    /// when bgm was the active channel, so field music state is left alone.
    /// </summary>
    public void stopBgm()
    {
        bgm.Stop();
        playBgmId = -1;
        nextBgmId = -1;
        stateBgm = STATE_BGM_STOP;
        if (state == STATE_PLAY_BGM) {
            state = STATE_STOP;
        }
        stateBgm = STATE_BGM_STOP;
    }

    /// <summary>
    /// Only sets the fade state; Update does the stepping from the current pauseVolumeBgm, which is
    /// why callers set it to 1.0 first. When the fade reaches zero, any queued switch is applied.
    /// </summary>
    public void bgmFadeDown(float _pauseVolumeTime = 0.5f)
    {
        stateBgm = STATE_BGM_VOL_DOWN;
    }

    /// <summary>
    /// Starts a fade-in from the current pauseVolumeBgm toward 1.0; a factor already at 1.0 ends
    /// the fade on the next frame.
    /// </summary>
    public void bgmFadeUp(float _pauseVolumeTime = 0.5f)
    {
        if (state == STATE_STOP) {
            state = STATE_STOP;
        }
        stateBgm = STATE_BGM_VOL_UP;
    }

    /// <summary>
    /// Fades bgm out and then stops it when it is playing normally. In any other state, such as
    /// mid-fade, it stops at once, which also drops a queued bgm id.
    /// </summary>
    public void stopDownBgm(float _pauseVolumeTime = 0.5f)
    {
        if (stateBgm == STATE_BGM_PLAY) {
            stateBgm = STATE_BGM_VOL_DOWN_STOP;
        } else {
            stopBgm();
        }
    }

    /// <summary>
    /// Divides the setting by 5 (3 gives 0.6) and reapplies it to both music sources at once,
    /// keeping their current fade factor, so a source mid-fade at 0.5 plays at 0.3.
    /// </summary>
    public void setVolumeBgm(int _vol)
    {
        float vol = (float)_vol / (float)5;
        volumeBgmFlag = vol;
        bgmField.volume = volumeBgmField * pauseVolumeBgmField * volumeBgmFlag;
        bgm.volume = volumeBgm * pauseVolumeBgm * volumeBgmFlag;
    }

    /// <summary>
    /// Stores the effect setting for later plays and writes it straight to every effect and jingle
    /// source. playSe and playJingle later set the volume to volumeSe * volumeSeFlag.
    /// </summary>
    public void setVolumeSe(int _vol)
    {
        float vol = (float)_vol / (float)5;
        volumeSeFlag = vol;
        se.volume = vol;
        se_2.volume = vol;
        se_loop.volume = vol;
        jingle.volume = vol;
    }







    /// <summary>
    /// Starts a track on bgmField and ignores a repeat of the current field id. From the title or
    /// from other bgm music, it either silences bgm at once (_fastFlag, only from STATE_PLAY_BGM)
    /// or fades bgm out with the field id queued. Otherwise it fades out a field track that is
    /// playing, or starts at once when none is.
    /// </summary>
    public void playBgmField(int _id, bool _fastFlag = false)
    {
        if (playBgmFieldId == _id) {
            return;
        }

        //タイトル
        if (state == STATE_PLAY_TITLE) {
            // state turns to field at once, so Update's title-ended check stops watching and will
            // not queue the map music. bgm fades out, and Update then starts the queued field id.
            state = STATE_PLAY_FIELD;
            pauseVolumeBgm = 1.0f;
            bgmFadeDown(0.5f);
            nextBgmFieldId = _id;
        }
        //バトル
        else if(state == STATE_PLAY_BGM) {
            if (_fastFlag) {
                // Fast path: bgm is silenced but not stopped, and its stateBgm is left as it is.
                // playBgmFieldId is cleared so the start cannot be skipped.
                pauseVolumeBgm = 0;
                bgm.volume = 0;
                pauseVolumeBgmField = 1.0f;
                playBgmFieldId = -1;
                playBgmField_2(_id);
            } else {
                pauseVolumeBgm = 1.0f;
                bgmFadeDown(0.5f);
                // A queued bgm id is dropped because Update prefers nextBgmId over nextBgmFieldId
                // when the fade ends.
                nextBgmId = -1;
                nextBgmFieldId = _id;
            }
        }
        else {
            if (stateField == STATE_FIELD_PLAY) {
                pauseVolumeBgmField = 1.0f;
                pauseBgmField(0.5f);
                nextBgmFieldId = _id;
            } else {
                // When bgmField is not in PLAY, including mid-fade, _id starts at once and
                // playBgmField_2 sets the state back to PLAY.
                pauseVolumeBgmField = 1.0f;
                playBgmField_2(_id);
            }
        }
    }

    /// <summary>
    /// Swaps the bgmField clip, starts it and makes field the active channel. Volume is set without
    /// the fade factor, so it starts at volumeBgmField * volumeBgmFlag even if pauseVolumeBgmField
    /// is lower. The source's loop setting is left unchanged.
    /// </summary>
    public void playBgmField_2(int _id)
    {
        if (playBgmFieldId == _id) {
            return;
        }

        playBgmFieldId = _id;
        if (bgmField.isPlaying) {
            bgmField.Stop();
        }
        bgmField.clip = LoadBgm(_id);
        bgmField.Play();

        bgmField.volume = volumeBgmField * volumeBgmFlag;
        stateField = STATE_FIELD_PLAY;
        state = STATE_PLAY_FIELD;
    }

    /// <summary>
    /// Stops bgmField and clears its id. Like stopBgm, it lowers state to STOP only when field
    /// music was the active channel; nextBgmFieldId is left as it is.
    /// </summary>
    public void stopBgmField()
    {
        if (bgmField.isPlaying) {
            bgmField.Stop();
        }
        playBgmFieldId = -1;
        if (state == STATE_PLAY_FIELD) {
            state = STATE_STOP;
        }
        stateField = STATE_FIELD_STOP;
    }

    /// <summary>
    /// Fades the field source down from its current factor. With nothing queued, it ends at volume
    /// zero with the track still playing, which resumeBgmField can bring back.
    /// </summary>
    public void pauseBgmField(float _pauseVolumeTime = 0.5f)
    {
        stateField = STATE_FIELD_VOL_DOWN;
    }

    /// <summary>
    /// Fades the field source up from its current factor and, when state is STOP, makes field the
    /// active channel again.
    /// </summary>
    public void resumeBgmField(float _pauseVolumeTime = 0.5f)
    {
        if (state == STATE_STOP) {
            state = STATE_PLAY_FIELD;
        }
        stateField = STATE_FIELD_VOL_UP;
    }

    /// <summary>
    /// Field counterpart of stopDownBgm: fades out from normal play, otherwise stops at once.
    /// </summary>
    public void stopDownBgmField(float _pauseVolumeTime = 0.5f)
    {
        if (stateField == STATE_FIELD_PLAY) {
            stateField = STATE_FIELD_VOL_DOWN_STOP;
        } else {
            stopBgmField();
        }
    }

    /// <summary>
    /// A source at volume zero reports as not playing, so music that is silenced or fully faded but
    /// still running counts as stopped.
    /// </summary>
    public bool checkBgmPlay()
    {
        if(bgm.volume == 0) {
            return false;
        }
        return bgm.isPlaying;
    }

    public bool checkBgmFieldPlay()
    {
        if (bgmField.volume == 0) {
            return false;
        }
        return bgmField.isPlaying;
    }

    //タイトル再生フラグを消す。マップでタイトルが流れるように
    public void clearTitleBgm()
    {
        titleBgmFlag = false;
    }

    //タイトル曲の再生
    public void playTitleBgm()
    {
        // The first call plays the title without looping and marks it as played, and Update moves
        // to the map music when it ends. Later calls go straight to playMapBgm until clearTitleBgm
        // is called.
        if (!titleBgmFlag) {
            playBgm(BGM_TITLE);
            // Both lines must follow playBgm, because playBgm_2 turns loop on and sets state to
            // PLAY_BGM.
            bgm.loop = false;
            state = STATE_PLAY_TITLE;
            titleBgmFlag = true;
        } else {
            playMapBgm();
        }
    }

    //タイトル再生中でなければマップを再生
    public void playMapBgm()
    {
        // While the title is playing the request is dropped, since Update starts the map music
        // itself when the title ends.
        if(state != STATE_PLAY_TITLE) {
            playBgm(BGM_QUEST_MAP);
        }
    }

	/// <summary>
	/// Returns -1 when no field track is current.
	/// </summary>
	public int getBgmFieldId() {
		return playBgmFieldId;
	}

	/// <summary>
	/// Returns -1 when no bgm track is current.
	/// </summary>
	public int getBgmId() {
		return playBgmId;
	}

    #region 火花

    /// <summary>
    /// Spark crackle on the loop source. StopSparkSe stops se_loop whatever it holds, and a
    /// playSe_loop call for another id replaces the crackle.
    /// </summary>
    public void PlaySparkSe() {
        playSe_loop(SE_FIRE_PACHI_0);
    }

    public void StopSparkSe() {
        stopSe_loop();
    }

    IEnumerator _PlaySpark() {
        yield return null;
    }

    #endregion
}
