/*
 * Builds the scripted animation for a magic attack by appending BattleToken commands, in play
 * order, to a list supplied by the caller. attackMagic picks a per-element builder from the weapon
 * effect id, and any unmatched id falls back to fire. The fire, poison and ice builders share one
 * shape: derive a mirror sign from the side that attacks, choose attacker and defender indices,
 * and read positions from the static attackUnit and defenseUnit fields shared across the partial
 * class. They then queue a fade into a close-up of the defender, then one of three branches (miss,
 * critical, normal), then a death or status-effect tail. Each sequence ends with waits and
 * effectDestroyAll, and the waitTime and waitEffect tokens set between commands pace the playback.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class BattleTokenData{
	
	/// <summary>
	/// Compares _attackWeaponEffectId against the DefineData effect types in turn. The id itself is
	/// not passed on; every other argument goes to the chosen builder unchanged.
	/// </summary>
	public static void attackMagic(List<BattleToken> battleToken, int _attribute, bool _deadFlag, bool _missFlag, bool _criticalFlag, bool _guardFlag, int _abnormalStateId, int _attackWeaponEffectId){
		if( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_POISON ){
			attackPoisonMagic(battleToken, _attribute, _deadFlag, _missFlag, _criticalFlag, _guardFlag, _abnormalStateId );
		} else if( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_THUNDER ){
			attackThunderMagic(battleToken, _attribute, _deadFlag, _missFlag, _criticalFlag, _guardFlag, _abnormalStateId );
		} else if( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_FIRE ){
			attackFireMagic(battleToken, _attribute, _deadFlag, _missFlag, _criticalFlag, _guardFlag, _abnormalStateId );
		} else if( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_ICE ){
			attackIceMagic(battleToken, _attribute, _deadFlag, _missFlag, _criticalFlag, _guardFlag, _abnormalStateId );
		} else if( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_LIGHT ){
			attackLightMagic(battleToken, _attribute, _deadFlag, _missFlag, _criticalFlag, _guardFlag, _abnormalStateId );
		} else if( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_DARK ){
			attackDarkMagic(battleToken, _attribute, _deadFlag, _missFlag, _criticalFlag, _guardFlag, _abnormalStateId );
		} else {
			// Any id that matches none of the six types, including an unknown one, plays the fire
			// animation.
			attackFireMagic(battleToken, _attribute, _deadFlag, _missFlag, _criticalFlag, _guardFlag, _abnormalStateId );
 		}
	}
	
	//炎攻撃
	public static void attackFireMagic(List<BattleToken> battleToken, int _attribute, bool _deadFlag, bool _missFlag, bool _criticalFlag, bool _guardFlag, int _abnormalStateId ){
		
		//座標変数
		float a = 1;
		float b = 1;
		// a and b are mirror signs. Both stay 1 for an ally attack and both become -1 for an enemy
		// attack; any other attribute value leaves them at 1. Multiplying x offsets by a flips
		// them to the other side of the screen, so -282*a becomes 282 when the enemy attacks.
		if( _attribute == BattleUnitObject.ATTRIBUTE_ALLY ){
		} else if( _attribute == BattleUnitObject.ATTRIBUTE_ENEMY ){
			a = -1;
			b = -1;
		}
		
		// The defender index 1 - _attribute is the other of indices 0 and 1 only when _attribute
		// is 0 or 1.
		int attackUnitIndex = _attribute;
		int defenseUnitIndex = 1 - _attribute;
		
		float tempAtkX = attackUnitX;
		float tempAtkY = attackUnitY;
		float tempDefX = defenseUnitX;
		float tempDefY = defenseUnitY;
		
		float tempAtkX_2 = attackUnitX_2;
		float tempAtkY_2 = attackUnitY_2;
		float tempDefX_2 = defenseUnitX_2;
		float tempDefY_2 = defenseUnitY_2;
		
		// When the enemy attacks, the defender's coordinates come from the attackUnit fields and
		// the attacker's from the defenseUnit fields. The later math can then always use tempDef*
		// for the unit being hit.
		if( _attribute == BattleUnitObject.ATTRIBUTE_ENEMY ){
			tempAtkX = defenseUnitX;
			tempAtkY = defenseUnitY;
			tempDefX = attackUnitX;
			tempDefY = attackUnitY;
			
			tempAtkX_2 = defenseUnitX_2;
			tempAtkY_2 = defenseUnitY_2;
			tempDefX_2 = attackUnitX_2;
			tempDefY_2 = attackUnitY_2;
			
		}

		// The fade-out comes first, and waitEffect follows it, so the background change and unit
		// setup are queued after the transition.
		battleToken.Add( BattleToken.sceneChangeFadeOut(4, 0.3f) );
		battleToken.Add( BattleToken.waitEffect() );
		battleToken.Add( BattleToken.changeBg() );
		battleToken.Add( BattleToken.backgroundSpeed(0) );
		// Only the defender is active in the close-up; the attacker appears solely through effects
		// created on its index.
		battleToken.Add( BattleToken.unitActive(attackUnitIndex, false) );
		battleToken.Add( BattleToken.unitActive(defenseUnitIndex, true) );
		// The x position is tempDefX_2*b*-1. For an ally attack with tempDefX_2 = 200 this gives
		// -200. For an enemy attack, b = -1 and the value read from attackUnitX_2 keeps its sign,
		// so 200 stays 200.
		battleToken.Add( BattleToken.unitPositionXY(defenseUnitIndex, tempDefX_2*b*-1, tempDefY_2) );
		battleToken.Add( BattleToken.animePlay(0, defenseUnitIndex) );
		battleToken.Add( BattleToken.sceneChangeFadeIn(0.3f) );
		// In the fire sequence screenFadeOn follows the fade-in; poison queues it before the
		// fade-out and ice near the end.
		battleToken.Add( BattleToken.screenFadeOn(false, 0) );
		battleToken.Add( BattleToken.waitEffect() );
		
		battleToken.Add( BattleToken.drawSkillTriggerList(defenseUnitIndex) );
		battleToken.Add( BattleToken.waitTime(0.2f) );
		
		//回避
		if(_missFlag){
			battleToken.Add( BattleToken.waitTime(0.05f) );
			// The miss plays the same opening effects as a normal hit, but it ends with drawMiss,
			// the miss sound and animation 24 instead of damage, and it queues no hpGauge.
			battleToken.Add( BattleToken.effectCreate(attackUnitIndex, 63, 20, 0, 0, 2) );
			battleToken.Add( BattleToken.effectCreate3D(attackUnitIndex, 61, 20, 0, 0, 0, 2, 1.0f, 0) );
			battleToken.Add( BattleToken.waitTime(0.4f) );
			
			battleToken.Add( BattleToken.playSe( SoundManager.SE_MAGIC04, 0, 0, 0, 0, SoundManager.PAN_PLAYTYPE.ONCE ) );
			battleToken.Add( BattleToken.waitTime(0.4f) );
			battleToken.Add( BattleToken.drawMiss(defenseUnitIndex) );
			
			battleToken.Add( BattleToken.playSe( SoundManager.SE_BATTLE_MISS ) );
			
			battleToken.Add( BattleToken.animePlay(24, defenseUnitIndex) );
			
		} else if(_criticalFlag){
			// A critical fires three 3D bursts of effect 61 (variants 20, 21 and 22) at offsets
			// whose x is mirrored by a. Each burst has a SE_MAGIC04 call, and the first two pass
			// values scaled by a so they flip with the side.
			battleToken.Add( BattleToken.waitTime(0.05f) );
			battleToken.Add( BattleToken.effectCreate(attackUnitIndex, 63, 20, 0, 0, 2) );
			battleToken.Add( BattleToken.effectCreate3D(attackUnitIndex, 61, 20, 204*a, -114, -332, 2, 1.0f, 0 ) );
			battleToken.Add( BattleToken.waitTime(0.4f) );
			
			battleToken.Add( BattleToken.playSe( SoundManager.SE_MAGIC04, a, a, 0, 0, SoundManager.PAN_PLAYTYPE.ONCE ) );
			battleToken.Add( BattleToken.effectCreate3D(attackUnitIndex, 61, 21, -282*a, -43, -291, 2, 1.0f, 0 ) );
			battleToken.Add( BattleToken.waitTime(0.4f) );
			
			battleToken.Add( BattleToken.playSe( SoundManager.SE_MAGIC04, -0.8f*a, -0.8f*a, 0, 0, SoundManager.PAN_PLAYTYPE.ONCE ) );
			battleToken.Add( BattleToken.waitTime(0.4f) );
			battleToken.Add( BattleToken.effectCreate3D(attackUnitIndex, 61, 22, 0, -20, -500, 2, 1.0f, 0 ) );
			battleToken.Add( BattleToken.waitTime(0.4f) );
			battleToken.Add( BattleToken.playSe( SoundManager.SE_MAGIC04, 0, 0, 0, 0, SoundManager.PAN_PLAYTYPE.ONCE ) );
			
			battleToken.Add( BattleToken.waitTime(0.4f) );
			
			// A guarded critical slides the defender to (-tempDefX_2 - 60)*a over 0.2s. With
			// tempDefX_2 = 200 on an ally attack that is -260, and the normal guard path below
			// uses 40 instead of 60.
			if(_guardFlag){
				battleToken.Add( BattleToken.animePlay(24, defenseUnitIndex) );
				battleToken.Add( BattleToken.playSe( SoundManager.SE_GUARD ) );
				battleToken.Add( BattleToken.drawGuard(defenseUnitIndex) );
				battleToken.Add( BattleToken.effectCreate(defenseUnitIndex, 12, 1000, 0*a, -50, 1.0f, false) );
				
				battleToken.Add( BattleToken.unitMove_1(defenseUnitIndex, (-tempDefX_2 -60)*a, 0.2f ) );
			} else {
				// An unguarded critical blows the defender with 140 and 110, larger than the 133
				// and 90 of a normal hit. _deadFlag is passed into unitBlow as well.
				battleToken.Add( BattleToken.animePlay(8, defenseUnitIndex) );
				battleToken.Add( BattleToken.drawCritical(defenseUnitIndex) );
				battleToken.Add( BattleToken.unitBlow(defenseUnitIndex, 140, 0.5f, 1, 110, _deadFlag) );
			}
			
			// The gauge update is queued on both the guard and the hit path.
			battleToken.Add( BattleToken.hpGauge(defenseUnitIndex, 1.0f) );
			battleToken.Add( BattleToken.vibrationStart(0.5f) );
			
			battleToken.Add( BattleToken.waitTime(0.2f) );
			
		} else {
			battleToken.Add( BattleToken.waitTime(0.05f) );
			battleToken.Add( BattleToken.effectCreate(attackUnitIndex, 63, 20, 0, 0, 2) );
			battleToken.Add( BattleToken.effectCreate3D(attackUnitIndex, 61, 20, 0, 0, 0, 2, 1.0f, 0 ) );
			battleToken.Add( BattleToken.waitTime(0.4f) );
			
			battleToken.Add( BattleToken.playSe( SoundManager.SE_MAGIC04, 0, 0, 0, 0, SoundManager.PAN_PLAYTYPE.ONCE ) );
			battleToken.Add( BattleToken.waitTime(0.4f) );
			
			if(_guardFlag){
				battleToken.Add( BattleToken.animePlay(24, defenseUnitIndex) );
				battleToken.Add( BattleToken.playSe( SoundManager.SE_GUARD ) );
				
				battleToken.Add( BattleToken.drawGuard(defenseUnitIndex) );
				
				battleToken.Add( BattleToken.effectCreate(defenseUnitIndex, 12, 1000, 0*a, -50, 1.0f, false ) );
				
				battleToken.Add( BattleToken.unitMove_1(defenseUnitIndex, (-tempDefX_2 -40)*a, 0.3f ) );
			} else {
				battleToken.Add( BattleToken.animePlay(8, defenseUnitIndex) );
				battleToken.Add( BattleToken.unitBlow(defenseUnitIndex, 133, 0.5f, 1, 90, _deadFlag) );
			}
			
			battleToken.Add( BattleToken.hpGauge(defenseUnitIndex, 1.0f) );
		}
		
		// This tail runs after all three branches. A miss that is not fatal can therefore still
		// reach the status-effect display below.
		battleToken.Add( BattleToken.waitTime(0.4f) );
		
		if( _deadFlag ){
			// Fire delegates the death to drawDead with 0.6, while poison and ice queue animePause
			// and unitDead directly.
			drawDead( battleToken, defenseUnitIndex, 0.6f );
			battleToken.Add( BattleToken.waitTime(0.6f) );
		} else {
			// A guarded defender gets an extra 0.8s, which lets the guard slide play before the
			// idle animation 0 resumes.
			if(_guardFlag){
				battleToken.Add( BattleToken.waitTime(0.8f) );
			}
			battleToken.Add( BattleToken.animePlay(0, defenseUnitIndex) );
			// Only poison, stan and dark ids draw anything, and other ids add no tokens. The icon
			// x offset is -90*a on a normal hit and -120*a on a critical, so an enemy attack on a
			// critical gives 120.
			if( _abnormalStateId == DefineData.ABNORMAL_STATE_POISON) {
				battleToken.Add( BattleToken.waitTime(0.3f) );
				if(!_criticalFlag){
					drawPoison( battleToken, defenseUnitIndex, 100, -90*a, -60 );
				} else {
					drawPoison( battleToken, defenseUnitIndex, 100, -120*a, -60 );
				}
			} else if( _abnormalStateId == DefineData.ABNORMAL_STATE_STAN) {
				battleToken.Add( BattleToken.waitTime(0.3f) );
				if(!_criticalFlag){
					drawStan( battleToken, defenseUnitIndex, 100, -90*a, -60 );
				} else {
					drawStan( battleToken, defenseUnitIndex, 100, -120*a, -60 );
				}
			} else if( _abnormalStateId == DefineData.ABNORMAL_STATE_DARK) {
				battleToken.Add( BattleToken.waitTime(0.3f) );
				if(!_criticalFlag){
					drawDark( battleToken, defenseUnitIndex, 100, -90*a, -60 );
				} else {
					drawDark( battleToken, defenseUnitIndex, 100, -120*a, -60 );
				}
			}
			
		}
		
		// The two 0.8s waits run back to back before effectDestroyAll removes the effects created
		// during the sequence.
		battleToken.Add( BattleToken.waitTime(0.8f) );
		battleToken.Add( BattleToken.waitTime(0.8f) );
		battleToken.Add( BattleToken.effectDestroyAll() );
		
	}
	
	
	/// <summary>
	/// Poison uses the same setup, branch order and tail as fire. The sequence differs in its
	/// effects and sounds and in the screen shakes, and it handles death inline.
	/// </summary>
	public static void attackPoisonMagic(List<BattleToken> battleToken, int _attribute, bool _deadFlag, bool _missFlag, bool _criticalFlag, bool _guardFlag, int _abnormalStateId ){
		
		//座標変数
		float a = 1;
		float b = 1;
		if( _attribute == BattleUnitObject.ATTRIBUTE_ALLY ){
		} else if( _attribute == BattleUnitObject.ATTRIBUTE_ENEMY ){
			a = -1;
			b = -1;
		}
		
		int attackUnitIndex = _attribute;
		int defenseUnitIndex = 1 - _attribute;
		
		float tempAtkX = attackUnitX;
		float tempAtkY = attackUnitY;
		float tempDefX = defenseUnitX;
		float tempDefY = defenseUnitY;
		
		float tempAtkX_2 = attackUnitX_2;
		float tempAtkY_2 = attackUnitY_2;
		float tempDefX_2 = defenseUnitX_2;
		float tempDefY_2 = defenseUnitY_2;
		
		if( _attribute == BattleUnitObject.ATTRIBUTE_ENEMY ){
			tempAtkX = defenseUnitX;
			tempAtkY = defenseUnitY;
			tempDefX = attackUnitX;
			tempDefY = attackUnitY;
			
			tempAtkX_2 = defenseUnitX_2;
			tempAtkY_2 = defenseUnitY_2;
			tempDefX_2 = attackUnitX_2;
			tempDefY_2 = attackUnitY_2;
		}
		

		// Here screenFadeOn is queued before the fade-out instead of after the fade-in.
		battleToken.Add( BattleToken.screenFadeOn(false, 0) );
		battleToken.Add( BattleToken.sceneChangeFadeOut(4, 0.3f) );
		battleToken.Add( BattleToken.waitEffect() );
		battleToken.Add( BattleToken.changeBg() );
		battleToken.Add( BattleToken.backgroundSpeed(0) );
		battleToken.Add( BattleToken.unitActive(attackUnitIndex, false) );
		battleToken.Add( BattleToken.unitActive(defenseUnitIndex, true) );
		battleToken.Add( BattleToken.unitPositionXY(defenseUnitIndex, tempDefX_2*b*-1, tempDefY_2) );
		battleToken.Add( BattleToken.animePlay(0, defenseUnitIndex) );
		battleToken.Add( BattleToken.sceneChangeFadeIn(0.3f) );
		battleToken.Add( BattleToken.waitEffect() );
		battleToken.Add( BattleToken.drawSkillTriggerList(defenseUnitIndex) );
		battleToken.Add( BattleToken.waitTime(0.2f) );
		
		//回避
		if(_missFlag){
			battleToken.Add( BattleToken.waitTime(0.05f) );
			// The miss reuses the normal hit's effects 35 and 32 and sounds but adds no screen
			// shake.
			battleToken.Add( BattleToken.effectCreate3D(attackUnitIndex, 35, 20, 0, 0, -750, 4, 1.0f, 2 ) );
			battleToken.Add( BattleToken.playSe( SoundManager.SE_POISON_WORSEN ) );
			battleToken.Add( BattleToken.waitTime(1.0f) );
			
			battleToken.Add( BattleToken.effectCreate3D(attackUnitIndex, 32, 30, 0, -50, -700, 2, 1.0f, 0 ) );
			battleToken.Add( BattleToken.playSe( SoundManager.SE_POISON_ECO ) );
			battleToken.Add( BattleToken.waitTime(0.4f) );
			battleToken.Add( BattleToken.drawMiss(defenseUnitIndex) );
			
			battleToken.Add( BattleToken.playSe( SoundManager.SE_BATTLE_MISS ) );
			
			battleToken.Add( BattleToken.animePlay(24, defenseUnitIndex) );
			
		} else if(_criticalFlag){
			battleToken.Add( BattleToken.waitTime(0.05f) );
			// A critical chains effects 36, 34 and 33 with the critical sound, then a strong
			// screenShake(30.0f, 0.8f, 12), compared with the normal hit's screenShake(6, 0.8f,
			// 10).
			battleToken.Add( BattleToken.effectCreate3D(attackUnitIndex, 36, 20, 0, 20, -650, 4, 1.0f, 2 ) );
			battleToken.Add( BattleToken.playSe( SoundManager.SE_POISON_WORSEN ) );
			battleToken.Add( BattleToken.waitTime(1.0f) );
			
			battleToken.Add( BattleToken.effectCreate3D(attackUnitIndex, 34, 30, 0, -50, -750, 2, 1.0f, 0 ) );
			battleToken.Add( BattleToken.playSe( SoundManager.SE_POISON_CRITICAL ) );
			battleToken.Add( BattleToken.waitTime(0.5f) );
			
			battleToken.Add( BattleToken.effectCreate3D(attackUnitIndex, 33, 31, 0, -30, -850, 2, 1.0f, 0 ) );
			battleToken.Add( BattleToken.waitTime(0.1f) );
			
			battleToken.Add( BattleToken.screenShake(30.0f, 0.8f, 12) );
			battleToken.Add( BattleToken.waitTime(0.6f) );
			
			if(_guardFlag){
				battleToken.Add( BattleToken.animePlay(24, defenseUnitIndex) );
				battleToken.Add( BattleToken.playSe( SoundManager.SE_GUARD ) );
				
				battleToken.Add( BattleToken.drawGuard(defenseUnitIndex) );
				
				battleToken.Add( BattleToken.effectCreate(defenseUnitIndex, 12, 1000, 0*a, -50, 1.0f, false ) );
				
				// The guard slide uses 40 and 0.3s on both poison paths, unlike the 60 and 0.2s of
				// a fire critical.
				battleToken.Add( BattleToken.unitMove_1(defenseUnitIndex, (-tempDefX_2 -40)*a, 0.3f ) );
			} else {
				battleToken.Add( BattleToken.animePlay(8, defenseUnitIndex) );
				
				// On an unguarded poison critical the blow starts first, and drawCritical appears
				// 0.2s later; fire and ice show it before or alongside the blow.
				battleToken.Add( BattleToken.unitBlow(defenseUnitIndex, 140, 0.5f, 1, 110, _deadFlag) );
				battleToken.Add( BattleToken.waitTime(0.2f) );
				
				battleToken.Add( BattleToken.drawCritical(defenseUnitIndex) );
			}
			
			battleToken.Add( BattleToken.vibrationStart(0.5f) );
			battleToken.Add( BattleToken.hpGauge(defenseUnitIndex, 1.0f) );
		} else {
			battleToken.Add( BattleToken.waitTime(0.05f) );
			battleToken.Add( BattleToken.effectCreate3D(attackUnitIndex, 35, 20, 0, 0, -750, 4, 1.0f, 2 ) );
			battleToken.Add( BattleToken.playSe( SoundManager.SE_POISON_WORSEN ) );
			battleToken.Add( BattleToken.waitTime(1.0f) );
			
			battleToken.Add( BattleToken.effectCreate3D(attackUnitIndex, 32, 30, 0, -50, -700, 2, 1.0f, 0 ) );
			battleToken.Add( BattleToken.playSe( SoundManager.SE_POISON_ECO ) );
			
			// The normal hit queues the shake and the reaction with no waitTime after the second
			// effect.
			battleToken.Add( BattleToken.screenShake(6, 0.8f, 10) );
			
			if(_guardFlag){
				battleToken.Add( BattleToken.animePlay(24, defenseUnitIndex) );
				battleToken.Add( BattleToken.playSe( SoundManager.SE_GUARD ) );
				
				battleToken.Add( BattleToken.drawGuard(defenseUnitIndex) );
				
				battleToken.Add( BattleToken.effectCreate(defenseUnitIndex, 12, 1000, 0*a, -50, 1.0f, false ) );
				
				battleToken.Add( BattleToken.unitMove_1(defenseUnitIndex, (-tempDefX_2 -40)*a, 0.3f ) );
			} else {
				battleToken.Add( BattleToken.animePlay(8, defenseUnitIndex) );
				
				battleToken.Add( BattleToken.unitBlow(defenseUnitIndex, 133, 0.5f, 1, 90, _deadFlag) );
			}
			
			battleToken.Add( BattleToken.vibrationStart(0.5f) );
			battleToken.Add( BattleToken.hpGauge(defenseUnitIndex, 1.0f) );
		}
		
		battleToken.Add( BattleToken.waitTime(0.4f) );
		
		if( _deadFlag ){
			// Death pauses the defender's animation before unitDead and skips any status-effect
			// display.
			battleToken.Add( BattleToken.animePause(defenseUnitIndex) );
			battleToken.Add( BattleToken.unitDead(defenseUnitIndex) );
			battleToken.Add( BattleToken.waitTime(0.6f) );
		} else {
			if(_guardFlag){
				battleToken.Add( BattleToken.waitTime(0.8f) );
			}
			battleToken.Add( BattleToken.animePlay(0, defenseUnitIndex) );
			// The status display follows the same rules as fire: normal hits use -90*a, criticals
			// use -120*a, and each starts after a 0.3s wait.
			if( _abnormalStateId == DefineData.ABNORMAL_STATE_POISON) {
				battleToken.Add( BattleToken.waitTime(0.3f) );
				if(!_criticalFlag){
					drawPoison( battleToken, defenseUnitIndex, 100, -90*a, -60 );
				} else {
					drawPoison( battleToken, defenseUnitIndex, 100, -120*a, -60 );
				}
			} else if( _abnormalStateId == DefineData.ABNORMAL_STATE_STAN) {
				battleToken.Add( BattleToken.waitTime(0.3f) );
				if(!_criticalFlag){
					drawStan( battleToken, defenseUnitIndex, 100, -90*a, -60 );
				} else {
					drawStan( battleToken, defenseUnitIndex, 100, -120*a, -60 );
				}
			} else if( _abnormalStateId == DefineData.ABNORMAL_STATE_DARK) {
				battleToken.Add( BattleToken.waitTime(0.3f) );
				if(!_criticalFlag){
					drawDark( battleToken, defenseUnitIndex, 100, -90*a, -60 );
				} else {
					drawDark( battleToken, defenseUnitIndex, 100, -120*a, -60 );
				}
			}
		}
		
		// The closing pair of waits and the effect cleanup match the fire sequence.
		battleToken.Add( BattleToken.waitTime(0.8f) );
		battleToken.Add( BattleToken.waitTime(0.8f) );
		battleToken.Add( BattleToken.effectDestroyAll() );
		
	}
	
	
	
	//氷攻撃
	public static void attackIceMagic(List<BattleToken> battleToken, int _attribute, bool _deadFlag, bool _missFlag, bool _criticalFlag, bool _guardFlag, int _abnormalStateId ){
		
		//座標変数
		float a = 1;
		float b = 1;
		if( _attribute == BattleUnitObject.ATTRIBUTE_ALLY ){
		} else if( _attribute == BattleUnitObject.ATTRIBUTE_ENEMY ){
			a = -1;
			b = -1;
		}
		
		// The attacker and defender indices and the coordinate swap below work exactly as in the
		// fire builder.
		int attackUnitIndex = _attribute;
		int defenseUnitIndex = 1 - _attribute;
		
		float tempAtkX = attackUnitX;
		float tempAtkY = attackUnitY;
		float tempDefX = defenseUnitX;
		float tempDefY = defenseUnitY;
		
		float tempAtkX_2 = attackUnitX_2;
		float tempAtkY_2 = attackUnitY_2;
		float tempDefX_2 = defenseUnitX_2;
		float tempDefY_2 = defenseUnitY_2;
		
		if( _attribute == BattleUnitObject.ATTRIBUTE_ENEMY ){
			tempAtkX = defenseUnitX;
			tempAtkY = defenseUnitY;
			tempDefX = attackUnitX;
			tempDefY = attackUnitY;
			
			tempAtkX_2 = defenseUnitX_2;
			tempAtkY_2 = defenseUnitY_2;
			tempDefX_2 = attackUnitX_2;
			tempDefY_2 = attackUnitY_2;
		}
		
		// Ice has the same overall flow as fire and poison, with blizzard and ice effects and
		// sounds.
		battleToken.Add( BattleToken.sceneChangeFadeOut(4, 0.3f) );
		battleToken.Add( BattleToken.waitEffect() );
		battleToken.Add( BattleToken.changeBg() );
		battleToken.Add( BattleToken.backgroundSpeed(0) );
		battleToken.Add( BattleToken.unitActive(attackUnitIndex, false) );
		battleToken.Add( BattleToken.unitActive(defenseUnitIndex, true) );
		battleToken.Add( BattleToken.unitPositionXY(defenseUnitIndex, tempDefX_2*b*-1, tempDefY_2) );
		battleToken.Add( BattleToken.animePlay(0, defenseUnitIndex) );
		battleToken.Add( BattleToken.sceneChangeFadeIn(0.3f) );
		battleToken.Add( BattleToken.waitEffect() );
		
		battleToken.Add( BattleToken.drawSkillTriggerList(defenseUnitIndex) );
		battleToken.Add( BattleToken.waitTime(0.2f) );
		
		//回避
		if(_missFlag){
			battleToken.Add( BattleToken.waitTime(0.05f) );
			// On a miss, drawMiss is queued right after the second effect with no wait between
			// them.
			battleToken.Add( BattleToken.effectCreate3D(attackUnitIndex, 43, 20, 0, -20, -100, 1.45f, 1.0f, 2 ) );
			battleToken.Add( BattleToken.playSe( SoundManager.SE_BLIZZARD ) );
			battleToken.Add( BattleToken.waitTime(1.3f) );
			
			battleToken.Add( BattleToken.effectCreate3D(attackUnitIndex, 41, 30, 0, -60, -700, 1.2f, 1.0f, 2 ) );
			battleToken.Add( BattleToken.playSe( SoundManager.SE_ICE ) );
			battleToken.Add( BattleToken.drawMiss(defenseUnitIndex) );
			
			battleToken.Add( BattleToken.playSe( SoundManager.SE_BATTLE_MISS ) );
			
			battleToken.Add( BattleToken.animePlay(24, defenseUnitIndex) );
			
		} else if(_criticalFlag){
			battleToken.Add( BattleToken.waitTime(0.05f) );
			// The critical opens with the same blizzard effect 43 as the miss, then queues a 2D
			// effect 42 instead of 41. It plays SE_ICE and then SE_ICE_FINISH 0.2s apart before a
			// screenShake of strength 12.
			battleToken.Add( BattleToken.effectCreate3D(attackUnitIndex, 43, 20, 0, -20, -100, 1.45f, 1.0f, 2 ) );
			battleToken.Add( BattleToken.playSe( SoundManager.SE_BLIZZARD ) );
			battleToken.Add( BattleToken.waitTime(1.3f) );
			
			battleToken.Add( BattleToken.effectCreate(attackUnitIndex, 42, 30, 0, -80, 2, false) );
			battleToken.Add( BattleToken.playSe( SoundManager.SE_ICE ) );
			battleToken.Add( BattleToken.waitTime(0.2f) );
			
			battleToken.Add( BattleToken.playSe( SoundManager.SE_ICE_FINISH ) );
			battleToken.Add( BattleToken.waitTime(0.3f) );
			
			battleToken.Add( BattleToken.screenShake(12, 0.8f, 10) );
			
			if(_guardFlag){
				battleToken.Add( BattleToken.animePlay(24, defenseUnitIndex) );
				
				battleToken.Add( BattleToken.drawGuard(defenseUnitIndex) );
				battleToken.Add( BattleToken.playSe( SoundManager.SE_GUARD ) );
				
				battleToken.Add( BattleToken.effectCreate(defenseUnitIndex, 12, 1000, 0*a, -50, 1.0f, false ) );
				battleToken.Add( BattleToken.unitMove_1(defenseUnitIndex, (-tempDefX_2 -40)*a, 0.3f ) );
			} else {
				// On an unguarded ice critical, drawCritical is queued before the hit animation
				// and the blow.
				battleToken.Add( BattleToken.drawCritical(defenseUnitIndex) );
				
				battleToken.Add( BattleToken.animePlay(8, defenseUnitIndex) );
				battleToken.Add( BattleToken.unitBlow(defenseUnitIndex, 140, 0.5f, 1, 110, _deadFlag) );
			}
			
			battleToken.Add( BattleToken.hpGauge(defenseUnitIndex, 1.0f) );
			battleToken.Add( BattleToken.vibrationStart(0.5f) );
			
		} else {
			battleToken.Add( BattleToken.waitTime(0.05f) );
			// The normal hit places effect 43 at y -40 rather than -20 and waits 1.2s instead of
			// the 1.3s used by the miss and critical branches.
			battleToken.Add( BattleToken.effectCreate3D(attackUnitIndex, 43, 20, 0, -40, -100, 1.45f, 1.0f, 2 ) );
			battleToken.Add( BattleToken.playSe( SoundManager.SE_BLIZZARD ) );
			battleToken.Add( BattleToken.waitTime(1.2f) );
			
			battleToken.Add( BattleToken.effectCreate(attackUnitIndex, 41, 30, 0, -70, 2, false) );
			battleToken.Add( BattleToken.playSe( SoundManager.SE_ICE ) );
			
			battleToken.Add( BattleToken.screenShake(6, 0.8f, 10) );
			
			if( _guardFlag ){
				
				battleToken.Add( BattleToken.animePlay(24, defenseUnitIndex) );
				battleToken.Add( BattleToken.drawGuard(defenseUnitIndex) );
				battleToken.Add( BattleToken.playSe( SoundManager.SE_GUARD ) );
				
				battleToken.Add( BattleToken.effectCreate(defenseUnitIndex, 12, 1000, 0*a, -50, 1.0f, false ) );
				battleToken.Add( BattleToken.unitMove_1(defenseUnitIndex, (-tempDefX_2 -40)*a, 0.3f ) );
			} else {
				
				battleToken.Add( BattleToken.animePlay(8, defenseUnitIndex) );
				battleToken.Add( BattleToken.unitBlow(defenseUnitIndex, 133, 0.5f, 1, 90, _deadFlag) );
			}
			
			battleToken.Add( BattleToken.hpGauge(defenseUnitIndex, 1.0f) );
			
		}
		
		battleToken.Add( BattleToken.waitTime(0.4f) );
		
		if( _deadFlag ){
			// A fatal hit pauses and removes the defender inline, as poison does.
			battleToken.Add( BattleToken.animePause(defenseUnitIndex) );
			battleToken.Add( BattleToken.unitDead(defenseUnitIndex) );
			battleToken.Add( BattleToken.waitTime(0.6f) );
		} else {
			if(_guardFlag){
				battleToken.Add( BattleToken.waitTime(0.8f) );
			}
			battleToken.Add( BattleToken.animePlay(0, defenseUnitIndex) );
			if( _abnormalStateId == DefineData.ABNORMAL_STATE_POISON) {
				battleToken.Add( BattleToken.waitTime(0.3f) );
				if(!_criticalFlag){
					drawPoison( battleToken, defenseUnitIndex, 100, -90*a, -60 );
				} else {
					drawPoison( battleToken, defenseUnitIndex, 100, -120*a, -60 );
				}
			} else if( _abnormalStateId == DefineData.ABNORMAL_STATE_STAN) {
				battleToken.Add( BattleToken.waitTime(0.3f) );
				if(!_criticalFlag){
					drawStan( battleToken, defenseUnitIndex, 100, -90*a, -60 );
				} else {
					drawStan( battleToken, defenseUnitIndex, 100, -120*a, -60 );
				}
			} else if( _abnormalStateId == DefineData.ABNORMAL_STATE_DARK) {
				battleToken.Add( BattleToken.waitTime(0.3f) );
				if(!_criticalFlag){
					drawDark( battleToken, defenseUnitIndex, 100, -90*a, -60 );
				} else {
					drawDark( battleToken, defenseUnitIndex, 100, -120*a, -60 );
				}
			}
			
		}
		
		battleToken.Add( BattleToken.waitTime(0.8f) );
		// In ice, screenFadeOn sits between the two closing waits rather than at the start of the
		// sequence.
		battleToken.Add( BattleToken.screenFadeOn(false, 0) );
		battleToken.Add( BattleToken.waitTime(0.8f) );
		battleToken.Add( BattleToken.effectDestroyAll() );
		
	}
	
}
