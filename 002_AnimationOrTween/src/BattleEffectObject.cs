/*
 * Spawns a battle effect prefab chosen by an integer ID, attaches it to a parent object, and
 * manages how long it lives, whether it slides sideways and how it is sorted for drawing.
 * CreateObject loads the prefab named at prefabName[_effectId], instantiates it, moves it under
 * the parent, and then calls Init to store the ID and back flag, apply the scale and set targetId.
 * Unity runs Start later, before the first Update, so setLayer sees the backFlag from Init and any
 * layerNumber the caller set right after creation. Each Update destroys the object once the timer
 * from setEffectTime expires, and moves it along x while setMove has put it in STATE_MOVE.
 */
using UnityEngine;

public class BattleEffectObject : MonoBehaviour {
	//ステータス
	public const int STATE_NON = -1;
	/// <summary>
	/// The state field starts at 0, which is STATE_NORMAL. Update acts only on STATE_MOVE, so every
	/// other value leaves the effect where it is.
	/// </summary>
	public const int STATE_NORMAL = 0;
	public const int STATE_MOVE = 1;
	//状態
	public int state;

	//エフェクトID
	public const int EFF_BRIGHT = 0;
	/// <summary>
	/// Each effect ID is used directly as an index into prefabName, so its value must equal the
	/// position of its prefab name in that array; for example EFF_ZANGEKI 1 loads the second entry.
	/// </summary>
	public const int EFF_ZANGEKI = 1;
	public const int EFF_DASHSMOKE = 2;
	public const int EFF_FIRE_BOLL = 3;
	public const int EFF_BEAM_1 = 4;
	public const int EFF_BEAM_2 = 5;
	public const int EFF_BEAM_3 = 6;
	public const int EFF_BEAM_HIT_3 = 7;
	public const int EFF_BEAM_HIT_4 = 8;
	public const int EFF_MAGIC_FIRE_1 = 9;
	public const int EFF_MAGIC_FIRE_2 = 10;
	public const int EFF_HEAL = 11;
	public const int EFF_GUARD = 12;
	public const int EFF_HIT_HAMMER_0 = 13;
	public const int EFF_HIT_HAMMER_1 = 14;
	public const int EFF_WEAPON_CLAFT_1 = 15;
	public const int EFF_WEAPON_CLAFT_2 = 16;
	public const int EFF_STRYKER_HIT = 17;
	public const int EFF_ZILANT_HIT = 18;
	public const int EFF_ROUGE_HIT = 19;
	public const int EFF_HEAVYARMOR_HIT = 20;
	public const int EFF_CONVERGENT = 21;

	/// <summary>
	/// IDs from 22 on continue the same index sequence, so adding or removing an entry in
	/// prefabName shifts every ID after it.
	/// </summary>
	public const int NORMAL_EFF_SLASH_1			= 22;  //*素振り効果*/
	public const int NORMAL_EFF_SLASH_CRAW      = 23;  //*引っかき攻撃*/
	public const int NORMAL_HITMARK             = 24;  //*通常ダメージヒットマーク*/

	public const int POISON_EFF_SLASH_1         = 25;  //*毒素振り*/
	public const int POISON_EFF_SLASH_CLAW_1    = 26;  //*毒引っかき*/
	public const int POISON_EFF_SLASH_CLAW_2    = 27;  //*毒引っかき(Ver.2)*/
	public const int POISON_BEAM_1              = 28;  //*ドラゴンブレス*/
	public const int POISON_BEAM_2              = 29;  //*ガンビーム*/
	public const int POISON_HITMARK             = 30;  //*毒ダメージヒットマーク*/
	public const int POISON_HITMARK_SMALL       = 31;  //*毒ダメージヒットマーク小*/
	public const int POISON_EFF_MAGIC_1         = 32;  //*毒魔法*/
	public const int POISON_EFF_MAGIC_1B        = 33;  //*毒魔法(魔法)*/
	public const int POISON_EFF_MAGIC_2         = 34;  //*毒魔法(画面)*/
	public const int POISON_EFF_BGFILTER_1      = 35;  //*毒魔法(霧)*/
	public const int POISON_EFF_BGFILTER_2      = 36;  //*毒魔法(土台)*/
	public const int POISON_EFF_GUNBEAM         = 37;  //*毒ガンビーム*/
	public const int POISON_EFF_DRAGONEAM       = 38;  //*毒ドラゴンブレス*/
	public const int POISON_EFF_STATE           = 39;  //*毒状態*/

