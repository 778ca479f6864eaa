/// <summary>
/// Battle playback commands are kept as small data records: a numeric kind code plus a shared set
/// of loose fields whose meaning depends on that kind. Each static factory builds a fresh token,
/// stamps one TYPE_ code and fills only the fields its kind uses. The other fields keep their C#
/// defaults: 0, false, null, and a default Color. Tokens carry no behavior; a reader must branch on
/// type and read each field with the meaning its matching factory wrote. The same field holds
/// unrelated data across kinds, so x, y, dis, counter, scale, time and attribute can only be
/// interpreted per kind.
/// </summary>
public class BattleToken {
    /// <summary>
    /// Kind codes form one chain: each is the previous one plus one, starting at 0, so the list
    /// runs 0 through 61 in declaration order. Inserting or removing an entry renumbers everything
    /// after it. For example, adding one after TYPE_WAIT_TIME (9) would move TYPE_BATTLE_END from
    /// 10 to 11, and any value written as a bare number instead of by name would then mean a
    /// different kind.
    /// </summary>
    public const int TYPE_BATTLE_READY              = 0;                        // 戦闘準備完了
    public const int TYPE_UNIT_CREATE               = TYPE_BATTLE_READY + 1;    // ユニット生成
    public const int TYPE_UNIT_ACTIVE               = TYPE_UNIT_CREATE  + 1;    // ユニットの表示・非表示状態に変更
    public const int TYPE_UNIT_WEAPON               = TYPE_UNIT_ACTIVE + 1;     // ユニットの武器変更
    public const int TYPE_UNIT_POSITION_X           = TYPE_UNIT_WEAPON + 1;     // ユニットの横軸座標を設定
    public const int TYPE_UNIT_POSITION_Y           = TYPE_UNIT_POSITION_X + 1;     // ユニットの縦軸座標を設定
    public const int TYPE_UNIT_POSITION_XY          = TYPE_UNIT_POSITION_Y + 1;     // ユニットの座標を設定
    public const int TYPE_UNIT_POSITION_H           = TYPE_UNIT_POSITION_XY  + 1;   // ユニットの位置を設定H(上下方向限定 空中などの表現用
    public const int TYPE_UNIT_SCALE_REVERSE        = TYPE_UNIT_POSITION_H + 1;     // ユニットの拡縮率を設定
    public const int TYPE_WAIT_TIME                 = TYPE_UNIT_SCALE_REVERSE + 1;  // 待機
    public const int TYPE_BATTLE_END                = TYPE_WAIT_TIME + 1;   // 戦闘終了
    public const int TYPE_ANIME_PLAY                = TYPE_BATTLE_END + 1;      // ユニットのアニメーションを再生
    public const int TYPE_ANIME_PAUSE               = TYPE_ANIME_PLAY + 1;      // アニメーションの停止
    public const int TYPE_ANIME_RESUME              = TYPE_ANIME_PAUSE + 1;     // アニメーションの再始動
    public const int TYPE_WAIT_ANIME                = TYPE_ANIME_RESUME + 1;        // アニメーションの終了を待つ
    public const int TYPE_BACKGROUND_SPEED           = TYPE_WAIT_ANIME + 1;      // 背景スクロールの設定
    /// <summary>
    /// MOVE_1 (16) carries an absolute destination plus a speed, while MOVE_2 (17) carries only a
    /// speed; see their factories for which fields are filled.
    /// </summary>
    public const int TYPE_UNIT_MOVE_1               = TYPE_BACKGROUND_SPEED + 1;    // 現在位置から指定位置まで移動
    public const int TYPE_UNIT_MOVE_2               = TYPE_UNIT_MOVE_1 + 1;     // 現在位置から一定時間、指定の速度で移動
    public const int TYPE_UNIT_JUMP                 = TYPE_UNIT_MOVE_2 + 1;     // 現在位置から指定高度まで、指定速度でジャンプ
    public const int TYPE_UNIT_LANDING              = TYPE_UNIT_JUMP + 1;   // 現在位置から着地地点まで、指定速度で移動
    public const int TYPE_UNIT_SCALE                = TYPE_UNIT_LANDING + 1;  // 指定された拡縮率にする(補間付き)
    public const int TYPE_UNIT_SHAKE                = TYPE_UNIT_SCALE + 1;     // 指定された回数、揺れる
    public const int TYPE_UNIT_BLOW                 = TYPE_UNIT_SHAKE + 1;
    public const int TYPE_UNIT_DEAD                 = TYPE_UNIT_BLOW + 1;
    public const int TYPE_UNIT_ABNORMAL             = TYPE_UNIT_DEAD + 1;       // 状態異常の付与・解除
    public const int TYPE_UNIT_GLIDE                = TYPE_UNIT_ABNORMAL + 1;   
    public const int TYPE_SCREEN_SHAKE              = TYPE_UNIT_GLIDE + 1;      // 画面を揺らす
    public const int TYPE_CAMERA_MOVE               = TYPE_SCREEN_SHAKE + 1;    // 指定の大きさ・移動位置までの移動
    public const int TYPE_CAMERA_POSITION           = TYPE_CAMERA_MOVE + 1;     // 指定の場所に移動
    public const int TYPE_SCENE_CHANGE_IN           = TYPE_CAMERA_POSITION + 1; // シーンチェンジのイン位置設定
    public const int TYPE_SCENE_CHANGE_OUT          = TYPE_SCENE_CHANGE_IN + 1; // シーンチェンジのアウト位置設定
    public const int TYPE_SCENE_CHANGE_FADE_IN      = TYPE_SCENE_CHANGE_OUT + 1; // シーンチェンジのインをフェードで
    public const int TYPE_SCENE_CHANGE_FADE_OUT     = TYPE_SCENE_CHANGE_FADE_IN + 1; // シーンチェンジのアウトをフェードで
    public const int TYPE_WAIT_EFFECT               = TYPE_SCENE_CHANGE_FADE_OUT + 1; // エフェクトの終了を待つ
    public const int TYPE_SCREEN_FADE_ON            = TYPE_WAIT_EFFECT + 1; // 画面半透明上の有無 
    public const int TYPE_EFFECT_ZANGEKI            = TYPE_SCREEN_FADE_ON + 1;
    public const int TYPE_EFFECT_ZANGEKI_FADE_OUT   = TYPE_EFFECT_ZANGEKI + 1;
    public const int TYPE_EFFECT_CREATE             = TYPE_EFFECT_ZANGEKI_FADE_OUT + 1;
    public const int TYPE_EFFECT_ACTIVE             = TYPE_EFFECT_CREATE + 1;
    public const int TYPE_EFFECT_POSITION_X         = TYPE_EFFECT_ACTIVE + 1;
    public const int TYPE_EFFECT_MOVE_1             = TYPE_EFFECT_POSITION_X + 1;
    public const int TYPE_EFFECT_MOVE_2             = TYPE_EFFECT_MOVE_1 + 1;
    public const int TYPE_EFFECT_DESTROY            = TYPE_EFFECT_MOVE_2 + 1;
    public const int TYPE_EFFECT_DESTROY_ALL        = TYPE_EFFECT_DESTROY + 1;
    public const int TYPE_HP_GAUGE                  = TYPE_EFFECT_DESTROY_ALL + 1;  // HPゲージの表示・非表示・ゲージの増減
    public const int TYPE_DRAW_DAMAGE               = TYPE_HP_GAUGE + 1;
    public const int TYPE_DRAW_MISS                 = TYPE_DRAW_DAMAGE + 1;
    public const int TYPE_DRAW_CRITICAL             = TYPE_DRAW_MISS + 1;
    public const int TYPE_DRAW_GUARD                = TYPE_DRAW_CRITICAL + 1;
    public const int TYPE_DRAW_POISON               = TYPE_DRAW_GUARD + 1;
    public const int TYPE_DRAW_STUN                 = TYPE_DRAW_POISON + 1;
    public const int TYPE_TURN_SET                  = TYPE_DRAW_STUN + 1;         // ターン数の変更
    public const int TYPE_CHANGE_BG                 = TYPE_TURN_SET + 1;    // 背景の変更
    public const int TYPE_SOUND_SE                  = TYPE_CHANGE_BG + 1;         // SE
    public const int TYPE_VIBRATION                 = TYPE_SOUND_SE + 1;          // 振動
    public const int TYPE_DRAW_SKILL_TRIGGER        = TYPE_VIBRATION + 1;   // スキル発動の表示
    public const int TYPE_DRAW_SKILL_TRIGGER_DT_LIST = TYPE_DRAW_SKILL_TRIGGER + 1; // スキルリストの表示
    public const int TYPE_SHADOW_ACTIVE             = TYPE_DRAW_SKILL_TRIGGER_DT_LIST + 1;  // 影のオンオフ
    public const int TYPE_SOUND_SE_PAN              = TYPE_SHADOW_ACTIVE + 1;
    public const int TYPE_SOUND_SE_STOP             = TYPE_SOUND_SE_PAN + 1;
    public const int TYPE_LENSFLARE                 = TYPE_SOUND_SE_STOP + 1;
    /// <summary>
    /// Last code in the chain, 61. A kind appended after it takes 62 and shifts nothing earlier.
    /// </summary>
    public const int TYPE_LOAD_BATTLE_EFFECT        = TYPE_LENSFLARE + 1;

