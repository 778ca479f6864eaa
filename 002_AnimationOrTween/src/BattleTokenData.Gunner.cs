/*
 * Builds the gunner's ranged attack cutscene by appending BattleToken steps, in playback order, to
 * the caller's list. It mirrors positions and directions for whichever side attacks, then queues
 * the charge and shot on the attacker's screen. It switches the scene to the defender, then queues
 * a miss, guard, normal or critical hit reaction, followed by death or survival with an optional
 * status effect, and ends with a fade and cleanup. Effect slot 21 is handed to the beam helper and
 * then moved, repositioned and destroyed by that id in later tokens.
 */
using UnityEngine;
using System.Collections.Generic;

/**
* バトルトークンデータ
*/
public partial class BattleTokenData  {
	//attackGunner
	public static void attackGunner(List<BattleToken> battleToken,
	int _attribute,
	bool _deadFlag,
	bool _missFlag,
	bool _criticalFlag,
	bool _guardFlag,
	int _abnormalStateId,
	int _attackWeaponEffectId){

		// Horizontal sign factors: an ally keeps 1 and an enemy uses -1, so every x offset
		// mirrors. For example, an enemy attacker turns -133 * dx into 133.
		float dx = 1;
		float di = 1;

		if(_attribute == BattleUnitObject.ATTRIBUTE_ALLY){
		}else if(_attribute == BattleUnitObject.ATTRIBUTE_ENEMY){
			dx = -1;
			di = -1;
		}

		int attackAttribute = _attribute;
		// This assumes the two attributes are encoded as 0 and 1, so the subtraction always yields
		// the opposite side.
		int defenseAttribute = 1 - _attribute;
	
		//ユニット位置設定
		float attackUnitX_ = attackUnitX;
		float attackUnitY_ = attackUnitY;
		float defenseUnitX_ = defenseUnitX;
		float defenseUnitY_ = defenseUnitY;
		float attackUnitX_2_ = attackUnitX_2;
		float attackUnitY_2_ = attackUnitY_2;
		float defenseUnitX_2_ = defenseUnitX_2;
		float defenseUnitY_2_ = defenseUnitY_2;
		// When the enemy attacks, the shared static positions are swapped, so the underscored
		// locals always mean attacker and defender rather than left and right.
		if(_attribute == BattleUnitObject.ATTRIBUTE_ENEMY){
			attackUnitX_ = defenseUnitX;
			attackUnitY_ = defenseUnitY;
			defenseUnitX_ = attackUnitX;
			defenseUnitY_ = attackUnitY;
			attackUnitX_2_ = defenseUnitX_2;
			attackUnitY_2_ = defenseUnitY_2;
			defenseUnitX_2_ = attackUnitX_2;
			defenseUnitY_2_ = attackUnitY_2;
		}

		//移動
		battleToken.Add(BattleToken.unitMove_1(attackAttribute,attackUnitX_ * dx , 1));
		battleToken.Add(BattleToken.waitTime(2));

		//　背景opはフェードインしない
		bool forbidBackground_fadeIn_ = true;
		if(_attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_POISON){
			forbidBackground_fadeIn_ = false;
		}

		// The critical branch plays animation 3 and pauses it for a flash effect and a 0.6s hold
		// before resuming. It then uses gunBeam_2 and steps back 80 instead of 40.
		if(!_criticalFlag){
		//通常時の攻撃
			//パース
			battleToken.Add(BattleToken.screenFadeOn(true,0));//画面を暗くする
			battleToken.Add(BattleToken.animePlay(1,attackAttribute,true));
			battleToken.Add(BattleToken.waitAnime(attackAttribute));
			battleToken.Add(BattleToken.playSe(SoundManager.SE_ATTACK_RIFLE_CHARGE,0,0,0,0,SoundManager.PAN_PLAYTYPE.ONCE));
			battleToken.Add(BattleToken.waitAnime(attackAttribute));
			//攻撃
			gunBeam_1(battleToken,attackAttribute,21 ,_attackWeaponEffectId , - 133 * dx, - 67,10,false);
			// Sends the beam in slot 21 far off the attacker's screen in the facing direction.
			battleToken.Add(BattleToken.effectMove_2(21,-2000 * dx));
			battleToken.Add(BattleToken.playSe(SoundManager.SE_ATTACK_RIFLE,dx,-dx,0.25F,0,SoundManager.PAN_PLAYTYPE.ONCE));
			//バック
			battleToken.Add(BattleToken.unitMove_1(attackAttribute,(attackUnitX_+40) * dx , 0.5F));
		}else{
			//クリティカル時の攻撃
			//パース
			battleToken.Add(BattleToken.screenFadeOn(true,0));//画面を暗くする
			battleToken.Add(BattleToken.animePlay(3,attackAttribute,true));
			battleToken.Add(BattleToken.waitAnime(attackAttribute));
			battleToken.Add(BattleToken.animePause(attackAttribute));
			battleToken.Add(BattleToken.effectCreate(attackAttribute,0,20, - 57 * dx , - 64 ,0.6F,false,1,2));
			battleToken.Add(BattleToken.playSe(SoundManager.SE_PIKAN,dx * 0.8F,dx * 0.8F,0,0,SoundManager.PAN_PLAYTYPE.ONCE));
			battleToken.Add(BattleToken.waitTime(0.6F));
			battleToken.Add(BattleToken.animeResume(attackAttribute));
			battleToken.Add(BattleToken.playSe(SoundManager.SE_ATTACK_RIFLE_CHARGE_2,0,0,0,0,SoundManager.PAN_PLAYTYPE.ONCE));
			battleToken.Add(BattleToken.waitAnime(attackAttribute));
			//攻撃
			gunBeam_2(battleToken,attackAttribute,21 ,_attackWeaponEffectId , - 133 * dx, - 67,10,false);
			battleToken.Add(BattleToken.effectMove_2(21,-2000 * dx));
			battleToken.Add(BattleToken.playSe(SoundManager.SE_ATTACK_RIFLE,dx,-dx,0.25F,0,SoundManager.PAN_PLAYTYPE.ONCE));
			//バック
			battleToken.Add(BattleToken.unitMove_1(attackAttribute,(attackUnitX_+80) * dx , 0.5F));
		}
		// Waits for the recoil animation, then freezes the attacker before the scene change hides
		// it.
		battleToken.Add(BattleToken.waitAnime(attackAttribute));
		battleToken.Add(BattleToken.animePause(attackAttribute));

		//シーン暗転
		battleToken.Add(BattleToken.sceneChangeOut(attackAttribute));
		battleToken.Add(BattleToken.waitEffect());
		// Once the scene is dark, the beam is placed at 467 * dx on the defender's screen so it
		// can re-enter from that side.
		battleToken.Add(BattleToken.effectPositionX(21, 467 * dx));// 射撃エフェクトの位置変更
		battleToken.Add(BattleToken.effectMove_2(21,0));
		//背景変更
		battleToken.Add(BattleToken.changeBg());
		battleToken.Add(BattleToken.backgroundSpeed(0));
		//立ち位置切替
		battleToken.Add(BattleToken.unitActive(attackAttribute,false));//攻撃側非表示
		battleToken.Add(BattleToken.unitActive(defenseAttribute,true));//守側表示
		// The defender uses the second-screen coordinates, with x negated and mirrored by di.
		battleToken.Add(BattleToken.unitPositionXY(defenseAttribute,-defenseUnitX_2_ * di,defenseUnitY_2_));//守側移動
		//なぎ払いアニメ――背景・ユニット表示
		battleToken.Add(BattleToken.animePlay(0,defenseAttribute,true));
		//パース
		if(!forbidBackground_fadeIn_){
			battleToken.Add(BattleToken.screenFadeOn(false,0));
		}
		battleToken.Add(BattleToken.sceneChangeIn(attackAttribute));
		battleToken.Add(BattleToken.waitEffect());
		battleToken.Add(BattleToken.drawSkillTriggerList(defenseAttribute));
		battleToken.Add(BattleToken.waitTime(0.5F));
		// Launches the beam across the defender's screen; the following 0.15s wait is the travel
		// time before the hit or miss is shown.
		battleToken.Add(BattleToken.effectMove_2(21,-2500 * dx));
		battleToken.Add(BattleToken.waitTime(0.15F));

		// On a miss, slot 21 is not destroyed here; it stays until effectDestroyAll at the end.
		if(_missFlag){
		//回避
			battleToken.Add(BattleToken.drawMiss(defenseAttribute));
			battleToken.Add(BattleToken.playSe(SoundManager.SE_BATTLE_MISS,-dx,-dx,0,0,SoundManager.PAN_PLAYTYPE.ONCE));
			battleToken.Add(BattleToken.animePlay(24,defenseAttribute,true));
		}else{
		//命中
			if(!_criticalFlag){
			//通常打撃
				hitEffect_1(battleToken,attackAttribute,30,_attackWeaponEffectId , - ( defenseUnitX_ - 40) * dx, - 67,10,false);
				effectSe(battleToken,_attackWeaponEffectId,_guardFlag,SoundManager.SE_IMPACT_NORMAL,-dx * 0.8F,-dx,0.7F,0);
			}else{
			//クリティカル
				hitEffect_2(battleToken,attackAttribute,30,_attackWeaponEffectId , - ( defenseUnitX_ - 40) * dx, - 67,10,false);
				effectSe(battleToken,_attackWeaponEffectId,_guardFlag,SoundManager.SE_IMPACT_CRITICAL,-dx * 0.8F,-dx,0.7F,0);
			}
			battleToken.Add(BattleToken.waitTime(0.01F));
			// The beam is removed 0.01s after the impact effect starts, so the two barely overlap.
			battleToken.Add(BattleToken.effectDestroy(21));
			//HPゲージ減少
			battleToken.Add(BattleToken.hpGauge(defenseAttribute,1));
			//防御効果
			if(_guardFlag){
			//ガード時
				battleToken.Add(BattleToken.animePlay(24,defenseAttribute,true));//後側に防御アニメーション
				battleToken.Add(BattleToken.playSe(SoundManager.SE_GUARD,-dx,-dx,0,0,SoundManager.PAN_PLAYTYPE.ONCE));
				battleToken.Add(BattleToken.drawGuard(defenseAttribute));
				battleToken.Add(BattleToken.effectCreate(defenseAttribute,12,1000, 0  * dx ,  - 50 ,1,false,1,2));//エフェクト――後側にエフェクト
				// A guard only nudges the defender back 40 units in 0.2s instead of the blow
				// animation.
				battleToken.Add(BattleToken.unitMove_1(defenseAttribute,( -defenseUnitX_2_ - 40 ) * dx,0.2F));
			}else{
				//ガードしていない
				battleToken.Add(BattleToken.animePlay(8,defenseAttribute,true));
				battleToken.Add(BattleToken.unitBlow(defenseAttribute,100,0.33F,1,90,false));//後側に吹っ飛ばしアニメーション
				if(_criticalFlag){
					//クリティカルの演出
					battleToken.Add(BattleToken.drawCritical(defenseAttribute));
					battleToken.Add(BattleToken.vibrationStart(0.5F));
				}else{
				}
				// Shake strength is 4 * 60 / 18 ≈ 13.33, computed in float because of the 18F.
				battleToken.Add(BattleToken.screenShake(4 * 60 /18F ,1,20));
			}

		}
		battleToken.Add(BattleToken.waitTime(0.1F));

		if(_deadFlag){
		//死亡
			drawDead(battleToken,defenseAttribute,0.6F);
			//演出完了を待機
			battleToken.Add(BattleToken.waitTime(0.6F));
		}else{
		//生き残り
			//復帰
			battleToken.Add(BattleToken.waitTime(0.1F));
			// A guard adds 0.5s, so the guard reaction has time to finish before the defender
			// returns to idle animation 0.
			if(_guardFlag){
				//wait合計0.8になるように
				battleToken.Add(BattleToken.waitTime(0.5F));
			}
			battleToken.Add(BattleToken.animePlay(0,defenseAttribute,true));
			//バフ
			if(_abnormalStateId == DefineData.ABNORMAL_STATE_POISON){
				//毒
				battleToken.Add(BattleToken.waitTime(0.2F));
				// The status icon sits at -90 on a critical hit and -95 otherwise, mirrored by dx.
				// Stun and dark use the same offsets.
				if(!_criticalFlag){
					drawPoison(battleToken,defenseAttribute,100, - 95 * dx,- 60 );
				}else{
					drawPoison(battleToken,defenseAttribute,100, - 90 * dx,- 60 );
				}
			}else if(_abnormalStateId == DefineData.ABNORMAL_STATE_STAN){
				//スタン
				battleToken.Add(BattleToken.waitTime(0.2F));
				if(!_criticalFlag){
					drawStan(battleToken,defenseAttribute,100, - 95 * dx,- 60 );
				}else{
					drawStan(battleToken,defenseAttribute,100, - 90 * dx,- 60 );
				}
			}else if(_abnormalStateId == DefineData.ABNORMAL_STATE_DARK){
				//ダーク
				battleToken.Add(BattleToken.waitTime(0.2F));
				if(!_criticalFlag){
					drawDark(battleToken,defenseAttribute,100, - 95 * dx,- 60 );
				}else{
					drawDark(battleToken,defenseAttribute,100, - 90 * dx,- 60 );
				}
			}

		}

		//演出完了を待機
		battleToken.Add(BattleToken.waitTime(0.8F));

		// This lifts the darkening applied at the start, unless the poison path already lifted it
		// at the scene change.
		if(forbidBackground_fadeIn_){
			battleToken.Add(BattleToken.screenFadeOn(false,0));
		}
		battleToken.Add(BattleToken.waitTime(0.8F));
		// Clears every remaining effect, including the beam left over on a miss.
		battleToken.Add(BattleToken.effectDestroyAll());
	}
	}