	public const int ICE_EFF_SLASH_1            = 40;  //*氷斬撃*/
	public const int ICE_EFF_MAGIC_1            = 41;  //*氷魔法*/
	public const int ICE_EFF_MAGIC_2            = 42;  //*氷魔法(背景)*/
	public const int ICE_EFF_MAGIC_BEAM         = 43;  //*氷魔法ビーム*/
	public const int ICE_HITMARK                = 44;  //*氷ヒットマーク*/
	public const int ICE_EFF_DRAGONBEAM         = 45;  //*氷ドラゴンブレス*/
	public const int ICE_EFF_GUNBEAM            = 46;  //*氷ガンビーム*/
	public const int ICE_EFF_SLASH_CRAW         = 47;  //*氷引っかき*/

	public const int THUNDER_EFF_DRAGONBEAM     = 48;  //*雷ドラゴンブレス*/
	public const int THUNDER_HITMARK            = 49;  //*雷ヒットマーク*/
	public const int THUNDER_EFF_GUNBEAM        = 50;  //*雷ガンビーム*/
	public const int THUNDER_EFF_SLASH_1        = 51;  //*雷斬撃*/
	public const int THUNDER_EFF_MAGIC_BEAM_1   = 52;  //*雷魔法ビーム1*/
	public const int THUNDER_EFF_MAGIC_BEAM_2   = 53;  //*雷魔法ビーム2*/
	public const int THUNDER_EFF_MAGIC_1        = 54;  //*雷魔法1*/
	public const int THUNDER_EFF_MAGIC_1_HIT    = 55;  //*雷魔法解消時*/
	public const int THUNDER_EFF_MAGIC_2        = 56;  //*雷魔法2*/
	public const int THUNDER_EFF_SLASH_CRAW     = 57;  //*雷引っかき*/

	public const int FIRE_HITMARK                 = 58;  //*火ヒットマーク*/
	public const int FIRE_HITMARK_SMALL           = 59;  //*火ヒットマーク小*/
	public const int FIRE_EFF_SLASH_1             = 60;  //*火斬撃*/
	public const int FIRE_EFF_MAGIC_1             = 61;  //*火魔法(黄色)*/
	public const int FIRE_EFF_MAGIC_2             = 62;  //*火魔法(背景上部)*/
	public const int FIRE_EFF_MAGIC_SCREEN        = 63;  //*火魔法(画面)*/
	public const int FIRE_EFF_GUNBEAM             = 64;  //*火ガンビーム*/
	public const int FIRE_EFF_DRAGONBEAM          = 65;  //*火ドラゴンブレス*/
	public const int FIRE_EFF_DRAGONBEAM_RANGE    = 66;  //*火ドラゴンブレス(広範囲エフェクト)*/
	public const int FIRE_EFF_SLASH_CRAW          = 67;  //*火引っかき*/

	public const int DARK_EFF_SLASH_1             = 68;  //*闇斬撃*/
	public const int DARK_EFF_DRAGONBEAM          = 69;  //*闇ドラゴンブレス*/
	public const int DARK_EFF_GUNBEAM             = 70;  //*闇ガンビーム*/
	public const int DARK_EFF_MAGIC_SCREEN        = 71;  //*闇魔法(画面)*/
	public const int DARK_EFF_MAGIC_1             = 72;  //*闇魔法1*/
	public const int DARK_EFF_MAGIC_1A            = 73;  //*闇魔法1A*/
	public const int DARK_EFF_MAGIC_1B            = 74;  //*闇魔法1B*/
	public const int DARK_EFF_MAGIC_2             = 75;  //*闇魔法2*/
	public const int DARK_EFF_MAGIC_2B            = 76;  //*闇魔法2B*/
	public const int DARK_EFF_MAGIC_2W            = 77;  //*闇魔法2W*/
	public const int DARK_HITMARK                 = 78;  //*闇ヒットマーク*/
	public const int DARK_HITMARK_SMALL           = 79;  //*闇ヒットマーク小*/
	public const int DARK_EFF_SLASH_CRAW          = 80;  //*闇引っかき*/

	public const int LIGHT_EFF_SLASH_1             = 81;  //*光斬撃*/
	public const int LIGHT_EFF_DRAGONBEAM          = 82;  //*光ドラゴンブレス*/
	public const int LIGHT_EFF_GUNBEAM             = 83;  //*光ガンビーム*/
	public const int LIGHT_EFF_MAGIC_SCREEN        = 84;  //*光魔法(画面)*/
	public const int LIGHT_EFF_MAGIC_1A            = 85;  //*光魔法1A*/
	public const int LIGHT_EFF_MAGIC_1B            = 86;  //*光魔法1B*/
	public const int LIGHT_HITMARK                 = 87;  //*光ヒットマーク*/
	public const int LIGHT_HITMARK_SMALL           = 88;  //*光ヒットマーク小*/
	public const int LIGHT_EFF_SLASH_CRAW          = 89;  //*光引っかき*/

