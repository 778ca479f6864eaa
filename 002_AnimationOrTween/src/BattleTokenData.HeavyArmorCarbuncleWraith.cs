/*
 * Builds scripted battle sequences for heavy-armor gun and punch attacks and for Carbuncle and
 * Reiss summon attacks by appending BattleToken commands, in playback order, to the list the
 * caller passes in. Each method gets a sign from _attribute that mirrors X offsets, effect
 * positions and sound pans for enemy attackers, and treats _attribute as the attacker tag and 1 -
 * _attribute as the defender tag. Each method also copies the shared static coordinates
 * attackUnitX/Y, defenseUnitX/Y and their _2 variants, and swaps the attack and defense pairs when
 * the enemy attacks. The gun and punch methods script the whole exchange themselves, with branches
 * for miss, guard, critical, death and status markers. Carbuncle and Reiss script only the summon
 * prelude, then pass every argument on to attackMagic, which appends the rest.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class BattleTokenData {

	/**
	 * 攻撃動作　重装型銃攻撃
	 * @param _attribute 陣営
	 * @param _deadFlag 死亡判定
	 * @param _missFlag ミス判定
	 * @param _criticalFlag クリティカル判定
	 */
	public static void attackHeavyArmorGun(List<BattleToken> battleToken, int _attribute, bool _deadFlag, bool _missFlag, bool _criticalFlag, bool _guardFlag, int _abnormalStateId, int _attackWeaponEffectId, int _baseClassId) {



		//味方は+、敵は-X座標反転
		float xFlip = 1.0f;
		// An ally attacker keeps both signs at 1.0. An enemy attacker sets both to -1.0. Any other
		// attribute value also leaves them at 1.0. xFlip is only used to place the defender after
		// the scene change, and flipEffect is used for everything else.
		float flipEffect = 1.0f;

		// The ally branch is empty because the defaults of 1.0 already describe the ally side.
		if(_attribute == BattleUnitObject.ATTRIBUTE_ALLY) {

		}else if(_attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {

			// With _attribute set to enemy, an offset such as -133 in the script becomes +133, so
			// shots, effects and sound pans point back toward the ally side.
			xFlip = -1.0f;
			flipEffect = -1.0f;
		}


		//攻撃側
		int attackUnitTags = _attribute;

		//防御側
		int defenseUnitTags = 1 - _attribute;

	
		//座標基本
		float attackUnitX_F = attackUnitX;
		// These locals start from the shared static coordinates. Every later position in this
		// method reads the locals and not the fields, so the swap below takes effect everywhere.
		float attackUnitY_F = attackUnitY;
	
		float defenseUnitX_F = defenseUnitX;
		float defenseUnitY_F = defenseUnitY;


		// The _2 set holds a second pair of coordinates. The defender's _2 values place it after
		// the background change and set the base for its guard recoil.
		float attackUnitX_2_F = attackUnitX_2;
		float attackUnitY_2_F = attackUnitY_2;
		
		float defenseUnitX_2_F = defenseUnitX_2;
		float defenseUnitY_2_F = defenseUnitY_2;


		//敵だったら反転
		if(_attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {

			// For an enemy attacker, the attack and defense pairs trade places, so the attacker's
			// unit starts from the defense-side numbers and the sign then mirrors them. For
			// example, a defenseUnitX of 200 becomes attackUnitX_F = 200, and the first move
			// targets 200 * -1 = -200.
			attackUnitX_F = defenseUnitX;
			attackUnitY_F = defenseUnitY;
			
			defenseUnitX_F = attackUnitX;
			defenseUnitY_F = attackUnitY;

			attackUnitX_2_F = defenseUnitX_2;
			attackUnitY_2_F = defenseUnitY_2;
			
			defenseUnitX_2_F = attackUnitX_2;
			defenseUnitY_2_F = attackUnitY_2;

		}





		////攻撃
		//移動
		battleToken.Add(BattleToken.unitMove_1(attackUnitTags, attackUnitX_F * flipEffect, 1.0f));

		//移動待ち
		battleToken.Add(BattleToken.waitTime(2.0f));


		// The normal and critical shots follow the same steps with different assets: animations 17
		// and 5 against 18 and 7, the charge sound against charge sound 2, gunBeam_1 against
		// gunBeam_2, and a post-shot step of 40 against 80 units.
		if(_criticalFlag == false) {

			//突合せ
			battleToken.Add(BattleToken.screenFadeOn(true));

			//技アニメ
			battleToken.Add(BattleToken.animePlay(17, attackUnitTags, true));

			//アニメ終了待ち
			battleToken.Add(BattleToken.waitAnime(attackUnitTags));
		
			//銃チャージ　待機
			battleToken.Add(BattleToken.animePlay(5, attackUnitTags, true));

			//アニメ終了待ち
			battleToken.Add(BattleToken.waitAnime(attackUnitTags));

			//チャージ音
			battleToken.Add(BattleToken.playSe(SoundManager.SE_ATTACK_RIFLE_CHARGE, 0.0f, 0.0f, 0.0f, 0.0f, SoundManager.PAN_PLAYTYPE.ONCE));
		
			//アニメ終了待ち
			battleToken.Add(BattleToken.waitAnime(attackUnitTags));

			//銃射撃
			if(_baseClassId == 1080) {

				// Effect slot 20 is the beam. Later tokens move it, reposition it and finally
				// destroy it by the same id, so the slot number must stay the same in all of those
				// calls. Base class 1080 fires the beam from Y -67 instead of -50.
				gunBeam_1(battleToken, attackUnitTags, 20, _attackWeaponEffectId, -133.0f * flipEffect, -67.0f, 10.0f, false);
			}else {

				// For every base class other than 1080, the beam starts 17 units higher (Y -50),
				// with the same X of -133 mirrored by flipEffect.
				gunBeam_1(battleToken, attackUnitTags, 20, _attackWeaponEffectId, -133.0f * flipEffect, -50.0f, 10.0f, false);
			}

			//移動
			battleToken.Add(BattleToken.effectMove_2(20, -2000.0f * flipEffect));

			//撃発音
			battleToken.Add(BattleToken.playSe(SoundManager.SE_ATTACK_RIFLE, 1.0f * flipEffect, -1.0f * flipEffect, 0.25f, 0.0f, SoundManager.PAN_PLAYTYPE.ONCE));

			//移動
			battleToken.Add(BattleToken.unitMove_1(attackUnitTags, (attackUnitX_F + 40.0f) * flipEffect, 0.5f));
		}else {

			//突合せ
			battleToken.Add(BattleToken.screenFadeOn(true));

			//技アニメ
			battleToken.Add(BattleToken.animePlay(18, attackUnitTags, true));

			//アニメ終了待ち
			battleToken.Add(BattleToken.waitAnime(attackUnitTags));

			//銃チャージ　待機
			battleToken.Add(BattleToken.animePlay(7, attackUnitTags, true));

			//アニメ終了待ち
			battleToken.Add(BattleToken.waitAnime(attackUnitTags));

			//チャージ音
			battleToken.Add(BattleToken.playSe(SoundManager.SE_ATTACK_RIFLE_CHARGE_2, 0.0f, 0.0f, 0.0f, 0.0f, SoundManager.PAN_PLAYTYPE.ONCE));
		
			//アニメ終了待ち
			battleToken.Add(BattleToken.waitAnime(attackUnitTags));

			//銃射撃
			if(_baseClassId == 1080) {

				// On the critical path the beam Ys are -66 for base class 1080 and -49 otherwise,
				// each one unit off from the normal shot.
				gunBeam_2(battleToken, attackUnitTags, 20, _attackWeaponEffectId, -133.0f * flipEffect, -66.0f, 10.0f, false);
			}else {
			
				gunBeam_2(battleToken, attackUnitTags, 20, _attackWeaponEffectId, -133.0f * flipEffect, -49.0f, 10.0f, false);
			}


			//移動
			battleToken.Add(BattleToken.effectMove_2(20, -2000.0f * flipEffect));

			//撃発音
			battleToken.Add(BattleToken.playSe(SoundManager.SE_ATTACK_RIFLE, 1.0f * flipEffect, -1.0f * flipEffect, 0.25f, 0.0f, SoundManager.PAN_PLAYTYPE.ONCE));

			//移動
			battleToken.Add(BattleToken.unitMove_1(attackUnitTags, (attackUnitX_F + 80.0f) * flipEffect, 0.5f));
		}


		//アニメ終了待ち
		battleToken.Add(BattleToken.waitAnime(attackUnitTags));

		//アニメーション　待機
		battleToken.Add(BattleToken.animePause(attackUnitTags));
	

		//盤外へ移動
		battleToken.Add(BattleToken.sceneChangeOut(attackUnitTags));

		//攻撃モーション内で終わらない可能性あるため、必ず同期する
		battleToken.Add(BattleToken.waitEffect());
		



		//背景切り替え
		battleToken.Add(BattleToken.changeBg());
	

		//背景速度
		battleToken.Add(BattleToken.backgroundSpeed(0.0f));
		

		//攻撃側オフ
		battleToken.Add(BattleToken.unitActive(attackUnitTags, false));

		//防御側オン
		battleToken.Add(BattleToken.unitActive(defenseUnitTags, true));

		//防御側座標移動
		battleToken.Add(BattleToken.unitPositionXY(defenseUnitTags, -defenseUnitX_2_F * xFlip, defenseUnitY_2_F));

		//防御待機モーション
		battleToken.Add(BattleToken.animePlay(0, defenseUnitTags, true));

		//弾演出待機位置移動
		battleToken.Add(BattleToken.effectPositionX(20, 467.0f * flipEffect));

		// After the background change, the beam in slot 20 is placed at X 467 (mirrored) and given
		// a move of 0, so it waits there until the later -2500 move sends it toward the defender.
		battleToken.Add(BattleToken.effectMove_2(20, 0.0f));


		//盤内へ移動
		battleToken.Add(BattleToken.sceneChangeIn(attackUnitTags));


		//攻撃モーション内で終わらない可能性あるため、必ず同期する
		battleToken.Add(BattleToken.waitEffect());
		



		//技効果表示
		battleToken.Add(BattleToken.drawSkillTriggerList(defenseUnitTags));


		//もやもや待ち
		battleToken.Add(BattleToken.waitTime(0.5f));



		// This relaunches the beam toward the defender once the skill list and the 0.5 s pause
		// have played. The 0.15 s wait then sets how long it flies before the miss or hit branch
		// shows the result.
		battleToken.Add(BattleToken.effectMove_2(20, -2500.0f * flipEffect));

		// The miss or hit branch must come after this wait so that the result appears as the beam
		// reaches the defender.
		battleToken.Add(BattleToken.waitTime(0.15f));

		//ミス
		if(_missFlag == true) {

			//画像表示
			battleToken.Add(BattleToken.drawMiss(defenseUnitTags));

			//sd_battle_miss
			battleToken.Add(BattleToken.playSe(SoundManager.SE_BATTLE_MISS, -1.0f * flipEffect, -1.0f * flipEffect, 0.0f, 0.0f, SoundManager.PAN_PLAYTYPE.ONCE));

			//ミスモーション
			battleToken.Add(BattleToken.animePlay(24, defenseUnitTags, true));

			//待機
			battleToken.Add(BattleToken.waitTime(0.4f));

		}else {


			//effectチラチラエフェクトかけないと良い感じにならない

			if(_criticalFlag == false) {
				//着弾
				hitEffect_1(battleToken, attackUnitTags, 30, _attackWeaponEffectId, -defenseUnitX_F * flipEffect, -67.0f, 10.0f, false);
			}else {
   
				//着弾				
				hitEffect_2(battleToken, attackUnitTags, 30, _attackWeaponEffectId, -defenseUnitX_F * flipEffect, -67.0f, 10.0f, false);
			}

			// On a hit, the beam in slot 20 is removed right after the impact effect is spawned in
			// slot 30. On a miss it is left in place, and the closing effectDestroyAll clears it.
			battleToken.Add(BattleToken.effectDestroy(20));


			//防御側
			
			//ボッの音
			effectSe(battleToken, _attackWeaponEffectId, _guardFlag, SoundManager.SE_IMPACT, -flipEffect * 0.8f, -flipEffect, 0.7f, 0.0f);

			//hp減衰
			battleToken.Add(BattleToken.hpGauge(defenseUnitTags, 1.0f));



			// The HP gauge token is added before this branch, so both guarded and unguarded hits
			// drain it with the value 1.0. Only the reaction differs between the two.
			if(_guardFlag == true) {
				
				battleToken.Add(BattleToken.animePlay(24, defenseUnitTags, true));

				// A guard reuses the miss motion 24 and adds the guard sound, the guard image,
				// effect 1000 and a short 40-unit push back from the defender's _2 X.
				battleToken.Add(BattleToken.playSe(SoundManager.SE_GUARD, -1.0f * flipEffect, -1.0f * flipEffect, 0.0f, 0.0f, SoundManager.PAN_PLAYTYPE.ONCE));


				//盾ガードの場合
				battleToken.Add(BattleToken.drawGuard(defenseUnitTags));

				//15フレーム
				battleToken.Add(BattleToken.effectCreate(defenseUnitTags, 12, 1000, 0.0f * flipEffect, -50.0f, 1.0f, false));

				//ガードしたので、[がたがた]
				battleToken.Add(BattleToken.unitMove_1(defenseUnitTags, (-defenseUnitX_2_F - 40.0f) * flipEffect, 0.2f));
			}else {


				//アニメーション　ぶきダメージ用　待機
				battleToken.Add(BattleToken.animePlay(8, defenseUnitTags, true));




				//結果
				battleToken.Add(BattleToken.unitBlow(defenseUnitTags, 100.0f, 0.33f, 1, 90.0f, _deadFlag));

				

				// The critical image and the vibration are added only on unguarded hits. A guarded
				// critical shows the guard reaction instead.
				if(_criticalFlag == true) {

					//画像表示
					battleToken.Add(BattleToken.drawCritical(defenseUnitTags));


					//バイブ開始
					battleToken.Add(BattleToken.vibrationStart(0.5f));
				}


				//画面揺れ
				battleToken.Add(BattleToken.screenShake(13.3333333333333f, 1.0f, 20));
			}

		}
		//効果音系の遅延調整
		battleToken.Add(BattleToken.waitTime(0.4f));


		//死亡処理
		if(_deadFlag == true) {

			// A defeated defender is paused and marked dead, so the status marker branch below is
			// skipped for it.
			battleToken.Add(BattleToken.animePause(defenseUnitTags));

			battleToken.Add(BattleToken.unitDead(defenseUnitTags));

			//待機
			battleToken.Add(BattleToken.waitTime(0.6f));
		}else {
			//バーン同時に発生させないようにする
			if (_guardFlag == true) {

				// The extra 0.8 s wait is added only for a guarded survivor, so the status marker
				// does not start while the guard effect is still playing.
				battleToken.Add(BattleToken.waitTime(0.8f));
			} 


			//通常送り
			battleToken.Add(BattleToken.animePlay(0, defenseUnitTags, true));

			//状態異常表示
			if(_abnormalStateId == DefineData.ABNORMAL_STATE_POISON) {
				
				//状態表記
				if (_criticalFlag == false) {
					// Poison, stun and dark markers are drawn in slot 100 at X -95 (mirrored) and
					// Y -60, whether or not the hit was critical. Any other status id draws no
					// marker.
					drawPoison(battleToken, defenseUnitTags, 100, -95.0f * flipEffect, -60.0f);
				} else {
					drawPoison(battleToken, defenseUnitTags, 100, -95.0f * flipEffect, -60.0f);
				}
			}else if(_abnormalStateId == DefineData.ABNORMAL_STATE_STAN) {
				
				//状態表記
				if (_criticalFlag == false) {
					drawStan(battleToken, defenseUnitTags, 100, -95.0f * flipEffect, -60.0f);
				} else {
					drawStan(battleToken, defenseUnitTags, 100, -95.0f * flipEffect, -60.0f);
				}
			}else if(_abnormalStateId == DefineData.ABNORMAL_STATE_DARK) {
			
				//状態表記
				if (_criticalFlag == false) {
					drawDark(battleToken, defenseUnitTags, 100, -95.0f * flipEffect, -60.0f);
				} else {
					drawDark(battleToken, defenseUnitTags, 100, -95.0f * flipEffect, -60.0f);
				}
			}
		}

		//アニメ終了待ち
		battleToken.Add(BattleToken.waitTime(0.8f));



		//fadeOff
		battleToken.Add(BattleToken.screenFadeOn(false));

		//画面演出終了待ち
		battleToken.Add(BattleToken.waitTime(0.8f));



		//描画の後処理　単発表示用
		battleToken.Add(BattleToken.effectDestroyAll());
	}

	/**
	 * 攻撃　重装　拳
	 */
	public static void attackHeavyArmorPunch(List<BattleToken> battleToken, int _attribute, bool _deadFlag, bool _missFlag, bool _criticalFlag, bool _guardFlag, int _abnormalStateId, int _attackWeaponEffectId) {



		//味方は+、敵は-X座標反転
		float flipFlag = 1.0f;
		// The punch script uses only flipEffect for mirroring, including when it places the
		// defender after the scene change.
		float flipEffect = 1.0f;

		if(_attribute == BattleUnitObject.ATTRIBUTE_ALLY) {


		}else if(_attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {

			flipFlag = -1.0f;
			flipEffect = -1.0f;
		}


		//攻撃側
		int attackUnitTags = _attribute;

		//防御側
		int defenseUnitTags = 1 - _attribute;


		//座標基本
		float attackUnitX_F = attackUnitX;
		float attackUnitY_F = attackUnitY;
		
		float defenseUnitX_F = defenseUnitX;
		float defenseUnitY_F = defenseUnitY;


		float attackUnitX_2_F = attackUnitX_2;
		float attackUnitY_2_F = attackUnitY_2;
		
		float defenseUnitX_2_F = defenseUnitX_2;
		float defenseUnitY_2_F = defenseUnitY_2;


		//敵だったらタグ反転
		if(_attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {

			attackUnitX_F = defenseUnitX;
			attackUnitY_F = defenseUnitY;
			
			defenseUnitX_F = attackUnitX;
			defenseUnitY_F = attackUnitY;

			attackUnitX_2_F = defenseUnitX_2;
			attackUnitY_2_F = defenseUnitY_2;
			
			defenseUnitX_2_F = attackUnitX_2;
			defenseUnitY_2_F = attackUnitY_2;
		}

		// The attacker first walks to its own X and waits 1.0 s. This is half the wait used before
		// the gun shot.
		battleToken.Add(BattleToken.unitMove_1(attackUnitTags, attackUnitX_F * flipEffect, 1.0f));


		//移動待ち
		battleToken.Add(BattleToken.waitTime(1.0f));



		//前進
		battleToken.Add(BattleToken.animePlay(17, attackUnitTags, true));
		

		//アニメ終了待ち
		battleToken.Add(BattleToken.waitAnime(attackUnitTags));



		//走行音
		battleToken.Add(BattleToken.playSe(SoundManager.SE_HEAVYARMOR_BATTLEWALK, 1.0f * flipEffect, 1.0f * flipEffect * -0.6f, 0.6f, 0.0f, SoundManager.PAN_PLAYTYPE.ONCE));


		//待機
		battleToken.Add(BattleToken.animePlay(13, attackUnitTags, true));


		//背景速度
		battleToken.Add(BattleToken.backgroundSpeed(4.0f * flipEffect));


		// While the charge plays, the background scrolls at 4 (mirrored). It is reset to 0 right
		// after the background change.
		battleToken.Add(BattleToken.waitTime(0.6f));


		//攻撃　移動
		battleToken.Add(BattleToken.unitMove_2(attackUnitTags, -1200.0f * flipEffect));


		//待機　モーションの場面転換可能場所まで待機
		battleToken.Add(BattleToken.waitTime(0.8f));



	
		//シーンチェンジ　アウト
		battleToken.Add(BattleToken.sceneChangeOut(attackUnitTags));

		//攻撝物と同期用待機
		battleToken.Add(BattleToken.waitEffect());
	


		//背景切り替え
		battleToken.Add(BattleToken.changeBg());
	

		//背景速度
		battleToken.Add(BattleToken.backgroundSpeed(0.0f));



		//攻撃側座標をもどす
		battleToken.Add(BattleToken.unitMove_2(attackUnitTags, 0.0f * flipEffect));

		//防御側オン
		battleToken.Add(BattleToken.unitActive(defenseUnitTags, true));

		//防御側座標移動
		battleToken.Add(BattleToken.unitPositionXY(defenseUnitTags, -defenseUnitX_2_F * flipEffect, defenseUnitY_2_F));

		//防御待機モーション
		battleToken.Add(BattleToken.animePlay(0, defenseUnitTags, true));


		//シーンチェンジ　イン
		battleToken.Add(BattleToken.sceneChangeIn(attackUnitTags));
			
		//盤内演出の終了を待つ
		battleToken.Add(BattleToken.waitEffect());



		//技効果表示
		battleToken.Add(BattleToken.drawSkillTriggerList(defenseUnitTags));

		//アクティブシャドウを非表示にする
		battleToken.Add(BattleToken.setActiveShadow(attackUnitTags, false));

	
	

		//場外へ
		battleToken.Add(BattleToken.unitPositionXY(attackUnitTags, 120.0f * flipEffect, attackUnitY_F));

		//攻撃
		battleToken.Add(BattleToken.animePlay(1, attackUnitTags, true));

		//アニメ終了待ち
		battleToken.Add(BattleToken.waitAnime(attackUnitTags));



		//前へ
		battleToken.Add(BattleToken.unitMove_2(attackUnitTags, -1000.0f * flipEffect));


		//アニメ終了待ち
		battleToken.Add(BattleToken.waitAnime(attackUnitTags));


		//後ろへ
		//移動待機
		battleToken.Add(BattleToken.unitMove_2(attackUnitTags, 0.0f * flipEffect));


		//もとのいちへ
		battleToken.Add(BattleToken.unitMove_1(attackUnitTags, 60.0f * flipEffect, 0.6f));


		//ミス
		if(_missFlag == true) {

			//画像表示
			battleToken.Add(BattleToken.drawMiss(defenseUnitTags));

			//sd_battle_miss
			battleToken.Add(BattleToken.playSe(SoundManager.SE_BATTLE_MISS, -flipEffect, -flipEffect, 0.0f, 0.0f, SoundManager.PAN_PLAYTYPE.ONCE));

			//ミスモーション
			battleToken.Add(BattleToken.animePlay(24, defenseUnitTags, true));

			//待機
			battleToken.Add(BattleToken.waitTime(0.4f));

			//ラスト画面へ
			//ミスモーション待機にもどす
			battleToken.Add(BattleToken.animePlay(0, defenseUnitTags, true));

			//攻撃モーション終了待ち
			battleToken.Add(BattleToken.waitAnime(attackUnitTags));

			//アタック通常にもどす
			battleToken.Add(BattleToken.animePlay(2, attackUnitTags, true));
		}else{

			// On every non-miss, the first punch shakes the screen with strength 20 and spawns
			// impact slot 30 at the attacker's Y + 20. This happens before the guard check, so
			// guarded punches show it too.
			battleToken.Add(BattleToken.screenShake(20.0f, 0.3f, 4));



			// The impact effect uses slot 30 here. The critical second punch uses slot 31 at Y +
			// 30, so both impacts can be on screen until the closing effectDestroyAll.
			roguHitEffect_1(battleToken, attackUnitTags, 30, _attackWeaponEffectId, 0.0f * flipEffect, attackUnitY_F + 20.0f, 2.0f, false);


			// On a guarded critical, the guard image is held back for the second punch, so it
			// appears only once.
			if(_guardFlag == true) {

				//ガードモーション
				battleToken.Add(BattleToken.animePlay(24, defenseUnitTags, true));

				battleToken.Add(BattleToken.playSe(SoundManager.SE_GUARD, -1.0f * flipEffect, -1.0f * flipEffect, 0.0f, 0.0f, SoundManager.PAN_PLAYTYPE.ONCE));

				//画像表示
				if(_criticalFlag == false) {
					battleToken.Add(BattleToken.drawGuard(defenseUnitTags));
				}


				//15フレーム
				battleToken.Add(BattleToken.effectCreate(defenseUnitTags, 12, 1000, 0.0f * flipEffect, -50.0f, 1.0f, false));

				//ガードしたので、[がたがた]
				battleToken.Add(BattleToken.unitMove_1(defenseUnitTags, (-defenseUnitX_2_F - 40.0f) * flipEffect, 0.2f));


				//ガードモーション用待機
				battleToken.Add(BattleToken.waitTime(0.5f));

				//待機モーションにもどす
				battleToken.Add(BattleToken.animePlay(0, defenseUnitTags, true));
			}else{

				//アニメーション　ぶきダメージ用　待機
				battleToken.Add(BattleToken.animePlay(8, defenseUnitTags, true));

				// Unguarded punches always pass false as the dead flag to unitBlow. A kill is
				// shown later through drawDead, after all HP steps have been added.
				battleToken.Add(BattleToken.playSe(SoundManager.SE_HEAVYARMOR_PUNCH, -flipEffect * 0.8f, -flipEffect * 0.8f, 0.0f, 0.0f, SoundManager.PAN_PLAYTYPE.ONCE));


				battleToken.Add(BattleToken.unitBlow(defenseUnitTags, 40.0f, 0.25f, 1, 80.0f, false));
				

				//演出psのる
				battleToken.Add(BattleToken.waitTime(0.1f));
				
				// This uses the shorter effectSe call, without the explicit impact sound and pan
				// values that the gun attack passes.
				effectSe(battleToken, _attackWeaponEffectId, _guardFlag);
			}



			//hp減衰
			if (_criticalFlag == false) {

				battleToken.Add(BattleToken.hpGauge(defenseUnitTags, 1.0f));
			}else {
				
				// A critical splits the gauge into two 0.5 steps, one per punch. The second step
				// is added after the second punch, guarded or not.
				battleToken.Add(BattleToken.hpGauge(defenseUnitTags, 0.5f));

				//冒頭アニメ待ち
				battleToken.Add(BattleToken.waitAnime(attackUnitTags));

				//打撃モーション
				battleToken.Add(BattleToken.animePlay(3, attackUnitTags, true));



				//画面遷移
				battleToken.Add(BattleToken.screenFadeOn(true));



				//攻撃モーション用待機
				battleToken.Add(BattleToken.waitAnime(attackUnitTags));


				//前へ
				battleToken.Add(BattleToken.unitMove_2(attackUnitTags, -1000.0f * flipEffect));
				
				
				//アニメ終了待ち
				battleToken.Add(BattleToken.waitAnime(attackUnitTags));
				
				
				//後ろへ
				//移動待機
				battleToken.Add(BattleToken.unitMove_2(attackUnitTags, 0.0f * flipEffect));
				
				
				//もとのいちへ
				battleToken.Add(BattleToken.unitMove_1(attackUnitTags, 60.0f * flipEffect, 0.6f));

				//衝撃
				battleToken.Add(BattleToken.screenShake(40.0f, 0.3f, 4));

				// The second punch of a critical repeats the lunge and return. It shakes at twice
				// the strength (40) and places its impact 10 units higher than the first.
				roguHitEffect_1(battleToken, attackUnitTags, 31, _attackWeaponEffectId, 0.0f * flipEffect, attackUnitY_F + 30.0f, 2.0f, false);


				// A guarded second punch uses effect 1001 at X -40 and pushes the defender back 80
				// units, twice the first guard push.
				if(_guardFlag == true) {

					//ひるみ
					battleToken.Add(BattleToken.animePlay(24, defenseUnitTags, true));

					battleToken.Add(BattleToken.playSe(SoundManager.SE_GUARD, -flipEffect, -flipEffect, 0.0f, 0.0f, SoundManager.PAN_PLAYTYPE.ONCE));

					//画像表示
					battleToken.Add(BattleToken.drawGuard(defenseUnitTags));

					//自分にこうかが出てる
					battleToken.Add(BattleToken.effectCreate(defenseUnitTags, 12, 1001, -40.0f * flipEffect, -50.0f, 1.0f, false));


					//ガードしたので、[がたがた]
					battleToken.Add(BattleToken.unitMove_1(defenseUnitTags, (-defenseUnitX_2_F - 80.0f) * flipEffect, 0.2f));

					// Second half of the critical damage on a guarded second punch.
					battleToken.Add(BattleToken.hpGauge(defenseUnitTags, 0.5f));



					//ガードモーション用待機
					battleToken.Add(BattleToken.waitTime(0.4f));

					//待機モーションにもどす
					battleToken.Add(BattleToken.animePlay(0, defenseUnitTags, true));
				}else {
				

					// An unguarded second punch throws the defender harder than the first:
					// unitBlow(90, 0.32, 3, 140) against (40, 0.25, 1, 80).
					battleToken.Add(BattleToken.animePlay(8, defenseUnitTags, true));




					//画像表示
					battleToken.Add(BattleToken.drawCritical(defenseUnitTags));

					battleToken.Add(BattleToken.playSe(SoundManager.SE_HEAVYARMOR_PUNCH_CRITICAL, 0.7f * flipEffect, -flipEffect, 0.6f, 0.0f, SoundManager.PAN_PLAYTYPE.ONCE));

					
					battleToken.Add(BattleToken.unitBlow(defenseUnitTags, 90.0f, 0.32f, 3, 140.0f, false));
				

					battleToken.Add(BattleToken.hpGauge(defenseUnitTags, 0.5f));

					//バイブ開始
					battleToken.Add(BattleToken.vibrationStart(0.5f));

					//演出psのる
					battleToken.Add(BattleToken.waitTime(0.1f));
					
					effectSe(battleToken, _attackWeaponEffectId, _guardFlag);
				}
			}



			//死亡処理
			if(_deadFlag == true) {
				// Death is drawn only after both halves of a critical have reached the gauge. The
				// 0.2 s wait then separates it from the attacker's return walk.
				drawDead(battleToken, defenseUnitTags, 0.2f);

				//待機
				battleToken.Add(BattleToken.waitTime(0.2f));
			
			}else {

				//状態異常表示
				if(_abnormalStateId == DefineData.ABNORMAL_STATE_POISON) {

					//待機　
					battleToken.Add(BattleToken.waitTime(0.2f));
					
					//状態表記
					if(_criticalFlag == false) {
						// Status markers sit at X -80 after a normal punch and at -220 after a
						// critical, each preceded by a 0.2 s wait.
						drawPoison(battleToken, defenseUnitTags, 100, -80.0f * flipEffect, -60.0f);
					}else {
						drawPoison(battleToken, defenseUnitTags, 100, -220.0f * flipEffect, -60.0f);
					}
				}else if(_abnormalStateId == DefineData.ABNORMAL_STATE_STAN) {

					//待機　
					battleToken.Add(BattleToken.waitTime(0.2f));
					
					//状態表記
					if(_criticalFlag == false) {
						drawStan(battleToken, defenseUnitTags, 100, -80.0f * flipEffect, -60.0f);
					}else {
						drawStan(battleToken, defenseUnitTags, 100, -220.0f * flipEffect, -60.0f);
					}
				}else if(_abnormalStateId == DefineData.ABNORMAL_STATE_DARK) {

					//待機　
					battleToken.Add(BattleToken.waitTime(0.2f));
					
					//状態表記
					if(_criticalFlag == false) {
						drawDark(battleToken, defenseUnitTags, 100, -80.0f * flipEffect, -60.0f);
					}else {
						drawDark(battleToken, defenseUnitTags, 100, -220.0f * flipEffect, -60.0f);
					}
				}
			}

			battleToken.Add(BattleToken.waitAnime(attackUnitTags));


			// The return walk sound uses the pans of the approach sound with their signs reversed:
			// -1 and +0.6 instead of +1 and -0.6 (before mirroring).
			battleToken.Add(BattleToken.playSe(SoundManager.SE_HEAVYARMOR_BATTLEWALK, -flipEffect, 1.0f * flipEffect * 0.6f, 0.6f, 0.0f, SoundManager.PAN_PLAYTYPE.ONCE));

			// The attacker's closing animation is 2 after a normal hit, the same one used after a
			// miss, and 4 after a critical.
			if(_criticalFlag == false) {
				//ミスモーションと同じ物を使用する
				battleToken.Add(BattleToken.animePlay(2, attackUnitTags, true));
			}else {

				battleToken.Add(BattleToken.animePlay(4, attackUnitTags, true));
			}
		}


		//攻撃モーション終了待ち
		battleToken.Add(BattleToken.waitAnime(attackUnitTags));

		//アニメ終了待ち
		battleToken.Add(BattleToken.waitTime(0.8f));
	
	
		//もし必殺技だったら暗転をおとす
		if(_criticalFlag == true) {
			// Only the critical path turned the fade on in this method, so only that path turns it
			// off. The normal and miss paths never darkened the screen.
			battleToken.Add(BattleToken.screenFadeOn(false));
		}

		//画面演出終了待ち
		battleToken.Add(BattleToken.waitTime(0.6f));

	
		// All effects are cleared before the attacker is moved out to X 600 (mirrored) and its
		// shadow, hidden before the first punch, is shown again.
		battleToken.Add(BattleToken.effectDestroyAll());



		//攻撃側場外へ変更
		battleToken.Add(BattleToken.unitPositionXY(attackUnitTags, 600.0f * flipEffect, attackUnitY_F));

		//攻撃側影表示
		battleToken.Add(BattleToken.setActiveShadow(attackUnitTags, true));
	}

	/**
	 * 攻撃　カーバンクル
	 */
	public static void attackCarbuncle(List<BattleToken> battleToken, int _attribute, bool _deadFlag, bool _missFlag, bool _criticalFlag, bool _guardFlag, int _abnormalStateId, int _attackWeaponEffectId) {


		//味方は+、敵は-X座標反転
		float flipFlag = 1.0f;
		// Only flipEffect is read below. It mirrors the move target, the magic circle X and every
		// sound pan.
		float flipEffect = 1.0f;

		if(_attribute == BattleUnitObject.ATTRIBUTE_ALLY) {


		}else if(_attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {

			flipFlag = -1.0f;
			flipEffect = -1.0f;
		}


		//攻撃側
		int attackUnitTags = _attribute;

		//防御側
		int defenseUnitTags = 1 - _attribute;


		//座標基本
		float attackUnitX_F = attackUnitX;
		float attackUnitY_F = attackUnitY;
		
		float defenseUnitX_F = defenseUnitX;
		float defenseUnitY_F = defenseUnitY;


		float attackUnitX_2_F = attackUnitX_2;
		float attackUnitY_2_F = attackUnitY_2;
		
		float defenseUnitX_2_F = defenseUnitX_2;
		float defenseUnitY_2_F = defenseUnitY_2;


		//敵だったらタグ反転
		if(_attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {

			attackUnitX_F = defenseUnitX;
			attackUnitY_F = defenseUnitY;
			
			defenseUnitX_F = attackUnitX;
			defenseUnitY_F = attackUnitY;

			attackUnitX_2_F = defenseUnitX_2;
			attackUnitY_2_F = defenseUnitY_2;
			
			defenseUnitX_2_F = attackUnitX_2;
			defenseUnitY_2_F = attackUnitY_2;
		}

		// The summon prelude walks the attacker to its X, waits 1.4 s and starts the looping magic
		// sound before the screen darkens.
		battleToken.Add(BattleToken.unitMove_1(attackUnitTags, attackUnitX_F * flipEffect, 1.0f));


		//移動待ち
		battleToken.Add(BattleToken.waitTime(1.4f));



		//MP増幅の音
		battleToken.Add(BattleToken.playSe(SoundManager.SE_MAGIC01, 1.0f * flipEffect, -1.0f * flipEffect, 0.18f, 0.0f, SoundManager.PAN_PLAYTYPE.LOOP_BACK));


		// This 0.2 s gap lets the looping sound start before the fade is added.
		battleToken.Add(BattleToken.waitTime(0.2f));


		//暗幕
		battleToken.Add(BattleToken.screenFadeOn(true));






		//通常演出
		if(_criticalFlag == false) {

			//味方プレイヤーの召喚モーション
			battleToken.Add(BattleToken.animePlay(1, attackUnitTags, true));

	
			//生成魔方陣上昇待ち
			battleToken.Add(BattleToken.waitTime(1.6f));



			//召喚音
			battleToken.Add(BattleToken.playSe(SoundManager.SE_SYUWA_2, 0.8f * flipEffect, -0.8f * flipEffect, 0.4f, 0.1f, SoundManager.PAN_PLAYTYPE.ONCE));
		

			//プレイヤーアニメ終了待ち
			battleToken.Add(BattleToken.waitAnime(attackUnitTags));
		}else {

			//ひっさつわざ

			//演出モーション
			battleToken.Add(BattleToken.animePlay(3, attackUnitTags, true));

			//貯めモーション終了も待ち
			battleToken.Add(BattleToken.waitAnime(attackUnitTags));

			//アニメーション　待機
			battleToken.Add(BattleToken.animePause(attackUnitTags));


			//魔方陣生成
			battleToken.Add(BattleToken.effectCreate(attackUnitTags, 0, 30, -40.0f * flipEffect, attackUnitY_F - 8.0f, 2.0f, false));
		
			//効果音
			battleToken.Add(BattleToken.playSe(SoundManager.SE_PIKAN, 0.8f * flipEffect, 0.8f * flipEffect, 0.0f, 0.0f, SoundManager.PAN_PLAYTYPE.ONCE));


			//魔方陣出現待ち
			battleToken.Add(BattleToken.waitTime(0.6f));
		


			//召喚アニメーション
			battleToken.Add(BattleToken.animeResume(attackUnitTags));

			//召喚モーション終了待ち
			battleToken.Add(BattleToken.waitTime(0.6f));

	
			//召喚音
			battleToken.Add(BattleToken.playSe(SoundManager.SE_SYUWA_2, 0.8f * flipEffect, -0.8f * flipEffect, 0.4f, 0.1f, SoundManager.PAN_PLAYTYPE.ONCE));
			
		

			//プレイヤーアニメ終了待ち
			battleToken.Add(BattleToken.waitAnime(attackUnitTags));
		}




		// The dead, miss, guard, status and weapon-effect arguments are not used in this method
		// and reach the output only through attackMagic. Its tokens are appended after the summon
		// prelude, with _attribute passed as is, so attackMagic works out its own mirroring.
		attackMagic(battleToken, _attribute, _deadFlag, _missFlag, _criticalFlag, _guardFlag, _abnormalStateId, _attackWeaponEffectId);
	}

	/**
	 * 攻撃　レイス
	 */
	public static void attackReiss(List<BattleToken> battleToken, int _attribute, bool _deadFlag, bool _missFlag, bool _criticalFlag, bool _guardFlag, int _abnormalStateId, int _attackWeaponEffectId) {


		//味方は+、敵は-X座標反転
		float flipFlag = 1.0f;
		// The mirroring works as in the Carbuncle summon. Only flipEffect is read below.
		float flipEffect = 1.0f;

		if(_attribute == BattleUnitObject.ATTRIBUTE_ALLY) {


		}else if(_attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {

			flipFlag = -1.0f;
			flipEffect = -1.0f;
		}


		//攻撃側
		int attackUnitTags = _attribute;

		//防御側
		int defenseUnitTags = 1 - _attribute;


		//座標基本
		float attackUnitX_F = attackUnitX;
		float attackUnitY_F = attackUnitY;
		
		float defenseUnitX_F = defenseUnitX;
		float defenseUnitY_F = defenseUnitY;


		float attackUnitX_2_F = attackUnitX_2;
		float attackUnitY_2_F = attackUnitY_2;
		
		float defenseUnitX_2_F = defenseUnitX_2;
		float defenseUnitY_2_F = defenseUnitY_2;


		//敵だったらタグ反転
		if(_attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {

			attackUnitX_F = defenseUnitX;
			attackUnitY_F = defenseUnitY;
			
			defenseUnitX_F = attackUnitX;
			defenseUnitY_F = attackUnitY;

			attackUnitX_2_F = defenseUnitX_2;
			attackUnitY_2_F = defenseUnitY_2;
			
			defenseUnitX_2_F = attackUnitX_2;
			defenseUnitY_2_F = attackUnitY_2;
		}

		// Unlike Carbuncle, Reiss waits 2.0 s after its move and plays the charge animation 23
		// with its own sound before the screen darkens.
		battleToken.Add(BattleToken.unitMove_1(attackUnitTags, attackUnitX_F * flipEffect, 1.0f));


		//移動待ち
		battleToken.Add(BattleToken.waitTime(2.0f));



		//MP増幅の動作
		battleToken.Add(BattleToken.animePlay(23, attackUnitTags, true));

		//魔法砲弾の待機モーション
		battleToken.Add(BattleToken.waitAnime(attackUnitTags));


		//MP増幅の音
		battleToken.Add(BattleToken.playSe(SoundManager.SE_MAGIC00, 0.9f * flipEffect, 0.9f * flipEffect, 0.0f, 0.0f, SoundManager.PAN_PLAYTYPE.ONCE));
		
		//魔法砲弾の待機モーション
		battleToken.Add(BattleToken.waitAnime(attackUnitTags));



		//暗幕
		battleToken.Add(BattleToken.screenFadeOn(true));

		//通常演出
		if(_criticalFlag == false) {
			//生成魔方陣上昇
			battleToken.Add(BattleToken.animePlay(1, attackUnitTags, true));

			//生成魔方陣上昇音
			battleToken.Add(BattleToken.playSe(SoundManager.SE_MAGIC01, 1.0f * flipEffect, -1.0f * flipEffect, 0.18f, 0.0f, SoundManager.PAN_PLAYTYPE.LOOP_BACK));
			
			//生成魔方陣上昇待ち
			battleToken.Add(BattleToken.waitTime(1.6f));



			//召喚音
			battleToken.Add(BattleToken.playSe(SoundManager.SE_SYUWA_2, 0.8f * flipEffect, -0.8f * flipEffect, 0.4f, 0.1f, SoundManager.PAN_PLAYTYPE.ONCE));
			
		

			//プレイヤーアニメ終了待ち
			battleToken.Add(BattleToken.waitAnime(attackUnitTags));

		}else {

			//ひっさつわざ


			//魔方陣生成
			battleToken.Add(BattleToken.animePlay(3, attackUnitTags, true));

			// On the critical path the looping magic sound starts with animation 3. The circle is
			// created only after that animation finishes.
			battleToken.Add(BattleToken.playSe(SoundManager.SE_MAGIC01, 1.0f * flipEffect, -1.0f * flipEffect, 0.18f, 0.0f, SoundManager.PAN_PLAYTYPE.LOOP_BACK));
			



			battleToken.Add(BattleToken.waitAnime(attackUnitTags));

			// The circle is placed at X -53 (mirrored) and Y + 67 from the attacker. Carbuncle
			// uses -40 and Y - 8. Reiss waits 0.3 s for it and does not use the pause and resume
			// that Carbuncle uses.
			battleToken.Add(BattleToken.effectCreate(attackUnitTags, 0, 30, -53.0f * flipEffect, attackUnitY_F + 67.0f, 2.0f, false));

			//効果音
			battleToken.Add(BattleToken.playSe(SoundManager.SE_PIKAN, 0.8f * flipEffect, 0.8f * flipEffect, 0.0f, 0.0f, SoundManager.PAN_PLAYTYPE.ONCE));


			//魔方陣出現待ち
			battleToken.Add(BattleToken.waitTime(0.3f));
		


			//召喚音
			battleToken.Add(BattleToken.playSe(SoundManager.SE_SYUWA_2, 0.8f * flipEffect, -0.8f * flipEffect, 0.4f, 0.1f, SoundManager.PAN_PLAYTYPE.ONCE));
			
		

			//プレイヤーアニメ終了待ち
			battleToken.Add(BattleToken.waitAnime(attackUnitTags));
		}





		// As with Carbuncle, attackMagic receives the unchanged arguments and appends the rest of
		// the attack after this prelude.
		attackMagic(battleToken, _attribute, _deadFlag, _missFlag, _criticalFlag, _guardFlag, _abnormalStateId, _attackWeaponEffectId);
	}

}