    /// <summary>
    /// Second set of names for the same codes. Each alias equals its TYPE_ constant, so a token
    /// matches both names. Two names with one value cannot both appear as case labels in one
    /// switch, because C# rejects duplicate case values.
    /// </summary>
    public const int BATTLE_START                   = TYPE_BATTLE_READY;
    public const int CREATE_UNIT                    = TYPE_UNIT_CREATE;
    public const int SET_ENABLED_UNIT               = TYPE_UNIT_ACTIVE;
    public const int UNIT_WEAPON                    = TYPE_UNIT_WEAPON;
    public const int SET_X                          = TYPE_UNIT_POSITION_X;
    public const int SET_Y                          = TYPE_UNIT_POSITION_Y;
    public const int SET_XY                         = TYPE_UNIT_POSITION_XY;
    public const int SET_BODY_Y                     = TYPE_UNIT_POSITION_H;
    public const int SCALE_REVERSE                  = TYPE_UNIT_SCALE_REVERSE;
    public const int WAIT_TIME                      = TYPE_WAIT_TIME;
    public const int END_BATTLE                     = TYPE_BATTLE_END;
    public const int ANIME_STATE_SET                = TYPE_ANIME_PLAY;
    public const int ANIME_PAUSE                    = TYPE_ANIME_PAUSE;
    public const int ANIME_START                    = TYPE_ANIME_RESUME;
    public const int WAIT_ANIME                     = TYPE_WAIT_ANIME;
    public const int SET_BG_SPEED                   = TYPE_BACKGROUND_SPEED;
    public const int MOVE_X                         = TYPE_UNIT_MOVE_1;
    public const int MOVE_X_ADD                     = TYPE_UNIT_MOVE_2;
    public const int MOVE_BODY_Y                    = TYPE_UNIT_JUMP;
    public const int GRAVITY_Y                      = TYPE_UNIT_LANDING;
    public const int SCALE_SET                      = TYPE_UNIT_SCALE;
    public const int SHAKE                          = TYPE_UNIT_SHAKE;
    public const int JUMP                           = TYPE_UNIT_BLOW;
    public const int BLOW_DAMAGE                    = TYPE_UNIT_DEAD;
    public const int ABNORMAL_STATE                 = TYPE_UNIT_ABNORMAL;
    public const int GLIDE                          = TYPE_UNIT_GLIDE;
    public const int SCREEN_SHAKE                   = TYPE_SCREEN_SHAKE;
    public const int CAMERA_SCALE                   = TYPE_CAMERA_MOVE;
    public const int CAMERA_SET                     = TYPE_CAMERA_POSITION;
    public const int SCENE_CHANGE_FADE_IN           = TYPE_SCENE_CHANGE_IN;
    public const int SCENE_CHANGE_FADE_OUT          = TYPE_SCENE_CHANGE_OUT;
    public const int SCENE_CHANGE_SCREEN_FADE_IN    = TYPE_SCENE_CHANGE_FADE_IN;
    public const int SCENE_CHANGE_SCREEN_FADE_OUT   = TYPE_SCENE_CHANGE_FADE_OUT;
    public const int WAIT_EFFECT                    = TYPE_WAIT_EFFECT;
    public const int SET_BG_BLACK                   = TYPE_SCREEN_FADE_ON;
    public const int START_EFFECT_Z                 = TYPE_EFFECT_ZANGEKI;
    public const int EFFECT_Z_FADE_OUT              = TYPE_EFFECT_ZANGEKI_FADE_OUT;
    public const int START_EFFECT_ANIME             = TYPE_EFFECT_CREATE;
    public const int EFFECT_SET_ACTIVE              = TYPE_EFFECT_ACTIVE;
    public const int EFFECT_SET_POSITION_X          = TYPE_EFFECT_POSITION_X;
    public const int EFFECT_SET_MOVE_1              = TYPE_EFFECT_MOVE_1;
    public const int EFFECT_SET_MOVE_2              = TYPE_EFFECT_MOVE_2;
    public const int EFFECT_DESTROY                 = TYPE_EFFECT_DESTROY;
    public const int EFFECT_ALL_DESTROY             = TYPE_EFFECT_DESTROY_ALL;
    public const int DAMAGE_SOUHAPPA                = TYPE_HP_GAUGE;
    /// <summary>
    /// The CREATE_DAMAGE_ aliases start at TYPE_DRAW_MISS (46); TYPE_DRAW_DAMAGE (45) has no alias
    /// in this list, and neither does TYPE_LENSFLARE.
    /// </summary>
    public const int CREATE_DAMAGE_ANIMAL           = TYPE_DRAW_MISS;
    public const int CREATE_DAMAGE_ARMOR            = TYPE_DRAW_CRITICAL;
    public const int CREATE_DAMAGE_FLAPPING         = TYPE_DRAW_GUARD;
    public const int CREATE_DAMAGE_FLAPPING2        = TYPE_DRAW_POISON;
    public const int CREATE_DAMAGE_ETC              = TYPE_DRAW_STUN;
    public const int SET_TURN                       = TYPE_TURN_SET;
    public const int CHANG_BG                       = TYPE_CHANGE_BG;
    public const int PLAY_SE                        = TYPE_SOUND_SE;
    /// <summary>
    /// Tokens of this code come from the three-float playSe overload, whose field layout differs
    /// from plain PLAY_SE tokens.
    /// </summary>
    public const int PLAY_SE_OPTION                 = TYPE_SOUND_SE_PAN;
    public const int STOP_SE                        = TYPE_SOUND_SE_STOP;
    public const int VIBRATION                      = TYPE_VIBRATION;
    public const int SKILL_TRIGGER                  = TYPE_DRAW_SKILL_TRIGGER;
    public const int SKILL_TRIGGER_DEFENCE_BEFORE_BATTLE = TYPE_DRAW_SKILL_TRIGGER_DT_LIST;
    public const int ACTIVE_SHADOW                  = TYPE_SHADOW_ACTIVE;
    public const int LOAD_BATTLE_EFFECT             = TYPE_LOAD_BATTLE_EFFECT;
    /// <summary>
    /// Mirror modes are a separate small range stored only in the mirror field. Their numbers 0–2
    /// overlap the kind codes, so they mean something only when read from mirror, never from type.
    /// </summary>
    public const int MIRROR_NONE                    = 0;
    public const int MIRROR_EXEC                    = 1;
    public const int MIRROR_ATTRIBUTE               = 2;

