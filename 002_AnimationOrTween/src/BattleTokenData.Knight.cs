/*
 * Appends the tokens of one melee sword attack, in play order, to a caller's list. attackKnight
 * and attackFencer both call attackSword and differ only in how far the attacker steps in and
 * where it stands for the critical second strike. The sequence walks the attacker off, swaps the
 * background, brings both units on, strikes, then branches on miss, guard and critical before the
 * attacker leaps away; the flags only select tokens, and no damage is computed here.
 */
using System.Collections.Generic;

public partial class BattleTokenData {

	//ナイト専用
	public static void attackKnight(List<BattleToken> battleToken, int _attribute, bool _deadFlag, bool _missFlag, bool _criticalFlag, bool _guardFlag, int _abnormalStateId, int _attackWeaponEffectId) {
		attackSword(battleToken, _attribute, _deadFlag, _missFlag, _criticalFlag, _guardFlag, _abnormalStateId, _attackWeaponEffectId, 60f, -50f);
	}

	//フェンサー専用
	public static void attackFencer(List<BattleToken> battleToken, int _attribute, bool _deadFlag, bool _missFlag, bool _criticalFlag, bool _guardFlag, int _abnormalStateId, int _attackWeaponEffectId) {
		attackSword(battleToken, _attribute, _deadFlag, _missFlag, _criticalFlag, _guardFlag, _abnormalStateId, _attackWeaponEffectId, 107f, -100f);
	}

