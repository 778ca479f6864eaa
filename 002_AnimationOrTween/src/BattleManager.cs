/*
 * Plays one battle cutscene between two units by running a prebuilt list of BattleToken steps.
 * Callers store the outcome through the set* methods: units, weapons, per-exchange dead, miss,
 * critical and guard flags, skill lists, HP figures and backgrounds. dataCommit then turns these
 * inputs into the token script: unit and weapon setup, up to four exchanges each preceded by
 * skill-name windows and a LOAD_BATTLE_EFFECT marker, and a closing END_BATTLE.
 * setState(STATE_LOADING) runs tokens up to the first one that waits, and Update reports the
 * loading end once the asset bundle load finishes. In STATE_BATTLE, Update waits for any pending
 * animation, timer or effect, then resumes the tokens, while also easing the camera, shaking the
 * screen and firing a delayed sound effect. getInterruptData and setInterruptData save the battle
 * inputs as JSON and load them back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Call order the code needs: setActive(true) first, because Init creates the skill lists that the
/// setSkillTrigger methods and setInterruptData append to. Then store the inputs and call
/// setBackgroundImage. dataCommit must come before setState(STATE_LOADING), since that state reads
/// battleToken. The caller then polls checkLoadingEnd, switches to STATE_BATTLE, polls
/// checkBattleEnd, and ends with setActive(false).
/// </summary>
public class BattleManager : MonoBehaviour {

	/// <summary>
	/// Current phase, one of the STATE_ constants below, which Update acts on each frame. Normal
	/// flow is NON, LOADING (or LOADING_CLEAN), LOADING_END, BATTLE, and back to NON when the
	/// END_BATTLE token plays. A skip goes BATTLE, SKIP, NON.
	/// </summary>
	public int state;
	public static int STATE_NON = 0;
	public static int STATE_LOADING = 1;
	public static int STATE_LOADING_END = 2;
	public static int STATE_BATTLE = 3;
	public static int STATE_SKIP = 4;

	/// <summary>
	/// Entered only through setState, which starts the Clean coroutine; Update moves on to
	/// STATE_LOADING_END once that coroutine clears waitClean.
	/// </summary>
	public static int STATE_LOADING_CLEAN = 5;

	public CameraBattle cameraBattle;
	public GameObject rootBattle;
	public GameObject rootOther;
	public GameObject layerUnit;
	public GameObject layerBattleBg;

	public FadeObject fadeBattle;
	public FadeObject fadeInsideBattle;


	/// <summary>
	/// Background currently shown. CHANG_BG tokens toggle it between bgManager_1 and bgManager_2,
	/// and those two can be the very same object when setBackgroundImage decided to share one.
	/// </summary>
	[System.NonSerialized] public BattleBackGroundObject bgManagerActive;
	[System.NonSerialized] public BattleBackGroundObject bgManager_1;
	[System.NonSerialized] public BattleBackGroundObject bgManager_2;

	/// <summary>
	/// Created by CREATE_UNIT tokens and destroyed in setActive(false). In a heal battle allyObject
	/// holds the acting unit and enemyObject the unit being healed, whichever side they belong to;
	/// targetUnit maps attributes onto them.
	/// </summary>
	BattleUnitObject allyObject;
	BattleUnitObject enemyObject;

	public BattleEffectManager effectManager;
	public BattleWindow battleWindow;

	private const string SKILL_NAME_FIRST_ATTACK = "先制攻撃";
	/// <summary>
	/// Window label shown for a double attack whose skill record has id 0, in place of a skill
	/// name.
	/// </summary>
	private const string SKILL_NAME_DOUBLE_ATTACK = "2回攻撃";


	/// <summary>
	/// Base camera placement. Every camera move adds the cameraXNow and cameraYNow offsets to
	/// cameraDefault_x and this value, and the screen shake adds its sway on top of that.
	/// </summary>
	private float cameraDefault_y = 1000.0f;
	private float cameraDefault_scale = 1.0f;

	/// <summary>
	/// Filled by setHpDamage. allyHpNow and enemyHpNow are the running gauge values that
	/// DAMAGE_SOUHAPPA tokens change. The plain damage fields are used while turn is 2 or lower,
	/// and the _2 fields once turn is above 2.
	/// </summary>
	private float allyHpNow;
	private float allyHpDamage;
	private float allyHpDamage_2;
	/// <summary>
	/// A side's drain is added to its own HP whenever the other side takes damage. Example: every
	/// ally-damage token raises enemyHpNow by enemyHpDrain times the token's fraction. The _2
	/// fields follow the same turn split as damage.
	/// </summary>
	private float allyHpDrain;
	private float allyHpDrain_2;
	private float enemyHpNow;
	private float enemyHpDamage;
	private float enemyHpDamage_2;
	private float enemyHpDrain;
	private float enemyHpDrain_2;
	/// <summary>
	/// Stored by setDrawDamage and carried through the interrupt data; token playback does not read
	/// these two values.
	/// </summary>
	private int allyDrawDamage;									//味方に表示するダメージ
	private int enemyDrawDamage;								//敵に表示するダメージ
	/// <summary>
	/// Copied from the id of each SET_TURN token. DAMAGE_SOUHAPPA and
	/// SKILL_TRIGGER_DEFENCE_BEFORE_BATTLE switch to their second-half data when it is above 2.
	/// </summary>
	private int turn;											//現在のターン

	/// <summary>
	/// Raised by setSkip, and Update turns it into STATE_SKIP while in STATE_BATTLE. Only Init
	/// lowers it again.
	/// </summary>
	private bool skipFlag;										//バトルスキップフラグ
	/// <summary>
	/// One pending delayed sound at a time. A PLAY_SE token with a nonzero time fills these fields,
	/// and Update plays sePlayDelayId once sePlayDelayTime expires. A later PLAY_SE either replaces
	/// the pending sound or cancels it.
	/// </summary>
	private bool sePlayDelayFlag;								//SE再生ディレイ
	private int sePlayDelayId;
	private WaitTimeObject sePlayDelayTime;


	//現在バトル画面に表示しているスキル発言ウィンドウをまとめて持っておく
	private List<SkillTriggerWindow> skillTriggerWindowList;

	//攻撃戦発動スキルリスト
	private List<SkillMasterData.Data> attackSkillTriggerATList_1;
	//攻撃後発動スキルリスト
	private List<SkillMasterData.Data> defenseSkillTriggerATList_1;
	//追加攻撃戦発動スキルリスト
	private List<SkillMasterData.Data> attackSkillTriggerATList_2;
	//追加攻撃後発動スキルリスト
	private List<SkillMasterData.Data> defenseSkillTriggerATList_2;

	//戦闘前防御側発動スキルリスト
	private List<SkillMasterData.Data> attackSkillTriggerDTList_1;
	//戦闘前反撃側発動スキルリスト
	private List<SkillMasterData.Data> defenseSkillTriggerDTList_1;
	//戦闘前追加攻撃側発動スキルリスト
	private List<SkillMasterData.Data> attackSkillTriggerDTList_2;
	//戦闘前追加反撃側発動スキルリスト
	private List<SkillMasterData.Data> defenseSkillTriggerDTList_2;


	//戦闘中表示テキストリスト
	private List<BattleDamage> battleDamageList;

	//待ちタイムオブジェクト
	WaitTimeObject waitTime;
	/// <summary>
	/// Wait conditions that Update checks in STATE_BATTLE: waitAnime with waitAnimeTarget waits for
	/// that unit's animation end, waitTime for a timer, and waitEffect for the effect manager.
	/// Tokens that set one of them return true from battleTokenAnalysis, so playback pauses until
	/// all of them have cleared.
	/// </summary>
	bool waitAnime;
	int waitAnimeTarget;
	bool waitEffect;

	/// <summary>
	/// True while the Clean coroutine is still unloading assets.
	/// </summary>
	bool waitClean;


	//スクリーンのY位置
	float screen_y;

	//敵の移動開始Xポジション
	float enemy_move_start_x;

	//バトル開始時に計算したトークン
	List<BattleToken> battleToken;
	/// <summary>
	/// Index of the next token to run. It is advanced before a token is analysed, so inside
	/// battleTokenAnalysis it already points past the current token; Init resets it to 0.
	/// </summary>
	int battleTokenIndex;
	/// <summary>
	/// Side whose turn is showing. It is set by SET_TURN and passed to the battle window's turn
	/// mark.
	/// </summary>
	int turnAttribute;

	//カメラスケールフラグ
	bool cameraScaleFlag;
	float cameraScaleBase;			//スケール 最初
	/// <summary>
	/// Zoom target and current zoom for the easing in Update. CAMERA_SCALE sets the target, while
	/// CAMERA_SET jumps the current value directly.
	/// </summary>
	float cameraScaleTarget;		//スケール 終了しようとしてる
	float cameraScaleNow;			//スケール 現在
	/// <summary>
	/// Lerp rate factor shared by the zoom and the camera move. Each frame, each value covers
	/// deltaTime times this factor of its remaining gap.
	/// </summary>
	float cameraScaleSpeed;			//移動スピード

	/// <summary>
	/// Base camera X that the move offsets below are added to.
	/// </summary>
	float cameraDefault_x;			//カメラのデフォルト位置

	//カメラ移動フラグ
	bool cameraMoveFlag;
	/// <summary>
	/// Offsets from the default camera position. The two fade overlays are placed at the same
	/// offsets so they follow the camera.
	/// </summary>
	float cameraXTarget;			//移動 終了地点
	float cameraXNow;				//移動 現在地点
	float cameraYTarget;			//移動 終了地点
	float cameraYNow;				//移動 現在地点


	//キャラクター情報
	int attackAttribute;		//攻撃属性
	/// <summary>
	/// In a normal battle setData derives this from attackAttribute. In a heal battle setDataHeal
	/// sets it to the matching HEAL attribute.
	/// </summary>
	int defenseAttribute;		//防御属性
	int attackClassId;			//攻撃者クラスID
	int attackCharaId;			//攻撃者キャラID
	int defenseClassId;			//防御者クラスID
	int defenseCharaId;			//防御者キャラID

	//武器情報
	int attackWeaponType;		//攻撃側武器タイプ
	int defenseWeaponType;		//防御側武器タイプ
	string attackWeaponImageId;	//攻撃側武器画像ID
	string defenseWeaponImageId;//防御側武器画像ID
	int attackWeaponEffectId;	//攻撃側武器エフェクトID
	int defenseWeaponEffectId;	//防御側武器エフェクトID

	//戦闘データ
	bool normalAttackFlag;		//攻撃側が攻撃を仕掛けるならtrue
	bool counterFlag;			//防御側が反撃をするならtrue

	/// <summary>
	/// Suffixes 1 to 4 follow the exchanges built in dataCommit: 1 is the opening attack, 2 the
	/// counter, 3 the attacker's second attack, and 4 the defender's second attack. Each numbered
	/// set of dead, miss, critical and guard flags goes only to the attackStart call of its
	/// exchange.
	/// </summary>
	bool deadFlag_1;			//攻撃側が死ぬならtrue
	bool deadFlag_2;			//防御側が死ぬならtrue
	bool deadFlag_3;			//攻撃側が死ぬならtrue
	bool deadFlag_4;			//防御側が死ぬならtrue

	bool missFlag_1;			//攻撃側が回避するならtrue
	bool missFlag_2;			//防御側が回避するならtrue
	bool missFlag_3;			//攻撃側が回避するならtrue
	bool missFlag_4;			//防御側が回避するならtrue

	bool criticalFlag_1;		//攻撃側がクリティカルならtrue
	bool criticalFlag_2;		//防御側がクリティカルならtrue
	bool criticalFlag_3;		//攻撃側がクリティカルならtrue
	bool criticalFlag_4;		//防御側がクリティカルならtrue

	bool guardFlag_1;			//攻撃側がガードならtrue
	bool guardFlag_2;			//防御側がガードならtrue
	bool guardFlag_3;			//攻撃側がガードならtrue
	bool guardFlag_4;			//防御側がガードならtrue

	//敵の状態異常
	int abnormalStateId_1;		//1回目の敵の状態異常ID
	/// <summary>
	/// Numbered by exchange like the flag sets, and passed to the same attackStart calls.
	/// </summary>
	int abnormalStateId_2;		//2回目の敵の状態異常ID
	int abnormalStateId_3;		//3回目の敵の状態異常ID
	int abnormalStateId_4;		//4回目の敵の状態異常ID

	/// <summary>
	/// Init clears both double-attack flags and firstAttackFlag. setDoubleAttack overwrites both
	/// flags, while setFirstAttack can only raise its flag.
	/// </summary>
	bool doubleAttackFlag_1;	//攻撃側が連続攻撃をするならtrue
	bool doubleAttackFlag_2;	//防御側が連続攻撃をするならtrue
	/// <summary>
	/// When one of these records has id 0, dataCommit shows the fixed double-attack label instead
	/// of that record's name.
	/// </summary>
	SkillMasterData.Data doubleAttackSkill_1;	//攻撃側連続攻撃スキル
	SkillMasterData.Data doubleAttackSkill_2;	//防御側連続攻撃スキル
	bool firstAttackFlag;		//先制攻撃するならtrue
	SkillMasterData.Data firstAttackSkill;	//先制攻撃スキル
	/// <summary>
	/// Set by setDataHeal and cleared by setData. It switches dataCommit to the heal sequence and
	/// changes how targetUnit and CREATE_UNIT map attributes to the two unit objects.
	/// </summary>
	bool healFlag;				//回復戦ならtrue

	/// <summary>
	/// Read by CREATE_UNIT: 2 recolours the ally-side unit as enemy, and 1 recolours the enemy-side
	/// unit as ally.
	/// </summary>
	int attributeColor;			//0 = 中立 1 = 味方属性 2 = 敵属性
	/// <summary>
	/// Background ids as resolved by setBackgroundImage; these resolved values are what the
	/// interrupt data saves.
	/// </summary>
	int battleBgId_1;
	int battleBgId_2;


	/// <summary>
	/// Runs once. It lowers the shared enemy damage flag, records the battle root's Y, and
	/// publishes fadeBattle through GlobalData so other code can reach it.
	/// </summary>
	void Start ()
	{
		GlobalData.Get ().enemyDamageFlag = false;

		//スクリーンサイズを取得
		screen_y = rootBattle.transform.localPosition.y;

		GlobalData.Get ().fadeBattle = fadeBattle;

	}
	/// <summary>
	/// Resets per-battle playback state, the camera and fade placement, the turn and the flags,
	/// then empties the skill lists and ends in STATE_NON. It leaves the units, backgrounds and
	/// token list alone, because setActive(false) is what destroys those.
	/// </summary>
	void Init()
	{

		battleTokenIndex = 0;

		waitAnime = false;
		waitTime = null;
		waitEffect = false;

		cameraScaleFlag = false;
		cameraScaleNow = 1;
		// Puts the camera back at its default position at zoom 1, with no easing pending.
		Util.set_xy (cameraBattle.gameObject, cameraDefault_x, cameraDefault_y);

		cameraMoveFlag = false;
		cameraXTarget = 0.0f;
		cameraXNow = 0.0f;
		cameraYTarget = 0.0f;
		cameraYNow = 0.0f;

		// The overlays go back to offset 0,0 at scale 1, hidden, matching the reset camera.
		Util.set_xy (fadeBattle.gameObject, cameraXNow, cameraYNow);
		Util.set_xy (fadeInsideBattle.gameObject, cameraXNow, cameraYNow);

		fadeBattle.setScale (1.0f);
		fadeInsideBattle.setScale (1.0f);


		turnAttribute = BattleUnitObject.ATTRIBUTE_ALLY;


		doubleAttackFlag_1 = false;
		doubleAttackFlag_2 = false;
		firstAttackFlag = false;

		fadeBattle.setActive (false);
		fadeInsideBattle.setActive (false);


		//ターン初期化
		turn = 0;
		skipFlag = false;

		allyHpDrain = 0.0f;
		allyHpDrain_2 = 0.0f;

		attributeColor = 0;

		//スキル発言ウィンドウリストを初期化
		if (skillTriggerWindowList == null) {
			skillTriggerWindowList = new List<SkillTriggerWindow> ();
		} else {
			skillTriggerWindowList.Clear ();
		}

		//スキル発動リスト初期化
		if (attackSkillTriggerATList_1 == null) {
			attackSkillTriggerATList_1 = new List<SkillMasterData.Data> ();
		} else {
			attackSkillTriggerATList_1.Clear ();
		}
		if (attackSkillTriggerATList_2 == null) {
			attackSkillTriggerATList_2 = new List<SkillMasterData.Data> ();
		} else {
			attackSkillTriggerATList_2.Clear ();
		}
		if (attackSkillTriggerDTList_1 == null) {
			attackSkillTriggerDTList_1 = new List<SkillMasterData.Data> ();
		} else {
			attackSkillTriggerDTList_1.Clear ();
		}
		if (attackSkillTriggerDTList_2 == null) {
			attackSkillTriggerDTList_2 = new List<SkillMasterData.Data> ();
		} else {
			attackSkillTriggerDTList_2.Clear ();
		}
		if (defenseSkillTriggerATList_1 == null) {
			defenseSkillTriggerATList_1 = new List<SkillMasterData.Data> ();
		} else {
			defenseSkillTriggerATList_1.Clear ();
		}
		if (defenseSkillTriggerATList_2 == null) {
			defenseSkillTriggerATList_2 = new List<SkillMasterData.Data> ();
		} else {
			defenseSkillTriggerATList_2.Clear ();
		}
		if (defenseSkillTriggerDTList_1 == null) {
			defenseSkillTriggerDTList_1 = new List<SkillMasterData.Data> ();
		} else {
			defenseSkillTriggerDTList_1.Clear ();
		}
		if (defenseSkillTriggerDTList_2 == null) {
			defenseSkillTriggerDTList_2 = new List<SkillMasterData.Data> ();
		} else {
			defenseSkillTriggerDTList_2.Clear ();
		}


		//バトルマネージャーを開始状態にする
		setState (STATE_NON);

	}





	/// <summary>
	/// Per-frame driver. It first advances the state machine, then, in every state, runs the camera
	/// zoom and move easing, the screen shake and the delayed sound effect.
	/// </summary>
	void Update ()
	{

		// Waits here until AssetBundleManager reports loadEndFlg for the loads started by
		// LOAD_BATTLE_EFFECT tokens.
		if (state == STATE_LOADING) {

			//アセットバンドルのダウンロードを確認して処理を進める
			if (AssetBundleManager.instance.loadEndFlg) {
				setState (STATE_LOADING_END);
			}

		} else if (state == STATE_LOADING_CLEAN) {

			if (!waitClean) {
				setState (STATE_LOADING_END);
			}

		} else if (state == STATE_BATTLE) {

			//戦闘トークン Update
			bool endFlag = true;

			// A skip switches to STATE_SKIP at once, but the rest of this branch still runs in
			// this same frame. Update's STATE_SKIP branch then sets STATE_NON on the following
			// frame.
			if (skipFlag) {
				setState (STATE_SKIP);
			}


			//アニメ終了待ち
			if (waitAnime == true) {
				// The wait ends only when the unit exists and reports its animation end. The end
				// marker is then cleared so the next WAIT_ANIME starts fresh. While the unit is
				// missing, the wait stays pending.
				BattleUnitObject target = targetUnit (waitAnimeTarget);
				if (target != null && target.checkAnimeEnd ()) {
					waitAnime = false;
					target.clearAnimeEnd ();
				} else {
					endFlag = false;
				}
			}
			//時間待ち
			if (waitTime != null) {
				// Each wait is checked on its own, so one that has finished is cleared even while
				// another is still holding playback.
				if (waitTime.checkWaitTime ()) {
					waitTime = null;
				} else {
					endFlag = false;
				}
			}

			//エフェクト終了待ち
			if (waitEffect) {
				if (effectManager.checkEffectEndFlag ()) {
					waitEffect = false;
				} else {
					endFlag = false;
				}
			}


			//トークンで戦闘演出
			if (endFlag) {
				// Runs tokens in order until one returns true, meaning it started a wait or ended
				// the battle, or until the list runs out. The waiting token has already been
				// consumed, so playback resumes with the token after it.
				while (battleTokenIndex < battleToken.Count) {
					BattleToken bt = battleToken [battleTokenIndex++];
					if (battleTokenAnalysis (bt)) {
						break;
					}
				}
			}

		} else if (state == STATE_SKIP) {
			setState (STATE_NON);
		}



		// The shared damage flag is lowered every frame in every state, so whatever raises it sees
		// it true only until this Update next runs.
		if (GlobalData.Get ().enemyDamageFlag) {
			GlobalData.Get ().enemyDamageFlag = false;
		}

		//カメラスケール
		if (cameraScaleFlag) {

			// Eases the zoom toward its target and snaps to it once within 0.01. Example: now 1.0,
			// target 2.0, factor 4 and deltaTime 0.016 give a blend of 0.064, so the zoom becomes
			// 1.064 that frame.
			if (Mathf.Abs (cameraScaleTarget - cameraScaleNow) < 0.01f) {
				cameraScaleNow = cameraScaleTarget;
				cameraScaleFlag = false;
			} else {
				cameraScaleNow = Mathf.Lerp (cameraScaleNow, cameraScaleTarget, Time.deltaTime * cameraScaleSpeed);
			}
			cameraBattle.setClipScale (cameraScaleNow);

			// The overlays are scaled by the inverse of the zoom so they cover the same screen
			// area; zoom 2 gives overlay scale 0.5.
			fadeBattle.setScale (1.0f / cameraScaleNow);
			fadeInsideBattle.setScale (1.0f / cameraScaleNow);
		}

		//カメラ移動
		if (cameraMoveFlag) {
			// The move ends only when both axes are within 0.01 of their targets. It uses the same
			// rate factor as the zoom.
			if (Mathf.Abs (cameraXTarget - cameraXNow) < 0.01f && Mathf.Abs (cameraYTarget - cameraYNow) < 0.01f) {
				cameraMoveFlag = false;
				cameraXNow = cameraXTarget;
				cameraYNow = cameraYTarget;
			} else {
				cameraXNow = Mathf.Lerp (cameraXNow, cameraXTarget, Time.deltaTime * cameraScaleSpeed);
				cameraYNow = Mathf.Lerp (cameraYNow, cameraYTarget, Time.deltaTime * cameraScaleSpeed);
			}
			Util.set_xy (cameraBattle.gameObject, cameraDefault_x + cameraXNow, cameraDefault_y + cameraYNow);

			Util.set_xy (fadeBattle.gameObject, cameraXNow, cameraYNow);
			Util.set_xy (fadeInsideBattle.gameObject, cameraXNow, cameraYNow);

		}


		//画面揺れ
		if (GlobalData.Get ().screenShakeFlag) {

			// The sway angle advances by kakudo_second per second, and the shake stops once the
			// angle reaches kakudo_end.
			GlobalData.Get ().kakudo_now += GlobalData.Get ().kakudo_second * Time.deltaTime;
			GlobalData.Get ().screenShakeeTimeNow += Time.deltaTime;

			if (GlobalData.Get ().kakudo_end <= GlobalData.Get ().kakudo_now) {
				//終了
				GlobalData.Get ().kakudo_now = GlobalData.Get ().kakudo_end;
				GlobalData.Get ().screenShakeFlag = false;
			}



			// The amplitude shrinks linearly with elapsed time: height 20, end time 0.5 and
			// elapsed 0.25 give 10. The angle is converted from degrees to radians for Mathf.Sin,
			// and the result is added to the camera Y on top of the current move offset.
			float height = GlobalData.Get ().screenShakeHeight * (GlobalData.Get ().screenShakeeTimeEnd - GlobalData.Get ().screenShakeeTimeNow) / GlobalData.Get ().screenShakeeTimeEnd;
			float adjust_y = Mathf.Sin(GlobalData.Get().kakudo_now * 0.017453292f) * height;
			Util.set_y (cameraBattle.gameObject, cameraDefault_y + cameraYNow + adjust_y);
		}

		//SE再生
		if (sePlayDelayFlag && sePlayDelayTime.checkWaitTime ()) {
			sePlayDelayFlag = false;

			if (GlobalData.Get ().soundManager != null) {
				GlobalData.Get ().soundManager.playSe (sePlayDelayId, 0.0f, 0.0f, 1.0f, 0.0f, 0);
			}
		}

	}

	/// <summary>
	/// Stores the state and runs that state's entry work. Setting the same state again repeats the
	/// entry work.
	/// </summary>
	public void setState (int _state)
	{

		state = _state;

		if (state == STATE_NON) {
			//戦闘画面が非表示になった
			if (skillTriggerWindowList != null) {
				// Drops the window references without destroying the windows themselves.
				skillTriggerWindowList.Clear ();
			}
		} else if (state == STATE_LOADING) {
			//トークンで一工程演出
			while (battleTokenIndex < battleToken.Count) {
				BattleToken bt = battleToken [battleTokenIndex++];
				if (battleTokenAnalysis (bt)) {
					break;
				}
			}

		} else if (state == STATE_LOADING_CLEAN) {

			// Clean is started by its method name as a string, so renaming that method would break
			// this call.
			waitClean = true;
			StartCoroutine("Clean");

		} else if (state == STATE_BATTLE) {



		} else if (state == STATE_SKIP) {
			// Skipping destroys every open skill window right away and stops the sound effects.
			for (int i = 0; i < skillTriggerWindowList.Count; i++) {
				skillTriggerWindowList [i].destroy ();
			}

			//スキップをした場合はSEを停止
			GlobalData.Get().soundManager.stopSe();

		}

	}

	IEnumerator Clean()
	{
		// Waits for Unity to finish unloading unused assets before clearing waitClean.
		yield return Resources.UnloadUnusedAssets ();
		waitClean = false;
	}


	/// <summary>
	/// true resets everything through Init. false tears the battle down: it destroys the units, the
	/// backgrounds and the token list, hides the fade overlays, stops sound effects and unloads
	/// unused assets. In both cases the effect manager is switched to match.
	/// </summary>
	public void setActive(bool _active){

		if (_active) {
			Init();
		} else {
			if (battleToken != null) {
				battleToken.Clear ();
				battleToken = null;
			}
			if (allyObject != null) {
				GameObject.Destroy (allyObject.gameObject);
				allyObject = null;
			}
			if (enemyObject != null) {
				GameObject.Destroy (enemyObject.gameObject);
				enemyObject = null;
			}
			if (bgManager_1 != null) {
				// When both slots hold the same background object it is destroyed once; otherwise
				// each object is destroyed.
				if (bgManager_1 == bgManager_2) {
					GameObject.Destroy (bgManager_1.gameObject);
					bgManager_1 = null;
					bgManager_2 = null;
				} else {
					GameObject.Destroy (bgManager_1.gameObject);
					GameObject.Destroy (bgManager_2.gameObject);
					bgManager_1 = null;
					bgManager_2 = null;
				}
			}
			if(fadeBattle != null){
				fadeBattle.gameObject.SetActive (false);
			}
			if (fadeInsideBattle != null) {
				fadeInsideBattle.gameObject.SetActive (false);
			}

			//バトルでSEを再生していた場合このタイミングで止める
			GlobalData.Get().soundManager.stopSe();
			Resources.UnloadUnusedAssets ();

		}

		//エフェクトも連動して表示設定
		effectManager.setActive (_active);

	}



	public bool checkLoadingEnd(){

		if (state == STATE_LOADING_END) {
			return true;
		}
		return false;

	}

	/**
	 * バトルの終了を確認する
	 * */
	public bool checkBattleEnd(){

		// Also true right after Init, since Init leaves STATE_NON. So it reports the battle as
		// ended before loading starts, as well as after END_BATTLE or a skip.
		if (state == STATE_NON) {
			return true;
		}
		return false;

	}



	/**
	 * キャラクター情報をセット
	 **/
	public void setAttackData(int _classId, int _charaId){
		attackClassId = _classId;
		attackCharaId = _charaId;
	}
	public void setDefenseData(int _classId, int _charaId){
		defenseClassId = _classId;
		defenseCharaId = _charaId;
	}
	/// <summary>
	/// A negative id means none. If one id is negative it borrows the other, and if both are
	/// negative the current map chip's battle background is used for both. Example: (-1, 5) becomes
	/// (5, 5).
	/// </summary>
	public void setBackgroundImage(int _imageId_1, int _imageId_2){


		battleBgId_1 = _imageId_1;
		battleBgId_2 = _imageId_2;
	
		if (battleBgId_1 < 0 && 0 <= battleBgId_2) {
			battleBgId_1 = battleBgId_2;
		} else if (battleBgId_2 < 0 && 0 <= battleBgId_1) {
			battleBgId_2 = battleBgId_1;
		} else if (battleBgId_1 < 0 && battleBgId_2 < 0) {
			battleBgId_1 = MapChipData.Instance.getMapChipBattleBgId ();
			battleBgId_2 = battleBgId_1;
		}

		bgManager_1 = BattleBackGroundObject.CreateObject (layerBattleBg, battleBgId_1);
		bgManager_1.setActive (true);

		// Sharing is decided from the raw arguments. So (-1, 5) still creates two background
		// objects that both show id 5, while (5, 5) or (-1, -1) share a single object.
		if (_imageId_1 == _imageId_2) {
			bgManager_2 = bgManager_1;
		} else {
			bgManager_2 = BattleBackGroundObject.CreateObject (layerBattleBg, battleBgId_2);
			// The second background starts hidden until a CHANG_BG token switches to it.
			bgManager_2.setActive (false);
		}


		bgManagerActive = bgManager_1;

	}



	/**
	 * 戦闘データをセット
	 **/
	public void setData(
		int _attackAttribute,
		bool _normalAttackFlag,
		bool _counterFlag
	){
		//攻撃側の属性
		attackAttribute = _attackAttribute;
		// Flips between 0 and 1: attack 0 gives defense 1, and attack 1 gives defense 0.
		defenseAttribute = 1 - attackAttribute;

		//通常攻撃をするかしないか
		normalAttackFlag = _normalAttackFlag;

		//防御側が反撃をするかしないか
		counterFlag = _counterFlag;

		healFlag = false;

	}
	/// <summary>
	/// Any value other than ally is treated as enemy. The defending slot gets the HEAL attribute,
	/// so targetUnit and setHpDamage route it to enemyObject and the enemy HP fields.
	/// </summary>
	public void setDataHeal(int _attribute){
		

		if (_attribute == BattleUnitObject.ATTRIBUTE_ALLY) {
			attackAttribute = BattleUnitObject.ATTRIBUTE_ALLY;
			defenseAttribute = BattleUnitObject.ATTRIBUTE_ALLY_HEAL;
		} else {
			attackAttribute = BattleUnitObject.ATTRIBUTE_ENEMY;
			defenseAttribute = BattleUnitObject.ATTRIBUTE_ENEMY_HEAL;
		}


		healFlag = true;
	}
	public void setDataWeapon(
		int _attackWeaponType,
		int _defenseWeaponType,
		string _attackWeaponImageId,
		string _defenseWeaponImageId
	){
		attackWeaponType = _attackWeaponType;
		defenseWeaponType = _defenseWeaponType;
		attackWeaponImageId = _attackWeaponImageId;
		defenseWeaponImageId = _defenseWeaponImageId;
	}
	public void setDataWeaponEffect(
		int _attackWeaponEffectId,
		int _defenseWeaponEffectId
	){
		attackWeaponEffectId = _attackWeaponEffectId;
		defenseWeaponEffectId = _defenseWeaponEffectId;
	}
	public void setDataDead(
		bool _deadFlag_1,
		bool _deadFlag_2,
		bool _deadFlag_3,
		bool _deadFlag_4
	){
		deadFlag_1 = _deadFlag_1;
		deadFlag_2 = _deadFlag_2;
		deadFlag_3 = _deadFlag_3;
		deadFlag_4 = _deadFlag_4;
	}
	public void setDataMiss(
		bool _missFlag_1,
		bool _missFlag_2,
		bool _missFlag_3,
		bool _missFlag_4
	){
		missFlag_1 = _missFlag_1;
		missFlag_2 = _missFlag_2;
		missFlag_3 = _missFlag_3;
		missFlag_4 = _missFlag_4;
	}
	public void setDataCritical(
		bool _criticalFlag_1,
		bool _criticalFlag_2,
		bool _criticalFlag_3,
		bool _criticalFlag_4
	){
		criticalFlag_1 = _criticalFlag_1;
		criticalFlag_2 = _criticalFlag_2;
		criticalFlag_3 = _criticalFlag_3;
		criticalFlag_4 = _criticalFlag_4;
	}
	public void setDataGuard(
		bool _guardFlag_1,
		bool _guardFlag_2,
		bool _guardFlag_3,
		bool _guardFlag_4
	){
		guardFlag_1 = _guardFlag_1;
		guardFlag_2 = _guardFlag_2;
		guardFlag_3 = _guardFlag_3;
		guardFlag_4 = _guardFlag_4;
	}
	public void setAbnormalState(
		int _abnormalStateId_1,
		int _abnormalStateId_2,
		int _abnormalStateId_3,
		int _abnormalStateId_4
	){
		abnormalStateId_1 = _abnormalStateId_1;
		abnormalStateId_2 = _abnormalStateId_2;
		abnormalStateId_3 = _abnormalStateId_3;
		abnormalStateId_4 = _abnormalStateId_4;
	}
	/// <summary>
	/// Attack number 1 fills the first-exchange list and any other value fills the second. The
	/// lists exist only after Init has run once.
	/// </summary>
	public void setSkillTriggerAttackAT(int _attackNumber, SkillMasterData.Data _data){
		if (_attackNumber == 1) {
			attackSkillTriggerATList_1.Add (_data);
		} else {
			attackSkillTriggerATList_2.Add (_data);
		}
	}
	public void setSkillTriggerDefenseAT(int _attackNumber, SkillMasterData.Data _data){
		if (_attackNumber == 1) {
			defenseSkillTriggerATList_1.Add (_data);
		} else {
			defenseSkillTriggerATList_2.Add (_data);
		}
	}
	/// <summary>
	/// The DT lists are not read by dataCommit. SKILL_TRIGGER_DEFENCE_BEFORE_BATTLE tokens show
	/// them, choosing list 1 or 2 by turn.
	/// </summary>
	public void setSkillTriggerAttackDT(int _attackNumber, SkillMasterData.Data _data){
		if (_attackNumber == 1) {
			attackSkillTriggerDTList_1.Add (_data);
		} else {
			attackSkillTriggerDTList_2.Add (_data);
		}
	}
	public void setSkillTriggerDefenseDT(int _attackNumber, SkillMasterData.Data _data){
		if (_attackNumber == 1) {
			defenseSkillTriggerDTList_1.Add (_data);
		} else {
			defenseSkillTriggerDTList_2.Add (_data);
		}
	}
	public void setDoubleAttack(
		bool _doubleAttackFlag_1,
		bool _doubleAttackFlag_2,
		SkillMasterData.Data _doubleAttackSkill_1,
		SkillMasterData.Data _doubleAttackSkill_2
	){
		doubleAttackFlag_1 = _doubleAttackFlag_1;
		doubleAttackFlag_2 = _doubleAttackFlag_2;
		doubleAttackSkill_1 = _doubleAttackSkill_1;
		doubleAttackSkill_2 = _doubleAttackSkill_2;
	}
	/// <summary>
	/// Only raises the flag; Init is what clears it for the next battle.
	/// </summary>
	public void setFirstAttack(SkillMasterData.Data _firstAttackSkill){
		firstAttackFlag = true;
		firstAttackSkill = _firstAttackSkill;
	}

	public void setAttributeColor(int _attributeColor){
		attributeColor = _attributeColor;
	}

	/// <summary>
	/// Builds the whole token script from the stored inputs, replacing any previous list.
	/// attackSkillCount and defenseSkillCount give each of a side's skill windows its slot index in
	/// order, and restart at 0 for the follow-up exchanges.
	/// </summary>
	public void dataCommit(){


		int attackSkillCount = 0;
		int defenseSkillCount = 0;


		//バトルトークンの生成
		//バトルトークンはバトルアニメーションの工程用データ(値は初期状態から始まり終了した状態で終わる)・初期化データ

		//バトル初期化
		battleToken = new List<BattleToken> ();

		//キャラクター初期化
		BattleTokenData.createUnit(battleToken, attackAttribute, attackClassId, attackCharaId, attackWeaponType);
		BattleTokenData.createUnit(battleToken, defenseAttribute, defenseClassId, defenseCharaId, defenseWeaponType);

		//武器初期化
		battleToken.Add(BattleToken.unitWeapon(attackAttribute, attackWeaponType, attackWeaponImageId));
		battleToken.Add(BattleToken.unitWeapon(defenseAttribute, defenseWeaponType, defenseWeaponImageId));

		//アニメ初期化
		battleToken.Add (BattleToken.ready ());

		//エフェクト初期化
		battleToken.Add (BattleToken.loadBattleEffect ());



		// Heal battle: the actor's trigger skills are shown under the ally attribute, exchange 1
		// is marked, and BattleTokenData.healStart adds the heal performance. The counter,
		// double-attack and first-attack inputs are not used here.
		if (healFlag) {

			//回復戦スキル発動表示
			for (int i = 0; i < attackSkillTriggerATList_1.Count; i++) {
				//味方が発動した場合
				battleToken.Add(BattleToken.drawSkillTrigger(BattleUnitObject.ATTRIBUTE_ALLY, attackSkillTriggerATList_1[i].name, attackSkillCount, 1.5f));
			}
			battleToken.Add (BattleToken.turnSet (attackAttribute, 1));

			BattleTokenData.healStart(battleToken, attackClassId);


		} else {


			//1回目の攻撃戦
			if (firstAttackFlag) {
				//先制攻撃スキル発動表示
				battleToken.Add(BattleToken.drawSkillTrigger(attackAttribute, firstAttackSkill.name, attackSkillCount, 1.5f));
				attackSkillCount++;

			}
			// Each exchange follows the same pattern: skill windows, a turnSet numbering the
			// exchange 1 to 4, a LOAD_BATTLE_EFFECT marker, then attackStart with that exchange's
			// flags. Exchange 1 relies on the marker added before the branch.
			if (normalAttackFlag) {
				//攻撃戦スキル発動表示
				for (int i = 0; i < attackSkillTriggerATList_1.Count; i++) {
					battleToken.Add(BattleToken.drawSkillTrigger(attackAttribute, attackSkillTriggerATList_1[i].name, attackSkillCount, 1.5f));
					attackSkillCount++;
				}
				battleToken.Add (BattleToken.turnSet (attackAttribute, 1));
				BattleTokenData.attackStart(battleToken, attackAttribute, attackClassId, deadFlag_1, missFlag_1, criticalFlag_1, guardFlag_1, abnormalStateId_1, attackWeaponType, attackWeaponEffectId);
			}

			// The defender's counter opens exchange 2. The attacker's double attack (exchange 3)
			// is nested inside it, and the defender's (exchange 4) inside that, so with every flag
			// set the order is 1, 2, 3, 4.
			if (counterFlag) {
				//防御戦スキル発動表示
				for (int i = 0; i < defenseSkillTriggerATList_1.Count; i++) {
					battleToken.Add(BattleToken.drawSkillTrigger(defenseAttribute, defenseSkillTriggerATList_1[i].name, defenseSkillCount, 0.0f));
					defenseSkillCount++;
				}
				battleToken.Add (BattleToken.turnSet (defenseAttribute, 2));
				battleToken.Add (BattleToken.loadBattleEffect ());
				BattleTokenData.attackStart(battleToken, defenseAttribute, defenseClassId, deadFlag_2, missFlag_2, criticalFlag_2, guardFlag_2, abnormalStateId_2, defenseWeaponType, defenseWeaponEffectId);

				if (doubleAttackFlag_1) {
					//2回目の攻撃戦(防御側反撃をした場合のみ有効)
					//スキル発動
					attackSkillCount = 0;

					// Skill id 0 shows the fixed double-attack label; any other id shows that
					// skill's own name.
					if (doubleAttackSkill_1.id == 0) {
						battleToken.Add(BattleToken.drawSkillTrigger(attackAttribute, SKILL_NAME_DOUBLE_ATTACK, attackSkillCount, 0.0f));
					} else {
						battleToken.Add(BattleToken.drawSkillTrigger(attackAttribute, doubleAttackSkill_1.name, attackSkillCount, 0.0f));
					}
					attackSkillCount++;


					for (int i = 0; i < attackSkillTriggerATList_2.Count; i++) {
						
						battleToken.Add(BattleToken.drawSkillTrigger(attackAttribute, attackSkillTriggerATList_2[i].name, attackSkillCount, 0.0f));
						attackSkillCount++;
					}
					battleToken.Add (BattleToken.turnSet (attackAttribute, 3));
					battleToken.Add (BattleToken.loadBattleEffect ());
					BattleTokenData.attackStart(battleToken, attackAttribute, attackClassId, deadFlag_3, missFlag_3, criticalFlag_3, guardFlag_3, abnormalStateId_3, attackWeaponType, attackWeaponEffectId);



					// The defender's follow-up after the attacker's follow-up, numbered exchange 4
					// and using the _4 flags.
					if (doubleAttackFlag_2) {
						//3回目の攻撃戦(防御側連続攻撃をした場合のみ有効)
						//スキル発動
						defenseSkillCount = 0;

						if (doubleAttackSkill_2.id == 0) {
							battleToken.Add(BattleToken.drawSkillTrigger(defenseAttribute, SKILL_NAME_DOUBLE_ATTACK, defenseSkillCount, 0.0f));
						} else {
							battleToken.Add(BattleToken.drawSkillTrigger(defenseAttribute, doubleAttackSkill_2.name, defenseSkillCount, 0.0f));
						}
						defenseSkillCount++;

						for (int i = 0; i < defenseSkillTriggerATList_2.Count; i++) {
							
							battleToken.Add(BattleToken.drawSkillTrigger(defenseAttribute, defenseSkillTriggerATList_2[i].name, defenseSkillCount, 0.0f));
							defenseSkillCount++;
						}
						battleToken.Add (BattleToken.turnSet (defenseAttribute, 4));
						battleToken.Add (BattleToken.loadBattleEffect ());
						BattleTokenData.attackStart(battleToken, defenseAttribute, defenseClassId, deadFlag_4, missFlag_4, criticalFlag_4, guardFlag_4, abnormalStateId_4, defenseWeaponType, defenseWeaponEffectId);
					}
				} else if (doubleAttackFlag_2) {
					//3回目の攻撃戦(防御側連続攻撃をした場合のみ有効)
					//シーン戻し
					BattleTokenData.sceneBack(battleToken, defenseAttribute);
					//スキル発動
					defenseSkillCount = 0;


					// Reached when the defender countered but the attacker has no double attack. A
					// sceneBack step for the defender comes first, then the defender's follow-up
					// plays as exchange 4.
					if (doubleAttackSkill_2.id == 0) {

						battleToken.Add(BattleToken.drawSkillTrigger(defenseAttribute, SKILL_NAME_DOUBLE_ATTACK, defenseSkillCount, 0.0f));

					} else {
						battleToken.Add(BattleToken.drawSkillTrigger(defenseAttribute, doubleAttackSkill_2.name, defenseSkillCount, 0.0f));

					}
					defenseSkillCount++;

					for (int i = 0; i < defenseSkillTriggerATList_2.Count; i++) {
						
						battleToken.Add(BattleToken.drawSkillTrigger(defenseAttribute, defenseSkillTriggerATList_2[i].name, defenseSkillCount, 0.0f));
						defenseSkillCount++;
					}
					battleToken.Add (BattleToken.turnSet (defenseAttribute, 4));
					battleToken.Add (BattleToken.loadBattleEffect ());
					BattleTokenData.attackStart(battleToken, defenseAttribute, defenseClassId, deadFlag_4, missFlag_4, criticalFlag_4, guardFlag_4, abnormalStateId_4, defenseWeaponType, defenseWeaponEffectId);
				}
			} else if (doubleAttackFlag_1) {
				//2回目の攻撃戦(防御側反撃をした場合のみ有効)
				//シーン戻し
				BattleTokenData.sceneBack(battleToken, attackAttribute);
				//スキル発動
				attackSkillCount = 0;

				// Reached when there was no counter. After a sceneBack step for the attacker, the
				// attacker's follow-up plays as exchange 3; a defender double attack is not staged
				// on this path.
				if (doubleAttackSkill_1.id == 0) {

					battleToken.Add(BattleToken.drawSkillTrigger(attackAttribute, SKILL_NAME_DOUBLE_ATTACK, attackSkillCount, 0.0f));

				} else {

					battleToken.Add(BattleToken.drawSkillTrigger(attackAttribute, doubleAttackSkill_1.name, attackSkillCount, 0.0f));

				}

				attackSkillCount++;

				for (int i = 0; i < attackSkillTriggerATList_2.Count; i++) {
					
					battleToken.Add(BattleToken.drawSkillTrigger(attackAttribute, attackSkillTriggerATList_2[i].name, attackSkillCount, 0.0f));
					attackSkillCount++;
				}
				battleToken.Add (BattleToken.turnSet (attackAttribute, 3));
				battleToken.Add (BattleToken.loadBattleEffect ());
				BattleTokenData.attackStart(battleToken, attackAttribute, attackClassId, deadFlag_3, missFlag_3, criticalFlag_3, guardFlag_3, abnormalStateId_3, attackWeaponType, attackWeaponEffectId);
			}


		}

		// Every script ends with END_BATTLE, which returns the manager to STATE_NON when it plays.
		battleToken.Add (BattleToken.endBattle ());

	}


	/// <summary>
	/// Stores a side's current HP and its first-half and second-half damage, then sets that side's
	/// gauge at once. The HEAL attributes reuse the enemy fields and the enemy gauge, because the
	/// healed unit is held as enemyObject, and they keep no second-half value.
	/// </summary>
	public void setHpDamage(int _attribute, float _hpNow, float _hpDamage, float _hpDamage_2){
		if (_attribute == BattleUnitObject.ATTRIBUTE_ALLY) {
			allyHpNow = _hpNow;
			allyHpDamage = _hpDamage;
			allyHpDamage_2 = _hpDamage_2;
			if (battleWindow != null) {
				battleWindow.setHpGaugeAlly (allyHpNow);
			}
		} else if (_attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {
			enemyHpNow = _hpNow;
			enemyHpDamage = _hpDamage;
			enemyHpDamage_2 = _hpDamage_2;
			if (battleWindow != null) {
				battleWindow.setHpGaugeEnemy (enemyHpNow);
			}
		} else if (_attribute == BattleUnitObject.ATTRIBUTE_ALLY_HEAL ||
			_attribute == BattleUnitObject.ATTRIBUTE_ENEMY_HEAL) {
			enemyHpNow = _hpNow;
			enemyHpDamage = _hpDamage;
			if (battleWindow != null) {
				battleWindow.setHpGaugeEnemy (enemyHpNow);
			}
		}
	}
	/// <summary>
	/// Only the ally and enemy attributes are stored; the HEAL attributes are ignored.
	/// </summary>
	public void setHpDrain(int _attribute, float _hpDrain, float _hpDrain_2){
		if (_attribute == BattleUnitObject.ATTRIBUTE_ALLY) {
			allyHpDrain = _hpDrain;
			allyHpDrain_2 = _hpDrain_2;
		} else if (_attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {
			enemyHpDrain = _hpDrain;
			enemyHpDrain_2 = _hpDrain_2;
		}
	}

	public void setDrawDamage(int _attribute, int _damage)
	{
		if (_attribute == BattleUnitObject.ATTRIBUTE_ALLY)
		{
			//味方を減らす
			allyDrawDamage = _damage;
		} else if (_attribute == BattleUnitObject.ATTRIBUTE_ENEMY)
		{
			//敵を減らす
			enemyDrawDamage = _damage;
		}

	}

	/**指定した属性のユニットを返します**/
	public BattleUnitObject targetUnit(int _attribute){

		// In a heal battle the plain side attributes select the acting unit (allyObject) and the
		// HEAL attributes select the healed unit (enemyObject); otherwise ally and enemy map
		// directly. Any other value falls back to allyObject, and the result is null until the
		// units exist.
		if (healFlag) {
			if	(_attribute == BattleUnitObject.ATTRIBUTE_ALLY ||
				_attribute == BattleUnitObject.ATTRIBUTE_ENEMY){
				return allyObject;
			} else if (_attribute == BattleUnitObject.ATTRIBUTE_ALLY_HEAL ||
				_attribute == BattleUnitObject.ATTRIBUTE_ENEMY_HEAL){
				return enemyObject;
			}
			return allyObject;
		}

		if (_attribute == BattleUnitObject.ATTRIBUTE_ALLY) {
			return allyObject;
		} else if (_attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {
			return enemyObject;
		}
		return allyObject;
	}


	//通常のTween挙動を上書きする停止用のものを持たせておきたい
	MyTween myTweenAlly;
	/// <summary>
	/// Last tween started on each unit's root and on its body object. A new position or scale token
	/// stops the previous tween first, so two tweens never drive the same transform. Only the ally
	/// and enemy attributes have slots; the set and stop methods ignore HEAL attributes.
	/// </summary>
	MyTween myTweenEnemy;
	MyTween myTweenBodyAlly;
	MyTween myTweenBodyEnemy;
	public void setMyTween(int _attribute, MyTween _tween){
		if(_attribute == BattleUnitObject.ATTRIBUTE_ALLY){
			myTweenAlly = _tween;
		} else if (_attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {
			myTweenEnemy = _tween;
		}
	}
	public void setMyTweenBody(int _attribute, MyTween _tween){
		if(_attribute == BattleUnitObject.ATTRIBUTE_ALLY){
			myTweenBodyAlly = _tween;
		} else if (_attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {
			myTweenBodyEnemy = _tween;
		}
	}


	/// <summary>
	/// Stops and forgets the root tween, if there is one. It is called before every token that
	/// moves, scales, shakes or otherwise animates a unit's root.
	/// </summary>
	public void stopMyTween(int _attribute){
		if(_attribute == BattleUnitObject.ATTRIBUTE_ALLY){
			if(myTweenAlly != null){
				myTweenAlly.Stop ();
				myTweenAlly = null;
			}
		} else if (_attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {
			if(myTweenEnemy != null){
				myTweenEnemy.Stop ();
				myTweenEnemy = null;
			}
		}
	}
	/// <summary>
	/// Same as stopMyTween, for the body object that the body Y tokens move.
	/// </summary>
	public void stopMyTweenBody(int _attribute){
		if(_attribute == BattleUnitObject.ATTRIBUTE_ALLY){
			if(myTweenBodyAlly != null){
				myTweenBodyAlly.Stop ();
				myTweenBodyAlly = null;
			}
		} else if (_attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {
			if(myTweenBodyEnemy != null){
				myTweenBodyEnemy.Stop ();
				myTweenBodyEnemy = null;
			}
		}
	}



	/**
	 * バトルトークンを分析して演出する
	 **/
		
	bool battleTokenAnalysis(BattleToken _bt){

		// Plays one token and returns true when playback must pause, which happens only for
		// BATTLE_START, WAIT_TIME, WAIT_ANIME, WAIT_EFFECT and END_BATTLE. Every other token
		// returns false, so the caller moves straight on. Durations are divided by gameSpeed and
		// speeds multiplied by it, so gameSpeed 2 halves a 1.0 second wait.
		bool waitFlag = false;

		//種類
		if (_bt.type == BattleToken.BATTLE_START) {
			//バトル開始なのでスキップ

			waitFlag = true;

		//キャラクター
		}else if (_bt.type == BattleToken.CREATE_UNIT) {
			//キャラクター生成

			if(healFlag){

				// In a heal battle the side attributes create the acting unit with
				// CreateObjectHeal into allyObject. The HEAL attributes create the recipient with
				// CreateObjectAttack into enemyObject and pass it through Util.setRevers.
				if (_bt.attribute == BattleUnitObject.ATTRIBUTE_ALLY) {
					int attribute = BattleUnitObject.ATTRIBUTE_ALLY;
					if (attributeColor == 2) {
						//クラス色が敵属性なら敵属性でCreateする
						attribute = BattleUnitObject.ATTRIBUTE_ENEMY;
					}
					allyObject = BattleUnitObject.CreateObjectHeal (layerUnit, attribute, _bt.id, _bt.id_2, _bt.x, _bt.y, _bt.counter);
					allyObject.setAnimeSpeed (GlobalData.Get ().gameSpeed);
					allyObject.setState (0, true);

				} else if (_bt.attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {
					int attribute = BattleUnitObject.ATTRIBUTE_ENEMY;
					if (attributeColor == 1) {
						//クラス色が味方属性なら味方属性でCreateする
						attribute = BattleUnitObject.ATTRIBUTE_ALLY;
					}
					allyObject = BattleUnitObject.CreateObjectHeal (layerUnit, attribute, _bt.id, _bt.id_2, _bt.x, _bt.y, _bt.counter);
					allyObject.setAnimeSpeed (GlobalData.Get ().gameSpeed);
					allyObject.setState (0, true);

				} else if (_bt.attribute == BattleUnitObject.ATTRIBUTE_ALLY_HEAL) {
					int attribute = BattleUnitObject.ATTRIBUTE_ALLY;
					if (attributeColor == 2) {
						//クラス色が敵属性なら敵属性でCreateする
						attribute = BattleUnitObject.ATTRIBUTE_ENEMY;
					}
					enemyObject = BattleUnitObject.CreateObjectAttack (layerUnit, attribute, _bt.id, _bt.id_2, _bt.x, _bt.y, _bt.counter);
					enemyObject.setAnimeSpeed (GlobalData.Get ().gameSpeed);
					Util.setRevers (enemyObject.gameObject);
					enemyObject.setState (0, true);

				} else if (_bt.attribute == BattleUnitObject.ATTRIBUTE_ENEMY_HEAL) {
					int attribute = BattleUnitObject.ATTRIBUTE_ENEMY;
					if (attributeColor == 1) {
						//クラス色が味方属性なら味方属性でCreateする
						attribute = BattleUnitObject.ATTRIBUTE_ALLY;
					}
					enemyObject = BattleUnitObject.CreateObjectAttack (layerUnit, attribute, _bt.id, _bt.id_2, _bt.x, _bt.y, _bt.counter);
					enemyObject.setAnimeSpeed (GlobalData.Get ().gameSpeed);
					Util.setRevers (enemyObject.gameObject);
					enemyObject.setState (0, true);

				}

			} else {

				// Normal battle: each side fills its own slot. A recoloured unit is also given the
				// opposite sideFlag.
				if (_bt.attribute == BattleUnitObject.ATTRIBUTE_ALLY) {
					int attribute = BattleUnitObject.ATTRIBUTE_ALLY;
					if (attributeColor == 2) {
						//クラス色が敵属性なら敵属性でCreateする
						attribute = BattleUnitObject.ATTRIBUTE_ENEMY;
					}
					allyObject = BattleUnitObject.CreateObjectAttack (layerUnit, attribute, _bt.id, _bt.id_2, _bt.x, _bt.y, _bt.counter);
					allyObject.setAnimeSpeed (GlobalData.Get ().gameSpeed);
					allyObject.setState (0, true);
					if (attributeColor == 2) {
						//味方のクラス色が敵属性（赤）の場合は反対に向く
						allyObject.sideFlag = BattleUnitObject.SIDE_RIGHT;
					}

				} else if (_bt.attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {
					int attribute = BattleUnitObject.ATTRIBUTE_ENEMY;
					if (attributeColor == 1) {
						//クラス色が味方属性なら味方属性でCreateする
						attribute = BattleUnitObject.ATTRIBUTE_ALLY;
					}
					enemyObject = BattleUnitObject.CreateObjectAttack (layerUnit, attribute, _bt.id, _bt.id_2, _bt.x, _bt.y, _bt.counter);
					enemyObject.setAnimeSpeed (GlobalData.Get ().gameSpeed);
					Util.setRevers (enemyObject.gameObject);
					enemyObject.setState (0, true);
					if (attributeColor == 1) {
						//敵のクラス色が味方属性（青）の場合は反対に向く
						enemyObject.sideFlag = BattleUnitObject.SIDE_LEFT;
					}

				}
			}


		} else if (_bt.type == BattleToken.SET_ENABLED_UNIT) {
			//キャラクター表示設定
			BattleUnitObject target = targetUnit (_bt.attribute);
			if (target != null) {
				target.gameObject.SetActive (_bt.flag);
			}


		} else if (_bt.type == BattleToken.UNIT_WEAPON) {
			//キャラクター武器設定
			if (_bt.counter == BattleUnitObject.BONE_ID_ZERO) {//Zero
				//消す
				targetUnit (_bt.attribute).hideWeapon ();
			} else if (_bt.counter == BattleUnitObject.BONE_ID_WEAPON ) {//Weapon
				// On the main-weapon bone the image is skipped when its id text is exactly "0".
				// The zero bone hides the weapon, and any other bone is always set.
				if (_bt.text.CompareTo ("0") != 0) {//武器Noが「0」に設定されてた場合は設定しない
					targetUnit (_bt.attribute).setWeapon (_bt.counter, _bt.text);
				}
			} else {
				//サブも同様
				targetUnit (_bt.attribute).setWeapon (_bt.counter, _bt.text);
			}


		} else if (_bt.type == BattleToken.SET_X) {
			//目標X値セット
			stopMyTween(_bt.attribute);
			// Direct placement tokens first stop the unit's running tween, so that tween cannot
			// keep moving the unit after the new position is set.
			BattleUnitObject target = targetUnit (_bt.attribute);
			if (target != null) {
				target.set_x (_bt.x);
			}
		} else if (_bt.type == BattleToken.SET_Y) {
			//目標Y値セット
			stopMyTween(_bt.attribute);
			BattleUnitObject target = targetUnit (_bt.attribute);
			if (target != null) {
				target.set_y (_bt.y);
			}
		} else if (_bt.type == BattleToken.SET_XY) {
			//目標XY値セット
			stopMyTween(_bt.attribute);
			BattleUnitObject target = targetUnit (_bt.attribute);
			if (target != null) {
				target.set_xy (_bt.x, _bt.y);
			}
		} else if (_bt.type == BattleToken.SET_BODY_Y) {
			//目標Y値セット
			stopMyTweenBody(_bt.attribute);
			BattleUnitObject target = targetUnit (_bt.attribute);
			if (target != null) {
				Util.set_y (target.getBodyObject(), _bt.y);
			}
		} else if (_bt.type == BattleToken.SCALE_REVERSE) {
			//スプライトの左右反転
			if (_bt.attribute == BattleUnitObject.ATTRIBUTE_ALLY) {
				// Any attribute other than ally flips enemyObject.
				Util.scale_reverse (allyObject.gameObject);
			} else {
				Util.scale_reverse (enemyObject.gameObject);
			}
		} else if (_bt.type == BattleToken.WAIT_TIME) {
			//指定した時間だけ待つ
			waitTime = WaitTimeObject.startTime (_bt.time / GlobalData.Get().gameSpeed);
			waitFlag = true;
		} else if (_bt.type == BattleToken.END_BATTLE) {
			//バトル終了
			setState (STATE_NON);
			waitFlag = true;
		} else if (_bt.type == BattleToken.ANIME_STATE_SET) {
			BattleUnitObject target = targetUnit (_bt.attribute);
			if (target != null) {
				target.setState (_bt.id, _bt.flag);
			}
		} else if (_bt.type == BattleToken.ANIME_PAUSE) {
			BattleUnitObject target = targetUnit (_bt.attribute);
			if (target != null) {
				target.animePause ();
			}
		} else if (_bt.type == BattleToken.ANIME_START) {
			BattleUnitObject target = targetUnit (_bt.attribute);
			if (target != null) {
				target.animeResume ();
			}
		} else if (_bt.type == BattleToken.WAIT_ANIME) {
			// Records which unit to watch; Update resolves that unit through targetUnit on every
			// frame.
			waitAnime = true;
			waitAnimeTarget = _bt.attribute;
			waitFlag = true;
		} else if (_bt.type == BattleToken.SET_BG_SPEED) {
			// Background scroll speed is scaled up with gameSpeed.
			bgManagerActive.setSpeed (_bt.speed * GlobalData.Get().gameSpeed);


		} else if (_bt.type == BattleToken.MOVE_X) {
			stopMyTween(_bt.attribute);
			BattleUnitObject target = targetUnit (_bt.attribute);
			if (target != null) {
				// Tweens only X of the unit's local position, keeping Y and Z, with speed divided
				// by gameSpeed as the tween's time argument. The tween is recorded so the next
				// positional token can stop it.
				Vector3 v3 = target.gameObject.transform.localPosition;
				v3.x = _bt.x;
				MyTween tween = MyTween.Add (target.gameObject, _bt.speed / GlobalData.Get().gameSpeed, 0, MyTween.Loop.ONCE).Move (v3, null);
				setMyTween (_bt.attribute, tween);
			}
		} else if (_bt.type == BattleToken.MOVE_X_ADD) {
			stopMyTween(_bt.attribute);
			BattleUnitObject target = targetUnit (_bt.attribute);
			if (target != null) {
				// Gives the unit a continuous move speed scaled by gameSpeed, in place of a tween.
				target.setMove (_bt.speed * GlobalData.Get().gameSpeed);
			}
		} else if (_bt.type == BattleToken.MOVE_BODY_Y) {
			stopMyTweenBody(_bt.attribute);
			BattleUnitObject target = targetUnit (_bt.attribute);
			if (target != null) {
				// Same as MOVE_X, applied to the body object's Y and recorded in the body tween
				// slot.
				Vector3 v3 = target.getBodyObject().transform.localPosition;
				v3.y = _bt.y;
				MyTween tween = MyTween.Add (target.getBodyObject(), _bt.speed / GlobalData.Get().gameSpeed, 0, MyTween.Loop.ONCE).Move (v3, null);
				setMyTweenBody (_bt.attribute, tween);
			}

		} else if (_bt.type == BattleToken.GRAVITY_Y) {
			stopMyTweenBody(_bt.attribute);
			BattleUnitObject target = targetUnit (_bt.attribute);
			if (target != null) {
				Vector3 v3 = target.getBodyObject().transform.localPosition;
				// Drops the body back to Y 0 with an exponential ease-in, so the fall speeds up as
				// it goes.
				v3.y = 0;
				MyTween tween = MyTween.Add (target.getBodyObject(), _bt.speed / GlobalData.Get().gameSpeed, 0, MyTween.Loop.ONCE).Move (v3, MyTween.EaseExpoIn);
				setMyTweenBody (_bt.attribute, tween);
			}
		} else if (_bt.type == BattleToken.SCALE_SET) {
			stopMyTween(_bt.attribute);
			BattleUnitObject target = targetUnit (_bt.attribute);
			if (target != null) {
				// Uniform scale on all three axes, tweened like a move.
				Vector3 v3 = new Vector3(1, 1, 1) * _bt.scale;
				MyTween tween = MyTween.Add(target.gameObject, _bt.speed / GlobalData.Get().gameSpeed, 0, MyTween.Loop.ONCE).Scale(v3, null);
				setMyTween (_bt.attribute, tween);
			}

		} else if (_bt.type == BattleToken.SHAKE) {
			stopMyTween(_bt.attribute);
			BattleUnitObject target = targetUnit (_bt.attribute);
			if (target != null) {
				target.damageShake (_bt.dis, _bt.time / GlobalData.Get().gameSpeed, _bt.counter);
			}
		} else if (_bt.type == BattleToken.JUMP) {
			stopMyTween(_bt.attribute);
			BattleUnitObject target = targetUnit (_bt.attribute);
			// The classId check skips the blow for that one class only; the tween stop above still
			// applies to it.
			if (target != null && target.classId != 3000) {
				//アーマーの場合は飛ばない
				target.damageBlow (_bt.dis, _bt.time / GlobalData.Get().gameSpeed , _bt.counter, _bt.speed, _bt.flag);
			}
		} else if (_bt.type == BattleToken.BLOW_DAMAGE) {
			stopMyTween(_bt.attribute);
			BattleUnitObject target = targetUnit (_bt.attribute);
			if (target != null) {
				target.setState (BattleUnitObject.ANIME_STATE_DAMAGE_BLOW, true);
			}

		} else if (_bt.type == BattleToken.ABNORMAL_STATE) {
			//状態異常
			stopMyTween(_bt.attribute);
			BattleUnitObject target = targetUnit (_bt.attribute);
			if (target != null) {
				
				// Other state ids set no animation, though the unit's tween has already been
				// stopped.
				if (_bt.id == DefineData.ABNORMAL_STATE_POISON) {
					target.setState (BattleUnitObject.ANIME_STATE_POISON, true);
				} else if (_bt.id == DefineData.ABNORMAL_STATE_STAN) {
					target.setState (BattleUnitObject.ANIME_STATE_STANNED, true);
				} else if (_bt.id == DefineData.ABNORMAL_STATE_DARK) {
					target.setState (BattleUnitObject.ANIME_STATE_DARKNESS, true);
				}
			}

		} else if (_bt.type == BattleToken.GLIDE) {
			stopMyTween(_bt.attribute);
			BattleUnitObject target = targetUnit (_bt.attribute);
			if (target != null) {

				// The time is divided by gameSpeed and the X value multiplied by it; Y and the
				// distance are passed unchanged.
				target.setGlide (_bt.time / GlobalData.Get().gameSpeed, (_bt.x * GlobalData.Get().gameSpeed), _bt.y, _bt.dis);
			}

		} else if (_bt.type == BattleToken.SCREEN_SHAKE) {
			// Hands the shake parameters to GlobalData; Update then animates the shake on the
			// battle camera.
			GlobalData.Get ().screenShake (_bt.dis, _bt.time / GlobalData.Get().gameSpeed, _bt.counter);



			//カメラ演出
		} else if (_bt.type == BattleToken.CAMERA_SCALE) {
			//カメラスケール設定
			cameraScaleFlag = true;
			// Starts easing both the zoom and the camera offset toward the token's values. The
			// token's time divided by gameSpeed becomes the shared Lerp rate factor.
			cameraScaleTarget = _bt.scale;
			cameraScaleSpeed = _bt.time / GlobalData.Get().gameSpeed;

			cameraMoveFlag = true;
			cameraXTarget = _bt.x;
			cameraYTarget = _bt.y;
		} else if (_bt.type == BattleToken.CAMERA_SET) {
			//カメラセッティング
			cameraScaleNow = _bt.scale;
			// Applies the zoom and offset at once and places the overlays to match.
			cameraBattle.setClipScale (cameraScaleNow);

			fadeBattle.setScale (1.0f / cameraScaleNow);
			fadeInsideBattle.setScale (1.0f / cameraScaleNow);


			cameraXNow = _bt.x;
			cameraYNow = _bt.y;
			Util.set_xy (cameraBattle.gameObject, cameraDefault_x + cameraXNow, cameraDefault_y + cameraYNow);

			Util.set_xy (fadeBattle.gameObject, cameraXNow, cameraYNow);
			Util.set_xy (fadeInsideBattle.gameObject, cameraXNow, cameraYNow);


			// Cancels any easing still running, so Update does not pull the camera away from the
			// values just set.
			cameraScaleFlag = false;
			cameraMoveFlag = false;




			//暗転演出　-- > ダメージフェード
		} else if (_bt.type == BattleToken.SCENE_CHANGE_FADE_OUT) {
			//暗転開始
			if (_bt.attribute == BattleUnitObject.ATTRIBUTE_ALLY) {
				effectManager.sceneChangeFadeOut_Ally ();
			} else if (_bt.attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {
				effectManager.sceneChangeFadeOut_Enemy ();
			}

			//スキル発言ウィンドウを消す
			if (skillTriggerWindowList != null) {
				// Skill windows are closed when the scene fades out, as they are on each SET_TURN.
				for (int i = 0; i < skillTriggerWindowList.Count; i++) {
					skillTriggerWindowList [i].close ();
				}
			}

		} else if (_bt.type == BattleToken.SCENE_CHANGE_FADE_IN) {
			//暗転終了
			if (_bt.attribute == BattleUnitObject.ATTRIBUTE_ALLY) {
				effectManager.sceneChangeFadeIn_Ally ();
			} else if (_bt.attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {
				effectManager.sceneChangeFadeIn_Enemy ();
			}

		} else if (_bt.type == BattleToken.SCENE_CHANGE_SCREEN_FADE_IN) {
			//暗転開始
			effectManager.sceneChangeScreenFadeIn (_bt.time);
		} else if (_bt.type == BattleToken.SCENE_CHANGE_SCREEN_FADE_OUT) {
			//暗転終了
			effectManager.sceneChangeScreenFadeOut (_bt.id, _bt.time);

		} else if (_bt.type == BattleToken.WAIT_EFFECT) {
			//エフェクト待ち
			waitEffect = true;
			// Update holds playback until the effect manager reports its end flag.
			waitFlag = true;




		} else if (_bt.type == BattleToken.SET_BG_BLACK) {
			//背景フェードを表示する
			if(_bt.flag){
				fadeBattle.fadeIn (_bt.id);
			}else{
				fadeBattle.fadeOut ();
			}


		} else if (_bt.type == BattleToken.START_EFFECT_Z) {
			//エフェクトSPINE用
			//エフェクトを表示する
			effectManager.startEffectZangeki (_bt.angle, _bt.id);

		} else if (_bt.type == BattleToken.EFFECT_Z_FADE_OUT) {
			//エフェクトSPINE用
			//エフェクトを非表示にする
			effectManager.endEffectZangekiFadeOut ();

		} else if (_bt.type == BattleToken.START_EFFECT_ANIME) {
			//エフェクトを表示する

			bool setReverse; //攻撃エフェクトのみ

			// mirror 0 never flips and 1 always flips; any other value flips for every side except
			// ally. The look-ahead in LOAD_BATTLE_EFFECT applies the same rule when it pre-creates
			// the effect.
			if (_bt.mirror == 0) {
				setReverse = false;
			} else if (_bt.mirror == 1) {
				setReverse = true;
			} else {
				if (_bt.attribute == BattleUnitObject.ATTRIBUTE_ALLY) {
					setReverse = false;
				} else {
					setReverse = true;
				}
			}


			if (_bt.flag_color) {
				effectManager.startEffect (_bt.id, _bt.id_2, _bt.x, _bt.y, _bt.z, _bt.time, setReverse, _bt.flag, _bt.scale);
			} else {
				effectManager.startEffect (_bt.id, _bt.id_2, _bt.x, _bt.y, _bt.z, _bt.time, setReverse, _bt.flag, _bt.scale);
			}


		} else if (_bt.type == BattleToken.EFFECT_SET_ACTIVE) {
			//エフェクトを表示する
			effectManager.effectSetActive(_bt.id, _bt.flag);

		} else if (_bt.type == BattleToken.EFFECT_SET_POSITION_X) {
			//エフェクトのXポジションを指定する
			effectManager.effectSetPositionX(_bt.id, _bt.x);

		} else if (_bt.type == BattleToken.EFFECT_SET_MOVE_1) {
			//エフェクトのMoveをセットする
			effectManager.effectSetMove_1(_bt.id, _bt.x, _bt.y, _bt.speed * GlobalData.Get().gameSpeed);

		} else if (_bt.type == BattleToken.EFFECT_SET_MOVE_2) {
			//エフェクトのMoveを開始する
			effectManager.effectSetMove_2(_bt.id, _bt.speed * GlobalData.Get().gameSpeed);


		} else if (_bt.type == BattleToken.EFFECT_DESTROY) {
			//エフェクトを終了する
			effectManager.effectDestroy(_bt.id);

		}  else if (_bt.type == BattleToken.EFFECT_ALL_DESTROY) {
			//すべてのエフェクトを終了する
			effectManager.effectDestroyAll ();
			// Also destroys the damage text objects made by the look-ahead, so the next
			// LOAD_BATTLE_EFFECT creates fresh ones.
			deleteTextObject ();


		} else if (_bt.type == BattleToken.DAMAGE_SOUHAPPA) {
			//総ダメージ計算
			if (turn > 2) {

				// Applies the fraction _bt.dis of the stored damage to the running HP, updates the
				// gauge, and adds the other side's drain by the same fraction. Example: enemyHpNow
				// 100, enemyHpDamage 40 and dis 0.5 give 80, and allyHpDrain 10 raises allyHpNow
				// by 5.
				if(_bt.attribute == BattleUnitObject.ATTRIBUTE_ALLY){
					allyHpNow -= allyHpDamage_2 * _bt.dis;
					if (battleWindow != null) {
						battleWindow.damageAlly (allyHpNow);
					}
					if (enemyHpDrain_2 != 0.0f) {
						enemyHpNow += enemyHpDrain_2 * _bt.dis;
						if (battleWindow != null) {
							battleWindow.damageEnemy (enemyHpNow);
						}
					}
				}else if (_bt.attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {
					enemyHpNow -= enemyHpDamage_2 * _bt.dis;
					if (battleWindow != null) {
						battleWindow.damageEnemy (enemyHpNow);
					}
					if (allyHpDrain_2 != 0.0f) {
						allyHpNow += allyHpDrain_2 * _bt.dis;
						if (battleWindow != null) {
							battleWindow.damageAlly (allyHpNow);
						}
					}
				}

			} else {
				
				// Turn 2 or lower uses the first-half figures. The ALLY_HEAL attribute subtracts
				// enemyHpDamage from the recipient's HP, so the gauge moves in the direction given
				// by that value's sign, and the result is shown through healAlly.
				if(_bt.attribute == BattleUnitObject.ATTRIBUTE_ALLY){
					allyHpNow -= allyHpDamage * _bt.dis;
					if (battleWindow != null) {
						battleWindow.damageAlly (allyHpNow);
					}
					if (enemyHpDrain != 0.0f) {
						enemyHpNow += enemyHpDrain * _bt.dis;
						if (battleWindow != null) {
							battleWindow.damageEnemy (enemyHpNow);
						}
					}
				}else if (_bt.attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {
					enemyHpNow -= enemyHpDamage * _bt.dis;
					if (battleWindow != null) {
						battleWindow.damageEnemy (enemyHpNow);
					}
					if (allyHpDrain != 0.0f) {
						allyHpNow += allyHpDrain* _bt.dis;
						if (battleWindow != null) {
							battleWindow.damageAlly (allyHpNow);
						}
					}
				} else if (_bt.attribute == BattleUnitObject.ATTRIBUTE_ALLY_HEAL) {
					enemyHpNow -= enemyHpDamage * _bt.dis;
					if (battleWindow != null) {
						battleWindow.healAlly (enemyHpNow);
					}
				}
			}


		//ダメージ数値表示
		} else if (_bt.type == BattleToken.CREATE_DAMAGE_ANIMAL) {
			//アニマルダメージ
			BattleDamage b = searchTextObject(BattleDamage.TYPE_ANIMAL);
			// Reuses the text object the look-ahead created and starts it above the hit unit's X.
			// If none was created, nothing is shown.
			if (b != null) {
				if(_bt.attribute == BattleUnitObject.ATTRIBUTE_ALLY){
					b.startObject (allyObject.transform.localPosition.x, BattleDamage.TEXT_BASE_Y);
				}else if (_bt.attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {
					b.startObject (enemyObject.transform.localPosition.x, BattleDamage.TEXT_BASE_Y);
				}
			}
		} else if (_bt.type == BattleToken.CREATE_DAMAGE_ARMOR) {
			//アーマーダメージ
			BattleDamage b = searchTextObject(BattleDamage.TYPE_ARMOR);
			if (b != null) {		
				if(_bt.attribute == BattleUnitObject.ATTRIBUTE_ALLY){
					b.startObject (allyObject.transform.localPosition.x, BattleDamage.TEXT_BASE_Y);
				}else if (_bt.attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {
					b.startObject (enemyObject.transform.localPosition.x, BattleDamage.TEXT_BASE_Y);
				}
			}
		} else if (_bt.type == BattleToken.CREATE_DAMAGE_FLAPPING) {
			//はばたきダメージ
			BattleDamage b = searchTextObject(BattleDamage.TYPE_FLAPPING);
			if (b != null) {
				if(_bt.attribute == BattleUnitObject.ATTRIBUTE_ALLY){
					b.startObject (allyObject.transform.localPosition.x, BattleDamage.TEXT_BASE_Y);
				}else if (_bt.attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {
					b.startObject (enemyObject.transform.localPosition.x, BattleDamage.TEXT_BASE_Y);
				}
			}
		} else if (_bt.type == BattleToken.CREATE_DAMAGE_FLAPPING2) {
			//はばたきダメージ2
			BattleDamage b = searchTextObject(BattleDamage.TYPE_FLAPPING2);
			if (b != null) {
				if(_bt.attribute == BattleUnitObject.ATTRIBUTE_ALLY){
					b.startObject (allyObject.transform.localPosition.x, BattleDamage.TEXT_BASE_Y);
				}else if (_bt.attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {
					b.startObject (enemyObject.transform.localPosition.x, BattleDamage.TEXT_BASE_Y);
				}
			}
		} else if (_bt.type == BattleToken.CREATE_DAMAGE_ETC) {
			//効果色ダメージ
			BattleDamage b = searchTextObject(BattleDamage.TYPE_ETC_COLOR);
			// Same reuse pattern as the other damage texts. Only the ally and enemy attributes
			// choose a position; any other attribute leaves the object idle.
			if (b != null) {
				if(_bt.attribute == BattleUnitObject.ATTRIBUTE_ALLY){
					b.startObject (allyObject.transform.localPosition.x, BattleDamage.TEXT_BASE_Y);
				}else if (_bt.attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {
					b.startObject (enemyObject.transform.localPosition.x, BattleDamage.TEXT_BASE_Y);
				}
			}


		//ターン演出
		} else if (_bt.type == BattleToken.SET_TURN) {
			//ターンセット
			turnAttribute = _bt.attribute;

			// The acting side is drawn with SORTING_ORDER_2 and the other side with
			// SORTING_ORDER_1, so the actor appears in front. A HEAL attribute leaves both units
			// at ORDER_1.
			int allySortingOrder = BattleUnitObject.SORTING_ORDER_1;
			int enemySortingOrder = BattleUnitObject.SORTING_ORDER_1;
			if(_bt.attribute == BattleUnitObject.ATTRIBUTE_ALLY){
				allySortingOrder = BattleUnitObject.SORTING_ORDER_2;
				enemySortingOrder = BattleUnitObject.SORTING_ORDER_1;
			}else if (_bt.attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {
				allySortingOrder = BattleUnitObject.SORTING_ORDER_1;
				enemySortingOrder = BattleUnitObject.SORTING_ORDER_2;
			}



			battleWindow.setTurnMark (turnAttribute);
			if (allyObject != null) {
				allyObject.setSortingOrder (allySortingOrder);
			}
			if (enemyObject != null) {
				enemyObject.setSortingOrder (enemySortingOrder);
			}

			//ターンを進める（ダメージ計算時に利用する）
			turn = _bt.id;

			//スキル発言ウィンドウを消す
			if (skillTriggerWindowList != null) {
				// Closing the windows at each turn change keeps skill names from carrying over
				// into the next exchange.
				for (int i = 0; i < skillTriggerWindowList.Count; i++) {
					skillTriggerWindowList [i].close ();
				}
			}

		} else if (_bt.type == BattleToken.CHANG_BG) {
			//背景画像を変更する
			bgManagerActive.setActive (false);
			// Toggles between the two backgrounds. When both slots hold one object, that object is
			// simply hidden and shown again.
			if (bgManagerActive == bgManager_1) {
				//1画像から2画像に切り替える
				bgManagerActive = bgManager_2;
			} else {
				//2画像から1画像に切り替える
				bgManagerActive = bgManager_1;
			}
			bgManagerActive.setActive(true);


		} else if (_bt.type == BattleToken.PLAY_SE) {
			//SE再生

			if (GlobalData.Get ().soundManager != null) {
				// Time 0 plays the sound at once and drops any pending delayed sound; otherwise
				// this sound is scheduled, replacing a pending one. The delay is used as given,
				// not divided by gameSpeed.
				if (_bt.time == 0.0f) {
					sePlayDelayFlag = false;
					GlobalData.Get ().soundManager.playSe (_bt.id, 0.0f, 0.0f, 1.0f, 0.0f, 0);
				} else {
					sePlayDelayFlag = true;
					sePlayDelayId = _bt.id;
					sePlayDelayTime = WaitTimeObject.startTime (_bt.time);
				}
			}


		} else if (_bt.type == BattleToken.PLAY_SE_OPTION) {
			//SE再生 オプション付き

			if (GlobalData.Get ().soundManager != null) {
				// Passes the token's fields straight through as playSe's extra parameters.
				GlobalData.Get ().soundManager.playSe (_bt.id , _bt.x, _bt.y, _bt.scale, _bt.time, _bt.attribute);
			}

		} else if (_bt.type == BattleToken.STOP_SE) {
			//SE停止

			if (GlobalData.Get ().soundManager != null) {
				GlobalData.Get ().soundManager.stopSe ();
			}

		} else if (_bt.type == BattleToken.VIBRATION) {
			//バイブレーション
			VibrationManager.vibrationStart (_bt.time);

		} else if (_bt.type == BattleToken.SKILL_TRIGGER) {
			//スキル発言

			//リストに加えてまとめて削除出来るように
			skillTriggerWindowList.Add (SkillTriggerWindow.CreateObject (rootOther, _bt.attribute, _bt.text, _bt.counter, _bt.time));


		} else if (_bt.type == BattleToken.SKILL_TRIGGER_DEFENCE_BEFORE_BATTLE) {
			//回避や防御のスキル発言

			//スキルウィンドウに出すスキル名をリストアップ
			List<SkillMasterData.Data> _skillTriggerList = null;

			// Picks the attacker's or the defender's DT list by comparing the token's side with
			// attackAttribute, and takes the second list once turn is above 2. At most
			// SkillTriggerWindow.MAX_COUNT windows are created, in slots 0 upward, all at posY 0.
			int count = 0;
			float posY = 0;

			if (_bt.attribute == attackAttribute) {
				if (2 < turn) {
					_skillTriggerList = attackSkillTriggerDTList_2;
				} else {
					_skillTriggerList = attackSkillTriggerDTList_1;
				}
			} else  {
				if (2 < turn) {
					_skillTriggerList = defenseSkillTriggerDTList_2;
				} else {
					_skillTriggerList = defenseSkillTriggerDTList_1;
				}
			}

			for (int i = 0; i < _skillTriggerList.Count; i++) {

				if (count >= SkillTriggerWindow.MAX_COUNT) {
					break;
				}


				// Each window goes into the shared list so that SET_TURN, fade-out and skip can
				// close or destroy them all together.
				skillTriggerWindowList.Add (SkillTriggerWindow.CreateObject (rootOther, _bt.attribute, _skillTriggerList [i].name , count, posY));
				count++;
			}


		} else if (_bt.type == BattleToken.ACTIVE_SHADOW) {
			//影の表示設定
			BattleUnitObject target = targetUnit (_bt.attribute);
			if (target != null) {
				target.setActiveShadow(_bt.flag);
			}


		} else if (_bt.type == BattleToken.LOAD_BATTLE_EFFECT) {
			//エフェクト・スキル処理を一通りロードする

			//TOKENを先読みして該当エフェクトをあらかじめ読み込む

			List<string> effectFileNameList = new List<string> ();

			// Looks ahead from the token after this one up to the next LOAD_BATTLE_EFFECT, so each
			// marker prepares only its own segment. It pre-creates slash and animation effects,
			// creates one damage text object per type not yet present, and collects sound file
			// paths without duplicates.
			for (int i = battleTokenIndex; i < battleToken.Count; i++) {
				BattleToken _bt2 = battleToken [i];


				if (_bt2.type == BattleToken.START_EFFECT_Z) {
					//剣戟SPINE用
					//エフェクトを生成する
					effectManager.createEffectZangeki (_bt2.angle, _bt2.id);

				} else if (_bt2.type == BattleToken.START_EFFECT_ANIME) {
					//エフェクトを生成する
					bool setReverse;

					if (_bt2.mirror == 0) {
						setReverse = false;
					} else if (_bt2.mirror == 1) {
						setReverse = true;
					} else {
						if (_bt2.attribute == BattleUnitObject.ATTRIBUTE_ALLY) {
							setReverse = false;
						} else {
							setReverse = true;
						}
					}

					effectManager.createEffect (_bt2.id, _bt2.id_2, _bt2.x, _bt2.y, _bt2.z, _bt2.time, setReverse, _bt2.flag, _bt2.scale);

				} else if (_bt2.type == BattleToken.CREATE_DAMAGE_ANIMAL) {
					//スキル表示用
					//アニマルダメージ
					BattleDamage b = searchTextObject(BattleDamage.TYPE_ANIMAL);
					if (b == null) {
						// Damage texts are created at the ally unit's X, so allyObject must have
						// been created by an earlier token.
						addTextObject(BattleDamage.CreateObject(layerUnit, BattleDamage.TYPE_ANIMAL, allyObject.transform.localPosition.x, BattleDamage.TEXT_BASE_Y));

					}
				} else if (_bt2.type == BattleToken.CREATE_DAMAGE_ARMOR) {
					//スキル表示用
					//アーマーダメージ
					BattleDamage b = searchTextObject(BattleDamage.TYPE_ARMOR);
					if (b == null) {
						addTextObject(BattleDamage.CreateObject(layerUnit, BattleDamage.TYPE_ARMOR, allyObject.transform.localPosition.x, BattleDamage.TEXT_BASE_Y));
					}
				} else if (_bt2.type == BattleToken.CREATE_DAMAGE_FLAPPING) {
					//スキル表示用
					//はばたきダメージ
					BattleDamage b = searchTextObject(BattleDamage.TYPE_FLAPPING);
					if (b == null) {
						addTextObject(BattleDamage.CreateObject(layerUnit, BattleDamage.TYPE_FLAPPING, allyObject.transform.localPosition.x, BattleDamage.TEXT_BASE_Y));
					}
				} else if (_bt2.type == BattleToken.CREATE_DAMAGE_FLAPPING2) {
					//スキル表示用
					//はばたきダメージ2
					BattleDamage b = searchTextObject(BattleDamage.TYPE_FLAPPING2);
					if (b == null) {
						addTextObject(BattleDamage.CreateObject(layerUnit, BattleDamage.TYPE_FLAPPING2, allyObject.transform.localPosition.x, BattleDamage.TEXT_BASE_Y));
					}
				} else if (_bt2.type == BattleToken.CREATE_DAMAGE_ETC) {
					//スキル表示用
					//効果色ダメージ
					BattleDamage b = searchTextObject(BattleDamage.TYPE_ETC_COLOR);
					if (b == null) {
						addTextObject(BattleDamage.CreateObject(layerUnit, BattleDamage.TYPE_ETC_COLOR, allyObject.transform.localPosition.x, BattleDamage.TEXT_BASE_Y));
					}
				} else if (_bt2.type == BattleToken.PLAY_SE || _bt2.type == BattleToken.PLAY_SE_OPTION) {
					//SE読込用
					string _filePath = "Sounds/" + SoundManager.SE_FILE_NAMES [_bt2.id].fileName + ".wav"; 
					if (!effectFileNameList.Contains (_filePath)) {
						effectFileNameList.Add (_filePath);
					}
				} else if (_bt2.type == BattleToken.LOAD_BATTLE_EFFECT) {
					//次のロードタイミングまで読込を待つ
					break;
				}
			}

			// Starts loading the collected files. Only in STATE_LOADING does Update wait for
			// loadEndFlg; during STATE_BATTLE, playback does not wait for this load.
			StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFileList (effectFileNameList, 0));
		}

		return waitFlag;
	}

	/**
	 * バトル画面が更新する可能性のある画像のオブジェクトを追加する
	 * */
	private void addTextObject(BattleDamage _battleDamage){
		// The list is created lazily, the first time a text object is added.
		if (battleDamageList == null) {
			battleDamageList = new List<BattleDamage> ();
		}
		battleDamageList.Add (_battleDamage);
	}

	/**
	 * バトル画面用テキストタイプで検索して一致した画像のオブジェクトを返す
	 * */
	private BattleDamage searchTextObject(int _type){
		// Returns the first object of the given type, or null when there is none or the list has
		// not been created yet. The look-ahead creates a type only when it is absent, so each type
		// has at most one entry.
		if (battleDamageList != null) {
			for (int i = 0; i < battleDamageList.Count; i++) {
				if (battleDamageList [i].type == _type) {
					return battleDamageList [i];
				}
			}
		}

		return null;
	}

	/**
	 * バトル終了時に保持している画像オブジェクトを削除する
	 * */
	private void deleteTextObject(){
		// Destroys every object still alive and empties the list, while keeping the list itself
		// for reuse.
		if (battleDamageList != null) {
			for (int i = 0; i < battleDamageList.Count; i++) {
				if (battleDamageList [i] != null) {
					GameObject.Destroy (battleDamageList [i].gameObject);
				}
			}
			battleDamageList.Clear ();
		}
	}


	//バトルスキップ
	public void setSkip(){
		// Only raises the flag; Update performs the switch to STATE_SKIP during STATE_BATTLE.
		skipFlag = true;
	}
	public bool getSkipFlag(){
		return skipFlag;
	}

	//戦闘中断機能実装

	public JSONObject getInterruptData(){
		// Packs every input needed to set the battle up again into a flat JSON object, using short
		// keys that setInterruptData reads back. A key renamed on only one side silently falls
		// back to its default when read.
		JSONObject obj = new JSONObject();
		obj.AddField ("allyHpN",allyHpNow);
		obj.AddField ("allyHpDam",allyHpDamage);
		obj.AddField ("allyHpDam2",allyHpDamage_2);
		obj.AddField ("allyHpDra",allyHpDrain);
		obj.AddField ("allyHpDra2",allyHpDrain_2);
		obj.AddField ("allyDrawD",allyDrawDamage);

		obj.AddField ("enemyHpN",enemyHpNow);
		obj.AddField ("enemyHpDam",enemyHpDamage);
		obj.AddField ("enemyHpDam2",enemyHpDamage_2);
		obj.AddField ("enemyHpDra",enemyHpDrain);
		obj.AddField ("enemyHpDra2",enemyHpDrain_2);
		obj.AddField ("enemyDrawD",enemyDrawDamage);

		//キャラクター情報
		obj.AddField ("attackAtt",attackAttribute);		//攻撃属性
		obj.AddField ("defenseAtt",defenseAttribute);		//防御属性
		obj.AddField ("attackCla",attackClassId);			//攻撃者クラスID
		obj.AddField ("attackCha",attackCharaId);			//攻撃者キャラID
		obj.AddField ("defenseCla",defenseClassId);			//防御者クラスID
		obj.AddField ("defenseCha",defenseCharaId);			//防御者キャラID

		//武器情報
		obj.AddField ("attackWT",attackWeaponType);		//攻撃側武器タイプ
		obj.AddField ("defenseWT",defenseWeaponType);		//防御側武器タイプ
		obj.AddField ("attackWIId",attackWeaponImageId);	//攻撃側武器画像ID
		obj.AddField ("defenseWIId",defenseWeaponImageId);//防御側武器画像ID
		obj.AddField ("attackWEId",attackWeaponEffectId);	//攻撃側武器エフェクトID
		obj.AddField ("defenseWEId",defenseWeaponEffectId);	//防御側武器エフェクトID

		//戦闘データ
		obj.AddField ("normalAttackF",normalAttackFlag);		//攻撃側が攻撃を仕掛けるならtrue
		obj.AddField ("counterFlag",counterFlag);			//防御側が反撃をするならtrue


		obj.AddField ("deadF_1",deadFlag_1);			//攻撃側が死ぬならtrue
		obj.AddField ("deadF_2",deadFlag_2);			//防御側が死ぬならtrue
		obj.AddField ("deadF_3",deadFlag_3);			//攻撃側が死ぬならtrue
		obj.AddField ("deadF_4",deadFlag_4);			//防御側が死ぬならtrue

		obj.AddField ("missF_1",missFlag_1);			//攻撃側が回避するならtrue
		obj.AddField ("missF_2",missFlag_2);			//防御側が回避するならtrue
		obj.AddField ("missF_3",missFlag_3);			//攻撃側が回避するならtrue
		obj.AddField ("missF_4",missFlag_4);			//防御側が回避するならtrue

		obj.AddField ("criticalF_1",criticalFlag_1);		//攻撃側がクリティカルならtrue
		obj.AddField ("criticalF_2",criticalFlag_2);		//防御側がクリティカルならtrue
		obj.AddField ("criticalF_3",criticalFlag_3);		//攻撃側がクリティカルならtrue
		obj.AddField ("criticalF_4",criticalFlag_4);		//防御側がクリティカルならtrue

		obj.AddField ("guardF_1",guardFlag_1);			//攻撃側がガードならtrue
		obj.AddField ("guardF_2",guardFlag_2);			//防御側がガードならtrue
		obj.AddField ("guardF_3",guardFlag_3);			//攻撃側がガードならtrue
		obj.AddField ("guardF_4",guardFlag_4);			//防御側がガードならtrue

		obj.AddField ("doubleAF_1",doubleAttackFlag_1);	//攻撃側が連続攻撃をするならtrue
		obj.AddField ("doubleAF_2",doubleAttackFlag_2);	//防御側が連続攻撃をするならtrue
		// Only the skill ids are saved; setInterruptData looks the records up again with
		// SkillMasterData.Get.
		obj.AddField ("doubleSkill_1",doubleAttackSkill_1.id);	//攻撃側連続攻撃スキル
		obj.AddField ("doubleSkill_2",doubleAttackSkill_2.id);	//防御側連続攻撃スキル
		obj.AddField ("firstAF",firstAttackFlag);		//先制攻撃するならtrue
		obj.AddField ("firstSkill",firstAttackSkill.id);	//先制攻撃スキル
		obj.AddField ("healF",healFlag);				//回復戦ならtrue

		obj.AddField("battleBgId_1",battleBgId_1);
		obj.AddField("battleBgId_2",battleBgId_2);



		// Each skill list is saved as a count plus one id per entry, with the index appended to
		// the list's key prefix. Example: the first entry of attackSkillTriggerATList_1 is stored
		// under attackSTALId_10 and the eleventh under attackSTALId_110.
		obj.AddField ("attackSTALC_1",attackSkillTriggerATList_1.Count);

		for (int i = 0; i < attackSkillTriggerATList_1.Count; i++) {
			obj.AddField ("attackSTALId_1"+i,attackSkillTriggerATList_1[i].id);	//攻撃戦発動スキルリスト
		}


		obj.AddField ("defenseSTALC_1",defenseSkillTriggerATList_1.Count);

		for (int i = 0; i < defenseSkillTriggerATList_1.Count; i++) {
			obj.AddField ("defenseSTALId_1"+i,defenseSkillTriggerATList_1[i].id);	//攻撃後発動スキルリスト
		}


		obj.AddField ("attackSTALC_2",attackSkillTriggerATList_2.Count);

		for (int i = 0; i < attackSkillTriggerATList_2.Count; i++) {
			obj.AddField ("attackSTALId_2"+i,attackSkillTriggerATList_2[i].id);
		}


		obj.AddField ("defenseSTALC_2",defenseSkillTriggerATList_2.Count);

		for (int i = 0; i < defenseSkillTriggerATList_2.Count; i++) {
			obj.AddField ("defenseSTALId_2"+i,defenseSkillTriggerATList_2[i].id);
		}


		obj.AddField ("attackSTDLC_1",attackSkillTriggerDTList_1.Count);

		for (int i = 0; i < attackSkillTriggerDTList_1.Count; i++) {
			obj.AddField ("attackSTDLId_1"+i,attackSkillTriggerDTList_1[i].id);
		}


		obj.AddField ("defenseSTDLC_1",defenseSkillTriggerDTList_1.Count);

		for (int i = 0; i < defenseSkillTriggerDTList_1.Count; i++) {
			obj.AddField ("defenseSTDLId_1"+i,defenseSkillTriggerDTList_1[i].id);
		}


		obj.AddField ("attackSTDLC_2",attackSkillTriggerDTList_2.Count);

		for (int i = 0; i < attackSkillTriggerDTList_2.Count; i++) {
			obj.AddField ("attackSTDLId_2"+i,attackSkillTriggerDTList_2[i].id);
		}


		obj.AddField ("defenseSTDLC_2",defenseSkillTriggerDTList_2.Count);

		for (int i = 0; i < defenseSkillTriggerDTList_2.Count; i++) {
			obj.AddField ("defenseSTDLId_2"+i,defenseSkillTriggerDTList_2[i].id);
		}


		return obj;

	}

	/// <summary>
	/// Must run after Init, because it appends to the skill lists rather than replacing them.
	/// Missing keys fall back to 0, false or an empty string.
	/// </summary>
	public void setInterruptData(JSONObject _s){
		//保存してた情報を突っ込む
		allyHpNow = Util.getFloatJsonData(_s,"allyHpN", 0);
		allyHpDamage = Util.getFloatJsonData(_s,"allyHpDam", 0);
		allyHpDamage_2 = Util.getFloatJsonData(_s,"allyHpDam2", 0);
		allyHpDrain = Util.getFloatJsonData(_s,"allyHpDra", 0);
		allyHpDrain_2 = Util.getFloatJsonData(_s,"allyHpDra2", 0);
		allyDrawDamage = Util.getIntJsonData(_s,"allyDrawD", 0);

		enemyHpNow = Util.getFloatJsonData(_s,"enemyHpN", 0);
		enemyHpDamage = Util.getFloatJsonData(_s,"enemyHpDam", 0);
		enemyHpDamage_2 = Util.getFloatJsonData(_s,"enemyHpDam2", 0);
		enemyHpDrain = Util.getFloatJsonData(_s,"enemyHpDra", 0);
		enemyHpDrain_2 = Util.getFloatJsonData(_s,"enemyHpDra2", 0);
		enemyDrawDamage = Util.getIntJsonData(_s,"enemyDrawD", 0);

		//キャラクター情報
		attackAttribute= Util.getIntJsonData(_s,"attackAtt", 0);		//攻撃属性
		defenseAttribute= Util.getIntJsonData(_s,"defenseAtt", 0);		//防御属性
		attackClassId= Util.getIntJsonData(_s,"attackCla", 0);			//攻撃者クラスID
		attackCharaId= Util.getIntJsonData(_s,"attackCha", 0);			//攻撃者キャラID
		defenseClassId= Util.getIntJsonData(_s,"defenseCla", 0);			//防御者クラスID
		defenseCharaId= Util.getIntJsonData(_s,"defenseCha", 0);			//防御者キャラID

		//武器情報
		attackWeaponType= Util.getIntJsonData(_s,"attackWT", 0);			//攻撃側武器タイプ
		defenseWeaponType = Util.getIntJsonData(_s,"defenseWT", 0);		//防御側武器タイプ
		attackWeaponImageId = Util.getStringJsonData(_s,"attackWIId", "");	//攻撃側武器画像ID
		defenseWeaponImageId = Util.getStringJsonData(_s,"defenseWIId", "");//防御側武器画像ID
		attackWeaponEffectId= Util.getIntJsonData(_s,"attackWEId", 0);		//攻撃側武器エフェクトID
		defenseWeaponEffectId = Util.getIntJsonData(_s,"defenseWEId", 0);	//防御側武器エフェクトID

		//戦闘データ
		normalAttackFlag= Util.getBoolJsonData(_s,"normalAttackF", false);		//攻撃側が攻撃を仕掛けるならtrue
		counterFlag= Util.getBoolJsonData(_s,"counterFlag", false);			//防御側が反撃をするならtrue


		deadFlag_1= Util.getBoolJsonData(_s,"deadF_1", false);			//攻撃側が死ぬならtrue
		deadFlag_2= Util.getBoolJsonData(_s,"deadF_2", false);			//防御側が死ぬならtrue
		deadFlag_3= Util.getBoolJsonData(_s,"deadF_3", false);			//攻撃側が死ぬならtrue
		deadFlag_4= Util.getBoolJsonData(_s,"deadF_4", false);			//防御側が死ぬならtrue

		missFlag_1= Util.getBoolJsonData(_s,"missF_1", false);			//攻撃側が回避するならtrue
		missFlag_2= Util.getBoolJsonData(_s,"missF_2", false);			//防御側が回避するならtrue
		missFlag_3= Util.getBoolJsonData(_s,"missF_3", false);			//攻撃側が回避するならtrue
		missFlag_4= Util.getBoolJsonData(_s,"missF_4", false);			//防御側が回避するならtrue

		criticalFlag_1= Util.getBoolJsonData(_s,"criticalF_1", false);		//攻撃側がクリティカルならtrue
		criticalFlag_2= Util.getBoolJsonData(_s,"criticalF_2", false);		//防御側がクリティカルならtrue
		criticalFlag_3= Util.getBoolJsonData(_s,"criticalF_3", false);		//攻撃側がクリティカルならtrue
		criticalFlag_4= Util.getBoolJsonData(_s,"criticalF_4", false);		//防御側がクリティカルならtrue

		guardFlag_1= Util.getBoolJsonData(_s,"guardF_1", false);			//攻撃側がガードならtrue
		guardFlag_2= Util.getBoolJsonData(_s,"guardF_2", false);			//防御側がガードならtrue
		guardFlag_3= Util.getBoolJsonData(_s,"guardF_3", false);			//攻撃側がガードならtrue
		guardFlag_4= Util.getBoolJsonData(_s,"guardF_4", false);			//防御側がガードならtrue

		doubleAttackFlag_1= Util.getBoolJsonData(_s,"doubleAF_1", false);	//攻撃側が連続攻撃をするならtrue
		doubleAttackFlag_2= Util.getBoolJsonData(_s,"doubleAF_2", false);	//防御側が連続攻撃をするならtrue
		doubleAttackSkill_1 = SkillMasterData.Get(Util.getIntJsonData(_s,"doubleSkill_1", 0));	
		doubleAttackSkill_2 = SkillMasterData.Get(Util.getIntJsonData(_s,"doubleSkill_2", 0));	
		firstAttackFlag= Util.getBoolJsonData(_s,"firstAF", false);		//先制攻撃するならtrue
		firstAttackSkill= SkillMasterData.Get(Util.getIntJsonData(_s,"firstSkill", 0));	
		healFlag= Util.getBoolJsonData(_s,"healF", false);				//回復戦ならtrue

		// Recreates the background objects from the saved ids through the same logic used at
		// battle start.
		setBackgroundImage(Util.getIntJsonData(_s, "battleBgId_1", 0), Util.getIntJsonData(_s, "battleBgId_2", 0));

		// Reads each list back using its saved count and indexed keys, mirroring getInterruptData.
		int c = Util.getIntJsonData(_s,"attackSTALC_1", 0);
		for (int i = 0; i < c; i++) {
			int cId = Util.getIntJsonData(_s,"attackSTALId_1"+i, 0);
			attackSkillTriggerATList_1.Add(SkillMasterData.Get(cId));
		}

		c = Util.getIntJsonData(_s,"defenseSTALC_1", 0);
		for (int i = 0; i < c; i++) {
			int cId = Util.getIntJsonData(_s,"defenseSTALId_1"+i, 0);
			defenseSkillTriggerATList_1.Add(SkillMasterData.Get(cId));
		}


		c = Util.getIntJsonData(_s,"attackSTALC_2", 0);
		for (int i = 0; i < c; i++) {
			int cId = Util.getIntJsonData(_s,"attackSTALId_2"+i, 0);
			attackSkillTriggerATList_2.Add(SkillMasterData.Get(cId));
		}

		c = Util.getIntJsonData(_s,"defenseSTALC_2", 0);
		for (int i = 0; i < c; i++) {
			int cId = Util.getIntJsonData(_s,"defenseSTALId_2"+i, 0);
			defenseSkillTriggerATList_2.Add(SkillMasterData.Get(cId));
		}


		c = Util.getIntJsonData(_s,"attackSTDLC_1", 0);
		for (int i = 0; i < c; i++) {
			int cId = Util.getIntJsonData(_s,"attackSTDLId_1"+i, 0);
			attackSkillTriggerDTList_1.Add(SkillMasterData.Get(cId));
		}

		c = Util.getIntJsonData(_s,"defenseSTDLC_1", 0);
		for (int i = 0; i < c; i++) {
			int cId = Util.getIntJsonData(_s,"defenseSTDLId_1"+i, 0);
			defenseSkillTriggerDTList_1.Add(SkillMasterData.Get(cId));
		}


		c = Util.getIntJsonData(_s,"attackSTDLC_2", 0);
		for (int i = 0; i < c; i++) {
			int cId = Util.getIntJsonData(_s,"attackSTDLId_2"+i, 0);
			attackSkillTriggerDTList_2.Add(SkillMasterData.Get(cId));
		}

		c = Util.getIntJsonData(_s,"defenseSTDLC_2", 0);
		for (int i = 0; i < c; i++) {
			int cId = Util.getIntJsonData(_s,"defenseSTDLId_2"+i, 0);
			defenseSkillTriggerDTList_2.Add(SkillMasterData.Get(cId));
		}


		// Pushes the restored HP values back through setHpDamage and setHpDrain so the gauges show
		// them. In a heal battle the recipient comes back through ATTRIBUTE_ALLY_HEAL, which
		// writes the enemy fields; otherwise the attacker's side is set first.
		if (healFlag) {
			setHpDamage (BattleUnitObject.ATTRIBUTE_ALLY, allyHpNow, allyHpDamage, 0.0f);
			setHpDamage (BattleUnitObject.ATTRIBUTE_ALLY_HEAL, enemyHpNow, enemyHpDamage, 0.0f);
		} else if (attackAttribute == BattleUnitObject.ATTRIBUTE_ALLY) {
			setHpDamage (BattleUnitObject.ATTRIBUTE_ALLY, allyHpNow, allyHpDamage, allyHpDamage_2);
			setHpDamage (BattleUnitObject.ATTRIBUTE_ENEMY, enemyHpNow, enemyHpDamage, enemyHpDamage_2);
			setHpDrain (BattleUnitObject.ATTRIBUTE_ALLY, allyHpDrain, allyHpDrain_2);
			setHpDrain (BattleUnitObject.ATTRIBUTE_ENEMY, enemyHpDrain, enemyHpDrain_2);
		} else if (attackAttribute == BattleUnitObject.ATTRIBUTE_ENEMY) {
			setHpDamage (BattleUnitObject.ATTRIBUTE_ENEMY, enemyHpNow, enemyHpDamage, enemyHpDamage_2);
			setHpDamage (BattleUnitObject.ATTRIBUTE_ALLY, allyHpNow, allyHpDamage, allyHpDamage_2);
			setHpDrain (BattleUnitObject.ATTRIBUTE_ENEMY, enemyHpDrain, enemyHpDrain_2);
			setHpDrain (BattleUnitObject.ATTRIBUTE_ALLY, allyHpDrain, allyHpDrain_2);
		}




	}

}