    /// <summary>
    /// Holds one TYPE_ code and every factory sets it. A token made with the bare constructor keeps
    /// 0, which reads as TYPE_BATTLE_READY.
    /// </summary>
    public int type;                                        // トークンの種類
    /// <summary>
    /// Besides unit visibility, this holds several other switches depending on the kind. For
    /// animePlay it says whether the animation sounds its own SE, for unitBlow it is _deadFlag, and
    /// for effectCreate it is _backFlag. For screenFadeOn it is overlay on/off, and for
    /// setActiveShadow the shadow state.
    /// </summary>
    public bool flag;                                       // 表示・非表示
    /// <summary>
    /// Usually a horizontal position or destination. unitGlide stores its horizontal speed here,
    /// and the panned playSe stores the pan start.
    /// </summary>
    public float x;
    /// <summary>
    /// Also holds the height from unitPositionH and unitJump, unitGlide's vertical speed, and the
    /// pan end for panned SE. Only type tells these apart from a ground Y.
    /// </summary>
    public float y;                                         // Y軸
    /// <summary>
    /// Depth, used only by effect tokens. The 2D effectCreate overloads fix it at -1,
    /// effectCreate3D takes it from the caller, and every other kind leaves 0.
    /// </summary>
    public float z;
    /// <summary>
    /// Target unit scale, camera scale and effect size (default 1.0). For the panned playSe it
    /// holds the pan duration.
    /// </summary>
    public float scale;                                     // 拡縮率
    /// <summary>
    /// Distance for unit and screen shakes and blows. It is the 0–1 gauge amount for hpGauge and
    /// the upward power for unitGlide.
    /// </summary>
    public float dis;
    /// <summary>
    /// Duration in seconds for most kinds. For both SE kinds it is the delay before playback
    /// instead.
    /// </summary>
    public float time;
    /// <summary>
    /// For turnSet, 0/1 selects the normal turn or the base turn. The panned playSe puts its
    /// PAN_PLAYTYPE here as an int, so the side meaning holds only for unit-related kinds.
    /// </summary>
    public int attribute;                                   // 0:味方、1:敵、2:拠点
    /// <summary>
    /// sceneChangeFadeOut and screenFadeOn put a color id here, turnSet the turn number, and
    /// effectZangeki its weapon effect id.
    /// </summary>
    public int id;                                          // ユニットid,エフェクトid,種族タイプ,武器タイプ,回数,属性
    /// <summary>
    /// Second id: the character id for unitCreate and the target id for the effectCreate family.
    /// Every other kind leaves it 0.
    /// </summary>
    public int id_2;
    /// <summary>
    /// Rate used by moves, jumps, landing, scaling, blows, background scroll and effect moves. What
    /// unit it is measured in is up to the reader.
    /// </summary>
    public float speed;
    /// <summary>
    /// A repeat count for unit and screen shakes and blows. unitCreate and unitWeapon put the
    /// weapon type here, and drawSkillTrigger an index.
    /// </summary>
    public int counter;
    public float angle;                                       // 角度
    public string text;                                     // 名前(攻撃対象、使用技)
    /// <summary>
    /// Only the effect factories set this, defaulting to MIRROR_ATTRIBUTE. Every other kind leaves
    /// 0, which equals MIRROR_NONE.
    /// </summary>
    public int mirror;                                   // 0:反転しない、1:実行者の属性で表示、2:エフェクトの表示対象で反転
    /// <summary>
    /// True only from the effectCreate overload that takes a color. The plain overload sets false
    /// with white, and effectCreate3D leaves false with the default Color.
    /// </summary>
    public bool flag_color;
    public UnityEngine.Color color;
    