	/// <summary>
	/// prefabName has 92 entries, so 91 is the highest valid ID; any larger or negative ID throws
	/// an index exception in CreateObject before anything is loaded.
	/// </summary>
	public const int BLINDNESS_EFF_STATE           = 90;  //* 暗黒状態 *//
	public const int STAN_EFF_STATE                = 91;  //* スタン状態 *//


	//対象キャラ
	public int targetId;
	//背景前面フラグ
	bool backFlag;
	//スケール変換（Start時に確実に反映したい場合に使ってください）
	public float sizeMagn = 1.0f;
	//エフェクトPrefabRoot
	private static string[] prefabName = {
		"eff_lensflare",
		"eff_zangeki_2",
		"eff_dashsmoke_1",
		"fire_boll",
		"eff_beam_1",
		"eff_beam_2",
		"eff_beam_3",
		"eff_beamhit_3",
		"eff_beamhit_4",
		"fire_eff_magic_1",
		"fire_eff_magic_2",
		"eff_heal",
		"eff_guard",
		"hit_hammer_0",				//ストライカーハンマー
		"hit_hammer_1",				//ストライカーハンマー
		"eff_weapon_claft_01",		//ジル武器クラフト
		"eff_weapon_claft_02",		//ジル武器クラフト
		"eff_stryker_hit",			//ストライカーパラミタスキル
		"eff_zilant_hit",			//ジルパラミタスキル
		"eff_rouge_hit",			//ルージュパラミタスキル
		"eff_heavyarmor_hit",		//ヘビーアーマーパラミタスキル
		"eff_convergent",			//他人からの収束効果
		"normal_eff_slash",			/*素振り効果*/
		"normal_eff_slash_craw",	/*引っかき攻撃*/
		"normal_eff_hitmark",		/*通常ダメージヒットマーク*/
		"poison_eff_slash",         /*毒素振り*/
		"poison_eff_slash_claw_1",  /*毒引っかき*/
		"poison_eff_slash_claw_2",  /*毒引っかき(Ver.2)*/
		"poison_beam_1",            /*ドラゴンブレス*/
		"poison_beam_2",            /*ガンビーム*/
		"poison_eff_hitmark",       /*毒ダメージヒットマーク*/
		"poison_eff_hitmark_small", /*毒ダメージヒットマーク小*/
		"poison_eff_magic_1",		/*毒魔法*/
		"poison_eff_magic_1B",      /*毒魔法(魔法)*/
		"poison_eff_magic_2",       /*毒魔法(画面)*/
		"poison_eff_bgfilter_1",    /*毒魔法(霧)*/
		"poison_eff_bgfilter_2",    /*毒魔法(土台)*/
		"poison_eff_gunbeam",       /*毒ガンビーム*/
		"poison_eff_dragonbeam",    /*毒ドラゴンブレス*/
		"poison_eff_state 1",       /*毒状態*/

		"ice_eff_slash",            /*氷斬撃*/
		"ice_eff_magic_1",			/*氷魔法*/
		"ice_eff_magic_2",			/*氷魔法(背景)*/
		"ice_eff_magicbeam_1",      /*氷魔法ビーム*/
		"ice_eff_hitmark",          /*氷ヒットマーク*/
		"ice_eff_dragonbeam",       /*氷ドラゴンブレス*/
		"ice_eff_gunbeam",          /*氷ガンビーム*/
		"ice_eff_slash_craw",       /*氷引っかき*/

		"thunder_eff_dragonbeam",   /*雷ドラゴンブレス*/
		"thunder_eff_hitmark",      /*雷ヒットマーク*/
		"thunder_eff_gunbeam",      /*雷ガンビーム*/
		"thunder_eff_slash_1",      /*雷斬撃*/
		"thunder_beam_1",           /*雷魔法ビーム1*/
		"thunder_beam_2",           /*雷魔法ビーム2*/
		"thunder_eff_magic_1",      /*雷魔法1*/
		"thunder_eff_magic_1_hit",  /*雷魔法解消時*/
		"thunder_eff_magic_2",      /*雷魔法2*/
		"thunder_eff_slash_craw",   /*雷引っかき*/

		"fire_eff_hitmark",         /*火ヒットマーク*/
		"fire_eff_hitmark_small",   /*火ヒットマーク小*/
		"fire_eff_slash",           /*火斬撃*/
		"fire_eff_magic_3",         /*火魔法(黄色)*/
		"fire_eff_magic_4",         /*火魔法(背景上部)*/
		"fire_eff_magic_screen",    /*火魔法(画面)*/
		"fire_eff_gunbeam",         /*火ガンビーム*/
		"fire_eff_dragonbeam",      /*火ドラゴンブレス*/
		"fire_eff_dragonbeam_range",    /*火ドラゴンブレス(広範囲エフェクト*/
		"fire_eff_slash_craw",      /*火引っかき*/

		"dark_eff_slash",           /*闇斬撃*/
		"dark_eff_dragonbeam",      /*闇ドラゴンブレス*/
		"dark_eff_gunbeam",         /*闇ガンビーム*/
		"dark_eff_magic_screen",    /*闇魔法(画面)*/
		"dark_eff_magic_1",         /*闇魔法1*/
		"dark_eff_magic_1A",        /*闇魔法1A*/
		"dark_eff_magic_1B",        /*闇魔法1B*/
		"dark_eff_magic_2",         /*闇魔法2*/
		"dark_eff_magic_2B",        /*闇魔法2B*/
		"dark_eff_magic_2W",        /*闇魔法2W*/
		"dark_eff_hitmark",         /*闇ヒットマーク*/
		"dark_eff_hitmark_small",   /*闇ヒットマーク小*/
		"dark_eff_slash_craw",      /*闇引っかき*/

		"light_eff_slash",          /*光斬撃*/
		"light_eff_dragonbeam",     /*光ドラゴンブレス*/
		"light_eff_gunbeam",        /*光ガンビーム*/
		"light_eff_magic_screen",   /*光魔法(画面)*/
		"light_eff_magic_1A",       /*光魔法1A*/
		"light_eff_magic_1B",       /*光魔法1B*/
		"light_eff_hitmark",        /*光ヒットマーク*/
		"light_eff_hitmark_small",  /*光ヒットマーク小*/
		"light_eff_slash_craw",     /*光引っかき*/

		"blindness_eff_state 1",    /*暗黒状態*/
		"stan_eff_state 1",         /*スタン状態*/
		};

