/*
 * Drives one map unit on a grid: Update runs a frame-by-frame state machine keyed on the integer
 * field state, moving the unit chip by chip, sliding it freely to a target, or stepping through
 * timed death, resurrection, retreat, warp and short effect phases that share the waitTime timer.
 * Setup runs through InitAttribute, InitSet, InitObject and InitData. InitSet stores the unitData
 * that InitObject and InitData read, so it must come before them. InitAttribute should run before
 * InitObject, because the HP gauge built there takes its colour from attributeColorId. Fields hold
 * the unit's stat bonuses, AI settings, status ailments and effect queue; other methods read and
 * change them during play.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class UnitObject : MonoBehaviour
{
    //移動予估速度
    private const float DEFAULT_MOVE_SPEED = 6.0f;

    /// <summary>
    /// Values for move_dir; in STATE_WALK, Update uses them to pick the axis and sign of each
    /// frame's step toward nextMapChip (down subtracts from y, up adds to y).
    /// </summary>
    private const int MOVE_DIR_DOWN = 0;
    private const int MOVE_DIR_UP = 1;
    private const int MOVE_DIR_LEFT = 2;
    private const int MOVE_DIR_RIGHT = 3;

    //AI状態：停止 AIが動かない
    public const int AI_STATE_STOP = 0;
    //AI状態：常時 常にAIが実行される
    public const int AI_STATE_ALWAYS = 1;
    //AI状態：エリア待機 特定エリアに移動するまで停止
    public const int AI_STATE_WAIT_AREA = 2;
    //AI状態：ターン待機 特定のターンまで停止
    public const int AI_STATE_WAIT_TURN = 3;
    //AI状態：再び動き出さない
    public const int AI_STATE_STOP_ABSOLUTELY = 4;

    //AI 近くの敵を攻撃：する
    public const int AI_NEAR_ATTACK_ON = 0;
    //AI 近くの敵を攻撃：ボス
    public const int AI_NEAR_ATTACK_BOSS = 1;
    //AI 近くの敵を攻撃：しない
    public const int AI_NEAR_ATTACK_OFF = 2;

    //AI反撃 する
    public const int AI_COUNTER_ATTACK_ON = 0;
    //AI反撃 しない
    public const int AI_COUNTER_ATTACK_OFF = 1;

    //AI 移動状態：待機
    public const int AI_MOVE_STATE_WAIT = 0;
    //AI 移動状態：移動
    public const int AI_MOVE_STATE_MOVE = 1;
    //AI 移動状態：停止
    public const int AI_MOVE_STATE_STOP = 2;


    //攻撃対象を選ぶ優先度：通常（最大ダメージ）
    public const int AI_ATTACK_PRIORITY_NORMAL = 0;
    //攻撃対象を選ぶ優先度：HPが低い
    public const int AI_ATTACK_PRIORITY_HP_LOW = 1;
    //攻撃対象を選ぶ優先度：HPが高い
    public const int AI_ATTACK_PRIORITY_HP_HI = 2;
    //攻撃対象を選ぶ優先度：対象のみ攻撃
    public const int AI_ATTACK_PRIORITY_TARGET_ONLY = 3;
    //攻撃対象を選ぶ優先度：ヒーラーを狙う
    public const int AI_ATTACK_PRIORITY_HEALER = 4;
    //攻撃対象を選ぶ優先度：回復を使うユニットを狙う
    public const int AI_ATTACK_PRIORITY_USE_HEAL = 5;
    //攻撃対象を選ぶ優先度：完全ランダム
    public const int AI_ATTACK_PRIORITY_RANDOM = 6;
    //攻撃対象を選ぶ優先度：最初に見つけた敵を狙う
    public const int AI_ATTACK_PRIORITY_FIRST = 7;
    //攻撃対象を選ぶ優先度：回数内で倒せるなら積極的に襲う
    public const int AI_ATTACK_PRIORITY_MORE_ATTACK = 8;

    //回復対象を選ぶ優先度：回復対象のみ
    public const int AI_HEAL_PRIORITY_TARGET_ONLY = 9;


    /// <summary>
    /// Current STATE_* value; Update branches on it every frame, and it is changed through
    /// setState.
    /// </summary>
    public int state;
    /// <summary>
    /// After InitAttribute, the waiting value 2 has been folded into 0, so only attributeColorId
    /// still tells those units apart.
    /// </summary>
    public int attribute = 0; /** 属性 0:自軍 1:敵 2:待ち合い 3:NPC **/
    /// <summary>
    /// Keeps the raw value passed to InitAttribute; InitSprite passes it to the HP gauge.
    /// </summary>
    public int attributeColorId;
    private float defaultScale = 1f;
    private int mapUnitId = -1;
    private float animeSpeed = 1f;

    private int attackHitAmount;
    private int attackHitAmountHitPoint = -1;
    private int attackCriticalAmount;
    private int attackCriticalAmountHitPoint = -1;
    private int skillTriggerAmount = -1;
    private int skillTriggerAmountHitPoint = -1;
    private static int ATTAC_HIT_AMOUNT_MAX = 100;
    private static int ATTAC_CRITICAL_AMOUNT_MAX = 100;
    private static int SKILL_TRIGGER_AMOUNT_MAX = 100;

    //戦闘BGM
    public int battleBgm = SoundManager.BGM_BATTLE;

    public bool autoFlag;
    public bool doFlag;
    public bool repairFlag;
    public bool appearWaitFlag;
    public bool winConditionStepFlag;
    public bool growFlag;
    public bool fellowFlag;
    public bool nowStageFellowFlag;
    public bool useHealFlag;
    public int moveAfterTettai;

    /// <summary>
    /// Set at the end of InitSprite; once true, later InitSprite calls return at once, so the
    /// gauge, cursor and sprite lists are not built twice.
    /// </summary>
    private bool spriteCreateFlag;

    //復活情報
    public GameManager.RebornEnemyData reborn;

    [System.NonSerialized] public MapObject mapObject;

    private int actionOrder;
    public bool actionFlag;

    //移動エリア表示が必要か
    public bool areaDrawFlag;

    public bool turnOnceEffectFlag;

    //敵同士の数で揃えるための値
    public static int createIndexCounter = 0;
    public int createIndex;

    public int dataType;
    public bool deadAfterFlag;

    //基本的に右向き
    private bool rightFlag;

    /// <summary>
    /// Not touched by the methods here.
    /// </summary>
    private bool checkMoveFlag;
    //草地形の効果音再生済みか
    private bool glassSePlayFlag = false;
    /// <summary>
    /// Both are set from the class's unitSize in InitSet and again in InitSprite, so a unit always
    /// spans an equal width and height; they scale the gauge width and raise the gauge and cursor.
    /// </summary>
    public int sizeWidth;
    public int sizeHeight;

    //徒歩移動用変数　ダッシュ攻撃等で矢印移動しない場合に使用
    private float walkDisX;
    /// <summary>
    /// walkDisX and walkDisY are signed speeds in chips per second; STATE_WALK_FREE adds them each
    /// frame after scaling by MAP_CHIP_IMAGE_SIZE and frame time.
    /// </summary>
    private float walkDisY;
    private float walkTargetX;
    private float walkTargetY;
    /// <summary>
    /// 0 means this axis is done, 1 means the position grows toward walkTarget, and 2 means it
    /// shrinks toward it. Update sets the value to 0 when the target is reached or passed.
    /// </summary>
    private int walkDirX;
    private int walkDirY;

    private int equipWeaponType;
    private int equipWeaponId;
    private string equipWeaponImageId;
    private int equipWeaponEffectType;
    private int equipWeaponAttribute;

    //使用可能戦闘スキルの所持アイテムID
    private List<int> useItemIdList;

    /// <summary>
    /// Stored by InitSet; InitObject and InitData dereference it, so it must be set before either
    /// runs.
    /// </summary>
    private UnitData unitData;
    /// <summary>
    /// Loaded in InitObject only when unitData.unitId is zero or more; otherwise it stays null.
    /// </summary>
    private UnitMasterData.Data unitMasterData;
    private ClassMasterData.Data classMasterData;
    public WeaponMasterData.Data weaponMasterData;

    //マップ用　各ユニットステータス
    private string setName;
    private int setNameStageDataIndex;


    //付加ステータス
    //HPアップ
    private int addParamHpMax;

    //力アップ
    private int addParamPower;
    //魔力アップ
    private int addParamMagic;
    //技アップ
    private int addParamTechnique;
    //素早さアップ
    private int addParamSpeed;
    //運アップ
    private int addParamLuck;
    //魅力アップ
    private int addParamCharm;

    //守備アップ
    private int addParamDefence;
    //魔法防御アップ
    private int addParamMagicDefence;

    //移動アップ
    private int addParamMove;

    //命中アップ
    private int addParamHit;
    //攻撃アップ
    private int addParamAttack;

    //回避アップ
    private int addParamAvoid;
    //必殺アップ
    private int addParamCritical;
    //見切りアップ
    private int addParamCriticalAvoid;

    //回復力アップ
    private int addParamHealPower;

    private int spMovePowerLimit = -1;
    public int addMoveType = -1;
    public int addWeaponAttackType = -1;

    //必殺無効スキル
    private SkillMasterData.Data addSpUnAvailableSkill;

    //完全回避スキル
    private SkillMasterData.Data addPerfectAvoidSkill;
    private SkillMasterData.Data addPerfectAvoidAttackSkill;
    private SkillMasterData.Data addPerfectAvoidMagicSkill;

    //ダメージカット（物理）を持つスキルリスト
    private List<SkillMasterData.Data> addDamageCutPowerSkill;
    //ダメージカット（魔法）を持つスキルリスト
    private List<SkillMasterData.Data> addDamageCutMagicSkill;
    //ダメージカット（全般）を持つスキルリスト
    private List<SkillMasterData.Data> addDamageCutSkill;

    //経験値付加スキル
    private int addGetExpValue;

    //役に立たない技持ち
    public bool skillUnavailable = false;

    public int stageUnitSkillId_1 = 0;
    public int stageUnitSkillId_2 = 0;
    public int stageUnitSkillId_3 = 0;
    public int stageUnitSkillId_4 = 0;

    public int payExp;

    // move用 ------
    public bool attackFlag;
    public int orderIndex;

    //实际移动速度
    private float now_move_speed;
    /// <summary>
    /// Both start at 6 chips per second. In STATE_WALK each frame moves move_speed *
    /// MAP_CHIP_IMAGE_SIZE * deltaTime * gameSpeed. At 60 fps and gameSpeed 1 that is 0.1 chip per
    /// frame, so crossing one chip takes about 10 frames.
    /// </summary>
    private float default_move_speed_2 = DEFAULT_MOVE_SPEED;
    private float move_speed = DEFAULT_MOVE_SPEED;
    /// <summary>
    /// One of the MOVE_DIR_* values.
    /// </summary>
    private int move_dir;

    /// <summary>
    /// Holds one of the AI_STATE_* values.
    /// </summary>
    public int aiState;
    [System.NonSerialized] public MapChipObject moveTargetMapChip;  //AI移動の目標移動チップ
    public int moveTargetMapChipAdvEventId = -1; //移動チップ指定のユニットのADVイベントID（個数分のデータ指定のためにユニットデータ内に持たせている）
    public int moveTargetUnitMapId = -1;         //対象ユニットのマップID
    public int moveTargetUnitId = -1;            //対象ユニットのユニットID
    //AI攻撃
    public int aiNearAttack; // 0: する 1:ボス以外 2:しない
    public int aiCounterAttack; //0: する 1:しない

    [System.NonSerialized] public MapChipObject targetChestMapChip;  //AI移動の目標宝箱チップ
    /// <summary>
    /// Reset to -1 by InitSet together with the drop percent below.
    /// </summary>
    public int chestGetItemIndex = -1;
    public int chestGetItemDropPercent = -1;

    public int aiHealParcent;

    //移動AI
    private List<PatrolRouteData> patrolRouteList;
    public int patrolRouteIndex;

    /// <summary>
    /// InitSet resets this to -1 and aiMoveState to AI_MOVE_STATE_MOVE.
    /// </summary>
    public int healSearchRange;
    public int aiMoveAreaId;
    public int aiMoveTurn;
    public int aiMoveState;

    //攻撃対象を選ぶ優先度
    public int aiAttackPriority;
    //攻撃対象の移動後、近くに自分が居ないと攻撃しない
    public bool aiAttackTargetMoveAfterNear;
    //攻撃対象の移動後、近いかどうか（射程に入るかどうか、攻撃後の再位置により）
    public bool aiAttackTargetShortRange;

    //リンクID
    public int aiLinkId;

    // move用 ------
    //-------------------------------------

    //------------------------------------
    //イベント処理

    //状態
    //0 説得状態になったことを知らない
    //1 説得状態になったと知っている
    //2 行動済み
    private List<TalkEventData> talkEventDataList;
    private int persuasionEventState;
    private int persuasionEventParcent;
    public int persuasionCounterMax;
    public int persuasionCounter;
    private int persuationMoney;


    /** 移動用変数————————-------************************--------------------******/

    private List<MapChipObject> move_route;
    /// <summary>
    /// Updated through setNowMapChip each time STATE_WALK snaps onto nextMapChip.
    /// </summary>
    private MapChipObject nowMapChip;
    /// <summary>
    /// Chip whose terrain effect was last applied. Update compares the current chip against it, so
    /// sound, effect and speed change happen once on entering a chip instead of every frame.
    /// </summary>
    private MapChipObject nowMapChip_2;

    /// <summary>
    /// Null means STATE_WALK has no chip in progress and calls nextTarget on that frame instead of
    /// moving.
    /// </summary>
    private MapChipObject nextMapChip;
    private bool mapOffScreenMoveFlag;
    //　画面外移動時地点記録
    private Vector2 mapOffScreenPosition;

    private List<List<MapChipObject>> map;

    private MapChipObject startMapChip;
    private float x;
    private float y;

    /// <summary>
    /// The grass effect gets layerNumberNow * 3 + 10 as its layer argument; for example, layer 2
    /// gives 16.
    /// </summary>
    private int layerNumberNow;

    /** 移動用変数————————-------************************--------------------******/
    //-------------------------------------
    //状態

    public static int STATE_NON = 0;
    /// <summary>
    /// Static, not const; Update compares state against these. The twelve values from 16 to 27 all
    /// return to STATE_SHORT_EFFECT when their timer ends.
    /// </summary>
    public static int STATE_SET_EFFECT = 1;
    public static int STATE_WAIT = 2;
    public static int STATE_WAIT_ACTIVE = 3;
    public static int STATE_WALK = 4;
    public static int STATE_WALK_FREE = 5;
    public static int STATE_WALK_FREE_2 = 6;
    public static int STATE_DEAD = 7;
    public static int STATE_DEAD_2 = 8;
    public static int STATE_DEAD_HOUSE = 9;
    public static int STATE_DEAD_END = 10;

    public static int STATE_RESURRECTION = 11;
    public static int STATE_RESURRECTION_END = 12;

    public static int STATE_RETREAT = 13;
    public static int STATE_RETREAT_END = 14;
    public static int STATE_RETREAT_END_2 = 15;

    public static int STATE_HEAL_EFFECT = 16;
    public static int STATE_DAMAGE_TEXT_EFFECT = 17;
    public static int STATE_HEAL_TEXT_EFFECT = 18;
    public static int STATE_POISON_EFFECT = 19;
    public static int STATE_POISON_EFFECT_2 = 20;
    public static int STATE_STAN_EFFECT = 21;
    public static int STATE_DARK_EFFECT = 22;
    public static int STATE_EXPLOSION_EFFECT = 23;
    public static int STATE_MISS_EFFECT = 24;
    public static int STATE_GAUDE_EFFECT = 25;
    public static int STATE_CRITICAL_EFFECT = 26;
    public static int STATE_GET_UP_EFFECT = 27;

    public static int STATE_WARP_START_EFFECT = 28;
    public static int STATE_WARP_END_EFFECT = 29;

    public static int STATE_SHORT_EFFECT = 30;

    public static int STATE_WAIT_TIME = 31;

    /// <summary>
    /// Same numbering as the attribute field: 0 ally, 1 enemy, 2 waiting, 3 NPC.
    /// </summary>
    public static int ATTRIBUTE_ALLY = 0;
    public static int ATTRIBUTE_ENEMY = 1;
    public static int ATTRIBUTE_FRIEND = 2;
    public static int ATTRIBUTE_OTHER = 3;

    /// <summary>
    /// Values 0 to 2 match the positions of "wait", "walk" and "back_walk" in animeName; index 3,
    /// "shadow", has no constant.
    /// </summary>
    public static int ANIME_ID_NON = -1;
    public static int ANIME_WAIT = 0;
    public static int ANIME_WALK = 1;
    public static int ANIME_WALK_BACK = 2;

    /// <summary>
    /// Starts as ANIME_ID_NON.
    /// </summary>
    private int animeId = -1;

    /// <summary>
    /// InitObject creates the two AT lists and the two DT lists as empty lists.
    /// </summary>
    private List<SkillMasterData.Data> battleSkillTriggerATList_1;
    private List<SkillMasterData.Data> battleSkillTriggerATList_2;
    private List<SkillMasterData.Data> battleSkillTriggerDTList_1;
    private List<SkillMasterData.Data> battleSkillTriggerDTList_2;
    private List<SkillMasterData.Data> battleSkillTriggerSPList;

    public int battleFinishHealValue;

    /// <summary>
    /// Created in InitObject and emptied by clearMyTween when the effect-finish timer ends.
    /// </summary>
    private List<MyTween> myTweenList;

    /// <summary>
    /// Set to white in InitSet; every character sprite renderer is reset to it when an effect
    /// finishes.
    /// </summary>
    private Color defaultColor;

    /// <summary>
    /// InitSprite looks up a child transform by each name and adds null when one is missing, so
    /// each animeObject index lines up with an index here.
    /// </summary>
    private static string[] animeName = { "wait", "walk", "back_walk", "shadow" };
    private List<GameObject> animeObject;
    private List<Animator> playAnime;

    //----------ここからデフォルトは全部ここの名前-------
    //アニメーションを左右にした場合でも、ここの絵が反転して表示する
    private List<SpriteRenderer> spriteRendererList;
    private List<SpriteRenderer> charaSpriteRendererList;

    private List<SpriteRenderer> shadowSpriteRendererList;

    /// <summary>
    /// Static, so one value applies to every unit.
    /// </summary>
    public static float shadowAlpha = 0.6f;
    public static float shadowAlphaDefault = 0.6f;

    /// <summary>
    /// InitSet clears poisonFlag, stanFlag, darkFlag and sleepFlag; the turn and damage counters
    /// are not reset there.
    /// </summary>
    public bool poisonFlag;
    public int poisonTurn;
    public int poisonDamage;

    public bool stanFlag;
    public int stanTurn;

    public bool darkFlag;
    public int darkTurn;
    public int darkDownHit;

    /// <summary>
    /// While true, Update polls effectFinishTime after the state branch in every state, then clears
    /// tweens, restores colours and lowers the flag.
    /// </summary>
    private bool effectFinishFlag;
    private WaitTimeObject effectFinishTime;
    public bool sleepFlag;

    //アイテム持ちユニットに！が表示される
    public bool findExclamationFlag = false;

    private MapEffectObject sleepObject;
    private MapEffectObject darkObject;
    private MapEffectObject stanObject;

    //死亡・復活演出の段階
    private int deadEffect;

    //死亡成功時の会話ID
    public int deadAdvId = -1;

    //戦闘アイコン
    private UiActiveBattleIcon uiActiveBattleIcon;

    //順次再生するエフェクト状態一覧
    private List<int> shortEffectList;
    /// <summary>
    /// Position of the next entry in shortEffectList. Example: with the list [17, 19],
    /// STATE_SHORT_EFFECT sets state 17 and the index becomes 1. When that timer ends it goes back
    /// to STATE_SHORT_EFFECT, sets 19, and the index becomes 2. The next pass finds the index equal
    /// to Count, shows the mark icon and waits.
    /// </summary>
    private int shortEffectIndex;
    private int shortEffectDamage;
    private int shortEffectHeal;

    /// <summary>
    /// One timer shared by the set effect, death, resurrection, retreat, warp, short effect and
    /// wait-time states; each phase reads or resets it.
    /// </summary>
    private WaitTimeObject waitTime;
    /// <summary>
    /// Target state for STATE_WAIT_TIME when waitTime expires.
    /// </summary>
    private int waitTimeNextState;

    //-------------------------------------

    //手持ち :スキルリスト
    private List<int> handSkillList;
    private List<SkillMasterData.Data> extensionSkillList;

    //HPゲージオブジェクト
    private MapUnitHpGauge hpGauge;

    //戦闘待機キャラ映し出す
    private ActiveCursor unitCursor;

    //数値変化アイコン
    private ParamIcon paramIconUp;
    private ParamIcon paramIconDown;

    //リーダーマーク
    private LeaderMark leaderMark;

    //リーダー持つスキルの影響下にあるユニットリスト
    private List<UnitObject> skillParamUnitListUp;
    private List<UnitObject> skillParamUnitListDown;

    //通常攻撃戦闘で使用するスキル
    [System.NonSerialized] public UnitObject skillAttackTargetUnitObject;

    //狂撃
    public bool vsAutoTrackFlag;

    /// <summary>
    /// InitData overwrites this with getParamHpMax, so 100 only applies before InitData runs.
    /// </summary>
    public int hpNow = 100;

    /// <summary>
    /// -1 until set; the short-range and heal pairs below start at -1 the same way.
    /// </summary>
    private int attackRangeMin = -1;
    private int attackRangeMax = -1;

    private int attackRangeMin_short = -1;
    private int attackRangeMax_short = -1;

    private int healRangeMin = -1;
    private int healRangeMax = -1;

    private void Start()
    {
    }

    /// <summary>
    /// Runs exactly one branch chosen by state, then checks separately for the end of a colour
    /// effect.
    /// </summary>
    private void Update()
    {
        // Waits for the timer, then enters normal waiting.
        if (state == STATE_SET_EFFECT)
        {
            if (waitTime.checkWaitTime())
            {
                setState(STATE_WAIT);
            }
        }
        else if (state == STATE_WALK)
        {
            // Asks nextTarget for the next chip; no movement happens on this frame.
            if (nextMapChip == null)
            {
                nextTarget();
            }
            else
            {
                // Scaling by gameSpeed makes a faster game speed cover more distance per frame.
                float frameSpeed = Time.deltaTime * GlobalData.Get().gameSpeed;
                if (move_dir == MOVE_DIR_DOWN)
                {
                    // A step can overshoot the chip, so the check uses <= and setY snaps to the
                    // exact chip coordinate. Without the snap, small errors would add up across
                    // chips.
                    move(0f, -move_speed * DefineData.MAP_CHIP_IMAGE_SIZE * frameSpeed);
                    if (transform.localPosition.y <= nextMapChip.y)
                    {
                        setY(nextMapChip.y);
                        setNowMapChip(nextMapChip);
                        nextTarget();
                    }
                }
                else if (move_dir == MOVE_DIR_UP)
                {
                    // Upward movement adds to y, so the arrival check is mirrored.
                    move(0f, move_speed * DefineData.MAP_CHIP_IMAGE_SIZE * frameSpeed);
                    if (nextMapChip.y <= transform.localPosition.y)
                    {
                        setY(nextMapChip.y);
                        setNowMapChip(nextMapChip);
                        nextTarget();
                    }
                }
                else if (move_dir == MOVE_DIR_LEFT)
                {
                    // Same overshoot handling on x, using setX.
                    move(-move_speed * DefineData.MAP_CHIP_IMAGE_SIZE * frameSpeed, 0f);
                    if (transform.localPosition.x <= nextMapChip.x)
                    {
                        setX(nextMapChip.x);
                        setNowMapChip(nextMapChip);
                        nextTarget();
                    }
                }
                else if (move_dir == MOVE_DIR_RIGHT)
                {
                    move(move_speed * DefineData.MAP_CHIP_IMAGE_SIZE * frameSpeed, 0f);
                    if (nextMapChip.x <= transform.localPosition.x)
                    {
                        setX(nextMapChip.x);
                        setNowMapChip(nextMapChip);
                        nextTarget();
                    }
                }
            }

            //地形効果を受ける移動タイプ
            if (getParamMoveType() <= DefineData.MOVE_TYPE_WEIGHT)
            {
                // Terrain handling runs only when the chip under the unit differs from the last
                // one handled.
                MapChipObject currentChip = getNowMapChip_2();
                if (currentChip != nowMapChip_2)
                {
                    // 1 plays the grass sound and 2 plays the water sound; both call
                    // setNowMoveSpeed(50). Any other value calls clearNowMoveSpeed, so leaving
                    // rough ground restores speed.
                    int terrainEffect = currentChip.getTerrainEffect();
                    if (terrainEffect == 1)
                    {
                        // The grass sound plays only while the flag is still false. On every grass
                        // chip the effect object and speed change still happen, but after the
                        // first one the sound does not. The water sound plays on every water chip.
                        if (!glassSePlayFlag)
                        {
                            // Sound is skipped when no sound manager exists; the flag is still
                            // set.
                            if (GlobalData.Get().soundManager != null)
                            {
                                GlobalData.Get().soundManager.playSe(SoundManager.SE_GRASS, 0f, 0f, 1f, 0f, 0);
                            }
                            glassSePlayFlag = true;
                        }
                        // The effect is attached to the unit's parent and placed at the chip's
                        // local position, so it stays on the ground rather than following the
                        // unit.
                        MapEffectObject.CreateObject(transform.parent.gameObject, 9, currentChip.transform.localPosition.x, currentChip.transform.localPosition.y, layerNumberNow * 3 + 10, 1f);
                        setNowMoveSpeed(50);
                    }
                    else if (terrainEffect == 2)
                    {
                        if (GlobalData.Get().soundManager != null)
                        {
                            GlobalData.Get().soundManager.playSe(SoundManager.SE_WALK_WATER_2, 0f, 0f, 1f, 0f, 0);
                        }
                        setNowMoveSpeed(50);
                    }
                    else
                    {
                        clearNowMoveSpeed();
                    }
                    nowMapChip_2 = currentChip;
                }
            }
        }
        else if (state == STATE_WALK_FREE || state == STATE_WALK_FREE_2)
        {
            // Works on a copy of the position; each axis moves on its own and stops when it
            // reaches or passes its target.
            Vector3 position = transform.localPosition;
            float frameSpeed = Time.deltaTime * GlobalData.Get().gameSpeed;

            // Direction 1 ends once x reaches or passes walkTargetX from below, which needs a
            // positive walkDisX.
            if (walkDirX == 1)
            {
                position.x += walkDisX * DefineData.MAP_CHIP_IMAGE_SIZE * frameSpeed;
                if (walkTargetX <= position.x)
                {
                    position.x = walkTargetX;
                    walkDirX = 0;
                }
            }
            else if (walkDirX == 2)
            {
                // Direction 2 ends once x falls to walkTargetX, so walkDisX must be negative for
                // the unit to approach the target.
                position.x += walkDisX * DefineData.MAP_CHIP_IMAGE_SIZE * frameSpeed;
                if (position.x <= walkTargetX)
                {
                    position.x = walkTargetX;
                    walkDirX = 0;
                }
            }

            if (walkDirY == 1)
            {
                position.y += walkDisY * DefineData.MAP_CHIP_IMAGE_SIZE * frameSpeed;
                if (walkTargetY <= position.y)
                {
                    position.y = walkTargetY;
                    walkDirY = 0;
                }
            }
            else if (walkDirY == 2)
            {
                position.y += walkDisY * DefineData.MAP_CHIP_IMAGE_SIZE * frameSpeed;
                if (position.y <= walkTargetY)
                {
                    position.y = walkTargetY;
                    walkDirY = 0;
                }
            }

            // STATE_WALK_FREE writes the transform directly, while STATE_WALK_FREE_2 routes
            // through setXY.
            if (state == STATE_WALK_FREE)
            {
                transform.localPosition = position;
            }
            else
            {
                setXY(position.x, position.y);
            }

            // Ends only after both axes are done; when moveAfterTettai is 1, the unit goes into
            // the retreat state instead of waiting.
            if (walkDirX == 0 && walkDirY == 0)
            {
                if (moveAfterTettai == 1)
                {
                    setState(STATE_RETREAT);
                }
                else
                {
                    setState(STATE_WAIT);
                }
            }
        }
        else if (state == STATE_DEAD)
        {
            // Two phases tracked by deadEffect, which must be 0 on entry. The first expiry starts
            // fadeOut_2 and restarts the timer; the second ends the death.
            if (waitTime.checkWaitTime())
            {
                if (deadEffect == 0)
                {
                    fadeOut_2();
                    waitTime.reset();
                    deadEffect = 1;
                }
                else
                {
                    setState(STATE_DEAD_END);
                }
            }
        }
        else if (state == STATE_DEAD_2)
        {
            if (waitTime.checkWaitTime())
            {
                if (deadEffect == 0)
                {
                    fadeOut_2();
                    // Differs from STATE_DEAD only by restarting the timer with setTime(1.5f)
                    // instead of reset.
                    waitTime.setTime(1.5f);
                    deadEffect = 1;
                }
                else
                {
                    setState(STATE_DEAD_END);
                }
            }
        }
        else if (state == STATE_DEAD_HOUSE)
        {
            // Same two timer phases with no fade, so the unit stays visible until STATE_DEAD_END.
            if (waitTime.checkWaitTime())
            {
                if (deadEffect == 0)
                {
                    waitTime.reset();
                    deadEffect = 1;
                }
                else
                {
                    setState(STATE_DEAD_END);
                }
            }
        }
        else if (state == STATE_RESURRECTION)
        {
            // Three phases: phase 0 sets a 0.4 wait. Phase 1 heals, clears ailments and fades the
            // sprites in. Phase 2 finishes.
            if (waitTime.checkWaitTime())
            {
                if (deadEffect == 0)
                {
                    waitTime.setTime(0.4f);
                    deadEffect = 1;
                }
                else if (deadEffect == 1)
                {
                    healing_2(100);
                    recoveryAbnormalState();
                    setColor_2(1f, 1f, 1f);
                    // Alpha is forced to 0 before the fades, so the unit reappears from fully
                    // transparent.
                    setAlpha_2(0f);
                    fade(0.25f, 0f, 0f, 0.5f);
                    fadeSpriteRenderer(0.25f, 0f, 0f, 1f);
                    waitTime.setTime(1.5f);
                    deadEffect = 2;
                }
                else
                {
                    setState(STATE_RESURRECTION_END);
                }
            }
        }
        else if (state == STATE_RETREAT)
        {
            if (waitTime.checkWaitTime())
            {
                setState(STATE_RETREAT_END);
            }
        }
        else if (state == STATE_HEAL_EFFECT
            || state == STATE_DAMAGE_TEXT_EFFECT
            || state == STATE_HEAL_TEXT_EFFECT
            || state == STATE_POISON_EFFECT
            || state == STATE_POISON_EFFECT_2
            || state == STATE_STAN_EFFECT
            || state == STATE_DARK_EFFECT
            || state == STATE_EXPLOSION_EFFECT
            || state == STATE_MISS_EFFECT
            || state == STATE_GAUDE_EFFECT
            || state == STATE_CRITICAL_EFFECT
            || state == STATE_GET_UP_EFFECT)
        {
            // All twelve timed effect states end the same way, handing control back to the queue
            // in STATE_SHORT_EFFECT.
            if (waitTime.checkWaitTime())
            {
                setState(STATE_SHORT_EFFECT);
            }
        }
        else if (state == STATE_WARP_START_EFFECT || state == STATE_WARP_END_EFFECT)
        {
            // Warp effects go straight to waiting and skip the effect queue.
            if (waitTime.checkWaitTime())
            {
                setState(STATE_WAIT);
            }
        }
        else if (state == STATE_SHORT_EFFECT)
        {
            // A null list behaves like an empty queue; either way the mark icon is shown again and
            // the unit waits.
            if (shortEffectList != null && shortEffectIndex < shortEffectList.Count)
            {
                setState(shortEffectList[shortEffectIndex]);
                shortEffectIndex++;
            }
            else
            {
                setMarkIconActive(true);
                setState(STATE_WAIT);
            }
        }
        else if (state == STATE_WAIT_TIME)
        {
            // Generic delay: when the timer ends, it jumps to the state stored in
            // waitTimeNextState.
            if (waitTime.checkWaitTime())
            {
                setState(waitTimeNextState);
            }
        }

        //エフェクト終了時に色を戻す
        if (effectFinishFlag && effectFinishTime.checkWaitTime())
        {
            // The && keeps effectFinishTime from being polled while the flag is false.
            clearMyTween();
            for (int i = 0; i < charaSpriteRendererList.Count; i++)
            {
                charaSpriteRendererList[i].color = defaultColor;
            }
            effectFinishFlag = false;
        }
    }

    /// <summary>
    /// Example: passing 2 leaves attribute at 0 and attributeColorId at 2, so a waiting unit acts
    /// as an ally but keeps its own gauge colour.
    /// </summary>
    public void InitAttribute(int _attribute)
    {
        attribute = _attribute;
        attributeColorId = _attribute;
        //待ち合いは自軍として扱う
        if (attribute == ATTRIBUTE_FRIEND)
        {
            attribute = ATTRIBUTE_ALLY;
        }
    }

    /// <summary>
    /// Resets ailment, chest, AI and display fields to defaults, then loads class data;
    /// unitData.classId must have a value or reading it fails.
    /// </summary>
    public void InitSet(UnitData _unitData, int _dataType)
    {
        unitData = _unitData;
        dataType = _dataType;
        state = STATE_NON;
        rightFlag = true;
        setName = null;
        setNameStageDataIndex = 0;
        chestGetItemIndex = -1;
        chestGetItemDropPercent = -1;
        useHealFlag = false;
        spMovePowerLimit = -1;
        poisonFlag = false;
        stanFlag = false;
        darkFlag = false;
        sleepFlag = false;
        deadAfterFlag = false;
        healSearchRange = -1;
        aiMoveState = AI_MOVE_STATE_MOVE;
        aiNearAttack = AI_NEAR_ATTACK_ON;
        aiCounterAttack = AI_COUNTER_ATTACK_ON;
        defaultColor = new Color(1f, 1f, 1f);
        // Animation speed follows the game speed at the moment of setup.
        setAnimeSpeed(GlobalData.Get().gameSpeed);
        classMasterData = ClassMasterData.Get(unitData.classId.Value);
        sizeWidth = classMasterData.unitSize;
        sizeHeight = classMasterData.unitSize;
    }

    /// <summary>
    /// Needs InitSet first, because it reads unitData and unitMasterData depends on
    /// unitData.unitId.
    /// </summary>
    public void InitObject()
    {
        myTweenList = new List<MyTween>();
        useItemIdList = new List<int>();

        if (0 <= unitData.unitId.Value)
        {
            unitMasterData = UnitMasterData.Get(unitData.unitId.Value);
            //次のレベルに必要な経験値を超えないようにする
            int nextLevelExp = ExpTableMasterData.Instance.getExpTable(getParamExpTableId(), getParamLevel());
            if (nextLevelExp <= unitData.exp.Value)
            {
                unitData.exp.Value = nextLevelExp - 1;
            }
        }

        // Builds sprites only on the first call; repeat calls return early.
        InitSprite(unitData.charaId, unitData.classId.Value);

        handSkillList = getSkillIdList(true);
        skillParamUnitListUp = new List<UnitObject>();
        skillParamUnitListDown = new List<UnitObject>();
        battleSkillTriggerATList_1 = new List<SkillMasterData.Data>();
        battleSkillTriggerATList_2 = new List<SkillMasterData.Data>();
        battleSkillTriggerDTList_1 = new List<SkillMasterData.Data>();
        battleSkillTriggerDTList_2 = new List<SkillMasterData.Data>();

        // The unit always leaves InitObject in the waiting state.
        setState(STATE_WAIT);
    }

    private void InitSprite(int _charaId, int _classId)
    {
        if (spriteCreateFlag)
        {
            return;
        }

        // Loads the class for the given id and sets the unit's size from it.
        classMasterData = ClassMasterData.Get(_classId);
        sizeWidth = classMasterData.unitSize;
        sizeHeight = classMasterData.unitSize;

        // Example: unitSize 2 puts the gauge at y 120 (60 + 30 * 2) and, below, the cursor at y
        // 165 with gauge x-scale 1.8.
        hpGauge = MapUnitHpGauge.CreateObject(gameObject, attributeColorId, 0f, 60f + 30f * sizeHeight);
        hpGauge.setHpNow(1f);
        Util.set_scale(hpGauge.gameObject, sizeWidth * 0.9f, 1f);

        unitCursor = ActiveCursor.CreateObject(gameObject, 0f, 105f + 30f * sizeHeight);

        spriteRendererList = new List<SpriteRenderer>();
        // spriteRendererList must exist before these setLayer calls run.
        setLayer(hpGauge.transform);
        setLayer(unitCursor.transform);

        animeObject = new List<GameObject>();
        // A null is added for a missing child so positions stay aligned with animeName.
        for (int i = 0; i < animeName.Length; i++)
        {
            Transform animeTransform = gameObject.transform.Find(animeName[i]);
            if (animeTransform == null)
            {
                animeObject.Add(null);
            }
            else
            {
                animeObject.Add(animeTransform.gameObject);
            }
        }

        setCharaLayer();
        setCharaSprite(_charaId, _classId);
        spriteCreateFlag = true;
    }

    public void InitData()
    {
        // Each check rereads unitData.equipItemIndex, so nextWeapon runs only while no weapon is
        // equipped, and nextHealWeapon only if that still left the index negative.
        if (0 <= unitData.equipItemIndex)
        {
            setEquipWeaponIndex(unitData.equipItemIndex);
        }
        if (unitData.equipItemIndex < 0)
        {
            nextWeapon(-1, false);
        }
        if (unitData.equipItemIndex < 0)
        {
            nextHealWeapon(-1, false);
        }
        // AI stage data loads only for a non-negative AI id.
        if (0 <= unitData.enemyAiId)
        {
            readStageDataAi(unitData.enemyAiId);
        }
        // HP is filled last, after the equipment and AI steps.
        hpNow = getParamHpMax();
    }

}