    /// <summary>
    /// Empty constructor: every field starts at its default and each factory overwrites only what
    /// its kind reads.
    /// </summary>
    public BattleToken () {


    }

    // 戦闘の準備完了
    public static BattleToken ready () {
        // A start marker with no payload; only type is set.
        BattleToken obj = new BattleToken ();
        obj.type = TYPE_BATTLE_READY;
        return obj;
    }

    // ユニット生成
    public static BattleToken unitCreate (int _attribute, 
                                        int _classId, 
                                        int _charaId, 
                                        float _x, 
                                        float _y, 
                                        int _weaponType) {

        // The class id goes to id and the character id to id_2. The weapon type borrows counter,
        // so a reader of TYPE_UNIT_CREATE must take the weapon from counter, not id.
        BattleToken obj     = new BattleToken ();
        obj.type            = TYPE_UNIT_CREATE;
        obj.id              = _classId;
        obj.id_2            = _charaId;
        obj.attribute       = _attribute;
        obj.x               = _x;
        obj.y               = _y;
        obj.counter         = _weaponType;

        return obj;
    }

    // ユニットの登場
    public static BattleToken unitActive (int _attribute, bool _active) {
        BattleToken obj     = new BattleToken ();
        obj.type            = TYPE_UNIT_ACTIVE;
        obj.attribute       = _attribute;               // 戦闘員の属性(0:味方、1:敵)
        obj.flag            = _active;                  // 表示・非表示(true:表示、false:非表示)

        return obj;
    }

    // ユニットの武器リソース変更
    public static BattleToken unitWeapon (int _attribute, int _weaponType, string _weaponId) {
        // The weapon type is an int in counter while the weapon id is kept as a string in text; id
        // stays 0.
        BattleToken obj = new BattleToken ();
        obj.attribute   = _attribute;               // 対象のidアタッチ
        obj.type        = TYPE_UNIT_WEAPON;
        obj.counter     = _weaponType;
        obj.text        = _weaponId;

        return obj;
    }

    // ユニットの座標を変更
    public static BattleToken unitPositionX (int _attribute, float _x) {
        // Only x is filled. Use unitPositionXY when both axes must change in one token.
        BattleToken obj     = new BattleToken ();
        obj.type            = TYPE_UNIT_POSITION_X;
        obj.attribute       = _attribute;               // 属性
        obj.x               = _x;

        return obj;
    }

    public static BattleToken unitPositionY (int _attribute, float _y) {
        // Only y is filled; x stays 0.
        BattleToken obj     = new BattleToken ();
        obj.type            = TYPE_UNIT_POSITION_Y;
        obj.attribute       = _attribute;               // 属性
        obj.y               = _y;

        return obj;
    }

    public static BattleToken unitPositionXY (int _attribute, float _x, float _y) {
        // Both coordinates travel in one token, so they reach the reader together rather than as
        // two steps.
        BattleToken obj = new BattleToken ();
        obj.type        = TYPE_UNIT_POSITION_XY;
        obj.attribute   = _attribute;
        obj.x           = _x;
        obj.y           = _y;

        return obj;
    }

    public static BattleToken unitPositionH (int _attribute, float _h) {
        BattleToken obj     = new BattleToken ();
        obj.type            = TYPE_UNIT_POSITION_H;     // 空中の高さ
        obj.attribute       = _attribute;
        // The height uses y, the same field unitPositionY writes, so the two tokens differ only by
        // type.
        obj.y               = _h;

        return obj;
    }

    // ユニットの拡縮率変更
    public static BattleToken unitScaleReverse (int _attribute) {
        // Carries only the side; the token has no scale amount.
        BattleToken obj     = new BattleToken ();
        obj.type            = TYPE_UNIT_SCALE_REVERSE;
        obj.attribute       = _attribute;

        return obj;
    }