	//移動速度
	float moveSpeed;

	//エフェクトID
	public int effectId;

	//3Dオブジェクトフラグ
	public bool flag3D;

	//効果時間
	WaitTimeObject waitTime;

	//レイヤー番号
	public int layerNumber = 10;

	/// <summary>
	/// Only the children of this object are passed through setLayer, so a renderer on the root
	/// object keeps its own sorting layer and order.
	/// </summary>
	void Start() {
		
		this.setLayer( this.transform);
	}

	/// <summary>
	/// Init is private and called only from CreateObject. The scale passed on is sizeMagn × _scale
	/// for both arguments; for example, a prefab with sizeMagn 0.5 created with _scale 2 gets 1.0.
	/// </summary>
	void Init( int _id,bool _backFlag, float _scale = 1.0f) {
		effectId = _id;
		backFlag = _backFlag;

		Util.set_scale( gameObject, sizeMagn * _scale, sizeMagn * _scale);
	}

	/// <summary>
	/// With no timer set, waitTime stays null and this component never destroys the object.
	/// </summary>
	void Update() {
		if (waitTime != null) {
			// Destroy defers the actual removal until after the current Update loop, so the move
			// below still runs in the frame where the timer expires.
			if (waitTime.checkWaitTime()) {
				//効果時間終了
				//破棄
				Destroy(gameObject);
			}
		}

		//エフェクトの移動処理
		if (state == STATE_MOVE) {
			// Multiplying by deltaTime makes moveSpeed a distance per second; at speed 3 and a
			// 0.02 s frame, the step is 0.06. A negative speed moves the other way.
			Util.move_x(gameObject, moveSpeed * Time.deltaTime);
		}
	}

	/// <summary>
	/// The value is not checked, so any int is accepted; only STATE_MOVE changes behaviour in
	/// Update.
	/// </summary>
	public void setState(int _state) {
		state = _state;
	}

	/// <summary>
	/// This is a shortcut with targetId 0, z of -1 and scale 1.0.
	/// </summary>
	public static BattleEffectObject CreateObject(GameObject _parent, int _effectId, float _x, float _y, bool _backFlag = false) {
		return CreateObject(_parent, _effectId, 0, _x, _y, -1, _backFlag, 1.0f);
	}