	private static void attackSword(List<BattleToken> battleToken, int _attribute, bool _deadFlag, bool _missFlag, bool _criticalFlag, bool _guardFlag, int _abnormalStateId, int _attackWeaponEffectId, float _attackX, float _criticalX) {
		// attribute is 1 for an ally attacker and -1 for an enemy one; multiplying X offsets and
		// sound pans by it mirrors the whole sequence, so the 800 placement becomes -800 for an
		// enemy.
		float attribute = 1f;
		if(_attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {
			attribute = -1f;
		}

		int live = _attribute;
		// live indexes the attacker and dead the defender; with attributes 0 and 1, 1 - _attribute
		// picks the other side.
		int dead = 1 - _attribute;
		float attackUnitY_work = attackUnitY;
		float defenseUnitX_2_work = defenseUnitX_2;
		float defenseUnitY_2_work = defenseUnitY_2;
		// For an enemy attacker the base coordinates are swapped, so the attacker takes the
		// defense-side Y and the defender the attack-side X and Y.
		if(_attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {
			attackUnitY_work = defenseUnitY;
			defenseUnitX_2_work = attackUnitX_2;
			defenseUnitY_2_work = attackUnitY_2;
		}

		battleToken.Add(BattleToken.waitTime(1));
		battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_WALK, live, true));
		battleToken.Add(BattleToken.playSe(SoundManager.SE_COMMANDER_BATTLEWALK, attribute, -attribute, 0.6f, 0f, SoundManager.PAN_PLAYTYPE.ONCE));
		battleToken.Add(BattleToken.unitMove_1(live, 0f, 2f));
		battleToken.Add(BattleToken.backgroundSpeed(2f * attribute));
		battleToken.Add(BattleToken.waitTime(0.8f));
		battleToken.Add(BattleToken.unitMove_1(live, -533f * attribute, 5));
		battleToken.Add(BattleToken.waitTime(0.5f));
		battleToken.Add(BattleToken.sceneChangeOut(live));
		battleToken.Add(BattleToken.waitEffect());
		battleToken.Add(BattleToken.changeBg());
		battleToken.Add(BattleToken.backgroundSpeed(0f));
		// The attacker is placed 800 units out to its side, while the defender is activated at its
		// own stand position and set to wait.
		battleToken.Add(BattleToken.unitPositionXY(live, 800 * attribute, attackUnitY_work));
		battleToken.Add(BattleToken.unitActive(dead, true));
		battleToken.Add(BattleToken.unitPositionXY(dead, -defenseUnitX_2_work * attribute, defenseUnitY_2_work));
		battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_WAIT, dead, true));
		battleToken.Add(BattleToken.sceneChangeIn(live));
		battleToken.Add(BattleToken.waitEffect());
		battleToken.Add(BattleToken.drawSkillTriggerList(dead));
		battleToken.Add(BattleToken.unitMove_1(live, _attackX * attribute, 1f));
		battleToken.Add(BattleToken.waitTime(0.1f));
		battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_ATTACK, live, true));
		battleToken.Add(BattleToken.waitAnime(live));
		if(_missFlag) {
			battleToken.Add(BattleToken.drawMiss(dead));
			battleToken.Add(BattleToken.playSe(SoundManager.SE_BATTLE_MISS, -attribute, -attribute, 0, 0, SoundManager.PAN_PLAYTYPE.ONCE));
			battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_AVOID, dead, true));
		} else {
			// Without a guard the attacker's hit sound plays; with a guard SE_GUARD plays below
			// instead.
			if(!_guardFlag) {
				battleToken.Add(BattleToken.playSe(SoundManager.SE_COMMANDER_ATTACK, attribute * 0.7f, -attribute, 0.7f, 0f, SoundManager.PAN_PLAYTYPE.ONCE));
			}
			zangeki(battleToken, -10 * attribute, _attackWeaponEffectId);
			battleToken.Add(BattleToken.waitEffect());
			battleToken.Add(BattleToken.effectZangekiFadeOut());
			zangekiEffect_1(battleToken, live, 30, _attackWeaponEffectId, 0f, attackUnitY_work + 50f, 2f);
			effectSe(battleToken, _attackWeaponEffectId, _guardFlag);
			battleToken.Add(BattleToken.screenShake(20, 0.3f, 4));
			if(_guardFlag) {
				battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_GUARD, dead, true));
				battleToken.Add(BattleToken.playSe(SoundManager.SE_GUARD, -attribute, -attribute, 0, 0, SoundManager.PAN_PLAYTYPE.ONCE));
				// On a critical the guard label is left to the second strike, so it is drawn only
				// once.
				if(!_criticalFlag) {
					battleToken.Add(BattleToken.drawGuard(dead));
				}
				battleToken.Add(BattleToken.effectCreate(dead, EffectCreate.EFFECT_KIND_CHARACTOR, EffectCharacter.GUARD, 0f, -50f, 1f, false));
				// A guard pushes the defender back by ADD_X from its stand position; a guarded
				// critical pushes it to twice ADD_X.
				battleToken.Add(BattleToken.unitMove_1(dead, (-defenseUnitX_2_work - DefineData.ADD_X) * attribute, 0.2f));
			} else {
				battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_BLOW, dead, true));
				battleToken.Add(BattleToken.unitBlow(dead, 67f, 0.27f, 1, 50f, false));
			}
			// A critical adds a second strike: the HP gauge gets two 0.5 tokens around it, against
			// a single 1 token for a normal hit.
			if(_criticalFlag) {
				battleToken.Add(BattleToken.hpGauge(dead, 0.5f));
				battleToken.Add(BattleToken.waitTime(0.2f));
				battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_WAIT, dead, true));
				battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_ATTACK_CRITICAL, live, true));
				// The attacker shifts by _criticalX for the second animation, then back to 0
				// before the slash effect: -50 for the knight, -100 for the fencer, mirrored for
				// enemies.
				battleToken.Add(BattleToken.unitMove_2(live, _criticalX * attribute));
				battleToken.Add(BattleToken.waitAnime(live));
				battleToken.Add(BattleToken.unitMove_2(live, 0f));
				if(!_guardFlag) {
					battleToken.Add(BattleToken.playSe(SoundManager.SE_COMMANDER_CRITICAL, attribute * 0.7f, -attribute, 0.6f, 0f, SoundManager.PAN_PLAYTYPE.ONCE));
				}
				zangeki(battleToken, -30 * attribute, _attackWeaponEffectId);
				battleToken.Add(BattleToken.vibrationStart(0.5f));
				battleToken.Add(BattleToken.waitEffect());
				battleToken.Add(BattleToken.effectZangekiFadeOut());
				zangekiEffect_1(battleToken, live, 31, _attackWeaponEffectId, 0f, attackUnitY_work + 50f, 2f);
				effectSe(battleToken, _attackWeaponEffectId, _guardFlag);
				battleToken.Add(BattleToken.screenShake(20, 0.3f, 4));
				battleToken.Add(BattleToken.hpGauge(dead, 0.5f));
				if(_guardFlag) {
					battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_GUARD, dead, true));
					battleToken.Add(BattleToken.playSe(SoundManager.SE_GUARD, -attribute, -attribute, 0, 0, SoundManager.PAN_PLAYTYPE.ONCE));
					battleToken.Add(BattleToken.drawGuard(dead));
					battleToken.Add(BattleToken.effectCreate(dead, EffectCreate.EFFECT_KIND_CHARACTOR, EffectCharacter.GUARD_CRITICAL, -DefineData.ADD_X * attribute, -50f, 1f, false));
					battleToken.Add(BattleToken.unitMove_1(dead, (-defenseUnitX_2_work - DefineData.ADD_X - DefineData.ADD_X) * attribute, 0.2f));
				} else {
					battleToken.Add(BattleToken.drawCritical(dead));
					battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_BLOW, dead, true));
					battleToken.Add(BattleToken.unitBlow(dead, 80f, 0.38f, 2, 100f, false));
				}
			} else {
				battleToken.Add(BattleToken.hpGauge(dead, 1f));
			}
		}
		battleToken.Add(BattleToken.waitTime(0.2f));
		// A defeated defender gets the death display and no status mark; a surviving one gets the
		// poison, stun or dark mark, at most one.
		if(_deadFlag) {
			drawDead(battleToken, dead, 0.6f);
			battleToken.Add(BattleToken.waitTime(0.6f));
		} else {
			battleToken.Add(BattleToken.waitTime(0.2f));
			// A hit defender returns to its wait animation here; a guarding or missing one keeps
			// its pose until the attacker jumps away.
			if(!_guardFlag && !_missFlag) {
				battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_WAIT, dead, true));
			}
			// The mark sits further out after a critical, -145 instead of -50, before mirroring.
			float markX = _criticalFlag ? -145f : -50f;
			if(_abnormalStateId == DefineData.ABNORMAL_STATE_POISON) {
				drawPoison(battleToken, dead, 100, markX * attribute, -60);
			} else if(_abnormalStateId == DefineData.ABNORMAL_STATE_STAN) {
				drawStan(battleToken, dead, 100, markX * attribute, -60);
			} else if(_abnormalStateId == DefineData.ABNORMAL_STATE_DARK) {
				drawDark(battleToken, dead, 100, markX * attribute, -60);
			}
		}
		battleToken.Add(BattleToken.waitTime(0.5f));
		battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_MOVE_ESCAPE, live, true));
		// The attacker leaps 533 units back toward its side over 0.7 s, and unitPositionH 0 and
		// effectDestroyAll close the sequence.
		battleToken.Add(BattleToken.unitMove_1(live, 533f * attribute, 0.7f));
		battleToken.Add(BattleToken.unitJump(live, 200, 0.7f));
		if(_guardFlag || _missFlag) {
			battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_WAIT, dead, true));
		}
		battleToken.Add(BattleToken.waitTime(0.8f));
		battleToken.Add(BattleToken.unitPositionH(live, 0));
		battleToken.Add(BattleToken.effectDestroyAll());
	}
}