    // 待機
    public static BattleToken waitTime (float _time) {
        // The wait length is the only payload and lives in time.
        BattleToken obj = new BattleToken ();
        obj.type = TYPE_WAIT_TIME;
        obj.time = _time;               // 速度(秒数)

        return obj;
    }

    // 戦闘終了
    public static BattleToken endBattle () {
        // Carries no data; only type marks the end of the sequence.
        BattleToken obj = new BattleToken ();
        obj.type = TYPE_BATTLE_END;

        return obj;
    }

    // アニメーションの再生(playse=falseの場合、SEを自動で鳴らさない。（別で指定する必要あり）)
    public static BattleToken animePlay (int _id, int _attribute, bool playse = true) {
        BattleToken obj = new BattleToken ();
        obj.type = TYPE_ANIME_PLAY;
        // The animation id goes to id and the unit side to attribute.
        obj.id = _id;
        obj.attribute = _attribute;
        obj.flag = playse;

        return obj;
    }

    // アニメーションの停止
    public static BattleToken animePause (int _attribute) {
        // Carries no animation id, only the side.
        BattleToken obj = new BattleToken ();
        obj.type = TYPE_ANIME_PAUSE;
        obj.attribute = _attribute;

        return obj;
    }

    // アニメーションの再始動
    public static BattleToken animeResume (int _attribute) {
        // Like animePause, it carries only the side and no animation id.
        BattleToken obj = new BattleToken ();
        obj.type = TYPE_ANIME_RESUME;
        obj.attribute = _attribute;

        return obj;
    }

    // アニメーションの完了を待つ
    public static BattleToken waitAnime (int _attribute) {
        // The wait is tied to one side's unit, unlike waitEffect, which carries no fields at all.
        BattleToken obj = new BattleToken ();
        obj.type = TYPE_WAIT_ANIME;
        obj.attribute = _attribute;

        return obj;
    }

    // 背景の移動速度変更
    public static BattleToken backgroundSpeed (float _speed) {
        // Only speed is set; nothing identifies a unit.
        BattleToken obj = new BattleToken ();
        obj.type   = TYPE_BACKGROUND_SPEED;
        obj.speed  = _speed;

        return obj;
    }

    // 現在位置から指定位置まで移動
    public static BattleToken unitMove_1 (int _attribute, float _x, float _speed) {
        // x is an absolute destination, not an offset. y is left at 0 by this factory.
        BattleToken obj = new BattleToken ();
        obj.type        = TYPE_UNIT_MOVE_1;
        obj.attribute   = _attribute;      // ユニットの属性
        obj.x           = _x;              // 移動先
        obj.speed       = _speed;          // 移動速度

        return obj;
    }

    // 現在位置から一定時間、指定の速度で移動
    public static BattleToken unitMove_2 (int _attribute, float _speed) {
        // Only attribute and speed are filled. x and time stay 0, so the token carries no
        // destination and no duration.
        BattleToken obj = new BattleToken ();
        obj.type        = TYPE_UNIT_MOVE_2;
        obj.attribute   = _attribute;
        obj.speed       = _speed;

        return obj;
    }

    // 現在位置から指定高度まで、指定速度でジャンプ
    public static BattleToken unitJump (int _attribute, float _h, float _speed) {
        // The target height is stored in y, the same slot unitPositionH uses.
        BattleToken obj = new BattleToken ();
        obj.type        = TYPE_UNIT_JUMP;
        obj.attribute   = _attribute;
        obj.y           = _h;
        obj.speed       = _speed;

        return obj;

    }

    // 現在位置から地面まで、指定高度まで、指定速度でジャンプ（重力付き）
    public static BattleToken unitLanding (int _attribute, float _speed) {
        // Carries only side and speed; no target height is stored, so y stays 0.
        BattleToken obj = new BattleToken ();
        obj.type        = TYPE_UNIT_LANDING;
        obj.attribute   = _attribute;
        obj.speed       = _speed;

        return obj;
    }

    // 指定拡縮率までの拡大縮小
    public static BattleToken unitScale (int _attribute, float _scale, float _speed) {
        // scale is the final ratio and speed the rate toward it. A value such as 1.5 means one and
        // a half times.
        BattleToken obj = new BattleToken ();
        obj.type        = TYPE_UNIT_SCALE;
        obj.attribute   = _attribute;           // ユニットの属性
        obj.scale       = _scale;
        obj.speed       = _speed;               // 拡縮率の速度

        return obj;
    }

    // 振動(どこまで振動するか、どれくらいの時間、回数)
    public static BattleToken unitShake (int _attribute, float _dis, float _time, int _counter) {
        // Layout is dis for distance, time for duration and counter for the number of swings.
        // unitBlow and screenShake reuse the same three slots.
        BattleToken obj     = new BattleToken ();
        obj.type            = TYPE_UNIT_SHAKE;
        obj.attribute       = _attribute;       // ユニットの属性
        obj.dis             = _dis;             // 振動距離
        obj.time            = _time;            // 振動時間
        obj.counter         = _counter;         // 振動回数

        return obj;
    }

    // 吹っ飛び
    public static BattleToken unitBlow (int _attribute, 
                                        float _dis, 
                                        float _time, 
                                        int _counter, 
                                        float _speed,
                                        bool _deadFlag = false) {
        
        // Same dis/time/counter layout as unitShake, plus speed, with flag holding _deadFlag
        // (default false). unitDead is a separate kind that carries only the side.
        BattleToken obj     = new BattleToken ();
        obj.type            = TYPE_UNIT_BLOW;
        obj.attribute       = _attribute;       // ユニットの属性
        obj.dis             = _dis;             // 吹っ飛ぶ距離
        obj.time            = _time;            // 発動時間
        obj.counter         = _counter;         // 回数
        obj.speed           = _speed;
        obj.flag            = _deadFlag;

        return obj;
    }