	//ゲームオブジェクト生成
	public static BattleEffectObject CreateObject(GameObject _parent, int _effectId, int _targetId, float _x, float _y, float _z, bool _backFlag, float _scale = 1.0f ) {
		// The prefab is created with no parent at (_x, _y, _z), using the parent's local rotation.
		GameObject res;

		//エフェクトオブジェクトを生成
		res = (GameObject)(GameObject.Instantiate(Resources.Load("Prefabs/BattleEffect/" + prefabName[_effectId]), new Vector3(_x, _y,_z), _parent.transform.localRotation));

		//パラメータ退避
		Vector3 v_pos	= res.transform.localPosition;
		// The object has no parent yet, so these local values equal the world values that
		// Instantiate gave it.
		Quaternion v_rot	= res.transform.localRotation;
		Vector3 v_scale	= res.transform.localScale;

		//親子関係登録
		res.transform.parent = _parent.transform;

		//パラメータ反映
		res.transform.localPosition	= v_pos;
		// By default, setting transform.parent keeps the world pose, so without these writes _x
		// and _y would stay world coordinates. Writing them back as local values makes them
		// relative to the parent: with an unrotated, unscaled parent at x 5 and _x 1, the effect
		// ends up at world x 6.
		res.transform.localRotation	= v_rot;
		// The scale is restored as well, so the parent's scale now multiplies the prefab's own
		// scale instead of being compensated for.
		res.transform.localScale		= v_scale;

		//初期化
		BattleEffectObject obj = (BattleEffectObject)(res.GetComponent("BattleEffectObject"));
		// The component is looked up by its type name, so the prefab must carry a
		// BattleEffectObject. Init runs here, before Unity's Start, which is what lets setLayer
		// read the backFlag set now.
		obj.Init(_effectId, _backFlag, _scale);

		//対象キャラIDセット
		obj.targetId = _targetId;

		//返す
		return obj;
	}

	//移動開始(速度、移動開始) ==================
	public void setMove(float _speed) {
		// The speed is stored before the state changes. setState(STATE_NORMAL) stops the movement
		// without clearing moveSpeed.
		moveSpeed = _speed;
		setState(STATE_MOVE);
	}

	//オブジェクトの階層を背景より前に設定する
	private void setLayer(Transform _t) {
		// When backFlag is true, the effect goes on the "Battle" sorting layer instead of
		// "BattleEffect".
		string	layerName = "BattleEffect";
		if ( backFlag) layerName = "Battle";

		//子の数だけ
		for (int i = 0; i < _t.childCount; i++) {
			Transform child = _t.GetChild(i);

			// Recursing first means every descendant at any depth is updated, not just the direct
			// children.
			setLayer(child);

			// sortingOrder is increased, not replaced, so the prefab's own order inside the effect
			// is kept: a child at order 3 with layerNumber 10 ends at 13. Running setLayer a
			// second time would add 10 again; only Start calls it.
			SpriteRenderer	sr = (SpriteRenderer)(child.GetComponent("SpriteRenderer"));
			if( sr != null) {
				sr.sortingLayerName	= layerName;
				sr.sortingOrder	+= this.layerNumber;
			}

			// Each renderer type is checked on its own, so a child that carries several of these
			// gets every one updated.
			ParticleRenderer	pr = (ParticleRenderer)(child.GetComponent("ParticleRenderer"));
			if (pr != null)
			{
				pr.sortingLayerName = layerName;
				pr.sortingOrder += this.layerNumber;
			}

			MeshRenderer	mr = (MeshRenderer)(child.GetComponent("MeshRenderer"));
			if( mr != null) {
				mr.sortingLayerName	= layerName;
				mr.sortingOrder	+= this.layerNumber;
			}

			ParticleSystemRenderer	psr = (ParticleSystemRenderer)(child.GetComponent("ParticleSystemRenderer"));
			if (psr != null)
			{
				psr.sortingLayerName = layerName;
				psr.sortingOrder += this.layerNumber;
			}

			TrailRenderer	tr = (TrailRenderer)(child.GetComponent("TrailRenderer"));
			if (tr != null)
			{
				tr.sortingLayerName = layerName;
				tr.sortingOrder += this.layerNumber;
			}
		}
	}

	//エフェクト出現時間セット
	// 引数　_time	:時間(秒数)				===============
	public void setEffectTime(float _time) {
		// Calling this again replaces the earlier timer, so the effect's lifetime restarts from
		// the new duration; Update polls it every frame.
		waitTime = WaitTimeObject.startTime( _time);
	}
}
