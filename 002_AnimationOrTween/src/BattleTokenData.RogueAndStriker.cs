/*
 * Builds scripted battle cutscenes for a rogue attack, a physical striker attack and a magic
 * striker attack by appending BattleToken commands, in order, to the caller's list. Each method
 * works out a mirror sign from the attacking side and sets attacker and defender indices to
 * _attribute and 1 - _attribute. It then snapshots the class-level unit position fields, swapping
 * the attack and defense sets when the enemy attacks. The rogue and physical scripts queue an
 * approach, a dash off-screen with a scene change, a strike with miss, guard or hit branches and
 * an optional critical follow-up, a leap back, a status icon, and a final clear of effects.
 * attackStrikerMagic queues only the cast wind-up and hands the rest of the sequence to
 * attackMagic with the same arguments.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class BattleTokenData
{

	// シーフ用
	public static void attackRogue(List<BattleToken> battleToken, int _attribute, bool _deadFlag, bool _missFlag, bool _criticalFlag, bool _guardFlag, int _abnormalStateId, int _attackWeaponEffectId)
	{
		// Mirror signs: the horizontal offsets, several sound pans and the background speed below
		// are multiplied by these, so one script serves both sides; they stay 1 for the ally and
		// for any attribute that is neither constant, and become -1 for the enemy.
		float x = 1f;			// 攻撃側
		float x2 = 1f;			// 防御側
		if (_attribute == BattleUnitObject.ATTRIBUTE_ALLY) {
		} else if (_attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {
			x = -1f;
			x2 = -1f;
		}
		
		// With _attribute 0 the defender is 1, and with 1 it is 0; the pairing only gives a valid
		// opposite index for those two values.
		int attackUnitNo = _attribute;
		int defenseUnitNo = 1 - _attribute;


		// Snapshots of the class-level positions; the swap below makes the orgAttack values hold
		// the attacker's coordinates and the orgDefense values hold the defender's, whichever side
		// attacks.
		float orgAttackX = attackUnitX;
		float orgAttackY = attackUnitY;
		float orgDefenseX = defenseUnitX;
		float orgDefenseY = defenseUnitY;
		
		float orgAttackX_2 = attackUnitX_2;
		float orgAttackY_2 = attackUnitY_2;
		float orgDefenseX_2 = defenseUnitX_2;
		float orgDefenseY_2 = defenseUnitY_2;

		if (_attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {
			// 攻撃側
			orgAttackX = defenseUnitX;
			orgAttackY = defenseUnitY;
			// 防御側
			orgDefenseX = attackUnitX;
			orgDefenseY = attackUnitY;

			// 攻撃側
			orgAttackX_2 = defenseUnitX_2;
			orgAttackY_2 = defenseUnitY_2;
			// 防御側
			orgDefenseX_2 = attackUnitX_2;
			orgDefenseY_2 = attackUnitY_2;
		}

		// Opening approach: the attacker moves to its own original X, mirrored by x, over 1s, then
		// winds up before the dash.
		battleToken.Add(BattleToken.unitMove_1(attackUnitNo, orgAttackX * x, 1f));
		battleToken.Add(BattleToken.waitTime(1.4f));
		battleToken.Add(BattleToken.animePlay(19, attackUnitNo, true));
		battleToken.Add(BattleToken.unitBlow(attackUnitNo, 100f, 0.2f, 1, 0f, false));
		battleToken.Add(BattleToken.unitMove_1(attackUnitNo, 60f * x, 0.6f));
		battleToken.Add(BattleToken.waitTime(0.3f));
		battleToken.Add(BattleToken.animePlay(13, attackUnitNo, true));
		battleToken.Add(BattleToken.playSe(SoundManager.SE_FAST_RUN, x, -x * 0.6f, 0.8f, 0f, SoundManager.PAN_PLAYTYPE.ONCE));

		// 背景をスクロールさせましょう
		battleToken.Add(BattleToken.backgroundSpeed(5f * x));
		// Dash off-screen: -500 for the ally becomes +500 for the enemy, while the background
		// scrolls at 5 * x during the run.
		battleToken.Add(BattleToken.unitMove_1(attackUnitNo, -500f * x, 0.5f));
		battleToken.Add(BattleToken.waitTime(0.8f));
		// waitEffect sits between the scene change out and changeBg, so the background is only
		// swapped once the transition effect has finished.
		battleToken.Add(BattleToken.sceneChangeOut(attackUnitNo));

		battleToken.Add(BattleToken.waitEffect());
		battleToken.Add(BattleToken.changeBg());

		// 背景をスクロールを止める
		battleToken.Add(BattleToken.backgroundSpeed(0f));
		// With the background stopped, the attacker is reset and placed at 400 * x on its original
		// Y, ready for the next scene.
		battleToken.Add(BattleToken.unitMove_2(attackUnitNo, 0f * x));
		battleToken.Add(BattleToken.unitPositionXY(attackUnitNo, 400f * x, orgAttackY));

		// The defender is activated, placed at the mirrored -orgDefenseX_2 and set to idle
		// animation 0 before the scene change in, so it is already in place when the new scene
		// appears; for an ally attack with orgDefenseX_2 = 200 it lands at X = -200.
		battleToken.Add(BattleToken.unitActive(defenseUnitNo, true));
		battleToken.Add(BattleToken.unitPositionXY(defenseUnitNo, -orgDefenseX_2 * x2, orgDefenseY_2));
		battleToken.Add(BattleToken.animePlay(0, defenseUnitNo, true));


		battleToken.Add(BattleToken.sceneChangeIn(attackUnitNo));

		battleToken.Add(BattleToken.waitEffect());
		// The defender's skill trigger list is drawn only after the transition in has finished.
		battleToken.Add(BattleToken.drawSkillTriggerList(defenseUnitNo));

		battleToken.Add(BattleToken.unitMove_2(attackUnitNo, -1600f * x));
		battleToken.Add(BattleToken.animePlay(1, attackUnitNo, true));
		battleToken.Add(BattleToken.waitAnime(attackUnitNo));

		battleToken.Add(BattleToken.unitMove_2(attackUnitNo, 0f * x));

		// Miss: the defender plays animation 24 with the miss label and sound, and no hit effect,
		// screen shake or HP gauge update is queued.
		if (_missFlag) {
			battleToken.Add(BattleToken.drawMiss(defenseUnitNo));
			battleToken.Add(BattleToken.playSe(SoundManager.SE_BATTLE_MISS, -x, -x));
			battleToken.Add(BattleToken.animePlay(24, defenseUnitNo, true));
			battleToken.Add(BattleToken.waitAnime(attackUnitNo));
			battleToken.Add(BattleToken.unitMove_2(attackUnitNo, 0f * x));
			battleToken.Add(BattleToken.waitAnime(attackUnitNo));
		} else {
			// On a guard the attack voice is left out; the guard branch below plays SE_GUARD
			// instead.
			if (!_guardFlag) {
				battleToken.Add(BattleToken.playSe(SoundManager.SE_COMMANDER_ATTACK, x * 0.7f, -x, 0.7f, 0f, SoundManager.PAN_PLAYTYPE.ONCE));
			}

			// The slash goes at 185 * x, and the hit effect and weapon sound are queued after
			// waitEffect, so they follow the slash effect.
			zangeki(battleToken, 185f * x, _attackWeaponEffectId);

			battleToken.Add(BattleToken.unitPositionXY(attackUnitNo, 100f * x, orgAttackY));
			battleToken.Add(BattleToken.waitEffect());

			battleToken.Add(BattleToken.effectZangekiFadeOut());
			zangekiEffect_1(battleToken, attackUnitNo, 30, _attackWeaponEffectId, 0f * x2, orgAttackY + 50f, 2f);
			effectSe(battleToken, _attackWeaponEffectId, _guardFlag);

			battleToken.Add(BattleToken.screenShake(20f, 0.3f, 4));
			
			if (_guardFlag) {
				battleToken.Add(BattleToken.animePlay(24, defenseUnitNo, true));
				battleToken.Add(BattleToken.playSe(SoundManager.SE_GUARD, -x, -x));
				// On a guarded critical the guard label is left to the critical branch, which
				// draws it, so it appears only once.
				if (!_criticalFlag) {
					battleToken.Add(BattleToken.drawGuard(defenseUnitNo));
				}
				battleToken.Add(BattleToken.effectCreate(defenseUnitNo, 12, 1000, (0f) * x, -50, 1f, false, 1f, 2));
				battleToken.Add(BattleToken.unitMove_1(defenseUnitNo, (-orgDefenseX_2 - 40f) * x, 0.2f));
			} else {
				battleToken.Add(BattleToken.animePlay(8, defenseUnitNo, true));
				battleToken.Add(BattleToken.unitBlow(defenseUnitNo, 100f, 0.3f, 1, 30f, _deadFlag));
			}
			// A normal hit sends one HP gauge update of 1.0, while the critical path splits it
			// into two 0.5 updates, one after each strike; in both, drawDead comes after the final
			// gauge update.
			if (!_criticalFlag) {	// 通常攻撃
				battleToken.Add(BattleToken.hpGauge(defenseUnitNo, 1.0f));
				if (_deadFlag) {
					drawDead(battleToken, defenseUnitNo, 0.6f);
				}
				battleToken.Add(BattleToken.waitAnime(attackUnitNo));
				battleToken.Add(BattleToken.waitTime(0.1f));
			} else {	// クリティカル
				battleToken.Add(BattleToken.hpGauge(defenseUnitNo, 0.5f));
				battleToken.Add(BattleToken.waitAnime(attackUnitNo));

				// Critical follow-up: the screen fade is switched on here and off at the end of
				// this branch, around a move to 400 * x, a flash effect with SE_PIKAN, a dash to
				// -260 * x and a second slash at -95 * x.
				battleToken.Add(BattleToken.animePlay(3, attackUnitNo, true));
				battleToken.Add(BattleToken.screenFadeOn(true, 0));
				battleToken.Add(BattleToken.unitMove_2(attackUnitNo, 400f * x));
				battleToken.Add(BattleToken.waitAnime(attackUnitNo));

				battleToken.Add(BattleToken.unitMove_2(attackUnitNo, 0f * x));
				battleToken.Add(BattleToken.waitAnime(attackUnitNo));

				// The attacker animation is paused for the 0.6s flash and resumed before the
				// second dash.
				battleToken.Add(BattleToken.animePause(attackUnitNo));
				battleToken.Add(BattleToken.effectCreate(attackUnitNo, 0, 50, 140f * x2, orgAttackY + 8f, 0.8f));
				battleToken.Add(BattleToken.playSe(SoundManager.SE_PIKAN, x * 0.8f, x * 0.8f));
				battleToken.Add(BattleToken.waitTime(0.6f));
				battleToken.Add(BattleToken.animeResume(attackUnitNo));
				battleToken.Add(BattleToken.unitMove_1(attackUnitNo, -260f * x, 0.6f));
				battleToken.Add(BattleToken.waitAnime(attackUnitNo));

				if (!_guardFlag) {
					battleToken.Add(BattleToken.playSe(SoundManager.SE_COMMANDER_CRITICAL, x * 0.7f, -x, 0.6f, 0f, SoundManager.PAN_PLAYTYPE.ONCE));
				}

				zangeki(battleToken, -95 * x, _attackWeaponEffectId);
				battleToken.Add(BattleToken.vibrationStart(0.5f));

				battleToken.Add(BattleToken.waitEffect());

				battleToken.Add(BattleToken.effectZangekiFadeOut());
				
				roguHitEffect_1(battleToken, attackUnitNo, 31, _attackWeaponEffectId, -60f * x2, orgAttackY + 50f, 2f);
				effectSe(battleToken, _attackWeaponEffectId, _guardFlag);

				battleToken.Add(BattleToken.screenShake(27f, 0.4f, 5));

				// Guarded critical: the defender slides to -orgDefenseX_2 - 80, twice the 40 of
				// the normal guard, and the guard label is always drawn here.
				if (_guardFlag) {
					battleToken.Add(BattleToken.animePlay(24, defenseUnitNo, true));
					battleToken.Add(BattleToken.playSe(SoundManager.SE_GUARD, -x, -x));
					battleToken.Add(BattleToken.drawGuard(defenseUnitNo));
					battleToken.Add(BattleToken.effectCreate(defenseUnitNo, 12, 1001, (-40f) * x, -50, 1f, false, 1f, 2));
					battleToken.Add(BattleToken.unitMove_1(defenseUnitNo, (-orgDefenseX_2 - 80f) * x, 0.2f));
				} else {
					battleToken.Add(BattleToken.drawCritical(defenseUnitNo));
					battleToken.Add(BattleToken.animePlay(8, defenseUnitNo, true));
					battleToken.Add(BattleToken.unitBlow(defenseUnitNo, 120f, 0.3f, 1, 100f, _deadFlag));
				}
				battleToken.Add(BattleToken.vibrationStart(0.5f));

				battleToken.Add(BattleToken.hpGauge(defenseUnitNo, 0.5f));
				// drawDead is queued after the second gauge update, so a killed defender's death
				// follows the full critical damage.
				if (_deadFlag) {
					drawDead(battleToken, defenseUnitNo, 0.6f);
				}

				battleToken.Add(BattleToken.waitAnime(attackUnitNo));

				battleToken.Add(BattleToken.animePause(attackUnitNo));

				battleToken.Add(BattleToken.screenFadeOn(false, 0));
			}
		}

		// つかう
		battleToken.Add(BattleToken.animePlay(19, attackUnitNo, true));
		// Leap back: the attacker moves 600 * x over 0.8s with a jump of 260; unitPositionH resets
		// its height at the end.
		battleToken.Add(BattleToken.unitMove_1(attackUnitNo, 600f * x, 0.8f));
		battleToken.Add(BattleToken.unitJump(attackUnitNo, 260, 0.2f));

		// A killed defender gets only the 0.4s wait, with no idle reset and no status icon.
		if (_deadFlag) {
			battleToken.Add(BattleToken.waitTime(0.4f));
		} else {
			battleToken.Add(BattleToken.waitTime(0.4f));
			// After a guard or miss the defender is set back to idle animation 0; after a plain
			// hit no reset is queued.
			if (_guardFlag || _missFlag) {
				battleToken.Add(BattleToken.animePlay(0, defenseUnitNo, true));
			}

			// Status icon with 100 as the second argument; X is -40 * x after a normal hit and
			// -120 * x after a critical, so an enemy critical gives +120. An id other than the
			// three constants draws nothing.
			if (_abnormalStateId == DefineData.ABNORMAL_STATE_POISON) {
				if (!_criticalFlag) {
					drawPoison(battleToken, defenseUnitNo, 100, -40f * x, -60);
				} else {
					drawPoison(battleToken, defenseUnitNo, 100, -120f * x, -60);
				}
			} else if (_abnormalStateId == DefineData.ABNORMAL_STATE_STAN) {
				if (!_criticalFlag) {
					drawStan(battleToken, defenseUnitNo, 100, -40f * x, -60);
				} else {
					drawStan(battleToken, defenseUnitNo, 100, -120f * x, -60);
				}
			} else if (_abnormalStateId == DefineData.ABNORMAL_STATE_DARK) {
				if (!_criticalFlag) {
					drawDark(battleToken, defenseUnitNo, 100, -40f * x, -60);
				} else {
					drawDark(battleToken, defenseUnitNo, 100, -120f * x, -60);
				}
			}
		}

		// Final 0.8s hold, then the attacker's height is reset after the jump and all effects are
		// destroyed, so none carry into the next sequence.
		battleToken.Add(BattleToken.waitTime(0.8f));
		battleToken.Add(BattleToken.unitPositionH(attackUnitNo, 0));

		battleToken.Add(BattleToken.effectDestroyAll());
	}
	
	
	
	// ストライカー用 (物理)
	public static void attackStrikerPhysics(List<BattleToken> battleToken, int _attribute, bool _deadFlag, bool _missFlag, bool _criticalFlag, bool _guardFlag, int _abnormalStateId, int _attackWeaponEffectId)
	{
		// Same mirror signs, unit indices and position snapshot as the rogue script.
		float x = 1f;			// 攻撃側
		float x2 = 1f;			// 防御側
		if (_attribute == BattleUnitObject.ATTRIBUTE_ALLY) {
		} else if (_attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {
			x = -1f;
			x2 = -1f;
		}
		
		int attackUnitNo = _attribute;
		int defenseUnitNo = 1 - _attribute;
		
		
		float orgAttackX = attackUnitX;
		float orgAttackY = attackUnitY;
		float orgDefenseX = defenseUnitX;
		float orgDefenseY = defenseUnitY;
		
		float orgAttackX_2 = attackUnitX_2;
		float orgAttackY_2 = attackUnitY_2;
		float orgDefenseX_2 = defenseUnitX_2;
		float orgDefenseY_2 = defenseUnitY_2;
		
		if (_attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {
			// 攻撃側
			orgAttackX = defenseUnitX;
			orgAttackY = defenseUnitY;
			// 防御側
			orgDefenseX = attackUnitX;
			orgDefenseY = attackUnitY;
			
			// 攻撃側
			orgAttackX_2 = defenseUnitX_2;
			orgAttackY_2 = defenseUnitY_2;
			// 防御側
			orgDefenseX_2 = attackUnitX_2;
			orgDefenseY_2 = attackUnitY_2;
		}
		
		// The wind-up plays animation 23 with a rifle charge sound and waits for the animation to
		// end; the dash and scene change that follow match the rogue script.
		battleToken.Add(BattleToken.unitMove_1(attackUnitNo, orgAttackX * x, 1f));
		battleToken.Add(BattleToken.waitTime(1.0f));
		battleToken.Add(BattleToken.animePlay(23, attackUnitNo, true));
		battleToken.Add(BattleToken.waitTime(0.2f));
		battleToken.Add(BattleToken.playSe(SoundManager.SE_ATTACK_RIFLE_CHARGE, x, x));

		battleToken.Add(BattleToken.waitAnime(attackUnitNo));

		battleToken.Add(BattleToken.animePlay(13, attackUnitNo, true));
		battleToken.Add(BattleToken.playSe(SoundManager.SE_FAST_RUN, x, -x * 0.6f, 0.8f, 0f, SoundManager.PAN_PLAYTYPE.ONCE));

		// 背景をスクロールさせましょう
		battleToken.Add(BattleToken.backgroundSpeed(5f * x));
		battleToken.Add(BattleToken.unitMove_1(attackUnitNo, -500f * x, 0.5f));
		battleToken.Add(BattleToken.waitTime(0.8f));
		battleToken.Add(BattleToken.sceneChangeOut(attackUnitNo));

		battleToken.Add(BattleToken.waitEffect());
		battleToken.Add(BattleToken.changeBg());

		// 背景をスクロールを止める
		battleToken.Add(BattleToken.backgroundSpeed(0f));
		battleToken.Add(BattleToken.unitMove_2(attackUnitNo, 0f * x));
		battleToken.Add(BattleToken.unitPositionXY(attackUnitNo, 400f * x, orgAttackY));
		
		battleToken.Add(BattleToken.unitActive(defenseUnitNo, true));
		// Defender placement and idle animation are queued before the scene change in, as in the
		// rogue script.
		battleToken.Add(BattleToken.unitPositionXY(defenseUnitNo, -orgDefenseX_2 * x2, orgDefenseY_2));
		battleToken.Add(BattleToken.animePlay(0, defenseUnitNo, true));
		
		
		battleToken.Add(BattleToken.sceneChangeIn(attackUnitNo));
		
		battleToken.Add(BattleToken.waitEffect());
		battleToken.Add(BattleToken.drawSkillTriggerList(defenseUnitNo));
		
		// The striker closes to 100 * x over 0.2s before the strike animation.
		battleToken.Add(BattleToken.unitMove_1(attackUnitNo, 100f * x, 0.2f));
		// The third argument is true only for a hit with WEAPON_EFFECT_TYPE_NON; a miss or any
		// weapon effect passes false.
		battleToken.Add(BattleToken.animePlay(1, attackUnitNo, _missFlag == false && _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_NON ? true : false));
		battleToken.Add(BattleToken.waitAnime(attackUnitNo));
		
		battleToken.Add(BattleToken.unitMove_2(attackUnitNo, -80f * x));
		
		if (_missFlag) {
			battleToken.Add(BattleToken.drawMiss(defenseUnitNo));
			battleToken.Add(BattleToken.playSe(SoundManager.SE_BATTLE_MISS, -x, -x));
			battleToken.Add(BattleToken.animePlay(24, defenseUnitNo, true));
			battleToken.Add(BattleToken.waitAnime(attackUnitNo));
			battleToken.Add(BattleToken.unitMove_2(attackUnitNo, 0f * x));
			battleToken.Add(BattleToken.waitAnime(attackUnitNo));
		} else {
			// The shake is queued before the guard check, so guarded and unguarded hits both
			// shake.
			battleToken.Add(BattleToken.screenShake(20f, 0.3f, 4));

			// Guard: animation 24, a guard label only when not critical, a 40 slide back, then
			// five SE_GUARD plays 0.1s apart.
			if (_guardFlag) {
				battleToken.Add(BattleToken.animePlay(24, defenseUnitNo, true));
				
				if (!_criticalFlag) {
					battleToken.Add(BattleToken.drawGuard(defenseUnitNo));
				}

				battleToken.Add(BattleToken.effectCreate(defenseUnitNo, 12, 1000, (0f) * x, -50, 1f, false, 1f, 2));
				battleToken.Add(BattleToken.unitMove_1(defenseUnitNo, (-orgDefenseX_2 - 40f) * x, 0.2f));
				battleToken.Add(BattleToken.playSe(SoundManager.SE_GUARD, -x, -x));
				battleToken.Add(BattleToken.waitTime(0.1f));
				battleToken.Add(BattleToken.playSe(SoundManager.SE_GUARD, -x, -x));
				battleToken.Add(BattleToken.waitTime(0.1f));
				battleToken.Add(BattleToken.playSe(SoundManager.SE_GUARD, -x, -x));
				battleToken.Add(BattleToken.waitTime(0.1f));
				battleToken.Add(BattleToken.playSe(SoundManager.SE_GUARD, -x, -x));
				battleToken.Add(BattleToken.waitTime(0.1f));
				battleToken.Add(BattleToken.playSe(SoundManager.SE_GUARD, -x, -x));
				// ガード
			} else {
				// Unguarded hit: the blow passes false rather than _deadFlag; a death is shown
				// only by drawDead after the gauge update.
				battleToken.Add(BattleToken.unitBlow(defenseUnitNo, 40f, 0.9f, 5, 60f, false));
				battleToken.Add(BattleToken.animePlay(8, defenseUnitNo, true));
				
				strikerHitEffect_1(battleToken, attackUnitNo, 30, _attackWeaponEffectId, x, -60f * x2, orgAttackY + 50f, 2f);
			}

			// Normal hit: one 1.0 gauge update, drawDead if killed, then the attacker returns to 0
			// * x and its animation is waited on.
			if (!_criticalFlag) {	// 通常攻撃

				battleToken.Add(BattleToken.hpGauge(defenseUnitNo, 1.0f));

				if (_deadFlag) {
					drawDead(battleToken, defenseUnitNo, 0.6f);
				}

				battleToken.Add(BattleToken.waitAnime(attackUnitNo));
				battleToken.Add(BattleToken.unitMove_2(attackUnitNo, 0f * x));
				battleToken.Add(BattleToken.waitAnime(attackUnitNo));
			} else {	// クリティカル

				// Critical: the first 0.5 gauge update comes before the fade-framed second strike,
				// which adds the other 0.5.
				battleToken.Add(BattleToken.hpGauge(defenseUnitNo, 0.5f));

				battleToken.Add(BattleToken.waitAnime(attackUnitNo));
				battleToken.Add(BattleToken.unitMove_2(attackUnitNo, 0f * x));
				battleToken.Add(BattleToken.waitAnime(attackUnitNo));

				// Under the screen fade the attacker plays animation 3, moves to 200 * x, shows a
				// flash at 240 * x2 with SE_PIKAN, then dashes to -400 * x with a punch sound and
				// a slash at -90 * x.
				battleToken.Add(BattleToken.animePlay(3, attackUnitNo, true));
				battleToken.Add(BattleToken.waitAnime(attackUnitNo));
				battleToken.Add(BattleToken.screenFadeOn(true, 0));

				battleToken.Add(BattleToken.unitMove_1(attackUnitNo, 200f * x, 0.5f));
				battleToken.Add(BattleToken.waitAnime(attackUnitNo));

				battleToken.Add(BattleToken.effectCreate(attackUnitNo, 0, 50, 240f * x2, orgAttackY + 30f, 2f, false, 1f, 2));
				battleToken.Add(BattleToken.playSe(SoundManager.SE_PIKAN, x * 0.8f, x * 0.8f));

				battleToken.Add(BattleToken.waitAnime(attackUnitNo));
				battleToken.Add(BattleToken.unitMove_1(attackUnitNo, -400f * x, 0.3f));

				battleToken.Add(BattleToken.playSe(SoundManager.SE_ATTACK_PUNCH_S, x * 0.7f, -x, 0.6f, 0f, SoundManager.PAN_PLAYTYPE.ONCE));

				zangeki(battleToken, -90 * x, _attackWeaponEffectId);
				battleToken.Add(BattleToken.vibrationStart(0.5f));

				battleToken.Add(BattleToken.waitEffect());

				battleToken.Add(BattleToken.effectZangekiFadeOut());
				
				// The second hit uses effect id 36 at -60 * x2, then the weapon sound for
				// _attackWeaponEffectId.
				strikerHitEffect_2(battleToken, attackUnitNo, 36, _attackWeaponEffectId, -60f * x2, orgAttackY + 50f, 2f);
				effectSe(battleToken, _attackWeaponEffectId, _guardFlag);

				battleToken.Add(BattleToken.screenShake(27f, 0.4f, 5));
				
				// Guarded critical mirrors the rogue script: animation 24, SE_GUARD, guard label
				// and a slide to -orgDefenseX_2 - 80.
				if (_guardFlag) {
					battleToken.Add(BattleToken.animePlay(24, defenseUnitNo, true));
					battleToken.Add(BattleToken.playSe(SoundManager.SE_GUARD, -x, -x));
					battleToken.Add(BattleToken.drawGuard(defenseUnitNo));
					battleToken.Add(BattleToken.effectCreate(defenseUnitNo, 12, 1001, (-40f) * x, -50, 1f, false, 1f, 2));
					battleToken.Add(BattleToken.unitMove_1(defenseUnitNo, (-orgDefenseX_2 - 80f) * x, 0.2f));
				} else {
					battleToken.Add(BattleToken.drawCritical(defenseUnitNo));
					battleToken.Add(BattleToken.animePlay(8, defenseUnitNo, true));
					battleToken.Add(BattleToken.unitBlow(defenseUnitNo, 120f, 0.3f, 1, 100f, _deadFlag));
				}
				battleToken.Add(BattleToken.vibrationStart(0.5f));



				battleToken.Add(BattleToken.hpGauge(defenseUnitNo, 0.5f));

				if (_deadFlag) {
					drawDead(battleToken, defenseUnitNo, 0.6f);
				}

				battleToken.Add(BattleToken.waitAnime(attackUnitNo));

				// The attacker stays paused while the fade is switched off; the closing sequence
				// starts animation 19 next.
				battleToken.Add(BattleToken.animePause(attackUnitNo));

				battleToken.Add(BattleToken.screenFadeOn(false, 0));
			}
		}

		// つかう
		battleToken.Add(BattleToken.animePlay(19, attackUnitNo, true));
		battleToken.Add(BattleToken.unitMove_1(attackUnitNo, 600f * x, 0.8f));
		battleToken.Add(BattleToken.unitJump(attackUnitNo, 260, 0.2f));
		
		// Unlike the rogue script, no wait is queued for a killed defender here, so it goes
		// straight to the final 0.8s hold.
		if (_deadFlag) {

		} else {
			battleToken.Add(BattleToken.waitTime(0.3f));
			if (_guardFlag || _missFlag) {
				battleToken.Add(BattleToken.animePlay(0, defenseUnitNo, true));
			}

			// Status icon offsets are wider than the rogue's: -50 * x after a normal hit and -150
			// * x after a critical.
			if (_abnormalStateId == DefineData.ABNORMAL_STATE_POISON) {
				if (!_criticalFlag) {
					drawPoison(battleToken, defenseUnitNo, 100, -50f * x, -60);
				} else {
					drawPoison(battleToken, defenseUnitNo, 100, -150f * x, -60);
				}
			} else if (_abnormalStateId == DefineData.ABNORMAL_STATE_STAN) {
				if (!_criticalFlag) {
					drawStan(battleToken, defenseUnitNo, 100, -50f * x, -60);
				} else {
					drawStan(battleToken, defenseUnitNo, 100, -150f * x, -60);
				}
			} else if (_abnormalStateId == DefineData.ABNORMAL_STATE_DARK) {
				if (!_criticalFlag) {
					drawDark(battleToken, defenseUnitNo, 100, -50f * x, -60);
				} else {
					drawDark(battleToken, defenseUnitNo, 100, -150f * x, -60);
				}
			}
		}
		
		// Same ending as the rogue script: final hold, height reset and removal of every effect.
		battleToken.Add(BattleToken.waitTime(0.8f));
		battleToken.Add(BattleToken.unitPositionH(attackUnitNo, 0));
		
		battleToken.Add(BattleToken.effectDestroyAll());
	}
	
	
	// ストライカー用 (魔法タイプ)
	public static void attackStrikerMagic(List<BattleToken> battleToken, int _attribute, bool _deadFlag, bool _missFlag, bool _criticalFlag, bool _guardFlag, int _abnormalStateId, int _attackWeaponEffectId)
	{
		// Same mirror signs, unit indices and position snapshot as the other two scripts.
		float x = 1f;			// 攻撃側
		float x2 = 1f;			// 防御側
		if (_attribute == BattleUnitObject.ATTRIBUTE_ALLY) {
		} else if (_attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {
			x = -1f;
			x2 = -1f;
		}
		
		int attackUnitNo = _attribute;
		int defenseUnitNo = 1 - _attribute;
		
		
		float orgAttackX = attackUnitX;
		float orgAttackY = attackUnitY;
		float orgDefenseX = defenseUnitX;
		float orgDefenseY = defenseUnitY;
		
		float orgAttackX_2 = attackUnitX_2;
		float orgAttackY_2 = attackUnitY_2;
		float orgDefenseX_2 = defenseUnitX_2;
		float orgDefenseY_2 = defenseUnitY_2;
		
		if (_attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {
			// 攻撃側
			orgAttackX = defenseUnitX;
			orgAttackY = defenseUnitY;
			// 防御側
			orgDefenseX = attackUnitX;
			orgDefenseY = attackUnitY;
			
			// 攻撃側
			orgAttackX_2 = defenseUnitX_2;
			orgAttackY_2 = defenseUnitY_2;
			// 防御側
			orgDefenseX_2 = attackUnitX_2;
			orgDefenseY_2 = attackUnitY_2;
		}
		
		// Approach, then a 2s hold before the cast; SE_MAGIC01 uses the LOOP_BACK pan type, and
		// the screen fade switched on here is not switched off within this method.
		battleToken.Add(BattleToken.unitMove_1(attackUnitNo, orgAttackX * x, 1f));
		battleToken.Add(BattleToken.waitTime(2.0f));
		battleToken.Add(BattleToken.playSe(SoundManager.SE_MAGIC01, x, -x, 0.18f, 0f, SoundManager.PAN_PLAYTYPE.LOOP_BACK));
		battleToken.Add(BattleToken.screenFadeOn(true, 0));
		
		// Normal cast: animation 5 with SE_SYUWA_2 at 1.6s. A critical instead plays animation 7,
		// a flash effect at 35 * x with SE_PIKAN, then SE_SYUWA_2, waiting for the animation
		// between steps.
		if (!_criticalFlag) {
			battleToken.Add(BattleToken.animePlay(5, attackUnitNo, true));
			battleToken.Add(BattleToken.waitTime(1.6f));
			battleToken.Add(BattleToken.playSe(SoundManager.SE_SYUWA_2, 0.8f * x, -0.8f * x, 0.4f, 0.1f, SoundManager.PAN_PLAYTYPE.ONCE));
			battleToken.Add(BattleToken.waitAnime(attackUnitNo));
		} else {
			battleToken.Add(BattleToken.animePlay(7, attackUnitNo, true));
			battleToken.Add(BattleToken.waitAnime(attackUnitNo));
			
			battleToken.Add(BattleToken.effectCreate(attackUnitNo, 0, 50, 35f * x, orgAttackY + 40f, 2f, false, 1f, 2));
			battleToken.Add(BattleToken.playSe(SoundManager.SE_PIKAN, x * 0.8f, x * 0.8f));

			battleToken.Add(BattleToken.waitAnime(attackUnitNo));

			battleToken.Add(BattleToken.playSe(SoundManager.SE_SYUWA_2, 0.8f * x, -0.8f * x, 0.4f, 0.1f, SoundManager.PAN_PLAYTYPE.ONCE));
			battleToken.Add(BattleToken.waitAnime(attackUnitNo));
			
		}

		// The rest of the sequence comes from attackMagic with the same arguments, so the hit,
		// miss, guard, critical and status handling follow that method.
		attackMagic(battleToken, _attribute, _deadFlag, _missFlag, _criticalFlag, _guardFlag, _abnormalStateId, _attackWeaponEffectId);
	}

}