    // 死亡
    public static BattleToken unitDead (int _attribute) {
        BattleToken obj     = new BattleToken ();
        obj.type            = TYPE_UNIT_DEAD;
        obj.attribute       = _attribute;

        return obj;
    }

    // 状態異常
    public static BattleToken unitAbnormal (int _attribute, int _abnormalId) {
        // The state id goes to id; by the existing note, 0 clears the state.
        BattleToken obj     = new BattleToken ();
        obj.type            = TYPE_UNIT_ABNORMAL;
        obj.attribute       = _attribute;
        obj.id              = _abnormalId;          // 0:なし、1:毒、

        return obj;
    }

    // 継続的なジャンプ
    public static BattleToken unitGlide (int _attribute, float _time, float _speedX, float _speedY, float _upPower) {
        // Position fields are reused as rates: x is horizontal speed, y vertical speed, dis the
        // upward power and time the duration. None of these are coordinates here.
        BattleToken obj     = new BattleToken ();
        obj.type            = TYPE_UNIT_GLIDE;
        obj.attribute       = _attribute;
        obj.time            = _time;
        obj.x               = _speedX;
        obj.y               = _speedY;
        obj.dis             = _upPower;

        return obj;
    }

    // 画面を揺らす
    public static BattleToken screenShake (float _dis, float _time, int _counter) {
        // Same dis/time/counter layout as unitShake but with no attribute, so it names no unit.
        BattleToken obj     = new BattleToken ();
        obj.type            = TYPE_SCREEN_SHAKE;
        obj.dis             = _dis;
        obj.time            = _time;
        obj.counter         = _counter;

        return obj;
    }

    // カメラの移動
    public static BattleToken cameraMove (float _scale, float _x, float _y, float _time) {
        // Like cameraPosition, with an added time for the transition. cameraPosition leaves time
        // at 0.
        BattleToken obj     = new BattleToken ();
        obj.type            = TYPE_CAMERA_MOVE;
        obj.scale           = _scale;
        obj.x               = _x;
        obj.y               = _y;
        obj.time            = _time;

        return obj;
    }

    // カメラをある位置に移す
    public static BattleToken cameraPosition (float _scale, float _x, float _y) {
        // No time is set, so this token carries no transition length.
        BattleToken obj = new BattleToken ();
        obj.type        = TYPE_CAMERA_POSITION;
        obj.scale       = _scale;
        obj.x           = _x;
        obj.y           = _y;

        return obj;
    }

    // シーンチェンジのイン位置設定
    public static BattleToken sceneChangeIn (int _attribute) {
        // Carries only the side.
        BattleToken obj     = new BattleToken ();
        obj.type            = TYPE_SCENE_CHANGE_IN;
        obj.attribute       = _attribute;

        return obj;
    }

    // シーンチェンジのアウト位置設定
    public static BattleToken sceneChangeOut (int _attribute) {
        // Carries only the side, like sceneChangeIn.
        BattleToken obj     = new BattleToken ();
        obj.type            = TYPE_SCENE_CHANGE_OUT;
        obj.attribute       = _attribute;

        return obj;
    }

    // フェード
    public static BattleToken sceneChangeFadeIn (float _time) {
        // The fade-in stores only a time. sceneChangeFadeOut is the one that records a color id in
        // id.
        BattleToken obj     = new BattleToken ();
        obj.type            = TYPE_SCENE_CHANGE_FADE_IN;
        obj.time            = _time;

        return obj;
    }

    public static BattleToken sceneChangeFadeOut (int _colorId, float _time) {
        // The color id goes to id and the fade length to time.
        BattleToken obj     = new BattleToken ();
        obj.type            = TYPE_SCENE_CHANGE_FADE_OUT;
        obj.id              = _colorId;
        obj.time            = _time;

        return obj;
    }

    // エフェクトの終了を待つ
    public static BattleToken waitEffect () {
        // Carries no fields, so it names no particular effect.
        BattleToken obj = new BattleToken ();
        obj.type        = TYPE_WAIT_EFFECT;

        return obj;
    }

    // 画面半透明上のオン、オフ
    public static BattleToken screenFadeOn (bool _active = true, int _colorId = 0) {
        // Both arguments are optional, so screenFadeOn() turns the overlay on with color id 0.
        // screenFadeOn(false) turns it off, still with color id 0.
        BattleToken obj     = new BattleToken ();
        obj.type            = TYPE_SCREEN_FADE_ON;
        obj.flag            = _active;
        obj.id              = _colorId;

        return obj;
    }

    // 斬撃の生成
    public static BattleToken effectZangeki (float _angle, int _attackWeaponEffectId) {
        // The angle goes to angle and the weapon effect id to id; no side is recorded.
        BattleToken obj     = new BattleToken ();
        obj.type            = TYPE_EFFECT_ZANGEKI;
        obj.angle           = _angle;
        obj.id              = _attackWeaponEffectId;

        return obj;
    }

    // 斬撃をフェードアウト
    public static BattleToken effectZangekiFadeOut () {
        // Carries no fields.
        BattleToken obj     = new BattleToken ();
        obj.type            = TYPE_EFFECT_ZANGEKI_FADE_OUT;

        return obj;
    }

    // エフェクトの生成
    public static BattleToken effectCreate (int _attribute, 
                                            int _effectId, 
                                            int _targetId,
                                            float _x, 
                                            float _y, 
                                            float _time, 
                                            bool _backFlag = false,
                                            float _scale = 1.0f,
                                            int _mirror = MIRROR_ATTRIBUTE) {
                
        // Plain overload: depth is fixed at -1, and there is no tint (flag_color false, color
        // white). Example: effectCreate(0, 5, 1, 0f, 0f, 1f, true, 2f) picks this overload with
        // scale 2. That is because the color overload needs a Color in the eighth position.
        BattleToken obj = new BattleToken ();
        obj.type        = TYPE_EFFECT_CREATE;
        obj.attribute   = _attribute;
        obj.id          = _effectId;
        obj.id_2        = _targetId;
        obj.x           = _x;
        obj.y           = _y;
        obj.z           = -1.0f;
        obj.time        = _time;
        obj.flag        = _backFlag;
        obj.mirror      = _mirror;
        obj.scale       = _scale;
        obj.flag_color  = false;
        obj.color       = UnityEngine.Color.white;

        return obj;
    }

