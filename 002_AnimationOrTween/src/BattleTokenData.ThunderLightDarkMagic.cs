/*
 * Builds battle cutscene scripts by appending BattleToken entries, in playback order, to a list
 * the caller supplies. Each of the three spell methods first mirrors positions for the attacking
 * side and sets up the defender alone on a new background. It then branches on miss, critical or
 * normal hit, and within a hit on guard. Afterwards it branches on death or a status effect, and
 * it ends by removing all effects. The spell methods read the class's shared static unit
 * coordinates without changing them, and the two slash helpers each append a single token chosen
 * from a weapon effect type.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// BattleTokenDataを保持するクラス。
/// </summary>
public partial class BattleTokenData
{
	/// <summary>
	/// thunder系の攻撃魔法
	/// </summary>
	public static void attackThunderMagic(List<BattleToken> battleToken, int _attribute, bool _deadFlag, bool _missFlag, bool _criticalFlag, bool _guardFlag, int _abnormalStateId)
	{
		// xScale mirrors horizontal effect offsets and speed mirrors the defender's placement.
		// Both stay 1.0 for the ally and for any attribute other than the enemy value, and become
		// -1.0 only when the enemy attacks.
		float xScale = 1.0f;
		float speed = 1.0f;
		if (_attribute == BattleUnitObject.ATTRIBUTE_ALLY) {
		} else if (_attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {
			xScale = -1.0f;
			speed = -1.0f;
		}

		int troopsAtkIconId;
		int troopsDefenseIconId;
		// The side ids come straight from the attribute. With an attribute of 0 the defender id is
		// 1, and with 1 it is 0, so this formula only pairs the sides correctly when they are
		// numbered 0 and 1.
		troopsAtkIconId = _attribute;
		troopsDefenseIconId = 1 - _attribute;

		// Start from the defender coordinates. When the enemy attacks, the unit being hit is the
		// one whose position is held in the attack coordinates, so those are used instead.
		float defenseUnitTempX_2 = defenseUnitX_2;
		float defenseUnitTempY_2 = defenseUnitY_2;

		if (_attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {
			defenseUnitTempX_2 = attackUnitX_2;
			defenseUnitTempY_2 = attackUnitY_2;
		}

		// Setup runs while the screen is faded out: swap the background, stop its scrolling, hide
		// the attacker and show only the defender, then fade back in.
		battleToken.Add (BattleToken.sceneChangeFadeOut (4, 0.3f));
		battleToken.Add (BattleToken.waitEffect ());
		battleToken.Add (BattleToken.changeBg ());
		battleToken.Add (BattleToken.backgroundSpeed (0.0f));
		battleToken.Add (BattleToken.unitActive (troopsAtkIconId, false));
		battleToken.Add (BattleToken.unitActive (troopsDefenseIconId, true));
		// The stored x is negated and then multiplied by speed. With a stored x of 200, an ally
		// attack places the defender at -200 and an enemy attack places it at 200; y is never
		// mirrored.
		battleToken.Add (BattleToken.unitPositionXY (troopsDefenseIconId, -defenseUnitTempX_2 * speed, defenseUnitTempY_2));
		battleToken.Add (BattleToken.animePlay (0, troopsDefenseIconId, true));
		battleToken.Add (BattleToken.sceneChangeFadeIn (0.3f));
		
		// Wait, then show the defender's skill trigger list before any attack effect is added.
		battleToken.Add (BattleToken.waitEffect ());
		battleToken.Add (BattleToken.drawSkillTriggerList (troopsDefenseIconId));
		battleToken.Add (BattleToken.waitTime (0.2f));

		// A miss is checked first, so it overrides the critical flag. The guard flag is not read
		// in this branch, and no hpGauge or unitBlow step is added.
		if (_missFlag) {
			battleToken.Add (BattleToken.waitTime (0.3f));
			battleToken.Add (BattleToken.playSe (SoundManager.SE_LIGHT_GATHERING_POWER));
			battleToken.Add (BattleToken.effectCreate3D (troopsAtkIconId, 52, 20, 0.0f, -22, 0, 0.8f, 1, Defines.ORDER_IN_LAYER_2));
			battleToken.Add (BattleToken.waitTime (0.75f));
			// Bolt effects mirror only their x offset by xScale and keep y and the third
			// coordinate, so an enemy attack places them on the opposite side at the same height.
			battleToken.Add (BattleToken.effectCreate3D (troopsAtkIconId, 54, 30, 97.0f * xScale, -192, -475, 1.0f, 1, Defines.ORDER_IN_LAYER_2));
			battleToken.Add (BattleToken.playSe (SoundManager.SE_THUNDER_BRIBRI_MIX));
			battleToken.Add (BattleToken.waitTime (0.15f));
			battleToken.Add (BattleToken.effectCreate3D (troopsAtkIconId, 54, 31, -195.0f * xScale, -170, -366, 1.0f, 1, Defines.ORDER_IN_LAYER_2));
			battleToken.Add (BattleToken.playSe (SoundManager.SE_THUNDER_BRIBRI_MIX));
			battleToken.Add (BattleToken.waitTime (0.15f));
			battleToken.Add (BattleToken.effectCreate (troopsAtkIconId, 55, 32, -8.0f * xScale, -100, 1.0f, false, 1, Defines.ORDER_IN_LAYER_2));
			battleToken.Add (BattleToken.effectCreate (troopsAtkIconId, 54, 32, -8, -100, 2.0f, false, 1, Defines.ORDER_IN_LAYER_2));
			// After the bolts, the defender shows the miss marker and plays animation 24, the same
			// animation the guard paths use.
			battleToken.Add (BattleToken.drawMiss (troopsDefenseIconId));
			battleToken.Add (BattleToken.playSe (SoundManager.SE_BATTLE_MISS));
			battleToken.Add (BattleToken.animePlay(24, troopsDefenseIconId, true));
			battleToken.Add (BattleToken.waitTime (0.5f));	
		}
		else if (_criticalFlag) {
			// Critical is a three-strike sequence. Each strike checks the guard flag on its own: a
			// guarded strike pushes the defender back farther each time, and an unguarded one
			// applies part of the gauge change.
			battleToken.Add (BattleToken.waitTime (0.3f));
			battleToken.Add (BattleToken.playSe (SoundManager.SE_THUNDER_BEAM_2));
			// The critical charge uses effect 53 and its own sound, where the miss and normal
			// paths use effect 52 with the gathering sound.
			battleToken.Add (BattleToken.effectCreate3D (troopsAtkIconId, 53, 20, 0, 0, 10, 0.8f, 1, Defines.ORDER_IN_LAYER_2));
			battleToken.Add (BattleToken.waitTime (0.75f));
			battleToken.Add (BattleToken.effectCreate (troopsAtkIconId, 55, 30, 6.0f * xScale, -114, 0.5f, false, 1, Defines.ORDER_IN_LAYER_2));
			battleToken.Add (BattleToken.waitTime (0.15f));
			battleToken.Add (BattleToken.effectCreate3D (troopsAtkIconId, 54, 31, 116.0f * xScale, -143, -586, 0.5f, 1, Defines.ORDER_IN_LAYER_2));
			battleToken.Add (BattleToken.playSe (SoundManager.SE_THUNDER_BRIBRI_MIX));
			if (_guardFlag) {
				battleToken.Add (BattleToken.animePlay(24, troopsDefenseIconId, true));
				battleToken.Add (BattleToken.effectCreate (troopsDefenseIconId, 12, 1000, 0.0f * xScale, -50, 1, false, 1, Defines.ORDER_IN_LAYER_2));
				battleToken.Add (BattleToken.playSe (SoundManager.SE_GUARD));
				// Each guard move is measured from the defender's base x, not from its last
				// position. The offsets 44, 94 and 144 over the three strikes are mirrored by
				// xScale, so with a base of 200 the ally-attack targets are -244, -294 and -344
				// and the enemy-attack targets are 244, 294 and 344.
				battleToken.Add (BattleToken.unitMove_1 (troopsDefenseIconId, (-defenseUnitTempX_2 - 44.0f) * xScale, 0.2f));
			} else {
				battleToken.Add (BattleToken.animePlay(8, troopsDefenseIconId, true));
				// The first two unguarded strikes pass false as the last unitBlow argument and use
				// 33; only the third strike passes _deadFlag.
				battleToken.Add (BattleToken.unitBlow (troopsDefenseIconId, 33, 0.3f, 1, 50, false));
				// The unguarded gauge steps are 0.25, 0.25 and 0.5, adding up to the 1.0 the
				// normal hit passes in a single step. The guarded path adds no hpGauge step in
				// this sequence.
				battleToken.Add (BattleToken.hpGauge (troopsDefenseIconId, 0.25f));
			}
			// A shake of 5 for 0.2 follows each of the first two strikes, whether guarded or not.
			battleToken.Add (BattleToken.screenShake (5.0f, 0.2f, 4));
			battleToken.Add (BattleToken.waitTime (0.2f));
			// Second strike: two bolt effects spaced 0.17 and 0.13 seconds apart, then the same
			// guard check with a farther push-back.
			battleToken.Add (BattleToken.effectCreate3D (troopsAtkIconId, 54, 32, -257 * xScale, -197, -431, 0.5f, 1, Defines.ORDER_IN_LAYER_2));
			battleToken.Add (BattleToken.playSe (SoundManager.SE_THUNDER_BRIBRI_MIX));
			battleToken.Add (BattleToken.waitTime (0.17f));
			battleToken.Add (BattleToken.effectCreate (troopsAtkIconId, 55, 33, -38 * xScale, -112, 0.5f, false, 1, Defines.ORDER_IN_LAYER_2));
			battleToken.Add (BattleToken.waitTime (0.13f));
			battleToken.Add (BattleToken.effectCreate3D (troopsAtkIconId, 54, 34, -460 * xScale, -150, -12, 0.5f, 1, Defines.ORDER_IN_LAYER_2));
			battleToken.Add (BattleToken.playSe (SoundManager.SE_THUNDER_BRIBRI_MIX));
			battleToken.Add (BattleToken.waitTime (0.13f));
			if (_guardFlag) {
				battleToken.Add (BattleToken.animePlay(24, troopsDefenseIconId, true));
				battleToken.Add (BattleToken.effectCreate (troopsDefenseIconId, 12, 1001, 0.0f * xScale, -50, 1, false, 1, Defines.ORDER_IN_LAYER_2));
				battleToken.Add (BattleToken.playSe (SoundManager.SE_GUARD));
				battleToken.Add (BattleToken.unitMove_1 (troopsDefenseIconId, (-defenseUnitTempX_2 - 94.0f) * xScale, 0.2f));
			} else {
				battleToken.Add (BattleToken.animePlay(8, troopsDefenseIconId, true));
				battleToken.Add (BattleToken.unitBlow (troopsDefenseIconId, 33, 0.3f, 1, 50, false));
				battleToken.Add (BattleToken.hpGauge (troopsDefenseIconId, 0.25f));
			}
			battleToken.Add (BattleToken.screenShake (5.0f, 0.2f, 4));
			battleToken.Add (BattleToken.waitTime (0.05f));
			// The third strike starts only 0.05 seconds after the second strike's shake.
			battleToken.Add (BattleToken.effectCreate3D (troopsAtkIconId, 54, 35, 263 * xScale, -210, -304, 0.5f, 1, Defines.ORDER_IN_LAYER_2));
			battleToken.Add (BattleToken.playSe (SoundManager.SE_THUNDER_BRIBRI_MIX));
			battleToken.Add (BattleToken.waitTime (0.13f));
			battleToken.Add (BattleToken.effectCreate (troopsAtkIconId, 55, 36, -88 * xScale, -102, 0.5f, false, 1, Defines.ORDER_IN_LAYER_2));
			battleToken.Add (BattleToken.waitTime (0.15f));
			// The final strike shakes harder and longer (12 for 0.8, against 5 for 0.2) before its
			// result marker appears.
			battleToken.Add (BattleToken.screenShake (12.0f, 0.8f, 10));
			if (_guardFlag) {
				battleToken.Add (BattleToken.animePlay(24, troopsDefenseIconId, true));
				// Only this last guarded strike shows the guard marker; the earlier guarded
				// strikes only play the animation, effect, sound and move.
				battleToken.Add (BattleToken.drawGuard(troopsDefenseIconId));
				battleToken.Add (BattleToken.effectCreate (troopsDefenseIconId, 12, 1002, 0.0f * xScale, -50, 1, false, 1, Defines.ORDER_IN_LAYER_2));
				battleToken.Add (BattleToken.playSe (SoundManager.SE_GUARD));
				battleToken.Add (BattleToken.unitMove_1 (troopsDefenseIconId, (-defenseUnitTempX_2 - 144.0f) * xScale, 0.2f));
			} else {
				// Only the final unguarded strike shows the critical marker, uses the larger blow
				// value 133, passes _deadFlag and applies the 0.5 gauge step.
				battleToken.Add (BattleToken.drawCritical(troopsDefenseIconId));
				battleToken.Add (BattleToken.animePlay(8, troopsDefenseIconId, true));
				battleToken.Add (BattleToken.unitBlow (troopsDefenseIconId, 133, 0.3f, 1, 50, _deadFlag));
				battleToken.Add (BattleToken.hpGauge (troopsDefenseIconId, 0.5f));
			}
			// vibrationStart is added after the guard check, so a critical always vibrates,
			// guarded or not.
			battleToken.Add (BattleToken.vibrationStart (0.5f));	
		} else {
			// Normal hit: the same charge and two bolts as the miss, then a single strike whose
			// outcome depends on the guard flag.
			battleToken.Add (BattleToken.waitTime (0.3f));
			battleToken.Add (BattleToken.playSe (SoundManager.SE_LIGHT_GATHERING_POWER));
			battleToken.Add (BattleToken.effectCreate3D (troopsAtkIconId, 52, 20, 0.0f, -22, 0, 0.8f, 1, Defines.ORDER_IN_LAYER_2));
			battleToken.Add (BattleToken.waitTime (0.75f));
			battleToken.Add (BattleToken.effectCreate3D (troopsAtkIconId, 54, 30, 97.0f * xScale, -192, -475, 1.0f, 1, Defines.ORDER_IN_LAYER_2));
			battleToken.Add (BattleToken.playSe (SoundManager.SE_THUNDER_BRIBRI_MIX));
			battleToken.Add (BattleToken.waitTime (0.15f));
			battleToken.Add (BattleToken.effectCreate3D (troopsAtkIconId, 54, 31, -195.0f * xScale, -170, -366, 1.0f, 1, Defines.ORDER_IN_LAYER_2));
			battleToken.Add (BattleToken.playSe (SoundManager.SE_THUNDER_BRIBRI_MIX));
			battleToken.Add (BattleToken.waitTime (0.15f));
			battleToken.Add (BattleToken.effectCreate (troopsAtkIconId, 55, 32, -8.0f * xScale, -100, 1.0f, false, 1, Defines.ORDER_IN_LAYER_2));
			// One shake of 6 for 0.8 is added before the guard check, so it plays either way.
			battleToken.Add (BattleToken.screenShake (6, 0.8f, 10));
			if (_guardFlag) {
				battleToken.Add (BattleToken.animePlay(24, troopsDefenseIconId, true));
				battleToken.Add (BattleToken.drawGuard(troopsDefenseIconId));
				battleToken.Add (BattleToken.playSe (SoundManager.SE_GUARD));
				battleToken.Add (BattleToken.effectCreate (troopsDefenseIconId, 12, 1000, 0.0f * xScale, -50, 1, false, 1, Defines.ORDER_IN_LAYER_2));
				// A guarded normal hit pushes the defender back by 40 from its base x, mirrored by
				// xScale.
				battleToken.Add (BattleToken.unitMove_1 (troopsDefenseIconId, (-defenseUnitTempX_2 - 40.0f) * xScale, 0.2f));
			} else {
				battleToken.Add (BattleToken.animePlay(8, troopsDefenseIconId, true));
				// The unguarded strike uses blow value 133 and carries _deadFlag, because this
				// single strike decides death.
				battleToken.Add (BattleToken.unitBlow (troopsDefenseIconId, 133, 0.3f, 1, 50, _deadFlag));
			}
			// This gauge step comes after both guard branches, so a guarded normal hit still adds
			// hpGauge 1.0.
			battleToken.Add (BattleToken.hpGauge (troopsDefenseIconId, 1.0f));	
		}
		// Aftermath: a dead defender has its animation paused and is removed. A defender that
		// survives returns to animation 0 and may then show a status effect.
		battleToken.Add (BattleToken.waitTime (0.4f));
		// Death is checked before any status id, so no status effect is drawn for a unit that
		// dies.
		if (_deadFlag) {
			battleToken.Add (BattleToken.animePause (troopsDefenseIconId));
			battleToken.Add (BattleToken.unitDead (troopsDefenseIconId));
			battleToken.Add (BattleToken.waitTime (0.6f));
		} else {
			if (_guardFlag) {
				// A surviving defender that guarded gets an extra 0.8 seconds before animation 0
				// is played.
				battleToken.Add (BattleToken.waitTime (0.8f));
			}
			battleToken.Add (BattleToken.animePlay (0, troopsDefenseIconId, true));
			// Each status helper gets the same 100 and -60 arguments. The x is -60 after a normal
			// hit or a miss and -165 after a critical, mirrored by xScale, so an enemy attack
			// draws at 60 or 165. A status id that matches none of the three adds nothing.
			if (_abnormalStateId == DefineData.ABNORMAL_STATE_POISON) {
				battleToken.Add (BattleToken.waitTime (0.3f));
				if(!_criticalFlag){
					drawPoison(battleToken,troopsDefenseIconId,100,-60 * xScale,-60);
				}else{
					drawPoison(battleToken,troopsDefenseIconId,100,-165 * xScale,-60);
				}
			} else if (_abnormalStateId == DefineData.ABNORMAL_STATE_STAN) {
				battleToken.Add (BattleToken.waitTime (0.3f));
				if(!_criticalFlag){
					drawStan(battleToken,troopsDefenseIconId,100,-60 * xScale,-60);
				}else{
					drawStan(battleToken,troopsDefenseIconId,100,-165 * xScale,-60);
				}
			} else if (_abnormalStateId == DefineData.ABNORMAL_STATE_DARK) {
				battleToken.Add (BattleToken.waitTime (0.3f));
				if(!_criticalFlag){
					drawDark(battleToken,troopsDefenseIconId,100,-60 * xScale,-60);
				}else{
					drawDark(battleToken,troopsDefenseIconId,100,-165 * xScale,-60);
				}
			}
		}
		// Closing: wait, turn the screen fade off, wait again, then remove all effects as the last
		// token of the list.
		battleToken.Add (BattleToken.waitTime (0.8f));
		battleToken.Add (BattleToken.screenFadeOn (false, 0));
		battleToken.Add (BattleToken.waitTime (0.8f));
		battleToken.Add (BattleToken.effectDestroyAll ());	
	}
	
	/// <summary>
	///light系の攻撃魔法
	/// </summary>
	public static void attackLightMagic(List<BattleToken> battleToken, int _attribute, bool _deadFlag, bool _missFlag, bool _criticalFlag, bool _guardFlag, int _abnormalStateId)
	{
		// Same side mirroring as the thunder spell: -1.0 only for the enemy attribute, 1.0 for
		// everything else.
		float xScale = 1.0f;
		float speed = 1.0f;
		if (_attribute == BattleUnitObject.ATTRIBUTE_ALLY) {
		} else if (_attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {
			xScale = -1.0f;
			speed = -1.0f;
		}
		
		int troopsAtkIconId;
		int troopsDefenseIconId;
		// The defender id is derived as in the thunder spell, so the same 0 and 1 numbering is
		// needed.
		troopsAtkIconId = _attribute;
		troopsDefenseIconId = 1 - _attribute;

		float defenseUnitTempX_2 = defenseUnitX_2;
		float defenseUnitTempY_2 = defenseUnitY_2;

		// When the enemy attacks, the defender's position comes from the attack coordinates, as in
		// the thunder spell.
		if (_attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {
			defenseUnitTempX_2 = attackUnitX_2;
			defenseUnitTempY_2 = attackUnitY_2;
		}

		battleToken.Add (BattleToken.sceneChangeFadeOut (4, 0.3f));
		battleToken.Add (BattleToken.waitEffect ());
		battleToken.Add (BattleToken.changeBg ());
		battleToken.Add (BattleToken.backgroundSpeed (0.0f));
		battleToken.Add (BattleToken.unitActive (troopsAtkIconId, false));
		battleToken.Add (BattleToken.unitActive (troopsDefenseIconId, true));
		battleToken.Add (BattleToken.unitPositionXY (troopsDefenseIconId, -defenseUnitTempX_2 * speed, defenseUnitTempY_2));
		battleToken.Add (BattleToken.animePlay (0, troopsDefenseIconId, true));
		battleToken.Add (BattleToken.sceneChangeFadeIn (0.3f));
		// This spell turns the screen fade off during setup, while the thunder spell does it in
		// its closing steps.
		battleToken.Add (BattleToken.screenFadeOn (false, 0));
		
		battleToken.Add (BattleToken.waitEffect ());
		battleToken.Add (BattleToken.drawSkillTriggerList (troopsDefenseIconId));
		battleToken.Add (BattleToken.waitTime (0.2f));
		
		// Miss, critical and normal all begin with the same two opening effects and the shower
		// sound, and they diverge only after the 1.3 second wait.
		if (_missFlag) {
			battleToken.Add (BattleToken.waitTime (0.05f));
			battleToken.Add (BattleToken.effectCreate (troopsAtkIconId, 84, 20, 0.0f, 0, 4, true, 1, 2));
			battleToken.Add (BattleToken.effectCreate3D (troopsAtkIconId, 85, 20, 0.0f, 60, 0, 4.0f, 1, 0));
			battleToken.Add (BattleToken.playSe (SoundManager.SE_LIGHT_SHOWER));
			battleToken.Add (BattleToken.waitTime (1.3f));
			battleToken.Add (BattleToken.effectCreate3D (troopsAtkIconId, 86, 20, 0.0f, 0, 0, 4f, 1));
			battleToken.Add (BattleToken.playSe (SoundManager.SE_LIGHT_FLASH));
			battleToken.Add (BattleToken.waitTime (0.4f));
			// After a single central flash and 0.4 seconds, the miss shows its marker and
			// animation 24 with no gauge or blow step.
			battleToken.Add (BattleToken.drawMiss(troopsDefenseIconId));
			battleToken.Add (BattleToken.playSe (SoundManager.SE_BATTLE_MISS));
			battleToken.Add (BattleToken.animePlay(24, troopsDefenseIconId, true));
		}
		else if (_criticalFlag) {
			// Critical adds two side flashes at x offsets 213 and -179, mirrored by xScale, before
			// the central flash, with 0.2 seconds between flashes.
			battleToken.Add (BattleToken.waitTime (0.05f));
			battleToken.Add (BattleToken.effectCreate (troopsAtkIconId, 84, 20, 0.0f, 0, 4, true, 1, 2));
			battleToken.Add (BattleToken.effectCreate3D (troopsAtkIconId, 85, 20, 0.0f, 60, 0, 4.0f, 1, 0));
			battleToken.Add (BattleToken.playSe (SoundManager.SE_LIGHT_SHOWER));
			battleToken.Add (BattleToken.waitTime (1.3f));
			battleToken.Add (BattleToken.effectCreate3D (troopsAtkIconId, 86, 20, 213.0f * xScale, -26, -141, 4f, 1));
			battleToken.Add (BattleToken.playSe (SoundManager.SE_LIGHT_FLASH));
			battleToken.Add (BattleToken.waitTime (0.2f));
			battleToken.Add (BattleToken.effectCreate3D (troopsAtkIconId, 86, 21, -179.0f * xScale, -25, -144, 4f, 1));
			battleToken.Add (BattleToken.playSe (SoundManager.SE_LIGHT_FLASH));
			battleToken.Add (BattleToken.waitTime (0.2f));
			battleToken.Add (BattleToken.effectCreate3D (troopsAtkIconId, 86, 22, 0.0f, 0, 0, 4f, 1));
			battleToken.Add (BattleToken.playSe (SoundManager.SE_LIGHT_FLASH));
			battleToken.Add (BattleToken.waitTime (0.3f));
			// One guard check decides the critical outcome. The guarded push-back here is 60,
			// wider than the 40 of the normal hit.
			if (_guardFlag) {
				battleToken.Add (BattleToken.animePlay(24, troopsDefenseIconId, true));
				battleToken.Add (BattleToken.playSe (SoundManager.SE_GUARD));
				battleToken.Add (BattleToken.drawGuard(troopsDefenseIconId));
				battleToken.Add (BattleToken.effectCreate (troopsDefenseIconId, 12, 1000, 0.0f * xScale, -50, 1, false, 1, Defines.ORDER_IN_LAYER_2));
				battleToken.Add (BattleToken.unitMove_1 (troopsDefenseIconId, (-defenseUnitTempX_2 - 60.0f) * xScale, 0.2f));
			} else {
				battleToken.Add (BattleToken.animePlay(8, troopsDefenseIconId, true));
				battleToken.Add (BattleToken.drawCritical(troopsDefenseIconId));
				// The critical blow uses 140, 0.5 and 110 where the normal hit uses 133, 0.5 and
				// 90; both pass _deadFlag.
				battleToken.Add (BattleToken.unitBlow (troopsDefenseIconId, 140, 0.5f, 1, 110, _deadFlag));
			}
			// The gauge step is added after both branches with 1.0 in one step, followed by
			// vibration, which only the critical path adds.
			battleToken.Add (BattleToken.hpGauge (troopsDefenseIconId, 1.0f));	
			battleToken.Add (BattleToken.vibrationStart (0.5f));	
			battleToken.Add (BattleToken.waitTime (0.2f));
		} else {
			battleToken.Add (BattleToken.waitTime (0.05f));
			battleToken.Add (BattleToken.effectCreate (troopsAtkIconId, 84, 20, 0.0f, 0, 4, true, 1, 2));
			battleToken.Add (BattleToken.effectCreate3D (troopsAtkIconId, 85, 20, 0.0f, 60, 0, 4.0f, 1, 0));
			battleToken.Add (BattleToken.playSe (SoundManager.SE_LIGHT_SHOWER));
			battleToken.Add (BattleToken.waitTime (1.3f));
			battleToken.Add (BattleToken.effectCreate3D (troopsAtkIconId, 86, 20, 0.0f, 0, 0, 4f, 1));
			battleToken.Add (BattleToken.playSe (SoundManager.SE_LIGHT_FLASH));
			battleToken.Add (BattleToken.waitTime (0.3f));
			if (_guardFlag) {
				battleToken.Add (BattleToken.animePlay(24, troopsDefenseIconId, true));
				battleToken.Add (BattleToken.playSe (SoundManager.SE_GUARD));
				battleToken.Add (BattleToken.drawGuard(troopsDefenseIconId));
				battleToken.Add (BattleToken.effectCreate (troopsDefenseIconId, 12, 1000, 0.0f * xScale, -50, 1, false, 1, Defines.ORDER_IN_LAYER_2));
				// The guarded normal hit moves over 0.3 seconds rather than the 0.2 used in the
				// critical branch.
				battleToken.Add (BattleToken.unitMove_1 (troopsDefenseIconId, (-defenseUnitTempX_2 - 40.0f) * xScale, 0.3f));
			} else {
				battleToken.Add (BattleToken.animePlay(8, troopsDefenseIconId, true));
				battleToken.Add (BattleToken.unitBlow (troopsDefenseIconId, 133, 0.5f, 1, 90, _deadFlag));
			}
			battleToken.Add (BattleToken.hpGauge (troopsDefenseIconId, 1.0f));	
		}
		// The aftermath follows the same rules as the thunder spell: death first, an extra 0.8
		// wait for a guarded survivor, then an optional status effect.
		battleToken.Add (BattleToken.waitTime (0.4f));
		if (_deadFlag) {
			battleToken.Add (BattleToken.animePause (troopsDefenseIconId));
			battleToken.Add (BattleToken.unitDead (troopsDefenseIconId));
			battleToken.Add (BattleToken.waitTime (0.6f));
		} else {
			if (_guardFlag) {
				battleToken.Add (BattleToken.waitTime (0.8f));
			}
			battleToken.Add (BattleToken.animePlay (0, troopsDefenseIconId, true));
			// Status x offsets here are -100 after a normal hit or a miss and -120 after a
			// critical, mirrored by xScale; an unmatched status id adds nothing.
			if (_abnormalStateId == DefineData.ABNORMAL_STATE_POISON) {
				battleToken.Add (BattleToken.waitTime (0.3f));
				if(!_criticalFlag){
					drawPoison(battleToken,troopsDefenseIconId,100,-100 * xScale,-60);
				}else{
					drawPoison(battleToken,troopsDefenseIconId,100,-120 * xScale,-60);
				}
			} else if (_abnormalStateId == DefineData.ABNORMAL_STATE_STAN) {
				battleToken.Add (BattleToken.waitTime (0.3f));
				if(!_criticalFlag){
					drawStan(battleToken,troopsDefenseIconId,100,-100 * xScale,-60);
				}else{
					drawStan(battleToken,troopsDefenseIconId,100,-120 * xScale,-60);
				}
			} else if (_abnormalStateId == DefineData.ABNORMAL_STATE_DARK) {
				battleToken.Add (BattleToken.waitTime (0.3f));
				if(!_criticalFlag){
					drawDark(battleToken,troopsDefenseIconId,100,-100 * xScale,-60);
				}else{
					drawDark(battleToken,troopsDefenseIconId,100,-120 * xScale,-60);
				}
			}
		}
		// Two 0.8 waits give 1.6 seconds before all effects are removed. No fade step is added
		// here because the fade was turned off in setup.
		battleToken.Add (BattleToken.waitTime (0.8f));
		battleToken.Add (BattleToken.waitTime (0.8f));
		battleToken.Add (BattleToken.effectDestroyAll ());	
	}
	
	/// <summary>
	/// dark系の攻撃魔法
	/// </summary>
	public static void attackDarkMagic(List<BattleToken> battleToken, int _attribute, bool _deadFlag, bool _missFlag, bool _criticalFlag, bool _guardFlag, int _abnormalStateId)
	{
		// Same side mirroring as the other spells: -1.0 only for the enemy attribute.
		float xScale = 1.0f;
		float speed = 1.0f;
		if (_attribute == BattleUnitObject.ATTRIBUTE_ALLY) {
		} else if (_attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {
			xScale = -1.0f;
			speed = -1.0f;
		}
		
		int troopsAtkIconId;
		int troopsDefenseIconId;
		// The defender id is derived as in the other spells, so the same 0 and 1 numbering is
		// needed.
		troopsAtkIconId = _attribute;
		troopsDefenseIconId = 1 - _attribute;

		float defenseUnitTempX_2 = defenseUnitX_2;
		float defenseUnitTempY_2 = defenseUnitY_2;

		// When the enemy attacks, the defender's position comes from the attack coordinates.
		if (_attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {
			defenseUnitTempX_2 = attackUnitX_2;
			defenseUnitTempY_2 = attackUnitY_2;
		}

		battleToken.Add (BattleToken.sceneChangeFadeOut (4, 0.3f));
		battleToken.Add (BattleToken.waitEffect ());
		battleToken.Add (BattleToken.changeBg ());
		battleToken.Add (BattleToken.backgroundSpeed (0.0f));
		battleToken.Add (BattleToken.unitActive (troopsAtkIconId, false));
		battleToken.Add (BattleToken.unitActive (troopsDefenseIconId, true));
		battleToken.Add (BattleToken.unitPositionXY (troopsDefenseIconId, -defenseUnitTempX_2 * speed, defenseUnitTempY_2));
		battleToken.Add (BattleToken.animePlay (0, troopsDefenseIconId, true));
		battleToken.Add (BattleToken.sceneChangeFadeIn (0.3f));
		// As in the light spell, the screen fade is turned off during setup rather than at the
		// end.
		battleToken.Add (BattleToken.screenFadeOn (false, 0));
		
		battleToken.Add (BattleToken.waitEffect ());
		battleToken.Add (BattleToken.drawSkillTriggerList (troopsDefenseIconId));
		battleToken.Add (BattleToken.waitTime (0.2f));
		
		if (_missFlag) {
			battleToken.Add (BattleToken.waitTime (0.05f));
			battleToken.Add (BattleToken.effectCreate (troopsAtkIconId, 71, 20, 0.0f, 0, 4, true, 1, 2));
			battleToken.Add (BattleToken.effectCreate3D (troopsAtkIconId, 73, 20, 0.0f, 0, 0, 4.0f, 1, 0));
			// Dark sounds pass -xScale as two arguments, which gives -1 on ally attacks and 1 on
			// enemy attacks, along with the play-once pan type.
			battleToken.Add (BattleToken.playSe (SoundManager.SE_DARKSIDE, -xScale,-xScale, 0.0f, 0, SoundManager.PAN_PLAYTYPE.ONCE));
			// The miss and normal paths wait 2.4 seconds after the opening sound. The critical
			// path waits 2.0, adds a second sound, then waits 0.3, for 2.3 in all.
			battleToken.Add (BattleToken.waitTime (2.4f));
			// The miss reuses the normal hit's strike effect, effect 74 at the same coordinates,
			// but plays no attack sound with it.
			battleToken.Add (BattleToken.effectCreate3D (troopsAtkIconId, 74, 20, 0.0f, -100, -242, 2, 1, Defines.ORDER_IN_LAYER_2));
			battleToken.Add (BattleToken.waitTime (0.25f));
			battleToken.Add (BattleToken.drawMiss(troopsDefenseIconId));
			battleToken.Add (BattleToken.playSe (SoundManager.SE_BATTLE_MISS));
			battleToken.Add (BattleToken.animePlay(24, troopsDefenseIconId, true));
		}
		else if (_criticalFlag) {
			// Critical: the same opening, then a central effect, two strike effects at x offsets
			// 236 and -203 mirrored by xScale, and a final effect before the result.
			battleToken.Add (BattleToken.waitTime (0.05f));
			battleToken.Add (BattleToken.effectCreate (troopsAtkIconId, 71, 20, 0.0f, 0, 4, true, 1, 2));
			battleToken.Add (BattleToken.effectCreate3D (troopsAtkIconId, 73, 20, 0.0f, 0, 0, 4.0f, 1, 0));
			battleToken.Add (BattleToken.playSe (SoundManager.SE_DARKSIDE, -xScale,-xScale, 0.0f, 0, SoundManager.PAN_PLAYTYPE.ONCE));
			battleToken.Add (BattleToken.waitTime (2.0f));
			battleToken.Add (BattleToken.playSe (SoundManager.SE_DARK_SKELETON,-xScale,-xScale, 0.0f, 0, SoundManager.PAN_PLAYTYPE.ONCE));
			battleToken.Add (BattleToken.waitTime (0.3f));
			battleToken.Add (BattleToken.effectCreate3D (troopsAtkIconId, 77, 20, 0.0f, 0, 0, 1, 1, Defines.ORDER_IN_LAYER_2));
			battleToken.Add (BattleToken.effectCreate3D (troopsAtkIconId, 74, 20, 236.0f * xScale, -103, 100, 1.5f, 1, Defines.ORDER_IN_LAYER_2));
			battleToken.Add (BattleToken.waitTime (0.12f));
			battleToken.Add (BattleToken.effectCreate3D (troopsAtkIconId, 74, 21, -203.0f * xScale, -165, -226, 1.5f, 1, Defines.ORDER_IN_LAYER_2));
			battleToken.Add (BattleToken.waitTime (0.33f));
			battleToken.Add (BattleToken.effectCreate3D (troopsAtkIconId, 76, 20, 0.0f, 0, -500, 1.5f, 1, Defines.ORDER_IN_LAYER_2));
			battleToken.Add (BattleToken.waitTime (0.4f));
			// The guarded push-back is 40 in both the critical and the normal path of this spell.
			if (_guardFlag) {
				battleToken.Add (BattleToken.animePlay(24, troopsDefenseIconId, true));
				battleToken.Add (BattleToken.playSe (SoundManager.SE_GUARD));
				battleToken.Add (BattleToken.drawGuard(troopsDefenseIconId));
				battleToken.Add (BattleToken.effectCreate (troopsDefenseIconId, 12, 1000, 0.0f * xScale, -50, 1, false, 1, Defines.ORDER_IN_LAYER_2));
				battleToken.Add (BattleToken.unitMove_1 (troopsDefenseIconId, (-defenseUnitTempX_2 - 40.0f) * xScale, 0.2f));
			} else {
				battleToken.Add (BattleToken.animePlay(8, troopsDefenseIconId, true));
				battleToken.Add (BattleToken.drawCritical(troopsDefenseIconId));
				// The critical blow uses 140, 0.5 and 110, against 133, 0.5 and 90 for the normal
				// hit; both pass _deadFlag.
				battleToken.Add (BattleToken.unitBlow (troopsDefenseIconId, 140, 0.5f, 1, 110, _deadFlag));
			}
			// As in the light spell, the gauge step and vibration are added whether or not the
			// defender guarded.
			battleToken.Add (BattleToken.hpGauge (troopsDefenseIconId, 1.0f));	
			battleToken.Add (BattleToken.vibrationStart (0.5f));	
			battleToken.Add (BattleToken.waitTime (0.2f));
		} else {
			battleToken.Add (BattleToken.waitTime (0.05f));
			battleToken.Add (BattleToken.effectCreate (troopsAtkIconId, 71, 20, 0.0f, 0, 4, true, 1, 2));
			battleToken.Add (BattleToken.effectCreate3D (troopsAtkIconId, 73, 20, 0.0f, 0, 0, 4.0f, 1, 0));
			battleToken.Add (BattleToken.playSe (SoundManager.SE_DARKSIDE, -xScale,-xScale, 0.0f, 0, SoundManager.PAN_PLAYTYPE.ONCE));
			battleToken.Add (BattleToken.waitTime (2.4f));
			battleToken.Add (BattleToken.effectCreate3D (troopsAtkIconId, 74, 20, 0.0f, -100, -242, 2, 1, Defines.ORDER_IN_LAYER_2));
			// Only the normal hit plays the dark attack sound together with the strike effect.
			battleToken.Add (BattleToken.playSe (SoundManager.SE_DARK_ATK, -xScale,-xScale, 0.0f, 0, SoundManager.PAN_PLAYTYPE.ONCE));
			battleToken.Add (BattleToken.waitTime (0.25f));
			if (_guardFlag) {
				battleToken.Add (BattleToken.animePlay(24, troopsDefenseIconId, true));
				battleToken.Add (BattleToken.playSe (SoundManager.SE_GUARD));
				battleToken.Add (BattleToken.drawGuard(troopsDefenseIconId));
				battleToken.Add (BattleToken.effectCreate (troopsDefenseIconId, 12, 1000, 0.0f * xScale, -50, 1, false, 1, Defines.ORDER_IN_LAYER_2));
				battleToken.Add (BattleToken.unitMove_1 (troopsDefenseIconId, (-defenseUnitTempX_2 - 40.0f) * xScale, 0.2f));
			} else {
				battleToken.Add (BattleToken.animePlay(8, troopsDefenseIconId, true));
				battleToken.Add (BattleToken.unitBlow (troopsDefenseIconId, 133, 0.5f, 1, 90, _deadFlag));
			}
			battleToken.Add (BattleToken.hpGauge (troopsDefenseIconId, 1.0f));	
		}
		// The aftermath follows the same death, guard and status rules as the other spells.
		battleToken.Add (BattleToken.waitTime (0.4f));
		if (_deadFlag) {
			battleToken.Add (BattleToken.animePause (troopsDefenseIconId));
			battleToken.Add (BattleToken.unitDead (troopsDefenseIconId));
			battleToken.Add (BattleToken.waitTime (0.6f));
		} else {
			if (_guardFlag) {
				battleToken.Add (BattleToken.waitTime (0.8f));
			}
			battleToken.Add (BattleToken.animePlay (0, troopsDefenseIconId, true));
			// Status x offsets here are -90 after a normal hit or a miss and -120 after a
			// critical, mirrored by xScale; an unmatched status id adds nothing.
			if (_abnormalStateId == DefineData.ABNORMAL_STATE_POISON) {
				battleToken.Add (BattleToken.waitTime (0.3f));
				if(!_criticalFlag){
					drawPoison(battleToken,troopsDefenseIconId,100,-90 * xScale,-60);
				}else{
					drawPoison(battleToken,troopsDefenseIconId,100,-120 * xScale,-60);
				}
			} else if (_abnormalStateId == DefineData.ABNORMAL_STATE_STAN) {
				battleToken.Add (BattleToken.waitTime (0.3f));
				if(!_criticalFlag){
					drawStan(battleToken,troopsDefenseIconId,100,-90 * xScale,-60);
				}else{
					drawStan(battleToken,troopsDefenseIconId,100,-120 * xScale,-60);
				}
			} else if (_abnormalStateId == DefineData.ABNORMAL_STATE_DARK) {
				battleToken.Add (BattleToken.waitTime (0.3f));
				if(!_criticalFlag){
					drawDark(battleToken,troopsDefenseIconId,100,-90 * xScale,-60);
				}else{
					drawDark(battleToken,troopsDefenseIconId,100,-120 * xScale,-60);
				}
			}
		}
		// Two 0.8 waits, then all effects are removed; the fade was already turned off in setup.
		battleToken.Add (BattleToken.waitTime (0.8f));
		battleToken.Add (BattleToken.waitTime (0.8f));
		battleToken.Add (BattleToken.effectDestroyAll ());		
	}
	
	/// <summary>
	/// 武器エフェクト種別に応じた斬撃エフェクト
	/// </summary>
	public static void zangeki(List<BattleToken> battleToken, float _angle, int _attackWeaponEffectId)
	{
		// The weapon effect type is compared against six types in turn, and exactly one
		// effectZangeki token is appended with the angle passed through unchanged. Any value that
		// matches none of them, for example a type not listed here, falls through to effect 22.
		if (_attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_POISON) {
			battleToken.Add (BattleToken.effectZangeki (_angle, 25));
		} else if (_attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_THUNDER) {
			battleToken.Add (BattleToken.effectZangeki (_angle, 51));
		} else if (_attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_FIRE) {
			battleToken.Add (BattleToken.effectZangeki (_angle, 60));
		} else if (_attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_ICE) {
			battleToken.Add (BattleToken.effectZangeki (_angle, 40));
		} else if (_attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_LIGHT) {
			battleToken.Add (BattleToken.effectZangeki (_angle, 81));
		} else if (_attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_DARK) {
			battleToken.Add (BattleToken.effectZangeki (_angle, 68));
		} else {
			battleToken.Add (BattleToken.effectZangeki (_angle, 22));
		}
	}
	
	/// <summary>
	/// 武器エフェクト種別に応じた爪の斬撃エフェクト
	/// </summary>
	public static void zangekiClaw_1(List<BattleToken> battleToken, float _angle, int _attackWeaponEffectId)
	{
		// Follows the same pattern as zangeki but with its own effect id for each type. Any
		// unmatched type uses 23, and exactly one token is appended with the angle unchanged.
		if (_attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_POISON) {
			battleToken.Add (BattleToken.effectZangeki (_angle, 26));
		} else if (_attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_THUNDER) {
			battleToken.Add (BattleToken.effectZangeki (_angle, 57));
		} else if (_attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_FIRE) {
			battleToken.Add (BattleToken.effectZangeki (_angle, 67));
		} else if (_attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_ICE) {
			battleToken.Add (BattleToken.effectZangeki (_angle, 47));
		} else if (_attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_LIGHT) {
			battleToken.Add (BattleToken.effectZangeki (_angle, 89));
		} else if (_attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_DARK) {
			battleToken.Add (BattleToken.effectZangeki (_angle, 80));
		} else {
			battleToken.Add (BattleToken.effectZangeki (_angle, 23));
		}
	}
}
