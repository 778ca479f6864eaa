/*
 * Builds the steps of two attack animations by appending BattleToken commands, in playback order,
 * to a list the caller passes in; nothing is played here. attackGunslinger first mirrors the
 * coordinates and sides for an enemy attacker. It then queues the firing phase, a scene change to
 * the defender, a miss, guard or hit phase chosen by the flags, and then death or status-ailment
 * effects, ending with effectDestroyAll. attackWizard uses the same setup and queues a chant and
 * casting animation before passing the same list and flags to attackMagic. Effect ids passed to
 * gunBeam_1, hitEffect_1, effectMove_2 and effectDestroy have to match, so later steps can move or
 * remove effects created earlier.
 */
using System.Collections.Generic;

using UnityEngine;


/// <summary>
/// バトルイベントデータ
/// </summary>
public partial class BattleTokenData
{
	
	//--------------新式攻撃トークン生成--------------

	/// <summary>
	/// ガンスリンガー攻撃
	/// </summary>
	/// <param name="_attribute">攻撃者属性</param>
	public static void attackGunslinger(List<BattleToken> battleToken,int _attribute,bool _deadFlag, bool _missFlag,bool _criticalFlag,bool _guardFlag,int _abnormalStateId,int _attackWeaponEffectId
	)
	{
		//攻撃者は対象と逆の座標
		float attackRight;
		// attackRight flips every horizontal offset, move target and sound pan below. attackTop is
		// only used to mirror the defender's placement after the scene change.
		float attackTop;	
		
		// Defaults are for an ally attacker. Any attribute that is neither ALLY nor ENEMY also
		// keeps these positive signs.
		attackRight = 1;
		attackTop = 1;
		

		// The ally branch is empty on purpose: it keeps the defaults. Only an enemy attacker
		// negates both signs, so every x offset computed later as value*attackRight mirrors across
		// the screen.
		if (_attribute == BattleUnitObject.ATTRIBUTE_ALLY) {
			//味方前衛が攻撃
		} else if(_attribute == BattleUnitObject.ATTRIBUTE_ENEMY){
			//敵が攻撃
			
			attackRight = -1;
			attackTop = -1;
		}
		
		// The attribute value itself is used as the attacking unit index, and the defender is the
		// other index.
		int attackUnit;
		int defenseUnit;
		attackUnit = _attribute;
		// When the attribute is 0 or 1 this gives the other of the two, so 0 gives 1 and 1 gives
		// 0. Other values give indices outside that pair.
		defenseUnit = (1-_attribute);//攻撃されるのは前衛と後衛のどっちか

		// These locals copy the class's static position fields. The enemy case can then swap
		// attacker and defender coordinates without writing to the shared fields, so later calls
		// still see the original layout.
		float _attackUnitX = attackUnitX;
		float _attackUnitY = attackUnitY;			
		float _defenseUnitX = defenseUnitX;
		float _defenseUnitY = defenseUnitY;
		
		float _attackUnitX_2 = attackUnitX_2;
		float _attackUnitY_2 = attackUnitY_2;			
		float _defenseUnitX_2 = defenseUnitX_2;
		float _defenseUnitY_2 = defenseUnitY_2;
		
		// For an enemy attacker, the attack-side and defense-side coordinates trade places. This
		// applies to both the first-scene set and the second-scene (_2) set. The later code can
		// then always read "_attack…" as the shooter and "_defense…" as the target.
		if (_attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {
		
			//敵の配置が逆の時に入れ替え
			_attackUnitX = defenseUnitX;
			_attackUnitY = defenseUnitY;			
			_defenseUnitX = attackUnitX;
			_defenseUnitY = attackUnitY;	

			//敵の配置が逆の時に入れ替え
			_attackUnitX_2 = defenseUnitX_2;
			_attackUnitY_2 = defenseUnitY_2;			
			_defenseUnitX_2 = attackUnitX_2;
			_defenseUnitY_2 = attackUnitY_2;				
		}
		
		
				
		// loopTriger decides where the screen is brightened again. For the poison weapon effect it
		// is false: the fade-off is queued right after the defender appears. Otherwise the
		// fade-off is queued near the very end.
		bool loopTriger = true;
		if(_attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_POISON){
		
			loopTriger = false;
		}

		//----------------攻撃---------------
		
		//前に出る
		battleToken.Add(BattleToken.unitMove_1(attackUnit, _attackUnitX*attackRight,1));
		// A fixed 2-second wait follows the move, which gives the unit time to reach its x before
		// firing starts.
		battleToken.Add(BattleToken.waitTime(2f));
		

       	// The same rifle sound id is used for every shot in both the normal and the critical
       	// sequence.
       	int soundId = SoundManager.SE_ATTACK_RIFLE;

       	// The normal sequence fires four shots, with effect ids 20–23. The critical sequence
       	// charges first and then fires eight shots, with ids 24–31. Each shot is created and then
       	// sent 2000 units toward the target side by effectMove_2.
       	if(!_criticalFlag){

		//SHOOT
		//攻撃モーションを取らせる
		battleToken.Add(BattleToken.screenFadeOn(true, 0));//暗く
		// The attack animation plays, holds for 0.3 s through the pause/resume pair, and is
		// awaited again before the first beam, so the beam lines up with the end of the wind-up.
		battleToken.Add(BattleToken.animePlay(1, attackUnit,true));
		battleToken.Add(BattleToken.waitAnime(attackUnit)); 
		battleToken.Add(BattleToken.animePause(attackUnit));
		battleToken.Add(BattleToken.waitTime(0.3f)); 
		battleToken.Add(BattleToken.animeResume(attackUnit));
		battleToken.Add(BattleToken.waitAnime(attackUnit)); 
		
		// The muzzle offsets alternate between about -40 and -48 in y and step from -133 to -148
		// in x. This scatters the four beams slightly. The x offsets are mirrored by attackRight.
		gunBeam_1(battleToken, attackUnit, 20, _attackWeaponEffectId,-133*attackRight,-40,0.5f,false);
		battleToken.Add(BattleToken.effectMove_2(20,-2000*attackRight));
		battleToken.Add(BattleToken.playSe(soundId,attackRight,-attackRight, 0.25f, 0.0f, SoundManager.PAN_PLAYTYPE.ONCE));
		// After each shot the attacker is moved to a base x plus 20, 40, 60 and then 80, one step
		// per shot. With attackRight = -1 the same offsets apply on the mirrored side.
		battleToken.Add(BattleToken.unitMove_1(attackUnit, (_attackUnitX+20)*attackRight, 0.5f));
		
		battleToken.Add(BattleToken.waitAnime(attackUnit));
		gunBeam_1(battleToken, attackUnit, 21, _attackWeaponEffectId, -138*attackRight,-48,0.5f,false);
		battleToken.Add(BattleToken.effectMove_2(21,-2000*attackRight));
		battleToken.Add(BattleToken.playSe(soundId,attackRight,-attackRight, 0.25f, 0.0f, SoundManager.PAN_PLAYTYPE.ONCE));
		battleToken.Add(BattleToken.unitMove_1(attackUnit, (_attackUnitX+40)*attackRight, 0.5f));
		
		battleToken.Add(BattleToken.waitAnime(attackUnit));
		gunBeam_1(battleToken, attackUnit, 22, _attackWeaponEffectId,-143*attackRight,-40,0.5f,false);
		battleToken.Add(BattleToken.effectMove_2(22,-2000*attackRight));
		battleToken.Add(BattleToken.playSe(soundId,attackRight,-attackRight, 0.25f, 0.0f, SoundManager.PAN_PLAYTYPE.ONCE));
		battleToken.Add(BattleToken.unitMove_1(attackUnit, (_attackUnitX+60)*attackRight, 0.5f));

		battleToken.Add(BattleToken.waitAnime(attackUnit));
		gunBeam_1(battleToken, attackUnit, 23, _attackWeaponEffectId,-148*attackRight,-48,0.5f,false);
		battleToken.Add(BattleToken.effectMove_2(23,-2000*attackRight));
		battleToken.Add(BattleToken.playSe(soundId,attackRight,-attackRight, 0.25f, 0.0f, SoundManager.PAN_PLAYTYPE.ONCE));
		battleToken.Add(BattleToken.unitMove_1(attackUnit, (_attackUnitX+80)*attackRight, 0.5f));		
			
			
		}else{
		
			//クリティカル

			//SHOOT -指差し(タメ)-
			battleToken.Add(BattleToken.screenFadeOn(true, 0));//暗く
			// In the critical sequence, animation 3 plays, is paused, and effect 50 is created on
			// the attacker while the sound plays. The 0.6 s wait keeps that charge pose before the
			// animation resumes.
			battleToken.Add(BattleToken.animePlay(3, attackUnit,true));
			battleToken.Add(BattleToken.waitAnime(attackUnit));		
			battleToken.Add(BattleToken.animePause(attackUnit));
			battleToken.Add(BattleToken.waitTime(0.3f)); 
			
			//--- エフェクト ---
			battleToken.Add(BattleToken.effectCreate(attackUnit, 0, 50,-35*attackRight,-10, 0.6f,false,1,2));

			// The charge sound's pan is attackRight*0.8 for both arguments, so it stays on the
			// attacker's side instead of sweeping like the shot sounds.
			battleToken.Add(BattleToken.playSe(SoundManager.SE_PIKAN,attackRight*0.8f, attackRight*0.8f, 0, 0, SoundManager.PAN_PLAYTYPE.ONCE));
			
			battleToken.Add(BattleToken.waitTime(0.6f)); 
			battleToken.Add(BattleToken.animeResume(attackUnit));
			
	
			
		//SHOOT
		//攻撃モーションを取らせる
		
			battleToken.Add(BattleToken.waitAnime(attackUnit));
			// The first two critical shots both leave the attacker at base x plus 20, so there is
			// no stepping between them.
			gunBeam_1(battleToken, attackUnit, 24, _attackWeaponEffectId, -133 * attackRight, -40, 0.5f, false);
			battleToken.Add(BattleToken.effectMove_2(24, -2000 * attackRight));
			battleToken.Add(BattleToken.playSe(soundId,attackRight,-attackRight, 0.25f, 0.0f, SoundManager.PAN_PLAYTYPE.ONCE));
			battleToken.Add(BattleToken.unitMove_1(attackUnit, (_attackUnitX + 20) * attackRight, 0.7f));

			battleToken.Add(BattleToken.waitAnime(attackUnit));
			gunBeam_1(battleToken, attackUnit, 25, _attackWeaponEffectId, -138 * attackRight, -48, 0.5f, false);
			battleToken.Add(BattleToken.effectMove_2(25, -2000 * attackRight));
			battleToken.Add(BattleToken.playSe(soundId,attackRight,-attackRight, 0.25f, 0.0f, SoundManager.PAN_PLAYTYPE.ONCE));
			// After this shot the attacker goes through unitMove_2 to 500*attackRight and then
			// back to 0. Then unitMove_1 puts it at base x plus 170 before the next volley.
			battleToken.Add(BattleToken.unitMove_1(attackUnit, (_attackUnitX + 20) * attackRight, 0.7f));

			battleToken.Add(BattleToken.waitAnime(attackUnit));
			//移動
			battleToken.Add(BattleToken.unitMove_2(attackUnit, 500 * attackRight));
			// This wait lets the unitMove_2 move finish before it is reset, so the two unitMove_2
			// calls do not overlap.
			battleToken.Add(BattleToken.waitAnime(attackUnit));
			//移動2
			battleToken.Add(BattleToken.unitMove_2(attackUnit, 0 * attackRight));	//いったん初期値に戻す
			// The target of base x plus 170 is added to the x that unitMove_2 was just reset to 0.
			// The remaining shots then step on from 180 to 210.
			battleToken.Add(BattleToken.unitMove_1(attackUnit, (_attackUnitX + 170) * attackRight, 0.7f));//移動+初期値

			// Shots 26 and 27 are fired without moving the attacker in between.
			gunBeam_1(battleToken, attackUnit, 26, _attackWeaponEffectId, -138 * attackRight, -48, 0.5f, false);
			battleToken.Add(BattleToken.effectMove_2(26, -2000 * attackRight));
			battleToken.Add(BattleToken.playSe(soundId,attackRight,-attackRight, 0.25f, 0.0f, SoundManager.PAN_PLAYTYPE.ONCE));

			
			battleToken.Add(BattleToken.waitAnime(attackUnit));
			gunBeam_1(battleToken, attackUnit, 27, _attackWeaponEffectId, -138 * attackRight, -48, 0.5f, false);
			battleToken.Add(BattleToken.effectMove_2(27, -2000 * attackRight));
			battleToken.Add(BattleToken.playSe(soundId,attackRight,-attackRight, 0.25f, 0.0f, SoundManager.PAN_PLAYTYPE.ONCE));
			
			//高さ違い
			battleToken.Add(BattleToken.waitAnime(attackUnit));
			// The last four shots use lower y offsets, -66 and -70, which is the height change
			// marked above. Each one moves the attacker 10 further: 180, 190, 200, 210.
			gunBeam_1(battleToken, attackUnit, 28, _attackWeaponEffectId, -133 * attackRight, -66, 0.5f, false);
			battleToken.Add(BattleToken.effectMove_2(28, -2000 * attackRight));
			battleToken.Add(BattleToken.playSe(soundId,attackRight,-attackRight, 0.25f, 0.0f, SoundManager.PAN_PLAYTYPE.ONCE));
			battleToken.Add(BattleToken.unitMove_1(attackUnit, (_attackUnitX + 180) * attackRight, 0.5f));

			battleToken.Add(BattleToken.waitAnime(attackUnit));
			gunBeam_1(battleToken, attackUnit, 29, _attackWeaponEffectId, -138 * attackRight, -70, 0.5f, false);
			battleToken.Add(BattleToken.effectMove_2(29, -2000 * attackRight));
			battleToken.Add(BattleToken.playSe(soundId,attackRight,-attackRight, 0.25f, 0.0f, SoundManager.PAN_PLAYTYPE.ONCE));
			battleToken.Add(BattleToken.unitMove_1(attackUnit, (_attackUnitX + 190) * attackRight, 0.5f));

			battleToken.Add(BattleToken.waitAnime(attackUnit));
			gunBeam_1(battleToken, attackUnit, 30, _attackWeaponEffectId, -143 * attackRight, -66, 0.5f, false);
			battleToken.Add(BattleToken.effectMove_2(30, -2000 * attackRight));
			battleToken.Add(BattleToken.playSe(soundId,attackRight,-attackRight, 0.25f, 0.0f, SoundManager.PAN_PLAYTYPE.ONCE));
			battleToken.Add(BattleToken.unitMove_1(attackUnit, (_attackUnitX + 200) * attackRight, 0.5f));

			battleToken.Add(BattleToken.waitAnime(attackUnit));
			gunBeam_1(battleToken, attackUnit, 31, _attackWeaponEffectId, -148 * attackRight, -70, 0.5f, false);
			battleToken.Add(BattleToken.effectMove_2(31, -2000 * attackRight));
			battleToken.Add(BattleToken.playSe(soundId,attackRight,-attackRight, 0.25f, 0.0f, SoundManager.PAN_PLAYTYPE.ONCE));
			battleToken.Add(BattleToken.unitMove_1(attackUnit, (_attackUnitX + 210) * attackRight, 0.5f));		
		}
		
		// Whichever branch ran, the firing phase ends by waiting for the attacker's animation and
		// freezing it, before the scene change out.
		battleToken.Add(BattleToken.waitAnime(attackUnit));
		battleToken.Add(BattleToken.animePause(attackUnit));
		
		//場面転換
		//--攻撃者--
		battleToken.Add(BattleToken.sceneChangeOut(attackUnit));
		//--エフェクトの待機--
		battleToken.Add(BattleToken.waitEffect());//移動が終わるまで
		
		//--背景遷移--
		battleToken.Add(BattleToken.changeBg()); 		

		//--攻撃者の位置--
		battleToken.Add(BattleToken.backgroundSpeed(0));
		// The attacker is hidden and the defender is shown during the background change, so only
		// the target is visible in the hit scene.
		battleToken.Add(BattleToken.unitActive(attackUnit, false));//消す
		
        //--攻撃対象--
        battleToken.Add(BattleToken.unitActive(defenseUnit, true));
		// The defender is placed at the mirrored second-scene x. For example, an ally attack with
		// _defenseUnitX_2 = 300 gives x = -300, and an enemy attack gives +300. The y value is
		// used unchanged.
		battleToken.Add(BattleToken.unitPositionXY(defenseUnit,(- _defenseUnitX_2 * attackTop), _defenseUnitY_2));

		//--攻撃対象--
		battleToken.Add(BattleToken.animePlay(0,defenseUnit,true));
							
		// Only for the poison weapon effect is the screen brightened here, before the defender
		// scene plays in.
		if(!loopTriger){        
			battleToken.Add(BattleToken.screenFadeOn(false, 0));//明るく
		}       
        
		//--登場--
		battleToken.Add(BattleToken.sceneChangeIn(attackUnit));
		//--エフェクトの待機--
		battleToken.Add(BattleToken.waitEffect());


		//effect
		battleToken.Add(BattleToken.drawSkillTriggerList(defenseUnit));
			
		//---------------被弾---------------
        battleToken.Add(BattleToken.waitTime(0.5f));
		
		// missEffectScale stays 1.0 in the normal branch, so the hit effects there use scale 2.
		// The critical branch raises it to 3 for its beams.
		float missEffectScale = 1.0f;
		
		
		 // Normal case: four incoming beams, ids 40–43, are created far off at 950 minus the
		 // defender's x, stepping 20 closer each time. Each is sent 3000 back across and followed
		 // by a short wait. Then miss, guard or hit decides how they end.
		 if(!_criticalFlag){


		// Worked example for an ally attack with _defenseUnitX_2 = 300: the beams start at x 650,
		// 630, 610 and 590, and each moves by -3000.
		gunBeam_1(battleToken,attackUnit, 40, _attackWeaponEffectId, (950f  - _defenseUnitX_2) * attackRight, -60, 1.0f,false);
		battleToken.Add(BattleToken.effectMove_2(40,-3000*attackRight));
		battleToken.Add(BattleToken.waitTime(0.08f)); 

		gunBeam_1(battleToken,attackUnit, 41, _attackWeaponEffectId, (950f - _defenseUnitX_2 - 20) * attackRight, -30, missEffectScale,false);
		battleToken.Add(BattleToken.effectMove_2(41,-3000*attackRight));
		battleToken.Add(BattleToken.waitTime(0.08f)); 
		
		gunBeam_1(battleToken,attackUnit, 42, _attackWeaponEffectId, (950f  - _defenseUnitX_2 - 40) * attackRight, -65, 1.0f,false);
		battleToken.Add(BattleToken.effectMove_2(42, -3000 * attackRight));
		battleToken.Add(BattleToken.waitTime(0.08f)); 
 		
		gunBeam_1(battleToken,attackUnit, 43, _attackWeaponEffectId, (950f - _defenseUnitX_2 - 60) * attackRight, -25, missEffectScale,false);
		battleToken.Add(BattleToken.effectMove_2(43, -3000 * attackRight));



		// A short 0.01 s pause comes before the outcome. The three outcomes are checked in order:
		// miss first, then guard, then a hit. A miss therefore wins even when guardFlag is also
		// set.
		battleToken.Add(BattleToken.waitTime(0.01f));
			
        if(_missFlag){

		// On a miss no beam is destroyed here; effectDestroyAll at the end removes beams 40–43.
		battleToken.Add(BattleToken.drawMiss(defenseUnit));
		battleToken.Add(BattleToken.playSe(SoundManager.SE_BATTLE_MISS,-attackRight,-attackRight, 0, 0, SoundManager.PAN_PLAYTYPE.ONCE));
		
		battleToken.Add(BattleToken.animePlay(24, defenseUnit,true)); //避けるモーション

        }else if(_guardFlag){
        
        	// Guard case: a single hit effect with id 44 is shown. Then beams 40–43 are destroyed
        	// one by one, and each time the defender is pushed 30 further back with a guard sound.
        	hitEffect_1(battleToken,attackUnit, 44, _attackWeaponEffectId,-_defenseUnitX_2 * attackRight, -60, missEffectScale*2,false);
        	battleToken.Add(BattleToken.waitTime(0.01f));
        	
        	battleToken.Add(BattleToken.animePlay(24, defenseUnit,true)); //避けるモーション
        	battleToken.Add(BattleToken.effectDestroy(40));
        	
				// The defender's x goes from its base to base plus 30, 60, 90 and 120, negated by
				// attackRight, so it slides away from the attacker in either direction.
				battleToken.Add(BattleToken.unitMove_1(defenseUnit,-(_defenseUnitX_2+30)*attackRight,0.2f));
				battleToken.Add(BattleToken.playSe(SoundManager.SE_GUARD,-attackRight,-attackRight, 0, 0, SoundManager.PAN_PLAYTYPE.ONCE));
					battleToken.Add(BattleToken.waitTime(0.08f)); 
					
				battleToken.Add(BattleToken.effectDestroy(41));
				battleToken.Add(BattleToken.unitMove_1(defenseUnit,-(_defenseUnitX_2+60)*attackRight,0.2f));
				battleToken.Add(BattleToken.playSe(SoundManager.SE_GUARD,-attackRight,-attackRight, 0, 0, SoundManager.PAN_PLAYTYPE.ONCE));
					battleToken.Add(BattleToken.waitTime(0.08f));
					
				battleToken.Add(BattleToken.effectDestroy(42));
				battleToken.Add(BattleToken.unitMove_1(defenseUnit,-(_defenseUnitX_2+90)*attackRight,0.2f));
				battleToken.Add(BattleToken.playSe(SoundManager.SE_GUARD,-attackRight,-attackRight, 0, 0, SoundManager.PAN_PLAYTYPE.ONCE));
					battleToken.Add(BattleToken.waitTime(0.07f));
					
				battleToken.Add(BattleToken.effectDestroy(43));
				battleToken.Add(BattleToken.unitMove_1(defenseUnit,-(_defenseUnitX_2+120)*attackRight,0.2f));
				battleToken.Add(BattleToken.playSe(SoundManager.SE_GUARD,-attackRight,-attackRight, 0, 0, SoundManager.PAN_PLAYTYPE.ONCE));

			//ガードエフェクト
			battleToken.Add(BattleToken.drawGuard(defenseUnit));
			// After the four guard steps, effect 12 is created on the defender at x 0 with id
			// 1000. The critical guard path uses 1000 to 1007 for the same kind of effect.
			battleToken.Add(BattleToken.effectCreate(defenseUnit, 12, 1000,0*attackRight, -50, 1.0f, false,1,2));//  見栄え               
                   
        }else{//攻撃ヒット
			//ヒットエフェクト
			battleToken.Add(BattleToken.waitTime(0.025f));
			// Hit case: each of the four beams, 40 to 43, is replaced by a hit effect, 50 to 53,
			// at positions stepping 30 further back. Each hit also plays the impact sound,
			// advances the HP gauge by 0.25 and knocks the defender back. The four gauge arguments
			// add up to 1.0.
			hitEffect_1(battleToken,attackUnit, 50, _attackWeaponEffectId,-_defenseUnitX_2 * attackRight, -60, missEffectScale*2,false);
			battleToken.Add(BattleToken.effectDestroy(40));
				effectSe(battleToken,_attackWeaponEffectId,_guardFlag,SoundManager.SE_IMPACT,-attackRight*0.8f,-attackRight,0.7f,0.0f);

			
				//HPゲージ
				battleToken.Add(BattleToken.hpGauge(defenseUnit,0.25f)); 

			//対象はのけぞる

				//のけぞる     (50px-1sec)
				battleToken.Add(BattleToken.animePlay(8,defenseUnit,true));				
				// The recoil animation, id 8, is restarted only on the first and third hits. The
				// second and fourth hits only add a unitBlow.
				battleToken.Add(BattleToken.unitBlow(defenseUnit, 50, 0.2f,1,50,false));


   			battleToken.Add(BattleToken.waitTime(0.08f)); //main   


			// Hit 51 appears at the defender's x plus 30 and y -30. The y alternates between -60
			// and -30 across the four hits.
			hitEffect_1(battleToken,attackUnit, 51, _attackWeaponEffectId, -(_defenseUnitX_2+30) * attackRight, -30, missEffectScale*2,false);
			battleToken.Add(BattleToken.effectDestroy(41));
			effectSe(battleToken,_attackWeaponEffectId,_guardFlag,SoundManager.SE_IMPACT,-attackRight*0.8f,-attackRight,0.7f,0.0f);

			//HPゲージ
			battleToken.Add(BattleToken.hpGauge(defenseUnit,0.25f)); 
			//対象はのけぞる
			battleToken.Add(BattleToken.unitBlow(defenseUnit, 50,0.2f,1,50,false));	
			
			battleToken.Add(BattleToken.waitTime(0.08f)); 



			hitEffect_1(battleToken,attackUnit, 52, _attackWeaponEffectId, -(_defenseUnitX_2+60) * attackRight, -60, missEffectScale*2,false);
			battleToken.Add(BattleToken.effectDestroy(42));
			effectSe(battleToken,_attackWeaponEffectId,_guardFlag,SoundManager.SE_IMPACT,-attackRight*0.8f,-attackRight,0.7f,0.0f);

			//HPゲージ
			battleToken.Add(BattleToken.hpGauge(defenseUnit,0.25f)); 

				//のけぞる     (50px-1sec)
				battleToken.Add(BattleToken.animePlay(8,defenseUnit,true));				
				battleToken.Add(BattleToken.unitBlow(defenseUnit, 50, 0.2f,1,50,false));


			battleToken.Add(BattleToken.waitTime(0.08f)); 

			// Only the last knockback of the four gets _deadFlag; the earlier ones pass false.
			// Neither the miss branch nor the guard branch passes it.
			hitEffect_1(battleToken,attackUnit, 53, _attackWeaponEffectId, -(_defenseUnitX_2+90) * attackRight, -30, missEffectScale*2,false);
			battleToken.Add(BattleToken.effectDestroy(43));
			effectSe(battleToken,_attackWeaponEffectId,_guardFlag,SoundManager.SE_IMPACT,-attackRight*0.8f,-attackRight,0.7f,0.0f);

			//HPゲージ
			battleToken.Add(BattleToken.hpGauge(defenseUnit,0.25f)); 

			//対象はのけぞる
			battleToken.Add(BattleToken.unitBlow(defenseUnit, 50,0.2f,1,50,_deadFlag));	
			
        }
		
		



		 }else{
         //critical

		 	missEffectScale =3;
		 
		 
		 // Critical case: eight beams, ids 40–47, are created with scale 3 and a random height.
		 for (int l = 0; l < 8; l++) {
				// Here x = (1000 + 260*l - _defenseUnitX_2) * attackRight, because -10*l + 270*l =
				// 260*l. For _defenseUnitX_2 = 300 this gives 700 for l = 0 and 2520 for l = 7.
				// UnityEngine.Random.Range(1f, 30f) makes y fall between -60 and -31.
				gunBeam_1(battleToken,attackUnit, 40 + l, _attackWeaponEffectId, (1000f - (10 * l) - (_defenseUnitX_2) + (270 * l)) * attackRight, -30 - Random.Range(1f, 30f), missEffectScale,false);
				battleToken.Add(BattleToken.effectMove_2(40 + l, -3000 * attackRight));
		 }
		 

		
		// A 0.3 s wait comes before the outcome. The critical branch has no miss case, so
		// _missFlag is not read here.
		battleToken.Add(BattleToken.waitTime(0.3f));
		
        // Critical guard: one large hit effect, id 50, is shown, followed by eight guard steps,
        // one per beam.
        if(_guardFlag){

			hitEffect_1(battleToken,attackUnit, 50, _attackWeaponEffectId,-_defenseUnitX_2 * attackRight, -60, 2.0f,false);
			battleToken.Add(BattleToken.animePlay(24, defenseUnit,true)); //避けるモーション

			// Each step destroys beam 40+l and creates guard effect 1000+l at x =
			// -20*l*attackRight. It also pushes the defender back, with a 0.09 s gap between
			// steps.
			for (int l = 0; l < 8; l++) {
				battleToken.Add(BattleToken.playSe(SoundManager.SE_GUARD,-attackRight,-attackRight, 0, 0, SoundManager.PAN_PLAYTYPE.ONCE));
				battleToken.Add(BattleToken.effectDestroy(40 + l));
				// Worked example, ally attack with l = 3: the effect id is 1003 and its x is -60.
				battleToken.Add(BattleToken.effectCreate(defenseUnit, 12, 1000 + l,-20*attackRight*l, -50, 1.0f, false,1,2));

				// The defender's x is -(base + 40 + 20*l)*attackRight. With base 300 that is -340
				// at l = 0 and -480 at l = 7.
				battleToken.Add(BattleToken.unitMove_1(defenseUnit, (-_defenseUnitX_2 - 40 - 20 * l) * attackRight, 0.2f));
				battleToken.Add(BattleToken.waitTime(0.09f)); //main   
			}

			//ガードエフェクト
			battleToken.Add(BattleToken.drawGuard(defenseUnit));
		 }else{
		 

			//ヒットエフェクト
			hitEffect_1(battleToken,attackUnit, 50, _attackWeaponEffectId,-_defenseUnitX_2 * attackRight, -60, 1.0f,false);
			// Critical hit: hit effects 50–57 appear one at a time, each destroying its matching
			// beam 40–47. The x positions step back 25 each time. The recoil animation is
			// restarted only on the odd-numbered hits, where the knockback is 50; on the others
			// the knockback is 100.
			battleToken.Add(BattleToken.effectDestroy(40));
			effectSe(battleToken,_attackWeaponEffectId,_guardFlag,SoundManager.SE_IMPACT,-attackRight*0.8f,-attackRight,0.7f,0.0f);

			//HPゲージ
			battleToken.Add(BattleToken.hpGauge(defenseUnit,0.1f)); 

			//対象はのけぞる

				//のけぞる     (50px-1sec)
				battleToken.Add(BattleToken.animePlay(8,defenseUnit,true));
				
				// In the critical branch the knockback argument is 30 here, where the normal
				// branch passes 50.
				battleToken.Add(BattleToken.unitBlow(defenseUnit, 50, 0.2f,1,30,false));
			
			
   			battleToken.Add(BattleToken.waitTime(0.09f)); //main   


			//ヒットエフェクト
			hitEffect_1(battleToken,attackUnit, 51, _attackWeaponEffectId, -(_defenseUnitX_2+25) * attackRight, -30, 1.0f,false);
			battleToken.Add(BattleToken.effectDestroy(41));
			effectSe(battleToken,_attackWeaponEffectId,_guardFlag,SoundManager.SE_IMPACT,-attackRight*0.8f,-attackRight,0.7f,0.0f);

			//HPゲージ
			battleToken.Add(BattleToken.hpGauge(defenseUnit,0.1f)); 
			//対象はのけぞる
			battleToken.Add(BattleToken.unitBlow(defenseUnit, 100, 0.2f,1,30,false));	
			
			
   			battleToken.Add(BattleToken.waitTime(0.09f)); 


			hitEffect_1(battleToken,attackUnit, 52, _attackWeaponEffectId, -(_defenseUnitX_2+50) * attackRight, -60, 1.0f,false);
			battleToken.Add(BattleToken.effectDestroy(42));
			effectSe(battleToken,_attackWeaponEffectId,_guardFlag,SoundManager.SE_IMPACT,-attackRight*0.8f,-attackRight,0.7f,0.0f);

			//HPゲージ
			battleToken.Add(BattleToken.hpGauge(defenseUnit,0.1f)); 
	
				//のけぞる     (50px-1sec)
				battleToken.Add(BattleToken.animePlay(8,defenseUnit,true));
				battleToken.Add(BattleToken.unitBlow(defenseUnit, 50, 0.2f,1,30,false));


			battleToken.Add(BattleToken.waitTime(0.09f)); 

			hitEffect_1(battleToken,attackUnit, 53, _attackWeaponEffectId, -(_defenseUnitX_2+75) * attackRight, -30, 1.0f,false);
			battleToken.Add(BattleToken.effectDestroy(43));
			effectSe(battleToken,_attackWeaponEffectId,_guardFlag,SoundManager.SE_IMPACT,-attackRight*0.8f,-attackRight,0.7f,0.0f);

			//HPゲージ
			battleToken.Add(BattleToken.hpGauge(defenseUnit,0.1f)); 
			//対象はのけぞる
			battleToken.Add(BattleToken.unitBlow(defenseUnit, 100, 0.2f,1,30,false));	
			
			
   			battleToken.Add(BattleToken.waitTime(0.09f)); 



			// At this point only beams 44–47 are still alive: 40 to 43 were destroyed by the hits
			// before this one.
			hitEffect_1(battleToken,attackUnit, 54, _attackWeaponEffectId, -(_defenseUnitX_2+100) * attackRight, -60, 1.0f,false);
			battleToken.Add(BattleToken.effectDestroy(44));
			effectSe(battleToken,_attackWeaponEffectId,_guardFlag,SoundManager.SE_IMPACT,-attackRight*0.8f,-attackRight,0.7f,0.0f);

			//HPゲージ
			battleToken.Add(BattleToken.hpGauge(defenseUnit,0.1f)); 
			
				//のけぞる     (50px-1sec)
				battleToken.Add(BattleToken.animePlay(8,defenseUnit,true));				
				battleToken.Add(BattleToken.unitBlow(defenseUnit, 50, 0.2f,1,30,false));

			battleToken.Add(BattleToken.waitTime(0.09f)); 


			// Each hit in this branch advances the HP gauge by 0.1. The last one uses 0.3, so the
			// eight values add up to 1.0, as in the normal branch.
			hitEffect_1(battleToken,attackUnit, 55, _attackWeaponEffectId, -(_defenseUnitX_2+125) * attackRight, -30, 1.0f,false);
			battleToken.Add(BattleToken.effectDestroy(45));
			effectSe(battleToken,_attackWeaponEffectId,_guardFlag,SoundManager.SE_IMPACT,-attackRight*0.8f,-attackRight,0.7f,0.0f);

			//HPゲージ
			battleToken.Add(BattleToken.hpGauge(defenseUnit,0.1f)); 
			//対象はのけぞる
			battleToken.Add(BattleToken.unitBlow(defenseUnit, 100, 0.2f,1,30,false));	
			

   			battleToken.Add(BattleToken.waitTime(0.09f)); 

			hitEffect_1(battleToken,attackUnit, 56, _attackWeaponEffectId, -(_defenseUnitX_2+150) * attackRight, -60, 1.0f,false);
			battleToken.Add(BattleToken.effectDestroy(46));
			effectSe(battleToken,_attackWeaponEffectId,_guardFlag,SoundManager.SE_IMPACT,-attackRight*0.8f,-attackRight,0.7f,0.0f);

			//HPゲージ
			battleToken.Add(BattleToken.hpGauge(defenseUnit,0.1f)); 
				//のけぞる     (50px-1sec)
				battleToken.Add(BattleToken.animePlay(8,defenseUnit,true));				
				battleToken.Add(BattleToken.unitBlow(defenseUnit, 50, 0.2f,1,30,false));

			battleToken.Add(BattleToken.waitTime(0.09f)); 


			// The final critical knockback is the only one that passes _deadFlag. It also uses a
			// larger argument, 60, and a different fifth argument, 50.
			hitEffect_1(battleToken,attackUnit, 57, _attackWeaponEffectId, -(_defenseUnitX_2+175) * attackRight, -30, 1.0f,false);
			battleToken.Add(BattleToken.effectDestroy(47));
			effectSe(battleToken,_attackWeaponEffectId,_guardFlag,SoundManager.SE_IMPACT,-attackRight*0.8f,-attackRight,0.7f,0.0f);

			//HPゲージ
			battleToken.Add(BattleToken.hpGauge(defenseUnit,0.3f));

			//対象はのけぞる
			battleToken.Add(BattleToken.unitBlow(defenseUnit, 60,0.2f,1,50,_deadFlag));				
			
 			
         }
		 
		 // The critical label appears only when the attack was not guarded. It is inside the
		 // critical branch, so _criticalFlag is always true at this point.
		 if(_criticalFlag && (!_guardFlag)){
			battleToken.Add(BattleToken.waitTime(0.2f));
			battleToken.Add(BattleToken.drawCritical(defenseUnit));
		 }
		 
		 }



		 // A 0.4 s settle wait comes after every outcome, before the death or status phase.
		 battleToken.Add(BattleToken.waitTime(0.4f));
		 
		//---------------死亡---------------
		if (_deadFlag) {
			
			//戦闘不能演出
			drawDead(battleToken,defenseUnit,0.6f);
			
			
			//体力が0になったら
			battleToken.Add(BattleToken.waitTime(0.6f));
			


		} else {

			//ポーズを戻す
			battleToken.Add(BattleToken.waitTime(0.2f));			
  			// A surviving defender returns to animation 0. A status ailment is shown only when the
  			// defender survived.
  			battleToken.Add(BattleToken.animePlay(0, defenseUnit, true));
 
			//---------------状態異常---------------
			//ポイズン
			if(_abnormalStateId == DefineData.ABNORMAL_STATE_POISON){
				battleToken.Add(BattleToken.waitTime(0.2f));			

				// The ailment effect sits at x -125, or at -155 after a critical (mirrored by
				// attackRight), because the critical knockback pushes the defender further back.
				// Ailments other than poison, stun and darkness queue nothing.
				if(!_criticalFlag){
					drawPoison(battleToken,defenseUnit,100,-125*attackRight,-60);
				}else{
					drawPoison(battleToken,defenseUnit,100,-155*attackRight,-60);
				}

			}else if(_abnormalStateId == DefineData.ABNORMAL_STATE_STAN){//スタン
				battleToken.Add(BattleToken.waitTime(0.2f));			
				
				if(!_criticalFlag){
					drawStan(battleToken,defenseUnit,100,-125*attackRight,-60);
				}else{
					drawStan(battleToken,defenseUnit,100,-155*attackRight,-60);
				}
				
			}else if(_abnormalStateId == DefineData.ABNORMAL_STATE_DARK){//目くらまし
				battleToken.Add(BattleToken.waitTime(0.2f));			
				
				if(!_criticalFlag){
					drawDark(battleToken,defenseUnit,100,-125*attackRight,-60);
				}else{
					drawDark(battleToken,defenseUnit,100,-155*attackRight,-60);
				}
			}

		}
		// The rest of the ending is shared: a wait, then the brighten step for non-poison attacks,
		// another wait, and removal of every effect that is left.
		battleToken.Add(BattleToken.waitTime(0.8f) );//move
        
		// This is the brighten step for all weapon effects other than poison. The poison case was
		// already brightened right after the defender appeared.
		if(loopTriger){
			battleToken.Add(BattleToken.screenFadeOn(false, 0));//明るく
		}
		
		battleToken.Add(BattleToken.waitTime(0.8f));
        
        // effectDestroyAll also removes anything earlier branches left alive, such as the miss
        // branch's beams 40–43 and the guard effects numbered from 1000.
        battleToken.Add(BattleToken.effectDestroyAll());

	}


	
	//--------------魔法系攻撃トークン生成--------------



	
	/// <summary>
	/// ウィザード攻撃
	/// </summary>
	/// <param name="_attribute">攻撃者属性</param>
	public static void attackWizard(List<BattleToken> battleToken, int _attribute, bool _deadFlag, bool _missFlag, bool _criticalFlag, bool _guardFlag, int _abnormalStateId, int _attackWeaponEffectId)
	{

		// Same sign setup as the gunslinger: both signs are positive unless the attacker is the
		// enemy.
		float attackRight;
		float attackTop;
		
		attackRight = 1;
		attackTop = 1;
		
			
		
		if (_attribute == BattleUnitObject.ATTRIBUTE_ALLY) {
			//味方前衛が攻撃
		} else if(_attribute == BattleUnitObject.ATTRIBUTE_ENEMY){
			//敵が攻撃
		
			attackRight = -1;
			attackTop = -1;
		}
		// The same attribute-to-index rule applies here: the attacker uses the attribute value and
		// the defender uses 1 minus it.
		int attackUnit;
		int defenseUnit;
		attackUnit = _attribute;
		defenseUnit = (1-_attribute);//攻撃されるのは前衛と後衛のどっちか
		
		// These are local copies of the static positions, swapped for an enemy attacker exactly as
		// in attackGunslinger, so the shared fields are left untouched.
		float _attackUnitX = attackUnitX;
		float _attackUnitY = attackUnitY;			
		float _defenseUnitX = defenseUnitX;
		float _defenseUnitY = defenseUnitY;
		
		float _attackUnitX_2 = attackUnitX_2;
		float _attackUnitY_2 = attackUnitY_2;			
		float _defenseUnitX_2 = defenseUnitX_2;
		float _defenseUnitY_2 = defenseUnitY_2;
		
		if (_attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {
		
			//敵の配置が逆の時に入れ替え
			_attackUnitX = defenseUnitX;
			_attackUnitY = defenseUnitY;			
			_defenseUnitX = attackUnitX;
			_defenseUnitY = attackUnitY;	

			//敵の配置が逆の時に入れ替え
			_attackUnitX_2 = defenseUnitX_2;
			_attackUnitY_2 = defenseUnitY_2;			
			_defenseUnitX_2 = attackUnitX_2;
			_defenseUnitY_2 = attackUnitY_2;				
		}
		
		//----------------------------------------
       
       
        //移動
		battleToken.Add(BattleToken.unitMove_1(attackUnit, _attackUnitX*attackRight,1));
        // The 2-second wait lets the move to the casting x finish before the chant animation, 23,
        // starts.
        battleToken.Add(BattleToken.waitTime(2f));
        
        //呪文詠唱
		battleToken.Add(BattleToken.animePlay(23, attackUnit,true));
        
         battleToken.Add(BattleToken.waitTime(0.3f));
        
		// A jump of 40 and a landing, each followed by a 0.1 s wait, make a short hop before the
		// first magic sound.
		battleToken.Add(BattleToken.unitJump(attackUnit, 40, 0.1f));
        battleToken.Add(BattleToken.waitTime(0.1f));
        
		battleToken.Add(BattleToken.unitLanding(attackUnit, 0.1f));
        battleToken.Add(BattleToken.waitTime(0.1f));
        battleToken.Add(BattleToken.playSe(SoundManager.SE_MAGIC00, attackRight*0.9f, attackRight*0.9f, 0, 0, SoundManager.PAN_PLAYTYPE.ONCE));
		battleToken.Add(BattleToken.waitTime(0.3f));

		// This second magic sound is queued with LOOP_BACK play type and sweeps its pan from
		// attackRight to -attackRight.
		battleToken.Add(BattleToken.playSe(SoundManager.SE_MAGIC01, attackRight, -attackRight, 0.18f, 0, SoundManager.PAN_PLAYTYPE.LOOP_BACK));//攻撃魔法



		// The screen only darkens after the chant animation has finished.
		battleToken.Add(BattleToken.waitAnime(attackUnit));

		//Fadeだけ追加
		battleToken.Add(BattleToken.screenFadeOn(true, 0));
		
  	// Normal casts play animation 1, with the time-warp sound 1.6 s in. Critical casts play
  	// animation 3, pause it, show effect 50 and then resume it.
  	if(!_criticalFlag){


		battleToken.Add(BattleToken.animePlay(1, attackUnit,true));
		battleToken.Add(BattleToken.waitTime(1.6f));

		battleToken.Add(BattleToken.playSe(SoundManager.SE_SYUWA_2, attackRight*0.8f, -attackRight*0.8f, 0.4f, 0.1f, SoundManager.PAN_PLAYTYPE.ONCE));//魔法時空系
		battleToken.Add(BattleToken.waitAnime(attackUnit));

  	}else{
		battleToken.Add(BattleToken.animePlay(3, attackUnit,true));

		battleToken.Add(BattleToken.waitAnime(attackUnit));
		// The charge effect is placed at the attacker's y plus 67, so it follows the attacker's
		// height. Its x offset of -53 is mirrored by attackRight.
		battleToken.Add(BattleToken.animePause(attackUnit));
		
		//effect-魔法陣
		battleToken.Add(BattleToken.effectCreate(attackUnit, 0, 50,-53*attackRight,_attackUnitY+67,2,false,1,2));
		
         battleToken.Add(BattleToken.playSe(SoundManager.SE_PIKAN, attackRight*0.8f, attackRight*0.8f, 0, 0, SoundManager.PAN_PLAYTYPE.ONCE));
		

     	battleToken.Add(BattleToken.waitTime(0.6f));
     	
		battleToken.Add(BattleToken.animeResume(attackUnit));
		
		
		battleToken.Add(BattleToken.waitTime(0.6f));
		battleToken.Add(BattleToken.playSe(SoundManager.SE_SYUWA_2, attackRight*0.8f, -attackRight*0.8f, 0.4f, 0.1f, SoundManager.PAN_PLAYTYPE.ONCE));//魔法時空系

		
		battleToken.Add(BattleToken.waitAnime(attackUnit));

  	}
		
		
        // All of the hit, guard, miss, death and status handling for the wizard is done in
        // attackMagic. It gets the original attribute and flags, not the swapped coordinates
        // computed here.
        attackMagic(battleToken, _attribute, _deadFlag, _missFlag, _criticalFlag, _guardFlag, _abnormalStateId, _attackWeaponEffectId);
	}

}