    public static BattleToken effectCreate (int _attribute, 
                                            int _effectId, 
                                            int _targetId,
                                            float _x, 
                                            float _y, 
                                            float _time, 
                                            bool _backFlag,
                                            UnityEngine.Color _color,
                                            float _scale = 1.0f,
                                            int _mirror = MIRROR_ATTRIBUTE) {
                
        // _backFlag has no default in this overload, because the required _color follows it.
        // Callers must pass it explicitly to supply a color, which is then marked with flag_color
        // true.
        BattleToken obj = new BattleToken ();
        obj.type        = TYPE_EFFECT_CREATE;
        obj.attribute   = _attribute;
        obj.id          = _effectId;
        obj.id_2        = _targetId;
        obj.x           = _x;
        obj.y           = _y;
        obj.z           = -1.0f;
        obj.time        = _time;
        obj.flag        = _backFlag;
        obj.mirror      = _mirror;
        obj.scale       = _scale;
        obj.flag_color = true;
        obj.color = _color;

        return obj;
    }

    public static BattleToken effectCreate3D (int _attribute, 
                                            int _effectId, 
                                            int _targetId,
                                            float _x, 
                                            float _y, 
                                            float _z, 
                                            float _time, 
                                            float _scale = 1.0f,
                                            int _mirror = MIRROR_ATTRIBUTE) {
        // Produces the same kind code as effectCreate, so type alone cannot tell a 3D token apart.
        // The difference is z taken from the caller instead of -1. flag and flag_color are not set
        // and stay false.
        BattleToken obj = new BattleToken ();
        obj.type        = TYPE_EFFECT_CREATE;
        obj.attribute   = _attribute;
        obj.id          = _effectId;
        obj.id_2        = _targetId;
        obj.x           = _x;
        obj.y           = _y;
        obj.z           = _z;
        obj.time        = _time;
        obj.mirror      = _mirror;
        obj.scale       = _scale;
        
        return obj;
    }

    // エフェクトの表示・非表示
    public static BattleToken effectActive (int _targetId, bool _active) {
        // The target id goes to id here, whereas effectCreate stores its effect id in id and its
        // _targetId in id_2.
        BattleToken obj = new BattleToken ();
        obj.type = TYPE_EFFECT_ACTIVE;
        obj.id = _targetId;
        obj.flag = _active;

        return obj;
    }

    // エフェクトの座標を変更
    public static BattleToken effectPositionX (int _targetId, float _x) {
        // Only x is set; y stays 0.
        BattleToken obj = new BattleToken ();
        obj.type = TYPE_EFFECT_POSITION_X;
        obj.id = _targetId;
        obj.x = _x;

        return obj;
    }

    // エフェクトを好きな場所に移動
    public static BattleToken effectMove_1 (int _targetId, float _x, float _y, float _speed) {
        // x and y are absolute destinations, paired with a speed.
        BattleToken obj = new BattleToken ();
        obj.type = TYPE_EFFECT_MOVE_1;
        obj.id = _targetId;
        obj.x = _x;
        obj.y = _y;
        obj.speed = _speed;

        return obj;
    }

    // エフェクトを特殊な移動(弾など)
    public static BattleToken effectMove_2 (int _targetId, float _speed) {
        // Only speed is carried, with no destination coordinates.
        BattleToken obj = new BattleToken ();
        obj.type = TYPE_EFFECT_MOVE_2;
        obj.id = _targetId;
        obj.speed = _speed;

        return obj;
    }

    // エフェクトを削除(ターゲットカメラから参照を消す 各クラスの管理からは削除しない)
    public static BattleToken effectDestroy (int _targetId) {
        // Only the target id is carried.
        BattleToken obj = new BattleToken ();
        obj.type = TYPE_EFFECT_DESTROY;
        obj.id = _targetId;

        return obj;
    }

    // すべてのエフェクトの削除
    public static BattleToken effectDestroyAll () {
        // Carries no fields; no id selects which effects.
        BattleToken obj = new BattleToken ();
        obj.type = TYPE_EFFECT_DESTROY_ALL;

        return obj;
    }

    // レンズフレアの追加
    public static BattleToken effectLensFlare () {
        // Carries no fields, and this kind has no alias in the second name list.
        BattleToken obj = new BattleToken ();
        obj.type = TYPE_LENSFLARE;

        return obj;
    }

    // HPゲージのオンオフと量
    public static BattleToken hpGauge (int _attribute, float _dis) {
        // The side picks the gauge and dis is a ratio, so half health is 0.5 rather than a
        // hit-point count.
        BattleToken obj = new BattleToken ();
        obj.type = TYPE_HP_GAUGE;
        obj.attribute = _attribute;
        obj.dis = _dis;         // 0~1

        return obj;
    }

    // ダメージ表示
    public static BattleToken drawDamage (int _attribute) {
        // Carries only the side; no damage amount is part of the token.
        BattleToken obj = new BattleToken ();
        obj.type = TYPE_DRAW_DAMAGE;
        obj.attribute = _attribute;

        return obj;
    }

    // miss表示
    public static BattleToken drawMiss (int _attribute) {
        // Carries only the side.
        BattleToken obj = new BattleToken ();
        obj.type = TYPE_DRAW_MISS;
        obj.attribute = _attribute;

        return obj;
    }

