/*
 * Plays a timed evolution cut-in that swaps an old unit for a new one. Init must run first: it
 * caches child objects and routes taps to OnTouchEvent. SetWeapon may be called before SetStart,
 * which stores the IDs and builds the result text, then enters START. Update polls WaitTimeObject
 * timers to move START to ANIMETION, ANIMETION_CLOSE to END, and END to NON. The Animetion
 * coroutine itself moves on to ANIMETION_WAIT, where a tap starts the close. Leaving END
 * deactivates the window, and isFinish reports the return to NON.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EvolutionAnimeWindow : MonoBehaviour {

	enum State{
		NON,
		START,
		ANIMETION,
		ANIMETION_WAIT,
		ANIMETION_CLOSE,
		END,
	};
	/// <summary>
	/// NON is both the idle state before the first run and the finished state after a run, and
	/// SetStart acts only in this state.
	/// </summary>
	State state = State.NON;

	// 蓋世のキャラチェンジ用
	const int CEDLIC_UNIT_MST_ID = 7;

	public CameraAdjust cameraAdjust;
	public UILabel animeResultLabel;

	WaitTimeObject waitTime = null;

	/// <summary>
	/// The closed scale has zero height, so the background collapses vertically; the open height of
	/// 400 also sets the camera clip height and the ±200 offsets of the lines and gears.
	/// </summary>
	static readonly Vector3 BG_CLOSE_SCALE = new Vector3(640.0f,0.0f,1.0f);
	static readonly Vector3 BG_OPEN_SCALE = new Vector3(640.0f,400.0f,1.0f);

	SpriteRenderer bg;
	GameObject objects;
	SpriteRenderer lightEffectSp;
	ParticleSystem particle3;


	// バトルキャラ
	BattleUnitObject animeUnit;
	BattleUnitObject animeUnit2;
	BattleUnitObject animeUnit3;
	// バトルエフェクト
	BattleEffectObject effectObj;

	bool animetionEndFlag;

	int oldCharaId;
	int newCharaId;
	int oldClassID;
	int newClassID;
	int oldClassWeaponType;
	string oldClassWeaponSpriteId;
	int newClassWeaponType;
	string newClassWeaponSpriteId;

	GameObject lineUpObject;
	GameObject lineDownObject;

	public AdvGear advGear;
	GameObject advGearTopObject;
	GameObject advGearBottomObject;

	// Use this for initialization
	public void Init () {
		// バトル背景
		bg = transform.FindChild("bg").gameObject.GetComponent<SpriteRenderer>();
		objects = transform.FindChild("Objects").gameObject;
		// キャラ光
		lightEffectSp = objects.transform.FindChild("LightEffectSp").gameObject.GetComponent<SpriteRenderer>();

		// アイテム獲得反応
		particle3 = objects.transform.FindChild("Particle3").gameObject.GetComponent<ParticleSystem>();
		particle3.renderer.sortingLayerName = "Battle";

		lineUpObject = transform.FindChild("LineUp").gameObject;
		lineDownObject = transform.FindChild("LineDown").gameObject;

		advGearTopObject = advGear.transform.FindChild("GearTop").gameObject;
		advGearBottomObject = advGear.transform.FindChild("GearBottom").gameObject;

		// The collider is sized to the full screen so a release anywhere on it reaches
		// OnTouchEvent.
		BoxCollider2D collider = gameObject.GetComponent<BoxCollider2D>();
		collider.size = new Vector2(DefineData.SCREEN_WIDTH,DefineData.SCREEN_HEIGHT);
		MyEventListener.Get(gameObject).onUp = OnTouchEvent;

		cameraAdjust.SetClipHeight(BG_OPEN_SCALE.y);
	}
	
	// Update is called once per frame
	void Update () {
		// Only the timed states poll here; ANIMETION advances from the coroutine and
		// ANIMETION_WAIT advances on a tap.
		if(state == State.START){
			if(waitTime.checkWaitTime()){
				SetState(State.ANIMETION);
			}
		}
		else if(state == State.ANIMETION){
		}
		else if(state == State.ANIMETION_WAIT){
		}
		else if(state == State.ANIMETION_CLOSE){
			if(waitTime.checkWaitTime()){
				SetState(State.END);
			}
		}
		else if(state == State.END){
			if(waitTime.checkWaitTime()){
				animetionEndFlag = false;
				// This transition passes through FinishState while state is still END, so the
				// GameObject is deactivated before state becomes NON.
				SetState(State.NON);	// 終了
				
			}
		}
	}

	/// <summary>
	/// FinishState must run before the assignment because it branches on the state being left.
	/// </summary>
	void SetState(State nextState){
		FinishState(nextState);
		state = nextState;
		StartState();
	}

	void FinishState(State nextState){
		if(state == State.START){
		}
		else if(state == State.ANIMETION){
		}
		else if(state == State.ANIMETION_WAIT){
		}
		else if(state == State.ANIMETION_CLOSE){
		}
		else if(state == State.END){
			gameObject.SetActive(false);	// 終了
		}
	}
	void StartState(){
		if(state == State.START){
			waitTime = WaitTimeObject.startTime(0.3f);
		}
		else if(state == State.ANIMETION){
			animetionEndFlag = false;
			// The coroutine runs on this component, so deactivating the GameObject would stop it
			// partway.
			StartCoroutine("Animetion");
		}
		else if(state == State.ANIMETION_WAIT){
			// タップ有効
		}
		else if(state == State.ANIMETION_CLOSE){
			
			// キャラクタオブジェクト破棄
			if(animeUnit != null){
				// Each reference is nulled after Destroy so InitAnimetion and later checks skip
				// objects that are already gone.
				Destroy(animeUnit.gameObject);
				animeUnit = null;
			}
			if(animeUnit2 != null){
				Destroy(animeUnit2.gameObject);
				animeUnit2 = null;
			}
			if(animeUnit3 != null){
				Destroy(animeUnit3.gameObject);
				animeUnit3 = null;
			}
			if(effectObj != null){
				Destroy(effectObj.gameObject);
				effectObj = null;
			}

			animeResultLabel.gameObject.SetActive(false);

			particle3.gameObject.SetActive(false);

			// 背景縮小
			var bgTween = MyTween.Add(bg.gameObject,0.2f,0);
			bgTween.Scale(BG_CLOSE_SCALE);
			// The background, lines and gears are hidden only after the 0.2 second shrink
			// completes; the 0.6 second timer below outlasts it.
			bgTween.OnFinish += () => {
				bg.gameObject.SetActive(false);
				lineUpObject.SetActive(false);
				lineDownObject.SetActive(false);
				advGear.setActive(false);
			};
			
			// ライン移動
			MyTween.Add(lineUpObject.gameObject,0.2f,0).Move(Vector3.zero);
			MyTween.Add(lineDownObject.gameObject,0.2f,0).Move(Vector3.zero);
			
			// 歯車のフェードアウト
			advGear.fadeOut();
			MyTween.Add(advGearTopObject.gameObject,0.2f,0).Move(Vector3.zero);
			MyTween.Add(advGearBottomObject.gameObject,0.2f,0).Move(Vector3.zero);
			
			waitTime = WaitTimeObject.startTime(0.6f);
		}
		else if(state == State.END){
			// Together with the 0.6 second close wait, the window disappears about 0.7 seconds
			// after the tap.
			waitTime = WaitTimeObject.startTime(0.1f);
		}
	}

	/// <summary>
	/// Restores everything a previous run left behind, because the same window object is reused for
	/// every evolution.
	/// </summary>
	void InitAnimetion(){
		// 背景初期化
		bg.transform.localScale = BG_CLOSE_SCALE;
		bg.gameObject.SetActive(false);
		// 鳴動中オブジェクト揺れアニメーション破棄
		MyTween objectsTween = objects.GetComponent<MyTween>();
		// A previous run slides objects 200 to the left, so any leftover tween is cleared and the
		// position is reset to zero.
		if(objectsTween != null){
			objectsTween.Clear();
		}
		objects.transform.localPosition = Vector3.zero;

		// キャラクタオブジェクト破棄
		if(animeUnit != null){
			Destroy(animeUnit.gameObject);
		}
		if(animeUnit2 != null){
			Destroy(animeUnit2.gameObject);
		}
		if(animeUnit3 != null){
			Destroy(animeUnit3.gameObject);
		}
		if(effectObj != null){
			Destroy(effectObj.gameObject);
		}
		// キャラ光
		lightEffectSp.gameObject.SetActive(false);
		// The light starts fully transparent and at zero scale, so the later tween grows it from
		// nothing.
		lightEffectSp.color = new Color(1.0f,1.0f,1.0f,0.0f);
		lightEffectSp.transform.localScale = Vector3.zero;

		// アイテム獲得反応初期化
		particle3.loop = true;
		particle3.Clear();
		particle3.gameObject.SetActive(false);

		animeResultLabel.gameObject.SetActive(false);
		animeResultLabel.alpha = 0.0f;
	}

	/// <summary>
	/// Including the 0.3 second START delay, the waits add up to about 10 seconds:
	/// 0.5+0.2+1.6+0.9+1.5+1.5+1.0+0.6+1.4+0.5 = 9.7 seconds inside this coroutine.
	/// </summary>
	IEnumerator Animetion(){
		InitAnimetion();

		// 背景拡大
		bg.gameObject.SetActive(true);
		MyTween.Add(bg.gameObject,0.2f,0).Scale(BG_OPEN_SCALE,MyTween.EaseExpoIn);
		
		// ライン移動
		lineUpObject.SetActive(true);
		MyTween.Add(lineUpObject.gameObject,0.2f,0).Move(new Vector3(0,BG_OPEN_SCALE.y/2),MyTween.EaseExpoIn);
		lineDownObject.SetActive(true);
		MyTween.Add(lineDownObject.gameObject,0.2f,0).Move(new Vector3(0,-BG_OPEN_SCALE.y/2),MyTween.EaseExpoIn);
		
		// 歯車のフェードイン
		advGear.setActive(true);
		advGear.fadeIn();
		MyTween.Add(advGearTopObject.gameObject,0.2f,0).Move(new Vector3(0,BG_OPEN_SCALE.y/2),MyTween.EaseExpoIn);
		MyTween.Add(advGearBottomObject.gameObject,0.2f,0).Move(new Vector3(0,-BG_OPEN_SCALE.y/2),MyTween.EaseExpoIn);


		yield return new WaitForSeconds(0.5f);

		// 旧キャラクタオブジェクト生成
		List<float> pos = BattleTokenData.getUnitPosition(oldClassID, 0);
		// The old unit is placed at x = 200 inside objects, and its height is taken from the
		// second entry of its class position list.
		animeUnit = BattleUnitObject.CreateObjectAttack(
			objects,
			BattleUnitObject.ATTRIBUTE_ALLY,
			oldClassID,
			oldCharaId,
			200.0f,
			pos[1],
			6);

		// 武器設定
		if(oldClassWeaponType != 0){
			animeUnit.setWeapon(oldClassWeaponType,oldClassWeaponSpriteId);
		}

		animeUnit.setState(0);

		// チェシルキャラクタオブジェクト生成
		UnitMasterData.Data cedlicUnitData = UnitMasterData.Get(CEDLIC_UNIT_MST_ID);
		List<float> pos2 = BattleTokenData.getUnitPosition(cedlicUnitData.classId, 0);
		// The unit from master ID CEDLIC_UNIT_MST_ID is placed opposite the old unit at x = -200.
		animeUnit2 = BattleUnitObject.CreateObjectAttack(
			objects,
			BattleUnitObject.ATTRIBUTE_ALLY,
			cedlicUnitData.classId,
			cedlicUnitData.charaId,
			-200.0f,
			pos2[1],
			7);

		animeUnit2.setState(0);
		// Negating the x scale mirrors this unit so it faces the old unit.
		Vector3 cedlicUnitScale = animeUnit2.transform.localScale;
		cedlicUnitScale.x *= -1;
		animeUnit2.transform.localScale = cedlicUnitScale;

		yield return new WaitForSeconds(0.2f);
		
		animeUnit2.setState(25);	// 手を挙げるポーズ
		
		// SEヒール01
		if(GlobalData.Get().soundManager != null){
			GlobalData.Get().soundManager.playSe( SoundManager.SE_HEAL01 );
		}
		yield return new WaitForSeconds(1.6f);
		// SE詠唱
		if(GlobalData.Get().soundManager != null){
			GlobalData.Get().soundManager.playSe( SoundManager.SE_SYUWA_2 );
		}
		yield return new WaitForSeconds(0.9f);

		// 旧・チェシルキャラ中央から退場
		MyTween.Add(objects,0.5f,0).Move(Vector3.left*200.0f,MyTween.EaseLiner);
		MyTween.Add(animeUnit2.gameObject,0.5f,0.5f).Move(Vector3.left*500.0f,MyTween.EaseLiner);

		yield return new WaitForSeconds(1.5f);

		// エフェクト生成
		effectObj = BattleEffectObject.CreateObject(
			objects,
			11,
			200.0f,
			-100.0f,
			false);
		// SE進化アニメ
		if(GlobalData.Get().soundManager != null){
			GlobalData.Get().soundManager.playSe( SoundManager.SE_HEAL02_03 );
		}
		yield return new WaitForSeconds(1.5f);

		// 光
		lightEffectSp.gameObject.SetActive(true);
		MyTween tween = MyTween.Add(lightEffectSp.gameObject,1.0f,0);
		tween.Scale(Vector3.one*30.0f);
		tween.Fade(1.0f);

		// 敵撃破時反応
		particle3.gameObject.SetActive(true);

		yield return new WaitForSeconds(1.0f);

		// 旧キャラ表示切替
		animeUnit.animePause();
		animeUnit.fadeOut(2.0f,0.0f);

		// 新キャラクタオブジェクト生成
		List<float> pos3 = BattleTokenData.getUnitPosition(newClassID, 0);
		animeUnit3 = BattleUnitObject.CreateObjectAttack(
			objects,
			BattleUnitObject.ATTRIBUTE_ALLY,
			newClassID,
			newCharaId,
			200.0f,
			pos3[1],
			1);

		// 武器設定
		if(newClassWeaponType != 0){
			animeUnit3.setWeapon(newClassWeaponType,newClassWeaponSpriteId);
		}

		animeUnit3.setState(0);
		animeUnit3.fadeIn(2.0f,0.0f);
		// The new unit starts at four times its size and shrinks to normal over the same 2 seconds
		// as its fade-in.
		animeUnit3.transform.localScale = Vector3.one*4.0f;
		MyTween.Add(animeUnit3.gameObject,2.0f,0).Scale(Vector3.one);
		// The new unit stays frozen until the old one is destroyed, and is resumed below.
		animeUnit3.animePause();
		yield return new WaitForSeconds(0.6f);

		// 光アニメーションOFF
		tween = MyTween.Add(lightEffectSp.gameObject,1.0f,0);
		tween.Scale(Vector3.one*40.0f);
		tween.Fade(0.0f);
		// SEじんぐる
		if(GlobalData.Get().soundManager != null){
			GlobalData.Get().soundManager.playJingle( SoundManager.JINGLE_LEVELUP );
		}
		yield return new WaitForSeconds(1.4f);

		// 旧キャラクタオブジェクトのみ破棄
		if(animeUnit != null){
			// 削除
			Destroy(animeUnit.gameObject);
			animeUnit = null;
		}

		animeUnit3.resetAlpha(1.0f);
		animeUnit3.animeResume();

		// 演出終了表示
		animeResultLabel.gameObject.SetActive(true);
		MyTween.Add(animeResultLabel.gameObject,0.5f,0).FadeUIWidget(1.0f);

		yield return new WaitForSeconds(0.5f);

		// The sequence ends by waiting for a tap instead of closing by itself.
		SetState(State.ANIMETION_WAIT);
	}

	/// <summary>
	/// A call made while a run is in progress is ignored; note that class IDs come before chara IDs
	/// here.
	/// </summary>
	public void SetStart(int oldClassID,int newClassID,int oldCharaId,int newCharaId,string unitName,int newUnitId){
		if(state == State.NON){
			// 表示
			gameObject.SetActive(true);

			// 覚醒カットイン開始
			this.oldClassID = oldClassID;
			this.newClassID = newClassID;
			this.oldCharaId = oldCharaId;
			this.newCharaId = newCharaId;

			// 終了メッセージ表示
			UnitMasterData.Data newUnitData = UnitMasterData.Get(newUnitId);
			// unitName is the current name, and the new name comes from the master data of
			// newUnitId.
			animeResultLabel.text = unitName + "は\n" + newUnitData.name + "に進化しました";

			SetState(State.START);
		}
	}
	// 武器情報設定
	public void SetWeapon(int _oldClassWeaponType,string _oldClassWeaponSpriteId,int _newClassWeaponType,string _newClassWeaponSpriteId){
		oldClassWeaponType = _oldClassWeaponType;
		oldClassWeaponSpriteId = _oldClassWeaponSpriteId;
			
		newClassWeaponType = _newClassWeaponType;
		newClassWeaponSpriteId = _newClassWeaponSpriteId;
	}
	// 終了している?
	public bool isFinish(){
		// This is also true before the first SetStart.
		return state == State.NON;
	}

	// タッチイベントの取得
	public void OnTouchEvent(GameObject go){
		// A tap during the animation is ignored, so it cannot be skipped.
		if(state == State.ANIMETION_WAIT){
			SetState(State.ANIMETION_CLOSE);
		}
	}
}