    // critical表示
    public static BattleToken drawCritical (int _attribute) {
        // Carries only the side.
        BattleToken obj = new BattleToken ();
        obj.type = TYPE_DRAW_CRITICAL;
        obj.attribute = _attribute;

        return obj;
    }

    // 毒回復・ダメージ表示
    public static BattleToken drawPoison (int _attribute) {
        // Carries only the side, with no amount or sign telling recovery from damage.
        BattleToken obj = new BattleToken ();
        obj.type = TYPE_DRAW_POISON;
        obj.attribute = _attribute;

        return obj;
    }

    public static BattleToken drawStun (int _attribute) {
        // Carries only the side.
        BattleToken obj = new BattleToken ();
        obj.type = TYPE_DRAW_STUN;
        obj.attribute = _attribute;

        return obj;
    }

    public static BattleToken drawGuard (int _attribute) {
        // Carries only the side.
        BattleToken obj = new BattleToken ();
        obj.type      = TYPE_DRAW_GUARD;
        obj.attribute = _attribute;

        return obj;
    }

    // ターン数の変更
    public static BattleToken turnSet (int _attribute, int _turn) {
        // The turn number goes to id, and attribute selects which turn counter it sets.
        BattleToken obj     = new BattleToken ();
        obj.type            = TYPE_TURN_SET;
        obj.attribute       = _attribute;       // 0:ターン、1:拠点ターン
        obj.id              = _turn;

        return obj;
    }

    // 背景の変更
    public static BattleToken changeBg () {
        // Carries no fields, so no background id travels with it.
        BattleToken obj = new BattleToken ();
        obj.type        = TYPE_CHANGE_BG;

        return obj;
    }

    // SE再生
    public static BattleToken playSe (int _id) {
        // time is set to 0 explicitly, meaning no delay. This produces the same kind as the
        // two-argument overload.
        BattleToken obj     = new BattleToken ();
        obj.type            = TYPE_SOUND_SE;
        obj.id              = _id;
        obj.time            = 0.0f;

        return obj;
    }

    ///////////////////////////////////////////////////////////////////////
    // SE再生      _id=SEのid _time = ディレイ
    ///////////////////////////////////////////////////////////////////////
    public static BattleToken playSe(int _id, float _time ) {
        // A call such as playSe(id, 0.5f) lands here, not on the pan overload, because that one
        // requires both _panstart and _panend.
        BattleToken obj = new BattleToken ();
        obj.type            = TYPE_SOUND_SE;
        obj.id              = _id;
        obj.time            = _time;

        return obj;
    }

    ///////////////////////////////////////////////////////////////////////
    // SE再生PAN用  
    // _panstart = パンの開始位置 　_panend = パンの終了位置
    // _time = パンにかける時間　　 _delay = SE再生のディレイ時間
    // _playtype スピーカー法式   ONCE = 1回のみ 　LOOP = X回のみ 　INFINITE= 無限
    /////////////////////////////////////////////////////////////////////////
    public static BattleToken playSe(int _id, float _panstart , float _panend, float _time = 0.0f, float _delay = 0.0f, SoundManager.PAN_PLAYTYPE playtype = SoundManager.PAN_PLAYTYPE.ONCE) { 
        // The field mapping differs from plain SE: delay goes to time, pan duration to scale, and
        // the pan start and end to x and y. The play type enum is cast to its underlying int in
        // attribute. Example: playSe(3, -1f, 1f, 2f) yields x=-1, y=1, scale=2, time=0 and
        // attribute=(int)ONCE.
        BattleToken obj = new BattleToken ();
        obj.type            = TYPE_SOUND_SE_PAN;
        obj.id              = _id;
        obj.time            = _delay;
        obj.scale           = _time;
        obj.x               = _panstart;
        obj.y               = _panend;
        obj.attribute       = (int)playtype;

        return obj;        
    }
    ///////////////////////////////////////////////////////////////////////
    // SEのうち4PAN用のみを停止
    ///////////////////////////////////////////////////////////////////////
    public static BattleToken stopSe() {
        // Carries no fields beyond type.
        BattleToken obj = new BattleToken ();
        obj.type            = TYPE_SOUND_SE_STOP;
        return obj;
    }

    // 振動スタート
    public static BattleToken vibrationStart (float _time) {
        // The vibration length is the only payload, in time.
        BattleToken obj = new BattleToken ();
        obj.type        = TYPE_VIBRATION;
        obj.time        = _time;

        return obj;
    }

    // スキル名の表示
    public static BattleToken drawSkillTrigger (int _attribute, string _text, int _index, float _time) {
        // The skill name goes to text, the index borrows counter and the time goes to time.
        BattleToken obj = new BattleToken ();
        obj.attribute   = _attribute;
        obj.type        = TYPE_DRAW_SKILL_TRIGGER;
        obj.text        = _text;
        obj.counter     = _index;
        obj.time        = _time;

        return obj;
    }

    // スキル発動リストの表示
    public static BattleToken drawSkillTriggerList (int _attribute) {
        // Carries only the side; the list contents are not part of the token.
        BattleToken obj = new BattleToken ();
        obj.attribute   = _attribute;
        obj.type        = TYPE_DRAW_SKILL_TRIGGER_DT_LIST;

        return obj;
    }

    // 影のオンオフ
    public static BattleToken setActiveShadow (int _attribute, bool _flag) {
        // The side selects the unit and flag is the desired shadow state.
        BattleToken obj = new BattleToken ();
        obj.attribute   = _attribute;
        obj.type        = TYPE_SHADOW_ACTIVE;
        obj.flag        = _flag;

        return obj;
    }

    // バトルエフェクトを再読み込みする
    public static BattleToken loadBattleEffect () {
        // Carries no fields; only type requests the reload.
        BattleToken obj = new BattleToken ();
        obj.type        = TYPE_LOAD_BATTLE_EFFECT;
        
        return obj;
    }
}
